/*
 * Connects a scenario menu to a model railway scene. At Start it finds shared scene objects, looks
 * up the menu's buttons and toggles by fixed paths, attaches handlers, and links four scene
 * signals to signal images in the menu. Each frame, Update looks for a child named "Zug1" under
 * the rail system and checks whether block 1 is empty, then enables or disables the start,
 * direction, ride-along, uncouple and place-train controls to match. Placing a train creates a Zug
 * from a template if needed, then hands off to a coroutine. The coroutine waits first for the Lok
 * and then for the wagons to finish being placed, and only then takes over the Lok. Start/Stop,
 * the direction toggles and uncoupling then drive that Lok, while a display callback from the Lok
 * keeps the toggles in step.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Eisenbahn1 : MonoBehaviour {
    protected GameObject myInaktiv;
    protected Inaktiv myInaktivScript;
    protected Batch myBatchScript;
    /// <summary>
    /// Set from Inaktiv.getCam("Stillstandskamera") and also used as a flag: while it is null,
    /// MenueEisenbahn1Einhaengen still has to do its one-time scene lookups.
    /// </summary>
    protected GameObject myStillstandskamera;
    protected DalvoZo myStillstandskameraScript;
    protected GameObject instObj;
    protected EmptySzenario myEmptySzenario;
    /// <summary>
    /// Parent of the rail object that the "Signal1" signal refers to. Every Zug and Zugsteuerung
    /// lookup in this class searches its children by name.
    /// </summary>
    protected GameObject mySchienenSystem;
    /// <summary>
    /// Filled by looking up the child "Zug1". When it is null, Update takes the branch that
    /// disables the train controls.
    /// </summary>
    protected GameObject myZug;
    /// <summary>
    /// Each signal has three fields: the menu button that toggles it, the scene Signal script, and
    /// the button's Image, whose colour mirrors the signal state.
    /// </summary>
    protected Button myButtonSignal1a;
    protected Signal mySignal1a;
    protected Image myImage1a;
    protected Button myButtonSignal1b;
    protected Signal mySignal1b;
    protected Image myImage1b;
    protected Button myButtonSignal2a;
    protected Signal mySignal2a;
    protected Image myImage2a;
    protected Button myButtonSignal2b;
    protected Signal mySignal2b;
    protected Image myImage2b;
    protected Button myButtonEinfrieren;
    protected Button myButtonZugAufsetzen;
    protected Button myButtonMitfahren;
    protected Button myButtonNaechstesSzenario;
    protected Button myButtonStart;
    protected Button myButtonEntkuppelnVorne;
    protected Button myButtonEntkuppelnHinten;
    protected Button myButtonNachladen;
    //controls
    protected Toggle myToggleRechts;
    protected Toggle myToggleLinks;
    protected Toggle myToggleTime;
    protected Text myTextStartButton;
    /// <summary>
    /// Becomes true in Update once a Zug is present and no Zugsteuerung child is found, and false
    /// again when the Zug disappears. Together with myZugAlt, it decides whether Update's
    /// first-time branch runs.
    /// </summary>
    protected bool bErstzugAufgesetzt = false;
    protected GameObject myGruppeZeit;
    protected Text myTextZeit;
    /// <summary>
    /// The time value shown in GruppeZeit, stepped by timeIncr between timeMin and timeMax. For
    /// example, 6.5 plus one step gives 7.0, after which Plus does nothing; 1.0 minus one step
    /// gives 0.5, after which Minus does nothing.
    /// </summary>
    protected float timeAct = 1.0f;
    protected float timeMax = 7f;
    protected float timeMin = 0.5f;
    protected float timeIncr = 0.5f;
    protected Button myButtonPlus;
    protected Button myButtonMinus;

    /// <summary>
    /// The Zug object Update saw last, so that a replaced object with the same name re-enters the
    /// first-time branch.
    /// </summary>
    protected GameObject myZugAlt;
    /// <summary>
    /// True from the place-train press until ZugAufsetzenWeiter finishes. While true, Update
    /// neither re-enables the place button nor runs the block-1 check.
    /// </summary>
    protected bool bErstzugWirdAufgesetzt;
    /// <summary>
    /// Set true only when the coroutine gets through all three of its waits. Reset in Update once
    /// the Zug object is gone.
    /// </summary>
    protected bool bZugAufgesetzt;
    protected Zug myZugScript;
    /// <summary>
    /// The train number from Inaktiv.GetZugNummer as a string. The press handler and the coroutine
    /// share it to find the object "Zug" + number.
    /// </summary>
    protected string sZugnummerTemp;
    /// <summary>
    /// Makes sure addAnzeige is called only once per Lok. It is reset to false whenever a fresh Zug
    /// is instantiated, so the new Lok gets the display callback.
    /// </summary>
    protected bool bMLokAnzeige;
    protected Zugsteuerung myZugsteuerung;
    /// <summary>
    /// The Lok component all the controls act on. It is found lazily as the first child of the Zug
    /// that carries a Lok, or taken from Zugsteuerung in the ride-along handler.
    /// </summary>
    protected Lok myLok;
    /// <summary>
    /// Holds the Start/Stop state of the start button. Update resets it when the Zug object
    /// vanishes.
    /// </summary>
    protected bool bLokStarted;
    /// <summary>
    /// Set after the first reload press, so later presses only show a message.
    /// </summary>
    protected bool bIstNachgeladen;
    /// <summary>
    /// Assigned anzeigeAktualisieren in Start and handed by ref to Lok.addAnzeige.
    /// </summary>
    protected Lok.AnzeigeAktualisieren myLokAnzeige;

    /// <summary>
    /// Works in three stages, polling once per second with up to 100 tries each: wait for the Zug
    /// object, then wait until aufsetzenLok is finished, then wait until aufsetzenWagen is
    /// finished. After each loop, i &lt; 100 means the loop ended by break, that is, the stage
    /// succeeded. The worst case is about 300 seconds.
    /// </summary>
    protected System.Collections.IEnumerator ZugAufsetzenWeiter() {
        int i;
        // This local shadows the field myZug, so the field is not set here; Update picks up the
        // object through its own "Zug1" lookup.
        GameObject myZug = null;
        for (i = 0; i < 100; i++) {
            yield return new WaitForSeconds(1);
            try {
                // Transform.Find returns null when no such child exists, and reading .gameObject
                // then throws. The catch leaves myZug null, so the loop simply tries again a
                // second later.
                myZug = mySchienenSystem.transform.Find("Zug" + sZugnummerTemp).gameObject;
            } catch {
                //funzt nicht
            }
            if (myZug != null) { break; }
        }
        if (i < 100) {
            //rein schutz
            myZugScript = myZug.GetComponent<Zug>();
            myZugScript.aufsetzenLok();
            for (i = 0; i < 100; i++) {
                yield return new WaitForSeconds(1);
                // aufsetzenRunning returning false means the placing step that was just started
                // has finished.
                if (myZugScript.aufsetzenRunning() == false) { break; }
            }
            if (i < 100) {
                //erst wenn Lok aufgesetzt wurde, sonst passiert was komisches
                myZugScript.aufsetzenWagen();
                for (i = 0; i < 100; i++) {
                    //nächster Aufruf muss warten, sonst zickspuk
                    yield return new WaitForSeconds(1);
                    if (myZugScript.aufsetzenRunning() == false) { break; }
                }
                if (i < 100) {
                    // Only once both the Lok and the wagons are placed do the ride-along, start
                    // and direction controls become usable.
                    myButtonMitfahren.interactable = true;
                    myButtonStart.interactable = true;
                    myToggleLinks.interactable = true;
                    myToggleRechts.interactable = true;
                    // Takes the first child of the Zug that carries a Lok component.
                    if (myLok == null) {
                        for (int nObjekt = 0; nObjekt < myZug.transform.childCount; nObjekt++) {
                            myLok = myZug.transform.GetChild(nObjekt).gameObject.GetComponent<Lok>();
                            if (myLok != null) {
                                break;
                            }
                        }

                    }

                    if (bMLokAnzeige == false) {
                        myLok.addAnzeige(ref myLokAnzeige);
                    }

                    bMLokAnzeige = true;
                    myLok.LokAuswaehlen();
                    myZugScript.bAktive = false;   //Beim Erstzug den "Aktive" Test abschalten
                    bZugAufgesetzt = true;
                }
            }
        }
        // Runs whether or not the stages succeeded, so Update resumes its checks and the place
        // button can be enabled again.
        bErstzugWirdAufgesetzt = false;
        myLok.nWLoeschen();
    }

    /// <summary>
    /// Registered with EmptySzenario in MenueEisenbahn1Einhaengen as the delete call, and also
    /// called from MyReset. It removes the handlers attached there and clears the fields. The null
    /// checks on myButtonStart and the uncouple buttons in Update depend on these cleared fields.
    /// </summary>
    public void MenueEisenbahn1Loeschen() {
        myEmptySzenario.MenueSzenarioLoeschen();
        myButtonSignal1a.onClick.RemoveAllListeners();
        myButtonSignal1a = null;
        myButtonSignal1b.onClick.RemoveAllListeners();
        myButtonSignal1b = null;
        myButtonSignal2a.onClick.RemoveAllListeners();
        myButtonSignal2a = null;
        myButtonSignal2b.onClick.RemoveAllListeners();
        myButtonSignal2b = null;
        myButtonEinfrieren.onClick.RemoveAllListeners();
        myButtonEinfrieren = null;
        myButtonZugAufsetzen.onClick.RemoveAllListeners();
        myButtonZugAufsetzen = null;
        myButtonMitfahren.onClick.RemoveAllListeners();
        myButtonMitfahren = null;
        myButtonNaechstesSzenario.onClick.RemoveAllListeners();
        myButtonNaechstesSzenario = null;
        myButtonStart.onClick.RemoveAllListeners();
        myButtonStart = null;
        myButtonEntkuppelnVorne.onClick.RemoveAllListeners();
        myButtonEntkuppelnVorne = null;
        myButtonEntkuppelnHinten.onClick.RemoveAllListeners();
        myButtonEntkuppelnHinten = null;
        myToggleRechts.onValueChanged.RemoveAllListeners();
        myToggleRechts = null;
        myToggleLinks.onValueChanged.RemoveAllListeners();
        myToggleLinks = null;
        myToggleTime.onValueChanged.RemoveAllListeners();
        myToggleTime = null;
        myButtonPlus.onClick.RemoveAllListeners();
        myButtonPlus = null;
        myButtonMinus.onClick.RemoveAllListeners();
        myButtonMinus = null;

        // A new delegate built from the same method on the same instance compares equal to the one
        // registered in MenueEisenbahn1Einhaengen.
        myStillstandskameraScript.TimeActCallbackLoeschen(new DalvoZo.callbackTimeAct(myTimeCallback));

    }
    private void MenueEisenbahn1Einhaengen() {
        //Menuestrukturierung und Callbacks einfügen
        if (myStillstandskamera == null) {
            myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();
            myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
            myStillstandskameraScript.bSperreObjektmenue = false;      //Erlaubnis zum Öffnen neuer Menüs
            myStillstandskameraScript.FreigabeBedienung();
            myStillstandskameraScript.SperreBedienung(true);           //Objektmanipulation Überwachungskamera
            instObj = GameObject.Find("InstObjekte");

        }

        // All lookups below go through myEmptySzenario.MenueSzenario with fixed paths. If a menu
        // object is renamed or moved, Find returns null and .gameObject throws.
        myEmptySzenario.MenueSzenarioEinhaengen(this.gameObject, new EmptySzenario.Loeschaufruf(MenueEisenbahn1Loeschen));
        {
            //Setze Callbacks
            //Signale
            GameObject myMySzenario;
            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/Streckenabbild/ButtonSignal1a").gameObject;
            myButtonSignal1a = myMySzenario.GetComponent<Button>();
            myButtonSignal1a.onClick.AddListener(OnButtonSignal1aPressed);
            // The Image sits on the button itself. The signal handlers colour it green or red, and
            // Start links it to the matching scene signal.
            myImage1a = myButtonSignal1a.gameObject.GetComponent<Image>();

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/Streckenabbild/ButtonSignal1b").gameObject;
            myButtonSignal1b = myMySzenario.GetComponent<Button>();
            myButtonSignal1b.onClick.AddListener(OnButtonSignal1bPressed);
            myImage1b = myButtonSignal1b.gameObject.GetComponent<Image>();

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/Streckenabbild/ButtonSignal2a").gameObject;
            myButtonSignal2a = myMySzenario.GetComponent<Button>();
            myButtonSignal2a.onClick.AddListener(OnButtonSignal2aPressed);
            myImage2a = myButtonSignal2a.gameObject.GetComponent<Image>();

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/Streckenabbild/ButtonSignal2b").gameObject;
            myButtonSignal2b = myMySzenario.GetComponent<Button>();
            myButtonSignal2b.onClick.AddListener(OnButtonSignal2bPressed);
            myImage2b = myButtonSignal2b.gameObject.GetComponent<Image>();

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonAllesEinfrieren").gameObject;
            myButtonEinfrieren = myMySzenario.GetComponent<Button>();
            myButtonEinfrieren.onClick.AddListener(OnButtonEinfrierenPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonZugAufsetzen").gameObject;
            myButtonZugAufsetzen = myMySzenario.GetComponent<Button>();
            myButtonZugAufsetzen.onClick.AddListener(OnButtonZugAufsetzenPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonMitfahren").gameObject;
            myButtonMitfahren = myMySzenario.GetComponent<Button>();
            myButtonMitfahren.onClick.AddListener(OnButtonMitfahrenPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNaechstesSzenario").gameObject;
            myButtonNaechstesSzenario = myMySzenario.GetComponent<Button>();
            myButtonNaechstesSzenario.onClick.AddListener(OnButtonNaechstesSzenarioPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonStart").gameObject;
            myButtonStart = myMySzenario.GetComponent<Button>();
            myButtonStart.onClick.AddListener(OnButtonStartPressed);
            // The button's Text child switches between "Start" and "Stop" to show bLokStarted.
            myTextStartButton = myMySzenario.transform.Find("Text").gameObject.GetComponent<Text>();

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonEntkuppelnVorne").gameObject;
            myButtonEntkuppelnVorne = myMySzenario.GetComponent<Button>();
            myButtonEntkuppelnVorne.onClick.AddListener(OnButtonEntkuppelnVornePressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonEntkuppelnHinten").gameObject;
            myButtonEntkuppelnHinten = myMySzenario.GetComponent<Button>();
            myButtonEntkuppelnHinten.onClick.AddListener(OnButtonEntkuppelnHintenPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNachladen").gameObject;
            myButtonNachladen = myMySzenario.GetComponent<Button>();
            myButtonNachladen.onClick.AddListener(OnButtonNachladenPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ToggleRechts").gameObject;
            myToggleRechts = myMySzenario.GetComponent<Toggle>();
            myToggleRechts.onValueChanged.AddListener(OnToggleRechtsChanged);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ToggleLinks").gameObject;
            myToggleLinks = myMySzenario.GetComponent<Toggle>();
            myToggleLinks.onValueChanged.AddListener(OnToggleLinksChanged);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ToggleTime").gameObject;
            myToggleTime = myMySzenario.GetComponent<Toggle>();
            myToggleTime.onValueChanged.AddListener(OnToggleTimeChanged);

            myGruppeZeit = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit").gameObject;
            // The time group starts visible or hidden according to the toggle's initial state;
            // after that, OnToggleTimeChanged controls it.
            myGruppeZeit.SetActive(myToggleTime.isOn);
            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonPlus").gameObject;
            myButtonPlus = myMySzenario.GetComponent<Button>();
            myButtonPlus.onClick.AddListener(OnButtonPlusPressed);

            myMySzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonMinus").gameObject;
            myButtonMinus = myMySzenario.GetComponent<Button>();
            myButtonMinus.onClick.AddListener(OnButtonMinusPressed);
            // The value is written into the InputField's placeholder text.
            myTextZeit = myGruppeZeit.transform.Find("InputField/Placeholder").GetComponent<Text>();
            // Registers for time changes first, then reads the current value, so the label is
            // correct before any callback arrives.
            myStillstandskameraScript.TimeActCallbackAnmelden(new DalvoZo.callbackTimeAct(myTimeCallback));
            timeAct = myStillstandskameraScript.getTimeAct();
            myTextZeit.text = timeAct.ToString();
        }
    }
    /// <summary>
    /// The order matters: MenueEisenbahn1Einhaengen has to fill the myImage fields before the
    /// signal loop passes them to makeLink.
    /// </summary>
    void Start() {
        myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        // Lets EmptySzenario reset this scenario through MyReset.
        myEmptySzenario.MyResetFunction = MyReset;
        GameObject mySignale = GameObject.Find("InstObjekte/ObjekteEventsteuerung/Signale");

        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();

        MenueEisenbahn1Einhaengen();

        // Maps each signal by object name: Signal1 goes to 1a, Signal2 to 1b, Signal4 to 2a and
        // Signal3 to 2b. Each mapped signal's LLink gets the path of the matching menu image with
        // type lTyp.isSignalAnzeige. Children with other names are ignored.
        for (int i = 0; i < mySignale.transform.childCount; i++) {
            GameObject myObjekt = mySignale.transform.GetChild(i).gameObject;
            Signal mySignalScript = myObjekt.GetComponent<Signal>();
            LLink myLink = mySignalScript.GetComponent<LLink>();
            switch (myObjekt.name) {
                case "Signal1":
                    //Zentrale Signale, die das Layout steuern
                    //zur Zeit sind das nur Anzeigen
                    mySignal1a = mySignalScript;
                    myLink.makeLink(myBatchScript.getPfadname(myImage1a.gameObject), lTyp.isSignalAnzeige);
                    break;
                case "Signal2":
                    //Zentrale Signale, die das Layout steuern
                    //zur Zeit sind das nur Anzeigen
                    mySignal1b = mySignalScript;
                    myLink.makeLink(myBatchScript.getPfadname(myImage1b.gameObject), lTyp.isSignalAnzeige);
                    break;
                case "Signal4":
                    //Zentrale Signale, die das Layout steuern
                    //zur Zeit sind das nur Anzeigen
                    mySignal2a = mySignalScript;
                    myLink.makeLink(myBatchScript.getPfadname(myImage2a.gameObject), lTyp.isSignalAnzeige);
                    break;
                case "Signal3":
                    //Zentrale Signale, die das Layout steuern
                    //zur Zeit sind das nur Anzeigen
                    mySignal2b = mySignalScript;
                    myLink.makeLink(myBatchScript.getPfadname(myImage2b.gameObject), lTyp.isSignalAnzeige);
                    break;
                default:
                    break;
            }
        }

        // Requires a child named "Signal1", because the rail system is taken from that signal's
        // mySchiene.
        mySchienenSystem = mySignal1a.mySchiene.transform.parent.gameObject;
        try {
            // "Zug1" may not exist yet at Start; Update keeps retrying the lookup every frame.
            myZug = mySchienenSystem.transform.Find("Zug1").gameObject;
        } catch {
            //funzt nicht
        }
        try {
            myZugsteuerung = mySchienenSystem.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
        }catch {
            //funzt nicht
        }

        myLokAnzeige = anzeigeAktualisieren;
    }

    // Update is called once per frame
    void Update() {

        // Every frame, retries the lookup by the fixed name "Zug1" while no Zug is known, whatever
        // number GetZugNummer hands out.
        if (mySchienenSystem != null && myZug == null) {
            try {
                myZug = mySchienenSystem.transform.Find("Zug1").gameObject;
            } catch {
                //funzt nicht
            }
        }
        // With no Zug, the train controls are switched off. The place button is re-enabled only
        // when no placement is running or finished. Because bZugAufgesetzt is cleared after that
        // check, a Zug that vanishes after a finished placement gets the button back on the
        // following frame.
        if (myZug == null) {
            //der ZugObjekt wird irgendwann null
            if (myButtonStart != null) {
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonMitfahren.interactable = false;
                if (!bErstzugWirdAufgesetzt && !bZugAufgesetzt) {
                    myButtonZugAufsetzen.interactable = true;
                }
                bErstzugAufgesetzt = false;
                bZugAufgesetzt = false;
                bLokStarted = false;
            }
        } else if (myZug != myZugAlt || !bErstzugAufgesetzt) { //ist das erste Mal
            myZugAlt = myZug;
            // myZug is non-null in this branch, so the else part below runs only while a placement
            // is in progress.
            if (myZug != null && !bErstzugWirdAufgesetzt) {
                try {
                    // If this lookup throws, myZugsteuerung keeps its previous value. It is
                    // otherwise cleared only in anzeigeAktualisieren, once the Zugsteuerung
                    // reports it is being deleted.
                    myZugsteuerung = mySchienenSystem.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
                } catch {
                    //funzt nicht
                }
                // Controls are enabled only when no Zugsteuerung is present. Otherwise
                // bErstzugAufgesetzt stays false and this branch is re-entered every frame.
                if (myZugsteuerung == null) {
                    myButtonStart.interactable = true;
                    myToggleLinks.interactable = true;
                    myToggleRechts.interactable = true;
                    myButtonMitfahren.interactable = true;
                    if (!bErstzugWirdAufgesetzt && !bZugAufgesetzt) {
                        myButtonZugAufsetzen.interactable = false;
                    }
                    bErstzugAufgesetzt = true;
                }
            } else if (myButtonStart != null) {
                //der ZugObjekt wird irgendwann null
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonMitfahren.interactable = false;
                if (!bErstzugWirdAufgesetzt && !bZugAufgesetzt) {
                    myButtonZugAufsetzen.interactable = true;
                }
                bErstzugAufgesetzt = false;
                bZugAufgesetzt = false;
            }
        } else if (myButtonStart.interactable == false && myInaktivScript.GetZugsteuerungStatus() == false) {
            if (myButtonStart != null) {
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonMitfahren.interactable = false;
                if (!bErstzugWirdAufgesetzt && !bZugAufgesetzt) {
                    myButtonZugAufsetzen.interactable = true;
                }
                bErstzugAufgesetzt = false;
                bZugAufgesetzt = false;
            }
        }
        //Entkuppeln nur bei Stillstand zulässig
        if (myLok != null && Mathf.Abs(myLok.getSpeed()) < 0.1f && myButtonStart != null && myButtonStart.interactable == true) {
            if (myButtonEntkuppelnVorne != null) {
                myButtonEntkuppelnVorne.interactable = true;
            }
            if (myButtonEntkuppelnHinten != null) {
                myButtonEntkuppelnHinten.interactable = true;
            }
        } else {
            if (myButtonEntkuppelnVorne != null) {
                myButtonEntkuppelnVorne.interactable = false;
            }
            if (myButtonEntkuppelnHinten != null) {
                myButtonEntkuppelnHinten.interactable = false;
            }

        }

        // Runs after the branches above, so in the same frame it has the last word on the place
        // button. The button is enabled only when block 1 holds no Lok, no first wagon and no last
        // wagon. If getBlock(1) returns null, the button is left as it is.
        if (mySchienenSystem != null && !bZugAufgesetzt && !bErstzugWirdAufgesetzt) {

            // Assumes a Schienenabbild component on the rail system.
            Block myBlock = mySchienenSystem.GetComponent<Schienenabbild>().getBlock(1);
            if (myBlock != null) {
                if (myBlock.GetLok() == null && myBlock.GetErsterWagen() == null && myBlock.GetLetzterWagen() == null) {
                    //Main-Schienennetz ist frei
                    myButtonZugAufsetzen.interactable = true;
                } else {
                    myButtonZugAufsetzen.interactable = false;
                }
            }
        }
    }


    #region Buttons

    /// <summary>
    /// A red signal is switched to green; any other status is switched to red. The button image
    /// colour follows the new state.
    /// </summary>
    void OnButtonSignal1aPressed() {
        if (mySignal1a.myStatus == enumSig.rot) {
            mySignal1a.OnButtonGruenPressed();
            myImage1a.color = Color.green;
        } else {
            mySignal1a.OnButtonRotPressed();
            myImage1a.color = Color.red;
        }
    }

    /// <summary>
    /// Same as for 1a, for the signal bound to the object named Signal2.
    /// </summary>
    void OnButtonSignal1bPressed() {
        if (mySignal1b.myStatus == enumSig.rot) {
            mySignal1b.OnButtonGruenPressed();
            myImage1b.color = Color.green;
        } else {
            mySignal1b.OnButtonRotPressed();
            myImage1b.color = Color.red;
        }
    }

    /// <summary>
    /// Same as for 1a, for the signal bound to the object named Signal4.
    /// </summary>
    void OnButtonSignal2aPressed() {
        if (mySignal2a.myStatus == enumSig.rot) {
            mySignal2a.OnButtonGruenPressed();
            myImage2a.color = Color.green;
        } else {
            mySignal2a.OnButtonRotPressed();
            myImage2a.color = Color.red;
        }
    }

    /// <summary>
    /// Same as for 1a, for the signal bound to the object named Signal3.
    /// </summary>
    void OnButtonSignal2bPressed() {
        if (mySignal2b.myStatus == enumSig.rot) {
            mySignal2b.OnButtonGruenPressed();
            myImage2b.color = Color.green;
        } else {
            mySignal2b.OnButtonRotPressed();
            myImage2b.color = Color.red;
        }
    }

    void OnButtonEinfrierenPressed() {

    }

    void OnButtonNaechstesSzenarioPressed() {
    }

    /// <summary>
    /// After a completed placement the press does nothing. Otherwise it marks a placement as
    /// running and resets the start text and both direction toggles. It then finds or creates "Zug"
    /// + number and starts the waiting coroutine.
    /// </summary>
    void OnButtonZugAufsetzenPressed() {
        if (bZugAufgesetzt) {
            return;
        }
        bErstzugWirdAufgesetzt = true;
        myButtonZugAufsetzen.interactable = false;
        myTextStartButton.text = "Start";
        // Setting isOn fires onValueChanged whenever the value actually changes, so the direction
        // handlers can run here with false.
        myToggleLinks.isOn = false;
        myToggleRechts.isOn = false;

        GameObject myZug = null;
        // For example, a number of 3 gives the name "Zug3", which the coroutine also searches for.
        int myZugNummerTemp = myInaktivScript.GetZugNummer();
        sZugnummerTemp = myZugNummerTemp.ToString();
        try {
            myZug = mySchienenSystem.transform.Find("Zug" + sZugnummerTemp).gameObject;
        } catch {
            //funzt nicht
        }
        // No Zug with that name exists, so one is cloned from the template at "Vorlagen/Zug". It
        // is configured while its Zug script is disabled, given its name under the rail system so
        // the coroutine can find it, and only then activated.
        if (myZug == null) {
            GameObject myInstZug = Instantiate(GameObject.Find("Vorlagen").transform.Find("Zug").gameObject);
            myZugScript = myInstZug.GetComponent<Zug>();
            myZugScript.enabled = false;
            myZugScript.schienenNetz = mySchienenSystem;
            myInstZug.transform.SetParent(mySchienenSystem.transform);
            myInstZug.name = "Zug" + sZugnummerTemp;
            myZugScript.myZugScriptIni(myZugNummerTemp);
            myInstZug.SetActive(true);
            myZug = myInstZug;
            // A new Zug brings a new Lok, so the display callback has to be registered again.
            bMLokAnzeige = false;
        }
        StartCoroutine(ZugAufsetzenWeiter());
    }
    /// <summary>
    /// Looks only for "Zug1" and shows a message if it is missing. It then starts riding along
    /// through the camera script and takes over the first Lok in the Zugsteuerung list. The start,
    /// direction and uncouple controls are switched off while riding.
    /// </summary>
    void OnButtonMitfahrenPressed() {
        myZug = null;
        try {
            myZug = mySchienenSystem.transform.Find("Zug1").gameObject;
        } catch {
            //funzt nicht
        }
        if (myZug == null) {
            myInaktivScript.MessageBox("Bitte erst Zug aufsetzen");
            return;
        }
        //Einsteigen in den Zug
        myStillstandskameraScript.OnButtonFahrenPressed();

        // This lookup goes under the rail system's parent, unlike the lookups in Start and Update.
        myZugsteuerung = mySchienenSystem.transform.parent.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
        // Start is called explicitly here before the Lok list is filled and entry 0 is selected.
        myZugsteuerung.Start();
        myInaktivScript.ListLoks(true);
        myInaktivScript.stopLok = false;
        myZugsteuerung.OnButtonLokListXPressed(0);
        myLok = myZugsteuerung.getLok();
        if (bMLokAnzeige == false) {
            myLok.addAnzeige(ref myLokAnzeige);
        }
        bMLokAnzeige = true;
        myLok.LokAuswaehlen();
        myButtonStart.interactable = false;
        myToggleLinks.interactable = false;
        myToggleRechts.interactable = false;
        myButtonEntkuppelnVorne.interactable = false;
        myButtonEntkuppelnHinten.interactable = false;

    }
    /// <summary>
    /// The first press (bLokStarted false) releases the brake, switches on automatic mode, sets the
    /// text to "Stop" and enables the direction toggles. The next press applies the brake and sets
    /// the text back to "Start"; automatic mode is left as it is.
    /// </summary>
    void OnButtonStartPressed() {
        myZug = null;
        try {
            myZug = mySchienenSystem.transform.Find("Zug1").gameObject;
        } catch {
            //funzt nicht
        }
        if (myZug == null) {
            myInaktivScript.MessageBox("Bitte erst Zug aufsetzen");
            return;
        }

        // Finds the Lok lazily if neither the coroutine nor ride-along has provided one.
        if (myLok == null) {
            for (int nObjekt = 0; nObjekt < myZug.transform.childCount; nObjekt++) {
                myLok = myZug.transform.GetChild(nObjekt).gameObject.GetComponent<Lok>();
                if (myLok != null) {
                    break;
                }
            }
            if (bMLokAnzeige == false) {
                myLok.addAnzeige(ref myLokAnzeige);
            }
            bMLokAnzeige = true;
            myLok.LokAuswaehlen();
        }
        if (bLokStarted == false) {
            bLokStarted = true;
            myLok.fBremse(false);
            myLok.setAutomatik(true);
            myTextStartButton.text = "Stop";
            myToggleRechts.interactable = true;
            myToggleLinks.interactable = true;
        } else {
            bLokStarted = false;
            myLok.fBremse(true);
            myTextStartButton.text = "Start";
        }
    }
    /// <summary>
    /// Without a Lok there is nothing to uncouple. The brake is released before uncoupling.
    /// </summary>
    void OnButtonEntkuppelnVornePressed() {
        if (myLok == null) {
            return;
        }

        myLok.fBremse(false);
        myLok.entkuppelnVorne();
    }
    /// <summary>
    /// Same as the front uncouple, for the rear coupling.
    /// </summary>
    void OnButtonEntkuppelnHintenPressed() {
        if (myLok == null) {
            return;
        }

        myLok.fBremse(false);
        myLok.entkuppelnHinten();
    }

    /// <summary>
    /// The first press loads the batch file; every later press only shows a message. The flag is
    /// set after either branch.
    /// </summary>
    private void OnButtonNachladenPressed() {
        if (bIstNachgeladen) {
            myInaktivScript.MessageBox("Es ist schon nachgeladen");
        } else {
            myBatchScript.BatchdateiNachladen("Nachladen/Eisenbahn1.xml");
        }
        bIstNachgeladen = true;
    }
    #endregion
    #region Toggles
    /// <summary>
    /// If no Lok is known yet but a Zug exists, finds the Lok and registers the display, then
    /// passes the toggle state on through nWLinks. If no Lok is found, the toggle is reset and
    /// disabled. Setting isOn to false re-enters this handler only if the value actually changes.
    /// </summary>
    private void OnToggleLinksChanged(bool on) {
        if (myLok == null) {
            if (myZug == null) {
                return;
            }
            for (int nObjekt = 0; nObjekt < myZug.transform.childCount; nObjekt++) {
                myLok = myZug.transform.GetChild(nObjekt).gameObject.GetComponent<Lok>();
                if (myLok != null) {
                    break;
                }
            }
            myLok.addAnzeige(ref myLokAnzeige);
            bMLokAnzeige = true;
            myLok.LokAuswaehlen();
        }

        if (myLok != null) {
            myLok.nWLinks(on);
        } else {
            myToggleLinks.interactable = false;
            myToggleLinks.isOn = false;
        } 
    }
    /// <summary>
    /// Mirror of OnToggleLinksChanged for the right-hand toggle, using nWRechts.
    /// </summary>
    private void OnToggleRechtsChanged(bool on) {
 

        if (myLok == null) {
            if (myZug == null) {
                return;
            }
            for (int nObjekt = 0; nObjekt < myZug.transform.childCount; nObjekt++) {
                myLok = myZug.transform.GetChild(nObjekt).gameObject.GetComponent<Lok>();
                if (myLok != null) {
                    break;
                }
            }
            myLok.addAnzeige(ref myLokAnzeige);
            bMLokAnzeige = true;
            myLok.LokAuswaehlen();
        }

        if (myLok != null) {
            myLok.nWRechts(on);
        } else {
            myToggleRechts.interactable = false;
            myToggleRechts.isOn = false;
        }
    }
    /// <summary>
    /// Called by the Lok through myLokAnzeige. It copies the Lok's NWLinks and NWRechts state onto
    /// the toggles; a changed isOn fires the toggle handlers, which pass the same value back. When
    /// the Zugsteuerung reports that it is being deleted, the controls are disabled and the
    /// reference is dropped.
    /// </summary>
    public void anzeigeAktualisieren(GameObject myGame) {
        if (myLok != null) {
            if (myLok.getNWLinks() == true) {
                myToggleLinks.isOn = true;
            } else {
                myToggleLinks.isOn = false;
            }

            if (myLok.getNWRechts() == true) {
                myToggleRechts.isOn = true;
            } else {
                myToggleRechts.isOn = false;
            }

        }

        if (myZugsteuerung != null) { 
            if (myZugsteuerung.isBeeingDeleted()) {
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonEntkuppelnVorne.interactable = false;
                myButtonEntkuppelnHinten.interactable = false;
                myZugsteuerung = null;
            }
        }
    }
    /// <summary>
    /// Sets Unity's global Time.timeScale to 5 when on and back to 1 when off.
    /// </summary>
    private void OnToggleTimeChangedAlt(bool bOn) {
        if (bOn) {
            Time.timeScale = 5;
        } else {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Only shows or hides the time group; the value itself is changed through Plus and Minus.
    /// </summary>
    private void OnToggleTimeChanged(bool bOn) {
        if (bOn) {
            myGruppeZeit.SetActive(true);
        } else {
            myGruppeZeit.SetActive(false);
        }
    }
    #endregion
    #region AndereButtons
    /// <summary>
    /// Reads the current value from the camera script first, so changes made elsewhere are taken
    /// into account. The limit is checked before stepping, so 6.8 would become 7.3.
    /// </summary>
    private void OnButtonPlusPressed() {
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct < timeMax) {
            timeAct += timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }
    /// <summary>
    /// The same read-then-step logic as Plus, bounded below by timeMin.
    /// </summary>
    private void OnButtonMinusPressed() {
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct > timeMin) {
            timeAct -= timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }
    #endregion

    /// <summary>
    /// Installed as EmptySzenario.MyResetFunction in Start. It removes the menu handlers first and
    /// then deactivates this object.
    /// </summary>
    public void MyReset() {
        MenueEisenbahn1Loeschen();
        this.gameObject.SetActive(false); ;
    }

    /// <summary>
    /// Registered with the camera script in MenueEisenbahn1Einhaengen, so time changes made
    /// elsewhere show up in the label.
    /// </summary>
    public void myTimeCallback(float myTimeActU) {
        timeAct = myTimeActU;
        myTextZeit.text = timeAct.ToString();
    }
}
