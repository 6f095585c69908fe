///////////////////////////////////////////////
//
// Script zum Erstellen des Hausdaches
//
//////////////////////////////////////////////
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds a roof on a build plate. Interactively, it opens the roof menu and draws a line cursor
/// sized from the plate. The user then changes base width, ridge width, length, height and ridge
/// direction in raster steps. On finish it generates the mesh through MeshGenerieren and records
/// the parameters with Batch. In batch mode it reads those same parameters and finishes at once.
/// </summary>
public class Dach : MonoBehaviour
{
    public int defWidth = 4;                // in Gitterelementen (4)
    public int defHeight = 4;               // in Gitterelementen (4)
    /// <summary>
    /// Start disables the component and returns without doing anything else unless this is true.
    /// </summary>
    public bool selfInit;                   // von Hand false setzen (false), geht nicht im Inspector
    /// <summary>
    /// Chooses the path in Start: true reads all dimensions from the Batch script, false opens the
    /// roof menu and cursor for the user.
    /// </summary>
    public bool batch;                      // von Hand true setzen (false), geht nicht im Inspector
    /// <summary>
    /// Set when OnCollisionEnter or BodenFaellt adds a Rigidbody, so each of them adds the body and
    /// raises the counter only once.
    /// </summary>
    public bool bHasRigid;                  // von Hand false setzen (false), geht nicht im Inspector
    /// <summary>
    /// Reset in Start and set at the very end of OnButtonFertigPressed, after the batch step is
    /// closed.
    /// </summary>
    public bool bFertig;                    // von Hand false setzen (false), geht nicht im Inspector
    public bool bCopy;                      // von Hand false setzen (false), geht nicht im Inspector
    public bool bHausdach;                  // von Hand false setzen (false), geht nicht im Inspector
    /// <summary>
    /// Added to the stored batch position in Start, so a copied roof lands offset from the recorded
    /// place.
    /// </summary>
    public Vector3 pDiffCopy = Vector3.zero;

    /// <summary>
    /// Anchor for placing the roof menu in setPos; when null the menu keeps its own position.
    /// </summary>
    public GameObject myButtonBauplatteObjektG; // von Hand zuweisen
    /// <summary>
    /// Anchor for placing the edit menu in setPos2.
    /// </summary>
    public GameObject myButtonDachObjektG;      // von Hand zuweisen
    /// <summary>
    /// When assigned, OnButtonDeletePressed calls its OnButtonMouseRelPressed before the roof is
    /// destroyed.
    /// </summary>
    public ObjektBedienung myObjektBedienung;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private MeshGenerieren myMeshScript;
    private DalvoZo myStillstandskamera;
    private GameObject myMenueDach;
    private GameObject myMenueDachBearbeiten;
    private GameObject myBauplatte;
    private RasterObjekte.Bauplatte myBauplatteScript;
    /// <summary>
    /// Must be set by GibWinkel before Start. While it is NaN, the sum in PresetDachCursor stays
    /// NaN, every sector comparison is false, and the west branch is taken.
    /// </summary>
    private float myBlickwinkel = float.NaN;
    private Vector3 vorwaerts = Vector3.negativeInfinity;
    /// <summary>
    /// Exactly one of the four view flags is set by PresetDachCursor. They choose the axis mapping
    /// in the toggle handlers and the roof rotation at finish.
    /// </summary>
    private bool bBlickNorden;
    private bool bBlickOsten;
    private bool bBlickSueden;
    private bool bBlickWesten;
    private float myBauplatteWinkel = float.NaN;
    private Vector3 myBauplatteVorwaerts = Vector3.negativeInfinity;
    /// <summary>
    /// True when the plate yaw lies in the 0° or 180° sector, false in the 90° or 270° sector.
    /// </summary>
    private bool myBauplatteQuer;
    /// <summary>
    /// Start points of the four base cursor lines, relative to the cursor root. They stay
    /// negativeInfinity until PresetDachCursor fills them.
    /// </summary>
    private Vector3 myPosVectorVorneUnten = Vector3.negativeInfinity;
    private Vector3 myPosVectorHintenUnten = Vector3.negativeInfinity;
    private Vector3 myPosVectorRechtsUnten = Vector3.negativeInfinity;
    private Vector3 myPosVectorLinksUnten = Vector3.negativeInfinity;
    //  Mesh und float und Vector3 und andere Variable    
    private Mesh myMesh;
    private Button myButtonFertig;
    private Button myButtonAllesLoeschen;

    private Button myButtonVerschiebenLinks;
    private Button myButtonAndockenLinks;
    private Button myButtonVerschiebenRechts;
    private Button myButtonAndockenRechts;
    private Button myButtonVerschiebenVorne;
    private Button myButtonAndockenVorne;
    private Button myButtonVerschiebenHinten;
    private Button myButtonAndockenHinten;
    private Button myButtonBreiteObenPlus;
    private Button myButtonBreiteObenMinus;
    private Button myButtonBreiteUntenPlus;
    private Button myButtonBreiteUntenMinus;
    private Button myButtonHoehePlus;
    private Button myButtonHoeheMinus;
    private Button myButtonLaengeUntenPlus;
    private Button myButtonLaengeUntenMinus;
    private Button myButtonSenkrechtLinks;
    private Text myButtonSenkrechtLinksText;
    private Button myButtonSenkrechtRechts;
    private Text myButtonSenkrechtRechtsText;
    private Button myButtonFarbe;
    private Toggle myToggleSpitz;
    private Toggle myToggleQuer;
    private Toggle myToggleLaengs;
    private Text tBreiteUnten;
    private Text tBreiteOben;
    private Text tLaengeUnten;
    private Text tHoehe;

    /// <summary>
    /// Grid step taken from the plate or the batch file. Size buttons change lengths by a full
    /// step, while move and height buttons use half a step.
    /// </summary>
    private float fRaster;
    /// <summary>
    /// Each edge uses the same four values. Abstand is its offset across the edge direction, Laenge
    /// its length, Verschiebung its start along the edge, and Winkel its world yaw.
    /// </summary>
    private float fAbstandVorneUnten;
    private float fLaengeVorneUnten;
    private float fVerschiebungLinksVorneUnten;
    private float fWinkelLinieVorneUnten;
    private float fAbstandHintenUnten;
    private float fLaengeHintenUnten;
    private float fVerschiebungLinksHintenUnten;
    private float fWinkelLinieHintenUnten;
    private float fAbstandRechtsUnten;
    private float fLaengeRechtsUnten;
    private float fVerschiebungVorneRechtsUnten;
    private float fWinkelLinieRechtsUnten;
    private float fAbstandLinksUnten;
    private float fLaengeLinksUnten;
    private float fVerschiebungVorneLinksUnten;
    private float fWinkelLinieLinksUnten;
    /// <summary>
    /// Same scheme for the ridge (top) line. An Abstand of 0 puts it on the centre line of the
    /// plate.
    /// </summary>
    private float fAbstandOben;
    private float fLaengeOben;
    private float fVerschiebungObenLinks;
    private float fWinkelLinieOben;
    private Vector3 richtungWand;           // Richtungsvektor der Wand
    private Vector3 nRichtungWand;          // Senkrechter Richtungsvektor der Wand
    /// <summary>
    /// Unit vectors from the front start point towards the rear and towards the right start point.
    /// All edits move points along these two vectors.
    /// </summary>
    private Vector3 myVectorForward;
    private Vector3 myVectorRight;
    private float xRaster;                  // Aktuelle horizontale Abweichung des Gitterelements von (0,0,0) der Bauplatte
    private float yRaster;                  
    /// <summary>
    /// Running totals of half-raster cursor moves, kept alongside the moved cursor root.
    /// </summary>
    private float verschiebungRechts;
    private float verschiebungHinten;
    /// <summary>
    /// Each dimension is a base value plus an x-prefixed delta from the buttons. The menu shows the
    /// sum, and the finish uses the sum as the real size.
    /// </summary>
    private float BreiteUnten;
    private float xBreiteUnten;             // Aktuelle Breite des Daches
    private float LaengeUnten;
    private float xLaengeUnten;
    private float BreiteOben;
    private float xBreiteOben;
    private float Hoehe;
    private float xHoehe;                  // Aktuelle Höhe des Daches
    //
    public float myMeshWidth;
    public float myMeshHeight;
    private RaycastHit[] myHits;
    private Vector3 myWandVektor;          // Auf diesen Vektor wird der Wandstein verschoben
    private Vector3 myAnfPos;              // Das ist die Ursprungskoordinate des Castlinienstrals
    private Ray myRay;
    private float suchDist;               // Bestimmt die Länge des Raycasts
    /// <summary>
    /// True when the ridge runs front to back (parallel to the left edge), false when it runs left
    /// to right (parallel to the front edge).
    /// </summary>
    private bool bLaengs;
    /// <summary>
    /// Sideways offset of the ridge passed to the mesh generator. It comes from the batch file or
    /// from the two vertical-side buttons.
    /// </summary>
    private float verschiebenRechts;
    /// <summary>
    /// Ridge height above the plate. PresetDachCursor overwrites the start value of 10 before any
    /// line is drawn.
    /// </summary>
    private float fHoeheOben = 10f;
    //    Cursor        
    private GameObject myDachCursor;
    private GameObject myLineBottomFront;
    private LineRenderer myLineRendererBottomFront;
    private GameObject myLineBottomRear;
    private LineRenderer myLineRendererBottomRear;
    private GameObject myLineBottomLeft;
    private LineRenderer myLineRendererBottomLeft;
    private GameObject myLineBottomRight;
    private LineRenderer myLineRendererBottomRight;
    private GameObject myLineTop;
    private LineRenderer myLineRendererTop;
    private GameObject myLineUpFrontLeft;                 // zeigt die Verbindungslinien zum Mesh
    private LineRenderer myLineRendererUpFrontLeft;
    private GameObject myLineUpFrontRight;
    private LineRenderer myLineRendererUpFrontRight;
    private GameObject myLineUpRearLeft;
    private LineRenderer myLineRendererUpRearLeft;
    private GameObject myLineUpRearRight;
    private LineRenderer myLineRendererUpRearRight;
    private Vector3 myPosVectorOben = Vector3.negativeInfinity;
    /// <summary>
    /// Holds the MatScript of the line created last, because each makeCursorLine call overwrites
    /// it.
    /// </summary>
    private MatScript myMatScript;
    /// <summary>
    /// Looked up lazily by the collision and falling code.
    /// </summary>
    private Flusssteuerung myFlusssteuerung;
    private bool bFortsetzen;
    private float verschiebungLinksSenkAlt;  // die gemessene Verschiebung des hinteren gegenüber des vorderen linken Punktes, +nach rechts
    /// <summary>
    /// Together with the right-side pair, these give the ridge offset at finish as (right − left) /
    /// 2.
    /// </summary>
    private float verschiebungLinksSenk;     // gemessen aktuell - alt, + nach rechts
    private float verschiebungRechtsSenkAlt;
    private float verschiebungRechtsSenk;
    /// <summary>
    /// Makes BodenFaellt act only once per roof.
    /// </summary>
    private bool bBodenFaellt;
    //    Ende Cursor

    //    Anfang allgemeine Abfragen
    void Start()
    {
        // Cleared first, so a roof that aborts during Start never counts as finished.
        bFertig = false;

        if (!selfInit)
        {
            // A roof placed without selfInit stays inert here; fortsetzen can still set up its
            // pointers later.
            enabled = false;
            return;
        }
        // Must run before the menu code, because myInactiveScript and myBatchScript are used right
        // after.
        iniZeiger();

        if (!batch)
        {
            myMenueDach = myInactiveScript.GetObject("MenueDach");

            myInactiveScript.activate("MenueDach");
            DachmenueEinhaengen();
            // A false result, from a rejected plate orientation or from the height check, removes
            // the half-built roof again.
            if (!PresetDachCursor())
            {
                myInactiveScript.MessageBox("Kein Platz für Dach oder Bauplatte gedreht. Abbruch.");
                OnButtonDeletePressed();
                return;
            }
        }
        else
        {
            /** batcheinlesen:    */

            fRaster = myBatchScript.getParameterFloat("Raster");
            int target = myBatchScript.getParameterInt("IdBasis");
            BreiteUnten = myBatchScript.getParameterFloat("BreiteUnten");
            // Deltas are zeroed, so the stored values are used directly as the totals at finish.
            xBreiteUnten = 0;
            BreiteOben = myBatchScript.getParameterFloat("BreiteOben");
            xBreiteOben = 0;
            LaengeUnten = myBatchScript.getParameterFloat("LaengeUnten");
            xLaengeUnten = 0;
            Hoehe = myBatchScript.getParameterFloat("Hoehe");
            xHoehe = 0;
            myBatchScript.getParameterBoolRef("bLaengs", ref bLaengs);
            string myPfadname = myBatchScript.getParameterString("Pfad");
            if (target != 0) // Soll mit der Batchdatei verändert werden, daher wird wie folgt der alte Pfadname geprüft in richtigen geändert:
            {
                myPfadname = myBatchScript.PfadAktualisierenAlt(myPfadname, target);
            }
            float _verschiebenRechts = myBatchScript.getParameterFloat("verschiebenRechts");
            // A NaN result leaves verschiebenRechts at its previous value, 0 for a new roof.
            // OnButtonFertigPressed only writes the value when it is nonzero.
            if (!float.IsNaN(_verschiebenRechts))
            {
                verschiebenRechts = _verschiebenRechts;
            }
        }
        /** Ini: */

        myBauplatteScript.hasDach = true;       // damit man auf der Bauplatte nur ein Dach platzieren kann
        LLink myBLink = gameObject.GetComponent<LLink>();
        GameObject bauPlatteVorgang = null;
        // The search for the house starts at the plate's parent and climbs one level per pass.
        bauPlatteVorgang = myBauplatte.transform.parent.gameObject;
        bool fertig = false;
        Haus myHausScript = null;
        // Ends either when a parent carries a Haus component or, with a message and deletion of
        // the roof, at the scene root or at "InstObjekte".
        while (!fertig)
        {
            try
            {
                myHausScript = bauPlatteVorgang.GetComponent<Haus>();
            }
            catch
            {
            }
            if (myHausScript != null)
            {
                fertig = true;
            }
            else
            {
                if (bauPlatteVorgang.transform.parent == null || bauPlatteVorgang.name == "InstObjekte")
                {
                    myInactiveScript.MessageBox("Fehler bei Initialisierung");
                    OnButtonDeletePressed();
                    fertig = true;
                    return;
                }
                bauPlatteVorgang = bauPlatteVorgang.transform.parent.gameObject;
            }
        }
        Transform tDaeher = bauPlatteVorgang.transform.Find("Daecher");
        // Roofs are grouped under the house's "Daecher" child. A zero local position puts the roof
        // at that container's origin until the batch branch sets a world position.
        gameObject.transform.SetParent(tDaeher);                                // Hängt das Daches in die Hierarchie ganz oben ein
        gameObject.transform.localPosition = Vector3.zero;
        if (batch)
        {
            gameObject.transform.position = myBatchScript.getPosition() + pDiffCopy;
            Quaternion q = Quaternion.identity;
            // The stored rotation is applied only when getRotation reports one; otherwise the
            // container's rotation is kept.
            if (myBatchScript.getRotation(ref q))
            {
                gameObject.transform.rotation = q;
            }
        }
        // The house counter numbers roofs in creation order, giving names such as Dach1 and Dach2.
        myHausScript.myDachNummer++;
        gameObject.name = "Dach" + myHausScript.myDachNummer;
        // Links the roof to the plate by its path. OnButtonAllesLoeschenPressed and delBatch later
        // find the plate through linkListe[0].
        string pfad = myBatchScript.getPfadname(myBauplatte);
        myBLink.makeLink(pfad, lTyp.isDach);
        if (batch)
        {
            // Batch mode skips the menu and builds the mesh straight from the read parameters.
            OnButtonFertigPressed(true);
        }
    }

    private void iniZeiger()
    {
        // Guarded on the camera so the lookups run only once, even when fortsetzen calls this
        // again.
        if (myStillstandskamera == null)
        {
            GameObject myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();
            myMeshScript = gameObject.GetComponent<MeshGenerieren>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        }
    }

    private bool PresetDachCursor()
    {
        fRaster = myBauplatteScript.mRaster;

        // The final view direction combines the given view angle with the plate's yaw and wraps
        // once. For example, 300 + 90 = 390 becomes 30, which is the north sector.
        myBlickwinkel += myBauplatte.transform.rotation.eulerAngles.y;
        if (myBlickwinkel >= 360) myBlickwinkel -= 360;
        // Four 90° sectors centred on 0, 90, 180 and 270 degrees.
        if (myBlickwinkel < 45 || myBlickwinkel >= 315)
        {
            bBlickNorden = true;
            vorwaerts = new Vector3(0, 0, 1f);
        }
        else if (myBlickwinkel < 135)
        {
            bBlickOsten = true;
            vorwaerts = new Vector3(-1f, 0, 0);
        }
        else if (myBlickwinkel < 225)
        {
            bBlickSueden = true;
            vorwaerts = new Vector3(0, 0, -1f);
        }
        else
        {
            bBlickWesten = true;
            vorwaerts = new Vector3(1f, 0, 0);
        }
        // The plate's own yaw sorted into the same four sectors.
        myBauplatteWinkel = myBauplatte.transform.rotation.eulerAngles.y;
        if (myBauplatteWinkel < 45 || myBauplatteWinkel >= 315)
        {
            myBauplatteQuer = true;
            myBauplatteVorwaerts = new Vector3(0, 0, 1f);
        }
        else if (myBauplatteWinkel < 135)
        {
            myBauplatteQuer = false;
            myBauplatteVorwaerts = new Vector3(-1f, 0, 0);
        }
        else if (myBauplatteWinkel < 225)
        {
            myBauplatteQuer = true;
            myBauplatteVorwaerts = new Vector3(0, 0, -1f);
        }
        else
        {
            myBauplatteQuer = false;
            myBauplatteVorwaerts = new Vector3(1f, 0, 0);
        }
        // For every view flag the inner XOR becomes !myBauplatteQuer. The check therefore rejects
        // any plate whose yaw falls in the 90° or 270° sector, whatever the view.
        if
        (
            ((bBlickNorden || bBlickSueden) && (myBauplatteQuer ^ (bBlickNorden || bBlickSueden))) ||
            ((bBlickOsten || bBlickWesten) && (myBauplatteQuer ^ (bBlickOsten || bBlickWesten)))
        )
        {
            myInactiveScript.MessageBox("Der Fall Bauplatte quer darf nicht auftreten und ist deshalb nicht programmiert.");
            return false;
        }
        // Facing north, the front edge lies at z = −scale.z/2 and starts at x = −scale.x/2. Its
        // 90° yaw points its local z along +x. The right edge starts at the front-right corner
        // with yaw 0 along +z. The rear and left edges mirror them. For a plate scaled 8 × 6, the
        // front runs from (−4, r/2, −3) for 8 units.
        if (bBlickNorden)
        {
            fAbstandVorneUnten = -myBauplatte.transform.localScale.z / 2;
            fLaengeVorneUnten = myBauplatte.transform.localScale.x;
            fVerschiebungLinksVorneUnten = -fLaengeVorneUnten / 2;
            fWinkelLinieVorneUnten = 90f;
            myPosVectorVorneUnten = new Vector3(fVerschiebungLinksVorneUnten, fRaster / 2, fAbstandVorneUnten);

            // The right edge runs the plate's depth (scale.z), starting at the front-right corner.
            fAbstandRechtsUnten = -myBauplatte.transform.localScale.z / 2;
            fLaengeRechtsUnten = myBauplatte.transform.localScale.z;
            fVerschiebungVorneRechtsUnten = myBauplatte.transform.localScale.x / 2;
            fWinkelLinieRechtsUnten = 0;
            myPosVectorRechtsUnten = new Vector3(fVerschiebungVorneRechtsUnten, fRaster / 2, fAbstandRechtsUnten);

            // Rear copies the front, mirrored to the far side of the plate.
            fAbstandHintenUnten = -fAbstandVorneUnten;
            fLaengeHintenUnten = fLaengeVorneUnten;
            fVerschiebungLinksHintenUnten = fVerschiebungLinksVorneUnten;
            fWinkelLinieHintenUnten = fWinkelLinieVorneUnten;
            myPosVectorHintenUnten = new Vector3(fVerschiebungLinksHintenUnten, fRaster / 2, fAbstandHintenUnten);

            // Left copies the right, mirrored to x = −scale.x/2.
            fAbstandLinksUnten = fAbstandRechtsUnten;
            fLaengeLinksUnten = fLaengeRechtsUnten;
            fVerschiebungVorneLinksUnten = -fVerschiebungVorneRechtsUnten;
            fWinkelLinieLinksUnten = fWinkelLinieRechtsUnten;
            myPosVectorLinksUnten = new Vector3(fVerschiebungVorneLinksUnten, fRaster / 2, fAbstandLinksUnten);

            // The ridge starts above the front-left corner's x on the centre line z = 0, with the
            // same length and yaw as the front edge.
            fAbstandOben = 0;
            fLaengeOben = fLaengeVorneUnten;
            fVerschiebungObenLinks = fVerschiebungLinksVorneUnten;
            fWinkelLinieOben = fWinkelLinieVorneUnten;
            myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + fRaster / 2, fAbstandOben);
        }
        else if (bBlickOsten)
        {
            // Facing east, the front edge lies at x = −scale.x/2 and starts at z = +scale.z/2. Its
            // 180° yaw runs it along −z for scale.z. The right edge starts at z = −scale.z/2 with
            // yaw 90 along +x.
            fAbstandVorneUnten = -myBauplatte.transform.localScale.x / 2;
            fLaengeVorneUnten = myBauplatte.transform.localScale.z;
            fVerschiebungLinksVorneUnten = fLaengeVorneUnten / 2;
            fWinkelLinieVorneUnten = 180f;
            myPosVectorVorneUnten = new Vector3(fAbstandVorneUnten, fRaster / 2, fVerschiebungLinksVorneUnten);

            fAbstandRechtsUnten = -myBauplatte.transform.localScale.x / 2;
            fLaengeRechtsUnten = myBauplatte.transform.localScale.x;
            fVerschiebungVorneRechtsUnten = -myBauplatte.transform.localScale.z / 2;
            fWinkelLinieRechtsUnten = 90f;
            myPosVectorRechtsUnten = new Vector3(fAbstandRechtsUnten, fRaster / 2, fVerschiebungVorneRechtsUnten);

            fAbstandHintenUnten = -fAbstandVorneUnten;
            fLaengeHintenUnten = fLaengeVorneUnten;
            fVerschiebungLinksHintenUnten = fVerschiebungLinksVorneUnten;
            fWinkelLinieHintenUnten = fWinkelLinieVorneUnten;
            myPosVectorHintenUnten = new Vector3(fAbstandHintenUnten, fRaster / 2, fVerschiebungLinksHintenUnten);

            fAbstandLinksUnten = fAbstandRechtsUnten;
            fLaengeLinksUnten = fLaengeRechtsUnten;
            fVerschiebungVorneLinksUnten = -fVerschiebungVorneRechtsUnten;
            fWinkelLinieLinksUnten = fWinkelLinieRechtsUnten;
            myPosVectorLinksUnten = new Vector3(fAbstandLinksUnten, fRaster / 2, fVerschiebungVorneLinksUnten);

            fAbstandOben = 0;
            fLaengeOben = fLaengeVorneUnten;
            fVerschiebungObenLinks = fVerschiebungLinksVorneUnten;
            fWinkelLinieOben = fWinkelLinieVorneUnten;
            myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + fRaster / 2, fVerschiebungObenLinks);
        }
        else if (bBlickSueden)
        {
            // Facing south, the front edge lies at z = +scale.z/2 and starts at x = +scale.x/2.
            // Its −90° yaw runs it along −x. The right edge starts at x = −scale.x/2 with yaw 180
            // along −z.
            fAbstandVorneUnten = myBauplatte.transform.localScale.z / 2;
            fLaengeVorneUnten = myBauplatte.transform.localScale.x;
            fVerschiebungLinksVorneUnten = fLaengeVorneUnten / 2;
            fWinkelLinieVorneUnten = -90f;
            myPosVectorVorneUnten = new Vector3(fVerschiebungLinksVorneUnten, fRaster / 2, fAbstandVorneUnten);


            fAbstandRechtsUnten = myBauplatte.transform.localScale.z / 2;
            fLaengeRechtsUnten = myBauplatte.transform.localScale.z;
            fVerschiebungVorneRechtsUnten = -myBauplatte.transform.localScale.x / 2;
            fWinkelLinieRechtsUnten = 180f;
            myPosVectorRechtsUnten = new Vector3(fVerschiebungVorneRechtsUnten, fRaster / 2, fAbstandRechtsUnten);

            fAbstandHintenUnten = -fAbstandVorneUnten;
            fLaengeHintenUnten = fLaengeVorneUnten;
            fVerschiebungLinksHintenUnten = fVerschiebungLinksVorneUnten;
            fWinkelLinieHintenUnten = fWinkelLinieVorneUnten;
            myPosVectorHintenUnten = new Vector3(fVerschiebungLinksHintenUnten, fRaster / 2, fAbstandHintenUnten);

            fAbstandLinksUnten = fAbstandRechtsUnten;
            fLaengeLinksUnten = fLaengeRechtsUnten;
            fVerschiebungVorneLinksUnten = -fVerschiebungVorneRechtsUnten;
            fWinkelLinieLinksUnten = fWinkelLinieRechtsUnten;
            myPosVectorLinksUnten = new Vector3(fVerschiebungVorneLinksUnten, fRaster / 2, fAbstandLinksUnten);

            fAbstandOben = 0;
            fLaengeOben = fLaengeVorneUnten;
            fVerschiebungObenLinks = fVerschiebungLinksVorneUnten;
            fWinkelLinieOben = fWinkelLinieVorneUnten;
            myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + fRaster / 2, fAbstandOben);
        }
        else if (bBlickWesten)
        {
            // Facing west, the front edge lies at x = +scale.x/2 and starts at z = −scale.z/2. Its
            // 0° yaw runs it along +z for scale.z. The right edge starts at z = +scale.z/2 with
            // yaw −90 along −x.
            fAbstandVorneUnten = myBauplatte.transform.localScale.x / 2;
            fLaengeVorneUnten = myBauplatte.transform.localScale.z;
            fVerschiebungLinksVorneUnten = -fLaengeVorneUnten / 2;
            fWinkelLinieVorneUnten = 0f;
            myPosVectorVorneUnten = new Vector3(fAbstandVorneUnten, fRaster / 2, fVerschiebungLinksVorneUnten);

            fAbstandRechtsUnten = myBauplatte.transform.localScale.x / 2;
            fLaengeRechtsUnten = myBauplatte.transform.localScale.x;
            fVerschiebungVorneRechtsUnten = myBauplatte.transform.localScale.z / 2;
            fWinkelLinieRechtsUnten = -90f;
            myPosVectorRechtsUnten = new Vector3(fAbstandRechtsUnten, fRaster / 2, fVerschiebungVorneRechtsUnten);

            fAbstandHintenUnten = -fAbstandVorneUnten;
            fLaengeHintenUnten = fLaengeVorneUnten;
            fVerschiebungLinksHintenUnten = fVerschiebungLinksVorneUnten;
            fWinkelLinieHintenUnten = fWinkelLinieVorneUnten;
            myPosVectorHintenUnten = new Vector3(fAbstandHintenUnten, fRaster / 2, fVerschiebungLinksHintenUnten);

            fAbstandLinksUnten = fAbstandRechtsUnten;
            fLaengeLinksUnten = fLaengeRechtsUnten;
            fVerschiebungVorneLinksUnten = -fVerschiebungVorneRechtsUnten;
            fWinkelLinieLinksUnten = fWinkelLinieRechtsUnten;
            myPosVectorLinksUnten = new Vector3(fAbstandLinksUnten, fRaster / 2, fVerschiebungVorneLinksUnten);

            fAbstandOben = 0;
            fLaengeOben = fLaengeVorneUnten;
            fVerschiebungObenLinks = fVerschiebungLinksVorneUnten;
            fWinkelLinieOben = fWinkelLinieVorneUnten;
            myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + fRaster / 2, fVerschiebungObenLinks);
        }
        // The base width comes from the front edge and the base length from the right edge. The
        // ridge starts as long as the front. All deltas start at zero.
        BreiteUnten = fLaengeVorneUnten;
        xBreiteUnten = 0;
        tBreiteUnten.text = BreiteUnten.ToString();
        BreiteOben = fLaengeOben;
        tBreiteOben.text = BreiteOben.ToString();
        xBreiteOben = 0;
        LaengeUnten = fLaengeRechtsUnten;
        tLaengeUnten.text = LaengeUnten.ToString();
        xLaengeUnten = 0;


        // Initial height is half of the side length times sin 26.5°, cut to a whole number. A side
        // length of 12 gives 12 × 0.446 / 2 ≈ 2.68, which becomes 2.
        fHoeheOben = fLaengeRechtsUnten * Mathf.Sin(26.5f * Mathf.Deg2Rad) / 2;
        fHoeheOben -= fHoeheOben % 1;
        int uebrigeHoehe = CheckLichteHoehe();
        // A result of 1 only reports the reduced height; any other nonzero result aborts creation.
        if (uebrigeHoehe != 0)
        {
            if (uebrigeHoehe == 1)
            {
                myInactiveScript.MessageBox("Höhe auf " + fHoeheOben + " verringert");
            }
            else
            {
                return false;
            }
        }
        this.Hoehe = fHoeheOben;
        tHoehe.text = this.Hoehe.ToString();
        // The ridge point was built while fHoeheOben still had its old value, so its height is set
        // again here.
        myPosVectorOben = new Vector3(myPosVectorOben.x, fHoeheOben + fRaster / 2, myPosVectorOben.z);

        // The root has no rotation, so each line's yaw acts directly in world space.
        myDachCursor = new GameObject();
        myDachCursor.name = "CursorDach";
        myDachCursor.transform.position = myBauplatte.transform.position;
        Quaternion myQuaternion = Quaternion.Euler(0, fWinkelLinieVorneUnten, 0);
        makeCursorLine(out myLineBottomFront, out myLineRendererBottomFront, myPosVectorVorneUnten, myQuaternion, fLaengeVorneUnten, Color.blue);
        myLineBottomFront.name = "LinieUntenVorne";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieRechtsUnten, 0);
        makeCursorLine(out myLineBottomRight, out myLineRendererBottomRight, myPosVectorRechtsUnten, myQuaternion, fLaengeRechtsUnten, Color.blue);
        myLineBottomRight.name = "LinieUntenRechts";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieHintenUnten, 0);
        makeCursorLine(out myLineBottomRear, out myLineRendererBottomRear, myPosVectorHintenUnten, myQuaternion, fLaengeHintenUnten, Color.blue);
        myLineBottomRear.name = "LinieUntenHinten";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieLinksUnten, 0);
        makeCursorLine(out myLineBottomLeft, out myLineRendererBottomLeft, myPosVectorLinksUnten, myQuaternion, fLaengeLinksUnten, Color.blue);
        myLineBottomLeft.name = "LinieUntenLinks";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieOben, 0);
        makeCursorLine(out myLineTop, out myLineRendererTop, myPosVectorOben, myQuaternion, fLaengeOben, Color.red);
        myLineTop.name = "LinieOben";
        // For the north case, front (−4, y, −3) and rear (−4, y, 3) give forward +z. The right
        // start (4, y, −3) gives right +x.
        myVectorForward = (myPosVectorHintenUnten - myPosVectorVorneUnten).normalized;
        myVectorRight = (myPosVectorRechtsUnten - myPosVectorVorneUnten).normalized;
        VerbindungslinienZeichnen();
        // DachmenueEinhaengen has already switched Quer on, so on a normal start the left/right
        // labels are chosen.
        if (!myToggleQuer.isOn)
        {
            myButtonSenkrechtLinksText.text = "vorne senkr.";
            myButtonSenkrechtRechtsText.text = "hinten senkr.";
        }
        else
        {
            myButtonSenkrechtLinksText.text = "links senkr.";
            myButtonSenkrechtRechtsText.text = "rechts senkr.";
        }
        return true;
    }

    /// <summary>
    /// Adds one line under the cursor root. The z scale stretches the renderer's default unit
    /// segment along local z to the given length, and the world rotation aims it. Requires
    /// myDachCursor to exist.
    /// </summary>
    private void makeCursorLine(out GameObject myGame, out LineRenderer myLineRenderer, Vector3 myLocalPosition, Quaternion quat, float length, Color myColor)
    {
        myGame = new GameObject();
        myGame.transform.SetParent(myDachCursor.transform);
        myGame.transform.localPosition = myLocalPosition;
        myLineRenderer = myGame.AddComponent(typeof(LineRenderer)) as LineRenderer;
        myLineRenderer.startColor = myColor;
        myLineRenderer.endColor = myColor;
        // Local space keeps the line's points tied to its transform, so scale and rotation shape
        // it.
        myLineRenderer.useWorldSpace = false;
        myLineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        myLineRenderer.numCornerVertices = 5;
        myLineRenderer.numCapVertices = 5;
        myLineRenderer.startWidth = 0.5f;
        myLineRenderer.endWidth = 0.5f;
        myMatScript = myGame.AddComponent(typeof(MatScript)) as MatScript;
        myMatScript.startMatTyp = matTyp.linienShader;
        myLineRenderer.sharedMaterial = myMatScript.getMaterial(matTyp.linienShader);
        myGame.transform.localScale = new Vector3(1f, 1f, length);
        myGame.transform.rotation = quat;
    }

    private void DeleteDachCursor()
    {
        if (myDachCursor != null)
        {
            Destroy(myDachCursor);
        }
    }

    /// <summary>
    /// Rebuilds every line from the current fields at the root's present world position, so earlier
    /// moves are kept. Once the cursor is null after finish or deletion, it does nothing.
    /// </summary>
    private void DachCursorAktualisieren()
    {
        if (myDachCursor == null)
        {
            return;
        }
        // The position is read before Destroy, because the new root must stand where the old one
        // stood.
        Vector3 wo = myDachCursor.transform.position;
        Destroy(myDachCursor);
        myDachCursor = new GameObject();
        myDachCursor.name = "CursorDach";
        myDachCursor.transform.position = wo;
        Quaternion myQuaternion = Quaternion.Euler(0, fWinkelLinieVorneUnten, 0);
        makeCursorLine(out myLineBottomFront, out myLineRendererBottomFront, myPosVectorVorneUnten, myQuaternion, fLaengeVorneUnten, Color.blue);
        myLineBottomFront.name = "LinieUntenVorne";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieRechtsUnten, 0);
        makeCursorLine(out myLineBottomRight, out myLineRendererBottomRight, myPosVectorRechtsUnten, myQuaternion, fLaengeRechtsUnten, Color.blue);
        myLineBottomRight.name = "LinieUntenRechts";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieHintenUnten, 0);
        makeCursorLine(out myLineBottomRear, out myLineRendererBottomRear, myPosVectorHintenUnten, myQuaternion, fLaengeHintenUnten, Color.blue);
        myLineBottomRear.name = "LinieUntenHinten";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieLinksUnten, 0);
        makeCursorLine(out myLineBottomLeft, out myLineRendererBottomLeft, myPosVectorLinksUnten, myQuaternion, fLaengeLinksUnten, Color.blue);
        myLineBottomLeft.name = "LinieUntenLinks";
        myQuaternion = Quaternion.Euler(0, fWinkelLinieOben, 0);
        makeCursorLine(out myLineTop, out myLineRendererTop, myPosVectorOben, myQuaternion, fLaengeOben, Color.red);
        myLineTop.name = "LinieOben";
        VerbindungslinienZeichnen();

    }

    /// <summary>
    /// Draws four green lines from the base corners to the ridge ends. The ridge end is the ridge
    /// start plus fLaengeOben along forward for a front-to-back ridge, or along right for a
    /// left-to-right ridge.
    /// </summary>
    private void VerbindungslinienZeichnen()
    {
        Vector3 startVector;
        Vector3 targetVector;
        float dis;
        Quaternion qua;
        startVector = myPosVectorVorneUnten;
        targetVector = myPosVectorOben;
        dis = (targetVector - startVector).magnitude;
        // LookRotation turns the line's local z towards the target, and the magnitude becomes its
        // length.
        qua = Quaternion.LookRotation(targetVector - startVector, Vector3.up);
        makeCursorLine(out myLineUpFrontLeft, out myLineRendererUpFrontLeft, startVector, qua, dis, Color.green);
        myLineUpFrontLeft.name = "LinieAufVorneLinks";

        startVector = myPosVectorHintenUnten;
        // With a front-to-back ridge, the rear corners rise to the far ridge end; otherwise the
        // rear-left corner shares the ridge start with the front-left corner.
        if (bLaengs)
        {
            targetVector = myPosVectorOben + fLaengeOben * myVectorForward;
        }
        else
        {
            targetVector = myPosVectorOben;
        }
        dis = (targetVector - startVector).magnitude;
        qua = Quaternion.LookRotation(targetVector - startVector, Vector3.up);
        makeCursorLine(out myLineUpRearLeft, out myLineRendererUpRearLeft, startVector, qua, dis, Color.green);
        myLineUpRearLeft.name = "LinieAufHintenLinks";

        // Front-right corner: the front start moved by the front length along right.
        startVector = myPosVectorVorneUnten + fLaengeVorneUnten * myVectorRight;
        if (bLaengs)
        {
            targetVector = myPosVectorOben;
        }
        else
        {
            targetVector = myPosVectorOben + fLaengeOben * myVectorRight;
        }
        dis = (targetVector - startVector).magnitude;
        qua = Quaternion.LookRotation(targetVector - startVector, Vector3.up);
        makeCursorLine(out myLineUpFrontRight, out myLineRendererUpFrontRight, startVector, qua, dis, Color.green);
        myLineUpFrontRight.name = "LinieAufVorneRechts";

        // The rear-right corner always meets the ridge end, whichever way the ridge runs.
        startVector = myPosVectorHintenUnten + fLaengeHintenUnten * myVectorRight;
        if (bLaengs)
        {
            targetVector = myPosVectorOben + fLaengeOben * myVectorForward;
        }
        else
        {
            targetVector = myPosVectorOben + fLaengeOben * myVectorRight;
        }
        dis = (targetVector - startVector).magnitude;
        qua = Quaternion.LookRotation(targetVector - startVector, Vector3.up);
        makeCursorLine(out myLineUpRearRight, out myLineRendererUpRearRight, startVector, qua, dis, Color.green);
        myLineUpRearRight.name = "LinieAufHintenRechts";

    }

    /// <summary>
    /// Replaces only the four green lines; the base and ridge lines stay.
    /// </summary>
    private void VerbindungslinienAktualisieren()
    {
        Destroy(myLineUpFrontLeft);
        Destroy(myLineUpFrontRight);
        Destroy(myLineUpRearLeft);
        Destroy(myLineUpRearRight);
        VerbindungslinienZeichnen();
    }

    private int CheckLichteHoehe()     // wird von PresetDachCursor gerufen
    {
        return (0);
    }



    //    Methoden einhängen
    public void OnButtonAllesLoeschenPressed()
    {
        MenueDachBearbeitenAushaengen();
        cLink myClink = gameObject.GetComponent<LLink>().linkListe[0];
        myBauplatte = GameObject.Find(myClink.pfadNameZiel);
        EintragenBatchDatei(myBauplatte);
        // Fallback when the path lookup returns null. It strips the last path segment, finds that
        // parent, takes its first child, and looks the plate up there by name. For "A/B/Platte" it
        // searches "A/B/", then child 0, then "Platte".
        if (myBauplatte == null)
        {
            string[] myStrings = myClink.pfadNameZiel.Split('/');
            Transform myTransform = GameObject.Find(myClink.pfadNameZiel.Remove(myClink.pfadNameZiel.Length - myStrings[myStrings.Length - 1].Length)).transform.GetChild(0);
            myBauplatte = myTransform.Find(myStrings[myStrings.Length - 1]).gameObject;
        }
        // OnButtonDeletePressed needs the plate script to clear its roof flag.
        myBauplatteScript = myBauplatte.GetComponent<RasterObjekte.Bauplatte>();
        OnButtonDeletePressed();
    }

    public void OnButtonDeletePressed()
    {
        // Menu cleanup only applies to an interactive roof whose menu is still attached.
        if (!batch && myMenueDach != null)
        {
            DachmenueLoeschen();
        }

        gameObject.GetComponent<LLink>().clearLinks();
        // Frees the plate so it can take another roof.
        myBauplatteScript.hasDach = false;
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }
        DeleteDachCursor();
        Destroy(gameObject);
    }

    /// <summary>
    /// Fetches menu controls by exact name, including inactive ones, and wires them. Any expected
    /// name missing from the menu leaves its field null and stops the method at the AddListener
    /// calls.
    /// </summary>
    private void DachmenueEinhaengen()
    {
        Button[] myButtonFeld = myMenueDach.GetComponentsInChildren<Button>(true);
        foreach (Button myBouton in myButtonFeld)
        {
            if (myBouton.name == "ButtonFertig")
            {
                myButtonFertig = myBouton;
            }
            if (myBouton.name == "ButtonAllesLoeschen")
            {
                myButtonAllesLoeschen = myBouton;
            }
            if (myBouton.name == "ButtonVerschiebenLinks")
            {
                myButtonVerschiebenLinks = myBouton;
            }
            if (myBouton.name == "ButtonAndockenLinks")
            {
                myButtonAndockenLinks = myBouton;
            }
            if (myBouton.name == "ButtonVerschiebenRechts")
            {
                myButtonVerschiebenRechts = myBouton;
            }
            if (myBouton.name == "ButtonAndockenRechts")
            {
                myButtonAndockenRechts = myBouton;
            }
            if (myBouton.name == "ButtonVerschiebenVorne")
            {
                myButtonVerschiebenVorne = myBouton;
            }
            if (myBouton.name == "ButtonAndockenVorne")
            {
                myButtonAndockenVorne = myBouton;
            }
            if (myBouton.name == "ButtonVerschiebenHinten")
            {
                myButtonVerschiebenHinten = myBouton;
            }
            if (myBouton.name == "ButtonAndockenHinten")
            {
                myButtonAndockenHinten = myBouton;
            }
            if (myBouton.name == "ButtonBreiteOben+")
            {
                myButtonBreiteObenPlus = myBouton;
            }
            if (myBouton.name == "ButtonBreiteOben-")
            {
                myButtonBreiteObenMinus = myBouton;
            }
            if (myBouton.name == "ButtonBreiteUnten+")
            {
                myButtonBreiteUntenPlus = myBouton;
            }
            if (myBouton.name == "ButtonBreiteUnten-")
            {
                myButtonBreiteUntenMinus = myBouton;
            }
            if (myBouton.name == "ButtonHoehe+")
            {
                myButtonHoehePlus = myBouton;
            }
            if (myBouton.name == "ButtonHoehe-")
            {
                myButtonHoeheMinus = myBouton;
            }
            if (myBouton.name == "ButtonLaenge+")
            {
                myButtonLaengeUntenPlus = myBouton;
            }
            if (myBouton.name == "ButtonLaenge-")
            {
                myButtonLaengeUntenMinus = myBouton;
            }
            if (myBouton.name == "ButtonSenkrechtLinks")
            {
                myButtonSenkrechtLinks = myBouton;
            }
            if (myBouton.name == "ButtonSenkrechtRechts")
            {
                myButtonSenkrechtRechts = myBouton;
            }
        }
        Toggle[] myToggleFeld = myMenueDach.GetComponentsInChildren<Toggle>(true);
        foreach (Toggle myToggle in myToggleFeld)
        {
            if (myToggle.name == "ToggleSpitz")
            {
                myToggleSpitz = myToggle;
            }
            if (myToggle.name == "ToggleQuer")
            {
                myToggleQuer = myToggle;
            }
            if (myToggle.name == "ToggleLaengs")
            {
                myToggleLaengs = myToggle;
            }
        }

        // The placeholder texts of the input fields serve as the size display.
        tBreiteUnten = myMenueDach.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/BreiteUnten/InputField/Placeholder").gameObject.GetComponent<Text>();
        tBreiteOben = myMenueDach.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/BreiteOben/InputField/Placeholder").gameObject.GetComponent<Text>();
        tLaengeUnten = myMenueDach.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject.GetComponent<Text>();
        tHoehe = myMenueDach.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Hoehe/InputField/Placeholder").gameObject.GetComponent<Text>();

        //Add Button Listeners


        myButtonAllesLoeschen.onClick.AddListener(OnButtonDeletePressed);
        myButtonVerschiebenLinks.onClick.AddListener(OnButtonVerschiebenLinksPressed);
        myButtonVerschiebenRechts.onClick.AddListener(OnButtonVerschiebenRechtsPressed);
        myButtonVerschiebenVorne.onClick.AddListener(OnButtonVerschiebenVornePressed);
        myButtonVerschiebenHinten.onClick.AddListener(OnButtonVerschiebenHintenPressed);
        myButtonBreiteUntenPlus.onClick.AddListener(OnButtonBreiteUntenPlusPressed);
        myButtonBreiteUntenMinus.onClick.AddListener(OnButtonBreiteUntenMinusPressed);
        myButtonBreiteObenPlus.onClick.AddListener(OnButtonBreiteObenPlusPressed);
        myButtonBreiteObenMinus.onClick.AddListener(OnButtonBreiteObenMinusPressed);
        myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
        myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
        myButtonLaengeUntenPlus.onClick.AddListener(OnButtonLaengeUntenPlusPressed);
        myButtonLaengeUntenMinus.onClick.AddListener(OnButtonLaengeUntenMinusPressed);
        myToggleSpitz.onValueChanged.AddListener(OnToggleSpitzChanged);
        myToggleQuer.onValueChanged.AddListener(OnToggleQuerChanged);
        myToggleLaengs.onValueChanged.AddListener(OnToggleLaengsChanged);

        // Both vertical-side buttons start disabled; the ridge width buttons enable them.
        myButtonSenkrechtLinks.onClick.AddListener(OnButtonSenkrechtLinksPressed);
        myButtonSenkrechtLinks.interactable = false;
        GameObject textLinks = myButtonSenkrechtLinks.transform.Find("Text").gameObject;
        myButtonSenkrechtLinksText = textLinks.GetComponent<Text>();
        myButtonSenkrechtRechts.onClick.AddListener(OnButtonSenkrechtRechtsPressed);
        myButtonSenkrechtRechts.interactable = false;
        GameObject textRechts = myButtonSenkrechtRechts.transform.Find("Text").gameObject;
        myButtonSenkrechtRechtsText = textRechts.GetComponent<Text>();
        //Positionierung Menü:
        if (myButtonBauplatteObjektG != null)
        {
            // Placement is deferred to the end of the frame by the coroutine.
            StartCoroutine(setPos());
        }
        // These assignments follow the listener setup, so a changed value reaches
        // OnToggleQuerChanged or OnToggleLaengsChanged. The cursor does not exist yet, so
        // DachCursorAktualisieren returns early, and PresetDachCursor then sets the ridge values
        // itself.
        myToggleLaengs.isOn = false;
        myToggleQuer.isOn = true;
        myToggleSpitz.isOn = false;
    }

    /// <summary>
    /// Opens the smaller edit menu for a finished roof. It reuses the myButtonFertig and
    /// myButtonAllesLoeschen fields for its close and delete buttons.
    /// </summary>
    private void MenueDachBearbeitenEinhaengen()
    {
        myMenueDachBearbeiten = myInactiveScript.GetObject("MenueDachBearbeiten");
        myInactiveScript.activate("MenueDachBearbeiten");
        Button[] myButtonFeld = myMenueDachBearbeiten.GetComponentsInChildren<Button>(true);
        foreach (Button myBouton in myButtonFeld)
        {
            if (myBouton.name == "ButtonMenueSchliessen")
            {
                myButtonFertig = myBouton;
            }
            if (myBouton.name == "ButtonAllesLoeschen")
            {
                myButtonAllesLoeschen = myBouton;
            }
        }
        myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);
        // The close button only unhooks the menu and leaves the roof as built.
        myButtonFertig.onClick.AddListener(OnButtonMenueLoeschenPressed);
        //Anmerkung nur wenn das Menü erstmalig in die Szene eingefügt wird,
        // wird es in diesem Frame verlassen und dann die Korrektur unten ausgeführt.
        //Positionierung Menü:
        StartCoroutine(setPos2());

    }
    //    Anfang der aufgerufenen Methoden
    //    Messen und Kalkulieren
    private void OnButtonVerschiebenLinksPressed()    // fertig gecheckt
    {
        // Moves the whole cursor half a raster along the right axis; with fRaster 1 that is 0.5.
        // No line is rebuilt, because lines are children of the root.
        myDachCursor.transform.position -= myVectorRight * fRaster / 2;
        verschiebungRechts -= fRaster / 2;
    }
    private void OnButtonVerschiebenRechtsPressed()  // fertig gecheckt
    {
        myDachCursor.transform.position += myVectorRight * fRaster / 2;
        verschiebungRechts += fRaster / 2;
    }
    private void OnButtonVerschiebenVornePressed()    // fertig gecheckt
    {
        myDachCursor.transform.position -= myVectorForward * fRaster / 2;
        verschiebungHinten -= fRaster / 2;
    }
    private void OnButtonVerschiebenHintenPressed()    // fertig gecheckt
    {
        myDachCursor.transform.position += myVectorForward * fRaster / 2;
        verschiebungHinten += fRaster / 2;
    }
    /// <summary>
    /// Widens the base by one raster, symmetric about the centre. The front and rear starts move
    /// half a step left while their lengths grow a full step, and the left and right edges move
    /// half a step outward. In the north case with width 8 and raster 1, the front goes from x = −4
    /// to −4.5 with length 9.
    /// </summary>
    private void OnButtonBreiteUntenPlusPressed()
    {
        fLaengeVorneUnten += fRaster;
        fVerschiebungVorneLinksUnten += fRaster / 2;
        myPosVectorVorneUnten -= myVectorRight * fRaster / 2;

        fLaengeHintenUnten += fRaster;
        fVerschiebungLinksHintenUnten += fRaster / 2;
        myPosVectorHintenUnten -= myVectorRight * fRaster / 2;

        myPosVectorLinksUnten -= myVectorRight * fRaster / 2;
        myPosVectorRechtsUnten += myVectorRight * fRaster / 2;

        xBreiteUnten += fRaster;
        tBreiteUnten.text = (BreiteUnten + xBreiteUnten).ToString();

        // Oben nur bei nicht längs.
        if (!bLaengs)
        {
            xBreiteOben += fRaster;
            tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            myPosVectorOben -= myVectorRight * fRaster / 2;
            fVerschiebungObenLinks += fRaster / 2;
            fLaengeOben += fRaster;
        }

        DachCursorAktualisieren();
    }
    private void OnButtonBreiteUntenMinusPressed()
    {
        // Refuses a step once the base is already narrower than at start and the next step would
        // make it zero or negative. Width 2 with delta −1 and raster 1 gives 2 − 1 − 1 = 0, so
        // nothing happens.
        if (xBreiteUnten < 0f && BreiteUnten + xBreiteUnten - fRaster <= 0f)
        {
            return;
        }
        fLaengeVorneUnten -= fRaster;
        fVerschiebungVorneLinksUnten -= fRaster / 2;
        myPosVectorVorneUnten += myVectorRight * fRaster / 2;

        fLaengeHintenUnten -= fRaster;
        fVerschiebungLinksHintenUnten -= fRaster / 2;
        myPosVectorHintenUnten += myVectorRight * fRaster / 2;

        myPosVectorLinksUnten += myVectorRight * fRaster / 2;
        myPosVectorRechtsUnten -= myVectorRight * fRaster / 2;

        xBreiteUnten -= fRaster;
        tBreiteUnten.text = (BreiteUnten + xBreiteUnten).ToString();

        // Oben nur bei nicht längs.
        if (!bLaengs)
        {
            // The ridge shrinks with the base only while its width stays at zero or more.
            if (xBreiteOben > 0f || BreiteOben + xBreiteOben - fRaster >= 0f)
            {
                fLaengeOben -= fRaster;
                fVerschiebungObenLinks -= fRaster / 2;
                myPosVectorOben += myVectorRight * fRaster / 2;
                xBreiteOben -= fRaster;
                tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            }
        }
        DachCursorAktualisieren();
    }
    /// <summary>
    /// Lengthens only the ridge, by one raster, keeping its centre by moving its start half a step
    /// back. The axis is forward or right depending on ridge direction.
    /// </summary>
    private void OnButtonBreiteObenPlusPressed()                               // fertig gecheckt 
    {
        myButtonSenkrechtRechts.interactable = true;
        myButtonSenkrechtLinks.interactable = true;

        fLaengeOben += fRaster;
        fVerschiebungObenLinks += fRaster / 2;
        if (bLaengs)
        {
            myPosVectorOben -= myVectorForward * fRaster / 2;
        }
        else
        {
            myPosVectorOben -= myVectorRight * fRaster / 2;
        }
        xBreiteOben += fRaster;
        tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();

        DachCursorAktualisieren();
    }
    private void OnButtonBreiteObenMinusPressed()                       // fertig gecheckt
    {
        myButtonSenkrechtRechts.interactable = true;
        myButtonSenkrechtLinks.interactable = true;
        // Refuses once the ridge is shorter than at start and has reached zero width.
        if (xBreiteOben < 0f && BreiteOben + xBreiteOben <= 0f)
        {
            return;
        }

        fLaengeOben -= fRaster;
        fVerschiebungObenLinks -= fRaster / 2;
        if (bLaengs)
        {
            myPosVectorOben += myVectorForward * fRaster / 2;
        }
        else
        {
            myPosVectorOben += myVectorRight * fRaster / 2;
        }
        xBreiteOben -= fRaster;
        tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
        DachCursorAktualisieren();

    }
    private void OnButtonLaengeUntenPlusPressed()                     // fertig gecheckt 
    {
        // Lengthens the base front to back, symmetric about the centre. The front edge moves half
        // a step forward-negative and the rear half a step forward. The side edges start half a
        // step earlier and grow a full step.
        myPosVectorVorneUnten -= myVectorForward * fRaster / 2;
        myPosVectorHintenUnten += myVectorForward * fRaster / 2;
        myPosVectorLinksUnten -= myVectorForward * fRaster / 2;
        fLaengeLinksUnten += fRaster;
        myPosVectorRechtsUnten -= myVectorForward * fRaster / 2;
        fLaengeRechtsUnten += fRaster;
        xLaengeUnten += fRaster;
        tLaengeUnten.text = (LaengeUnten + xLaengeUnten).ToString();
        // A front-to-back ridge grows with the base. Its width value is the one that follows,
        // since the ridge runs along this axis.
        if (bLaengs)
        {
            fLaengeOben += fRaster;
            fVerschiebungObenLinks += fRaster / 2;
            myPosVectorOben -= myVectorForward * fRaster / 2;
            xBreiteOben += fRaster;
            tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
        }
        DachCursorAktualisieren();

    }
    private void OnButtonLaengeUntenMinusPressed()                        // fertig gecheckt
    {
        // Refuses once the base is shorter than at start and the next step would make it zero or
        // negative.
        if (xLaengeUnten < 0f && LaengeUnten + xLaengeUnten - fRaster <= 0f)
        {
            return;
        }
        myPosVectorVorneUnten += myVectorForward * fRaster / 2;
        myPosVectorHintenUnten -= myVectorForward * fRaster / 2;
        myPosVectorLinksUnten += myVectorForward * fRaster / 2;
        fLaengeLinksUnten -= fRaster;
        myPosVectorRechtsUnten += myVectorForward * fRaster / 2;
        fLaengeRechtsUnten -= fRaster;
        xLaengeUnten -= fRaster;
        if (bLaengs)
        {
            if (xBreiteOben > 0f || BreiteOben + xBreiteOben - fRaster >= 0f)
            {
                fLaengeOben -= fRaster;
                fVerschiebungObenLinks += fRaster / 2;
                myPosVectorOben += myVectorForward * fRaster / 2;
                xBreiteOben -= fRaster;
                tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            }
        }
        tLaengeUnten.text = (LaengeUnten + xLaengeUnten).ToString();
        DachCursorAktualisieren();

    }
    private void OnButtonHoehePlusPressed()                     // fertig gecheckt 
    {
        // Height changes in half rasters. Height 2 with raster 1 becomes 3 after two clicks.
        myPosVectorOben += Vector3.up * fRaster / 2;
        xHoehe += fRaster / 2;
        tHoehe.text = (Hoehe + xHoehe).ToString();
        DachCursorAktualisieren();
    }
    private void OnButtonHoeheMinusPressed()                           // fertig gecheckt 
    {
        // Refuses once the height is below its start value and has reached zero.
        if (xHoehe < 0f && Hoehe + xHoehe <= 0f)
        {
            return;
        }
        myPosVectorOben -= Vector3.up * fRaster / 2;
        xHoehe -= fRaster / 2;
        tHoehe.text = (Hoehe + xHoehe).ToString();
        DachCursorAktualisieren();

    }

    /// <summary>
    /// Turning the toggle on collapses the ridge to a point above the cursor centre at the current
    /// height. Setting xBreiteOben to −BreiteOben makes the displayed ridge width 0. Turning it off
    /// does nothing.
    /// </summary>
    public void OnToggleSpitzChanged(bool tOn)
    {
        if (tOn)
        {
            fLaengeOben = 0;
            fVerschiebungObenLinks = 0;
            myPosVectorOben = new Vector3(0, fHoeheOben + xHoehe + fRaster / 2, 0);
            xBreiteOben = fLaengeOben - BreiteOben;
            tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            DachCursorAktualisieren();
        }
    }
    /// <summary>
    /// Turning the toggle on resets the ridge to run parallel to the front edge, with the front's
    /// stored start, length and yaw, on the centre line. The xBreiteOben value is set so the
    /// display shows the new ridge length.
    /// </summary>
    public void OnToggleQuerChanged(bool tOn)
    {
        if (tOn)
        {
            myButtonSenkrechtLinksText.text = "links senkr.";
            myButtonSenkrechtRechtsText.text = "rechts senkr.";
            bLaengs = false;
            fLaengeOben = fLaengeVorneUnten;
            fVerschiebungObenLinks = fVerschiebungLinksVorneUnten;
            fWinkelLinieOben = fWinkelLinieVorneUnten;
            // North and south place the ridge start on x, east and west on z, matching the axis
            // mapping of PresetDachCursor.
            if (bBlickNorden)
            {
                myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + xHoehe + fRaster / 2, fAbstandOben);
            }
            else if (bBlickOsten)
            {
                myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + xHoehe + fRaster / 2, fVerschiebungObenLinks);
            }
            else if (bBlickSueden)
            {
                myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + xHoehe + fRaster / 2, fAbstandOben);
            }
            else if (bBlickWesten)
            {
                myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + xHoehe + fRaster / 2, fVerschiebungObenLinks);
            }
            xBreiteOben = fLaengeOben - BreiteOben;
            tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            DachCursorAktualisieren();
        }

    }
    /// <summary>
    /// Turning the toggle on resets the ridge to run parallel to the left edge, with the left
    /// edge's length. It starts at the left edge's offset along the forward axis, on the centre
    /// line across.
    /// </summary>
    public void OnToggleLaengsChanged(bool tOn)
    {
        if (tOn)
        {
            myButtonSenkrechtLinksText.text = "vorne senkr.";
            myButtonSenkrechtRechtsText.text = "hinten senkr.";
            bLaengs = true;
            fLaengeOben = fLaengeLinksUnten;
            fVerschiebungObenLinks = fAbstandLinksUnten;
            fWinkelLinieOben = fWinkelLinieLinksUnten;
            // The axes are swapped relative to the left-to-right case, because the ridge now runs
            // along forward. For north the start becomes (0, h, −scale.z/2).
            if (bBlickNorden)
            {
                myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + xHoehe + fRaster / 2, fVerschiebungObenLinks);
            }
            else if (bBlickOsten)
            {
                myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + xHoehe + fRaster / 2, fAbstandOben);
            }
            else if (bBlickSueden)
            {
                myPosVectorOben = new Vector3(fAbstandOben, fHoeheOben + xHoehe + fRaster / 2, fVerschiebungObenLinks);
            }
            else if (bBlickWesten)
            {
                myPosVectorOben = new Vector3(fVerschiebungObenLinks, fHoeheOben + xHoehe + fRaster / 2, fAbstandOben);
            }
            xBreiteOben = fLaengeOben - BreiteOben;
            tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
            DachCursorAktualisieren();
        }
    }

    private void DachmenueLoeschen()
    {
        // Returns early when the menu was already unhooked, so a second call after finish or
        // delete does nothing.
        if (myButtonVerschiebenLinks == null)
        {
            return;
        }
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonAllesLoeschen = null;
        myButtonVerschiebenLinks.onClick.RemoveAllListeners();
        myButtonVerschiebenLinks = null;
        myButtonAndockenLinks.onClick.RemoveAllListeners();
        myButtonAndockenLinks = null;
        myButtonVerschiebenRechts.onClick.RemoveAllListeners();
        myButtonVerschiebenRechts = null;
        myButtonAndockenRechts.onClick.RemoveAllListeners();
        myButtonAndockenRechts = null;
        myButtonVerschiebenVorne.onClick.RemoveAllListeners();
        myButtonVerschiebenVorne = null;
        myButtonAndockenVorne.onClick.RemoveAllListeners();
        myButtonAndockenVorne = null;
        myButtonVerschiebenHinten.onClick.RemoveAllListeners();
        myButtonVerschiebenHinten = null;
        myButtonAndockenHinten.onClick.RemoveAllListeners();
        myButtonAndockenHinten = null;
        myButtonBreiteObenPlus.onClick.RemoveAllListeners();
        myButtonBreiteObenPlus = null;
        myButtonBreiteObenMinus.onClick.RemoveAllListeners();
        myButtonBreiteObenMinus = null;
        myButtonBreiteUntenPlus.onClick.RemoveAllListeners();
        myButtonBreiteUntenPlus = null;
        myButtonBreiteUntenMinus.onClick.RemoveAllListeners();
        myButtonBreiteUntenMinus = null;
        myButtonLaengeUntenPlus.onClick.RemoveAllListeners();
        myButtonLaengeUntenPlus = null;
        myButtonLaengeUntenMinus.onClick.RemoveAllListeners();
        myButtonLaengeUntenMinus = null;
        myButtonHoehePlus.onClick.RemoveAllListeners();
        myButtonHoehePlus = null;
        myButtonHoeheMinus.onClick.RemoveAllListeners();
        myButtonHoeheMinus = null;
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;
        myButtonSenkrechtLinks.onClick.RemoveAllListeners();
        myButtonSenkrechtLinks = null;
        myButtonSenkrechtRechts.onClick.RemoveAllListeners();
        myButtonSenkrechtRechts = null;
        myToggleSpitz.onValueChanged.RemoveAllListeners();
        myToggleSpitz = null;
        myToggleQuer.onValueChanged.RemoveAllListeners();
        myToggleQuer = null;
        myToggleLaengs.onValueChanged.RemoveAllListeners();
        myToggleLaengs = null;
        myInactiveScript.deActivate("MenueDach");
        myMenueDach = null;
    }

    /// <summary>
    /// Undoes MenueDachBearbeitenEinhaengen. The null check makes repeated calls harmless.
    /// </summary>
    private void MenueDachBearbeitenAushaengen()
    {
        if (myMenueDachBearbeiten == null)
        {
            return;
        }
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonAllesLoeschen = null;
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;
        myInactiveScript.deActivate("MenueDachBearbeiten");
        myMenueDachBearbeiten = null;

    }

    /// <summary>
    /// Parameterless overload so the method can be a button listener; it takes the interactive
    /// path.
    /// </summary>
    public void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }
    /// <summary>
    /// The parameter hides the field of the same name. Start passes true for batch roofs, and the
    /// button passes false.
    /// </summary>
    public void OnButtonFertigPressed(bool batch)          // fertig gecheckt
    {
        if (!batch)
        {
            // The roof goes one unit above the cursor root. North and south views turn it 90° so
            // the mesh axes match the cursor edges.
            transform.position = myDachCursor.transform.position + Vector3.up;
            if (bBlickNorden || bBlickSueden)
            {
                transform.rotation = Quaternion.Euler(0, 90, 0);
            }
            else
            {
                transform.rotation = Quaternion.identity;
            }
        }
        if (!batch)
        {
            // Half the difference of the two vertical-side shifts. A right shift of 2 and a left
            // shift of 0 give 1.
            verschiebenRechts = (verschiebungRechtsSenk - verschiebungLinksSenk) / 2;
        }
        // The mesh is built from the totals, base plus delta, of each dimension.
        myMesh = myMeshScript.DachMeshVerwaltung(fRaster, BreiteUnten + xBreiteUnten, BreiteOben + xBreiteOben, LaengeUnten + xLaengeUnten, Hoehe + xHoehe, bLaengs, verschiebenRechts);
        MeshFilter myMeshFilter = null;
        // AddComponent returns null instead of throwing when a MeshFilter already exists (a second
        // finish), so the existing one is taken then.
        try
        {
            myMeshFilter = gameObject.AddComponent<MeshFilter>();
        }
        catch
        {
            myMeshFilter = gameObject.GetComponent<MeshFilter>();
        }
        if (myMeshFilter == null) myMeshFilter = gameObject.GetComponent<MeshFilter>();
        myMeshFilter.sharedMesh = myMesh;
        // The renderer needs at least three materials: slots 0, 1 and 2 are read here.
        Material standardWall = gameObject.GetComponent<Renderer>().material;
        Material secondWall = gameObject.GetComponent<Renderer>().materials[1];
        Material bottomWall = gameObject.GetComponent<Renderer>().materials[2];
        float faktorHoch = 1f;
        float faktorHochOben = 1f;
        float faktorHochUnten = 1f;
        float faktorLaengs = 1f;
        float myFactor = 0.5f;
        float myFactor2 = 0.1f;
        // Tiling is 0.5 per unit of base width or length. Slope tiling is 0.1 per unit of the
        // slant, the hypotenuse of height and base length or width. A base of 8 gives 4 tiles;
        // height 3 with length 4 gives 5 × 0.1 = 0.5.
        faktorHochUnten = (BreiteUnten + xBreiteUnten) * myFactor;       // BreiteUnten + xBreiteUnten == Abstand zwischen den Grundpunkten
        faktorLaengs = (LaengeUnten + xLaengeUnten) * myFactor;       // LaengeUnten + xLaengeUnten == Grundfläche

        faktorHoch = Mathf.Sqrt((Hoehe + xHoehe) * (Hoehe + xHoehe) + (LaengeUnten + xLaengeUnten) * (LaengeUnten + xLaengeUnten)) * myFactor2;
        faktorHochOben = Mathf.Sqrt((Hoehe + xHoehe) * (Hoehe + xHoehe) + (BreiteUnten + xBreiteUnten) * (BreiteUnten + xBreiteUnten)) * myFactor2;
        // The ridge direction decides which slant goes with the bottom material and which with the
        // two side materials.
        if (bLaengs)
        {
            bottomWall.mainTextureScale = new Vector2(faktorHochUnten, faktorHochOben);
            standardWall.mainTextureScale = new Vector2(faktorLaengs, faktorHoch);
            secondWall.mainTextureScale = new Vector2(faktorLaengs, faktorHoch);
        }
        else
        {
            bottomWall.mainTextureScale = new Vector2(faktorHochUnten, faktorHoch);
            standardWall.mainTextureScale = new Vector2(faktorLaengs, faktorHochOben);
            secondWall.mainTextureScale = new Vector2(faktorLaengs, faktorHochOben);
        }
        // Without offset, a ridge as wide as the base sets both flags.
        bool bObenDoppelt = false;
        bool bUntenDoppelt = false;
        if (bLaengs)
        {
            if (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben == 0 && verschiebenRechts == 0)
            {
                bObenDoppelt = true;
                bUntenDoppelt = true;
            }
        }
        else
        {
            if (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben == 0 && verschiebenRechts == 0)
            {
                bObenDoppelt = true;
                bUntenDoppelt = true;
            }
        }
        // With an offset, a positive shift sets only the lower flag when base − top = 2 × offset.
        // For base 8, top 4 and offset 2, 8 − 4 − 4 = 0. A negative shift sets the upper flag for
        // the mirrored condition.
        if (verschiebenRechts != 0)
        {
            if (bLaengs)
            {
                if (verschiebenRechts > 0)
                {
                    if (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben - verschiebenRechts - verschiebenRechts == 0)
                    {
                        bUntenDoppelt = true;
                    }
                }
                else
                {
                    if (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben + verschiebenRechts + verschiebenRechts == 0)
                    {
                        bObenDoppelt = true;
                    }
                }
            }
            else
            {
                if (verschiebenRechts > 0)
                {
                    if (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben - verschiebenRechts - verschiebenRechts == 0)
                    {
                        bUntenDoppelt = true;
                    }
                }
                else
                {
                    if (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben + verschiebenRechts + verschiebenRechts == 0)
                    {
                        bObenDoppelt = true;
                    }
                }
            }
        }
        // Assigning material replaces slot 0; the other flag replaces slot 1 through a copied
        // array that is assigned back.
        if (bUntenDoppelt)
        {
            gameObject.GetComponent<Renderer>().material = myInactiveScript.GetMaterial("weiss");		// Nur Seitenwände
        }
        if (bObenDoppelt)
        {
            Material[] myArray = gameObject.GetComponent<Renderer>().materials;
            myArray[1] = myInactiveScript.GetMaterial("weiss");
            gameObject.GetComponent<Renderer>().materials = myArray;
        }


        MeshCollider myMeshCollider = null;
        try
        {
            myMeshCollider = gameObject.AddComponent<MeshCollider>();
        }
        catch
        {
            myMeshCollider = gameObject.GetComponent<MeshCollider>();
        }
        myMeshCollider.sharedMesh = myMesh;
        // The collider uses the same mesh and is marked convex.
        myMeshCollider.convex = true;
        if (!batch)
        {
            DachmenueLoeschen();
        }
        // Disabled after finishing; the edit menu reaches the roof through fortsetzen instead.
        enabled = false;

        iDscript bdsclog = myBauplatte.gameObject.GetComponent<iDscript>();   // die Bauplatte geht in die eingerückte Programmzeile nicht mehr rein.
        int id = 0;
        // A plate without an iDscript gets a new modification record with isInHaus and hasDach. An
        // existing plate gets a change record. bdsclog is read again because beginMod attaches the
        // script.
        if (bdsclog == null)
        {
            string pfad = myBatchScript.getPfadname(myBauplatte.gameObject);
            id = myBatchScript.beginMod(myBauplatte.gameObject, 1, "Bauplatte", pfad);
            myBatchScript.addParameter("isInHaus", true);
            myBatchScript.addParameter("hasDach", true);
            bdsclog = myBauplatte.gameObject.GetComponent<iDscript>();
        }
        else
        {
            id = myBatchScript.beginChan(bdsclog.iD, bdsclog.iDalt, 0, false, true);
            myBatchScript.addParameter("hasDach", true);
        }
        // The roof gets its own step under the plate record. IDchanU ties it to the plate's id.
        int basisId = myBatchScript.getID(gameObject);
        myBatchScript.setBasis(basisId);
        int step = myBatchScript.beginStep(gameObject.name, 1, "Dach");
        myBatchScript.storeIDscript(gameObject, step, id);
        myBatchScript.addAttribute("IDchanU", bdsclog.iD);
        // These names match the ones Start reads back in batch mode, so a stored roof rebuilds
        // with the same totals.
        myBatchScript.addParameter("Raster", fRaster);
        myBatchScript.addParameter("BreiteUnten", BreiteUnten + xBreiteUnten);
        myBatchScript.addParameter("BreiteOben", BreiteOben + xBreiteOben);
        myBatchScript.addParameter("LaengeUnten", LaengeUnten + xLaengeUnten);
        myBatchScript.addParameter("Hoehe", Hoehe + xHoehe);
        myBatchScript.addParameter("Position", transform.position + myBatchScript.getNegPos());
        myBatchScript.addParameter("Rotation", transform.rotation);
        myBatchScript.addParameter("bLaengs", bLaengs);
        myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
        myBatchScript.addParameter("IdBasis", basisId);
        myBatchScript.addParameter("PfadBauplatte", myBatchScript.getPfadname(myBauplatte.gameObject));
        myBatchScript.addParameter("IdBasis", basisId);

        // Only a nonzero offset is stored; Start's NaN check handles its absence.
        if (verschiebenRechts != 0)
        {
            myBatchScript.addParameter("verschiebenRechts", verschiebenRechts);
        }
        // With the cursor null, later calls to DachCursorAktualisieren do nothing.
        Destroy(myDachCursor);
        myDachCursor = null;
        bFertig = true;
        myBatchScript.stepEnd();
    }  // endOnButtonFertigPressed

    private void OnButtonMenueLoeschenPressed()
    {
        MenueDachBearbeitenAushaengen();
    }
    public void obenAusblenden()
    {

    }
    public void obenEinblenden()
    {

    }
    /// <summary>
    /// Must be called before Start, because PresetDachCursor and Start read the plate and its
    /// script.
    /// </summary>
    public void GibBauplatte(RasterObjekte.Bauplatte myBauplatteLoc)
    {
        myBauplatte = myBauplatteLoc.gameObject;
        myBauplatteScript = myBauplatteLoc;
    }
    /// <summary>
    /// Supplies the view angle that PresetDachCursor adds to the plate yaw; also needed before
    /// Start.
    /// </summary>
    public void GibWinkel(float BlickWinkel)
    {
        myBlickwinkel = BlickWinkel;
    }

    public void BatchChange(bool bChan)
    {
    }

    private void OnCollisionEnter(Collision other)
    {
        // Collisions are ignored while editing has collisions locked.
        if (myInactiveScript != null && myInactiveScript.getKollisionssperreWegenBearbeitung())
        {
            return;
        }
        if (myFlusssteuerung == null)
        {
            GameObject mySteuerungObject = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = mySteuerungObject.GetComponent<Flusssteuerung>();
        }
        // Contact with a collider named "Oberflieger" sets a shared flag in Flusssteuerung.
        if (!bHasRigid && other.collider.name == "Oberflieger")
        {
            myFlusssteuerung.setCollisionFlyer();
        }
        // Once that flag is set, any collision turns a roof without a body into a light falling
        // one. Mass is 0.1, drag 0.5, and the shared counter goes up. An already present Rigidbody
        // is only freed of its constraints.
        if (!bHasRigid && myFlusssteuerung.getCollisionFlyer())
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            Rigidbody myRigidbody = null;
            myRigidbody = gameObject.GetComponent<Rigidbody>();
            if (myRigidbody == null)
            {
                bHasRigid = true;
                myRigidbody = gameObject.AddComponent<Rigidbody>();
                myRigidbody.useGravity = true;
                myRigidbody.mass = 0.1f;
                myRigidbody.drag = 0.5f;
                myFlusssteuerung.myCounter++;
            }
            myRigidbody.constraints = RigidbodyConstraints.None;
        }
    }
    /// <summary>
    /// Opens or closes the edit menu for a built roof. iniZeiger runs first, because a roof whose
    /// Start exited early has no pointers yet.
    /// </summary>
    public void fortsetzen(bool bOn)
    {
        iniZeiger();
        if (bOn)
        {
            bFortsetzen = true;
            MenueDachBearbeitenEinhaengen();
        }
        else
        {
            MenueDachBearbeitenAushaengen();
            bFortsetzen = false;
        }
    }
    /// <summary>
    /// Removes the roof's record: by step id when it has an iDscript, otherwise as a modification.
    /// </summary>
    private void EintragenBatchDatei(GameObject myBauplatte)
    {
        iDscript mySc = gameObject.GetComponent<iDscript>();
        if (mySc != null)
        {
            myBatchScript.deleteStep(gameObject.GetComponent<iDscript>().iD, "Dach");
        }
        else
        {
            myBatchScript.deleteMod(gameObject, false, "Dach", 0);
        }
    }

    private IEnumerator setPos()
    {
        // The panel is placed after the frame ends, 184 units right of and 144 below the anchor
        // button.
        yield return new WaitForEndOfFrame();
        myMenueDach.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonBauplatteObjektG.GetComponent<RectTransform>().position + 184 * Vector3.right - 144 * Vector3.up;
    }
    private IEnumerator setPos2()
    {
        yield return new WaitForEndOfFrame();
        // Same deferral for the edit menu: 187 units right of its anchor at the same height.
        myMenueDachBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonDachObjektG.GetComponent<RectTransform>().position + 187 * Vector3.right - 0 * Vector3.up;
    }
    /// <summary>
    /// Unlinks the roof from its plate for a batch deletion and clears the plate's roof flag. The
    /// plate must be findable by its path.
    /// </summary>
    public void delBatch()
    {
        LLink myBLink = gameObject.GetComponent<LLink>();
        cLink myClink = myBLink.linkListe[0];
        myBauplatte = GameObject.Find(myClink.pfadNameZiel);
        myBauplatteScript = myBauplatte.GetComponent<RasterObjekte.Bauplatte>();
        myBauplatteScript.hasDach = false;
        myBLink.delLink(myClink.pfadNameZiel);
    }

    private void OnButtonSenkrechtLinksPressed()
    {
        OnSenkrechtLinksVorne();
    }

    /// <summary>
    /// Shifts the ridge's left end so the left slope becomes vertical. With a left-to-right ridge,
    /// base 8 and ridge 4, the left shift is (8 − 4 + 0) / 2 = 2. The ridge grows to 6 and its
    /// start moves 2 left, from −2 to −4, above the base's left edge.
    /// </summary>
    private void OnSenkrechtLinksVorne()
    {
        float verschiebungRechtsAktuell = 0;
        if (bLaengs)
        {
            verschiebungRechtsAktuell = (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben + verschiebungRechtsSenkAlt) / 2;
        }
        else
        {
            verschiebungRechtsAktuell = (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben + verschiebungRechtsSenkAlt) / 2;
        }
        // Stops without change when the result equals half the stored left shift.
        if (verschiebungRechtsAktuell == verschiebungLinksSenkAlt / 2)
        {
            return;
        }
        // Only the change since the last press is applied; the new total is stored for the right
        // side and the finish.
        verschiebungLinksSenk = verschiebungRechtsAktuell - verschiebungLinksSenkAlt;
        if (bLaengs)
        {
            verschiebungLinksSenkAlt = (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben + verschiebungRechtsSenkAlt) / 2;
        }
        else
        {
            verschiebungLinksSenkAlt = (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben + verschiebungRechtsSenkAlt) / 2;
        }
        fLaengeOben += verschiebungLinksSenk;
        fVerschiebungObenLinks += verschiebungLinksSenk;
        if (bLaengs)
        {
            myPosVectorOben -= myVectorForward * verschiebungLinksSenk;
        }
        else
        {
            myPosVectorOben -= myVectorRight * verschiebungLinksSenk;
        }
        xBreiteOben += verschiebungLinksSenk;
        tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
        DachCursorAktualisieren();
    }

    private void OnButtonSenkrechtRechtsPressed()
    {
        SenkrechtRechtsHinten();
    }

    /// <summary>
    /// Same for the right end: the ridge only grows, because its start stays. Continuing the
    /// example, ridge 6 with left shift 2 gives (8 − 6 + 2) / 2 = 2. The ridge becomes 8, and at
    /// finish the offset is (2 − 2) / 2 = 0.
    /// </summary>
    private void SenkrechtRechtsHinten()
    {
        float verschiebungLinksAktuell = 0;
        if (bLaengs)
        {
            verschiebungLinksAktuell = (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben + verschiebungLinksSenkAlt) / 2;
        }
        else
        {
            verschiebungLinksAktuell = (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben + verschiebungLinksSenkAlt) / 2;
        }
        // Stops without change when the result equals the stored right shift.
        if (verschiebungLinksAktuell == verschiebungRechtsSenkAlt)
        {
            return;
        }
        verschiebungRechtsSenk = verschiebungLinksAktuell - verschiebungRechtsSenkAlt;
        if (bLaengs)
        {
            verschiebungRechtsSenkAlt = (LaengeUnten + xLaengeUnten - BreiteOben - xBreiteOben + verschiebungLinksSenkAlt) / 2;
        }
        else
        {
            verschiebungRechtsSenkAlt = (BreiteUnten + xBreiteUnten - BreiteOben - xBreiteOben + verschiebungLinksSenkAlt) / 2;
        }
        fLaengeOben += verschiebungRechtsSenk;
        xBreiteOben += verschiebungRechtsSenk;
        tBreiteOben.text = (BreiteOben + xBreiteOben).ToString();
        DachCursorAktualisieren();
    }
    /// <summary>
    /// Makes the roof fall once, using the same body settings as a collision but without waiting
    /// for the shared flag. It is skipped while editing has collisions locked.
    /// </summary>
    public void BodenFaellt()
    {
        if (bBodenFaellt || (myInactiveScript != null && myInactiveScript.getKollisionssperreWegenBearbeitung()))
        {
            return;
        }
        bBodenFaellt = true;
        if (!bHasRigid)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (myFlusssteuerung == null)
            {
                myFlusssteuerung = GameObject.Find("InaktivierbareObjekte").GetComponent<Flusssteuerung>();
            }
            Rigidbody myRigidbody = null;
            myRigidbody = gameObject.GetComponent<Rigidbody>();
            if (myRigidbody == null)
            {
                bHasRigid = true;
                myRigidbody = gameObject.AddComponent<Rigidbody>();
                myRigidbody.useGravity = true;
                myRigidbody.mass = 0.1f;
                myRigidbody.drag = 0.5f;
                myFlusssteuerung.myCounter++;
            }
            myRigidbody.constraints = RigidbodyConstraints.None;
        }
    }
}
