/*
 * Builds and drives a menu that lists steerable scene objects (Lampe, Kugelgenerator, bombs,
 * Signal, Weiche) together with Event and Key objects, and lets the user create, change and delete
 * events and keys for them. Start gathers scene references. EventsteuerungAktivierenDeaktivieren
 * toggles the menu: MenueEventsteuerungEinhaengen binds controls by name and fills the dropdowns,
 * and MenueEventsteuerungLoeschen removes their listeners and deactivates the menu again. The
 * current selection is shared state in gameObjectSelektiert, myGameSelTyp and myActualSelection.
 * Dropdown handlers, OnDropdownSelect and Update (through the camera's look object) write it, and
 * bBlockSel freezes it while the event-type group is open. BatchEintragen and BatchChange record
 * and replay this object's position, rotation, colour and mode through the Batch component,
 * comparing against the *Alt snapshot fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;



/*******************************************************************************
 * Die Aufgabe dieses Assets besteht darin, eine Liste verschiedener Steuergeräte
 * (Lampen, Bomben, Weichen, Event/Key etc.) anzuzeigen. Intern werden hier auch 
 * mehrere Kompinenten aufgerufen, welche den Aufbau betreffen. 
 * Des Weiteren befinden sich hier ein paar Steuerelemente, um einen Zugriff auf
 * den Laufzeitschritt-Editor zu erlangen, die Stillstandskamera zu starten, 
 * Key-/Event-Eigenschaften zu verändern, neue bzw. gespeicherte Key-/Event-Befehle
 * anzuzeigen etc. 
 * 
 ******************************************************************************/


public class Eventsteuerung : MonoBehaviour
{
    //*************************************************************************
    // privater Bereich
    //*************************************************************************
    public bool batch;

    /// <summary>
    /// Optional link to an ObjektBedienung. OnButtonDeletePressed calls its OnButtonMouseRelPressed
    /// after destroying this object and then drops the reference. setPos uses its presence to
    /// choose which of two offsets places the menu.
    /// </summary>
    public ObjektBedienung myObjectBedienung;
    /// <summary>
    /// Button handed in by EventsteuerungAktivierenDeaktivieren. setPos positions the menu relative
    /// to this button's RectTransform, so it must be set before the menu is hooked in.
    /// </summary>
    private GameObject myButtonEventsteuerungG;
    /// <summary>
    /// Lamp mode chosen through the toggle handlers. BatchEintragen records it and compares it
    /// against modusAlt, and BatchChange can overwrite it from a batch parameter.
    /// </summary>
    public Lampe.StModus myModus;
    /// <summary>
    /// Start returns at once while this is true; nothing in this class sets it.
    /// </summary>
    private bool isAngelaufen = false;



    //**************** Drop down ***********************************************
    public EventTrigger eventTriggerLampen;
    /// <summary>
    /// Each EventTrigger belongs to the dropdown of the same category. Every time the menu is
    /// hooked in, its triggers are cleared and refilled with one PointerClick entry routed to
    /// OnDropdownSelect.
    /// </summary>
    public EventTrigger eventTriggerKugelgeneratoren;
    public EventTrigger eventTriggerBomben;
    public EventTrigger eventTriggerSignale;
    public EventTrigger eventTriggerWeichen;
    public EventTrigger eventTriggerEvents;
    public EventTrigger eventTriggerKeys;
    /// <summary>
    /// Triggers of the two dropdowns inside the key-edit group. They are filled only in
    /// OnButtonAendernPressed when a key is selected, and MenueEventsteuerungLoeschen does not
    /// clear them.
    /// </summary>
    public EventTrigger eventTriggerEventLoeschen;
    public EventTrigger eventTriggerEventHinzufuegen;
    //***************** Inaktiv- *****************************************************
    private Inaktiv myInactiveScript;

    //***************** Bathscript ****************************************************
    private Batch myBatchScript;
    //***************** Stillstandskamerareferenzobjekt *******************************
    private DalvoZo myStillstandskamera;

    //***************** Instanziiertes Objekt *********************************
    private GameObject myInstObj;
    //***************** Vorlagen *********************************
    private GameObject myVorlagen;
    //***************** Eventsteuerungsmenü ************************************************
    private GameObject myMenueEventsteuerung;

    //**************************************************************************
    private Color colorMerk;
    //**************************************************************************
    private float mySliderFarbeMerk;
    /// <summary>
    /// BatchChange stores the HSV components of a colour taken from the batch here, because the
    /// sliders may not exist while the menu is closed.
    /// </summary>
    private float mySliderHelligkeitMerk;
    private float mySliderSaettigungMerk;
    //****************** Buttons ***********************************************
    private Button myButtonMenueSchliessen;
    /// <summary>
    /// Buttons are resolved by name in MenueEventsteuerungEinhaengen. MenueEventsteuerungLoeschen
    /// removes their listeners and sets most of them to null, so they are usable only while the
    /// menu is hooked in.
    /// </summary>
    private Button myButtonZeitsteuerungAnAus;
    private Button myButtonDirektsteuerungAn;
    private Button myButtonEventNeu;
    private Button myButtonKeyNeu;
    private Button myButtonEventSel;
    private Button myButtonKamerafahrt;
    private Button myButtonAendern;
    private Button myButtonLoeschen;
    private Button myButtonKeyAendernFertig;
 
    //****************** Slider ************************************************
    private Slider mySliderFarbe;
    /// <summary>
    /// Sliders are bound by name when the menu is hooked in. Their values arrive in the
    /// OnSlider…Changed handlers as 0–100 and are scaled to 0–1.
    /// </summary>
    private Slider mySliderSaettigung;
    private Slider mySliderHelligkeit;
    //****************** Toggle ************************************************
    private Toggle myToggleStehend;
    /// <summary>
    /// Mode toggles are bound by name. Their handlers switch myModus only on the transition to on.
    /// </summary>
    private Toggle myToggleHaengend;
    private Toggle myToggleAn;
    private Toggle myToggleAus;
    private Toggle myToggleSporadisch;
    private Toggle myToggleDaemmerung;
    private Toggle myToggleBewegung;
    //****************** Anzeige ***********************************************
    private Image myAnzeigefeld;

    //**************** Vorlagen ********************************************** 
    GameObject myLLinkTemplate;

    //**************** Menueloeschsperre **************************************
    private bool myMenueLoeschSperre;

    // selektiert
    private GameObject gameObjectSelektiert = null;
    /// <summary>
    /// Label that shows the name of the current selection. Update does nothing until it is found,
    /// so selection through the camera works only after the menu has been hooked in at least once.
    /// </summary>
    private Text myObjectText;
    /// <summary>
    /// Last object reported by the camera. Update reacts only when this changes, so looking at the
    /// same object again does not override a selection made meanwhile in a dropdown.
    /// </summary>
    private GameObject myLookObjectAlt = null;
    /// <summary>
    /// Set by OnButtonEventNeuPressed while the event-type group is open for a plain object. It
    /// stops Update, OnDropdownSelect and the non-zero branches of most dropdown handlers from
    /// changing the target. Most button handlers reset it.
    /// </summary>
    private bool bBlockSel = false;           // Blockade zur Ausgabe des selektierten Objekts
    /// <summary>
    /// Concrete kind of the selected object. OnButtonEventSelPressed switches on it to pick the
    /// component that receives the new event. Update sets it to the specific kind even when
    /// myActualSelection is only objekt.
    /// </summary>
    private selectArt myGameSelTyp;

    /// <summary>
    /// Menu category of the current selection. The dropdown handlers compare it with their own
    /// category to decide whether choosing "nichts" should update the label, and Change and Delete
    /// branch on it between key and event.
    /// </summary>
    private selectArt myActualSelection;
    /// <summary>
    /// Grid value. Start sets it to 5, and BatchEintragen records it as the "Raster" parameter and
    /// in fRasterAlt.
    /// </summary>
    float fRaster;
    /// <summary>
    /// Delay consumed by mySporadicDelay, which waits that many seconds and then resets it to 0.
    /// </summary>
    private float myDelayValue;


    //*****dropdonw******

    public struct myDropData
    {
        /// <summary>
        /// Scene object behind a dropdown entry. The placeholder entry "nichts" at index 0 carries
        /// null.
        /// </summary>
        public GameObject myGame;
        public string myName;
    }

    /// <summary>
    /// Each list runs parallel to its dropdown's options: list[i] belongs to option i, and index 0
    /// is the placeholder with a null object. A list stays null, or keeps its old content, when no
    /// object of its kind existed when the menu was hooked in.
    /// </summary>
    List<myDropData> myDropDataListLampen;
    List<myDropData> myDropDataListKugelgeneratoren;
    List<myDropData> myDropDataListBomben;
    List<myDropData> myDropDataListSignale;
    List<myDropData> myDropDataListWeichen;
    List<myDropData> myDropDataListEvents;
    List<myDropData> myDropDataListKeys;

    /// <summary>
    /// Dropdowns are bound by name in MenueEventsteuerungEinhaengen. MenueEventsteuerungLoeschen
    /// sets all but the two key-edit dropdowns to null.
    /// </summary>
    Dropdown myDropdownLampenauswahl;
    Dropdown myDropdownKugelgeneratoren;
    Dropdown myDropdownBomben;
    Dropdown myDropdownSignale;
    Dropdown myDropdownWeichen;
    Dropdown myDropdownEvents;
    Dropdown myDropdownKeys;
    Dropdown myDropdownEventLoeschen;
    Dropdown myDropdownEventHinzufuegen;
    //***********************
    // Bomben bereit stellen
    List<GameObject> myBomben;

    //***********************
    // selectierbare Farben
    //***********************
    GameObject myGruppeEventart;
    /// <summary>
    /// Key-edit group under "VerschiebbarerBereich". OnButtonAendernPressed shows it and
    /// OnButtonKeyAendernFertigPressed hides it.
    /// </summary>
    GameObject myGruppeKeyAendern;
    /// <summary>
    /// Group holding the key description input; it is a child of the new-key button.
    /// </summary>
    GameObject myGruppeKeyBeschreibung;

    /// <summary>
    /// Text child of the description InputField. Its text is read as the key description when a key
    /// is created or finished editing.
    /// </summary>
    Text myTextKeyBeschreibung;

    //*****Lampenfarbe verändern **************
    Material myMaterial;
    /// <summary>
    /// Both are resolved from the child "Lampe1/Sphere" in farbeSetzen and BatchChange. lightOn and
    /// lightOff depend on one of those having run first.
    /// </summary>
    Light myLight;

    //********************* Direktsteuerung **************************
    private List<Direktsteuerung> myDirektsteuerungen = null;
    /// <summary>
    /// Static, so one counter is shared by every instance. It numbers the names of new
    /// Direktsteuerung objects. A value of 1 makes OnButtonDirektsteuerungAnPressed start a fresh
    /// list, and DirektsteuerungenSchliessen resets it to 1.
    /// </summary>
    private static int nummerDirektsteuerung=1;
    //****************************************
    private bool bToggleEventart;

    //***********************
    // variablendeklaration
    //***********************
    private Key myKeyObject;
    /// <summary>
    /// Event created by the most recent OnButtonEventSelPressed; it is kept after the call.
    /// </summary>
    private Event myEventObject;
    /// <summary>
    /// Last GameObject instantiated by generateNewEvent; myKeyNeu plays the same role for
    /// generateNewKey.
    /// </summary>
    private GameObject myEventNeu;
    private GameObject myKeyNeu;
    public bool bOn = true;     // Default der Lampen
    /// <summary>
    /// Tells farbeSetzen which HSV channel the calling slider changed.
    /// </summary>
    private enum fSetzen { nichts, Helligkeit, Saettigung, Farbe };
   
    /// <summary>
    /// Drop lists of the key-edit dropdowns. OnButtonAendernPressed rebuilds them, and the two
    /// change handlers move entries from one to the other.
    /// </summary>
    List<myDropData> myDropDataListEventLoeschen;
    List<myDropData> myDropDataListEventHinzufuegen;
    /// <summary>
    /// Slider-derived HSV values in the range 0–1. Brightness starts at 0.8 and is returned by
    /// GetHelligkeit as the light intensity; saturation and hue start at 0.
    /// </summary>
    float fHelligkeit = 0.8f, fSaettigung, fFarbe;
    /// <summary>
    /// Re-entrance lock for farbeSetzen; waitFor releases it at the end of the frame.
    /// </summary>
    bool mySperre = false;

    /// <summary>
    /// Snapshot and helper state for BatchEintragen. myBauplatteU comes from GibBauplatte.
    /// myBasisAlt is compared with the current batch id to decide whether setBasis is needed.
    /// </summary>
    Lampe.StModus modusAlt;
    int myBasisAlt;
    iDscript myIdScript;
    RasterObjekte.Bauplatte myBauplatteU;
    string myPfadBauplatteAnfang;

    /// <summary>
    /// Whether the menu is currently hooked in. EventsteuerungAktivierenDeaktivieren flips it, and
    /// closing paths reset it.
    /// </summary>
    private bool bToggleEventsteuerung;
    // Start is called before the first frame update
    public void Start()
    {

        // Guard so a repeated call does not redo the lookups.
        if (isAngelaufen)
        {
            return;
        }
        //*************************
        // Eventsteuerungsmenü
        //*************************
        GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte"); // wird weiterverwendet
        // GameObject.Find sees only active objects, so "InaktivierbareObjekte", "InstObjekte" and
        // "Vorlagen" must be active here. Inactive parts such as the menu and the camera are
        // fetched through Inaktiv.GetObject instead.
        myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();
        myMenueEventsteuerung = myInactiveScript.GetObject("MenueEventsteuerung");
        myBatchScript = myInaktivierbareObjekte.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");

        //*************************
        // Stillstandskamera Referenz herstellen
        //*************************
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();

        //*************  Vorlagen *******************
        myLLinkTemplate = myVorlagen.transform.Find("LLink").gameObject;
        // Default grid value used until something else sets fRaster.
        fRaster = 5.0f;     // defauled


    }

    // Update is called once per frame
    void Update()
    {
        // Camera selection runs only when the camera is known, selection is not blocked, and the
        // menu label exists.
        if (myStillstandskamera != null && !bBlockSel && myObjectText != null)
        {
            var tempLookObj = myStillstandskamera.getLookObj();
            // Nothing is looked at, so the current selection stays as it is.
            if (tempLookObj == null)
            {
                return;
            }

            // Same object as last frame, so the selection is not re-applied every frame.
            if (tempLookObj == myLookObjectAlt)
            {
                return;
            }

            myLookObjectAlt = tempLookObj;
            
            Lampe myLampe = null;
            // The camera reports a child two levels below the steerable object, so the grandparent
            // is checked for Lampe, then Kugelgenerator, Signal and Weiche. The first match wins
            // and returns.
            if(tempLookObj.transform.parent != null && tempLookObj.transform.parent.parent!=null)
            {
                myLampe = tempLookObj.transform.parent.parent.gameObject.GetComponent<Lampe>();
            }
            if (myLampe != null)
            {
                gameObjectSelektiert = tempLookObj.transform.parent.parent.gameObject;
                myGameSelTyp = selectArt.lampe;
                myObjectText.text = tempLookObj.transform.parent.parent.gameObject.name;
                // myActualSelection becomes objekt, not lampe. A later reset of the lamp dropdown
                // to "nichts" therefore leaves the label showing this pick.
                myActualSelection = selectArt.objekt;
                // Change and Delete act only on events and keys, so they are disabled for plain
                // objects, and the event-type toggle state is reset.
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
                return;
            }

            Kugelgenerator myKugelgenerator = null;
            if (tempLookObj.transform.parent != null && tempLookObj.transform.parent.parent != null)
            {
                myKugelgenerator = tempLookObj.transform.parent.parent.gameObject.GetComponent<Kugelgenerator>();
            }
            if (myKugelgenerator != null)
            {
                gameObjectSelektiert = tempLookObj.transform.parent.parent.gameObject;
                myGameSelTyp = selectArt.kugelgenerator;
                myObjectText.text = tempLookObj.transform.parent.parent.gameObject.name;
                myActualSelection = selectArt.objekt;
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
                return;
            }

            Signal mySignal = null;
            if (tempLookObj.transform.parent != null && tempLookObj.transform.parent.parent != null)
            {
                mySignal = tempLookObj.transform.parent.parent.gameObject.GetComponent<Signal>();
            }
            if (mySignal != null)
            {
                gameObjectSelektiert = tempLookObj.transform.parent.parent.gameObject;
                myGameSelTyp = selectArt.signal;
                myObjectText.text = tempLookObj.transform.parent.parent.gameObject.name;
                myActualSelection = selectArt.objekt;
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
                return;
            }

            Weiche myWeiche = null;
            if (tempLookObj.transform.parent != null && tempLookObj.transform.parent.parent != null)
            {
                myWeiche = tempLookObj.transform.parent.parent.gameObject.GetComponent<Weiche>();
            }
            if (myWeiche != null)
            {
                gameObjectSelektiert = tempLookObj.transform.parent.parent.gameObject;
                myGameSelTyp = selectArt.weiche;
                myObjectText.text = tempLookObj.transform.parent.parent.gameObject.name;
                myActualSelection = selectArt.objekt;
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
                return;
            }

            // Events and keys are matched on the looked-at object itself, not its grandparent.
            // They enable Change and Delete, and bToggleEventart is left unchanged.
            if (tempLookObj.GetComponent<Event>() != null)
            {
                gameObjectSelektiert = tempLookObj;
                myGameSelTyp = selectArt.eventX;
                myObjectText.text = tempLookObj.name;
                myActualSelection = selectArt.eventX;
                myButtonAendern.interactable = true;
                myButtonLoeschen.interactable = true;
                return;
            }
            if (tempLookObj.GetComponent<Key>() != null)
            {
                gameObjectSelektiert = tempLookObj;
                myGameSelTyp = selectArt.key;
                myObjectText.text = tempLookObj.name;
                myActualSelection = selectArt.key;
                myButtonAendern.interactable = true;
                myButtonLoeschen.interactable = true;
                return;
            }


            // Bombs are recognised by their parent's name, matching how the bomb dropdown is
            // filled from the children of "Bomben".
            if (tempLookObj.transform.parent!=null && tempLookObj.transform.parent.name=="Bomben")
            {
                gameObjectSelektiert = tempLookObj;
                myGameSelTyp = selectArt.bombe;
                myObjectText.text = tempLookObj.name;
                myActualSelection = selectArt.objekt;
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
                return;
            }


        }

    }


    /// <summary>
    /// Selection categories. objekt marks picks made through the camera, none marks the state after
    /// a deletion, and eventX and key mark the two editable kinds.
    /// </summary>
    public enum selectArt
    {
        none,
        objekt,
        lampe,
        bombe,
        kugelgenerator,
        signal,
        eventX,
        key,
        weiche
    }



    /*****************************************************************
     * weitere Methoden
     ***************** **********************************************/

    void lightOn()
    {


        // Restores colorMerk on the light, the material colour and the emission colour, with
        // intensity taken from the brightness slider value.
        myLight.enabled = true;
        myLight.intensity = GetHelligkeit();
        myMaterial.SetColor("_EmissionColor", colorMerk);
        myMaterial.color = colorMerk;
        myLight.color = colorMerk;
        bOn = true;


    }

    void lightOff()
    {
        // Only the light and the emission go dark; the material's base colour stays, so lightOn
        // can restore from colorMerk.
        myLight.enabled = false;
        myMaterial.SetColor("_EmissionColor", Color.black);
        bOn = false;

    }
    /// <summary>
    /// Waits myDelayValue seconds, then clears it so the next wait starts from zero.
    /// </summary>
    IEnumerator mySporadicDelay()
    {

        yield return new WaitForSeconds(myDelayValue);
        myDelayValue = 0;


    }

    /// <summary>
    /// Forwards a position correction to the camera component.
    /// </summary>
    void positionNachfahren(Vector3 korr)
    {
        myStillstandskamera.Nachfahren(korr);
    }

    /// <summary>
    /// Removes this whole object. With an iDscript, its batch step is deleted by id; otherwise the
    /// batch module is deleted by object. Outside batch mode the menu is torn down before Destroy,
    /// while its control references are still valid. Links are then cleared, the object is
    /// destroyed, the ObjektBedienung is released, and subStepEnd closes the batch sub-step.
    /// </summary>
    public void OnButtonDeletePressed()
    {
        if (gameObject.GetComponent<iDscript>() != null)
        {
            myBatchScript.deleteStep(this.gameObject.GetComponent<iDscript>().iD);
        }
        else
        {
            myBatchScript.deleteMod(this.gameObject, true);
        }

        if (!batch)
        {
            MenueEventsteuerungLoeschen();
        }

        gameObject.GetComponent<LLink>().clearLinks();
        Destroy(gameObject);
        if (myObjectBedienung != null)
        {
            myObjectBedienung.OnButtonMouseRelPressed();
            myObjectBedienung = null;

        }
        myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Shows the menu and binds every control by exact GameObject name.
    /// GetComponentsInChildren(true) includes inactive children. A renamed control leaves its field
    /// null, and the AddListener calls below then fail with a NullReferenceException.
    /// </summary>
    private void MenueEventsteuerungEinhaengen()
    {
        // bisher ohne Bauplatte

        // erzeugen


        myInactiveScript.activate("MenueEventsteuerung");
        // Re-fetches the menu after MenueEventsteuerungLoeschen has set the reference to null.
        if (myMenueEventsteuerung == null)
        {
            myMenueEventsteuerung = myInactiveScript.GetObject("MenueEventsteuerung");
        }

        //**************** Buttons zuordnung *************
        foreach (Button thisButton in myMenueEventsteuerung.GetComponentsInChildren<Button>(true))
        {
            if (thisButton.name == "ButtonMenueSchliessen")
            {
                myButtonMenueSchliessen = thisButton;
            }
            if (thisButton.name =="ButtonZeitsteuerungAnAus")
            {
                myButtonZeitsteuerungAnAus = thisButton;
            }
            if (thisButton.name =="ButtonEventNeu")
            {
                myButtonEventNeu = thisButton;
            }
            if (thisButton.name=="ButtonKeyNeu")
            {
                myButtonKeyNeu = thisButton;
            }
            if (thisButton.name == "ButtonEventSel")
            {
                myButtonEventSel = thisButton;
            }
            if (thisButton.name == "ButtonKamerafahrt")
            {
                myButtonKamerafahrt = thisButton;

            }
            if (thisButton.name =="ButtonDirektsteuerungAn")
            {
                myButtonDirektsteuerungAn = thisButton;
            }
            if (thisButton.name =="ButtonAendern")
            {
                myButtonAendern = thisButton;
            }
            if (thisButton.name == "ButtonLoeschen")
            {
                myButtonLoeschen = thisButton;
            }
            if (thisButton.name == "ButtonKeyAendernFertig")
            {
                myButtonKeyAendernFertig = thisButton;
            }
        }

        //************** slider zuweisen *****************
        foreach (Slider thisSlider in myMenueEventsteuerung.GetComponentsInChildren<Slider>(true))
        {
            // Sliders and toggles use else-if chains, so each control can match at most one field.
            if(thisSlider.name== "SliderFarbe")
            {
                mySliderFarbe = thisSlider;

            }
            else if(thisSlider.name == "SliderSaettigung")
            {
                mySliderSaettigung = thisSlider;
            }
            else if (thisSlider.name == "SliderHelligkeit")
            {
                mySliderHelligkeit = thisSlider;
            }
        }


        //*************** Toggles zuweisen ****************
        foreach (Toggle thisToggle in myMenueEventsteuerung.GetComponentsInChildren<Toggle>(true))
        {
            if(thisToggle.name== "ToggleStehend")
            {
                myToggleStehend = thisToggle;
            }
            else if(thisToggle.name=="ToggleHaengend")
            {
                myToggleHaengend = thisToggle;
            }
            else if (thisToggle.name== "ToggleAn")
            {
                myToggleAn = thisToggle;
            }
            else if(thisToggle.name=="ToggleAus")
            {
                myToggleAus = thisToggle;
            }
            else if (thisToggle.name == "ToggleSporadisch")
            {
                myToggleSporadisch = thisToggle;
            }
            else if (thisToggle.name == "ToggleDaemmerung")
            {
                myToggleDaemmerung = thisToggle;
            }
            else if (thisToggle.name == "ToggleBewegung")
            {
                myToggleBewegung = thisToggle;
            }
        }

        // Dropdown zuordnen
        foreach (Dropdown thisDropdown in myMenueEventsteuerung.GetComponentsInChildren<Dropdown>(true))
        {
            if(thisDropdown.name== "DropdownLampenauswahl")
            {
                // verweis auf das globale und per Action auf der Funktion OnDropdownLampenauswahlChanged bearbeiten
                myDropdownLampenauswahl = thisDropdown;
   
            }
            else if (thisDropdown.name == "DropdownKugelgeneratoren")
            {
                myDropdownKugelgeneratoren = thisDropdown;

            }
            else if (thisDropdown.name == "DropdownBomben")
            {
                myDropdownBomben = thisDropdown;

            }
            else if (thisDropdown.name == "DropdownSignale")
            {
                myDropdownSignale = thisDropdown;

            }
            else if (thisDropdown.name == "DropdownWeichen")
            {
                myDropdownWeichen = thisDropdown;

            }
            else if (thisDropdown.name == "DropdownEvents")
            {
                myDropdownEvents = thisDropdown;
            }
            else if (thisDropdown.name == "DropdownKeys")
            {
                myDropdownKeys = thisDropdown;

            }
            else if (thisDropdown.name == "DropdownEventLoeschen")
            {
                myDropdownEventLoeschen = thisDropdown;
            }
            else if(thisDropdown.name == "DropdownEventHinzufuegen")
            {
                myDropdownEventHinzufuegen = thisDropdown;
            }
        }

        // Listeners are added here and removed with RemoveAllListeners in
        // MenueEventsteuerungLoeschen, so one open/close cycle leaves each button with a single
        // handler.
        myButtonZeitsteuerungAnAus.onClick.AddListener(delegate { OnButtonZeitsteuerungAnAusPressed(); });
        myButtonDirektsteuerungAn.onClick.AddListener(delegate { OnButtonDirektsteuerungAnPressed(); });
        myButtonEventNeu.onClick.AddListener(delegate { OnButtonEventNeuPressed(); });
        myButtonKeyNeu.onClick.AddListener(delegate { OnButtonKeyNeuPressed(); });
        myButtonEventSel.onClick.AddListener(delegate { OnButtonEventSelPressed(); });
        myButtonKamerafahrt.onClick.AddListener(delegate { OnButtonKamerafahrtPressed(); });
        myButtonAendern.onClick.AddListener(delegate { OnButtonAendernPressed(); });
        myButtonLoeschen.onClick.AddListener(delegate { OnButtonLoeschenPressed(); });
        myButtonKeyAendernFertig.onClick.AddListener(delegate { OnButtonKeyAendernFertigPressed(); });

        myButtonMenueSchliessen.onClick.AddListener(delegate { OnButtonMenueSchliessenPressed(); });


        //*************** Start der Nutzbestueckung des komplexen Dropdowns***************
        //***************************** Lampen ******************
        Lampe[] myLampen = FindObjectsOfType(typeof(Lampe)) as Lampe[];
        myDropdownLampenauswahl.ClearOptions();
        List<string> myDropdownEintraegeLampen = new List<string>();
        myDropdownEintraegeLampen.Add("nichts");

        // With no lamps, the drop list is not touched, but "nichts" is still added below, so the
        // dropdown offers only index 0 and no handler reads the list.
        if (myLampen.Length == 0)
        {
            myDropdownLampenauswahl.ClearOptions();
            myDropdownLampenauswahl.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            // The list is rebuilt in step with the options. For lamps A and B, the options are
            // [nichts, A, B] and the list is [null, A, B], so value 2 resolves to B.
            myDropdownLampenauswahl.ClearOptions();
            myDropDataListLampen = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListLampen.Add(myNothing);
            foreach (Lampe myLampe in myLampen)
            {

                myDropdownEintraegeLampen.Add(myLampe.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myLampe.gameObject;
                myData.myName = myLampe.name;
                myDropDataListLampen.Add(myData);


            }
        }
        myDropdownLampenauswahl.AddOptions(myDropdownEintraegeLampen);
        // The dropdown must carry an EventTrigger. The PointerClick entry calls OnDropdownSelect
        // even when the same item is chosen again, which onValueChanged does not report. The
        // delegate reads the field's value at call time.
        eventTriggerLampen = myDropdownLampenauswahl.GetComponent<EventTrigger>();
        eventTriggerLampen.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerLampen);
        myDropdownLampenauswahl.onValueChanged.AddListener(delegate { OnDropdownLampenauswahlChanged(myDropdownLampenauswahl.value); });
        

        //**********************Kugelgeneratoren*************
        Kugelgenerator[] myKugelgeneratoren = FindObjectsOfType(typeof(Kugelgenerator)) as Kugelgenerator[];
        myDropdownKugelgeneratoren.ClearOptions();
        List<string> myDropdownEintraegeKugelgeneratoren = new List<string>();
        myDropdownEintraegeKugelgeneratoren.Add("nichts");

        if (myKugelgeneratoren.Length == 0)
        {
            myDropdownKugelgeneratoren.ClearOptions();
            myDropdownKugelgeneratoren.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownKugelgeneratoren.ClearOptions();
            myDropDataListKugelgeneratoren = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListKugelgeneratoren.Add(myNothing);
            foreach (Kugelgenerator myKugelgenerator in myKugelgeneratoren)
            {

                myDropdownEintraegeKugelgeneratoren.Add(myKugelgenerator.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myKugelgenerator.gameObject;
                myData.myName = myKugelgenerator.name;
                myDropDataListKugelgeneratoren.Add(myData);


            }
        }
        myDropdownKugelgeneratoren.AddOptions(myDropdownEintraegeKugelgeneratoren);
        eventTriggerKugelgeneratoren = myDropdownKugelgeneratoren.GetComponent<EventTrigger>();
        eventTriggerKugelgeneratoren.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerKugelgeneratoren);
        myDropdownKugelgeneratoren.onValueChanged.AddListener(delegate { OnDropdownKugelgeneratorenChanged(myDropdownKugelgeneratoren.value); });
  

        //**********************Signale*************
        Signal[] mySignale = FindObjectsOfType(typeof(Signal)) as Signal[];
        myDropdownSignale.ClearOptions();
        List<string> myDropdownEintraegeSignale = new List<string>();
        myDropdownEintraegeSignale.Add("nichts");

        if (mySignale.Length == 0)
        {
            myDropdownSignale.ClearOptions();
            myDropdownSignale.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownSignale.ClearOptions();
            myDropDataListSignale = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListSignale.Add(myNothing);
            foreach (Signal mySignal in mySignale)
            {

                myDropdownEintraegeSignale.Add(mySignal.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = mySignal.gameObject;
                myData.myName = mySignal.name;
                myDropDataListSignale.Add(myData);


            }
        }
        myDropdownSignale.AddOptions(myDropdownEintraegeSignale);
        eventTriggerSignale = myDropdownSignale.GetComponent<EventTrigger>();
        eventTriggerSignale.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerSignale);
        myDropdownSignale.onValueChanged.AddListener(delegate { OnDropdownSignaleChanged(myDropdownSignale.value); });


        //**********************Weichen*************
        Weiche[] myWeichen = FindObjectsOfType(typeof(Weiche)) as Weiche[];
        myDropdownWeichen.ClearOptions();
        List<string> myDropdownEintraegeWeichen = new List<string>();
        myDropdownEintraegeWeichen.Add("nichts");

        if (myWeichen.Length == 0)
        {
            myDropdownWeichen.ClearOptions();
            myDropdownWeichen.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownWeichen.ClearOptions();
            myDropDataListWeichen = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListWeichen.Add(myNothing);
            foreach (Weiche myWeiche in myWeichen)
            {

                myDropdownEintraegeWeichen.Add(myWeiche.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myWeiche.gameObject;
                myData.myName = myWeiche.name;
                myDropDataListWeichen.Add(myData);


            }
        }
        myDropdownWeichen.AddOptions(myDropdownEintraegeWeichen);
        eventTriggerWeichen = myDropdownWeichen.GetComponent<EventTrigger>();
        eventTriggerWeichen.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerWeichen);
        myDropdownWeichen.onValueChanged.AddListener(delegate { OnDropdownWeichenChanged(myDropdownWeichen.value); });

        //********************Events*****************
        Event[] myEvents = FindObjectsOfType(typeof(Event)) as Event[];
        myDropdownEvents.ClearOptions();
        List<string> myDropdownEintraegeEvents = new List<string>();
        myDropdownEintraegeEvents.Add("nichts");

        if (myEvents.Length == 0)
        {
            myDropdownEvents.ClearOptions();
            myDropdownEvents.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownEvents.ClearOptions();
            myDropDataListEvents = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListEvents.Add(myNothing);
            foreach (Event myEvent in myEvents)
            {

                myDropdownEintraegeEvents.Add(myEvent.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myEvent.gameObject;
                myData.myName = myEvent.name;
                myDropDataListEvents.Add(myData);


            }
        }
        myDropdownEvents.AddOptions(myDropdownEintraegeEvents);
        eventTriggerEvents = myDropdownEvents.GetComponent<EventTrigger>();
        eventTriggerEvents.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerEvents);
        myDropdownEvents.onValueChanged.AddListener(delegate { OnDropdownEventsChanged(myDropdownEvents.value); });

        //********************Keys*****************
        Key[] myKeys = FindObjectsOfType(typeof(Key)) as Key[];
        myDropdownKeys.ClearOptions();
        List<string> myDropdownEintraegeKeys = new List<string>();
        myDropdownEintraegeKeys.Add("nichts");

        if (myKeys.Length == 0)
        {
            myDropdownKeys.ClearOptions();
            myDropdownKeys.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownKeys.ClearOptions();
            myDropDataListKeys = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListKeys.Add(myNothing);
            foreach (Key myKey in myKeys)
            {

                myDropdownEintraegeKeys.Add(myKey.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myKey.gameObject;
                myData.myName = myKey.name;
                myDropDataListKeys.Add(myData);


            }
        }
        myDropdownKeys.AddOptions(myDropdownEintraegeKeys);
        eventTriggerKeys = myDropdownKeys.GetComponent<EventTrigger>();
        eventTriggerKeys.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerKeys);
        myDropdownKeys.onValueChanged.AddListener(delegate { OnDropdownKeysChanged(myDropdownKeys.value); });

        //************* Bomben mit in die Anzeige aufnehmen ******************

        myBomben = new List<GameObject>();
        Transform myTB;
        myTB = transform.Find("Bomben");
        myDropdownBomben.ClearOptions();
        List<string> myDropdownEintraegeBomben = new List<string>();
        myDropdownEintraegeBomben.Add("nichts");
        for (int I = 0; I < myTB.childCount; I++)
        {
            myBomben.Add(myTB.GetChild(I).gameObject);
        }

        if (myBomben.Count == 0)
        {
            myDropdownBomben.ClearOptions();
            myDropdownBomben.transform.Find("Label").gameObject.GetComponent<Text>().text = "keine";
        }
        else
        {
            myDropdownBomben.ClearOptions();
            myDropDataListBomben = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListBomben.Add(myNothing);
            foreach (GameObject myBombe in myBomben)
            {

                myDropdownEintraegeBomben.Add(myBombe.name);
                // jetzt myDropDataList anlegen, wird für die Zuordnung in der Auswahl benötigt
                // wenn die Auswahl getroffen wird, dann wird die Nummer in dieser Liste ermittelt
                // und der Pfad anhand des Namensindex wieder validiert und die entsprechenden Daten aus dem Vector entnommen
                myDropData myData;
                myData.myGame = myBombe.gameObject;
                myData.myName = myBombe.name;
                myDropDataListBomben.Add(myData);


            }
        }
        myDropdownBomben.AddOptions(myDropdownEintraegeBomben);
        eventTriggerBomben = myDropdownBomben.GetComponent<EventTrigger>();
        eventTriggerBomben.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerBomben);
        myDropdownBomben.onValueChanged.AddListener(delegate { OnDropdownBombenChanged(myDropdownBomben.value); });



        //**** Gruppe_EventartNeu bereit stellen und erstmal deakivieren
        myGruppeEventart = myButtonEventNeu.transform.Find("GruppeEventart").gameObject;
        myGruppeEventart.SetActive(false);
        bToggleEventart = false;
        //************************************************
        myGruppeKeyAendern = myMenueEventsteuerung.transform.Find("VerschiebbarerBereich").Find("GruppeKeyAendern").gameObject;
        myGruppeKeyAendern.SetActive(false);

        myGruppeKeyBeschreibung = myButtonKeyNeu.transform.Find("GruppeKeyBeschreibung").gameObject;

        // Both the Text and its InputField are set to "keine", because the InputField writes its
        // own text into the Text child and would otherwise show the old value.
        myTextKeyBeschreibung = myGruppeKeyBeschreibung.transform.Find("InputField/Text").gameObject.GetComponent<Text>();
        myTextKeyBeschreibung.text = "keine";
        myTextKeyBeschreibung.transform.parent.gameObject.GetComponent<InputField>().text = "keine";
        //*************************
        // Anzeigestring
        //*************************
        myObjectText = myMenueEventsteuerung.transform.Find("VerschiebbarerBereich/GruppeAnzeigenSelect/TextObjektname").GetComponent<Text>();
        // setPos waits for the end of the frame, so the newly activated menu exists before it is
        // positioned.
        StartCoroutine(setPos());


        // Key creation and event creation stay disabled until a dropdown or camera pick enables
        // them.
        myButtonKeyNeu.interactable = false;
        myGruppeKeyBeschreibung.SetActive(false);
        myButtonEventSel.interactable = false;
    }



    /// <summary>
    /// Unhooks the menu. A set myMenueLoeschSperre makes one call only reset the flag. The
    /// reference is set to null at the end, so a second call returns at the first check.
    /// </summary>
    public void MenueEventsteuerungLoeschen()
    {
        if (myMenueEventsteuerung == null)
        {
            myMenueLoeschSperre = false;
            return;
        }
        if (myMenueLoeschSperre)
        {
            myMenueLoeschSperre = false;
            return;
        }

        // All listeners are removed and the fields set to null, so the next
        // MenueEventsteuerungEinhaengen binds fresh controls without stacking handlers.
        myButtonZeitsteuerungAnAus.onClick.RemoveAllListeners();
        myButtonZeitsteuerungAnAus = null;

        myButtonDirektsteuerungAn.onClick.RemoveAllListeners();
        myButtonDirektsteuerungAn = null;

        
        myButtonMenueSchliessen.onClick.RemoveAllListeners();
        myButtonMenueSchliessen = null;

        myButtonEventNeu.onClick.RemoveAllListeners(); 
        myButtonEventNeu = null;

        myButtonEventSel.onClick.RemoveAllListeners();
        myButtonEventSel = null;

        myButtonKamerafahrt.onClick.RemoveAllListeners();
        myButtonKamerafahrt = null;

        myButtonKeyNeu.onClick.RemoveAllListeners();
        myButtonKeyNeu = null;

        myButtonAendern.onClick.RemoveAllListeners();
        myButtonLoeschen.onClick.RemoveAllListeners();
        myButtonKeyAendernFertig.onClick.RemoveAllListeners();

        // Dropdown value listeners and click triggers are cleared for the same reason; the
        // triggers are refilled on the next hook-in.
        myDropdownLampenauswahl.onValueChanged.RemoveAllListeners();
        myDropdownLampenauswahl = null;
        eventTriggerLampen.triggers.Clear();
        eventTriggerLampen = null;

        myDropdownKugelgeneratoren.onValueChanged.RemoveAllListeners();
        myDropdownKugelgeneratoren = null;
        eventTriggerKugelgeneratoren.triggers.Clear();
        eventTriggerKugelgeneratoren = null;

        myDropdownBomben.onValueChanged.RemoveAllListeners();
        myDropdownBomben = null;
        eventTriggerBomben.triggers.Clear();
        eventTriggerBomben = null;

        myDropdownSignale.onValueChanged.RemoveAllListeners();
        myDropdownSignale = null;
        eventTriggerSignale.triggers.Clear();
        eventTriggerSignale = null;

        myDropdownWeichen.onValueChanged.RemoveAllListeners();
        myDropdownWeichen = null;
        eventTriggerWeichen.triggers.Clear();
        eventTriggerWeichen = null;

        myDropdownEvents.onValueChanged.RemoveAllListeners();
        myDropdownEvents = null;
        eventTriggerEvents.triggers.Clear();
        eventTriggerEvents = null;

        myDropdownKeys.onValueChanged.RemoveAllListeners();
        myDropdownKeys = null;
        eventTriggerKeys.triggers.Clear();
        eventTriggerKeys = null;

        // The menu is deactivated through Inaktiv and the reference dropped, so
        // MenueEventsteuerungEinhaengen fetches it again.
        myInactiveScript.deActivate("MenueEventsteuerung");
        myMenueEventsteuerung = null;
    }

    /// <summary>
    /// arg0 is the new option index. Index 0 disables the action buttons and updates the label only
    /// if lamps are the current category. Any other index, unless bBlockSel is set, selects the
    /// lamp object at the same list index and enables event creation.
    /// </summary>
    private void OnDropdownLampenauswahlChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.lampe)
            {
                myObjectText.text = myDropdownLampenauswahl.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;


        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListLampen[arg0].myGame;
                myGameSelTyp = selectArt.lampe;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.lampe;
                myButtonEventSel.interactable = true;
                myButtonKeyNeu.interactable = false;
                myGruppeKeyBeschreibung.SetActive(false);
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
        }
    }

    /// <summary>
    /// Same behaviour as the lamp handler for Kugelgenerator selections.
    /// </summary>
    private void OnDropdownKugelgeneratorenChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.kugelgenerator)
            {
                myObjectText.text = myDropdownKugelgeneratoren.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;


        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListKugelgeneratoren[arg0].myGame;
                myGameSelTyp = selectArt.kugelgenerator;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.kugelgenerator;
                myButtonEventSel.interactable = true;
                myButtonKeyNeu.interactable = false;
                myGruppeKeyBeschreibung.SetActive(false);
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
        }
    }

    /// <summary>
    /// Same behaviour for bombs; the object comes from myDropDataListBomben.
    /// </summary>
    private void OnDropdownBombenChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.bombe)
            {
                myObjectText.text = myDropdownBomben.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;


        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListBomben[arg0].myGame;
                myGameSelTyp = selectArt.bombe;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.bombe;
                myButtonEventSel.interactable = true;
                myButtonKeyNeu.interactable = false;
                myGruppeKeyBeschreibung.SetActive(false);
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
        }
    }

    /// <summary>
    /// Same behaviour for Signal selections.
    /// </summary>
    private void OnDropdownSignaleChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.signal)
            {
                myObjectText.text = myDropdownSignale.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;


        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListSignale[arg0].myGame;
                myGameSelTyp = selectArt.signal;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.signal;
                myButtonEventSel.interactable = true;
                myButtonKeyNeu.interactable = false;
                myGruppeKeyBeschreibung.SetActive(false);
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
        }
    }

    /// <summary>
    /// Same behaviour for Weiche selections.
    /// </summary>
    private void OnDropdownWeichenChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.weiche)
            {
                myObjectText.text = myDropdownWeichen.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;


        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListWeichen[arg0].myGame;
                myGameSelTyp = selectArt.weiche;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.weiche;
                myButtonEventSel.interactable = true;
                myButtonKeyNeu.interactable = false;
                myGruppeKeyBeschreibung.SetActive(false);
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
        }
    }

    /// <summary>
    /// For events, a non-zero index enables Change, Delete and new key, and disables event
    /// creation. Unlike the object handlers, it leaves bToggleEventart unchanged.
    /// </summary>
    private void OnDropdownEventsChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.eventX)
            {
                myObjectText.text = myDropdownEvents.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;

        }
        else
        {
            if (!bBlockSel)
            {
                gameObjectSelektiert = myDropDataListEvents[arg0].myGame;
                myGameSelTyp = selectArt.eventX;
                myObjectText.text = gameObjectSelektiert.name;
                myActualSelection = selectArt.eventX;
                myButtonAendern.interactable = true;
                myButtonLoeschen.interactable = true;
                myButtonKeyNeu.interactable = true;
                myButtonEventSel.interactable = false;
            }
        }
    }
    /// <summary>
    /// A key pick ignores bBlockSel and does not update myGameSelTyp. It selects the key, enables
    /// Change and Delete, and shows the description group.
    /// </summary>
    private void OnDropdownKeysChanged(int arg0)
    {
        if (arg0 == 0)
        {
            if (myActualSelection == selectArt.key)
            {
                myObjectText.text = myDropdownKeys.transform.Find("Label").gameObject.GetComponent<Text>().text;
            }
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;
        }
        else
        {

            Key myNewActiveKey = myDropDataListKeys[arg0].myGame.GetComponent<Key>();
            myObjectText.text = myNewActiveKey.name;
            gameObjectSelektiert = myNewActiveKey.gameObject;
            myActualSelection = selectArt.key;
            myButtonAendern.interactable = true;
            myButtonLoeschen.interactable = true;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(true);
            myButtonEventSel.interactable = false;
        }
    }


    /// <summary>
    /// Moves the chosen event from the "remove" dropdown to the "add" dropdown. With the remove
    /// list [nichts, E1, E2] and arg0 2, E2 is appended to the add list and its options, then
    /// removed from both remove lists.
    /// </summary>
    private void OnDropdownEventLoeschenChanged(int arg0)
    {
        if(arg0==0)
        {
            return;
        }
        myDropData myEvent;
        myEvent.myGame = myDropDataListEventLoeschen[arg0].myGame;
        myEvent.myName = myDropDataListEventLoeschen[arg0].myName;
        
        myDropDataListEventHinzufuegen.Add(myEvent);
        Dropdown.OptionData myData = new Dropdown.OptionData();
        myData.text = myEvent.myName;
        myDropdownEventHinzufuegen.options.Add (myData);
        myDropdownEventHinzufuegen.RefreshShownValue();

        myDropdownEventLoeschen.options.RemoveAt(arg0);
        // List.Remove on a struct removes the first entry equal in both fields, which is the entry
        // just copied from arg0 unless two entries share object and name.
        myDropDataListEventLoeschen.Remove(myEvent);

        // Setting value back to 0 fires onValueChanged again with 0, which the arg0 == 0 guard
        // ignores. The same entry can then be picked again.
        myDropdownEventLoeschen.value = 0;
        myDropdownEventLoeschen.RefreshShownValue();

        myButtonKeyNeu.interactable = false;
        myButtonEventSel.interactable = false;
        myButtonAendern.interactable = true;
        myButtonLoeschen.interactable = true;
    }



    /// <summary>
    /// Mirror of the remove handler: moves the chosen event from the "add" dropdown to the "remove"
    /// dropdown, with the same index and reset handling.
    /// </summary>
    private void OnDropdownEventHinzufuegenChanged(int arg0)
    {
        if (arg0 == 0)
        {
            return;
        }
        myDropData myEvent;
        myEvent.myGame = myDropDataListEventHinzufuegen[arg0].myGame;
        myEvent.myName = myDropDataListEventHinzufuegen[arg0].myName;

        myDropDataListEventLoeschen.Add(myEvent);
        Dropdown.OptionData myData = new Dropdown.OptionData();
        myData.text = myEvent.myName;
        myDropdownEventLoeschen.options.Add(myData);
        myDropdownEventLoeschen.RefreshShownValue();


        myDropdownEventHinzufuegen.options.RemoveAt(arg0);
        myDropDataListEventHinzufuegen.Remove(myEvent);

        myDropdownEventHinzufuegen.value = 0;
        myDropdownEventHinzufuegen.RefreshShownValue();

        myButtonKeyNeu.interactable = false;
        myButtonEventSel.interactable = false;
        myButtonAendern.interactable = true;
        myButtonLoeschen.interactable = true;
    }






    /******************** Button Functions ***************************************************/

    public void OnButtonMenueSchliessenPressed()
    {
        // The button path is always the non-batch case.
        OnButtonMenueSchliessenPressed(false);
    }
    /// <summary>
    /// In batch mode the menu is not torn down; the batch sub-step is closed instead. In both cases
    /// the toggle flag is reset, so the next toggle opens the menu.
    /// </summary>
    public void OnButtonMenueSchliessenPressed(bool batch)
    {
        bToggleEventsteuerung = false;
        if (!batch)
        {
            MenueEventsteuerungLoeschen();
        }
        else
        {

            myBatchScript.subStepEnd();
        }

    }

    /// <summary>
    /// Has no body. This button's GameObject is still handed to objects in OnButtonEventSelPressed
    /// and OnButtonAendernPressed.
    /// </summary>
    public void OnButtonZeitsteuerungAnAusPressed()
    {

    }


    /// <summary>
    /// Instantiates the "TemplateDirektsteuerung" template and wires it to this menu. With the
    /// counter at 1, a fresh list is created, the object is named "Direktsteuerung1", and the
    /// counter moves to 2. The object is parented under this transform and activated last, after
    /// its references are set.
    /// </summary>
    public void OnButtonDirektsteuerungAnPressed()
    {
        GameObject myInstantiateObject;


        myInstantiateObject = Instantiate(myVorlagen.transform.Find("TemplateDirektsteuerung").gameObject);
        Direktsteuerung myDirektsteuerungScript = myInstantiateObject.GetComponent<Direktsteuerung>();
        myDirektsteuerungScript.ButtonUebergeben = myButtonDirektsteuerungAn.gameObject;
        if (nummerDirektsteuerung == 1 || myDirektsteuerungen == null)
        {
            myDirektsteuerungen = new List<Direktsteuerung>();
        }
        myInstantiateObject.name = "Direktsteuerung" + (nummerDirektsteuerung++);
        myDirektsteuerungen.Add(myDirektsteuerungScript);
        myInstantiateObject.transform.SetParent(transform);
        myDirektsteuerungScript.myEventsteuerung = this;


        myInstantiateObject.SetActive(true);

    }
    /// <summary>
    /// Closes every open Direktsteuerung. The loop ends only because each close call shrinks the
    /// list, through DirektsteuerungLoeschen. Afterwards numbering restarts at 1.
    /// </summary>
    private void DirektsteuerungenSchliessen()
    {
        if (myDirektsteuerungen == null)
        {
            return;
        }
        while (myDirektsteuerungen.Count > 0)
        {
            // der Methodenaufruf löscht ein Element aus der obigen Liste
            myDirektsteuerungen[0].OnButtonMenueSchliessenDirektPressed();
        }
        myDirektsteuerungen = null;
        nummerDirektsteuerung = 1;
    }

    /// <summary>
    /// Callback for a closing Direktsteuerung; it is ignored once the list has been dropped.
    /// </summary>
    public void DirektsteuerungLoeschen(Direktsteuerung myDirektsteuerung)
    {
        if(myDirektsteuerungen == null)
        {
            return;
        }
        myDirektsteuerungen.Remove(myDirektsteuerung);
    }



    /// <summary>
    /// Toggles the event-type group. A second press hides it and releases the selection block. A
    /// first press with a plain object selected enables event creation and blocks other selections,
    /// so the target cannot change while the group is open. For an event, a key or no selection,
    /// the group still opens, but event creation stays disabled.
    /// </summary>
    public void OnButtonEventNeuPressed()
    {




        //*****************************************************
        // Eventart hat zwei Schalter:
        // - einmal wird das Objektfenster angezeigt
        // - das andere mal nicht und somit können das dunkle
        //    Vorfeld von dem Objekt aus, welches das Event auslöst
        //   zweiten per Rechtsklick gewählt können, um so die Direkt-
        //   Event-Funktion zu starten.
        //   
        // Die beiden Klicks verursachen ein paar Probleme:
        // 1. Toggeln: es scheint so, als würde das Toggeln bei doppelklick
        //    nicht gut funktionieren, deshalb wird hier das Meldefenster
        //    entweder immer zuerst angeschalten und dann wieder aus, denn 
        //    der Doppelklick läuft ja bei bereits an befindlichem Fenster
        //    immer in die Funktion, wo das Fenster immer aus ist!
        // 2. DropDowns: es wird mit dem DropDonwBlock abgefragt, ob das 
        //    ganze Fenster gemeldet ist: 
        //    es blockt die Selektionen aus den 
        //    anderen Auswahleinheiten (aus den anderen DropDown-Zeilen)
        //    ist das Fenster geschlossen (z.B. Doppelklick) auf das Object, 
        //    dann wird selektiert.
        //    
        //*****************************************************
        if (bToggleEventart == true)
        {
            myGruppeEventart.SetActive(false);
            bBlockSel = false;
            bToggleEventart = false;
            return;
        }

        // soll man belassen wie gewünscht
        if (gameObjectSelektiert != null)
        {
            if (myActualSelection != selectArt.eventX && myActualSelection != selectArt.key)
            {
                myButtonEventSel.interactable = true;
                bBlockSel = true;
            }
            else
            {
                myButtonEventSel.interactable = false;
                bBlockSel = false;
            }
        }
        else
        {
            myButtonEventSel.interactable = false;
            bBlockSel = false;
        }

            myGruppeEventart.SetActive(true);
            bToggleEventart = true;
        


    }


    /// <summary>
    /// Creates a key for the current selection. The new-key button is enabled only after an event
    /// is selected or created, so the first entry added to the key is that event. The key becomes
    /// the selection, is appended to the key dropdown and its list, and is recorded in the batch.
    /// </summary>
    public void OnButtonKeyNeuPressed()
    {
        DirektsteuerungenSchliessen();

        myKeyObject = generateNewKey();
        myKeyObject.addEvent(gameObjectSelektiert);
        myKeyObject.myBeschreibung = myTextKeyBeschreibung.text;
        gameObjectSelektiert = myKeyObject.gameObject;
        myActualSelection = selectArt.key;

        myDropData myKey;
        myKey.myName = myKeyObject.name;
        myKey.myGame = myKeyObject.gameObject;

        // The key list is null when no key existed at hook-in. It is created with the placeholder
        // so list indices keep matching the options, which already begin with "nichts".
        if (myDropDataListKeys == null)
        {
            myDropDataListKeys = new List<myDropData>();
            myDropData myNothing;
            myNothing.myGame = null;
            myNothing.myName = "nichts";
            myDropDataListKeys.Add(myNothing);
        }
        myDropDataListKeys.Add(myKey);

        List<string> myDropdownEintraege = new List<string>();
        myDropdownEintraege.Add(gameObjectSelektiert.name);
        // AddOptions appends, so the new key's option index equals its index in
        // myDropDataListKeys.
        myDropdownKeys.AddOptions(myDropdownEintraege);

        myButtonAendern.interactable = true;
        myButtonLoeschen.interactable = true;
        myDropdownEvents.RefreshShownValue();
        myObjectText.text = gameObjectSelektiert.name;

        //************ Buttons ***********
        myButtonKeyNeu.interactable = false;
        // The description field is shown but its Text disabled, and then reset to "keine" for the
        // next key.
        myGruppeKeyBeschreibung.SetActive(true);
        myTextKeyBeschreibung.enabled = false;
        myTextKeyBeschreibung.text = "keine";
        myTextKeyBeschreibung.transform.parent.gameObject.GetComponent<InputField>().text = "keine";
        myKeyObject.BatchEintragen();
    }

    /// <summary>
    /// Creates a new event for the selected plain object according to myGameSelTyp. Each case first
    /// hands the object the time-control button's GameObject, then calls defineEvent with a freshly
    /// generated event.
    /// </summary>
    public void OnButtonEventSelPressed()
    {
        DirektsteuerungenSchliessen();

        if (gameObjectSelektiert == null)
        {
            return;
        }





        switch (myGameSelTyp)
        {
            case selectArt.lampe:
                Lampe myLampe = gameObjectSelektiert.GetComponent<Lampe>();
                myLampe.myButtonLampeObjektG = myButtonZeitsteuerungAnAus.gameObject;
                myEventObject = generateNewEvent();
                // The null check only logs; execution continues to defineEvent.
                if (myLampe == null || myEventObject == null)
                {
                    Debug.Log("Fehler");
                }
                myLampe.defineEvent(myEventObject);
                break;
            case selectArt.kugelgenerator:
                Kugelgenerator myKugelgenerator = gameObjectSelektiert.GetComponent<Kugelgenerator>();
                myKugelgenerator.myButtonKugelgenerator = myButtonZeitsteuerungAnAus.gameObject;
                myEventObject = generateNewEvent();
                myKugelgenerator.defineEvent(myEventObject);
                break;
            case selectArt.bombe:
                Bombe myBombe = gameObjectSelektiert.GetComponent<Bombe>();
                myBombe.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                myEventObject = generateNewEvent();
                myBombe.defineEvent(myEventObject);
                break;
            case selectArt.signal:
                Signal mySignal = gameObjectSelektiert.GetComponent<Signal>();
                mySignal.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                myEventObject = generateNewEvent();
                mySignal.defineEvent(myEventObject);
                break;
            case selectArt.weiche:
                Weiche myWeiche = gameObjectSelektiert.GetComponent<Weiche>();
                myWeiche.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                myEventObject = generateNewEvent();
                myWeiche.defineEvent(myEventObject);
                break;

        }
        // After creation, the event becomes the selection and is appended to the events dropdown
        // and list, with the placeholder list created if needed. Change, Delete and new key are
        // enabled.
        if (myEventObject != null)
        {

            gameObjectSelektiert = myEventObject.gameObject;
            myActualSelection = selectArt.eventX;
            myDropData myEvent;
            myEvent.myName = myEventObject.name;
            myEvent.myGame = myEventObject.gameObject;

            if (myDropDataListEvents == null)
            {
                myDropDataListEvents = new List<myDropData>();
                myDropData myNothing;
                myNothing.myGame = null;
                myNothing.myName = "nichts";
                myDropDataListEvents.Add(myNothing);
            }
            myDropDataListEvents.Add(myEvent);

            List<string> myDropdownEintraege = new List<string>();
            myDropdownEintraege.Add(gameObjectSelektiert.name);
            myDropdownEvents.AddOptions(myDropdownEintraege);

            myButtonAendern.interactable = true;
            myButtonLoeschen.interactable = true;
            myGruppeEventart.SetActive(false);
            myDropdownEvents.RefreshShownValue();
            myObjectText.text = gameObjectSelektiert.name;
            myButtonAendern.interactable = true;
            myButtonLoeschen.interactable = true;
            myButtonKeyNeu.interactable = true;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;
        }
        else {
            myButtonAendern.interactable = false;
            myButtonLoeschen.interactable = false;
            myButtonKeyNeu.interactable = false;
            myGruppeKeyBeschreibung.SetActive(false);
            myButtonEventSel.interactable = false;
        }
        // Creating an event always ends the blocked state opened by OnButtonEventNeuPressed.
        bBlockSel = false;
        bToggleEventart = false;
    }

    /// <summary>
    /// Instantiates the "EmptyEvent" template. The Vorlagen and Inaktiv lookups are repeated when
    /// Start has not yet filled them. The name is "Event" plus Inaktiv's event counter, and the
    /// object is placed at the local origin under this object's child "Events".
    /// </summary>
    public Event generateNewEvent()
    {
        GameObject myEventVorlage;
        if (myVorlagen == null)
        {
            myVorlagen = GameObject.Find("Vorlagen");
            GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();

        }
        myEventVorlage = myVorlagen.transform.Find("EmptyEvent").gameObject;
        myEventNeu = Instantiate(myEventVorlage);

        myEventNeu.name = "Event" + myInactiveScript.GetEventNummer();
        myEventNeu.transform.SetParent(transform.Find("Events"));
        myEventNeu.transform.localPosition = Vector3.zero;
        myEventNeu.SetActive(true);


        return myEventNeu.GetComponent<Event>();
    }


    /// <summary>
    /// Same as generateNewEvent for keys: template "EmptyKey", name from Inaktiv's key counter,
    /// parent "Keys".
    /// </summary>
    public Key generateNewKey()
    {
        GameObject myKeyVorlage;

        if (myVorlagen == null)
        {
            myVorlagen = GameObject.Find("Vorlagen");
            GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();

        }
        myKeyVorlage = myVorlagen.transform.Find("EmptyKey").gameObject;
        myKeyNeu = Instantiate(myKeyVorlage);
        myKeyNeu.name = "Key" + myInactiveScript.GetKeyNummer();
        myKeyNeu.transform.SetParent(transform.Find("Keys"));
        myKeyNeu.transform.localPosition = Vector3.zero;
        myKeyNeu.SetActive(true);


        return myKeyNeu.GetComponent<Key>();
    }

    /// <summary>
    /// Resets the description field to "keine" and releases the selection block.
    /// </summary>
    public void OnButtonKamerafahrtPressed()
    {
        myTextKeyBeschreibung.text = "keine";
        myTextKeyBeschreibung.transform.parent.gameObject.GetComponent<InputField>().text = "keine";
        bBlockSel = false;
    }

    /// <summary>
    /// For a key, opens the key-edit group and fills both edit dropdowns. For an event, hands it
    /// back to its target object through changeEvent. Direktsteuerung windows are closed first in
    /// both cases.
    /// </summary>
    public void OnButtonAendernPressed()
    {
        bBlockSel = false;
        DirektsteuerungenSchliessen();
        if (gameObjectSelektiert == null)
        {
            return;
        }
        if (myActualSelection == selectArt.key)
        {
            myGruppeKeyAendern.SetActive(true);
            Key myKey = gameObjectSelektiert.GetComponent<Key>();
            // konsolidieren runs before myDropdownEventNamen and myEvents are read below.
            myKey.konsolidieren();
            myTextKeyBeschreibung.transform.parent.gameObject.GetComponent<InputField>().text = myKey.myBeschreibung;
            myTextKeyBeschreibung.text = myKey.myBeschreibung;
            myGruppeKeyBeschreibung.SetActive(true);
            myTextKeyBeschreibung.enabled = true;

            // Events eingabedrop down zurücksetzen
            myDropdownEventLoeschen.ClearOptions();

            // Vorbereitung der Dropdown-Daten

            List<string> myDropdownEintraege;

            myDropdownEintraege = new List<string>();

            myDropDataListEventLoeschen = new List<myDropData>();

            // Löschen Vorbereiten
            
            for (int i = 0; i < myKey.myDropdownEventNamen.Count; i++)
            {
                myDropData myEvent;
                if (i==0)
                {
                    myEvent.myGame = null;
                } else
                {
                    myEvent.myGame = myKey.myEvents[i-1].game;
                }
                myEvent.myName = myKey.myDropdownEventNamen[i];
                myDropDataListEventLoeschen.Add(myEvent);
                myDropdownEintraege.Add(myKey.myDropdownEventNamen[i]);

            }
            myDropdownEventLoeschen.AddOptions(myDropdownEintraege);
            eventTriggerEventLoeschen = myDropdownEventLoeschen.GetComponent<EventTrigger>();
            eventTriggerEventLoeschen.triggers.Clear();
            AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerEventLoeschen);
            myDropdownEventLoeschen.onValueChanged.AddListener(delegate { OnDropdownEventLoeschenChanged(myDropdownEventLoeschen.value); });

            // Hinzufuegen vorberieten

            // Vorbereitung der Dropdown-Daten
            myDropdownEventHinzufuegen.ClearOptions();
            myDropdownEintraege = new List<string>();

            myDropDataListEventHinzufuegen = new List<myDropData>();
            
            // The "add" list receives every known event not already in the key. List.Find returns
            // a default entry with a null object when nothing matches. The placeholder at index 0
            // matches the remove list's null entry, so it is also copied and becomes index 0 of
            // the add list.
            for (int i = 0;i < myDropDataListEvents.Count;i++)
            {
                myDropData mySuchErgebnis;

                mySuchErgebnis = myDropDataListEventLoeschen.Find(delegate (myDropData myData)
                    {return (myData.myGame == myDropDataListEvents[i].myGame);   });
                if (mySuchErgebnis.myGame == null)
                {
                    myDropData myEvent;
                    myEvent.myGame = myDropDataListEvents[i].myGame;
                    myEvent.myName = myDropDataListEvents[i].myName;
                    myDropDataListEventHinzufuegen.Add(myEvent);
                    myDropdownEintraege.Add(myDropDataListEvents[i].myName);
                }
            }
            myDropdownEventHinzufuegen.AddOptions(myDropdownEintraege);
            eventTriggerEventHinzufuegen = myDropdownEventHinzufuegen.GetComponent<EventTrigger>();
            eventTriggerEventHinzufuegen.triggers.Clear();
            AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerClick, ref eventTriggerEventHinzufuegen);
            // Listeners added here are removed in OnButtonKeyAendernFertigPressed.
            myDropdownEventHinzufuegen.onValueChanged.AddListener(delegate { OnDropdownEventHinzufuegenChanged(myDropdownEventHinzufuegen.value); });

        }
        else
        {
            // The event's target is looked up by its stored path with GameObject.Find, which sees
            // only active objects. Its mySelectArt picks the component type.
            Event myEvent = gameObjectSelektiert.GetComponent<Event>();
            if (myEvent == null)
            {
                return;
            }
            switch (myEvent.mySelectArt)
            {
                case (selectArt.lampe):
                    Lampe myLampe = GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Lampe>();
                    if (myLampe == null)
                    {
                        Debug.Log("Fehler");
                    }
                    myLampe.myButtonLampeObjektG = myButtonZeitsteuerungAnAus.gameObject;
                    myLampe.changeEvent(myEvent);
                    break;
                case (selectArt.kugelgenerator):
                    Kugelgenerator myKugelgenerator = GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Kugelgenerator>();
                    myKugelgenerator.myButtonKugelgenerator = myButtonZeitsteuerungAnAus.gameObject;
                    myKugelgenerator.changeEvent(myEvent);
                    break;
                case (selectArt.bombe):
                    Bombe myBombe = GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Bombe>();
                    myBombe.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                    myBombe.changeEvent(myEvent);
                    break;
                case (selectArt.signal):
                    Signal mySignal = GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Signal>();
                    mySignal.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                    mySignal.changeEvent(myEvent);
                    break;
                case (selectArt.weiche):
                    Weiche myWeiche = GameObject.Find(myEvent.myDatensatz.pfadName).GetComponent<Weiche>();
                    myWeiche.myObjektButton = myButtonZeitsteuerungAnAus.gameObject;
                    myWeiche.changeEvent(myEvent);
                    break;
            }
        }

    }

    /// <summary>
    /// Deletes the selected event or key. For events, only those whose target kind is one of the
    /// five object kinds are removed. The dropdown option is found by name, so with duplicate names
    /// the first one goes. Destroy completes at the end of the frame, but the selection is cleared
    /// at once.
    /// </summary>
    public void OnButtonLoeschenPressed()
    {
        DirektsteuerungenSchliessen();
        switch (myActualSelection)
        {
            case (selectArt.eventX):
                Event myEvent = gameObjectSelektiert.GetComponent<Event>();
                if ( 
                        myEvent.mySelectArt == selectArt.lampe ||
                        myEvent.mySelectArt == selectArt.bombe ||
                        myEvent.mySelectArt == selectArt.kugelgenerator ||
                        myEvent.mySelectArt == selectArt.signal ||
                        myEvent.mySelectArt == selectArt.weiche   )
                {
                    UnityEngine.UI.Dropdown.OptionData myDropdownEventsOption = myDropdownEvents.options.Find(delegate (Dropdown.OptionData myOpDa) { return (myOpDa.text == gameObjectSelektiert.name); });
                    myDropdownEvents.options.Remove(myDropdownEventsOption);

                    myDropdownEvents.RefreshShownValue();
                    myDropdownEvents.value = 0;

                    myDropData myEventDropData = myDropDataListEvents.Find(delegate (myDropData DD) { return (DD.myGame == gameObjectSelektiert); });
                    myDropDataListEvents.Remove(myEventDropData);

                    gameObjectSelektiert.GetComponent<LLink>().clearLinks();
                    Destroy(gameObjectSelektiert);
                    gameObjectSelektiert = null;
                    myActualSelection = selectArt.none;
                    myObjectText.text = "nichts";
                }
                break;
    
            // Keys are removed from the dropdown and list and destroyed, without clearing links or
            // checking a target kind.
            case (selectArt.key):
                UnityEngine.UI.Dropdown.OptionData myDropdownKeysOption = myDropdownKeys.options.Find(delegate (Dropdown.OptionData myOpDa) { return (myOpDa.text == gameObjectSelektiert.name); });
                myDropdownKeys.options.Remove(myDropdownKeysOption);
            
                myDropdownKeys.RefreshShownValue();
                myDropdownKeys.value = 0;

                myDropData myKeyDropData = myDropDataListKeys.Find(delegate (myDropData DD) { return (DD.myGame == gameObjectSelektiert); });
                myDropDataListKeys.Remove(myKeyDropData);

                Destroy(gameObjectSelektiert);
            
                gameObjectSelektiert = null;
                myActualSelection = selectArt.none;
                myObjectText.text = "nichts";

                break;

        }
        myButtonAendern.interactable = false;
        myButtonLoeschen.interactable = false;
        bToggleEventart = false;
        bBlockSel = false;
    }


    /// <summary>
    /// Finishes key editing: removes both edit-dropdown listeners, hides the group, writes the
    /// description into the selected key and re-records it. The selection must still be the key.
    /// </summary>
    public void OnButtonKeyAendernFertigPressed()
    {

        myDropdownEventHinzufuegen.onValueChanged.RemoveAllListeners();
        myDropdownEventLoeschen.onValueChanged.RemoveAllListeners();
        myGruppeKeyAendern.SetActive(false);
        myKeyObject = gameObjectSelektiert.GetComponent<Key>();
        myKeyObject.myBeschreibung = myTextKeyBeschreibung.text;
        myGruppeKeyBeschreibung.SetActive(false);
        myKeyObject.BatchEintragen();
    }
    public float GetHelligkeit()
    {
        return fHelligkeit;
    }



    /// <summary>
    /// Slider values 0–100 are scaled to 0–1 for HSV; for example, 50 becomes 0.5.
    /// </summary>
    void OnSliderFarbeChanged(float fWert)
    {
        fFarbe = fWert / 100f;

        farbeSetzen(fSetzen.Farbe);
        
    }
    void OnSliderSaettigungChanged(float fWert)
    {
        fSaettigung = fWert / 100f;
        farbeSetzen(fSetzen.Saettigung);
    }
    void OnSliderHelligkeitChanged(float fWert)
    {
        fHelligkeit = fWert / 100f;
        farbeSetzen(fSetzen.Helligkeit);
    }

    /// <summary>
    /// Reads the display colour as HSV, replaces the channel named by myValue, writes the result
    /// back, and copies it to the light and material of "Lampe1/Sphere". mySperre drops nested
    /// calls until waitFor clears it.
    /// </summary>
    void farbeSetzen(fSetzen myValue)
    {
        if (mySperre)
        {
            return;
        }
        mySperre = true;
        float fH, fS, fV;
        Color.RGBToHSV(myAnzeigefeld.color, out fH, out fS, out fV);

        switch (myValue)
        {
            case (fSetzen.Helligkeit):
                fV = fHelligkeit;
                break;
            case (fSetzen.Saettigung):
                fS = fSaettigung;
                break;
            case (fSetzen.Farbe):
                fH = fFarbe;
                break;
        }
        // If any channel is 0, all three stored slider values are used instead. Red at V 1 changed
        // by brightness 40 gives H 0, so H, S and V become fFarbe, fSaettigung and 0.4.
        if (fS == 0 || fH == 0 || fV == 0)
        {
            fS = fSaettigung;
            fH = fFarbe;
            fV = fHelligkeit;
        }
        myAnzeigefeld.color = Color.HSVToRGB(fH, fS, fV);

        //***************** Farbe des Lichtkegels einstellen **************
        GameObject myLampe = gameObject.transform.Find("Lampe1/Sphere").gameObject;
        myLight = myLampe.GetComponent<Light>();
        myLight.intensity = GetHelligkeit();
        myMaterial = myLampe.GetComponent<Renderer>().material;
        myMaterial.color = myAnzeigefeld.color;
        myMaterial.SetColor("_EmissionColor", myMaterial.color);
        myLight.color = myAnzeigefeld.color;
        StartCoroutine(waitFor());
    }


    /* Mit dem Setzen des true wird eine Schranke errichtet, die ein unendliches Aufrufen des Unterprogramms
       verhindert. Die Schranke wird aber erst frei gegeben, wenn das Programm innerhalb des eigenen Aufrufs
     bis zum Schlusse durchlaufen wird. die restlichen Aufrufe werden abgeblockt und verfallen dadurch.*/
    // Mit dem Lösung des Setzem s des True wird dann die Funktion Coroutine freigegeben
    IEnumerator waitFor()
    {

        // WaitForEndOfFrame resumes after rendering, so every farbeSetzen call later in the same
        // frame returns at the lock.
        yield return new WaitForEndOfFrame();
        mySperre = false;



    }




    /// <summary>
    /// Positions the movable area after the frame, when the menu exists. For a button at (500, 300,
    /// 0), it lands at (766, 199.5, 0) with an ObjektBedienung and at (287, 143, 0) without.
    /// </summary>
    IEnumerator setPos()
    {

        yield return new WaitForEndOfFrame();
        RectTransform myRectTransS = myMenueEventsteuerung.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();

        if (myObjectBedienung != null)
        {

            myRectTransS.position = myButtonEventsteuerungG.GetComponent<RectTransform>().position + 266 * Vector3.right - 100.5f * Vector3.up;

        }
        else
        {

            myRectTransS.position = myButtonEventsteuerungG.GetComponent<RectTransform>().position + (-213) * Vector3.right - 157 * Vector3.up;
        }
    }



    //Sequenzkram
    void OnToggleAnChanged(bool bOn)
    {
        // Only the switch to on changes the mode; the matching off events are ignored.
        if (bOn)
        {
            myModus = Lampe.StModus.an;
        }
    }
    void OnToggleAusChanged(bool bOn)
    {
        if (bOn)
        {
            myModus = Lampe.StModus.aus;
        }
    }
    void OnToggleSporadischChanged(bool bOn)
    {
        if (bOn)
        {
            myModus = Lampe.StModus.sporadisch;
            bOn = false;
        }
    }
    void OnToggleDaemmerungChanged(bool bOn)
    {
        if (bOn)
        {
            myModus = Lampe.StModus.Daemmerung;
        }
    }
    void OnToggleBewegungChanged(bool bOn)
    {
        if (bOn)
        {
            myModus = Lampe.StModus.Bewegungsmelder;
        }
    }

    /// <summary>
    /// Records this lamp in the batch. It needs myBauplatteU from GibBauplatte, and returns
    /// silently if that plate has no iDscript. The first run opens a step and records every
    /// parameter. Later runs record only changed values against the snapshot.
    /// </summary>
    public void BatchEintragen()
    {        
        iDscript myBasisIdS = myBauplatteU.gameObject.GetComponent<iDscript>();
        int iBasisId=0;
        if (myBasisIdS == null)
        {
            return;
        }
        else
        {
            iBasisId = myBasisIdS.GetComponent<iDscript>().iD;
            myBatchScript.setBasis(iBasisId); // setzt die übergebene ID der Bauplatte für verkettungszwecke
        }

        int iStep; // Schrittnummer für den Verkettungsbatchanzeigeschritt
        int iIDalt;
        // First run: begins the step, stores the iDscript link, writes all parameters and fills
        // the *Alt snapshot. Only this branch writes the snapshot, so later runs compare against
        // the first-run values.
        if (bErstdurchlauf)
        {
            iStep=myBatchScript.beginStep(gameObject.name, 2, "Lampe"); // Verkettungsstringbatch 
            iIDalt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(gameObject, iStep, iIDalt);
            myBatchScript.addAttribute("IDchanU", myBasisIdS.iD);
            myBatchScript.addParameter("Position", gameObject.transform.position);
            myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
            myBatchScript.addParameter("Raster", fRaster);
            myBatchScript.addParameter("PfadBauplatte", myBatchScript.getPfadname(myBauplatteU.gameObject));
            myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
            myBatchScript.addParameter("IdBasis", iBasisId);
            myBatchScript.addParameter(colorMerk);
            myBatchScript.addParameter(myModus);


            posAlt = gameObject.transform.position;
            rotAlt = gameObject.transform.rotation;
            fRasterAlt = fRaster;
            modusAlt = myModus;
            colorAlt = colorMerk;
            bErstdurchlauf = false;
        }
        else
        {
            // The basis is re-sent only when the id reported by the batch differs from myBasisAlt.
            int myBasis;
            myBasis = myBatchScript.getID(gameObject);
            if(myBasis != myBasisAlt)
            {
                myBatchScript.setBasis(myBasis);
            }
            // An exception from GetComponent is swallowed, leaving the previous myIdScript in
            // place.
            try
            {
                myIdScript = gameObject.GetComponent<iDscript>();
            }
            catch
            {

            }
            if (myIdScript != null)
            {
                // myParameter ensures PfadLampe and IdBasis are added once, after whichever
                // changed parameter comes first.
                bool myParameter;
                myParameter = false;

                // Unity's Vector3 inequality ignores differences shorter than about 1e-5, so tiny
                // movements are not recorded.
                if (gameObject.transform.position != posAlt)
                {
                    myBatchScript.changeParameter("Position", gameObject.transform.position, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
                    myBatchScript.addParameter("IdBasis", iBasisId);
                    myParameter = true;
                }

                if(gameObject.transform.rotation != rotAlt)
                {
                    myBatchScript.changeParameter("Rotation", gameObject.transform.rotation, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    if (!myParameter)
                    {
                        myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
                        myBatchScript.addParameter("IdBasis", iBasisId);
                        myParameter = true;
                    }
                }

                if (myModus != modusAlt)
                {
                    myBatchScript.changeParameter(myModus, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    if (!myParameter)
                    {
                        myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
                        myBatchScript.addParameter("IdBasis", iBasisId);
                        myParameter = true;
                    }
                }
                if (colorMerk != colorAlt)
                {
                    myBatchScript.changeParameter(colorMerk, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    if (!myParameter)
                    {
                        myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
                        myBatchScript.addParameter("IdBasis", iBasisId);
                        myParameter = true;
                    }
                }
            }
        }


    }
    /// <summary>
    /// Must be called before BatchEintragen, which dereferences the plate.
    /// </summary>
    public void GibBauplatte(RasterObjekte.Bauplatte myBauplatte)
    {
        myBauplatteU = myBauplatte;
    }

    /// <summary>
    /// Applies a batch step to this lamp. References are fetched again because this can run without
    /// Start. Sentinels mean "not given": Color.cyan, StModus.keine, Vector3.negativeInfinity, and
    /// false from getRotation. Only real changes set myChange, and the sub-step is closed in every
    /// case.
    /// </summary>
    public void BatchChange()
    {
        GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();
        myBatchScript = myInaktivierbareObjekte.GetComponent<Batch>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        bool myChange = false;
        Color myChangeColor = myBatchScript.getParameterColor();
        if (myChangeColor != Color.cyan && myChangeColor!=colorMerk)
        {

            // These locals shadow the fields, so farbeSetzen's stored slider values stay
            // unchanged. The light intensity uses the third output, the V component.
            float fSaettigung, fFarbe, fHelligkeit;
            Color.RGBToHSV(myChangeColor, out fSaettigung, out fFarbe, out fHelligkeit);

            //***************** Farbe des Lichtkegels einstellen **************
            GameObject myLampe = gameObject.transform.Find("Lampe1/Sphere").gameObject;
            myLight = myLampe.GetComponent<Light>();
            myLight.intensity = fHelligkeit;
            myMaterial = myLampe.GetComponent<Renderer>().material;
            myMaterial.color = myChangeColor;
            myMaterial.SetColor("_EmissionColor", myChangeColor);
            myLight.color = myChangeColor;

            colorMerk = myChangeColor;
            myChange = true;
            // und den geänderten Slider muss ich zuweisen, so der dies noch nicht getan hat
            // da ich die Slider noch nicht visualisiere und somit nicht selbst empfange
            // habe ich die Werte nicht gespeichert und muss dies hier ändern
            mySliderFarbeMerk = fSaettigung;
            mySliderSaettigungMerk = fFarbe;
            mySliderHelligkeitMerk = fHelligkeit;
            myChange = true;

        }
        Lampe.StModus myModusChange = myBatchScript.getParameterModusLampe();
        if (myModusChange != Lampe.StModus.keine && myModusChange != myModus)
        {
            myModus = myModusChange;
            myChange = true;
        }
        Vector3 myNeuePosition = myBatchScript.getPosition();
        // Equals compares components exactly. This lets negativeInfinity match itself; the
        // approximate == operator would subtract infinities and get NaN.
        if(!myNeuePosition.Equals(Vector3.negativeInfinity) && myNeuePosition != posAlt)
        {
            gameObject.transform.position = myNeuePosition;
            myChange = true;
        }
        Quaternion myNeueRotation = Quaternion.identity;
        if(myBatchScript.getRotation(ref myNeueRotation) && myNeueRotation != rotAlt)
        {
            gameObject.transform.rotation = myNeueRotation;
            myChange = true;
        }
        // Any applied change is re-recorded through BatchEintragen before the sub-step ends.
        if (myChange)
        {
            BatchEintragen();
        }
        myBatchScript.subStepEnd();
    }

    /// <summary>
    /// Snapshot state for BatchEintragen. colorAlt starts as cyan, the same "no colour" sentinel
    /// BatchChange checks for.
    /// </summary>
    bool bErstdurchlauf = true;
    Vector3 posAlt = Vector3.negativeInfinity;
    Quaternion rotAlt = Quaternion.identity;
    float fRasterAlt = float.NaN;
    Color colorAlt = Color.cyan;

    /// <summary>
    /// Unhooks the menu and marks it closed, so the next toggle reopens it.
    /// </summary>
    public void EventsteuerungDeaktivieren()
    {
        MenueEventsteuerungLoeschen();
        bToggleEventsteuerung = false;
    }

    /// <summary>
    /// Stores the calling button for setPos, then hooks the menu in or out depending on the current
    /// state.
    /// </summary>
    public void EventsteuerungAktivierenDeaktivieren(GameObject myButton)
    {
        myButtonEventsteuerungG = myButton;
        GameObject myOberfliegerObjekt = GameObject.Find("Oberflieger");
        Autopilot myAutopilotScript = myOberfliegerObjekt.GetComponent<Autopilot>();

        if (bToggleEventsteuerung == false)
        {
            MenueEventsteuerungEinhaengen();
            bToggleEventsteuerung = true;
        }
        else
        {
            MenueEventsteuerungLoeschen();
            bToggleEventsteuerung = false;
        }
    }

    /// <summary>
    /// Wraps the action in a TriggerEvent and appends it as a new entry for triggerType; existing
    /// entries are kept.
    /// </summary>
    private void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType, ref EventTrigger myEventTrigger)
    {

        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => { action.Invoke(eventData); });
        var entry = new EventTrigger.Entry()
        {
            callback = trigger,
            eventID = triggerType
        };
        myEventTrigger.triggers.Add(entry);
    }
    /// <summary>
    /// PointerClick handler for all dropdowns; it re-applies a choice even when the value did not
    /// change. It finds which dropdown was clicked, maps it to a category, and then either handles
    /// "nichts" or selects the object at the dropdown's current index.
    /// </summary>
    public void OnDropdownSelect(BaseEventData data)
    {
        if(bBlockSel)
        {
            return;
        }

        GameObject myTemp = data.selectedObject;
        Dropdown myDropdownTemporaer = myTemp.GetComponent<Dropdown>();
        if (myDropdownTemporaer == null)
        {
            // When the click hits an item of the opened list, the selected object is that item.
            // Four parents up is the Dropdown itself: item, content, viewport, list, dropdown.
            myTemp = myTemp.transform.parent.parent.parent.parent.gameObject;
            myDropdownTemporaer = myTemp.GetComponent<Dropdown>();
        }

        Text myLabel = myTemp.transform.Find("Label").gameObject.GetComponent<Text>();

        selectArt myDropdownGame = selectArt.none;

        if (myDropdownTemporaer == myDropdownLampenauswahl)
        {
            myDropdownGame = selectArt.lampe; // = Lampe
        } else if (myDropdownTemporaer == myDropdownKugelgeneratoren)
        {
            myDropdownGame = selectArt.kugelgenerator;
        } else if (myDropdownTemporaer == myDropdownSignale)
        {
            myDropdownGame = selectArt.signal;
        } else if (myDropdownTemporaer == myDropdownWeichen)
        {
            myDropdownGame = selectArt.weiche;
        } else if (myDropdownTemporaer == myDropdownBomben)
        {
            myDropdownGame = selectArt.bombe;
        } else if (myDropdownTemporaer == myDropdownEvents)
        {
            myDropdownGame = selectArt.eventX;
        } else if (myDropdownTemporaer == myDropdownKeys)
        {
            myDropdownGame = selectArt.key;
        } else if (myDropdownTemporaer == myDropdownEventLoeschen)
        {
            myDropdownGame = selectArt.key;
        } else if (myDropdownTemporaer == myDropdownEventHinzufuegen)
        {
            myDropdownGame = selectArt.key;
        }

        // Index 0 clears the label and buttons only if this dropdown's category is the current
        // selection; a "nichts" click elsewhere leaves the selection alone.
        if (myDropdownTemporaer.value == 0)
        {
            if (myDropdownGame == myActualSelection)
            {
                myObjectText.text = myLabel.text;
                myButtonAendern.interactable = false;
                myButtonLoeschen.interactable = false;
                bToggleEventart = false;
            }
            return;
        }

        switch (myDropdownGame)
        {
            case selectArt.lampe:
                // The dropdown value indexes the list built at hook-in, which stays aligned with
                // the options.
                Lampe myLampe = myDropDataListLampen[myDropdownLampenauswahl.value].myGame.GetComponent<Lampe>();
                if (myLampe != null)
                {
                    if (!bBlockSel) {
                        gameObjectSelektiert = myLampe.gameObject;
                        myGameSelTyp = selectArt.lampe;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.lampe;
                        myButtonAendern.interactable = false;
                        myButtonLoeschen.interactable = false;
                        myButtonKeyNeu.interactable = false;
                        myGruppeKeyBeschreibung.SetActive(false);
                        myButtonEventSel.interactable = true;
                        bToggleEventart = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;
            case selectArt.kugelgenerator:
                Kugelgenerator myKugelgenerator = myDropDataListKugelgeneratoren[myDropdownKugelgeneratoren.value].myGame.GetComponent<Kugelgenerator>();
                if (myKugelgenerator != null)
                {
                    if (!bBlockSel) {
                        gameObjectSelektiert = myKugelgenerator.gameObject;
                        myGameSelTyp = selectArt.kugelgenerator;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.kugelgenerator;
                        myButtonAendern.interactable = false;
                        myButtonLoeschen.interactable = false;
                        myButtonKeyNeu.interactable = false;
                        myGruppeKeyBeschreibung.SetActive(false);
                        myButtonEventSel.interactable = true;
                        bToggleEventart = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;

                }
                break;
            case selectArt.signal:
                Signal mySignal = myDropDataListSignale[myDropdownSignale.value].myGame.GetComponent<Signal>();
                if (mySignal != null)
                {
                    if (!bBlockSel) {
                        gameObjectSelektiert = mySignal.gameObject;
                        myGameSelTyp = selectArt.signal;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.signal;
                        myButtonAendern.interactable = false;
                        myButtonLoeschen.interactable = false;
                        myButtonKeyNeu.interactable = false;
                        myGruppeKeyBeschreibung.SetActive(false);
                        myButtonEventSel.interactable = true;
                        bToggleEventart = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;
            case selectArt.weiche:
                Weiche myWeiche = myDropDataListWeichen[myDropdownWeichen.value].myGame.GetComponent<Weiche>();
                if (myWeiche != null)
                {
                    if (!bBlockSel) {
                        gameObjectSelektiert = myWeiche.gameObject;
                        myGameSelTyp = selectArt.weiche;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.weiche;
                        myButtonAendern.interactable = false;
                        myButtonLoeschen.interactable = false;
                        myButtonKeyNeu.interactable = false;
                        myGruppeKeyBeschreibung.SetActive(false);
                        myButtonEventSel.interactable = true;
                        bToggleEventart = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;

            case selectArt.eventX:
                Event myEvent = myDropDataListEvents[myDropdownEvents.value].myGame.GetComponent<Event>();

                if (myEvent != null)
                {
                    if (!bBlockSel)
                    {
                        gameObjectSelektiert = myEvent.gameObject;
                        myGameSelTyp = selectArt.eventX;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.eventX;
                        myButtonAendern.interactable = true;
                        myButtonLoeschen.interactable = true;
                        myButtonKeyNeu.interactable = true;
                        myGruppeKeyBeschreibung.SetActive(true);
                        myTextKeyBeschreibung.enabled = true;
                        myButtonEventSel.interactable = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;
            case selectArt.key:
                Key myKey = null;
                if (myDropdownTemporaer == myDropdownKeys)
                {
                    myKey = myDropDataListKeys[myDropdownKeys.value].myGame.GetComponent<Key>();
                }
                else
                {
                    // Clicks in the key-edit dropdowns keep the current selection and only
                    // re-enable Change and Delete when it is a key.
                    myKey = gameObjectSelektiert.GetComponent<Key>();
                }
                if (myKey != null)
                {
                    myActualSelection = selectArt.key;
                    myButtonAendern.interactable = true;
                    myButtonLoeschen.interactable = true;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                    bToggleEventart = false;
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;
            case selectArt.bombe:
                // A bomb is selected only while its object still sits under a parent named
                // "Bomben".
                if (myDropDataListBomben[myDropdownBomben.value].myGame.transform.parent.name == "Bomben")
                {
                    if (!bBlockSel)
                    {
                        gameObjectSelektiert = myDropDataListBomben[myDropdownBomben.value].myGame;
                        myGameSelTyp = selectArt.bombe;
                        myObjectText.text = gameObjectSelektiert.name;
                        myActualSelection = selectArt.bombe;
                        myButtonAendern.interactable = false;
                        myButtonLoeschen.interactable = false;
                        myButtonKeyNeu.interactable = false;
                        myGruppeKeyBeschreibung.SetActive(false);
                        myButtonEventSel.interactable = true;
                        bToggleEventart = false;
                    }
                }
                else
                {
                    myButtonAendern.interactable = false;
                    myButtonLoeschen.interactable = false;
                    myButtonKeyNeu.interactable = false;
                    myGruppeKeyBeschreibung.SetActive(false);
                    myButtonEventSel.interactable = false;
                }
                break;
            default:
                break;
        }

    }

  /// <summary>
  /// Removes a given event object: deletes its batch step when it has an iDscript, clears its
  /// links, destroys it and resets the selection and buttons. Exceptions from GetComponent are
  /// swallowed, leaving myIdScript null.
  /// </summary>
  public void eventLoeschen(GameObject myEvent)
    {

        iDscript myIdScript = null;
        try
        {
            myIdScript = myEvent.GetComponent<iDscript>();
        }
        catch {

        }
        if (myIdScript != null) {
            myBatchScript.deleteStep(myIdScript.iD);
        }
        myEvent.GetComponent<LLink>().clearLinks();
        Destroy(myEvent.gameObject);
        gameObjectSelektiert = null;
        myActualSelection = selectArt.none;
        myObjectText.text = "nichts";
        myButtonAendern.interactable = false;
        myButtonLoeschen.interactable = false;
        bToggleEventart = false;
        bBlockSel = false;
    }


}
