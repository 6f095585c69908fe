/*
 * Provides an interactive tool for selecting scene objects, then moving them or copying them.
 * Start opens a selection submenu. The select button or a right click raycasts from the camera and
 * resolves the hit to the unit that should be copied (getObjToCopy). That unit is tinted, lifted
 * onto a highlight layer and stored in selectedObjectsKop alongside a matching dropdown entry. The
 * copy menu (MenueKopierenEinhaengen) then moves the picks or their copies in grid steps, rotates
 * this object's content about a computed pivot, or builds a temporary preview offset by measured
 * extents plus spacing. Confirming runs KopieAnpassen, which hands each pick to the Batch script's
 * batchCopy coroutine and waits for the FertigKopierenWeiter callback through the shared
 * bEndOfChange3 flag. The two state fields decide which panels and buttons are live, and every
 * menu handler assumes the matching Einhaengen method has already filled its UI fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using RasterObjekte;

public class Kopieren : MonoBehaviour
{
	#region Class variables
	/// <summary>
	/// Centre of the sphere search in StartKopieren; OnButtonSelectPressed sets it to the position
	/// of the collider the camera ray hit.
	/// </summary>
	public Vector3 myPosition;
	/// <summary>
	/// Upper bound for the growing search radius in StartKopieren; a negative value makes
	/// StartKopieren refuse at once. Start sets 30, a select click sets 1.
	/// </summary>
	public float durchmesser;
	public bool gerastert = true;
	public bool bCopy = false;
	public bool bBatch = false;
	int i = 0;
	/// <summary>
	/// Result of the last Physics.OverlapSphere call in StartKopieren; read right after the radius
	/// loop to decide whether anything was found.
	/// </summary>
	Collider[] hitColliders;
	GameObject myGame;
	/// <summary>
	/// Best candidate among the overlap hits; it stays null when no hit had a renderer or a
	/// matching tag.
	/// </summary>
	GameObject myGame2;
	Inaktiv myInactiveScript;
	/// <summary>
	/// The current selection. Each entry lines up with the dropdown option at the same index,
	/// because both are appended together and removed together; StartKopieren replaces the whole
	/// list and OnButtonAbbruchPressed sets it to null.
	/// </summary>
	List<selObjKop> selectedObjectsKop;
	Color myColor;
	Color myColor2;
	bool bWarten = false;
	Batch myBatchScript;
	DalvoZo myStillstandsScript;
	RasterObjekte.Raster myRaster;
	/// <summary>
	/// Average XZ position of the qualifying descendants, with the Y of this transform, as computed
	/// by setPivot; resetPivot sets it to negative infinity.
	/// </summary>
	Vector3 pivotPoint;
	/// <summary>
	/// Guards setPivot so the content is rebased about the pivot only once, until resetPivot clears
	/// it; both rotate handlers check it before rotating.
	/// </summary>
	public bool pivotSet = false;
	bool pivotSetAlt = false;
	bool bGravAn = false;
	bool bGravAnAlt = false;
	GameObject myGneu = null;
	public int iDalt;
	float fRotVorReset;

	/// <summary>
	/// ObjectBedienung component found on the camera object; used for its own selection calls and
	/// to release the mouse when finishing.
	/// </summary>
	ObjektBedienung myOB;
	bool bChanged = false;
	/// <summary>
	/// Scene root whose child "Temp" receives every preview object, both the first copy preview and
	/// the repeat clones.
	/// </summary>
	GameObject myInstObj;
	
	/// <summary>
	/// Flips on each press of the expand button in the copy group, choosing whether the repeat
	/// group is shown or hidden.
	/// </summary>
	bool bToggleMehrKop = false;
	bool bPivotPointWiederholenSetting = false;
	/// <summary>
	/// Pivot of the repeat clone, computed like pivotPoint but with the accumulated height as Y.
	/// </summary>
	Vector3 pivotPointWiederholen;
	GameObject myGneuWiederholen;
	
	//automatisch
	public UnityEngine.UI.Button KnopfKopierenBaumenue;
	private UnityEngine.UI.Button myButtonSelect;
	private UnityEngine.UI.Button myButtonBack;
	private UnityEngine.UI.Button myButtonHelp;
	private UnityEngine.UI.Button myButtonAbbruch;
	private UnityEngine.UI.Button myButtonKopieren;
	private UnityEngine.UI.Button myButtonVerschieben;
	private UnityEngine.UI.Button myButtonDrehenU;
	private UnityEngine.UI.Button myButtonPivot;
	private UnityEngine.UI.Dropdown myDropdownList;
	private EventTrigger myDropEventTrigger;
	/// <summary>
	/// False until the first successful pick; the first pick goes through StartKopieren (which
	/// creates the list), later picks through AuswaehlenWeiter.
	/// </summary>
	private bool bObjektSelektiert = false;
	GameObject myGameGefunden;
	GameObject myEmpty4;
	UnityEngine.UI.Text myText;
	/// <summary>
	/// Set for one second by sperrMehrfachklick after a right-click select, so OnGUI ignores the
	/// same press on its repeated calls.
	/// </summary>
	bool bSperreMehrfachKlick = false;
	
	/// <summary>
	/// One entry per object lifted onto the highlight layer by selectGameObject, holding each
	/// renderer it moved and that renderer's previous layer.
	/// </summary>
	private List<selObj2> mySelObjList = null;
	
	/// <summary>
	/// Non-null only between MenueKopierenEinhaengen and MenueKopierenAushaengen.
	/// </summary>
	private UnityEngine.GameObject myMenueKopieren;
	
	private UnityEngine.UI.Button myButtonHochAndocken;
	private UnityEngine.UI.Button myButtonHochVerschieben;
	private UnityEngine.UI.Button myButtonHochKameraDrehen;
	
	private UnityEngine.UI.Button myButtonRunterAndocken;
	private UnityEngine.UI.Button myButtonRunterVerschieben;
	private UnityEngine.UI.Button myButtonRunterKameraDrehen;
	
	private UnityEngine.UI.Button myButtonLinksMinus;
	private UnityEngine.UI.Button myButtonLinksPlus;
	private UnityEngine.UI.Button myButtonLinksDock;
	private UnityEngine.UI.Button myButtonLinksVerschieben;
	private UnityEngine.UI.Button myButtonLinksKameraDrehen;
	
	private UnityEngine.UI.Button myButtonRechtsMinus;
	private UnityEngine.UI.Button myButtonRechtsPlus;
	private UnityEngine.UI.Button myButtonRechtsDock;
	private UnityEngine.UI.Button myButtonRechtsVerschieben;
	private UnityEngine.UI.Button myButtonRechtsKameraDrehen;
	
	private UnityEngine.UI.Button myButtonVorneMinus;
	private UnityEngine.UI.Button myButtonVornePlus;
	private UnityEngine.UI.Button myButtonVorneDock;
	private UnityEngine.UI.Button myButtonVorneVerschieben;
	private UnityEngine.UI.Button myButtonVorneKameraDrehen;
	
	private UnityEngine.UI.Button myButtonHintenMinus;
	private UnityEngine.UI.Button myButtonHintenPlus;
	private UnityEngine.UI.Button myButtonHintenDock;
	private UnityEngine.UI.Button myButtonHintenVerschieben;
	private UnityEngine.UI.Button myButtonHintenKameraDrehen;
	
	private UnityEngine.UI.Button myButtonFertig;
	private UnityEngine.UI.Button myButtonAllesLoeschen;
	
	private UnityEngine.UI.Button myButtonDrehen;
	private UnityEngine.UI.Button myButtonPlus;
	private UnityEngine.UI.Button myButtonMinus;
	
	private UnityEngine.UI.Button myButtonMehr;
	private UnityEngine.UI.Button myButtonBack2;
	
	private UnityEngine.UI.Button myButtonKopierenAusloesen;
	
	private UnityEngine.UI.Button myButtonFertigKopieren;
	private UnityEngine.UI.Button myButtonAbbrechenKopieren;
	private UnityEngine.UI.Button myButtonMehrKop;
	private UnityEngine.UI.Button myButtonWiederholen;
	
	private UnityEngine.UI.Button myButtonAbstandPlus;
	private UnityEngine.UI.Button myButtonAbstandMinus;
	
	private UnityEngine.UI.Button myButtonRasterPlus;
	private UnityEngine.UI.Button myButtonRasterMinus;
	private UnityEngine.UI.Button myButtonRasterHoehePlus;
	private UnityEngine.UI.Button myButtonRasterHoeheMinus;
	
	private UnityEngine.UI.Button myButtonHoehePlus;
	private UnityEngine.UI.Button myButtonHoeheMinus;
	
	private UnityEngine.UI.Toggle myToggleKopierenNord;
	private UnityEngine.UI.Toggle myToggleKopierenSued;
	private UnityEngine.UI.Toggle myToggleKopierenOst;
	private UnityEngine.UI.Toggle myToggleKopierenWest;
	private UnityEngine.UI.Toggle myToggleKopierenNordOst;
	private UnityEngine.UI.Toggle myToggleKopierenNordWest;
	private UnityEngine.UI.Toggle myToggleKopierenSuedOst;
	private UnityEngine.UI.Toggle myToggleKopierenSuedWest;
	private UnityEngine.UI.Toggle myToggleLinear;
	private UnityEngine.UI.Toggle myToggleRot;
	private UnityEngine.UI.Toggle myToggleGravAn;
	private UnityEngine.UI.Toggle myToggleGruppeAnlegen;
	private UnityEngine.UI.Toggle myToggleOriginal;
	private UnityEngine.UI.Toggle myToggleKopie;
	
	private UnityEngine.GameObject myGruppeHoch;
	private UnityEngine.GameObject myGruppeRunter;
	private UnityEngine.GameObject myGruppeLinks;
	private UnityEngine.GameObject myGruppeRechts;
	private UnityEngine.GameObject myGruppeVorne;
	private UnityEngine.GameObject myGruppeHinten;
	private UnityEngine.GameObject myGruppeOriginal;
	private UnityEngine.GameObject myGruppeDrehen;
	private UnityEngine.GameObject myGruppeGravitationKopieren;
	private UnityEngine.GameObject myGruppeKopieren;
	private UnityEngine.GameObject myGruppeKopWiederholen;
	private UnityEngine.GameObject myGruppeLinear;
	private UnityEngine.GameObject myGruppeRot;
	
	private UnityEngine.UI.Text myTextRasterWert;
	private UnityEngine.UI.Text myTextRasterHoeheWert;
	private UnityEngine.UI.Text myTextWertAbstand;
	private UnityEngine.UI.Text myTextHoeheWert;
	private UnityEngine.UI.Text myButtonMehrText;
	private UnityEngine.UI.Text myButtonMehrKopText;
	/// <summary>
	/// The selection submenu is placed 110 units below this point; with the default zero it sits at
	/// (0, -110, 0).
	/// </summary>
	public UnityEngine.Vector3 positionButtonKopieren = Vector3.zero;
	private UnityEngine.UI.Text myZusWinkel;
	private UnityEngine.UI.Text myNWinkel;
	private UnityEngine.UI.Text myKopierabstand;
	/// <summary>
	/// XZ position of the preview root at the time of measuring (Y is 0 there), used as the
	/// reference for all extents and as the camera reference for repeats.
	/// </summary>
	public UnityEngine.Vector3 myPosOri = Vector3.zero;
	
	/// <summary>
	/// The slider and the input field below each write the other's value, so the two stay in step
	/// whichever one the user edits.
	/// </summary>
	UnityEngine.UI.Slider sliderScriptRotate;
	UnityEngine.UI.InputField wertRotate;
	float fRotate;
	/// <summary>
	/// Allowed grid steps taken from the Raster component; the step buttons cycle an index through
	/// this array and wrap at both ends.
	/// </summary>
	int [] zulRaster;
	Quaternion quatAlt = Quaternion.identity;
	Vector3 posAlt = Vector3.zero;
	
	/// <summary>
	/// Current move and spacing step. It starts at 2 and index 3, and is only taken from zulRaster
	/// once a step button is pressed.
	/// </summary>
	float fRaster = 2;
	float fRasterHoehe = 2;
	float fAbstand = 0;
	int myRasterIndex = 3;
	int myRasterIndexHoehe = 3;
	/// <summary>
	/// Offset of a rotated repeat from this object; KopieAnpassen uses it instead of the preview
	/// position when repeat and rotation are both active.
	/// </summary>
	Vector3 posDiffY = Vector3.zero;
	/// <summary>
	/// Spacing baseline for repeats, set to fAbstand when a copy is started.
	/// </summary>
	float fAbstandSummiert = 0;
	/// <summary>
	/// Repeat counter for linear repeats. It is set to 2 when a copy is started and increased after
	/// each linear repeat, so each new clone lands one step further out.
	/// </summary>
	int iWiederholung = 2;
	float fAngleMerk = 0;
	/// <summary>
	/// Added to the angle of every rotated repeat and to the angle shown in the rotation panel.
	/// </summary>
	float myWinkelSummiert = 0;
	ArrayList transforms = new ArrayList();
	float fHoeheTemp;
	float fAbstandTemp = 0;
	float fWinkelTemp;
	/// <summary>
	/// Step vector for repeats: the summed extents along the chosen direction, for example (0,0,10)
	/// for north when fNord + fSued is 10.
	/// </summary>
	Vector3 posDiffWieder = Vector3.zero;
	/// <summary>
	/// The preview object of the pending copy; null when no copy is pending.
	/// </summary>
	GameObject myKopieTemp;
	/// <summary>
	/// Largest extents found by getGroesse relative to myPosOri. They only grow: each measuring
	/// pass raises a value where an object reaches further, and nothing here lowers them.
	/// </summary>
	float fNord = 0;
	float fSued = 0;
	float fOst = 0;
	float fWest = 0;
	/// <summary>
	/// Heading of the chosen copy direction in degrees: north 0, east 90, south 180, west -90, and
	/// ±45 or ±135 for the diagonals. Rotated repeats turn back by this value.
	/// </summary>
	float fKopierWinkel = 0;
	/// <summary>
	/// Vertical offset added to the preview, changed in steps of fRasterHoehe and never below 0
	/// through the minus button.
	/// </summary>
	float fHoehe = 0;
	float fHoeheSummiert = 0;
	/// <summary>
	/// Sum of all moves since the last record, with negative infinity meaning no move yet;
	/// VerschiebenInBatchDatei writes the result and restores the sentinel.
	/// </summary>
	private Vector3 posDiffSumme = Vector3.negativeInfinity;

	ArrayList transformsWiederholen = new ArrayList();
	//automatisch
	
	public ZustandKopieren gZustandKopierenAktuell;
	/// <summary>
	/// Decides what OnButtonMehrPressed does: in KopierenAngewaehlt it switches to the move panel,
	/// otherwise to the copy panel.
	/// </summary>
	public ZustandKopiermenue gZustandKopiermenueAktuell;
	/// <summary>
	/// Index of the selection entry being copied, read by FertigKopierenWeiter to pick the preview
	/// child at the same index.
	/// </summary>
	int iDurchlaufZaehler;
	int iKopierzaehlerMerk;	
	/// <summary>
	/// Object id handed back by the batch copy callback.
	/// </summary>
	int iDMerk;
	/// <summary>
	/// Handshake between KopieAnpassen and the batch callback: cleared before each object, set by
	/// FertigKopierenWeiter, and polled once per frame.
	/// </summary>
	bool bEndOfChange3 = false;
	
	/// <summary>
	/// First copy id of each copied object, one per selection entry; HelpVerschieben moves these
	/// copies when the copy toggle is on.
	/// </summary>
	private List <int> ObjectIdsCopied;
	float fRotVorResetWiederholen;
	
	/// <summary>
	/// Progress of the copy workflow; KopiermenueAktualisieren maps each value to the buttons and
	/// groups that should be active.
	/// </summary>
	public enum ZustandKopieren
	{
		none,
		KopierenBegonnen, 
		KopierenFertig, 
		WiederholenBegonnen, 
		WiederholenFertig, 
		Auswaehlen, 
		Kopierrichtung, 
		Verschieben, 
		Drehen, 
	};
	
	/// <summary>
	/// Which part of the copy menu is showing; set by the menu handlers and read by
	/// OnButtonMehrPressed.
	/// </summary>
	public enum ZustandKopiermenue
	{
		none, 
		aufgeblendet, 
		KopierenAngewaehlt, 
		KopierenWiederholenAufgeblendet, 
	};
	
    /// <summary>
    /// One selected entry. It holds the hit object, what is needed to restore its look (colour,
    /// material type or the full material array), the resolved unit to copy and the clone made for
    /// the preview.
    /// </summary>
    public class selObjKop
    {
        public selObjKop()
        {
            mySelObj = null;
            myColor = Color.cyan;
            myMat = matTyp.none;
            myMats = null;
            myProjectorObjects = new List<ObjektBedienung.selObj>();
			myObToCopy = null;
			myObTemp = null;
        }

        /// <summary>
        /// The object the ray hit; its renderer is the one that is tinted and restored.
        /// </summary>
        public GameObject mySelObj;
        public Color myColor;
        public matTyp myMat;
        public Material[] myMats;
        public List<ObjektBedienung.selObj> myProjectorObjects;
		/// <summary>
		/// The unit that actually gets copied, for example a whole house. When null, mySelObj
		/// itself is copied and moved.
		/// </summary>
		public GameObject myObToCopy;
		/// <summary>
		/// Clone of the copy target placed under the preview by OnButtonKopierenAusloesenPressed.
		/// </summary>
		public GameObject myObTemp;
    }
	
	/// <summary>
	/// Highlight record for one object: GO is the object, SelList and layer are parallel lists of
	/// each renderer below it and the layer it had before highlighting.
	/// </summary>
	public class selObj2
	{
		public GameObject GO;
		public List<GameObject> SelList;
		public List<int> layer;

		public selObj2()
		{
			GO = null;
			layer = new List<int>();
			SelList = new List<GameObject>();
        }
    }
	#endregion variables
	
	
	#region Class methods
	
	// Use this for initialization
	void Start ()
	{
		// Every later handler relies on these references, so they are resolved first: the helper
		// script from "InaktivierbareObjekte", the camera object "Stillstandskamera" through it,
		// and the scripts on that camera.
		GameObject myInaktiv = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInaktiv.GetComponentInChildren<Inaktiv>();
		GameObject myGO = myInactiveScript.GetObject("Stillstandskamera");
		myStillstandsScript = myGO.GetComponent<DalvoZo>();
		myOB = myStillstandsScript.GetComponent<ObjektBedienung>();
		myBatchScript = myInaktiv.GetComponent<Batch>();
		myPosition = Vector3.zero;
		durchmesser = 30;
		gerastert = true;
		i = 0;
		
		// The grid step array must be loaded before any step button is pressed, since the step
		// handlers index into it.
		myRaster = myStillstandsScript.GetComponent<Raster>();
		zulRaster = myRaster.GetRasterArray();
		
		myInstObj = GameObject.Find("InstObjekte");

		// Only in the Auswaehlen state does a right click in OnGUI select objects.
		gZustandKopierenAktuell = ZustandKopieren.Auswaehlen;
		
		UntermenueKopierenAuswaehlenEinhaengen();
	}

	/// <summary>
	/// Both unhook methods return at once when their menu was never opened, so calling both here
	/// covers whichever menu is active.
	/// </summary>
	public void OnDestroy()
	{
		UntermenueKopierenAuswaehlenAushaengen();
		MenueKopierenAushaengen();
	}
	
	/// <summary>
	/// Activates the selection submenu, places it below positionButtonKopieren and attaches the
	/// button listeners. OnButtonBack2Pressed runs it again, and
	/// UntermenueKopierenAuswaehlenAushaengen removes the listeners so they are not stacked.
	/// </summary>
	void UntermenueKopierenAuswaehlenEinhaengen()
	{
		myInactiveScript.activate("UntermenueKopierenAuswaehlen");
		
		GameObject myKlone = myInactiveScript.GetObject("UntermenueKopierenAuswaehlen");
		// The fixed child path "VerschiebbarerBereich/Auswahltext" must exist in the submenu, or
		// Find returns null and the next line throws.
		Text myTextKlone = myKlone.transform.Find("VerschiebbarerBereich/Auswahltext").gameObject.GetComponent<UnityEngine.UI.Text>();
		myTextKlone.text = "Kopieren ausgewählt";
		GameObject Empty4 = myKlone.transform.Find("VerschiebbarerBereich").gameObject;
		
		Empty4.transform.position = positionButtonKopieren - Vector3.up * 110;
		
		myButtonSelect = Empty4.transform.Find("ButtonSelect").GetComponent<UnityEngine.UI.Button>();
		myButtonSelect.onClick.AddListener(OnButtonSelectPressed);
		
		myButtonBack = Empty4.transform.Find("ButtonBack").GetComponent<UnityEngine.UI.Button>();
		myButtonBack.onClick.AddListener(OnButtonBackPressed);
		
		myButtonHelp = Empty4.transform.Find("ButtonHelp").GetComponent<UnityEngine.UI.Button>();
		myButtonHelp.onClick.AddListener(OnButtonHelpPressed);
		
		myButtonAbbruch = Empty4.transform.Find("ButtonAbbruch").GetComponent<UnityEngine.UI.Button>();
		myButtonAbbruch.onClick.AddListener(OnButtonAbbruchPressed);
		
		myButtonKopieren = Empty4.transform.Find("ButtonKopieren").GetComponent<UnityEngine.UI.Button>();
		myButtonKopieren.onClick.AddListener(OnButtonKopierenPressed);
		
		myButtonVerschieben = Empty4.transform.Find("ButtonVerschieben").GetComponent<UnityEngine.UI.Button>();
		myButtonVerschieben.onClick.AddListener(OnButtonVerschiebenPressed);
		
		myButtonDrehenU = Empty4.transform.Find("ButtonDrehen").GetComponent<UnityEngine.UI.Button>();
		myButtonDrehenU.onClick.AddListener(OnButtonDrehenPressed);
		
		myButtonPivot = Empty4.transform.Find("ButtonPivot").GetComponent<UnityEngine.UI.Button>();
		myButtonVerschieben.onClick.AddListener(OnButtonPivotPressed);
		
		myDropdownList = Empty4.transform.Find("DropdownList").GetComponent<Dropdown>();
		myDropEventTrigger = Empty4.transform.Find("DropdownList").GetComponent<EventTrigger>();
		// The trigger list is emptied first, so reopening the submenu does not add a second
		// PointerEnter entry that would open the dropdown twice.
		myDropEventTrigger.triggers.Clear();
		AddEventTrigger(OnPointerDropdownEnter, EventTriggerType.PointerEnter, ref myDropEventTrigger);
		
		myText = myDropdownList.transform.Find("Label").gameObject.GetComponent<UnityEngine.UI.Text>();
		
		// Tells the camera script that the selection submenu is up; it is cleared again when the
		// submenu is unhooked or the operation is cancelled.
		myStillstandsScript.bUntermenueKopierenAuswaehlenAktiviert = true;
		
		myInactiveScript.MessageBox("Noch nicht alle Funktionen im Kopiermenü realisiert");
		
	}
	
	/// <summary>
	/// Wraps the action in a new TriggerEvent and adds it as an entry for the given event type to
	/// the EventTrigger's list.
	/// </summary>
	private void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType, ref EventTrigger myEventTrigger)
	{
		EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action(eventData));
        
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        
        myEventTrigger.triggers.Add(entry);
	}
	
	/// <summary>
	/// Adds one dropdown option per pick. The first real pick replaces the "keine" placeholder
	/// instead of sitting next to it, and the label shows the newest name; a second pick yields
	/// options [A, B] with label B.
	/// </summary>
	void OptionAddieren(string myOString)
	{
		if(myText.text == "keine")
		{
			myDropdownList.ClearOptions();
		}
		UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
		option.text = myOString;
		myDropdownList.options.Add(option);
		myText.text = myOString;
	}
	
	/// <summary>
	/// Undoes UntermenueKopierenAuswaehlenEinhaengen: removes the listeners, resets the dropdown to
	/// the single "keine" placeholder, disables the back and copy buttons and deactivates the
	/// submenu. The selection list itself is left untouched.
	/// </summary>
	void UntermenueKopierenAuswaehlenAushaengen()
	{
		//wenn Untermenü nicht aufgerufen:
		if(myButtonSelect == null)
		{
			return;
		}
		// The listeners are removed because the Einhaengen method adds them again on every open;
		// without this a press would run its handler once per past opening.
		myButtonSelect.onClick.RemoveAllListeners();
		myButtonBack.onClick.RemoveAllListeners();
		myButtonAbbruch.onClick.RemoveAllListeners();
		myButtonKopieren.onClick.RemoveAllListeners();
		myButtonHelp.onClick.RemoveAllListeners();
		myButtonVerschieben.onClick.RemoveAllListeners();
		myButtonDrehenU.onClick.RemoveAllListeners();
		
		myDropdownList.ClearOptions();
		UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
		option.text = "keine";
		myDropdownList.options.Add(option);
		myText.text = "keine";
		
		myButtonBack.interactable = false;
		myButtonKopieren.interactable = false;

		
		myStillstandsScript.bUntermenueKopierenAuswaehlenAktiviert = false;
		
		myInactiveScript.deActivate("UntermenueKopierenAuswaehlen");
	}

//UntermenueKopieren: steht für das eigentliche Kopieren 
	
	public void OnButtonSelectPressed()
	{
		// Casts up to 10000 units along the camera's forward direction; when nothing is hit the
		// click does nothing.
		RaycastHit hit;
		if(Physics.Raycast(new Ray() { origin = myStillstandsScript.transform.position, direction = myStillstandsScript.transform.forward }, out hit, 10000))
		{
			myPosition = hit.collider.transform.position;
			// With a diameter of 1 the sphere search in StartKopieren tries radius 1, then 11, and
			// stops when the radius reaches 21, since 21 > 1 + 10.
			durchmesser = 1;
			// The first successful pick must go through StartKopieren, which creates
			// selectedObjectsKop; AuswaehlenWeiter appends to that list.
			if(!bObjektSelektiert)
			{
				if(StartKopieren(hit.collider.gameObject))
				{
					bObjektSelektiert = true;
				}
			}
			else
			{
				AuswaehlenWeiter(hit.collider.gameObject);
			}
		}
	}
	
	public void OnButtonBackPressed()
	{
		// Only the "keine" placeholder is left, so there is nothing to take back.
		if(myDropdownList.options[0].text == "keine" && myDropdownList.options.Count == 1)
		{
			myButtonBack.interactable = false;
			return;
		}
		
		// The dropdown index is used directly as the list index, which holds because options and
		// entries are appended and removed together.
		selObjKop selObjKopActU = selectedObjectsKop[myDropdownList.value];
		
		// Restores the look in the same three ways it was changed: the material of the saved type
		// when a MatScript with a start type exists, else the saved material array for
		// multi-material renderers, else the saved colour.
		if(selObjKopActU.mySelObj.GetComponent<MatScript>() != null && selObjKopActU.mySelObj.GetComponent<MatScript>().startMatTyp != matTyp.none)
		{
			if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
			{
				selObjKopActU.mySelObj.GetComponent<Renderer>().sharedMaterial = selObjKopActU.mySelObj.GetComponent<MatScript>().getMaterial(selObjKopActU.myMat);
			}
		}
		else if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
		{
			if(selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length > 1)
			{
				Material[] myMatA = selObjKopActU.mySelObj.GetComponent<Renderer>().materials;
				for(int i = 0; i < selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length; i++)
				{
					myMatA[i] = selObjKopActU.myMats[i];
				}
				selObjKopActU.mySelObj.GetComponent<Renderer>().materials = myMatA;
			}
			else
			{
				selObjKopActU.mySelObj.GetComponent<Renderer>().material.color = selObjKopActU.myColor;
			}
		}
		
		// Takes the unit off the highlight layer as well, restoring the layers saved by
		// selectGameObject.
		if(selObjKopActU.myObToCopy != null)
		{
			selectGameObject(selObjKopActU.myObToCopy, false);
		}
		
		
		// List and dropdown entries are removed at the same index so later indices still line up.
		selectedObjectsKop.RemoveAt(myDropdownList.value);
		myDropdownList.options.RemoveAt(myDropdownList.value);
		
		// With no option left, a "keine" placeholder is added; otherwise the count is shown as
		// the label.
		if(myDropdownList.options.Count == 0)
		{
			UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
			option.text = "keine";
			myDropdownList.options.Add(option);
			myText.text = "keine";
			myButtonBack.interactable = false;
		}
		else
		{
			myText.text = myDropdownList.options.Count.ToString();
		}
	}
	
	public void OnButtonHelpPressed()
	{
		myInactiveScript.MessageBoxScroll("Hier werden die zu kopierenden Objekte ausgewählt. Die Auswahl erfolgt über einen Klick auf die rechte Maustaste oder den Knopf \"auswählen (Blickr.)\" Über den Knopf \"Auswahl zurücknehmen\" wird jeweils das in der Dropbox ausgewählte Element aus der Auswahl gelöscht.");
	}
	
	/// <summary>
	/// Cancels the whole tool: restores every pick's look and layers, resets the dropdown, stops
	/// coroutines, clears the selection, unhooks the submenu and destroys this GameObject. With no
	/// picks at all the button does nothing.
	/// </summary>
	public void OnButtonAbbruchPressed()
	{
		if(selectedObjectsKop == null || selectedObjectsKop.Count == 0)
		{
			return;
		}
		
		foreach(selObjKop selObjKopActU in selectedObjectsKop)
		{
			if(selObjKopActU.mySelObj.GetComponent<MatScript>() != null && selObjKopActU.mySelObj.GetComponent<MatScript>().startMatTyp != matTyp.none)
			{
				if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
				{
					selObjKopActU.mySelObj.GetComponent<Renderer>().sharedMaterial = selObjKopActU.mySelObj.GetComponent<MatScript>().getMaterial(selObjKopActU.myMat);
				}
			}
			else if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
			{
				if(selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length > 1)
				{
					Material[] myMatA = selObjKopActU.mySelObj.GetComponent<Renderer>().materials;
					for(int i = 0; i < selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length; i++)
					{
						myMatA[i] = selObjKopActU.myMats[i];
					}
					selObjKopActU.mySelObj.GetComponent<Renderer>().materials = myMatA;
				}
				else
				{
					selObjKopActU.mySelObj.GetComponent<Renderer>().material.color = selObjKopActU.myColor;
				}
			}

			if(selObjKopActU.myObToCopy != null)
			{
				selectGameObject(selObjKopActU.myObToCopy, false);
			}
		}

		selectedObjectsKop.Clear();

		myDropdownList.options.Clear();
		UnityEngine.UI.Dropdown.OptionData option = new UnityEngine.UI.Dropdown.OptionData();
		option.text = "keine";
		myDropdownList.options.Add(option);
		myText.text = "keine";
		myButtonBack.interactable = false;
		
		// Stops any running coroutine of this component, such as a pending click lock or a copy
		// still waiting for its callback.
		StopAllCoroutines();
		if(selectedObjectsKop != null)
		{
			selectedObjectsKop.Clear();
			selectedObjectsKop = null;
		}
		myStillstandsScript.bUntermenueKopierenAuswaehlenAktiviert = false;

		// Switches the camera's multi-selection off again, after StartKopieren switched it on.
		myStillstandsScript.bMehrfachSelektion = false;
		
		UntermenueKopierenAuswaehlenAushaengen();
		// Destroy runs at the end of the frame, so OnDestroy then calls both unhook methods; the
		// submenu one returns early because its button fields no longer point at listeners to
		// remove.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// MenueKopierenEinhaengen sets the menu state and refreshes while the copy state is still
	/// Auswaehlen, which changes nothing; setting Kopierrichtung afterwards and refreshing again
	/// shows the copy panel.
	/// </summary>
	public void OnButtonKopierenPressed()
	{
		UntermenueKopierenAuswaehlenAushaengen();
		MenueKopierenEinhaengen();
		gZustandKopierenAktuell = ZustandKopieren.Kopierrichtung;
		gZustandKopiermenueAktuell = ZustandKopiermenue.KopierenAngewaehlt;
		KopiermenueAktualisieren();
	}
	
	/// <summary>
	/// Opens the copy menu on its move panel.
	/// </summary>
	public void OnButtonVerschiebenPressed()
	{
		UntermenueKopierenAuswaehlenAushaengen();
		
		MenueKopierenEinhaengen();
		
		gZustandKopierenAktuell = ZustandKopieren.Verschieben;
		gZustandKopiermenueAktuell = ZustandKopiermenue.aufgeblendet;
		
		// Turning the original toggle on runs OnToggleOriginalPressed, which re-shows the move
		// groups if they were hidden.
		myToggleOriginal.isOn = true;
		
		KopiermenueAktualisieren();
		
		myButtonFertig.interactable = true;
		// The delete-all button stays off here; it is only enabled once a copy preview has been
		// started.
		myButtonAllesLoeschen.interactable = false;
	}
	
	/// <summary>
	/// Opens the copy menu and sets the Drehen state, which KopiermenueAktualisieren treats as no
	/// change, so the panels are left as opening the menu set them.
	/// </summary>
	public void OnButtonDrehenPressed()
	{
		UntermenueKopierenAuswaehlenAushaengen();
		
		MenueKopierenEinhaengen();
		
		gZustandKopierenAktuell = ZustandKopieren.Drehen;
		
		myToggleOriginal.isOn = true;
	}
	
	public void OnButtonPivotPressed()
	{
	}
	
	/// <summary>
	/// Opens the dropdown when the pointer enters it. The raycast target's parent must carry the
	/// Dropdown; the label is replaced by the option count, and nothing opens while the label reads
	/// "keine".
	/// </summary>
	public void OnPointerDropdownEnter(BaseEventData data)
	{
		PointerEventData pointerData = (PointerEventData)data;
		Transform dropDownT = null;
		if(pointerData.pointerCurrentRaycast.gameObject != null)
		{
			dropDownT = pointerData.pointerCurrentRaycast.gameObject.transform.parent;
		}
		else
		{
			return;
		}

		Dropdown myDropDown = dropDownT.GetComponent<UnityEngine.UI.Dropdown>();
		if(myDropDown == null)
		{
			return;
		}
		// This local label shadows the field of the same name and is read from the dropdown under
		// the pointer.
		Text myText = dropDownT.transform.Find("Label").gameObject.GetComponent<UnityEngine.UI.Text>();
		if(myText.text == "keine")
		{
			return;
		}
		myText.text = myDropDown.options.Count.ToString();
		myDropDown.Show();
	}
	#endregion methods
	
	//ab hier Kopieren
	#region Copy
	
	public bool StartKopieren(GameObject myGameObject)
	{
		// An empty tag list means any tag is accepted.
		List<string> tags = new List<string>();
		return StartKopieren(myGameObject, tags);
	}
	
	/// <summary>
	/// First pick of a selection: searches around myPosition with a growing sphere, picks one
	/// renderer among the hits, resolves the unit to copy and marks it. On success it returns true
	/// and adds the first entry to a fresh list.
	/// </summary>
	public bool StartKopieren(GameObject myGameObject, List<string> tags)
	{
		if(durchmesser < 0)
		{
			return false;
		}
		
		if(isNichtKopierbar(myGameObject))
		{
			return false;
		}
		
		// Switches the camera script into multi-selection and calls its lookStop before any
		// marking happens.
		myStillstandsScript.bMehrfachSelektion = true;
		
		myStillstandsScript.lookStop();
		
		bWarten = false;
		
		// A new list replaces any previous selection without restoring the looks of its entries.
		selectedObjectsKop = new List<selObjKop>();
		
		float myRadius = 1;
		// Grows the radius by 10 per pass until something is found or the radius passes
		// durchmesser + 10. With durchmesser 30 the radii tried are 1, 11, 21 and 31, and the loop
		// stops at 41.
		for(int i = 0; i < 1000; i++)
		{
			hitColliders = Physics.OverlapSphere(myPosition, myRadius);
			if(hitColliders.Length >= 1)
			{
				break;
			}
			myRadius += 10;
			if(myRadius > durchmesser + 10)
			{
				break;
			}
		}
	
		if (hitColliders.Length >= 1)
		{
			myGame2 = null;
			bool bVonWandQuaderGefunden = false;
			// The first hit with a renderer (and a matching tag when tags are given) becomes the
			// candidate. After that a hit replaces it only when tagged "wandwuerfel" and higher;
			// the short-circuit keeps myGame2 from being read while it is still null.
			for (i = 0; i < hitColliders.Length; i++) 
			{
				myGame = hitColliders[i].gameObject;

				if (myGame != null && myGame.GetComponent<Renderer>() != null)
				{
					if(!bVonWandQuaderGefunden || (myGame.tag == "wandwuerfel" && myGame.transform.position.y > myGame2.transform.position.y))
					{
						if(tags.Count > 0)
						{
							foreach(string myTag in tags)
							{
								if(myGame.tag == myTag)
								{
									myGame2 = myGame;
									bVonWandQuaderGefunden = true;
									break;
								}
							}
						}
						else
						{
							myGame2 = myGame;
							bVonWandQuaderGefunden = true;
						}
					}
				}
			}
			if(myGame2 != null)
			{
				myButtonBack.interactable = true;
				selObjKop selObjAct = new selObjKop();

				bool bObjectToCopyGefunden = false;
				// The hit is resolved to the whole unit it belongs to; an unrecognised kind leaves
				// the found flag false, and then nothing is marked or added.
				GameObject myObjectToCopy = getObjToCopy(myGame2, ref bObjectToCopyGefunden);
				if(bObjectToCopyGefunden)
				{
					selObjAct.mySelObj = myGame2;
					selObjAct.myObToCopy = myObjectToCopy;
					// The colour is saved before the renderer check below; the candidate was
					// chosen only among objects with a renderer, so the read does not fail here.
					selObjAct.myColor = myGame2.GetComponent<Renderer>().material.color;
					if(myGame2.GetComponent<Renderer>() != null)
					{
						// A multi-material renderer keeps its original array in myMats, and every
						// slot is shown with the "schwarz" material from the helper script.
						if(myGame2.GetComponent<Renderer>().materials.Length > 1)
						{
							selObjAct.myMats = myGame2.GetComponent<Renderer>().materials;
							Material[] myMatA = myGame2.GetComponent<Renderer>().materials;
							for(int i = 0; i < myGame2.GetComponent<Renderer>().materials.Length; i++)
							{
								myMatA[i] = myInactiveScript.GetMaterial("schwarz");
							}
							myGame2.GetComponent<Renderer>().materials = myMatA;
						}
						else
						{
							// Single material: the start material type is recorded, and the object
							// is shown in "weiss", or in "schwarz" when the current colour's
							// grayscale exceeds 0.5 (a colour of grayscale 0.8 gets "schwarz").
							// Without a MatScript the lookup throws, the catch swallows it, and
							// the look stays unchanged.
							try
							{
								selObjAct.myMat = myGame2.GetComponent<MatScript>().startMatTyp;
								matTyp myNeuerMat = matTyp.weiss;
								if(selObjAct.myColor.grayscale > 0.5f)
								{
									myNeuerMat = matTyp.schwarz;
								}
								myGame2.GetComponent<Renderer>().sharedMaterial = myGame2.GetComponent<MatScript>().getMaterial(myNeuerMat);
							}
							catch
							{
							// Zuweisung des Ausgangsmaterials
							}
						}
					}
					
					if(myObjectToCopy != null)
					{
						// The unit is taken out of the ObjectBedienung selection and put on this
						// class's highlight layer instead.
						myOB.selectGameObject(myObjectToCopy, false);
						selectGameObject(myObjectToCopy, true);
					}
					
					// The entry is added before its dropdown option, keeping both lists at the
					// same length.
					selectedObjectsKop.Add(selObjAct);
					bWarten = true;
					
					if(myObjectToCopy != null)
					{
						// The option text uses the name of the object passed in, followed by the
						// resolved unit's name when there is one.
						OptionAddieren(myGameObject.name + ", " + myObjectToCopy.name);
					}
					else
					{
						OptionAddieren(myGameObject.name);
					}
					myButtonKopieren.interactable = true;
					
					return true;
				}
			}
			
			return false;
		}
		
		return false;
	}
	
	public bool AuswaehlenWeiter(GameObject myGameObject)
	{
		List<string> tags = new List<string>();
		return AuswaehlenWeiter(myGameObject, tags);
	}
	
	/// <summary>
	/// Adds a further pick. The checks run in this order: the blacklist, resolving the unit,
	/// duplicates, floor and tag filter, and each one rejects without touching the selection.
	/// </summary>
	bool AuswaehlenWeiter(GameObject myGameObject, List<string> tags)
	{
		if(isNichtKopierbar(myGameObject))
		{
			return false;
		}
		
		bool bObjectToCopyGefunden = false;
		GameObject myObjectToCopy = getObjToCopy(myGameObject, ref bObjectToCopyGefunden);
		if(!bObjectToCopyGefunden)
		{
			return false;
		}
		
		// A pick counts as a duplicate when it is the same hit object or resolves to the same
		// unit, so two walls of one house cannot both be added.
		if(selectedObjectsKop.Find(
			delegate(selObjKop el)
			{
				return (el.mySelObj == myGameObject) || (myObjectToCopy != null && el.myObToCopy == myObjectToCopy);
			}
		) != null)
		{
			myInactiveScript.MessageBox("Objekt ist schon ausgewählt");
			return false;
		}
		
		if(myGameObject.tag == "Floor")
		{
			return false;
		}
		
		// With a tag list given, only objects carrying one of those tags are accepted.
		if(tags.Count > 0 && !tags.Contains(myGameObject.tag))
		{
			return false;
		}
		
		myButtonBack.interactable = true;
		selObjKop selObjAct = new selObjKop();
		selObjAct.mySelObj = myGameObject;
		selObjAct.myObToCopy = myObjectToCopy;

		if(myObjectToCopy != null)
		{
			OptionAddieren(myGameObject.name + ", " + myObjectToCopy.name);
		}
		else
		{
			OptionAddieren(myGameObject.name);
		}

		if(myGameObject.GetComponent<Renderer>() != null)
		{
			// Only objects with a renderer are tinted; without one the entry keeps its default
			// colour and no saved materials.
			markMe(ref selObjAct);
		}
		
		if(myObjectToCopy != null)
		{
			myOB.selectGameObject(myObjectToCopy, false);
			selectGameObject(myObjectToCopy, true);
		}

		// Appended last, after its dropdown option, so list and dropdown stay aligned.
		selectedObjectsKop.Add(selObjAct);
		
		return true;
	}
	
	/// <summary>
	/// Rejects objects by exact name, by name part ("Cube", "F_", "Kugel") or by tag, and shows a
	/// message naming the rejected object.
	/// </summary>
	bool isNichtKopierbar(GameObject myGame)
	{
		bool bIsNichtKopierbar = false;
		if(myGame.name == "Bauplatte1")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name == "Willow")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name.Contains("Cube"))
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name == "Startbahn")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name.Contains("F_"))
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name == "Terrain")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name == "Oberflieger")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.name.Contains("Kugel"))
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.tag == "Zugteil")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.tag == "Schiene")
		{
			bIsNichtKopierbar = true;
		}
		else if(myGame.tag == "Signal")
		{
			bIsNichtKopierbar = true;
		}
		
		if(bIsNichtKopierbar)
		{
			myInactiveScript.MessageBox("Objekt " + myGame.name + " nicht kopierbar");
		}
	
		return bIsNichtKopierbar;
	}
	
	/// <summary>
	/// Walks up the hierarchy by a fixed number of parents per kind of object to reach the unit
	/// that should be copied. bGefunden marks a recognised kind; a null result with bGefunden true
	/// means the hit object itself is the unit.
	/// </summary>
	GameObject getObjToCopy(GameObject myGame, ref bool bGefunden)
	{
		GameObject myObj = null;
		bGefunden = false;
		
		// A wall cube sits two levels below its Wand; a wall inside a house climbs four more
		// levels to the house. The kind counts as found only when that Wand exists.
		if(myGame.tag == "wandwuerfel")
		{
			myObj = myGame;
			myObj = myObj.transform.parent.parent.gameObject;
			Wand myW = myObj.GetComponent<Wand>();
			if(myW != null)
			{
				if(myW.bIsInHaus)
				{
					myObj = myObj.transform.parent.parent.parent.parent.gameObject;
				}
				bGefunden = true;
			}
		}
		else if(myGame.tag == "Bauplatte")
		{
			// A plate inside a house climbs two levels, then up to three more one at a time until
			// a Haus component is reached; a plate outside a house returns null, so the plate
			// itself is copied.
			if(myGame.GetComponent<Bauplatte>().isInHaus)
			{
				myObj = myGame;
				myObj = myObj.transform.parent.parent.gameObject;
				if(myObj.GetComponent<Haus>() == null)
				{
					myObj = myObj.transform.parent.gameObject;
					if(myObj.GetComponent<Haus>() == null)
					{
						myObj = myObj.transform.parent.gameObject;
						if(myObj.GetComponent<Haus>() == null)
						{
							myObj = myObj.transform.parent.gameObject;
						}
					}
				}
			}
			bGefunden = true;
		}
		else if(myGame.transform.parent != null && myGame.transform.parent.name == "Stufen")
		{
			myObj = myGame;
			myObj = myObj.transform.parent.parent.parent.parent.parent.gameObject;
			Bauplatte myBPL = null;
			for(int i = 0; i < myObj.transform.childCount; i++)
			{
				myBPL = myObj.transform.GetChild(i).GetComponent<Bauplatte>();
				if(myBPL != null)
				{
					break;
				}
			}
			if(myBPL.isInHaus)
			{
				myObj = myObj.transform.parent.parent.parent.parent.gameObject;
			}
			bGefunden = true;
		}
		else if(myGame.name.Contains("Gelaender"))
		{
			myObj = myGame;
			myObj = myObj.transform.parent.parent.parent.parent.gameObject;
			Bauplatte myBPL = null;
			for(int i = 0; i < myObj.transform.childCount; i++)
			{
				myBPL = myObj.transform.GetChild(i).GetComponent<Bauplatte>();
				if(myBPL != null)
				{
					break;
				}
			}
			if(myBPL.isInHaus)
			{
				myObj = myObj.transform.parent.parent.parent.parent.gameObject;
			}
			bGefunden = true;
		}
		else if(myGame.tag == "Lampe")
		{
			// A lamp climbs from its parent up to five further levels until an object tagged
			// "Bauplatte" is reached. From there it moves one more level when the plate is in a
			// container, and two or four more when it is in a house.
			myObj = myGame.transform.parent.gameObject;
			for(int i = 0; i < 5; i++)
			{
				if(myObj.tag == "Bauplatte")
				{
					break;
				}
				myObj = myObj.transform.parent.gameObject;
			}
			Bauplatte myBPL = myObj.GetComponent<Bauplatte>();
			if(myBPL.isInContainer)
			{
				myObj = myObj.transform.parent.gameObject;
			}
			if(myBPL.isInHaus)
			{
				myObj = myObj.transform.parent.parent.gameObject;
				if(myObj.GetComponent<Haus>() == null)
				{
					myObj = myObj.transform.parent.parent.gameObject;
				}
			}
			bGefunden = true;
		}
		else if(myGame.tag == "Dachteil")
		{
			// Roof parts climb two levels, then one at a time, up to two more, while no Haus
			// component is found.
			myObj = myGame.transform.parent.parent.gameObject;
			if(myObj.GetComponent<Haus>() == null)
			{
				myObj = myObj.transform.parent.gameObject;
				if(myObj.GetComponent<Haus>() == null)
				{
					myObj = myObj.transform.parent.gameObject;
				}
			}
			bGefunden = true;
		}
		else if(myGame.tag == "Pflanze")
		{
			// Plants resolve to null, so the plant object itself is copied.
			if(myGame.GetComponent<Pflanze>() != null)
			{
			}
			bGefunden = true;
		}
		else if(myGame.tag == "Kugelgenerator")
		{
			// Climbs one level, or two when the first parent has no Kugelgenerator component.
			myObj = myGame.transform.parent.gameObject;
			if(myObj.GetComponent<Kugelgenerator>() == null)
			{
				myObj = myObj.transform.parent.gameObject;
			}
			bGefunden = true;
		}
		else if(myGame.transform.parent != null && (myGame.transform.parent.name == "Tueren" || myGame.transform.parent.name == "Fenster"))
		{
			// Doors and windows sit two levels below their Wand, and four more levels lead to the
			// house when the wall belongs to one.
			myObj = myGame.transform.parent.parent.gameObject;
			Wand myW = myObj.GetComponent<Wand>();
			if(myW.bIsInHaus)
			{
				myObj = myObj.transform.parent.parent.parent.parent.gameObject;
			}
			bGefunden = true;
		}
		else if(myGame.transform.name.Contains("Bombe") || myGame.GetComponent<Bombe>() != null)
		{
			bGefunden = true;
		}
		
		// Any kind not listed above is reported and rejected by both callers.
		if(!bGefunden)
		{
			myInactiveScript.MessageBox("kein kopierbares Objekt selektiert");
		}
		
		return myObj;
	}
	
	/// <summary>
	/// Tints one picked object and saves what is needed to undo it. Multi-material renderers get
	/// "schwarz" in every slot; single materials without a usable MatScript are set to black with
	/// the old colour saved; with a MatScript the start type is saved and "weiss" or "schwarz" is
	/// chosen by grayscale.
	/// </summary>
	void markMe(ref selObjKop mySelObjKopActU)
	{
		if(mySelObjKopActU.mySelObj.GetComponent<Renderer>() != null)
		{

			if(mySelObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length > 1)
			{
				mySelObjKopActU.myMats = mySelObjKopActU.mySelObj.GetComponent<Renderer>().materials;
				Material[] myMat = mySelObjKopActU.mySelObj.GetComponent<Renderer>().materials;
				for(int i = 0; i < mySelObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length; i++)
				{
					myMat[i] = myInactiveScript.GetMaterial("schwarz");
				}
				mySelObjKopActU.mySelObj.GetComponent<Renderer>().materials  = myMat;
			}
			else
			{
				MatScript myMatScript = mySelObjKopActU.mySelObj.GetComponent<MatScript>();
				if(myMatScript == null || myMatScript.startMatTyp == matTyp.none)
				{
					myColor = mySelObjKopActU.mySelObj.GetComponent<Renderer>().material.color;
					mySelObjKopActU.myColor = myColor;
					myColor2 = Color.black;
					mySelObjKopActU.mySelObj.GetComponent<Renderer>().material.color = myColor2;
				}
				else
				{
					matTyp myMat = mySelObjKopActU.mySelObj.GetComponent<MatScript>().startMatTyp;
					// Magenta is only a marker value; the restore paths use the saved material
					// type whenever a MatScript with a start type is present.
					mySelObjKopActU.myColor = Color.magenta;
					mySelObjKopActU.myMat = myMat;
					
					matTyp myNeuerMat = matTyp.weiss;
					myColor = mySelObjKopActU.mySelObj.GetComponent<Renderer>().material.color;
					if(myColor.grayscale > 0.5f)
					{
						myNeuerMat = matTyp.schwarz;
					}
					mySelObjKopActU.mySelObj.GetComponent<Renderer>().sharedMaterial = mySelObjKopActU.mySelObj.GetComponent<MatScript>().getMaterial(myNeuerMat);
				}
			}

			bWarten = true;
		}
	}
	
	/// <summary>
	/// Blocks right-click selection for one second after a click.
	/// </summary>
	IEnumerator sperrMehrfachklick()
	{
		bSperreMehrfachKlick = true;
		yield return new WaitForSeconds(1);
		bSperreMehrfachKlick = false;
	}
	#endregion Copy
	
	#region process Eingabe
	/// <summary>
	/// OnGUI runs several times per frame, and GetMouseButtonDown stays true for the whole frame,
	/// so the one-second lock keeps a single right click from selecting more than once.
	/// </summary>
	void OnGUI()
	{
		if(bSperreMehrfachKlick)
		{
			return;
		}
		
		if(gZustandKopierenAktuell != ZustandKopieren.Auswaehlen)
		{
			return;
		}
		if (Input.GetMouseButtonDown (1))
		{
			OnButtonSelectPressed();
			StartCoroutine(sperrMehrfachklick());
		}
	}
	#endregion process Eingabe
	
	#region Selektion
	/// <summary>
	/// Switching on records every renderer below the object, moves it to layer 10 and turns the
	/// camera's projector on. Switching off finds the object's record, puts each renderer back on
	/// its old layer, and turns the projector off once no record is left.
	/// </summary>
	public void selectGameObject(GameObject myGame, bool bOn)
	{
		if(myGame == null)
		{
			return;
		}
		
		if(bOn)
		{
			if(mySelObjList == null)
			{
				mySelObjList = new List<selObj2>();
			}
			
			selObj2 mySelAct = new selObj2();
			mySelAct.GO = myGame;
			proceedLevelSel(mySelAct.GO, mySelAct, true);
			mySelObjList.Add(mySelAct);

			myStillstandsScript.acivateProjector(true);
		}
		else
		{
			if(mySelObjList != null)
			{
				selObj2 mySelAct = mySelObjList.Find(delegate(selObj2 el)
					{
						return el.GO == myGame;
					}
				);
				if(mySelAct != null)
				{
					proceedLevelSel(mySelAct.GO, mySelAct, false);
					mySelObjList.Remove(mySelAct);
					if(mySelObjList.Count == 0)
					{
						myStillstandsScript.acivateProjector(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Depth-first over the object and all its descendants. Switching on appends each renderer and
	/// its layer to the parallel lists; switching off looks the object up in SelList and restores
	/// the layer stored at the same index.
	/// </summary>
	private void proceedLevelSel(GameObject myGame, selObj2 mySelObjAct, bool bOn)
	{
		if(myGame == null)
		{
			return;
		}
		
		if(myGame.GetComponent<Renderer>() != null)
		{
			if(bOn)
			{
				mySelObjAct.SelList.Add(myGame);
				mySelObjAct.layer.Add(myGame.layer);
				myGame.layer = 10;
			}
			else
			{
				int index = mySelObjAct.SelList.FindIndex(
					delegate(GameObject el)
					{
						return el == myGame;
					}
				);
				if(index != -1)
				{
					myGame.layer = mySelObjAct.layer[index];
					mySelObjAct.layer.RemoveAt(index);
					mySelObjAct.SelList.RemoveAt(index);
				}
			}
		}
		
		if(myGame.transform.childCount == 0)
		{
			return;
		}
		for(int i = 0; i < myGame.transform.childCount; i++)
		{
			proceedLevelSel(myGame.transform.GetChild(i).gameObject, mySelObjAct, bOn);
		}
	}
	
	#endregion Selektion
	
	#region auf- abbauen
	/// <summary>
	/// Activates the copy menu and binds each button, slider, field and toggle by fixed child paths
	/// under "VerschiebbarerBereich". It also shows the current step, spacing and height values.
	/// MenueKopierenAushaengen removes these listeners again, so each open adds exactly one set.
	/// </summary>
	void MenueKopierenEinhaengen()
	{
		myInactiveScript.activate("MenueKopieren");
		
		myMenueKopieren = myInactiveScript.GetObject("MenueKopieren");
		
		gZustandKopiermenueAktuell = ZustandKopiermenue.KopierenAngewaehlt;
		
		GameObject myObj1 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHoch/ButtonHochVerschieben").gameObject;
		myButtonHochVerschieben = myObj1.GetComponent<UnityEngine.UI.Button>();
		myButtonHochVerschieben.onClick.AddListener(OnButtonHochVerschiebenPressed);
		GameObject myObj2 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHoch/ButtonHochKameraDrehen").gameObject;
		myButtonHochKameraDrehen = myObj2.GetComponent<UnityEngine.UI.Button>();
		myButtonHochKameraDrehen.onClick.AddListener(OnButtonHochKameraDrehenPressed);
		
		GameObject myObj3 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRunter/ButtonRunterVerschieben").gameObject;
		myButtonRunterVerschieben = myObj3.GetComponent<UnityEngine.UI.Button>();
		myButtonRunterVerschieben.onClick.AddListener(OnButtonRunterVerschiebenPressed);
		GameObject myObj4 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRunter/ButtonRunterKameraDrehen").gameObject;
		myButtonRunterKameraDrehen = myObj4.GetComponent<UnityEngine.UI.Button>();
		myButtonRunterKameraDrehen.onClick.AddListener(OnButtonRunterKameraDrehenPressed);
		
		GameObject myObj5 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeLinks/ButtonLinksVerschieben").gameObject;
		myButtonLinksVerschieben = myObj5.GetComponent<UnityEngine.UI.Button>();
		myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);
		GameObject myObj6 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeLinks/ButtonLinksKameraDrehen").gameObject;
		myButtonLinksKameraDrehen = myObj6.GetComponent<UnityEngine.UI.Button>();
		myButtonLinksKameraDrehen.onClick.AddListener(OnButtonLinksKameraDrehenPressed);
		
		GameObject myObj7 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRechts/ButtonRechtsVerschieben").gameObject;
		myButtonRechtsVerschieben = myObj7.GetComponent<UnityEngine.UI.Button>();
		myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);
		GameObject myObj8 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRechts/ButtonRechtsKameraDrehen").gameObject;
		myButtonRechtsKameraDrehen = myObj8.GetComponent<UnityEngine.UI.Button>();
		myButtonRechtsKameraDrehen.onClick.AddListener(OnButtonRechtsKameraDrehenPressed);
		
		GameObject myObj9 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeVorne/ButtonVorneVerschieben").gameObject;
		myButtonVorneVerschieben = myObj9.GetComponent<UnityEngine.UI.Button>();
		myButtonVorneVerschieben.onClick.AddListener(OnButtonVorneVerschiebenPressed);
		GameObject myObj10 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeVorne/ButtonVorneKameraDrehen").gameObject;
		myButtonVorneKameraDrehen = myObj10.GetComponent<UnityEngine.UI.Button>();
		myButtonVorneKameraDrehen.onClick.AddListener(OnButtonVorneKameraDrehenPressed);
		
		GameObject myObj11 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHinten/ButtonHintenVerschieben").gameObject;
		myButtonHintenVerschieben = myObj11.GetComponent<UnityEngine.UI.Button>();
		myButtonHintenVerschieben.onClick.AddListener(OnButtonHintenVerschiebenPressed);
		GameObject myObj12 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHinten/ButtonHintenKameraDrehen").gameObject;
		myButtonHintenKameraDrehen = myObj12.GetComponent<UnityEngine.UI.Button>();
		myButtonHintenKameraDrehen.onClick.AddListener(OnButtonHintenKameraDrehenPressed);
		
		
		GameObject myObj13 = myMenueKopieren.transform.Find("VerschiebbarerBereich/ButtonAllesLoeschen").gameObject;
		myButtonAllesLoeschen = myObj13.GetComponent<UnityEngine.UI.Button>();
		myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);
		
		GameObject mo1 = myMenueKopieren.transform.Find("VerschiebbarerBereich/ButtonFertig").gameObject;
		myButtonFertig = mo1.GetComponent<UnityEngine.UI.Button>();
		myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
		
		GameObject mo2 = myMenueKopieren.transform.Find("VerschiebbarerBereich/ButtonMehr").gameObject;
		myButtonMehr = mo2.GetComponent<UnityEngine.UI.Button>();
		myButtonMehr.onClick.AddListener(OnButtonMehrPressed);
		myButtonMehrText = myButtonMehr.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
		
		GameObject mo3 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeDrehen/SliderRotate").gameObject;
		sliderScriptRotate = mo3.GetComponent<UnityEngine.UI.Slider>();
		// The rotation listeners are attached before the start values below are written; when
		// those values differ from the current ones, writing them already runs the handlers, which
		// compute the pivot.
		sliderScriptRotate.onValueChanged.AddListener((float val) => {OnValueRotateChanged(sliderScriptRotate.value);}); 
		GameObject mo4 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeDrehen/SliderRotate/InputField").gameObject;
		wertRotate = mo4.GetComponent<UnityEngine.UI.InputField>();
		wertRotate.onValueChanged.AddListener((string val) => { OnValueRotateChanged2(wertRotate.text);}); 
		// The start angle is this object's current Y rotation, so opening the menu leaves the
		// rotation as it is.
		fRotate = transform.rotation.eulerAngles.y;		
		wertRotate.text = fRotate.ToString();
		sliderScriptRotate.value = fRotate;

		GameObject mo20 = myMenueKopieren.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject;
		myButtonRasterPlus = mo20.GetComponent<UnityEngine.UI.Button>();
		myButtonRasterPlus.onClick.AddListener(OnButtonRasterPlusPressed);
		GameObject mo21 = myMenueKopieren.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject;
		myButtonRasterMinus = mo21.GetComponent<UnityEngine.UI.Button>();
		myButtonRasterMinus.onClick.AddListener(OnButtonRasterMinusPressed);
		GameObject mo22 = myMenueKopieren.transform.Find("VerschiebbarerBereich/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject;
		myTextRasterWert = mo22.GetComponent<UnityEngine.UI.Text>();
		myTextRasterWert.text = fRaster.ToString();
		
		GameObject mo23 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand+").gameObject;
		myButtonAbstandPlus = mo23.GetComponent<UnityEngine.UI.Button>();
		myButtonAbstandPlus.onClick.AddListener(OnButtonAbstandPlusPressed);
		GameObject mo24 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/ButtonAbstand-").gameObject;
		myButtonAbstandMinus = mo24.GetComponent<UnityEngine.UI.Button>();
		myButtonAbstandMinus.onClick.AddListener(OnButtonAbstandMinusPressed);
		GameObject mo25 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeAbstand/VBUntermenueAbstand/AbstandPanel/WertAbstand").gameObject;
		myTextWertAbstand = mo25.GetComponent<UnityEngine.UI.Text>();
		myTextWertAbstand.text = fAbstand.ToString();
		
		GameObject mo26 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/ButtonKopieren").gameObject;
		myButtonKopierenAusloesen = mo26.GetComponent<UnityEngine.UI.Button>();
		myButtonKopierenAusloesen.onClick.AddListener(OnButtonKopierenAusloesenPressed);
		
		GameObject mo27 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/ButtonAbbrechen").gameObject;
		myButtonAbbrechenKopieren = mo27.GetComponent<UnityEngine.UI.Button>();
		myButtonAbbrechenKopieren.onClick.AddListener(OnButtonAbbrechenKopieren2Pressed);
		GameObject mo28 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/ButtonFertig").gameObject;
		myButtonFertigKopieren = mo28.GetComponent<UnityEngine.UI.Button>();
		myButtonFertigKopieren.onClick.AddListener(OnButtonFertigKopierenPressed);
		// Confirming a copy is only possible once a preview exists;
		// OnButtonKopierenAusloesenPressed enables this button.
		myButtonFertigKopieren.interactable = false;
		GameObject mo29 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/ButtonMehrKop").gameObject;
		myButtonMehrKop = mo29.GetComponent<UnityEngine.UI.Button>();
		myButtonMehrKop.onClick.AddListener(OnButtonMehrKopPressed);
		myButtonMehrKopText = myButtonMehrKop.transform.Find("Text").GetComponent<UnityEngine.UI.Text>();
		
		GameObject mo30 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/ButtonWiederholen").gameObject;
		myButtonWiederholen = mo30.GetComponent<UnityEngine.UI.Button>();
		myButtonWiederholen.onClick.AddListener(OnButtonWiederholenPressed);
		// Repeating is only enabled after a copy is confirmed, through the KopierenFertig state in
		// KopiermenueAktualisieren.
		myButtonWiederholen.interactable = false;
		
		GameObject mo33 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe+").gameObject;
		myButtonHoehePlus = mo33.GetComponent<UnityEngine.UI.Button>();
		myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
		GameObject mo34 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/ButtonHoehe-").gameObject;
		myButtonHoeheMinus = mo34.GetComponent<UnityEngine.UI.Button>();
		myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
		
		GameObject mo36 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster+").gameObject;
		myButtonRasterHoehePlus = mo36.GetComponent<UnityEngine.UI.Button>();
		myButtonRasterHoehePlus.onClick.AddListener(OnButtonRasterHoehePlusPressed);
		GameObject mo37 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/ButtonRaster-").gameObject;
		myButtonRasterHoeheMinus = mo37.GetComponent<UnityEngine.UI.Button>();
		myButtonRasterHoeheMinus.onClick.AddListener(OnButtonRasterHoeheMinusPressed);

		GameObject mo38 = myMenueKopieren.transform.Find("VerschiebbarerBereich/ButtonBack").gameObject;
		myButtonBack2 = mo38.GetComponent<UnityEngine.UI.Button>();
		myButtonBack2.onClick.AddListener(OnButtonBack2Pressed);

		GameObject mo35 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleNord").gameObject;
		myToggleKopierenNord = mo35.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenNord.onValueChanged.AddListener((bool val) => {OnToggleKopierenNordPressed();});
		GameObject mo39 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleSued").gameObject;
		myToggleKopierenSued = mo39.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenSued.onValueChanged.AddListener((bool val) => {OnToggleKopierenSuedPressed();});
		GameObject mo40 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleOst").gameObject;
		myToggleKopierenOst = mo40.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenOst.onValueChanged.AddListener((bool val) => {OnToggleKopierenOstPressed();});
		GameObject mo41 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleWest").gameObject;
		myToggleKopierenWest = mo41.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenWest.onValueChanged.AddListener((bool val) => {OnToggleKopierenWestPressed();});
		GameObject mo42 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleNordOst").gameObject;
		myToggleKopierenNordOst = mo42.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenNordOst.onValueChanged.AddListener((bool val) => {OnToggleKopierenNordOstPressed();});
		GameObject mo43 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleNordWest").gameObject;
		myToggleKopierenNordWest = mo43.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenNordWest.onValueChanged.AddListener((bool val) => {OnToggleKopierenNordWestPressed();});
		GameObject mo44 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleSuedOst").gameObject;
		myToggleKopierenSuedOst = mo44.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenSuedOst.onValueChanged.AddListener((bool val) => {OnToggleKopierenSuedOstPressed();});
		GameObject mo45 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopierrichtung/ToggleSuedWest").gameObject;
		myToggleKopierenSuedWest = mo45.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopierenSuedWest.onValueChanged.AddListener((bool val) => {OnToggleKopierenSuedWestPressed();});
		GameObject mo46 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/ToggleLinear").gameObject;
		myToggleLinear = mo46.GetComponent<UnityEngine.UI.Toggle>();
		myToggleLinear.onValueChanged.AddListener((bool val) => {OnToggleLinearPressed();});
		GameObject mo47 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/ToggleRot").gameObject;
		myToggleRot = mo47.GetComponent<UnityEngine.UI.Toggle>();
		myToggleRot.onValueChanged.AddListener((bool val) => {OnToggleRotPressed();});
		GameObject mo48 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeGravitationKopieren/ToggleGravAn").gameObject;
		myToggleGravAn = mo48.GetComponent<UnityEngine.UI.Toggle>();
		myToggleGravAn.onValueChanged.AddListener((bool val) => {OnToggleGravAnPressed();});
		GameObject mo49 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/ToggleGruppeAnlegen").gameObject;
		myToggleGruppeAnlegen = mo49.GetComponent<UnityEngine.UI.Toggle>();
		GameObject mo50 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeOriginal/ToggleOriginal").gameObject;
		myToggleOriginal = mo50.GetComponent<UnityEngine.UI.Toggle>();
		myToggleOriginal.onValueChanged.AddListener((bool val) => {OnToggleOriginalPressed();});
		GameObject mo51 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeOriginal/ToggleKopie").gameObject;
		myToggleKopie = mo51.GetComponent<UnityEngine.UI.Toggle>();
		myToggleKopie.onValueChanged.AddListener((bool val) => {OnToggleKopiePressed();});
		
		myGruppeGravitationKopieren = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeGravitationKopieren").gameObject;
		myGruppeHoch = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHoch").gameObject;
		myGruppeRunter = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRunter").gameObject;
		myGruppeLinks = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeLinks").gameObject;
		myGruppeRechts = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeRechts").gameObject;
		myGruppeVorne = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeVorne").gameObject;
		myGruppeHinten = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeHinten").gameObject;
		myGruppeDrehen = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeDrehen").gameObject;
		myGruppeOriginal = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeOriginal").gameObject;
		myGruppeKopieren = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren").gameObject;
		myGruppeKopWiederholen = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen").gameObject;
		myGruppeLinear = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeLinear").gameObject;
		myGruppeRot = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeRotation").gameObject;
		
		GameObject mo87 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/UntermenueRaster/VBUntermenueRaster/RasterPanel/RasterWert").gameObject;
		myTextRasterHoeheWert = mo87.GetComponent<UnityEngine.UI.Text>();
		myTextRasterHoeheWert.text = fRasterHoehe.ToString();
		GameObject mo88 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeHoehe/VBUntermenueHoehe/HoehePanel/WertHoehe").gameObject;
		myTextHoeheWert = mo88.GetComponent<UnityEngine.UI.Text>();
		myTextHoeheWert.text = fHoehe.ToString();
		
		GameObject mo92 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeRotation/InputFieldWinkelZ/Text").gameObject;
		myZusWinkel = mo92.GetComponent<UnityEngine.UI.Text>();
		myZusWinkel.text = fKopierWinkel.ToString();
		GameObject mo93 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeRotation/WinkelPanelN/WertWinkel").gameObject;
		myNWinkel = mo93.GetComponent<UnityEngine.UI.Text>();
		
		GameObject mo96 = myMenueKopieren.transform.Find("VerschiebbarerBereich/GruppeKopieren/GruppeKopWiederholen/GruppeLinear/AbstandPanel/WertAbstand").gameObject;
		myKopierabstand = mo96.GetComponent<UnityEngine.UI.Text>();
		// Shows the spacing a linear repeat would add: with the defaults 0 + 0 + 2 × 20 = 40,
		// followed by the literal suffix.
		myKopierabstand.text = (fAbstandSummiert + fAbstand + iWiederholung * 20).ToString() + "??";

		// The copy state may still be Auswaehlen here, in which case this refresh changes nothing;
		// callers set their state and refresh again.
		KopiermenueAktualisieren();
		
		// The menu is positioned one frame later by setPos, after the layout has been built.
		StartCoroutine(setPos());
	}
	
	/// <summary>
	/// Undoes MenueKopierenEinhaengen by removing the listeners, then deactivates the menu; the
	/// early return covers a menu that was never opened.
	/// </summary>
	void MenueKopierenAushaengen()
	{
		//wenn Untermenü nicht aufgerufen:
		if(myButtonHochVerschieben == null)
		{
			return;
		}
		myButtonHochVerschieben.onClick.RemoveAllListeners();
		myButtonHochKameraDrehen.onClick.RemoveAllListeners();
		myButtonRunterVerschieben.onClick.RemoveAllListeners();
		myButtonRunterKameraDrehen.onClick.RemoveAllListeners();
		myButtonLinksVerschieben.onClick.RemoveAllListeners();
		myButtonLinksKameraDrehen.onClick.RemoveAllListeners();
		myButtonRechtsVerschieben.onClick.RemoveAllListeners();
		myButtonRechtsKameraDrehen.onClick.RemoveAllListeners();
		myButtonVorneVerschieben.onClick.RemoveAllListeners();
		myButtonVorneKameraDrehen.onClick.RemoveAllListeners();
		myButtonHintenVerschieben.onClick.RemoveAllListeners();
		myButtonHintenKameraDrehen.onClick.RemoveAllListeners();
		myButtonFertig.onClick.RemoveAllListeners();
		myButtonAllesLoeschen.onClick.RemoveAllListeners();
		myButtonMehr.onClick.RemoveAllListeners();
		myButtonBack2.onClick.RemoveAllListeners();
		sliderScriptRotate.onValueChanged.RemoveAllListeners();
		myButtonRasterPlus.onClick.RemoveAllListeners();
		myButtonRasterMinus.onClick.RemoveAllListeners();
		myButtonAbstandPlus.onClick.RemoveAllListeners();
		myButtonAbstandMinus.onClick.RemoveAllListeners();
		myButtonKopierenAusloesen.onClick.RemoveAllListeners();
		myButtonAbbrechenKopieren.onClick.RemoveAllListeners();
		myButtonFertigKopieren.onClick.RemoveAllListeners();
		myButtonMehrKop.onClick.RemoveAllListeners();
		myButtonWiederholen.onClick.RemoveAllListeners();
		myButtonHoehePlus.onClick.RemoveAllListeners();
		myButtonHoeheMinus.onClick.RemoveAllListeners();
		myButtonRasterHoehePlus.onClick.RemoveAllListeners();
		myButtonRasterHoeheMinus.onClick.RemoveAllListeners();
		myToggleKopierenNord.onValueChanged.RemoveAllListeners();
		myToggleKopierenSued.onValueChanged.RemoveAllListeners();
		myToggleKopierenOst.onValueChanged.RemoveAllListeners();
		myToggleKopierenWest.onValueChanged.RemoveAllListeners();
		myToggleKopierenNordOst.onValueChanged.RemoveAllListeners();
		myToggleKopierenNordWest.onValueChanged.RemoveAllListeners();
		myToggleKopierenSuedOst.onValueChanged.RemoveAllListeners();
		myToggleKopierenSuedWest.onValueChanged.RemoveAllListeners();
		myToggleLinear.onValueChanged.RemoveAllListeners();
		myToggleRot.onValueChanged.RemoveAllListeners();
		myToggleGravAn.onValueChanged.RemoveAllListeners();
		myToggleOriginal.onValueChanged.RemoveAllListeners();
		myToggleKopie.onValueChanged.RemoveAllListeners();
		
		myInactiveScript.deActivate("MenueKopieren");
		
		myMenueKopieren = null;
	}
	#endregion
	
	#region button methods
	
	/// <summary>
	/// Discards the pending preview, switches back to the gravity group, and falls back to
	/// KopierenFertig during a repeat or to none otherwise. It then calls OnButtonMehrPressed with
	/// the menu state unchanged.
	/// </summary>
	void OnButtonAbbrechenKopierenPressed()
	{
		myGruppeKopieren.SetActive(false);
		myGruppeGravitationKopieren.SetActive(true);
		myButtonFertigKopieren.interactable = false;
		myButtonFertig.interactable = true;
		KopierenAufraeumen();
		if(gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen)
		{
			gZustandKopierenAktuell = ZustandKopieren.KopierenFertig;
		}
		else
		{
			gZustandKopierenAktuell =  ZustandKopieren.none;
		}
		
		OnButtonMehrPressed(true);
	}
	
	/// <summary>
	/// Unselects and destroys the preview. The field is not cleared here, but Unity's overloaded
	/// null comparison treats it as null once the destroy completes at the end of the frame.
	/// </summary>
	void KopierenAufraeumen()
	{
		if(myKopieTemp != null)
		{
			myOB.selectKopGameObject(myKopieTemp, false);
			Destroy(myKopieTemp);
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame so the menu's RectTransform exists, then places the menu
	/// 183 units below the knob it was opened from, if one is assigned.
	/// </summary>
	System.Collections.IEnumerator setPos()
	{
		yield return new WaitForEndOfFrame();
		RectTransform myRT = myMenueKopieren.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
		if(KnopfKopierenBaumenue != null)
		{
			myRT.position = KnopfKopierenBaumenue.GetComponent<RectTransform>().position - 0 * Vector3.right - 183 * Vector3.up;
		}
	}
	
	/// <summary>
	/// Each move handler moves the picks (or their copies) by one grid step, and the camera follows
	/// only when at least one object actually moved.
	/// </summary>
	void OnButtonHochVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.up))
		{
			myStillstandsScript.Nachfahren(fRaster * Vector3.up);
		}
	}
	
	/// <summary>
	/// Keeps the camera's current distance to this object, puts the camera on the side opposite
	/// this object's up axis (below it for an unrotated object) and turns the camera to face the
	/// object.
	/// </summary>
	void OnButtonHochKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = transform.up;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}
	
	/// <summary>
	/// Moves one grid step downward; objects near the ground may refuse the move, as
	/// HelpVerschieben decides.
	/// </summary>
	void OnButtonRunterVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.down))
		{
			myStillstandsScript.Nachfahren(fRaster * -Vector3.up);
		}
	}
	
	/// <summary>
	/// Puts the camera above this object along its up axis at the same distance and turns it to
	/// face the object.
	/// </summary>
	void OnButtonRunterKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = - transform.up;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}

	void OnButtonLinksVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.left))
		{
			myStillstandsScript.Nachfahren(fRaster * -Vector3.right);
		}
	}
	
	/// <summary>
	/// Puts the camera on the side opposite this object's right axis at the same distance, 40 units
	/// higher, facing the object.
	/// </summary>
	void OnButtonLinksKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = transform.right;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude + 40 * Vector3.up;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}
	
	
	void OnButtonRechtsVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.right))
		{
			myStillstandsScript.Nachfahren(fRaster * Vector3.right);
		}
	}
	
	/// <summary>
	/// Puts the camera on the right side of this object at the same distance, 40 units higher,
	/// facing the object.
	/// </summary>
	void OnButtonRechtsKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = - transform.right;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude + 40 * Vector3.up;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}
	
	
	void OnButtonVorneVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.forward))
		{
			myStillstandsScript.Nachfahren(fRaster * -Vector3.back);
		}
	}
	
	/// <summary>
	/// Puts the camera in front along this object's forward axis at the same distance, 40 units
	/// higher, facing the object.
	/// </summary>
	void OnButtonVorneKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = -transform.forward;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude + 40 * Vector3.up;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}
	
	void OnButtonHintenVerschiebenPressed()
	{
		if(HelpVerschieben(fRaster * Vector3.back))
		{
			myStillstandsScript.Nachfahren(fRaster * Vector3.back);
		}
	}
	
	/// <summary>
	/// Puts the camera behind this object along its forward axis at the same distance, 40 units
	/// higher, facing the object.
	/// </summary>
	void OnButtonHintenKameraDrehenPressed()
	{
		Vector3 posDiff = myStillstandsScript.transform.position - transform.position;
		Vector3 p2 = transform.forward;
		Vector3 posStill = transform.position - p2 * posDiff.magnitude + 40 * Vector3.up;
		myStillstandsScript.transform.position = posStill;
		myStillstandsScript.LookAt(transform.position);
	}
	
	/// <summary>
	/// Moves the originals when the original toggle is on and the copies when the copy toggle is
	/// on, and adds the step to posDiffSumme either way. Returns true if any object moved, which
	/// tells the caller to move the camera too.
	/// </summary>
	bool HelpVerschieben(Vector3 posDiff)
	{
		// Equals compares components exactly, so the negative-infinity sentinel matches itself,
		// and the first move replaces it instead of being added to infinity.
		if(posDiffSumme.Equals(Vector3.negativeInfinity))
		{
			posDiffSumme = posDiff;
		}
		else
		{
			posDiffSumme = posDiffSumme + posDiff;
		}
		
		bool bFahren = false;
			
		if(myToggleOriginal.isOn)
		{
			if(selectedObjectsKop != null)
			{
				for(int i = 0; i < selectedObjectsKop.Count; i++)
				{
					GameObject myObj = null;
					if(selectedObjectsKop[i].myObToCopy != null)
					{
						myObj = selectedObjectsKop[i].myObToCopy;
					}
					else
					{
						myObj = selectedObjectsKop[i].mySelObj;
					}
				
					// A downward step is applied only while y + 1 + step stays at or above 0. At y
					// = 1 a step of -2 gives 0 and is allowed; at y = 0 it gives -1 and the object
					// stays put.
					if(myObj.transform.position.y + 1 + posDiff.y >= 0 || posDiff.y >= 0)
					{
						myObj.transform.position = myObj.transform.position + posDiff;
							
						bFahren = true;
					}
				}
			}
		}
		
		if(myToggleKopie.isOn)
		{
			if(ObjectIdsCopied != null)
			{
				for(int i = 0; i < ObjectIdsCopied.Count; i++)
				{
					// Copies are looked up by id through the Batch script on every move, not kept
					// as object references.
					GameObject myObj = myBatchScript.getGOSuchenNeu(ObjectIdsCopied[i]);
		
					if(myObj.transform.position.y + 1 + posDiff.y >= 0 || posDiff.y >= 0)
					{
						myObj.transform.position = myObj.transform.position + posDiff;
							
						bFahren = true;
					}
				}
			}
		}
		
		return bFahren;
	}
	
	void OnButtonAllesLoeschenPressed()
	{
		OnButtonFertigPressed();
	}
	
	/// <summary>
	/// Rotates this object to an absolute Y angle taken from the slider, after the pivot has been
	/// set once. Values within 1.5 degrees of 0, 90 or -90 snap to them, so 89 becomes 90 and 2
	/// stays 2.
	/// </summary>
	public void OnValueRotateChanged(float value)
	{
		if(!pivotSet)
		{
			setPivot();
		}
		fRotate = sliderScriptRotate.value;
		
		if(fRotate < 1.5f && fRotate > -1.5f)
		{
			fRotate = 0;
		}
		
		if(fRotate < 91.5f && fRotate > 88.5f)
		{
			fRotate = 90;
		}
		
		if(fRotate < -88.5 && fRotate > -91.5)
		{
			fRotate = -90;
		}
		
		// Writing the text runs the input field handler, which writes the same value back to the
		// slider; an unchanged slider value raises no further event, so the loop ends there.
		wertRotate.text = fRotate.ToString();
		Quaternion myQ = Quaternion.Euler(0, fRotate, 0);
		this.gameObject.transform.rotation = myQ;
	}
	
	/// <summary>
	/// The input field counterpart of OnValueRotateChanged, with the same pivot step and the same
	/// snapping.
	/// </summary>
	public void OnValueRotateChanged2(string text)
	{
		if(!pivotSet)
		{
			setPivot();
		}
		try
		{
			// The text is taken as a number; any other text counts as 0.
			fRotate = float.Parse(text);
		}
		catch
		{
			fRotate = 0;
		}
		
		if(fRotate < 1.5f && fRotate > -1.5f)
		{
			fRotate = 0;
		}
		
		if(fRotate < 91.5f && fRotate > 88.5f)
		{
			fRotate = 90;
		}
		
		if(fRotate < -88.5 && fRotate > -91.5)
		{
			fRotate = -90;
		}
		
		sliderScriptRotate.value = fRotate;
		Quaternion myQ = Quaternion.Euler(0, fRotate, 0);
		this.gameObject.transform.rotation = myQ;
	}

	/// <summary>
	/// Moves this transform to the pivot while its children keep their world positions, so later
	/// rotations turn the content about that point. The pivot is the average XZ of the active
	/// descendants named with "Haus" or carrying one of the listed tags, with this object's Y.
	/// </summary>
	void setPivot()
	{
		if(pivotSet)
		{
			return;
		}
		transforms = new ArrayList();
		transforms.Add(transform);
		getTransformLevel(transform, 0);
		
		pivotPoint = Vector3.zero;
		int i = 0;
		foreach(Transform myT in transforms)
		{
			if(myT == transform)
			{
				continue;
			}
			if(!myT.gameObject.activeInHierarchy) // wegen Eindaemmung, die da automatisch entfernt wird
			{
				continue;
			}
			
			if(!myT.name.Contains("Haus"))
			{
				string myTag = myT.gameObject.tag;
				if(myTag != "wandwuerfel" && myTag != "Treppe" && myTag != "Pflanze" && myTag != "Kugelgenerator" && myTag != "Bauplatte" && myTag != "Schiene")
				{
					continue;
				}
			}
			
			// Example: two qualifying children at x = 0 and x = 10 with z = 0 give a pivot at x =
			// 5. Rotating by 180 degrees afterwards swaps their places.
			pivotPoint = pivotPoint + new Vector3(myT.position.x, 0, myT.position.z);
			i++;
		}
		pivotPoint = pivotPoint + transform.position.y * Vector3.up;
		
		// With no qualifying child, the XZ of the pivot stays 0 and only the height of this object
		// is used.
		if(i > 0)
		{
			pivotPoint = new Vector3(pivotPoint.x / i, pivotPoint.y, pivotPoint.z / i);
		}
		
		myGneu = new GameObject();
		myGneu.transform.SetParent(transform);
		// The index only advances past the helper object, because each SetParent removes a child
		// from this transform and shifts the others down.
		for(int i2 = 0; i2 < transform.childCount;)
		{
			Transform myT2 = transform.GetChild(i2);
			if(myT2 == myGneu.transform)
			{
				i2++;
				continue;
			}
			Vector3 neuGrobePosition;
			neuGrobePosition = myT2.position;
			myT2.SetParent(myGneu.transform);
			myT2.position = neuGrobePosition;
		}
		transform.position = pivotPoint;
		
		// The helper object is created at the world origin. Setting its local position to -pivot
		// after the parent has moved puts it back there, so the children it holds end where they
		// were (for an unrotated, unscaled transform).
		myGneu.transform.localPosition = -pivotPoint;
		
		// transforms[0] is this transform itself, added first, so this line leaves it at the
		// pivot.
		Transform myObjGrob = transforms[0] as Transform;
		transform.position = myObjGrob.position;

		// Hands the children back to this transform with their world positions kept, then removes
		// the helper.
		while(myGneu.transform.childCount > 0)
		{
			myGneu.transform.GetChild(0).SetParent(transform);
		}
		Destroy(myGneu);
		myGneu = null;
		transforms.Clear();
		pivotSet = true;
	}
	
	/// <summary>
	/// Takes the pivot back out: records the current Y angle, adds the pivot plus pDiff to each
	/// child's position, moves this transform to the origin, and clears the pivot with the
	/// negative-infinity sentinel.
	/// </summary>
	void resetPivot(Vector3 pDiff)
	{
		if(!pivotSet)
		{
			return;
		}
		fRotVorReset = transform.rotation.eulerAngles.y;
		transform.rotation = Quaternion.Euler(transform.rotation.x, 0, transform.rotation.z);
		transforms = new ArrayList();
		transforms.Add(transform);
		getTransformLevel(transform, 0);
		int i = 0;
		foreach(Transform myT in transforms)
		{
			if(myT == transform)
			{
				continue;
			}
			if(!myT.gameObject.activeInHierarchy) // wegen Eindaemmung, die da automatisch entfernt wird
			{
				continue;
			}
			
			if(!myT.name.Contains("Haus"))
			{
				string myTag = myT.gameObject.tag;
				if(myTag != "wandwuerfel" && myTag != "Treppe" && myTag != "Pflanze" && myTag != "Kugelgenerator" && myTag != "Bauplatte" && myTag != "Schiene")
				{
					continue;
				}
			}
			i++;
		}
		for(int i2 = 0; i2 < transform.childCount; i2++)
		{
			transform.GetChild(i2).position += pivotPoint + pDiff;
		}
		transform.position = Vector3.zero;
		pivotPoint = Vector3.negativeInfinity;
		pivotSet = false;
	}

	/// <summary>
	/// Gathers descendants up to three levels below the start into the transforms list. Children at
	/// local position zero are skipped but still searched.
	/// </summary>
	void getTransformLevel(Transform myTrans, int level)
	{
		level++;
		if(level > 3)
		{
			return;
		}
		for(int i = 0; i < myTrans.childCount; i++)
		{
			Transform myT = myTrans.GetChild(i);
			if(myT.localPosition != Vector3.zero)
			{
				transforms.Add(myT);
			}
			if(myT.childCount > 0)
			{
				getTransformLevel(myT, level);
			}
		}
	}

	/// <summary>
	/// Steps the index down through the allowed grid values, wrapping from index 0 to the last
	/// entry.
	/// </summary>
	void OnButtonRasterPlusPressed()
	{
		if(myRasterIndex == 0)
		{
			myRasterIndex = zulRaster.Length - 1;
		}
		else
		{
			myRasterIndex--;
		}
		fRaster = zulRaster[myRasterIndex];
		
		myTextRasterWert.text = fRaster.ToString();
		
	}
	
	/// <summary>
	/// Steps the index up through the allowed grid values, wrapping from the last entry back to 0.
	/// </summary>
	void OnButtonRasterMinusPressed()
	{
		if(myRasterIndex == zulRaster.Length - 1)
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
	/// Spacing grows by the current grid step, for example from 2 to 6 with a step of 4.
	/// </summary>
	void OnButtonAbstandPlusPressed()
	{
		fAbstand = fAbstand + fRaster;
		myTextWertAbstand.text = fAbstand.ToString();
	}
	
	void OnButtonAbstandMinusPressed()
	{
		// Spacing only shrinks when a whole step fits, so with spacing 2 and step 4 the press is
		// ignored and spacing never goes below 0.
		if(fAbstand >= fRaster)
		{
			fAbstand = fAbstand - fRaster;
			myTextWertAbstand.text = fAbstand.ToString();
		}
	}
	
	/// <summary>
	/// Maps the copy state to the buttons and groups that should be active. Repeating opens the
	/// copy group with the repeat panel; choosing a direction shows only the copy group; moving
	/// shows the six move groups and the original toggle.
	/// </summary>
	void KopiermenueAktualisieren()
	{
		switch(gZustandKopierenAktuell)
		{
			case ZustandKopieren.none:
				break;
			case ZustandKopieren.KopierenBegonnen:
				myButtonFertigKopieren.interactable = true;
				myButtonKopierenAusloesen.interactable = false;
				break;
			case ZustandKopieren.KopierenFertig:
				myButtonWiederholen.interactable = true;
				break;
			case ZustandKopieren.WiederholenBegonnen:
				myButtonKopierenAusloesen.interactable = false;
				myButtonWiederholen.interactable = false;
				myButtonFertig.interactable = false;
				myButtonFertigKopieren.interactable = true;
				myButtonAbbrechenKopieren.interactable = true;
				myGruppeKopieren.SetActive(true);
				myGruppeGravitationKopieren.SetActive(false);
				myGruppeKopWiederholen.SetActive(true);
				myButtonMehrText.text = "weiter";
				break;
			case ZustandKopieren.WiederholenFertig:
				myButtonWiederholen.interactable = true;
				break;
			case ZustandKopieren.Auswaehlen:
				break;
			case ZustandKopieren.Kopierrichtung:
				myButtonKopierenAusloesen.interactable = true;
				myButtonFertigKopieren.interactable = false;
				myGruppeKopieren.SetActive(true);
				myGruppeGravitationKopieren.SetActive(false);
				myGruppeHoch.SetActive(false);
				myGruppeRunter.SetActive(false);
				myGruppeLinks.SetActive(false);
				myGruppeRechts.SetActive(false);
				myGruppeVorne.SetActive(false);
				myGruppeHinten.SetActive(false);
				myGruppeOriginal.SetActive(false);
				myButtonMehrText.text = "weiter";
				myButtonBack2.gameObject.SetActive(false);
				break;
			case ZustandKopieren.Verschieben:
				myGruppeKopieren.SetActive(false);
				myGruppeGravitationKopieren.SetActive(true);
				myGruppeHoch.SetActive(true);
				myGruppeRunter.SetActive(true);
				myGruppeLinks.SetActive(true);
				myGruppeRechts.SetActive(true);
				myGruppeVorne.SetActive(true);
				myGruppeHinten.SetActive(true);
				myGruppeOriginal.SetActive(true);
				myButtonBack2.gameObject.SetActive(true);
				myButtonMehrText.text = "kop.";
				break;
			case ZustandKopieren.Drehen:
				break;
		}
	}
	
	/// <summary>
	/// Wired to the copy cancel button: discards the preview, switches back to the gravity group,
	/// re-enables starting a copy, and falls back to KopierenFertig during a repeat or to none
	/// otherwise.
	/// </summary>
	void OnButtonAbbrechenKopieren2Pressed()
	{
		myGruppeKopieren.SetActive(false);
		myGruppeGravitationKopieren.SetActive(true);
		myButtonFertigKopieren.interactable = false;
		myButtonFertig.interactable = true;
		myButtonKopierenAusloesen.interactable = true;
		KopierenAufraeumen();
		if(gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen)
		{
			gZustandKopierenAktuell = ZustandKopieren.KopierenFertig;
		}
		else
		{
			gZustandKopierenAktuell =  ZustandKopieren.none;
		}
		gZustandKopiermenueAktuell = ZustandKopiermenue.aufgeblendet;
	}

	void OnButtonFertigKopierenPressed()
	{
		OnButtonFertigKopierenPressed(false);
	}
	
	/// <summary>
	/// Locks the buttons while the copies are made and starts KopieAnpassen with
	/// FertigKopierenWeiter as the callback for each finished object.
	/// </summary>
	void OnButtonFertigKopierenPressed(bool batch)
	{
		myButtonFertig.interactable = false;
		myButtonFertigKopieren.interactable = false;
		myButtonAbbrechenKopieren.interactable = false;
		
		myInactiveScript.MessageBox("Das kann einen Moment dauern");
		
		StartCoroutine(KopieAnpassen(FertigKopierenWeiter));
	}
	
	/// <summary>
	/// Callback from the Batch script after one object has been copied. It records the id, puts the
	/// new object at the world position and rotation of the preview child with the same index (less
	/// the Batch script's getNegPos value), ends the batch step, and releases KopieAnpassen through
	/// bEndOfChange3.
	/// </summary>
	void FertigKopierenWeiter(int iDMerkU)
	{
		bEndOfChange3 = true;
		iDMerk = iDMerkU;
		
		GameObject myGOA = myBatchScript.getGOSuchenNeu(iDMerk);
		Vector3 posAct = myGOA.transform.position;
		myGOA.transform.localPosition = Vector3.zero;
		myGOA.transform.rotation = myKopieTemp.transform.GetChild(iDurchlaufZaehler).rotation;
		myGOA.transform.position = myKopieTemp.transform.GetChild(iDurchlaufZaehler).position - myBatchScript.getNegPos();

		Vector3 posMove = myGOA.transform.position - posAct;
		myBatchScript.endBeaTief();
	}
	
	/// <summary>
	/// Shows the cancel message after a ten-second wait.
	/// </summary>
	IEnumerator AbbruchmeldungVerzoegert()
	{
		yield return new WaitForSeconds(10);
		myInactiveScript.MessageBox("Kopie abgebrochen");
	}

	/// <summary>
	/// Shows or hides the repeat group and sets the expand button's label to match.
	/// </summary>
	void OnButtonMehrKopPressed()
	{
		if(!bToggleMehrKop)
		{
			gZustandKopiermenueAktuell = ZustandKopiermenue.KopierenWiederholenAufgeblendet;
			myGruppeKopWiederholen.SetActive(true);
			myButtonMehrKopText.text = "<";
		}
		else
		{
			gZustandKopiermenueAktuell = ZustandKopiermenue.KopierenAngewaehlt;
			myGruppeKopWiederholen.SetActive(false);
			myButtonMehrKopText.text = ">";
		}
		bToggleMehrKop = !bToggleMehrKop;
	}
	
	/// <summary>
	/// Makes one more preview from a clone of this object and places it linearly or around this
	/// object, depending on the toggles. Confirming afterwards copies it through the same
	/// KopieAnpassen path.
	/// </summary>
	void OnButtonWiederholenPressed()
	{
		gZustandKopierenAktuell = ZustandKopieren.WiederholenBegonnen;
		myButtonKopierenAusloesen.interactable = false;
		myButtonWiederholen.interactable = false;
		myButtonFertig.interactable = false;
		myButtonFertigKopieren.interactable = true;
		myButtonAbbrechenKopieren.interactable = true;
		
		// The ObjectBedienung selection of this object is switched off for the duration of the
		// Instantiate and switched on again afterwards.
		myOB.selectGameObject(this.gameObject, false);
		myStillstandsScript.lookSuspend();
		
		// The clone's own Kopieren component is removed with DestroyImmediate, before its Start
		// can run, so the clone does not open a second copy menu.
		myKopieTemp = Instantiate(this.gameObject);
		DestroyImmediate(myKopieTemp.GetComponent<Kopieren>());
		
		myStillstandsScript.lookResume();
		
		myOB.selectGameObject(this.gameObject, true);
		
		myKopieTemp.transform.SetParent(myInstObj.transform.Find("Temp"));
		
		fHoeheTemp = fHoehe;
		
		Vector3 posAct = Vector3.zero;
		if(myToggleLinear.isOn)
		{
			fAbstandTemp = fAbstand;
			// Linear placement: count × step vector, plus (count × 20 + spacing sums) along the
			// same direction, plus the summed height. With step (0,0,10), count 2 and no spacing
			// this is 20 + 40 = 60 to the north; the next press, with count 3, gives 30 + 60 = 90.
			myKopieTemp.transform.localPosition = myKopieTemp.transform.localPosition + iWiederholung * posDiffWieder + (iWiederholung * 20 + fAbstandSummiert + fAbstandTemp) * posDiffWieder.normalized + fHoeheSummiert * Vector3.up;
			posAct = myKopieTemp.transform.position;
			iWiederholung++;
		}
		else
		{
			// Rotated repeat: the extra angle comes from the input field text; text that is not a
			// number counts as 0.
			if(!float.TryParse(myZusWinkel.text, out fWinkelTemp))
			{
				fWinkelTemp = 0;
			}
			// The base offset is the step vector plus 20 and the spacings along it. For east with
			// step (10,0,0) and no spacing this is (30,0,0), of length 30.
			Vector3 posDiff = posDiffWieder + (20f + fAbstandTemp + fAbstandSummiert) * posDiffWieder.normalized;
			// Heading of the offset measured from north about the down axis: east gives +90.
			// Adding an extra angle of 30 gives 120, which places the clone at (30·sin 120,
			// height, 30·cos 120) ≈ (26, height, -15) from this object.
			float fAngle = Vector3.SignedAngle(posDiff, Vector3.forward, Vector3.down);
			fAngle = fAngle + myWinkelSummiert + fWinkelTemp;
			// Brings the angle back into the range -180 to 180 in steps of 360, so 200 becomes
			// -160; the loop cap stops at 1000 turns.
			if(fAngle > 180)
			{
				for(int i = 0; i < 1000; i++)
				{
					fAngle = fAngle - 360;
					if(fAngle < 180)
					{
						break;
					}
				}
			}
			else if(fAngle < -180)
			{
				for(int i = 0; i < 1000; i++)
				{
					fAngle = fAngle + 360;
					if(fAngle > -180)
					{
						break;
					}
				}
			}
			posDiffY = new Vector3(posDiff.magnitude * Mathf.Sin(fAngle * Mathf.Deg2Rad), fHoeheSummiert + fHoeheTemp, posDiff.magnitude * Mathf.Cos(fAngle * Mathf.Deg2Rad));
			// The offset passes through the Raster component with a step of 2 before it is
			// applied.
			myRaster.RasterBasis(ref posDiffY, 2);
			
			myKopieTemp.transform.position = transform.position + posDiffY;

			// The preview position is then snapped to even whole numbers on X and Z by
			// RasterGruppe.
			myKopieTemp.transform.position = RasterGruppe(myKopieTemp.transform.position);
			posAct = myKopieTemp.transform.position;
			
			
			// The clone's content is rebased about its own pivot before it is turned, so the two
			// turns below rotate it in place: first by the placement heading, then back by the
			// direction's heading.
			setPivotWiederholen();
			
			Quaternion myQ = myKopieTemp.transform.rotation;
			myKopieTemp.transform.rotation = Quaternion.Euler(0, fAngle, 0) * myQ;
			
			myQ = myKopieTemp.transform.rotation;
			myKopieTemp.transform.rotation = Quaternion.Euler(0, -fKopierWinkel, 0) * myQ;
			
			myNWinkel.text = (myWinkelSummiert + fWinkelTemp).ToString();
			
			fAngleMerk = fAngle - fKopierWinkel;
		}
		
		myOB.selectKopGameObject(myKopieTemp, true);
		
		// Points the camera at the new preview, using the position stored when the first copy was
		// started as the reference.
		myStillstandsScript.adjustCameraForCopy(myPosOri, posAct - transform.position + myPosOri);
	}

	/// <summary>
	/// The repeat-clone version of setPivot: the same gathering, filtering and rebasing on the
	/// preview, but the pivot's Y is the summed height instead of the object's own height.
	/// </summary>
	void setPivotWiederholen()
	{
		if(bPivotPointWiederholenSetting)
		{
			return;
		}
		transformsWiederholen = new ArrayList();
		transformsWiederholen.Add(myKopieTemp.transform);
		getTransformLevelWiederholen(myKopieTemp.transform, 0);
		
		pivotPointWiederholen = Vector3.zero;
		int i = 0;
		foreach(Transform myT in transformsWiederholen)
		{
			if(myT == myKopieTemp.transform)
			{
				continue;
			}
			if(!myT.gameObject.activeInHierarchy) // wegen Eindaemmung, die da automatisch entfernt wird
			{
				continue;
			}
			
			if(!myT.name.Contains("Haus"))
			{
				string myTag = myT.gameObject.tag;
				if(myTag != "wandwuerfel" && myTag != "Treppe" && myTag != "Pflanze" && myTag != "Kugelgenerator" && myTag != "Bauplatte" && myTag != "Schiene")
				{
					continue;
				}
			}
			
			pivotPointWiederholen = pivotPointWiederholen + new Vector3(myT.position.x, 0, myT.position.z);
			i++;
		}
		
		// With no qualifying part the pivot stays at zero, and its Y is then 0 instead of the
		// summed height.
		if(i != 0)
		{
			pivotPointWiederholen = new Vector3(pivotPointWiederholen.x / i, fHoeheSummiert, pivotPointWiederholen.z / i);
		}

		myGneuWiederholen = new GameObject();
		myGneuWiederholen.transform.SetParent(myKopieTemp.transform);
		for(int i2 = 0; i2 < myKopieTemp.transform.childCount;)
		{
			Transform myT2 = myKopieTemp.transform.GetChild(i2);
			if(myT2 == myGneuWiederholen.transform)
			{
				i2++;
				continue;
			}
			Vector3 neuGrobePosition;
			neuGrobePosition = myT2.position;
			myT2.SetParent(myGneuWiederholen.transform);
			myT2.position = neuGrobePosition;
		}
		myKopieTemp.transform.position = pivotPointWiederholen;
		
		myGneuWiederholen.transform.localPosition = -pivotPointWiederholen;
		
		Transform myObjGrob = transformsWiederholen[0] as Transform;
		myKopieTemp.transform.position = myObjGrob.position;
		
		while(myGneuWiederholen.transform.childCount > 0)
		{
			myGneuWiederholen.transform.GetChild(0).SetParent(myKopieTemp.transform);
		}
		Destroy(myGneuWiederholen);
		myGneuWiederholen = null;
		transformsWiederholen.Clear();
		bPivotPointWiederholenSetting = false;
	}

	/// <summary>
	/// Same three-level gathering as getTransformLevel, filling transformsWiederholen for the
	/// repeat clone.
	/// </summary>
	void getTransformLevelWiederholen(Transform myTrans, int level)
	{
		level++;
		if(level > 3)
		{
			return;
		}
		for(int i = 0; i < myTrans.childCount; i++)
		{
			Transform myT = myTrans.GetChild(i);
			
			if(myT.localPosition != Vector3.zero)
			{
				transformsWiederholen.Add(myT);
			}
			if(myT.childCount > 0)
			{
				getTransformLevelWiederholen(myT, level);
			}
		}
	}
	
	/// <summary>
	/// Height grows by the height step.
	/// </summary>
	void OnButtonHoehePlusPressed()
	{
		fHoehe = fHoehe + fRasterHoehe;
		myTextHoeheWert.text = fHoehe.ToString();
	}
	
	void OnButtonHoeheMinusPressed()
	{
		// Height only shrinks when a whole height step fits, so it never goes below 0.
		if(fHoehe >= fRasterHoehe)
		{
			fHoehe = fHoehe - fRasterHoehe;
			myTextHoeheWert.text = fHoehe.ToString();
		}
	}
	
	/// <summary>
	/// Cycles the height step index like the move step buttons, wrapping at both ends of the
	/// allowed grid values.
	/// </summary>
	void OnButtonRasterHoehePlusPressed()
	{
		if(myRasterIndexHoehe == 0)
		{
			myRasterIndexHoehe = zulRaster.Length - 1;
		}
		else
		{
			myRasterIndexHoehe--;
		}
		fRasterHoehe = zulRaster[myRasterIndexHoehe];
		myTextRasterHoeheWert.text = fRasterHoehe.ToString();
	}
	
	void OnButtonRasterHoeheMinusPressed()
	{
		if(myRasterIndexHoehe == zulRaster.Length - 1)
		{
			myRasterIndexHoehe = 0;
		}
		else
		{
			myRasterIndexHoehe++;
		}
		fRasterHoehe = zulRaster[myRasterIndexHoehe];
		myTextRasterHoeheWert.text = fRasterHoehe.ToString();
	}
	
	/// <summary>
	/// Records any moves first, then swaps the copy menu for the selection submenu and returns to
	/// the Auswaehlen state, keeping the current picks.
	/// </summary>
	void OnButtonBack2Pressed()
	{
		VerschiebenInBatchDatei();
		MenueKopierenAushaengen();
		UntermenueKopierenAuswaehlenEinhaengen();
		gZustandKopierenAktuell = ZustandKopieren.Auswaehlen;
	}
	
	/// <summary>
	/// Copies each pick in turn through the Batch script and waits for its callback before starting
	/// the next one. It writes a start and an end step to the batch record, and at the end discards
	/// the preview and switches the copy toggle on so later moves act on the copies.
	/// </summary>
	IEnumerator KopieAnpassen(Batch.KopieFertig kopFertig)
	{
		// Without a preview there is nothing to copy; the callback is told with id -1.
		if(myKopieTemp == null)
		{
			kopFertig(-1);
			yield break;
		}
		
		myBatchScript.beginStep(this.gameObject.name, 1, "Kopieren");
		iKopierzaehlerMerk = myInactiveScript.GetKopierzaehler();
		myBatchScript.addParameter("StartKopie", iKopierzaehlerMerk.ToString());
		// An open group is closed with its own batch step before the copy starts.
		GameObject myGruppe = myInactiveScript.GetActGruppe();
		if(myGruppe != null)
		{
			iDscript myidS = myGruppe.GetComponent<iDscript>();
			
			myBatchScript.endStep(myidS.iD);
			
			myInactiveScript.EndGruppe();
		}
		
		bEndOfChange3 = false;
		ObjectIdsCopied = new List<int>();
		for(int i = 0; i < selectedObjectsKop.Count; i++)
		{
			iDurchlaufZaehler = i;
			selObjKop myObjKopAct = selectedObjectsKop[i];
			GameObject myGame = null;
			if(myObjKopAct.myObToCopy != null)
			{
				myGame = myObjKopAct.myObToCopy;
			}
			else
			{
				myGame = myObjKopAct.mySelObj;
			}
			iDscript myidS = myGame.GetComponent<iDscript>();
			Vector3 posDiff = Vector3.zero;
			// A rotated repeat uses the stored rotated offset; every other case takes the offset
			// from the preview's position.
			if(gZustandKopierenAktuell == ZustandKopieren.WiederholenBegonnen && myToggleRot.isOn == true)
			{
				posDiff = posDiffY;
			}
			else
			{
				// The object's height cancels out, so the vertical part equals the preview's
				// height. An object at (0,2,0) with the preview at (30,0,0) gets the offset
				// (30,0,0).
				posDiff = myKopieTemp.transform.position - myGame.transform.position + myGame.transform.position.y * Vector3.up;
			}
		
			Haus myHaus = null;
			
			if(myObjKopAct.myObToCopy != null)
			{
				myHaus = myObjKopAct.myObToCopy.GetComponent<Haus>();
			}
			else
			{
				myHaus = myObjKopAct.mySelObj.GetComponent<Haus>();
			}
			
			// Offsets for houses are passed through the Raster component's RasterPosDiff with a
			// step of 2.
			if(myHaus != null)
			{
				myRaster.RasterPosDiff(ref posDiff, 2);
			}
			
			myBatchScript.startBeaTief();
			posDiff = posDiff - myBatchScript.getNegPos();
			myBatchScript.ResetFirstCopyId();
			// The copy runs as a separate coroutine and reports back through kopFertig; the loop
			// below waits for it.
			StartCoroutine(myBatchScript.batchCopy(myidS.iD, posDiff, kopFertig, null));
			
			myKopierabstand.text = posDiff.magnitude.ToString();
			
			int iCount = 0;
			// Polls once per frame until the callback sets the flag; after 1000 frames a message
			// is shown and the loop moves on without the flag.
			while(!bEndOfChange3)
			{
				yield return new WaitForEndOfFrame();
				iCount++;
				if(iCount == 1000)
				{
					myInactiveScript.MessageBox("Notausgang Kopieren genommen");
					break;
				}
			}
			if(iCount >= 10000)
			{
				break;
			}
			
			// The id of the first object the Batch script created for this pick is kept, so the
			// copies can be moved later.
			ObjectIdsCopied.Add(myBatchScript.GetFirstCopyId());
			
			GameObject myGOA = myBatchScript.getGameObjectNeu(iDMerk);
			// Clears the flag so the next pick waits for its own callback.
			bEndOfChange3 = false;
		}
		
		if(myKopieTemp != null)
		{
			Destroy(myKopieTemp);
			myKopieTemp = null;
			myInactiveScript.MessageBox("Kopie fertig");
			myButtonAbbrechenKopieren.interactable = false;
			myButtonFertigKopieren.interactable = false;
			myButtonFertig.interactable = true;
			myButtonKopierenAusloesen.interactable = true;
			myButtonAllesLoeschen.interactable = false;
			
			myBatchScript.beginStep(this.gameObject.name, 1, "Kopieren");
			iKopierzaehlerMerk = myInactiveScript.GetKopierzaehler();
			myBatchScript.addParameter("EndeKopie", iKopierzaehlerMerk.ToString());
			// Switching the copy toggle on runs OnToggleKopiePressed and makes later moves act on
			// the new copies.
			myToggleKopie.isOn = true;
		}
	}

	
	/// <summary>
	/// Snaps X and Z to even whole numbers, rounding away from zero before the integer truncation.
	/// For example 3.4 gives 4, 2.9 gives 2, -3.4 gives -4, and 0 gives 0. Y is left unchanged.
	/// </summary>
	Vector3 RasterGruppe(Vector3 myPosition)
	{
		int iPosNordSued = int.MinValue;
		if(myPosition.x > 0)
		{
			iPosNordSued = ((int)(myPosition.x + 1) / 2) * 2;
		}
		else
		{
			iPosNordSued = ((int)(myPosition.x - 1) / 2) * 2;
		}
		
		int iPosWestOst = int.MinValue;
		if(myPosition.z > 0)
		{
			iPosWestOst = ((int)(myPosition.z + 1) / 2) * 2;
		}
		else
		{
			iPosWestOst = ((int)(myPosition.z - 1) / 2) * 2;
		}
		
		Vector3 myPosU = new Vector3(iPosNordSued, myPosition.y, iPosWestOst);
		return myPosU;
	}
	
	void OnButtonFertigPressed()
	{
		OnButtonFertigPressed(false);
	}
	
	/// <summary>
	/// Finishes the tool. It records moves, restores every pick's look and layers, discards any
	/// preview, releases the mouse through ObjectBedienung, unhooks the copy menu, and then removes
	/// this object through the camera script and Destroy.
	/// </summary>
	void OnButtonFertigPressed(bool batch)
	{
		VerschiebenInBatchDatei();
		AuswahlAufheben();
		if(myKopieTemp != null)
		{
			Destroy(myKopieTemp);
			myKopieTemp = null;
		}
		
		if(myOB != null)
		{
			myOB.OnButtonMouseRelPressed();
		}
		
		MenueKopierenAushaengen();
		myStillstandsScript.LDelTree(this.gameObject);
		Destroy(this.gameObject);
		// Destroy takes effect at the end of the frame, so this assignment still runs.
		gZustandKopierenAktuell = ZustandKopieren.none;
	}
	
	/// <summary>
	/// Writes the final positions of the moved picks to the batch record, one change per pick. The
	/// change uses the current absolute position rather than the summed offset.
	/// </summary>
	void VerschiebenInBatchDatei()
	{
		if(posDiffSumme.Equals(Vector3.negativeInfinity))
		{
			return;
		}
		
		// A set of moves that adds up to zero, or moves with nothing selected, leave nothing to
		// record.
		if(posDiffSumme != Vector3.zero && selectedObjectsKop != null)
		{
			for(int i = 0; i < selectedObjectsKop.Count; i++)
			{
				GameObject myObj = selectedObjectsKop[i].myObToCopy;
				if(myObj == null)
				{
					myObj = selectedObjectsKop[i].mySelObj;
				}
				iDscript myIds = myObj.GetComponent<iDscript>();
				// For each pick (or its target unit) the Batch script is told the base changed, a
				// change is begun with its id and old id, and the current position is added as a
				// parameter.
				myBatchScript.setBasisChangedNeu(myIds.iD, false, false);
				myBatchScript.beginChan(myIds.iD, myIds.iDalt, 0, true, true);
				myBatchScript.addParameter("Position", myObj.transform.position);
			}
		}
		
		// The sentinel is restored even when nothing was written, so the next move starts a fresh
		// sum.
		posDiffSumme = Vector3.negativeInfinity;
	}
	
	void OnButtonMehrPressed()
	{
		OnButtonMehrPressed(false);
	}
	
	/// <summary>
	/// Switches between the copy panel and the move panel. Leaving the copy panel records moves and
	/// shows the move groups, unless a copy or repeat is in progress; leaving the move panel hides
	/// them and shows the copy group.
	/// </summary>
	void OnButtonMehrPressed(bool batch)
	{
		if(gZustandKopiermenueAktuell == ZustandKopiermenue.KopierenAngewaehlt)
		{
			VerschiebenInBatchDatei();
			
			myGruppeKopieren.SetActive(false);
			myGruppeGravitationKopieren.SetActive(true);
			
			// While a copy or repeat is pending, the move groups stay hidden so the picks cannot
			// be moved away from the preview.
			if(gZustandKopierenAktuell != ZustandKopieren.KopierenBegonnen && gZustandKopierenAktuell != ZustandKopieren.WiederholenBegonnen)
			{
				myGruppeHoch.SetActive(true);
				myGruppeRunter.SetActive(true);
				myGruppeLinks.SetActive(true);
				myGruppeRechts.SetActive(true);
				myGruppeVorne.SetActive(true);
				myGruppeHinten.SetActive(true);
				myGruppeOriginal.SetActive(true);
			}
			else
			{
				myGruppeHoch.SetActive(false);
				myGruppeRunter.SetActive(false);
				myGruppeLinks.SetActive(false);
				myGruppeRechts.SetActive(false);
				myGruppeVorne.SetActive(false);
				myGruppeHinten.SetActive(false);
				myGruppeOriginal.SetActive(false);
				myGruppeDrehen.SetActive(false);
			}

			myButtonBack2.gameObject.SetActive(true);
			
			gZustandKopiermenueAktuell = ZustandKopiermenue.aufgeblendet;
			myButtonMehrText.text = "kop.";
			
			myButtonFertig.interactable = true;
		}
		else
		{
			myButtonFertig.interactable = false;
			
			myGruppeKopieren.SetActive(true);
			myGruppeGravitationKopieren.SetActive(false);
			
			gZustandKopiermenueAktuell = ZustandKopiermenue.KopierenAngewaehlt;

			myGruppeKopieren.SetActive(true);
			myGruppeGravitationKopieren.SetActive(false);
			
			myGruppeHoch.SetActive(false);
			myGruppeRunter.SetActive(false);
			myGruppeLinks.SetActive(false);
			myGruppeRechts.SetActive(false);
			myGruppeVorne.SetActive(false);
			myGruppeHinten.SetActive(false);
			myGruppeDrehen.SetActive(false);
			myGruppeOriginal.SetActive(false);
			
			myButtonBack2.gameObject.SetActive(false);
			
			myButtonMehrText.text = "weiter";
			
			// Starting a copy is re-enabled only while a direction is being chosen.
			if(gZustandKopierenAktuell == ZustandKopieren.Kopierrichtung)
			{
				myButtonKopierenAusloesen.interactable = true;
				myButtonFertigKopieren.interactable = false;
			}
		}
	}

	/// <summary>
	/// Takes the pivot back out of the repeat clone, using the pivot stored on its Gruppen
	/// component. It adds that pivot plus pDiff to each child, moves the clone to the origin and
	/// clears the Gruppen pivot; the clone must carry a Gruppen component.
	/// </summary>
	void resetPivotWiederholen(Vector3 pDiff)
	{
		if(bPivotPointWiederholenSetting)
		{
			return;
		}
		bPivotPointWiederholenSetting = true;
		fRotVorResetWiederholen = myKopieTemp.transform.rotation.eulerAngles.y;
		myKopieTemp.transform.rotation = Quaternion.Euler(myKopieTemp.transform.rotation.x, 0, myKopieTemp.transform.rotation.z);
		transformsWiederholen = new ArrayList();
		transformsWiederholen.Add(myKopieTemp.transform);
		getTransformLevelWiederholen(myKopieTemp.transform, 0);
		int i = 0;
		foreach(Transform myT in transformsWiederholen)
		{
			if(myT == myKopieTemp.transform)
			{
				continue;
			}
			if(!myT.gameObject.activeInHierarchy) // wegen Eindaemmung, die da automatisch entfernt wird
			{
				continue;
			}
			
			if(!myT.name.Contains("Haus"))
			{
				string myTag = myT.gameObject.tag;
				if(myTag != "wandwuerfel" && myTag != "Treppe" && myTag != "Pflanze" && myTag != "Kugelgenerator" && myTag != "Bauplatte" && myTag != "Schiene")
				{
					continue;
				}
			}
			i++;
		}

		Gruppen myGruppe = myKopieTemp.GetComponent<Gruppen>();
		for(int i2 = 0; i2 < myKopieTemp.transform.childCount; i2++)
		{
			myKopieTemp.transform.GetChild(i2).position += myGruppe.pivotPoint + pDiff;
		}
		myKopieTemp.transform.position = Vector3.zero;
		myGruppe.pivotPoint = Vector3.negativeInfinity;
		myGruppe.pivotSet = false;
		bPivotPointWiederholenSetting = false;
	}
	
	/// <summary>
	/// Passes the toggle state for this object to the helper script's proceedLevel and keeps a copy
	/// of it in bGravAn.
	/// </summary>
	void OnToggleGravAnPressed()
	{
		if(myToggleGravAn.isOn)
		{
			myInactiveScript.proceedLevel(true, this.gameObject);
			bGravAn = true;
		}
		else
		{
			myInactiveScript.proceedLevel(false, this.gameObject);
			bGravAn = false;
		}
	}
	
	/// <summary>
	/// Each direction toggle, when switched on while a preview exists, nudges the preview one grid
	/// step that way. The full placement from the direction happens when the copy is started.
	/// </summary>
	void OnToggleKopierenNordPressed()
	{
		if(myKopieTemp != null && myToggleKopierenNord.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.forward;
		}
	}
	
	void OnToggleKopierenSuedPressed()
	{
		if(myKopieTemp != null && myToggleKopierenSued.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.back;
		}
	}
	
	void OnToggleKopierenOstPressed()
	{
		if(myKopieTemp != null && myToggleKopierenOst.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.right;
		}
	}
	
	void OnToggleKopierenWestPressed()
	{
		if(myKopieTemp != null && myToggleKopierenWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.left;
		}
	}
	
	void OnToggleKopierenNordOstPressed()
	{
		if(myKopieTemp != null && myToggleKopierenNordOst.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.forward + fRaster * Vector3.right;
		}
	}
	
	void OnToggleKopierenNordWestPressed()
	{
		if(myKopieTemp != null && myToggleKopierenNordWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.forward + fRaster * Vector3.left;
		}
	}
	
	void OnToggleKopierenSuedOstPressed()
	{
		if(myKopieTemp != null && myToggleKopierenSuedOst.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.back + fRaster * Vector3.right;
		}
	}
	
	void OnToggleKopierenSuedWestPressed()
	{
		if(myKopieTemp != null && myToggleKopierenSuedWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + fRaster * Vector3.back + fRaster * Vector3.left;
		}
	}
	
	/// <summary>
	/// Remembers whether the move groups are hidden, so hiding and showing each run once per change
	/// of the two toggles.
	/// </summary>
	bool bTogglesAus = false;
	
	/// <summary>
	/// The move groups are hidden when neither the original nor the copy toggle is on, since a move
	/// would then act on nothing. They are shown again as soon as one of the two is on.
	/// </summary>
	void OnToggleOriginalPressed()
	{
		if(!myToggleOriginal.isOn && !myToggleKopie.isOn)
		{
			if(!bTogglesAus)
			{
				myGruppeHoch.SetActive(false);
				myGruppeRunter.SetActive(false);
				myGruppeLinks.SetActive(false);
				myGruppeRechts.SetActive(false);
				myGruppeVorne.SetActive(false);
				myGruppeHinten.SetActive(false);
				myGruppeDrehen.SetActive(false);
				bTogglesAus = true;
			}
		}
		else
		{
			if(bTogglesAus)
			{
				myGruppeHoch.SetActive(true);
				myGruppeRunter.SetActive(true);
				myGruppeLinks.SetActive(true);
				myGruppeRechts.SetActive(true);
				myGruppeVorne.SetActive(true);
				myGruppeHinten.SetActive(true);
				bTogglesAus = false;
			}
		}
	}
	
	/// <summary>
	/// Same rule as OnToggleOriginalPressed, triggered from the copy toggle.
	/// </summary>
	void OnToggleKopiePressed()
	{
		if(!myToggleOriginal.isOn && !myToggleKopie.isOn)
		{
			if(!bTogglesAus)
			{
				myGruppeHoch.SetActive(false);
				myGruppeRunter.SetActive(false);
				myGruppeLinks.SetActive(false);
				myGruppeRechts.SetActive(false);
				myGruppeVorne.SetActive(false);
				myGruppeHinten.SetActive(false);
				myGruppeDrehen.SetActive(false);
				bTogglesAus = true;
			}
		}
		else
		{
			if(bTogglesAus)
			{
				myGruppeHoch.SetActive(true);
				myGruppeRunter.SetActive(true);
				myGruppeLinks.SetActive(true);
				myGruppeRechts.SetActive(true);
				myGruppeVorne.SetActive(true);
				myGruppeHinten.SetActive(true);
				bTogglesAus = false;
			}
		}
	}

	/// <summary>
	/// Shows the linear repeat settings and hides the rotation settings; OnToggleRotPressed does
	/// the opposite.
	/// </summary>
	void OnToggleLinearPressed()
	{
		myGruppeRot.SetActive(false);
		myGruppeLinear.SetActive(true);
	}
	
	void OnToggleRotPressed()
	{
		myGruppeRot.SetActive(true);
		myGruppeLinear.SetActive(false);
	}
	
	void OnButtonKopierenAusloesenPressed()
	{
		OnButtonKopierenAusloesenPressed(false);
	}
	
	/// <summary>
	/// Builds the copy preview. An empty object under "Temp" is placed at the first pick's XZ, and
	/// a clone of each pick's unit goes under it. The extents are then measured and the preview is
	/// shifted in the chosen direction by 20 plus the spacing plus the extents on both sides.
	/// </summary>
	void OnButtonKopierenAusloesenPressed(bool batch)
	{
		gZustandKopierenAktuell = ZustandKopieren.KopierenBegonnen;

		myButtonKopierenAusloesen.interactable = false;
		myButtonFertig.interactable = false;
		myButtonFertigKopieren.interactable = true;
		myButtonAbbrechenKopieren.interactable = true;
		
		// The picks get their normal look and layers back before cloning, so the clones do not
		// inherit the tint or the highlight layer; lookResume marks them again afterwards.
		lookSuspend();
		
		myKopieTemp = new GameObject();
		myKopieTemp.isStatic = true;
		myKopieTemp.transform.SetParent(myInstObj.transform.Find("Temp"));
		myKopieTemp.name = "KopieTemp"; 
		
		for(int i = 0; i < selectedObjectsKop.Count; i++)
		{
			if(i == 0)
			{
				if(selectedObjectsKop[i].myObToCopy != null)
				{
					// The preview root starts at the first pick's position with Y = 0, and all
					// extents are measured from here.
					myKopieTemp.transform.position = new Vector3(selectedObjectsKop[i].myObToCopy.transform.position.x, 0, selectedObjectsKop[i].myObToCopy.transform.position.z);
				}
				else
				{
					myKopieTemp.transform.position = new Vector3(selectedObjectsKop[i].mySelObj.transform.position.x, 0, selectedObjectsKop[i].mySelObj.transform.position.z);
				}
			}
			
			GameObject myTemp = null;
			
			if(selectedObjectsKop[i].myObToCopy != null)
			{
				myTemp = Instantiate(selectedObjectsKop[i].myObToCopy);
				correctTransform(selectedObjectsKop[i].myObToCopy, ref myTemp);
				correctMatLodLevel(selectedObjectsKop[i].myObToCopy, ref myTemp);
			}
			else
			{
				myTemp = Instantiate(selectedObjectsKop[i].mySelObj);
				correctTransform(selectedObjectsKop[i].mySelObj, ref myTemp);
				correctMatLodLevel(selectedObjectsKop[i].mySelObj, ref myTemp);
			}
			selectedObjectsKop[i].myObTemp = myTemp;
		}
		
		// getGroesse must run after all clones are under the preview, since it measures the
		// preview's children.
		getGroesse();
		
		lookResume();
		
		if(myToggleKopierenNord.isOn)
		{
			// Example: extents north 6 and south 4 with spacing 2 move the preview 20 + 2 + 10 =
			// 32 north, and the repeat step becomes (0,0,10).
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.forward;
			posDiffWieder = Vector3.forward * (fNord + fSued);
			fKopierWinkel = 0;
		}
		else if(myToggleKopierenSued.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.back;
			posDiffWieder = Vector3.back * (fNord + fSued);
			fKopierWinkel = 180;
		}
		else if(myToggleKopierenOst.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.right;
			posDiffWieder = Vector3.right * (fOst + fWest);
			fKopierWinkel = 90;
		}
		else if(myToggleKopierenWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.left;
			posDiffWieder = Vector3.left * (fOst + fWest);
			fKopierWinkel = -90;
		}
		else if(myToggleKopierenNordOst.isOn)
		{
			// Diagonals apply both shifts, each with the extents of its own axis.
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.forward;
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.right;
			posDiffWieder = Vector3.forward * (fNord + fSued) + Vector3.right * (fOst + fWest);
			fKopierWinkel = 45;
		}
		else if(myToggleKopierenNordWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.forward;
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.left;
			posDiffWieder = Vector3.forward * (fNord + fSued) + Vector3.left * (fOst + fWest);
			fKopierWinkel = -45;
		}
		else if(myToggleKopierenSuedOst.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.back;
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.right;
			posDiffWieder = Vector3.back * (fNord + fSued) + Vector3.right * (fOst + fWest);
			fKopierWinkel = 135;
		}
		else if(myToggleKopierenSuedWest.isOn)
		{
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fNord + fSued) * Vector3.back;
			myKopieTemp.transform.position = myKopieTemp.transform.position + (20f + fAbstand + fOst + fWest) * Vector3.left;
			posDiffWieder = Vector3.back * (fNord + fSued) + Vector3.left * (fOst + fWest);
			fKopierWinkel = -135;
		}
		
		// The shifted position is snapped to even X and Z and then raised by the height setting.
		// With no direction toggle on, the preview stays above the first pick.
		myKopieTemp.transform.position = RasterGruppe(myKopieTemp.transform.position);
		myKopieTemp.transform.position = myKopieTemp.transform.position + Vector3.up * fHoehe;
		myOB.selectKopGameObject(myKopieTemp, true);
		myStillstandsScript.adjustCameraForCopy(selectedObjectsKop[0].mySelObj.transform.position, myKopieTemp.transform.position - myStillstandsScript.transform.position + selectedObjectsKop[0].mySelObj.transform.position);
		// The repeat counters restart with each new copy: linear repeats begin at count 2, with
		// the current spacing and height as baselines.
		iWiederholung = 2;
		fAbstandSummiert = fAbstand;
		fHoeheSummiert = fHoehe;
		
		myButtonAllesLoeschen.interactable = true;
	}
	
	/// <summary>
	/// Measures how far the clones reach from myPosOri in the four directions and raises the extent
	/// fields where a clone reaches further. Houses, plants and ball generators use their own
	/// helpers; plates, walls and containers report a size whose halves are added to the centre
	/// offset.
	/// </summary>
	void getGroesse()
	{
		myPosOri = myKopieTemp.transform.position;
		for(int i = 0; i < myKopieTemp.transform.childCount; i++)
		{
			Transform myT = myKopieTemp.transform.GetChild(i);
			Vector3 myPos = myT.position;
			myPos.y = 0;
			Vector2 myGr = new Vector2();
			float ex = 0;
			
			if(myT.gameObject.GetComponent<Haus>() != null)
			{
				getGroesseHaus(myT);
			}
			else if(myT.gameObject.GetComponent<Pflanze>() != null)
			{
				getGroessePflanze(myT);
			}
			else if(myT.gameObject.name == "Kugelgeneratoren")
			{
				getGroesseKugelgenerator(myT);
			}
			else
			{
				Bauplatte myBPA = myT.gameObject.GetComponent<Bauplatte>();
				if(myBPA != null)
				{
					myGr = myBPA.getSizeBauplatte();
				}
				else
				{
					Wand myWand = myT.gameObject.GetComponent<Wand>();
					if(myWand != null)
					{
						// Walls and containers take the position by reference, so their size
						// getters can adjust the centre used for the extents.
						myGr = myWand.getSizeWand(ref myPos);
					}
					else
					{
						Container myBPC = myT.gameObject.GetComponent<Container>();
						if(myBPC != null)
						{
							myGr = myBPC.getSizeContainer(ref myPos);
						}
					}
				}
				
				// Example: a plate centred 3 east of the origin with size (4,6) gives east 3 + 2 =
				// 5, west -3 + 2 = -1 (which raises nothing from 0), and north and south 0 + 3 = 3
				// each.
				if(fNord < (myPos.z - myPosOri.z) + myGr.y / 2 + ex)
				{
					fNord = (myPos.z - myPosOri.z) + myGr.y / 2 + ex;
				}
				if(fSued < -(myPos.z - myPosOri.z) + myGr.y / 2 + ex)
				{
					fSued = -(myPos.z - myPosOri.z) + myGr.y / 2 + ex;
				}
				
				if(fOst < (myPos.x - myPosOri.x) + myGr.x / 2 + ex)
				{
					fOst = (myPos.x - myPosOri.x) + myGr.x / 2 + ex;
				}
				if(fWest < -(myPos.x - myPosOri.x) + myGr.x / 2 + ex)
				{
					fWest = -(myPos.x - myPosOri.x) + myGr.x / 2 + ex;
				}
			}
		}
	}

	/// <summary>
	/// Same extent rule for a house, using the size its Haus component reports.
	/// </summary>
	void getGroesseHaus(Transform myTrans)
	{
		Vector2 myGr = new Vector2();
		Haus myHA = myTrans.GetComponent<Haus>();
		if(myHA != null)
		{
			myGr = myHA.getSizeHaus();
		}
			
		if(fNord < myTrans.position.z - myPosOri.z + myGr.y / 2)
		{
			fNord = myTrans.position.z - myPosOri.z + myGr.y / 2;
		}
		if(fSued < -(myTrans.position.z - myPosOri.z) + myGr.y / 2)
		{
			fSued = -(myTrans.position.z - myPosOri.z) + myGr.y / 2;
		}
			
		if(fOst < myTrans.position.x - myPosOri.x + myGr.x / 2)
		{
			fOst = myTrans.position.x - myPosOri.x + myGr.x / 2;
		}
		if(fWest < -(myTrans.position.x - myPosOri.x) + myGr.x / 2)
		{
			fWest = -(myTrans.position.x - myPosOri.x) + myGr.x / 2;
		}
	}
		
	/// <summary>
	/// Plants add one reach value in all four directions around their position, as reported by
	/// their Pflanze component.
	/// </summary>
	void getGroessePflanze(Transform myTrans)
	{
		float ex = 0;
		Pflanze myPf = myTrans.GetComponent<Pflanze>();
		if(myPf != null)
		{
			ex = myPf.getSizePflanze();
		}
		
		if(fNord < myTrans.position.z - myPosOri.z + ex)
		{
			fNord = myTrans.position.z - myPosOri.z + ex;
		}
		if(fSued < -(myTrans.position.z - myPosOri.z) + ex)
		{
			fSued = -(myTrans.position.z - myPosOri.z) + ex;
		}
			
		if(fOst < myTrans.position.x - myPosOri.x + ex)
		{
			fOst = myTrans.position.x - myPosOri.x + ex;
		}
		if(fWest < -(myTrans.position.x - myPosOri.x) + ex)
		{
			fWest = -(myTrans.position.x - myPosOri.x) + ex;
		}
	}
		
	/// <summary>
	/// Ball generators add a fixed reach of 5 when the object carries a Kugelgenerator component,
	/// and 0 otherwise.
	/// </summary>
	void getGroesseKugelgenerator(Transform myTrans)
	{
		float ex = 0;
		if(myTrans.gameObject.GetComponent<Kugelgenerator>() != null)
		{
			ex = 5;
		}
		if(fNord < myTrans.position.z - myPosOri.z + ex)
		{
			fNord = myTrans.position.z - myPosOri.z + ex;
		}
		if(fSued < -(myTrans.position.z - myPosOri.z) + ex)
		{
			fSued = -(myTrans.position.z - myPosOri.z) + ex;
		}
			
		if(fOst < myTrans.position.x - myPosOri.x + ex)
		{
			fOst = myTrans.position.x - myPosOri.x + ex;
		}
		if(fWest < -(myTrans.position.x - myPosOri.x) + ex)
		{
			fWest = -(myTrans.position.x - myPosOri.x) + ex;
		}
	}

	/// <summary>
	/// Temporarily restores every pick's look and highlight layers without clearing the selection,
	/// so lookResume can mark them again afterwards.
	/// </summary>
	void lookSuspend()
	{
		if(selectedObjectsKop == null)
		{
			return;
		}
		for(int i = 0; i < selectedObjectsKop.Count; i++)
		{
			selObjKop selObjKopActU = selectedObjectsKop[i];
			
			if(selObjKopActU.mySelObj.GetComponent<MatScript>() != null && selObjKopActU.mySelObj.GetComponent<MatScript>().startMatTyp != matTyp.none)
			{
				if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
				{
					selObjKopActU.mySelObj.GetComponent<Renderer>().sharedMaterial = selObjKopActU.mySelObj.GetComponent<MatScript>().getMaterial(selObjKopActU.myMat);
				}
			}
			else if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
			{
				if(selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length > 1)
				{
					Material[] myMatA = selObjKopActU.mySelObj.GetComponent<Renderer>().materials;
					for(int i3 = 0; i3 < selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length; i3++)
					{
						myMatA[i3] = selObjKopActU.myMats[i3];
					}
					selObjKopActU.mySelObj.GetComponent<Renderer>().materials = myMatA;
				}
				else
				{
					selObjKopActU.mySelObj.GetComponent<Renderer>().material.color = selObjKopActU.myColor;
				}
			}
			
			if(selObjKopActU.myObToCopy != null)
			{
				selectGameObject(selObjKopActU.myObToCopy, false);
			}
		}
	}

	/// <summary>
	/// Marks every pick again and puts its unit back on the highlight layer, after lookSuspend.
	/// </summary>
	void lookResume()
	{
		if(selectedObjectsKop == null)
		{
			return;
		}
		for(int i = 0; i < selectedObjectsKop.Count; i++)
		{
			
			selObjKop selObjKopActU = selectedObjectsKop[i];
			
			markMe(ref selObjKopActU);
			
			if(selObjKopActU.myObToCopy != null)
			{
				selectGameObject(selObjKopActU.myObToCopy, true);
			}
		}
	}
	
	/// <summary>
	/// Parents the clone under the preview while keeping its world position. When the original lies
	/// under a rotated ancestor whose name starts with "Gruppe", the clone takes that rotation and
	/// is placed back at the original's XZ; only the first such rotated ancestor counts.
	/// </summary>
	void correctTransform(GameObject myGameAlt, ref GameObject myGameNeu)
	{
		Vector3 myPOrginal = myGameNeu.transform.position;
		Vector3 myLPOrginal = myGameNeu.transform.localPosition;
		myGameNeu.transform.SetParent(myKopieTemp.transform);
		myGameNeu.transform.localPosition = myLPOrginal;
		myGameNeu.transform.position = myPOrginal;
		
		for(Transform myTrans = myGameAlt.transform.parent; myTrans != null; myTrans = myTrans.parent)
		{
			if(myTrans.name.StartsWith("Gruppe"))
			{
				if(!myTrans.rotation.Equals(Quaternion.identity))
				{
					Vector3 posDiff = myGameAlt.transform.position - myTrans.position;
					Vector3 posDiffKopKorO = myTrans.position - myKopieTemp.transform.position;
					myGameNeu.transform.localPosition = new Vector3(0, myGameNeu.transform.position.y, 0);
					myGameNeu.transform.rotation = myTrans.rotation;
					myGameNeu.transform.position = myGameNeu.transform.position + posDiffKopKorO;
					myGameNeu.transform.position = myGameNeu.transform.position + new Vector3(posDiff.x, 0, posDiff.z);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Walks the original and the clone side by side by child index, which matches right after
	/// Instantiate. For each child named "LOD1Wand", the clone's UnSichtbar receives the material
	/// the original's UnSichtbar remembers.
	/// </summary>
	void correctMatLodLevel(GameObject myGameAlt, ref GameObject myGameNeu)
	{
		for(int i = 0; i < myGameAlt.transform.childCount; i++)
		{
			GameObject myT = myGameAlt.transform.GetChild(i).gameObject;
			GameObject myT2 = myGameNeu.transform.GetChild(i).gameObject;
			if(myT.name == "LOD1Wand")
			{
				UnSichtbar myUnSichtbar = myT.GetComponent<UnSichtbar>();
				myT2.GetComponent<UnSichtbar>().myMaterialCopy = myUnSichtbar.getMaterialMerk();
			}
			if(myT.transform.childCount > 0)
			{
				correctMatLodLevel(myT, ref myT2);
			}
		}
	}

    /// <summary>
    /// Restores every pick's look and highlight layers and ends the camera's multi-selection, but
    /// keeps the list. Multi-material renderers are checked first here; selectGameObject returns at
    /// once for entries without a target unit.
    /// </summary>
    public void AuswahlAufheben()
    {
        if (selectedObjectsKop == null || selectedObjectsKop.Count == 0)
        {
            return;
        }
        foreach (selObjKop selObjKopActU in selectedObjectsKop)
        {
			if(selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length > 1)
			{
				Material[] myMatNeu = selObjKopActU.myMats;
				for(int i = 0; i < selObjKopActU.mySelObj.GetComponent<Renderer>().materials.Length; i++)
				{
					myMatNeu[i] = selObjKopActU.myMats[i];
				}
				selObjKopActU.mySelObj.GetComponent<Renderer>().materials = myMatNeu;
			}
			else if(selObjKopActU.mySelObj.GetComponent<MatScript>() != null && selObjKopActU.mySelObj.GetComponent<MatScript>().startMatTyp != matTyp.none)
			{
				if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
				{
					selObjKopActU.mySelObj.GetComponent<Renderer>().sharedMaterial = selObjKopActU.mySelObj.GetComponent<MatScript>().getMaterial(selObjKopActU.myMat);
				}
			}
			else if(selObjKopActU.mySelObj != null && selObjKopActU.mySelObj.GetComponent<Renderer>() != null)
			{
				selObjKopActU.mySelObj.GetComponent<Renderer>().material.color = selObjKopActU.myColor;
			}
			
			selectGameObject(selObjKopActU.myObToCopy, false);

        }
		
		myStillstandsScript.bMehrfachSelektion = false;
    }
	#endregion button methods
}
