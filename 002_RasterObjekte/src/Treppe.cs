/*
 * Cuts a rectangular opening into a grid plate (myBauplatteU) and can fill it with a tilted plate
 * or a run of step blocks that reaches down to the surface found below. GibBauplatte must run
 * before Start. Start snaps the object to the camera's quadrant, clamps the size to the plate, and
 * then either prepares the menu and marker objects or replays recorded Batch parameters and
 * finishes at once. OnGUI wires the menu once, and its handlers move and resize the markers.
 * OnButtonFertigPressed cuts the opening, probes clearance with CheckLichte and hands over to
 * FertigWeiter, either directly or after a user dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Treppe : MonoBehaviour
{
	/// <summary>
	/// Default opening size in grid cells across (defWidth) and along (defLength). Start lowers
	/// them when the plate limits are smaller; for example, defLength 16 with limVorne 5 becomes 5
	/// because 5 &lt; 16 / 2 in integer division.
	/// </summary>
	public int defWidth = 4;
	public int defLength = 16;
	/// <summary>
	/// Default horizontal run of the tilted marker in grid cells. Start replaces it with the
	/// shortest run allowed by maxNeigung when defLength2 * fRaster is shorter than that run.
	/// </summary>
	public int defLength2 = 8;
	/// <summary>
	/// When true, Start skips the menu, reads size, position, mode and run from the Batch script's
	/// recorded parameters, and calls OnButtonFertigPressed(true) right away.
	/// </summary>
	public bool batch = false;
	public string myMatPath = "";
	public bool isLoch;
	public bool isTreppe;
	public bool isRampe;
	/// <summary>
	/// Slope in degrees of the step run. FertigWeiter derives each step's depth as fRaster /
	/// tan(myNeigungTreppe).
	/// </summary>
	public float myNeigungTreppe;
	private float lengthStufe;
	public int hoeheLichtraum = 10;
	/// <summary>
	/// Steepest slope in degrees. Start uses it to find the shortest run the floor gap allows, and
	/// CheckLichte probes at this angle first.
	/// </summary>
	public float maxNeigung = 60f;
	public float winkelschrittTreppe = 5f;
	/// <summary>
	/// Offset added to positions read from Batch, so a replayed copy lands shifted from the
	/// recorded place. Its y part also decides whether OnButtonFertigPressed probes clearance
	/// again.
	/// </summary>
	public Vector3 pDiffKop = Vector3.zero;
	public ObjektBedienung myObjektBedienung = null;
	public GameObject myButtonTreppeNeuO = null;
	/// <summary>
	/// Set for copies. OnButtonFertigPressed then takes the step height from the original object's
	/// myDistanceBoden, and BatchEintragen writes IdOri, IdBasisC and PfadKopie.
	/// </summary>
	public bool bCopy = false;
	public int IdOri = 0;
	private Inaktiv myInactiveScript;
	private Batch myBatchScript;
	private MeshGenerieren myMeshScript;
	private DalvoZo myStillstandskamera;
	private GameObject myMenueTreppe = null;
	private GameObject myVorlagen = null;
	private GameObject myContainerTemplate = null;
	private GameObject myLochmarkierung = null;
	private GameObject myRampenmarkierung = null;
	private GameObject myRampenmarkierung2 = null;
	private GameObject myAussenmarkierung = null;
	private GameObject myTreppenteile = null;
	private GameObject myTreppenvorlagen = null;
	private GameObject myRampe = null;
	private GameObject myRampenPlatte = null;
	private Etage myEtage = null;
	private Mesh myMesh;
	private Mesh myMeshUmriss;
	/// <summary>
	/// Becomes true once OnGUI has looked up the menu controls and added listeners.
	/// TreppemenueLoeschen removes listeners only in that case, because until then the button
	/// fields are still null.
	/// </summary>
	private bool bCallback = false;
	private Button myButtonFertig = null;
	private Button myButtonAllesLoeschen = null;
	private Button myButtonLinksVerschieben = null;
	private Button myButtonRechtsVerschieben = null;
	private Button myButtonVorVerschieben = null;
	private Button myButtonZurueckVerschieben = null;
	private Button myButtonBreitePlus = null;
	private Button myButtonBreiteMinus = null;
	private Button myButtonLaengePlus = null;
	private Button myButtonLaengeMinus = null;
	private Button myButtonLaengeLuftPlus = null;
	private Button myButtonLaengeLuftMinus = null;
	private Button myButtonFarbe = null;
	private Text tBreite = null;
	private Text tLaenge = null;
	private Text tWinkel = null;
	private Toggle ToggleUndurchsichtig = null;
	private Toggle ToggleTransparent = null;
	private Toggle ToggleLochAuswahl = null;
	private Toggle ToggleRampenAuswahl = null;
	private Toggle ToggleLoch = null;
	/// <summary>
	/// One of bLoch, bRampe, bTreppe and bTreppeGe is set as the build mode, either from the menu
	/// toggles in OnButtonFertigPressed or from the ArtTreppe parameter in Start.
	/// </summary>
	private bool bLoch = false;
	private Toggle ToggleRampe = null;
	private bool bRampe = false;
	private Toggle ToggleTreppe = null;
	private bool bTreppe = false;
	private Toggle ToggleTreppeGe = null;
	private bool bTreppeGe = false;
	private Toggle ToggleObenEinblenden = null;
	private Toggle ToggleLuftTreppe = null;
	private GameObject gruppeVerschieben = null;
	private GameObject breiteAnzeigen = null;
	private GameObject winkelAnzeigen = null;
	private GameObject gruppeLaengeLuft = null;
	/// <summary>
	/// When set, the run may end in the air. CheckLichte then takes the height from the swept
	/// distance instead of requiring a floor, and BatchEintragen also records DistanceTreppe.
	/// </summary>
	private bool bLuftTreppe = false;
	/// <summary>
	/// Half the plate size in grid cells on each side of the centre, set by GetLimits. For example,
	/// a plate scale of 20 with fRaster 2 gives floor(20 / 4) = 5.
	/// </summary>
	private int limLinks = 0;
	private int limRechts = 0;
	private int limVorne = 0;
	private int limHinten = 0;
	/// <summary>
	/// Centre of the plate's top face. Start moves this object there and aborts when its world
	/// height is below one fRaster.
	/// </summary>
	private Vector3 positionMitte;
	private float fRasterBauplatte;
	/// <summary>
	/// xBreite and xLaenge count whole cells added to myMeshWidth and myMeshLength by the width and
	/// length buttons. The opening passed to machLoch and the recorded Breite and LaengeLoch use
	/// these sums.
	/// </summary>
	private float xRaster = 0f;
	private float xBreite = 0f;
	private float xLaenge = 0f;
	/// <summary>
	/// Size in cells of the opening mesh as built. The Lochmarkierung scale then stretches it in
	/// steps of 1 / myMeshWidth or 1 / myMeshLength.
	/// </summary>
	public float myMeshWidth = 0f;
	public float myMeshLength = 0f;
	public float myMeshUmrissWidth = 0f;
	public float myMeshUmrissLength = 0f;
	/// <summary>
	/// Stays local +z in every branch of Start. Only the object rotation changes, so steps are laid
	/// out along the object's own forward axis.
	/// </summary>
	private Vector3 myTreppeVorwaerts;
	private LLink myLinkBauplatte;
	private string myPfadBauplatteAnfang;
	private bool bToggleFortsetzen = false;
	private List<string> myListTag;
	private Auswahl myAuswahl;
	private float fLaenge;
	private bool bDebug = false;
	private RasterObjekte.Bauplatte myBauplatteU = null;
	/// <summary>
	/// Vertical gap from the marker down to the nearest surface, measured by a downward sweep plus
	/// 0.05. It is set through MyDistanceBoden so that myDistanceLuft starts equal to it.
	/// </summary>
	private float myDistanceBoden;
	/// <summary>
	/// Height reached by an in-air run. The LaengeLuft buttons raise or lower it by one cell's rise
	/// at the current marker tilt.
	/// </summary>
	private float myDistanceLuft;
	private float myNeigungRampe;
	private float myNeigungRampeMinRaster;
	private float myNeigungRampeMaxRaster;
	/// <summary>
	/// Run of the ramp marker in grid cells, kept between length2min and length2max. These are the
	/// runs at maxNeigung and at 5° computed in Start.
	/// </summary>
	private float length2 = 0;
	private float length2min;
	private float length2max;
	private float myNeigungTreppeMax;
	private float myDistanceMaxNeigung;
	/// <summary>
	/// Height that the steps or ramp span, set by CheckLichte or read from DistanceTreppe.
	/// bDistanceTreppeSet marks that it came from Batch, so CheckLichte is skipped.
	/// </summary>
	private float myDistanceTreppe;
	private bool bDistanceTreppeSet = false;
	private float myLaengeTreppe;
	/// <summary>
	/// Angle after snapping the run to the grid. rasterRampe and rasterTreppe write it as a side
	/// effect, and it is shown to the user when it differs from the requested angle.
	/// </summary>
	private float myNeigungKorr;
	private Quaternion rotationRampenmarkierungSave;
	/// <summary>
	/// Distance of the nearest counted hit from the latest sweep in CheckLichte. BodenGefunden
	/// reads gameGefunden from the same sweep.
	/// </summary>
	private float myDistanceGefunden = 5000f;
	private GameObject gameGefunden;
	private malen myMalen = null;
	bool bAbbruchMalen = false;
	private MatScript myMatScript;
	matTyp matAlt;

	/// <summary>
	/// Sets up the object once. It aborts and destroys itself in a rotated surrounding or on a
	/// plate lower than one fRaster, and on the interactive path also when no surface is found
	/// below. Otherwise it prepares the markers for editing or replays a batch step.
	/// </summary>
	void Start()
	{
		GameObject myGameObject = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myGameObject.GetComponent<Inaktiv>();
		myMenueTreppe = myInactiveScript.GetObject("MenueTreppe");
		myBatchScript = myGameObject.GetComponent<Batch>();
		myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
		// A true result from getRotation means the house or group is turned. ObjektBedienung is
		// released first so the caller's mouse state is restored, then the object destroys itself
		// before any further setup.
		if (myStillstandskamera.getRotation(myBauplatteU.gameObject, false, false) == true)
		{
			myInactiveScript.MessageBox("Treppe kann in gedrehter Umgebung nicht angelegt werden. Bitte Drehung von Haus oder Gruppe zurücksetzten");
			if (myObjektBedienung != null)
			{
				myObjektBedienung.OnButtonMouseRelPressed();
				myObjektBedienung = null;
			}
			Destroy(gameObject);
			return;
		}

		xRaster = 0f;
		xBreite = 0f;
		xLaenge = 0f;
		myVorlagen = GameObject.Find("Vorlagen");
		myContainerTemplate = myVorlagen.transform.Find("Hausteile/EmptyContainer").gameObject;

		myLochmarkierung = transform.Find("Lochmarkierung").gameObject;
		myMeshScript = myLochmarkierung.GetComponent<MeshGenerieren>();
		myRampenmarkierung = transform.Find("Rampenmarkierung").gameObject;
		myRampenmarkierung2 = transform.Find("Rampenmarkierung/Rampenmarkierung2").gameObject;
		myAussenmarkierung = transform.Find("Aussenmarkierung").gameObject;
		myTreppenteile = transform.Find("Treppenteile").gameObject;
		myTreppenvorlagen = myVorlagen.transform.Find("Hausteile/Treppenvorlagen").gameObject;

		myLinkBauplatte = gameObject.GetComponent<LLink>();

		myBauplatteU.enabled = false;

		myPfadBauplatteAnfang = myBatchScript.getPfadname(myBauplatteU.gameObject);
		// Angle from this object's forward to the camera's horizontal view, from 0 to 360.
		// Vector3.Angle is unsigned, so a negative dot product with transform.right flips it; for
		// example, 90° becomes 270°.
		float winkelStill = Vector3.Angle(transform.forward, new Vector3(myStillstandskamera.transform.forward.x, 0, myStillstandskamera.transform.forward.z));
		if (Vector3.Dot(transform.right, new Vector3(myStillstandskamera.transform.forward.x, 0, myStillstandskamera.transform.forward.z)) < 0)
		{
			winkelStill = 360f - winkelStill;
		}
		// Each 90° sector turns the object about world y by a multiple of 90° toward the camera's
		// view direction. The range from 315 to 360 is handled like 0 to 45.
		if (winkelStill < 45)
		{
			myTreppeVorwaerts = new Vector3(0, 0, 1);
		}
		else if (winkelStill >= 45 && winkelStill < 135)
		{
			Quaternion forwardR = transform.rotation;
			transform.rotation = Quaternion.Euler(0, 90f, 0) * forwardR;
			myTreppeVorwaerts = new Vector3(0, 0, 1);
		}
		else if (winkelStill >= 135 && winkelStill < 225)
		{
			Quaternion forwardR = transform.rotation;
			transform.rotation = Quaternion.Euler(0, 180f, 0) * forwardR;
			myTreppeVorwaerts = new Vector3(0, 0, 1);
		}
		else if (winkelStill >= 225 && winkelStill < 315)
		{
			Quaternion forwardR = transform.rotation;
			transform.rotation = Quaternion.Euler(0, -90, 0) * forwardR;
			myTreppeVorwaerts = new Vector3(0, 0, 1);
		}
		else
		{
			myTreppeVorwaerts = new Vector3(0, 0, 1);
		}

		// GetLimits reads eulerAngles.y, so it must run after the snap rotation above.
		GetLimits();

		// Clamps the defaults to the plate. Length is compared with half its value and replaced by
		// the limit itself, while width is replaced by twice the limit; for example, defWidth 4
		// with limLinks 1 becomes 2.
		if (limVorne < (defLength / 2))
		{
			defLength = limVorne;
		}
		if (limHinten < (defLength / 2))
		{
			defLength = limHinten;
		}
		if (limLinks < (defWidth / 2))
		{
			defWidth = limLinks * 2;
		}
		if (limRechts < (defWidth / 2))
		{
			defWidth = limRechts * 2;
		}

		// Aborts when the top face lies less than one fRaster above world zero, releasing and
		// destroying the object as in the rotation check.
		if (positionMitte.y < fRaster)
		{
			myInactiveScript.MessageBox("Bauplatte zu tief für Treppenbau. Bitte nach oben verschieben.");
			if (myObjektBedienung != null)
			{
				myObjektBedienung.OnButtonMouseRelPressed();
				myObjektBedienung = null;
			}
			Destroy(gameObject);
			return;
		}
		
		GameObject myPE = null;

		// Looks among the plate's siblings for a container named Treppen, and the last match wins.
		// When none exists, one is created under the plate's parent at local zero.
		for (int i = 0; i < myBauplatteU.transform.parent.childCount; ++i)
		{
			GameObject child = myBauplatteU.transform.parent.GetChild(i).gameObject;
			if (child.name == "Treppen")
			{
				myPE = child;
			}
		}

		if (myPE == null)
		{
			myPE = new GameObject();
			myPE.name = "Treppen";
			myBauplatteU.getContainer(myBauplatteU.gameObject);
			myPE.transform.SetParent(myBauplatteU.transform.parent);
			myPE.transform.localPosition = Vector3.zero;
		}
		// Passing false keeps the local transform relative to the new parent. The world position
		// is set again below to the top-face centre.
		gameObject.transform.SetParent(myPE.transform, false);

		// A plate whose grandparent name starts with Decke belongs to a level. Upper levels are
		// hidden while this one stays visible, and for new, non-copied objects the camera moves to
		// the plate.
		if((myBauplatteU.transform.parent.parent).name.StartsWith("Decke"))
		{
			myEtage = myBauplatteU.transform.parent.parent.parent.gameObject.GetComponent<Etage>();
			myEtage.obenAusblenden();
			myBauplatteU.transform.parent.parent.gameObject.SetActive(true);

			// Horizontal unit vector from the plate to the camera. The camera is offset along it
			// by the plate's extent in that direction; for example, dirCam (1,0,0) and scale
			// (10,0.2,6) give 10.
			Vector3 dirCam = myStillstandskamera.transform.position - myBauplatteU.transform.position;

			Vector3 tempV = dirCam;
			Vector3 onlyXZ = new Vector3(tempV.x, 0f, tempV.z);
			dirCam = onlyXZ.normalized;
			if (!bCopy && myBatchScript.setPosReleased())
			{
				myStillstandskamera.transform.position = myBauplatteU.transform.position;
				myStillstandskamera.Nachfahren45(dirCam.normalized * Mathf.Abs(Vector3.Dot(myBauplatteU.transform.localScale, dirCam)));
			}
		}
		gameObject.name = "Treppe" + myInactiveScript.GetTreppeNummer();
		transform.position = positionMitte;

		// Interactive path: fills the size fields, shows the menu, builds the opening marker, and
		// finds the surface below to get the run limits.
		if (batch == false)
		{
			// Breite
			GameObject myGameBreite = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
			tBreite = myGameBreite.GetComponent<Text>();
			tBreite.text = defWidth.ToString();

			// Länge
			GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
			tLaenge = myGameLaenge.GetComponent<Text>();
			tLaenge.text = defLength.ToString();


			// Menü freigeben
			myInactiveScript.activate("MenueTreppe");

			// Menüposition nach oben rechts ...
			if (myObjektBedienung != null)
			{
				// setPos waits one frame for the layout before placing the menu next to
				// myButtonTreppeNeuO.
				StartCoroutine(setPos());

				myStillstandskamera.setGeschwindigkeit(1);
			}

			// Mesh bearbeiten
			myMesh = myMeshScript.FensterMeshVerwaltung(fRaster, defLength, defWidth);
			myMeshWidth = (float)defWidth;
			myMeshLength = (float)defLength;
			myLochmarkierung.GetComponent<MeshFilter>().sharedMesh = myMesh;
			myLochmarkierung.transform.position -= Vector3.up * (fRaster * 0.4f);

			// The run marker is scaled along its local x and shifted by half that length, so one
			// end sits at its parent's origin. The parent then moves back by half the opening
			// length to the opening's rear edge.
			myRampenmarkierung2.transform.localScale = new Vector3(defLength2 * fRaster, myRampenmarkierung2.transform.localScale.y, defWidth * fRaster);
			myRampenmarkierung2.transform.localPosition = new Vector3(-(defLength2 * fRaster / 2f), 0, 0);
			myRampenmarkierung.transform.position -= transform.forward * defLength * fRaster / 2f;

			// A Rigidbody with gravity off is added only so SweepTestAll can cast the marker's
			// collider downward, as far as the plate height plus 200; it is removed afterwards.
			// Hits on the plate's siblings and on the camera are skipped, and the nearest other
			// hit wins.
			Rigidbody myRigidbody = myRampenmarkierung2.AddComponent<Rigidbody>();
			myRigidbody.useGravity = false;
			RaycastHit[] hitLines = myRigidbody.SweepTestAll(-Vector3.up, myBauplatteU.transform.position.y + 200f);
			float fDistanceAct = 5000f;
			GameObject gameGefunden = null;
			foreach (RaycastHit h in hitLines)
			{
				if (h.collider.transform.parent == myBauplatteU.transform.parent)
				{
					continue;
				}
				if(h.collider.name == "Stillstandskamera")
				{
					continue;
				}
				if (h.distance < fDistanceAct)
				{
					gameGefunden = h.collider.gameObject;
					fDistanceAct = h.distance;
				}
			}
			Destroy(myRigidbody);

			if (gameGefunden != null)
			{
				MyDistanceBoden = fDistanceAct + 0.05f;

				// Shortest run allowed by maxNeigung, rounded up to whole cells unless the
				// remainder is within 1%. Example: gap 10, maxNeigung 60°, fRaster 2 gives 10 /
				// 1.732 = 5.77, remainder 1.77, run 6.00, length2min 3.
				float endpunkt = fDistanceAct / Mathf.Tan(Mathf.Deg2Rad * maxNeigung);
				float rest = endpunkt % fRaster;
				if (rest > 0.01f * fRaster)
				{
					endpunkt -= (rest - fRaster);
				}
				else
				{
					endpunkt -= (rest);
				}
				length2min = endpunkt / fRaster;

				// Longest run, at 5°, rounded down to whole cells; a remainder above 99% drops one
				// more cell. Example: gap 10 gives 10 / tan 5° = 114.3, remainder 0.3, run 114,
				// length2max 57.
				float endpunktMax = fDistanceAct / Mathf.Tan(Mathf.Deg2Rad * 5f);
				rest = endpunktMax % fRaster;
				if (rest > 0.99f * fRaster)
				{
					endpunktMax -= (rest + fRaster);
				}
				else
				{
					endpunktMax -= rest;
				}
				length2max = endpunktMax / fRaster;

				// Randbedingung: Eingestellte Länge könnte an Maximalneigung oder an Minimalneigung scheitern
				if (defLength2 * fRaster < endpunkt)
				{
					myNeigungRampe = Mathf.Atan(MyDistanceBoden / endpunkt) * Mathf.Rad2Deg;
					myNeigungRampeMinRaster = myNeigungRampe;
					myRampenmarkierung2.transform.localScale = new Vector3(endpunkt, myRampenmarkierung2.transform.localScale.y, defWidth * fRaster);
					myRampenmarkierung2.transform.localPosition = new Vector3(-(endpunkt / 2f), 0, 0);
				}
				else if (defLength * fRaster > endpunktMax)
				{
					myNeigungRampe = Mathf.Atan(MyDistanceBoden / endpunktMax) * Mathf.Rad2Deg;
					myNeigungRampeMaxRaster = myNeigungRampe;
					myRampenmarkierung2.transform.localScale = new Vector3(endpunktMax, myRampenmarkierung2.transform.localScale.y, defWidth * fRaster);
					myRampenmarkierung2.transform.localPosition = new Vector3(-(endpunktMax / 2f), 0, 0);
				}
				else
				{
					myNeigungRampe = Mathf.Atan(MyDistanceBoden / (defLength2 * fRaster)) * Mathf.Rad2Deg;
				}
				length2 = myRampenmarkierung2.transform.localScale.x / fRaster;
			}
			else
			{
				// Nothing was found below. The message is shown, the menu and listeners are
				// cleaned up, and the object is destroyed.
				myInactiveScript.MessageBox("Fehler bei Treppe. Kein Boden gefunden.");
				Aufraeumen();
				Destroy(gameObject);
				return;
			}

			if (myObjektBedienung != null)
			{
				myObjektBedienung.MenuesLoeschen(myMenue.none);
			}
		}
		else
		{
			// Batch path: a NaN from getParameterFloat means the value was not recorded, so the
			// current field value stays. Sizes are reused as recorded, which is why the cell
			// offsets are reset to zero.
			float useParameter = myBatchScript.getParameterFloat("Breite");
			if (!float.IsNaN(useParameter))
			{
				myMeshWidth = useParameter;
			}
			xBreite = 0f;
			useParameter = myBatchScript.getParameterFloat("LaengeLoch");
			if (!float.IsNaN(useParameter))
			{
				myMeshLength = useParameter;
			}
			xLaenge = 0f;
			useParameter = myBatchScript.getParameterFloat("Raster");
			if (!float.IsNaN(useParameter))
			{
				fRaster = useParameter;
				xRaster = useParameter;
			}
			Quaternion itemRotation = Quaternion.identity;
			if (myBatchScript.getRotation(ref itemRotation))
			{
				transform.rotation = itemRotation;
			}
			// Vector3.negativeInfinity marks a value that was not recorded. Adding the finite
			// pDiffKop leaves an infinite vector infinite, so the test still detects it.
			Vector3 positionStart = myBatchScript.getPosition() + pDiffKop;
			if (!positionStart.Equals(Vector3.negativeInfinity))
			{
				transform.position = positionStart;
			}
			Vector3 myLochmarkierungPosition = myBatchScript.getParameterVector3("PositionLoch") + pDiffKop;
			if (!myLochmarkierungPosition.Equals(Vector3.negativeInfinity))
			{
				myLochmarkierung.transform.position = myLochmarkierungPosition;
				// The run marker goes 0.4 fRaster above the opening marker, matching the
				// interactive path, where the opening marker was lowered by that amount.
				myRampenmarkierung.transform.position = myLochmarkierungPosition + 0.4f * fRaster * Vector3.up;
			}
			// ArtTreppe picks one build mode. A missing or unknown value shows a message and
			// destroys the object without building anything.
			string useParameterS = myBatchScript.getParameterString("ArtTreppe");
			if (useParameterS != null)
			{
				switch (useParameterS)
				{
					case "Loch":
						bLoch = true;
						break;
					case "Rampe":
						bRampe = true;
						break;
					case "Treppe":
						bTreppe = true;
						break;
					case "TreppeGe":
						bTreppeGe = true;
						break;
					default:
						myInactiveScript.MessageBox("Falsche Treppenart");
						Destroy(gameObject);
						return;
				}
			}
			else
			{
				myInactiveScript.MessageBox("Falsche Treppenart");
				Destroy(gameObject);
				return;
			}

			fLaenge = 0f;
			useParameter = myBatchScript.getParameterFloat("Laenge");
			if (!float.IsNaN(useParameter))
			{
				fLaenge = useParameter;
			}
			myBatchScript.getParameterBoolRef("bLuftTreppe", ref bLuftTreppe);
			// A recorded DistanceTreppe sets bDistanceTreppeSet. OnButtonFertigPressed then skips
			// the clearance probe and uses the recorded height with the recorded run fLaenge.
			useParameter = myBatchScript.getParameterFloat("DistanceTreppe");
			bDistanceTreppeSet = false;
			if (!float.IsNaN(useParameter))
			{
				myDistanceTreppe = useParameter;
				bDistanceTreppeSet = true;
			}
			
			myMesh = myMeshScript.FensterMeshVerwaltung(fRaster, myMeshLength, myMeshWidth);
			myLochmarkierung.GetComponent<MeshFilter>().sharedMesh = myMesh;
			myRampenmarkierung.transform.position -= transform.forward * myMeshLength * fRaster / 2f;
			// For the sweep, the run marker is shrunk by 0.4 in length and width, and it is grown
			// back by 0.4 after the sweep. This sweep also skips hits on objects whose names start
			// with Stufe.
			myRampenmarkierung2.transform.localPosition = new Vector3(-(fLaenge / 2f), 0, 0);
			myRampenmarkierung2.transform.localScale = new Vector3(fLaenge - 0.4f, myRampenmarkierung2.transform.localScale.y, (myMeshWidth * fRaster) - 0.4f);

			Rigidbody myRigidbody = myRampenmarkierung2.AddComponent<Rigidbody>();
			myRigidbody.useGravity = false;
			RaycastHit[] hitLines = myRigidbody.SweepTestAll(-Vector3.up, myBauplatteU.transform.position.y + 200f);
			float fDistanceAct = 5000f;
			foreach (RaycastHit h in hitLines)
			{
				if (h.collider.transform.parent == myBauplatteU.transform.parent)
				{
					continue;
				}
				if (h.collider.name == "Stillstandskamera")
				{
					continue;
				}
				if (h.collider.name.StartsWith("Stufe"))
				{
					continue;
				}
				if (h.distance < fDistanceAct)
				{
					GameObject gameGefunden = h.collider.gameObject;
					fDistanceAct = h.distance;
				}
			}
			Destroy(myRigidbody);
			// Etwas unten setzen, damit Grundnut funktioniert
			myRampenmarkierung2.transform.localScale = myRampenmarkierung2.transform.localScale + 0.4f * Vector3.forward + 0.4f * Vector3.right;

			// Tilt from the recorded run, atan(gap / fLaenge); gap 6.05 with fLaenge 8 gives about
			// 37.1°. An fLaenge of 0 yields infinity and therefore 90°.
			MyDistanceBoden = fDistanceAct + 0.05f;
			myNeigungRampe = Mathf.Atan(MyDistanceBoden / (fLaenge)) * Mathf.Rad2Deg;

			OnButtonFertigPressed(true);
		}
	}

	/// <summary>
	/// Reads the grid size and top-face centre from the plate and derives the limits in cells. An
	/// exact y angle of 0 or 180 maps scale z to front/back and x to the sides; any other angle
	/// swaps them. Back and right mirror front and left.
	/// </summary>
	private void GetLimits()
	{
		fRasterBauplatte = myBauplatteU.mRaster;
		positionMitte = myBauplatteU.transform.position + myBauplatteU.transform.up * (myBauplatteU.thickness / 2f);
		if (transform.rotation.eulerAngles.y == 0 || transform.rotation.eulerAngles.y == 180)
		{
			limVorne = Mathf.FloorToInt(myBauplatteU.gameObject.transform.localScale.z / (fRaster + fRaster));
			limLinks = Mathf.FloorToInt(myBauplatteU.gameObject.transform.localScale.x / (fRaster + fRaster));
		}
		else
		{
			limVorne = Mathf.FloorToInt(myBauplatteU.gameObject.transform.localScale.x / (fRaster + fRaster));
			limLinks = Mathf.FloorToInt(myBauplatteU.gameObject.transform.localScale.z / (fRaster + fRaster));
		}
		limHinten = limVorne;
		limRechts = limLinks;
	}

	/// <summary>
	/// Cancels placement: the plate and upper levels are shown again, the menu is removed in
	/// interactive mode, the link to the plate is cleared, and the object is destroyed.
	/// </summary>
	public void OnButtonDeletePressed()
	{
		myBauplatteU.gameObject.SetActive(true);
		if (myEtage != null)
		{
			myEtage.obenEinblenden();
		}
		if (!batch)
		{
			TreppemenueLoeschen();
		}
		gameObject.GetComponent<LLink>().clearLinks();
		Destroy(gameObject);
	}

	/// <summary>
	/// Removes listeners only if OnGUI added them, then hides the menu and drops its reference.
	/// Because of this, OnGUI no longer finds myMenueTreppe and does not wire the menu again.
	/// </summary>
	private void TreppemenueLoeschen()
	{
		if (bCallback)
		{
			myButtonAllesLoeschen.onClick.RemoveAllListeners();
			myButtonLinksVerschieben.onClick.RemoveAllListeners();
			myButtonRechtsVerschieben.onClick.RemoveAllListeners();
			myButtonVorVerschieben.onClick.RemoveAllListeners();
			myButtonZurueckVerschieben.onClick.RemoveAllListeners();
			myButtonBreitePlus.onClick.RemoveAllListeners();
			myButtonBreiteMinus.onClick.RemoveAllListeners();
			myButtonLaengePlus.onClick.RemoveAllListeners();
			myButtonLaengeMinus.onClick.RemoveAllListeners();
			myButtonLaengeLuftPlus.onClick.RemoveAllListeners();
			myButtonLaengeLuftMinus.onClick.RemoveAllListeners();
			myButtonFertig.onClick.RemoveAllListeners();
			ToggleRampenAuswahl.onValueChanged.RemoveAllListeners();
			ToggleTransparent.onValueChanged.RemoveAllListeners();
			ToggleObenEinblenden.onValueChanged.RemoveAllListeners();
			ToggleLuftTreppe.onValueChanged.RemoveAllListeners();
		}

		myInactiveScript.deActivate("MenueTreppe");
		myMenueTreppe = null;
	}

	public void OnButtonFertigPressed()
	{
		OnButtonFertigPressed(false);
	}

	/// <summary>
	/// Finishes placement. The parameter hides the batch field, so the caller decides whether menu
	/// toggles are read. The first active toggle in the order Loch, Rampe, Treppe, TreppeGe sets
	/// the mode; if none is active, the flags keep their values.
	/// </summary>
	public void OnButtonFertigPressed(bool batch)
	{
		if (!batch)
		{
			if (ToggleLoch.isOn)
			{
				bLoch = true;
				bRampe = false;
				bTreppe = false;
				bTreppeGe = false;
			}
			else if (ToggleRampe.isOn)
			{
				bRampe = true;
				bLoch = false;
				bTreppe = false;
				bTreppeGe = false;
			}
			else if (ToggleTreppe.isOn)
			{
				bTreppe = true;
				bRampe = false;
				bLoch = false;
				bTreppeGe = false;
			}
			else if (ToggleTreppeGe.isOn)
			{
				bTreppeGe = true;
				bRampe = false;
				bLoch = false;
				bTreppe = false;
			}
		}

		// The plate is made visible and placed in a container if needed before the opening is cut.
		myBauplatteU.gameObject.SetActive(true);
		if (myEtage != null)
		{
			myEtage.obenEinblenden();
		}
		if (myBauplatteU.isInContainer == false)
		{
			myBauplatteU.getContainer(myBauplatteU.gameObject);
		}

		// machLoch gets the total size in cells, the grid size and the opening marker's position.
		// On failure, the object is cleaned up and destroyed.
		xRaster = fRaster;

		Transform loc = transform;
		if (!myBauplatteU.machLoch(myMeshWidth + xBreite, myMeshLength + xLaenge, xRaster, myLochmarkierung.transform.position, ref loc))
		{
			myInactiveScript.MessageBox("Kann kein Loch für Treppe machen");
			Aufraeumen();
			Destroy(gameObject);
			return;
		}
		myLochmarkierung.SetActive(false);
		myRampenmarkierung.SetActive(false);
		// Builds the plate's path up to its InstObjekte ancestor; for example, plate B under A
		// under InstObjekte gives InstObjekte/A/B. The loop climbs parents until it meets that
		// name, so the plate must sit beneath it.
		GameObject myBauplatteUU = myBauplatteU.gameObject;
		string myPfadU = "";
		while (myBauplatteUU.name != "InstObjekte")
		{
			myPfadU = "/" + myBauplatteUU.name + myPfadU;
			myBauplatteUU = myBauplatteUU.transform.parent.gameObject;
		}
		myLinkBauplatte.makeLink("InstObjekte" + myPfadU, lTyp.isTreppe);

		// An opening on its own needs no parts, so the step is recorded and the object cleans up.
		if (bLoch)
		{
			BatchEintragen();
			Aufraeumen();
			return;
		}
		else
		{
			// The clearance probe runs for new objects and for copies with |pDiffKop.y| ≤ 0.01,
			// unless the height came from Batch. Result 1 aborts a batch run or asks whether to
			// build anyway, and result 2 asks whether to accept myNeigungKorr. Both resume through
			// the callbacks below, while result 0 builds at once.
			if (!bCopy || Mathf.Abs(pDiffKop.y) <= 0.01f)
			{
				if (bDistanceTreppeSet == false)
				{
					myRampenmarkierung.SetActive(true);
					int ret = 0;
					if (bRampe)
					{
						ret = CheckLichte(false);
					}
					else
					{
						ret = CheckLichte(true);
					}
					// With bDebug set, the probe leaves the marker visible and nothing is built.
					if (bDebug)
					{
						return;
					}
					myRampenmarkierung.SetActive(false);
					if (ret == 1)
					{
						if (batch)
						{
							myInactiveScript.MessageBox("Boden nicht gefunden");
							myBatchScript.setAbbruch();
						}
						else
						{
							myInactiveScript.CheckBox("Boden nicht gefunden. Soll die Treppe dennoch gebaut werden?", this.OnBodenCheckReturn);
						}
						return;
					}
					else if (ret == 2)
					{
						myInactiveScript.CheckBox("Statt der gewünschten Neigung ist nur " + myNeigungKorr.ToString() + " möglich. Soll die Treppe mit dieser Neigung angelegt werden?", this.OnCheckReturn);
						return;
					}
					FertigWeiter();
					return;
				}
			}

			// Wenn Treppe selbst kopiert wird, dann Werte aus Original holen
			if (bCopy)
			{
				int IdOri = myBatchScript.getAttributInt("ID");
				GameObject orig = myBatchScript.getGameObjectNeu(IdOri);
				Treppe t = orig.GetComponent<Treppe>();
				float distG = t.myDistanceBoden;
				myDistanceTreppe = distG;
			}

			// Height and run become the angle; for example, height 6 and run 8 give 36.9°.
			// bLuftTreppe is forced on so that BatchEintragen records DistanceTreppe for the next
			// replay.
			myNeigungRampe = Mathf.Atan(myDistanceTreppe / fLaenge) * Mathf.Rad2Deg;
			myNeigungTreppe = myNeigungRampe;
			myLaengeTreppe = fLaenge;
			bLuftTreppe = true;

			FertigWeiter();
		}
	}

	/// <summary>
	/// Builds the parts after the opening is cut. BatchEintragen runs first, so the recorded values
	/// are those from before myDistanceBoden is replaced by the step height.
	/// </summary>
	private void FertigWeiter()
	{
		BatchEintragen();
		myDistanceBoden = myDistanceTreppe; // sonst beim Kopieren (vom Kopieren) nicht korrekt

		// Ramp: the plate is the hypotenuse of height and run; for example, height 6 and run 4
		// cells of 2 give √(36 + 64) = 10. It hangs from the opening's rear edge, tilted by
		// myNeigungRampe about z, and is shifted back by half its length so one end sits at the
		// pivot.
		if (bRampe == true)
		{
			myRampe = Instantiate(myTreppenvorlagen.transform.Find("Rampe").gameObject);
			myRampe.name = "Rampe";
			myRampenPlatte = myRampe.transform.Find("Platte").gameObject;
			myRampe.transform.rotation = myRampenmarkierung.transform.rotation;
			float length = Mathf.Sqrt(myDistanceTreppe * myDistanceTreppe + length2 * length2 * fRaster * fRaster);
			myRampenPlatte.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
			myRampe.transform.position = myLochmarkierung.transform.position + (0.4f * fRaster - myRampenPlatte.transform.localScale.y / 2f) * Vector3.up - transform.forward * (myMeshLength + xLaenge) * fRaster / 2f;
			myRampe.transform.rotation = Quaternion.Euler(myRampe.transform.rotation.eulerAngles.x, myRampe.transform.rotation.eulerAngles.y, myNeigungRampe);
			myRampenPlatte.transform.localPosition -= new Vector3(length / 2f, 0, 0);
			myRampe.transform.SetParent(myTreppenteile.transform);
		}
		else
		{
			// Steps: the container starts at the opening's rear edge, 0.1 fRaster below it, with
			// world x rounded to a whole unit by rasterWert.
			GameObject myStufen = Instantiate(myTreppenvorlagen.transform.Find("Stufen").gameObject);
			myStufen.name = "Stufen";
			myStufen.transform.SetParent(myTreppenteile.transform, false);
			myStufen.transform.localPosition = Vector3.zero;
			myStufen.transform.localRotation = Quaternion.identity;
			myStufen.transform.position = myLochmarkierung.transform.position - 0.1f * fRaster * transform.up - transform.forward * (myMeshLength + xLaenge) * fRaster / 2f;
			myStufen.transform.position = new Vector3(rasterWert(myStufen.transform.position.x), myStufen.transform.position.y, myStufen.transform.position.z);
			myStufen.transform.localScale = Vector3.one;
			GameObject mySt = myStufen.transform.Find("Stufe").gameObject;
			GameObject myCurrentStufe;
			int myCounter = 1;
			// Each step is fRaster high and lengthStufe deep, and iMax counts whole fRaster in the
			// height with 0.01 slack. Example: fRaster 2, 45°, height 6 give lengthStufe 2, iMax
			// 3, and positions (0,-4,4), (0,-2,2), (0,0,0).
			lengthStufe = fRaster / Mathf.Tan(myNeigungTreppe * Mathf.Deg2Rad);
			int iMax = (int)(myDistanceTreppe / fRaster + 0.01f);
			Vector3 currentPosition = -Vector3.up * (myDistanceTreppe - fRaster) + myTreppeVorwaerts * lengthStufe * (iMax - 1);
			for (int i = 1; i <= iMax; ++i)
			{
				myCurrentStufe = Instantiate(mySt);
				myCurrentStufe.transform.SetParent(myStufen.transform, false);
				myCurrentStufe.transform.localRotation = Quaternion.identity;
				// Blocks are twice the step depth, so each one overlaps the block below. A block
				// reaching behind local z = 0 is cut off there and moved forward by half the cut;
				// for example, the top block at 0 loses 2 of its depth of 4.
				myCurrentStufe.transform.localScale = new Vector3(myRampenmarkierung2.transform.localScale.z, fRaster, lengthStufe + lengthStufe);
				if (lengthStufe - Vector3.Dot(currentPosition, myTreppeVorwaerts) > 0)
				{
					float shrink = lengthStufe - Vector3.Dot(currentPosition, myTreppeVorwaerts);
					myCurrentStufe.transform.localScale -= myTreppeVorwaerts * shrink;
					myCurrentStufe.transform.localPosition = currentPosition + myTreppeVorwaerts * shrink / 2f;
				}
				else
				{
					myCurrentStufe.transform.localPosition = currentPosition;
				}
				myCurrentStufe.name = "Stufe" + myCounter++;
				currentPosition += Vector3.up * fRaster - myTreppeVorwaerts * lengthStufe;
			}
			// The template step inside the clone is hidden once all the copies exist.
			mySt.SetActive(false);

			if (bTreppeGe)
			{
				MachGelaender(1);
			}
		}
		// ObjektBedienung is released, the batch step opened by BatchEintragen is closed, and the
		// component disables itself.
		if (myObjektBedienung != null)
		{
			myObjektBedienung.OnButtonMouseRelPressed();
		}
		myBatchScript.stepEnd();

		Aufraeumen();
	}

	/// <summary>
	/// Returns to editing after the user declines. The opening is closed again, the markers return
	/// flat with run length2, transparent mode is turned off, and upper levels are hidden. In batch
	/// mode there is no menu, so the method returns at once.
	/// </summary>
	private void ZurueckInDialog()
	{
		if (batch)
		{
			return;
		}
		myBauplatteU.stopfLoch();
		myRampenmarkierung.SetActive(true);
		myLochmarkierung.SetActive(true);
		myAussenmarkierung.SetActive(false);
		myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
		myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
		myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
		ToggleTransparentMode(false);
		ToggleTransparent.isOn = false;
		ToggleUndurchsichtig.isOn = true;
		if (myEtage != null)
		{
			myEtage.obenAusblenden();
			myBauplatteU.transform.parent.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Answers the angle question: yes builds with myNeigungKorr, and no returns to the menu.
	/// </summary>
	public void OnCheckReturn(bool bOn)
	{
		if (bOn)
		{
			FertigWeiter();
		}
		else
		{
			ZurueckInDialog();
		}
	}
	public void OnBodenCheckReturn(bool bOn)
	{
		if (bOn)
		{
			FertigWeiter();
		}
		else
		{
			ZurueckInDialog();
		}
	}

	/// <summary>
	/// Adds two railings along the stairs; only i == 1 builds anything. The right railing is inset
	/// 0.1 fRaster from the edge, and the stairs' x scale shrinks by 0.2 fRaster relative to their
	/// width.
	/// </summary>
	private void MachGelaender(int i)
	{
		if (i == 1)
		{
			GameObject myGelaenderTemplate = myVorlagen.transform.Find("Hausteile/Treppenvorlagen/Gelaender/Gelaender1").gameObject;
			GameObject myGelaender = Instantiate(myGelaenderTemplate);
			myGelaender.name = "Gelaender1-1";
			myGelaender.transform.SetParent(myTreppenteile.transform);

			GameObject myStufen = myTreppenteile.transform.Find("Stufen").gameObject;
			myGelaender.transform.position = myLochmarkierung.transform.position - fRaster * 1.1f * Vector3.up - transform.forward * (myMeshLength + xLaenge) * fRaster / 2f;
			myGelaender.transform.localPosition += Vector3.right * (myRampenmarkierung2.transform.localScale.z / 2f - fRaster * 0.1f);
			myGelaender.transform.localRotation = Quaternion.identity;

			myStufen.transform.localScale -= (fRaster * 0.2f) * Vector3.right / (myRampenmarkierung2.transform.localScale.z);

			GameObject myDrehobjekt = myGelaender.transform.Find("Drehobjekt").gameObject;
			GameObject myHolm = myGelaender.transform.Find("Drehobjekt/Gelaender1Wuerfel").gameObject;
			// The rail length is the slope length, myLaengeTreppe / cos(angle), and its height is
			// 5 fRaster · cos(angle).
			myHolm.transform.localScale = new Vector3(0.1f * fRaster, 5f * fRaster * Mathf.Cos(myNeigungTreppe * Mathf.Deg2Rad), myLaengeTreppe / Mathf.Cos(myNeigungTreppe * Mathf.Deg2Rad));
			myDrehobjekt.transform.localRotation = Quaternion.Euler(new Vector3(45f, 0f, 0f));
			myHolm.transform.localPosition = Vector3.zero;
			myHolm.transform.localPosition += new Vector3(0f, myHolm.transform.localScale.y / 2f, myLaengeTreppe / Mathf.Cos(myNeigungTreppe * Mathf.Deg2Rad) / 2f);

			// k = 45, j muss gefunden werden 1.0 < j < 2.0, j * cos45
			float durchgang = +1f;
			float jaktuell = +1f;
			float kaktuell = 45f;
			float kzielw = 45f + myNeigungTreppe / 2f;
			if (myNeigungTreppe > 45f)
			{
				durchgang = -0.5f;
			}
			bool bAnzahlLetzterDurchgang = false;
			bool bFertig = false;
			for (int i3 = 1; i3 < 10000; ++i3)
			{
				jaktuell += durchgang;
				kaktuell = Mathf.Atan(jaktuell) * Mathf.Rad2Deg;
				if (durchgang > 0)
				{
					if (kaktuell > kzielw)
					{
						durchgang = -durchgang;
						bAnzahlLetzterDurchgang = true;
					}
				}
				else
				{
					if (kaktuell < kzielw)
					{
						durchgang = -durchgang;
						bAnzahlLetzterDurchgang = true;
					}
				}
				if (Mathf.Abs(kaktuell - kzielw) < 0.1f)
				{
					bFertig = true;
					break;
				}

				if (bAnzahlLetzterDurchgang)
				{
					durchgang = durchgang / 5;
					bAnzahlLetzterDurchgang = false;
				}
			}
			// After 9999 steps without a match, the railing keeps its unscaled shape, a message is
			// shown, and the second railing is not created.
			if (!bFertig)
			{
				myInactiveScript.MessageBox("Fehler bei Geländerberechnung");
				return;
			}
			// The railing is stretched by j in y and tilted back by the difference between k and
			// the slope. The rail length is scaled by √2 · cos k to match.
			myGelaender.transform.localScale = new Vector3(1f, jaktuell, 1f);
			myGelaender.transform.localRotation = Quaternion.Euler(new Vector3(-(kaktuell - myNeigungTreppe), 0f, 0f));

			myHolm.transform.localScale = new Vector3(myHolm.transform.localScale.x, myHolm.transform.localScale.y, myHolm.transform.localScale.z * Mathf.Sqrt(2f) * Mathf.Cos(kaktuell * Mathf.Deg2Rad));
			myHolm.transform.localPosition = new Vector3(myHolm.transform.localPosition.x, myHolm.transform.localPosition.y, myHolm.transform.localPosition.z * Mathf.Sqrt(2f) * Mathf.Cos(kaktuell * Mathf.Deg2Rad));

			// 2. Geländer
			GameObject myGelaender2 = Instantiate(myGelaender);
			myGelaender2.name = "Gelaender1-2";
			myGelaender2.transform.SetParent(myTreppenteile.transform);
			myGelaender2.transform.position = myLochmarkierung.transform.position - fRaster * 1.1f * Vector3.up - transform.forward * (myMeshLength + xLaenge) * fRaster / 2f;
			myGelaender2.transform.localPosition -= Vector3.right * (myRampenmarkierung2.transform.localScale.z / 2f - fRaster * 0.1f);
			myGelaender2.transform.localRotation = Quaternion.identity;
			myGelaender2.transform.localRotation = Quaternion.Euler(new Vector3(-(kaktuell - myNeigungTreppe), 0f, 0f));
		}
	}

	/// <summary>
	/// Records the step for replay, giving the plate an ID through beginMod if it has no iDscript
	/// yet. The parameter names written here are the ones Start's batch path reads back, so both
	/// sides must change together.
	/// </summary>
	private void BatchEintragen()
	{
		iDscript myId = myBauplatteU.gameObject.GetComponent<iDscript>();
		int idU;
		if (myId == null)
		{
			myBatchScript.beginMod(myBauplatteU.gameObject, 1, "Bauplatte", myPfadBauplatteAnfang);
			myId = myBauplatteU.gameObject.GetComponent<iDscript>();
		}
		idU = myId.iD;
		int idC = myBatchScript.setBasisChangedNeu(idU, bCopy, true);
		myBatchScript.setBasisC(idC);

		int iAct = myBatchScript.beginStep(gameObject.name, 1, "Treppe");
		int idAlt = myBatchScript.getIDalt();
		myBatchScript.storeIDscript(gameObject, iAct, idAlt);

		myBatchScript.addAttribute("IDchanU", myId.iD);
		myBatchScript.addParameter("Position", gameObject.transform.position);
		myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
		myBatchScript.addParameter("PositionLoch", myLochmarkierung.transform.position);
		myBatchScript.addParameter("Raster", fRaster);
		myBatchScript.addParameter("Breite", myMeshWidth + xBreite);
		myBatchScript.addParameter("LaengeLoch", myMeshLength + xLaenge);
		string myAnbauteil = "";
		float myAnbauLaenge = 0f;
		// Laenge holds the run: length2 cells times fRaster for a ramp, myLaengeTreppe for stairs,
		// and 0 for an opening only.
		if (bLoch)
		{
			myAnbauteil = "Loch";
		}
		else if (bRampe)
		{
			myAnbauteil = "Rampe";
			myAnbauLaenge = length2 * fRaster;
		}
		else if (bTreppe)
		{
			myAnbauteil = "Treppe";
			myAnbauLaenge = myLaengeTreppe;
		}
		else if (bTreppeGe)
		{
			myAnbauteil = "TreppeGe";
			myAnbauLaenge = myLaengeTreppe;
		}
		myBatchScript.addParameter("Laenge", myAnbauLaenge);
		myBatchScript.addParameter("ArtTreppe", myAnbauteil);

		myBatchScript.addParameter("PfadBauplatte", myBatchScript.getPfadname(myBauplatteU.gameObject));
		myBatchScript.addParameter("PfadTreppe", myBatchScript.getPfadname(gameObject));

		myBatchScript.addParameter("IdBasis", idU);
		myBatchScript.addParameter("bLuftTreppe", bLuftTreppe);
		// DistanceTreppe is written only for in-air runs. On replay, its presence skips the
		// clearance probe.
		if (bLuftTreppe)
		{
			myBatchScript.addParameter("DistanceTreppe", myDistanceTreppe);
		}

		if (bCopy == true)
		{
			myBatchScript.addAttribute("IdOri", IdOri);
			myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);

			string PfadKopie = myBatchScript.getPfadname(gameObject);
			myBatchScript.addParameter("PfadKopie", PfadKopie);
		}
	}

	/// <summary>
	/// Ends editing. In interactive mode the menu is removed and transparent mode undone, and
	/// disabling the component stops OnGUI from running.
	/// </summary>
	private void Aufraeumen()
	{
		if (!batch)
		{
			TreppemenueLoeschen();
			ToggleTransparentMode(false);
		}
		enabled = false;
		myObjektBedienung = null;
	}

	/// <summary>
	/// Wires the menu on the first GUI event in which the menu is enabled and not yet wired.
	/// Controls are found by name, including inactive ones.
	/// </summary>
	void OnGUI()
	{
		if (bAusgewaehlt == false)
		{
			return;
		}

		if (myInactiveScript.isEnabled("MenueTreppe") && myMenueTreppe != null && bCallback == false)
		{
			// Eventhandler füttern
			Button[] myButtons = myMenueTreppe.GetComponentsInChildren < Button>(true);
			foreach (Button myButton in myButtons)
			{
				if (myButton.name == "ButtonFertig")
				{
					myButtonFertig = myButton;
				}
				if (myButton.name == "ButtonAllesLoeschen")
				{
					myButtonAllesLoeschen = myButton;
				}
				if (myButton.name == "ButtonLinks")
				{
					myButtonLinksVerschieben = myButton;
				}
				if (myButton.name == "ButtonRechts")
				{
					myButtonRechtsVerschieben = myButton;
				}
				if (myButton.name == "ButtonVor")
				{
					myButtonVorVerschieben = myButton;
				}
				if (myButton.name == "ButtonZurueck")
				{
					myButtonZurueckVerschieben = myButton;
				}
				if (myButton.name == "ButtonBreite+")
				{
					myButtonBreitePlus = myButton;
				}
				if (myButton.name == "ButtonBreite-")
				{
					myButtonBreiteMinus = myButton;
				}
				if (myButton.name == "ButtonLaenge+")
				{
					myButtonLaengePlus = myButton;
				}
				if (myButton.name == "ButtonLaenge-")
				{
					myButtonLaengeMinus = myButton;
				}
				if (myButton.name == "ButtonLaengeLuft+")
				{
					myButtonLaengeLuftPlus = myButton;
				}
				if (myButton.name == "ButtonLaengeLuft-")
				{
					myButtonLaengeLuftMinus = myButton;
				}
			}

			myButtonAllesLoeschen.onClick.AddListener(OnButtonDeletePressed);
			myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);
			myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);
			myButtonVorVerschieben.onClick.AddListener(OnButtonVorVerschiebenPressed);
			myButtonZurueckVerschieben.onClick.AddListener(OnButtonZurueckVerschiebenPressed);
			myButtonBreitePlus.onClick.AddListener(OnButtonBreitePlusPressed);
			myButtonBreiteMinus.onClick.AddListener(OnButtonBreiteMinusPressed);
			myButtonLaengePlus.onClick.AddListener(OnButtonLaengePlusPressed);
			myButtonLaengeMinus.onClick.AddListener(OnButtonLaengeMinusPressed);
			myButtonLaengeLuftPlus.onClick.AddListener(OnButtonLaengeLuftPlusPressed);
			myButtonLaengeLuftMinus.onClick.AddListener(OnButtonLaengeLuftMinusPressed);
			myButtonFertig.onClick.AddListener(OnButtonFertigPressed);

			// Text fields are dropped here and fetched again by the handlers on first use.
			tBreite = null;
			tLaenge = null;
			tWinkel = null;

			Toggle[] myToggles = myMenueTreppe.GetComponentsInChildren<Toggle>(true);
			foreach (Toggle myToggle in myToggles)
			{
				if (myToggle.name == "Undurchsichtig")
				{
					ToggleUndurchsichtig = myToggle;
				}
				if (myToggle.name == "Transparent")
				{
					ToggleTransparent = myToggle;
				}
				if (myToggle.name == "LochAuswahl")
				{
					ToggleLochAuswahl = myToggle;
				}
				if (myToggle.name == "RampenAuswahl")
				{
					ToggleRampenAuswahl = myToggle;
				}
				if (myToggle.name == "Loch")
				{
					ToggleLoch = myToggle;
				}
				if (myToggle.name == "Rampe")
				{
					ToggleRampe = myToggle;
				}
				if (myToggle.name == "Treppe")
				{
					ToggleTreppe = myToggle;
				}
				if (myToggle.name == "TreppeGe")
				{
					ToggleTreppeGe = myToggle;
				}
				if (myToggle.name == "ToggleObenEinblenden")
				{
					ToggleObenEinblenden = myToggle;
				}
				if (myToggle.name == "ToggleLuftTreppe")
				{
					ToggleLuftTreppe = myToggle;
				}
			}
			// Defaults set on each wiring: opaque view, opening editing, stairs mode, and a run
			// that does not end in the air.
			ToggleUndurchsichtig.isOn = true;
			ToggleTransparent.isOn = false;
			ToggleLochAuswahl.isOn = true;
			ToggleRampenAuswahl.isOn = false;
			ToggleLoch.isOn = false;
			ToggleRampe.isOn = false;
			ToggleTreppe.isOn = true;
			ToggleTreppeGe.isOn = false;
			ToggleLuftTreppe.isOn = false;
			ToggleRampenAuswahl.onValueChanged.AddListener(OnValueRampenAuswahlChanged);
			ToggleTransparent.onValueChanged.AddListener(OnValueTransparentChanged);
			ToggleObenEinblenden.onValueChanged.AddListener(OnValueObenEinblendenChanged);
			ToggleLuftTreppe.onValueChanged.AddListener(OnValueLufttreppeChanged);

			gruppeVerschieben = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeVerschieben").gameObject;
			breiteAnzeigen = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite").gameObject;
			winkelAnzeigen = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Winkel").gameObject;
			gruppeLaengeLuft = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeLaengeLuft").gameObject;
			gruppeLaengeLuft.SetActive(false);

			bCallback = true;
			// Calling the handler with false brings the menu groups into the opening-editing
			// layout.
			OnValueRampenAuswahlChanged(false);
		}
	}

	/// <summary>
	/// Switches the menu between editing the opening (move buttons, width, and length in cells) and
	/// editing the run (length2 and its angle). The in-air group appears only when bLuftTreppe is
	/// set.
	/// </summary>
	public void OnValueRampenAuswahlChanged(bool bOn)
	{
		if (!bOn)
		{
			gruppeVerschieben.SetActive(true);
			gruppeLaengeLuft.SetActive(false);
			breiteAnzeigen.SetActive(true);
			winkelAnzeigen.SetActive(false);
			myButtonBreitePlus.gameObject.SetActive(true);
			myButtonBreiteMinus.gameObject.SetActive(true);
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = (xLaenge + myMeshLength).ToString();
		}
		else
		{
			gruppeVerschieben.SetActive(false);
			if (bLuftTreppe)
			{
				gruppeLaengeLuft.SetActive(true);
			}
			breiteAnzeigen.SetActive(false);
			winkelAnzeigen.SetActive(true);
			myButtonBreitePlus.gameObject.SetActive(false);
			myButtonBreiteMinus.gameObject.SetActive(false);
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = length2.ToString();
			if (tWinkel == null)
			{
				GameObject myGameWinkel = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Winkel/InputField/Placeholder").gameObject;
				tWinkel = myGameWinkel.GetComponent<Text>();
			}
			tWinkel.text = myNeigungRampe.ToString();
		}
	}

	public void OnValueTransparentChanged(bool bOn)
	{
		if (bOn)
		{
			ToggleTransparentMode(true);
		}
		else
		{
			ToggleTransparentMode(false);
		}
	}
	public void OnValueObenEinblendenChanged(bool bOn)
	{
		if (myEtage == null)
		{
			return;
		}
		if (bOn)
		{
			myEtage.obenEinblenden();
		}
		else
		{
			myEtage.obenAusblendenTr();
		}
	}
	/// <summary>
	/// The in-air length group is shown only while run editing is also selected.
	/// </summary>
	public void OnValueLufttreppeChanged(bool bOn)
	{
		bLuftTreppe = bOn;
		if (!bOn)
		{
			gruppeLaengeLuft.SetActive(false);
		}
		else
		{
			if (ToggleRampenAuswahl.isOn)
			{
				gruppeLaengeLuft.SetActive(true);
			}
		}
	}

	/// <summary>
	/// When off, the plate is visible and the run marker lies flat with length length2 · fRaster.
	/// When on, the plate is hidden and an outline built once from its size is shown instead. The
	/// marker then tilts by myNeigungRampe and takes the hypotenuse length; for example, gap 6 and
	/// length 8 give 10.
	/// </summary>
	private void ToggleTransparentMode(bool bOn)
	{
		if (!bOn)
		{
			myAussenmarkierung.SetActive(false);
			myBauplatteU.gameObject.SetActive(true);
			myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
			myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
			myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
		}
		else
		{
			if (myMeshUmriss == null)
			{
				myMeshUmriss = myMeshScript.FensterMeshVerwaltung(fRaster, (myBauplatteU.transform.localScale.x) / fRaster, (myBauplatteU.transform.localScale.z) / fRaster);
				myMeshUmrissWidth = myBauplatteU.transform.localScale.x;
				myMeshUmrissLength = myBauplatteU.transform.localScale.z;
				myAussenmarkierung.GetComponent<MeshFilter>().sharedMesh = myMeshUmriss;
				myAussenmarkierung.transform.rotation = Quaternion.LookRotation(myBauplatteU.transform.up) * Quaternion.Euler(0, 0, 90f);
				float height = myBauplatteU.transform.localScale.y;
				myAussenmarkierung.transform.localScale = new Vector3(myAussenmarkierung.transform.localScale.x, myAussenmarkierung.transform.localScale.y, myAussenmarkierung.transform.localScale.z * height / fRaster);
				myAussenmarkierung.transform.position = myBauplatteU.transform.position;
			}
			myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungRampe);
			float length = Mathf.Sqrt(MyDistanceBoden * MyDistanceBoden + myRampenmarkierung2.transform.localScale.x * myRampenmarkierung2.transform.localScale.x);
			myRampenmarkierung2.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
			myRampenmarkierung2.transform.localPosition = new Vector3(-(length / 2f), 0, 0);
			myAussenmarkierung.SetActive(true);
			myBauplatteU.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Must be called before Start, which reads myBauplatteU from its first check onward.
	/// </summary>
	public void GibBauplatte(RasterObjekte.Bauplatte myBauplatte)
	{
		myBauplatteU = myBauplatte;
	}

	/// <summary>
	/// Each move handler shifts both markers by half a cell along a world axis. For x moves,
	/// xRaster changes by half only when the marker's y angle is exactly 0° or 180°.
	/// </summary>
	private void OnButtonRechtsVerschiebenPressed()
	{
		myLochmarkierung.transform.position += (fRaster / 2f) * Vector3.right;
		if (myLochmarkierung.transform.rotation.eulerAngles.y.Equals(0) || myLochmarkierung.transform.rotation.eulerAngles.y.Equals(180))
		{
			xRaster -= 0.5f;
		}
		myRampenmarkierung.transform.position += (fRaster / 2f) * Vector3.right;
	}
	private void OnButtonLinksVerschiebenPressed()
	{
		myLochmarkierung.transform.position -= (fRaster / 2f) * Vector3.right;
		if (myLochmarkierung.transform.rotation.eulerAngles.y.Equals(0) || myLochmarkierung.transform.rotation.eulerAngles.y.Equals(180))
		{
			xRaster += 0.5f;
		}
		myRampenmarkierung.transform.position -= (fRaster / 2f) * Vector3.right;
	}
	/// <summary>
	/// Same as the x moves but along world z. Here xRaster changes only when the marker is not at
	/// 0° or 180°.
	/// </summary>
	private void OnButtonVorVerschiebenPressed()
	{
		myLochmarkierung.transform.position += (fRaster / 2f) * Vector3.forward;
		if (!myLochmarkierung.transform.rotation.eulerAngles.y.Equals(0) && !myLochmarkierung.transform.rotation.eulerAngles.y.Equals(180))
		{
			xRaster -= 0.5f;
		}
		myRampenmarkierung.transform.position += (fRaster / 2f) * Vector3.forward;
	}
	private void OnButtonZurueckVerschiebenPressed()
	{
		myLochmarkierung.transform.position -= (fRaster / 2f) * Vector3.forward;
		if (!myLochmarkierung.transform.rotation.eulerAngles.y.Equals(0) && !myLochmarkierung.transform.rotation.eulerAngles.y.Equals(180))
		{
			xRaster += 0.5f;
		}
		myRampenmarkierung.transform.position -= (fRaster / 2f) * Vector3.forward;
	}
	/// <summary>
	/// Adds one cell of width (a scale step of 1 / myMeshWidth) while half the current width,
	/// shifted by xRaster, stays under both side limits. For example, myMeshWidth 4 at scale 1.25
	/// shows 5 cells, and the run marker width follows as cells · fRaster.
	/// </summary>
	private void OnButtonBreitePlusPressed()
	{
		if (((myMeshWidth) * myLochmarkierung.transform.localScale.x / 2f + xRaster < limRechts) && ((myMeshWidth) * myLochmarkierung.transform.localScale.x / 2f - xRaster < limLinks))
		{
			myLochmarkierung.transform.localScale = new Vector3(myLochmarkierung.transform.localScale.x + (1f / myMeshWidth), myLochmarkierung.transform.localScale.y, myLochmarkierung.transform.localScale.z);
			xBreite++;
			if (tBreite == null)
			{
				GameObject myGameBreite = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
				tBreite = myGameBreite.GetComponent<Text>();
			}
			tBreite.text = (myLochmarkierung.transform.localScale.x * myMeshWidth).ToString();
			myRampenmarkierung2.transform.localScale = new Vector3(myRampenmarkierung2.transform.localScale.x, myRampenmarkierung2.transform.localScale.y, myLochmarkierung.transform.localScale.x * myMeshWidth * fRaster);
		}
	}
	private void OnButtonBreiteMinusPressed()
	{
		// Removes one cell while more than one remains; for example, scale 0.5 at width 4 (2
		// cells) goes to 0.25 and stops there.
		if (myLochmarkierung.transform.localScale.x > (1f / myMeshWidth))
		{
			myLochmarkierung.transform.localScale = new Vector3(myLochmarkierung.transform.localScale.x - (1f / myMeshWidth), myLochmarkierung.transform.localScale.y, myLochmarkierung.transform.localScale.z);
			xBreite--;
			if (tBreite == null)
			{
				GameObject myGameBreite = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Breite/InputField/Placeholder").gameObject;
				tBreite = myGameBreite.GetComponent<Text>();
			}
			tBreite.text = (myLochmarkierung.transform.localScale.x * myMeshWidth).ToString();
			myRampenmarkierung2.transform.localScale = new Vector3(myRampenmarkierung2.transform.localScale.x, myRampenmarkierung2.transform.localScale.y, myLochmarkierung.transform.localScale.x * myMeshWidth * fRaster);
		}
	}
	/// <summary>
	/// In opening mode, adds one cell along the mesh's y scale and moves the marker by
	/// transform.forward. In run mode, length2 grows by one, stops at length2max, is raised to
	/// length2min, and the tilt is recomputed; gap 6.05 with 4 cells of 2 gives atan(6.05 / 8) ≈
	/// 37.1°.
	/// </summary>
	private void OnButtonLaengePlusPressed()
	{
		if (ToggleLochAuswahl.isOn)
		{
			myLochmarkierung.transform.localScale = new Vector3(myLochmarkierung.transform.localScale.x, myLochmarkierung.transform.localScale.y + 1f / myMeshLength, myLochmarkierung.transform.localScale.z);
			xLaenge++;
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = (myLochmarkierung.transform.localScale.y * myMeshLength).ToString();
			myLochmarkierung.transform.position += transform.forward;
		}
		else
		{
			length2++;
			if (length2 > length2max)
			{
				length2 = length2max;
				return;
			}
			if (length2 < length2min)
			{
				length2 = length2min;
			}
			// Changing the run resets the in-air height to the full gap.
			myDistanceLuft = myDistanceBoden;
			myNeigungRampe = Mathf.Atan(MyDistanceBoden / (length2 * fRaster)) * Mathf.Rad2Deg;
			// The transparent view shows the tilted hypotenuse, while the opaque view shows the
			// flat run.
			if (ToggleTransparent.isOn)
			{
				myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungRampe);
				float length = Mathf.Sqrt(MyDistanceBoden * MyDistanceBoden + length2 * length2 * fRaster * fRaster);
				myRampenmarkierung2.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-length / 2f, 0, 0);
			}
			else
			{
				myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
			}
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = length2.ToString();
			if (tWinkel == null)
			{
				GameObject myGameWinkel = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Winkel/InputField/Placeholder").gameObject;
				tWinkel = myGameWinkel.GetComponent<Text>();
			}
			tWinkel.text = myNeigungRampe.ToString();
		}
	}
	private void OnButtonLaengeMinusPressed()
	{
		// Opening length stops at one cell: (xLaenge + myMeshLength) / 2 > 0.9 holds for 2 cells
		// but not for 1.
		if (ToggleLochAuswahl.isOn)
		{
			// Don't wanna make it too short
			if (((xLaenge + myMeshLength) / 2f) > 0.9f)
			{
				myLochmarkierung.transform.localScale = new Vector3(myLochmarkierung.transform.localScale.x, myLochmarkierung.transform.localScale.y - 1f / myMeshLength, myLochmarkierung.transform.localScale.z);
				xLaenge--;
				if (tLaenge == null)
				{
					GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
					tLaenge = myGameLaenge.GetComponent<Text>();
				}
				tLaenge.text = (myLochmarkierung.transform.localScale.y * myMeshLength).ToString();
				myLochmarkierung.transform.position -= transform.forward;
			}
		}
		else
		{
			// Run mode mirrors the plus button but clamps only at length2min.
			length2--;
			if (length2 < length2min)
			{
				length2 = length2min;
				return;
			}
			myDistanceLuft = myDistanceBoden;
			myNeigungRampe = Mathf.Atan(MyDistanceBoden / (length2 * fRaster)) * Mathf.Rad2Deg;
			if (ToggleTransparent.isOn)
			{
				myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungRampe);
				float length = Mathf.Sqrt(MyDistanceBoden * MyDistanceBoden + length2 * length2 * fRaster * fRaster);
				myRampenmarkierung2.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-(length / 2f), 0, 0);
			}
			else
			{
				myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
			}
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = length2.ToString();
			if (tWinkel == null)
			{
				GameObject myGameWinkel = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Winkel/InputField/Placeholder").gameObject;
				tWinkel = myGameWinkel.GetComponent<Text>();
			}
			tWinkel.text = myNeigungRampe.ToString();
		}
	}
	/// <summary>
	/// Extends an in-air run by one cell while its height is still at least 0.1 below the full gap.
	/// The height grows by fRaster · tan(tilt), for example 2 · tan 30° ≈ 1.15, which keeps the
	/// slope.
	/// </summary>
	private void OnButtonLaengeLuftPlusPressed()
	{
		if (myDistanceLuft < (myDistanceBoden - 0.1f))
		{
			// Damit noch Raster OK ist!
			length2++;
			if (length2 > length2max)
			{
				length2 = length2max;
				return;
			}
			myDistanceLuft += fRaster * Mathf.Tan(myRampenmarkierung.transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
			if (ToggleTransparent.isOn)
			{
				float length = Mathf.Sqrt(myDistanceLuft * myDistanceLuft + length2 * length2 * fRaster * fRaster);
				myRampenmarkierung2.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-length / 2f, 0, 0);
			}
			else
			{
				myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
				myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
			}
			if (tLaenge == null)
			{
				GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
				tLaenge = myGameLaenge.GetComponent<Text>();
			}
			tLaenge.text = length2.ToString();
		}
	}
	private void OnButtonLaengeLuftMinusPressed()
	{
		// Shortens an in-air run by one cell, down to 1, lowering the height by the same per-cell
		// rise.
		length2--;
		if (length2 < 1)
		{
			length2 = 1;
			return;
		}
		myDistanceLuft -= fRaster * Mathf.Tan(myRampenmarkierung.transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
		if (ToggleTransparent.isOn)
		{
			float length = Mathf.Sqrt(myDistanceLuft * myDistanceLuft + length2 * length2 * fRaster * fRaster);
			myRampenmarkierung2.transform.localScale = new Vector3(length, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
			myRampenmarkierung2.transform.localPosition = new Vector3(-length / 2f, 0, 0);
		}
		else
		{
			myRampenmarkierung2.transform.localScale = new Vector3(length2 * fRaster, myRampenmarkierung2.transform.localScale.y, myRampenmarkierung2.transform.localScale.z);
			myRampenmarkierung2.transform.localPosition = new Vector3(-(length2 * fRaster / 2f), 0, 0);
		}
		if (tLaenge == null)
		{
			GameObject myGameLaenge = myMenueTreppe.transform.Find("VerschiebbarerBereich/GruppeAnzeigen/Laenge/InputField/Placeholder").gameObject;
			tLaenge = myGameLaenge.GetComponent<Text>();
		}
		tLaenge.text = length2.ToString();
	}

	// Check, ob frei
	// 0 => OK
	// 1 => Boden nicht gefunden
	// 2 => Boden an hinterer Stelle nicht gefunden
	private int CheckLichte(bool bTreppe)
	{
		// Probes clearance by sweeping a thin box along the tilted marker; the box is Lichtraum, 5
		// fRaster tall and 98% of the opening width. Hits closer than 0.2 and on the camera are
		// ignored, and the nearest remaining hit is kept. With more than 127 hits, the sweep is
		// repeated just short of the nearest one. BodenGefunden then decides whether that hit is a
		// floor.
		float length = 0f;
		rotationRampenmarkierungSave = myRampenmarkierung.transform.rotation;
		GameObject myLichtraum = myRampenmarkierung.transform.Find("Lichtraum").gameObject;
		myLichtraum.transform.localScale = new Vector3(0.01f, 5f * fRaster, (myMeshWidth + xBreite) * fRaster * 0.98f);
		myLichtraum.transform.localPosition = Vector3.zero;
		myLichtraum.SetActive(true);
		// dx places the box so its upper edge follows the tilted marker, using the offset (dx·sin
		// a, dx·cos a). For example, fRaster 2 gives dx 4.8, which at 60° is (4.16, 2.4).
		float dx = myLichtraum.transform.localScale.y / 2f - 0.1f * fRaster;
		Rigidbody myRigidbodyUebung = myLichtraum.GetComponent<Rigidbody>();
		RaycastHit[] hitUebung;
		int returnWert = 0;
		// Runs that must end on ground are probed first at the steepest angle, which gives the
		// shortest run.
		if (!bLuftTreppe)
		{
			// Im schlimmsten Fall ist die Rampe kürzer als geplant, bei der kleinsten Neigung nach oben
			myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, maxNeigung);
			// Kopie erstellen, die nach unten geklappt wird 
			myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
			// ... und nach unten verschieben, weil die Neigung gegen den Uhrzeigersinn (im betrachteten Faller) an der oberen Kante verläuft
			myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(maxNeigung * Mathf.Deg2Rad), dx * Mathf.Cos(maxNeigung * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
		}
		hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
		gameGefunden = null;
		float fDistanceAct = 10000f;
		for (int i = 0; i < hitUebung.Length; i++)
		{
			if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
			{
				continue;
			}
			// Hit mit der Fußbodenplatte sollen nicht beachtet werden
			if (hitUebung[i].distance < 0.2f)
			{
				continue;
			}
			if (hitUebung[i].distance < fDistanceAct)
			{
				fDistanceAct = hitUebung[i].distance;
				gameGefunden = hitUebung[i].collider.gameObject;
				myDistanceGefunden = fDistanceAct;
			}
		}
		// Fails, wenn es zu viele Treffer sind
		if (hitUebung.Length > 127)
		{
			hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
			gameGefunden = null;
			for (int i = 0; i < hitUebung.Length; i++)
			{
				if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
				{
					continue;
				}
				// Hit mit der Fußbodenplatte sollen nicht beachtet werden
				if (hitUebung[i].distance < 0.2f)
				{
					continue;
				}
				if (hitUebung[i].distance < fDistanceAct)
				{
					fDistanceAct = hitUebung[i].distance;
					gameGefunden = hitUebung[i].collider.gameObject;
					myDistanceGefunden = fDistanceAct;
				}
			}
		}

		// Rampe nach oben verschieben und nach hinten drehen
		// 1. Fall Bodengerade treffen, passt schon
		// 2. Fall Boden (schief) treffen, dann Treffer bestimmen und auf Achse des Lichtraumes kommen
		// 3. Wand getroffen, dann weiter drehen
		if (bLuftTreppe)
		{
			if (gameGefunden == myBauplatteU)
			{
				returnWert = 1;
			}
			else
			{
				if (myDistanceGefunden >= myRampenmarkierung2.transform.localScale.x)
				{
				length = myRampenmarkierung2.transform.localScale.x;
				}
				else
				{
					length = myDistanceGefunden;
				}
				myDistanceTreppe = length * Mathf.Sin(myRampenmarkierung2.transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
				myDistanceTreppe -= (myDistanceTreppe % fRaster);
				length *= Mathf.Cos(myRampenmarkierung2.transform.rotation.eulerAngles.z * Mathf.Deg2Rad);
				if (!bTreppe)
				{
					myNeigungRampe = rasterRampe(length, myDistanceTreppe, true);
					myNeigungKorr = myNeigungRampe;
				}
				else
				{
					myNeigungTreppe = rasterTreppe(length, myDistanceTreppe, myNeigungRampe, false);
					myLaengeTreppe = length;
				}
				returnWert = 0;
			}
		}
		else
		{
			// At maxNeigung, a floor hit gives height dist · sin and run dist · cos; for example,
			// 10 at 60° gives 8.66 and 5. A non-floor hit fails with 1.
			if (BodenGefunden(maxNeigung))
			{
				gameGefunden = null;
				myDistanceMaxNeigung = myDistanceGefunden * Mathf.Sin(maxNeigung * Mathf.Deg2Rad);
				length = myDistanceGefunden * Mathf.Cos(maxNeigung * Mathf.Deg2Rad);
				myDistanceTreppe = myDistanceMaxNeigung;
			}
			if (gameGefunden != null)
			{
				myInactiveScript.MessageBox("Kein Boden gefunden, ggf. Loch für Treppe/Rampe verlängern oder \"Treppenende in Luft\" setzen");
				if (batch == true)
				{
					myBatchScript.setAbbruch();
				}
				returnWert = 1;
			}
			else
			{
				// The max-angle result is snapped to the grid, and the probe is repeated at that
				// snapped angle, this time rounding height and run to whole units.
				if (!bTreppe)
				{
					myNeigungRampeMaxRaster = rasterRampe(length, myDistanceMaxNeigung, false);
				}
				else
				{
					myNeigungTreppeMax = rasterTreppe(length, myDistanceMaxNeigung, maxNeigung, false);
				}
				// "Korrektur" des Lichtraumes
				myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungKorr);
				myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
				myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad), dx * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
				hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
				fDistanceAct = 10000f;
				myDistanceGefunden = 0f;
				gameGefunden = null;
				for (int i = 0; i < hitUebung.Length; i++)
				{
					if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
					{
						continue;
					}
					// Hit mit der Fußbodenplatte sollen nicht beachtet werden
					if (hitUebung[i].distance < 0.2f)
					{
						continue;
					}
					if (hitUebung[i].distance < fDistanceAct)
					{
						fDistanceAct = hitUebung[i].distance;
						gameGefunden = hitUebung[i].collider.gameObject;
						myDistanceGefunden = fDistanceAct;
					}
				}
				// Fails, wenn es zu viele Treffer sind
				if (hitUebung.Length > 127)
				{
					hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
					myDistanceGefunden = 0f;
					gameGefunden = null;
					for (int i = 0; i < hitUebung.Length; i++)
					{
						if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
						{
							continue;
						}
						// Hit mit der Fußbodenplatte sollen nicht beachtet werden
						if (hitUebung[i].distance < 0.2f)
						{
							continue;
						}
						if (hitUebung[i].distance < fDistanceAct)
						{
							fDistanceAct = hitUebung[i].distance;
							gameGefunden = hitUebung[i].collider.gameObject;
							myDistanceGefunden = fDistanceAct;
						}
					}
				}
				if (BodenGefunden(myNeigungKorr))
				{
					gameGefunden = null;
					myDistanceMaxNeigung = myDistanceGefunden * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad);
					myDistanceMaxNeigung = rasterWert(myDistanceMaxNeigung);
					length = myDistanceGefunden * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad);
					length = rasterWert(length);
					myDistanceTreppe = myDistanceMaxNeigung;
				}
				if (gameGefunden != null && !bLuftTreppe)
				{
					myInactiveScript.MessageBox("KeinBoden gefunden, ggf. Loch für Treppe/Rampe verlängern oder \"Treppenende in Luft\" setzen");
					returnWert = 1;
				}
			}
			// Ggf. mit kleinerer Neigung
			if (returnWert == 0)
			{
				// Korrektur
				myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungRampe);
				myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
				myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(myNeigungRampe * Mathf.Deg2Rad), dx * Mathf.Cos(myNeigungRampe * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
				hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
				fDistanceAct = 10000f;
				myDistanceGefunden = 0f;
				gameGefunden = null;
				for (int i = 0; i < hitUebung.Length; i++)
				{
					if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
					{
						continue;
					}
					// Hit mit der Fußbodenplatte sollen nicht beachtet werden
					if (hitUebung[i].distance < 0.2f)
					{
						continue;
					}
					if (hitUebung[i].distance < fDistanceAct)
					{
						fDistanceAct = hitUebung[i].distance;
						gameGefunden = hitUebung[i].collider.gameObject;
						myDistanceGefunden = fDistanceAct;
					}
				}
				// Fails, wenn es zu viele Treffer sind
				if (hitUebung.Length > 127)
				{
					hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
					fDistanceAct = 10000f;
					myDistanceGefunden = 0f;
					gameGefunden = null;
					for (int i = 0; i < hitUebung.Length; i++)
					{
						if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
						{
							continue;
						}
						// Hit mit der Fußbodenplatte sollen nicht beachtet werden
						if (hitUebung[i].distance < 0.2f)
						{
							continue;
						}
						if (hitUebung[i].distance < fDistanceAct)
						{
							fDistanceAct = hitUebung[i].distance;
							gameGefunden = hitUebung[i].collider.gameObject;
							myDistanceGefunden = fDistanceAct;
						}
					}
				}
				if (BodenGefunden(myNeigungKorr))
				{
					gameGefunden = null;
					myDistanceTreppe = myDistanceGefunden * Mathf.Sin(myNeigungRampe * Mathf.Deg2Rad);
					length = myDistanceGefunden * Mathf.Cos(myNeigungRampe * Mathf.Deg2Rad);
					myDistanceTreppe = rasterWert(myDistanceTreppe);

				}
				else
				{
					length = length2 * fRaster;
				}
				bool bVorne = true;
				if (myNeigungRampe > 58f)
				{
					bVorne = false;
				}
				if (!bTreppe)
				{
					myNeigungRampe = rasterRampe(length, myDistanceTreppe, bVorne);
					myNeigungKorr = myNeigungRampe;
				}
				else
				{
					myNeigungTreppe = rasterTreppe(length, myDistanceTreppe, myNeigungRampe, bVorne);
					myNeigungKorr = myNeigungTreppe;
				}
				// The snapped angle is probed once more, since snapping can move the end of the
				// run off the floor.
				if (gameGefunden == null)
				{
					// Korrektur
					myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungKorr);
					myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
					myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad), dx * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
					hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
					fDistanceAct = 10000f;
					myDistanceGefunden = 0f;
					gameGefunden = null;
					for (int i = 0; i < hitUebung.Length; i++)
					{
						if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
						{
							continue;
						}
						// Hit mit der Fußbodenplatte sollen nicht beachtet werden
						if (hitUebung[i].distance < 0.2f)
						{
							continue;
						}
						if (hitUebung[i].distance < fDistanceAct)
						{
							fDistanceAct = hitUebung[i].distance;
							gameGefunden = hitUebung[i].collider.gameObject;
							myDistanceGefunden = fDistanceAct;
						}
					}
					// Fails, wenn es zu viele Treffer sind
					if (hitUebung.Length > 127)
					{
						hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
						myDistanceGefunden = 0f;
						gameGefunden = null;
						for (int i = 0; i < hitUebung.Length; i++)
						{
							if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
							{
								continue;
							}
							// Hit mit der Fußbodenplatte sollen nicht beachtet werden
							if (hitUebung[i].distance < 0.2f)
							{
								continue;
							}
							if (hitUebung[i].distance < fDistanceAct)
							{
								fDistanceAct = hitUebung[i].distance;
								gameGefunden = hitUebung[i].collider.gameObject;
								myDistanceGefunden = fDistanceAct;
							}
						}
					}
					// Bei der letzten Änderung wurde der Boden evtl, nicht mehr gefunden
					if (BodenGefunden(myNeigungKorr))
					{
						gameGefunden = null;
						myDistanceTreppe = myDistanceGefunden * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad);
						length = myDistanceGefunden * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad);
						myLaengeTreppe = length;

						myDistanceTreppe = rasterWert(myDistanceTreppe);
					}
				}
				if (bDebug)
				{
					return 0;
				}
				// With still no floor, the angle is raised in 5° steps from myNeigungKorr toward
				// the max angle myNK, for at most 1000 tries. A floor that is found is snapped and
				// probed again; if it is still a floor, 2 is returned with the new angle. The last
				// step is clamped to exactly myNK.
				if (gameGefunden != null)
				{
					float myNK;
					if (bTreppe)
					{
						myNK = myNeigungTreppeMax;
					}
					else
					{
						myNK = myNeigungRampeMaxRaster;
					}
					// Workaround, bei einigen Einstellungen wird maxNeigung nicht zum Ende gerechnet. Je kleiner maxNeigung, desto schlimmer. Solange versucht wird, bis die Neigung dicht an 45 Grad ist
					myNeigungKorr = myNeigungKorr + 5f;
					returnWert = 1;
					for (int i4 = 0; myNeigungKorr < myNK && i4 < 1000; i4++)
					{
						// Abstände ermitteln
						myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungKorr);
						myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
						myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad), dx * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
						hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
						fDistanceAct = 10000f;
						myDistanceGefunden = 0f;
						gameGefunden = null;
						for (int i = 0; i < hitUebung.Length; i++)
						{
							if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
							{
								continue;
							}
							// Hit mit der Fußbodenplatte sollen nicht beachtet werden
							if (hitUebung[i].distance < 0.2f)
							{
								continue;
							}
							if (hitUebung[i].distance < fDistanceAct)
							{
								fDistanceAct = hitUebung[i].distance;
								gameGefunden = hitUebung[i].collider.gameObject;
								myDistanceGefunden = fDistanceAct;
							}
						}
						// Fails, wenn es zu viele Treffer sind
						if (hitUebung.Length > 127)
						{
							hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
							myDistanceGefunden = 0f;
							gameGefunden = null;
							for (int i = 0; i < hitUebung.Length; i++)
							{
								if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
								{
									continue;
								}
								// Hit mit der Fußbodenplatte sollen nicht beachtet werden
								if (hitUebung[i].distance < 0.2f)
								{
									continue;
								}
								if (hitUebung[i].distance < fDistanceAct)
								{
									fDistanceAct = hitUebung[i].distance;
									gameGefunden = hitUebung[i].collider.gameObject;
									myDistanceGefunden = fDistanceAct;
								}
							}
						}
						if (BodenGefunden(myNeigungKorr))
						{
							gameGefunden = null;
							myDistanceTreppe = myDistanceGefunden * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad);
							length = myDistanceGefunden * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad);
							myDistanceTreppe = rasterWert(myDistanceTreppe);
							bVorne = true;
							if (myNeigungKorr > 58f)
							{
								bVorne = false;
							}
							if (!bTreppe)
							{
								myNeigungRampe = rasterRampe(length, myDistanceTreppe, bVorne);
								myNeigungKorr = myNeigungRampe;
							}
							else
							{
								myNeigungTreppe = rasterTreppe(length, myDistanceTreppe, myNeigungRampe, bVorne);
								myNeigungKorr = myNeigungTreppe;
							}

							// Korrektur
							myRampenmarkierung.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, myNeigungKorr);
							myLichtraum.transform.rotation = Quaternion.Euler(myRampenmarkierung.transform.rotation.eulerAngles.x, myRampenmarkierung.transform.rotation.eulerAngles.y, 0);
							myLichtraum.transform.localPosition = new Vector3(dx * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad), dx * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad), myLichtraum.transform.localPosition.z);
							hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, 1000f);
							fDistanceAct = 10000f;
							myDistanceGefunden = 0f;
							gameGefunden = null;
							for (int i = 0; i < hitUebung.Length; i++)
							{
								if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
								{
									continue;
								}
								// Hit mit der Fußbodenplatte sollen nicht beachtet werden
								if (hitUebung[i].distance < 0.2f)
								{
									continue;
								}
								if (hitUebung[i].distance < fDistanceAct)
								{
									fDistanceAct = hitUebung[i].distance;
									gameGefunden = hitUebung[i].collider.gameObject;
									myDistanceGefunden = fDistanceAct;
								}
							}
							// Fails, wenn es zu viele Treffer sind
							if (hitUebung.Length > 127)
							{
								hitUebung = myRigidbodyUebung.SweepTestAll(-myRampenmarkierung.transform.right, myDistanceGefunden - 0.1f);
								myDistanceGefunden = 0f;
								gameGefunden = null;
								for (int i = 0; i < hitUebung.Length; i++)
								{
									if (hitUebung[i].collider.gameObject.name == "Stillstandskamera")
									{
										continue;
									}
									// Hit mit der Fußbodenplatte sollen nicht beachtet werden
									if (hitUebung[i].distance < 0.2f)
									{
										continue;
									}
									if (hitUebung[i].distance < fDistanceAct)
									{
										fDistanceAct = hitUebung[i].distance;
										gameGefunden = hitUebung[i].collider.gameObject;
										myDistanceGefunden = fDistanceAct;
									}
								}
							}
							if (BodenGefunden(myNeigungKorr))
							{
								gameGefunden = null;
								myDistanceTreppe = myDistanceGefunden * Mathf.Sin(myNeigungKorr * Mathf.Deg2Rad);
								length = myDistanceGefunden * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad);
								myLaengeTreppe = length;
								myDistanceTreppe = rasterWert(myDistanceTreppe);
								returnWert = 2;
								break;
							}
						}
						if ((myNeigungKorr + 5f) > myNK && myNeigungKorr < (myNK - 0.1f))
						{
							myNeigungKorr = myNK;
						}
						myNeigungKorr = myNeigungKorr + 5f;
					}

					// Bei/vor Fehlern myDistanceTreppe nachkorrigieren, weil sonst vorne wieder total für die Fracke
					if (myNeigungKorr > myNK)
					{
						myNeigungKorr = myNK;
						myDistanceTreppe = myDistanceMaxNeigung;
						length = myDistanceGefunden * Mathf.Cos(myNeigungKorr * Mathf.Deg2Rad);
						myLaengeTreppe = length;
						returnWert = 2;
					}
				}
			}
		}

		// Restores the marker rotation and hides the probe box. The bDebug exit returns before
		// this point and leaves both as they are.
		myRampenmarkierung.transform.rotation = rotationRampenmarkierungSave;
		myLichtraum.SetActive(false);

		return returnWert;
	}

	/// <summary>
	/// Counts a hit as floor only when it is tagged Bauplatte or named Bauplatte1 or Terrain, and
	/// the plate's centre lies above the hit's top plus half the plate thickness. A hit at the
	/// plate's own level or above therefore fails.
	/// </summary>
	private bool BodenGefunden(float aktNeigung)
	{
		if (gameGefunden == null)
		{
			return false;
		}
		if (gameGefunden.tag == "Bauplatte" || gameGefunden.name == "Bauplatte1" || gameGefunden.name == "Terrain")
		{
			if (myBauplatteU.transform.position.y > (gameGefunden.transform.position.y + gameGefunden.transform.localScale.y / 2f + myBauplatteU.transform.localScale.y / 2f))
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Rounds the run to whole fRaster and returns atan(height / run) in degrees, also storing it
	/// in myNeigungRampe and myNeigungKorr. bVorne false rounds up unless the remainder is within
	/// 1%; true rounds down unless the remainder is above 99%. For run 7.3 with fRaster 2, rounding
	/// up gives 8 and rounding down gives 6. A run rounded to 0 gives infinity and 90°.
	/// </summary>
	private float rasterRampe(float myLengthRampe, float distanceBoden, bool bVorne)
	{
		float rest;
		rest = myLengthRampe % fRaster;
		if (!bVorne)
		{
			if (rest > 0.01f * fRaster)
			{
				myLengthRampe -= (rest - fRaster);
			}
			else
			{
				myLengthRampe -= rest;
			}
		}
		else
		{
			rest = myLengthRampe % fRaster;
			if (rest > 0.99f * fRaster)
			{
				myLengthRampe -= (rest - fRaster);
			}
			else
			{
				myLengthRampe -= rest;
			}
		}
		myNeigungRampe = Mathf.Atan(distanceBoden / myLengthRampe) * Mathf.Rad2Deg;
		myNeigungKorr = myNeigungRampe;
		return myNeigungRampe;
	}
	/// <summary>
	/// Applies the same grid rounding for stairs, storing the resulting angle in myNeigungTreppe
	/// and myNeigungKorr.
	/// </summary>
	private float rasterTreppe(float myLengthTreppe, float distanceBoden, float neigungAnfang, bool bVorne)
	{
		float rest;
		float myStufenLaenge = 0f;

		myStufenLaenge = myLengthTreppe;
		rest = myStufenLaenge % fRaster;
		if (!bVorne)
		{
			if (rest > 0.01f * fRaster)
			{
				myStufenLaenge -= (rest - fRaster);
			}
			else
			{
				myStufenLaenge -= rest;
			}
		}
		else
		{
			if (rest > 0.99f * fRaster)
			{
				myStufenLaenge -= (rest - fRaster);
			}
			else
			{
				myStufenLaenge -= rest;
			}
		}
		myNeigungTreppe = Mathf.Atan(distanceBoden / myStufenLaenge) * Mathf.Rad2Deg;
		myNeigungKorr = myNeigungTreppe;
		return myNeigungTreppe;
	}
	/// <summary>
	/// Rounds to the nearest whole unit, not to fRaster, and halves go toward zero. Examples: 3.7 →
	/// 4, 3.5 → 3, −2.7 → −3, −2.3 → −2, −2.5 → −2.
	/// </summary>
	private float rasterWert(float myWert)
	{
		float rest;
		rest = myWert % 1f;
		if (rest > 0)
		{
			if (rest > 0.5f)
			{
				myWert = myWert + 1 - rest;
			}
			else
			{
				myWert -= rest;
			}
		}
		else
		{
			if (rest < (-0.5f))
			{
				myWert = myWert - 1 - rest;
			}
			else
			{
				myWert -= rest;
			}
		}
		return myWert;
	}

	/// <summary>
	/// Starts painting: the camera stops looking around, malen is initialised, and the coroutine
	/// waits for a click.
	/// </summary>
	private void MaleStufen()
	{
		bAbbruchMalen = false;
		myMalen = gameObject.GetComponent<malen>();

		myStillstandskamera.lookStop();
		myMalen.mInitialize();
		StartCoroutine(MaleStufenFortsetzen());
	}
	/// <summary>
	/// Polls every 0.5 s, up to 200 times (about 100 s). On a click, every child of
	/// Treppenteile/Stufen is painted and painting stops. BeendeMalen ends the wait early through
	/// bAbbruchMalen.
	/// </summary>
	IEnumerator MaleStufenFortsetzen()
	{
		int iMax = 200;
		GameObject myStufenDir = gameObject.transform.Find("Treppenteile/Stufen").gameObject;

		GameObject myStufe = null;
		for (int i = 0; i < iMax; ++i)
		{
			if (bAbbruchMalen)
			{
				break;
			}
			if (myMalen.getClicked())
			{
				for (int j = 0; j < myStufenDir.transform.childCount; j++)
				{
					myStufe = myStufenDir.transform.GetChild(j).gameObject;
					myMalen.mMalenDirekt(myStufe, batch);
				}
				myMalen.mStop();
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}
		yield return 0;
	}
	private void BeendeMalen()
	{
		bAbbruchMalen = true;
		myMalen.mStop();
	}

	/// <summary>
	/// Alternates between two actions. The first call rebinds the scripts, re-enables the component
	/// and shows the edit submenu; the next call removes it again.
	/// </summary>
	public void fortsetzen(GameObject myEmpty)
	{
		if (bToggleFortsetzen)
		{
			UntermenueBauplatteBearbeitenAushaengen();
			bToggleFortsetzen = false;
		}
		else
		{
			GameObject myGameObject = GameObject.Find("InaktivierbareObjekte");
			myInactiveScript = myGameObject.GetComponent<Inaktiv>();
			myBatchScript = myGameObject.GetComponent<Batch>();
			bCallback = false;
			GameObject myStill = GameObject.Find("Stillstandskamera");
			myStillstandskamera = myStillstandskamera.GetComponent<DalvoZo>();

			myStillstandskamera.getAuswahl(ref myAuswahl);
			bAusgewaehlt = true;

			myMatScript = myEmpty.GetComponent<MatScript>();
			matAlt = myMatScript.getMatAct();

			enabled = true; // Monitoring der Button-Events wieder herstellen
			UntermenueBauplatteBearbeitenEinhaengen();
			bToggleFortsetzen = true;
		}
	}
	/// <summary>
	/// Places the submenu relative to the MenueBauen buttons (200 left, 180 down). Only the
	/// step-selection button stays usable, and it gets the listener.
	/// </summary>
	public void UntermenueBauplatteBearbeitenEinhaengen()
	{
		myMenueBauplatteBearbeiten = myInactiveScript.GetObject("UntermenueBauplatteBearbeiten");
		myInactiveScript.activate("UntermenueBauplatteBearbeiten");
		GameObject myMenue = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich").gameObject;


		GameObject myGameBauen = myInactiveScript.GetObject("MenueBauen");
		myMenue.transform.position = myGameBauen.transform.Find("Verschiebebereich/ButtonBauplatte").gameObject.transform.localPosition - Vector3.up * 180 - Vector3.right * 200;
		StartCoroutine(myStillstandskamera.setPos(myMenue, myGameBauen.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position - Vector3.up * 180 - Vector3.right * 200));
		Text myTextObjektacta = myMenue.transform.Find("Objekttext").GetComponent<Text>();
		myTextObjektacta.text = gameObject.name;

		GameObject myButtonMenueO = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMenue").gameObject;
		myButtonMenue = myButtonMenueO.GetComponent<Button>();
		myButtonMenue.interactable = false;

		GameObject myButtonTreppeNeuO = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeNeu").gameObject;
		myButtonTreppeNeu = myButtonTreppeNeuO.GetComponent<Button>();
		myButtonTreppeNeu.interactable = false;
		GameObject myButtonTreppeAuswaehlenO = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTreppeAuswaehlen").gameObject;
		myButtonTreppeAuswaehlen = myButtonTreppeAuswaehlenO.GetComponent<Button>();
		myButtonTreppeAuswaehlen.onClick.AddListener(OnButtonTreppeAuswaehlenPressed);
		myButtonTreppeAuswaehlen.interactable = true;
		GameObject myButtonTeilLoeschenO = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonTeilLoeschen").gameObject;
		myButtonTeilLoeschen = myButtonTeilLoeschenO.GetComponent<Button>();

		myButtonTeilLoeschen.interactable = false;
		GameObject myButtonContainerLoeschenO = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonContainerLoeschen").gameObject;
		myButtonContainerLoeschen = myButtonContainerLoeschenO.GetComponent<Button>();
		myButtonContainerLoeschen.interactable = false;
	}
	/// <summary>
	/// Does nothing when the submenu has already been removed; otherwise it drops the listener and
	/// hides the submenu.
	/// </summary>
	public void UntermenueBauplatteBearbeitenAushaengen()
	{
		if (myMenueBauplatteBearbeiten == null)
		{
			return;
		}
		myButtonTreppeAuswaehlen.onClick.RemoveAllListeners();
		myInactiveScript.deActivate("UntermenueBauplatteBearbeiten");
		myMenueBauplatteBearbeiten = null;
	}

	/// <summary>
	/// State of the edit submenu, filled by UntermenueBauplatteBearbeitenEinhaengen and cleared
	/// when it is removed.
	/// </summary>
	private GameObject myMenueBauplatteBearbeiten = null;

	private Button myButtonMenue = null;
	private Button myButtonTreppeNeu = null;
	private Button myButtonTreppeAuswaehlen = null;
	private Button myButtonTeilLoeschen = null;
	private Button myButtonContainerLoeschen = null;
	private bool bMenueToggle = false;
	private bool bTreppeAusgewaehlt = false;

	/// <summary>
	/// Gates OnGUI. It is true by default and set again by fortsetzen.
	/// </summary>
	private bool bAusgewaehlt = true;
	/// <summary>
	/// Setting the gap also resets myDistanceLuft, so an in-air run restarts at full height.
	/// </summary>
	public float MyDistanceBoden
	{
		get { return myDistanceBoden; }
		set
		{
			myDistanceBoden = value;
			myDistanceLuft = value;
		}
	}

	/// <summary>
	/// Grid size in world units for all cell counts. Batch replay may overwrite it with the
	/// recorded Raster value.
	/// </summary>
	public float fRaster = 2f; // Bauplattenfläche für Montage von Hausteilen in Rastern (Hausteile und Quader)
	// Eventhandler Bauen

	public void OnButtonTreppeAuswaehlenPressed()
	{
		if (!bTreppeAusgewaehlt)
		{
			bTreppeAusgewaehlt = true;

			Ray ray = new Ray();
			GameObject myL = myStillstandskamera.getTransform();
			Transform tLook = myL.transform;
			ray.origin = tLook.position;
			ray.direction = tLook.forward;
			Destroy(myL);

			myListTag = new List<string>();
			myListTag.Add("Treppe");

			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, 10000.0f))
			{
				myAuswahl.myPosition = hit.collider.transform.position;
				myAuswahl.durchmesser = 100f;
				myAuswahl.AuswaehlenWeiter(hit.collider.gameObject, myListTag);
			}

			GameObject myGO = null;
			myStillstandskamera.getEmpty2(ref myGO);
			myGO = hit.collider != null ? hit.collider.gameObject : null;
			if (myGO == null || myGO.tag != "Treppe")
			{
				myInactiveScript.MessageBox("Kein Treppenteil ausgewählt!");
				bTreppeAusgewaehlt = false;
				return;
			}

			MaleStufen();

			bTreppeAusgewaehlt = false;
		}
		else
		{
			BeendeMalen();
			bTreppeAusgewaehlt = false;
		}
	}

	public void BatchChange(bool bChan)
	{
		myBatchScript.stepEnd();
	}
	/// <summary>
	/// Waits for the end of the frame so the UI layout has positions, then places the menu 158
	/// right and 236 down from myButtonTreppeNeuO.
	/// </summary>
	private IEnumerator setPos()
	{
		yield return new WaitForEndOfFrame();
		RectTransform myRectTransform = myMenueTreppe.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
		RectTransform myRectBearbeiten = myButtonTreppeNeuO.GetComponent<RectTransform>();
		myRectTransform.position = myRectBearbeiten.position + 158F * Vector3.right - 236F * Vector3.up;
	}
}
