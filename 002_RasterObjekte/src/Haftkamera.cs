/*
 * Runs a camera that follows whatever object the DalvoZo standstill camera is currently looking
 * at, and a menu to steer it. Start takes over from the standstill camera by locking its controls.
 * Every FixedUpdate re-reads that camera's look object, places this camera at a horizontal
 * distance equal to its height above the target, and eases that distance toward fAbstand. Keys in
 * Update and the menu's buttons and sliders call the same handlers, which change the distance,
 * step the camera sideways, push the target, or turn the view, which stops the automatic aiming
 * until Space or the fix button restores it. Finishing either calls the stored return delegate or
 * hands control back to the standstill camera.
 */
using UnityEngine;
using UnityEngine.UI;
using static ObjektBedienung;

public class Haftkamera : MonoBehaviour
{
    private Inaktiv myInactiveScript;
    private DalvoZo myStillstandskamera;
    /// <summary>
    /// myObjectToFollowAlt holds the target of the previous tick, so FixedUpdate can tell when the
    /// target switches and restart the distance ramp.
    /// </summary>
    private GameObject myObjectToFollow, myObjectToFollowAlt;
    private GameObject mySpotLight;
    /// <summary>
    /// Number of extra fixed ticks between two one-unit distance steps: with 10, fAbstandAct
    /// changes by 1 every 11th tick, so going from 5 to 50 takes 45 * 11 = 495 ticks.
    /// </summary>
    public int iUntersetzung = 10;
    /// <summary>
    /// Target distance that fAbstandAct is eased toward; the forward button never lowers it below
    /// 15, and both distance buttons leave it a whole number.
    /// </summary>
    public float fAbstand = 50f; // For horizontal distance
    public float fAbstandAnfang = 5f; // For horizontal distance
    /// <summary>
    /// Scale of the sideways push; it is multiplied by the target's mass and by fGroesse before
    /// being applied.
    /// </summary>
    public float fForce = 50f;
    /// <summary>
    /// Step size for distance changes and sideways camera steps, also multiplied by fGroesse.
    /// </summary>
    public float fInkrementPos = 5f;
    /// <summary>
    /// Distance actually used for placement; it starts at fAbstandAnfang and moves one unit at a
    /// time toward fAbstand.
    /// </summary>
    private float fAbstandAct;
    /// <summary>
    /// Tick counter for the ramp; it runs from 0 to iUntersetzung and resets when a step is taken.
    /// </summary>
    private int iUntersetzungAct;
    /// <summary>
    /// Set by either slider so FixedUpdate keeps the turned view instead of re-aiming at the
    /// target; only OnButtonZielFixierenPressed clears it.
    /// </summary>
    private bool bSperreLook = false; // keine Fortschreibung von LookAt

    /// <summary>
    /// Null while the menu is closed; MenueHaftkameraStarten checks it so listeners are not wired
    /// twice.
    /// </summary>
    private GameObject myMenueHaftkamera = null;
    private Button myButtonMenueSchliessen = null;
    private Button myButtonFertig = null;
    private Button myButtonVor = null;
    private Button myButtonZurueck = null;
    private Button myButtonRechts = null;
    private Button myButtonLinks = null;
    private Button myButtonDrehenRechts = null;
    private Button myButtonDrehenLinks = null;
    private Slider mySliderHorizontal = null;
    private Slider mySliderVertikal = null;
    private Button myButtonZielFixieren = null;
    private Slider mySliderGroesse = null;
    /// <summary>
    /// MenueHaftkameraLoeschen does not reset this field, so its being null marks the very first
    /// opening, when myPosVB is captured.
    /// </summary>
    private RectTransform myRectVB;
    private Vector3 myPosVB; // the menu's place before its first shift
    /// <summary>
    /// Cyan means no frame colour is stored; any other value is the frame's own colour, held while
    /// the frame is shown white.
    /// </summary>
    private Color myColoralt = Color.cyan;
    private Image myRahmen;
    /// <summary>
    /// Delegate called on finishing instead of the built-in return to the standstill camera; null
    /// selects the built-in path.
    /// </summary>
    private rueckSprungHaftkamera myRuecksprung = null;
    public float fGroesse = 1; // dient der Skalierung der Bewegungen
    /// <summary>
    /// Helper object the vertical slider aims at; created on demand and destroyed when the menu
    /// closes.
    /// </summary>
    private GameObject myGame=null;

    // Start is called before the first frame update
    void Start() {
        GameObject go = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = go.GetComponent<Inaktiv>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.
                                              GetComponent<DalvoZo>();
        // Locks the standstill camera's controls so only this camera's input acts, then takes that
        // camera's current look object as the first target.
        myStillstandskamera.SperreBedienung();
        myObjectToFollow = myStillstandskamera.getLookObj();
        myObjectToFollowAlt = myObjectToFollow;
        iUntersetzungAct = 0;
        fAbstandAct = fAbstandAnfang; // Let's start with something larger for the beginning effect
        // The first child is the spotlight that Update switches with the standstill camera's
        // brightness.
        mySpotLight = transform.GetChild(0).gameObject;
  }

    // Start runs only on the first activation; each later one locks the standstill camera here.
    void OnEnable() {
        if (myStillstandskamera != null) myStillstandskamera.SperreBedienung();
    }

    // Note: FixedUpdate is called on all compatible systems, regardless of frame speed
    void FixedUpdate() {
        // The target is read again on every tick, so choosing a new object on the standstill
        // camera switches the target and restarts the distance ramp from fAbstandAnfang.
        myObjectToFollow = myStillstandskamera.getLookObj();
        if (myObjectToFollow != myObjectToFollowAlt) fAbstandAct = fAbstandAnfang; // Let's start with something larger for the beginning effect
        // With no target left, the camera finishes as if Fertig were pressed; clearing the
        // previous target first means any later target counts as new.
        if (myObjectToFollow == null) {
            myObjectToFollowAlt = null;
            OnButtonFertigPressed();
            return;
        }
        // The placement below keeps only the horizontal direction from target to camera and adds
        // one unit up before scaling. The camera therefore sits fAbstandAct away horizontally and
        // fAbstandAct above the target, looking down at 45 degrees; for example, 50 gives a
        // straight-line distance of about 70.7. If the camera is exactly above the target, the
        // horizontal direction is zero and the camera ends up exactly fAbstandAct above it.
        myObjectToFollowAlt = myObjectToFollow;
        // Calculate the current position relative to the object's center
        Vector3 relativeCameraPos = transform.position - myObjectToFollow.transform.position;
        // Remove the y-component to keep horizontal distance constant
        relativeCameraPos -= relativeCameraPos.y * Vector3.up;
        // Normalize and scale by desired distance, adding vertical offset
        transform.position = (relativeCameraPos.normalized + Vector3.up) * fAbstandAct + myObjectToFollow.transform.position;
        // Optional: Maintain screen position by updating camera direction
        if (bSperreLook == false) transform.LookAt(myObjectToFollow.transform); // keep object in screen
        // Eases the distance one unit after every iUntersetzung + 1 ticks, in whichever direction
        // closes the gap to fAbstand.
        if (fAbstand != fAbstandAct) {
            if (fAbstandAct < fAbstand) {
                if (iUntersetzungAct < iUntersetzung) { iUntersetzungAct++; }
                else { iUntersetzungAct = 0; fAbstandAct++; }
            } else {
                if (iUntersetzungAct < iUntersetzung) { iUntersetzungAct++; }
                else { iUntersetzungAct = 0; fAbstandAct--; }
            }
        } 
    }

    // Key presses are read once per frame (in FixedUpdate a press could be missed or counted twice).
    void Update() {
        // Bedienung
        if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            // Shift with an arrow key circles the camera around the target; a plain arrow key
            // pushes the target sideways.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) OnButtonDrehenLinksPressed();
            else OnButtonKraftLinksPressed();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow)) {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) OnButtonDrehenRechtsPressed();
            else OnButtonKraftRechtsPressed();
        }
        // Up moves the camera closer and Down moves it away, both by changing fAbstand, which the
        // ramp then follows.
        if (Input.GetKeyDown(KeyCode.UpArrow)) OnButtonVorPressed();
        if (Input.GetKeyDown(KeyCode.DownArrow)) OnButtonZurueckPressed();
        // Space restores automatic aiming at the target, and Escape finishes the same way the
        // Fertig button does.
        if (Input.GetKeyDown(KeyCode.Space)) OnButtonZielFixierenPressed();
        if (Input.GetKeyDown(KeyCode.Escape)) OnButtonFertigPressed();
        // The spotlight is on only while the brightness is below 0.2. It is evaluated every frame.
        if (myStillstandskamera.fHelligkeit < 0.2f) mySpotLight.SetActive(true);
        else mySpotLight.SetActive(false);
    }
    
    public void MenueHaftkameraStarten(rueckSprungHaftkamera RuecksprungHaftkamera) {
        // The delegate is stored even when the menu is already open, so a second call only
        // replaces it.
        myRuecksprung = RuecksprungHaftkamera;
        if (myMenueHaftkamera != null) return;
        GameObject go = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = go.GetComponent<Inaktiv>();
        myInactiveScript.activate("MenueHaftkamera");
        myMenueHaftkamera = myInactiveScript.GetObject("MenueHaftkamera");
        // Each control is looked up by its path below the menu and wired to the same handler the
        // keyboard uses, so the menu's hierarchy must keep these names.
        GameObject gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/ButtonMenueSchliessen").gameObject;
        myButtonMenueSchliessen = gocurr.GetComponent<Button>();
        myButtonMenueSchliessen.onClick.AddListener(OnButtonMenueSchliessenPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/ButtonFertig").gameObject;
        myButtonFertig = gocurr.GetComponent<Button>();
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppePosition/ButtonVor").gameObject;
        myButtonVor = gocurr.GetComponent<Button>();
        myButtonVor.onClick.AddListener(OnButtonVorPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppePosition/ButtonZurueck").gameObject;
        myButtonZurueck = gocurr.GetComponent<Button>();
        myButtonZurueck.onClick.AddListener(OnButtonZurueckPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppePosition/ButtonRechts").gameObject;
        myButtonRechts = gocurr.GetComponent<Button>();
        myButtonRechts.onClick.AddListener(OnButtonKraftRechtsPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppePosition/ButtonLinks").gameObject;
        myButtonLinks = gocurr.GetComponent<Button>();
        myButtonLinks.onClick.AddListener(OnButtonKraftLinksPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeDrehen/ButtonRechts").gameObject;
        myButtonDrehenRechts = gocurr.GetComponent<Button>();
        myButtonDrehenRechts.onClick.AddListener(OnButtonDrehenRechtsPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeDrehen/ButtonLinks").gameObject;
        myButtonDrehenLinks = gocurr.GetComponent<Button>();
        myButtonDrehenLinks.onClick.AddListener(OnButtonDrehenLinksPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/SliderHorizontal").gameObject;
        mySliderHorizontal = gocurr.GetComponent<Slider>();
        mySliderHorizontal.onValueChanged.AddListener(OnValueSliderHorizontalChanged);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/SliderVertikal").gameObject;
        mySliderVertikal = gocurr.GetComponent<Slider>();
        mySliderVertikal.onValueChanged.AddListener(OnValueSliderVertikalChanged);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/ButtonZielFixieren").gameObject;
        myButtonZielFixieren = gocurr.GetComponent<Button>();
        myButtonZielFixieren.onClick.AddListener(OnButtonZielFixierenPressed);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/GruppeGroesse/SliderGroesse").gameObject;
        mySliderGroesse = gocurr.GetComponent<Slider>();
        mySliderGroesse.onValueChanged.AddListener(OnValueSliderGroesseChanged);
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich").gameObject;
        // The order matters: myPosVB is read before myRectVB is assigned, because only a null
        // myRectVB marks the first opening.
        if (myRectVB == null) myPosVB = gocurr.transform.position;
        myRectVB = gocurr.GetComponent<RectTransform>();
        // Shifts the menu right and up by one twentieth of the screen for each menu beyond the
        // first, from where it stood before its first opening, so a reopened menu does not drift.
        // The math is integer, so with iNumMenueLinksUnten 3 and a width of 1920 the shift
        // is 2 * 1920 / 20 = 192 pixels.
        myRectVB.position = myPosVB + ((myInactiveScript.iNumMenueLinksUnten - 1) * Screen.width / 20) * Vector3.right;
        myRectVB.position = myRectVB.position + ((myInactiveScript.iNumMenueLinksUnten - 1) * Screen.height / 20) * Vector3.up;
        gocurr = myMenueHaftkamera.transform.Find("VerschiebbarerBereich/Rahmen").gameObject;
        myRahmen = gocurr.GetComponent<Image>();
        // When other menus are open, the frame's own colour is stored and the frame turns white;
        // when none are, the stored colour is put back. Cyan marks that no colour is stored, so
        // repeated openings neither store nor restore twice.
        if (myInactiveScript.iNumMenueLinksUnten - 1 > 0) { // Rahmen einbinden
            if (myColoralt == Color.cyan) {
                myColoralt = myRahmen.color;
                myRahmen.color = Color.white;
            }
        } else { // Rahmen loesen
            if (myColoralt != Color.cyan) {
                myRahmen.color = myColoralt;
                myColoralt = Color.cyan;
            }
        }
    }

    public void MenueHaftkameraLoeschen() {
        // The close button's field doubles as the open flag, so a call while the menu is closed
        // does nothing.
        if (myButtonMenueSchliessen == null) return;
        // RemoveAllListeners drops the listeners added from script, which are the ones
        // MenueHaftkameraStarten attached.
        myButtonMenueSchliessen.onClick.RemoveAllListeners();
        myButtonMenueSchliessen = null;
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;
        myButtonVor.onClick.RemoveAllListeners();
        myButtonVor = null;
        myButtonZurueck.onClick.RemoveAllListeners();
        myButtonZurueck = null;
        myButtonRechts.onClick.RemoveAllListeners();
        myButtonRechts = null;
        myButtonLinks.onClick.RemoveAllListeners();
        myButtonLinks = null;
        myButtonDrehenRechts.onClick.RemoveAllListeners();
        myButtonDrehenRechts = null;
        myButtonDrehenLinks.onClick.RemoveAllListeners();
        myButtonDrehenLinks = null;
        mySliderHorizontal.onValueChanged.RemoveAllListeners();
        mySliderHorizontal = null;
        mySliderVertikal.onValueChanged.RemoveAllListeners();
        mySliderVertikal = null;
        myButtonZielFixieren.onClick.RemoveAllListeners();
        myButtonZielFixieren = null;
        mySliderGroesse.onValueChanged.RemoveAllListeners();
        mySliderGroesse = null;
        // Destroys the vertical slider's helper object; it is created again when that slider is
        // next used.
        if (myGame != null) Destroy(myGame);
        myGame = null;
        myInactiveScript.deActivate("MenueHaftkamera");
        // Clearing the menu reference lets the next MenueHaftkameraStarten rebuild the whole menu.
        myMenueHaftkamera = null;
    }

// Menuepunkte;
    private void OnButtonMenueSchliessenPressed() {
        // Closing only hides the menu; the camera stays active and keeps following the target.
        MenueHaftkameraLoeschen();
    }

    private void OnButtonFertigPressed() {
        // With a delegate set, finishing is left entirely to it. Otherwise the menu closes, this
        // camera is deactivated, and the standstill camera is reactivated with its controls
        // released, undoing the lock set in Start.
        if (myRuecksprung != null) {
            myRuecksprung();
        } else {
            MenueHaftkameraLoeschen();
            myInactiveScript.deActivate("Haftkamera");
            myInactiveScript.activate("Stillstandskamera");
            myStillstandskamera.FreigabeBedienung();
        }
    }
    
// Verschiebung der Kamera
    // Bewegungen entlang LookAtVektoren und Seitwaerts. Mehrfacher Aufruf laeuft auf Parallelbewegung hinaus
    private void OnButtonVorPressed() {
        if (fAbstand > 15) {    // Abstand soll nicht negativ werden, sonst geht die Kamera hinter den Gegenstand
            // With fAbstand 50, fInkrementPos 5 and fGroesse 1, a press gives 45. With fGroesse
            // 0.1 it gives 49.5, cut to 49. Starting from 17, the result would be 12, which is
            // raised to 15.
            fAbstand -= fInkrementPos*fGroesse;
            fAbstand -= fAbstand % 1f; // 1 als Genauigkeit fuer den Anzeigewert ausreichend
            if (fAbstand < 15) { // in diesem Fall bleibt 15
                fAbstand = 15;
            }
        }
    }

    private void OnButtonZurueckPressed() {
        // There is no upper limit; the FixedUpdate ramp then walks fAbstandAct out to the new
        // value.
        fAbstand += fInkrementPos*fGroesse;
        fAbstand -= fAbstand % 1f;  // 1 als Genauigkeit fuer den Anzeigewert ausreichend
    }

// Drehen des Gegenstandes
    private void OnButtonDrehenRechtsPressed() {
        // Steps the camera sideways by fInkrementPos * fGroesse and re-aims it. The next
        // FixedUpdate pulls it back to fAbstandAct from the target, so repeated presses circle the
        // camera around the target rather than rotating the object.
        transform.position += transform.right * fInkrementPos*fGroesse;
        transform.LookAt(myObjectToFollow.transform);
    }

    private void OnButtonDrehenLinksPressed() {
        transform.position -= transform.right * fInkrementPos*fGroesse;
        transform.LookAt(myObjectToFollow.transform);
    }

// Kraft aufbringen
    private void OnButtonKraftRechtsPressed() {
        // A target without a Rigidbody gets one, and this press only reports that; the push
        // happens from the next press on.
        if (myObjectToFollow != null) {
            Rigidbody myobjectRB = myObjectToFollow.GetComponent<Rigidbody>();
            if ( myobjectRB == null ) {
                Rigidbody addrb = myObjectToFollow.AddComponent<Rigidbody>();
                myInactiveScript.MessageBox("Das selektierte Objekt hatte keinen Rigidbody. Er wurde ergänzt.");
                return;
            }
            // Wall cubes and building plates receive the force through their own KraftAufbringen,
            // while any other tag gets Rigidbody.AddForce directly. The direction is the camera's
            // right axis, so the push looks sideways on screen.
            switch (myObjectToFollow.tag) {
                case "wandwuerfel":
                    RasterObjekte.Wuerfel2 myWuerfel = myObjectToFollow.GetComponent<RasterObjekte.Wuerfel2>();
                    myWuerfel.KraftAufbringen(transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
                case "Bauplatte":
                    RasterObjekte.Bauplatte myBauplatte = myObjectToFollow.GetComponent<RasterObjekte.Bauplatte>();
                    myBauplatte.KraftAufbringen(transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
                default:
                    myobjectRB.AddForce(transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
            }
        }
    }

    /// <summary>
    /// Mirrors OnButtonKraftRechtsPressed, with the force along -transform.right.
    /// </summary>
    private void OnButtonKraftLinksPressed() {
        if (myObjectToFollow != null) {
            Rigidbody myobjectRB = myObjectToFollow.GetComponent<Rigidbody>();
            if (myobjectRB == null) {
                Rigidbody addrb = myObjectToFollow.AddComponent<Rigidbody>();
                myInactiveScript.MessageBox("Das selektierte Objekt hatte keinen Rigidbody. Er wurde ergänzt.");
                return;
            }
            switch (myObjectToFollow.tag) {
                case "wandwuerfel":
                    RasterObjekte.Wuerfel2 myWuerfel = myObjectToFollow.GetComponent<RasterObjekte.Wuerfel2>();
                    myWuerfel.KraftAufbringen(-transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
                case "Bauplatte":
                    RasterObjekte.Bauplatte myBauplatte = myObjectToFollow.GetComponent<RasterObjekte.Bauplatte>();
                    myBauplatte.KraftAufbringen(-transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
                default:
                    myobjectRB.AddForce(-transform.right * myobjectRB.mass * fForce*fGroesse);
                    break;
            }
        }
    }

// Kamerasteuerung
    // drehen um die y-Achse
    private void OnValueSliderHorizontalChanged(float value) {
        // The value is added to the current yaw rather than set, so each slider change turns by
        // its new value again; moving the slider to 10 and then to 20 turns the camera 30 degrees
        // in total.
        float newYAngle = transform.rotation.eulerAngles.y + value;
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, newYAngle, transform.rotation.eulerAngles.z);
        // Stops FixedUpdate from aiming back at the target, which would undo the turn.
        bSperreLook = true;
    }

    // schwenken
    private void OnValueSliderVertikalChanged(float value) {
        // Builds a direction tilted value degrees from the current forward toward the current up
        // (30 gives 0.866 forward plus 0.5 up) and aims at a point one unit along it. As with the
        // horizontal slider, this adds to the current tilt.
        Vector3 newLookAt = Mathf.Cos(value * Mathf.Deg2Rad) * transform.forward +
                            Mathf.Sin(value * Mathf.Deg2Rad) * transform.up;
        // One helper object is created and then reused for every later change.
        if (myGame == null) myGame = new GameObject();
        myGame.transform.position = transform.position + newLookAt;
        transform.LookAt(myGame.transform);
        bSperreLook = true;
    }

    private void OnButtonZielFixierenPressed() {
        // Setting a slider's value can call its handler; the direct calls with 0 also cover
        // keyboard use while the menu is closed and the sliders are null. Both handlers set
        // bSperreLook, so clearing it has to come last for FixedUpdate to resume aiming at the
        // target.
        if (mySliderHorizontal != null) mySliderHorizontal.value = 0;
        OnValueSliderHorizontalChanged(0);
        if (mySliderVertikal != null) mySliderVertikal.value = 0;
        OnValueSliderVertikalChanged(0);
        bSperreLook = false;

    }

    private void OnValueSliderGroesseChanged(float value) {
        // Maps the slider exponentially: value 0 gives 0.1, value 1 about 0.272, and ln 10 (about
        // 2.303) gives 1. fGroesse scales distance steps, sideways steps and forces.
        fGroesse = Mathf.Exp(value) * 0.1f;
    }
}
