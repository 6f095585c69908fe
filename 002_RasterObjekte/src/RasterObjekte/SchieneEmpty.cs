/*
 * Lays the first rail of a new track network at a given position and yaw, then runs the
 * rail-laying menu for it. Start looks up shared scene objects, picks a straight or curved
 * template and calls AnfangsschieneLegen. That method snaps the rail to the grid, checks its
 * clearance, records the build steps through the Batch script, and seeds the open-end lists, the
 * rail list, the rail image and the first block. OnGUI then reports aborts, wires the menu buttons
 * once they exist and passes direction clicks on to FolgeschieneLegen. While batch is set, menu
 * activation and all GUI work are skipped; a successful AnfangsschieneLegen clears it at its end.
 */
namespace RasterObjekte
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public partial class SchieneEmpty : MonoBehaviour // 20201018 AktualisierungGanzerPlatzmitHoehe
    {
        /// <summary>
        /// Start point of the first rail, set before Start runs; it is copied into the helper
        /// transform and then snapped to the grid.
        /// </summary>
        public Vector3 ende1;
        /// <summary>
        /// Yaw in degrees for the first rail; it becomes the Y Euler angle of the helper transform
        /// before grid alignment.
        /// </summary>
        public float winkel1;

        public bool oRueckwaerts;
        public bool ori;
        /// <summary>
        /// Chooses the template in Start: gerade takes the straight template, and any other value
        /// takes the curved one.
        /// </summary>
        public schieneTyp typSchiene;

        public bool bDebug;
        public bool bDebug2;
        public int iZug;
        public bool bFertig; // nach Anfangsschiene und Weiche jeweils auf Fertig
        /// <summary>
        /// When true, a stored build is being replayed: the menu is not activated, OnGUI returns at
        /// once, and IDs come from the Batch attributes instead of 0.
        /// </summary>
        public bool batch;

        private const float kruemmungSteigung = 0.001f; // 0.1% Steigung
        private const float maxNeigung = 0.005f; // 0.5% Steigung

        private int iSchienenGelegt;
        /// <summary>
        /// Stays 0 while only the first rail exists; OnGUI uses this to tell an abort of the first
        /// rail from an abort of a later one.
        /// </summary>
        private int iNumFolgeschienen; // 0 = Anfangsschiene
        private int iNumSpitze;

        private GameObject mySchiene2;

        private Schiene myScript2;
        private Schiene myScript3;
        private Schiene myScript4;

        private GameObject mySchienenMenue;
        private GameObject mySchienenMenueFortsetzen;
        private GameObject mySchienenMenueMehr;
        private ClickRegister myClickRegister;
        private GameObject verschiebbarerBereich;
        private RectTransform verschiebbarerBereichRect;
        private GameObject verschiebbarerBereichSicherung;

        private Button myUnterbrechenButton;
        private Button myLoeschenButton;
        private Button mySchienenLegenButton;
        private Button myZurueckButton;
        private Button myFertigButton;
        private Button myMehrButton;
        private Button myAbschliessenButton;
        private Button myAuswahlButton;
        private Button myAuswahlButtonGeschlossen;
        private Button myAbbruchButton;

        private Button myWeicheLinksButton;
        private Button myWeicheRechtsButton;
        private Button myWeicheLinksRButton;
        private Button myWeicheRechtsRButton;

        private Button myWeicheKLinksButton;
        private Button myWeicheKRechtsButton;

        private Button mySignalRueckwaertsButton;
        private Button mySignalVorwaertsButton;

        private Inaktiv myScript;
        private Batch myBatchScript;

        private Schienenabbild mySchienenabbild;
        private GameObject myMenueSchienenabbild;

        private Toggle nachRechts;
        private Toggle geradeaus;
        private Toggle nachLinks;
        private Toggle nachRechtsOben;
        private Toggle nachRechtsUnten;
        private Toggle hoch;
        private Toggle runter;
        private Toggle nachLinksOben;
        private Toggle nachLinksUnten;
        private bool bAbbruch;
        private bool bAbbruchGUIBoden;
        private bool bAbbruchGUILichte;
        private bool bAbbruchGUIRichtung;

        private GameObject mySchiene;
        private GameObject myEmpty;
        private GameObject myEmpty2;
        private GameObject myLichtraum;
        private Transform myTrans;
        private Raster myRaster;
        /// <summary>
        /// Static, so it is shared by every instance of this class; AnfangsschieneLegen resets it
        /// to a fresh RaycastHit.
        /// </summary>
        private static RaycastHit hitInfo2;
        static RaycastHit[] myHits;

        private bool rasterGefunden;
        /// <summary>
        /// Ends where a following rail can still be attached; when the list is empty, OnGUI enables
        /// Fertig and disables laying.
        /// </summary>
        private List<OffeneEndenStruct> offeneEnden;
        private List<OffeneEndenAnfangStruct> offeneEndenAnfang;
        /// <summary>
        /// Running counter that gives each open end its numEnde; it is incremented before the first
        /// end is recorded, so that end gets 1 on a fresh instance.
        /// </summary>
        private int iNumOffeneEnden;
        private List<GeschlosseneEndenStruct> geschlosseneEnden;

        private GameObject mySchieneBild;
        private GameObject mySchieneBildInst;
        /// <summary>
        /// One entry per laid rail; index 0 is the first rail. The Zurueck button stays disabled
        /// while the list holds one entry or fewer.
        /// </summary>
        [SerializeField] public List<SchienenStruct> mySchienenliste;

        private DalvoZo myStillstandsKamera;
        private ObjektBedienung myObjektbedienung;
        private Vector3 posLast;
        private Vector3 posLast2;
        private float winkelLast;
        private float winkelLast2;

        private SchienenStruct herkunftsSchiene;
        private SchienenStruct folgeSchiene;

        private GameObject emptySchiene;
        /// <summary>
        /// Scales the forward offset of a curved rail's second end; AnfangsschieneLegen uses kQuer
        /// for this.
        /// </summary>
        private const float kQuerAlt = 0.19891237f;
        private const float kQuer = 0.19891237f;
        private const float kQuer2 = 0.43f;
        private bool bNachRechts;
        private SchienenStruct mySchienenStruct;
        private SchienenStruct mySchienenStruct2;
        private SchienenStruct mySchienenStruct3;
        private GameObject gAbschluss;
        private GameObject gAbschluss2;

        private bool bAnfang;
        private GameObject myVorlagen;
        private GameObject myPrellbock;
        private GameObject myPrellbockBild;
        private GameObject myFuellzylinder;
        private GameObject myWeiche;
        private GameObject myWeicheBild;
        private SchienenStruct myPrellbockMerker;

        /// <summary>
        /// Static and shared across instances; Start resets it to 0 every time a new instance
        /// starts.
        /// </summary>
        private static int iStatic;

        private Transform myTrans2;
        private Vector3 mPosition;
        private Quaternion mQuat;
        private Vector3 mScal;
        private Vector3 quer;

        private GameObject myZug;
        private GameObject myTempSchiene;
        private Schiene mySchieneScript;

        private bool bAktive;

        private int mOpenEnd;
        private bool bSperreZurueck;
        private bool bAbgeschlossen;

        private bool bMerkerFuellzylinder;

        private bool bMerkerFuellzylinder2;
        private bool bAnfangsschieneGelegt;
        private bool bVorlaeufigAbgeschlossen;
        /// <summary>
        /// Template that is cloned into a new Block object, which then gets the first rail.
        /// </summary>
        private GameObject myBlockTemplate; // 20201018 25Block //ReverseSolutionAnfang
        private Transform myBlockDir;
        private GameObject myBlock;
        private Block myBlockScript;

        private int iAkt;
        private int iNext;
        private int iToOpen;
        private int iOpen;
        private bool bDurchlauf2;
        private int iMerker2;
        private GeschlosseneEndenStruct geschlossenesEndeAct;
        private GameObject mySignalTemplate;
        private GameObject mySignalBildTemplate;
        private GameObject mySignalNeu;
        private Signal mySignalNeuScript;
        private GameObject mySchieneXG; // gefundene Schiene
        private List<myStr> mySuchList;
        private Schiene mySchieneX; // Schiene, die gefunden wird

        /// <summary>
        /// Resets the state flags, finds the shared Inaktiv and Batch components and the camera
        /// scripts, picks the rail template, then lays the first rail. Scene objects are found by
        /// name, so a missing object such as InaktivierbareObjekte or Vorlagen ends in a
        /// NullReferenceException here.
        /// </summary>
        private void Start()
        {
            bAnfang = true;

            bFertig = false;
            bAbgeschlossen = false;
            bAktive = true;
            bAbbruch = false;

            oRueckwaerts = false;
            ori = false;

            myClickRegister = null;
            myZug = null;
            geradeaus = null;
            myFuellzylinder = null;
            bSperreZurueck = false;
            herkunftsSchiene = null;
            folgeSchiene = null;

            #region Menues aufrufen

            // Both myScript and myBatchScript live on this one scene object; the later steps use
            // them for menus, messages and batch recording.
            GameObject inaktiveGO = GameObject.Find("InaktivierbareObjekte");
            myScript = inaktiveGO.GetComponent<Inaktiv>();
            myBatchScript = inaktiveGO.GetComponent<Batch>();
            GameObject kamera = myScript.GetObject("Stillstandskamera");
            myStillstandsKamera = kamera.GetComponent<DalvoZo>();
            myObjektbedienung = kamera.GetComponent<ObjektBedienung>();
            iStatic = 0;
            #endregion

            #region Schienenmaterial für Anfangsschiene feststellen / Batch

            myVorlagen = GameObject.Find("Vorlagen").gameObject;
            myBlockTemplate = myVorlagen.transform.Find("TemplateBlock").gameObject; // 20201018 25Block //ReverseSolutionAnfang
            myBlockDir = transform.Find("Bloecke");


            myScript = inaktiveGO.GetComponent<Inaktiv>();
            if (typSchiene == schieneTyp.gerade)
            {
                myTempSchiene = myVorlagen.transform.Find("SchieneGerade").gameObject;
            }
            else
            {
                myTempSchiene = myVorlagen.transform.Find("SchieneBogen").gameObject;
            }

            // Scans every child of Vorlagen by name; if no child is called Fuellzylinder,
            // myFuellzylinder stays null as set above.
            for (int i = 0; i < myVorlagen.transform.childCount; i++)
            {
                GameObject gGO = myVorlagen.transform.GetChild(i).gameObject;
                switch (gGO.name)
                {
                    case "Fuellzylinder":
                        myFuellzylinder = gGO;
                        break;
                }
            }

            // In batch replay no menu is shown, so mySchienenMenue stays null, and OnGUI's button
            // lookup, which needs it, never runs.
            if (!batch)
            {
                mySchienenMenue = myScript.GetObject("MenueSchienenLegen");
                myScript.activate("MenueSchienenLegen");
            }

            #endregion

            AnfangsschieneLegen(batch);
        }

        /// <summary>
        /// Places the first rail in six steps: instantiate, register with Batch, snap to the grid,
        /// check clearance, store end data, then build the image, rail list and block. Two early
        /// returns leave abort flags for OnGUI to report. The name slice needs gameObject.name to
        /// have at least 12 characters, or Substring throws.
        /// </summary>
        private void AnfangsschieneLegen(bool bBatch)
        {
            batch = bBatch;
            bVorlaeufigAbgeschlossen = false;

            mySchiene = Instantiate(myTempSchiene);
            mySchiene.transform.position = ende1;

            mySchieneScript = mySchiene.GetComponent<Schiene>();
            mySchiene.name = "Schiene" + gameObject.name.Substring(12) + "Ori";

            #region Batch

            GameObject instObjekte = GameObject.Find("InstObjekte");
            GameObject myGruppe = myScript.GetActGruppe();

            // Without an active group, this object goes straight under InstObjekte and the batch
            // base is reset. Otherwise it goes under InstObjekte/Gruppen/<group name>, with the
            // group's ID as base.
            if (myGruppe == null)
            {
                gameObject.transform.SetParent(instObjekte.transform);
                myBatchScript.setBasis();
            }
            else
            {
                GameObject myM = instObjekte.transform.Find("Gruppen/" + myGruppe.name)
                    .gameObject;
                gameObject.transform.SetParent(myM.transform);
                int idBasis = myBatchScript.getID(myGruppe);
                myBatchScript.setBasis(idBasis);
            }


            mySchiene.transform.parent = gameObject.transform;

            // Opens a level-1 step for the network. Outside batch the ID is stored as 0; in batch
            // replay it comes from the recorded ID attribute.
            int nStep = myBatchScript.beginStep(gameObject.name, 1, "Schienennetz");

            if (!batch)
            {
                myBatchScript.storeIDscript(gameObject, nStep, 0);
                myBatchScript.storeIDscript(mySchiene, nStep, 0);
            }
            else
            {
                int id = myBatchScript.getAttributInt("ID");
                myBatchScript.storeIDscript(gameObject, nStep, id);
                myBatchScript.storeIDscript(mySchiene, nStep, id);
            }

            // Later steps are based on the network step, so the level-2 rail step opened next is
            // recorded as its child, with IDnet pointing back to it.
            myBatchScript.setBasis(nStep);

            int nStep2 = myBatchScript.beginStep(mySchiene.name, 2, "Schiene");
            iDscript ids = gameObject.GetComponent<iDscript>();
            myBatchScript.addParameter("IDnet", nStep);
            if (!batch)
            {
                myBatchScript.storeIDscript(mySchiene, nStep2, 0);
            }
            else
            {
                int id = myBatchScript.getAttributInt("ID");
                myBatchScript.storeIDscript(mySchiene, nStep2, id);
            }

            if (mySchieneScript.typSchiene == schieneTyp.gerade)
            {
                myBatchScript.addParameter("SchieneRichtung", schieneRichtung.geradeaus);
            }
            else
            {
                myBatchScript.addParameter("SchieneRichtung", schieneRichtung.nachRechts); // 20200831
            }

            #endregion

            // xxx2 carries the helper transform used for grid alignment. xxx3 is inactive and
            // exists only to host the Raster component.
            myEmpty = new GameObject();
            myEmpty.name = "xxx2";
            myEmpty2 = new GameObject();
            myEmpty2.name = "xxx3";
            myEmpty2.SetActive(false);
            myRaster = myEmpty2.AddComponent<Raster>();
            hitInfo2 = new RaycastHit();

            myTrans = myEmpty.transform;
            myTrans.position = ende1;
            myTrans.rotation = Quaternion.Euler(0f, winkel1, 0f);

            // The rail is hidden while alignMeSchiene works, likely so its own collider is not
            // found by the grid lookup; it is shown again on both exits.
            mySchiene.SetActive(false);
            // alignMeSchiene may move and rotate myTrans through the ref. A false result means no
            // base plate was found, so the method returns early and OnGUI shows the base-plate
            // message.
            if (!myRaster.alignMeSchiene(ref myTrans, true, out rasterGefunden)) // 20200824 Flextrack
            {
                mySchiene.SetActive(true);
                bAbbruchGUIBoden = true;
                return;
            }

            // Lifts the rail by half its height so it rests on the aligned surface rather than
            // being centred in it.
            myTrans.position += Vector3.up * hoeheSchiene / 2f;

            myBatchScript.addParameter("Position", myTrans.position);
            myBatchScript.addParameter("Rotation", myTrans.rotation);
            myBatchScript.addParameter("Winkel1", myTrans.rotation.eulerAngles.y); // 20200813

            mySchiene.transform.position = myTrans.position;
            Quaternion q2 = mySchiene.transform.rotation;
            // The aligned rotation is applied on top of the template's own rotation, which keeps
            // any local offset built into the prefab.
            mySchiene.transform.rotation = myTrans.rotation * q2;

            //-------------------------------
            mySchieneScript.ende1 = myTrans.position;
            // Vector3.Angle gives an unsigned 0–180 value, and the sign comes from the X component
            // of forward. Example: forward (-1,0,0) gives Angle 90 and a dot with right of -1, so
            // winkel1 becomes -90.
            mySchieneScript.winkel1 =
                justWinkel(Vector3.Angle(
                    Vector3.forward, myTrans.forward));
            if (Vector3.Dot(myTrans.forward, Vector3.right) < 0f)
            {
                mySchieneScript.winkel1 = -mySchieneScript.winkel1;
            }

            gAbschluss = null;
            // A result of 1 means the clearance profile is violated. Object control is shown
            // again, the flag makes OnGUI report it, and the rail is deleted after 5 seconds.
            if (CheckLichte(mySchieneScript.typSchiene, mySchieneScript.laengeSchiene, true, ref gAbschluss, false,
                ref gAbschluss2, true, false) == 1) //20200824 Flextrack
            {
                bAbbruchGUILichte = true;
                if(myObjektbedienung != null)
                {
                    myObjektbedienung.ObjektbedienungEinblenden();
                }
                StartCoroutine(loeschenVerzoegert());
                return;
            }

            // The position is stored only after the clearance check passes, so a rejected rail
            // never sets positionOriSchiene1.
            positionOriSchiene1 = mySchieneScript.ende1;
            mySchiene.SetActive(true);

            //-----------
            myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - myTrans.forward.normalized * 10, myTrans.rotation);
        
            //--------------Offene Enden--------------
            iNumOffeneEnden++;
            // Both ends of the first rail start open, but only ende1 is listed here, both as the
            // current end and as the original end, with rail index 0.
            offeneEnden = new List<OffeneEndenStruct>
            {
                new OffeneEndenStruct
                {
                    Ende = mySchieneScript.ende1,
                    nSchiene = 0,
                    EndeOri = mySchieneScript.ende1,
                    nSchieneOri = 0,
                    numEnde = iNumOffeneEnden
                } // 20191017 *
            };



            offeneEndenAnfang = new List<OffeneEndenAnfangStruct>
            {
                new OffeneEndenAnfangStruct // 20200904 Notation des Ende1
                {
                    Ende = mySchieneScript.ende1, // 20200825 Flextrack
                    nSchiene = 0,// Anfangsschiene mit der Geometrie
                    numEnde = iNumOffeneEnden,
                    del = false
                }
            };

            // Computes the second end from the first. Straight: ende2 = ende1 + L·forward, and
            // winkel2 is the reverse of winkel1. Curved: ende2 = ende1 − L·right +
            // L·kQuer·forward. With L = 1, ende1 at the origin, forward = +Z and right = +X, that
            // gives (−1, 0, 0.19891237). The heading then turns by 22.5°.
            switch (typSchiene)
            {
                case schieneTyp.gerade:
                    mySchieneScript.ende2 = mySchieneScript.ende1
                        + mySchieneScript.laengeSchiene * mySchiene.transform.forward;
                    winkelLast = mySchieneScript.winkel1;
                    mySchieneScript.winkel2 = justWinkel(mySchieneScript.winkel1 + 180f);
                    mySchieneBild = myStillstandsKamera.GetMySchieneGeradeBild();
                    break;
                case schieneTyp.gebogen:
                    mySchieneScript.ende2 = mySchieneScript.ende1
                        - mySchieneScript.laengeSchiene * mySchiene.transform.right
                        + mySchieneScript.laengeSchiene * kQuer * mySchiene.transform.forward;
                    winkelLast = mySchieneScript.winkel1 + 22.5f;
                    mySchieneScript.winkel2 = justWinkel(mySchieneScript.winkel1 + 22.5f + 180f);
                    mySchieneBild = myStillstandsKamera.GetMySchieneBogenBild();
                    break;
                // An unknown type only gets a message; mySchieneBild stays unset, and
                // instantiating it below will fail.
                default:
                    myScript.MessageBox("Falscher Schienentyp beim Daten eintragen");
                    break;
            }

            mySchienenMenueFortsetzen = myScript.GetObject("MenueSchieneFortsetzen");

            #region Schienenabbild

            verschiebbarerBereich = transform.Find(
                    "MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich")
                .gameObject;

            verschiebbarerBereichRect = verschiebbarerBereich.GetComponent<RectTransform>();
            // The image is placed at the start of the scroll content. The UI rotation about Z is
            // the negative yaw, because world yaw and screen rotation turn in opposite directions.
            mySchieneBildInst = Instantiate(mySchieneBild);
            mySchieneBildInst.transform.SetParent(verschiebbarerBereich.transform);
            mySchieneBildInst.name = mySchiene.name + "Bild";
            RectTransform vRect = verschiebbarerBereich.GetComponent<RectTransform>();
            myPos0 = vRect.rect.position;
            myPos0d = new Vector3(myPos0.x, myPos0.y, 0);
            mySchieneBildInst.GetComponent<RectTransform>().position = myPos0;

            mySchieneBildInst.transform.localRotation = Quaternion.Euler(0f, 0f, -mySchieneScript.winkel1);
            mySchieneBildInst.transform.localScale = Vector3.one;
            mySchieneBildInst.SetActive(true);

            // The GO component, if present, links the image back to its 3D rail and the template
            // name.
            GO go = mySchieneBildInst.GetComponent<GO>();
            if (go != null)
            {
                go.myLinkGO = mySchiene;
                go.myBildName = mySchieneBild.name;
            }

            // Records rail 0 with both ends open and no third end; the third end is used only by
            // switches.
            mySchienenliste = new List<SchienenStruct>
            {
                new SchienenStruct // 20191017 15
                {
                    iNumSchiene = 0,
                    Schiene = mySchiene,
                    emptySchiene = gameObject,
                    SchieneBild = mySchieneBildInst,
                    ende1 = endeTyp.offen,
                    ende2 = endeTyp.offen,
                    ende3 = endeTyp.nichtVorhanden
                }
            };

            #endregion
            
            
            iNumFolgeschienen = 0;

            // 20201018 ReverseSolution //Blockende //ReverseSolutionAnfang
            myBlock = Instantiate(myBlockTemplate);
            myBlock.transform.SetParent(myBlockDir);
            myBlock.name = getBlocknummer(); // 20201018 26IDBlock
            myBlockScript = myBlock.GetComponent<Block>();
            myBlockScript.iBlocknummer = iBlocknummer++; // 20201018 26IDBlock

            Block.BlockSchiene blockSchiene = new Block.BlockSchiene();
            blockSchiene.mySchiene = mySchiene;
            // A rail counts as reversed in its block when exactly one of rueckwaerts and
            // orientierung is true; if both are true, they cancel out.
            if (mySchiene.GetComponent<Schiene>().rueckwaerts ^ mySchiene.GetComponent<Schiene>().orientierung)
                blockSchiene.bSchieneBlockRueckwaerts = true;
            myBlockScript.myBlockSchienen = new List<Block.BlockSchiene>();
            myBlockScript.myBlockSchienen.Add(blockSchiene);
            myBlockScript.mySchieneVorne = mySchiene;
            myBlockScript.mySchieneHinten = mySchiene;
            mySchiene.GetComponent<Schiene>().myBlock = myBlock;
            myBlock.SetActive(true);

            // posLast is the second end, from which the next rail will continue; herkunftsSchiene
            // is where it attaches.
            posLast = mySchieneScript.ende2; // neu 20200813
            emptySchiene = gameObject;
            herkunftsSchiene = mySchienenliste[0];
            iNumSpitze = 0;

            bAnfangsschieneGelegt = true;
            bAnfang = true;
            // StartCoroutine runs the coroutine at once up to its first yield, so both batch step
            // ends are recorded before batch is cleared on the next line.
            if (batch)
            {
                StartCoroutine(stepEndDelayed());
            }

            batch = false;

            myStillstandsKamera.destroyZeiger();
        }

        /// <summary>
        /// Builds the block's object name from the current counter without changing it.
        /// </summary>
        private string getBlocknummer()
        {
            return "Block" + iBlocknummer;
        } // 20201018 26IDBlock

        /// <summary>
        /// Closes the rail substep and then the network step opened in AnfangsschieneLegen, in that
        /// order; the yield only ends the coroutine.
        /// </summary>
        IEnumerator stepEndDelayed()
        {
            myBatchScript.subStepEnd();
            myBatchScript.stepEnd();
            yield return 0;
        }

        /// <summary>
        /// The 5-second delay keeps the clearance message on screen before the rail is deleted
        /// through the delete button handler and this object is destroyed.
        /// </summary>
        IEnumerator loeschenVerzoegert()
        {
            yield return new WaitForSeconds(5);


            OnButtonLoeschenPressed();
            Destroy(gameObject);
        }

        /// <summary>
        /// Runs every GUI event. It does nothing during batch replay or when inactive, and
        /// otherwise reports aborts, wires the menu once, then polls the direction clicks.
        /// </summary>
        private void OnGUI()
        {
            if (batch)
            {
                return;
            }

            if (!bAktive)
            {
                return;
            }

            // The lay button is enabled once, on the first pass after the buttons have been found
            // and focus is active; clearing bAnfang stops it repeating.
            if (bAnfang && myUnterbrechenButton != null && myFocusActive )
            {
                mySchienenLegenButton.interactable = true;
                bAnfang = false;
            }

            // The abort branches form one else-if chain, so one GUI pass shows at most one
            // message, and the button lookup is skipped while any abort flag is set.
            if (bAbbruchGUIBoden)
            {
                MenueSchienenLegenAushaengen();
                myScript.MessageBox("Keine Bodenplatte/Bauplatte gefunden. Abbruch. Bitte erste Schiene über Bodenplatte legen.");
                bAbbruch = true;
                iSchienenGelegt = 2;
                bAbbruchGUIBoden = false;
            }
            else if (bAbbruchGUILichte)
            {
                // Only an abort of the first rail closes the menu and marks the whole placement as
                // aborted; for later rails only the message is shown.
                if (iNumFolgeschienen == 0)
                {
                    MenueSchienenLegenAushaengen();
                    myScript.MessageBox("Kein Platz, Lichtraumprofil verletzt. Abbruch. Bitte erste Schiene neu legen.");
                    bAbbruch = true;
                    iSchienenGelegt = 2;
                    bAbbruchGUILichte = false;
                }
                else
                {
                    myScript.MessageBox("Kein Platz, Lichtraumprofil verletzt. Abbruch. Bitte Schiene neu legen.");
                }
            }
            else if (bAbbruchGUIRichtung)
            {
                myScript.MessageBox("Richtung z.B. geradeaus nicht ausgewaehlt.");
                bAbbruchGUIRichtung = false;
            }


            else if (myUnterbrechenButton == null && myScript.isEnabled("MenueSchienenLegen") &&
                mySchienenMenue != null)
            {
                Button[] myButtons = mySchienenMenue.transform.Find("VerschiebbarerBereich")
                    .GetComponentsInChildren<Button>(true);
                foreach (Button b in myButtons)
                {
                    if (b.name == "ButtonUnterbrechen")
                        myUnterbrechenButton = b;
                    if (b.name == "ButtonLoeschen")
                        myLoeschenButton = b;
                    if (b.name == "ButtonSchieneLegen")
                        mySchienenLegenButton = b;
                    if (b.name == "ButtonZurueck")
                        myZurueckButton = b;
                    if (b.name == "ButtonFertig")
                        myFertigButton = b;
                    if (b.name == "ButtonMehr")
                        myMehrButton = b;
                }

                // Each button found by name must exist; a missing one stays null and AddListener
                // throws here.
                myUnterbrechenButton.onClick.AddListener(OnButtonUnterbrechenPressed);
                myLoeschenButton.onClick.AddListener(OnButtonLoeschenPressed);
                mySchienenLegenButton.onClick.AddListener(OnButtonSchienenLegenPressed);
                myZurueckButton.onClick.AddListener(OnButtonZurueckPressed);
                myFertigButton.onClick.AddListener(OnButtonFertigPressed);
                myMehrButton.onClick.AddListener(OnButtonMehrPressed);
                // Fertig starts disabled and is enabled only when no open ends are left, which
                // also disables laying.
                myFertigButton.interactable = false;
                if (bSperreZurueck || mySchienenliste.Count <= 1)
                {
                    myZurueckButton.interactable = false;
                }
                else
                {
                    myZurueckButton.interactable = true;
                }

                if (offeneEnden != null && offeneEnden.Count == 0)
                {
                    myFertigButton.interactable = true;
                    mySchienenLegenButton.interactable = false;
                }

                if (myClickRegister == null && mySchienenMenueFortsetzen != null)
                {
                    myClickRegister = mySchienenMenueFortsetzen.GetComponent<ClickRegister>();
                }

                myUnterbrechenButton.interactable = true;
                // The image component gets the lay button and the system menu is faded in if
                // hidden; setPos2 then positions the image as a coroutine.
                mySchienenabbild = GetComponent<Schienenabbild>();
                mySchienenabbild.mySchienenLegenButton = mySchienenLegenButton.gameObject;
                myMenueSchienenabbild = transform.Find("MenueSchienensystem").gameObject;
                if (!myMenueSchienenabbild.activeInHierarchy)
                {
                    mySchienenabbild.MenueSchienensystemAufblenden();
                }

                StartCoroutine(mySchienenabbild.setPos2()); // 20191017 15 Koordinaten erst aus SchienenbildSetPos
            }

            // GetClick returns 0 when there is no click; any other value is cast to
            // schieneRichtung and lays a following rail in that direction.
            if (myClickRegister != null)
            {
                int clRichtung = myClickRegister.GetClick();
                if (clRichtung != 0)
                {
                    FolgeschieneLegen((schieneRichtung)clRichtung);
                }

                // Zurueck is enabled again once there is a rail to remove and it isn't locked.
                if (myZurueckButton != null && !bSperreZurueck && mySchienenliste.Count > 1)
                {
                    myZurueckButton.interactable = true;
                }
            }
        }

        /// <summary>
        /// Waits 5 seconds, then yields once more. It is declared IEnumerable rather than
        /// IEnumerator.
        /// </summary>
        IEnumerable SchieneNachroutine()
        {
            yield return new WaitForSeconds(5f);
            yield return 0;
        }

        /// <summary>
        /// Short form of the clearance check: it passes dummy end-piece references and false for
        /// the three trailing flags, and returns the full overload's result, where 1 means
        /// violated.
        /// </summary>
        private int CheckLichte(schieneTyp typ, float laenge, bool nachRechts)
        {
            GameObject go1 = null;
            GameObject go2 = null;

            return CheckLichte(typ, laenge, nachRechts, ref go1, false, ref go2, false, false);
        }
    }
}
