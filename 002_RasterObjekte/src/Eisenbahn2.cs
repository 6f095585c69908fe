/*
 * Runs the "Eisenbahn 2" scenario menu for one rail network. Start finds the network whose
 * "Schiene1Ori" lies near a fixed point, wires the scenario menu's buttons, toggles and dropdown,
 * and registers MyReset with the parent EmptySzenario. Placing a train clones the "Zug" template
 * under the network. A coroutine then polls once per second through locomotive and wagon placement
 * before enabling controls, and the first two placements also lay routes. Update recomputes which
 * controls are interactable every frame from the placement flags, the current train and the
 * occupancy of blocks 1–4. The parallel lists myLokList, myZugnummerList, bLokStartedList and
 * bMLokAnzeige are indexed by the dropdown value, and OnDropdownSelect rebuilds them from the
 * network's children.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using RasterObjekte;

public class Eisenbahn2 : MonoBehaviour
{
    /// <summary>
    /// The "InaktivierbareObjekte" object; its Inaktiv and Batch components supply message boxes,
    /// train numbers, camera lookup, the steering status and batch reloading.
    /// </summary>
    GameObject myInaktiv;
    Inaktiv myInaktivScript;
    Batch myBatchScript;
    GameObject myInstObjekte;
    GameObject myStillstandskamera;
    /// <summary>
    /// Script on the standstill camera; used here to lock and unlock operation, to read and write
    /// the time factor, to register the time callback and to switch to driving.
    /// </summary>
    DalvoZo myStillstandskameraScript;
    GameObject instObj; // für beim Nachladen
    EmptySzenario myEmptySzenario;
    GameObject mySchienenSystem;
    /// <summary>
    /// Component on the chosen rail network; gives blocks by number, lays routes and positions the
    /// scenario menu.
    /// </summary>
    Schienenabbild mySchienenabbild;
    /* *********Button hier zur Übersicht******* */
    /* *************Signale************* */
     Button myButtonSignal1a;
     Signal mySignal1a;
     Image myImage1a;
    
     Button myButtonSignal1b;
     Signal mySignal1b;
     Image myImage1b;
    
     Button myButtonSignal2a;
     Signal mySignal2a;
     Image myImage2a;
    
     Button myButtonSignal2b;
     Signal mySignal2b;
     Image myImage2b;
    /* **************************************** */
    List<GameObject> myZuegeList;
    GameObject myZug;
    Button myButtonEinfrieren;
     Button myButtonZugAufsetzen;
     Button myButtonMitfahren;
     Button myButtonNaechstesSzenario;
     Button myButtonStart;
     Button myButtonEntkuppelnVorne;
     Button myButtonEntkuppelnHinten;
     Button myButtonNachladen;
     Button myButtonHilfe;
     Toggle myToggleRechts;
     Toggle myToggleLinks;
     Text myTextStartButton;
    /// <summary>
    /// True once the selected train is placed and its controls are enabled; while false, Update
    /// re-evaluates the train on every frame.
    /// </summary>
    bool bZugAufgesetzt;
    /* ****************Zeit**************** */
     Toggle myToggleTime;
    GameObject myGruppeZeit;
     Text myTextZeit;
     Button myButtonPlus;
     Button myButtonMinus;
    /// <summary>
    /// Time factor shown in the menu; Plus and Minus move it in steps of timeIncr, but only while
    /// it is below timeMax or above timeMin.
    /// </summary>
    float timeAct = 1.0f;
    float timeMax = 7f;
    float timeMin = 0.5f;
    float timeIncr = 0.5f;
    /* ******************************** */
     Dropdown myDropdownZugauswahl;
     /// <summary>
     /// Train seen in the previous Update; a difference from myZug triggers re-evaluation of the
     /// controls.
     /// </summary>
     GameObject myZugAlt;
    /// <summary>
    /// True from the placement button press until ZugAufsetzenWeiter ends; while set, Update
    /// disables all driving controls and returns early.
    /// </summary>
    bool bZugWirdAufgesetzt = false;
    /// <summary>
    /// Texts of the dropdown entries, normally the names of the network's "Zug…" children, or a
    /// single "bitte aufsetzen" placeholder.
    /// </summary>
    List<string> myOptions;
    public EventTrigger eventTriggerZugauswahl;
    /* ********Zug und Lok********* */
    Zug myZugScript;
    /// <summary>
    /// Set from Inaktiv.GetZugNummer on each placement and from the selected train in
    /// OnButtonMitfahrenPressed; ZugAufsetzenWeiter searches for "Zug" plus this number.
    /// </summary>
    int iZugNummerAct; // höchste vorhandene Zugnummer
    /// <summary>
    /// Counts trains instantiated by this menu; a value of 1 or 2 picks the route laid after
    /// placement, and any higher value lays no route.
    /// </summary>
    int iTasteZugAufsetzenGedrueckt = 0;
    /// <summary>
    /// One flag per dropdown index: whether the display callback has already been added to that
    /// index's locomotive, so addAnzeige is not repeated.
    /// </summary>
    List<bool> bMLokAnzeige;
    Zugsteuerung myZugsteuerung;
    /// <summary>
    /// Index i of myLokList, myZugnummerList and bLokStartedList describes the same train as
    /// dropdown entry i.
    /// </summary>
    List<Lok> myLokList;
    List<int> myZugnummerList; // Zugnummern entsprechend den Loks in myLokList
    Lok myLok;
    List<bool> bLokStartedList;
    /* ****** */
    int iNachladenZaehler = 0;
    /// <summary>
    /// Delegate bound to anzeigeAktualisieren and handed to Lok.addAnzeige by ref, so that a
    /// locomotive can push state changes back to this menu.
    /// </summary>
    Lok.AnzeigeAktualisieren myLokAnzeige;
    int myIndex;// zugauswahl
    /// <summary>
    /// Set for 0.3 s after OnDropdownSelect. While set, repeated dropdown clicks and toggle changes
    /// return early, so the programmatic refresh cannot feed values back into the locomotive.
    /// </summary>
    bool bSperreDoppelt = false;
    /// <summary>
    /// Dropdown index saved before OnDropdownSelect rebuilds the options; ResetSperreDoppelt
    /// restores it.
    /// </summary>
    int iSicherungAuswahl;
    /// <summary>
    /// Shown in a scrollable message box at start and whenever the help button is pressed.
    /// </summary>
    string myHelpText="Szenario Eisenbahn 2:\nÜber das Menü Eisenbahn2 kannst Du Züge aufsetzen. Die ersten 2 Züge bekommen je einen Fahrweg und fahren dann im Kreis. Den nächsten Zug kann man jeweils aufsetzen wenn der vorherige den Aufsetzbereich verlassen hat. Den 3. Zug kann man dann von Hand steuern (auch über den Knopf \"mitfahren\"). Man kann die Geschwindigkeit von Hand steuern oder dafür die Automatik einschalten, das Abbiegen an der nächsten Weiche, das Entkuppeln. Kuppeln erfolgt ähnlich wie bei der Märklin-Eisenbahn automatisch. ";
    // Start is called before the first frame update
    void Start()
    {
        // The scenario component sits on the parent object; registering MyReset lets it tear this
        // menu down on reset.
        myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        myEmptySzenario.MyResetFunction = MyReset; // zu Anfang anmelden
        /* ******holen von inactiv und batch script ********* */
        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();
        bMLokAnzeige = new List<bool>();
        myInstObjekte = GameObject.Find("InstObjekte");
        /* ******** Schienennetz finden ***************** */
        for (int i = 0; i < myInstObjekte.transform.childCount; i++)
        {
            Transform myTransAct = myInstObjekte.transform.GetChild(i);
            if (myTransAct.name.StartsWith("SchienenNetz"))
            {
                if((myTransAct.Find("Schiene1Ori").position- new Vector3(300f, 1.01f, -860f)).sqrMagnitude< 1f)
                {
                    mySchienenSystem = myTransAct.gameObject;
                    break;
                }
            }
        }
        // Runs after the network is known, because the train dropdown is filled from the network's
        // children.
        MenueEisenbahn2Einhaengen(); 
        /* ********* vorhandene Züge einsammeln ******** */
        myZuegeList = new List<GameObject>();
        // Find returns null for a missing "Zug1", and the .gameObject access then throws; the
        // empty catch makes that case leave the list empty.
        try
        {
            myZug = mySchienenSystem.transform.Find("Zug1").gameObject;
            myZuegeList.Add(myZug);
            if (!myZugnummerList.Exists(el => el == myZug.GetComponent<Zug>().myZugNummer))
            {
                myZugnummerList.Add(1);
            }
        }
        catch
        { }
        try
        {
            // The steering object is optional here; if it is absent, myZugsteuerung stays null and
            // Update enables the controls itself.
            myZugsteuerung = mySchienenSystem.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
        }
        catch
        {}
        /* ************** Ende vorhandene Zuege einsammeln *************** */
        /* ******** zu Anfang Anzeige der Steuerung setzen ************* */
        myLokAnzeige = anzeigeAktualisieren;
        /* ********************************************************** */
        mySchienenabbild = mySchienenSystem.GetComponent<Schienenabbild>();
        // The network's own menu must be visible in this scenario, so it is shown if it is
        // currently inactive.
        if (!mySchienenSystem.transform.Find("MenueSchienensystem").gameObject.activeInHierarchy)
        {
            mySchienenabbild.MenueSchienensystemAufblenden(); // wird hier im Szenario benötigt
        }
        // The rail menu is positioned relative to this scenario's movable area by the setPos3
        // coroutine.
        mySchienenabbild.mySzenarioMenue= transform.Find("VerschiebbarerBereich").gameObject;
            StartCoroutine(mySchienenabbild.setPos3());
        /* Liste der Loks die schon mal gefahren wurden: */
        myLokList = new List<Lok>();
        myZugnummerList = new List<int>();
        bLokStartedList = new List<bool>();
        // Opens the help text as soon as the scenario starts.
        OnButtonHilfePressed();
    }

    // Update is called once per frame
    void Update()
    {
        // Placement is still running, so all driving and placement controls stay off. The early
        // return also skips the block check below, which would otherwise re-enable placement.
        if (bZugWirdAufgesetzt)
        {
            myButtonStart.interactable = false;
            myToggleLinks.interactable = false;
            myToggleRechts.interactable = false;
            myButtonMitfahren.interactable = false;
            myButtonZugAufsetzen.interactable = false;
            if (myButtonEntkuppelnVorne != null) myButtonEntkuppelnVorne.interactable = false;
            if (myButtonEntkuppelnHinten!= null) myButtonEntkuppelnHinten.interactable = false;
            return;
        }
        // With no current train, the dropdown index is mapped to a name: value 0 looks for "Zug1",
        // value 2 looks for "Zug3". A missing child throws inside the try and leaves myZug null.
        if (!(mySchienenSystem == null) && myZug == null)
        {
            try
            {
                myZug = mySchienenSystem.transform.Find("Zug" + (myDropdownZugauswahl.value+1).ToString()).gameObject;
            }
            catch
            { }
        }
        // No train is selected, so driving controls go off, placement is offered, and the selected
        // index's started flag is cleared if the list reaches that far.
        if (myZug == null)
        {
            if ((myButtonStart != null))
            {
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonMitfahren.interactable = false;
                if (!bZugWirdAufgesetzt) myButtonZugAufsetzen.interactable = true;
                bZugAufgesetzt = false;
                if (bLokStartedList == null) bLokStartedList = new List<bool>();
                if (bLokStartedList.Count>myDropdownZugauswahl.value) bLokStartedList[myDropdownZugauswahl.value] = false;
                if (myButtonEntkuppelnVorne != null) myButtonEntkuppelnVorne.interactable = false;
                if (myButtonEntkuppelnHinten != null) myButtonEntkuppelnHinten.interactable = false;
            }
        }
        else if (myZug != myZugAlt||!bZugAufgesetzt)
        {
            myZugAlt = myZug;
            if (myZug != null&&!bZugWirdAufgesetzt)
            {
                /* ********Zug aufgesetzt und aber noch nicht fahrbereit ********* */
                try
                {
                    // If the lookup throws, the field keeps its earlier value, which may have been
                    // set by OnButtonMitfahrenPressed or cleared by anzeigeAktualisieren.
                    myZugsteuerung = mySchienenSystem.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
                }
                catch
                { }
                // Only without a steering object are the menu controls enabled. Otherwise
                // bZugAufgesetzt stays false and the check repeats next frame.
                if (myZugsteuerung == null)
                {
                     myButtonStart.interactable = true;
                     myToggleLinks.interactable = true;
                     myToggleRechts.interactable = true;
                     myButtonMitfahren.interactable = true;
                     myButtonZugAufsetzen.interactable = false;
                    bZugAufgesetzt = true;
                }
                /* *************** */
            }
            else if (myButtonStart != null)
            {
                myButtonStart.interactable = false;
                myToggleLinks.interactable = false;
                myToggleRechts.interactable = false;
                myButtonMitfahren.interactable = false;
                myButtonZugAufsetzen.interactable = false;
                bZugAufgesetzt = false;
            }
        }
        else if (myButtonStart != null && !myButtonStart.interactable
            && !myInaktivScript.GetZugsteuerungStatus())
        {
            myButtonStart.interactable = false;
            myToggleLinks.interactable = false;
            myToggleRechts.interactable = false;
            myButtonMitfahren.interactable = false;
            bZugAufgesetzt = false;
        }
        /* Lok-Entkuppeln einschalten wenn Lok steht: */
        if (myLokList!=null&&myLokList.Count > myDropdownZugauswahl.value && myLokList[myDropdownZugauswahl.value] != null && Mathf.Abs(myLokList[myDropdownZugauswahl.value].getSpeed()) < 0.1f && myButtonStart != null && myButtonStart.interactable)
        {
            if (myButtonEntkuppelnVorne != null) myButtonEntkuppelnVorne.interactable = true;
            if (myButtonEntkuppelnHinten != null) myButtonEntkuppelnHinten.interactable = true;
        }
        else
        {
            if (myButtonEntkuppelnVorne != null) myButtonEntkuppelnVorne.interactable = false;
            if (myButtonEntkuppelnHinten != null) myButtonEntkuppelnHinten.interactable = false;
        }
        /* ************* Zug aufsetzen **************** */
        if(mySchienenabbild!=null && myButtonZugAufsetzen != null)
        {
            bool bAufsetzErlaubt = true;
            List<Block> myAnfang= new List<Block>();
            myAnfang.Add(mySchienenabbild.getBlock(1));
            myAnfang.Add(mySchienenabbild.getBlock(2));
            myAnfang.Add(mySchienenabbild.getBlock(3));
            myAnfang.Add(mySchienenabbild.getBlock(4));
            for (int i = 0; i < myAnfang.Count; i++)
            {
                Block myActBlock = myAnfang[i];
                if(myActBlock!=null)
                {
                    if(myActBlock.GetLok()!=null||myActBlock.GetErsterWagen()!=null||(myActBlock.GetLetzterWagen()!=null))
                    {
                        bAufsetzErlaubt = false;
                        break;
                    }
                }
            }
            if(bAufsetzErlaubt)
            {
                myButtonZugAufsetzen.interactable = true;
            }
            else
            {
                myButtonZugAufsetzen.interactable = false;
            }
        }
    }

    void MenueEisenbahn2Einhaengen()
    {
        /* ***************** UI-Bereich Gebäude1Kamera holen *** */
        if (myStillstandskamera == null)
        {
            myEmptySzenario = gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();
             myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
             myStillstandskameraScript = 
                 myStillstandskamera.GetComponent<DalvoZo>();
             myStillstandskameraScript.bSperreObjektmenue = false;
             myStillstandskameraScript.FreigabeBedienung();
             myStillstandskameraScript.SperreBedienung(true);
            instObj = GameObject.Find("InstObjekte");
        }
        // Registers this object's menu together with its deletion callback; all following lookups
        // resolve paths under myEmptySzenario.MenueSzenario, and a missing path makes .gameObject
        // throw.
        myEmptySzenario.MenueSzenarioEinhaengen(gameObject,
            new EmptySzenario.Loeschaufruf(MenueEisenbahn2Loeschen)
            );
        /* **********************Button "AllesEinfrieren":********************** */
        GameObject myGButtonEinfrieren = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonAllesEinfrieren").gameObject;
        myButtonEinfrieren = myGButtonEinfrieren.GetComponent<Button>();
        myButtonEinfrieren.onClick.AddListener(OnButtonEinfrierenPressed);
        /* **********************Button "ZugAufsetzen":********************* */
        GameObject myGButtonZugAufsetzen = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonZugAufsetzen").gameObject;
        myButtonZugAufsetzen = myGButtonZugAufsetzen.GetComponent<Button>();
        myButtonZugAufsetzen.onClick.AddListener(OnButtonZugAufsetzenPressed);
        /* **********************Button "Mitfahren":******************** */
        GameObject myGButtonMitfahren = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonMitfahren").gameObject;
        myButtonMitfahren = myGButtonMitfahren.GetComponent<Button>();
        myButtonMitfahren.onClick.AddListener(OnButtonMitfahrenPressed);
        /* ****************Button "Nächstes Szenario":**************************** */
        GameObject myGButtonNaechstesSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNaechstesSzenario").gameObject;
        myButtonNaechstesSzenario = myGButtonNaechstesSzenario.GetComponent<Button>();
        myButtonNaechstesSzenario.onClick.AddListener(OnButtonNaechstesSzenarioPressed);
        /* *********************Button "Start":******************************* */
        GameObject myGButtonStart = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonStart").gameObject;
        myButtonStart = myGButtonStart.GetComponent<Button>();
        myButtonStart.onClick.AddListener(OnButtonStartPressed);
        // The label of the Start button alternates between "Start" and "Stop" with the selected
        // locomotive's started flag.
        myTextStartButton = myButtonStart.transform.Find("Text").gameObject.GetComponent<Text>();
        /* ***********************Button "EntkuppelnVorne":******************** */
        GameObject myGButtonEntkuppelnVorne = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonEntkuppelnVorne").gameObject;
        myButtonEntkuppelnVorne = myGButtonEntkuppelnVorne.GetComponent<Button>();
        myButtonEntkuppelnVorne.onClick.AddListener(OnButtonEntkuppelnVornePressed);
        /* ***********************Button "EntkuppelnHinten":******************** */
        GameObject myGButtonEntkuppelnHinten = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ButtonEntkuppelnHinten").gameObject;
        myButtonEntkuppelnHinten = myGButtonEntkuppelnHinten.GetComponent<Button>();
        myButtonEntkuppelnHinten.onClick.AddListener(OnButtonEntkuppelnHintenPressed);
        /* ***********************Button "Nachladen":******************** */
        GameObject myButtonNachladenG = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNachladen").gameObject;
        myButtonNachladen = myButtonNachladenG.GetComponent<Button>();
        myButtonNachladen.onClick.AddListener(OnButtonNachladenPressed);
        /* ***********************Button "Rechts":****************************** */
        GameObject myGButtonRechts = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ToggleRechts").gameObject;
        myToggleRechts = myGButtonRechts.GetComponent<Toggle>();
        myToggleRechts.onValueChanged.AddListener(OnToggleRechtsChanged);
        /* ***********************Button "Links":******************* */
        GameObject myGButtonLinks = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/ToggleLinks").gameObject;
        myToggleLinks = myGButtonLinks.GetComponent<Toggle>();
        myToggleLinks.onValueChanged.AddListener(OnToggleLinksChanged);
        /* ********************** Toggle "Time":******************* */
        GameObject myGButtonTime = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ToggleTime").gameObject;
        myToggleTime = myGButtonTime.GetComponent<Toggle>();
        myToggleTime.onValueChanged.AddListener(OnToggleTimeChanged);
        myGruppeZeit = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit").gameObject;
        // The time group's visibility starts out matching the toggle's current state.
        myGruppeZeit.SetActive(myToggleTime.isOn);
        GameObject myGButtonPlus = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonPlus").gameObject;
        myButtonPlus = myGButtonPlus.GetComponent<Button>();
        myButtonPlus.onClick.AddListener(OnButtonPlusPressed);
        GameObject myGButtonMinus = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonMinus").gameObject;
        myButtonMinus = myGButtonMinus.GetComponent<Button>();
        myButtonMinus.onClick.AddListener(OnButtonMinusPressed);
        // The time factor is written into the input field's placeholder text, not into the entered
        // value.
        myTextZeit = myGruppeZeit.transform.Find("InputField/Placeholder").GetComponent<Text>();
        /* **********************Dropdown "Zugauswahl":********************* */
        GameObject myDropdownZugauswahlG = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeSteuerung/DropdownZugauswahl").gameObject;
        myDropdownZugauswahl = myDropdownZugauswahlG.GetComponent<Dropdown>();
        /* **********************Button "Hilfe":********************* */
        GameObject myButtonHilfeg = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonHilfe").gameObject;
        myButtonHilfe = myButtonHilfeg.GetComponent<Button>();
        myButtonHilfe.onClick.AddListener(OnButtonHilfePressed);
        // Options are rebuilt from the network's "Zug…" children. The first one found is also
        // written straight into the label, and with no train a single placeholder option is used.
        myDropdownZugauswahl.ClearOptions();
        myOptions = new List<string>();

        bool bZugExistiert = false;
        for (int i = 0; i < mySchienenSystem.transform.childCount; i++)
        {
            Transform myTransAct = mySchienenSystem.transform.GetChild(i);

            if(myTransAct.name.StartsWith("Zug"))
            {
                if (!bZugExistiert)
                {
                    myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" + 
                        "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = myTransAct.name;
                }
                bZugExistiert = true;
                myOptions.Add(myTransAct.name);
            }
        }
        if(!bZugExistiert)
        {
            myOptions.Add("bitte aufsetzen");
            myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" +
                "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = "bitte Aufsetzen";
        }
        // Existing triggers are cleared before the click handler is added, so repeated hookups do
        // not stack several OnDropdownSelect calls per click.
        eventTriggerZugauswahl = myDropdownZugauswahl.GetComponent<EventTrigger>();
        eventTriggerZugauswahl.triggers.Clear(); // alte Triggers löschen, werden
        AddEventTrigger((eventData) => OnDropdownSelect(eventData), EventTriggerType.PointerClick,
            ref eventTriggerZugauswahl);
        myDropdownZugauswahl.AddOptions(myOptions);
        myDropdownZugauswahl.onValueChanged.AddListener(OnValueDropdownZugauswahlChanged);
        // Registers for time changes coming from the camera script and shows the current factor
        // straight away.
        myStillstandskameraScript.TimeActCallbackAnmelden(myTimeCallback);
        timeAct = myStillstandskameraScript.getTimeAct();
        myTextZeit.text = timeAct.ToString();
    }

    /// <summary>
    /// Undoes the hookup: every listener is removed and most control references are nulled. Update
    /// checks myButtonStart and the uncoupling buttons for null, so it does nothing with a removed
    /// menu. Called by the scenario menu and by MyReset.
    /// </summary>
    public void MenueEisenbahn2Loeschen() // Aufgerufen von Menüszenario
    {
        myEmptySzenario.MenueSzenarioLoeschen();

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
        myButtonHilfe.onClick.RemoveAllListeners();
        myButtonHilfe = null;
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
        // dropdown-EventTrigger loeschen:
        eventTriggerZugauswahl.triggers.Clear();
        myDropdownZugauswahl.onValueChanged.RemoveAllListeners();
        /* ********* Callback abmelden ****************** */
        myStillstandskameraScript.TimeActCallbackLoeschen(myTimeCallback);
    }

    /* ************Aufrufe von den Buttons*********** */
    void OnButtonSignal1aPressed()
    {
        // Switches the signal from red to the other state, or from any other state to red, and
        // tints the button image to match.
        if (mySignal1a.myStatus == enumSig.rot)
        {
            mySignal1a.OnButtonGruenPressed();
            myImage1a.color = Color.green;
        }
        else
        {
            mySignal1a.OnButtonRotPressed();
            myImage1a.color = Color.red;
        }
    }

    void OnButtonSignal1bPressed()
    {
        if (mySignal1b.myStatus == enumSig.rot)
        {
            mySignal1b.OnButtonGruenPressed();
            myImage1b.color = Color.green;
        }
        else
        {
            mySignal1b.OnButtonRotPressed();
            myImage1b.color = Color.red;
        }
    }

    void OnButtonSignal2aPressed()
    {
        if (mySignal2a.myStatus == enumSig.rot)
        {
            mySignal2a.OnButtonGruenPressed();
            myImage2a.color = Color.green;
        }
        else
        {
            mySignal2a.OnButtonRotPressed();
            myImage2a.color = Color.red;
        }
    }

    void OnButtonSignal2bPressed()
    {
        if (mySignal2b.myStatus == enumSig.rot)
        {
            mySignal2b.OnButtonGruenPressed();
            myImage2b.color = Color.green;
        }
        else
        {
            mySignal2b.OnButtonRotPressed();
            myImage2b.color = Color.red;
        }
    }

    void OnButtonEinfrierenPressed()
    {
    }

    void OnButtonNaechstesSzenarioPressed()
    {
    }

    /* ******************Wenn der Zug aufegesetzt wird (wird aufgesetzt ist aber nicht fahrbereit): */
    void OnButtonZugAufsetzenPressed()
    {
        // The flag is set first, so Update locks all controls during the multi-second placement
        // coroutine.
        bZugWirdAufgesetzt = true;
        myButtonZugAufsetzen.interactable = false;
        // Cleared so that a failed lookup below leaves null and the train is created.
        myZug = null; // Gleiche Zugnummer wird von Zug.Start() auch vergeben
        try
        {
            // Checks whether the next number is already in use; with iZugNummerAct 2, a child
            // named "Zug3" aborts placement with an error message.
            myZug = mySchienenSystem.transform.Find("Zug"+(iZugNummerAct+1).ToString()).gameObject;

        }
        catch
        { }
        if (myZug == null)
        {
            iTasteZugAufsetzenGedrueckt++;
            // The template under "Vorlagen" is cloned and then re-parented to the rail network
            // below.
            GameObject myNeuZugG = Instantiate(GameObject.Find("Vorlagen").transform.Find("Zug").gameObject
            // Zug wird nicht mehr in SchienenNetz_3_MitBahnsteig instantiiert  sondern unter
            // Vorlagen hier instantiieren, dann bekommt Zug auch kein Weltkoordinatensystem. Nach setParent
            // bekommt Zug linker Block das System des Platzierobjekt (also den Platz des linken Blocks)
            // Der Zug wird als parent für Platzierobjekt gesetzt, da aber der Zug über den Block mit linker Blockkoord.
            // bewegt wird bleibt es dabei.
            // Dadurch, daß das als Child von Platzierobjekt gesetzt wird ist das Koordinatensystem das des linken Blockes
            );
            myZugScript = myNeuZugG.GetComponent<Zug>();
            // Bei myZugScript.schienenNetz = mySchienenSystem; in myZugScript.aufsetzenLok() wird auf das Parent gehängt -> Platziererobjekt
            myZugScript.enabled = false;
            myZugScript.schienenNetz = mySchienenSystem;
            myNeuZugG.transform.SetParent(mySchienenSystem.transform);
            // Zero means this menu has placed no train yet, so the option list starts fresh and
            // drops the placeholder. The first placement with number 1 yields options ["Zug1"].
            int iLetzteZugnummer = iZugNummerAct;
            // The object is named "Zug" plus the new number, so ZugAufsetzenWeiter and
            // OnValueDropdownZugauswahlChanged can find it by name.
            iZugNummerAct = myInaktivScript.GetZugNummer();
            myNeuZugG.name = "Zug" + iZugNummerAct.ToString();
            myZugScript.myZugScriptIni(iZugNummerAct);
            myZugnummerList.Add(iZugNummerAct);
            myZuegeList.Add(myNeuZugG);
            myNeuZugG.SetActive(true);
            bMLokAnzeige.Add(false);
            if (iLetzteZugnummer == 0)
            {
                myOptions = new List<string>();
                myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" +
                "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = myNeuZugG.name;
            }
            myOptions.Add(myNeuZugG.name);
            myDropdownZugauswahl.ClearOptions();
            myDropdownZugauswahl.AddOptions(myOptions);
            // The remaining steps run in a coroutine; it waits at least one second before its
            // first lookup.
            StartCoroutine(ZugAufsetzenWeiter());
            // dieser Workaround wg. Procedural Animation, Start() muss früher aufgerufen werde (schienenObjekt)
        }
        else
        {
            myInaktivScript.MessageBox("Fehler: Zugnummer schon vergeben");
        }
    }

    /// <summary>
    /// Runs three polled phases, each with up to 100 one-second waits: finding the train, placing
    /// the locomotive and placing the wagons. A counter below 100 after a loop means the loop ended
    /// by break. If any phase exhausts its 100 tries, the controls are not enabled, but
    /// bZugWirdAufgesetzt is still cleared at the end.
    /// </summary>
    IEnumerator ZugAufsetzenWeiter()
    {
        int iZaehlerVersuche = 0;
        // This local variable hides the field of the same name, so the coroutine does not change
        // the field myZug.
        GameObject myZug = null;
        for (iZaehlerVersuche = 0; iZaehlerVersuche < 100; iZaehlerVersuche++)
        {
            yield return new WaitForSeconds(1);
            try
            {
                myZug = mySchienenSystem.transform.Find("Zug"+iZugNummerAct.ToString()).gameObject;
            }
            catch
            { }
            if (myZug != null) break;
        }
        if (iZaehlerVersuche < 100)
        {
            myZugScript = myZug.GetComponent<Zug>();
            myZugScript.aufsetzenLok();

            for (iZaehlerVersuche = 0; iZaehlerVersuche < 100; iZaehlerVersuche++)
            {
                yield return new WaitForSeconds(1);
                if (!myZugScript.aufsetzenRunning()) break;
            }
            if (iZaehlerVersuche < 100)
            {
                myZugScript.aufsetzenWagen();
                for (iZaehlerVersuche = 0; iZaehlerVersuche < 100; iZaehlerVersuche++)
                {
                    yield return new WaitForSeconds(1);
                    if (!myZugScript.aufsetzenRunning()) break;
                }
                if (iZaehlerVersuche < 100)
                {
                    myButtonMitfahren.interactable = true;
                    myButtonStart.interactable = true;
                    myToggleLinks.interactable = true;
                    myToggleRechts.interactable = true; 
                    // Takes the first child with a Lok component. It is appended only if myLokList
                    // is still shorter than the train number's index + 1; for example, index 2
                    // with 2 locomotives listed appends, while 3 listed skips.
                    for (int i = 0; i < myZug.transform.childCount; i++)
                    {
                        myLok = myZug.transform.GetChild(i).gameObject.GetComponent<Lok>();
                        if (myLok != null)
                        {
                            int iZugIndex = myZugnummerList.FindIndex(el => el == iZugNummerAct);
                            if (myLokList.Count >= iZugIndex + 1)
                            {
                                break; 
                            }
                            myLokList.Add(myLok);
                            bLokStartedList.Add(false);
                            break;
                        }
                    }
                    // The display callback is added once per locomotive; the flag and the
                    // selection then use the dropdown's current index.
                    int idx = myLokList.FindIndex(el => el == myLok);
                    if (!bMLokAnzeige[idx])
                    {
                        myLokList[idx].addAnzeige(ref myLokAnzeige);
                    }
                    bMLokAnzeige[myDropdownZugauswahl.value] = true;
                    myLokList[myDropdownZugauswahl.value].LokAuswaehlen();
                    // Saves the train's menu, marks the train script inactive and flags the train
                    // as placed for Update.
                    myZugScript.menueSichern();
                    myZugScript.bAktive = false;
                    bZugAufgesetzt = true;
                    /* ******* mit Routing routen ********/
                    if (iTasteZugAufsetzenGedrueckt == 1)
                    {
                        /* ********Route für Lok zum "Motzen" bei income149 -> Schiene131 ***** */
                        GameObject myStartObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene145").Schiene;
                        GameObject myStopObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene169").Schiene;
                        mySchienenabbild.FahrwegAnlegenBatch(myStartObj, myStopObj);
                        // vorher wird der Fahrweg für den Zug angelegt. Wenn der Zug dann an der Weiche "Schiene169" steht kann der Fahrweg für die Lok angelegt werden
                        myStartObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene166").Schiene;
                        myStopObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene170").Schiene;
                        mySchienenabbild.FahrwegFortsetzenBatch(myStartObj, myStopObj);
                        GameObject myStartObjLok = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene131").Schiene;
                        mySchienenabbild.FahrwegAnlegenLokBatch(myLok, myStartObjLok);
                        // Update re-enables placement once blocks 1–4 are free again.
                        myButtonZugAufsetzen.interactable = false; // bis der Zug aus dem Bereich raus ist

                        /* ************************************************ */
                    }
                    /* ******* Zusatzgleise einschalten ********* */
                    else if (iTasteZugAufsetzenGedrueckt == 2)
                    {
                        GameObject myStartObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene1131").Schiene;
                        GameObject myStopObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene199").Schiene;
                        mySchienenabbild.FahrwegAnlegenBatch(myStartObj, myStopObj);
                        myStartObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene190").Schiene;
                        myStopObj = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene1125").Schiene;
                        mySchienenabbild.FahrwegFortsetzenBatch(myStartObj, myStopObj);
                        GameObject myStartObjLok = mySchienenSystem.GetComponent<SchieneEmpty>().mySchienenliste.Find(el => el.Schiene.name == "Schiene188").Schiene;
                        mySchienenabbild.FahrwegAnlegenLokBatch(myLok, myStartObjLok);
                        myButtonZugAufsetzen.interactable = false; // bis der Zug aus dem Bereich raus ist
                    }
                    /* ******************* */
                }
            }
        }
        // Cleared whatever the outcome, so Update resumes its normal control logic.
        bZugWirdAufgesetzt = false;
        // Nachwachsende Waggons loeschen
        int idx2 = myLokList.FindIndex(el => el == myLok);
        myLokList[idx2].nWLoeschen();
    }
    /* ***************** mitfahren ************************* */
    void OnButtonMitfahrenPressed()
    {
        // The train is cleared first; the steering selection below sets it again.
        myZug = null;
        if (myZugnummerList.Count == 0)
        {
            myInaktivScript.MessageBox("Bitte erst Zug aufsetzen");
            return;
        }
        // Switches the camera to driving and starts the steering object found next to the network,
        // then selects the locomotive matching the dropdown index.
        myStillstandskameraScript.OnButtonFahrenPressed();
        myZugsteuerung = mySchienenSystem.transform.parent.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
        myZugsteuerung.Start();
        myInaktivScript.ListLoks(true);
        myInaktivScript.stopLok = false;
        myZugsteuerung.OnButtonLokListXPressed(myDropdownZugauswahl.value);
        myLok = myZugsteuerung.getLok();
        // The train is the locomotive's parent, and its number becomes iZugNummerAct.
        myZug = myLok.transform.parent.gameObject;
        Zug myZugScriptAkt = myZug.GetComponent<Zug>();
        iZugNummerAct = myZugScriptAkt.myZugNummer;
        // When the lists do not yet hold an entry for this train's index, the locomotive and its
        // number are appended and the dropdown is rebuilt.
        int idx = myZugnummerList.FindIndex(el => el == iZugNummerAct);
        if (myLokList.Count < idx + 1)
        {
            myLokList.Add(myLok);
            myZugnummerList.Add(iZugNummerAct);
            ZugDropdownAktualisieren();
        }
        // The display callback is added only once per index; afterwards the menu's own driving
        // controls are disabled while the steering panel is used.
        if (bMLokAnzeige.Count == 0 || !bMLokAnzeige[myDropdownZugauswahl.value] )
        {
            myLokList[myDropdownZugauswahl.value].addAnzeige(ref myLokAnzeige);
        }
        bMLokAnzeige[myDropdownZugauswahl.value] = true;
        myLokList[myDropdownZugauswahl.value].LokAuswaehlen();
        myButtonStart.interactable = false;
        myToggleLinks.interactable = false;
        myToggleRechts.interactable = false;
        myButtonEntkuppelnVorne.interactable = false;
        myButtonEntkuppelnHinten.interactable = false;
    }

    /// <summary>
    /// Rebuilds the options from the network's "Zug…" children. The label shows the train whose
    /// number equals iZugNummerAct, and the placeholder is used when none exist.
    /// </summary>
    void ZugDropdownAktualisieren()
    {
        myDropdownZugauswahl.ClearOptions();
        myOptions = new List<string>();
            
        bool bZugExistiert = false;
        for (int i = 0; i < mySchienenSystem.transform.childCount; i++)
        {
            Transform myTransAct = mySchienenSystem.transform.GetChild(i);

            if (myTransAct.name.StartsWith("Zug"))
            {
                if(myTransAct.GetComponent<Zug>().myZugNummer== iZugNummerAct)
                {
                    myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" +
                "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = myTransAct.name;

                }
                bZugExistiert = true;
                myOptions.Add(myTransAct.name);
            }
        }
        if (!bZugExistiert)
        {
            myOptions.Add("bitte aufsetzen");
            myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" +
                "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = "bitte Aufsetzen";
        }
        myDropdownZugauswahl.AddOptions(myOptions);
    }

    /* **************************Start******************************* */
    void OnButtonStartPressed()
    {
        // Toggles the selected index's started flag. Starting releases the brake, switches on
        // automatic mode and enables the direction toggles; stopping applies the brake.
        // bLokStartedList must have an entry at the dropdown index.
        if (myZugnummerList.Count == 0)
        {
            myInaktivScript.MessageBox("Bitte erst Zug aufsetzen");
            return;
        }
        if (!bLokStartedList[myDropdownZugauswahl.value])
        {
            bLokStartedList[myDropdownZugauswahl.value] = true;
            myLokList[myDropdownZugauswahl.value].fBremse(false);
            myLokList[myDropdownZugauswahl.value].setAutomatik(true);
            myTextStartButton.text = "Stop";
            myToggleRechts.interactable = true;
            myToggleLinks.interactable = true;
        }
        else
        {
            bLokStartedList[myDropdownZugauswahl.value] = false;
            myLokList[myDropdownZugauswahl.value].fBremse(true);
            myTextStartButton.text = "Start";
        }
    }

    /* ********    entkuppeln     *********** */
    void OnButtonEntkuppelnVornePressed()
    {
        // Returns if no locomotive is stored at the selected index; otherwise the brake is
        // released before the locomotive uncouples.
        if (myLokList[myDropdownZugauswahl.value] == null) return;
        myLokList[myDropdownZugauswahl.value].fBremse(false);
        myLokList[myDropdownZugauswahl.value].entkuppelnVorne();
    }

    void OnButtonEntkuppelnHintenPressed()
    {
        if (myLokList[myDropdownZugauswahl.value] == null) return;
        myLokList[myDropdownZugauswahl.value].fBremse(false);
        myLokList[myDropdownZugauswahl.value].entkuppelnHinten();
    }
    /* ************************** Nachladen ****************************** */
    void OnButtonNachladenPressed()
    {
        // The counter is 1-based against the path array: with 2 paths, presses 1 and 2 load
        // entries 0 and 1, and press 3 reports that everything is loaded. The button stays
        // disabled until myRuecksprung runs.
        iNachladenZaehler++;
        if (iNachladenZaehler > myEmptySzenario.PfadnamenNachladen.Length)
        {
            myInaktivScript.MessageBox("Es ist schon alles nachgeladen");
            return;
        }
        myBatchScript.BatchdateiNachladen(myEmptySzenario.PfadnamenNachladen[iNachladenZaehler - 1], myRuecksprung, Vector3.zero);
        myButtonNachladen.interactable = false;
    }

    /* ******************Rücksprungfunktion nach dem Laden des Modells***** */
    public void myRuecksprung(bool bResult)
    {
        if (bResult)
        {
            myInaktivScript.MessageBox("Nachladen fertig");
        }
        else
        {
            myInaktivScript.MessageBox("Fehler Nachladen");
        }
        myButtonNachladen.interactable = true;
    }

    /* ******************* Rechts / links ********/
    void OnToggleLinksChanged(bool on)
    {
        // If no locomotive is stored at the selected index, it is taken from the current train,
        // appended if missing, and given the display callback. The toggle state is then forwarded
        // to the locomotive's left-turn setting.
        if (bSperreDoppelt) return;
        if (myLokList[myDropdownZugauswahl.value] == null)
        {
            if (myZug == null) return;
            for (int idx = 0; idx < myZug.transform.childCount; idx++)
            {
                myLok = myZug.transform.GetChild(idx).gameObject.GetComponent<Lok>();
                if (myLok != null)
                {
                    int iZugIndex = myZugnummerList.FindIndex(el => el == iZugNummerAct);
                    if (myLokList.Count >= iZugIndex + 1)
                    {
                        break;
                    }
                    myLokList.Add(myLok);
                    myZugnummerList.Add(iZugNummerAct);
                    break;
                }
            }
            myLokList[myDropdownZugauswahl.value].addAnzeige(ref myLokAnzeige);
            bMLokAnzeige[myDropdownZugauswahl.value] = true;
            myLokList[myDropdownZugauswahl.value].LokAuswaehlen();
        }
        if (myLokList[myDropdownZugauswahl.value] != null)
        {
            myLokList[myDropdownZugauswahl.value].nWLinks(on);
        }
        else
        {
            myToggleLinks.interactable = false;
            myToggleLinks.isOn = false;
        }
    }

    /// <summary>
    /// Same flow as OnToggleLinksChanged, but for the right-turn setting of the selected
    /// locomotive.
    /// </summary>
    void OnToggleRechtsChanged(bool on)
    {
        if (bSperreDoppelt) return;
        if (myLokList[myDropdownZugauswahl.value] == null)
        {
            if (myZug == null) return;
            for (int idx = 0; idx < myZug.transform.childCount; idx++)
            {
                myLok = myZug.transform.GetChild(idx).gameObject.GetComponent<Lok>();
                if (myLok != null)
                {
                    int iZugIndex = myZugnummerList.FindIndex(el => el == iZugNummerAct);
                    if (myLokList.Count >= iZugIndex + 1)
                    {
                        break;
                    }
                    myLokList.Add(myLok);
                    myZugnummerList.Add(iZugNummerAct);
                    break;
                }
            }
            myLokList[myDropdownZugauswahl.value].addAnzeige(ref myLokAnzeige);
            bMLokAnzeige[myDropdownZugauswahl.value] = true;
            myLokList[myDropdownZugauswahl.value].LokAuswaehlen();
        }
        if (myLokList[myDropdownZugauswahl.value] != null)
        {
            myLokList[myDropdownZugauswahl.value].nWRechts(on);
        }
        else
        {
            myToggleRechts.interactable = false;
            myToggleRechts.isOn = false;
        }
    }

    /// <summary>
    /// Called by locomotives through the myLokAnzeige delegate; calls for any locomotive other than
    /// the selected one are ignored. Setting isOn fires the toggle listeners, which pass the same
    /// value back unless bSperreDoppelt is set.
    /// </summary>
    public void anzeigeAktualisieren(GameObject myLokGame) // Zugsteuerung verschwindet
    {
        if (myLokList == null || myLokList.Count <= myDropdownZugauswahl.value || myLokGame != myLokList[myDropdownZugauswahl.value].gameObject) return;
        
        if (myLokList[myDropdownZugauswahl.value] != null)
        {
            if (myLokList[myDropdownZugauswahl.value].getNWLinks())
            {
                myToggleLinks.isOn = true;
            }
            else
            {
                myToggleLinks.isOn = false;
            }
            if (myLokList[myDropdownZugauswahl.value].getNWRechts())
            {
                myToggleRechts.isOn = true;
            }
            else
            {
                myToggleRechts.isOn = false;
            }
        }
        // When the steering object is being deleted, the driving controls are switched off and the
        // reference is dropped, so Update looks for the steering object again.
        if(myZugsteuerung != null && myZugsteuerung.isBeeingDeleted())
        {
            myButtonStart.interactable = false;
            myToggleLinks.interactable = false;
            myToggleRechts.interactable = false;
            myButtonEntkuppelnVorne.interactable = false;
            myButtonEntkuppelnHinten.interactable = false;
            myZugsteuerung = null;
        }
    }

    /* ****************Zeit**************** */
    void OnToggleTimeChanged(bool bOn)
    {
        // Shows or hides the Plus/Minus time group with the toggle.
        if (bOn)
        {
            myGruppeZeit.SetActive(true);
        }
        else
        {
            myGruppeZeit.SetActive(false);
        }
    }

    void OnButtonPlusPressed()
    {
        // The current factor is read from the camera first, so changes arriving from outside are
        // respected. For example, 6.5 becomes 7.0, and at 7.0 nothing happens.
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct < timeMax)
        {
            timeAct += timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }

    void OnButtonMinusPressed()
    {
        // Example: 1.0 becomes 0.5, and at 0.5 nothing changes because the value is no longer
        // above timeMin.
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct > timeMin)
        {
            timeAct -= timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }

    /// <summary>
    /// Registered with EmptySzenario in Start; it removes the menu and deactivates this object.
    /// </summary>
    public void MyReset()
    {
        MenueEisenbahn2Loeschen();
        gameObject.SetActive(false);
    }

    /* *********************Zugauswahl umgeschaltet:***************** */
    void OnValueDropdownZugauswahlChanged(int Arg0)
    {
        // Uses the index into the parallel lists. With train numbers [1, 3] and Arg0 = 1, it
        // selects "Zug3", sets the Start label from the started flag and refreshes the toggles.
        if (myLokList.Count == 0) return;
        myLok = myLokList[Arg0];
        myZug = mySchienenSystem.transform.Find("Zug" + myZugnummerList[Arg0].ToString()).gameObject;
        myIndex = Arg0;
        bZugAufgesetzt = true;
        if (bLokStartedList[Arg0])
        {
            myTextStartButton.text = "Stop";
        }
        else
        {
            myTextStartButton.text = "Start";
        }
        anzeigeAktualisieren(myLokList[Arg0].gameObject);
    }
    /* *****************Callback für Zeit vom Server************ */
    public void myTimeCallback(float myTimeActU)
    {
        timeAct = myTimeActU;
        myTextZeit.text = timeAct.ToString();
    }

    /* ***************Patch für das Problem, daß nach dem Aufsetzen von Zügen 
     das Dropdown aktualisiert aber nicht den Text des Labels******** */
    public void OnDropdownSelect(BaseEventData data)
    {
         // On each click the parallel lists are rebuilt from the network's "Zug…" children.
         // Started flags carry over for locomotives that existed before, matched by object
         // reference, and are false for new ones.
         if(bSperreDoppelt)
          return;
            iSicherungAuswahl = myDropdownZugauswahl.value;
            myOptions = new List<string>();

            /* *******Merken was schon fährt *****/
            List<Lok> myLokAlteList = new List<Lok>();
            for (int i = 0; i < myLokList.Count; i++)
            {
                myLokAlteList.Add(myLokList[i]);
            }
            List<bool> bLokStartedAlteList = new List<bool>();
            for (int i = 0; i < myLokList.Count; i++)
            {
                 bLokStartedAlteList.Add(bLokStartedList[i]);
            }
            myLokList.Clear();
            bLokStartedList.Clear();
            myZugnummerList.Clear();
            myZuegeList.Clear();
            bool bZugExistiert = false;
            bool bDropDownUpdate = false;
            int iIndexZaehler = 0;
            bMLokAnzeige.Clear();
            for (int i = 0; i < mySchienenSystem.transform.childCount; i++)
            {
                Transform myTransAct = mySchienenSystem.transform.GetChild(i);

                if (myTransAct.name.StartsWith("Zug"))
                {
                    bZugExistiert = true;
                    myOptions.Add(myTransAct.name);
                    // The dropdown is replaced only when the collected names differ from the
                    // existing options; otherwise the current options stay untouched.
                    if (myDropdownZugauswahl.options.Count <= i ||
                        myTransAct.name != myDropdownZugauswahl.options[iIndexZaehler++].text)
                    {
                        bDropDownUpdate = true;
                    }
                    // The locomotive is the child "Lok" plus the name's suffix, and the suffix is
                    // the train number: "Zug12" gives "Lok12" and 12. int.Parse throws if the
                    // suffix is not numeric.
                    Lok myLokAct = myTransAct.Find("Lok"+myTransAct.name.Substring(3)).GetComponent<Lok>();
                    myLokList.Add(myLokAct);
                    myZugnummerList.Add(int.Parse(myTransAct.name.Substring(3)));
                    myZuegeList.Add(myTransAct.gameObject);
                    bMLokAnzeige.Add(false);
                    int idx = myLokAlteList.FindIndex(el=>el== myLokAct);
                    if (idx >= 0)
                    {
                        bLokStartedList.Add(bLokStartedAlteList[idx]);
                    }
                    else
                    {
                        bLokStartedList.Add(false);
                    }
                }
            }
            if (bDropDownUpdate)
            {
                myDropdownZugauswahl.ClearOptions();
                myDropdownZugauswahl.AddOptions(myOptions);
            }
            if (!bZugExistiert)
            {
                myOptions.Add("bitte aufsetzen");
                myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/" +
                    "GruppeSteuerung/DropdownZugauswahl/Label").gameObject.GetComponent<Text>().text = "bitte Aufsetzen";
            }
            myLokAlteList.Clear();
            bLokStartedAlteList.Clear();
        // With exactly one option, index 0 is selected directly so its lists and labels are set
        // up.
        if (myOptions.Count == 1)
        {
            OnValueDropdownZugauswahlChanged(0); // erstellt auch bLokStartedList wenn zuerst aufgesetzt wird.
        }
        // Locks the handlers and schedules the delayed restore of the selection.
        bSperreDoppelt = true;
        StartCoroutine(ResetSperreDoppelt());
    }

    IEnumerator ResetSperreDoppelt()
    { yield return new WaitForSeconds(0.3f);
        // Rebuilding the options can move the selection, so the saved index is restored after 0.3
        // s. This happens while the lock is still set, so toggle changes fired by the refresh
        // return early; the Start label is then set from the started flag.
        myDropdownZugauswahl.value = iSicherungAuswahl;
        bSperreDoppelt = false;
        if (bLokStartedList != null && bLokStartedList.Count > myDropdownZugauswahl.value  &&
            bLokStartedList[myDropdownZugauswahl.value] )
        {
            myTextStartButton.text = "Stop";
            myToggleRechts.interactable = true;
            myToggleLinks.interactable = true;
        }
        else
        {
            myTextStartButton.text = "Start";
        }
    }
    // EventTrigger mit der Start-Function zuweisen
    private void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType, ref EventTrigger myEventTrigger)
    {
        // Wraps the action in a TriggerEvent, creates an entry for the given event type and
        // appends it to the trigger's list.
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke(eventData)); // siehe: https://forum.unity.com/threads/easy-way-to-add-triggers-to-event-triggers-by-script.278163/
        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        myEventTrigger.triggers.Add(entry);
    }

    /* *******************************Hilfe********************** */
    void OnButtonHilfePressed()
    {
        // Shows the scenario help in a scrollable message box.
        myInaktivScript.MessageBoxScroll(myHelpText);
    }
}
