/*
 * Provides the on-screen train control menu for one selected locomotive (Lok) and keeps the menu
 * and the Lok in step. Start fetches the shared Inaktiv object, shows the reusable menu and wires
 * its buttons, toggles, sliders and event triggers in LokmenueEinhaengen. A Lok is chosen either
 * by a ray from the active camera or from a dropdown list, and it gets this instance's display
 * callback. FixedUpdate then mirrors the Lok's speed, force, direction, automatic mode and route
 * state into the menu each physics step. Ending control or the main-menu button unwires the menu
 * in LokmenueAushaengen and destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Zugsteuerung : MonoBehaviour
{
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    /// <summary>
    /// Menu root fetched from Inaktiv by name; it is activated and deactivated rather than created,
    /// so the same object is reused by every instance.
    /// </summary>
    private GameObject myMenueZugsteuerung;
    private Transform targetPos;

    /// <summary>
    /// Camera child "KameraLok" of the controlled Lok; it is switched on while that Lok is selected
    /// and off when control moves away or ends.
    /// </summary>
    private GameObject myLokKameraG;
    /// <summary>
    /// The Lok's "Anzeige" child, kept only if it was visible and then hidden at selection;
    /// ZugsteuerungBeenden shows it again, and a null here means nothing is restored.
    /// </summary>
    private GameObject myLokAnzeigeG;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandsScript;
    private GameObject myOberflieger;
    /// <summary>
    /// True when Start hid "MenuePositionsanzeige" because the Stillstandskamera was active;
    /// ZugsteuerungBeenden then shows it again and clears the flag.
    /// </summary>
    private bool bPosMenueAus;
    private GameObject myTachoNadel;
    private GameObject myBalkenFahrkraft;
    private GameObject myImageTraktion;
    private GameObject myImageBremsen;
    /// <summary>
    /// Chooses between building and hiding the dropdown in OnButtonLokAuswaehlenListePressed; the
    /// shown code only ever sets it to false.
    /// </summary>
    private bool bToggleList;
    public EventTrigger eventTrigger;
    public EventTrigger eventTrigger2;
    public EventTrigger eventTrigger3;
    private Button myButtonLokAuswaehlenBlick;
    private Button myButtonLokAuswaehlenListe;
    private Button myButtonFPlus;
    private Button myButtonFMinus;
    private Button myButtonFertig;
    private Button myButtonAufsetzen;
    private Button myButtonEntkuppelnVorne;
    private Button myButtonEntkuppelnHinten;
    private Button myButtonNachVorne;
    private Toggle myAutoEin;
    private Toggle myVorwaerts;
    private Toggle myRueckwaerts;
    private Toggle myBremseAngelegt;
    private Toggle myWeicheRechts;
    private Toggle myWeicheLinks;
    private Toggle myZielFixieren;
    private Toggle myToggle_nWLinks;
    private Toggle myToggle_nWGeradeaus;
    private Toggle myToggle_nWRechts;
    private GameObject myPanelFahrweg;
    private Slider myBlickHor;
    private Slider myBlickVert;
    private Text myDigTachoWert;
    private Slider mySliderHorizontal;
    private Slider mySliderVertikal;
    private Image myPanelRechts;
    private Image myPanelLinks;
    private GameObject AnzeigeZugtrennung;
    
    ///dropDropDownListe
    public struct myDropData {
        public GameObject myGame;
        public string myName;
    }
    
    private Dropdown myDropdownLoks;
    /// <summary>
    /// Last physics step's Lok automatic state and toggle state, used by FixedUpdate to tell which
    /// side changed.
    /// </summary>
    bool myAutoAltLok, myAutoAltToggle;
    /// <summary>
    /// Last physics step's reverse toggle state, used by FixedUpdate to detect a user click on the
    /// direction toggles.
    /// </summary>
    bool myRueckwaertsAlt;
    /// <summary>
    /// Built in the same order as the dropdown options, so a dropdown value indexes straight into
    /// this list.
    /// </summary>
    List<myDropData> myDropDataListLoks;
    public EventTrigger eventTriggerLoks;

    /// <summary>
    /// Set at the end of Start so a second call to the public Start does nothing.
    /// </summary>
    private bool isActive;
    /// <summary>
    /// Route state from the previous physics step, used to refresh the switch toggles once when the
    /// Lok leaves its route.
    /// </summary>
    private bool bLokAufFahrwegAlt;
    private bool bIsBeeingDeleted;
    private List<string> myListTag;
    private GameObject myObjectAlt;
    private GameObject myGOFound;
    /// <summary>
    /// myLok is the controlled Lok that every handler acts on, and all of them return early while
    /// it is null; myLok2 is the candidate found by the ray; myLokAct is read only for the brake
    /// toggle.
    /// </summary>
    private Lok myLok, myLok2, myLokAct;

    private bool bBlockSel;
    

    /// <summary>
    /// Delegate bound to anzeigeAktualisieren in Start and handed to each selected Lok through
    /// addAnzeige, then removed with delAnzeige before this object is destroyed.
    /// </summary>
    private Lok.AnzeigeAktualisieren myLokAnzeige;


    public void Start()
    {

        // Guards against repeated initialisation, because Start is public and may be called again.
        if (isActive)
        {
            return;
        }

        // OnButtonLokListXPressed resolves the same object, so the lookup is skipped if that
        // already happened.
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }

        myInactiveScript.SetZugsteuerungStatus(true);
        LokmenueEinhaengen();

        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        myOberflieger = GameObject.Find("Oberflieger");
        // The flag is set here; the Lok selection handlers set it back to false.
        myInactiveScript.stopLok = true;
        if(myStillstandskamera.activeInHierarchy)
        {
            myInactiveScript.deActivate("MenuePositionsanzeige");
            bPosMenueAus = true;
        }
        bToggleList = false;
        myAutoAltLok = true;
        myAutoAltToggle = true;
        isActive = true;

        // Assigned before any Lok is selected so addAnzeige receives a bound delegate.
        myLokAnzeige = anzeigeAktualisieren;

        bLokAufFahrwegAlt = false;
    }

    private void FixedUpdate()
    {
        if(myLok != null)
        {
            float myTemp = myLok.getSpeed();
            // The speed is cut down to a multiple of 0.2 in double arithmetic and then multiplied
            // by 5; for example 3.37 leaves a remainder of about 0.17, and 3.2 * 5 gives 16.
            myDigTachoWert.text = ((myTemp - myTemp % 0.2) * 5.0).ToString();
            // The needle turns 9 degrees clockwise per speed unit, so a speed of 20 gives -180
            // degrees and 3.37 gives about -30.3 degrees.
            myTachoNadel.transform.rotation = Quaternion.Euler(0, 0, -myTemp * 180.0f / 20.0f);

            // The direction toggles can only be changed near standstill, with |speed| at 0.1 or
            // below.
            if(Mathf.Abs(myTemp) > 0.1f)
            {
                myRueckwaerts.interactable = false;
                myVorwaerts.interactable = false;
            }
            else
            {
                myRueckwaerts.interactable = true;
                myVorwaerts.interactable = true;
            }

            bool bOK;
            bOK = true;

            // A change of the reverse toggle since the last step counts as a user click and is
            // passed to the Lok. Otherwise the toggles are set from the Lok, so direction changes
            // made by the Lok itself show up in the menu.
            if (myRueckwaerts.isOn && !myRueckwaertsAlt)
            {
                myLok.setFahrtrichtung(true);
                bOK = false;
            }
            else if (!myRueckwaerts.isOn && myRueckwaertsAlt)
            {
                myLok.setFahrtrichtung(false);
                bOK = false;
            }

            if (bOK)
            {
                if (myLok.getRueckwaerts())
                    myRueckwaerts.isOn = true;
                else
                    myVorwaerts.isOn = true;
            }
            myRueckwaertsAlt = myRueckwaerts.isOn;

            // Keys are polled every physics step, so holding a key calls the Lok method once per
            // step.
            if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.KeypadPlus))
                myLok.fPlusTaste();
            if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.KeypadMinus))
                myLok.fMinusTaste();
            if (Input.GetKey(KeyCode.Space))
                myLok.fZero();

            // Two-sided sync of automatic mode. Lok on with the toggle just turned off means the
            // user switched it off. Lok on with the toggle already off means the Lok switched
            // itself on, so the toggle follows. Lok off with the Lok on last step means the Lok
            // switched off, so the toggle is cleared. Lok off with the toggle just turned on means
            // the user switched it on.
            if (myLok.getAutomatik())
            {
                if (!myAutoEin.isOn && myAutoAltToggle)
                {
                    myLok.setAutomatik(false);
                }
                else if (!myAutoEin.isOn)
                {
                    myAutoEin.isOn = true;
                }
            }
            else
            {
                if (myAutoEin.isOn && myAutoAltLok)
                {
                    myAutoEin.isOn = false;
                }
                else if (myAutoEin.isOn && !myAutoAltToggle)
                {
                    myLok.setAutomatik(true);
                }
            }

            myAutoAltLok = myLok.getAutomatik();
            myAutoAltToggle = myAutoEin.isOn;


            // The brake toggle is pushed to the Lok every step, in addition to the Feststellbremse
            // call made from its change listener.
            if (myBremseAngelegt.isOn)
            {
                myLok.fBremse(true);
            }
            else
            {
                myLok.fBremse(false);
            }

            float myTemp2 = myLok.getForce();
            float max = myLok.getMaxForce();

            // Only one bar is visible at a time. Positive force scales the traction bar and
            // negative force scales the brake bar, whose negative scale flips it. With force 50
            // and max 200 the traction scale is 0.25 and y is -1 + 6.25 = 5.25. With force -50 the
            // brake scale is -0.25 and y is -2 - 6.25 = -8.25. A max of zero or below leaves the
            // bar size unchanged, which avoids dividing by zero.
            if (myTemp2 >= 0)
            {
                myImageBremsen.transform.localScale = new Vector3(myImageBremsen.transform.localScale.x, 0, 0);
                if (max > 0)
                {
                    myImageTraktion.transform.localScale = new Vector3(myImageTraktion.transform.localScale.x, myTemp2 / max, 0);
                    myImageTraktion.transform.localPosition = new Vector3(myImageTraktion.transform.localPosition.x, -1.0f + 25.0f * myTemp2 / max, 0);
                }
            }
            else
            {
                myImageTraktion.transform.localScale = new Vector3(myImageTraktion.transform.localScale.x, 0, 0);
                if (max > 0)
                {
                    myImageBremsen.transform.localScale = new Vector3(myImageBremsen.transform.localScale.x, myTemp2 / max, 0);
                    myImageBremsen.transform.localPosition = new Vector3(myImageBremsen.transform.localPosition.x, -2.0f + 25.0f * myTemp2 / max, 0);
                }
            }

            if(myLok.GetLokAufFahrweg())
            {
                myPanelFahrweg.SetActive(true);
            }
            else
            {
                myPanelFahrweg.SetActive(false);
                // Refreshes the switch toggles only on the step where the Lok goes from on-route
                // to off-route.
                if(bLokAufFahrwegAlt)
                {
                    anzeigeAktualisieren(myLok.gameObject);
                }
            }
            bLokAufFahrwegAlt = myLok.GetLokAufFahrweg();

        }
    }

    /// <summary>
    /// Tells other code that this controller is shutting down; the flag is set before the Lok's
    /// display refresh during teardown.
    /// </summary>
    public bool isBeeingDeleted()
    {
        return bIsBeeingDeleted;
    }

    void OnButtonHauptmenuePressed()
    {
        // Set before lokAnzeigeAktualisieren, so a call to isBeeingDeleted during that refresh
        // already returns true.
        bIsBeeingDeleted = true;
        myLok.lokAnzeigeAktualisieren();
        myLok.delAnzeige(myLokAnzeige);

        LokmenueAushaengen();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Looks up every control by its path below "VerschiebbarerBereich" and adds this instance's
    /// listeners; a renamed or moved child makes Find return null and the following access fail.
    /// </summary>
    void LokmenueEinhaengen()
    {
        myMenueZugsteuerung = myInactiveScript.GetObject("MenueZugsteuerung");
        myInactiveScript.activate("MenueZugsteuerung");
        RectTransform myRect = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
        // The area's anchored position is offset by half its size plus 5 from the right and bottom
        // edges of the screen; on 1920x1080 with a 400x300 rect this gives (1715, -925).
        myRect.anchoredPosition3D = new Vector3(Screen.width - myRect.rect.width / 2.0f - 5, -Screen.height + myRect.rect.height / 2.0f + 5, 0.0f);

        GameObject myButton_Kamera1 = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/ButtonSelect").gameObject;
        myButtonLokAuswaehlenBlick = myButton_Kamera1.GetComponent<Button>();
        myButtonLokAuswaehlenBlick.onClick.AddListener(OnButtonLokAuswaehlenBlickPressed);

        GameObject myButton_Kamera2 = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/ButtonList").gameObject;
        myButtonLokAuswaehlenListe = myButton_Kamera2.GetComponent<Button>();
        myButtonLokAuswaehlenListe.onClick.AddListener(OnButtonLokAuswaehlenListePressed);

        GameObject myButtonFPlus = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/Button+").gameObject;
        this.myButtonFPlus = myButtonFPlus.GetComponent<Button>();
        this.myButtonFPlus.onClick.AddListener(OnButtonFPlusPressed);

        GameObject myButtonFMinus = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/Button-").gameObject;
        this.myButtonFMinus = myButtonFMinus.GetComponent<Button>();
        this.myButtonFMinus.onClick.AddListener(OnButtonFMinusPressed);

        GameObject myButtonFertig = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/ButtonFertig").gameObject;
        this.myButtonFertig = myButtonFertig.GetComponent<Button>();
        this.myButtonFertig.onClick.AddListener(OnButtonFertigPressed);

        GameObject myButtonAufsetzen = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/ButtonAufsetzen").gameObject;
        this.myButtonAufsetzen = myButtonAufsetzen.GetComponent<Button>();
        this.myButtonAufsetzen.onClick.AddListener(OnButtonAufsetzenPressed);

        GameObject myGameToggle_nWLinks = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeWeichensteuerung/nWLinks").gameObject;
        this.myToggle_nWLinks = myGameToggle_nWLinks.GetComponent<Toggle>();
        // The switch toggles use EventTrigger PointerClick entries rather than onValueChanged, so
        // setting isOn from code does not call back into the Lok.
        eventTrigger = myToggle_nWLinks.GetComponent<EventTrigger>();
        AddEventTrigger(OnButton_nWLinksPressed, EventTriggerType.PointerClick, ref eventTrigger);

        GameObject myGameToggle_nWGeradeaus = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeWeichensteuerung/nWGeradeaus").gameObject;
        this.myToggle_nWGeradeaus = myGameToggle_nWGeradeaus.GetComponent<Toggle>();
        eventTrigger3 = myToggle_nWGeradeaus.GetComponent<EventTrigger>();
        AddEventTrigger(OnButton_nWGeradeausPressed, EventTriggerType.PointerClick, ref eventTrigger3);

        GameObject myGameToggle_nWRechts = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeWeichensteuerung/nWRechts").gameObject;
        this.myToggle_nWRechts = myGameToggle_nWRechts.GetComponent<Toggle>();
        eventTrigger2 = myToggle_nWRechts.GetComponent<EventTrigger>();
        AddEventTrigger(OnButton_nWRechtsPressed, EventTriggerType.PointerClick, ref eventTrigger2);

        this.myPanelFahrweg = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeWeichensteuerung/PanelFahrweg").gameObject;
        // myLok is still null during Start, so this only applies when the method runs after a Lok
        // has been chosen.
        if (myLok != null)
        {
            if (myLok.GetLokAufFahrweg())
            {
                myPanelFahrweg.SetActive(true);
            }
            else
            {
                myPanelFahrweg.SetActive(false);
            }
        }

        GameObject myEntkuppelnVorne = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeKuppeln/ButtonEntkuppelnVorne").gameObject;
        this.myButtonEntkuppelnVorne = myEntkuppelnVorne.GetComponent<Button>();
        this.myButtonEntkuppelnVorne.onClick.AddListener(OnButtonEntkuppelnVornePressed);

        GameObject myEntkuppelnHinten = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeKuppeln/ButtonEntkuppelnHinten").gameObject;
        this.myButtonEntkuppelnHinten = myEntkuppelnHinten.GetComponent<Button>();
        this.myButtonEntkuppelnHinten.onClick.AddListener(OnButtonEntkuppelnHintenPressed);

        GameObject mySliderHorizontal = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/SliderHorizontal").gameObject;
        this.mySliderHorizontal = mySliderHorizontal.GetComponent<Slider>();
        // Both slider listeners read the slider's current value, which is the same value the event
        // passes in.
        this.mySliderHorizontal.onValueChanged.AddListener((value) => OnValueSliderHorizontalChanged(this.mySliderHorizontal.value));

        GameObject myButtonNachVorne = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/ButtonNachVorne").gameObject;
        this.myButtonNachVorne = myButtonNachVorne.GetComponent<Button>();
        this.myButtonNachVorne.onClick.AddListener(OnButtonNachVornePressed);

        GameObject mySliderVertikal = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeKamerasteuerung/SliderVertikal").gameObject;
        this.mySliderVertikal = mySliderVertikal.GetComponent<Slider>();
        this.mySliderVertikal.onValueChanged.AddListener((value) => OnValueSliderVertikalChanged(this.mySliderVertikal.value));


        myDigTachoWert = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/Digitaltacho/DigitaltachoText").gameObject.GetComponent<Text>();


        myTachoNadel = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/Tachonadel").gameObject;


        myVorwaerts = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeBremseFahrtrichtung/Fahrtrichtung/Vorwaerts").gameObject.GetComponent<Toggle>();
        myRueckwaerts = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeBremseFahrtrichtung/Fahrtrichtung/Rueckwaerts").gameObject.GetComponent<Toggle>();
        myAutoEin = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/AutomatikEin").gameObject.GetComponent<Toggle>();

        myBalkenFahrkraft = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/BalkenFahrkraft").gameObject;
        myImageTraktion = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/BalkenFahrkraft/ImageTraktion").gameObject;
        myImageBremsen = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeGeschwindigkeit/BalkenFahrkraft/ImageBremsen").gameObject;

        myBremseAngelegt = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/GruppeBremseFahrtrichtung/Feststellbremse").gameObject.GetComponent<Toggle>();
        
        // The change listener forwards the toggle state to the controlled Lok at once; it does
        // nothing while no Lok is selected.
        myBremseAngelegt.onValueChanged.AddListener((a) => OnValueFeststellbremseChanged(this.myBremseAngelegt.isOn));
        
        myPanelRechts = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/Queranzeige/PanelRechts").gameObject.GetComponent<Image>();
        myPanelLinks = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/Queranzeige/PanelLinks").gameObject.GetComponent<Image>();
        AnzeigeZugtrennung = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/AnzeigeZugtrennung").gameObject;

        myToggle_nWLinks.isOn = false;
        myToggle_nWRechts.isOn = false;
        myToggle_nWGeradeaus.isOn = false;

        if (myLokAct != null)
        {
            myBremseAngelegt.isOn = myLokAct.getFBremse();
        }

        // Dropdown Auswahl

        GameObject myDropdownLoks = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/DropdownLoks").gameObject;
        this.myDropdownLoks = myDropdownLoks.GetComponent<Dropdown>();

        // The dropdown stays hidden until the list button fills it.
        this.myDropdownLoks.gameObject.SetActive(false);
    }

    /// <summary>
    /// The menu object lives on after this instance is destroyed, so every listener and trigger
    /// entry added here is removed. Otherwise a later instance would also call handlers of this
    /// destroyed one. The references are cleared afterwards, and the Queranzeige panels are
    /// switched off.
    /// </summary>
    void LokmenueAushaengen()
    {
        myButtonLokAuswaehlenBlick.onClick.RemoveAllListeners();
        myButtonLokAuswaehlenBlick = null;

        myButtonLokAuswaehlenListe.onClick.RemoveAllListeners();
        myButtonLokAuswaehlenListe = null;

        myButtonFPlus.onClick.RemoveAllListeners();
        myButtonFPlus = null;

        myButtonFMinus.onClick.RemoveAllListeners();
        myButtonFMinus = null;

        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;

        myButtonAufsetzen.onClick.RemoveAllListeners();
        myButtonAufsetzen = null;

        myButtonEntkuppelnVorne.onClick.RemoveAllListeners();
        myButtonEntkuppelnVorne = null;

        myButtonEntkuppelnHinten.onClick.RemoveAllListeners();
        myButtonEntkuppelnHinten = null;

        myButtonNachVorne.onClick.RemoveAllListeners();
        myButtonNachVorne = null;


        eventTrigger.triggers.Clear();
        myToggle_nWLinks = null;

        eventTrigger2.triggers.Clear();
        myToggle_nWGeradeaus = null;

        eventTrigger3.triggers.Clear();
        myToggle_nWRechts = null;
        
        mySliderHorizontal.onValueChanged.RemoveAllListeners();
        mySliderHorizontal = null;

        mySliderVertikal.onValueChanged.RemoveAllListeners();
        mySliderVertikal = null;


        myPanelRechts.enabled = false;
        myPanelRechts = null;
        myPanelLinks.enabled = false;
        myPanelLinks = null;

        AnzeigeZugtrennung = null;

        this.myDropdownLoks.onValueChanged.RemoveAllListeners();
        this.myDropdownLoks = null;
        
        if (eventTriggerLoks != null)
        {
            eventTriggerLoks.triggers.Clear();
            eventTriggerLoks = null;
        }

        myInactiveScript.deActivate("MenueZugsteuerung");
        myMenueZugsteuerung = null;
    }


    /// <summary>
    /// Order matters: the Lok is deselected first, then the hidden displays are restored, the
    /// callback is removed, follow mode is switched off, and the menu is unwired before the object
    /// is destroyed.
    /// </summary>
    public void ZugsteuerungBeenden()
    {
        if(myLok != null)
        {
            myLok.LokAbwaehlen();
        }

        myInactiveScript.SetZugsteuerungStatus(false);

        if (bPosMenueAus)
        {
            myInactiveScript.activate("MenuePositionsanzeige");
            bPosMenueAus = false;
        }

        if (myLokAnzeigeG != null)
        {
            myLokAnzeigeG.SetActive(true);
        }

        if(myLokKameraG != null)
        {
            myLokKameraG.SetActive(false);
            myLokKameraG = null;
        }


        bIsBeeingDeleted = true;
        if(myLok != null)
        {
            myLok.lokAnzeigeAktualisieren();
            myLok.delAnzeige(myLokAnzeige);
            myLok = null;
        }

        myStillstandsScript.FolgemodusAusschalten();
       
        LokmenueAushaengen();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Sets the ray origin, but OnButtonLokAuswaehlenBlickPressed overwrites it with a camera
    /// transform before use.
    /// </summary>
    public void GibPosition(Transform myTrans)
    {
        targetPos = myTrans;
    }

    /// <summary>
    /// Picks a Lok by casting a ray up to 10000 units along the forward axis of the active view:
    /// the Stillstandskamera if it is active, else the Oberflieger.
    /// </summary>
    public void OnButtonLokAuswaehlenBlickPressed()
    { 
        if (myStillstandskamera.activeInHierarchy)
        {
            targetPos = myStillstandskamera.transform;
        }
        else
        {
            targetPos = myOberflieger.transform;
        }
        RaycastHit hit;

        Ray ray = new Ray
        {
            origin = targetPos.position,
            direction = targetPos.forward
        };

        if (Physics.Raycast(ray, out hit, 10000))
        {
            myGOFound = hit.collider.gameObject;
            // Only objects tagged "Zugteil" are taken. From the hit collider the loop climbs the
            // parent chain until an object with a Lok component is found, so hitting a wagon part
            // selects its owning Lok.
            if (myGOFound.tag == "Zugteil")
            {
                do
                {
                    myLok2 = myGOFound.GetComponent<Lok>();
                    if (myLok2 == null)
                    {
                        GameObject myGameTemp = myGOFound;
                        myGOFound = myGameTemp.transform.parent.gameObject;
                    }
                }
                while (myLok2 == null);

                // The previous Lok is deselected and its camera switched off before the new one
                // takes over.
                if(myLok != null)
                {
                    myLok.LokAbwaehlen();
                    myLok.transform.Find("KameraLok").gameObject.SetActive(false);
                }

                myLok = myLok2;

                if (myLok.GetLokAufFahrweg())
                {
                    myPanelFahrweg.SetActive(true);
                }
                else
                {
                    myPanelFahrweg.SetActive(false);
                }

                // Registers this menu's display callback with the newly chosen Lok.
                myLok.addAnzeige(ref myLokAnzeige);


                myInactiveScript.stopLok = false;

                // The Lok's own display is hidden while it is controlled. It is remembered only if
                // it was visible, so ending control does not show a display that was off before.
                myLokAnzeigeG = myLok.transform.Find("Anzeige").gameObject;
                if (myLokAnzeigeG.activeInHierarchy)
                {
                    myLokAnzeigeG.SetActive(false);
                }
                else
                {
                    myLokAnzeigeG = null;
                }
                myLokKameraG = myLok.transform.Find("KameraLok").gameObject;
                myLokKameraG.SetActive(true);

              myAutoEin.isOn = myLok.getAutomatik();
                myLok.LokAuswaehlen();
            }
        }
    }

    /// <summary>
    /// Fills the dropdown from Inaktiv's Lok list, with ListLoks(true) giving the first Lok and
    /// ListLoks(false) the next ones until it returns null. Entry 0 is "nichts" in both the option
    /// names and myDropDataListLoks, so with LokA and LokB the options are "nichts", "LokA", "LokB"
    /// and the indices match.
    /// </summary>
    public void OnButtonLokAuswaehlenListePressed()
    {
        GameObject myLeerGame = myMenueZugsteuerung.transform.Find("VerschiebbarerBereich/ButtonList/Auswahlliste/ButtonLeer").gameObject;

        if (!bToggleList)
        {
            myInactiveScript.stopLok = false;

            GameObject myFirstGame = myInactiveScript.ListLoks(true);

            myDropdownLoks.ClearOptions();

            List<string> myLokNamen = new List<string>();
            myLokNamen = new List<string>();
            myLokNamen.Add("nichts");

            if (myFirstGame == null)
            {
                myDropdownLoks.ClearOptions();
                // With no Loks only the label text is set; the "nichts" option is still added
                // below.
                myDropdownLoks.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine Loks";
            }
            else
            {
                myDropdownLoks.ClearOptions();
                myDropDataListLoks = new List<myDropData>();

                myDropData myDD = new myDropData();
                myDD.myGame = null;
                myDD.myName = "nichts";
                myDropDataListLoks.Add(myDD);

                while (myFirstGame != null)
                {
                    myLokNamen.Add(myFirstGame.name);

                    myDropData myDD2 = new myDropData();
                    myDD2.myGame = myFirstGame;
                    myDD2.myName = myFirstGame.name;
                    myDropDataListLoks.Add(myDD2);
                    
                    myFirstGame = myInactiveScript.ListLoks(false);
                }
            }

            myDropdownLoks.AddOptions(myLokNamen);
            
            eventTriggerLoks = myDropdownLoks.GetComponent<EventTrigger>();
            // Existing entries are cleared and the listener is removed before it is added again,
            // so opening the list repeatedly does not stack handlers.
            eventTriggerLoks.triggers.Clear();
            AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerLoks);

            myDropdownLoks.onValueChanged.RemoveListener(OnDropdownLoksChanged);
            myDropdownLoks.onValueChanged.AddListener(OnDropdownLoksChanged);
            myDropdownLoks.gameObject.SetActive(true);

            // Reads a Lok component from the dropdown object itself; the brake toggle is only
            // updated when one is present there.
            myLokAct = myDropdownLoks.gameObject.GetComponent<Lok>();
            if(myLokAct != null)
            {
                myBremseAngelegt.isOn = myLokAct.getFBremse();
            }
        }
        else
        {
           
            myDropdownLoks.gameObject.SetActive(false);
            bToggleList = false;
        }
    }

    /// <summary>
    /// Selects the Lok at a list index from Inaktiv. Inaktiv and the Stillstandskamera are resolved
    /// here if Start has not run yet. The method also switches the Stillstandskamera into follow
    /// mode on the new Lok's camera.
    /// </summary>
    public void OnButtonLokListXPressed(int myIndex)
    {
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
        }

        GameObject myTempGame = myInactiveScript.GetListLokInd(myIndex);

        if (myLok != null)
        {
            myLok.LokAbwaehlen();
            myLokKameraG = myLok.transform.Find("KameraLok").gameObject;
            myLokKameraG.SetActive(false);
        }

        myLok = myTempGame.GetComponent<Lok>();
        myLok.addAnzeige(ref myLokAnzeige);

        // Sets the toggle when automatic mode is on; the assignment below then matches it to the
        // Lok in both cases.
        if (myLok.getAutomatik())
        {
            myAutoEin.isOn = true;
        }
        myBremseAngelegt.isOn = myLok.getFBremse();


        if (myLok.GetLokAufFahrweg())
        {
            myPanelFahrweg.SetActive(true);
        }
        else
        {
            myPanelFahrweg.SetActive(false);
        }

        myLokAnzeigeG = myLok.transform.Find("Anzeige").gameObject;
        if (myLokAnzeigeG.activeInHierarchy)
        {
            myLokAnzeigeG.SetActive(false);
        }
        else
        {
            myLokAnzeigeG = null;
        }
        myLokKameraG = myLok.transform.Find("KameraLok").gameObject;
        myStillstandsScript.FolgemodusEinschalten(myLokKameraG);
        myLokKameraG.SetActive(true);
        myAutoEin.isOn = myLok.getAutomatik();
        // Marks the list as closed after a choice.
        bToggleList = false;
        myLok.LokAuswaehlen();
    }

    public void OnButtonFPlusPressed()
    {
        if (myLok == null)
            return;
        myLok.fPlus();
    }
    public void OnButtonFMinusPressed()
    {
        if (myLok == null)
            return;
        myLok.fMinus();
    }

    public void OnButtonFertigPressed()
    {
        ZugsteuerungBeenden();
    }

    /// <summary>
    /// Passes a reset request to the controlled Lok; what it does is defined in Lok.
    /// </summary>
    public void OnButtonAufsetzenPressed()
    {
        if (myLok == null)
            return;

        myLok.reset();
    }

    /// <summary>
    /// Called from the PointerClick trigger. It sends the toggle's isOn value to the Lok, and the
    /// same pattern is used for the straight and right toggles below.
    /// </summary>
    public void OnButton_nWLinksPressed(BaseEventData data)
    {
        if (myLok == null)
            return;

        if (myToggle_nWLinks.isOn)
        {
            myLok.nWLinks(true);
        }
        else
        {
            myLok.nWLinks(false);
        }
    }

    public void OnButton_nWGeradeausPressed(BaseEventData data)
    {
        if (myLok == null)
            return;

        if (myToggle_nWGeradeaus.isOn)
        {
            myLok.nWGeradeaus(true);
        }
        else
        {
            myLok.nWGeradeaus(false);
        }
    }

    public void OnButton_nWRechtsPressed(BaseEventData data)
    {
        if (myLok == null)
            return;

        if (myToggle_nWRechts.isOn)
        {
            myLok.nWRechts(true);
        }
        else
        {
            myLok.nWRechts(false);
        }
    }


    public void OnButtonEntkuppelnVornePressed()
    {
        if (myLok == null)
            return;

        myLok.entkuppelnVorne();
    }


    public void OnButtonEntkuppelnHintenPressed()
    {
        if (myLok == null)
            return;

        myLok.entkuppelnHinten();
    }


    /// <summary>
    /// Turns the Lok camera to a fixed local rotation that depends on the travel direction.
    /// </summary>
    public void OnButtonNachVornePressed()
    {
        if (myLok == null)
            return;

        if(myLok.getRueckwaerts())
            myLokKameraG.transform.localRotation = Quaternion.Euler(0, 120, 90);
        else
            myLokKameraG.transform.localRotation = Quaternion.Euler(0, -110.0f, -90);
    }

    /// <summary>
    /// Sets the camera's world yaw to the slider value and keeps its current pitch and roll.
    /// </summary>
    public void OnValueSliderHorizontalChanged(float value)
    {
        if (myLok == null)
            return;

        Vector3 myTemp = myLokKameraG.transform.rotation.eulerAngles;

        myLokKameraG.transform.rotation = Quaternion.Euler(myTemp.x, value, myTemp.z);

    }

    /// <summary>
    /// Uses the negated slider value as the camera's world pitch, so a larger slider value tilts
    /// the view upward, and keeps yaw and roll.
    /// </summary>
    public void OnValueSliderVertikalChanged(float value)
    {
        if (myLok == null)
            return;

        Vector3 myTemp = myLokKameraG.transform.rotation.eulerAngles;

        myLokKameraG.transform.rotation = Quaternion.Euler(-value, myTemp.y, myTemp.z);
    }

    /// <summary>
    /// Adds a new entry to the trigger without replacing existing ones; LokmenueAushaengen clears
    /// them again.
    /// </summary>
    void AddEventTrigger(UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType, ref EventTrigger myEventTrigger)
    {
        var trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke(eventData));
        var entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        myEventTrigger.triggers.Add(entry);
    }

    /// <summary>
    /// Clears all three switch toggles; this goes through isOn and therefore does not call the Lok.
    /// </summary>
    public void resetNWeiche()
    {
        myToggle_nWLinks.isOn = false;
        myToggle_nWRechts.isOn = false;
        myToggle_nWGeradeaus.isOn = false;
    }

    /// <summary>
    /// Only reacts for the Lok under control, and shows exactly one of the two side panels. After
    /// the menu has been unwired the panel references are null and the call is ignored.
    /// </summary>
    public void setQueranzeige(bool links, Lok myLokU)
    {
        if(myLok != null)
        if(myLok == myLokU)
        {
                if (myPanelLinks == null)
                    return;
            if (links)
            {
                myPanelLinks.enabled = true;
                myPanelRechts.enabled = false;
            }
            else
            {
                myPanelLinks.enabled = false;
                myPanelRechts.enabled = true;
            }
        }

    }

    public void deleteQueranzeige()
    {
        if(myPanelLinks != null)
        {
            myPanelLinks.enabled = false;
            myPanelRechts.enabled = false;
        }
    }

    /// <summary>
    /// Starts the blinking only while the menu is wired.
    /// </summary>
    public void ZugtrennungAnzeigen()
    {
        if(AnzeigeZugtrennung != null)
            StartCoroutine(Zugtrennung());
    }

    /// <summary>
    /// Blinks the train-separation notice five times, one second on and one second off, about ten
    /// seconds in total.
    /// </summary>
    IEnumerator Zugtrennung()
    {
        for (int i = 0; i < 5; i++)
        {
            AnzeigeZugtrennung.SetActive(true);
            yield return new WaitForSeconds(1);
            AnzeigeZugtrennung.SetActive(false);
            yield return new WaitForSeconds(1);
        }
        yield return 0;
    }

    /// <summary>
    /// A click may hit a child item, not the Dropdown itself. In that case the handler climbs four
    /// parents to reach the Dropdown, so the dropdown's child hierarchy must keep that depth.
    /// </summary>
    public void OnDropdownSelect(BaseEventData data)
    {

        if (bBlockSel)
        {
            return;
        }
        
        GameObject myDropComponent = data.selectedObject;
        Dropdown objDrop = myDropComponent.GetComponent<Dropdown>();
        if (objDrop == null)
        {
            myDropComponent = myDropComponent.transform.parent.parent.parent.parent.gameObject;
            objDrop = myDropComponent.GetComponent<Dropdown>();
        }

        Text objText = myDropComponent.transform.Find("Label").gameObject.GetComponent<Text>();

        // Value 0 is the "nichts" entry and selects nothing.
        if (objDrop.value == 0)
        {
            return;
        }

        // The index comes from myDropdownLoks, and the display update that follows reads myLok
        // rather than this entry.
        GameObject myGame = myDropDataListLoks[myDropdownLoks.value].myGame;
        Lok myLokLoc = myGame.GetComponent<Lok>();

        if (myLokLoc != null)
        {
            anzeigeAktualisieren(myLokLoc.gameObject);
        }
    }
    /// <summary>
    /// Choosing "nichts" only closes the list. Any other value n selects list index n - 1, which
    /// removes the "nichts" offset, unless bBlockSel is set. The list closes in every case.
    /// </summary>
    private void OnDropdownLoksChanged(int arg0)
    {
        if (arg0 == 0)
        {
            myDropdownLoks.gameObject.SetActive(false);
            return;
        }

        if (!bBlockSel)
        {
            OnButtonLokListXPressed(arg0 - 1);
        }
        myDropdownLoks.gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the Lok's switch states and route state into the menu; the game object argument is
    /// not read, and nothing happens while no Lok is selected.
    /// </summary>
    public void anzeigeAktualisieren(GameObject myGame)
    {
        if (myLok != null)
        {
            if (myLok.getNWLinks())
            {
                myToggle_nWLinks.isOn = true;
            }
            else
            {
                myToggle_nWLinks.isOn = false;
            }

            if (myLok.getNWRechts())
            {
                myToggle_nWRechts.isOn = true;
            }
            else
            {
                myToggle_nWRechts.isOn = false;
            }

            if (myLok.getNWGeradeaus())
            {
                myToggle_nWGeradeaus.isOn = true;
            }
            else
            {
                myToggle_nWGeradeaus.isOn = false;
            }

            if (myLok.GetLokAufFahrweg())
            {
                myPanelFahrweg.SetActive(true);
            }
            else
            {
                myPanelFahrweg.SetActive(false);
            }
        }
    }

    public Lok getLok()
    {
        return myLok;
    }

    /// <summary>
    /// Change listener of the parking brake toggle; it forwards the new state only while a Lok is
    /// selected.
    /// </summary>
    private void OnValueFeststellbremseChanged(bool isOn)
    {
        if (myLok != null)
        {
            myLok.Feststellbremse(isOn);
        }
    }

}
