/*
 * Places, sizes and records a wall built as a grid of Wuerfel cubes, either interactively through
 * the MenueWand panel or by replaying stored Batch parameters. Start clones a scaled template and
 * snaps it with Raster.alignMeWuerfelR. It probes the surroundings with kinematic sweep tests to
 * choose cell size, height, width and the Innenwand or Aussenwand class, then parents the object
 * under a matching folder, creating the storey above a ceiling when needed. OnButtonFertigPressed
 * builds the cube grid and starts WandWeiter, which waits for the grid, writes the step and its
 * parameters to Batch and links the wall to its base. Later handlers add Fenster and Tuer objects,
 * paint, delete, and on explosion or hard ground impact turn parts into rigidbodies, limited by a
 * counter in Flusssteuerung and watched until they come to rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RasterObjekte;

/// <summary>
/// Holds the whole life of one wall object: placement state while the template is edited, menu
/// wiring, the batch identity used for replay, and the rigidbody bookkeeping after it breaks apart.
/// Most methods depend on the scene references set by iniVar; several public entry points call
/// iniVar first when myBatchScript or myInactive is still null.
/// </summary>
public class Wand : MonoBehaviour
{
    /// <summary>
    /// Set at the end of WandWeiter and by fortsetzen, cleared when the edit submenu is unhooked;
    /// Start switches the component off while it is true.
    /// </summary>
    public bool isAngelaufen;
    /// <summary>
    /// Working transform cloned from the template. Alignment and probing move and scale it; in
    /// interactive mode it is destroyed at the end of Start, in batch mode during WandWeiter.
    /// </summary>
    public Transform myTrans;
    public bool bInnenwand;
    public bool bHasRigid;
    public bool bHasRigids;
    public bool bRigidSp;
    /// <summary>
    /// Start and Update return at once while this is false.
    /// </summary>
    public bool SelfInit;
    /// <summary>
    /// Replay mode: sizes, pose and flags come from the Batch script parameters instead of the
    /// menu, and the wall is finished without user input.
    /// </summary>
    public bool batch;
    /// <summary>
    /// Handed to storeIDscript when the wall's step is recorded in WandWeiter.
    /// </summary>
    public int iDalt2;
    public ObjektBedienung myObjektBedienung;
    public GameObject myButtonWandObjektG;
    /// <summary>
    /// Chooses which of ObjektBedienung's raster getters GetRasterMauer and GetRasterMauerAuto use:
    /// the plate value when true, the wall value otherwise.
    /// </summary>
    public bool bRasterBauplatte;
    /// <summary>
    /// Plate given by the caller. When set, Start uses it as the base regardless of what alignment
    /// found, and GroesseJustieren reads the storey height from it.
    /// </summary>
    public GameObject myBauplatteU;
    /// <summary>
    /// Copy mode: ids come from the copy id functions of Batch, Batch.setBasis is skipped in Start,
    /// and the camera is not moved.
    /// </summary>
    public bool bCopy;
    /// <summary>
    /// When true, the start position is this object's own position instead of the camera target,
    /// and GroesseJustierenBodenplatte does not move the wall to the plate edge.
    /// </summary>
    public bool bZeiger;
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private GameObject myVorlagen;
    private GameObject myMenueWandBearbeiten;
    private GameObject myStillstandskamera;
    private GameObject myInstObj;
    /// <summary>
    /// Object whose detection made the wall an Innenwand; Start derives the wall folder from its
    /// ancestors.
    /// </summary>
    private GameObject myMerkerInnenwandObj;
    private DalvoZo myStillstandsScript;
    private Raster myRaster;
    private bool bFensterToggle;
    private bool bTuerenToggle;
    /// <summary>
    /// True while the slider yaw sits at an odd multiple of 45 degrees; getSizeWand then multiplies
    /// its result by korr45.
    /// </summary>
    private bool b45;
    /// <summary>
    /// Stays false until Start has written the default height and width, so the value-change
    /// handlers ignore those first writes.
    /// </summary>
    private bool bVorbesetzung;
    /// <summary>
    /// Plate side whose wall flag this wall set in OnButtonFertigPressed; bitsBodenplatteLoeschen
    /// clears exactly that flag.
    /// </summary>
    private HimmelsRichtung myRichtung;
    /// <summary>
    /// Marks a wall inside a house: drives the height limit colouring, the Haus lookup and whether
    /// explosion watching runs here.
    /// </summary>
    public bool bIsInHaus;
    private Button myButtonFenster;
    private Button myButtonTueren;
    private GameObject myWuerfelUebergeben;
    private GameObject myMenueWand;
    private Button myButtonObenAndocken;
    private Button myButtonObenKameraDrehen;
    private Button myButtonObenPlus;
    private Button myButtonObenMinus;
    private Button myButtonUntenKameraDrehen;
    private Button myButtonLinksAndocken;
    private Button myButtonLinksVerschieben;
    private Button myButtonLinksKameraDrehen;
    private Button myButtonRechtsAndocken;
    private Button myButtonRechtsVerschieben;
    private Button myButtonRechtsKameraDrehen;
    private Button myButtonVorneVerschieben;
    private Button myButtonVorneKameraDrehen;
    private Button myButtonHintenVerschieben;
    private Button myButtonHintenKameraDrehen;
    private Button myButtonFertig;
    private Button myButtonAllesLoeschen;
    private Button myButtonLoeschen;
    private Button myButtonMalen;
    private Button myButtonBreitePlus;
    private Button myButtonBreiteMinus;
    private Text myWertRaster;
    private Text myWertWandart;
    private Toggle toggleSenkrecht;
    private Toggle toggleRaster;
    private Toggle toggleUmrastern;
    private bool bUmrastern;
    /// <summary>
    /// Visible template the user edits with the menu; in interactive mode its final transform is
    /// what OnButtonFertigPressed turns into cubes.
    /// </summary>
    private GameObject myWandSchablone;
    private Slider sliderScriptRotate;
    private Text wertRotate;
    private float fRotate;
    private InputField myWertBreite;
    private Text myTextBreite;
    private InputField myWertHoehe;
    private Image myImageHoehe;
    private Text myTextHoehe;
    private InputField myInputFieldHoeheEtage;
    private GameObject myHoeheEtageInput;
    private GameObject myHoeheEtageText;
    /// <summary>
    /// Height and width caches in cells. myHoehe and myBreite are the values written to the cube
    /// script and the batch step.
    /// </summary>
    private int myHoeheAlt;
    private int myBreiteAlt;
    private int myHoehe;
    private int myBreite;
    /// <summary>
    /// Raster in effect before probing may lower mRaster; the camera raster is reset to it after
    /// finishing or cancelling.
    /// </summary>
    private int mRasterAlt;
    private int myWandNummerTemp;
    private Etage myEtagenScript;
    private Dach myDachScript;
    private GameObject gameGefunden;
    /// <summary>
    /// 1 when GroesseJustieren found a wall cube on the plate edge beside the new wall;
    /// GroesseJustierenBodenplatte then shortens a 90 or 270 degree wall by one cell.
    /// </summary>
    private int iKorrB;
    /// <summary>
    /// Grid toggle state, from the menu or from the stored 'gerastert' parameter.
    /// </summary>
    private bool gerastert;
    private GameObject myEtageAct;
    private Bauplatte myBauplatte;
    private Etage myEtageUnten;
    /// <summary>
    /// Folder the wall is parented under: a storey's Waende, a group, or InstObjekte.
    /// </summary>
    private GameObject myWandDir;
    /// <summary>
    /// Stored id of the base object, read in replay to rewrite the stored path.
    /// </summary>
    private int IdBasis;
    private Flusssteuerung myFlusssteuerung;
    private Haus myHaus;
    private RaycastHit[] myHitArray;
    private RaycastHit myHitInfo;
    /// <summary>
    /// Raster candidates from the upward sweep and the two side sweeps; 1000 means no constraint,
    /// so the Min over them and mRasterAlt keeps the old raster when nothing was hit.
    /// </summary>
    private int mRasterHoehe;
    private int mRasterBreite;
    private int mRasterBreite2;
    /// <summary>
    /// Results of the plate edge test in GroesseJustieren: w1 and w2 for the two sides, and whether
    /// the facing plate side already has a wall or lock bit.
    /// </summary>
    private bool w1Gefunden;
    private bool w2Gefunden;
    private bool bWandInBlickrichtung;
    /// <summary>
    /// Storey height in cells when placed on a plate inside a house; checkHoehe colours the height
    /// field red above it.
    /// </summary>
    private int zuHoeheMerk;
    /// <summary>
    /// Guard flags checked by fortsetzen(bool, GameObject); switching off clears both.
    /// </summary>
    private bool bDoppelaufrufsperre;
    private bool bAufrufStillstandsscript;
    private Button myButtonFenster1;
    private GameObject myMenueFensterUebersicht;
    private Button myButtonTuer1;
    private GameObject myMenueTuerenUebersicht;
    private Wuerfel myWuerfelScript;
    private DateTime myTimeX;
    private bool bGrav;
    private bool bGravAlt;
    /// <summary>
    /// State shared between BeginnBatchChange and EintraegeBatchDateiMachen: whether something was
    /// changed, whether a new modification record still has to be opened, and the id of the
    /// previous change.
    /// </summary>
    private bool bGeaendert;
    private bool bMod;
    private int iDChanAlt;
    private bool batchChange;
    /// <summary>
    /// Set once WandZerlegen has turned the wall into loose cubes, so later calls return
    /// immediately.
    /// </summary>
    public bool bWandZerlegt;
    private bool bUntermenueMalenAktiviert;
    private malen myMalen;
    private Button myButtonBearbeiten;
    private GameObject myUntermenueMalen;
    /// <summary>
    /// Explosion watch state: number of watched entries, the entries themselves, whether the watch
    /// loop runs and whether one was already started for this wall.
    /// </summary>
    private int myRigidCount;
    private List<rigList> myRigidList;
    private bool bRigidActive;
    private bool bExplosionInWand;
    private bool bBodenFaellt;

    /// <summary>
    /// Cell size in world units; every scale and position step of the wall is a multiple or half of
    /// it.
    /// </summary>
    public int mRaster = 20;
    public wandart myWandart = wandart.none;
    /// <summary>
    /// Offset added to stored positions when a copy is placed elsewhere; zero for plain replay.
    /// </summary>
    public Vector3 pDiffCopy = Vector3.zero;
    /// <summary>
    /// Width factor applied while the yaw is at an odd multiple of 45 degrees; korr45Act holds
    /// either it or 1.
    /// </summary>
    private float korr45 = 1.41f;
    private float korr45Act = 1f;
    /// <summary>
    /// Path from InstObjekte down to the base plate, used by bitsBodenplatteLoeschen to find the
    /// plate again.
    /// </summary>
    private string pfadBauplatte = "";
    /// <summary>
    /// Next numbers handed to new Tuer and Fenster objects; each use returns the current value and
    /// increments it.
    /// </summary>
    public int myTuerNummer = 1;
    public int myFensterNummer = 1;
    /// <summary>
    /// Baseline transform values that EintraegeBatchDateiMachen compares against to decide what
    /// changed.
    /// </summary>
    private Vector3 posAlt = Vector3.zero;
    private Quaternion rotAlt = Quaternion.identity;
    private Vector3 scalAlt = Vector3.one;

    /// <summary>
    /// One watched part during explosion monitoring: the object, whether it was calm at the last
    /// check, and who removed its rigidbody.
    /// </summary>
    public class rigList
    {
        public GameObject myRig;
        public bool bRuhig;
        public bool bKontakt;
        public bool bDeaktFremd;
        public bool bDeaktEigen;

        public rigList()
        {
            myRig = null;
            bRuhig = false;
            bKontakt = false;
            // Starts true so the first check after a blast only clears it instead of testing for
            // rest, giving the part at least one more second to move.
            bDeaktFremd = true;
            bDeaktEigen = false;
        }
    }

    /// <summary>
    /// Which plate side flag this wall set; none means no flag to clear.
    /// </summary>
    private enum HimmelsRichtung
    {
        none = 0,
        Nord = 1,
        Ost = 2,
        Sued = 3,
        West = 4,
    }

    /// <summary>
    /// Classification that decides the LLink type, whether a plate side flag is set and the text
    /// shown in the menu.
    /// </summary>
    public enum wandart
    {
        Aussenwand = 0,
        Innenwand = 1,
        none = 2,
        undefined = 3,
    }

    /// <summary>
    /// Runs once per instance and only with SelfInit. Interactive and batch modes differ in where
    /// size, raster and pose come from; afterwards both share alignment, folder choice and link
    /// registration. Interactive mode ends with the template visible for editing, batch mode
    /// finishes the wall at once through OnButtonFertigPressed(true).
    /// </summary>
    public void Start()
    {
		// Sets the current thread's culture to invariant, so number formatting and parsing here
		// and later, such as the rotation text and the Int32.Parse of the input fields, do not
		// depend on the user's locale.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        if (!SelfInit)
        {
            return;
        }

        // A wall that already finished must not rebuild itself, so the component disables itself
        // and skips everything below.
        if (isAngelaufen)
        {
            this.enabled = false;
            return;
        }
        iniVar();
        // The number from Inaktiv becomes the object name; OnButtonFertigPressed names the cube
        // child WandRohbau plus the same number, and the explosion handlers rebuild that child
        // name from Substring(4) of this name, so the four-letter prefix must stay.
        myWandNummerTemp = myInactiveScript.GetWandNummer();
        this.name = "Wand" + myWandNummerTemp.ToString ();

        if (!batch)
        {
            // The menu must be hooked first, since the input fields are only found there.
            // bVorbesetzung is still false during the two text writes, so the value-change
            // handlers ignore them; it is switched on only after myHoehe and myBreite hold the
            // defaults of 10 and 20 cells.
            WandmenueEinhaengen();
            myWertHoehe.text = 10.ToString();
            myHoehe = 10;
            myWertBreite.text = 20.ToString();
            myBreite = 20;
            bVorbesetzung = true;
            bInnenwand = false;
            
          
            // Cell size from ObjektBedienung or the camera script; the fallback for -1 is handled
            // in GetRasterMauer.
            mRaster = GetRasterMauer();
            myWertRaster.text = mRaster.ToString();

            // The template is scaled uniformly by the cell size, e.g. a unit-sized template
            // becomes 20 units per side at mRaster 20. myTrans is a clone so alignment can move it
            // without touching the visible template.
            GameObject templateWandSchablone = myVorlagen.transform.Find("WandSchablone").gameObject;
            myWandSchablone = GameObject.Instantiate(templateWandSchablone) as GameObject;
            myWandSchablone.transform.localScale = myWandSchablone.transform.localScale * mRaster;




            myTrans = GameObject.Instantiate(myWandSchablone.transform) as Transform;
            myTrans.gameObject.name = "myTrans";
            // The camera script's target object supplies yaw and, unless bZeiger, position; it is
            // destroyed once both have been read.
            GameObject goZiel = myStillstandsScript.getTransform();
            myTrans.rotation = Quaternion.Euler(0, goZiel.transform.rotation.eulerAngles.y, 0);
            // Snaps the camera yaw to an axis. eulerAngles.y lies in 0..360: 100 gives |100 - 90|
            // = 10 < 45, so the wall faces 90 degrees, and 350, above 325, snaps back to 0.
            if (Mathf.Abs(myTrans.rotation.eulerAngles.y) < 45 || Mathf.Abs(myTrans.rotation.eulerAngles.y) > 325)
            {

                myTrans.rotation = Quaternion.identity;
            }
            else if (Mathf.Abs(myTrans.rotation.eulerAngles.y - 90) < 45)
            {

                myTrans.rotation = Quaternion.Euler(0, 90, 0);
            }
            else if (Mathf.Abs(myTrans.rotation.eulerAngles.y - 180) < 45)
            {

                myTrans.rotation = Quaternion.Euler(0, 180, 0);
            }
            else if (Mathf.Abs(myTrans.rotation.eulerAngles.y - 270) < 45)
            {

                myTrans.rotation = Quaternion.Euler(0, 270, 0);
            }
            if (!bZeiger)
            {
                myTrans.position = goZiel.transform.position;
            }
            else
            {
                myTrans.position = this.transform.position;
            }
            Destroy(goZiel);


            // Remembers the grid toggle; batch mode reads the same flag from the stored
            // 'gerastert' parameter instead.
            if (toggleRaster.isOn)
            {
                gerastert = true;
            }
            else
            {
                gerastert = false;
            }

            
        }
        else
        {
            // Replay: each stored integer replaces the default only when nonzero, so a stored 0
            // keeps 10 high, 20 wide and the current mRaster.
            myHoehe = 10;
            myBreite = 20;
            int iTemp = 0;
            iTemp = myBatchScript.getParameterInt("Hoehe");
            if (iTemp != 0)
            {
                myHoehe = iTemp;
            }
            iTemp = myBatchScript.getParameterInt("Breite");
            if (iTemp != 0)
            {
                myBreite = iTemp;
            }

            iTemp = 0;
            iTemp = myBatchScript.getParameterInt("Raster");
            if (iTemp != 0)
            {
                mRaster = iTemp;
            }

            iTemp = 0;
            iTemp = myBatchScript.getParameterInt("IdBasis");
            if (iTemp != 0)
            {
                IdBasis = iTemp;
            }

            // The ref overloads leave bInnenwand and bIsInHaus unchanged when they do not set
            // them, so the field values serve as defaults.
            myBatchScript.getParameterBoolRef("Innenwand", ref bInnenwand);
            myBatchScript.getParameterBoolRef("isInHaus", ref bIsInHaus);

            wandart waTemp = myBatchScript.getParameterWandart("Wandart");
            myWandart = waTemp;

            GameObject templateWandSchablone = myVorlagen.transform.Find("WandSchablone").gameObject;
            myWandSchablone = GameObject.Instantiate(templateWandSchablone) as GameObject;
            myWandSchablone.transform.localScale = myWandSchablone.transform.localScale * mRaster;


            myTrans = GameObject.Instantiate(myWandSchablone.transform) as Transform;
            myTrans.gameObject.name = "myTrans";
            // The stored first-cube position, shifted by pDiffCopy, which is zero unless a copy is
            // placed elsewhere.
            myTrans.position = myBatchScript.getParameterVector3("PositionFirst") + pDiffCopy;
            Quaternion rotTemp = Quaternion.identity;
            if (myBatchScript.getRotation(ref rotTemp))
            {
                myTrans.rotation = rotTemp;
            }
            // World scale: width and height in cells times cell size, depth one cell; e.g. 20 x 10
            // cells at mRaster 20 gives 400 x 200 x 20.
            myTrans.localScale = new Vector3(myBreite * mRaster, myHoehe * mRaster, mRaster);
            myBatchScript.getParameterBoolRef("gerastert", ref gerastert);
	
           

   
             bool halbstein = false;
            myBatchScript.getParameterBoolRef("bOdd", ref halbstein);

            bool halbsteinUnten = false;
            myBatchScript.getParameterBoolRef("bHalbsteinUnten", ref halbsteinUnten);

            // Shifts the transform by half a cell along its right axis when the half-stone flag
            // and the width parity combine as tested here. Example: width 4, bHalbsteinUnten
            // false, mRaster 20: 4 % 2 == 0, so it moves 10 units.
            if ((halbsteinUnten && myBreite % 2 != 0) || (!halbsteinUnten && myBreite % 2 == 0))
            {
                myTrans.position += myTrans.right * mRaster / 2;
            }
         

            // Replay keeps bUmrastern false; it is written back as the 'umrastern' parameter when
            // no toggle exists.
            bUmrastern = false;
        }

        // Snaps myTrans to the grid with step 1; gameGefunden receives the object the wall stands
        // on and foundRaster whether a spot was found.
        bool bMerk;
        bool foundRaster = false;
        if (myBauplatteU == null)
        {
            if (gerastert)
            {

                foundRaster = myRaster.alignMeWuerfelR(ref myTrans, true, out bMerk, 1, true, false, out gameGefunden, bIsInHaus );
            }
            else
            {
                foundRaster = myRaster.alignMeWuerfelR(ref myTrans, true, out bMerk, 1, true, false, out gameGefunden, bIsInHaus);
            }
        }
        else
        {
            // With a caller-given plate the alignment result is overridden: the plate itself
            // becomes the base and counts as found. Unless bZeiger, the transform sits on the
            // plate's top face, the plate centre raised by half its y scale.
            foundRaster = myRaster.alignMeWuerfelR(ref myTrans, true, out bMerk, 1, true, false, out gameGefunden, myBauplatteU.GetComponent<Bauplatte>().isInHaus);
            gameGefunden = myBauplatteU;
            foundRaster = true;
            if (!bZeiger)
            {
                myTrans.position = myBauplatteU.transform.position + Vector3.up * myBauplatteU.transform.localScale.y / 2;
            }
        }

        // Builds pfadBauplatte by walking parents up to the ancestor named InstObjekte and
        // prefixing each name. Example: base P under G under InstObjekte gives 'InstObjekte/G/P'.
        // A base without a parent leaves the path empty.
        if (gameGefunden != null)
        {
            if (gameGefunden.transform.parent != null)
            {
                GameObject myGame = gameGefunden;
                while (myGame.name != "InstObjekte")
                {
                    pfadBauplatte = "/" + myGame.name + pfadBauplatte;
                    myGame = myGame.transform.parent.gameObject;
                }
                pfadBauplatte = "InstObjekte" + pfadBauplatte;
                // Copies take their basis from the copy id later, so Batch.setBasis is skipped for
                // them.
                if (!bCopy)
                {
                    myBatchScript.setBasis();
                }
            }
        }

        // No usable spot: every object created so far is destroyed, the menu is unhooked in
        // interactive mode and a replay is flagged as aborted, then Start returns before any
        // folder or link work.
        if (!foundRaster)
        {
            Destroy(myTrans.gameObject);
            Destroy(myTrans);
            myInactiveScript.MessageBox("Kein geeigneter Bauplatz");
            if (!batch)
            {
                WandmenueLoeschen();
            }
            Destroy(myWandSchablone);
            myWandSchablone = null;
            Destroy(this.gameObject);
            if (batch)
            {
                myBatchScript.setAbbruch();
            }
            return;
        }


        // Default folder is InstObjekte; the branches below replace it with a storey's Waende, a
        // group or a newly created storey.
        myWandDir = myInstObj;
        if (!batch)
        {
            // Probing runs before the folder choice because GroesseJustieren may reclassify the
            // wall as Innenwand and record myMerkerInnenwandObj.
            GroesseJustieren();

            
            if (myWandart == wandart.Innenwand)
            {
                if (myMerkerInnenwandObj != null)
                {
                    // The folder is taken three levels above the object that marked the wall as
                    // inner; when that ancestor is named Etagen, the Waende child of the object
                    // two levels up is used instead.
                    myWandDir = myMerkerInnenwandObj.transform.parent.parent.parent.gameObject;
                    if (myWandDir.name != "Waende" && myWandDir.name == "Etagen")
                    {
                        myWandDir = myMerkerInnenwandObj.transform.parent.parent.gameObject;
                        myWandDir = myWandDir.transform.Find("Waende").gameObject;
                    }
                }
            }
            else
            {


                // Outer or unclassified wall on a plate: the plate's parent name decides the
                // folder. Foundation plates lead to Etagen/Etage1/Waende of the house, ceiling
                // plates go through EtageAnlegen to the storey above, and plates directly under
                // InstObjekte to the active group; isInContainer adds one parent level each time.
                if (gameGefunden != null && gameGefunden.tag == "Bauplatte")
                {
                    myBauplatte = gameGefunden.GetComponent<RasterObjekte.Bauplatte>();
                    if (myBauplatte.isBasis)
                    {
                        // A plate counts as foundation when its parent or grandparent is named
                        // Fundament; the wall is then fitted to the plate before the house folder
                        // is found.
                        if (myBauplatte.transform.parent.name == "Fundament"
                            || (myBauplatte.transform.parent.parent != null && myBauplatte.transform.parent.parent.name == "Fundament"))
                        {
                            GroesseJustierenBodenplatte(myBauplatte);

                            if (!myBauplatte.isInContainer)
                            {
                                myWandDir = gameGefunden.transform.parent.parent.gameObject;
                            }
                            else
                            {
                                myWandDir = gameGefunden.transform.parent.parent.parent.gameObject;
                            }
                            myWandDir = myWandDir.transform.Find("Etagen/Etage1/Waende").gameObject;
                        }

                        else
                        {
                            // Ceiling plate on a base plate: after fitting, myWandDir is set to
                            // the storey and EtageAnlegen moves it on to the storey above.
                            if (myBauplatte.transform.parent.name.Contains("Decke")
                                || (myBauplatte.transform.parent.parent != null && myBauplatte.transform.parent.parent.name.Contains("Decke")))
                            {
                                GroesseJustierenBodenplatte(myBauplatte);
                                myWertRaster.text = mRaster.ToString();

                                if (!myBauplatte.isInContainer)
                                {
                                    myWandDir = gameGefunden.transform.parent.parent.gameObject;
                                }
                                else
                                {
                                    myWandDir = gameGefunden.transform.parent.parent.parent.gameObject;
                                }
                                EtageAnlegen();
                            }
                            else
                            {
                                // Plate lying under InstObjekte: the wall goes to the active group
                                // when one exists, else directly under InstObjekte, and
                                // pfadBauplatte is reset to match that folder.
                                if (myBauplatte.transform.parent.name == "InstObjekte" || myBauplatte.transform.parent.parent.parent.name == "InstObjekte")
                                {
                                    GroesseJustierenBodenplatte(myBauplatte);
                                    myWertRaster.text = mRaster.ToString();

                                    GameObject iniGruppe = myInactiveScript.GetActGruppe();
                                    if (iniGruppe == null)
                                    {
                                        pfadBauplatte = "InstObjekte";
                                        myWandDir = myInstObj;
                                    }
                                    else
                                    {
                                        pfadBauplatte = "InstObjekte/" + iniGruppe.name + "/";
                                        myWandDir = iniGruppe;
                                    }
                                }
                                else
                                {

                                    // Plate in an unexpected hierarchy: the user is told and the
                                    // wall falls back to the active group or InstObjekte without
                                    // being fitted to the plate.
                                    myInactiveScript.MessageBox("Pfadproblem Wand");
                                    GameObject iniGruppe = myInactiveScript.GetActGruppe();
                                    if (iniGruppe == null)
                                    {


                                        myWandDir = myInstObj;
                                    }
                                    else
                                    {
                                        myWandDir = iniGruppe;
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        // Same ceiling and loose-plate handling for plates that are not a base
                        // plate.
                        if (myBauplatte.transform.parent.name.Contains("Decke")
                            || (myBauplatte.transform.parent.parent != null && myBauplatte.transform.parent.parent.name.Contains("Decke")))
                        {
                            GroesseJustierenBodenplatte(myBauplatte);
                            myWertRaster.text = mRaster.ToString();
                            if (!myBauplatte.isInContainer)
                            {
                                myWandDir = gameGefunden.transform.parent.parent.gameObject;
                            }
                            else
                            {
                                myWandDir = gameGefunden.transform.parent.parent.parent.gameObject;
                            }
                            EtageAnlegen();
                        }
                        else
                        {

                            if (myBauplatte.transform.parent.name == "InstObjekte" || myBauplatte.transform.parent.parent.parent.name == "InstObjekte")
                            {
                                GroesseJustierenBodenplatte(myBauplatte);
                                myWertRaster.text = mRaster.ToString();

                                GameObject iniGruppe = myInactiveScript.GetActGruppe();
                                if (iniGruppe == null)
                                {
                                    pfadBauplatte = "InstObjekte";
                                    myWandDir = myInstObj;
                                }
                                else
                                {
                                    pfadBauplatte = "InstObjekte/" + iniGruppe.name + "/";
                                    myWandDir = iniGruppe;
                                }
                            }
                            else
                            {
                                myInactiveScript.MessageBox("Pfadproblem Wand");
                                GameObject iniGruppe = myInactiveScript.GetActGruppe();
                                if (iniGruppe == null)
                                {
                                    myWandDir = myInstObj;
                                }
                                else
                                {
                                    myWandDir = iniGruppe;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Base is not a plate, for example a wall cube: the folder is the active group
                    // or InstObjekte.
                    GameObject iniGruppe = myInactiveScript.GetActGruppe();
                    if (iniGruppe == null)
                    {
                        myWandDir = myInstObj;
                        pfadBauplatte = "InstObjekte";
                    }
                    else
                    {
                        myWandDir = iniGruppe;
                        pfadBauplatte = "InstObjekte/" + iniGruppe.name + "/";
                    }
                }



            }
            // Parented with zero local position, so this object sits at the folder's origin.
            this.gameObject.transform.SetParent(myWandDir.transform);
            this.gameObject.transform.localPosition = Vector3.zero;

            
            // Walls are refused inside a rotated house or group: getRotation reports it, and the
            // same teardown as a failed placement runs, plus releasing ObjektBedienung.
            if (myStillstandsScript.getRotation(this.gameObject, true, false))
            {
          
                myInactiveScript.MessageBox("Wand kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung von Haus oder Gruppe zurücksetzten");
                if (myObjektBedienung != null)
                {
                    myObjektBedienung.OnButtonMouseRelPressed();
                    myObjektBedienung = null;
                }
                WandmenueLoeschen();
                Destroy(myWandSchablone);
                Destroy(myTrans.gameObject);
                Destroy(this.gameObject);
               

                return;
            }



          

            // The visible template takes over the final pose and size of myTrans, which is
            // destroyed at the end of Start.
            myWandSchablone.transform.position = myTrans.position;
            myWandSchablone.transform.rotation = myTrans.rotation;
            myWandSchablone.transform.localScale = myTrans.localScale;

            // The slider mirrors the snapped yaw; yaws below 0.01 degrees show as 0, others with
            // no decimals.
            if (Mathf.Abs(myTrans.rotation.eulerAngles.y) < 0.01)
            {
                wertRotate.text = "0";
                sliderScriptRotate.GetComponent<Slider>().value = 0.0f;

            }
            else
            {
                wertRotate.text = string.Format("{0:F0}", myTrans.rotation.eulerAngles.y);
                sliderScriptRotate.GetComponent<Slider>().value = myTrans.rotation.eulerAngles.y;
            }


        }
        else
        {
            // Replay: the stored path ends with the wall's own name, so the last segment and its
            // slash are cut off. Example: 'InstObjekte/H/Etagen/Etage1/Waende/Wand7' becomes
            // 'InstObjekte/H/Etagen/Etage1/Waende'. The rest is then rewritten for the current
            // ids, by the old base id for replay or by the copy id for copies.
            string sTemp = myBatchScript.getParameterString("Pfad");

            string[] secTemp = sTemp.Split('/');
            sTemp = sTemp.Remove(sTemp.Length - secTemp[secTemp.GetLength(0) - 1].Length - 1);

            if (!bCopy)
            {
                sTemp = myBatchScript.PfadAktualisierenAlt(sTemp, IdBasis);
            }
            else
            {
                sTemp = myBatchScript.PfadAktualisierenNeuC(sTemp, myBatchScript.getIdCopy());
            }
            GameObject go1 = null;
            // GameObject.Find returns null for a path that no longer exists; the null check below
            // then creates the storey.
            try
            {
                go1 = GameObject.Find(sTemp);
            }
            catch
            {

            }

            // A copy moved by more than 0.1 units gets its folder path rebuilt from the path of
            // the copy's base object.
            if (pDiffCopy.magnitude > 0.1f)
            {
                //Kopieren über Bauplatten hinweg
                if (!bCopy)
                {
                    go1 = myBatchScript.getGOSuchenAlt(IdBasis);
                }
                else
                {
                    go1 = myBatchScript.getGOSuchenNeu(myBatchScript.getIdCopy());
                }

                string[] aPfad = myBatchScript.getPfadname(go1).Split('/');
                // InstObjecte, Gruppen, Gruppe0

                string pfad = aPfad[0];
                // Merges two paths: segments come from the base's path while it has them, then
                // from the stored path. Once the base path shows a Gruppe level that the stored
                // path lacks at that index, iPfad2 = 2 shifts the stored index back by two and
                // raises the loop bound by two, so the stored tail is still appended; the bound
                // leaves out the stored Waende and wall name.
                int iPfad2 = 0;
                for (int i = 1; i < secTemp.GetLength(0) - 2 + iPfad2; i++)
                {
                    if (i < aPfad.GetLength(0))
                    {
                        pfad += "/" + aPfad[i];
                        if (aPfad[i].StartsWith("Gruppe") && !secTemp[i].StartsWith("Gruppe"))
                        {

                            iPfad2 = 2;
                        }
                    }
                    else
                    {
                        pfad += "/" + secTemp[i - iPfad2];
                    }
                }
                // The folder always ends in Waende under the merged path.
                sTemp = pfad + "/Waende";
                go1 = GameObject.Find(sTemp);
            }
            

            // Folder still missing: treated as the storey above a ceiling plate that does not
            // exist yet, so EtageAnlegen creates it and the path is searched again.
            if (go1 == null)
            {
                myBauplatte = gameGefunden.GetComponent<RasterObjekte.Bauplatte>();
                if (myBauplatte != null)
                {
                    if (!myBauplatte.isInContainer)
                    {
                        myWandDir = gameGefunden.transform.parent.parent.gameObject;
                    }
                    else
                    {
                        myWandDir = gameGefunden.transform.parent.parent.parent.gameObject;
                    }
                }
                EtageAnlegen();

               
                go1 = GameObject.Find(sTemp);
 
            }

            // Replay parents the wall under the folder found from the stored path.
            this.gameObject.transform.SetParent(go1.transform);
            this.gameObject.transform.localPosition = Vector3.zero;
            myWandDir = go1;

        }

        // Every wall registers its full path in the LLink of Hausteile/Waende, typed by its class;
        // unclassified walls are registered under InstObjekte or InstObjekte/Gruppen plus their
        // parent's name.
        LLink myLl1 = myInstObj.transform.Find("Hausteile/Waende").gameObject.GetComponent<LLink>();

        if (myWandart == wandart.Innenwand || myWandart == wandart.Aussenwand)
        {


            // Same parent walk as for pfadBauplatte, now from the chosen folder, e.g. folder W
            // under E under InstObjekte gives '/E/W'.
            GameObject goWanddir_1 = myWandDir;
            string sPfad_1 = "";
            while (goWanddir_1.name != "InstObjekte")
            {

                string sTempWD = sPfad_1;
                sPfad_1 = "/" + goWanddir_1.name + sTempWD;
                goWanddir_1 = goWanddir_1.transform.parent.gameObject;

            }
            if (myWandart == wandart.Innenwand)
            {
                myLl1.makeLink("InstObjekte" + sPfad_1 + "/" + this.gameObject.name, lTyp.isInnenwand);

                // After an inner wall placed through ObjektBedienung the camera speed is set to 1.
                if (myObjektBedienung != null)
                {
                    myStillstandsScript.setGeschwindigkeit(1);
                }
            }
            else
            {
                myLl1.makeLink("InstObjekte" + sPfad_1 + "/" + this.gameObject.name, lTyp.isAussenwand);
            }
        }
        else
        {
            if (this.gameObject.transform.parent.gameObject.name == "InstObjekte")
            {
                myLl1.makeLink("InstObjekte/" + this.gameObject.name, lTyp.isNichtHausWand);
            }
            else
            {
                myLl1.makeLink("InstObjekte/Gruppen/" + this.gameObject.transform.parent.name + "/" + this.gameObject.name, lTyp.isNichtHausWand);
            }



        }

        // The base records, by this wall's path, that the wall stands on it.
        LLink myLl2 = gameGefunden.GetComponent<LLink>();
        if (myLl2 != null)
        {
            string sPfad = myBatchScript.getPfadname(this.gameObject);
            myLl2.makeLink(sPfad, lTyp.stehtAuf);
        }


		// The camera steps back along its view: 30 cells for inner walls through Nachfahren45 and
		// 18 cells otherwise, e.g. 360 units at mRaster 20. Skipped in replay, for copies and when
		// setPosReleased returns false.
		if (!batch && !bCopy && myBatchScript.setPosReleased ())
        {
            if (bInnenwand)
            {
                myStillstandsScript.Nachfahren45(-myStillstandsScript.transform.forward * mRaster * 30);
            }
            else
            {
                myStillstandsScript.Nachfahren(-myStillstandsScript.transform.forward * mRaster * 18);
            }
        }


        // Interactive mode leaves the template visible for editing and drops myTrans; batch mode
        // builds the cube grid immediately.
        if (!batch)
        {
            myWandSchablone.SetActive(true);
            Destroy(myTrans.gameObject);
            Destroy(myTrans);
        }
        else
        {
            OnButtonFertigPressed(true);
        }
    }


    /// <summary>
    /// Looks up shared scene objects by name and the components on them. Most methods use
    /// myInactiveScript, myBatchScript, myRaster and myStillstandsScript, so entry points that may
    /// run before Start call this when they are still null. Also forgets the storey and roof
    /// scripts whose upper levels were hidden.
    /// </summary>
    private void iniVar()
    {
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();

        myInstObj = GameObject.Find("InstObjekte");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
        myRaster = myStillstandskamera.GetComponent<Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        myVorlagen = GameObject.Find("Vorlagen");


        myEtagenScript = null;
        myDachScript = null;
    }
    /// <summary>
    /// Moves myWandDir from a storey to the Waende folder of the storey above when its ceiling
    /// holds objects, creating that storey from the EmptyEtage template when it is missing.
    /// Example: myWandDir 'Etage2' gives Substring(5) '2', so 'Decke2' is checked and 'Etage3' is
    /// found or created. Exceptions, such as a missing ceiling, are swallowed, so the method always
    /// ends by looking up Waende under whatever myWandDir then is.
    /// </summary>
    private void EtageAnlegen()
    {
        try
        {
            if (myWandDir.transform.Find("Decke" + myWandDir.name.Substring(5)).gameObject.transform.childCount > 0)
            {



                myEtageAct = null;

                // The lower storey's Etage sits two parents above the plate, three when the plate
                // is inside a container.
                if (!myBauplatte.isInContainer)
                {


                    myEtageUnten = myBauplatte.transform.parent.parent.gameObject.GetComponent<Etage>();

                }
                else
                {
                    myEtageUnten = myBauplatte.transform.parent.parent.parent.gameObject.GetComponent<Etage>();
                }


                try
                {
                    // Looks for an existing sibling storey numbered one higher; Find returns null
                    // for a missing one, and the access then throws into the empty catch, leaving
                    // myEtageAct null.
                    myEtageAct = myWandDir.transform.parent.Find("Etage" + (myEtageUnten.EtagenNummer + 1).ToString()).gameObject;
                }
                catch
                {

                }


                // The new storey is placed next to the lower one, named with the next number and
                // given its height, the current cell size and the number; the house's
                // myEtagenNummer is updated to that number.
                if (myEtageAct == null)
                {

                    GameObject templateEtage = myVorlagen.transform.Find("Hausteile/Etagen/EmptyEtage").gameObject;
                    myEtageAct = GameObject.Instantiate(templateEtage) as GameObject;
                    if (myBauplatte.isInContainer)
                    {
                        myEtageAct.transform.parent = myBauplatte.transform.parent.parent.parent.parent;
                    }
                    else
                    {
                        myEtageAct.transform.parent = myBauplatte.transform.parent.parent.parent;
                    }
                    myEtageAct.name = "Etage" + (myEtageUnten.EtagenNummer + 1).ToString();


                    Etage myEtageTemp = null;
                    try
                    {

                        myEtageTemp = myEtageAct.GetComponent<Etage>();
                    }
                    catch
                    {

                    }


                    if (myEtageTemp != null)
                    {
                        myEtageTemp.EtagenNummer = myEtageUnten.EtagenNummer + 1;
                        myEtageTemp.EtagenHoehe = myEtageUnten.EtagenHoehe;
                        myEtageTemp.EtagenRaster = mRaster;
                        myWandDir = myEtageAct;
                        myEtageTemp.transform.parent.parent.gameObject.GetComponent<Haus>().myEtagenNummer = myEtageTemp.EtagenNummer;
                    }
                }
                else
                {
                    myWandDir = myEtageAct;
                }
            }
        }
        catch
        {

        }

        // Wall folder of the chosen storey, or of the original myWandDir when nothing above
        // applied.
        myWandDir = myWandDir.transform.Find("Waende").gameObject;
    }

    /// <summary>
    /// Does no work; it only returns early while SelfInit is false.
    /// </summary>
    void Update()
    {
        if (!SelfInit)
        {
            return;
        }

       

    }
    private wandart getWandart()
    {
        return myWandart;
    }
    /// <summary>
    /// Measures the free space at the placement spot with a temporary kinematic box and derives
    /// cell size, height in cells, width and the inner or outer class. The camera and both wall
    /// transforms are deactivated meanwhile so the sweeps only hit other objects; at the end they
    /// are restored, the probe destroyed and the camera raster reset.
    /// </summary>
    private void GroesseJustieren()
    {


        GameObject templateTrans2 = new GameObject();
        Transform myTrans2 = templateTrans2.transform;
        myTrans2.gameObject.name = "myTrans2Wand";
        myTrans.gameObject.SetActive(false);
        myWandSchablone.SetActive(false);
        myTrans2.gameObject.SetActive(true);
        myStillstandskamera.SetActive(false);

        myTrans2.position = myTrans.position;
        myTrans2.rotation = myTrans.rotation;
        myTrans2.localScale = Vector3.one;
        // SweepTest and SweepTestAll need a Rigidbody with a collider; kinematic keeps physics
        // from moving the probe.
        myTrans2.gameObject.AddComponent<BoxCollider>();
        myTrans2.gameObject.AddComponent<Rigidbody>();
        Rigidbody myRigid = myTrans2.gameObject.GetComponent<Rigidbody>();
        myRigid.isKinematic = true;

        mRasterHoehe = 1000;
        mRasterBreite = 1000;
        mRasterBreite2 = 1000;

        bool bInnenwandTemp = false;
        iKorrB = 0;
       
        int iHoeheTemp = 0;
        // On a caller-given plate in a house, the storey limits the height: floor height times
        // floor raster divided by the wall raster. Example: EtagenHoehe 10, EtagenRaster 20,
        // mRaster 10 gives 200 units and zuHoeheMerk 20 cells, shown in both height fields.
        if (myBauplatteU != null)
        {
            Bauplatte myBauplatte = myBauplatteU.GetComponent<RasterObjekte.Bauplatte>();
            if (myBauplatte.isInHaus)
            {
                bIsInHaus = true;
                Etage myHausEtage = null;
                if (myBauplatte.isBasis)
                {
                    
                    // The storey is first searched one hierarchy level lower and then one higher,
                    // covering plates inside and outside a container.
                    try
                    {
                        myHausEtage = myBauplatteU.transform.parent.parent.Find("Etagen/Etage1").gameObject.GetComponent<Etage>();
                    }
                    catch { }
                    if (myHausEtage == null)
                    {
                        myHausEtage = myBauplatteU.transform.parent.parent.parent.Find("Etagen/Etage1").gameObject.GetComponent<Etage>();

                    }

                }
                else
                {
                    

                    try
                    {
                        myHausEtage = myBauplatteU.transform.parent.parent.gameObject.GetComponent<Etage>();
                    }
                    catch { }
                    if (myHausEtage == null)
                    {
                        myHausEtage = myBauplatteU.transform.parent.parent.parent.gameObject.GetComponent<Etage>();
                    }
                  
                }
                iHoeheTemp = myHausEtage.EtagenHoehe * myHausEtage.EtagenRaster;
                zuHoeheMerk = iHoeheTemp / mRaster;
                myWertHoehe.text = zuHoeheMerk.ToString();
                myInputFieldHoeheEtage.text = zuHoeheMerk.ToString();
                myHoeheEtageInput.SetActive(true);
                myHoeheEtageText.SetActive(true);
            }

        }



        // Without a storey value the sweep range is the current height in world units, e.g. 10
        // cells at 20 gives 200.
        if (iHoeheTemp == 0)
        {
            iHoeheTemp = myHoehe * mRaster;
        }
        mRasterAlt = mRaster;
        int iMerk = iHoeheTemp;

        // Upward sweep. A plate under a ceiling makes the wall inner; the first plate hit ends the
        // loop, otherwise the last hit's distance is kept.
        myHitArray = myRigid.SweepTestAll(Vector3.up, iHoeheTemp);
        foreach (RaycastHit myHit in myHitArray)
        {

            if (myHit.collider.gameObject.tag == "Bauplatte")
            {

                if (myHit.collider.gameObject.transform.parent.gameObject.name.Contains("Decke"))
                {
                    bInnenwand = true;
                    myMerkerInnenwandObj = myHit.collider.gameObject;
                    myWandart = wandart.Innenwand;
                    bInnenwandTemp = true;
                    float hQ = myHit.collider.gameObject.transform.position.y - .1f;
                    float hH = myHit.collider.gameObject.GetComponent<Bauplatte>().thickness / 2;
                    // hQ + hH is the ceiling plate's y minus 0.1 plus half its thickness; a
                    // remainder above 0.1 when divided by mRaster means it is off the current
                    // grid, and the plate's own raster becomes the height candidate.
                    if (Mathf.Abs((hQ + hH) % mRaster) > .1f)
                    {
                        mRasterHoehe = myHit.collider.gameObject.GetComponent<Bauplatte>().mRaster;
                    }
                }
                else
                {
                    //richtigen Raster von Bodenplatte übernehmen
                    int iT1 = myHit.collider.gameObject.GetComponent<Bauplatte>().mRaster;
                    // Only a smaller raster is taken over, and only with auto raster on.
                    if (iT1 < mRaster && GetRasterMauerAuto())
                    {

                        mRasterHoehe = iT1;

                    }
                }
                // Height up to the obstacle plus one, rounded: distance 154.3 gives
                // Convert.ToInt32(155.3) = 155.
                iMerk = Convert.ToInt32(myHit.distance + 1);
                break;
            }

            iMerk = Convert.ToInt32(myHit.distance + 1);
        }
        int iMerkAlt = -1;

        iMerkAlt = iMerk;

        // Caps at the requested height. Example: mRaster 20, myHoehe 10, iMerk 250: 250 / 20 = 12
        // > 10, so 200 is used; integer division means 219 (10 cells) is not capped.
        if (iMerk / mRaster > myHoehe)
        {

            iMerkAlt = myHoehe * mRaster;
        }



        // The probe becomes a 1 x height x 1 column raised by half its height, so its bottom stays
        // at the base during the side sweeps.
        myTrans2.localScale = new Vector3(1, iMerkAlt, 1);

        myTrans2.position = myTrans2.position + iMerkAlt / 2f * Vector3.up;
        // fBreit1 is half the requested width in world units, e.g. 20 cells at 20 gives 200.
        float fBreit1 = myBreite / 2f * mRasterAlt;
        float fBreit2 = fBreit1 * mRasterAlt;
        float fBreit3 = fBreit1 * mRasterAlt;
        Vector3 myPosHit = Vector3.zero;
        Vector3 myPosHit2 = Vector3.zero;
        // Side sweeps over half the width in each direction; a hit on a wall cube lowers the
        // side's raster candidate to that cube's fRaster when auto raster is on.
        if (myRigid.SweepTest(myTrans2.right, out myHitInfo, fBreit1))
        {
            if (myHitInfo.collider.gameObject.tag == "wandwuerfel")
            {
                GameObject myGameTemp1 = myHitInfo.collider.gameObject;
                if (GetRasterMauerAuto())
                {
                    Wuerfel2 myWuerfel1 = myGameTemp1.GetComponent<Wuerfel2>();
                    mRasterBreite = Convert.ToInt32(myWuerfel1.myWuerfelInfo.fRaster);
                }
                GameObject myGameTemp2 = null;
                try
                {
                    myGameTemp2 = myGameTemp1.transform.parent.parent.parent.gameObject;
                }
                catch
                {
                    if (myGameTemp2 != null && myGameTemp2.name == "Waende")
                    {
                        myPosHit = myGameTemp1.transform.position;
                        myMerkerInnenwandObj = myHitInfo.collider.gameObject;
                        bInnenwand = true;
                        myWandart = wandart.Innenwand;
                    }
                }
            }
        }
        if (myRigid.SweepTest(-myTrans2.right, out myHitInfo, fBreit1))
        {
            if (myHitInfo.collider.gameObject.tag == "wandwuerfel")
            {
                GameObject myGameTemp1 = myHitInfo.collider.gameObject;
                if (GetRasterMauerAuto())
                {
                    Wuerfel2 myWuerfel2 = myGameTemp1.GetComponent<Wuerfel2>();
                    mRasterBreite2 = Convert.ToInt32(myWuerfel2.myWuerfelInfo.fRaster);
                }
                GameObject myGameTemp2 = null;
                try
                {
                    myGameTemp2 = myGameTemp1.transform.parent.parent.parent.gameObject;
                }
                catch
                {
                    if (myGameTemp2 != null && myGameTemp2.name == "Waende")
                    {
                        myPosHit2 = myGameTemp1.transform.position;
                        bInnenwand = true;
                        myMerkerInnenwandObj = myHitInfo.collider.gameObject;
                        myWandart = wandart.Innenwand;
                    }
                }
            }
        }
        // The probe returns to its base height before the plate checks.
        myTrans2.position = myTrans2.position - iMerkAlt / 2f * Vector3.up;

        // On a plate, the side the wall faces is found by dot products with the plate's forward
        // and right; above 0.7 means within about 45 degrees. If that side already has a wall flag
        // or a lock bit, bWandInBlickrichtung is set and the edge snap in
        // GroesseJustierenBodenplatte is skipped.
        if (gameGefunden.tag == "Bauplatte")
        {
            w1Gefunden = false;
            w2Gefunden = false;
            bWandInBlickrichtung = false;

          
            Bauplatte myBplatteVorhanden = gameGefunden.GetComponent<RasterObjekte.Bauplatte>();
            if (Vector3.Dot(myTrans2.forward, gameGefunden.transform.forward) > 0.7f)
            {
                if (myBplatteVorhanden.bWandNord || myBplatteVorhanden.getSperrbitNorden())
                {
                    bWandInBlickrichtung = true;
                }

            }
            else
            {
                if (Vector3.Dot(myTrans2.forward, gameGefunden.transform.forward) < -0.7f)
                {
                    if (myBplatteVorhanden.bWandSued || myBplatteVorhanden.getSperrbitSueden())
                    {
                        bWandInBlickrichtung = true;
                    }

                }
                else
                {
                    if (Vector3.Dot(myTrans2.forward, gameGefunden.transform.right) > 0.7f)
                    {
                        if (myBplatteVorhanden.bWandOst || myBplatteVorhanden.getSperrbitOsten())
                        {

                            bWandInBlickrichtung = true;
                        }


                    }
                    else
                    {
                        if (Vector3.Dot(myTrans2.forward, gameGefunden.transform.right) < -0.7f)
                        {
                            if (myBplatteVorhanden.bWandWest || myBplatteVorhanden.getSperrbitWesten())
                            {
                                bWandInBlickrichtung = true;
                            }
                        }
                    }
                }
            }
            // Otherwise a recorded side hit counts when it lies in the plate's outermost cell row:
            // its distance from the plate centre along the wall axis equals (plate size - mRaster)
            // / 2 within 0.1. Example: plate 200 wide, mRaster 20, cube 90 from the centre. The
            // axis is x when the probe's right axis has an x share above 0.1, z otherwise.
            if (!bWandInBlickrichtung)
            {
                if (myPosHit != Vector3.zero)
                {
                    if (Mathf.Abs(myTrans2.right.x) > 0.1f)
                    {
                        if (Mathf.Abs(Mathf.Abs(gameGefunden.transform.position.x - myPosHit.x) - (gameGefunden.transform.localScale.x - mRaster) / 2) < .1f)
                        {
                            w1Gefunden = true;
                            iKorrB = 1;
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(Mathf.Abs(gameGefunden.transform.position.z - myPosHit.z) - (gameGefunden.transform.localScale.z - mRaster) / 2) < .1f)
                        {
                            w1Gefunden = true;
                            iKorrB = 1;
                        }
                    }
                }

                if (myPosHit2 != Vector3.zero)
                {
                    if (Mathf.Abs(myTrans2.right.x) > 0.1f)
                    {
                        if (Mathf.Abs(Mathf.Abs(gameGefunden.transform.position.x - myPosHit2.x) - (gameGefunden.transform.localScale.x - mRaster) / 2) < .1f)
                        {
                            w2Gefunden = true;
                            iKorrB = 1;
                        }
                    }
                    else
                    {
                        if (Mathf.Abs(Mathf.Abs(gameGefunden.transform.position.z - myPosHit2.z) - (gameGefunden.transform.localScale.z - mRaster) / 2) < .1f)
                        {
                            w2Gefunden = true;
                            iKorrB = 1;
                        }
                    }

                }

                // An edge hit makes the wall an outer wall unless the upward sweep had found a
                // ceiling.
                if (w1Gefunden || w2Gefunden)
                {
                    if (!bInnenwandTemp)
                    {
                        bInnenwand = false;
                        myMerkerInnenwandObj = null;
                        myWandart = wandart.Aussenwand;
                    }
                }
            }
        }


        // fBreit2 and fBreit3 start at fBreit1 times the cell size; here they are clamped to half
        // the requested width, e.g. 200 for 20 cells at 20, which is their value when no side is
        // hit.
        if (fBreit2 > myBreite * mRasterAlt / 2)
        {
            fBreit2 = myBreite * mRasterAlt / 2f;
        }
        if (fBreit3 > myBreite * mRasterAlt / 2f)
        {
            fBreit3 = myBreite * mRasterAlt / 2f;
        }


        // Smallest raster wins; candidates still at 1000 add no constraint, so without hits
        // mRaster stays mRasterAlt.
        mRaster = Mathf.Min(mRasterHoehe, mRasterBreite, mRasterBreite2, mRasterAlt);
        myWertRaster.text = mRaster.ToString();

        bool gerasterTemp;
        int iMerkRaster = mRaster;
        // The camera script works with the new raster during the alignment and is set to the same
        // value again at the end.
        myStillstandsScript.SetRasterMauer(mRaster);

        GameObject myGameVorhanden;
        // Re-aligns the probe on the new grid, with step 1 in batch mode; myGameVorhanden receives
        // the object under the probe, used below to hide upper levels.
        if (!batch)
        {
            myRaster.alignMeWuerfelR(ref myTrans2, true, out gerasterTemp, mRaster, true, false, out myGameVorhanden, bIsInHaus);
        }
        else
        {
            myRaster.alignMeWuerfelR(ref myTrans2, true, out gerasterTemp, 1, true, false, out myGameVorhanden, bIsInHaus);
        }

        // Second pair of side sweeps, now measuring free width in cells: a hit at distance d gives
        // (d + 0.5) / mRaster, no hit gives half the requested width in cells.
        myTrans2.position = myTrans2.position + myTrans2.localScale.y / 2 * Vector3.up;
        if (myRigid.SweepTest(myTrans2.right, out myHitInfo, fBreit1))
        {
            fBreit2 = (myHitInfo.distance + 0.5f) / mRaster;

        }
        else
        {
            fBreit2 = fBreit2 / mRaster;

        }
        if (myRigid.SweepTest(-myTrans2.right, out myHitInfo, fBreit1))
        {
            fBreit3 = (myHitInfo.distance + 0.5f) / mRaster;

        }
        else
        {
            fBreit3 = fBreit3 / mRaster;
        }

        // Height in cells with the final raster, e.g. 155 units at 20 gives 7.
        iMerkAlt = iMerkAlt / mRaster;
        myHoehe = iMerkAlt;
        myWertHoehe.text = iMerkAlt.ToString();
        myTrans.position = myTrans2.position;

        myTrans.localScale = new Vector3(myTrans.localScale.x, iMerkAlt * mRaster, mRaster);
        fBreit1 = fBreit1 / mRaster;
        // The wall is moved and resized only when either side differs from half the requested
        // width by more than 0.01 cells. The shift is the rounded side difference times half a
        // cell; the width is both sides doubled, rounded, halved by integer division, plus one,
        // and a fractional sum near .5 adds one more. Example at mRaster 20: sides 4.0 and 2.0
        // shift by 2 x 10 = 20 units and give 12 / 2 + 1 = 7 cells.
        if (Mathf.Abs(fBreit2 - fBreit1) > .01f || Mathf.Abs(fBreit3 - fBreit1) > .01f)
        {
            if (Mathf.Abs(fBreit2 - fBreit3) > .01f)
            {
                // Convert.ToInt32 rounds halves to the even number, so a difference of 2.5 shifts
                // by 2 half-cells.
                int iVers = Convert.ToInt32(fBreit2 - fBreit3);
                myTrans.transform.position += iVers * mRaster / 2f * myTrans.transform.right;
            }

            int iBreite2 = Convert.ToInt32(2 * (fBreit2 + fBreit3)) / 2 + 1;
            if ((fBreit2 + fBreit3) % 1 > .45f && (fBreit2 + fBreit3) % 1 < .55f)
            {
                iBreite2++;
            }


            myWertBreite.text = iBreite2.ToString();
            myTrans.localScale = new Vector3(iBreite2 * mRaster, myTrans.transform.localScale.y, mRaster);
        }


        
        // A new inner wall hides what is above it: the Etage four parents above a wall cube, the
        // Dach two parents above a roof part, storey 1 above a base plate, or the storey numbered
        // one higher above a ceiling plate. OnButtonFertigPressed and OnButtonAllesLoeschenPressed
        // show it again through the stored myEtagenScript or myDachScript.
        if (myWandart == wandart.Innenwand && myMerkerInnenwandObj != null)
        {
            if (myGameVorhanden.tag == "Wandwuerfel")
            {
                GameObject myGameCheck = myGameVorhanden.transform.parent.parent.parent.parent.gameObject;

                try
                {
                    myEtagenScript = myGameCheck.GetComponent<Etage>();
                }
                catch
                {

                }
                if (myEtagenScript != null)
                {
                    myEtagenScript.obenAusblenden();
                }

            }

            if (myGameVorhanden.tag == "Dachteil")
            {
                GameObject myGameCheck = myGameVorhanden.transform.parent.parent.gameObject;

                try
                {
                    myDachScript = myGameCheck.GetComponent<Dach>();
                }
                catch
                {

                }
                if (myDachScript != null)
                {
                    myDachScript.obenAusblenden();
                }
            }

            if (myGameVorhanden.tag == "Bauplatte")
            {
                Bauplatte myBauplatteTemp = myGameVorhanden.GetComponent<Bauplatte>();
                if (myBauplatteTemp.isBasis)
                {
                    GameObject goBasis = null;
                    if (!myBauplatteTemp.isInContainer)
                    {
                        goBasis = myGameVorhanden.transform.parent.parent.gameObject;
                    }
                    else
                    {
                        goBasis = myGameVorhanden.transform.parent.parent.parent.gameObject;
                    }
                    GameObject myEtageOben = goBasis.transform.Find("Etagen").gameObject;
                    myEtagenScript = null;
                    // Searches the Etagen children for the Etage numbered 1; if none has that
                    // number the loop ends with the last child's Etage or null.
                    for (int iE = 0; iE < myEtageOben.transform.childCount; iE++)
                    {
                        GameObject myEtageTemp = myEtageOben.transform.GetChild(iE).gameObject;
                        myEtagenScript = null;

                        try
                        {

                            myEtagenScript = myEtageTemp.GetComponent<Etage>();
                        }
                        catch
                        {

                        }
                        if (myEtagenScript != null && myEtagenScript.EtagenNummer == 1)
                        {
                            break;
                        }

                    }
                    if (myEtagenScript != null)
                    {
                        myEtagenScript.obenAusblenden();
                    }

                }
                else
                {
                    // Storey container of a ceiling plate: three parents up, or four when the
                    // third is not named Etagen.
                    GameObject myGameGrandparent = myGameVorhanden.transform.parent.parent.parent.gameObject;
                    if (myGameGrandparent.name != "Etagen")
                    {
                        myGameGrandparent = myGameVorhanden.transform.parent.parent.parent.parent.gameObject;
                    }
                    myEtagenScript = null;
                    myEtagenScript = myGameVorhanden.transform.parent.parent.gameObject.GetComponent<Etage>();

                    if (myEtagenScript == null)
                    {

                        myEtagenScript = myGameVorhanden.transform.parent.parent.parent.gameObject.GetComponent<Etage>();
                    }
                    if (myEtagenScript != null)
                    {
                        int EtageNummerTemp = myEtagenScript.EtagenNummer;
                        myEtagenScript = null;
                        for (int iE = 0; iE < myGameGrandparent.transform.childCount; iE++)
                        {
                            GameObject myEtageTemp = myGameGrandparent.transform.GetChild(iE).gameObject;
                            myEtagenScript = null;

                            try
                            {

                                myEtagenScript = myEtageTemp.GetComponent<Etage>();
                            }
                            catch
                            {

                            }
                            // The storey with the next number above the plate's own storey is the
                            // one hidden.
                            if (myEtagenScript != null && myEtagenScript.EtagenNummer == EtageNummerTemp + 1)
                            {
                                break;
                            }

                        }
                        if (myEtagenScript != null)
                        {
                            myEtagenScript.obenAusblenden();
                        }

                    }
                }
            }
        }



        // Restores what was disabled for the sweeps and drops the probe.
        myStillstandskamera.SetActive(true);
        Destroy(templateTrans2);
        Destroy(myTrans2);
        myWandSchablone.SetActive(true);
        myStillstandsScript.SetRasterMauer(iMerkRaster);
    }
    /// <summary>
    /// Fits the working transform to a plate: rescales to the plate's raster, forces outer wall
    /// and, for axis-aligned yaw, moves the wall to the plate edge on the facing side and sets its
    /// length to that edge before CheckBreiteBoden refines it. Example: plate raster 10 and mRaster
    /// 20 give f = 0.5; with auto raster all axes halve and the position drops by a quarter of the
    /// old height, keeping the base in place.
    /// </summary>
    private void GroesseJustierenBodenplatte(Bauplatte myBauplatte)
    {

        if (GetRasterMauerAuto())
        {
            myStillstandsScript.SetRasterMauer(myBauplatte.mRaster);

        }
        float f = myBauplatte.mRaster / (float)mRaster;
        if (GetRasterMauerAuto())
        {
            myTrans.position = myTrans.position - myTrans.localScale.y * (1 - f) / 2 * Vector3.up;
            myTrans.localScale = new Vector3(myTrans.localScale.x * f, myTrans.localScale.y * f, myTrans.localScale.z * f);
        }
        else
        {
            // Without auto raster only width and depth follow the plate's raster; the height keeps
            // its value.
            myTrans.localScale = new Vector3(myTrans.localScale.x * f, myTrans.localScale.y, myTrans.localScale.z * f);
        }

        if (GetRasterMauerAuto())
        {

            mRaster = myBauplatte.mRaster;
            myWertRaster.text = mRaster.ToString();
        }
        // Walls fitted to a plate are always outer walls, with regridding switched off.
        myWandart = wandart.Aussenwand;
        myWertWandart.text = "Außenwand";
		toggleUmrastern.isOn = false;
        bUmrastern = false;
        
        Bauplatte myBauplatteTemp = myBauplatte.GetComponent<RasterObjekte.Bauplatte>();



        // Yaw near 0, 180 or 360: the wall runs along the plate's x axis. It sits half a cell
        // inside the front or back edge, chosen by whether it faces along the plate's forward;
        // e.g. plate depth 200 at mRaster 20 puts it 90 from the centre.
        if (Mathf.Abs(myTrans.rotation.eulerAngles.y) < 1 || Mathf.Abs(myTrans.rotation.eulerAngles.y - 180) < 1 || Mathf.Abs(myTrans.rotation.eulerAngles.y - 360) < 1)
        {
            if (!bWandInBlickrichtung)
            {
                float fLage = Vector3.Dot(myTrans.forward, myBauplatteTemp.transform.forward);
                if (!bZeiger)
                {
                    if (fLage > 0)
                    {
                        myTrans.position = new Vector3(myBauplatteTemp.transform.position.x, myTrans.position.y, myBauplatteTemp.transform.position.z + (myBauplatteTemp.transform.localScale.z - mRaster) / 2);
                    }
                    else
                    {
                        myTrans.position = new Vector3(myBauplatteTemp.transform.position.x, myTrans.position.y, myBauplatteTemp.transform.position.z - (myBauplatteTemp.transform.localScale.z - mRaster) / 2);
                    }
                }
            }
            // Width is the plate's x size in cells; +0.01 keeps a float like 9.9999 from flooring
            // to 9, e.g. 200 / 20 gives 10.
            myBreite = Mathf.FloorToInt(myBauplatteTemp.transform.localScale.x / mRaster + 0.01f);
            CheckBreiteBoden(ref myBreite);
            myWertBreite.text = myBreite.ToString();
            myTrans.localScale = new Vector3(myBreite * mRaster, myTrans.localScale.y, mRaster);

        }
        else
        {

            // Yaw near 90 or 270: the same along z, with the width shortened by iKorrB when
            // GroesseJustieren found a wall cube on the plate edge; other yaws leave position and
            // width unchanged.
            if (Mathf.Abs(myTrans.rotation.eulerAngles.y - 270) < 1 || Mathf.Abs(myTrans.rotation.eulerAngles.y - 90) < 1)
            {
                if (!bWandInBlickrichtung)
                {
                    float fLage = Vector3.Dot(myTrans.forward, myBauplatteTemp.transform.right);
                    if (!bZeiger)
                    {
                        if (fLage > 0)
                        {

                            myTrans.position = new Vector3(myBauplatteTemp.transform.position.x + (myBauplatteTemp.transform.localScale.x - mRaster) / 2, myTrans.position.y, myBauplatteTemp.transform.position.z);
                        }
                        else
                        {
                            myTrans.position = new Vector3(myBauplatteTemp.transform.position.x - (myBauplatteTemp.transform.localScale.x - mRaster) / 2, myTrans.position.y, myBauplatteTemp.transform.position.z);
                        }
                    }
                }
                myBreite = Mathf.FloorToInt(myBauplatteTemp.transform.localScale.z / mRaster + 0.01f) - iKorrB;
                CheckBreiteBoden(ref myBreite);
                myWertBreite.text = myBreite.ToString();
                myTrans.localScale = new Vector3(myBreite * mRaster, myTrans.localScale.y, mRaster);

            }

        }
    }

    /// <summary>
    /// Re-measures the free width with a one-cell probe and, if a side is blocked, re-centres and
    /// resizes myTrans. The same cell arithmetic as in GroesseJustieren applies. The text field,
    /// the scale and the passed width change.
    /// </summary>
    private void CheckBreiteBoden(ref int myBreite)
    {

        GameObject templateTrans2 = new GameObject();
        Transform myTrans2 = templateTrans2.transform;
        myTrans2.gameObject.name = "myTrans2Wand";
        myTrans.gameObject.SetActive(false);
        myWandSchablone.SetActive(false);
        myTrans2.gameObject.SetActive(true);
        myStillstandskamera.SetActive(false);

        // Probe one old cell wide and deep and as tall as the wall.
        myTrans2.localScale = new Vector3(mRasterAlt, myTrans.localScale.y, mRasterAlt);
        myTrans2.position = myTrans.position;
        myTrans2.rotation = myTrans.rotation;
        myTrans2.gameObject.AddComponent<BoxCollider>();
        myTrans2.gameObject.AddComponent<Rigidbody>();
        Rigidbody myRigid = myTrans2.gameObject.GetComponent<Rigidbody>();
        myRigid.isKinematic = true;

        mRasterHoehe = 1000;
        mRasterBreite = 1000;
        mRasterBreite2 = 1000;


       
        iKorrB = 0;
        int iMerk = mRaster;
        myStillstandsScript.SetRasterMauer(mRaster);

        // Half of the passed width in world units; also the fallback when a side sweep hits
        // nothing.
        float fBreit1 = myBreite / 2f * mRasterAlt;
       
        float fBreit2 = fBreit1;
        float fBreit3 = fBreit1;
 
        // A hit at distance d gives (d + 0.5) / mRaster free cells on that side, e.g. 59.5 at 20
        // gives 3.
        if (myRigid.SweepTest(myTrans2.right, out myHitInfo, fBreit1))
        {
            fBreit2 = (myHitInfo.distance + 0.5f) / mRaster;

        }
        else
        {
            fBreit2 = fBreit2 / mRaster;

        }
        if (myRigid.SweepTest(-myTrans2.right, out myHitInfo, fBreit1))
        {
            fBreit3 = (myHitInfo.distance + 0.5f) / mRaster;

        }
        else
        {
            fBreit3 = fBreit3 / mRaster;
        }



        myTrans.position = myTrans2.position;
        myTrans.localScale = new Vector3(myTrans.localScale.x, myTrans.localScale.y, mRaster);
        fBreit1 = fBreit1 / mRaster;
        // Example at mRaster 20 with a requested width of 10 cells: sides 3.0 and 3.0 give no
        // shift and Convert.ToInt32(12) / 2 + 1 = 7 cells, which is written back through the ref
        // parameter.
        if (Mathf.Abs(fBreit2 - fBreit1) > .01f || Mathf.Abs(fBreit3 - fBreit1) > .01f)
        {
            if (Mathf.Abs(fBreit2 - fBreit3) > .01f)
            {
                int iVers = Convert.ToInt32(fBreit2 - fBreit3);
                myTrans.transform.position += iVers * mRaster / 2f * myTrans.transform.right;
            }

            int iBreite2 = Convert.ToInt32(2 * (fBreit2 + fBreit3)) / 2 + 1;
            if ((fBreit2 + fBreit3) % 1 > .45f && (fBreit2 + fBreit3) % 1 < .55f)
            {
                iBreite2++;
            }


            myWertBreite.text = iBreite2.ToString();
            myTrans.localScale = new Vector3(iBreite2 * mRaster, myTrans.transform.localScale.y, mRaster);
            myBreite = iBreite2;
        }



        myStillstandskamera.SetActive(true);
        Destroy(templateTrans2);
        Destroy(myTrans2);
        myWandSchablone.SetActive(true);
        // Restores the raster value saved on entry.
        myStillstandsScript.SetRasterMauer(iMerk);


     

    }
    /// <summary>
    /// Activates MenueWand, looks up each control by path and wires it to this instance's handlers.
    /// The paths must match the menu's hierarchy, and WandmenueLoeschen removes the same listeners,
    /// so both methods change together.
    /// </summary>
    private void WandmenueEinhaengen()
    {
        myInactiveScript.activate("MenueWand");
        myMenueWand = myInactiveScript.GetObject("MenueWand");

        GameObject myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeOben/ButtonObenAndocken").gameObject;
        myButtonObenAndocken = myGameTemp.GetComponent<Button>();
        myButtonObenAndocken.onClick.AddListener(OnButtonObenAndockenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeOben/ButtonObenKameraDrehen").gameObject;
        myButtonObenKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonObenKameraDrehen.onClick.AddListener(OnButtonObenKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeOben/ButtonOben+").gameObject;
        myButtonObenPlus = myGameTemp.GetComponent<Button>();
        myButtonObenPlus.onClick.AddListener(OnButtonObenPlusPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeOben/ButtonOben-").gameObject;
        myButtonObenMinus = myGameTemp.GetComponent<Button>();
        myButtonObenMinus.onClick.AddListener(OnButtonObenMinusPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeUnten/ButtonUntenKameraDrehen").gameObject;
        myButtonUntenKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonUntenKameraDrehen.onClick.AddListener(OnButtonUntenKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeLinks/ButtonLinksVerschieben").gameObject;
        myButtonLinksVerschieben = myGameTemp.GetComponent<Button>();
        myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeLinks/ButtonLinksKameraDrehen").gameObject;
        myButtonLinksKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonLinksKameraDrehen.onClick.AddListener(OnButtonLinksKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeLinks/ButtonLinksAndocken").gameObject;
        myButtonLinksAndocken = myGameTemp.GetComponent<Button>();
        myButtonLinksAndocken.onClick.AddListener(OnButtonLinksAndockenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeRechts/ButtonRechtsVerschieben").gameObject;
        myButtonRechtsVerschieben = myGameTemp.GetComponent<Button>();
        myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeRechts/ButtonRechtsKameraDrehen").gameObject;
        myButtonRechtsKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonRechtsKameraDrehen.onClick.AddListener(OnButtonRechtsKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeRechts/ButtonRechtsAndocken").gameObject;
        myButtonRechtsAndocken = myGameTemp.GetComponent<Button>();
        myButtonRechtsAndocken.onClick.AddListener(OnButtonRechtsAndockenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeVorne/ButtonVorneVerschieben").gameObject;
        myButtonVorneVerschieben = myGameTemp.GetComponent<Button>();
        myButtonVorneVerschieben.onClick.AddListener(OnButtonVorneVerschiebenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeVorne/ButtonVorneKameraDrehen").gameObject;
        myButtonVorneKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonVorneKameraDrehen.onClick.AddListener(OnButtonVorneKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeHinten/ButtonHintenVerschieben").gameObject;
        myButtonHintenVerschieben = myGameTemp.GetComponent<Button>();
        myButtonHintenVerschieben.onClick.AddListener(OnButtonHintenVerschiebenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeHinten/ButtonHintenKameraDrehen").gameObject;
        myButtonHintenKameraDrehen = myGameTemp.GetComponent<Button>();
        myButtonHintenKameraDrehen.onClick.AddListener(OnButtonHintenKameraDrehenPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeBreite/ButtonBreite+").gameObject;
        myButtonBreitePlus = myGameTemp.GetComponent<Button>();
        myButtonBreitePlus.onClick.AddListener(OnButtonBreitePlusPressed);

        myGameTemp = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeBreite/ButtonBreite-").gameObject;
        myButtonBreiteMinus = myGameTemp.GetComponent<Button>();
        myButtonBreiteMinus.onClick.AddListener(OnButtonBreiteMinusPressed);

        GameObject myInpBreite = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeBreite/InputField").gameObject;
        myWertBreite = myInpBreite.GetComponent<InputField>();

        // Typed values are applied through OnValueBreiteChanged and OnValueHoeheChanged as the
        // text changes.
        myWertBreite.onValueChanged.AddListener(OnValueBreiteChanged);
        myTextBreite = myInpBreite.transform.Find("Text").gameObject.GetComponent<Text>();

        GameObject myInpHoehe = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeHoehe/InputField").gameObject;
        myWertHoehe = myInpHoehe.GetComponent<InputField>();
        myWertHoehe.onValueChanged.AddListener(OnValueHoeheChanged);
        myTextHoehe = myInpHoehe.transform.Find("Text").gameObject.GetComponent<Text>();
        myImageHoehe = myInpHoehe.GetComponent<Image>();
        // The storey height field and its label stay hidden unless GroesseJustieren finds a house
        // storey.
        myHoeheEtageInput = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeHoehe/InputFieldEtage").gameObject;
        myInputFieldHoeheEtage = myHoeheEtageInput.transform.GetComponent<InputField>();
        myHoeheEtageInput.SetActive(false);
        myHoeheEtageText = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeHoehe/TextHoeheEtage").gameObject;
        myHoeheEtageText.SetActive(false);

        GameObject myGameTemplate = myMenueWand.transform.Find("VerschiebbarerBereichWand/ButtonAllesLoeschen").gameObject;
        myButtonAllesLoeschen = myGameTemplate.GetComponent<Button>();
        myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);

        GameObject myGameTemp1 = myMenueWand.transform.Find("VerschiebbarerBereichWand/ButtonFertig").gameObject;
        myButtonFertig = myGameTemp1.GetComponent<Button>();
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);

        GameObject myGameTemp2 = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeDrehen/SliderRotate").gameObject;
        sliderScriptRotate = myGameTemp2.GetComponent<Slider>();
        // The callback reads the slider's own value; the passed float is not used.
        sliderScriptRotate.GetComponent<Slider>().onValueChanged.AddListener(delegate (float value) {
            OnValueRotateChanged(sliderScriptRotate.value);
        });
        GameObject goRotate = myMenueWand.transform.Find("VerschiebbarerBereichWand/GruppeDrehen/SliderRotate/Panel/Wert").gameObject;
        wertRotate = goRotate.GetComponent<Text>();
        // Shows this object's name as the current wall.
        myMenueWand.transform.Find("VerschiebbarerBereichWand/WertAktWand").gameObject.GetComponent<Text>().text = gameObject.name;

        GameObject myWertWandartGame = myMenueWand.transform.Find("VerschiebbarerBereichWand/TextAktWandart").gameObject;
        myWertWandart = myWertWandartGame.GetComponent<Text>();
        switch (getWandart())
        {
            case wandart.Aussenwand:

                myWertWandart.text = "Außenwand";
                break;
            case wandart.Innenwand:

                myWertWandart.text = "Innenwand";
                break;
            default:

                myWertWandart.text = "unbekannt";
                break;
        }

        myWertRaster = myMenueWand.transform.Find("VerschiebbarerBereichWand/WertRaster").gameObject.GetComponent<Text>();
        toggleRaster = myMenueWand.transform.Find("VerschiebbarerBereichWand/ToggleRaster").gameObject.GetComponent<Toggle>();
        toggleSenkrecht = myMenueWand.transform.Find("VerschiebbarerBereichWand/ToggleSenkrecht").gameObject.GetComponent<Toggle>();
        toggleUmrastern = myMenueWand.transform.Find("VerschiebbarerBereichWand/ToggleUmrastern").gameObject.GetComponent<Toggle>();
        GameObject myGameObjekt = myMenueWand.transform.Find("VerschiebbarerBereichWand").gameObject;
        GameObject myMenueBauen = myInactiveScript.GetObject("MenueBauen");

        myGameTemp = myMenueBauen.transform.Find("Verschiebebereich/ButtonMauerBauen").gameObject;

        // The panel is placed 115 units below and 1 unit right of the build button, once directly
        // and once through the camera script's setPos coroutine.
        myGameObjekt.transform.position = myGameTemp.transform.position - Vector3.up * 115 + Vector3.right * 1;

        StartCoroutine(myStillstandsScript.setPos(myGameObjekt, myGameTemp.transform.position - Vector3.up * 115 + Vector3.right * 1));

        // Closes the plate's edit submenu when the wall was started from a plate.
        if (myBauplatteU != null)
        {

            myBauplatteU.GetComponent<Bauplatte>().UntermenueBauplatteBearbeitenObjektAushaengen();
        }
    }
    /// <summary>
    /// Reverse of WandmenueEinhaengen: unhooks the edit submenu variant that matches
    /// myObjektBedienung, removes the listeners added there, clears the references and deactivates
    /// MenueWand.
    /// </summary>
    private void WandmenueLoeschen()
    {
        if (myObjektBedienung != null)
        {
            UntermenueWandBearbeitenObjektAushaengen();
        }
        else
        {
            UntermenueWandBearbeitenAushaengen();
        }

        myButtonObenAndocken.onClick.RemoveAllListeners();
        myButtonObenAndocken = null;
        myButtonObenKameraDrehen.onClick.RemoveAllListeners();
        myButtonObenKameraDrehen = null;
        myButtonObenPlus.onClick.RemoveAllListeners();
        myButtonObenPlus = null;
        myButtonObenMinus.onClick.RemoveAllListeners();
        myButtonObenMinus = null;
        myButtonUntenKameraDrehen.onClick.RemoveAllListeners();
        myButtonUntenKameraDrehen = null;

        myButtonLinksVerschieben.onClick.RemoveAllListeners();
        myButtonLinksVerschieben = null;
        myButtonLinksKameraDrehen.onClick.RemoveAllListeners();
        myButtonLinksKameraDrehen = null;
        myButtonLinksAndocken.onClick.RemoveAllListeners();
        myButtonLinksAndocken = null;

        myButtonRechtsAndocken.onClick.RemoveAllListeners();
        myButtonRechtsAndocken = null;
        myButtonRechtsVerschieben.onClick.RemoveAllListeners();
        myButtonRechtsVerschieben = null;
        myButtonRechtsKameraDrehen.onClick.RemoveAllListeners();
        myButtonRechtsKameraDrehen = null;

        myButtonVorneVerschieben.onClick.RemoveAllListeners();
        myButtonVorneVerschieben = null;
        myButtonVorneKameraDrehen.onClick.RemoveAllListeners();
        myButtonVorneKameraDrehen = null;

        myButtonHintenVerschieben.onClick.RemoveAllListeners();
        myButtonHintenVerschieben = null;
        myButtonHintenKameraDrehen.onClick.RemoveAllListeners();



        myButtonBreitePlus.onClick.RemoveAllListeners();
        myButtonBreitePlus = null;
        myButtonBreiteMinus.onClick.RemoveAllListeners();
        myButtonBreiteMinus = null;

        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;

        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonAllesLoeschen = null;

        // onEndEdit listeners are removed too, although WandmenueEinhaengen wires only
        // onValueChanged.
        myWertHoehe.onValueChanged.RemoveAllListeners();
        myWertHoehe.onEndEdit.RemoveAllListeners();
        myWertHoehe = null;

        myWertBreite.onValueChanged.RemoveAllListeners();
        myWertBreite.onEndEdit.RemoveAllListeners();
        myWertBreite = null;

        sliderScriptRotate.onValueChanged.RemoveAllListeners();
        sliderScriptRotate = null;
        myInactiveScript.deActivate("MenueWand");
        myMenueWand = null;
    }

    /// <summary>
    /// Switches the edit submenu on or off for an existing wall and reports whether it acted.
    /// Returns false without action while bAufrufStillstandsscript is set, and when switching on
    /// with bDoppelaufrufsperre set it shows a message. Switching off clears both guards and closes
    /// the ObjektBedienung submenu.
    /// </summary>
    public bool fortsetzen(bool mOn, GameObject myWuerfel)
    {
        if (mOn && bDoppelaufrufsperre)
        {


            myInactiveScript.MessageBox("Menü kann nicht doppelt aufgebaut werden");
            return false;
        }

        if (bAufrufStillstandsscript)
        {
            return false;
        }

        if (mOn)
        {
            fortsetzen(myWuerfel);
        }
        else
        {




            bAufrufStillstandsscript = false;
            bDoppelaufrufsperre = false;

            if (myObjektBedienung != null)
            {
                UntermenueWandBearbeitenObjektAushaengen();
                myObjektBedienung.UntermenueWandLoeschen();
                myObjektBedienung = null;
            }

        }
        return true;
    }


    /// <summary>
    /// Prepares an existing wall for editing with the given cube. A null cube returns right after
    /// the lazy initialisation; otherwise objects still named with the Empty prefix get a wall
    /// number and a link as outer wall, Fenster and Tuer become selectable in the camera script and
    /// the matching submenu is hooked.
    /// </summary>
    public void fortsetzen(GameObject myWuerfel)
    {
        if (myInactive == null)
        {
            iniVar();
        }
        if (myWuerfel == null)
        {
            return;
        }
        myWuerfelUebergeben = myWuerfel;


        string GameTemp;
        // Keeps the first five characters: 'EmptyWand' becomes 'Empty'; names of five characters
        // or fewer are compared whole.
        if (this.gameObject.name.Length > "Empty".Length)
        {
            GameTemp = this.gameObject.name.Remove("Empty".Length);
        }
        else
        {
            GameTemp = this.name;
        }
        if (GameTemp == "Empty")
        {
            this.name = "Wand" + myInactiveScript.GetWandNummer().ToString();
            this.gameObject.GetComponent<LLink>().makeLink("InstObjekte/Hausteile/Waende", lTyp.isAussenwand);
        }
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = GameObject.Find("Stillstandskamera");
        myRaster = myStillstandskamera.GetComponent<Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        myStillstandsScript.FensterTuerSelektierbarMachen(true);
        if (myObjektBedienung != null)
        {
            UntermenueWandBearbeitenObjektEinhaengen();
        }
        else
        {
            UntermenueWandBearbeitenEinhaengen();
        }


        isAngelaufen = true;


    }

    /// <summary>
    /// Plain edit submenu: positions the panel from the build menu's buttons, shows the wall name
    /// and wires Fenster, Tueren and Loeschen; both overview toggles start closed.
    /// </summary>
    public void UntermenueWandBearbeitenEinhaengen()
    {
        myMenueWandBearbeiten = myInactiveScript.GetObject("UntermenueWandBearbeiten");
        myInactiveScript.activate("UntermenueWandBearbeiten");
        GameObject myGameObjekt = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
        GameObject myMenueBauen = myInactiveScript.GetObject("MenueBauen");

        myGameObjekt.transform.position = myMenueBauen.transform.Find("Verschiebebereich/ButtonMauerBauen").gameObject.transform.localPosition - Vector3.up * 85 - Vector3.right * 100;

        StartCoroutine(myStillstandsScript.setPos(myGameObjekt, myMenueBauen.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position - Vector3.up * 85 - Vector3.right * 100));
        myGameObjekt.transform.Find("Objekttext").GetComponent<Text>().text = this.gameObject.name;

        GameObject myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster").gameObject;
        myButtonFenster = myGameTemp.GetComponent<Button>();
        myButtonFenster.onClick.AddListener(OnButtonFensterPressed);

        myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTueren").gameObject;
        myButtonTueren = myGameTemp.GetComponent<Button>();
        myButtonTueren.onClick.AddListener(OnButtonTuerenPressed);

        myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonLoeschen").gameObject;
        myButtonLoeschen = myGameTemp.GetComponent<Button>();
        myButtonLoeschen.onClick.AddListener(OnButtonLoeschenPressed);

        bFensterToggle = false;
        bTuerenToggle = false;
    }

    /// <summary>
    /// ObjektBedienung variant with an extra paint button; after one frame setPos moves the panel
    /// next to myButtonWandObjektG.
    /// </summary>
    public void UntermenueWandBearbeitenObjektEinhaengen()
    {
        myMenueWandBearbeiten = myInactiveScript.GetObject("UntermenueWandObjektBearbeiten");
        myInactiveScript.activate("UntermenueWandObjektBearbeiten");
        GameObject myGameObjekt = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;
        GameObject myMenueBauen = myInactiveScript.GetObject("MenueBauen");

        myGameObjekt.transform.position = myMenueBauen.transform.Find("Verschiebebereich/ButtonMauerBauen").gameObject.transform.localPosition - Vector3.up * 85 - Vector3.right * 100;

        StartCoroutine(myStillstandsScript.setPos(myGameObjekt, myMenueBauen.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position - Vector3.up * 85 - Vector3.right * 100));
        myGameObjekt.transform.Find("Objekttext").GetComponent<Text>().text = this.gameObject.name;

        GameObject myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster").gameObject;
        myButtonFenster = myGameTemp.GetComponent<Button>();
        myButtonFenster.onClick.AddListener(OnButtonFensterPressed);

        myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTueren").gameObject;
        myButtonTueren = myGameTemp.GetComponent<Button>();
        myButtonTueren.onClick.AddListener(OnButtonTuerenPressed);

        myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonLoeschen").gameObject;
        myButtonLoeschen = myGameTemp.GetComponent<Button>();
        myButtonLoeschen.onClick.AddListener(OnButtonLoeschenPressed);

        myGameTemp = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject;
        myButtonMalen = myGameTemp.GetComponent<Button>();
        myButtonMalen.onClick.AddListener(OnButtonMalenPressed);

        bFensterToggle = false;
        bTuerenToggle = false;
        StartCoroutine(setPos());
    }
    /// <summary>
    /// Closes both overviews, removes listeners, deactivates the submenu and clears isAngelaufen.
    /// Returns at once when nothing is hooked, so a second call does nothing.
    /// </summary>
    public void UntermenueWandBearbeitenAushaengen()
    {

        if (myMenueWandBearbeiten == null)
        {
            return;
        }
        MenueTuerenUebersichtAushaengen();
        MenueFensterUebersichtAushaengen();
        myButtonFenster.onClick.RemoveAllListeners();

        myButtonTueren.onClick.RemoveAllListeners();

        myButtonLoeschen.onClick.RemoveAllListeners();

        myInactiveScript.deActivate("UntermenueWandBearbeiten");
        myMenueWandBearbeiten = null;

        isAngelaufen = false;
    }
    public void UntermenueWandBearbeitenObjektAushaengen()
    {

        if (myMenueWandBearbeiten == null)
        {
            return;
        }
        // The paint submenu is closed first when it is open.
        if (myUntermenueMalen != null)
        {
            UntermenueMalenAushaengen();
        }

        MenueTuerenUebersichtAushaengen();
        MenueFensterUebersichtAushaengen();
        myButtonFenster.onClick.RemoveAllListeners();

        myButtonTueren.onClick.RemoveAllListeners();

        myButtonLoeschen.onClick.RemoveAllListeners();
        myButtonMalen.onClick.RemoveAllListeners();
        myInactiveScript.deActivate("UntermenueWandObjektBearbeiten");
        myMenueWandBearbeiten = null;

        isAngelaufen = false;
    }
    /// <summary>
    /// Fenster and Tueren overviews exclude each other: opening one first closes the other, and a
    /// second press closes it.
    /// </summary>
    public void OnButtonFensterPressed()
    {
        if (bTuerenToggle == true)
        {
            MenueTuerenUebersichtAushaengen();
        }
        if (bFensterToggle == false)
        {
            MenueFensterUebersichtEinhaengen();
        }
        else
        {
            MenueFensterUebersichtAushaengen();
        }
    }

    /// <summary>
    /// Opens the Fenster overview 115 units below and 130 right of the Fenster button, or next to
    /// it after a frame in the ObjektBedienung variant, and wires its first entry to
    /// OnButtonFenster1Pressed.
    /// </summary>
    private void MenueFensterUebersichtEinhaengen()
    {

        myInactiveScript.activate("MenueFensterUebersicht");

        myMenueFensterUebersicht = myInactiveScript.GetObject("MenueFensterUebersicht");
        GameObject myGameObjekt = myMenueFensterUebersicht.transform.Find("VerschiebbarerBereich").gameObject;
        myGameObjekt.transform.position = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster").gameObject.transform.position - Vector3.up * 115 + Vector3.right * 130;

        if (myObjektBedienung != null)
        {
            StartCoroutine(setPosFenster());
        }
        else
        {
            StartCoroutine(myStillstandsScript.setPos(myGameObjekt, myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonFenster").gameObject.transform.position - Vector3.up * 115 + Vector3.right * 130));
        }

        bFensterToggle = true;
        GameObject myGameTemp = myGameObjekt.transform.Find("RahmenVerschiebebereich/VerschiebbarerBereichFenster/ButtonFenster1").gameObject;
        myButtonFenster1 = myGameTemp.GetComponent<Button>();
        myButtonFenster1.onClick.AddListener(OnButtonFenster1Pressed);
    }
    /// <summary>
    /// Returns early when the overview is not open; otherwise unwires and deactivates it and clears
    /// the toggle.
    /// </summary>
    private void MenueFensterUebersichtAushaengen()
    {

        if (myMenueFensterUebersicht == null)
        {
            return;
        }
        myButtonFenster1.onClick.RemoveAllListeners();
        myButtonFenster1 = null;
        myInactiveScript.deActivate("MenueFensterUebersicht");
        myMenueFensterUebersicht = null;

        bFensterToggle = false;
    }

    /// <summary>
    /// Tueren counterpart of MenueFensterUebersichtEinhaengen, wiring the first entry to
    /// OnButtonTuer1Pressed.
    /// </summary>
    private void MenueTuerenUebersichtEinhaengen()
    {
        myInactiveScript.activate("MenueTuerenUebersicht");
        myMenueTuerenUebersicht = myInactiveScript.GetObject("MenueTuerenUebersicht");
        GameObject myGameObjekt = myMenueTuerenUebersicht.transform.Find("VerschiebbarerBereich").gameObject;
        myGameObjekt.transform.position = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTueren").gameObject.transform.position - Vector3.up * 115 + Vector3.right * 130;
        if (myObjektBedienung != null)
        {
            StartCoroutine(setPosTuer());
        }
        else
        {
            StartCoroutine(myStillstandsScript.setPos(myGameObjekt, myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTueren").gameObject.transform.position - Vector3.up * 115 + Vector3.right * 130));
        }
        bTuerenToggle = true;
        GameObject myGameTemp = myGameObjekt.transform.Find("RahmenVerschiebebereich/VerschiebbarerBereichTueren/ButtonTuer1").gameObject;
        myButtonTuer1 = myGameTemp.GetComponent<Button>();
        myButtonTuer1.onClick.AddListener(OnButtonTuer1Pressed);
    }



    private void MenueTuerenUebersichtAushaengen()
    {
        if (myMenueTuerenUebersicht == null)
        {
            return;
        }
        myButtonTuer1.onClick.RemoveAllListeners();
        myButtonTuer1 = null;
        myInactiveScript.deActivate("MenueTuerenUebersicht");
        myMenueTuerenUebersicht = null;
        bTuerenToggle = false;
    }
    /// <summary>
    /// Cell size from ObjektBedienung, the plate or wall value by bRasterBauplatte, or from the
    /// camera script. -1 means no value: then 2 with ObjektBedienung, else the current mRaster, 20
    /// unless changed.
    /// </summary>
    public int GetRasterMauer()
    {

        int iRasterTemp = 0;
        if (myObjektBedienung != null)
        {
            if (bRasterBauplatte)
            {
                iRasterTemp = myObjektBedienung.GetRasterBauplatte();
            }
            else
            {
                iRasterTemp = myObjektBedienung.GetRasterWand();
            }
        }
        else
        {
            iRasterTemp = myStillstandsScript.GetRasterMauer();
        }
        if (iRasterTemp == -1)
        {
            if (myObjektBedienung != null)
            {
                return 2;
            }
            else
            {
                return mRaster;
            }
        }
        else
        {
            return iRasterTemp;
        }
    }
    /// <summary>
    /// Whether the raster follows neighbouring objects; same source choice as GetRasterMauer.
    /// </summary>
    public bool GetRasterMauerAuto()
    {

        bool rasterAutoTemp = false;
        if (myObjektBedienung != null)
        {
            if (bRasterBauplatte)
            {
                rasterAutoTemp = myObjektBedienung.GetRasterBauplatteAuto();
            }
            else
            {
                rasterAutoTemp = myObjektBedienung.GetRasterWandAuto();
            }
        }
        else
        {
            rasterAutoTemp = myStillstandsScript.GetMauerRasterAuto();
        }
        return rasterAutoTemp;
    }
    public void OnButtonTuerenPressed()
    {
        if (bFensterToggle == true)
        {
            MenueFensterUebersichtAushaengen();
        }
        if (bTuerenToggle == false)
        {
            MenueTuerenUebersichtEinhaengen();
        }
        else
        {
            MenueTuerenUebersichtAushaengen();
        }
    }
    public void OnButtonFenster1Pressed()
    {

        OnButtonFenster1Pressed(false, false, Vector3.zero, 0);
    }

    public void OnButtonFenster1Pressed(Vector3 posDiff)
    {

        OnButtonFenster1Pressed(false, false, posDiff, 0);
    }

    /// <summary>
    /// Creates a Fenster from the EmptyFenster template and gives it the cube chosen in the editor
    /// or, in batch mode, only this wall, with the next window number; the post-increment passes 1
    /// on the first call, then 2. Batch, copy, offset and original id are set before activation.
    /// Interactively it either hands ObjektBedienung and the overview button to the Fenster or
    /// closes the wall submenu.
    /// </summary>
    public void OnButtonFenster1Pressed(bool bBatch, bool bCopy, Vector3 pDiffCopy, int IdOri)
    {
        if (myBatchScript == null)
        {
            iniVar();
        }

        GameObject goFenster = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/Fenster/EmptyFenster").gameObject) as GameObject;
        Fenster myFenster = goFenster.GetComponent<Fenster>();
        if (!bBatch)
        {

            myFenster.GibWuerfel(myWuerfelUebergeben, myStillstandskamera.transform, this, myFensterNummer++);
        }
        else
        {
            myFenster.GibWand(this, myFensterNummer++);
        }
        myFenster.batch = bBatch;
        myFenster.bCopy = bCopy;
        myFenster.pDiffCopy = pDiffCopy;
        myFenster.IdOri = IdOri;
        goFenster.SetActive(true);
        if (!bBatch)
        {
            if (myObjektBedienung != null)
            {
                myFenster.myObjektBedienung = myObjektBedienung;
                myFenster.myButtonMenueObjektG = myButtonFenster1.gameObject;
            }
            else
            {
                UntermenueWandBearbeitenAushaengen();
            }
        }
    }
    public void OnButtonTuer1Pressed( )
    {

        OnButtonTuer1Pressed(false, false, Vector3.zero, 0);
    }
    /// <summary>
    /// Tuer counterpart of the Fenster method, using the EmptyTuer template and myTuerNummer.
    /// </summary>
    public void OnButtonTuer1Pressed(bool bBatch, bool bCopy, Vector3 pDiffCopy, int IdOri)
    {


        if (myBatchScript == null)
        {
            iniVar();
        }
     


        GameObject goTuer = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/Tueren/EmptyTuer").gameObject) as GameObject;
        Tuer myTuer = goTuer.GetComponent<Tuer>();
        if (!bBatch)
        {
            myTuer.GibWuerfel(myWuerfelUebergeben, myStillstandskamera.transform, this, myTuerNummer++);
        }
        else
        {
            myTuer.GibWand(this, myTuerNummer++);
        }

        myTuer.batch = bBatch;
        myTuer.bCopy = bCopy;
        myTuer.pDiffCopy = pDiffCopy;
        myTuer.IdOri = IdOri;
        goTuer.SetActive(true);
        if (!bBatch)
        {
            if (myObjektBedienung != null)
            {
                myTuer.myObjektBedienung = myObjektBedienung;
                myTuer.myButtonMenueObjektG = myButtonTuer1.gameObject;
            }
            else
            {
                UntermenueWandBearbeitenAushaengen();
            }
        }
    }

    /// <summary>
    /// Returns the current number, then increments it, so consecutive calls give 1, 2, 3 from the
    /// start value.
    /// </summary>
    public int getTuerNummer()
    {

        return myTuerNummer++;
    }
    public int getFensterNummer()
    {

        return myFensterNummer++;
    }

    public void OnButtonLoeschenPressed()
    {
        OnButtonLoeschenPressed(false);
    }
    /// <summary>
    /// Deletes the wall and records it: a delete step is written under the wall's id, which is
    /// created first with beginMod when no iDscript exists. Then the plate side flag is cleared,
    /// links are removed through LDelTree, menus close unless batch, ObjektBedienung is released
    /// and the working objects and the wall are destroyed.
    /// </summary>
    public void OnButtonLoeschenPressed(bool batch)
    {
        if (myBatchScript == null)
        {
            iniVar();
        }
        iDscript mIdScript = this.gameObject.GetComponent<iDscript>();
        int iTemp = 0;
        if (mIdScript == null)
        {
            iTemp = myBatchScript.beginMod(this.gameObject, 1, "Wand");
        }
        else
        {
            iTemp = mIdScript.iD;
        }

        myBatchScript.deleteStep(iTemp, "");



      

        bitsBodenplatteLoeschen();
        myStillstandsScript.LDelTree(this.gameObject);

        if (!batch)
        {
            if (myObjektBedienung != null)
            {
                UntermenueWandBearbeitenObjektAushaengen();
            }
            else
            {
                UntermenueWandBearbeitenAushaengen();
            }
        }
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();

        }


        if (myTrans != null)
        {
            Destroy(myTrans.gameObject);
            Destroy(myTrans);
        }
        Destroy(myWandSchablone);
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Removes the wall without recording a batch step: clears the plate flag and links, lets each
    /// wall-cube child delete its children until deleteChild returns false, destroys it, then
    /// destroys the wall.
    /// </summary>
    public void delete()
    {

        bitsBodenplatteLoeschen();
        if (myStillstandsScript == null)
        {
            myStillstandskamera = GameObject.Find("Stillstandskamera");
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        }
        myStillstandsScript.LDelTree(this.gameObject);
        
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            GameObject myWuerfel = this.gameObject.transform.GetChild(i).gameObject;
            if (myWuerfel.tag == "wandwuerfel")
            {
                GameObject myWuerfel2 = myWuerfel;
                RasterObjekte.Wuerfel myWuerfelScript = myWuerfel2.GetComponent<RasterObjekte.Wuerfel>();

                while (myWuerfelScript.deleteChild())
                {

                }

                Destroy(myWuerfel2);
            }
        }


        Destroy(this.gameObject);
    }
    /// <summary>
    /// Wired to the menu button, but has no action.
    /// </summary>
    public void OnButtonObenAndockenPressed()
    {


    }

    /// <summary>
    /// Places the camera on the template's up axis at the distance it had before, raised by 40
    /// units, and turns it to the template. Example: a camera 300 away ends 300 along up from the
    /// template centre, plus 40.
    /// </summary>
    public void OnButtonObenKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = -myWandSchablone.transform.up;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);

    }

    /// <summary>
    /// Adds one cell to the height. checkHoehe returns values of 1 or more unchanged and only
    /// colours the field red above the storey height. The template grows by one cell and moves up
    /// by half a cell so its base stays, e.g. +20 scale and +10 position at mRaster 20.
    /// </summary>
    public void OnButtonObenPlusPressed()
    {

        myHoeheAlt = myHoehe;
        myHoehe++;
        int iFehler = checkHoehe(myHoehe);
        if (iFehler == myHoehe)
        {
            myWertHoehe.text = iFehler.ToString();
            myWandSchablone.transform.localScale = new Vector3(myWandSchablone.transform.localScale.x, myWandSchablone.transform.localScale.y + mRaster, myWandSchablone.transform.localScale.z);
            myWandSchablone.transform.position = myWandSchablone.transform.position + (mRaster / 2f) * Vector3.up;

        }
    }

    /// <summary>
    /// Clamps values below 1 to 1 and, inside a house, colours the field red above zuHoeheMerk or
    /// white otherwise; larger values are not rejected.
    /// </summary>
    private int checkHoehe(int myHoeheTemp)
    {

        if (myHoeheTemp < 1)
        {
            return 1;
        }

        if (bIsInHaus)
        {
            if (myHoeheTemp > zuHoeheMerk)
            {
                myImageHoehe.color = Color.red;
            }
            else
            {
                myImageHoehe.color = Color.white;
            }
        }
        return myHoeheTemp;
    }

    /// <summary>
    /// Removes one cell while more than one remains, shrinking and lowering the template by the
    /// same amounts as the plus button.
    /// </summary>
    public void OnButtonObenMinusPressed()
    {

        if (myWandSchablone.transform.localScale.y > mRaster)
        {
            myWandSchablone.transform.localScale = new Vector3(myWandSchablone.transform.localScale.x, myWandSchablone.transform.localScale.y - mRaster, myWandSchablone.transform.localScale.z);
            myWandSchablone.transform.position = myWandSchablone.transform.position - (mRaster / 2f) * Vector3.up;

            myHoehe--;
            myWertHoehe.text = myHoehe.ToString();
        }
    }
    /// <summary>
    /// Camera on the template's down side at the same distance, plus 40 units up.
    /// </summary>
    public void OnButtonUntenKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = myWandSchablone.transform.up;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);
    }
    /// <summary>
    /// Moves the template half a raster cell to its left; two presses move one full cell.
    /// </summary>
    public void OnButtonLinksVerschiebenPressed()
    {
        myWandSchablone.transform.position = myWandSchablone.transform.position - (float)GetRasterMauer() * myWandSchablone.transform.right / 2;
    }
    /// <summary>
    /// Camera on the template's left side at the same distance, plus 40 units up.
    /// </summary>
    public void OnButtonLinksKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = myWandSchablone.transform.right;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);
        return;
    }
    public void OnButtonLinksAndockenPressed()
    {

    }
    /// <summary>
    /// Half a cell to the right.
    /// </summary>
    public void OnButtonRechtsVerschiebenPressed()
    {
        myWandSchablone.transform.position = myWandSchablone.transform.position + (float)GetRasterMauer() * myWandSchablone.transform.right / 2;
    }
    /// <summary>
    /// Camera on the template's right side.
    /// </summary>
    public void OnButtonRechtsKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = -myWandSchablone.transform.right;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);
        return;
    }
    public void OnButtonRechtsAndockenPressed()
    {

    }
    /// <summary>
    /// Half a cell against the template's forward axis.
    /// </summary>
    public void OnButtonVorneVerschiebenPressed()
    {
        myWandSchablone.transform.position = myWandSchablone.transform.position - (float)GetRasterMauer() * myWandSchablone.transform.forward / 2;

    }
    /// <summary>
    /// Camera behind the template's forward axis at the same distance, plus 40 units up.
    /// </summary>
    public void OnButtonVorneKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = myWandSchablone.transform.forward;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);
        return;
    }
    /// <summary>
    /// Half a cell along the template's forward axis.
    /// </summary>
    public void OnButtonHintenVerschiebenPressed()
    {
        myWandSchablone.transform.position = myWandSchablone.transform.position + (float)GetRasterMauer() * myWandSchablone.transform.forward / 2;
    }

    /// <summary>
    /// Camera in front of the template along its forward axis.
    /// </summary>
    public void OnButtonHintenKameraDrehenPressed()
    {
        Vector3 myDifVect = myStillstandskamera.transform.position - myWandSchablone.transform.position;
        Vector3 myRichtungKamera = -myWandSchablone.transform.forward;
        Vector3 myZielKameraNeu = myWandSchablone.transform.position - myRichtungKamera * myDifVect.magnitude + 40 * Vector3.up;
        myStillstandskamera.transform.position = myZielKameraNeu;
        myStillstandsScript.LookAt(myWandSchablone.transform.position);
        return;
    }
    /// <summary>
    /// Cancels an unfinished wall: removes links, template and menu, shows the upper storey hidden
    /// during probing, releases ObjektBedienung, destroys this object and sets the camera raster
    /// back to mRasterAlt.
    /// </summary>
    public void OnButtonAllesLoeschenPressed()
    {

        myStillstandsScript.LDelTree(this.gameObject);
        Destroy(myWandSchablone);
        WandmenueLoeschen();
        if (myEtagenScript != null)
        {
            myEtagenScript.obenEinblenden();
        }

        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();

        }

        Destroy(this.gameObject);
        myStillstandsScript.SetRasterMauer(mRasterAlt);
    }
    public void OnButtonFertigPressed()
    {
        OnButtonFertigPressed(false);
    }
    /// <summary>
    /// Builds the cube grid. An EmptyWuerfel clone under this wall, named WandRohbau plus the wall
    /// number, gets height, width, cell size, direction and first-cube position from the template
    /// in interactive mode or from myTrans and stored parameters in batch mode. It also places the
    /// LOD wall, shows hidden upper levels, marks the plate side an outer wall occupies and starts
    /// WandWeiter.
    /// </summary>
    public void OnButtonFertigPressed( bool batch)
    {
        GameObject templateWuerfel = myVorlagen.transform.Find("EmptyWuerfel").gameObject;
        GameObject myWuerfel = GameObject.Instantiate(templateWuerfel) as GameObject;
        myWuerfelScript = myWuerfel.GetComponent<Wuerfel>();


        if (!batch)
        {
            myWandSchablone.SetActive(false);
        }


        // mRasterAlt now holds the final raster, used for the reset at the end and by
        // OnButtonAllesLoeschenPressed.
        mRasterAlt = mRaster;
        myStillstandsScript.SetRasterMauer(mRaster);



        myWuerfel.transform.parent = this.gameObject.transform;
    


        myWuerfel.name = "WandRohbau" + myWandNummerTemp.ToString();

        // Lines and cubes per line are the height and width in cells.
        myWuerfelScript.numberLines = myHoehe;
        myWuerfelScript.numberCubes = myBreite;




        myWuerfelScript.fSize = mRaster;
        myWuerfelScript.pExakt = true;
        if (!batch)
        {


            // Direction is the template's right axis on the ground plane: its x goes to x and its
            // z to y.
            myWuerfelScript.richtungMauer.x = myWandSchablone.transform.right.x;
            myWuerfelScript.richtungMauer.y = myWandSchablone.transform.right.z;
            myWuerfelScript.gerastert = toggleRaster.isOn;
            myWuerfelScript.senkrecht = toggleSenkrecht.isOn;
            myWuerfelScript.umrasternSperren = !toggleUmrastern.isOn;
            // First cube sits at the bottom row centre, half a cell above the template's bottom.
            // Example: scale.y 200 at mRaster 20 gives an offset of 10 - 100 = -90 from the
            // template centre.
            myWuerfelScript.positionFirst = myWandSchablone.transform.position + Vector3.up * (mRaster / 2f - myWandSchablone.transform.localScale.y / 2);
           
        }
        else
        {
            myWuerfelScript.richtungMauer.x = myTrans.right.x;
            myWuerfelScript.richtungMauer.y = myTrans.right.z;

            myBatchScript.getParameterBoolRef("gerastert", ref myWuerfelScript.gerastert);
            myBatchScript.getParameterBoolRef("senkrecht", ref myWuerfelScript.senkrecht);
            myBatchScript.getParameterBoolRef("umrastern", ref myWuerfelScript.umrasternSperren);
            // The stored 'umrastern' value is the toggle state, so it is inverted to get
            // umrasternSperren, matching the interactive branch.
            myWuerfelScript.umrasternSperren = !myWuerfelScript.umrasternSperren;
            myWuerfelScript.positionFirst = myBatchScript.getParameterVector3("PositionFirst") + pDiffCopy;
            myBatchScript.getParameterBoolRef("bOdd", ref myWuerfelScript.bOdd);
            myBatchScript.getParameterBoolRef("bHalbsteinUnten", ref myWuerfelScript.bHalbsteinUnten);

           
        }
        
        myWuerfelScript.enabled = true;
        myWuerfelScript.halbRaster = true;
        myWuerfelScript.batch = batch;


        // The LOD wall takes the template's pose and size, 0.1 thinner along its local z; in batch
        // mode its centre is myTrans lifted by half its height.
        GameObject wandLOD = myWuerfel.transform.Find("LOD1Wand").gameObject;
        if (wandLOD != null)
        {

            if (!batch)
            {
                //die LOD-Wand wird scharf geschaltet
                wandLOD.transform.position = myWandSchablone.transform.position;
                wandLOD.transform.localScale = myWandSchablone.transform.localScale - 0.1f * Vector3.forward;
                wandLOD.transform.rotation = myWandSchablone.transform.rotation;
            }
            else
            {
                wandLOD.transform.position = myTrans.position + myTrans.localScale.y /2 * Vector3.up;
                wandLOD.transform.localScale = myTrans.localScale - 0.1f * Vector3.forward;
                wandLOD.transform.rotation = myTrans.rotation;
            }
        }
        // Replay of a non-copy turns the camera to the new wall and moves it 18 cells back and 10
        // up, if setPosReleased allows.
        if (batch && myBatchScript.setPosReleased () && !bCopy)
        {
            myStillstandsScript.LookAt(wandLOD.transform.position);
            Vector3 posOffset = wandLOD.transform.position - myStillstandsScript.transform.position;
            myStillstandsScript.Nachfahren(posOffset - myStillstandsScript.transform.forward * mRaster * 18 + myStillstandsScript.transform.up * 10);
            }

        // Upper levels hidden during probing are shown again, except in batch mode.
        if (myEtagenScript != null)
        {
            if (!batch)
            {
                myEtagenScript.obenEinblenden();
            }


        }

        if (myDachScript != null)
        {

            if (!batch)
            {

                myDachScript.obenEinblenden();
            }
        }

        // Outer wall on a plate: marks the first matching side, tested as Nord, Sued, Ost, West by
        // dot above 0.7 with the plate's forward or right, that has no lock bit, and remembers it
        // in myRichtung for bitsBodenplatteLoeschen. The template's axes decide interactively,
        // myTrans's in batch mode.
        if (gameGefunden.tag == "Bauplatte" && myWandart == wandart.Aussenwand)
        {
            Bauplatte myBplatteVorhanden = gameGefunden.GetComponent<RasterObjekte.Bauplatte>();
            if (!batch)
            {

                if (Vector3.Dot(myWandSchablone.transform.forward, gameGefunden.transform.forward) > 0.7f && !myBplatteVorhanden.getSperrbitNorden())
                {

                    myBplatteVorhanden.bWandNord = true;
                    myRichtung = HimmelsRichtung.Nord;
                }
                else
                {
                    if (Vector3.Dot(myWandSchablone.transform.forward, gameGefunden.transform.forward) < -0.7f && !myBplatteVorhanden.getSperrbitSueden())
                    {
                        myBplatteVorhanden.bWandSued = true;
                        myRichtung = HimmelsRichtung.Sued;
                    }
                    else
                    {
                        if (Vector3.Dot(myWandSchablone.transform.forward, gameGefunden.transform.right) > 0.7f && !myBplatteVorhanden.getSperrbitOsten())
                        {
                            myBplatteVorhanden.bWandOst = true;
                            myRichtung = HimmelsRichtung.Ost;

                        }
                        else
                        {
                            if (Vector3.Dot(myWandSchablone.transform.forward, gameGefunden.transform.right) < -0.7f && !myBplatteVorhanden.getSperrbitWesten())
                            {
                                myBplatteVorhanden.bWandWest = true;
                                myRichtung = HimmelsRichtung.West;
                            }
                        }
                    }
                }

            }
            else
            {
                if (Vector3.Dot(myTrans.forward, gameGefunden.transform.forward) > 0.7f && !myBplatteVorhanden.getSperrbitNorden())
                {

                    myBplatteVorhanden.bWandNord = true;
                    myRichtung = HimmelsRichtung.Nord;
                }
                else
                {
                    if (Vector3.Dot(myTrans.forward, gameGefunden.transform.forward) < -0.7f && !myBplatteVorhanden.getSperrbitSueden())
                    {
                        myBplatteVorhanden.bWandSued = true;
                        myRichtung = HimmelsRichtung.Sued;
                    }
                    else
                    {
                        if (Vector3.Dot(myTrans.forward, gameGefunden.transform.right) > 0.7f && !myBplatteVorhanden.getSperrbitOsten())
                        {
                            myBplatteVorhanden.bWandOst = true;
                            myRichtung = HimmelsRichtung.Ost;

                        }
                        else
                        {
                            if (Vector3.Dot(myTrans.forward, gameGefunden.transform.right) < -0.7f && !myBplatteVorhanden.getSperrbitWesten())
                            {
                                myBplatteVorhanden.bWandWest = true;
                                myRichtung = HimmelsRichtung.West;
                            }
                        }
                    }
                }

            }
        }
        myWuerfel.SetActive(true);
        if (myWandSchablone != null)
        {
            myWandSchablone.SetActive(false);
        }
        myStillstandsScript.SetRasterMauer(mRasterAlt);

        // Recording moves to WandWeiter, which waits for the grid's bFertig flag.
        StartCoroutine(WandWeiter());

    }

    /// <summary>
    /// Coroutine finishing a wall. It waits until this object is active, at most about 1000 frames,
    /// then for the cube script's bFertig, ending silently after 10000 frames, then until each wall
    /// cube's DelRigids returns true. For a new wall it records a Wand step with the replay
    /// parameters, links the wall to its base and tears down template, working transform and menu.
    /// </summary>
    IEnumerator WandWeiter()
    {
        yield return new WaitForEndOfFrame();
		int iCountX = 0;
        while (!gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
            if (++iCountX > 1000)
            {
                yield return 0;
                break;
            }

        }

		int iCount = 10000;
        while (!myWuerfelScript.bFertig)
        {
            if (--iCount == 0)       
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();

        }

        GameObject myWandDir = this.gameObject;

        // DelRigids is polled once per frame for each wall-cube child, giving up after 1000 tries.
        for (int i1 = 0; i1 < myWandDir.transform.childCount; i1++)
        {
            if (myWandDir.transform.GetChild(i1).gameObject.tag == "wandwuerfel")
            {
                Wuerfel myWuerfelScriptTemp = myWandDir.transform.GetChild(i1).gameObject.GetComponent<Wuerfel>();

                iCount = 0;
                while (!myWuerfelScriptTemp.DelRigids())
                {
                    if (++iCount > 1000)
                    {
                        yield break;
                    }

                    yield return new WaitForEndOfFrame();
                }
            }
        }


        // Parented directly under a Waende folder means the wall is inside a house.
        if (this.transform.parent.name == "Waende")
        {
            bIsInHaus = true;
        }
        // Not yet recorded: the base needs an id first. Bauplatte1 without id starts a new
        // algorithm with beginModAlg, other plates without id get beginMod, and a base that is no
        // plate leaves id 0.
        if (!isAngelaufen)
        {
            iDscript myIdScript = gameGefunden.GetComponent<iDscript>();
            int iBauplatteID = 0;
            if (myIdScript == null)
            {
                if (gameGefunden.name == "Bauplatte1")
                {
                    myBatchScript.startAlg();
                    iBauplatteID = myBatchScript.beginModAlg(gameGefunden, 1, "Bauplatte");
                }
                else
                {
                    if (gameGefunden.tag == "Bauplatte")
                    {
                        iBauplatteID = myBatchScript.beginMod(gameGefunden, 1, "Bauplatte");
                    }
                }

            }
            else
            {
                iBauplatteID = myIdScript.iD;
            }
            int iIdB = myBatchScript.getID(this.gameObject);
            myBatchScript.setBasis(iIdB);
            // The step includes the values that the batch branches of Start and
            // OnButtonFertigPressed read back (Raster, isInHaus, Breite, Hoehe, PositionFirst,
            // Rotation, senkrecht, umrastern, gerastert, Innenwand, Wandart, Pfad, IdBasis, bOdd,
            // bHalbsteinUnten), so a parameter name changed here must change there too.
            int iTempIdB = myBatchScript.beginStep(this.gameObject.name, 1, "Wand");
            myBatchScript.storeIDscript(this.gameObject, iTempIdB, iDalt2);
            // Copies also record the original's id, make this step the copy id and store the
            // copy's path.
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", myBatchScript.iDOriLast);
                myBatchScript.setIdCopy(iTempIdB);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string pfadTemp = myBatchScript.getPfadname(this.gameObject);
                myBatchScript.addParameter("PfadKopie", pfadTemp);
            }

            myBatchScript.addParameter("Raster", mRaster);
            myBatchScript.addParameter("isInHaus", bIsInHaus);
            if (batch)
            {
                myBatchScript.addParameter("Breite", myBreite);
                myBatchScript.addParameter("Hoehe", myHoehe);
                myBatchScript.addParameter("PositionFirst", myWuerfelScript.positionFirst);
                myBatchScript.addParameter("Rotation", myTrans.rotation);
                Destroy(myTrans.gameObject);
            }
            else
            {
                myBatchScript.addParameter("Breite", myBreite);
                myBatchScript.addParameter("Hoehe", myHoehe);
                myBatchScript.addParameter("PositionFirst", myWuerfelScript.positionFirst);
                myBatchScript.addParameter("Rotation", myWandSchablone.transform.rotation);
            }
            myBatchScript.addParameter("senkrecht", myWuerfelScript.senkrecht);
            // The toggle exists only when the menu was built; replay uses bUmrastern instead.
            if (toggleUmrastern != null)
            {
                myBatchScript.addParameter("umrastern", toggleUmrastern.isOn);
            }
            else
            {
                myBatchScript.addParameter("umrastern", bUmrastern);
            }
            myBatchScript.addParameter("gerastert", myWuerfelScript.gerastert);
            myBatchScript.addParameter("Innenwand", bInnenwand);
            myBatchScript.addParameter("Wandart", myWandart);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(this.gameObject));
            myBatchScript.addParameter("IdBasis", iIdB);
            myBatchScript.addParameter("bOdd", myWuerfelScript.bOdd);
            myBatchScript.addParameter("bHalbsteinUnten", myWuerfelScript.bHalbsteinUnten);
            myBatchScript.addParameter("IdBauplatte", iBauplatteID);
        }
        // Link from this wall to its base, by the base's path.
        LLink myLinkGam = gameGefunden.GetComponent<LLink>();
        LLink myLinkTempG = this.transform.GetComponent<LLink>();

        if (myLinkTempG != null && myLinkGam != null)
        {
            string sWandDir = myBatchScript.getPfadname(gameGefunden);
            myLinkTempG.makeLink(sWandDir, lTyp.stehtAuf);
        }


        if (myTrans != null)
        {
            Destroy(myTrans.gameObject);
        }
        if (myWandSchablone != null)
        {
            Destroy(myWandSchablone);
        }
        if (!batch)
        {
            WandmenueLoeschen();
        }

        // Marks the wall finished; Start disables itself for instances where this is already set.
        isAngelaufen = true;

        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
       

        }
        myBatchScript.stepEnd();



    }

    /// <summary>
    /// Adds one cell to the width. The new scale is multiplied by korr45Act, which is 1 except at
    /// 45-degree yaws; checkBreite only clamps below 1.
    /// </summary>
    public void OnButtonBreitePlusPressed()
    {

        myWandSchablone.transform.localScale = new Vector3((myWandSchablone.transform.localScale.x + mRaster) * korr45Act, myWandSchablone.transform.localScale.y, myWandSchablone.transform.localScale.z);

        myBreite++;

        if (checkBreite(myBreite) == myBreite)
        {
            myWertBreite.text = myBreite.ToString();
        }
    }

    /// <summary>
    /// Clamps values below 1 to 1; larger values pass unchanged.
    /// </summary>
    private int checkBreite(int myBreiteTemp)
    {
        if (myBreiteTemp < 1)
        {
            return 1;
        }
        return myBreiteTemp;
    }

    /// <summary>
    /// Removes one cell while more than one remains.
    /// </summary>
    public void OnButtonBreiteMinusPressed()
    {
        if (myBreite > 1)
        {
            myWandSchablone.transform.localScale = new Vector3((myWandSchablone.transform.localScale.x - mRaster) * korr45Act, myWandSchablone.transform.localScale.y, myWandSchablone.transform.localScale.z);
            myBreite--;
            myWertBreite.text = myBreite.ToString();
        }
     }

    /// <summary>
    /// With the grid toggle on, the slider value snaps to the nearest multiple of 45: f1 is the
    /// offset to it, e.g. 70 gives (92.5 % 45) - 22.5 = -20 and 70 - (-20) = 90, while 50 gives 5
    /// and 45. At odd multiples of 45, where (r + 45) % 90 is 0 as for 45 or 135, the width is
    /// stretched by korr45 and b45 set; otherwise the factor is 1. Only the template's yaw changes.
    /// </summary>
    public void OnValueRotateChanged(float value)
    {

        fRotate = sliderScriptRotate.value;

        if (toggleRaster.isOn)
        {


            float f1 = (Mathf.Abs(fRotate) + 22.5f) % 45 - 22.5f;
            float f2;
            if (fRotate > 0)
            {
                f2 = fRotate - f1;
            }
            else
            {
                f2 = fRotate + f1;
            }
            fRotate = f2;
        }
        wertRotate.text = fRotate.ToString();
		if( (fRotate + 45) % 90 < 0.01f)
        {
            b45 = true;
            korr45Act = korr45;
            myWandSchablone.transform.localScale = new Vector3(myBreite * mRaster * korr45Act, myWandSchablone.transform.localScale.y, myWandSchablone.transform.localScale.z);
        }
        else
        {
            b45 = false;
            korr45Act = 1;
            myWandSchablone.transform.localScale = new Vector3(myBreite * mRaster * korr45Act, myWandSchablone.transform.localScale.y, myWandSchablone.transform.localScale.z);
        }


		myWandSchablone.transform.rotation = Quaternion.Euler(myWandSchablone.transform.rotation.eulerAngles.x, fRotate, myWandSchablone.transform.rotation.eulerAngles.z);


    }
    /// <summary>
    /// Applies a typed width. Ignored before the defaults are written and without a template; text
    /// that does not parse changes nothing. The current world width is compared with the new width
    /// times the cell size, so retyping the same value does nothing; values above 200 show a
    /// message but are still applied.
    /// </summary>
    public void OnValueBreiteChanged(string myText)
    {

        if (!bVorbesetzung)
        {

            return;
        }

        if (myWandSchablone == null)
        {

            return;
        }

        myBreiteAlt = Convert.ToInt32(myWandSchablone.transform.localScale.x);
        int iBreite;
        try
        {

            iBreite = Int32.Parse(myText + "\0");
        }
        catch
        {

            return;
        }


        int iFehler = checkBreite(iBreite);
        if (iFehler * mRaster != myBreiteAlt)
        {
            if (iFehler > 200)
            {
                myInactiveScript.MessageBox("Breite verfälscht");
            }
            myWertBreite.text = iFehler.ToString();
            myBreite = iFehler;
            myWandSchablone.transform.localScale = new Vector3(iFehler * mRaster * korr45Act, myWandSchablone.transform.localScale.y, myWandSchablone.transform.localScale.z);

        }
    }

    /// <summary>
    /// Applies a typed height and moves the template by half the change so its base stays. Example:
    /// 10 to 12 cells at mRaster 20 gives scale.y 240 and a move up of 2 x 20 / 2 = 20.
    /// </summary>
    public void OnValueHoeheChanged(string myText)
    {
        if (!bVorbesetzung)
        {
            return;
        }

        if (myWandSchablone == null)
        {
            return;
        }

        // Current height in cells from the template's scale, e.g. 200 / 20 = 10.
        myHoeheAlt = Convert.ToInt32(myWandSchablone.transform.localScale.y / mRaster);

        int iHoehe;

        try
        {
            iHoehe = Int32.Parse(myText);
        }
        catch
        {
            return;
        }
        int iFehler = checkHoehe(iHoehe);
        if (iFehler != myHoeheAlt)
        {
            myWertHoehe.text = iFehler.ToString();
            myHoehe = iFehler;
            myWandSchablone.transform.localScale = new Vector3(myWandSchablone.transform.localScale.x, iFehler * mRaster, myWandSchablone.transform.localScale.z);
            myWandSchablone.transform.position = myWandSchablone.transform.position + (iFehler - myHoeheAlt) * mRaster / 2f * Vector3.up;
        }
    }
    /// <summary>
    /// Clears the plate side flag this wall set, finding the plate again by pfadBauplatte. Nothing
    /// happens when no side was set; a missing plate throws inside the try and is ignored.
    /// </summary>
    private void bitsBodenplatteLoeschen()
    {
        if (myRichtung != HimmelsRichtung.none)
        {
            try
            {
                GameObject templateVorhanden = GameObject.Find(pfadBauplatte).gameObject;
                RasterObjekte.Bauplatte myBplatteVorhanden = templateVorhanden.GetComponent<RasterObjekte.Bauplatte>();
                switch (myRichtung)
                {
                    case HimmelsRichtung.Nord:
                        myBplatteVorhanden.bWandNord = false;
                        break;
                    case HimmelsRichtung.Ost:
                        myBplatteVorhanden.bWandOst = false;
                        break;
                    case HimmelsRichtung.Sued:
                        myBplatteVorhanden.bWandSued = false;
                        break;
                    case HimmelsRichtung.West:
                        myBplatteVorhanden.bWandWest = false;
                        break;
                    default:
                        myBplatteVorhanden.bWandNord = false;
                        myBplatteVorhanden.bWandOst = false;
                        myBplatteVorhanden.bWandSued = false;
                        myBplatteVorhanden.bWandWest = false;
                        break;
                }
            }
            catch
            {

            }
        }
    }



    /// <summary>
    /// Records a Fenster1 step under this wall's change. BeginnBatchChange opens the change and
    /// returns its id, or -1 and nothing is recorded; that id becomes the basis of the child step.
    /// The position is stored with getNegPos added, the rotation as is, then size, raster values
    /// and this wall's id as IDchanU.
    /// </summary>
    public void FensterEintragenBatch(GameObject myGame, float height, float width, float xRaster, float yRaster)
    {
        int iTemp = BeginnBatchChange();
        if (iTemp == -1)
        {
            return;
        }
        myBatchScript.setBasis(iTemp);
        myBatchScript.beginStep(myGame.name, 2, "Fenster1");
       
        myBatchScript.addParameter("Position", myGame.transform.position + myBatchScript.getNegPos());
        myBatchScript.addParameter("Rotation", myGame.transform.rotation);
        myBatchScript.addParameter("height", height);
        myBatchScript.addParameter("width", width);
        myBatchScript.addParameter("xRaster", xRaster);
        myBatchScript.addParameter("yRaster", yRaster);
        myBatchScript.addParameter("IDchanU", this.gameObject.GetComponent<iDscript>().iD);

    }
    /// <summary>
    /// Tuer1 counterpart of FensterEintragenBatch, without a vertical raster value.
    /// </summary>
    public void TuerEintragenBatch(GameObject myGame, float height, float width, float xRaster)
    {
        int iTemp = BeginnBatchChange();
        if (iTemp == -1)
        {
            return;
        }
        myBatchScript.setBasis(iTemp);
        myBatchScript.beginStep(myGame.name, 2, "Tuer1");
        
        myBatchScript.addParameter("Position", myGame.transform.position + myBatchScript.getNegPos());
        myBatchScript.addParameter("Rotation", myGame.transform.rotation);
        myBatchScript.addParameter("height", height);
        myBatchScript.addParameter("width", width);
        myBatchScript.addParameter("xRaster", xRaster);
        myBatchScript.addParameter("IDchanU", this.gameObject.GetComponent<iDscript>().iD);

    }

    /// <summary>
    /// Opens a batch change for this wall and returns its id. With an iDscript, iDChanAlt 0 means a
    /// first change based on iD and iDalt, otherwise the previous change id is chained; iD 0 shows
    /// a message and returns -1. Without an iDscript the wall is recorded as a new Wand
    /// modification, taking IDchanU from the current attributes, and bMod is set.
    /// </summary>
    private int BeginnBatchChange()
    {
        if (myBatchScript == null)
        {
            iniVar();
        }
        bGeaendert = false;
        bMod = false;
        iDChanAlt = 0;
        if (this.gameObject.GetComponent<iDscript>() != null)
        {


            iDChanAlt = this.gameObject.GetComponent<iDscript>().iDChanAlt;
            if (iDChanAlt == 0)
            {
                int iIdLocal = this.gameObject.GetComponent<iDscript>().iD;
                int iIdAlt = this.gameObject.GetComponent<iDscript>().iDalt;
                if (iIdLocal == 0)
                {
                    myInactiveScript.MessageBox("keine gültige Identifikation gefunden. Objekt: " + this.gameObject.name);
                    return -1;
                }
                else
                {
                    return myBatchScript.beginChan(iIdLocal, iIdAlt);
                }
            }
            else
            {
                return myBatchScript.beginChan(this.gameObject.GetComponent<iDscript>().iD, iDChanAlt);
            }
        }
        else
        {
            bMod = true;
            iDChanAlt = myBatchScript.getAttributInt("IDchanU");
            int iTemp = myBatchScript.beginMod(this.gameObject, 1, "Wand");
            myBatchScript.storeIDscript(this.gameObject, iTemp, iDChanAlt);
            return iTemp;
        }
    }


    /// <summary>
    /// Writes changed transform values and gravity into the batch data, compared with posAlt,
    /// rotAlt, scalAlt and bGravAlt. Each change either adds a parameter to the open step or chains
    /// a new change through changeParameter; scale components are stored in cells.
    /// </summary>
    private void EintraegeBatchDateiMachen()
    {
        bGeaendert = batchChange;
        iDscript myIDscript = this.gameObject.GetComponent<iDscript>();


        if (this.gameObject.transform.position != posAlt)
        {
            if (bGeaendert || iDChanAlt == 0)
            {

                // While bMod is set the first change opens a modification record and clears bMod,
                // so further changes add to that same record.
                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                    myIDscript = this.gameObject.GetComponent<iDscript>();
                    bMod = false;
                    myBatchScript.addParameter("Position", this.gameObject.transform.position + myBatchScript.getNegPos());
                }

                else
                {
                    iDChanAlt = myBatchScript.changeParameter("Position", this.gameObject.transform.position + myBatchScript.getNegPos(), myIDscript, myBatchScript.getAttributAltInt("ID"));
                    bGeaendert = true;
                }
            }
            else
            {
                myBatchScript.addParameter("Position", this.gameObject.transform.position + myBatchScript.getNegPos());
                bGeaendert = true;
            }
        }

        if (this.gameObject.transform.rotation != rotAlt)
        {
            if (bGeaendert || iDChanAlt == 0)
            {

                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                    myIDscript = this.gameObject.GetComponent<iDscript>();
                    bMod = false;
                }

                myBatchScript.addParameter("Rotation", this.gameObject.transform.rotation);
            }
            else
            {
                iDChanAlt = myBatchScript.changeParameter("Rotation", this.gameObject.transform.rotation, myIDscript, myBatchScript.getAttributAltInt("ID"));
                bGeaendert = true;
            }
        }

        if (this.gameObject.transform.localScale != scalAlt)
        {

            if (this.gameObject.transform.localScale.x != scalAlt.x)
            {
                if (bGeaendert || iDChanAlt == 0)
                {

                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                        myIDscript = this.gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }

                    // Scale in cells, e.g. x 400 at mRaster 20 is stored as 20.
                    myBatchScript.addParameter("Breite", this.gameObject.transform.localScale.x / mRaster);
                }
                else
                {
                    iDChanAlt = myBatchScript.changeParameter("Breite", this.gameObject.transform.localScale.x / mRaster, myIDscript, myBatchScript.getAttributAltInt("ID"));
                    bGeaendert = true;
                }
            }


            if (this.gameObject.transform.localScale.y != scalAlt.y)
            {
                if (bGeaendert || iDChanAlt == 0)
                {

                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                        myIDscript = this.gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }

                    myBatchScript.addParameter("Dicke", this.gameObject.transform.localScale.y / mRaster);

                }
                else
                {
                    iDChanAlt = myBatchScript.changeParameter("Dicke", this.gameObject.transform.localScale.y / mRaster, myIDscript, myBatchScript.getAttributAltInt("ID"));
                    bGeaendert = true;
                }
            }

            if (this.gameObject.transform.localScale.z != scalAlt.z)
            {
                if (bGeaendert || iDChanAlt == 0)
                {

                    if (bMod)
                    {
                        iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                        myIDscript = this.gameObject.GetComponent<iDscript>();
                        bMod = false;
                    }

                    myBatchScript.addParameter("Laenge", this.gameObject.transform.localScale.z / mRaster);

                }
                else
                {
                    iDChanAlt = myBatchScript.changeParameter("Laenge", this.gameObject.transform.localScale.z / mRaster, myIDscript, myBatchScript.getAttributAltInt("ID"));
                    bGeaendert = true;
                }
            }
        }

        if (bGrav != bGravAlt)
        {
            if (bGeaendert || iDChanAlt == 0)
            {
                if (bMod)
                {
                    iDChanAlt = myBatchScript.beginMod(this.gameObject, 1, "Bauplatte");
                    myIDscript = this.gameObject.GetComponent<iDscript>();
                    bMod = false;


                }

                myBatchScript.addParameter("Gravitation", bGrav);
            }
            else
            {
                iDChanAlt = myBatchScript.changeParameter("Gravitation", bGrav, myIDscript, myBatchScript.getAttributAltInt("ID"));
                bGeaendert = true;
            }
        }
    }
    public void BatchChange(bool bChan)
    {
        BatchChange(bChan,false, Vector3.zero);
    }
    /// <summary>
    /// Re-applies this wall's id through the Batch script with batch switched on only for the call;
    /// batchChange keeps bChan.
    /// </summary>
    public void BatchChange(bool bChan, bool bCopyU, Vector3 posDiffU)
    {
        batchChange = bChan;
        batch = true;
        iDscript myIdTemp = this.gameObject.GetComponent<iDscript>();
        bool bX = false;
        if (myBatchScript == null)
        {
            iniVar();
        }
        myBatchScript.setBasisChangedNeu(myIdTemp.iD, bCopy, false, ref bX);

        myBatchScript.stepEnd();

        batch = false;

    }



    public void OnExplosion(GameObject myGame, Vector3 posBombe)
    {
        OnExplosion(myGame, true, posBombe);
    }
    /// <summary>
    /// Breaks the wall at myGame. The LOD wall is removed first; if the blast hit the LOD itself,
    /// the cube nearest the bomb position by squared distance becomes the hit object. With fOn set
    /// it stops once the rigidbody counter exceeds its maximum. The wall's or its storey's
    /// rigidbody is removed, the hit part gets a mass 20 rigidbody, the rest follow after a delay,
    /// and outside a house the parts are watched until they rest.
    /// </summary>
    public void OnExplosion(GameObject myGame, bool fOn, Vector3 posBombe)
    {

        GameObject myGameWand = null;
        try
        {
            // Child name is WandRohbau plus the wall number: 'Wand7'.Substring(4) is '7', giving
            // 'WandRohbau7/LOD1Wand'; a missing child throws into the empty catch and leaves null.
            myGameWand = transform.Find("WandRohbau" + this.gameObject.name.Substring(4) + "/LOD1Wand").gameObject;
        }
        catch
        {

        }
        if (myGameWand != null)
        {
            UnSichtbar myUnSicht = myGameWand.GetComponent<UnSichtbar>();
            if (myUnSicht != null)
            {
                myUnSicht.abschalten();
            }
            Transform myTransLOD = myGameWand.transform.parent;
            if (myGame == myGameWand)
            {
                float fMinDist = Mathf.Infinity;
                Wuerfel2 myWuerfel2Min = null;
                for (int i3 = 0; i3 < myTransLOD.childCount; i3++)
                {
                    Wuerfel2 myWuerfel2Temp = myTransLOD.GetChild(i3).GetComponent<Wuerfel2>();
                    if (myWuerfel2Temp != null)
                    {
                        float fDistTemp = (myWuerfel2Temp.transform.position - posBombe).sqrMagnitude;
                        if (fDistTemp < fMinDist)
                        {
                            fMinDist = fDistTemp;
                            myWuerfel2Min = myWuerfel2Temp;
                        }
                    }
                }
                if (myWuerfel2Min == null)
                {
                    myInactiveScript.MessageBox("interner Fehler: Würfel nicht gefunden");
                    return;
                }
                else
                {
                    myGame = myWuerfel2Min.gameObject;
                }
            }
            Destroy(myGameWand);
        }

        if (myFlusssteuerung == null)
        {
            GameObject myFluss = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFluss.GetComponent<Flusssteuerung>();
        }
        // counterNewRigid and counterNewRigidMax in Flusssteuerung are shared by all objects;
        // every added rigidbody increments the counter and DestroyRigid decrements it.
        if (fOn && myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
        {
            return;
        }

        if (bHasRigid)
        {
            Destroy(this.gameObject.GetComponent<Rigidbody>());

        }
        else
        {
            // A wall in a storey, directly or one level deeper, drops that storey's single
            // rigidbody and sets its bRigidSp so the parts can move on their own.
            if (this.transform.parent != null && (this.transform.parent.name.Contains("Etage")))
            {
                Etage myOberEtage = this.transform.parent.gameObject.GetComponent<Etage>();
                myOberEtage.bRigidSp = true;
                if (myOberEtage.bHasRigid)
                {
                    Destroy(myOberEtage.gameObject.GetComponent<Rigidbody>());
                    myOberEtage.bHasRigid = false;

                }
            }
            else
            {
                if (this.transform.parent.parent != null && this.transform.parent.parent.name.Contains("Etage"))
                {
                    Etage myOberEtage = this.transform.parent.parent.gameObject.GetComponent<Etage>();
                    myOberEtage.bRigidSp = true;
                    if (myOberEtage.bHasRigid)
                    {
                        Destroy(myOberEtage.gameObject.GetComponent<Rigidbody>());
                        myOberEtage.bHasRigid = false;

                    }
                }
            }
        }


        bHasRigid = false;
        bRigidSp = true;



        // Only a part without a rigidbody gets one; a Wuerfel2 records it in its bHasRigid flag.
        if (myGame.GetComponent<Rigidbody>() == null)
        {
            Rigidbody myRigid1 = myGame.AddComponent<Rigidbody>();
            myRigid1.constraints = RigidbodyConstraints.None;
            myRigid1.useGravity = true;
            myRigid1.mass = 20;
            myRigid1.collisionDetectionMode = CollisionDetectionMode.Continuous;
            myFlusssteuerung.counterNewRigid++;
            Wuerfel2 dd = null;
            dd = myGame.GetComponent<Wuerfel2>();

            if (dd != null)
            {
                dd.bHasRigid = true;
            }

        }


        StartCoroutine(rigidsVerzoegert(myGame));
        if (!bIsInHaus)
        {
            StartUeberwachungExplosion();
        }
    }
    public void OnCollisionFlieger(GameObject myGame)
    {

    }

    /// <summary>
    /// Breakup for a flying object's collision, using its position as the blast point. Ignored
    /// while the rigidbody counter is above its maximum or Flusssteuerung is busy, and for
    /// colliders named with a Kugel prefix. After freeing the storey, its ceiling starts movement
    /// watching, the hit part's group gets light rigidbodies and the storey is notified.
    /// </summary>
    public void OnCollisionFlieger(Collision myCollision, GameObject myGame)
    {
        Vector3 posBombe = myCollision.collider.gameObject.transform.position;
        if (myFlusssteuerung == null)
        {
            GameObject myFluss = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFluss.GetComponent<Flusssteuerung>();
        }
        if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax || myFlusssteuerung.bFlusssteuerungBeschaeftigt)
        {
            return;
        }

        GameObject myGameWand = null;
        try
        {
            myGameWand = transform.Find("WandRohbau" + this.gameObject.name.Substring(4) + "/LOD1Wand").gameObject;
        }
        catch
        {

        }
        if (myCollision.transform.name.StartsWith("Kugel"))
        {
            return;

        }

        if (myGameWand != null)
        {
            UnSichtbar myUnSicht = myGameWand.GetComponent<UnSichtbar>();
            if (myUnSicht != null)
            {
                myUnSicht.abschalten();
            }
            Transform myTransLOD = myGameWand.transform.parent;
            if (myGame == myGameWand)
            {
                float fMinDist = Mathf.Infinity;
                Wuerfel2 myWuerfel2Min = null;
                for (int i = 0; i < myTransLOD.childCount; i++)
                {
                    Wuerfel2 myWuerfel2Temp = myTransLOD.GetChild(i).GetComponent<Wuerfel2>();
                    if (myWuerfel2Temp != null)
                    {
                        float fDistTemp = (myWuerfel2Temp.transform.position - posBombe).sqrMagnitude;
                        if (fDistTemp < fMinDist)
                        {
                            fMinDist = fDistTemp;
                            myWuerfel2Min = myWuerfel2Temp;
                        }
                    }
                }
                if (myWuerfel2Min == null)
                {
                    myInactiveScript.MessageBox("interner Fehler: Würfel nicht gefunden");
                    return;
                }
                else
                {
                    myGame = myWuerfel2Min.gameObject;
                }
            }
            Destroy(myGameWand);
        }
        Etage myEtageX = null;
        if (this.transform.parent != null && (this.transform.parent.name.Contains("Etage")))
        {
            myEtageX = this.transform.parent.gameObject.GetComponent<Etage>();
        }
        else
        {
            if (this.transform.parent.parent != null && this.transform.parent.parent.name.Contains("Etage"))
            {
                myEtageX = this.transform.parent.parent.gameObject.GetComponent<Etage>();
            }
        }

        if (bHasRigid)
        {

            Destroy(this.gameObject.GetComponent<Rigidbody>());
        }
        else
        {
            if (myEtageX != null)
            {
                myEtageX.bRigidSp = true;
                if (myEtageX.bHasRigid)
                {
                    Destroy(myEtageX.gameObject.GetComponent<Rigidbody>());
                    myEtageX.bHasRigid = false;
                }
            }
        }


        if (myEtageX != null)
        {
            // The storey's ceiling is the first child of 'Decke' plus its number: a Container
            // without rigidbodies starts BewegungUeberwachen, otherwise the Bauplatte there starts
            // it.
            Container myDecke = myEtageX.transform.Find("Decke" + myEtageX.EtagenNummer).GetChild(0).GetComponent<Container>();
            if (myDecke != null && !myDecke.bHasRigids)
            {

                //libst sich nicht lösen, da in Bewegungsüberwachung schon Objekt mit transform.global verankert wurde und nicht gelöst werden konnte vom Container
                StartCoroutine(myDecke.BewegungUeberwachen());

            }
            else
            {
                Bauplatte grundPlatte = myEtageX.transform.Find("Decke" + myEtageX.EtagenNummer).GetChild(0).GetComponent<Bauplatte>();
                if (grundPlatte != null)
                {
                    StartCoroutine(grundPlatte.BewegungUeberwachen());
                }
            }
        }
        bRigidSp = true;
        bHasRigid = false;
        bHasRigids = true;
        // Rigidbodies of mass 0.1 for everything two levels below the hit part's grandparent.
        AddRigids(myGame.transform.parent.parent.gameObject, 0.1f);







        if (myEtageX != null)
        {
            myEtageX.OnExplosion();
        }
        if (!bIsInHaus)
        {
            StartUeberwachungExplosion();
        }
    }

    /// <summary>
    /// Gives each grandchild of start without a rigidbody one of mass fMasse, drag 0.5 and
    /// continuous collision, counting it in counterNewRigid. LOD1Wand objects are destroyed,
    /// inactive ones activated and names containing Wuerfelstaub skipped. Wuerfel2, Tuer and
    /// Fenster get bHasRigid set; Tuer and Fenster also get OnCollisionEnter called and their
    /// BoxCollider enabled.
    /// </summary>
    void AddRigids(GameObject start, float fMasse)
    {

        for (int i = 0; i < start.transform.childCount; i++)
        {
            GameObject myWanddir2 = start.transform.GetChild(i).gameObject;
            for (int i1 = 0; i1 < myWanddir2.transform.childCount; i1++)
            {
                GameObject myWuerfelLocal = myWanddir2.transform.GetChild(i1).gameObject;
                if (myWuerfelLocal.name == "LOD1Wand")
                {
                    Destroy(myWuerfelLocal);
                    continue;
                }

                if (!myWuerfelLocal.activeSelf)
                {
                    myWuerfelLocal.SetActive(true);
                }

				if (!myWuerfelLocal.name.Contains("Wuerfelstaub"))
                { 
                
                    if (myWuerfelLocal.GetComponent<Rigidbody>() == null)
                    {
                        Wuerfel2 wuA = myWuerfelLocal.GetComponent<Wuerfel2>();
                        if (wuA == null)
                        {
                            Tuer myTuer = myWuerfelLocal.GetComponent<Tuer>();
                            if (myTuer == null)
                            {
                                Fenster myFenster = myWuerfelLocal.GetComponent<Fenster>();
                                if (myFenster != null)
                                {
                                    myFenster.bHasRigid = true;
                                    myFenster.OnCollisionEnter();
                                    myFenster.GetComponent<BoxCollider>().enabled = true;
                                }
                            }
                            else
                            {
                                myTuer.bHasRigid = true;
                                myTuer.OnCollisionEnter();
                                myTuer.GetComponent<BoxCollider>().enabled = true;
                            }
                        }
                        else
                        {
                            wuA.bHasRigid = true;
                        }
                        Rigidbody myRigid1 = myWuerfelLocal.AddComponent<Rigidbody>();
                        myRigid1.constraints = RigidbodyConstraints.None;
                        myRigid1.useGravity = true;
                        myRigid1.mass = fMasse;
                        myRigid1.drag = 0.5f;
                        myRigid1.collisionDetectionMode = CollisionDetectionMode.Continuous;
                        myFlusssteuerung.counterNewRigid++;
                    }
                }
            }
        }

    }
    /// <summary>
    /// After 1 second the rest of the hit part's group gets mass 2 rigidbodies; after 3 more
    /// seconds the storey holding the wall gets OnExplosion.
    /// </summary>
    IEnumerator rigidsVerzoegert(GameObject myGame)
    {
        yield return new WaitForSeconds(1f);
        if (myGame.transform.parent.gameObject != null)
        {
            AddRigids(myGame.transform.parent.parent.gameObject, 2f);
        }
        yield return new WaitForSeconds(3f);

        if (this.transform.parent != null && (this.transform.parent.name.Contains("Etage")))
        {
            Etage myOberEtage = this.transform.parent.gameObject.GetComponent<Etage>();
            myOberEtage.OnExplosion();

        }
        else
        {
            if (this.transform.parent.parent != null && this.transform.parent.parent.name.Contains("Etage"))
            {
                Etage myOberEtage = this.transform.parent.parent.gameObject.GetComponent<Etage>();
                myOberEtage.OnExplosion();
            }
        }
    }
    /// <summary>
    /// Impacts count only without edit lock or active batch, with an impulse of at least 100, and
    /// never from the camera. Ground-like colliders, Bauplatte1, Terrain or a fixed plate outside a
    /// house, break the wall apart; inside a house the storey's rigidbody goes first, lowering the
    /// counter, and the ceiling starts movement watching.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (myInactiveScript == null || myInactiveScript.getKollisionssperreWegenBearbeitung() || myBatchScript.bAktiv )
        {
            return;
        }

        if (collision.impulse.magnitude < 100)
        {
            return;
        }

        if (collision.transform.name == "Stillstandskamera")
        {
            return;
        }
        if (bIsInHaus && myHaus == null)
        {
            // The Haus is four parents up for a wall in a house and is cached on first use.
            myHaus = this.transform.parent.parent.parent.parent.GetComponent<Haus>();
        }
        Bauplatte boden = null;
        try
        {

            boden = collision.gameObject.GetComponent<Bauplatte>();
        }

        catch
        {

        }
        if (collision.gameObject.name == "Bauplatte1" || collision.gameObject.name == "Terrain" || (boden != null && boden.isFest && !boden.isInHaus))
        {

            if (bIsInHaus)
            {
                if (myFlusssteuerung == null)
                {
                    GameObject myFluss = GameObject.Find("InaktivierbareObjekte");
                    myFlusssteuerung = myFluss.GetComponent<Flusssteuerung>();
                }
                Etage myEtageX = null;
                if (this.transform.parent != null && (this.transform.parent.name.Contains("Etage")))
                {
                    myEtageX = this.transform.parent.gameObject.GetComponent<Etage>();
                }
                else
                {
                    if (this.transform.parent.parent != null && this.transform.parent.parent.name.Contains("Etage"))
                    {
                        myEtageX = this.transform.parent.parent.gameObject.GetComponent<Etage>();
                    }
                }

                if (!bHasRigid && myEtageX != null)
                {
                    myEtageX.bRigidSp = true;
                    if (myEtageX.bHasRigid)
                    {
                        Destroy(myEtageX.gameObject.GetComponent<Rigidbody>());
                        myEtageX.bHasRigid = false;
                        myFlusssteuerung.counterNewRigid--;
                    }
                }



                if (myEtageX != null)
                {
                    Container myDecke = myEtageX.transform.Find("Decke" + myEtageX.EtagenNummer).GetChild(0).GetComponent<Container>();
                    if (myDecke != null && !myDecke.bHasRigids)
                    {

                        //libst sich nicht lösen, da in Bewegungsüberwachung schon Objekt mit transform.global verankert wurde und nicht gelöst werden konnte vom Container
                        StartCoroutine(myDecke.BewegungUeberwachen());

                    }
                    else
                    {
                        Bauplatte grundPlatte = myEtageX.transform.Find("Decke" + myEtageX.EtagenNummer).GetChild(0).GetComponent<Bauplatte>();
                        if (grundPlatte != null)
                        {
                            StartCoroutine(grundPlatte.BewegungUeberwachen());
                        }
                    }
                }
            }
            WandZerlegen();




        }
    }

    /// <summary>
    /// Turns an intact wall into loose cubes once: removes the LOD, drops the wall's own rigidbody
    /// and calls setRigid. A counter above its maximum returns before bWandZerlegt is set, so a
    /// later call can try again.
    /// </summary>
    public void WandZerlegen()
    {
        if (bWandZerlegt)
        {
            return;
        }
        GameObject myGame = null;
        try
        {
            myGame = transform.Find("WandRohbau" + this.gameObject.name.Substring(4) + "/LOD1Wand").gameObject;
        }
        catch
        {

        }

        if (myGame != null)
        {
            UnSichtbar myUnSicht = myGame.GetComponent<UnSichtbar>();
            if (myUnSicht != null)
            {
                myUnSicht.abschalten();
            }
            Destroy(myGame);
        }
        if (myFlusssteuerung == null)
        {
            GameObject myFluss = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myFluss.GetComponent<Flusssteuerung>();
        }
        if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
        {
            return;
        }
        bHasRigid = false;
        bWandZerlegt = true;
        Destroy(this.gameObject.GetComponent<Rigidbody>());
        myFlusssteuerung.counterNewRigid--;
        setRigid();

         
    }

    /// <summary>
    /// Adds a mass 0.1 rigidbody to each Wuerfel2 under WandRohbau children and each Tuer and
    /// Fenster under Tueren and Fenster children whose bHasRigid is false, incrementing the counter
    /// for each. The maximum is checked only on entry, not per part.
    /// </summary>
    public void setRigid()
    {
        if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
        {
            return;
        }

        for (int i1 = 0; i1 < this.transform.childCount; i1++)
        {

            GameObject myGame1 = this.transform.GetChild(i1).gameObject;
            if (myGame1.name.Contains("WandRohbau"))
            {
                for (int i2 = 0; i2 < myGame1.transform.childCount; i2++)
                {

                    GameObject myGame2;
                    Wuerfel2 myWuerfel = null;
                    myGame2 = myGame1.transform.GetChild(i2).gameObject;
                    myWuerfel = myGame2.GetComponent<Wuerfel2>();
                    if (myWuerfel == null)
                    {
                        continue;
                    }

                    if (!myWuerfel.bHasRigid)
                    {
                        myWuerfel.bHasRigid = true;
                        myFlusssteuerung.counterNewRigid++;
                        Rigidbody myRigid1 = myWuerfel.gameObject.AddComponent<Rigidbody>();
                        myRigid1.constraints = RigidbodyConstraints.None;
                        myRigid1.useGravity = true;
                        myRigid1.collisionDetectionMode = CollisionDetectionMode.Continuous;
                        myRigid1.mass = 0.1f;

                    }
                }
            }
            else
            {
                if (myGame1.name == "Tueren")
                {
                    for (int i2 = 0; i2 < myGame1.transform.childCount; i2++)
                    {

                        GameObject myGame2;
                        Tuer tr1 = null;
                        myGame2 = myGame1.transform.GetChild(i2).gameObject;
                        tr1 = myGame2.GetComponent<Tuer>();
                        if (tr1 == null)
                        {
                            continue;
                        }

                        if (!tr1.bHasRigid)
                        {
                            tr1.bHasRigid = true;
                            myFlusssteuerung.counterNewRigid++;
                            Rigidbody myRigid1 = tr1.gameObject.AddComponent<Rigidbody>();
                            myRigid1.constraints = RigidbodyConstraints.None;
                            myRigid1.useGravity = true;
                            myRigid1.mass = 0.1f;
                            myRigid1.collisionDetectionMode = CollisionDetectionMode.Continuous;
                            tr1.gameObject.GetComponent<BoxCollider>().enabled = true;
                        }
                    }
                }
                else
                {
                    if (myGame1.name == "Fenster")
                    {
                        for (int i2 = 0; i2 < myGame1.transform.childCount; i2++)
                        {

                            GameObject myGame2;
                            Fenster fe1 = null;
                            myGame2 = myGame1.transform.GetChild(i2).gameObject;
                            fe1 = myGame2.GetComponent<Fenster>();
                            if (fe1 == null)
                            {
                                continue;
                            }

                            if (!fe1.bHasRigid)
                            {
                                fe1.bHasRigid = true;
                                myFlusssteuerung.counterNewRigid++;
                                Rigidbody myRigid1 = fe1.gameObject.AddComponent<Rigidbody>();
                                myRigid1.constraints = RigidbodyConstraints.None;
                                myRigid1.useGravity = true;
                                myRigid1.mass = 0.1f;
                                myRigid1.collisionDetectionMode = CollisionDetectionMode.Continuous;


                                fe1.gameObject.GetComponent<BoxCollider>().enabled = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame, then puts the edit panel 291 units right of the
    /// ObjektBedienung button.
    /// </summary>
    IEnumerator setPos()
    {

        yield return new WaitForEndOfFrame();

        myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonWandObjektG.GetComponent<RectTransform>().position + 291 * Vector3.right;
    }
    /// <summary>
    /// Same for the Fenster overview: 222 right and 138 down from the Fenster button.
    /// </summary>
    IEnumerator setPosFenster()
    {

        yield return new WaitForEndOfFrame();

        myMenueFensterUebersicht.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonFenster.gameObject.GetComponent<RectTransform>().position + 222 * Vector3.right - 138 * Vector3.up;
    }

    /// <summary>
    /// Tueren overview: 171 right and 139 down from the Tueren button.
    /// </summary>
    IEnumerator setPosTuer()
    {

        yield return new WaitForEndOfFrame();

        myMenueTuerenUebersicht.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonTueren.gameObject.GetComponent<RectTransform>().position + 171 * Vector3.right - 139 * Vector3.up;
    }




    /// <summary>
    /// The paint button toggles the paint submenu.
    /// </summary>
    public void OnButtonMalenPressed()
    {
        if (!bUntermenueMalenAktiviert)
        {
            UntermenueMalenEinhaengen();
        }
        else
        {
            UntermenueMalenAushaengen();
        }
    }

    /// <summary>
    /// Opens the paint submenu 90 units below the paint button; if that button's path is not found,
    /// the ObjektBedienung submenu is hooked again and the short path is used. It then wires the
    /// select button and initialises painting after a frame.
    /// </summary>
    private void UntermenueMalenEinhaengen()
    {
        myInactiveScript.activate("UntermenueAuswahlObjektBearbeiten");
        myUntermenueMalen = myInactiveScript.GetObject("UntermenueAuswahlObjektBearbeiten");

        GameObject myGameObjekt = myUntermenueMalen.transform.Find("VerschiebbarerBereich").gameObject;

        try
        {
            myGameObjekt.transform.position = myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - 90 * Vector3.up;
        }
        catch
        {
            UntermenueWandBearbeitenObjektEinhaengen();
            myGameObjekt.transform.position = myMenueWandBearbeiten.transform.Find("Verschiebebereich/ButtonMalen").gameObject.transform.position - 90 * Vector3.up;
        }
        StartCoroutine(myStillstandsScript.setPos(myUntermenueMalen.transform.Find("VerschiebbarerBereich").gameObject, myMenueWandBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - 90 * Vector3.up));

        if (myMalen == null)
        {
            myMalen = myStillstandskamera.GetComponent<malen>();
        }
        GameObject myGame = myUntermenueMalen.transform.Find("VerschiebbarerBereich/ButtonPSelektObj").gameObject;
        myMalen.myButtonBearbeitenG = myGame;
        StartCoroutine(setPosMalen());

        myButtonBearbeiten = myGame.GetComponent<Button>();
        myButtonBearbeiten.onClick.RemoveAllListeners();
        myButtonBearbeiten.onClick.AddListener(OnButtonBearbeitenPressed);
        bUntermenueMalenAktiviert = true;
    }
    private void UntermenueMalenAushaengen()
    {
        if (myUntermenueMalen != null)
        {
            if (myMalen == null)
            {
                myMalen = myStillstandskamera.GetComponent<malen>();
            }
            myMalen.mStop();
            myButtonBearbeiten.onClick.RemoveAllListeners();
            myButtonBearbeiten = null;
            myInactiveScript.deActivate("UntermenueAuswahlObjektBearbeiten");
            myUntermenueMalen = null;
            bUntermenueMalenAktiviert = false;
        }
    }
    /// <summary>
    /// Paints every child of the last WandRohbau child, but only after a colour was picked; then
    /// stops painting and closes the submenu.
    /// </summary>
    private void OnButtonBearbeitenPressed()
    {
        GameObject myWandDir = null;
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            if (this.gameObject.transform.GetChild(i).gameObject.name.Contains("WandRohbau"))
            {
                myWandDir = this.gameObject.transform.GetChild(i).gameObject;
            }
        }
        if (myMalen.mGetClicked())
        {


            for (int i1 = 0; i1 < myWandDir.transform.childCount; i1++)
            {
                myMalen.mMalenDirekt(myWandDir.transform.GetChild(i1).gameObject,batch);
            }
            myMalen.mStop();

            UntermenueMalenAushaengen();

        }
        else
        {
            myInactiveScript.MessageBox("Bitte erst Farbe klicken!");
        }
    }
    private IEnumerator setPosMalen()
    {
        yield return new WaitForEndOfFrame();
        myMalen.mInitialize();
   
    }
    /// <summary>
    /// Ground footprint of the built wall; myPos receives its first-cube position at y 0. Length is
    /// cell size times cube count, split into x and z by the direction, and a zero component is
    /// replaced by one cell. Example: fSize 20, 10 cubes along x gives (200, 20). At 45-degree yaw
    /// the result is multiplied by korr45.
    /// </summary>
    public Vector2 getSizeWand(ref Vector3 myPos)
    {
        Wuerfel myWuerfel = null;
        for (int i1 = 0; i1 < this.transform.childCount; i1++)
        {
            GameObject myGame1 = this.transform.GetChild(i1).gameObject;
            if (myGame1.name.Contains("WandRohbau"))
            {
                myWuerfel = myGame1.GetComponent<Wuerfel>();
                break;
            }
        }
        float fLaenge = myWuerfel.fSize * myWuerfel.numberCubes;
        myPos = myWuerfel.positionFirst;
        myPos.y = 0;

        Vector2 Ergebnis = new Vector2( Mathf.Abs(fLaenge * myWuerfel.richtungMauer.x), Mathf.Abs(fLaenge * myWuerfel.richtungMauer.y));
        if (b45)
        {
            Ergebnis *= korr45;
        }
        if (Ergebnis.x == 0)
        {
            Ergebnis.x = myWuerfel.fSize;
        }
        if (Ergebnis.y == 0)
        {
            Ergebnis.y = myWuerfel.fSize;
        }
        return Ergebnis;
    }
    /// <summary>
    /// Starts watching the parts for rest once per explosion. Existing entries are reset first, so
    /// a new blast restarts their checks; while a watch runs nothing else happens. Otherwise the
    /// wall registers with Inaktiv, collects its parts and starts ExplosionUeberwachen.
    /// </summary>
    public void StartUeberwachungExplosion()
    {

        if (myRigidList != null)
        {
            for (int i = 0; i < myRigidList.Count; i++)
            {
                myRigidList[i].bDeaktFremd = true;
                myRigidList[i].bRuhig = false;
                myRigidList[i].bDeaktEigen = false;
            }

        }

        if (bExplosionInWand)
        {
            return;
        }
        GameObject myInakt = GameObject.Find("InaktivierbareObjekte");

        if (myFlusssteuerung == null)
        {
            myFlusssteuerung = myInakt.GetComponent<Flusssteuerung>();
        }
        bExplosionInWand = true;
        myInakt.GetComponent<Inaktiv>().AddBewegungsUeberwachung(this.gameObject);
        myRigidList = new List<rigList>();
        CountRigid();

        StartCoroutine(ExplosionUeberwachen());


    }

    /// <summary>
    /// The list starts with the wall itself when it has a rigidbody, then each Wuerfel2, Tuer and
    /// Fenster below it at any depth.
    /// </summary>
    private void CountRigid()
    {
        if (bHasRigid)
        {

            myRigidCount = 1;
            rigList myRigTemp = new rigList();
            myRigTemp.myRig = this.gameObject;
            myRigidList.Add(myRigTemp);
        }
        else
        {
            myRigidCount = 0;
        }
        proceedLevelRigidCount(this.transform);
    }

    /// <summary>
    /// Depth-first: a child's descendants are added before the child itself.
    /// </summary>
    private void proceedLevelRigidCount(Transform myObjectStart)
    {

        for (int i = 0; i < myObjectStart.childCount; i++)
        {
            Transform myObjectTemp = myObjectStart.GetChild(i);
            if (myObjectTemp.childCount > 0)
            {
                proceedLevelRigidCount(myObjectTemp);

            }
            if (myObjectTemp.GetComponent<Wuerfel2>() != null)
            {
                myRigidCount++;
                rigList myRigTemp = new rigList();
                myRigTemp.myRig = myObjectTemp.gameObject;
                myRigidList.Add(myRigTemp);

            }
            else
            {
                if (myObjectTemp.GetComponent<Tuer>() != null)
                {
                    myRigidCount++;
                    rigList myRigTemp = new rigList();
                    myRigTemp.myRig = myObjectTemp.gameObject;
                    myRigidList.Add(myRigTemp);

                }
                else
                {
                    if (myObjectTemp.GetComponent<Fenster>() != null)
                    {
                        myRigidCount++;
                        rigList myRigTemp = new rigList();
                        myRigTemp.myRig = myObjectTemp.gameObject;
                        myRigidList.Add(myRigTemp);
                    }
                }
            }
        }
    }
    /// <summary>
    /// After 5 seconds, checks up to 200 entries per second. An entry without rigidbody is marked
    /// removed by others unless it removed it itself. Rigidbodies below y -5000 are destroyed.
    /// Otherwise speed and spin below 40 / mRaster², 0.1 at mRaster 20, on two checks in a row
    /// remove the rigidbody. Ends when a pass finds no rigidbody, then leaves movement watching.
    /// </summary>
    IEnumerator ExplosionUeberwachen()
    {

        yield return new WaitForSeconds(5f);
        bRigidActive = true;
        const int iAnz = 200;
        int iOffset = 0;
        bool bGefunden = false;

        while (bRigidActive)
        {
            yield return new WaitForSeconds(1f);

            // Window of the list: entries iOffset up to iOffset + 199, fewer at the end; e.g. 450
            // entries give windows at 0, 200 and 400.
            for (int i = 0; i < Mathf.Min(myRigidCount - iOffset, iAnz); i++)
            {
                if (myRigidList[i + iOffset].myRig == null)
                {
                    continue;
                }
                Rigidbody myRigidLoc = myRigidList[i + iOffset].myRig.GetComponent<Rigidbody>();

                if (myRigidLoc == null)
                {
                    if (!myRigidList[i + iOffset].bDeaktEigen)
                    {
                        myRigidList[i + iOffset].bDeaktFremd = true;
                        bGefunden = true;
                    }

                }
                else
                {

                    if (myRigidLoc.position.y < -5000f)
                    {
                        DestroyRigid(myRigidLoc);
                        if (myHaus != null && myHaus.myRigidList != null)
                        {
                            Haus.rigList rig1 = myHaus.myRigidList.Find(el => el.myRig == this.gameObject);
                            if (rig1 != null)
                            {
                                rig1.bDeaktSonst = true;
                            }
                        }
                    }


                    bGefunden = true;
                    // The first check after a blast only clears bDeaktFremd; calm checks start one
                    // second later.
                    if (myRigidList[i + iOffset].bDeaktFremd)
                    {
                        myRigidList[i + iOffset].bDeaktFremd = false;
                    }
                    else
                    {
                        Wand myWandTemp = myRigidList[i + iOffset].myRig.GetComponent<Wand>();

                        if (myRigidLoc.velocity.sqrMagnitude < 40.0f / (mRaster * mRaster))
                        {
                            if (myRigidLoc.angularVelocity.sqrMagnitude < 40.0f / (mRaster * mRaster))
                            {
                                if (myRigidList[i + iOffset].bRuhig)
                                {
                                    DestroyRigid(myRigidLoc);
                                    myRigidList[i + iOffset].bDeaktEigen = true;
                                    if (myFlusssteuerung.counterNewRigid > 0)
                                    {
                                        myFlusssteuerung.counterNewRigid--;
                                    }
                                }
                                else
                                {
                                    myRigidList[i + iOffset].bRuhig = true;
                                }
                            }
                        }
                    }
                }
            }
            // Stops once the window has reached the list end and no rigidbody was seen in the
            // whole pass; bGefunden is reset only when the offset wraps to 0.
            if (!bGefunden && iOffset > myRigidCount - iAnz)
            {
                bRigidActive = false;
                bExplosionInWand = false;
                break;
            }
          
                iOffset += iAnz;
            if (iOffset > myRigidCount)
            {
                iOffset = 0;
                bGefunden = false;
            }

        }
        myInactiveScript.RemoveBewegungsUeberwachung(this.gameObject);
    }

    /// <summary>
    /// Clears the owner's bHasRigid flag so setRigid or AddRigids may add a rigidbody again,
    /// destroys this one and lowers the counter, never below 0.
    /// </summary>
    private void DestroyRigid(Rigidbody myRigid)
    {
        Wuerfel2 myWue2 = myRigid.GetComponent<Wuerfel2>();
        if (myWue2 != null)
        {
            myWue2.bHasRigid = false;
        }
        else
        {
            Tuer myTuer = myRigid.GetComponent<Tuer>();
            if (myTuer != null)
            {
                myTuer.bHasRigid = false;
            }
            else
            {
                Fenster myFenster = myRigid.GetComponent<Fenster>();
                if (myFenster != null)
                {
                    myFenster.bHasRigid = false;
                }
            }
        }


        Destroy(myRigid);
        if (myFlusssteuerung.counterNewRigid > 0)
        {
            myFlusssteuerung.counterNewRigid--;
        }
    }

    /// <summary>
    /// Reaction to the floor falling away, once per wall. A wall in a storey passes it to that
    /// storey's Etage and stops; otherwise it breaks apart and starts rest watching.
    /// </summary>
    public void BodenFaellt()
    {

        if (bIsInHaus && myHaus == null)
        {
            myHaus = this.transform.parent.parent.parent.parent.GetComponent<Haus>();
        }
        if (bBodenFaellt)
        {
            return;
        }

        bBodenFaellt = true;

        if (this.transform.parent != null && (this.transform.parent.name.Contains("Etage")))
        {
            this.transform.parent.gameObject.GetComponent<Etage>().BodenFaellt();
            return;


        }
        else
        {
            if (this.transform.parent.parent != null && this.transform.parent.parent.name.Contains("Etage"))
            {
                this.transform.parent.parent.gameObject.GetComponent<Etage>().BodenFaellt();
                return;

            }
        }
        WandZerlegen();
        StartUeberwachungExplosion();


    }
    /// <summary>
    /// Public way to fill the scene references through iniVar.
    /// </summary>
    public void setVarEbeneKopieren()
    {

        iniVar();
    }
				


}
