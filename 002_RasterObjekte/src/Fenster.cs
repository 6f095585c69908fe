/*
 * Places a window into a wall built from grid cubes, lets the user move and resize it, then cuts
 * the matching opening into the wall and records the result as a batch step. GibWuerfel or GibWand
 * must run before Start, because Start reads the wall and cube group they store. In interactive
 * mode, Start positions a default-sized window, and OnGUI wires the menu buttons once. The
 * handlers change the grid offsets and the local scale, and OnButtonFertigPressed bakes the final
 * size into the mesh. In batch mode, Start reads size, offsets, rotation and position from the
 * Batch script and finishes at once. The finish step deletes the covered cubes, halves or moves
 * the cubes along the edges, and writes the step through BatchEintragen; later open/close and
 * paint edits go through a separate submenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RasterObjekte;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Start reads myWandU without a check, and the interactive path also needs myWuerfelG, so the
/// matching Gib call must come before the first frame.
/// </summary>
public class Fenster : MonoBehaviour
{
    /// <summary>
    /// With batch set, Start takes size and placement from the Batch script's parameters and calls
    /// the finish step itself, so no menu is shown.
    /// </summary>
    public bool batch, bHasRigid;
    /// <summary>
    /// While set, Start positions the menu, and each delete, failed check or finish calls
    /// OnButtonMouseRelPressed on it once and then clears it.
    /// </summary>
    public ObjektBedienung myObjektBedienung;
    /// <summary>
    /// Default size in grid units; GetLimits may lower both values so the window fits the wall.
    /// </summary>
    public int defWidth = 4;
    public int defHeight = 4;
    /// <summary>
    /// UI anchor that setPos and setPos2 use to place the two menus.
    /// </summary>
    public GameObject myButtonMenueObjektG;
    /// <summary>
    /// Open state: open enables the MeshCollider and closed enables the BoxCollider; it is recorded
    /// as the "FensterAuf" parameter.
    /// </summary>
    public bool bFensterAuf;
    public string myTyp = "Fenster1";
    /// <summary>
    /// Offset added both to the batch position and to the wall base point in GetLimits.
    /// </summary>
    public Vector3 pDiffCopy = Vector3.zero;
    /// <summary>
    /// A copy records IdOri, IdBasisC and PfadKopie as well, and it does not move the camera after
    /// a batch finish.
    /// </summary>
    public bool bCopy;
    public int IdOri;

    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private MeshGenerieren myMeshScript;
    private DalvoZo myStillstandskamera;
    private GameObject myMenueFenster;
    private GameObject myWuerfelG;
    private Mesh myMesh;

    private bool bAusgewaehlt = true;
    /// <summary>
    /// Set at the end of OnButtonFertigPressed; after that, delete no longer releases the
    /// ObjektBedienung or ends a sub-step, and a later first BatchEintragen uses beginStepChan.
    /// </summary>
    private bool bIsAngelaufen;
    /// <summary>
    /// Keeps OnGUI from adding the menu listeners more than once.
    /// </summary>
    private bool bCallback;
    /// <summary>
    /// bBlickrichtung comes from GibWuerfel and flips the sign of the left/right moves;
    /// bErstdurchlauf makes the first BatchEintragen write the full step.
    /// </summary>
    private bool bBlickrichtung, bErstdurchlauf=true;
    private Button myButtonFertig, myButtonAllesLoeschen;
    private Button myButtonLinksVerschieben, myButtonRechtsVerschieben;
    private Button myButtonBreitePlus, myButtonBreiteMinus;
    private Button myButtonHoehePlus, myButtonHoeheMinus;
    private Button myButtonFarbe;
    private Button myButtonHoch, myButtonRunter;
    private Text tBreite, tHoehe;
    /// <summary>
    /// Wall limits in grid units, filled by GetLimits from the cube group's info and checked by the
    /// move and resize handlers.
    /// </summary>
    private int limLinks, limRechts, limOben;
    /// <summary>
    /// World point at the bottom of the LOD1Wand child; heights are measured from here.
    /// </summary>
    private Vector3 positionFirstUnten;
    private float fRaster;
    /// <summary>
    /// richtungWand is the 2D wall direction, with its x and y mapped to world x and z;
    /// nRichtungWand is that direction turned a quarter turn in the horizontal plane.
    /// </summary>
    private Vector3 richtungWand,nRichtungWand;

    /// <summary>
    /// xRaster and yRaster move in half-grid steps away from the start position; xBreite and xHoehe
    /// collect whole-unit size changes until finish; posyFirst is the starting centre height in
    /// grid units.
    /// </summary>
    private float xRaster, yRaster, xBreite, xHoehe,posyFirst;
    public float myMeshWidth, myMeshHeight;

    /// <summary>
    /// myHits, myWandVektor and myAnfPos are shared by OnButtonFertigPressed, Ummauern and
    /// Halbsteine, so the latter two rely on myWandVektor having been set by the finish step.
    /// </summary>
    private RaycastHit[] myHits;
    private Vector3 myWandVektor, myAnfPos;

    private Ray myRay;
    /// <summary>
    /// Set to width plus 0.9 in the finish step; each Halbsteine call first lowers it by 0.5, so
    /// whichever edge routine runs second searches a shorter distance. Example: width 4 gives 4.9,
    /// and after one Halbsteine it is 4.4.
    /// </summary>
    private float suchDist;
    /// <summary>
    /// c holds the parity of the free cube span from GetLimits and is one input of the XOR choice
    /// in the finish step.
    /// </summary>
    private bool bDebugStop, c;   //zum testen
    /// <summary>
    /// Half the difference of the two side limits, used to measure widths from the span's centre
    /// rather than from the original cube.
    /// </summary>
    private float fVerschiebung;
    /// <summary>
    /// Material captured at init and refreshed after a finished paint.
    /// </summary>
    private matTyp myMatAlt;
    private MatScript myMatScript;
    /// <summary>
    /// UnSichtbar script on LOD1Wand; GetLimits calls setLOD0, and each exit of delete or finish
    /// calls resetLOD0.
    /// </summary>
    private UnSichtbar myUScript;
    private Wand myWandU;
    private int myFensterNummer;
    /// <summary>
    /// bFensterAufAlt is the open state last written to the batch; FensterAufZu compares against
    /// it, not against bFensterAuf.
    /// </summary>
    private bool bSelTemp = false, bFensterAufAlt = false;
    private int myBasisAlt;
    private iDscript myIdScript;

    /// <summary>
    /// True while the edit submenu is hooked in; fortsetzen switches between hooking it in and out.
    /// </summary>
    public bool bToggleFortsetzen = false;
    private GameObject myMenueFensterObjektBearbeiten, gruppeMalenAbschliessen;
    private Button myButtonMalen, myButtonMalenAbschliessen;
    private Toggle myToggleFensterAuf;
    private malen myMalen;
    /// <summary>
    /// True while the paint-confirm group is shown.
    /// </summary>
    private bool bToggleMalen;
    // Start is called before the first no activated frame update
    void Start()
    {
        // Must come first, because the rotation check below uses the camera and Inaktiv references
        // that iniVar fetches.
        iniVar();
        //Fenster darf nicht in gedrehter Umgebung eingefügt werden wg. Schlitzbildung bei Andock -> passiert in Batchingphase in der die Umgebung zugleich gedreht ist
        if (myStillstandskamera.getRotation(myWandU.gameObject, false, true))
        {

            myInactiveScript.MessageBox("Fenster kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung von Haus oder Gruppe zurücksetzten");
            if (myObjektBedienung != null)
            {
                // The ObjektBedienung is released before the object is destroyed, so it is not
                // left waiting for this window.
                myObjektBedienung.OnButtonMouseRelPressed();
                myObjektBedienung = null;
            }
            // Destroy takes effect only at the end of the frame, so the return is needed to skip
            // the rest of Start.
            Destroy(this.gameObject);
            return;
        }

        // Fetched in both modes, because setPos below positions it.
        myMenueFenster = myInactiveScript.GetObject("MenueFenster");
        if (myObjektBedienung != null)
        {
            // The coroutine waits until the end of the frame before it moves the menu.
            StartCoroutine(setPos());
        }


        xRaster = 0.0f; yRaster = 0.0f; xBreite = 0.0f; xHoehe = 0.0f;
        if (batch)
        {
            // In batch mode the cube group is looked up by name: "WandRohbau" plus the wall's name
            // from its fifth character on, so a wall named Wand3 gives WandRohbau3.
            myWuerfelG = myWandU.transform.Find("WandRohbau" + myWandU.name.Substring(4)).gameObject;
        }

        // Must run before posyFirst is computed, because it sets fRaster, limOben,
        // positionFirstUnten and possibly defHeight.
        GetLimits();
        //einfachheitshalber ohne Neuberechnung für Summenmeshs
        myWuerfelG.GetComponent<Wuerfel>().DelRigids();

        // The window is put under the "Fenster" child of the cube group's parent; its world
        // position is set again below.
        GameObject parent = myWuerfelG.gameObject.transform.parent.gameObject.transform.Find("Fenster").gameObject; ;
        this.gameObject.transform.SetParent(parent.transform, false);
        this.gameObject.name = "Fenster" + myFensterNummer.ToString();

        // Computed in integer arithmetic before being stored as a float. Example: limOben 10 and
        // defHeight 4 give (10-2)*3/4 = 6; limOben 3 and defHeight 3 give 6/4 = 1.
        posyFirst = (limOben - defHeight / 2) * 3 / 4;
        // Keeps the centre at least half a window above the wall bottom, so the lower edge never
        // starts below it.
        if (posyFirst < defHeight / 2) posyFirst = defHeight / 2;
        // The centre height is converted to world units with fRaster.
        this.transform.position = positionFirstUnten + posyFirst * fRaster * Vector3.up;


        if (!batch)
        {
            // The size fields show placeholder text with the default width and height.
            GameObject myTextTB = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
            tBreite = myTextTB.GetComponent<Text>();
            tBreite.text = defWidth.ToString();
            GameObject myTextTH = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
            tHoehe = myTextTH.GetComponent<Text>();
            tHoehe.text = defHeight.ToString();

            myInactiveScript.activate("MenueFenster");

            // The mesh is built once at the default size; later resizing only changes localScale
            // until the finish step rebuilds the mesh.
            myMesh = myMeshScript.FensterMeshVerwaltung(fRaster, defHeight, defWidth);
            myMeshWidth = defWidth;
            myMeshHeight = defHeight;
            this.gameObject.GetComponent<MeshFilter>().sharedMesh = myMesh;

            // Rotation um Wanderlegung rückgängig zu machen
            Quaternion tmp = this.gameObject.transform.rotation;
            // (x, y) becomes (y, 0, -x); its dot product with the 3D wall vector (x, 0, y) is
            // zero, so the window faces across the wall.
            nRichtungWand = new Vector3(richtungWand.y, 0, -richtungWand.x);
            this.gameObject.transform.rotation = Quaternion.LookRotation(nRichtungWand) * tmp;
            // Adds 0.1*fRaster to the z scale during editing; the finish step resets the scale to
            // one.
            this.gameObject.transform.localScale += Vector3.forward * fRaster * 0.1f;
        }
        else
        {
            // One variable is reused for all four parameters; a NaN result means the parameter is
            // absent, and the current value is kept.
            float myHeight;
            myHeight = myBatchScript.getParameterFloat("width");
            if (!float.IsNaN(myHeight)) myMeshWidth = myHeight;
            myHeight = myBatchScript.getParameterFloat("height");
            if (!float.IsNaN(myHeight)) myMeshHeight = myHeight;

            myHeight = myBatchScript.getParameterFloat("xRaster");
            if (!float.IsNaN(myHeight)) xRaster = myHeight;
            myHeight = myBatchScript.getParameterFloat("yRaster");
            if (!float.IsNaN(myHeight)) yRaster = myHeight;

            Quaternion myRot= Quaternion.identity;
            // The rotation is applied only when the Batch script reports that one is stored.
            if (myBatchScript.getRotation(ref myRot))
                this.gameObject.transform.rotation = myRot;

            Vector3 myPos= myBatchScript.getPosition();
            // Vector3.negativeInfinity marks that no position is stored.
            if (!myPos.Equals(Vector3.negativeInfinity))
                this.gameObject.transform.position = myPos + pDiffCopy;//kommt aus Batch als relative Koordinaten gegenüber ParentObjekt.

            // Passing true skips the sweep placement test and the menu teardown.
            OnButtonFertigPressed(true);
        }

    }

    /// <summary>
    /// Fetches the shared scene scripts; BatchChange, the submenu hook and setVarEbeneKopieren call
    /// it too when Start has not run.
    /// </summary>
    private void iniVar()
    {
        GameObject myIn = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myIn.GetComponent<Inaktiv>();
        myBatchScript = myIn.GetComponent<Batch>();
        myMeshScript = this.gameObject.GetComponent<MeshGenerieren>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myMatScript = this.gameObject.GetComponent<MatScript>();
        myMatAlt = myMatScript.getMatAct();
    }

    /// <summary>
    /// Derives the grid size, the base point and the side and top limits from the cube group, and
    /// shrinks the default size to fit.
    /// </summary>
    private void GetLimits()
    {
        Wuerfel myScriptU = myWuerfelG.GetComponent<Wuerfel>();
        fRaster = myScriptU.myWuerfelInfo.fRaster;
        Transform myTransfu = myScriptU.transform.Find("LOD1Wand");
        // Bottom of LOD1Wand is its centre minus half its y scale, shifted by the copy offset and
        // the Batch script's negative position.
        positionFirstUnten = myTransfu.position - Vector3.up * (myTransfu.localScale.y / 2) + pDiffCopy+myBatchScript.getNegPos();
        richtungWand = myScriptU.richtungMauer;
        limOben = myScriptU.myWuerfelInfo.hoehe;
        // A wall lower than the default height caps the window at the wall height.
        if (limOben < defHeight) defHeight = limOben;

        // Example: grLeft 10, grRight 2 and nCubeOri 6 give limLinks 4 and limRechts 3.
        limLinks = myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grLeft - myScriptU.nCubeOri;
        limRechts = myScriptU.nCubeOri - myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grRight-1;

        myUScript = myWuerfelG.transform.Find("LOD1Wand").GetComponent<UnSichtbar>();
        // Switched to LOD0 for editing; delete and finish switch it back.
        myUScript.setLOD0();

        // Free span is grLeft-grRight-1; with the example above that is 7, which is not below 4,
        // so the else branch runs.
        if (myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grLeft - myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grRight - 1 < defWidth) //Wand ist schmaler als Fensterdefaultbreite
        {
            // In a narrow wall the right limit drops the -1, and the default width becomes the
            // whole span. Example: grLeft 5, grRight 2, nCubeOri 4 give limLinks 1, limRechts 2,
            // fVerschiebung 1 and defWidth 3.
            limRechts = myScriptU.nCubeOri - myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grRight;
            fVerschiebung = 0.5f * (limRechts - limLinks + 1);
            defWidth = myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grLeft - myWuerfelG.GetComponent<Wuerfel>().myWuerfelInfo.grRight;
            // defWidth/2 is integer division; if a side limit is smaller than the half width
            // measured from the centre, the width is cut to twice that limit.
            if (limLinks < -fVerschiebung + defWidth / 2)
            {
                defWidth = limLinks * 2;
            }

            if (limRechts < -fVerschiebung + defWidth / 2)
            {
                defWidth = limRechts * 2;
            }

            // C# % keeps the sign of the left operand, so a negative difference never counts as
            // odd here.
            c = ((limRechts - limLinks - 1) % 2 == 1);
        }
        else
        {
            // Example from above: 0.5*(3-4) = -0.5; neither check shrinks width 4, and c = (-1 % 2
            // == 1) is false.
            fVerschiebung = 0.5f * (limRechts - limLinks);
            if (limLinks < -fVerschiebung + defWidth / 2)
            {
                defWidth = limLinks * 2;
            }

            if (limRechts < -fVerschiebung + defWidth / 2)
            {
                defWidth = limRechts * 2;
            }
            c = ((limRechts - limLinks) % 2 == 1);
        }
    }

    /// <summary>
    /// Removes the window in either state; the release and sub-step end happen only if the window
    /// was never finished, since the finish step already did both.
    /// </summary>
    public void OnButtonDeletePressed()
    {
        if (!batch) FenstermenueLoeschen();
        // Clears the object's links before it is destroyed.
        this.gameObject.GetComponent<LLink>().clearLinks();
        if (!bIsAngelaufen && myObjektBedienung != null)
            myObjektBedienung.OnButtonMouseRelPressed();
        myObjektBedienung = null;
        Destroy(this.gameObject);
        // Destroy is deferred to the end of the frame, so this call still reaches the wall script.
        myUScript.resetLOD0();
        if (!bIsAngelaufen)
            myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Undoes what OnGUI wired; it expects OnGUI to have found all ten buttons, so it is only
    /// called outside batch mode.
    /// </summary>
    private void FenstermenueLoeschen()
    {
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonLinksVerschieben.onClick.RemoveAllListeners();
        myButtonRechtsVerschieben.onClick.RemoveAllListeners();
        myButtonBreitePlus.onClick.RemoveAllListeners();
        myButtonBreiteMinus.onClick.RemoveAllListeners();
        myButtonHoehePlus.onClick.RemoveAllListeners();
        myButtonHoeheMinus.onClick.RemoveAllListeners();
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonHoch.onClick.RemoveAllListeners();
        myButtonRunter.onClick.RemoveAllListeners();

        myInactiveScript.deActivate("MenueFenster");
        myMenueFenster = null;
    }

    /// <summary>
    /// Parameterless form used as the Fertig button listener.
    /// </summary>
    public void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }

    /// <summary>
    /// The parameter hides the batch field; in Start it is always passed true.
    /// </summary>
    public void OnButtonFertigPressed(bool batch)
    {
        if (!batch)
        {
            // A temporary probe cube sits one grid step behind the window, sized to the final
            // width and height minus 0.1, and 0.1 thick.
            GameObject myTestQubi = GameObject.CreatePrimitive(PrimitiveType.Cube);
            myTestQubi.transform.position = this.transform.position - this.transform.forward * fRaster;
            myTestQubi.transform.localScale = new Vector3((myMeshWidth + xBreite) * fRaster - 0.1f, (myMeshHeight + xHoehe) * fRaster - 0.1f, 0.1f);
            myTestQubi.transform.rotation = this.transform.rotation;

            Rigidbody myRBody = myTestQubi.AddComponent<Rigidbody>();
            // SweepTestAll needs a Rigidbody with a collider; FreezeAll keeps physics from moving
            // the probe.
            myRBody.constraints = RigidbodyConstraints.FreezeAll;
            myTestQubi.AddComponent<BoxCollider>();
            // Sweeps two grid steps forward and collects every collider the probe would touch.
            RaycastHit[] myTestHits = myRBody.SweepTestAll((myRBody).transform.forward, fRaster * 2);

            bool bWandwuerfelGefunden = false, bNichtErlaubtGefunden = false;
            foreach (RaycastHit h in myTestHits)
            {
                // Placement is valid only if at least one wall cube is hit and nothing else is,
                // apart from the camera object and this window.
                if (h.collider.gameObject.tag == "wandwuerfel") bWandwuerfelGefunden = true;
                else
                {
                    if (h.collider.gameObject.name == "Stillstandskamera") continue;
                    if (h.collider.gameObject == this.gameObject) continue;
                    bNichtErlaubtGefunden = true;
                    break;
                }
            }
            if (bNichtErlaubtGefunden || !bWandwuerfelGefunden)
            {
                myInactiveScript.MessageBox("Keine passende Position für das Fenster");
                FenstermenueLoeschen();
                myUScript.resetLOD0();
                if (myObjektBedienung != null)
                {
                    myObjektBedienung.OnButtonMouseRelPressed();
                    myObjektBedienung = null;
                }
                // Every failure step mirrors the delete path and still ends the Batch sub-step.
                Destroy(myTestQubi);
                Destroy(this.gameObject);
                myTestQubi = null;
                myBatchScript.subStepEnd();
                return;
            }
            Destroy(myTestQubi);
            myTestQubi = null;
        }
        // Scale goes back to one because the size is now baked into the rebuilt mesh.
        this.transform.localScale = Vector3.one;
        // The mesh uses the sum before myMeshWidth and myMeshHeight are updated below. Example:
        // width 4 with xBreite 1 gives a mesh 5 wide, and myMeshWidth becomes 5.
        myMesh = myMeshScript.FensterMeshVerwaltung(fRaster, myMeshHeight + xHoehe, myMeshWidth + xBreite);
        myMeshWidth += xBreite;
        myMeshHeight += xHoehe;
        this.gameObject.GetComponent<MeshFilter>().sharedMesh = myMesh;
        this.gameObject.GetComponent<MeshCollider>().sharedMesh = myMesh;
        // While inactive, the window's colliders take no part in physics queries, so the raycasts
        // below reach only wall geometry; it is reactivated near the end.
        this.gameObject.SetActive(false);
        Wuerfel myWuerfelScript = myWuerfelG.GetComponent<Wuerfel>();
        // Range in grid units around the offsets. Example: xRaster 0 and width 4 give -2 to 2;
        // posyFirst 6, yRaster 0 and height 4 give top 8 and bottom 4.
        myWuerfelScript.deleteRange(xRaster - myMeshWidth / 2.0f, xRaster + myMeshWidth / 2.0f
            , posyFirst + yRaster + myMeshHeight / 2.0f, posyFirst + yRaster - myMeshHeight / 2.0f
            , new Vector2(this.transform.position.x, this.transform.position.z));

        bool bNach155f5g4 = false;


        if (!bNach155f5g4)
        {
            if (!bNach155f5g4)
            {
                // Lifts the 2D wall direction into the horizontal plane, as in GibWuerfel.
                myWandVektor = new Vector3(richtungWand.x, 0, richtungWand.y);
                // Starts just inside the left edge, 0.25 world units in, and 0.1 grid below the
                // bottom edge; the ray runs straight up along that side column.
                myAnfPos = this.transform.position - myWandVektor * (myMeshWidth / 2 * fRaster - 0.25f) - Vector3.up * (myMeshHeight / 2 + 0.1f) * fRaster;
                myRay = new Ray(myAnfPos + myWandVektor * 0.01f, Vector3.up);

                // Length is the height minus the fractional part of the top edge. Example:
                // posyFirst 6, yRaster 0.5 and height 4 put the top at 8.5, giving 3.5*fRaster.
                myHits = Physics.RaycastAll(myRay, (myMeshHeight - ((posyFirst + yRaster + myMeshHeight / 2) % 1)) * fRaster);

                foreach (RaycastHit h in myHits)
                {
                    if (h.distance > myMeshHeight * fRaster) break;   //kein Wandwuerfel mehr vorhanden, zusammengelegt für Summenmeshs

                    GameObject myQu = h.collider.gameObject;

                    //Distanz irrelevant bei Atenparties von SummenMeshs
                    if (myQu.tag != "wandwuerfel") continue;
                    Wuerfel2 myWScript = myQu.GetComponent<Wuerfel2>();
                    // A cube already narrower than 0.9*fRaster/20 on any axis is destroyed if it
                    // is already marked as a half stone; otherwise a message is shown and this
                    // column stops.
                    if (myQu.transform.localScale.x < 0.9f * fRaster / 20 || myQu.transform.localScale.y < 0.9f * fRaster / 20 || myQu.transform.localScale.z < 0.9f * fRaster / 20)
                    {
                        if (myWScript.myWuerfelInfo.bHalbstein)
                        {
                            myWuerfelScript.destroy(myQu);
                            continue;
                        }
                        myInactiveScript.MessageBox("Wuerfel " + myQu.name + " Skalierung falsch");
                        break;
                    }

                    //Bei Atenparties gibt es hier Probleme, da z.B. Summenmeshs abweichende Skalierungs- und Facesverhalten haben. So sind die skalierungen bei
                    //Beispiel 0.9f*fRaster/20= 0.45 und die normalen Werte 0.5
                    //2 Lösungsmöglichkeiten: 1) gesonderte Wandbehandlung; 2) Aufbau am Euler-Polyeder
                    //solange der Fehler selten auftaucht in Variante 1
                    //siehe Bugmanagement alter und neuer Computer


                    if (Mathf.Abs(richtungWand.x) < 0.9f)
                    {
                        // For a wall not running along world x (|x| < 0.9), the cube's depth along
                        // the wall is its z scale; otherwise it is x. That axis is halved.
                        myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y
                            , myQu.transform.localScale.z / 2f);
                    }else
                    {
                        myQu.transform.localScale = new Vector3(myQu.transform.localScale.x/2, myQu.transform.localScale.y
                        , myQu.transform.localScale.z);
                    }
                    // The halved cube moves a quarter grid step in the negative wall direction,
                    // away from the window's centre.
                    myQu.transform.position -= myWandVektor * fRaster / 4;
                    // The mark lets a later cut in this column destroy the cube instead of halving
                    // it again.
                    myWScript.myWuerfelInfo.bHalbstein = true;
                }

                //anderes Ende
                myAnfPos = this.transform.position + myWandVektor * (myMeshWidth / 2 * fRaster - 0.25f) - Vector3.up * (myMeshHeight / 2 + 0.1f) * fRaster;
                myRay = new Ray(myAnfPos, Vector3.up);
                myHits = Physics.RaycastAll(myRay, (myMeshHeight - ((posyFirst + yRaster + myMeshHeight / 2) % 1)) * fRaster);

                foreach (RaycastHit h in myHits)
                {
                    if (h.distance > myMeshHeight * fRaster) break;   //kein Wandwuerfel mehr vorhanden, zusammengelegt für Summenmeshs
                    GameObject myQu = h.collider.gameObject;
                    if (myQu.tag != "wandwuerfel") continue;

                    Wuerfel2 myWScript = myQu.GetComponent<Wuerfel2>();
                    if (myQu.transform.localScale.x < 0.9f * fRaster/20 || myQu.transform.localScale.y < 0.9f * fRaster/20 || myQu.transform.localScale.z < 0.9f * fRaster/20)
                    {
                        if (myWScript.myWuerfelInfo.bHalbstein)
                        {
                            myWuerfelScript.destroy(myQu);
                            continue;
                        }
                        myInactiveScript.MessageBox("Wuerfel " + myQu.name + " Skalierung falsch");
                        break;
                    }

                    //siehe erstes if bei Start Atenpartyfehlermeldung
                    if (Mathf.Abs(richtungWand.x) < 0.9f)
                    {
                        myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y
                            ,  myQu.transform.localScale.z/2);
                    }else
                    {
                        myQu.transform.localScale = new Vector3(myQu.transform.localScale.x/2, myQu.transform.localScale.y, myQu.transform.localScale.z);
                    }
                    myWScript.myWuerfelInfo.bHalbstein = true;
               
                    // On this side the halved cube moves in the positive wall direction, again
                    // away from the centre.
                    myQu.transform.position += myWandVektor * fRaster / 4;

                }
            }

            // Runs only when the top and bottom edges fall on half rows. Example: height 3 with
            // yRaster 0 gives 0.5 and runs; height 4 with yRaster 0 gives 0 and is skipped.
            if (Mathf.Abs(myMeshHeight / 2 + yRaster) % 1 > 0.4f)
            {
                suchDist = myMeshWidth + 0.9f;
                // Parity inputs: even width, xRaster not whole, even height, centre height not a
                // multiple of 2, and the summed fractional offsets being exactly 0 or 1.
                bool bWidthGrade = (Mathf.Abs(myMeshWidth % 2) < 0.01);
                bool bNumberUnGrade = !(Mathf.Abs(Mathf.Abs(xRaster) % 1) < 0.01);
                bool bHeightGrade = (Mathf.Abs(myMeshHeight % 2) < 0.01);
                bool bYHoch = !((posyFirst + yRaster) % 2 < 0.01);
                float fPr = Mathf.Abs(yRaster % 1f) + Mathf.Abs(xRaster % 1f);
                bool bXEckig = (fPr == 0 || fPr == 1f);

                // The XOR of five flags chooses, for each edge, between halving cubes in height
                // (Halbsteine) and rebuilding the row with its ends (Ummauern); even heights treat
                // both edges alike, odd heights treat them differently.
                if (bHeightGrade)
                {
                    if (bYHoch ^ bWidthGrade ^ bNumberUnGrade ^ c ^ bXEckig)
                    {
                        Halbsteine(true);
                        Halbsteine(false);
                    }
                    else
                    {
                        Ummauern(true);
                        Ummauern(false);
                    }
                }
                else
                {
                    // Example: height 3, width 4, xRaster 0, posyFirst 6, yRaster 0 and c false
                    // give false^true^false^false^true = false, so the top uses Halbsteine and the
                    // bottom uses Ummauern.
                    if (bYHoch ^ bWidthGrade ^ bNumberUnGrade ^ c ^ bXEckig)
                    {
                        Ummauern(true);
                        Halbsteine(false);
                    }
                    else
                    {
                        Halbsteine(true);
                        Ummauern(false);
                    }
                }
            }

        }

        // The box is slightly smaller than the window and one grid step deep; it is the collider
        // used while the window is closed.
        this.gameObject.GetComponent<BoxCollider>().size = new Vector3(myMeshWidth * fRaster - 0.1f, myMeshHeight * fRaster - 0.11f, fRaster);

        if (!batch) FenstermenueLoeschen();
        this.gameObject.SetActive(true);
        // Disabling the behaviour also stops OnGUI.
        this.enabled = false;
        // bIsAngelaufen is still false here, so this first recording uses beginStep.
        BatchEintragen();

        if(batch)
        {
            // The camera is moved only for a non-copy whose position the Batch script reports as
            // released; it ends up six mesh heights behind the window, looking at it.
            if(!bCopy && myBatchScript.setPosReleased())
            {
                myStillstandskamera.transform.position = this.transform.position-this.transform.forward*myMeshHeight*6;
                myStillstandskamera.LookAt(this.transform.position);
            }
        }else if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
            myObjektBedienung = null;
        }


        // Must be set after BatchEintragen and before later calls, so that delete and re-recording
        // take the finished-window paths.
        bIsAngelaufen = true;
        myBatchScript.subStepEnd();
        myUScript.resetLOD0();

    }

    /// <summary>
    /// Walks one row just above or below the window from left to right, halving the end cubes along
    /// the wall and the cubes in between in height; two- and three-hit rows get an extra cube from
    /// mCubeZ.
    /// </summary>
    private void Ummauern(bool bOben)
    {
        if (bDebugStop) return;
        // Starts left of the window by half the width plus the row's fractional offset plus 0.1
        // grid, and 0.4 grid inside the top or bottom edge.
        if (bOben) myAnfPos = this.transform.position - myWandVektor * (myMeshWidth / 2 + Mathf.Abs((yRaster + myMeshHeight / 2) % 1) + 0.1f) * fRaster + Vector3.up * (myMeshHeight / 2 - 0.4f) * fRaster;
        else myAnfPos = this.transform.position - myWandVektor * (myMeshWidth / 2 + Mathf.Abs((yRaster + myMeshHeight / 2) % 1) + 0.1f) * fRaster - Vector3.up * (myMeshHeight / 2 - 0.4f) * fRaster;
        myRay = new Ray(myAnfPos, myWandVektor);

        myHits = Physics.RaycastAll(myRay, suchDist * fRaster);


        // lastDist starts beyond the search range as a sentinel; helpDist is the distance of the
        // previous pick.
        float lastDist = suchDist * fRaster + 50, helpDist = 0; ;
        int cQubi = 0;
        // Counts the non-wall hits so that index Length-1-cQubi stands for the last wall cube.
        for (int a = 0; a < myHits.Length; a++)
        {
            if (myHits[a].collider.tag != "wandwuerfel")
            {
                cQubi++;
                continue;
            }
        }
        GameObject letzterQu = null;
        // Each pass picks the nearest hit farther than the previous pick, visiting hits by
        // distance without sorting the array; hits at exactly the same distance as the previous
        // pick are passed over.
        for (int a = 0; a < myHits.Length; a++)
        {
            RaycastHit dummy = myHits[a];
            for (int b = 0; b < myHits.Length; b++)
                if (myHits[b].distance < lastDist && myHits[b].distance > helpDist)
                {
                    dummy = myHits[b];
                    lastDist = myHits[b].distance;
                }
            helpDist = dummy.distance;
            lastDist = suchDist * fRaster + 50;
            if (dummy.collider.tag != "wandwuerfel") continue;
            if (dummy.distance > suchDist * fRaster)
                break;
            GameObject myQu = dummy.collider.gameObject;
            if (myQu.tag != "wandwuerfel") continue;
            Wuerfel2 myWScript = myQu.GetComponent<Wuerfel2>();

            // The first visited cube is halved along the wall and moved outward, as in the side
            // columns.
            if (a == 0)
            {
                if (Mathf.Abs(richtungWand.x) < 0.9f)
                {
                    myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y
                        , myQu.transform.localScale.z / 2);

                }else
                {
                    myQu.transform.localScale = new Vector3(myQu.transform.localScale.x/2, myQu.transform.localScale.y
                        , myQu.transform.localScale.z);
                }

                myWScript.myWuerfelInfo.bHalbstein = true;
                myQu.transform.position -= myWandVektor * fRaster / 4;
                continue;
            }


            // The last wall cube is halved along the wall and moved outward in the positive
            // direction.
            if (a == myHits.Length - 1 - cQubi)
            {
                if (Mathf.Abs(richtungWand.x) < 0.9f)
                {
                    myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y
                        , myQu.transform.localScale.z / 2);
                }
                else
                {
                    myQu.transform.localScale = new Vector3(myQu.transform.localScale.x/2, myQu.transform.localScale.y
                        , myQu.transform.localScale.z);

                }
                myWScript.myWuerfelInfo.bHalbstein = true;
                myQu.transform.position += myWandVektor * fRaster / 4;
                // With exactly three hits, the middle cube stored in letzterQu is moved back half
                // a step, and a new half-height cube is made from this cube's nCube and iLin and
                // placed a quarter step up or down and three quarters back.
                if (myHits.Length == 3)
                {
                    letzterQu.transform.position -= myWandVektor * fRaster / 2;
                    Wuerfel tmpWScript = myQu.transform.parent.GetComponent<Wuerfel>();
                    Wuerfel2 ortWScript = myQu.GetComponent<Wuerfel2>();
                    GameObject wuerfelWg = tmpWScript.mCubeZ(ortWScript.myWuerfelInfo.nCube, ortWScript.myWuerfelInfo.iLin);
                    Wuerfel2 wuerfelWS = wuerfelWg.GetComponent<Wuerfel2>();
                    wuerfelWg.transform.position = myQu.transform.position;
                    wuerfelWg.transform.localScale = new Vector3(wuerfelWg.transform.localScale.x, wuerfelWg.transform.localScale.y / 2f, wuerfelWg.transform.localScale.z);
                    wuerfelWS.myWuerfelInfo.bHalbstein = true;
                    if (bOben) wuerfelWg.transform.position += Vector3.up * fRaster / 4;
                    else wuerfelWg.transform.position -= Vector3.up * fRaster / 4;
                    wuerfelWg.transform.position -= myWandVektor * fRaster * 3 / 4;
                }
            }
            // With two hits, the second one also gets a new half-height cube offset as above; the
            // height-halving block below is then skipped.
            if (myHits.Length == 2)
            {
                if (a == 1)
                {

                    Wuerfel tmpWScript = myQu.transform.parent.GetComponent<Wuerfel>();
                    Wuerfel2 ortWScript = myQu.GetComponent<Wuerfel2>();
                    GameObject wuerfelWg = tmpWScript.mCubeZ(ortWScript.myWuerfelInfo.nCube, ortWScript.myWuerfelInfo.iLin);
                    Wuerfel2 wuerfelWS = wuerfelWg.GetComponent<Wuerfel2>();
                    wuerfelWg.transform.position = myQu.transform.position;
                    wuerfelWg.transform.localScale = new Vector3(wuerfelWg.transform.localScale.x, wuerfelWg.transform.localScale.y / 2f, wuerfelWg.transform.localScale.z);
                    wuerfelWS.myWuerfelInfo.bHalbstein = true;
                    if (bOben) wuerfelWg.transform.position += Vector3.up * fRaster / 4;
                    else wuerfelWg.transform.position -= Vector3.up * fRaster / 4;
                    wuerfelWg.transform.position -= myWandVektor * fRaster * 3 / 4;
                }
            }
            else
            {
                if (myHits.Length == 3)
                {
                    if (a == myHits.Length - 1 - cQubi)
                    {
                        continue;
                    }
                }
                else
                {
                    // Rows of one or more than three hits: the last cube was handled above, and
                    // the second and second-to-last cubes are halved in height, widened by 1.5 and
                    // moved diagonally.
                    if (a == myHits.Length - 1 - cQubi)
                    {
                        continue;
                    }

                    if (a == 1)
                    {
                        if (Mathf.Abs(richtungWand.x) < 0.9f)
                        {
                            myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y / 2f
                                , myQu.transform.localScale.z * 1.5f);
                        }else
                        {
                            myQu.transform.localScale = new Vector3(myQu.transform.localScale.x*1.5f, myQu.transform.localScale.y / 2f
                                , myQu.transform.localScale.z);
                        }
                        myWScript.myWuerfelInfo.bHalbstein = true;
                        if (bOben)
                            myQu.transform.position += Vector3.up * fRaster / 4 - myWandVektor * fRaster / 4;
                        else
                            myQu.transform.position -= Vector3.up * fRaster / 4 + myWandVektor * fRaster / 4;
                        continue;
                    }
                    if (a == myHits.Length - 2 - cQubi)
                    {
                        if (Mathf.Abs(richtungWand.x) < 0.9f)
                        {
                            myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y / 2f
                                , myQu.transform.localScale.z * 1.5f);
                        }else
                        {
                            myQu.transform.localScale = new Vector3(myQu.transform.localScale.x*1.5f, myQu.transform.localScale.y / 2f
                                , myQu.transform.localScale.z);
                        }
                        myWScript.myWuerfelInfo.bHalbstein = true;
                        if (bOben)
                            myQu.transform.position += Vector3.up * fRaster / 4 + myWandVektor * fRaster / 4;
                        else
                            myQu.transform.position -= Vector3.up * fRaster / 4 - myWandVektor * fRaster / 4;
                        continue;
                    }
                }
                // Remembered for the three-hit case; each remaining cube is halved in height and
                // moved a quarter step toward the window edge.
                letzterQu = myQu;
                myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y / 2f
                    , myQu.transform.localScale.z);
                
                myWScript.myWuerfelInfo.bHalbstein = true;
                if (bOben) myQu.transform.position += Vector3.up * fRaster / 4;
                else myQu.transform.position -= Vector3.up * fRaster / 4;
            }

        }
    }

    /// <summary>
    /// Halves in height every wall cube the ray hits along the top or bottom row and moves it a
    /// quarter step up or down; it uses the same start point as Ummauern.
    /// </summary>
    private void Halbsteine(bool bOben)
    {
        if (bDebugStop) return;
        if (bOben) myAnfPos = this.transform.position - myWandVektor * (myMeshWidth / 2 + Mathf.Abs((yRaster + myMeshHeight / 2) % 1) + 0.1f) * fRaster + Vector3.up * (myMeshHeight / 2 - 0.4f) * fRaster;
        else myAnfPos = this.transform.position - myWandVektor * (myMeshWidth / 2 + Mathf.Abs((yRaster + myMeshHeight / 2) % 1) + 0.1f) * fRaster - Vector3.up * (myMeshHeight / 2 - 0.4f) * fRaster;
        myRay = new Ray(myAnfPos, myWandVektor);
        // Shortens the search by half a grid step on each call before casting.
        suchDist -= 0.5f;
        myHits = Physics.RaycastAll(myRay, suchDist * fRaster);

        for (int a = 0; a < myHits.Length; a++)
        {
            if (myHits[a].distance > suchDist * fRaster) break;

            GameObject myQu = myHits[a].collider.gameObject;
            if (myQu.tag != "wandwuerfel") continue;
            Wuerfel2 myWScript = myQu.GetComponent<Wuerfel2>();

            myQu.transform.localScale = new Vector3(myQu.transform.localScale.x, myQu.transform.localScale.y / 2f, myQu.transform.localScale.z);
            myWScript.myWuerfelInfo.bHalbstein = true;
            if (bOben) myQu.transform.position += Vector3.up * fRaster / 4;
            else myQu.transform.position -= Vector3.up * fRaster / 4;
        }
    }

    /// <summary>
    /// Moves half a grid step; bBlickrichtung, set in GibWuerfel, flips both the move direction and
    /// the sign of the xRaster change so the two stay paired.
    /// </summary>
    private void OnButtonRechtsVerschiebenPressed()
    {
        if (bBlickrichtung)
        {
            this.gameObject.transform.position -= fRaster / 2f * this.gameObject.transform.right;
            xRaster -= 0.5f;

        }
        else
        {
            this.gameObject.transform.position += fRaster / 2 * this.gameObject.transform.right;
            xRaster += 0.5f;
        }

    }
    private void OnButtonLinksVerschiebenPressed()
    {
        if (bBlickrichtung)
        {
            this.gameObject.transform.position += fRaster / 2f * this.gameObject.transform.right;
            xRaster += 0.5f;
        }
        else
        {
            this.gameObject.transform.position -= fRaster / 2 * this.gameObject.transform.right;
            xRaster -= 0.5f;

        }
    }

    /// <summary>
    /// Moves up only while the centre is below limOben minus half the scaled height. Example:
    /// limOben 10 and height 4 at scale 1 allow centres below 8.
    /// </summary>
    private void OnButtonHochVerschiebenPressed()
    {
        if (yRaster + posyFirst < limOben - myMeshHeight / 2 * this.transform.localScale.y)
        {
            this.gameObject.transform.position += fRaster / 2 * this.gameObject.transform.up;
            yRaster += 0.5f;
        }
    }

    /// <summary>
    /// Moves down only while the centre is above half the scaled height.
    /// </summary>
    private void OnButtonRunterVerschiebenPressed()
    {
        if (yRaster + posyFirst > myMeshHeight / 2 * this.transform.localScale.y)
        {
            this.gameObject.transform.position -= fRaster / 2 * this.gameObject.transform.up;
            yRaster -= 0.5f;
        }
    }


    /// <summary>
    /// Each press adds 1/myMeshWidth to the x scale, one grid unit. Example: width 4, xRaster 0,
    /// limRechts 3, limLinks 4 and fVerschiebung -0.5 give half-width 2 &lt; 3.6 and 2 &lt; 3.6, so
    /// the scale becomes 1.25 and the field shows 5.
    /// </summary>
    private void OnButtonBreitePlusPressed()
    {
        if (myMeshWidth * this.transform.localScale.x / 2 + xRaster < limRechts - fVerschiebung + 0.1f &&
            myMeshWidth * this.transform.localScale.x / 2 - xRaster < limLinks + fVerschiebung + 0.1f)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x + 1f / myMeshWidth, this.transform.localScale.y, this.transform.localScale.z);
            xBreite += 1.0f;
            // OnGUI nulls tBreite, so it is looked up again on first use.
            if (tBreite == null)
            {
                GameObject myText = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
                tBreite = myText.GetComponent<Text>();
            }
            tBreite.text = (this.transform.localScale.x * myMeshWidth).ToString();

        }
    }

    private void OnButtonBreiteMinusPressed()
    {
        // Allowed while the scale is above one unit's share. Example: width 4 can go from scale
        // 0.5 to 0.25, a width of 1, and no lower.
        if (this.transform.localScale.x > 1f / myMeshWidth)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x - 1f / myMeshWidth, this.transform.localScale.y, this.transform.localScale.z);
            xBreite -= 1.0f;
            if (tBreite == null)
            {
                GameObject myText = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
                tBreite = myText.GetComponent<Text>();
            }
            tBreite.text = (this.transform.localScale.x * myMeshWidth).ToString();
        }
    }

    private void OnButtonHoehePlusPressed()
    {
        // Grows by one unit only while the centre lies strictly between half the height and
        // limOben minus half the height.
        if ((yRaster + posyFirst) < (limOben - myMeshHeight / 2 * this.transform.localScale.y)
            && (yRaster + posyFirst) > myMeshHeight * this.transform.localScale.y / 2)
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y + 1f / myMeshHeight, this.transform.localScale.z);
            xHoehe += 1.0f;
            if (tHoehe == null)
            {
                GameObject myText = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
                tHoehe = myText.GetComponent<Text>();
            }
            tHoehe.text = (this.transform.localScale.y * myMeshHeight).ToString();

        }



    }

    private void OnButtonHoeheMinusPressed()
    {
        // Allowed while the current height is above 1.8 units. Example: height 2 gives 1.0 > 0.9
        // and shrinks to 1; height 1 gives 0.5 and stops.
        if (((xHoehe + myMeshHeight) / 2f > 0.9f))
        {
            this.transform.localScale = new Vector3(this.transform.localScale.x, this.transform.localScale.y - 1f / myMeshHeight, this.transform.localScale.z);
            xHoehe -= 1.0f;
            if (tHoehe == null)
            {
                GameObject myText = myMenueFenster.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject;
                tHoehe = myText.GetComponent<Text>();
            }
            tHoehe.text = (this.transform.localScale.y * myMeshHeight).ToString();
        }
    }

    private void OnGUI()
    {
        // Runs only in interactive mode, once the window menu is active.
        if (!bAusgewaehlt || batch) return;
        if (myInactiveScript.isEnabled("MenueFenster") && myMenueFenster != null && !bCallback)
        {
            // Passing true also finds buttons on inactive children.
            Component[] component = myMenueFenster.GetComponentsInChildren<Button>(true);
            foreach (Button myTest in component)
            {
                if (myTest.name == "ButtonFertig") { myButtonFertig = myTest; }
                if (myTest.name == "ButtonAllesLoeschen") { myButtonAllesLoeschen = myTest; }
                if (myTest.name == "ButtonLinks") { myButtonLinksVerschieben = myTest; }
                if (myTest.name == "ButtonRechts") { myButtonRechtsVerschieben = myTest; }
                if (myTest.name == "ButtonBreite+") { myButtonBreitePlus = myTest; }
                if (myTest.name == "ButtonBreite-") { myButtonBreiteMinus = myTest; }
                if (myTest.name == "ButtonHoehe+") { myButtonHoehePlus = myTest; }
                if (myTest.name == "ButtonHoehe-") { myButtonHoeheMinus = myTest; }
                if (myTest.name == "ButtonHoch") { myButtonHoch = myTest; }
                if (myTest.name == "ButtonRunter") { myButtonRunter = myTest; }
            }


            myButtonAllesLoeschen.onClick.AddListener(OnButtonDeletePressed);
            myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);
            myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);
            myButtonBreitePlus.onClick.AddListener(OnButtonBreitePlusPressed);
            myButtonBreiteMinus.onClick.AddListener(OnButtonBreiteMinusPressed);
            myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
            myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
            myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
            myButtonHoch.onClick.AddListener(OnButtonHochVerschiebenPressed);
            myButtonRunter.onClick.AddListener(OnButtonRunterVerschiebenPressed);



            // Cleared so that each size handler looks up its text field again.
            tBreite = null;
            tHoehe = null;

            bCallback = true;
        }
    }

    /// <summary>
    /// Takes the clicked object and finds the cube group: the parent of a wall cube, or else the
    /// grandparent's first child whose name contains "WandRohbau". It also sets bBlickrichtung from
    /// the passed transform's right axis.
    /// </summary>
    public void GibWuerfel(GameObject myWuerfel, Transform myTrans, Wand myWand, int myFensterNummerU)
    {
        myFensterNummer = myFensterNummerU;
        if (myWuerfel.tag == "wandwuerfel")
            myWuerfelG = myWuerfel.transform.parent.gameObject;
        else
        {
            myWuerfelG = myWuerfel.transform.parent.parent.gameObject;
            for (int a = 0; a < myWuerfelG.transform.childCount; a++)
            {
                Transform tr = myWuerfelG.transform.GetChild(a);
                if (tr.name.Contains("WandRohbau"))
                {
                    myWuerfelG = tr.gameObject;
                    break;
                }
            }
        }
        Wuerfel myWScript = myWuerfelG.GetComponent<Wuerfel>();
        Vector3 myTmp = new Vector3(myWScript.richtungMauer.x, 0, myWScript.richtungMauer.y);
        if (Vector3.Dot(myTrans.right, myTmp) > 0) bBlickrichtung = true;
        else
            bBlickrichtung = false;
        myWandU = myWand;
    }

    /// <summary>
    /// Leaves myWuerfelG null, so only the batch path in Start supplies the cube group.
    /// </summary>
    public void GibWand(Wand myWand, int myFensterNummerU)
    {
        myFensterNummer = myFensterNummerU;
        myWandU = myWand;
        myWuerfelG = null;
    }

    /// <summary>
    /// Unless collisions are blocked for editing or a batch is running, the window switches from
    /// its mesh collider to its box collider.
    /// </summary>
    public void OnCollisionEnter()
    {
        if (myInactiveScript == null || myInactiveScript.getKollisionssperreWegenBearbeitung() || myBatchScript.bAktiv) return;
        this.gameObject.GetComponent<MeshCollider>().enabled = false;
        this.gameObject.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Waits for the end of the frame, then places the menu at a fixed offset from the anchor
    /// button.
    /// </summary>
    private IEnumerator setPos()
    {




        yield return new WaitForEndOfFrame();
        myMenueFenster.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position =
            myButtonMenueObjektG.GetComponent<RectTransform>().position + (110) * Vector3.right - 189f * Vector3.up;

    }

    /// <summary>
    /// Does nothing when the state equals the last recorded one; otherwise open enables the mesh
    /// collider and closed enables the box collider and clears temporary selection, and the change
    /// is recorded.
    /// </summary>
    public void FensterAufZu(bool bAuf)
    {
        if (bAuf == bFensterAufAlt) return;

        bFensterAuf = bAuf;
        this.gameObject.GetComponent<MeshCollider>().enabled = (bAuf);
        if (!bAuf) bSelTemp = false;
        this.gameObject.GetComponent<BoxCollider>().enabled = !bAuf;

        BatchEintragen();
    }
    /// <summary>
    /// Only an open window can be made temporarily selectable, by enabling its box collider.
    /// </summary>
    public void FensterSelektierbarTemp(bool bSel)
    {
        if (!bFensterAuf) return;
        bSelTemp = bSel;
        this.gameObject.GetComponent<BoxCollider>().enabled = bSel;
    }
    /// <summary>
    /// Makes sure the wall has an iDscript, creating its Batch entry through beginMod if needed,
    /// then records this window: the full step on the first call, and only a changed open state
    /// after that.
    /// </summary>
    public void BatchEintragen()
    {
        int myA = myBatchScript.getAttributAltInt("ID");
        iDscript myDscript = myWandU.gameObject.GetComponent<iDscript>();
        int myLok = 0;

        if (myDscript == null)
        {
            myBatchScript.beginMod(myWandU.gameObject, 1, "Wand", myA);
            myDscript = myWandU.gameObject.GetComponent<iDscript>();
            myLok = myDscript.iD;
            myBatchScript.setBasis(myLok);
        }
        else
        {
            // An existing wall ID becomes the basis, with the copy flag passed along.
            myLok = myDscript.GetComponent<iDscript>().iD;
            myBatchScript.setBasisChangedNeu(myLok,bCopy,true);
                
        }

        if (bErstdurchlauf)
        {
            int tmp = 0;

            if (bIsAngelaufen)
            {
                myBatchScript.beginStepChan(this.gameObject.name, 2, "Fenster1");
            }
            else
            {
                // Only beginStep returns an ID; the beginStepChan path stores 0.
                tmp = myBatchScript.beginStep(this.gameObject.name, 2, "Fenster1");
            }
            myBatchScript.storeIDscript(this.gameObject, tmp, myA);
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", IdOri);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string cP = myBatchScript.getPfadname(this.gameObject);
                myBatchScript.addParameter("PfadKopie", cP);
            }
            myBatchScript.addAttribute("IDchanU", myDscript.iD);
            myBatchScript.addParameter("FensterAuf", bFensterAuf);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(this.gameObject));
            myBatchScript.addParameter("IdBasis", myLok);
            // The stored position adds getNegPos, the same shift GetLimits adds to the base point.
            myBatchScript.addParameter("Position", this.transform.position+myBatchScript.getNegPos());
            myBatchScript.addParameter("Rotation", this.transform.rotation);
            myBatchScript.addParameter("height", myMeshHeight);
            myBatchScript.addParameter("width", myMeshWidth);
            myBatchScript.addParameter("xRaster", xRaster);
            myBatchScript.addParameter("yRaster", yRaster);

            bFensterAufAlt = bFensterAuf;

            // Switches the basis to this window's ID when it differs from myBasisAlt.
            int myNeuBasis = myBatchScript.getID(this.gameObject);
            if (myNeuBasis != myBasisAlt)
                myBatchScript.setBasis(myNeuBasis);
            bErstdurchlauf = false;
            myBatchScript.setBChan();

            return;
        }

        // If the lookup throws, myIdScript keeps its previous value.
        try
        {
            myIdScript = this.gameObject.GetComponent<iDscript>();
        }
        catch
        {
        }
        if (myIdScript != null)
        {
            bool bChanged = false;
            // After the first pass only FensterAuf is written, together with path and basis, and
            // only when it differs from the recorded state.
            if (bFensterAuf != bFensterAufAlt)
            {
                myBatchScript.changeParameter("FensterAuf", bFensterAuf, myIdScript, myBatchScript.getAttributAltInt("ID"));
                myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(this.gameObject));
                myBatchScript.addParameter("IdBasis", myLok);
                bChanged = true;
                myBatchScript.setBChan();
                bFensterAufAlt = bFensterAuf;
            }

            if (bChanged && bCopy)
            {
                myBatchScript.addAttribute("IdOri", IdOri);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string cP = myBatchScript.getPfadname(this.gameObject);
                myBatchScript.addParameter("PfadKopie", cP);
            }
        }
    }

    /// <summary>
    /// Replays the open state from the Batch parameter; iniVar covers the case where Start has not
    /// run.
    /// </summary>
    public void BatchChange()
    {
        if (myBatchScript == null) iniVar();
        myBatchScript.getParameterBoolRef("FensterAuf", ref bFensterAuf);
        FensterAufZu(bFensterAuf);
        myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Inverts the request: mOn true clears the toggle so the submenu is hooked in, and false sets
    /// it so the submenu is removed. It always returns true.
    /// </summary>
    public bool fortsetzen(bool mOn)
    {
        bToggleFortsetzen = !mOn;
        fortsetzen();
        return true;
    }

    /// <summary>
    /// Hooking in requires an ObjektBedienung; Unity's object-to-bool conversion also treats a
    /// destroyed one as missing.
    /// </summary>
    public void fortsetzen()
    {
        if (bToggleFortsetzen)
        {
            UntermenueFensterBearbeitenObjektAushaengen();
            bToggleFortsetzen = false;
            myObjektBedienung = null;
        }
        else
        {
            if (!myObjektBedienung)
            {
                myInactiveScript.MessageBox("Fensteränderung ohne Objektbedienung nicht vorgesehen");
                return;
            }

            myObjektBedienung = null;
            UntermenueFensterBearbeitenObjektEinhaengen();
            bToggleFortsetzen = true;
        }
    }
    /// <summary>
    /// Hooks the edit submenu in once, wires the paint buttons and the open toggle, and starts with
    /// the paint group hidden.
    /// </summary>
    public void UntermenueFensterBearbeitenObjektEinhaengen()
    {
        if (myMenueFensterObjektBearbeiten != null) return;
        if (myInactiveScript == null) iniVar();
        myMenueFensterObjektBearbeiten = myInactiveScript.GetObject("UntermenueFensterObjektBearbeiten");
        myInactiveScript.activate("UntermenueFensterObjektBearbeiten");

        StartCoroutine(setPos2());

        GameObject myO = myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.transform.Find("Objekttext").gameObject;
        myO.GetComponent<Text>().text = this.gameObject.name;



        GameObject myBMalen = myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/ButtonMalen").gameObject;
        myButtonMalen = myBMalen.GetComponent<Button>();
        myButtonMalen.onClick.AddListener(OnButtonMalenPressed);

        gruppeMalenAbschliessen = myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich/GruppeMalenAbschliessen").gameObject;
        gruppeMalenAbschliessen.SetActive(true);
        GameObject myBMalenAb = myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich/GruppeMalenAbschliessen/ButtonMalenAbschliessen").gameObject;
        myButtonMalenAbschliessen = myBMalenAb.GetComponent<Button>();
        myButtonMalenAbschliessen.onClick.AddListener(OnButtonMalenAbschliessenPressed);

        GameObject myTo = myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/TogglesFensterAufZu/ToggleFensterAuf").gameObject;
        myToggleFensterAuf = myTo.GetComponent<Toggle>();
        // The lambda ignores the passed value and reads isOn itself.
        myToggleFensterAuf.onValueChanged.AddListener((bool a) => { OnToggleFensterAufValueChanged(); });
        // Setting isOn after the listener is attached can call FensterAufZu, which returns early
        // while the state matches the recorded one.
        if (bFensterAuf) myToggleFensterAuf.isOn = true;
        else myToggleFensterAuf.isOn = false;

        myButtonMalen.interactable = true;
        gruppeMalenAbschliessen.SetActive(false);
        bToggleMalen = false;
    }
    /// <summary>
    /// Reverses the hook-in and also stops any active painting.
    /// </summary>
    public void UntermenueFensterBearbeitenObjektAushaengen()
    {
        if (myMenueFensterObjektBearbeiten == null) return;
        myButtonMalen.onClick.RemoveAllListeners();
        myButtonMalen = null;
        myButtonMalenAbschliessen.onClick.RemoveAllListeners();
        myButtonMalenAbschliessen = null;
        myToggleFensterAuf.onValueChanged.RemoveAllListeners();
        myToggleFensterAuf = null;

        myInactiveScript.deActivate("UntermenueFensterObjektBearbeiten");
        myMenueFensterObjektBearbeiten = null;
        bToggleFortsetzen = false;
        if (myMalen != null) myMalen.mStop();
    }

    /// <summary>
    /// Same end-of-frame placement as setPos, for the edit submenu.
    /// </summary>
    private IEnumerator setPos2()
    {

        yield return new WaitForEndOfFrame();
        myMenueFensterObjektBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position =
            myButtonMenueObjektG.GetComponent<RectTransform>().position + 161f * Vector3.right - (0f + 16.0f) * Vector3.up;
    }
    /// <summary>
    /// First press shows the confirm group and initialises the painter on the camera; second press
    /// hides it and stops painting.
    /// </summary>
    private void OnButtonMalenPressed()
    {
        if (!bToggleMalen)
        {
            gruppeMalenAbschliessen.SetActive(true);
            myMalen = myStillstandskamera.gameObject.GetComponent<malen>();
            myMalen.myButtonBearbeitenG = myButtonMalenAbschliessen.gameObject;
            myMalen.mInitialize();
            bToggleMalen = true;
        }
        else
        {
            gruppeMalenAbschliessen.SetActive(false);
            myMalen.mStop();
            bToggleMalen = false;
        }
    }
    private void OnToggleFensterAufValueChanged()
    {
        if (myToggleFensterAuf.isOn)
        {
            FensterAufZu(true);
        }
        else FensterAufZu(false);
    }
    /// <summary>
    /// If mMalenDirekt returns false, a message is shown and the confirm group stays open; on
    /// success the new material is stored.
    /// </summary>
    private void OnButtonMalenAbschliessenPressed()
    {
        if (!myMalen.mMalenDirekt(this.gameObject, false))
        {
            myInactiveScript.MessageBox("Bitte erst Farbe auswählen!");
            return;
        }
        gruppeMalenAbschliessen.SetActive(false);
        myMalen.mStop();
        myMatAlt = myMatScript.getMatAct();
    }

    /// <summary>
    /// Prepares a copied window so that its next BatchEintragen records only changes: the current
    /// open state counts as recorded and the full first pass is skipped.
    /// </summary>
    public void setVarEbeneKopieren()
    {
        iniVar();
        bFensterAufAlt = bFensterAuf;
        bErstdurchlauf = false;


    }
}
