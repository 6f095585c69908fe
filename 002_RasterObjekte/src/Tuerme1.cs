/*
 * Runs the "Türme 1" scenario, in which each of three towers has a bomb that the user can set off
 * from a menu. Start collects shared scene objects, reads the bombs from their Event components,
 * builds the menu and shows the help. Each tower button steps through three states: first it moves
 * the still camera to the tower, then it fires the bomb, and after that it only shows a message.
 * While an explosion runs, Update pulls the camera closer whenever the far clip plane shrinks
 * below the distance to the bomb. The Flusssteuerung rigidbody count blocks new detonations and
 * ends that camera tracking.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tuerme1 : MonoBehaviour {

	// Definno variabilinis naudojamas menu panele:
	GameObject myInaktiv;
	/// <summary>
	/// Used for message boxes and to fetch the active camera and the still camera.
	/// </summary>
	Inaktiv myInaktivScript;
	Batch myBatchScript;
	GameObject myStillstandskamera;
	/// <summary>
	/// Controls the still camera: locking and unlocking input and moving it with Nachfahren.
	/// </summary>
	DalvoZo myStillstandskameraScript;
	Flusssteuerung myFlusssteuerung;

	GameObject instObj;


	EmptySzenario myEmptySzenario;

	UnityEngine.UI.Button myButtonSzenarioNeuLaden;
	UnityEngine.UI.Toggle myToggleTime;
	UnityEngine.UI.Toggle myToggleBedienung;
	GameObject myGruppeZeit;
	UnityEngine.UI.Text myTextZeit;
	UnityEngine.UI.Button myButtonPlus;
	UnityEngine.UI.Button myButtonMinus;
	UnityEngine.UI.Button myButtonHilfe;
	UnityEngine.UI.Button myButtonTurm1;
	UnityEngine.UI.Slider mySliderTurm1;
	UnityEngine.UI.Text myTextTurm1;
	UnityEngine.UI.Button myButtonTurm2;
	UnityEngine.UI.Slider mySliderTurm2;
	UnityEngine.UI.Text myTextTurm2;
	UnityEngine.UI.Button myButtonTurm3;
	UnityEngine.UI.Slider mySliderTurm3;
	UnityEngine.UI.Text myTextTurm3;
	UnityEngine.UI.Button myButtonFallen;

	/// <summary>
	/// Far clip plane from the previous frame. Update only reacts when the value drops, so the
	/// starting value of 10000 lets the first frame react only if the plane is already smaller.
	/// </summary>
	float myClipPlaneAlt=10000f;
	/// <summary>
	/// Set at the end of Start, so the slider handlers ignore changes made before setup has
	/// finished.
	/// </summary>
	bool isAngelaufen=false;

	/// <summary>
	/// Time scale shown and applied by the plus and minus buttons. It moves in steps of timeIncr
	/// and stays between 0.5 and 7.
	/// </summary>
	float timeAct=1f;
	float timeMax=7f;
	float timeMin=0.5f;
	float timeIncr = 0.5f;

	// Skriptefelder:
	string myHelpText = "Szenario Türme 1:\n" +
		"Über das Menü Türme 1 kannst Du je eine Bombe vor den 3 Türmen zünden und sehen, was passiert.\n\n" + 
		"Wenn eine Bombe explodiert ist, ist sie weg. Mit \"Neu Laden\" geht es von vorne los.\n\n" +
		"Wenn Du die Bedienung zum Bauen freigibst, ein Objekt selektierst und die Haftkamera auswähltst,\n"+
		"kannst Du das Kräfte auf das Objekt aufbringen (es stubsen) und sehen, was passiert.\n\n"+
		"Man kann auch die Gravitation für die Bauplatte einschalten, auf der die Türme stehen.\n"+
		"Der Knopf \"abwärts fallen lassen\" hat die gleiche Funktion";

    private Event myEvent1, myEvent2, myEvent3, myEvent4;
    private Bombe myBombe1, myBombe2, myBombe3, myBombe4;
    /// <summary>
    /// Bomb positions as they were in Start, used as fixed targets for camera tracking and for the
    /// sliders.
    /// </summary>
    private Vector3 posBombe1, posBombe2, posBombe3, posBombe4;
    /// <summary>
    /// Fixed camera positions, one per tower, used when a tower is chosen and as the start point of
    /// that tower's slider path.
    /// </summary>
    private Vector3 camPosTurm1, camPosTurm2, camPosTurm3, camPosTurm4;

    /// <summary>
    /// Per-tower lock that allows at most one camera move every 8 seconds while tracking an
    /// explosion.
    /// </summary>
    private bool bSperre1 = false, bSperre2 = false, bSperre3 = false;

    /// <summary>
    /// Set while the rigidbody count is above the Flusssteuerung limit. Once the count drops below
    /// it again, Update ends all explosion tracking.
    /// </summary>
    private bool bManyRigidbodies = false;

    /// <summary>
    /// Tower state: 0 means not chosen, 1 means the camera is at the tower and the bomb is ready, 2
    /// means the bomb has fired. Only reloading the scenario sets it back to 0.
    /// </summary>
    private int iToggleTurm1 = 0;
    private bool bExplosion1Running = false;

    private int iToggleTurm2 = 0;
    private bool bExplosion2Running = false;

    private int iToggleTurm3 = 0;
    private bool bExplosion3Running = false;
    

    // Use this for initialization
    void Start () {
		// The scenario object must be a child of an object that carries EmptySzenario.
		myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario> ();
		// Lets EmptySzenario tear down this scenario through MyReset.
		myEmptySzenario.MyResetFunction = MyReset;
		GameObject objektEventSteuerung = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Signale");
		myInaktiv = GameObject.Find ("InaktivierbareObjekte"); 
		myInaktivScript = myInaktiv.GetComponent<Inaktiv> ();
		myBatchScript = myInaktiv.GetComponent<Batch> ();
		myStillstandskamera = myInaktivScript.GetObject ("Stillstandskamera");
		myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo> ();
		instObj = GameObject.Find("InstObjekte");

        myFlusssteuerung = myInaktiv.GetComponent<Flusssteuerung>();

        // Alle 4 Bomben:
        myEvent1 = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Events/Event1").GetComponent<Event>();
        // Each event record holds the scene path of its bomb. The bomb is found through that path,
        // so the event and the bomb must both exist when Start runs.
        myBombe1 = GameObject.Find(myEvent1.myDatensatz.pfadName).gameObject.GetComponent<Bombe>();
        posBombe1 = myBombe1.transform.position;
        camPosTurm1 = new Vector3(-1230, 240, 117);

        myEvent2 = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Events/Event2").GetComponent<Event>();
        myBombe2 = GameObject.Find(myEvent2.myDatensatz.pfadName).gameObject.GetComponent<Bombe>();
        posBombe2 = myBombe2.transform.position;
        camPosTurm2 = new Vector3(-838, 369, 352);

        myEvent3 = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Events/Event3").GetComponent<Event>();
        myBombe3 = GameObject.Find(myEvent3.myDatensatz.pfadName).gameObject.GetComponent<Bombe>();
        posBombe3 = myBombe3.transform.position;
        camPosTurm3 = new Vector3(-538, 369, 117);

        // The menu is built before isAngelaufen is set, so setting the sliders to 0 during setup
        // cannot move the camera.
        MenueTuerme1Einhaengen ();
		myStillstandskameraScript.SperreBedienung (true);
		myStillstandskameraScript.FreigabeTasten ();
		isAngelaufen = true;
		OnButtonHilfePressed ();
	}
	
	// Update is called once per frame
	void Update ()
    {

        // Kontrolle, ob Kamera vor der Explosionsebene platziert ist:
        float myClipPlaneNeu = myInaktivScript.getCam().farClipPlane;
        // Only a drop in the far clip plane since the last frame can trigger a camera move toward
        // a running explosion.
        if (myClipPlaneNeu < myClipPlaneAlt)
        {
            if (bExplosion1Running && !bSperre1)
            {
                // Reacts only if the camera is now farther from the bomb than the camera can see.
                if (myClipPlaneNeu < (myStillstandskamera.transform.position - posBombe1).magnitude)
                {
                    // Moves by the difference between the target and the current camera position.
                    // The target lies on the line from the bomb toward the tower's preset
                    // position, at 75% of the clip distance: a far plane of 400 puts it 300 units
                    // from the bomb.
                    myStillstandskameraScript.Nachfahren(posBombe1 + myInaktivScript.getCam().farClipPlane * (camPosTurm1 - posBombe1).normalized * 0.75f - myStillstandskamera.transform.position);
                    // Starts the 8-second lock so that later clip drops cannot trigger another
                    // move straight away.
                    bSperre1 = true; StartCoroutine(ResetSperre1());
                }
            }
            if (bExplosion2Running && !bSperre2)
            {
                if (myClipPlaneNeu < (myStillstandskamera.transform.position - posBombe2).magnitude)
                {
                    myStillstandskameraScript.Nachfahren(posBombe2 + myInaktivScript.getCam().farClipPlane * (camPosTurm2 - posBombe2).normalized * 0.75f - myStillstandskamera.transform.position);
                    bSperre2 = true; StartCoroutine(ResetSperre2());
                }
            }
            if (bExplosion3Running && !bSperre3)
            {
                if (myClipPlaneNeu < (myStillstandskamera.transform.position - posBombe3).magnitude)
                {
                    myStillstandskameraScript.Nachfahren(posBombe3 + myInaktivScript.getCam().farClipPlane * (camPosTurm3 - posBombe3).normalized * 0.75f - myStillstandskamera.transform.position);
                    bSperre3 = true; StartCoroutine(ResetSperre3());
                }
            }
        }
        // Stored after the checks, so each drop is compared against the value from exactly one
        // frame earlier.
        myClipPlaneAlt = myClipPlaneNeu;

        // Checked before the flag is set further down. When the count falls below the limit,
        // tracking for all three towers stops together, and a count exactly at the limit changes
        // nothing.
        if (bManyRigidbodies && myFlusssteuerung.numRigidbodies < myFlusssteuerung.counterNewRigidMax)
        {
            bExplosion1Running = false;
            bManyRigidbodies = false; bExplosion2Running = false; bExplosion3Running = false;
        }
        if (myFlusssteuerung.numRigidbodies > myFlusssteuerung.counterNewRigidMax)
        {
            bManyRigidbodies = true;
        }
    }

    IEnumerator ResetSperre1()
    {
        // Releases the tower's tracking lock 8 seconds after a camera move. The same holds for the
        // two coroutines below.
        yield return new WaitForSeconds(8);
        bSperre1 = false;
    }

    IEnumerator ResetSperre2()
    {
        yield return new WaitForSeconds(8);
        bSperre2 = false;
    }

    IEnumerator ResetSperre3()
    {
        yield return new WaitForSeconds(8);
        bSperre3 = false;
    }

    /// <summary>
    /// Builds the scenario menu inside EmptySzenario's menu and connects each control to its
    /// handler. It passes MenueTuerme1Loeschen as the callback for removing the menu.
    /// </summary>
    void MenueTuerme1Einhaengen ()
	{
		// Looks up the shared objects again when this runs before Start has filled them in. Only
		// in that case does it also unlock the object menu.
		if (myStillstandskamera == null) {
			myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario> ();
			myInaktiv = GameObject.Find ("InaktivierbareObjekte"); 
			myInaktivScript = myInaktiv.GetComponent<Inaktiv> ();
			myBatchScript = myInaktiv.GetComponent<Batch> ();
			myStillstandskamera = myInaktivScript.getCam ("Stillstandskamera").gameObject;
			myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo> ();
			myStillstandskameraScript.bSperreObjektmenue = false;
			instObj = GameObject.Find("InstObjekte");
		}

		myEmptySzenario.mausSperre = true;
		myEmptySzenario.MenueSzenarioEinhaengen (this.gameObject, MenueTuerme1Loeschen);

        GameObject groupSzenario;
		// ToggleBedienung:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/ToggleBedienung").gameObject;
		myToggleBedienung = groupSzenario.GetComponent<UnityEngine.UI.Toggle> ();
		myToggleBedienung.onValueChanged.AddListener (OnToggleBedienungChanged);

		// myButtonSzenarioNeuLaden:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/ButtonSzenarioNeuLaden").gameObject;
		myButtonSzenarioNeuLaden = groupSzenario.GetComponent<UnityEngine.UI.Button> ();
		myButtonSzenarioNeuLaden.onClick.AddListener (OnButtonSzenarioNeuLadenPressed);

		// ToggleTime:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/ToggleTime").gameObject;
		myToggleTime = groupSzenario.GetComponent<UnityEngine.UI.Toggle> ();
		myToggleTime.onValueChanged.AddListener (OnToggleTimeChanged);
		myGruppeZeit = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/GruppeZeit").gameObject;
		// The time group starts visible or hidden to match the current state of the toggle.
		myGruppeZeit.SetActive (myToggleTime.isOn);

		// myButtonPlus:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonPlus").gameObject;
		myButtonPlus = groupSzenario.GetComponent<UnityEngine.UI.Button> ();
		myButtonPlus.onClick.AddListener (OnButtonPlusPressed);

		// myButtonMinus:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonMinus").gameObject;
		myButtonMinus = groupSzenario.GetComponent<UnityEngine.UI.Button> ();
		myButtonMinus.onClick.AddListener (OnButtonMinusPressed);

		// myTextZeit:
		myTextZeit = myGruppeZeit.transform.Find ("InputField/Placeholder").GetComponent<UnityEngine.UI.Text> ();

		// myButtonHilfe:
		groupSzenario = myEmptySzenario.MenueSzenario.transform.Find ("VerschiebbarerBereich/MenueGross/ButtonHilfe").gameObject;
		myButtonHilfe = groupSzenario.GetComponent<UnityEngine.UI.Button> ();
		myButtonHilfe.onClick.AddListener (OnButtonHilfePressed);

        // myButtonTurm1:
        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm1/ButtonTurm").gameObject;
        myButtonTurm1 = groupSzenario.GetComponent<UnityEngine.UI.Button>();
        myButtonTurm1.onClick.AddListener(OnButtonTurm1Pressed);

        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm1/Slider").gameObject;
        mySliderTurm1 = groupSzenario.GetComponent<UnityEngine.UI.Slider>();
        // The value is set to 0 before the listener is added, so this reset does not move the
        // camera.
        mySliderTurm1.value = 0;
        // The lambda reads the slider's own value instead of the argument it receives.
        mySliderTurm1.onValueChanged.AddListener((float a) => OnValueTurm1Changed(mySliderTurm1.value));
        myTextTurm1 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm1/ButtonTurm/Text").gameObject.GetComponent<UnityEngine.UI.Text>();

        // myButtonTurm2:
        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm2/ButtonTurm").gameObject;
        myButtonTurm2 = groupSzenario.GetComponent<UnityEngine.UI.Button>();
        myButtonTurm2.onClick.AddListener(OnButtonTurm2Pressed);

        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm2/Slider").gameObject;
        mySliderTurm2 = groupSzenario.GetComponent<UnityEngine.UI.Slider>();
        mySliderTurm2.value = 0;
        mySliderTurm2.onValueChanged.AddListener((float a) => OnValueTurm2Changed(mySliderTurm2.value));
        myTextTurm2 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm2/ButtonTurm/Text").gameObject.GetComponent<UnityEngine.UI.Text>();

        // myButtonTurm3:
        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm3/ButtonTurm").gameObject;
        myButtonTurm3 = groupSzenario.GetComponent<UnityEngine.UI.Button>();
        myButtonTurm3.onClick.AddListener(OnButtonTurm3Pressed);

        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm3/Slider").gameObject;
        mySliderTurm3 = groupSzenario.GetComponent<UnityEngine.UI.Slider>();
        mySliderTurm3.value = 0;
        mySliderTurm3.onValueChanged.AddListener((float a) => OnValueTurm3Changed(mySliderTurm3.value));
        myTextTurm3 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeTurm3/ButtonTurm/Text").gameObject.GetComponent<UnityEngine.UI.Text>();

        // myButtonFallen:
        groupSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonFallen").gameObject;
        myButtonFallen = groupSzenario.GetComponent<UnityEngine.UI.Button>();
        myButtonFallen.onClick.AddListener(OnButtonFallenPressed);

    }

    /// <summary>
    /// Clears the scenario menu and removes the listeners that MenueTuerme1Einhaengen added.
    /// Dropping the references means a later call to MenueTuerme1Einhaengen builds everything
    /// again.
    /// </summary>
    public void MenueTuerme1Loeschen ()
	{
		myEmptySzenario.MenueSzenarioLoeschen ();

		myButtonSzenarioNeuLaden.onClick.RemoveAllListeners ();
		myButtonSzenarioNeuLaden = null;

		myToggleTime.onValueChanged.RemoveAllListeners ();
		myToggleTime = null;

		myButtonPlus.onClick.RemoveAllListeners ();
		myButtonPlus = null;

		myButtonMinus.onClick.RemoveAllListeners ();
		myButtonMinus = null;

        myButtonTurm1.onClick.RemoveAllListeners();
        myButtonTurm1 = null; mySliderTurm1.onValueChanged.RemoveAllListeners();
        mySliderTurm1 = null;
        myButtonTurm2.onClick.RemoveAllListeners();
        myButtonTurm2 = null; mySliderTurm2.onValueChanged.RemoveAllListeners();
        mySliderTurm2 = null;
        myButtonTurm3.onClick.RemoveAllListeners();
        myButtonTurm3 = null; mySliderTurm3.onValueChanged.RemoveAllListeners();
        mySliderTurm3 = null;

        myToggleBedienung.onValueChanged.RemoveAllListeners ();
		myToggleBedienung = null;

		myButtonFallen.onClick.RemoveAllListeners ();
		myButtonFallen = null;
    }

    private void OnButtonEinfrierenPressed()
    {
    }

	private void OnButtonSzenarioNeuLadenPressed()
	{
		// Reloads this scenario through the Szenarios controller, using the "KreativesChaos" group
		// and its "Tuerme1" child.
		GameObject szenarioSteuerung = GameObject.Find ("Szenarios");
		Szenarios szenarioSteuerungScript = szenarioSteuerung.GetComponent<Szenarios> ();
		szenarioSteuerungScript.SzenarioLaden (GameObject.Find ("Szenarios/KreativesChaos"), GameObject.Find ("Szenarios/KreativesChaos/Tuerme1"));
        // Moves all towers back to state 0, so the next tower click first moves the camera there,
        // as the labels "go to tower" say.
        iToggleTurm1 = 0; iToggleTurm2 = 0; iToggleTurm3 = 0;
        myTextTurm1.text = "zum Turm 1"; myTextTurm2.text = "zum Turm 2"; myTextTurm3.text = "zum Turm 3";
    }

    private void OnToggleTimeChangedAlt (bool bOn)
	{
		if (bOn) {
			// A time scale of 5 when switched on, and normal speed when switched off.
			Time.timeScale = 5; 
		}
		else {
			Time.timeScale = 1;
		}
	}

    /// <summary>
    /// Only shows or hides the plus and minus controls; the time scale itself is set by those
    /// buttons.
    /// </summary>
    private void OnToggleTimeChanged(bool bOn)
    {
        if (bOn)
        {
            myGruppeZeit.SetActive(true);
        }
        else
        {
            myGruppeZeit.SetActive(false);
        }
    }

    private void OnButtonPlusPressed ()
	{
		// The limit is checked before adding, so from 6.5 one press gives 7 and later presses do
		// nothing.
		if (timeAct < timeMax) {
			timeAct += timeIncr;
			myTextZeit.text = timeAct.ToString();
			Time.timeScale = timeAct;
		}
	}

	private void OnButtonMinusPressed ()
	{
		// From 1 one press gives 0.5, and further presses are ignored.
		if (timeAct > timeMin) {
			timeAct -= timeIncr;
			myTextZeit.text = timeAct.ToString();
			Time.timeScale = timeAct;
		}
	}

    private void OnButtonTurm1Pressed()
    {
        // Pressing the button moves the tower from state 0 to 1 to 2; state 2 only shows a
        // message.
        switch (iToggleTurm1)
        {
            case 0:
                {   if (iToggleTurm2==1) { iToggleTurm2 = 0; myTextTurm2.text = "zum Turm 2"; }
                    if (iToggleTurm3==1) { iToggleTurm3 = 0; myTextTurm3.text = "zum Turm 3"; }
                    iToggleTurm1 = 1;
                    // Kamera auf Turm 1 richten:
                    myStillstandskamera.transform.position = camPosTurm1;
                    myTextTurm1.text = "Bombe zünden";
                    break;
                }
            // Detonation is refused while the rigidbody count is above the limit, which leaves the
            // tower in state 1 so the user can try again.
            case 1:
                {
                    // Bombe vor Turm 1 zünden:
                    if (myFlusssteuerung.numRigidbodies > myFlusssteuerung.counterNewRigidMax)
                        myInaktivScript.MessageBox("Vorangegangene Explosion läuft noch. Bitte Bombe später zünden");
                    else
                    {
                        // Turns on camera tracking for this tower in Update before the bomb event
                        // fires.
                        bExplosion1Running = true;
                        myBombe1.activateEvent(myEvent1);
                        iToggleTurm1 = 2;
                        myTextTurm1.text = "gezündet";
                    }
                    break;
                }
            default:
                myInaktivScript.MessageBox("Bombe schon gezündet. Bitte erst zurücksetzen");
            break;
        }
    }

    private void OnValueTurm1Changed(float value)
    {
        if (!isAngelaufen) return;

        // Kamera auf Turm 1 richten:
        Vector3 dist = posBombe1 - camPosTurm1;
        // Moves the camera along the line from the tower preset toward the bomb. A value of 0
        // gives the preset position and 0.9 reaches the bomb position.
        myStillstandskamera.transform.position = camPosTurm1 + value * dist / 0.9f;
    }

    private void OnButtonTurm2Pressed()
    {
        // Same three-state flow as tower 1, here for tower 2.
        switch (iToggleTurm2)
        {
            case 0:
                {
                    if (iToggleTurm1 == 1) { iToggleTurm1 = 0; myTextTurm1.text = "zum Turm 1"; }
                    if (iToggleTurm3 == 1) { iToggleTurm3 = 0; myTextTurm3.text = "zum Turm 3"; }
                    iToggleTurm2 = 1;
                    // Kamera auf Turm 2 richten:
                    myStillstandskamera.transform.position = camPosTurm2;
                    myTextTurm2.text = "Bombe zünden";
                    break;
                }
            case 1:
                {
                    // Bombe vor Turm 2 zünden:
                    if (myFlusssteuerung.numRigidbodies > myFlusssteuerung.counterNewRigidMax)
                        myInaktivScript.MessageBox("Vorangegangene Explosion läuft noch. Bitte Bombe später zünden");
                    else
                    {
                        bExplosion2Running = true;
                        myBombe2.activateEvent(myEvent2);
                        iToggleTurm2 = 2;
                        myTextTurm2.text = "gezündet";
                    }
                    break;
                }
            default:
                myInaktivScript.MessageBox("Bombe schon gezündet. Bitte erst zurücksetzen");
            break;
        }
    }

    private void OnValueTurm2Changed(float value)
    {
        if (!isAngelaufen) return;

        // Kamera auf Turm 2 richten:
        Vector3 dist = posBombe2 - camPosTurm2;
        // Same path as for tower 1: a value of 0.9 places the camera on bomb 2.
        myStillstandskamera.transform.position = camPosTurm2 + value * dist / 0.9f;
    }

    private void OnButtonTurm3Pressed()
    {
        // Same three-state flow as tower 1, here for tower 3.
        switch (iToggleTurm3)
        {
            case 0:
                {
                    if (iToggleTurm1 == 1) { iToggleTurm1 = 0; myTextTurm1.text = "zum Turm 1"; }
                    if (iToggleTurm2 == 1) { iToggleTurm2 = 0; myTextTurm2.text = "zum Turm 2"; }
                    iToggleTurm3 = 1;
                    // Kamera auf Turm 3 richten:
                    myStillstandskamera.transform.position = camPosTurm3;
                    myTextTurm3.text = "Bombe zünden";
                    break;
                }
            case 1:
                {
                    // Bombe vor Turm 3 zünden:
                    if (myFlusssteuerung.numRigidbodies > myFlusssteuerung.counterNewRigidMax)
                        myInaktivScript.MessageBox("Vorangegangene Explosion läuft noch. Bitte Bombe später zünden");
                    else
                    {
                        bExplosion3Running = true;
                        myBombe3.activateEvent(myEvent3);
                        iToggleTurm3 = 2;
                        myTextTurm3.text = "gezündet";
                    }
                    break;
                }
            default:
                myInaktivScript.MessageBox("Bombe schon gezündet. Bitte erst zurücksetzen");
            break;
        }
    }

    private void OnValueTurm3Changed(float value)
    {
        if (!isAngelaufen) return;
        // Kamera auf Turm 3 richten:
        Vector3 dist = posBombe3 - camPosTurm3;
        // A value of 0.9 places the camera on bomb 3.
        myStillstandskamera.transform.position = camPosTurm3 + value * dist / 0.9f;
    }

    /// <summary>
    /// Turns off all tower buttons, all sliders and this button, then switches on gravity for the
    /// "Bauplatte2" plate under "InstObjekte".
    /// </summary>
    private void OnButtonFallenPressed()
    {
        myButtonTurm1.interactable = false;
        myButtonTurm2.interactable = false;
        myButtonTurm3.interactable = false;
        mySliderTurm1.interactable = false;
        mySliderTurm2.interactable = false;
        mySliderTurm3.interactable = false;
        myButtonFallen.interactable = false;


        instObj.transform.Find("Bauplatte2").GetComponent<RasterObjekte.Bauplatte>().GravEin();
    }

    /// <summary>
    /// Registered in Start as EmptySzenario's reset callback: it removes the menu, then deactivates
    /// the scenario object.
    /// </summary>
    public void MyReset ()
	{
		MenueTuerme1Loeschen ();
		this.gameObject.SetActive (false);
	}

	private void OnToggleBedienungChanged (bool bOn)
	{
		// Ignores the new toggle value and only calls FreigabeTasten on the still camera.
		myStillstandskameraScript.FreigabeTasten ();
	}

	private void OnButtonHilfePressed ()
	{
		myInaktivScript.MessageBoxScroll (myHelpText);
	}
}
