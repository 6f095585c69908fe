/*
 * Builds a house from a placeholder object: Start creates a foundation slab, drops it onto the
 * nearest slab or floor found by a downward physics sweep, and picks a grid size. In interactive
 * mode it then shows the house menu; in batch mode it reads the dimensions from the Batch script
 * and starts building at once. The menu callbacks edit the shared fields myHoehe, myBreite,
 * myLaenge and myEtagen and resize the slab as they go, and the Fertig button unhooks the menu and
 * starts the HausBauen coroutine. HausBauen puts the slab under the new house, records batch steps
 * and links, and for each storey creates four outer-wall cube rows and a ceiling. A full house
 * also gets a roof, and HausWeiter strips the wall rigidbodies; the build and delete paths end in
 * Abschluss, which destroys this placeholder and ends or aborts the batch step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RasterObjekte;

public class Haus1 : MonoBehaviour {

    /// <summary>
    /// When true, the storey loop in HausBauen stops right after creating the first storey folder,
    /// so no walls, ceilings or roof are built, and HausmenueEinhaengen disables the storey
    /// controls.
    /// </summary>
    public bool bHausRumpf = false;		/* true => HausRumpf, false => Haus*/
    /// <summary>
    /// When true, the dimensions, the grid and the supporting slab come from myBatchScript
    /// parameters, and Start calls HausBauen directly without showing the menu.
    /// </summary>
    public bool batch = false;
    /* Flag, ist Haus Kopie*/
    public bool bCopy = false;
    public Vector3 pDiffCopy;
    /// <summary>
    /// Passed to the Haus script and stored with the house id; in batch mode without copying it
    /// also seeds iniNextNonAlt, which supplies the ids stored for the slab, walls and ceilings in
    /// creation order.
    /// </summary>
    public int iDalt = 0;
    /// <summary>
    /// Used for copies: it becomes the IdOri attribute of the house and seeds iniNextNon, which
    /// supplies IdOri for the slab, walls and ceilings in the same creation order.
    /// </summary>
    public int iDOri = 0;
    /// <summary>
    /// When true, the camera follow moves (Nachfahren, NachfahrenWaagerecht) are skipped; in batch
    /// mode it is also copied to the foundation slab's script.
    /// </summary>
    public bool bZeiger = false;
    /// <summary>
    /// Anchor for the menu position; setPos places the menu panel at a fixed offset from this
    /// button's RectTransform.
    /// </summary>
    public GameObject myButtonHausG;

    private GameObject myEmptyHaus;
    private Haus myHausScript;
    private GameObject myBauplatte;
    private Bauplatte myBauplScript;
    private Rigidbody myRigid;
    private RaycastHit[] hitInfo;
    /// <summary>
    /// Storey height in grid units, i.e. the number of cube lines per wall; a storey is
    /// iEtagenhoehe * iRaster world units high. It starts at 10 and is overwritten from myHoehe
    /// before building.
    /// </summary>
    private int iEtagenhoehe = 10;
    private Inaktiv myInaktivScript;
    private DalvoZo myStillstandsScript;
    private Raster myRaster;
    private Vector3 myPosDiff;
    private GameObject myBauplatteGefunden;
    /// <summary>
    /// Slabs the new house stands on, filled in Start and turned into stehtAuf links in HausBauen.
    /// Each search path in Start adds one entry and stops, so it holds at most one.
    /// </summary>
    private System.Collections.ArrayList myBauplattenGefunden = new System.Collections.ArrayList();
    private GameObject myVorlagen;
    private GameObject myInstObj;
    private enum scalXZ { none, x, z };
    /// <summary>
    /// Only read in HausBauen and not assigned in this class, so it keeps its default value none
    /// and each wall case takes its first branch.
    /// </summary>
    private scalXZ myScalXZ;
    /* Wuerfelskript*/
    private Wuerfel myWuerfelScript;
    /* LLink-Skripte*/
    private LLink myHausLink;
    private LLink myWandLink;
    private LLink myDachLink;
    private LLink myDeckenLink;
    /* Vorlage für die Verlink-Objekte*/
    private GameObject myLLinkTemplate;
    /* Verzeichnisse*/
    private GameObject myEtagenDir;
    private GameObject myWaendeDir;
    /* Wandverzeichnis für Etage*/
    private GameObject myWandxDir;
    /* act. Etagenverzeichnis*/
    private GameObject myEtageAct;
    /* Decke der Etage*/
    private GameObject myDecke;
    /* Lod1-Wand*/
    private GameObject myLOD1Wand;
    /* Hilfsvariable für Bodenoberkante etc.*/
    private float fRaster;
    /// <summary>
    /// Grid size in whole world units, fixed in Start; the menu snaps dimensions to multiples of
    /// it, move buttons step by it, and wall cubes use it as their size through fRaster.
    /// </summary>
    private int iRaster;

    /// <summary>
    /// Temporary empty object that marks the floor of the storey being built. It starts at the
    /// foundation slab, moves up one storey each loop, and is destroyed when the house is finished.
    /// </summary>
    private GameObject myBasis;

    /// <summary>
    /// Holds the foundation slab's transform while HausBauen passes it by ref to RasterBauplatte;
    /// the snapped position is read back from it afterwards.
    /// </summary>
    private Transform myTrans;
    private Batch myBatchScript;
    /*-------------------------------------------------------------------*/
    /* Menü für Wohnzustandserstellung*/
    private GameObject myMenueHaus;
    private Button myButtonHoehePlus;
    private Button myButtonHoeheMinus;
    private InputField myWertHoehe;
    private Button myButtonBreitePlus;
    private Button myButtonBreiteMinus;
    private InputField myWertBreite;
    private Button myButtonLaengePlus;
    private Button myButtonLaengeMinus;
    private InputField myWertLaenge;
    private Button myButtonEtagenPlus;
    private Button myButtonEtagenMinus;
    private InputField myWertEtagen;
    private Button myButtonVerschiebenHinten;
    private Button myButtonVerschiebenLinks;
    private Button myButtonVerschiebenRechts;
    private Button myButtonVerschiebenVorne;
    private Button myButtonFertig;
    private Button myButtonAllesLoeschen;

    /// <summary>
    /// Values shared between the menu handlers and HausBauen: storey height in cube lines, width
    /// along z, length along x, and storey count. Width and length are applied to the slab's
    /// localScale as (length, 2, width).
    /// </summary>
    public int myHoehe;
    public int myBreite;
    public int myLaenge;
    public int myEtagen;

    /* Use this for initialization*/
    void Start () {
		/* SetzeKomma*/
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

		myVorlagen = GameObject.Find("Vorlagen");
		myInstObj = GameObject.Find("InstObjekte");

		GameObject myEmptyHausTemp = myVorlagen.transform.Find("Haeuser/HausEmpty").gameObject;
		GameObject myBauplatteTemp = myVorlagen.transform.Find("Bauplatte").gameObject;

		// A fresh copy of the slab template, sized 50 x 2 x 30, becomes the foundation; its script
		// is disabled during setup and marked as a foundation inside a house.
		myBauplatte = (GameObject)Instantiate(myBauplatteTemp);
		myBauplScript = myBauplatte.GetComponent<Bauplatte>();
		myBauplatte.transform.localScale = new Vector3(50.0f, 2.0f, 30.0f);
		myBauplScript.thickness = 2.0f;
		myBauplScript.enabled = false;
		myBauplScript.isInHaus = true;
		myBauplScript.bFundament = true;
		if (!batch) {
			myBauplatte.SetActive(true);
		}
		/*-----------------------------------------------------------*/
		/* Notlösung: Haus hochsetzen*/
		int iFlag = 0;
		// Outside batch mode, a placeholder whose y is at least -0.5 is lifted by 2 units. iFlag
		// records this so that placement on an existing slab later adds one unit back.
		if (!batch && transform.position.y + 1.0f >= 0.5f) {
			transform.position += 2.0f * Vector3.up;
			iFlag = 1;
		}
		/*-----------------------------------------------------------*/

		myBauplatte.transform.position = gameObject.transform.position;

		// The placeholder must have a parent, because the new house is attached under the same
		// parent.
		GameObject myParent = gameObject.transform.parent.gameObject;
		myEmptyHaus = (GameObject)Instantiate(myEmptyHausTemp);
		myHausScript = myEmptyHaus.GetComponent<Haus>();
		myHausScript.bHausbauLaeuft = true;
		myEmptyHaus.SetActive(true);
		if (bHausRumpf) {
			myHausScript.hausTyp = "HausRumpf";
		}
		else {
			myHausScript.hausTyp = "Haus1";
		}
		myHausScript.iDalt = iDalt;
		string myName = gameObject.name;
		// The placeholder takes a "___" prefix and the new house takes the old name, so the paths
		// HausBauen builds from myEmptyHaus.name refer to the house.
		gameObject.name = "___"+myName;	/* Name von HausEmpty geändert (Zähler weg!)*/
		myEmptyHaus.name = myName;
		myEmptyHaus.transform.SetParent(myParent.transform);

		GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
		myInaktivScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();
		myBatchScript = myInaktivierbareObjekte.GetComponent<Batch>();
		GameObject myKameraStillstand = myInaktivScript.getCam("Stillstandskamera").gameObject;
		myStillstandsScript = myKameraStillstand.GetComponent<DalvoZo>();
		// The grid helper (Raster) and the camera-follow script (DalvoZo) both sit on the camera
		// named Stillstandskamera, which is looked up through Inaktiv.
		myRaster = myKameraStillstand.GetComponent<Raster>();

		GameObject myActGruppe = myInaktivScript.GetActGruppe();
		// The house is not built inside a rotated group, because the walls are placed along world
		// axes and grid positions. The slab, the new house, this object and the batch step are dropped.
		if (myActGruppe != null && myStillstandsScript.getRotation(myActGruppe, false, false)) {
			myInaktivScript.MessageBox("Haus kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung der Gruppe zurücksetzten");
			Destroy(myBauplatte);
			Destroy(myEmptyHaus);
			Destroy(gameObject);
			myBatchScript.setAbbruch();
			return;
		}

		// The house's own link list plus the shared wall and roof folders' lists; walls are linked
		// to myWandLink, ceilings to myDeckenLink and the supporting slab to myHausLink.
		myHausLink = myEmptyHaus.GetComponent<LLink>();
		GameObject myWaendeDir = myInstObj.transform.Find("Hausteile/Waende").gameObject;
		myWandLink = myWaendeDir.GetComponent<LLink>();
		GameObject myDaecherDir = myInstObj.transform.Find("Hausteile/Daecher").gameObject;
		myDachLink = myDaecherDir.GetComponent<LLink>();
		GameObject myDeckenDir = myEmptyHaus.transform.Find("Decken").gameObject;
		myDeckenLink = myDeckenDir.GetComponent<LLink>();
		myLLinkTemplate = myVorlagen.transform.Find("LLink").gameObject;

		// The slab is snapped to the grid first; myRigidGet then gives it a frozen, gravity-free
		// rigidbody so SweepTestAll can be used on it below.
		Transform myTrans = myBauplatte.transform;
		myRaster.RasterBauplatteHaus(ref myTrans, myBauplScript.thickness);
		myRigidGet();

		/*-------------------------------------------------------*/
		/* Nach Bauplatten suchen und ggf. auf ihrer Oberkante wieder absetzen*/
		float myAbstand = 1000f;
		bool bKeineBauplattenGefunden = true;
		// Batch mode takes the supporting slab from the recorded IdBauplatte parameter instead of
		// sweeping; int.MaxValue is treated as "no id recorded".
		if (batch) {
			int iIdBauplatte = myBatchScript.getParameterInt("IdBauplatte");
			if (!iIdBauplatte.Equals(int.MaxValue)) {
				myBauplatteGefunden = myBatchScript.getGOSuchenAlt(iIdBauplatte);
				if (myBauplatteGefunden != null) {
					// The ground slab named Bauplatte1 is accepted only when getBNachladen is
					// false; any other slab is accepted whenever it is found.
					if ((myBauplatteGefunden.name != "Bauplatte1") || (!myBatchScript.getBNachladen())) {
						myBauplattenGefunden.Add(myBauplatteGefunden);
						bKeineBauplattenGefunden = false;
						if (!bCopy) {
							myStillstandsScript.LookAt(transform.position);
						}
						myPosDiff = transform.position - myStillstandsScript.transform.position;
						if (!bCopy && myBatchScript.setPosReleased() && !bZeiger) {
							// Moves the camera back from the house by twice the larger recorded
							// dimension and up 10; e.g. Breite 30 and Laenge 50 give an offset of
							// 100 units against the camera's forward direction.
							myStillstandsScript.Nachfahren(myPosDiff -
								myStillstandsScript.transform.forward * 2*(float) Mathf.Max (myBatchScript.getParameterInt ("Breite"),
									                                       myBatchScript.getParameterInt ("Laenge"))
								+ myKameraStillstand.transform.up * 10f);
						}
					}
				}
			}
			// In batch mode the slab stays hidden from here on; HausBauen activates it again.
			myBauplatte.SetActive(false);
		}

		// Sweep search, run when no slab came from batch data and the house is not a copy. The
		// slab is raised by its height plus 3 (5 units for a height of 2) before the sweep, so
		// objects just below or touching it are still hit, and then lowered back. In batch mode it
		// is activated only for the sweep, because an inactive object takes no part in physics
		// queries.
		if (bKeineBauplattenGefunden && !bCopy) {
			if (batch) {
				myBauplatte.SetActive(true);
				myRigid.transform.position += Vector3.up * (myRigid.transform.localScale.y + 3);
			}
			else {
				myRigid.transform.position += Vector3.up * (myRigid.transform.localScale.y + 3);
			}
			hitInfo = myRigid.SweepTestAll(-Vector3.up, 1000.0f);
			if (batch) {
				myRigid.transform.position -= Vector3.up * (myRigid.transform.localScale.y + 3);
				myBauplatte.SetActive(false);
			}
			else {
				myRigid.transform.position -= Vector3.up * (myRigid.transform.localScale.y + 3);
			}
			// First pass: the distance of the nearest hit, ignoring the camera, the Oberflieger
			// and the pointer cursor.
			foreach (RaycastHit hit in hitInfo) {
				if ((hit.collider.name != "Stillstandskamera") && (hit.collider.name != "Oberflieger") && (hit.collider.name != "ZeigerCursor")) {
					if (myAbstand > hit.distance) {
						myAbstand = hit.distance;
					}
				}
			}
			// Second pass over hits within 0.01 of the nearest, in array order: the first slab or
			// floor found decides where the house goes. In interactive mode any other object
			// reached first aborts the build; in batch mode such hits are skipped.
			foreach (RaycastHit hit in hitInfo) {
				if (hit.distance <= myAbstand + 0.01f && (hit.collider.name != "Stillstandskamera") && (hit.collider.name != "Oberflieger") && (hit.collider.name != "ZeigerCursor")) {
					if (hit.collider.gameObject.tag == "Bauplatte" || hit.collider.gameObject.name == "Bauplatte1") {
						Bauplatte myBauplatte1Script = hit.collider.gameObject.GetComponent<Bauplatte>();
						// Moves the new slab so its top is flush with the top of the slab below:
						// its center goes to the target's top minus its own half height. E.g. a
						// target at y 0 with height 2 has its top at 1, so the new 2-high slab is
						// centered at 0, or at 1 when iFlag is set.
						myPosDiff = Vector3.up * (hit.collider.transform.position.y + hit.collider.transform.localScale.y / 2f - myBauplScript.transform.localScale.y / 2f - myBauplatte.transform.position.y);
						myPosDiff += iFlag * Vector3.up;
						myRigid.transform.position += myPosDiff;
						myBauplattenGefunden.Add(hit.collider.gameObject);
						if (!batch && !bZeiger) {
							if(!bHausRumpf) {
								if (!bCopy) {
									// For a full house, interactive building only calls
									// setPosReleased here, without moving the camera; only a house
									// shell follows with Nachfahren.
									myBatchScript.setPosReleased();
								}
							}
							else if(!bCopy && myBatchScript.setPosReleased()) {
								myStillstandsScript.Nachfahren(myPosDiff - myKameraStillstand.transform.forward * 100f);
							}
						}
						break;
					}
					if (hit.collider.gameObject.name == "Terrain" || hit.collider.gameObject.tag == "Floor" || hit.collider.gameObject.layer == LayerMask.NameToLayer("Floor")) {
						// On a floor or terrain, the slab center goes half its thickness below the
						// floor object's y, plus 0.1; with thickness 2 and floor y 0 it is
						// centered at -0.9, so its top is 0.1 above the floor.
						myPosDiff = Vector3.up * (hit.collider.transform.position.y - myBauplatte.transform.position.y - myBauplScript.thickness / 2.0f + 0.1f);
						myRigid.transform.position += myPosDiff;
						if (!batch && !bZeiger) {
							if(!bHausRumpf && !bCopy && myBatchScript.setPosReleased()) {
								myStillstandsScript.NachfahrenWaagerecht(myPosDiff - myKameraStillstand.transform.forward * 100f);
							}
							else if(bHausRumpf && !bCopy && myBatchScript.setPosReleased()) {
								myStillstandsScript.Nachfahren(myPosDiff - myKameraStillstand.transform.forward * 100f);
							}
						}
						break;
					}
					// The nearest hit is neither a slab nor a floor; the slab and the house are
					// removed and Abschluss(false) aborts the step and destroys this placeholder.
					if (!batch) {
						myInaktivScript.MessageBox("Nach unten kein Bauplatz. Bitte über freiem Platz oder über Bauplatte bauen");
						Destroy(myBauplatte);
						Destroy(myEmptyHaus);
						if (myBatchScript != null) {
							myBatchScript.setAbbruch();
						}
						Abschluss(false);
						return;
					}
				}
			}
		}
		/*-------------------------------------------------------*/
		myRigidDel();

		/* Raster berechnen*/
		fRaster = 20.0f;
		// The grid is about a tenth of the smaller slab side, capped at 20. For the initial 50 x
		// 30 slab, if snapping left it unchanged: 50/10 = 5 < 20 gives 50/9.5 = 5.26, then 30/10 =
		// 3 < 5.26 gives 30/9.5 = 3.16, which is floored to 3 before ChooseRasterLow.
		if (myBauplatte.transform.localScale.x / 10.0f < fRaster) {
			fRaster = myBauplatte.transform.localScale.x / 9.5f;
		}
		if (myBauplatte.transform.localScale.z / 10.0f < fRaster) {
			fRaster = myBauplatte.transform.localScale.z / 9.5f;
		}
		iRaster = myRaster.ChooseRasterLow(Mathf.FloorToInt(fRaster));
		Bauplatte myBauplatteSkript = myBauplatte.GetComponent<Bauplatte>();
		// The chosen grid may not exceed the slab's own mRaster.
		if (iRaster > myBauplScript.mRaster) {
			iRaster = myBauplScript.mRaster;
		}

		if (batch) {
			int iRasterBatch = 0;
			iRasterBatch = myBatchScript.getParameterInt("Raster");
			// A non-zero recorded grid overrides the computed one, even above mRaster, so a replay
			// uses the grid that was saved.
			if (iRasterBatch != 0) {
				iRaster = iRasterBatch;
			}
		}

		// From here on fRaster holds the integer grid as a float. The slab is raised one unit
		// while it is being configured, and HausBauen lowers it again.
		fRaster = iRaster;
		myBauplatte.transform.position += Vector3.up;
		myBauplScript.mRaster = iRaster;

		myHoehe = iEtagenhoehe;
		myBreite = 30;
		myLaenge = 50;
		myEtagen = 1;
		// Default house is 30 wide, 50 long, one storey of 10 lines. In batch mode a parameter of
		// 0 keeps the default, and the slab is resized to (Laenge, 2, Breite) before building
		// starts.
		if (!batch) {
			HausmenueEinhaengen();
		}
		else {
			int iBatch = myBatchScript.getParameterInt("EtagenHoehe");
			if (iBatch != 0) {
				myHoehe = iBatch;
			}
			iBatch = myBatchScript.getParameterInt("Breite");
			if (iBatch != 0) {
				myBreite = iBatch;
			}
			iBatch = myBatchScript.getParameterInt("Laenge");
			if (iBatch != 0) {
				myLaenge = iBatch;
			}
			iBatch = myBatchScript.getParameterInt("NumEtagen");
			if (iBatch != 0) {
				myEtagen = iBatch;
			}
			this.myBauplatte.transform.localScale = new Vector3((float)this.myLaenge, 2.0f, (float)this.myBreite);
			iEtagenhoehe = myHoehe;
			StartCoroutine(HausBauen());
		}
	}

	/// <summary>
	/// Shows the house menu and wires each plus/minus button and input field to its handler,
	/// filling the fields with the current values. HausmenueAushaengen removes exactly these
	/// listeners, so the two must stay paired.
	/// </summary>
	private void HausmenueEinhaengen () {
		myInaktivScript.activate("MenueHaus");
		myMenueHaus = myInaktivScript.GetObject("MenueHaus");

		GameObject myButtonHoehePlusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeHoehe/ButtonHoehe+").gameObject;
		myButtonHoehePlus = myButtonHoehePlusG.GetComponent<Button>();
		myButtonHoehePlus.onClick.AddListener(OnButtonHoehePlusPressed);
		GameObject myButtonHoeheMinusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeHoehe/ButtonHoehe-").gameObject;
		myButtonHoeheMinus = myButtonHoeheMinusG.GetComponent<Button>();
		myButtonHoeheMinus.onClick.AddListener(OnButtonHoeheMinusPressed);
		GameObject myInputHoeheG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeHoehe/InputField").gameObject;
		myWertHoehe = myInputHoeheG.GetComponent<InputField>();
		myWertHoehe.onValueChanged.AddListener(OnValueHoeheChanged);
		myWertHoehe.onEndEdit.AddListener(OnHoeheEndEdit);
		myWertHoehe.text = myHoehe.ToString();

		GameObject myButtonBreitePlusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeBreite/ButtonBreite+").gameObject;
		myButtonBreitePlus = myButtonBreitePlusG.GetComponent<Button>();
		myButtonBreitePlus.onClick.AddListener(OnButtonBreitePlusPressed);
		GameObject myButtonBreiteMinusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeBreite/ButtonBreite-").gameObject;
		myButtonBreiteMinus = myButtonBreiteMinusG.GetComponent<Button>();
		myButtonBreiteMinus.onClick.AddListener(OnButtonBreiteMinusPressed);
		GameObject myInputBreiteG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeBreite/InputField").gameObject;
		myWertBreite = myInputBreiteG.GetComponent<InputField>();
		myWertBreite.onValueChanged.AddListener(OnValueBreiteChanged);
		myWertBreite.onEndEdit.AddListener(OnBreiteEndEdit);
		myWertBreite.text = myBreite.ToString();

		GameObject myButtonLaengePlusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeLaenge/ButtonLaenge+").gameObject;
		myButtonLaengePlus = myButtonLaengePlusG.GetComponent<Button>();
		myButtonLaengePlus.onClick.AddListener(OnButtonLaengePlusPressed);
		GameObject myButtonLaengeMinusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeLaenge/ButtonLaenge-").gameObject;
		myButtonLaengeMinus = myButtonLaengeMinusG.GetComponent<Button>();
		myButtonLaengeMinus.onClick.AddListener(OnButtonLaengeMinusPressed);
		GameObject myInputLaengeG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeLaenge/InputField").gameObject;
		myWertLaenge = myInputLaengeG.GetComponent<InputField>();
		myWertLaenge.onValueChanged.AddListener(OnValueLaengeChanged);
		myWertLaenge.onEndEdit.AddListener(OnLaengeEndEdit);
		myWertLaenge.text = myLaenge.ToString();

		// For a house shell the storey listeners are still attached, so HausmenueAushaengen can
		// remove them, but the controls are made non-interactive and the count stays 1.
		if (bHausRumpf) {
			GameObject myButtonEtagenPlusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/ButtonEtagen+").gameObject;
			myButtonEtagenPlus = myButtonEtagenPlusG.GetComponent<Button>();
			myButtonEtagenPlus.onClick.AddListener(OnButtonEtagenPlusPressed);

			myButtonEtagenPlus.interactable = false;
			GameObject myButtonEtagenMinusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/ButtonEtagen-").gameObject;
			myButtonEtagenMinus = myButtonEtagenMinusG.GetComponent<Button>();
			myButtonEtagenMinus.onClick.AddListener(OnButtonEtagenMinusPressed);
			myButtonEtagenMinus.interactable = false;
			GameObject myInputEtagenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/InputField").gameObject;
			myWertEtagen = myInputEtagenG.GetComponent<InputField>();
			myWertEtagen.onValueChanged.AddListener(OnValueEtagenChanged);
			myWertEtagen.onEndEdit.AddListener(OnEtagenEndEdit);
			myWertEtagen.text = myEtagen.ToString();
			myWertEtagen.interactable = false;
		}
		else {
			GameObject myButtonEtagenPlusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/ButtonEtagen+").gameObject;
			myButtonEtagenPlus = myButtonEtagenPlusG.GetComponent<Button>();
			myButtonEtagenPlus.interactable = true;
			myButtonEtagenPlus.onClick.AddListener(OnButtonEtagenPlusPressed);
			GameObject myButtonEtagenMinusG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/ButtonEtagen-").gameObject;
			myButtonEtagenMinus = myButtonEtagenMinusG.GetComponent<Button>();
			myButtonEtagenMinus.interactable = true;
			myButtonEtagenMinus.onClick.AddListener(OnButtonEtagenMinusPressed);
			GameObject myInputEtagenG = myMenueHaus.transform.Find("VerschiebbarerBereichHaus/GruppeEtagen/InputField").gameObject;
			myWertEtagen = myInputEtagenG.GetComponent<InputField>();
			myWertEtagen.interactable = true;
			myWertEtagen.onValueChanged.AddListener(OnValueEtagenChanged);
			myWertEtagen.onEndEdit.AddListener(OnEtagenEndEdit);
			myWertEtagen.text = myEtagen.ToString();
		}

		GameObject myButtonVerschiebenHintenG
			= myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenHinten").gameObject;
		myButtonVerschiebenHinten = myButtonVerschiebenHintenG.GetComponent<Button> ();
		myButtonVerschiebenHinten.onClick.AddListener (OnButtonVerschiebenHintenPressed);
		GameObject myButtonVerschiebenLinksG
			= myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenLinks").gameObject;
		myButtonVerschiebenLinks = myButtonVerschiebenLinksG.GetComponent<Button> ();
		myButtonVerschiebenLinks.onClick.AddListener (OnButtonVerschiebenLinksPressed);
		GameObject myButtonVerschiebenRechtsG
			= myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenRechts").gameObject;
		myButtonVerschiebenRechts = myButtonVerschiebenRechtsG.GetComponent<Button> ();
		myButtonVerschiebenRechts.onClick.AddListener (OnButtonVerschiebenRechtsPressed);
		GameObject myButtonVerschiebenVorneG
			= myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/GruppeVerschieben/ButtonVerschiebenVorne").gameObject;
		myButtonVerschiebenVorne = myButtonVerschiebenVorneG.GetComponent<Button> ();
		myButtonVerschiebenVorne.onClick.AddListener (OnButtonVerschiebenVornePressed);

		GameObject myButtonFertigG = myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/ButtonFertig").gameObject;
		myButtonFertig = myButtonFertigG.GetComponent<Button>();
		myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
		GameObject myButtonAllesLoeschenG = myMenueHaus.transform.Find ("VerschiebbarerBereichHaus/ButtonAllesLoeschen").gameObject;
		myButtonAllesLoeschen = myButtonAllesLoeschenG.GetComponent<Button>();
		myButtonAllesLoeschen.onClick.AddListener (OnButtonAllesLoeschenPressed);
		// The panel is positioned one frame later, after the menu has been activated.
		StartCoroutine(setPos());
	}

	/// <summary>
	/// Removes every listener added by HausmenueEinhaengen and hides the menu. Each field is used
	/// directly, so the menu must have been hooked first; OnButtonAllesLoeschenPressed skips this
	/// call in batch mode for that reason.
	/// </summary>
	private void HausmenueAushaengen () {
		myButtonHoehePlus.onClick.RemoveAllListeners();
		myButtonHoehePlus = null;
		myButtonHoeheMinus.onClick.RemoveAllListeners();
		myButtonHoeheMinus = null;
		myWertHoehe.onValueChanged.RemoveAllListeners ();
		myWertHoehe.onEndEdit.RemoveAllListeners ();
		myWertHoehe = null;

		myButtonBreitePlus.onClick.RemoveAllListeners();
		myButtonBreitePlus = null;
		myButtonBreiteMinus.onClick.RemoveAllListeners();
		myButtonBreiteMinus = null;
		myWertBreite.onValueChanged.RemoveAllListeners ();
		myWertBreite.onEndEdit.RemoveAllListeners ();
		myWertBreite = null;

		myButtonLaengePlus.onClick.RemoveAllListeners();
		myButtonLaengePlus = null;
		myButtonLaengeMinus.onClick.RemoveAllListeners();
		myButtonLaengeMinus = null;
		myWertLaenge.onValueChanged.RemoveAllListeners ();
		myWertLaenge.onEndEdit.RemoveAllListeners ();
		myWertLaenge = null;

		myButtonEtagenPlus.onClick.RemoveAllListeners();
		myButtonEtagenPlus = null;
		myButtonEtagenMinus.onClick.RemoveAllListeners();
		myButtonEtagenMinus = null;
		myWertEtagen.onValueChanged.RemoveAllListeners ();
		myWertEtagen.onEndEdit.RemoveAllListeners ();
		myWertEtagen = null;

		myButtonVerschiebenHinten.onClick.RemoveAllListeners ();
		myButtonVerschiebenHinten = null;
		myButtonVerschiebenLinks.onClick.RemoveAllListeners ();
		myButtonVerschiebenLinks = null;
		myButtonVerschiebenRechts.onClick.RemoveAllListeners ();
		myButtonVerschiebenRechts = null;
		myButtonVerschiebenVorne.onClick.RemoveAllListeners ();
		myButtonVerschiebenVorne = null;

		myButtonFertig.onClick.RemoveAllListeners ();
		myButtonFertig = null;
		myButtonAllesLoeschen.onClick.RemoveAllListeners ();
		myButtonAllesLoeschen = null;
		myInaktivScript.deActivate("MenueHaus");
		myMenueHaus = null;
	}

    /* Höhe erhöhen*/
    private void OnButtonHoehePlusPressed () {
        // Example with grid 3: a height of 10 becomes 13 and is snapped down to 12.
        myHoehe += iRaster;
        // The raised value is snapped to the grid before the field is updated.
        myHoehe = checkHoehe(myHoehe);
        if (checkHoehe(myHoehe) == myHoehe) {
            myWertHoehe.text = myHoehe.ToString();
        }
    }

    /* Höhe verkleinern*/
    private void OnButtonHoeheMinusPressed () {
		// Minus only steps while the value is above one grid step and does not snap, so an
		// unsnapped 10 with grid 3 becomes 7.
		if (myHoehe > iRaster) {
			myHoehe -= iRaster;
			myWertHoehe.text = myHoehe.ToString();
		}
	}

	/* Wohnzustands-Höhe wurde geändert*/
	public void OnValueHoeheChanged (string myText) {
		int myResult, myChangedHoehe;
		try {
			myResult = int.Parse (myText);
		}
		catch {
			return;
		}
		myChangedHoehe = myResult;
		if (myChangedHoehe != myHoehe) {
			myWertHoehe.text = myChangedHoehe.ToString();
			myHoehe = myChangedHoehe;
		}
	}

	/* Prüfen, ob Höhe entsprechend dem Raster bzw. größer als Mindesthöhe*/
	private int checkHoehe (int myHoeheTemp) {
		if (myHoeheTemp < iRaster) {
			return iRaster;
		}
		if (myHoeheTemp % iRaster != 0) {
			myHoeheTemp -= myHoeheTemp % iRaster;
		}
		return myHoeheTemp;
	}

	/// <summary>
	/// Snapping happens only when editing ends, so a typed value is corrected when the field loses
	/// focus or the user confirms.
	/// </summary>
	public void OnHoeheEndEdit (string myText) {
		int myResult, myValidHoehe;
		try {
			myResult = int.Parse (myText);
		}
		catch {
			return;
		}
		myValidHoehe = checkHoehe (myResult);
		if (myValidHoehe != myHoehe) {
			myWertHoehe.text = myValidHoehe.ToString ();
			myHoehe = myValidHoehe;
		}
	}

	/* Breite erhöhen*/
	private void OnButtonBreitePlusPressed () {
		// Same pattern as the height buttons, and the slab is resized at once so the footprint can
		// be seen: width is its z scale and length its x scale.
		myBreite += iRaster;
		myBreite = checkBreite(myBreite);
		if (checkBreite(myBreite) == myBreite) {
			myWertBreite.text = myBreite.ToString();
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Breite verkleinern*/
	private void OnButtonBreiteMinusPressed () {
		if (myBreite > iRaster) {
			myBreite -= iRaster;
			myWertBreite.text = myBreite.ToString();
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Wohnzustands-Breite wurde geändert*/
	public void OnValueBreiteChanged (string myText) {
		// Like the height field, but the slab follows each raw value; typing 0 collapses the
		// slab's z scale until editing ends and checkBreite raises it to one grid step.
		int myResult;
		int myChanged;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		myChanged = myResult;
		if (myChanged != myBreite) {
			myWertBreite.text = myChanged.ToString ();
			myBreite = myChanged;
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Prüfen, ob Breite entsprechend Raster bzw. größer als Mindestbreite*/
	private int checkBreite (int myBreiteTemp) {
		if (myBreiteTemp < iRaster) {
			return iRaster;
		}
		if (myBreiteTemp % iRaster != 0) {
			myBreiteTemp -= myBreiteTemp % iRaster;
		}
		return myBreiteTemp;
	}

	/// <summary>
	/// Snaps the width when editing ends and resizes the slab to match.
	/// </summary>
	public void OnBreiteEndEdit (string myText) {
		int myResult, myValidBreite;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		myValidBreite = checkBreite (myResult);
		if (myValidBreite != myBreite) {
			myWertBreite.text = myValidBreite.ToString ();
			myBreite = myValidBreite;
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Länge erhöhen*/
	private void OnButtonLaengePlusPressed () {
		// Length is the slab's x scale; the same grid steps and snapping rules apply as for width.
		myLaenge += iRaster;
		myLaenge = checkLaenge(myLaenge);
		if (checkLaenge(myLaenge) == myLaenge) {
			myWertLaenge.text = myLaenge.ToString();
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Länge verkleinern*/
	private void OnButtonLaengeMinusPressed () {
		if (myLaenge > iRaster) {
			myLaenge -= iRaster;
			myWertLaenge.text = myLaenge.ToString();
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Wohnzustands-Länge wurde geändert*/
	public void OnValueLaengeChanged (string myText) {
		int myResult;
		int myChanged;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		myChanged = myResult;
		if (myChanged != myLaenge) {
			myWertLaenge.text = myChanged.ToString ();
			myLaenge = myChanged;
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Prüfen, ob Länge entsprechend Raster bzw. größer als Mindestlänge*/
	private int checkLaenge (int myLaengeTemp) {
		if (myLaengeTemp < iRaster) {
			return iRaster;
		}
		if (myLaengeTemp % iRaster != 0) {
			myLaengeTemp -= myLaengeTemp % iRaster;
		}
		return myLaengeTemp;
	}

	/// <summary>
	/// Snaps the length when editing ends and resizes the slab to match.
	/// </summary>
	public void OnLaengeEndEdit (string myText) {
		int myResult, myValidLaenge;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		myValidLaenge = checkLaenge (myResult);
		if (myValidLaenge != myLaenge) {
			myWertLaenge.text = myValidLaenge.ToString ();
			myLaenge = myValidLaenge;
			myBauplatte.transform.localScale = new Vector3((float)myLaenge, 2.0f, (float)myBreite);
		}
	}

	/* Anzahl an Etagen erhöhen*/
	private void OnButtonEtagenPlusPressed () {
		// There is no upper limit on storeys; checkEtagen only enforces at least 1.
		myEtagen += 1;
		if (checkEtagen(myEtagen) == myEtagen) {
			myWertEtagen.text = myEtagen.ToString();
		}
	}

	/* Anzahl an Etagen verkleinern*/
	private void OnButtonEtagenMinusPressed () {
		if (myEtagen > 1) {
			myEtagen -= 1;
			myWertEtagen.text = myEtagen.ToString();
		}
	}

	/* Wohnzustands-Etagenzahl wurde geändert*/
	public void OnValueEtagenChanged (string myText) {
		int myResult;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		int myNewEtagen = checkEtagen (myResult);
		if (myNewEtagen != myEtagen) {
			myWertEtagen.text = myNewEtagen.ToString ();
			myEtagen = myNewEtagen;
		}
	}

	/* Prüfen, ob Etagenzahl mindestens 1*/
	private int checkEtagen (int myEtagenTemp) {
		if (myEtagenTemp < 1) {
			return 1;
		}
		return myEtagenTemp;
	}

	public void OnEtagenEndEdit (string myText) {
		int myResult, myValidEtagen;
		try {
			myResult = int.Parse(myText);
		}
		catch {
			return;
		}
		myValidEtagen = checkEtagen (myResult);
		if (myValidEtagen != myEtagen) {
			myWertEtagen.text = myValidEtagen.ToString ();
			myEtagen = myValidEtagen;
		}
	}

	/* Wohnzustand um ein Rastermaß nach hinten verschieben*/
	private void OnButtonVerschiebenHintenPressed () {
		// The move direction is the camera's forward vector flattened to the ground plane and
		// scaled to one grid step, then RasterBasis snaps the slab. E.g. forward (0.6, -0.8, 0)
		// moves the slab by (3, 0, 0) with grid 3; a camera looking straight down gives a zero
		// vector and no move. The object returned by getTransform is destroyed after use.
		GameObject myStillstand = myStillstandsScript.getTransform ();
		myBauplatte.transform.position += new Vector3 (myStillstand.transform.forward.x, 0, myStillstand.transform.forward.z).normalized
			* iRaster;
		Transform myTransform = myBauplatte.transform;
		myRaster.RasterBasis (ref myTransform, 2.0f);
		myBauplatte.transform.position = myTransform.position;
		Destroy (myStillstand);
	}

	/* Wohnzustand um ein Rastermaß nach links verschieben*/
	private void OnButtonVerschiebenLinksPressed () {
		// Left uses the camera's flattened right vector, negated, in the same way.
		GameObject myStillstand = myStillstandsScript.getTransform ();
		myBauplatte.transform.position -= new Vector3 (myStillstand.transform.right.x, 0, myStillstand.transform.right.z).normalized
			* iRaster;
		Transform myTransform = myBauplatte.transform;
		myRaster.RasterBasis (ref myTransform, 2.0f);
		myBauplatte.transform.position = myTransform.position;
		Destroy (myStillstand);
	}

	/* Wohnzustand um ein Rastermaß nach rechts verschieben*/
	private void OnButtonVerschiebenRechtsPressed () {
		// Right adds the camera's flattened right vector times one grid step, then snaps.
		GameObject myStillstand = myStillstandsScript.getTransform ();
		myBauplatte.transform.position += new Vector3 (myStillstand.transform.right.x, 0, myStillstand.transform.right.z).normalized
			* iRaster;
		Transform myTransform = myBauplatte.transform;
		myRaster.RasterBasis (ref myTransform, 2.0f);
		myBauplatte.transform.position = myTransform.position;
		Destroy (myStillstand);
	}

	/* Wohnzustand um ein Rastermaß nach vorne verschieben*/
	private void OnButtonVerschiebenVornePressed () {
		// Forward toward the viewer subtracts the camera's flattened forward vector, then snaps.
		GameObject myStillstand = myStillstandsScript.getTransform ();
		myBauplatte.transform.position -= new Vector3 (myStillstand.transform.forward.x, 0, myStillstand.transform.forward.z).normalized
			* iRaster;
		Transform myTransform = myBauplatte.transform;
		myRaster.RasterBasis (ref myTransform, 2.0f);
		myBauplatte.transform.position = myTransform.position;
		Destroy (myStillstand);
	}

	/* Alles was im Wohnzustand erstellt wurde wieder löschen*/
	public void OnButtonAllesLoeschenPressed () {
		if (!batch) {
			HausmenueAushaengen ();
		}
		Destroy (myBauplatte);
		Destroy (myEmptyHaus);
		Abschluss ();
	}

	/* Wohnzustandsart mit allen Abmaßen/Maßen/Dimensionen fertigstellen*/
	public void OnButtonFertigPressed () {
		iEtagenhoehe = myHoehe;
		HausmenueAushaengen ();
		StartCoroutine(HausBauen());
	}

	/// <summary>
	/// Coroutine that turns the configured slab into a house. It attaches the slab as foundation,
	/// registers the house and its parts with the Batch script, builds one storey per loop and
	/// waits for each storey's last wall and ceiling before the next. It then adds the roof, or
	/// finishes at once for a shell.
	/// </summary>
	private IEnumerator HausBauen () {
		GameObject myFundament = myEmptyHaus.transform.Find ("Fundament").gameObject;
		// Undoes the one-unit lift from Start. After parenting, the house root is moved to the
		// slab's position and the slab is zeroed locally, so the slab stays where it was and the
		// house origin lies at its center.
		myBauplatte.transform.position -= Vector3.up;
		myBauplatte.GetComponent<MatScript>().ChangeMaterial(matTyp.Holz);
		myBauplatte.transform.SetParent(myFundament.transform);
		myEmptyHaus.transform.position = myBauplatte.transform.position;
		myBauplatte.transform.localPosition = Vector3.zero;

		myTrans = myBauplatte.transform;
		myRaster.RasterBauplatte (ref myTrans, myBauplScript.thickness, myBauplScript.GetRasterBauplatte, batch);

		Bauplatte myBauplatteScript = myBauplatte.GetComponent<Bauplatte> ();
		int myLayer = myBauplatteScript.getSichtbarkeitslevel ();
		// Each slab gets the next visibility level: the object rises 0.01 per level while its
		// collider center is moved down by the same local amount. For level 1 the mesh lifts 0.01.
		myLayer++;
		BoxCollider myBoxColl = myBauplatte.GetComponent<BoxCollider>();
		myBoxColl.center = new Vector3(myBoxColl.center.x, myBoxColl.center.y - 0.01f*myLayer, myBoxColl.center.z);
		myBauplatte.transform.position = myTrans.position + myLayer* 0.01f * Vector3.up;
		myBauplatteScript.setSichtbarkeitslevel(myLayer);

		myBauplatte.name = "BauplatteFundament";
		if (myBauplScript == null) {
			myBauplScript = myBauplatte.GetComponent<Bauplatte>();
		}
		myBauplScript.isBasis = true;
		myBauplScript.bFortsetzen = true;
		if (batch) {
			myBauplScript.batch = true;
			myBauplScript.bZeiger = bZeiger;
			myBauplatte.SetActive (true);
		}

		GameObject myGruppe = myInaktivScript.GetActGruppe ();
		// Each found slab becomes a stehtAuf link of the house: the ground slab Bauplatte1 by its
		// name, any other by the path getPfadname returns. Entries that are not GameObjects are
		// skipped.
		foreach (object myBauplatteObject in myBauplattenGefunden) {
			GameObject myBauplatte;
			try {
				myBauplatte = (GameObject)myBauplatteObject;
			}
			catch {
				myBauplatte = null;
			}
			if (myBauplatte != null) {
				LLink myBauplattenLink = myBauplatte.GetComponent<LLink> ();
				if (myBauplatte.name == "Bauplatte1") {
					myHausLink.makeLink (myBauplatte.name, lTyp.stehtAuf);
				}
				else {
					string myPfad = myBatchScript.getPfadname (myBauplatte.gameObject);
					myHausLink.makeLink (myPfad, lTyp.stehtAuf);
				}
			}
		}
		// Without a batch id, the slab found by the sweep is used as the supporting slab.
		if (myBauplattenGefunden != null && myBauplattenGefunden.Count > 0 && myBauplatteGefunden == null) {
			myBauplatteGefunden = myBauplattenGefunden[0] as GameObject;
		}

		int iIdBauplatte = 0;
		// The supporting slab's id comes from its iDscript; a slab without one is registered now,
		// Bauplatte1 through startAlg/beginModAlg and others through beginMod. With no supporting
		// slab the id stays 0 and the IdBauplatte parameter is left out.
		if (myBauplatteGefunden != null) {
			iDscript myIdScript = myBauplatteGefunden.GetComponent<iDscript>();
			if (myIdScript == null) {
				if (myBauplatteGefunden.name == "Bauplatte1") {
					myBatchScript.startAlg ();
					iIdBauplatte = myBatchScript.beginModAlg (myBauplatteGefunden, 1, "Bauplatte");
				}
				else {
					iIdBauplatte = myBatchScript.beginMod (myBauplatteGefunden, 1, "Bauplatte");
				}
			}
			else {
				iIdBauplatte = myIdScript.iD;
			}
		}

		int iIdBasis = myBatchScript.getID (myEmptyHaus);
		myBatchScript.setBasis (iIdBasis);

		int iIdHaus = 0;
		// The house step is named HausRumpf or Haus1 to match hausTyp, and its id is stored on the
		// house together with iDalt.
		if (bHausRumpf) {
			iIdHaus = myBatchScript.beginStep (myEmptyHaus.name, 1, "HausRumpf");
			myBatchScript.storeIDscript (myEmptyHaus, iIdHaus, iDalt);
		}
		else {
			iIdHaus = myBatchScript.beginStep (myEmptyHaus.name, 1, "Haus1");
			myBatchScript.storeIDscript (myEmptyHaus, iIdHaus, iDalt);
		}
		myBatchScript.setIdCopy (iIdHaus);
		if (bCopy) {
			myBatchScript.addAttribute ("IdOri", iDOri);
			myBatchScript.addParameter ("IdBasisC", myBatchScript.iDCopy);
			string myPfad = myBatchScript.getPfadname (myEmptyHaus);
			myBatchScript.addParameter ("PfadKopie", myPfad);
		}
		// These parameter names are the ones Start reads back in batch mode; Breite comes from the
		// slab's z scale and Laenge from its x scale, and the position is offset by getNegPos.
		myBatchScript.addParameter("Position", myEmptyHaus.transform.position + myBatchScript.getNegPos ());
		myBatchScript.addParameter ("Raster", iRaster);
		myBatchScript.addParameter ("Breite", myBauplatte.transform.localScale.z);
		myBatchScript.addParameter ("Laenge", myBauplatte.transform.localScale.x);
		myBatchScript.addParameter ("NumEtagen", myEtagen);
		myBatchScript.addParameter ("EtagenHoehe", iEtagenhoehe);
		myBatchScript.addParameter ("Pfad", myBatchScript.getPfadname (myEmptyHaus));
		if (iIdBauplatte != 0) {
			myBatchScript.addParameter ("IdBauplatte", iIdBauplatte);
		}
		// From here on the slab, wall and ceiling steps are recorded under the house id.
		myBatchScript.setBasis (iIdHaus);
		int iIdBauplatte1 = myBatchScript.beginStep (myBauplatte.name, 1, "Bauplatte", true);
		// The getNextNonAlt and getNextNon sequences are consumed in a fixed order: foundation
		// slab, then per storey four walls and the ceiling. Replays and copies depend on that
		// order matching.
		if (batch && !bCopy) {
			myBatchScript.iniNextNonAlt (iDalt);
			myBatchScript.storeIDscript (myBauplatte.gameObject, iIdBauplatte1, myBatchScript.getNextNonAlt ());
		}
		else {
			myBatchScript.storeIDscript (myBauplatte.gameObject, iIdBauplatte1, 0);
		}
		if (bCopy) {
			myBatchScript.iniNextNon (iDOri);
			myBatchScript.addAttribute ("IdOri", myBatchScript.getNextNon ());
			myBatchScript.addParameter ("IdBasisC", myBatchScript.iDCopy);
			string myPfad = myBatchScript.getPfadname (myBauplatte);
			myBatchScript.addParameter ("PfadKopie", myPfad);
		}

		myEtagenDir = myEmptyHaus.transform.Find ("Etagen").gameObject;
		myBasis = new GameObject();
		/* Berechnung damit Basis entsprechend der Cubes passt (RasterBauplatte aendert localScale am haus)*/
		myBasis.transform.position = myBauplatte.transform.position + myLayer * 0.01f * Vector3.down;
		// myBasis is a new, unrotated object, so its right and forward vectors are the world x and
		// z axes in the wall formulas below.
		myBasis.transform.localScale = myBauplatte.transform.localScale;
		// One pass per storey: create the storey folder, then (unless building a shell) four walls
		// and a ceiling, and raise myBasis to the top of that ceiling.
		for (int iNumEtage = 1; iNumEtage <= myEtagen; iNumEtage++) {

			/* Etagenerstellung*/
			GameObject myEmptyEtage = myVorlagen.transform.Find ("Hausteile/Etagen/EmptyEtage").gameObject;
			myEtageAct = (GameObject)Instantiate(myEmptyEtage);
			myEtageAct.transform.SetParent(myEtagenDir.transform);
			myEtageAct.transform.localPosition = Vector3.zero;
			myEtageAct.name = "Etage" + iNumEtage.ToString ();
			Etage myEtageScript = null;
			try {
				myEtageScript = myEtageAct.GetComponent<Etage> ();
			}
			catch {
			}
			if (myEtageScript != null) {
				myEtageScript.EtagenNummer = iNumEtage;
				myEtageScript.EtagenHoehe = iEtagenhoehe;
				// The storey stores its number, its height in lines and the grid rounded up from
				// fRaster.
				myEtageScript.EtagenRaster = Mathf.CeilToInt (fRaster);
			}
			myBauplatte.GetComponent<Collider> ().isTrigger = false;	/* DIRTY FIX FOR WARNING*/

			/* Wandverzeichnis*/
			if (bHausRumpf) {
				break;
			}
			GameObject myEmptyWand = myVorlagen.transform.Find ("Hausteile/Waende/EmptyWand").gameObject;
			GameObject myEmptyWuerfel = myVorlagen.transform.Find("EmptyWuerfel").gameObject;
			myWaendeDir = myEtageAct.transform.Find ("Waende").gameObject;

			// Four outer walls per storey; iOri picks the side: 0 at +z, 1 at -z, 2 at +x, 3 at
			// -x.
			for (int iOri = 0; iOri < 4; iOri++) {
				
					myWandxDir = (GameObject)Instantiate (myEmptyWand);
					// The same wall number names the wall folder and its cube row, e.g. Wand7 and
					// WandRohbau7.
					int iWandNummer = myInaktivScript.GetWandNummer ();
					myWandxDir.name = "Wand" + iWandNummer.ToString ();
					myWandxDir.transform.SetParent (myWaendeDir.transform, true);
					myWandxDir.transform.localPosition = Vector3.zero;
					Wand myWandScript = myWandxDir.GetComponent<Wand> ();
					myWandScript.isAngelaufen = true;
					myWandScript.mRaster = iRaster;
					myWandScript.myWandart = Wand.wandart.Aussenwand;
					myWandScript.bIsInHaus = true;
					int iIdWand = myBatchScript.beginStep (myWandScript.name, 1, "Wand", true);
					if (batch && !bCopy) {
						myBatchScript.storeIDscript (myWandScript.gameObject, iIdWand, myBatchScript.getNextNonAlt ());
					}
					else {
						myBatchScript.storeIDscript (myWandScript.gameObject, iIdWand, 0);
					}
					if (bCopy) {
						myBatchScript.addAttribute ("IdOri", myBatchScript.getNextNon ());
						myBatchScript.addParameter ("IdBasisC", myBatchScript.iDCopy);
						string myPfad = myBatchScript.getPfadname (myWandxDir);
						myBatchScript.addParameter ("PfadKopie", myPfad);
					}
					myWandxDir.SetActive (true);

				

				// Each wall is a Wuerfel cube row with iEtagenhoehe lines, cubes of size fRaster
				// on a half-grid, white by default; the LOD1Wand child is sized below as one block
				// for the whole wall.
				GameObject myWuerfel = (GameObject)Instantiate (myEmptyWuerfel);
				myWuerfel.name = "WandRohbau" + iWandNummer.ToString ();
				myWuerfelScript = myWuerfel.GetComponent<Wuerfel> ();
				myWuerfelScript.numberLines = iEtagenhoehe;
				myWuerfelScript.gerastert = true;
				myWuerfelScript.halbRaster = true;
				myWuerfelScript.senkrecht = true;
				myWuerfelScript.myDefMat = matTyp.weiss;
				/* scaleX und scaleZ brauchen nicht uebertragen zu werden, da sie abhaengig sind von iRaster*/
				myWuerfelScript.fSize = fRaster;
				myWuerfelScript.enabled = true;
				myWuerfelScript.pExakt = true;
				myWuerfel.transform.SetParent (myWandxDir.transform, true);
				// The link path is built from names and differs when the house sits inside a group
				// folder.
				if (myGruppe == null) {
				myWandLink.makeLink ("InstObjekte/Haeuser/" + myEmptyHaus.name + "/Etagen/" +
					myEtageAct.name + "/Waende/" + myWandxDir.name, lTyp.isAussenwand);
				} else {
				myWandLink.makeLink ("InstObjekte/Gruppen/" + myGruppe.name + "/Haeuser/" + myEmptyHaus.name + "/Etagen/" +
					myEtageAct.name + "/Waende/" + myWandxDir.name, lTyp.isAussenwand);
				}
				myLOD1Wand = myWuerfel.transform.Find ("LOD1Wand").gameObject;


				// Since myBasis is unrotated, richtungMauer is (1,0), (-1,0), (0,-1) and (0,1) for
				// cases 0 to 3. The first cube sits half a grid inside the slab edge and
				// (thickness + fRaster)/2 + 1.1 above myBasis. With a 50 x 30 slab, grid 5 and
				// thickness 2 it is 4.6 up; cases 0 and 1 sit at z ±12.5 with 10 cubes, case 2 at
				// x 22.5 with 5 cubes, case 3 at x -22.5 with 7.
				switch (iOri) {
				case 0:
					myWuerfelScript.richtungMauer.x = myBasis.transform.right.x;
					myWuerfelScript.richtungMauer.y = myBasis.transform.right.z;
					myWuerfelScript.umrasternSperren = true;
					if ((myScalXZ == scalXZ.none || myScalXZ == scalXZ.x)) {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) + myBasis.transform.forward *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.x / fRaster);
						// The LOD block's center is half of (thickness + fRaster * lines) above
						// myBasis and its height is fRaster * lines, e.g. 26 and 50 for thickness
						// 2, grid 5 and 10 lines; its sides are 0.1 shorter than the wall.
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 + myBasis.transform.forward
						* (myBasis.transform.localScale.z / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (myBasis.transform.localScale.x - 0.1f,
							fRaster * iEtagenhoehe, fRaster - 0.1f);
					}
					else {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) + myBasis.transform.forward *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.z / fRaster);
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 + myBasis.transform.forward
							* (myBasis.transform.localScale.x / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (fRaster - 0.1f,
							fRaster * iEtagenhoehe, myBasis.transform.localScale.z - 0.1f);
					}
					break;
				case 1:
					myWuerfelScript.richtungMauer.x = -myBasis.transform.right.x;
					myWuerfelScript.richtungMauer.y = -myBasis.transform.right.z;
					myWuerfelScript.umrasternSperren = true;
					if ((myScalXZ == scalXZ.none || myScalXZ == scalXZ.x)) {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) - myBasis.transform.forward *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.x / fRaster);
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 - myBasis.transform.forward *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (myBasis.transform.localScale.x - 0.1f,
							fRaster * iEtagenhoehe, fRaster - 0.1f);
					}
					else {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) - myBasis.transform.forward *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						float fTempWinkel = myBasis.transform.localScale.z / 2 - fRaster / 2;
						myWuerfelScript.SetLimits (fTempWinkel, fTempWinkel);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.z / fRaster);
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 - myBasis.transform.forward *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (fRaster - 0.1f,
							fRaster * iEtagenhoehe, myBasis.transform.localScale.z - 0.1f);
					}
					break;
				case 2:
					myWuerfelScript.richtungMauer.x = -myBasis.transform.right.z;
					myWuerfelScript.richtungMauer.y = -myBasis.transform.right.x;
					myWuerfelScript.umrasternSperren = true;
					if ((myScalXZ == scalXZ.none || myScalXZ == scalXZ.x)) {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) + myBasis.transform.right *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.z / fRaster) - 1;
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 + myBasis.transform.right *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (fRaster - 0.1f,
							fRaster * iEtagenhoehe, myBasis.transform.localScale.z - 0.1f);
					}
					else {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) + myBasis.transform.right *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.x / fRaster) - 1;
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 + myBasis.transform.right *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (myBasis.transform.localScale.x - 0.1f,
							fRaster * iEtagenhoehe, fRaster - 0.1f);
					}
					break;
				case 3:
					myWuerfelScript.richtungMauer.x = myBasis.transform.right.z;
					myWuerfelScript.richtungMauer.y = myBasis.transform.right.x;
					myWuerfelScript.umrasternSperren = true;
					if ((myScalXZ == scalXZ.none || myScalXZ == scalXZ.x)) {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) - myBasis.transform.right *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.z / fRaster) + 1;
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 - myBasis.transform.right *
						(myBasis.transform.localScale.x / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (fRaster - 0.1f,
							fRaster * iEtagenhoehe, myBasis.transform.localScale.z - 0.1f);
					}
					else {
						myWuerfelScript.positionFirst = myBasis.transform.position +
						Vector3.up * ((myBauplScript.thickness + fRaster) / 2 + 1.1f) - myBasis.transform.right *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myWuerfelScript.numberCubes = Mathf.CeilToInt (myBasis.transform.localScale.x / fRaster) + 1;
						myLOD1Wand.transform.position = myBasis.transform.position + Vector3.up *
						(myBauplScript.thickness + fRaster * iEtagenhoehe) / 2 - myBasis.transform.right *
						(myBasis.transform.localScale.z / 2 - fRaster / 2);
						myLOD1Wand.transform.localScale = new Vector3 (myBasis.transform.localScale.x - 0.1f,
							fRaster * iEtagenhoehe, fRaster - 0.1f);
					}
					break;
				default:
					myInaktivScript.MessageBox("Falsche Wandzahl");
					break;
				}
				// Activated only after all of its fields are set.
				myWuerfel.SetActive (true);
			}


			/* Deckenverzeichnis*/
			GameObject myEmptyDecke = myVorlagen.transform.Find ("Hausteile/EmptyDecke").gameObject;
			GameObject myDeckeDir = (GameObject)Instantiate (myEmptyDecke);
			myDeckeDir.name = "Decke" + iNumEtage.ToString ();
			GameObject myParentEtage = myEtageAct;
			myDeckeDir.transform.SetParent (myParentEtage.transform);
			myDeckeDir.transform.localPosition = Vector3.zero;
			myDeckeDir.SetActive (true);

			// The ceiling is a clone of the foundation slab, so it inherits its x and z size. The
			// clone is deactivated, painted white, marked as neither base nor foundation, and any
			// rigidbody is removed.
			myDecke = (GameObject)Instantiate(myBauplatte);
			myDecke.SetActive (false);	/* Keine Kollider/awake-Funktion ausfuehren*/
			myDecke.name = "BauplatteDecke" + iNumEtage.ToString ();
			myDecke.GetComponent<MatScript> ().ChangeMaterial (matTyp.weiss);
			Bauplatte myDeckeScript = myDecke.GetComponent<Bauplatte> ();
			myDeckeScript.isBasis = false;
			myDeckeScript.enabled = false;
			myDeckeScript.bFundament = false;
			myRigid = myDecke.GetComponent<Rigidbody> ();
			if (myRigid != null) {
				Destroy (myRigid);
			}
			myDecke.transform.SetParent (myDeckeDir.transform);
			myDecke.transform.position = myBauplatte.transform.position;
			// First aligns the ceiling with myBasis, dropping the slab's 0.01-per-level offset,
			// then raises it by one storey plus the slab thickness: 10 lines on grid 3 with
			// thickness 2 gives 32. Its height becomes one grid step.
			myDecke.transform.position += (myBasis.transform.position.y - myDecke.transform.position.y)*Vector3.up;
			myDecke.transform.position += (iEtagenhoehe*iRaster + myBauplScript.thickness) * Vector3.up;
			myDecke.transform.localScale = new Vector3 (myDecke.transform.localScale.x,
				iRaster, myDecke.transform.localScale.z);
			// The ceiling's relations are recorded on the house's Decken link: the foundation as
			// isFundament and this ceiling as isDecke, with paths that depend on the group.
			myDecke.GetComponent<LLink>().clearLinks();
			if (myGruppe == null) {
				myDeckenLink.makeLink ("InstObjekte/Haeuser/" + myEmptyHaus.name + "/Fundament/" + myBauplatte.name, lTyp.isFundament);
			} else {
				myDeckenLink.makeLink ("InstObjekte/Gruppen/" + myGruppe.name + "/Haeuser/" + myEmptyHaus.name + "/Fundament/" + myBauplatte.name, lTyp.isFundament);
			}
			if (myGruppe == null) {
				myDeckenLink.makeLink ("InstObjekte/Haeuser/" + myEmptyHaus.name + "/Etagen/Etage" + iNumEtage.ToString () +
				                   "/Decke" + iNumEtage.ToString () + "/" + myDecke.name, lTyp.isDecke);			
			} else {
				myDeckenLink.makeLink ("InstObjekte/Gruppen/" + myGruppe.name + "/Haeuser/" + myEmptyHaus.name + "/Etagen/Etage" + iNumEtage.ToString () +
				                   "/Decke" + iNumEtage.ToString () + "/" + myDecke.name, lTyp.isDecke);			
			}

			// Ceiling steps are recorded like the walls; outside batch mode they store IdAlt 0.
			int iIdBauplatteDecke = myBatchScript.beginStep (myDecke.name, 1, "Bauplatte", true);
			if (batch && !bCopy) {
				myBatchScript.storeIDscript(myDecke.gameObject, iIdBauplatteDecke, myBatchScript.getNextNonAlt ());
			}
			else {
				/* IdAlt nicht notwendig - keine Konstruktion in Rohfassung*/
				myBatchScript.storeIDscript(myDecke.gameObject, iIdBauplatteDecke, 0);
			}
			if (bCopy) {
				myBatchScript.addAttribute ("IdOri", myBatchScript.getNextNon ());
				myBatchScript.addParameter ("IdBasisC", myBatchScript.iDCopy);
				string myPfad = myBatchScript.getPfadname (myDecke);
				myBatchScript.addParameter ("PfadKopie", myPfad);
			}

			myDecke.SetActive (true);

			// myBasis moves by the same amount as the ceiling, so the next storey's walls start on
			// top of this ceiling.
			myBasis.transform.position += (iEtagenhoehe * iRaster + myBauplScript.thickness) *
				Vector3.up;
			// Polls every 0.1 s, up to 1000 times (about 100 s), until the last wall's cube row
			// reports bFertig, then waits in the same way for the ceiling to be active; after the
			// limit the loop goes on anyway. Only the fourth wall's script is checked.
			int iCounter = 0;
			while (iCounter < 1000) {
				yield return new WaitForSeconds (0.1f);
				if (myWuerfelScript.bFertig == true) {
					break;
				}
				iCounter++;
			}
			iCounter = 0;
			while (iCounter < 1000) {
				yield return new WaitForSeconds (0.1f);
				if (myDecke.activeInHierarchy == true) {
					break;
				}
				iCounter++;
			}
			// The camera moves vertically to 30 units above the new ceiling, adjusted by
			// getNegPos.
			if (!bZeiger && !bCopy && myBatchScript.setPosReleased()) {
				myStillstandsScript.Nachfahren ((myDecke.transform.position.y - 
					myStillstandsScript.transform.position.y + 30 + myBatchScript.getNegPos().y)* Vector3.up);
			}
		}

		if (bHausRumpf) {
			// Shells end here: the foundation is lifted by 0.0005, as at the end of HausWeiter,
			// the step is ended and the helper is removed.
			myHausScript.transform.Find ("Fundament").position += Vector3.up * 0.0005f;
			Abschluss ();
			Destroy (myBasis);
			myBasis = null;
		} else {
			// The roof sits on the last storey's ceiling, which is marked as having a roof.
			myDecke.GetComponent<Bauplatte> ().hasDach = true;

			GameObject myParentDachDirTemp;	/* Dachverzeichnis*/
			GameObject myRefDir;		/* Ueber das Haus auf das Dach setzen*/
			GameObject myDach = (GameObject)Instantiate (myVorlagen.transform.Find ("Hausteile/Daecher/EmptyDach").gameObject);
			/* Dach.cs deaktivieren*/
			Dach myDachScript = myDach.GetComponent<Dach> ();
			// The roof's Dach script is disabled and not self-initialized; all of its parts are
			// created and placed here.
			myDachScript.enabled = false;
			myDachScript.selfInit = false;
			LLink myDachLink = myDach.GetComponent<LLink> ();

			/* Dach erstellen und einhaengen*/
			if (myGruppe == null) {
				myParentDachDirTemp = myInstObj.transform.Find ("Haeuser/" + myEmptyHaus.name + "/Daecher").gameObject;
				myRefDir = myInstObj.transform.Find ("Haeuser/" + myEmptyHaus.name + "/Daecher").gameObject;
			} else {
				myParentDachDirTemp = myInstObj.transform.Find ("Gruppen/" + myGruppe.name + "/Haeuser/" + myEmptyHaus.name + "/Daecher").gameObject;
				myRefDir = myInstObj.transform.Find ("Gruppen/" + myGruppe.name + "/Haeuser/" + myEmptyHaus.name + "/Daecher").gameObject;
			}
			myDach.transform.SetParent (myParentDachDirTemp.transform);
			myDach.transform.localPosition = Vector3.zero;
			myDach.transform.localRotation = Quaternion.identity;
			// The house's roof counter gives the name, e.g. Dach1 for the first roof.
			myHausScript.myDachNummer++;
			myDach.name = "Dach" + myHausScript.myDachNummer.ToString ();

			GameObject myParentDachDir = myDach;	/* Dachteile*/
			GameObject myRef = myDach;
			string myDachname = myBatchScript.getPfadname (myDecke);
			myDachLink.makeLink (myDachname, lTyp.isDach);

			GameObject myDachstuhl = (GameObject)Instantiate (myVorlagen.transform.Find ("Hausteile/Daecher/Dachteile/DachstuhlTemplate").gameObject);
			myDachstuhl.name = "Dachstuhl";

			// The roof-frame mesh comes from the MeshGenerieren component on this placeholder,
			// built from the grid, the top ceiling and half the slab thickness, so that component
			// must be on the same object.
			Mesh myMesh = gameObject.GetComponent<MeshGenerieren> ().DachstuhlMeshVerwaltung (iRaster, myDecke, myBauplScript.thickness / 2);

			/* Collider anpassen*/
			Collider myCollider1 = myDachstuhl.transform.Find("Kollider1").gameObject.GetComponent<Collider>();
			// Each roof collider is as wide as the ceiling and L = depth / (2 cos 26.5°) long, so
			// its horizontal reach is half the ceiling depth; depth 30 gives L ≈ 16.76.
			myCollider1.transform.localScale = new Vector3(myDecke.transform.localScale.x, 0.1f, myDecke.transform.localScale.z/(2
				*Mathf.Cos(26.5f*Mathf.PI/180)));
			Collider myCollider2 = myDachstuhl.transform.Find("Kollider2").gameObject.GetComponent<Collider>();
			myCollider2.transform.localScale = myCollider1.transform.localScale;
			myCollider1.transform.rotation = Quaternion.Euler (26.5f, 0, 0);
			myCollider2.transform.rotation = Quaternion.Euler (-26.5f, 0, 0);
			// After tilting by ±26.5°, each collider is moved by L/2 along its slope. Both then
			// share an upper edge L·sin 26.5° above their start (about 7.48 for depth 30) and
			// reach L·cos 26.5° (15) to front and back.
			myCollider1.gameObject.transform.position += myCollider1.transform.localScale.z/2*Vector3.forward*Mathf.Cos(26.5f*Mathf.PI/180);
			myCollider1.gameObject.transform.position += myCollider1.transform.localScale.z/2*Vector3.up*Mathf.Sin(26.5f*Mathf.PI/180);
			myCollider2.gameObject.transform.position += myCollider2.transform.localScale.z/2*-Vector3.forward*Mathf.Cos(26.5f*Mathf.PI/180);
			myCollider2.gameObject.transform.position += myCollider2.transform.localScale.z/2*Vector3.up*Mathf.Sin(26.5f*Mathf.PI/180);
			myDachstuhl.transform.SetParent (myRef.transform);
			// The roof frame's origin is half the foundation slab's thickness above the ceiling's
			// center.
			myDachstuhl.transform.position = myDecke.transform.position + Vector3.up * myBauplScript.thickness / 2;
			myDachstuhl.transform.localScale = new Vector3 (1, 1, 1);
			myDachstuhl.GetComponent<CorrectMesh>().myMesh = myMesh;
			myDachstuhl.SetActive (true);

			/* Trianguläre Dachflaeche*/
			var myDachflaecheVorlage = myVorlagen.transform.Find ("Hausteile/Daecher/Dachteile/Dachflaeche1").gameObject;
			GameObject myDachflaeche1 = (GameObject)Instantiate (myDachflaecheVorlage);
			myDachflaeche1.name = "Dachflaeche1";
			myDachflaeche1.transform.SetParent (myRef.transform);
			// Offsets and scales are fixed for a 50 x 30 base and corrected by the korrDach
			// functions. For exactly 50 x 30 all corrections are 0 or 1, giving 3.615 up, 10 back
			// and scale (2.8, 1, 1.07).
			myDachflaeche1.transform.position = myDecke.transform.position + Vector3.up * (3.615f + korrDachy())
				- Vector3.forward * (30.0f/3 + korrDachz());
			myDachflaeche1.transform.localScale = new Vector3 (1.4f * 2 * korrDachScalx(), 1,
				1.07f * korrDachScalz());
			myDachflaeche1.transform.rotation = Quaternion.Euler (-26.5f, 0, 0);
			myDachflaeche1.SetActive (true);

			GameObject myDachflaeche2 = (GameObject)Instantiate (myDachflaecheVorlage);
			myDachflaeche2.name = "Dachflaeche2";
			myDachflaeche2.transform.SetParent (myRef.transform);
			myDachflaeche2.transform.position = myDecke.transform.position + Vector3.up * (3.615f + korrDachy())
				+ Vector3.forward * (30.0f/3 + korrDachz());
			myDachflaeche2.transform.localScale = new Vector3 (1.4f * 2 * korrDachScalx(), 1,
				1.07f * korrDachScalz());
			// The second roof face mirrors the first: the opposite forward offset and a 180° turn
			// about y.
			myDachflaeche2.transform.rotation = Quaternion.Euler (-26.5f, 180, 0);
			myDachflaeche2.SetActive (true);

			/* Schornstein*/
			GameObject myDachTemp = (GameObject)Instantiate (myVorlagen.transform.Find ("Hausteile/Daecher/Dachteile/Schornstein").gameObject);
			myDachTemp.name = "Schornstein";
			// Scale and rotation are saved and restored around SetParent so the chimney keeps the
			// template's values under the roof object.
			Vector3 myScal = myDachTemp.transform.localScale;
			Quaternion myRotate = myDachTemp.transform.rotation;
			myDachTemp.transform.SetParent (myRef.transform);
			myDachTemp.transform.localScale = myScal;
			myDachTemp.transform.rotation = myRotate;
			// Houses longer than 20 get the chimney 6.8 units to the right; its height grows with
			// the depth by (depth - 30)/2 · tan 26.5°, so depth 30 gives 5.8 above the ceiling.
			if (myLaenge > 2 * 10) {
				myDachTemp.transform.position = myDecke.transform.position + Vector3.up * (5.8f + (myBasis.transform.localScale.z - 30) / 2 * Mathf.Tan (26.5f * Mathf.PI / 180)) - Vector3.forward * 13.2f / 3 + Vector3.right * 20.4f / 3;
			} else {
				myDachTemp.transform.position = myDecke.transform.position + Vector3.up * (5.8f + (myBasis.transform.localScale.z - 30) / 2 * Mathf.Tan (26.5f * Mathf.PI / 180)) - Vector3.forward * 13.2f / 3 + Vector3.right * 0;
			}
			myDachTemp.SetActive (true);
				
			/* ENDE Dach einhaengen*/

			StartCoroutine (HausWeiter());
		}

	}
	//funktionen für korrektur bei verschiedenen Größen
	float korrDachy() {
		// Height correction for depths other than 30: the extra ridge rise minus the drop from the
		// longer slope. Depth 60: 15 · 0.4986 ≈ 7.48 minus (2 - 1) · 11.4 · 0.4462 ≈ 5.09 gives
		// about 2.39.
		return (myBasis.transform.localScale.z - 30) / 2 * Mathf.Tan (26.5f * Mathf.PI / 180) - (korrDachScalz()-1) * 11.4f * Mathf.Sin (26.5f * Mathf.PI / 180); }
	/// <summary>
	/// Front/back shift of a roof face when the depth scale differs from 1; a depth of 60 gives
	/// 11.4 · cos 26.5° ≈ 10.2.
	/// </summary>
	float korrDachz() {
		return (korrDachScalz()-1) * 11.4f * Mathf.Cos (26.5f * Mathf.PI / 180); }
	/// <summary>
	/// Depth scale relative to the 30-unit base, read from myBasis, so it must run before
	/// HausWeiter destroys that object.
	/// </summary>
	float korrDachScalz() {
		return myBasis.transform.localScale.z / 30; }
	/// <summary>
	/// Width scale relative to the 50-unit base; a length of 100 doubles the roof faces' x scale.
	/// </summary>
	float korrDachScalx() {
		return myBasis.transform.localScale.x / 50; }

	/// <summary>
	/// After one second it stores the storey count on the house and removes the helper. It then
	/// waits for the end of the frame and calls DelRigids on every child tagged wandwuerfel in
	/// every wall of every storey, so the finished walls no longer push against each other
	/// physically.
	/// </summary>
	IEnumerator HausWeiter () {
		yield return new WaitForSeconds (1);
		myHausScript.myEtagenNummer = myEtagen;
		Destroy (myBasis);
		myBasis = null;
		yield return new WaitForEndOfFrame ();
		/* Physisches Blockieren nach Fertigstellung verhindern*/
		for (int iCounter = 0; iCounter < myEtagenDir.transform.childCount; iCounter++) {
			GameObject myEtage = myEtagenDir.transform.GetChild (iCounter).gameObject;
			myWaendeDir = myEtage.transform.Find ("Waende").gameObject;
			for (int i = 0; i < myWaendeDir.transform.childCount; i++) {
				GameObject myWand = myWaendeDir.transform.GetChild (i).gameObject;
				for (int j = 0; j < myWand.transform.childCount; j++) {
					if (myWand.transform.GetChild (j).gameObject.tag == "wandwuerfel") {
						myWand.transform.GetChild (j).gameObject.GetComponent<Wuerfel> ().DelRigids ();
					}
				}
			}
		}
		// The foundation is lifted by 0.0005, then Abschluss ends the step and removes the
		// placeholder.
		myHausScript.transform.Find ("Fundament").position += Vector3.up * 0.0005f;
		Abschluss ();
	}

	/// <summary>
	/// Public entry point that first replaces myBauplatte with the given object, so later calls in
	/// this class act on that slab.
	/// </summary>
	public Rigidbody myRigidGet (GameObject myBaupl) {
		myBauplatte = myBaupl;
		myRigidGet ();
		return myRigid;
	}
	/// <summary>
	/// Reuses or adds a rigidbody and freezes it with no gravity, so sweep tests can be run with
	/// the slab without it moving.
	/// </summary>
	private void myRigidGet () {
		myRigid = myBauplatte.GetComponent<Rigidbody>();
		if (myRigid == null) {
			myRigid = myBauplatte.AddComponent<Rigidbody>();
		}
		myRigid.mass = 10;
		myRigid.useGravity = false;
		myRigid.angularDrag = 0.05f;
		myRigid.drag = 0.01f;
		myRigid.velocity = Vector3.zero;
		myRigid.constraints = RigidbodyConstraints.FreezeAll;
	}
	/// <summary>
	/// Destroy removes the component only at the end of the frame; the field is cleared at once.
	/// </summary>
	public void myRigidDel () {
		Destroy (myRigid);
		myRigid = null;
	}
	/// <summary>
	/// Destroy of the placeholder is deferred to the end of the frame, so the rest of this method
	/// still runs. A successful build ends the batch step, a failure aborts it, and in both cases
	/// the house is no longer marked as under construction.
	/// </summary>
	private void Abschluss (bool bGelungen)
	{
		Destroy (gameObject);
		bCopy = false;
		if (bGelungen) {
			myBatchScript.stepEnd ();
		}
		else {
			myBatchScript.setAbbruch ();
		}
		if (myHausScript != null) {
			myHausScript.bHausbauLaeuft = false;
		}
	}
	private void Abschluss () {
		Abschluss (true);
	}

	/// <summary>
	/// Waits for the end of the frame, then places the menu panel 341 units right and 214 units
	/// below the house button.
	/// </summary>
	private IEnumerator setPos() {
		yield return new WaitForEndOfFrame ();
		myMenueHaus.transform.Find("VerschiebbarerBereichHaus").gameObject.GetComponent<RectTransform>().position = 
			myButtonHausG.GetComponent<RectTransform> ().position + 341f*Vector3.right - 214f * Vector3.up;
	}
}
