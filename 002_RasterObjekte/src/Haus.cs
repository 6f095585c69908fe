/*
 * Lets the user edit one house object through the "MenueHausBearbeiten" menu, records each edit as
 * a step in the Batch script, and replays recorded steps back onto the house. bearbeitenStarten
 * looks up the scene helpers and snapshots position, rotation and the door, window and gravity
 * flags. The handlers wired in MenueHausBearbeitenAufblenden then move, rotate, copy or open and
 * close parts, carry linked Kugelgenerator objects along, and set an edit lock. Closing the menu
 * runs bearbeitenBeenden, whose BatchEintragen compares the current state with the snapshot, while
 * BatchChange goes the other way by reading stored parameters from Batch and applying them.
 * Separately, StartUeberwachungExplosion lists the house's rigidbodies, ExplosionUeberwachen
 * removes them once they settle, and Unsichtbar then periodically shows or hides children based on
 * camera distance and the roof renderers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Holds the editing, replay and rigidbody-monitoring state of one house; the public door, window
/// and gravity flags are paired with Alt copies so BatchEintragen can tell which of them changed
/// since the last snapshot.
/// </summary>
public class Haus : MonoBehaviour
{
	public string hausTyp;
	public int myDachNummer;
	public int myEtagenNummer;
    
    public ObjektBedienung myObjektBedienung;
    public GameObject myHausButton;
	/// <summary>
	/// When true, bearbeitenStarten, bearbeitenBeenden and bearbeitenAbbrechen leave the menu
	/// alone, and KopieAnpassen skips the downward sweep that sets the copy's height.
	/// </summary>
	public bool batch;
	public int iDalt;
	/// <summary>
	/// Current states written by FensterAufZu, TuerenAufZu and the gravity toggle; BatchEintragen
	/// records each one that differs from its Alt copy.
	/// </summary>
	public bool bFensterAuf;
	public bool bTuerenAuf;
    public bool bGravEin;
    /// <summary>
    /// Set from bCopyU at the start of BatchChange and reset at its end, so BatchEintragen sees
    /// true only while a copy is being replayed; bearbeitenBeenden skips recording while it is
    /// true.
    /// </summary>
    public bool bCopy;
    public float hoehe;
    public bool bHausbauLaeuft;
    /// <summary>
    /// Per-rigidbody bookkeeping for ExplosionUeberwachen: bRuhig is set after an entry has been
    /// inspected once, bDeaktEigen once this class has removed the Rigidbody, and bDeaktFluss while
    /// the object is in the Flusssteuerung disabled list.
    /// </summary>
    public class rigList
    {
        public GameObject myRig;
        public bool bRuhig;
        public bool bKontakt;
        public bool bDeaktEigen;
        public bool bDeaktSonst;
        public bool bDeaktFluss;
        public rigList()
        {
            myRig = null;
            bRuhig = false;
            bKontakt = false;
            bDeaktEigen = false;
            bDeaktSonst = false;
            bDeaktFluss = false;
        }
    }
    private GameObject myInactive;
	private Inaktiv myInactiveScript;
	private Batch myBatchScript;
    private RasterObjekte.Raster myRasterScript;
    private GameObject myVorlagen;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandsScript;
    private GameObject myInstObj;
    /// <summary>
    /// Yaw in degrees shown in the rotate panel; the Winkel buttons move it in steps of 22.5 and
    /// wrap it back into the 0 to 360 range.
    /// </summary>
    private float winkelWert;
    /// <summary>
    /// Step length for moves, copy distance and copy nudges; it starts at 2 and takes a value from
    /// zulRaster only after the first Raster button press.
    /// </summary>
    private float fRaster = 2f;
    /// <summary>
    /// Filled from Raster.GetRasterArray in bearbeitenStarten and read through myRasterIndex.
    /// </summary>
    private int[] zulRaster;
    /// <summary>
    /// Index into zulRaster; the Raster buttons step it and wrap around at both ends of the array.
    /// </summary>
    private int myRasterIndex = 3;
    /// <summary>
    /// Set by BearbeitungsssperreSetzen when a handler changes the house and cleared in
    /// bearbeitenBeenden; while set, bearbeitenAbbrechen keeps the menu open.
    /// </summary>
    private bool bBearbeitungsSperre;
    /// <summary>
    /// Snapshots taken in bearbeitenStarten and BatchChange; BatchEintragen compares the live flags
    /// against them.
    /// </summary>
    public bool bFensterAufAlt;
    public bool bTuerenAufAlt;
    public bool bGravEinAlt;
    /// <summary>
    /// Position and rotation at the last snapshot; BatchEintragen records a new value only if it
    /// differs from these and the matching bChange flag is set.
    /// </summary>
    private Vector3 posAlt = Vector3.zero;
    private Quaternion rotAlt = Quaternion.identity;
    /// <summary>
    /// Set by the move and rotate handlers and by replayed position or rotation in BatchChange,
    /// which also clears them at its start.
    /// </summary>
    private bool bChangePos;
    private bool bChangeRot;
    private Button myButtonMenueSchliessen;
    private Button myButtonHausLoeschen;
    private Button myButtonHilfe;
    private Toggle myToggleGravitationEin;
    private Toggle myToggleAussenanstrich;
    private Toggle myToggleVerschieben;
    private Toggle myToggleDrehen;
    private Toggle myToggleKopieren;
    private Toggle myToggleTueren;
    private Toggle myToggleFenster;
    private Button myButtonWeiss;
    private Button myButtonSchwarz;
    private Button myButtonBunt;
    private Button myButtonRot;
    private Button myButtonBlau;
    private Button myButtonRosa;
    private Button myButtonGelb;
    private Button myButtonGruen;
    private Button myButtonHolz;
    private Button myButtonStein;
    private Button myButtonGras;
    private Button myButtonStreichen;
    private Button myButtonVerschiebenNord;
    private Button myButtonVerschiebenSued;
    private Button myButtonVerschiebenOst;
    private Button myButtonVerschiebenWest;
    private Button myButtonRasterPlus;
    private Button myButtonRasterMinus;
    private Text myTextRasterWert;
    private Button myButtonWinkelPlus;
    private Button myButtonWinkelMinus;
    private Text myTextWertWinkel;
    private Toggle myToggleNord;
    private Toggle myToggleSued;
    private Toggle myToggleOst;
    private Toggle myToggleWest;
    private Toggle myToggleNordOst;
    private Toggle myToggleNordWest;
    private Toggle myToggleSuedOst;
    private Toggle myToggleSuedWest;
    private Button myButtonKopieren;
    private Button myButtonFertig;
    private Button myButtonAbbrechen;
    private Button myButtonAbstandPlus;
    private Button myButtonAbstandMinus;
    private Text myTextWertAbstand;
    private Text myTextMenueSchliessen;
    private Toggle myToggleTuerenAuf;
    private Toggle myToggleFensterAuf;
    private GameObject myMenueHaus;
    private GameObject myToggleAussenanstrichG;
    private GameObject myGruppeAussenanstrich;
    private GameObject myToggleVerschiebenG;
    private GameObject myGruppeVerschieben;
    private GameObject myToggleDrehenG;
    private GameObject myGruppeDrehen;
    private GameObject myToggleKopierenG;
    private GameObject myGruppeKopieren;
    private GameObject myToggleTuerenG;
    private GameObject myGruppeTueren;
    private GameObject myToggleFensterG;
    private GameObject myGruppeFenster;
    private GameObject myUntermenueRaster;
    /// <summary>
    /// Parent of the Kugelgenerator objects. It is found lazily in KugelgeneratorFinden, and
    /// KugelgeneratorMitdrehen reparents generators to it, so it must have been found by then.
    /// </summary>
    private Transform myDirKG;
    private bool bWaitDrehen;
    /// <summary>
    /// When true, the pivot objects made in KugelgeneratorMitdrehen are left in the scene instead
    /// of being destroyed.
    /// </summary>
    private bool bDebug;
    /// <summary>
    /// Scan state shared between calls of KugelgeneratorFinden: kKorr counts a generator's links of
    /// other types, and kAct is the offset added to j while scanning its link list.
    /// </summary>
    private int kAct;
    private int kKorr = -1;
    /// <summary>
    /// The uncommitted copy created by OnButtonKopierenPressed; KopierenAufraeumen destroys it and
    /// KopieAnpassen consumes it.
    /// </summary>
    private GameObject myHausTemp;
    /// <summary>
    /// Set by FertigWeiter once a copy has been committed; while false, bearbeitenBeenden discards
    /// any pending copy.
    /// </summary>
    private bool bKopieFertig;
    /// <summary>
    /// Extra distance added to the fixed 100-unit copy offset, changed in steps of fRaster and kept
    /// from going below zero by the minus button.
    /// </summary>
    private float fAbstand;
    private RaycastHit[] hitInfo;
    /// <summary>
    /// Plates found below a copy during the sweep in KopieAnpassen are added here.
    /// </summary>
    private ArrayList myBauplattenGefunden = new ArrayList();
    private Vector3 myPosDiff;
    /// <summary>
    /// Gate that keeps BatchChangeDelayed to a single pending delBatchChange at a time.
    /// </summary>
    private bool bStopC;
    /// <summary>
    /// Set when KugelgeneratorMitdrehen has run through all generators; waitForDrehen polls it
    /// before ending the batch step.
    /// </summary>
    private bool bDrehenFertig;
    /// <summary>
    /// True while ExplosionUeberwachen runs, so StartUeberwachungExplosion does not start a second
    /// one.
    /// </summary>
    private bool bExplosionInHaus;
    private Flusssteuerung myFlusssteuerung;
    /// <summary>
    /// Number of entries added to myRigidList by proceedLevelRigidCount; ExplosionUeberwachen uses
    /// it as the list length.
    /// </summary>
    private int myRigidCount;
    public List<rigList> myRigidList;
    private bool bRigidActive;
    /// <summary>
    /// Inspection budget for one pass of ExplosionUeberwachen; it is decremented for each Rigidbody
    /// inspected and decides how long the loop waits before the next pass.
    /// </summary>
    private int iGefunden;
    /// <summary>
    /// Loop condition of Unsichtbar; it is set when ExplosionUeberwachen finishes.
    /// </summary>
    private bool bUnsichtbarAktiv;
    private Renderer[] myRenderers;

    /// <summary>
    /// Public wrappers used by the door and window toggles; they also set the stored flag that
    /// BatchEintragen compares.
    /// </summary>
    public void TuerenAuf()
	{
		TuerenAufZu(true);
	}

	public void TuerenZu()
	{
		TuerenAufZu(false);
	}


	/// <summary>
	/// Sets bTuerenAuf and calls Tuer.TuerAufZu on every child of each "Tueren" folder under
	/// Etagen/&lt;floor&gt;/Waende/&lt;wall&gt;, so every floor needs a "Waende" child and every
	/// wall a "Tueren" child, or Find returns null and the loop throws.
	/// </summary>
	private void TuerenAufZu(bool bAuf)
	{
		bTuerenAuf = bAuf;
		// The flag is stored before the walk, so it is already changed if a missing child stops
		// the walk partway.
		Transform tDirEtagen = transform.Find("Etagen");
		for (int i = 0; i < tDirEtagen.childCount; i++)
		{

			Transform tDirWaende = tDirEtagen.GetChild(i).Find("Waende");

			for (int j = 0; j < tDirWaende.childCount; j++)
			{

				Transform tDirTueren = tDirWaende.GetChild(j).Find("Tueren");

				for (int k = 0; k < tDirTueren.childCount; k++)
				{

					// Each child of a Tueren folder must carry a Tuer component.
					tDirTueren.GetChild(k).gameObject.GetComponent<Tuer>().TuerAufZu(bAuf);
				}                
			}			
		}
	}

	public void FensterAuf()
	{
		FensterAufZu(true);
	}

	public void FensterZu()
	{
		FensterAufZu(false);
	}

	/// <summary>
	/// Same walk as TuerenAufZu, but over "Fenster" folders, calling Fenster.FensterAufZu on each
	/// child.
	/// </summary>
	private void FensterAufZu(bool bAuf)
	{
		bFensterAuf = bAuf;
		Transform tDirEtagen = transform.Find("Etagen");
		for (int i = 0; i < tDirEtagen.childCount; i++)
		{

			Transform tDirWaende = tDirEtagen.GetChild(i).Find("Waende");

			for (int j = 0; j < tDirWaende.childCount; j++)
			{

				Transform tDirFenster = tDirWaende.GetChild(j).Find("Fenster");

				for (int k = 0; k < tDirFenster.childCount; k++)
				{

                    tDirFenster.GetChild(k).gameObject.GetComponent<Fenster>().FensterAufZu(bAuf);
				}                
			}
		}
	}

    /// <summary>
    /// Entry point for editing. It looks up the scene helpers that almost every other method relies
    /// on, so handlers and BatchEintragen need it to have run first.
    /// </summary>
    public void bearbeitenStarten()
    {
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");
        myRasterScript = myStillstandskamera.GetComponent<RasterObjekte.Raster>();
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        // The grid values cached here are what the Raster buttons cycle through.
        zulRaster = myRasterScript.GetRasterArray();
		// In batch mode no menu is built, so none of the UI fields are set.
		if (!batch)
		{
            MenueHausBearbeitenAufblenden();
		}
		// Snapshot of the state before editing; BatchEintragen later records only the properties
		// that differ from it.
		posAlt = transform.position;
        rotAlt = transform.rotation;
        bFensterAufAlt = bFensterAuf;
        bTuerenAufAlt = bTuerenAuf;
        bGravEinAlt = bGravEin;
    }

    /// <summary>
    /// Ends an editing session: drops an uncommitted copy, records the edits unless a copy is being
    /// replayed, resets the copy buttons and removes the menu.
    /// </summary>
    private void bearbeitenBeenden()
    {
        // A copy made but not confirmed with Fertig is destroyed here rather than left in the Temp
        // folder.
        if (!bKopieFertig)
        {
            KopierenAufraeumen();
        }        
		if (!bCopy)
		{
			// iDX 0 is passed on to Batch.beginChan as its third argument.
			BatchEintragen(0);
		}        
        // The null checks cover calls after MenueHausBearbeitenLoeschen has already cleared these
        // references.
        if (myButtonAbbrechen != null)
        {
            myButtonAbbrechen.interactable = false;
        }
        if (myButtonFertig != null)
        {
            myButtonFertig.interactable = false;
        }
        if (myButtonKopieren != null)
        {
            myButtonKopieren.interactable = true;
        }
		if (!batch)
		{
            MenueHausBearbeitenLoeschen();
		}
        // Clearing the lock lets a later bearbeitenAbbrechen close the menu without the message.
        bBearbeitungsSperre = false;
    }

	/// <summary>
	/// Closes the menu only when no edit has set the lock; otherwise a non-internal call shows a
	/// message telling the user to close the old menu first and leaves it open.
	/// </summary>
	public void bearbeitenAbbrechen(bool bIntern)
	{
		if (!batch)
		{
			if (bBearbeitungsSperre == false)
			{
				MenueHausBearbeitenLoeschen();
			}
			else
			{
				if (!bIntern)
				{
					myInactiveScript.MessageBox("Bitte erst altes Menü \"Haus bearbeiten\" schließen!");
				}                
            }		
		}
	}

	/// <summary>
	/// Activates the menu and wires each control found by its path under
	/// "VerschiebbarerBereichHaus"; a path missing from the hierarchy makes Find return null and
	/// the following .gameObject throws.
	/// </summary>
	private void MenueHausBearbeitenAufblenden()
    {
        myInactiveScript.activate("MenueHausBearbeiten");
        myMenueHaus = myInactiveScript.GetObject("MenueHausBearbeiten");
        GameObject gButtonMenueSchliessen = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ButtonFertig").gameObject;
        myButtonMenueSchliessen = gButtonMenueSchliessen.GetComponent<Button>();
        // Listeners are added on every call; MenueHausBearbeitenLoeschen removes them with
        // RemoveAllListeners, so handlers do not pile up across sessions.
        myButtonMenueSchliessen.onClick.AddListener(OnButtonMenueSchliessenPressed);
        myTextMenueSchliessen = myButtonMenueSchliessen.transform.Find("Text").gameObject.GetComponent<Text>();        
        myTextMenueSchliessen.text = "Menü schließen";
        GameObject gButtonHausLoeschen = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ButtonAllesLoeschen").gameObject;
        myButtonHausLoeschen = gButtonHausLoeschen.GetComponent<Button>();
        myButtonHausLoeschen.onClick.AddListener(OnButtonHausLoeschenPressed);
        GameObject gButtonHilfe = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ButtonHelp").gameObject;
        myButtonHilfe = gButtonHilfe.GetComponent<Button>();
        myButtonHilfe.onClick.AddListener(OnButtonHilfePressed);
        GameObject gToggleGravitationEin = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeGraviation/ToggleGravEin").gameObject;
        myToggleGravitationEin = gToggleGravitationEin.GetComponent<Toggle>();
        // The toggle lambdas ignore the passed value, and each handler reads isOn from its own
        // field instead.
        myToggleGravitationEin.onValueChanged.AddListener((bool a) => { OnToggleGravitationEinChanged(); });
        myToggleAussenanstrichG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleAussenAnstrich").gameObject;
        myGruppeAussenanstrich = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeAussenanstrich").gameObject;
        myToggleAussenanstrich = myToggleAussenanstrichG.GetComponent<Toggle>();
        myToggleAussenanstrich.onValueChanged.AddListener((bool a) => { OnToggleAussenanstrichChanged(); });
        myToggleVerschiebenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleVerschieben").gameObject;
        myGruppeVerschieben = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeVerschieben").gameObject;
        myToggleVerschieben = myToggleVerschiebenG.GetComponent<Toggle>();
        myToggleVerschieben.onValueChanged.AddListener((bool a) => { OnToggleVerschiebenChanged(); });
        myToggleDrehenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleDrehen").gameObject;
        myGruppeDrehen = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeDrehen").gameObject;
        myToggleDrehen = myToggleDrehenG.GetComponent<Toggle>();
        myToggleDrehen.onValueChanged.AddListener((bool a) => { OnToggleDrehenChanged(); });
        myToggleKopierenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleKopieren").gameObject;
        myGruppeKopieren = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren").gameObject;
        myToggleKopieren = myToggleKopierenG.GetComponent<Toggle>();
        myToggleKopieren.onValueChanged.AddListener((bool a) => { OnToggleKopierenChanged(); });
        myToggleTuerenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleTueren").gameObject;
        myGruppeTueren = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeTueren").gameObject;
        myToggleTueren = myToggleTuerenG.GetComponent<Toggle>();
        myToggleTueren.onValueChanged.AddListener((bool a) => { OnToggleTuerenChanged(); });
        myToggleFensterG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/ToggleGruppeAuswahl/ToggleFenster").gameObject;
        myGruppeFenster = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeFenster").gameObject;
        myToggleFenster = myToggleFensterG.GetComponent<Toggle>();
        myToggleFenster.onValueChanged.AddListener((bool a) => { OnToggleFensterChanged(); });
        myUntermenueRaster = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/UntermenueRaster").gameObject;
        GameObject gButtonVerschiebenNord = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenNord").gameObject;
        myButtonVerschiebenNord = gButtonVerschiebenNord.GetComponent<Button>();
        myButtonVerschiebenNord.onClick.AddListener(OnButtonVerschiebenNordPressed);
        GameObject bButtonVerschiebenSued = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenSued").gameObject;
        myButtonVerschiebenSued = bButtonVerschiebenSued.GetComponent<Button>();
        myButtonVerschiebenSued.onClick.AddListener(OnButtonVerschiebenSuedPressed);
        GameObject gButtonVerschiebenOst = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenOst").gameObject;
        myButtonVerschiebenOst = gButtonVerschiebenOst.GetComponent<Button>();
        myButtonVerschiebenOst.onClick.AddListener(OnButtonVerschiebenOstPressed);
        GameObject gButtonVerschiebenWest = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenWest").gameObject;
        myButtonVerschiebenWest = gButtonVerschiebenWest.GetComponent<Button>();
        myButtonVerschiebenWest.onClick.AddListener(OnButtonVerschiebenWestPressed);
        GameObject gButtonRasterPlus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject;
        myButtonRasterPlus = gButtonRasterPlus.GetComponent<Button>();
        myButtonRasterPlus.onClick.AddListener(OnButtonRasterPlusPressed);
        GameObject gButtonRasterMinus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject;
        myButtonRasterMinus = gButtonRasterMinus.GetComponent<Button>();
        myButtonRasterMinus.onClick.AddListener(OnButtonRasterMinusPressed);
        GameObject gTextRasterWert = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject;
        myTextRasterWert = gTextRasterWert.GetComponent<Text>();
        // Shows the current step length, which is 2 until a Raster button is pressed.
        myTextRasterWert.text = fRaster.ToString();
        GameObject gButtonWinkelPlus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeDrehen/VBGruppeDrehen/ButtonWinkel+").gameObject;
        myButtonWinkelPlus = gButtonWinkelPlus.GetComponent<Button>();
        myButtonWinkelPlus.onClick.AddListener(OnButtonWinkelPlusPressed);
        GameObject gButtonWinkelMinus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeDrehen/VBGruppeDrehen/ButtonWinkel-").gameObject;
        myButtonWinkelMinus = gButtonWinkelMinus.GetComponent<Button>();
        myButtonWinkelMinus.onClick.AddListener(OnButtonWinkelMinusPressed);
        GameObject gTextWertWinkel = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeDrehen/VBGruppeDrehen/RasterPanel/WertWinkel").gameObject;
        myTextWertWinkel = gTextWertWinkel.GetComponent<Text>();
        // Rounds the yaw up to the next half degree after a small tolerance: for y = 44.7, 89.4 -
        // 0.01 = 89.39 rounds up to 90, giving 45, and for y = 90.0, 179.99 rounds up to 180,
        // giving 90.
        winkelWert = Mathf.CeilToInt(transform.rotation.eulerAngles.y * 2f - 0.01f) / 2f;
        myTextWertWinkel.text = winkelWert.ToString();
        GameObject gToggleTuerenAuf = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeTueren/TuerenAufZu/ToggleTuerenAuf").gameObject;
        myToggleTuerenAuf = gToggleTuerenAuf.GetComponent<Toggle>();
        myToggleTuerenAuf.onValueChanged.AddListener((bool a) => { OnToggleTuerenAufChanged(); });
        GameObject gToggleFensterAuf = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeFenster/FensterAufZu/ToggleFensterAuf").gameObject;
        myToggleFensterAuf = gToggleFensterAuf.GetComponent<Toggle>();
        myToggleFensterAuf.onValueChanged.AddListener((bool a) => { OnToggleFensterAufChanged(); });
        GameObject gButtonKopieren = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/ButtonKopieren").gameObject;
        myButtonKopieren = gButtonKopieren.GetComponent<Button>();
        myButtonKopieren.onClick.AddListener(OnButtonKopierenPressed);
        GameObject gButtonFertig = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/ButtonFertig").gameObject;
        myButtonFertig = gButtonFertig.GetComponent<Button>();
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
        GameObject gButtonAbbrechen = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/ButtonAbbrechen").gameObject;
        myButtonAbbrechen = gButtonAbbrechen.GetComponent<Button>();
        myButtonAbbrechen.onClick.AddListener(OnButtonAbbrechenPressed);
        GameObject gButtonAbstandPlus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+").gameObject;
        myButtonAbstandPlus = gButtonAbstandPlus.GetComponent<Button>();
        myButtonAbstandPlus.onClick.AddListener(OnButtonAbstandPlusPressed);
        GameObject gButtonAbstandMinus = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-").gameObject;
        myButtonAbstandMinus = gButtonAbstandMinus.GetComponent<Button>();
        myButtonAbstandMinus.onClick.AddListener(OnButtonAbstandMinusPressed);
        GameObject gToggleNord = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleNord").gameObject;
        myToggleNord = gToggleNord.GetComponent<Toggle>();
        myToggleNord.onValueChanged.AddListener((bool a) => { OnToggleNordPressed(); });
        GameObject gToggleSued = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleSued").gameObject;
        myToggleSued = gToggleSued.GetComponent<Toggle>();
        myToggleSued.onValueChanged.AddListener((bool a) => { OnToggleSuedPressed(); });
        GameObject gToggleOst = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleOst").gameObject;
        myToggleOst = gToggleOst.GetComponent<Toggle>();
        myToggleOst.onValueChanged.AddListener((bool a) => { OnToggleOstPressed(); });
        GameObject gToggleWest = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleWest").gameObject;
        myToggleWest = gToggleWest.GetComponent<Toggle>();
        myToggleWest.onValueChanged.AddListener((bool a) => { OnToggleWestPressed(); });
        GameObject gToggleNordOst = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleNordOst").gameObject;
        myToggleNordOst = gToggleNordOst.GetComponent<Toggle>();
        myToggleNordOst.onValueChanged.AddListener((bool a) => { OnToggleNordOstPressed(); });
        GameObject gToggleNordWest = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleNordWest").gameObject;
        myToggleNordWest = gToggleNordWest.GetComponent<Toggle>();
        myToggleNordWest.onValueChanged.AddListener((bool a) => { OnToggleNordWestPressed(); });
        GameObject gToggleSuedOst = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleSuedOst").gameObject;
        myToggleSuedOst = gToggleSuedOst.GetComponent<Toggle>();
        myToggleSuedOst.onValueChanged.AddListener((bool a) => { OnToggleSuedOstPressed(); });
        GameObject gToggleSuedWest = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeKopierrichtung/ToggleSuedWest").gameObject;
        myToggleSuedWest = gToggleSuedWest.GetComponent<Toggle>();
        myToggleSuedWest.onValueChanged.AddListener((bool a) => { OnToggleSuedWestPressed(); });
        GameObject gTextWertAbstand = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand").gameObject;
        myTextWertAbstand = gTextWertAbstand.GetComponent<Text>();
        // The distance display starts at "0", while fAbstand keeps its value from earlier
        // sessions.
        myTextWertAbstand.text = "0";
        // The panel is positioned one frame later in setPos.
        StartCoroutine(setPos());
    }

    /// <summary>
    /// Tears down the menu built by MenueHausBearbeitenAufblenden; a null close button means no
    /// menu is open, so a repeated call returns at once.
    /// </summary>
    private void MenueHausBearbeitenLoeschen()
    {
        if (myButtonMenueSchliessen == null)
		{
			return;
		}
        // RemoveAllListeners removes only listeners added at runtime, which here are exactly the
        // ones added in MenueHausBearbeitenAufblenden.
        myButtonMenueSchliessen.onClick.RemoveAllListeners();
        myButtonMenueSchliessen = null;
        myButtonHausLoeschen.onClick.RemoveAllListeners();
        myButtonHausLoeschen = null;
        myButtonHilfe.onClick.RemoveAllListeners();
        myButtonHilfe = null;
        myToggleGravitationEin.onValueChanged.RemoveAllListeners();
        myToggleGravitationEin = null;
        myToggleAussenanstrich.onValueChanged.RemoveAllListeners();
        myToggleAussenanstrich = null;
        myToggleVerschieben.onValueChanged.RemoveAllListeners();
        myToggleVerschieben = null;
        myToggleDrehen.onValueChanged.RemoveAllListeners();
        myToggleDrehen = null;
        myToggleKopieren.onValueChanged.RemoveAllListeners();
        myToggleKopieren = null;
        myToggleTueren.onValueChanged.RemoveAllListeners();
        myToggleTueren = null;
        myToggleFenster.onValueChanged.RemoveAllListeners();
        myToggleFenster = null;
        myButtonVerschiebenNord.onClick.RemoveAllListeners();
        myButtonVerschiebenNord = null;
        myButtonVerschiebenSued.onClick.RemoveAllListeners();
        myButtonVerschiebenSued = null;
        myButtonVerschiebenOst.onClick.RemoveAllListeners();
        myButtonVerschiebenOst = null;
        myButtonVerschiebenWest.onClick.RemoveAllListeners();
        myButtonVerschiebenWest = null;
        myButtonRasterPlus.onClick.RemoveAllListeners();
        myButtonRasterPlus = null;
        myButtonRasterMinus.onClick.RemoveAllListeners();
        myButtonRasterMinus = null;
        myButtonWinkelPlus.onClick.RemoveAllListeners();
        myButtonWinkelPlus = null;
        myButtonWinkelMinus.onClick.RemoveAllListeners();
        myButtonWinkelMinus = null;
        myToggleTuerenAuf.onValueChanged.RemoveAllListeners();
        myToggleTuerenAuf = null;
        myToggleFensterAuf.onValueChanged.RemoveAllListeners();
        myToggleFensterAuf = null;
        myToggleNord.onValueChanged.RemoveAllListeners();
        myToggleNord = null;        
        myToggleSued.onValueChanged.RemoveAllListeners();
        myToggleSued = null;
        myToggleOst.onValueChanged.RemoveAllListeners();
        myToggleOst = null;
        myToggleWest.onValueChanged.RemoveAllListeners();
        myToggleWest = null;
        myToggleNordOst.onValueChanged.RemoveAllListeners();
        myToggleNordOst = null;
        myToggleNordWest.onValueChanged.RemoveAllListeners();
        myToggleNordWest = null;
        myToggleSuedOst.onValueChanged.RemoveAllListeners();
        myToggleSuedOst = null;
        myToggleSuedWest.onValueChanged.RemoveAllListeners();
        myToggleSuedWest = null;
        myButtonKopieren.onClick.RemoveAllListeners();
        myButtonKopieren = null;
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;
        myButtonAbbrechen.onClick.RemoveAllListeners();
        myButtonAbbrechen = null;
        myButtonAbstandPlus.onClick.RemoveAllListeners();
        myButtonAbstandPlus = null;
        myButtonAbstandMinus.onClick.RemoveAllListeners();
        myButtonAbstandMinus = null;
        // The menu object is deactivated through Inaktiv rather than destroyed, so the next
        // session finds the same controls again.
        myInactiveScript.deActivate("MenueHausBearbeiten");
        myMenueHaus = null;
    }

    /// <summary>
    /// Close button: finishes the session, including recording, and then lets ObjektBedienung
    /// release the selection.
    /// </summary>
    private void OnButtonMenueSchliessenPressed()
    {
        bearbeitenBeenden();
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }        
    }

    /// <summary>
    /// Deletes the house: drops a pending copy, records a delete step in Batch, calls LDelTree on
    /// the house, removes the menu and destroys the GameObject.
    /// </summary>
    private void OnButtonHausLoeschenPressed()
    {
        KopierenAufraeumen();
        // Without an earlier bearbeitenStarten the Batch and DalvoZo references are unset, so it
        // is called here to find them; outside batch mode this also opens the menu that is removed
        // a few lines later.
        if (myBatchScript == null)
        {
            bearbeitenStarten();
        }
        iDscript iDX = gameObject.GetComponent<iDscript>();
        int iDalt = 0;
        // A house without an iDscript is removed from the scene without a delete step in Batch.
        if (iDX != null)
        {
            iDalt = iDX.iD;
            myBatchScript.deleteStep(iDalt);
            myBatchScript.stepEnd();
        }
        myStillstandsScript.LDelTree(gameObject);
        MenueHausBearbeitenLoeschen();
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }
        // Destroy takes effect at the end of the frame, after the calls above have run.
        Destroy(gameObject);
    }

    private void OnButtonHilfePressed()
    {
        myInactiveScript.MessageBox("Wer suchet der wird finden");
    }

    /// <summary>
    /// Stores the toggle state in bGravEin for BatchEintragen and shows a message box.
    /// </summary>
    private void OnToggleGravitationEinChanged()
    {
        // Each handler that changes the house sets the lock first, which also relabels the close
        // button as "abspeichern".
        BearbeitungsssperreSetzen();
        if (myToggleGravitationEin.isOn)
        {
            bGravEin = true;
        }
        else
        {
            bGravEin = false;
        }
        myInactiveScript.MessageBox("Muss noch programmiert werden. Vorbild Inaktiv-Script");
    }

    /// <summary>
    /// The group toggles each show or hide their own panel. The Raster submenu is shown with move
    /// and copy, which use fRaster, and hidden by the other panels; turning a panel off leaves the
    /// submenu as it is.
    /// </summary>
    private void OnToggleAussenanstrichChanged()
    {
        if (myToggleAussenanstrich.isOn)
        {
            myGruppeAussenanstrich.SetActive(true);
            myUntermenueRaster.SetActive(false);
        }
        else
        {
            myGruppeAussenanstrich.SetActive(false);
        }   
    }

    private void OnToggleVerschiebenChanged()
    {
        if (myToggleVerschieben.isOn)
        {
            myGruppeVerschieben.SetActive(true);
            myUntermenueRaster.SetActive(true);
        }
        else
        {
            myGruppeVerschieben.SetActive(false);
        }  
    }

    private void OnToggleDrehenChanged()
    {
        if (myToggleDrehen.isOn)
        {
            myGruppeDrehen.SetActive(true);
            myUntermenueRaster.SetActive(false);
        }
        else
        {
            myGruppeDrehen.SetActive(false);
        }   
    }

    /// <summary>
    /// Opening the copy panel enables Abbrechen and disables Fertig until a copy exists; closing it
    /// discards any pending copy.
    /// </summary>
    private void OnToggleKopierenChanged()
    {
        if (myToggleKopieren.isOn)
        {
            myGruppeKopieren.SetActive(true);
            myUntermenueRaster.SetActive(true);
            myButtonFertig.interactable = false;
            myButtonAbbrechen.interactable = true;
        }
        else
        {
            myGruppeKopieren.SetActive(false);
            KopierenAufraeumen();
        }
    }
    /// <summary>
    /// Deselects the pending copy in ObjektBedienung before destroying it; when no copy exists
    /// nothing happens.
    /// </summary>
    private void KopierenAufraeumen()
    {
        if (myHausTemp != null)
        {
            myObjektBedienung.selectKopGameObject(myHausTemp, false);
            Destroy(myHausTemp);
        }
    }

    private void OnToggleTuerenChanged()
    {
        if (myToggleTueren.isOn)
        {
            myGruppeTueren.SetActive(true);
            myUntermenueRaster.SetActive(false);
        }
        else
        {
            myGruppeTueren.SetActive(false);
        }
    }

    private void OnToggleFensterChanged()
    {
        if (myToggleFenster.isOn)
        {
            myGruppeFenster.SetActive(true);
            myUntermenueRaster.SetActive(false);
        }
        else
        {
            myGruppeFenster.SetActive(false);
        }
    }

    /// <summary>
    /// Turns the house by +22.5 degrees and turns the linked generators around the house position
    /// by the same amount.
    /// </summary>
    private void OnButtonWinkelPlusPressed()
    {
        BearbeitungsssperreSetzen();
        // Wrap example: 345 + 22.5 = 367.5, which becomes 7.5; 337.5 + 22.5 = 360 is not above 360
        // and stays 360.
        winkelWert += 22.5f;
        if (winkelWert > 360)
        {
            winkelWert -= 360;
        }
        myTextWertWinkel.text = winkelWert.ToString();
        transform.rotation = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
        Quaternion myQuat = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
        transform.rotation = myQuat;
        // The generators get the relative step of 22.5 degrees, not the absolute yaw, because
        // their current placement already includes the earlier turns.
        myQuat = Quaternion.Euler(0, 22.5f, 0);
        StartCoroutine(KugelgeneratorMitdrehen(myQuat, transform.position));
        // Marks the rotation for recording; BatchEintragen also checks it against rotAlt.
        bChangeRot = true;

    }

    /// <summary>
    /// Mirror of the plus handler: 0 - 22.5 = -22.5 wraps to 337.5.
    /// </summary>
    private void OnButtonWinkelMinusPressed()
    {
        BearbeitungsssperreSetzen();
        winkelWert -= 22.5f;
        if (winkelWert < 0)
        {
            winkelWert += 360;
        }
        myTextWertWinkel.text = winkelWert.ToString();
        transform.rotation = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
        Quaternion myQuat = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
        transform.rotation = myQuat;
        myQuat = Quaternion.Euler(0, -22.5f, 0);
        StartCoroutine(KugelgeneratorMitdrehen(myQuat, transform.position));
        bChangeRot = true;
    }

    /// <summary>
    /// Rotates each linked generator around myPivot by myQuat, one generator per frame, by
    /// parenting it under a temporary pivot object, rotating the pivot and reparenting the
    /// generator back to myDirKG.
    /// </summary>
    private IEnumerator KugelgeneratorMitdrehen(Quaternion myQuat, Vector3 myPivot)
    {
        // Up to 100 generators are handled; the loop also stops at the first j for which
        // KugelgeneratorFinden returns null.
        for (int j = 0; j < 100; j++)
        {
            // KugelgeneratorFinden runs before myDirKG is used below and sets it if needed.
            GameObject myGameKG = KugelgeneratorFinden(j);
            if (myGameKG == null)
            {
                break;
            }
            // The pivot is created unrotated and is placed at myPivot, so a local offset of oldPos
            // - myPivot puts the generator back at its old world position.
            GameObject myTemp = new GameObject();
            myTemp.name = "xyzxyz";
            myTemp.transform.SetParent(myDirKG);
            myTemp.transform.position = myPivot;
            Vector3 oldPos = myGameKG.transform.position;
            myGameKG.transform.SetParent(myTemp.transform);
            myGameKG.transform.localPosition = oldPos - myPivot;

            // Rotating the pivot swings the generator around the house: an offset of (10, 0, 0)
            // with a 90-degree yaw ends at about (0, 0, -10) from the pivot.
            myTemp.transform.rotation = myQuat;
            // Waiting until the end of the frame before reparenting is what makes each generator
            // take one frame.
            yield return new WaitForEndOfFrame();            
            // SetParent keeps the world position by default, so the rotated placement remains
            // after the pivot is gone.
            myGameKG.transform.SetParent(myDirKG);

            if (!bDebug)
            {                
                Destroy(myTemp);
            }            
        }
        // Read by waitForDrehen after a replayed rotation.
        bDrehenFertig = true;
    }

    private IEnumerator myWaitDrehen()
    {
        yield return new WaitForEndOfFrame();
    }
    /// <summary>
    /// Shifts every generator that KugelgeneratorFinden reports for this house by the same
    /// world-space offset as the house.
    /// </summary>
    private void KugelgeneratorMitverschieben(Vector3 myDiff)
    {
        GameObject myGameKG = null;
        // The loop has no upper limit of its own and ends when KugelgeneratorFinden returns null,
        // which happens once j is large enough that j + kKorr reaches the link count of every
        // generator.
        for (int j = 0; ; j++)
        {            
            myGameKG = KugelgeneratorFinden(j);
            if (myGameKG == null)
            {
                break;
            }
            myGameKG.transform.position += myDiff;
        }
    }

    /// <summary>
    /// Returns the j-th ball generator whose LLink targets a path containing this house's name, or
    /// null when there are no more. kKorr and kAct are recomputed for each generator that is
    /// scanned.
    /// </summary>
    private GameObject KugelgeneratorFinden(int j)
    {
        int k;
        GameObject myGameKG = null;
        // A scan starting at j = 0 resets kKorr.
        if (j == 0)
        {
            kKorr = -1;
        }
        // The generator folder is looked up once by path and cached for later calls and for
        // KugelgeneratorMitdrehen.
        if (myDirKG == null)
        {
            myDirKG = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Kugelgeneratoren").transform;
        }
        // Children are scanned in hierarchy order and the first one that qualifies for this j is
        // returned, so later children are reached only when earlier ones give no match.
        for (int i = 0; i < myDirKG.childCount; i++)
        {
            LLink mykgLink = myDirKG.GetChild(i).GetComponent<LLink>();
            if (mykgLink == null)
            {
                continue;
            }
            else
            {
                // For each generator, kKorr counts its links that are not ball
                // generators, so that j can skip over them.
                kKorr = -1;
                if (kKorr == -1)
                {
                    kKorr = 0;
                    for (int m = 0; m < mykgLink.linkCount; m++)
                    {
                        if (mykgLink.linkListe[m].myLTyp != lTyp.isKugelgenerator)
                        {
                            kKorr++;
                        }
                    }
                    kAct = 0;
                }
                // Example with links [other type, generator whose pfadNameZiel contains the house
                // name]: kKorr is 1, and j = 0 passes the test because 0 + 1 < 2.
                if (mykgLink.linkCount != 0)
                {
                    if (j + kKorr < mykgLink.linkCount)
                    {
                        // Continuing the example: at k = 0 link 0 is of another type, so kAct
                        // becomes 1; at k = 1 link 1 is a matching generator link and the child is
                        // returned. For j = 1, 1 + 1 is not below 2, so this child is skipped.
                        for (k = 0; k <= kKorr && kAct <= kKorr; k++)
                        {
                            if (mykgLink.linkListe[j + kAct].myLTyp != lTyp.isKugelgenerator)
                            {
                                kAct++;
                            }
                            else
                            {
                                // Contains is a substring test, so any target path that includes
                                // this house's name as a substring counts as a match.
                                if (!mykgLink.linkListe[j + kAct].pfadNameZiel.Contains(transform.name))
                                {
                                    kAct++;
                                    continue;
                                }
                                else
                                {
                                    return mykgLink.gameObject;
                                }
                            }
                        }
                    }
                }
            }
        }
        // Stays null when no child qualifies, which ends the loops in the two callers.
        return myGameKG;
    }

    /// <summary>
    /// Moves the house one fRaster step along +z and shifts its generators by the same offset; the
    /// Sued, Ost and West handlers do the same along -z, +x and -x.
    /// </summary>
    private void OnButtonVerschiebenNordPressed()
	{
        BearbeitungsssperreSetzen();
		// With fRaster = 4 the offset is (0, 0, 4).
		Vector3 myDiff = fRaster * Vector3.forward;
		transform.position = transform.position + myDiff;
        KugelgeneratorMitverschieben(myDiff);
        // Together with the position differing from posAlt, this makes BatchEintragen record the
        // new position.
        bChangePos = true;
	}

	private void OnButtonVerschiebenSuedPressed()
	{
        BearbeitungsssperreSetzen();
        Vector3 myDiff = -(fRaster * Vector3.forward);
		transform.position = transform.position + myDiff;
        KugelgeneratorMitverschieben(myDiff);
        bChangePos = true;
    }

	private void OnButtonVerschiebenOstPressed()
	{
        BearbeitungsssperreSetzen();
        Vector3 myDiff = fRaster * Vector3.right;
		transform.position = transform.position + myDiff;
        KugelgeneratorMitverschieben(myDiff);
        bChangePos = true;
    }

	private void OnButtonVerschiebenWestPressed()
	{
        BearbeitungsssperreSetzen();
        Vector3 myDiff = -(fRaster * Vector3.right);
		transform.position = transform.position + myDiff;
        KugelgeneratorMitverschieben(myDiff);
        bChangePos = true;
    }

    /// <summary>
    /// Moves the index down by one and wraps from 0 to the last entry; the Minus button moves it up
    /// and wraps from the last entry to 0.
    /// </summary>
    private void OnButtonRasterPlusPressed()
    {
        if (myRasterIndex == 0)
        {
            myRasterIndex = zulRaster.Length - 1;
        }
        else
        {
            myRasterIndex--;
        }
        // The array holds ints, so the step length is always a whole number after the first press.
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();
    }

    private void OnButtonRasterMinusPressed()
    {
        if (myRasterIndex == zulRaster.Length - 1)
        {
            myRasterIndex = 0;
        }
        else
        {
            myRasterIndex++;
        }
        fRaster = zulRaster[myRasterIndex];
        myTextRasterWert.text = fRaster.ToString();
    }

    /// <summary>
    /// Opens or closes all doors and records that as an edit through the lock; the window toggle
    /// below works the same way for windows.
    /// </summary>
    private void OnToggleTuerenAufChanged()
    {
        BearbeitungsssperreSetzen();
        if (myToggleTuerenAuf.isOn)
        {
            TuerenAuf();
        }
        else
        {
            TuerenZu();
        }
    }

    private void OnToggleFensterAufChanged()
    {
        BearbeitungsssperreSetzen();
        if (myToggleFensterAuf.isOn)
        {
            FensterAuf();
        }
        else
        {
            FensterZu();
        }
    }

    /// <summary>
    /// Creates the pending copy: clones the house under InstObjekte/Temp, offsets it in the chosen
    /// direction, selects it as a copy, adjusts the camera and copies the LOD1Wand materials. Until
    /// Fertig or Abbrechen, the close and copy buttons stay disabled.
    /// </summary>
    private void OnButtonKopierenPressed()
    {
        BearbeitungsssperreSetzen();
        bKopieFertig = false;
        myButtonMenueSchliessen.interactable = false;
        myButtonKopieren.interactable = false;
        myButtonFertig.interactable = true;
        myButtonAbbrechen.interactable = true;
        // The clone is made while the original is deselected, and the original is selected again
        // right after.
        myObjektBedienung.selectGameObject(gameObject, false);
        myStillstandsScript.lookSuspend();
        // lookSuspend and lookResume bracket the Instantiate call on the DalvoZo script.
        myHausTemp = Instantiate(gameObject);   
		myStillstandsScript.lookResume();

		myObjektBedienung.selectGameObject(gameObject, true);
        // Placing the copy at the original's position gives the direction offsets below a common
        // origin.
        myHausTemp.transform.SetParent(myInstObj.transform.Find("Temp"));
        myHausTemp.transform.position = transform.position;
        // Abstand bestimmen
        if (myToggleNord.isOn)
        {
            // The copy sits 100 + fAbstand away; with fAbstand = 4, Nord moves it by (0, 0, 104).
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.forward;
        }
        else if (myToggleSued.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.back;
        }
        else if (myToggleOst.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.right;
        }
        else if (myToggleWest.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.left;
        }
        else if (myToggleNordOst.isOn)
        {
            // Diagonals apply the full distance on both axes: NordOst with fAbstand = 4 adds (104,
            // 0, 104). If no direction toggle is on, the copy stays on top of the original.
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.forward + (100 + fAbstand) * Vector3.right;
        }
        else if (myToggleNordWest.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.forward + (100 + fAbstand) * Vector3.left;
        }
        else if (myToggleSuedOst.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.back + (100 + fAbstand) * Vector3.right;
        }
        else if (myToggleSuedWest.isOn)
        {
            myHausTemp.transform.position = myHausTemp.transform.position + (100 + fAbstand) * Vector3.back + (100 + fAbstand) * Vector3.left;
        }
        // Marks the clone as the copy in ObjektBedienung; KopierenAufraeumen and
        // OnButtonFertigPressed undo this before the clone goes away.
        myObjektBedienung.selectKopGameObject(myHausTemp, true);
        // Kameraanpassung
        myStillstandsScript.adjustCameraForCopy(gameObject, myHausTemp);
        // Runs on the fresh clone, whose hierarchy still matches the original child for child.
        correctMatLodLevel(gameObject, ref myHausTemp);
    }

    /// <summary>
    /// Confirms the pending copy: the buttons are reset first, then KopieAnpassen grounds the copy
    /// and hands it to Batch, which calls FertigWeiter when done.
    /// </summary>
    private void OnButtonFertigPressed()
    {
        myButtonFertig.interactable = false;
        myButtonAbbrechen.interactable = false;       
        myObjektBedienung.selectKopGameObject(myHausTemp, false);
        myButtonMenueSchliessen.interactable = true;
        myTextMenueSchliessen.text = "Menü schließen";
        // FertigWeiter is also called directly by KopieAnpassen with -1 when no copy exists and
        // with 0 when the ground check fails.
        KopieAnpassen(FertigWeiter);
    }

	/// <summary>
	/// Completion callback for KopieAnpassen and Batch.batchCopy.
	/// </summary>
	private void FertigWeiter(int iDMerk)
	{
        myObjektBedienung.selectGameObject(gameObject, false);
		if (myButtonKopieren != null)
		{
			myButtonKopieren.interactable = true;
		}		
        // Keeps bearbeitenBeenden from discarding the copy.
        bKopieFertig = true;
        // The abort message is shown with a 10-second delay through AbbruchmeldungVerzoegert,
        // while success is reported at once.
        if (myBatchScript.getAbbruch())
        {
            StartCoroutine(AbbruchmeldungVerzoegert());
        }
        else
        {
            myInactiveScript.MessageBox("Kopie abgeschlossen");
        }
    }

    private IEnumerator AbbruchmeldungVerzoegert()
    {
        yield return new WaitForSeconds(10f);
        myInactiveScript.MessageBox("Kopie abgebrochen");
    }

    /// <summary>
    /// Discards the pending copy and restores the button states from before Kopieren; bKopieFertig
    /// stays false.
    /// </summary>
    private void OnButtonAbbrechenPressed()
    {
        KopierenAufraeumen();                    
        myButtonKopieren.interactable = true;
        myButtonAbbrechen.interactable = false;
        myButtonFertig.interactable = false;
        myButtonMenueSchliessen.interactable = true;
    }

    /// <summary>
    /// Each press adds one fRaster step to the copy distance; an existing pending copy is not
    /// moved, and only the next Kopieren uses the new value.
    /// </summary>
    private void OnButtonAbstandPlusPressed()
    {
        fAbstand += fRaster;
        myTextWertAbstand.text = fAbstand.ToString();
    }

    private void OnButtonAbstandMinusPressed()
    {
        // The value is lowered only when a full step is available, so it never goes below zero:
        // with fAbstand 2 and fRaster 4 the press is ignored.
        if (fAbstand >= fRaster)
        {
            fAbstand -= fRaster;
            myTextWertAbstand.text = fAbstand.ToString();
        }        
    }

    /// <summary>
    /// Nudges an existing pending copy by one fRaster step in the newly chosen direction, rather
    /// than moving it to the full 100 + fAbstand offset. Turning a toggle off does nothing; the
    /// other direction handlers work the same way.
    /// </summary>
    private void OnToggleNordPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleNord.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.forward;
            }            
        }
    }

    private void OnToggleSuedPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleSued.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.back;
            }
        }
    }

    private void OnToggleOstPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleOst.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleWestPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleWest.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.left;
            }
        }
    }

    private void OnToggleNordOstPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleNordOst.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.forward + fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleNordWestPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleNordWest.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.forward + fRaster * Vector3.left;
            }
        }
    }

    private void OnToggleSuedOstPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleSuedOst.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.back + fRaster * Vector3.right;
            }
        }
    }

    private void OnToggleSuedWestPressed()
    {
        if (myHausTemp != null)
        {
            if (myToggleSuedWest.isOn)
            {
                myHausTemp.transform.position = myHausTemp.transform.position + fRaster * Vector3.back + fRaster * Vector3.left;
            }
        }
    }

    /// <summary>
    /// Places the draggable menu area next to the button that opened it, one frame after
    /// activation.
    /// </summary>
    private IEnumerator setPos()
    {
        // Waiting one frame gives the freshly activated menu a frame before it is moved.
        yield return new WaitForEndOfFrame();
        GameObject gVerschbar = myMenueHaus.transform.Find("VerschiebbarerBereichHaus").gameObject;
        RectTransform rVerschbar = gVerschbar.GetComponent<RectTransform>();
		// ButtonHaus
		if (myHausButton.name == "ButtonHaus")
        {
            // A button named "ButtonHaus" gets the offset (+173, -105) from its position; any
            // other button, for example ButtonDach, gets (+98, -186).
            rVerschbar.position = myHausButton.GetComponent<RectTransform>().position + 173 * Vector3.right - 105 * Vector3.up;
        }
        // ButtonDach
        else
        {
            rVerschbar.position = myHausButton.GetComponent<RectTransform>().position + 98* Vector3.right - 186 * Vector3.up;
        }
    }

	/// <summary>
	/// Prepares the pending copy and hands it to Batch. Outside batch mode it first drops the copy
	/// onto the nearest plate or floor below; it then measures the offset from the original,
	/// destroys the clone and starts Batch.batchCopy, which finishes through kopFertig.
	/// </summary>
	private void KopieAnpassen(Batch.KopieFertig kopFertig)
	{		
		// Without a pending copy the callback gets -1 and nothing else happens.
		if (myHausTemp == null)
		{
			kopFertig(-1);
			return;
		}
		myHausTemp.name = "HausTemp";
        GameObject actGruppe = myInactiveScript.GetActGruppe();
        Haus1 myHaus1 = myVorlagen.transform.Find("Haeuser/Haus1").gameObject.GetComponent<Haus1>();
		GameObject myGameBasis;
		// The foundation plate is either inside a container that is the first child of Fundament
		// or directly at Fundament/BauplatteFundament.
		if (myHausTemp.transform.Find("Fundament").GetChild(0).name.Contains("Container"))
		{
			myGameBasis = myHausTemp.transform.Find("Fundament").GetChild(0).Find("BauplatteFundament").gameObject;
		}
		else
		{
			myGameBasis = myHausTemp.transform.Find("Fundament/BauplatteFundament").gameObject;
		}
		Transform myBasis = myGameBasis.transform;
		if (!batch)
		{
			// Haus1.myRigidGet supplies a Rigidbody for the sweep, and myRigidDel below is called
			// once the sweep code has run.
			Rigidbody myRigidTemp = myHaus1.myRigidGet(myGameBasis);
			RasterObjekte.Bauplatte myBauplatteScript = myGameBasis.GetComponent<RasterObjekte.Bauplatte>();
			float fRayDistance = 1000f;
			// SweepTestAll casts the body's colliders 1000 units straight down and returns every
			// hit.
			hitInfo = myRigidTemp.SweepTestAll(-Vector3.up, 1000f);
			// First pass: find the smallest hit distance; with no hits at all it stays 1000, both
			// passes do nothing, and the copy keeps its height.
			foreach (RaycastHit myHit in hitInfo)
			{
				if (fRayDistance > myHit.distance)
				{
					fRayDistance = myHit.distance;
				}
			}
			// Second pass: only hits within 0.01 of the nearest one are considered, and the first
			// of them that is checked decides the outcome.
			foreach (RaycastHit myHit in hitInfo)
			{
				if (myHit.distance <= fRayDistance + 0.01f)
				{
					if (myHit.collider.gameObject.tag == "Bauplatte")
					{
						RasterObjekte.Bauplatte myOtherScript = myHit.collider.gameObject.GetComponent<RasterObjekte.Bauplatte>();
						// New base height = plate.y + plate.thickness / 2 - base.thickness / 2 +
						// 0.1. Example: plate at y 0 with thickness 0.2, base at y 5 with
						// thickness 0.4 gives myPosDiff.y = 0 - 5 - 0.2 + 0.1 + 0.1 = -5.0, so the
						// base ends at y 0.
						myPosDiff = Vector3.up * (myHit.collider.transform.position.y
													- myGameBasis.transform.position.y
													- myBauplatteScript.thickness / 2.0f
													+ 0.1f
									+ myOtherScript.thickness / 2.0f);
						myRigidTemp.transform.position += myPosDiff;
						// The found plate is remembered in myBauplattenGefunden.
						myBauplattenGefunden.Add(myHit.collider.gameObject);
						if (myHaus1.bHausRumpf)
                        {
							break;
						}
						break;
					}
					else if (myHit.collider.gameObject.name == "Terrain" || myHit.collider.gameObject.tag == "Floor" || myHit.collider.gameObject.layer == LayerMask.NameToLayer("Floor"))
					{
						// On Terrain or a Floor-tagged or Floor-layer object the plate-thickness
						// term is left out: floor at y 0, base at y 5, thickness 0.4 gives -5 -
						// 0.2 + 0.1 = -5.1.
						myPosDiff = Vector3.up * (myHit.collider.transform.position.y
													- myGameBasis.transform.position.y
													- myBauplatteScript.thickness / 2.0f
													+ 0.1f);
						myRigidTemp.transform.position += myPosDiff;
						if (myHaus1.bHausRumpf)
                        {
							break;
						}
						break;
					}
					else
					{
						// When the nearest hit is neither plate nor floor, the copy is rejected:
						// message, clone destroyed, callback with 0, and no batch step.
						myInactiveScript.MessageBox("Nach unten kein Bauplatz. Bitte über freiem Platz oder über Bauplatte bauen");
						Destroy(myHausTemp);
						kopFertig(0);
						return;
					}
				}
			}
			myHaus1.myRigidDel();
		}
        // The id is read before Destroy, which in any case only takes effect at the end of the
        // frame.
        iDscript myHausTempiDX = myHausTemp.GetComponent<iDscript>();
        // Offset of the copy from the original after grounding; it is passed by reference to
        // Raster.RasterPosDiff with 2f before it reaches batchCopy.
        Vector3 v1diff = myHausTemp.transform.position - gameObject.transform.position;
        myStillstandskamera.GetComponent<RasterObjekte.Raster>().RasterPosDiff(ref v1diff, 2f);
        Quaternion v2ziel = myHausTemp.transform.rotation;
        // Only the id and the offset are passed on; Batch.batchCopy builds the copied house itself
        // from them.
        Destroy(myHausTemp);
        // Kompletten Batchsatz für das Copy-Haus bilden.
        StartCoroutine(myBatchScript.batchCopy(myHausTempiDX.iD, v1diff, kopFertig));
	}

	/// <summary>
	/// Writes the current edits as one Batch record: a copy record when bCopy is set, otherwise a
	/// change record for this house's id, followed by a parameter for each property that differs
	/// from its snapshot.
	/// </summary>
	public void BatchEintragen(int iDX)
	{
		iDscript iDscrHaus = gameObject.GetComponent<iDscript>();
        // A house without an iDscript is not recorded.
        if (iDscrHaus == null)
        {
            return;
        }        
        myBatchScript.setBasisChangedNeu(iDscrHaus.iD, bCopy);
        int idBasisR = 0;
        bool bMindAnEiner = false;
        // Copy mode opens the record with beginChan(iD, 0, 0, true) and adds the original id, the
        // copy base id and the copy's path; idBasisR stays 0 in this branch.
        if (bCopy)
        {
            int iDCopyBasis = myBatchScript.beginChan(iDscrHaus.iD, 0, 0, true);
			myBatchScript.setIdCopy(iDCopyBasis);
			myBatchScript.addAttribute("IdOri", myBatchScript.iDOriLast);
			myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
			string pfadKopie = myBatchScript.getPfadname(gameObject);
			myBatchScript.addParameter("PfadKopie", pfadKopie);
			// Resetting iDalt means the copy does not carry the old id forward.
			iDscrHaus.iDalt = 0;
		}
        else
        {
			// Change mode passes the previous id and iDX to beginChan, and its result becomes the
			// base id written as IdBasis below.
			idBasisR = myBatchScript.beginChan(iDscrHaus.iD, iDscrHaus.iDalt, iDX, true, true);
			myBatchScript.setIdCopy(idBasisR);
		}
        
        // Position is recorded only when it differs from posAlt and a move or replay set
        // bChangePos.
        if (gameObject.transform.position != posAlt && bChangePos == true)
        {
            // The stored position is the live position plus getNegPos from Batch.
            myBatchScript.addParameter("Position", gameObject.transform.position + myBatchScript.getNegPos());
            myBatchScript.addParameter("PfadChange", myBatchScript.getPfadname(gameObject));
            myBatchScript.addParameter("IdBasis", idBasisR);
            bMindAnEiner = true;
        }      
        if (gameObject.transform.rotation != rotAlt && bChangeRot == true)
        {
            myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
            // PfadChange and IdBasis are added once, together with the first changed property.
            // Example: if only the doors changed, the record gets bTuerenAuf, PfadChange and
            // IdBasis.
            if (!bMindAnEiner)
            {
                myBatchScript.addParameter("PfadChange", myBatchScript.getPfadname(gameObject));
                myBatchScript.addParameter("IdBasis", idBasisR);
            }
            bMindAnEiner = true;
        }
        if (bFensterAuf != bFensterAufAlt)
        {
            myBatchScript.addParameter("bFensterAuf", bFensterAuf);
            if (!bMindAnEiner)
            {
                myBatchScript.addParameter("PfadChange", myBatchScript.getPfadname(gameObject));
                myBatchScript.addParameter("IdBasis", idBasisR);
            }
            bMindAnEiner = true;
        }
        if (bTuerenAuf != bTuerenAufAlt)
        {
            myBatchScript.addParameter("bTuerenAuf", bTuerenAuf);
            if (!bMindAnEiner)
            {
                myBatchScript.addParameter("PfadChange", myBatchScript.getPfadname(gameObject));
                myBatchScript.addParameter("IdBasis", idBasisR);
            }
            bMindAnEiner = true;
        }
        if (bGravEin != bGravEinAlt)
        {
            myBatchScript.addParameter("bGravEin", bGravEin);
            if (!bMindAnEiner)
            {
                myBatchScript.addParameter("PfadChange", myBatchScript.getPfadname(gameObject));
                myBatchScript.addParameter("IdBasis", idBasisR);
            }
            bMindAnEiner = true;
        }
    }  

	/// <summary>
	/// Schedules a single BatchChange(false, iDX) three seconds later; calls made while one is
	/// pending are ignored, including their iDX.
	/// </summary>
	public void BatchChangeDelayed(int iDX)
    {
		if (!bStopC)
        {
            StartCoroutine(delBatchChange(iDX));
            bStopC = true;
        }   
	       
    }

    /// <summary>
    /// After the delay the change is applied and the gate is reopened, and the position and
    /// rotation snapshot is taken again.
    /// </summary>
    IEnumerator delBatchChange(int iDX)
    {
        yield return new WaitForSeconds(3);
        BatchChange(false, iDX);
        bStopC = false;
        posAlt = transform.position;
        rotAlt = transform.rotation;
    }

    /// <summary>
    /// Replays the current Batch step onto this house as a change, not a copy.
    /// </summary>
    public void BatchChange(bool bChan, int iDX)
	{
        BatchChange(bChan, iDX, false);
    }

	    /// <summary>
	    /// Applies the parameters of the current Batch step (position plus posDiff, rotation,
	    /// doors, windows, gravity), records them again through BatchEintragen, or registers an
	    /// empty change, and ends the step once any rotation of the generators has finished.
	    /// </summary>
	    public void BatchChange(bool bChan, int iDX, bool bCopyU, Vector3 posDiff = new Vector3())
    {
        // The snapshot is taken before anything is applied, so BatchEintragen compares the
        // replayed values against the state before the replay.
        posAlt = transform.position;
        rotAlt = transform.rotation;
        // Sichern der bisherigen Steuerungsparameter in Alt-Variablen
        bTuerenAufAlt = bTuerenAuf;
        bFensterAufAlt = bFensterAuf;
        // Only replayed values set these flags again below.
        bChangePos = false;
        bChangeRot = false;
        bool bNichtLeer = false;
        // The Batch script is looked up again here, so a replay also works without an earlier
        // bearbeitenStarten.
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myBatchScript = myInactive.GetComponent<Batch>();
        bCopy = bCopyU;
        // Copies are not set as the base through setBasisR; in copy mode BatchEintragen opens its
        // own copy record.
        if (!bCopy)
        {
            myBatchScript.setBasisR(iDX);
        }
        Vector3 posAltTemp = myBatchScript.getPosition();
        // Batch returns Vector3.negativeInfinity when the step has no position, and in that case
        // the position is left alone.
        bool bPosCh = posAltTemp.Equals(Vector3.negativeInfinity);

        if (!bPosCh)
        {
            bChangePos = true;
            Vector3 oldPos = transform.position;
            // posDiff is added to the stored position; it defaults to zero.
            transform.position = posAltTemp + posDiff;
            // Generators follow the actual offset: from (0, 0, 0) to (4, 0, 2) they shift by (4,
            // 0, 2).
            KugelgeneratorMitverschieben(transform.position - oldPos);
            bNichtLeer = true;
        }
        Quaternion myQuatTemp = Quaternion.identity;
        bool bRotCh = myBatchScript.getRotation(ref myQuatTemp);
        bDrehenFertig = false;
        if (bRotCh)
        {
            bChangeRot = true;
            Quaternion oldQuat = transform.rotation;
            transform.rotation = myQuatTemp;
            // Only the change in yaw is passed to the generators: going from 90 to 112.5 degrees
            // turns them by 22.5 around the house.
            Quaternion myQuat = Quaternion.Euler(0, transform.rotation.eulerAngles.y - oldQuat.eulerAngles.y, 0);
            StartCoroutine(KugelgeneratorMitdrehen(myQuat, transform.position));
            bNichtLeer = true;
        }
        bool bTueren = false;
        // Doors and windows count as a change only when the stored value differs from the current
        // one.
        if (myBatchScript.getParameterBoolRef("bTuerenAuf", ref bTueren))
        {
            if (bTueren != bTuerenAuf)
            {
                TuerenAufZu(bTueren);
                bNichtLeer = true;
            }
        }
        bool bFenster = false;
        if (myBatchScript.getParameterBoolRef("bFensterAuf", ref bFenster))
        {
            if (bFenster != bFensterAuf)
            {
                FensterAufZu(bFenster);
                bNichtLeer = true;
            }
        }
        // Gravity is copied directly into bGravEin and does not by itself mark the step as
        // non-empty.
        myBatchScript.getParameterBoolRef("bGravEin", ref bGravEin);
        // A step that changed nothing is not recorded; instead the old ID attribute is stored in
        // iDalt and iDChanAlt and the house is registered through GOSuchenAdd.
        if (bNichtLeer)
        {
            BatchEintragen(iDX);
        }
        else
        {
            Debug.Log("leere Änderung");
            iDscript iDX1 = gameObject.GetComponent<iDscript>();
            iDX1.iDalt = myBatchScript.getAttributAltInt("ID");
            iDX1.iDChanAlt = iDX1.iDalt;
            myBatchScript.GOSuchenAdd(gameObject, myBatchScript.getAttributAltInt("ID"), iDX1.iD);
        }
        // With a rotation the step is ended only after waitForDrehen, because the generators turn
        // over several frames.
        if (bChangeRot)
        {
            StartCoroutine(waitForDrehen());
        }
        else
        {
            myBatchScript.stepEnd();
        }
		// bCopy is true only during this call.
		bCopy = false;
    }

    /// <summary>
    /// Waits for KugelgeneratorMitdrehen for at most 10 frames and then ends the Batch step either
    /// way.
    /// </summary>
    IEnumerator waitForDrehen()
    {
        for (int i = 0; i < 10; i++)
        {
            yield return new WaitForEndOfFrame();
            if (bDrehenFertig)
            {
                break;
            }            
        }
        myBatchScript.stepEnd();
    }

    /// <summary>
    /// Returns the footprint of the house as (x extent, z extent). With a Container on Fundament it
    /// is built from the active children of Fundament; otherwise it is the first child's localScale
    /// in x and z.
    /// </summary>
    public Vector2 getSizeHaus()
    {
        Vector2 size = new Vector2();
        GameObject gBasis = transform.Find("Fundament").gameObject;
        if (gBasis.GetComponent<Container>() != null)
        {
            float xMax = 0;
            float zMax = 0;
            Vector2 v2HausPos = new Vector2(transform.position.x, transform.position.z);
            for (int i = 0; i < gBasis.transform.childCount; i++)
            {
                Transform tChild = gBasis.transform.GetChild(i);
                if (tChild.gameObject.activeInHierarchy)
                {
                    // Distances are taken relative to the house position and made positive, so
                    // only how far a child reaches counts, not the side it is on.
                    Vector2 v2ContPos = new Vector2(tChild.position.x, tChild.position.z) - v2HausPos;
                    if (v2ContPos.x < 0)
                    {
                        v2ContPos.x = -v2ContPos.x;
                    }
                    if (v2ContPos.y < 0)
                    {
                        v2ContPos.y = -v2ContPos.y;
                    }
                    // Example: a child offset by (3, -4) in x and z with localScale (5, 1, 6)
                    // gives candidates 8 for x and 10 for z; the largest candidates over all
                    // active children are returned.
                    if (tChild.localScale.x + v2ContPos.x > xMax)
                    {
                        xMax = tChild.localScale.x + v2ContPos.x;
                    }
                    if (tChild.localScale.z + v2ContPos.y > zMax)
                    {
                        zMax = tChild.localScale.z + v2ContPos.y;
                    }
                }
            }
            size.x = xMax;
            size.y = zMax;
        }
        else
        {
            size.x = gBasis.transform.GetChild(0).localScale.x;
            size.y = gBasis.transform.GetChild(0).localScale.z;
        }
        return size;
    }

    /// <summary>
    /// Marks the session as having changes; this needs the menu, because the close button and its
    /// text are used directly.
    /// </summary>
    private void BearbeitungsssperreSetzen()
    {
        bBearbeitungsSperre = true;
        myButtonMenueSchliessen.interactable = true;
        myTextMenueSchliessen.text = "abspeichern";
    }

    /// <summary>
    /// Starts monitoring the house's rigidbodies, unless it is already being monitored, the Inaktiv
    /// script reports the edit collision lock, or building is running.
    /// </summary>
    public void StartUeberwachungExplosion()
    {
        // && binds tighter than ||, so the lock is only queried when myInactiveScript is already
        // set; otherwise it is looked up just below.
        if (bExplosionInHaus || myInactiveScript != null && myInactiveScript.getKollisionssperreWegenBearbeitung())
        {
            return;
        }
        if (myInactiveScript == null)
        {
            myInactiveScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        }
        if (myInactiveScript.BauenLaeuft())
        {
            return;
        }
        if (myFlusssteuerung == null)
        {
            GameObject myInac = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myInac.GetComponent<Flusssteuerung>();
        }
        // The flag is set before the coroutine starts, so a second call in the same frame returns
        // at once.
        bExplosionInHaus = true;
        myInactiveScript.AddBewegungsUeberwachung(gameObject);
        // The list is rebuilt for each run from the current hierarchy.
        myRigidList = new List<rigList>();
        CountRigid();
        StartCoroutine(ExplosionUeberwachen());
    }

    /// <summary>
    /// Resets the count and refills myRigidList from the whole hierarchy below the house.
    /// </summary>
    private void CountRigid()
    {
        myRigidCount = 0;
        proceedLevelRigidCount(transform);
    }
    /// <summary>
    /// Depth-first walk: children are visited before the node itself, so descendants come before
    /// their parent in the list.
    /// </summary>
    private void proceedLevelRigidCount(Transform myObjectStart)
    {
        for (int i = 0; i < myObjectStart.childCount; i++)
        {
            Transform tWand = myObjectStart.GetChild(i);
            if (tWand.childCount > 0)
            {
                proceedLevelRigidCount(tWand);
            }

            // Any child with a Rigidbody is listed, except a Bauplatte marked bFundament and a
            // Container that fails the check below; the separate branches differ only in those two
            // checks.
            if (tWand.GetComponent<Rigidbody>() != null)
            {
                if (tWand.GetComponent<RasterObjekte.Wuerfel2>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.GetComponent<RasterObjekte.Bauplatte>() != null)
                {
                    RasterObjekte.Bauplatte myBauplatteScript = tWand.GetComponent<RasterObjekte.Bauplatte>();
                    if (!myBauplatteScript.bFundament)
                    {
                        myRigidCount++;
                        rigList myTmpRigLi = new rigList();
                        myTmpRigLi.myRig = tWand.gameObject;
                        myRigidList.Add(myTmpRigLi);
                    }
                }
                else if (tWand.GetComponent<Container>() != null)
                {
                    Container myContainerScript = tWand.GetComponent<Container>();
                    // A Container is added once for each of its children whenever the Bauplatte on
                    // its first child is not a foundation.
                    for (int j = 0; j < myContainerScript.transform.childCount; j++)
                    {
                        RasterObjekte.Bauplatte myBauplatteScript = myContainerScript.transform.GetChild(0).GetComponent<RasterObjekte.Bauplatte>();
                        if (myBauplatteScript != null)
                        {
                            if (!myBauplatteScript.bFundament)
                            {
                                myRigidCount++;
                                rigList myTmpRigLi = new rigList();
                                myTmpRigLi.myRig = tWand.gameObject;
                                myRigidList.Add(myTmpRigLi);
                            }
                        }
                    }
                }
                else if (tWand.GetComponent<Tuer>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.GetComponent<Fenster>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.GetComponent<Wand>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.GetComponent<Etage>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.GetComponent<Dach>() != null)
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else if (tWand.tag == "Dachteil")
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
                else
                {
                    myRigidCount++;
                    rigList myTmpRigLi = new rigList();
                    myTmpRigLi.myRig = tWand.gameObject;
                    myRigidList.Add(myTmpRigLi);
                }
            }
        }
    }

    /// <summary>
    /// Polls the listed rigidbodies in batches of up to 200 and removes each Rigidbody once it has
    /// slowed down, splitting at most one Wand per batch. The loop stops when a full round finds
    /// nothing left to do or the edit lock comes on, and then starts Unsichtbar.
    /// </summary>
    private IEnumerator ExplosionUeberwachen()
    {
        bRigidActive = true;
        int iOffset = 0;
        bool bGefunden = true;
        bool bWandZerlegt = false;
        // Gives the physics 20 seconds before the first check.
        yield return new WaitForSeconds(20f);
        // 50 doubles as the value for a fresh pass: a pass that inspected no Rigidbody or used up
        // the budget waits one second before the next, a busy Flusssteuerung also costs one
        // second, and otherwise only one frame is waited.
        iGefunden = 50;
        while (bRigidActive && !myInactiveScript.getKollisionssperreWegenBearbeitung())
        {
            if (iGefunden <= 0 || iGefunden == 50)
            {
                yield return new WaitForSeconds(1f);
                iGefunden = 50;
            }
            else if (myFlusssteuerung.bFlusssteuerungBeschaeftigt)
            {
                yield return new WaitForSeconds(1f);
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }
            // Batch size is the rest of the list, capped at 200: with 450 entries the batches have
            // 200, 200 and 50 entries at offsets 0, 200 and 400.
            for (int i = 0; i < Mathf.Min(myRigidCount - iOffset, 200); i++)
            {
                if (i + iOffset < 0 || i + iOffset > myRigidCount)
                {
                    bGefunden = true;
                    continue;
                }
                else if (myRigidList[i + iOffset].myRig == null)
                {
                    // Entries whose object has been destroyed are logged with their index and
                    // skipped without setting bGefunden.
                    Debug.Log(i + iOffset);
                    continue;
                }

                else if (myRigidList[i + iOffset].bDeaktEigen || myRigidList[i + iOffset].bDeaktSonst)
                {
                    // Entries whose Rigidbody was already removed are skipped, which lets the loop
                    // end once all entries are done.
                    continue;
                }
                else if (myFlusssteuerung.myDisabledGOs.Find(el => el == myRigidList[i + iOffset].myRig) != null)
                {
                    // While Flusssteuerung holds the object disabled the entry is only flagged and
                    // not inspected.
                    myRigidList[i + iOffset].bDeaktFluss = true;
                    bGefunden = true;
                    continue;
                }
                else if (myRigidList[i + iOffset].bDeaktFluss)
                {
                    // An entry leaving the disabled list is released with a one-second pause and
                    // inspected on a later pass.
                    myRigidList[i + iOffset].bDeaktFluss = false;
                    bGefunden = true;
                    yield return new WaitForSeconds(1f);
                    continue;
                }
                else
                {
                    // Each Rigidbody inspected uses up one unit of the iGefunden budget.
                    Rigidbody myRgb = myRigidList[i + iOffset].myRig.GetComponent<Rigidbody>();
                    if (myRgb != null)
                    {
                        iGefunden--;
                        // A body below y -5000 has its Rigidbody destroyed, and the Flusssteuerung
                        // counter is lowered without going below zero.
                        if (myRgb.position.y < -5000)
                        {
                            Destroy(myRgb);
                            if (myFlusssteuerung.counterNewRigid > 0)
                            {
                                myFlusssteuerung.counterNewRigid -= 1;
                            }
                        }
                        bGefunden = true;
                        Wand myWandTemp = myRigidList[i + iOffset].myRig.GetComponent<Wand>();
                        if (myWandTemp != null && !bWandZerlegt
                            && myFlusssteuerung.numRigidbodies < myFlusssteuerung.counterNewRigidMax
                            && !myFlusssteuerung.bFlusssteuerungBeschaeftigt)
                        {
                            // A Wand is split only when Flusssteuerung is below its rigidbody
                            // maximum and not busy, and at most once per batch.
                            myWandTemp.WandZerlegen();
                            bWandZerlegt = true;
                            Etage myEtage = null;
                            // The wall's grandparent is expected to be the Etage
                            // (Etage/Waende/wall); its own Rigidbody is removed and bRigidSp is
                            // set.
                            if (myWandTemp.transform.parent.parent != null)
                            {
                                myEtage = myWandTemp.transform.parent.parent.gameObject.GetComponent<Etage>();
                            }
                            if (myEtage != null)
                            {
                                myEtage.bRigidSp = true;
                                if (myEtage.bHasRigid)
                                {
                                    Destroy(myEtage.gameObject.GetComponent<Rigidbody>());
                                    myEtage.bHasRigid = false;
                                }
                            }
                            if (myEtage != null)
                            {
                                // The ceiling is the first child of "Decke" plus the floor number;
                                // its Container, or else its Bauplatte, starts watching its own
                                // movement.
                                Container myContainer = myEtage.transform.Find("Decke" + myEtage.EtagenNummer.ToString()).GetChild(0).GetComponent<Container>();
                                if (myContainer != null && !myContainer.bHasRigids)
                                {
                                    StartCoroutine(myContainer.BewegungUeberwachen());
                                }
                                else
                                {
                                    RasterObjekte.Bauplatte myBauplatteScript = myEtage.transform.Find("Decke" + myEtage.EtagenNummer.ToString()).GetChild(0).GetComponent<RasterObjekte.Bauplatte>();
                                    if (myBauplatteScript != null)
                                    {
                                        StartCoroutine(myBauplatteScript.BewegungUeberwachen());
                                    }
                                }
                            }
                        }
                        // A Rigidbody is removed on an inspection after the first one if both
                        // squared velocities are below 10, that is speeds below about 3.16. The
                        // first inspection sets bRuhig, fast or slow, so no body is removed the
                        // first time it is seen.
                        if (myRgb.velocity.sqrMagnitude < 10f && myRgb.angularVelocity.sqrMagnitude < 10f && myRigidList[i + iOffset].bRuhig)
                        {
                            RasterObjekte.Bauplatte myBauplatteScript = myRgb.GetComponent<RasterObjekte.Bauplatte>();
                            if (myBauplatteScript != null)
                            {
                                // Plates and containers that are watching their own movement keep
                                // their Rigidbody for now.
                                if (myBauplatteScript.bBewegungWirdUeberwacht)
                                {
                                    continue;
                                }
                                // Only the first matching script type gets its rigid flag cleared;
                                // for a Dachteil the flag of the parent Dach is cleared.
                                myBauplatteScript.hasRigid = false;
                            }
                            else
                            {
                                Container myContainer = myRgb.GetComponent<Container>();
                                if (myContainer != null)
                                {
                                    if (myContainer.bBewegungWirdUeberwacht)
                                    {
                                        continue;
                                    }
                                    myContainer.bHasRigid = false;
                                }
                                else
                                {
                                    RasterObjekte.Wuerfel2 myWuerfelScript = myRgb.GetComponent<RasterObjekte.Wuerfel2>();
                                    if (myWuerfelScript != null)
                                    {
                                        myWuerfelScript.bHasRigid = false;
                                    }
                                    else
                                    {
                                        Tuer myTuerScript = myRgb.GetComponent<Tuer>();
                                        if (myTuerScript != null)
                                        {
                                            myTuerScript.bHasRigid = false;
                                        }
                                        else
                                        {
                                            Fenster myFensterScript = myRgb.GetComponent<Fenster>();
                                            if (myFensterScript != null)
                                            {
                                                myFensterScript.bHasRigid = false;
                                            }
                                            else
                                            {
                                                Wand myWaendScript = myRgb.GetComponent<Wand>();
                                                if (myWaendScript != null)
                                                {
                                                    myWaendScript.bHasRigid = false;
                                                }
                                                else
                                                {
                                                    Etage myEtageScript = myRgb.GetComponent<Etage>();
                                                    if (myEtageScript != null)
                                                    {
                                                        myEtageScript.bHasRigid = false;
                                                    }
                                                    else
                                                    {
                                                        Dach myDachScript = myRgb.GetComponent<Dach>();
                                                        if (myDachScript != null)
                                                        {
                                                            myDachScript.bHasRigid = false;
                                                        }
                                                        else if (myRgb.tag == "Dachteil")
                                                        {
                                                            Dach myDachTeil = myRgb.transform.parent.GetComponent<Dach>();
                                                            if (myDachTeil != null)
                                                            {
                                                                myDachTeil.bHasRigid = false;
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // After removal the entry is marked bDeaktEigen and the Flusssteuerung
                            // counter is lowered without going below zero.
                            Destroy(myRgb);
                            myRigidList[i + iOffset].bDeaktEigen = true;
                            if (myFlusssteuerung.counterNewRigid > 0)
                            {
                                myFlusssteuerung.counterNewRigid -= 1;
                            }
                        }
                        else
                        {
                            myRigidList[i + iOffset].bRuhig = true;
                        }
                    }
                }
            }
            // The loop ends after the last batch if nothing since the last wrap to offset 0 set
            // bGefunden, meaning that every remaining entry was null or already handled.
            if (!bGefunden && iOffset > myRigidCount - 200)
            {
                bRigidActive = false;
                bExplosionInHaus = false;
                break;
            }
            // With 450 entries the offset goes 0, 200, 400, and then 600 wraps to 0 and clears
            // bGefunden for the next round.
            iOffset += 200;
            bWandZerlegt = false;
            if (iOffset > myRigidCount)
            {
                iOffset = 0;
                bGefunden = false;
                continue;
            }
        }
        // Reached after the loop ends or when the edit lock comes on; in both cases the house is
        // removed from the movement monitoring and Unsichtbar starts.
        bExplosionInHaus = false;
        bUnsichtbarAktiv = true;
        myInactiveScript.RemoveBewegungsUeberwachung(gameObject);
        StartCoroutine(Unsichtbar());
    }
    /// <summary>
    /// Checks once a second and toggles the children: all are shown when a roof renderer is counted
    /// as visible and the camera is within 2000 units, otherwise every child except "Daecher" is
    /// hidden.
    /// </summary>
    private IEnumerator Unsichtbar()
    {
        // The renderers are collected once, when the coroutine starts, from the "Daecher" subtree
        // only.
        myRenderers = transform.Find("Daecher").GetComponentsInChildren<Renderer>();
        while (bUnsichtbarAktiv)       
        {
			yield return new WaitForSeconds(1f);
			if (myInactiveScript == null)
            {
                myInactive = GameObject.Find("InaktivierbareObjekte");
                myInactiveScript = myInactive.GetComponent<Inaktiv>();
            }
            
            // Nothing is toggled while there is no camera or Batch script, while Batch is active,
            // while the house is inactive, or while the camera is named "SceneCamera".
            Camera camMerk = myInactiveScript.getCam();
            if (camMerk == null || myBatchScript == null || myBatchScript.bAktiv
                || camMerk == null || !gameObject.activeInHierarchy || camMerk.name == "SceneCamera")
            {
                continue;                
            }
            Renderer myRend = null;
            // myRend ends as the first visible renderer, or else the last one examined, or null
            // when the array is empty or the last one is "Fluffy Smoke".
            for (int j = 0; j < myRenderers.Length; j++)
            {
                myRend = myRenderers[j];
                if (myRend.name == "Fluffy Smoke")
                {
                    myRend = null;
                    continue;
                }
                if (myRend.isVisible)
                {
                    break;
                }
            }
            // "Daecher" is never deactivated here, so its renderers stay active and can still be
            // tested in later rounds.
            if (myRend != null)
            {
                // Example: a camera 1500 units away shows every child; one 2500 units away hides
                // every child except Daecher.
                if (Vector3.Magnitude(camMerk.transform.position - transform.position) < 2000f)
                {
                    for (int k = 0; k < transform.childCount; k++)
                    {
                            transform.GetChild(k).gameObject.SetActive(true);
                            continue;
                    }					
				}
                else
                {
                    for (int k = 0; k < transform.childCount; k++)
                    {
                        GameObject myGameUnsichtbar = transform.GetChild(k).gameObject;
                        if (myGameUnsichtbar.name == "Daecher")
                        {
                            continue;
                        }
                        else
                        {
                            myGameUnsichtbar.SetActive(false);
                        }                        
                    }
                }
            }
            else
            {
                for (int k = 0; k < transform.childCount; k++)
                {
                    GameObject myGameUnsichtbar = transform.GetChild(k).gameObject;
                    if (myGameUnsichtbar.name == "Daecher")
                    {
                        continue;
                    }
                    else
                    {
                        myGameUnsichtbar.SetActive(false);
                    }
                }
            }

        }
    }

    /// <summary>
    /// Walks both hierarchies in parallel by child index and copies the stored material from each
    /// LOD1Wand's UnSichtbar in the original to the clone; this needs both trees to have the same
    /// shape, as they do right after Instantiate.
    /// </summary>
    private void correctMatLodLevel(GameObject myGameAlt, ref GameObject myGameNeu)
    {
        for (int i = 0; i < myGameAlt.transform.childCount; i++)
        {
            GameObject myGameThis = myGameAlt.transform.GetChild(i).gameObject;
            GameObject myGameNew = myGameNeu.transform.GetChild(i).gameObject;
            // Only objects named exactly "LOD1Wand" are handled, and the clone's matching child
            // must carry an UnSichtbar component.
            if (myGameThis.name == "LOD1Wand")
            {
                UnSichtbar myUnSichtbaer = myGameThis.GetComponent<UnSichtbar>();
                myGameNew.GetComponent<UnSichtbar>().myMaterialCopy = myUnSichtbaer.getMaterialMerk();
            };
            // The walk recurses into every child that has children of its own, whatever its name.
            if (myGameThis.transform.childCount > 0)
            {
                correctMatLodLevel(myGameThis, ref myGameNew);
            }
        }
    }

}
