/*
 * Sets up the build-mode camera controller and wires its menu buttons. Start looks up prefab
 * templates under the "Vorlagen" object by child name, fetches shared scene components (Inaktiv,
 * Batch, Autopilot, MouseLook2, ObjektBedienung, Raster), copies the pose of "Camera2" onto this
 * object and, when the game is in building state, attaches the build menu. MenueBauenEinhaengen
 * and MenueBauenAushaengen are a pair: the first registers click handlers on the build-menu
 * buttons and the move buttons, the second clears them again, and myMenueBauen being non-null
 * marks the attached state. KnoepfeEinstellungenEinhaengen separately collects the settings-menu
 * buttons and toggle and gives each one listener.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public partial class DalvoZo : MonoBehaviour
{
	public bool bMehrfachSelektion;				// gibt an, ob mehrere Objekte selektiert sein dürfen
	public bool menuAction;						// blockiert evtl. Mauswerte auf Trigger
	public bool bUeberwachung;

	[SerializeField] private Vector3 sPosition;
	[SerializeField] private Quaternion sRotation;
	private bool showPopUpWindowBombForce;
	private bool showPopUpWindowBuildWall;
	private bool showPopUpWindowBuildRail;
	private bool showPopUpWindowAufraeumen;
	private bool showPopUpWindowTesthilfe;
	private bool showPopUpWindowSetTrain;
	private bool showPopUpWindowSetMalen;
	private bool showPopUpWindowSetMalenNeu;
	private TestHilfe myTesthilfe;
	private bool bBuildWall;
	public bool bGoBack;
	private bool bAuswahlSelect;
	private GameObject myWuerfel2;
	private Rigidbody myRigid2;
	/// <summary>
	/// Found again in Start among this object's children, including inactive ones, so whatever the
	/// inspector holds is replaced at start-up.
	/// </summary>
	[SerializeField] private MouseLook2 myMouse;
	[SerializeField] private bool aBool;
	[SerializeField] private int iCount;
	[SerializeField] private bool entprell;
	[SerializeField] private string level;
	/// <summary>
	/// Start and MenueBauenEinhaengen both fetch it from the "Oberflieger" object; its labelStyle
	/// is copied into labelStyle and its OnHauptmenueEinstellungen handles the settings button.
	/// </summary>
	[SerializeField] private Autopilot autopilot;
	/// <summary>
	/// Child "ProjektorStillstandskamera" of this object, switched off in Start together with
	/// myProjectorKop.
	/// </summary>
	[SerializeField] private GameObject myProjector;
	private GameObject myProjectorKop;
	private GUIStyle labelStyle;
	[SerializeField] private GameObject instObj;
	[SerializeField] private GameObject vorlagen;
	/// <summary>
	/// Filled in Start from the child of "Vorlagen" named "Bombe"; if no such child exists, the
	/// inspector value is kept.
	/// </summary>
	[SerializeField] private GameObject myBomb;
	[SerializeField] private GameObject myWuerfel;
	[SerializeField] private GameObject myBombV;
	private GameObject mySchieneGerade;
	private GameObject mySchieneGeradeV;
	private GameObject mySchieneGeradeBild;
	private GameObject mySchiene;
	private GameObject mySchieneBogen;
	private GameObject mySchieneBogenBild;
	private GameObject myEmptySchiene;
	private GameObject myZug;
	private GameObject myLok;
	private GameObject myZug2;
	private List<string> myListTag;
	private GameObject myBauplatte;
	private GameObject myBauplatte2;
	private GameObject myEmptyGruppe;
	private bool bSchienenmodus;
	private bool bZugmodus;
	private bool bSFO;
	private RasterObjekte.SchieneEmpty mySchieneScript;
	private Zug myZugScript;
	[SerializeField] private Transform myTransform;
	/// <summary>
	/// Bit mask with only the "Floor" layer set, built in Start; for example, if Floor is layer 8
	/// the mask is 1 &lt;&lt; 8 = 256.
	/// </summary>
	private int layerMask;
	private RaycastHit hitInfo;
	private RaycastHit hitInfo2;
	private string text5;
	private string text6;
	private int iNumHigh;
	private int iNumWidth;
	private int counterBack;
	private bool mySenkrecht;
	private Auswahl myAuswahl;
	private malen myMalen;
	private GameObject myEmpty2;
	private GameObject myTestGame;
	private int iInside;
	private GameObject myEmpty4;
	private bool blocked;
	private GameObject myInactive;
	/// <summary>
	/// Component on "InaktivierbareObjekte" that hands out and (de)activates named menu objects by
	/// string name; the menu methods call GetObject, activate and deActivate on it.
	/// </summary>
	private Inaktiv myInactiveScript;
	private Batch myBatchScript;
	private bool bGoPos;
	private Vector3 tPos;
	private Quaternion tRot;
	private bool bZugSperre;
	private bool bErstLaden;
	private GameObject sliderLight;
	private Slider sliderScript;
	private bool bLightToggle;
	private Text wertLicht;
	private GameObject sliderSound;
	private Slider sliderScriptSound;
	private bool bSoundToggle;
	private Text wertTon;
	private GameObject sliderRaster;
	private Slider sliderScriptRaster;
	private bool bRasterToggle;
	private Text wertRaster;
	private RasterObjekte.Raster myRasterScript;
	private GameObject sliderGeschwindigkeit;
	private Slider sliderScriptGeschwindigkeit;
	private Text wertGeschwindigkeit;
	// Haupt-Bauen-Menü ausblenden
	private GameObject myMenueBauen;
	private GameObject myVerschiebeknoepfe;
	private Button myButtonSzenarios;
	private Button myButtonSchienenLegen;
	private Button myButtonVerschiebenRechts;
	private Button myButtonVerschiebenLinks;
	private Button myButtonKopieren;
	private int iHelpContext;
	// Haupt-Bauen-Menü ausblenden Ende
	private bool bMenueAusgeblendet;
	private GameObject myVerschiebebereich;
	// Menüknöpfe für Auswahl der Untermenüs
	private bool bBauplattenmenue;
	private bool bFertigbaumenue;
	private GameObject myMenueAuswahl;
	private GameObject myAuswahlListe;
	private GameObject myMenueFertigbau;
	private GameObject myMenueAktoren;
	// Knoetpfe im Aktoren-Menü für Instanzierung aktivieren
	private GameObject myHaus1;
	private bool bHaeuseruebersicht;
	private bool bPflanzenuebersicht;
	private bool bSiedlungenuebersicht;
	// Knöpfe im Fertigbau-Menü für Instanzierung aktivieren
	private GameObject myWinkelauswahl;
	private Slider sliderScriptRotate;
	private Text wertRotate;
	private float fRotate;
	private Quaternion mQuad;
	private bool bRotateToggle;
	private bool bTranslateToggle;
	private GameObject myHaeuseruebersicht;
	private GameObject myPflanzenuebersicht;
	private GameObject mySiedlungenuebersicht;
	private GameObject myBaum1;
	private GameObject myBusch1;
	private GameObject myBlume1;
	/// <summary>
	/// Parent object whose children Start scans by name to fill the template fields such as myBomb,
	/// myWuerfel and mySchieneGerade.
	/// </summary>
	private GameObject myVorlagen;
	public ObjektBedienung myObjektbedienung;
	private bool bMSelectPressed;
	private bool bMBackPressed;
	private bool bMDoAllRelatedPressed;
	private bool bMDoAllSelectedPressed;
	private bool bMAbbruchPressed;
	public Wand myWandScript;
	private bool bLookObject;
	public GameObject gLookAct;
	private Material matAlt;
	private Material[] matsAlt;
	private matTyp matTypAlt;
	private int[] zulRaster;
	/// <summary>
	/// Start sets this and bauplatteRasterIndex to zulRaster.Length + 1, a value outside the
	/// array's index range; with four allowed raster values both become 5.
	/// </summary>
	private int mauerRasterIndex;
	private int bauplatteRasterIndex;
	private RectTransform myBauVerschiebebereich;
	private Button myButtonLicht;
	private Button myButtonLautstaerke;
	private Button myButtonRaster;
	private Button myButtonGeschwindigkeit;
	private Button myButtonSpeichern;
	private Button myButtonTasten;
	private Button myButtonZeit;
	private Button myButtonPlus;
	private Button myButtonMinus;
	private Toggle myToggleGrEin;
	private GameObject myGruppeGeschwindigkeit;
	private GameObject myGruppeTasten;
	private GameObject myGruppeZeit;
	private Text myTextZeit;
	/// <summary>
	/// ObjektBedienung component of this object; MenueBauenAushaengen releases the mouse through it
	/// and then sets it to null.
	/// </summary>
	private ObjektBedienung myOB;
	private bool bRightMouseButtonDown;
	private bool bSperreBedienung;
	private float fHelligkeitAlt;
	private float fVolumeAlt;
	private int iRasterAlt;
	private int iGeschwindigkeitsSchrittAlt;
	private bool bToggleButtonGeschwindigkeit;
	private bool bToggleTasten;
	private bool bToggleZeit;
	private List<callbackTimeAct> myTimeCallbackList;
	private bool bUntermenueAktoren;
	private Button myButtonBombe;
	private Button myButtonKugelgenerator;
	private Button myButtonSelect3;
	/// <summary>
	/// EventTrigger of the "ButtonAktoren" button; MenueBauenAushaengen clears all of its trigger
	/// entries, not only the one added here.
	/// </summary>
	public EventTrigger eventTrigger10;
	private bool bMauermenue;
	public EventTrigger eventTrigger5;//  Mauer bauan/aus
	private Text myRasterWert;
	private bool bUntermenueAuswaehlenAktiviert;
	public bool bUntermenueKopierenAuswaehlenAktiviert;
	private Kopieren meineKopiervorlage;
	private Button myButtonNeu;
	private Button myButtonAuswahlBlick;
	private Button myButtonAuswahlList;
	private Button myButtonLeer;
	private Button myButtonBauplatteRasterPlus;
	private Button myButtonBauplatteRasterMinus;
	private Button myButtonMauerRasterPlus;
	private Button myButtonMauerRasterMinus;
	/// <summary>
	/// EventTrigger of "ButtonBauplatte"; like eventTrigger3, 4, 5, 8, 9 and 10 it is assigned only
	/// in MenueBauenEinhaengen, so MenueBauenAushaengen relies on that call having run first.
	/// </summary>
	public EventTrigger eventTrigger;
	public EventTrigger eventTrigger2;
	public EventTrigger eventTrigger3;
	private Button myButtonHaeuser;
	private Button myButtonPflanzen;
	private Button myButtonSiedlungen;
	private Button myButtonSelect2;
	public EventTrigger eventTrigger4;
	GameObject myButtonHaus1G;
	GameObject myButtonHausRumpfG;
	private bool bAendermenue;
	private bool bAuswahlSelect2;
	private bool bHausGefunden;
	private bool bPflanzeGefunden;
	private Button myDeleteButton;// mit Löschensymbol können angeklickte Objekte wieder entfernt werden
	private Button myRotateButton;// mit Rotationssymbol können angeklickte Objekte gedreht werden
	private Button myModifyButton;// mit Hammersymbol können angeklickte Objekte in ihren Eigenschaften korrigiert werden
	private Button myTranslateButton;// mit Kreuzsymbol können angeklickte Objekte bewegt werden
	private GameObject myObjectAlt;
	private bool bGefunden;
	private GameObject myBeschriftungsobjekt;
	private GameObject myFensterUebersicht;
	private Button myFensterUebersichtScript;
	private GameObject myButtonFenster;
	private Button myButtonFensterScript;
	private GameObject myButtonTueren;
	private Button myButtonTuerenScript;
	private GameObject myButtonDach;
	private Button myButtonDachScript;
	private bool bFensterUebersicht;
	private GameObject myTuerUebersicht;
	private Button myTuerUebersichtScript;
	private bool bTuerUebersicht;
	private bool bUntermenueHausBearbeiten;
	private GameObject myButtonTreppen;
	private Button myButtonTreppenScript;
	private bool bMSperre;
	private GameObject myVerschiebemenue;
	private const int myVerschiebungRechts = -1150;
	private Button myButtonGRNeu;
	private Button myButtonGRSchliessen;
	private Button myButtonGRAuswahlBlick;
	private Button myButtonGRAuswahlList;
	private GameObject myUntermenueGruppenAuswahl;
	public EventTrigger eventTrigger8;
	private bool bGruppenmenue;
	public bool bBatchmenue;
	public EventTrigger eventTrigger9;
	public bool bToggleFehler;
	private GameObject nTrans;
	private RaycastHit myHit; // Objektwerte bei Treffer eines gerade angezeigten Ray 
	private MatScript myMat;
	private Color myColorAlt;
	private Color myColorEmissionAlt;
	private GameObject lastView;
	private bool bLookRunning;
	private Schienenabbild mySchienenabbild;
	public bool bRueckfaerbSperre;
	private Ray myRayAlt;
	private RaycastHit[] myHits;// zusätzlicher Test auf Rückseite
	private float myDistanceLast;
	private float myDistanceLastMin;
	private float myDistanceLastOri;
	private List<myLookSort> myLookList; // Sortierte Liste aller getroffenen Objekte
	private bool bSetLookObjectNeu;    // Liste myLookList neu einbaun, falls Objekt nicht mehr zur Auswahl zur Verfügung steht
	private bool bUntenSelektiert;
	public bool bNewContainer;
	private bool bLookSuspended;
	private GameObject myUntermenueZugauswahl;
	private Transform verschiebbarerBereich;
	private RectTransform verschiebbarerBereichRect;
	private Dropdown myDropdownSchienensystem;
	private Text myTextLabelDropdownSchienensystem;
	private Dropdown myDropdownZugauswahl;
	private Text myTextLabelDropdownZugauswahl;
	private Button myButtonAuswahl;
	private Button myButtonNeuenZug;
	private Button myButtonAbbrechen;
	private List<RasterObjekte.SchieneEmpty> mySchienensystemList;
	private List<Zug> myListZuege;
	private string nameZugAusgewaehlt;
	private GameObject myZeigerCursor;
	private GameObject myZeigerObject;

	// Use this for initialization
	public void Start()
	{
		// Switches the current thread's culture to the invariant culture, so number formatting and
		// parsing, such as timeAct.ToString() in the settings menu, always uses '.' as the decimal
		// separator whatever the system locale.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		showPopUpWindowBombForce = false;
		showPopUpWindowBuildWall = false;
		showPopUpWindowBuildRail = false;
		showPopUpWindowTesthilfe = false;
		bBatchmenue = false;          // Batchmenü
		iHelpContext = 1;
		bSchienenmodus = false;
		myTesthilfe = null;
		bBuildWall = false;
		bZugSperre = false;
		// GameObject.Find only returns active objects; if "Vorlagen" is missing or inactive, the
		// loop below fails on a null reference.
		myVorlagen = GameObject.Find("Vorlagen");
		GameObject go;
		// Each child is compared by exact name against each template name; if several children
		// share a name, the last one wins, and a name that is not present leaves its field
		// unchanged.
		for (int i = 0; i < myVorlagen.transform.childCount; i++)
		{
			go = myVorlagen.transform.GetChild(i).gameObject;
			if (go.name == "Bombe")
				myBomb = go;
			if (go.name == "EmptyWuerfel")
				myWuerfel = go;
			if (go.name == "BombeVerzoegert")
				myBombV = go;
			if (go.name == "SchieneGerade")
				mySchieneGerade = go;
			if (go.name == "SchieneGeradeV")
				mySchieneGeradeV = go;
			if (go.name == "SchieneBogen")
				mySchieneBogen = go;
			if (go.name == "EmptySchiene")
				myEmptySchiene = go;
			if (go.name == "SchieneGeradeMenue")
				mySchieneGeradeBild = go;
			if (go.name == "SchieneBogenMenue")
				mySchieneBogenBild = go;
			if (go.name == "Zug")
				myZug = go;
			if (go.name == "Bauplatte")
				myBauplatte = go;
			if (go.name == "EmptyGruppe")
				myEmptyGruppe = go;
		}
        counterBack = 0;
		bAuswahlSelect = false;
		iInside = 2;
		// Passing true also searches inactive children, which is needed because the camera holding
		// MouseLook2 may be inactive when Start runs.
		myMouse = transform.GetComponentInChildren<MouseLook2>(true); // Start is also called on the inactive camera (Szenarios)
		// Limits the vertical look range of MouseLook2 to between -60 and +60 (60e0f is simply
		// 60f).
		myMouse.maximumY = 60e0f;
		myMouse.minimumY = -60e0f;
		GameObject fho = GameObject.Find("Oberflieger");
		myInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
		myBatchScript = myInactive.GetComponent<Batch>();
		autopilot = fho.GetComponent<Autopilot>();
		// transform.Find only searches direct children of this object by name; a missing projector
		// child makes .gameObject throw.
		myProjector = transform.Find("ProjektorStillstandskamera").gameObject;
		myProjector.SetActive(false);
		myProjectorKop = transform.Find("ProjektorKopStillstandskamera").gameObject;
		myProjectorKop.SetActive(false);

		// Places this object exactly at the rotation and position of the "Camera2" object that
		// Inaktiv manages.
		gameObject.transform.rotation = myInactiveScript.GetObject("Camera2").transform.rotation;
		gameObject.transform.position = myInactiveScript.GetObject("Camera2").transform.position;
		labelStyle = autopilot.labelStyle;
		instObj = GameObject.Find("InstObjekte");
		// LayerMask.NameToLayer returns -1 for an unknown layer name, and in C# 1 << -1 shifts by
		// 31, so the mask would then become int.MinValue.
		layerMask = 1 << LayerMask.NameToLayer("Floor");
		hitInfo = new RaycastHit();
		bGoBack = false;
		// Auswahl, malen and Raster are taken from this same GameObject; zulRaster below depends
		// on the Raster component being present.
		myAuswahl = gameObject.GetComponent<Auswahl>();
		myMalen = gameObject.GetComponent<malen>();
		myRasterScript = gameObject.GetComponent<RasterObjekte.Raster>();
		zulRaster = myRasterScript.GetRasterArray();
		bauplatteRasterIndex = zulRaster.Length + 1;
		mauerRasterIndex = zulRaster.Length + 1;
		myBauVerschiebebereich = myInactive.transform.Find("MenueBauen/Verschiebebereich").gameObject.GetComponent<RectTransform>();
		bErstLaden = false;
		FensterTuerSelektierbarMachen(true);
		myOB = gameObject.GetComponent<ObjektBedienung>();
		// Only in building state: the current look object is handed to ObjektBedienung and its
		// Start is called directly, provided the object menu is not locked and mouse look is off.
		if (myInactiveScript.eSpielstatus == spStatus.Bauen)
		{
			if (!bSperreObjektmenue && !myMouse.enabled)
			{
				myOB.myObjectLookU = gLookAct;
				myOB.Start();
			}
			// The null check on myMenueBauen keeps the listeners from being registered a second
			// time, and bSperreBedienung suppresses the menu entirely.
			if (myMenueBauen == null && !bSperreBedienung)
				MenueBauenEinhaengen();
		}
	}

	// zum Beenden der Trigger
	public void getAuswahl(ref Auswahl myAuswahl2)
	{
		myAuswahl2 = myAuswahl;
	}

	// zum Gruppenaufbau
	public void getEmpty2(ref GameObject myEmpty22)
	{
		myEmpty22 = myEmpty2;
	}

	/// Knöpfe für Bauen einhängen
	public void MenueBauenEinhaengen()
	{
		// myMenueBauen is the attached marker; without this early return each call would stack
		// another listener on every button, and handlers would fire several times per click.
		if (myMenueBauen != null)
			return;

		// Covers a call made before Start has run, when the Inaktiv reference is not set yet.
		if (myInactiveScript == null)
		{
			myInactive = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript = myInactive.GetComponent<Inaktiv>();
		}

		myMenueBauen = myInactiveScript.GetObject("MenueBauen");
		myInactiveScript.activate("MenueBauen");

		bMenueAusgeblendet = false;
		// Find with a slash path walks the hierarchy below the menu, here the child
		// "Verschiebebereich" and then its child "ButtonBauplatte".
		GameObject go1 = myMenueBauen.transform.Find("Verschiebebereich/ButtonBauplatte").gameObject;
		eventTrigger = go1.GetComponent<EventTrigger>();
		// AddEventTrigger takes the callback, the trigger type and the target EventTrigger; every
		// build-menu button here reacts on PointerClick.
		AddEventTrigger(OnButtonBauplattePressed, EventTriggerType.PointerClick, eventTrigger);
		GameObject go2 = myMenueBauen.transform.Find("Verschiebebereich/ButtonEinstellungen").gameObject;
		eventTrigger3 = go2.GetComponent<EventTrigger>();
		if (autopilot == null)
		{
			GameObject fho1 = GameObject.Find("Oberflieger");
			autopilot = fho1.GetComponent<Autopilot>();
		}
		AddEventTrigger(autopilot.OnHauptmenueEinstellungen, EventTriggerType.PointerClick, eventTrigger3);
		GameObject go3 = myMenueBauen.transform.Find("Verschiebebereich/ButtonFertigbau").gameObject;
		eventTrigger4 = go3.GetComponent<EventTrigger>();
		AddEventTrigger(OnButtonFertigbauPressed, EventTriggerType.PointerClick, eventTrigger4);
		GameObject go4 = myMenueBauen.transform.Find("Verschiebebereich/ButtonMauerBauen").gameObject;
		eventTrigger5 = go4.GetComponent<EventTrigger>();
		AddEventTrigger(OnButtonMauerPressed, EventTriggerType.PointerClick, eventTrigger5);

		GameObject go7 = myMenueBauen.transform.Find("Verschiebebereich/ButtonGruppen").gameObject;
		eventTrigger8 = go7.GetComponent<EventTrigger>();
		AddEventTrigger(OnButtonGruppenPressed, EventTriggerType.PointerClick, eventTrigger8);
		// Unlike the EventTrigger buttons, these are plain UI Buttons and get their handler
		// through onClick.AddListener; MenueBauenAushaengen removes them with RemoveAllListeners.
		myButtonSchienenLegen = myMenueBauen.transform.Find("Verschiebebereich/ButtonSchienenLegen").GetComponent<Button>();
		myButtonSchienenLegen.onClick.AddListener(OnButtonSchienenLegenPressed);

		GameObject go8 = myMenueBauen.transform.Find("Verschiebebereich/ButtonBatch").gameObject;
		eventTrigger9 = go8.GetComponent<EventTrigger>();
		AddEventTrigger(OnButtonBatchPressed, EventTriggerType.PointerClick, eventTrigger9);

		GameObject go9 = myMenueBauen.transform.Find("Verschiebebereich/ButtonAktoren").gameObject;
		eventTrigger10 = go9.GetComponent<EventTrigger>();
		myButtonSzenarios = myMenueBauen.transform.Find("Verschiebebereich/ButtonSzenarios").gameObject.GetComponent<Button>();
		myButtonSzenarios.onClick.AddListener(OnButtonSzenariosPressed);
		AddEventTrigger(OnButtonAktorenPressed, EventTriggerType.PointerClick, eventTrigger10);

		myVerschiebeknoepfe = myInactiveScript.GetObject("Verschiebeknoepfe");
		myInactiveScript.activate("Verschiebeknoepfe");
		myButtonVerschiebenLinks = myVerschiebeknoepfe.transform.Find("VerschiebeknopfLinks").gameObject.GetComponent<Button>();
		myButtonVerschiebenLinks.onClick.AddListener(OnButtonVerschiebenLinksPressed);

		myButtonVerschiebenRechts = myVerschiebeknoepfe.transform.Find("VerschiebeknopfRechts").gameObject.GetComponent<Button>();
		myButtonVerschiebenRechts.onClick.AddListener(OnButtonVerschiebenRechtsPressed);
		myButtonKopieren = myMenueBauen.transform.Find("Verschiebebereich/ButtonKopieren").gameObject.GetComponent<Button>();
		myButtonKopieren.onClick.AddListener(OnButtonKopierenPressed);

		// The position display is shown only when Inaktiv reports train control as off.
		if (!myInactiveScript.GetZugsteuerungStatus())
			myInactiveScript.activate("MenuePositionsanzeige");
	}

	/// Knoeepfe für Bauen aushängen
	public void MenueBauenAushaengen()
	{
		// Doing nothing when not attached keeps the eventTrigger and button fields, which only
		// MenueBauenEinhaengen sets, from being dereferenced.
		if (myMenueBauen == null)
			return;
		// Releases the mouse through ObjektBedienung before the menu goes away; the reference is
		// then dropped, so this release happens at most once.
		if (myOB != null)
		{
			myOB.OnButtonMouseRelPressed();
			myOB = null;
		}
		myInactiveScript.deActivate("MenueBauen");
		// Clearing the whole triggers list removes every entry on these EventTriggers, including
		// any that other code may have added.
		eventTrigger.triggers.Clear();
		eventTrigger3.triggers.Clear();
		eventTrigger4.triggers.Clear();
		eventTrigger5.triggers.Clear();
		eventTrigger8.triggers.Clear();
		eventTrigger9.triggers.Clear();
		eventTrigger10.triggers.Clear();
		myInactiveScript.deActivate("Verschiebeknoepfe");
		myButtonVerschiebenLinks.onClick.RemoveAllListeners();
		myButtonVerschiebenRechts.onClick.RemoveAllListeners();
		myButtonSzenarios.onClick.RemoveAllListeners();
		myButtonSchienenLegen.onClick.RemoveAllListeners();
		myButtonKopieren.onClick.RemoveAllListeners();
		bMenueAusgeblendet = true;
		// Resetting the marker allows a later MenueBauenEinhaengen call to attach the menu again.
		myMenueBauen = null;

		myInactiveScript.deActivate("MenuePositionsanzeige");
	}

	///     MENUEEINSTELLUNGEN
	public void KnoepfeEinstellungenEinhaengen()
	{
		// Fetches Inaktiv and Batch afresh on every call, so this works whether or not Start has
		// already run.
		myInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();
		myBatchScript = myInactive.GetComponent<Batch>();
		GameObject go = myInactiveScript.GetObject("MenueEinstellungen");
		myGruppeGeschwindigkeit = go.transform.Find("VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit").gameObject;
		myGruppeTasten = go.transform.Find("VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeTasten").gameObject;
		myGruppeZeit = go.transform.Find("VerschiebbarerBereich/ButtonGeschwindigkeit/GruppeGeschwindigkeit/GruppeZeit").gameObject;
		// Passing true includes buttons inside inactive groups; each button is matched by exact
		// name, and if names repeat, the last match is kept.
		Component[] myButtons = go.GetComponentsInChildren<Button>(true);
		foreach (Button aobject in myButtons)
		{
			if (aobject.name == "ButtonLicht")
				myButtonLicht = aobject;
			if (aobject.name == "ButtonLautstaerke")
				myButtonLautstaerke = aobject;
			if (aobject.name == "ButtonRaster")
				myButtonRaster = aobject;
			if (aobject.name == "ButtonGeschwindigkeit")
				myButtonGeschwindigkeit = aobject;
			if (aobject.name == "ButtonSpeichern")
				myButtonSpeichern = aobject;
			if (aobject.name == "ButtonTasten")
				myButtonTasten = aobject;
			if (aobject.name == "ButtonZeit")
				myButtonZeit = aobject;
			if (aobject.name == "ButtonPlus")
				myButtonPlus = aobject;
			if (aobject.name == "ButtonMinus")
				myButtonMinus = aobject;
		}
		Component[] myToggles = go.GetComponentsInChildren<Toggle>(true);
		foreach (Toggle aobject in myToggles)
		{
			if (aobject.name == "GrEin")
				myToggleGrEin = aobject;
		}
		// The placeholder of the time input field shows the current timeAct value, formatted with
		// the invariant culture set in Start.
		myTextZeit = myGruppeZeit.transform.Find("InputField/Placeholder").GetComponent<Text>();
		myTextZeit.text = timeAct.ToString();
		// Genau ein Listener pro Button !!!!!
		myButtonLicht.onClick.AddListener(OnEinstellmenueLicht);
		myButtonLautstaerke.onClick.AddListener(OnEinstellmenueTon);
		myButtonRaster.onClick.AddListener(OnEinstellmenueRaster);
		myButtonGeschwindigkeit.onClick.AddListener(OnButtonGeschwindigkeitPressed);
		myButtonSpeichern.onClick.AddListener(OnEinstellmenueSpeichern);
		myButtonTasten.onClick.AddListener(OnEinstellmenueTastenPressed);
		myButtonZeit.onClick.AddListener(OnEinstellmenueZeitPressed);
		myButtonPlus.onClick.AddListener(OnEinstellmenuePlusPressed);
		myButtonMinus.onClick.AddListener(OnEinstellmenueMinusPressed);
		// Every change of the "GrEin" toggle is forwarded with its new bool value to
		// Inaktiv.OnChangeGROn.
		myToggleGrEin.onValueChanged.AddListener(myInactiveScript.OnChangeGROn);
	}
}
