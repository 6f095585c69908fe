/*
 * Places a plant object in the scene, hangs it under the matching folder of the InstObjekte
 * hierarchy, records its creation as a batch step and offers an edit submenu for rotating, moving
 * by grid steps, deleting and finishing. Start runs once, guarded by isAngelaufen. It calls iniVar
 * to look up the shared scene objects, parents the plant, finds the ground either from a plate id
 * stored in the batch or by a downward sphere cast, lets the standstill camera follow, writes the
 * batch entry and a stehtAuf link on the plate, and hooks up the submenu when an ObjektBedienung
 * started it. Rotate and move handlers set bChanged. OnButtonFertigPressed then writes a change
 * step through batchChange, which compares against posAlt/rotAlt. fortsetzen hooks the menu or
 * unhooks it and restores the saved pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;


/// <summary>
/// Start reads batch, bCopy, sBaumStrauch, typ, yKorr and myObjektBedienung, so whoever creates the
/// plant must set these public fields before its first frame.
/// </summary>
public class Pflanze : MonoBehaviour
{
    #region Variablen
    /// <summary>
    /// In batch mode Start keeps the position it was given instead of snapping it to the ground,
    /// Fertig leaves the submenu hooked, and batchChange works with iDalt instead of iD.
    /// </summary>
    public bool batch = false;                          // true wenn von Pflanzenspiegeln gerufen
    /// <summary>
    /// When set, Start skips the ground search and uses myBauplatteSelect as the plate. If batch is
    /// also false, Start hooks the edit submenu and Delete hands control back to this object.
    /// </summary>
    public ObjektBedienung myObjektBedienung;   // damit batch=false, wenn von Person gerufen
    public GameObject myButtonPflanzeObjektG;
    public float yKorr;
    public float hoehe;                             // Hoehe des Pflanzenobjektes
    /// <summary>
    /// Serves as the plate when an ObjektBedienung is present and no batch plate id applies. Its
    /// rotation is the base that the rotate slider angle is applied to.
    /// </summary>
    public GameObject myBauplatteSelect;             // Übergabe Bauplatte
    /// <summary>
    /// Any other value makes Start show a message and destroy the plant. The value is also the name
    /// of the child folder under Pflanzen that becomes the parent.
    /// </summary>
    public string sBaumStrauch = "";                // "Baeume", "Straeucher" oder "Blumen"
    /// <summary>
    /// Passed as the step type to beginStep, and checked by getSizePflanze.
    /// </summary>
    public string typ = "";                         // jeweilige typ-Bezeichnung aus der Vorlage
    /// <summary>
    /// Radius of the downward sphere cast that Start uses to find the ground.
    /// </summary>
    public float durchmesserPflanzplatz = 2;
    private GameObject myVorlagen;                         // Vorlagenordner
    private GameObject myInstObj;                       // Instanziierte Objekte
    /// <summary>
    /// Set to true at the end of a successful Start. If it is already true when Start runs, Start
    /// returns at once and nothing is registered again.
    /// </summary>
    public bool isAngelaufen = false;                   // erst in Pflanze starteten Variablen abrufen
    /// <summary>
    /// Grid size. Each move button shifts the plant by half of it, so the initial 2 gives 1 unit
    /// per click. It is replaced by a zulRaster entry only once a raster button is pressed.
    /// </summary>
    private float fRaster = 2;
    /// <summary>
    /// Index into zulRaster. Both raster buttons wrap around at the ends of the array.
    /// </summary>
    private int myRasterIndex = 3;                      // Rasterindex 
    public bool bZeiger;                                // Zeiger da, wenn endabstellung  
    private RaycastHit[] hitInfo;                       // nach unten schauen  
    /// <summary>
    /// Vertical offset applied when snapping to the ground. Start also passes it to the camera's
    /// Nachfahren so the camera moves by the same height.
    /// </summary>
    private Vector3 myPosDiff;              // Verschiebung des Clouds  
    /// <summary>
    /// Filled from the batch plate id, from the sphere cast or from myBauplatteSelect. When
    /// non-null, Start adds IdBauplatte to the batch step and a stehtAuf link to the plate.
    /// </summary>
    private GameObject myBauplatteGefunden;               // eventuell gefundende Bauplatte ist nach BodenSchau gefüllt
    private DalvoZo myStillstandsScript;
    private GameObject myStillstandsKamera;
    private GameObject myInaktiv;                       // objekt InaktivierbareObjekte
    private Inaktiv myInaktivScript;                    // Script Inaktiv
    private Batch myBatchScript;                    // Script Batch
    private Rigidbody myRigid;
    #region Steuerung
    /// <summary>
    /// Allowed grid sizes, read from the Raster component of the standstill camera near the end of
    /// Start. The raster buttons need it, so they only work after Start has finished.
    /// </summary>
    private int[] zulRaster;
    private Raster myRasterScript;                      // Raster von der Stillstandskamera
    private Vector3 myObjectAltPos = new Vector3();     // alte Position
    private Quaternion myObjectAltRot = Quaternion.identity;   // alte Rotation
    private Button myDeleteButton;                      // hole Button aus COntainer
    private Button myRotateButton;                      // hole Button aus COntainer
    private Button myFertigButton;                      // hole Button aus COntainer
    private Button myTranslateButton;                   // hole Button aus COntainer
    private Button myButtonTranslateOst;                // hole Button aus COntainer
    private Button myButtonTranslateWest;               // hole Button aus COntainer
    private Button myButtonTranslateNord;               // hole Button aus COntainer
    private Button myButtonTranslateSued;               // hole Button aus COntainer
    private GameObject myWinkelauswahl;                 // Winkelauswahlmenue
    private Slider sliderScriptRotate;                  // Buttonscript
    private Text wertRotate;                            // Text Eingabefeld
    private float fRotate;                              // Slidervariable
    /// <summary>
    /// Base rotation that OnValueRotateChanged multiplies the slider yaw onto.
    /// </summary>
    private Quaternion mQuad;                           // Quad Kamera
    private bool bRotateToggle;                         // Schalter für Rotate
    private bool bTranslateToggle;                      // Schalter für Verschiebung
    /// <summary>
    /// Reference pose for batchChange and for restoring on fortsetzen(false). It is refreshed after
    /// each written change, by fortsetzen(true) and by setVarEbeneKopieren.
    /// </summary>
    private Vector3 posAlt = Vector3.negativeInfinity;  // alte Position
    private Quaternion rotAlt = Quaternion.identity;    // alte Rotation
    private GameObject myVerschiebemenue;               // Steuermenue zum Verschieben
    private Button myButtonRasterPlus;                  // Raster kleiner admachen
    private Button myButtonRasterMinus;                 // Raster groesser machen
    private Text myTextRasterWert;                      // Anzeigewert Raster
    /// <summary>
    /// Set by every rotate and move action. OnButtonFertigPressed writes a batch change only when
    /// it is true.
    /// </summary>
    private bool bChanged = false;                      // Wert verändert
    /// <summary>
    /// True while a delayed batchChange is pending, so BatchChangeDelayed starts at most one
    /// coroutine at a time.
    /// </summary>
    private bool bStopC = false;                        // verhindern mehrfaches aufrufen batchChange
    /// <summary>
    /// Makes BodenFaellt do its work only on the first call.
    /// </summary>
    private bool bBodenFaellt;                          // Boden herunterlassen
    private Flusssteuerung myFlusssteuerung;            // rigidbody zurücksetzen
    #endregion
    /// <summary>
    /// Marks the plant as a copy. This suppresses the camera follow in Start and adds IdOri,
    /// IdBasisC and PfadKopie to the batch step.
    /// </summary>
    public bool bCopy;
    /// <summary>
    /// Id of the object this copy was made from, stored as the IdOri attribute.
    /// </summary>
    public int iDOri;
    #endregion

    #region Setup
    // Start is called before the first frame update
    void Start()
    {
        // erst starten, wenn alle Parameter gesetzt
        if (isAngelaufen) { return; }
        // Global speichern pflanze
        iniVar();
        // An empty or misspelled folder name would make the hierarchy path below invalid, so the
        // plant is removed before anything is registered.
        if (sBaumStrauch != "Baeume" && sBaumStrauch != "Straeucher" && sBaumStrauch != "Blumen")
        {
            myInaktivScript.MessageBox("Bitte Pflanzendirectory Baeume/Straeucher/Blumen richtig eintragen");
            Destroy(this.gameObject);
            return;
        }
        // hole aktive Gruppe
        GameObject myMutterObjekt = null;
        // With an active group the parent is Gruppen/<group>/Pflanzen/<kind>, otherwise
        // Pflanzen/<kind>. A missing folder makes .gameObject throw.
        GameObject myGruppe = myInaktivScript.GetActGruppe();
        if (myGruppe != null)
        {
            myMutterObjekt = myInstObj.transform.Find("Gruppen/" + myGruppe.name + "/Pflanzen/" + sBaumStrauch).gameObject;
        }
        else
        {
            myMutterObjekt = myInstObj.transform.Find("Pflanzen/" + sBaumStrauch).gameObject;
        }
        // The parent has to be set before batchEintrag and makeLink, because both read the plant's
        // path and its parent's name.
        this.gameObject.transform.SetParent(myMutterObjekt.transform);
        // hole Bauplatte falls im Batch enthalten
        if (batch)
        {
            // Only an id other than int.MaxValue is looked up as the plate this plant stood on
            // when the batch was recorded.
            int idBauplatte = myBatchScript.getParameterInt("IdBauplatte");
            if (idBauplatte != int.MaxValue)
            {
                myBauplatteGefunden = myBatchScript.getGOSuchenAlt(idBauplatte);
            }
        }
        // setze Pflanze auf Boden
        if (myBauplatteGefunden == null)
        {
            // nur, wenn myObjektBedienung null
            if (myObjektBedienung == null)
            {
                // The first loop finds the height of the highest hit surface. The second loop then
                // uses it to ignore lower surfaces.
                float yMax = -100f;                                 // für Bodenprueung
                // schaue Pflanze vom Stillstandsboden nach unten
                hitInfo = Physics.SphereCastAll((gameObject.transform.position + 15 * Vector3.up), durchmesserPflanzplatz, -Vector3.up, 1000f);
                // lege erst yUnten fest damit kein Problem von mehreren ähnlich hohen Objekten
                foreach (RaycastHit hs in hitInfo)
                {
                    // A hit counts when its top (centre y plus half its local y scale) is above
                    // the current yMax. The value stored is the centre y. Example: a collider at y
                    // 0 with scale y 1 has top 0.5 > -100, so yMax becomes 0.
                    if (yMax < hs.collider.transform.position.y + hs.collider.transform.localScale.y / 2 &&
                       hs.collider.name != "Stillstandskamera" && hs.collider.name != gameObject.name)
                    {
                        yMax = hs.collider.transform.position.y;
                    }
                }
                // Starts at the cast length, so the first accepted hit always passes the distance
                // test.
                float minDist = 1000f;
                foreach (RaycastHit hs in hitInfo)
                {
                    // Interactively, hits whose centre lies more than 0.01 below yMax are skipped,
                    // so the plant goes onto the highest surface. In batch mode all hits are
                    // considered.
                    if (!batch && hs.collider.transform.position.y < (yMax-0.01f))
                    {
                        continue;
                    }
                    // damit nicht auf den niedrigsten Boden abgestellt wird bei mehreren Beden
                    if (hs.distance > minDist) { continue; }
                    // nicht auf sich selbst und auf Stillstandskamera setzen
                    if (hs.collider.name == gameObject.name || hs.collider.name == "Stillstandskamera" ||
                        hs.collider.name == "Hoehenkorrektur" || hs.collider.tag == "Dachteil" ||
                        hs.collider.name == "ZeigerCursor") { continue; }
                    // Abstellung auf Pflanzplatte
                    if (hs.collider.gameObject.tag == "Bauplatte" || hs.collider.gameObject.name == "Bauplatte1")
                    {
                        Bauplatte platteScript = hs.collider.gameObject.GetComponent<Bauplatte>();
                        // In batch mode the recorded position is kept and myPosDiff keeps its
                        // previous value.
                        if (!batch)
                        {
                            // hier korrekte Plattenposition nehmen 
                            myPosDiff = Vector3.up * (hs.collider.transform.position.y + hs.collider.transform.localScale.y / 2 -
                                gameObject.transform.position.y + yKorr);
                            gameObject.transform.position = gameObject.transform.position + myPosDiff;
                        }
                        // suche jetzt zugehoerige Bauplatte
                        myBauplatteGefunden = hs.collider.gameObject;
                        // gehe um die Hoehendifferenz mit
                        if (!bCopy)
                        {
                            // The camera follows interactively, or in batch mode only when
                            // setPosReleased returns true. The offset backs the camera off 20
                            // units along its forward axis.
                            if (!batch || myBatchScript.setPosReleased())
                            {
                                myStillstandsScript.Nachfahren(myPosDiff - myStillstandsKamera.transform.forward * 20);
                            }
                        }
                        // Later hits that lie farther away than this one are skipped, so the
                        // nearest accepted surface decides.
                        minDist = hs.distance;
                    }
                    // Abstellung auf Terrain
                    else if (hs.collider.gameObject.name == "Terrain" ||
                        hs.collider.gameObject.tag == "Floor" ||
                        hs.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
                    {
                        // Abstellung auf Grundplatte
                        if (!batch)
                        {
                            // Unlike the plate case, this uses the collider's centre y and no half
                            // scale. Example: terrain at y 0, plant at y 15 and yKorr 0.5 gives a
                            // difference of -14.5 and a final y of 0.5.
                            myPosDiff = Vector3.up * (hs.collider.transform.position.y  -
                                gameObject.transform.position.y + yKorr);
                            gameObject.transform.position = gameObject.transform.position + myPosDiff;
                        }
                        // gehe um die Hoehendifferenz mit
                        if (!bCopy)
                        {
                            if (!batch || myBatchScript.setPosReleased())
                            {
                                myStillstandsScript.Nachfahren(myPosDiff - myStillstandsKamera.transform.forward * 20);
                            }
                        }
                        minDist = hs.distance;
                    }
                    // kein Raster gefunden
                    else
                    {
                        // A hit that is neither excluded above nor a plate or floor aborts the
                        // placement: Start shows a message, destroys the plant, ends the batch
                        // step and returns, so no batch entry or link is made. If the cast hits
                        // nothing, the plant keeps its height and has no plate.
                        myInaktivScript.MessageBox("Nach unten kein Pflanzplatz. Bitte über freiem Platz oder über Bauplatte bauen");
                        Destroy(this.gameObject);
                        myBatchScript.stepEnd();
                        return;
                    }
                }
            }
            // aus Ebene kopiert, wo Boden nicht gefunden wird
            else
            {
                // Copied from a level where the ground cannot be found, so the plate already
                // chosen by the caller is used.
                myBauplatteGefunden = myBauplatteSelect;
            }
        }
        // bei gefundener Bauplatte wird Stillstandskamera mit Pflanzposition geschwenkt
        else if (!bCopy)
        {
            // A plate taken from the batch keeps its recorded position. The camera only turns
            // toward the plant and moves along, 20 units back and 10 units up.
            myStillstandsScript.LookAt(transform.position);
            myPosDiff = transform.position - myStillstandsScript.transform.position;
            if (myBatchScript.setPosReleased())
            {
                myStillstandsScript.Nachfahren(myPosDiff - myStillstandsKamera.transform.forward * 20 + myStillstandsKamera.transform.up * 10);
            }
        }
        // Has to run before makeLink, because for a plate without an id it makes the batch assign
        // one.
        batchEintrag();
        // neue Position in der Bauplatte eintragen
        if (myBauplatteGefunden != null)
        {
            // The link path is rebuilt from the parent folder name and the plant name, the same
            // way the parent was found earlier, so LDel can later resolve it.
            LLink myLLink = myBauplatteGefunden.GetComponent<LLink>();
            GameObject myGruppeLoc = myInaktivScript.GetActGruppe();
            if (myGruppeLoc == null)
            {
                myLLink.makeLink("InstObjekte/Pflanzen/"
                    + transform.parent.gameObject.name + "/" + gameObject.name,
                    lTyp.stehtAuf);
            }
            else
            {
                myLLink.makeLink("InstObjekte/Gruppen/"+ myGruppeLoc.name +"/Pflanzen/"
                    + transform.parent.gameObject.name + "/" + gameObject.name,
                    lTyp.stehtAuf);
            }
        }
        // Raster von der Kamera holen
        myRasterScript = myStillstandsKamera.GetComponent<Raster>();
        zulRaster = myRasterScript.GetRasterArray(); // Rasterobjekt aus Stillstandskamera
        // Script aktiviert
        isAngelaufen = true;
        // Aufruf durch Objektbedienung
        if (myObjektBedienung != null && !batch)
        {
            // The edit menu is hooked only for an interactive call from ObjektBedienung. The plate
            // submenu is removed so both are not open at once.
            UntermenueAendernObjektEinhaengen();
            myObjektBedienung.UntermenueBauplatteLoeschen();
        }
        // stepEnd is also called on the no-ground abort branch, but not when the folder name is
        // wrong.
        myBatchScript.stepEnd();
    }

    private void iniVar()
    {
        // Every lookup goes by a fixed scene name, so these objects must exist. This has to run
        // before any member that uses the batch script, the Inaktiv script or the camera, which is
        // why fortsetzen and setVarEbeneKopieren call it too.
        myVorlagen = GameObject.Find("Vorlagen");
        myInstObj = GameObject.Find("InstObjekte");
        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();
        myStillstandsKamera = myInaktivScript.GetObject("Stillstandskamera");
        myStillstandsScript = myStillstandsKamera.GetComponent<DalvoZo>();
    }
    private void batchEintrag()
    {
        // Works out the plate id for the step. Bauplatte1 without an iDscript opens an algorithm
        // with startAlg and beginModAlg. Any other plate without an iDscript gets beginMod. A
        // plate with an iDscript uses its iD.
        int idBauplatte = 0;
        int idBauplatteAusgang = 0;
        if (myBauplatteGefunden != null)
        {
            iDscript idPlatteScript = myBauplatteGefunden.GetComponent<iDscript>();
            if (idPlatteScript == null && myBauplatteGefunden.name == "Bauplatte1")
            {
                myBatchScript.startAlg();
                idBauplatteAusgang = myBatchScript.beginModAlg(myBauplatteGefunden, 1, "Bauplatte");
            }
            else if (idPlatteScript == null)
            {
                idBauplatteAusgang = myBatchScript.beginMod(myBauplatteGefunden, 1, "Bauplatte");
            }
            else
            {
                idBauplatteAusgang = idPlatteScript.iD;
            }
        }
        // A plant that already has an id reports its basis as changed with the copy flag.
        // Otherwise a new basis is set.
        int idBasis = myBatchScript.getID(gameObject);
        if (idBasis != 0)
        {
            bool basisAlt = false;
            myBatchScript.setBasisChangedNeu(idBasis, bCopy, true, ref basisAlt);
        }
        else
        {
            myBatchScript.setBasis();
        }
        int step = myBatchScript.beginStep(gameObject.name, 1, typ);
        // The position is stored with getNegPos added, the same way batchChange stores later
        // moves.
        myBatchScript.addParameter("Position", gameObject.transform.position + myBatchScript.getNegPos());
        myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
        myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
        if (myBauplatteGefunden != null)
        {
            // PfadBasis comes from the plant's own id found above, which may be 0 for a new plant.
            myBatchScript.addParameter("PfadBasis", myBatchScript.getIDpfad(idBasis));
            myBatchScript.addParameter("IdBauplatte", idBauplatteAusgang);
        }
        else
        {
            // Without a plate the step is rooted at the InstObjekte folder and gets no
            // IdBauplatte.
            myBatchScript.addParameter("PfadBasis", "InstObjekte");
        }
        int idBauplatteAlt = myBatchScript.getIDalt();
        // Attaches the step number and the previous id to the plant's iDscript, which batchChange
        // and Delete later read.
        myBatchScript.storeIDscript(gameObject, step, idBauplatteAlt);
        if (bCopy)
        {
            // Copies record the original's id and the copy id as IdBasisC, plus their own path as
            // PfadKopie.
            myBatchScript.addAttribute("IdOri", iDOri);
            myBatchScript.setIdCopy(step);
            myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
            string pfad = myBatchScript.getPfadname(gameObject);
            myBatchScript.addParameter("PfadKopie", pfad);
        }

    }

    // Untermenue einhaengen
    private void UntermenueAendernObjektEinhaengen()
    {
        // Places the submenu 72 pixels below the plant button, shifted 100 pixels right when an
        // ObjektBedienung is set. The position is applied now and again by setPos at the end of
        // the frame, so the later value is the one that stays.
        GameObject myUntermenue = myInaktivScript.GetObject("UntermenueAendernObjekt").transform.Find("VerschiebbarerBereich").gameObject;

        if (myButtonPflanzeObjektG != null)
        {
            if (myObjektBedienung == null)
            {
                myUntermenue.transform.position = myButtonPflanzeObjektG.transform.position - Vector3.up * 72;
                StartCoroutine(setPos(myUntermenue, myButtonPflanzeObjektG.transform.position - Vector3.up * 72));
            }
            else
            {
                myUntermenue.transform.position = myButtonPflanzeObjektG.transform.position - Vector3.up * 72 + Vector3.right * 100;
                StartCoroutine(setPos(myUntermenue, myButtonPflanzeObjektG.transform.position - Vector3.up * 72 + Vector3.right * 100));
            }
        }
        // Text Objekttext
        myUntermenue.transform.Find("Objekttext").gameObject.GetComponent<Text>().text = gameObject.name;
        // Button Objektloeschen
        myDeleteButton = myUntermenue.transform.Find("ButtonDelete").gameObject.GetComponent<Button>();
        // Listeners are only added here and only removed all at once in
        // UntermenueAendernObjektAushaengen. Hooking twice without unhooking in between would call
        // each handler twice.
        myDeleteButton.onClick.AddListener(OnButtonObjektDeletePressed);
        // Button Rotate Bauplatte
        myRotateButton = myUntermenue.transform.Find("ButtonRotate").gameObject.GetComponent<Button>();
        myRotateButton.onClick.AddListener(OnButtonObjektRotatePressed);
        // Button Fertig Bauplatte
        myFertigButton = myUntermenue.transform.Find("ButtonFertig").gameObject.GetComponent<Button>();
        myFertigButton.onClick.AddListener(OnButtonFertigPressed);
        // Button Translate Bauplatte
        myTranslateButton = myUntermenue.transform.Find("ButtonTranslate").gameObject.GetComponent<Button>();
        myTranslateButton.onClick.AddListener(OnButtonObjectTranslatePressed);
        // The move submenu and the rotate slider are children of their buttons and are hidden
        // until those buttons are toggled.
        myVerschiebemenue = myTranslateButton.transform.Find("UntermenueVerschieben").gameObject;
        // Button translate ost zeichnen
        myButtonTranslateOst = myVerschiebemenue.transform.Find("ButtonRechts").gameObject.GetComponent<Button>();
        myButtonTranslateOst.onClick.AddListener(OnButtonOstVerschiebenPressed);
        // Button translate west zeichnen
        myButtonTranslateWest = myVerschiebemenue.transform.Find("ButtonLinks").gameObject.GetComponent<Button>();
        myButtonTranslateWest.onClick.AddListener(OnButtonWestVerschiebenPressed);
        // Button translate nord zeichnen
        myButtonTranslateNord = myVerschiebemenue.transform.Find("ButtonVorwaerts").gameObject.GetComponent<Button>();
        myButtonTranslateNord.onClick.AddListener(OnButtonNordVerschiebenPressed);
        // Button translate sued zeichnen
        myButtonTranslateSued = myVerschiebemenue.transform.Find("ButtonRueckwaerts").gameObject.GetComponent<Button>();
        myButtonTranslateSued.onClick.AddListener(OnButtonSuedVerschiebenPressed);
        // Untermenue aktiv machen
        myInaktivScript.activate("UntermenueAendernObjekt");
        // Translate Menue noch nicht aktivieren,
        myVerschiebemenue.SetActive(false);
        // Slidermenue finden
        myWinkelauswahl = myRotateButton.transform.Find("SliderRotate").gameObject;
        // Slidermenue deaktivieren
        myWinkelauswahl.SetActive(false);
        sliderScriptRotate = myWinkelauswahl.GetComponent<Slider>();
        sliderScriptRotate.onValueChanged.AddListener(OnValueRotateChanged);
        // Both toggles start off, matching the hidden move menu and slider.
        bRotateToggle = false;
        bTranslateToggle = false;

        // Button rasterwerterhöhen
        myButtonRasterPlus = myUntermenue.transform.Find("UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject.GetComponent<Button>();
        myButtonRasterPlus.onClick.AddListener(OnButtonRasterPlusPressed);
        // Button rasterwertminus
        myButtonRasterMinus = myUntermenue.transform.Find("UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject.GetComponent<Button>();
        myButtonRasterMinus.onClick.AddListener(OnButtonRasterMinusPressed);
        // Anzeige des Rasterwertes
        myTextRasterWert = myUntermenue.transform.Find("UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject.GetComponent<Text>();
    }
    // lege Untermenue neu 
    public IEnumerator setPos(GameObject myVB, Vector3 myPos)
    {
        // Waits until the end of the frame so this assignment comes after the rest of that frame's
        // updates.
        yield return new WaitForEndOfFrame();
        myVB.transform.position = myPos;
    }

    // Untermenue aushaengen
    private void UntermenueAendernObjektAushaengen()
    {
        // Every listener on these shared buttons and the slider is removed, not only this plant's.
        // The move and raster button fields are not cleared. Any open slider or move menu is
        // hidden before the whole submenu is deactivated.
        if (myDeleteButton != null)
        {
            myDeleteButton.onClick.RemoveAllListeners();
        }
        if (myRotateButton != null)
        {
            myRotateButton.onClick.RemoveAllListeners();
        }
        if (myFertigButton != null)
        {
            myFertigButton.onClick.RemoveAllListeners();
        }
        if (myTranslateButton != null)
        {
            myTranslateButton.onClick.RemoveAllListeners();
        }
        if (myButtonTranslateOst != null)
        {
            myButtonTranslateOst.onClick.RemoveAllListeners();
        }
        if (myButtonTranslateWest != null)
        {
            myButtonTranslateWest.onClick.RemoveAllListeners();
        }
        if (myButtonTranslateNord != null)
        {
            myButtonTranslateNord.onClick.RemoveAllListeners();
        }
        if (myButtonTranslateSued != null)
        {
            myButtonTranslateSued.onClick.RemoveAllListeners();
        }
        if (myButtonRasterPlus != null)
        {
            myButtonRasterPlus.onClick.RemoveAllListeners();
        }
        if (myButtonRasterMinus != null)
        {
            myButtonRasterMinus.onClick.RemoveAllListeners();
        }
        if (sliderScriptRotate != null)
        {
            sliderScriptRotate.onValueChanged.RemoveAllListeners();
        }
        myDeleteButton = null;
        myRotateButton = null;
        myFertigButton = null;
        myTranslateButton = null;
        if (bRotateToggle)
        {
            myWinkelauswahl.SetActive(false);
            bRotateToggle = false;
        }
        if (bTranslateToggle)
        {
            myVerschiebemenue.SetActive(false);
            bTranslateToggle = false;
        }
        myInaktivScript.deActivate("UntermenueAendernObjekt");
    }
    #endregion
    #region Steuerung
    // Button zum Loeschen des Objektes
    public void OnButtonObjektDeletePressed()
    {
        // Removes the plant's batch step when it has an id, then deletes the links it holds.
        // Destroy takes effect at the end of the frame, so the menu cleanup after it still runs on
        // this object.
        iDscript iDgefunden = gameObject.GetComponent<iDscript>();
        if (iDgefunden != null)
        {
            myBatchScript.deleteStep(iDgefunden.iD, ""); // iD von this.gameObject          
        }
        LDelTree(gameObject);
        Destroy(gameObject);
        UntermenueAendernObjektAushaengen();
        // alten Button wieder aktivieren
        if (myObjektBedienung != null) { myObjektBedienung.OnButtonMouseRelPressed(); }
    }
    public void LDelTree(GameObject myObject)
    {
        // Walks the whole child tree. Children named GLink(Clone) are link markers: they are
        // resolved by LDel and not searched further.
        for (int i = 0; i < myObject.transform.childCount; i++)
        {
            GameObject myChild = myObject.transform.GetChild(i).gameObject; 
            if (myChild.name == "GLink(Clone)")
            {
                LDel(myChild);
            }
            else
            {
                LDelTree(myChild);
            }
        }
    }
    private void LDel(GameObject myObject)
    {
        // Resolves the link target by its stored path. Exceptions in the lookups are swallowed and
        // show up only as null results.
        GLink myGlink = myObject.GetComponent<GLink>();
        GameObject myZiel = null;
        try
        {
            myZiel = GameObject.Find(myGlink.myCLink.pfadNameZiel);
        }
        catch { }
        if(myZiel == null)
        {
            myInaktivScript.MessageBox("Falscher Zielpfad: " + myGlink.myCLink.pfadNameZiel);
            return;
        }
        LLink myLLink = null;
        try
        {
            myLLink = myZiel.GetComponent<LLink>();
        }
        catch { }
        // The LLink may sit on the target itself or on its parent. If neither has one, a message
        // is shown and the link is left in place.
        if(myLLink == null)
        {
            try
            {
                myLLink = myZiel.transform.parent.gameObject.GetComponent<LLink>();
            }
            catch { }
            if (myLLink == null)
            {
                myInaktivScript.MessageBox("Link-Skript fehlt: " + myGlink.myCLink.pfadNameZiel + "//" + myZiel.transform.parent.gameObject.name);
                return;
            }
        }
        // Removes the entry on the target's LLink that points back to this marker.
        myLLink.delLink(myGlink.myCLink.myPfad);
    }

    // Untermenue für Rotate
    public void OnButtonObjektRotatePressed()
    {
        // Opening rotate closes the move menu first, so only one of the two is visible at a time.
        myWinkelauswahl = myRotateButton.transform.Find("SliderRotate").gameObject;

        // Steuerungsmenue ausscheiden
        if (bTranslateToggle)
        {
            bTranslateToggle = false;
            myVerschiebemenue.SetActive(false);
        }

        if (!bRotateToggle)
        {
            // Winkelauswahl aktivieren
            myWinkelauswahl.SetActive(true);
            // Script aus Rotate Button holen
            sliderScriptRotate = myWinkelauswahl.GetComponent<Slider>();
            // Text von Wert
            GameObject textWert = myInaktivScript.GetObject("UntermenueAendernObjekt").transform.Find("VerschiebbarerBereich/ButtonRotate/SliderRotate/Panel/Wert").gameObject;
            wertRotate = textWert.GetComponent<Text>();
            // alten Schalterwert holen
            if (myBauplatteSelect != null)
            {
                // The base rotation is taken once when the slider opens, so slider angles are
                // relative to the selected plate's rotation at that moment.
                mQuad = myBauplatteSelect.transform.rotation;
            }
            bRotateToggle = true;
        }
        else
        {
            // Winkelauswahl deaktivieren
            myWinkelauswahl.SetActive(false);
            bRotateToggle = false;
        }
    }
    public void OnValueRotateChanged(float value)
    {
        // Values within 1.5 degrees of 0, 90 or -90 snap to that angle. Example: 89.2 becomes 90,
        // while 87 stays 87.
        fRotate = sliderScriptRotate.value;
        // Überspringen Schwankung um 0
        if (fRotate < 1.5f && fRotate > -1.5f) { fRotate = 0f; }
        if (fRotate < 91.5f && fRotate > 88.5f) { fRotate = 90f; }
        if (fRotate < -88.5 && fRotate > -91.5) { fRotate = -90f; }
        wertRotate.text = fRotate.ToString();
        Quaternion Drehung = Quaternion.Euler(0, fRotate, 0);
        if(myBauplatteSelect== null)
        {
            mQuad = Quaternion.identity;
        }
        // The yaw is applied on top of the base rotation. Without a selected plate the base is
        // identity, so the plant gets the absolute yaw fRotate.
        transform.rotation = Drehung * mQuad;
        bChanged = true;
    }
    // Untermenue für Verschiebung
    public void OnButtonObjectTranslatePressed()
    {
        // Looks up the Inaktiv script again when iniVar has not run on this instance.
        if (myInaktivScript == null)
        {
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        }
        myVerschiebemenue = myTranslateButton.transform.Find("UntermenueVerschieben").gameObject;

        // Steuerungsmenue ausscheiden
        if (bRotateToggle)
        {
            bRotateToggle = false;
            myWinkelauswahl.SetActive(false);
        }

        if (!bTranslateToggle)
        {
            // Translate Menue aktivieren
            myVerschiebemenue.SetActive(true);
        }
        else
        {
            myVerschiebemenue.SetActive(false);
        }
        // Toggles between shown and hidden, so a second click closes the menu.
        bTranslateToggle = !bTranslateToggle;


    }
    // Einzelmenues

    private void OnButtonOstVerschiebenPressed()
    {
        // Moves by half the grid along the plant's own right axis, so the direction follows its
        // rotation. Example: fRaster 2 moves it 1 unit. The other three buttons do the same along
        // -right, forward and -forward.
        gameObject.transform.position = gameObject.transform.position + fRaster / 2 * gameObject.transform.right;
        bChanged = true;
    }

    private void OnButtonWestVerschiebenPressed()
    {
        gameObject.transform.position = gameObject.transform.position - fRaster / 2 * gameObject.transform.right;
        bChanged = true;
    }

    private void OnButtonNordVerschiebenPressed()
    {
        gameObject.transform.position = gameObject.transform.position + fRaster / 2 * gameObject.transform.forward;
        bChanged = true;
    }

    private void OnButtonSuedVerschiebenPressed()
    {
        gameObject.transform.position = gameObject.transform.position - fRaster / 2 * gameObject.transform.forward;
        bChanged = true;
    }

    private void OnButtonFertigPressed()
    {
        // Objekt auf Position setzen und Koordinaten sichern.
        if (bChanged)
        {
            // The change is written only when something was edited. Afterwards the new world pose
            // becomes the reference.
            batchChange();
            posAlt = transform.position;
            rotAlt = transform.rotation;
        }
        if (myObjektBedienung != null)
        {
            myObjektBedienung.ObjektmenueAktualisieren();
        }
        // funktioniert im Batch und von Hand
        if (!batch)
        {
            // In batch mode the menu stays hooked. stepEnd runs in both modes.
            UntermenueAendernObjektAushaengen();
        }
        myBatchScript.stepEnd();

    }
    // verzoegerte Stellung nach Bearbeitung
    public void BatchChangeDelayed()
    {
        // Debounces repeated calls: only the first call within the 5 second wait starts the
        // coroutine.
        if (bStopC) { return; }
        StartCoroutine(delBatchChange());
        bStopC = true;
    }


    private IEnumerator delBatchChange()
    {
        // After 5 seconds the change is written, the guard is released and the current local pose
        // becomes the new reference.
        yield return new WaitForSeconds(5);
        batchChange();
        bStopC = false;
        posAlt = transform.localPosition;
        rotAlt = transform.localRotation;
    }
    private void batchChange()
    {
        bool batchSetzen = false;
        int idErgebnis;
        int idBisher = 0;
        try
        {
            // In batch mode iDalt serves as both the previous and the resulting id. Interactively
            // iD is the previous id and the result is 0. Without an iDscript the exception is
            // caught and nothing is written.
            if (batch)
            {
                idBisher = gameObject.GetComponent<iDscript>().iDalt;
                idErgebnis = idBisher;
            }
            else
            {
                idBisher = gameObject.GetComponent<iDscript>().iD;
                idErgebnis = 0;
            }

        }
        catch
        {
            return;
        }
        // Position and rotation are checked separately, but beginChan is opened at most once, so a
        // combined edit gives one change step with both parameters.
        if (transform.localPosition != posAlt)
        {
            myBatchScript.beginChan(gameObject.GetComponent<iDscript>().iD, idErgebnis, idBisher);
            myBatchScript.addParameter("Position", transform.position + myBatchScript.getNegPos());
            batchSetzen = true;
        }
        if (transform.localRotation != rotAlt)
        {
            if (!batchSetzen)
            {
                myBatchScript.beginChan(gameObject.GetComponent<iDscript>().iD, idErgebnis, idBisher);
                batchSetzen = true;
            }
            // Added to whichever change step is open, whether the position check opened it or the
            // line just above did.
            myBatchScript.addParameter("Rotation", transform.rotation);
        }
    }

    public void fortsetzen(bool bOn)
    {
        iniVar();
        if (bOn)
        {
            // Saves the current local pose so that fortsetzen(false) can undo the edits.
            bFortsetzen = true;
            // alte Werte holen
            posAlt = transform.localPosition;
            rotAlt = transform.localRotation;
            UntermenueAendernObjektEinhaengen();
        }
        else
        {
            // Restores the pose only after an earlier fortsetzen(true), so a stray false call does
            // not move the plant to the initial reference.
            if (bFortsetzen)
            {
                //Alte Werte zuruecksetzen
                transform.localPosition = posAlt;
                transform.localRotation = rotAlt;
            }
            UntermenueAendernObjektAushaengen();
            bFortsetzen = false;
        }
    }

    public float getSizePflanze()
    {
        float sizeReturn = 0;
        // A size is returned only when the type matches its folder: Baum1 in Baeume gives 20,
        // Busch1 in Straeucher 10, Blume1 in Blumen 6. Anything else gives 0, for example Baum1 in
        // Straeucher.
        switch (sBaumStrauch)
        {
            case "Baeume":
                if (typ == "Baum1") { sizeReturn = 20; }
                break;
            case "Straeucher":
                if (typ == "Busch1") { sizeReturn = 10; }
                break;
            case "Blumen":
                if (typ == "Blume1") { sizeReturn = 6; }
                break;
        }
        return sizeReturn;
    }

    private void OnButtonRasterPlusPressed()
    {
        if (myRasterIndex == 0)
        {
            // Steps to the previous array entry and wraps from the first to the last. Example:
            // with five entries, index 0 becomes 4.
            myRasterIndex = zulRaster.Length - 1;
        }
        else
        {
            myRasterIndex = myRasterIndex - 1;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();

    }

    private void OnButtonRasterMinusPressed()
    {
        // Steps to the next array entry and wraps from the last back to 0.
        if (myRasterIndex == zulRaster.Length - 1)
        {
            myRasterIndex = 0;
        }
        else
        {
            myRasterIndex = myRasterIndex + 1;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();

    }
    // bei bedarf Boden herunterfallen lassen
    public void BodenFaellt()
    {
        // Runs once. It reuses an existing Rigidbody or adds one, then enables gravity with all
        // constraints removed so the plant can fall.
        if (bBodenFaellt) { return; }
        bBodenFaellt = true;
        myRigid = gameObject.GetComponent<Rigidbody>();
        if(myRigid == null)
        {
            myRigid = gameObject.AddComponent<Rigidbody>();
        }
        myRigid.mass = 10;
        myRigid.useGravity = true;
        myRigid.angularDrag = 0.05f;
        myRigid.drag = 0.01f;
        myRigid.velocity = Vector3.zero;
        myRigid.constraints = RigidbodyConstraints.None;
        if (myFlusssteuerung == null)
        {
            GameObject myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myInaktiv.GetComponent<Flusssteuerung>();
            
        }
        // Counts the newly released Rigidbody on the shared Flusssteuerung.
        myFlusssteuerung.counterNewRigid++;
    }
    /// <summary>
    /// True between fortsetzen(true) and fortsetzen(false). It decides whether the saved pose is
    /// restored.
    /// </summary>
    bool bFortsetzen;

    public void setVarEbeneKopieren()
    {
        // Gets the references ready and takes the current local pose as the reference for
        // batchChange and fortsetzen.
        iniVar();
        posAlt = transform.localPosition;
        rotAlt = transform.localRotation;
    }
    #endregion
}
