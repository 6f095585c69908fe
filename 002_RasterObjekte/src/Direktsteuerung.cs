/*
 * Builds a direct-control menu that lists the events linked to lamps, ball generators, signals,
 * switches and bombs, plus a row of keys, and fires any of them with a button. Start resolves
 * scene objects by name and then hooks up the menu: it finds buttons, toggles, placeholder texts
 * and templates in the UI hierarchy, and the sibling containers that hold the controllable
 * objects. Each type toggle clears the scroll content and clones templates into one row per
 * object, with one panel per linked event. A click passes the event to the target object found by
 * its stored path. Closing writes edited key descriptions back, unregisters from the
 * Eventsteuerung and destroys this menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Must sit as a child of the object that also holds the Lampen, Kugelgeneratoren, Signale,
/// Weichen, Bomben and Keys containers, because MenueDirektsteuerungEinhaengen reaches them through
/// transform.parent. The public fields are expected to be assigned from outside: ButtonUebergeben
/// must be set before setPos runs at the end of the first frame.
/// </summary>
public class Direktsteuerung : MonoBehaviour
{
    /// <summary>
    /// Placement anchor: setPos offsets the draggable panel from this object's RectTransform
    /// position.
    /// </summary>
    public GameObject ButtonUebergeben;
    /// <summary>
    /// Receives DirektsteuerungLoeschen when this menu closes, and is asked to close its own menu
    /// after a bomb event fires.
    /// </summary>
    public Eventsteuerung myEventsteuerung;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private GameObject myInstObj;
    private GameObject myVorlagen;
    /// <summary>
    /// Checked at the top of Start; when true, every lookup and all listener wiring are skipped.
    /// </summary>
    private bool isAngelaufen = false;

    private GameObject myMenueDirektsteuerung;
    private Button myButtonMenueSchliessenDirekt;
    private Button myButtonKeyAusloesen;
    private Toggle myToggleTypLampe;
    private Toggle myToggleTypKugelgenerator;
    private Toggle myToggleTypSignal;
    private Toggle myToggleTypWeiche;
    private Toggle myToggleTypBombe;
    private Toggle myToggleTypKeys;
    private GameObject myTextTypAuswaehlen;
    /// <summary>
    /// The draggable area (VerschiebbarerBereich) that holds the prompt text and the selection
    /// group; setPos moves this panel.
    /// </summary>
    private GameObject myVB;
    private GameObject myGruppeAuswahl;
    /// <summary>
    /// Scroll view content that receives all generated rows; its template and placeholder children
    /// are permanent and survive LoeschenContent.
    /// </summary>
    private GameObject myContent;
    private GameObject myTextKeineLampenEvents;
    private GameObject myTextKeineKugelgeneratorEvents;
    private GameObject myTextKeineSignalEvents;
    private GameObject myTextKeineWeichenEvents;
    private GameObject myTextKeineBombenEvents;
    private GameObject myTextKeineKeys;
    private GameObject myTemplateHorizontal;
    /// <summary>
    /// Row template cloned for every object row; myTemplateHorizontal itself only supplies the
    /// label and event-panel templates that are cloned into these rows.
    /// </summary>
    private GameObject myTemplateHorizontal2;
    /// <summary>
    /// Row template for keys: one clone of it holds every key group side by side.
    /// </summary>
    private GameObject myTemplateKeys;
    private GameObject myTemplateBeschriftungLampe;
    private GameObject myTemplateBeschriftungKugelgenerator;
    private GameObject myTemplateBeschriftungSignal;
    private GameObject myTemplateBeschriftungWeiche;
    private GameObject myTemplateBeschriftungBombe;
    private GameObject myEventLampeTemplate;
    private GameObject myEventKugelgeneratorTemplate;
    private GameObject myEventSignalTemplate;
    private GameObject myEventWeicheTemplate;
    private GameObject myEventBombeTemplate;
    /// <summary>
    /// Key group inside the key template, cloned for the second and later keys; the first key
    /// reuses the group that is already inside the cloned row.
    /// </summary>
    private GameObject myGruppeKey;
    private Text myTextKeyBeschreibung;
    /// <summary>
    /// Containers next to this menu whose children are the controllable objects or, for lamps and
    /// switches, link holders pointing at them.
    /// </summary>
    private GameObject myDirLampen;
    private GameObject myDirKugelgeneratoren;
    private GameObject myDirSignale;
    private GameObject myDirWeichen;
    private GameObject myDirBomben;
    private GameObject myDirKeys;
    private Scrollbar myScrollbarVertikal;
    List<Eventsteuerung.myDropData> myLampenListe;
    /// <summary>
    /// Row currently being filled by the generator, signal and key builders; it is set at an
    /// object's first event or at the first key and reused for the ones that follow.
    /// </summary>
    private GameObject myGruppeHorizontalAct;
    /// <summary>
    /// Pairs each Key with the Text that shows its edited description; rebuilt whenever the key
    /// list is shown and read when the menu closes.
    /// </summary>
    private List<KeylistXX> myKeyList;

    /// <summary>
    /// Scene objects are found with GameObject.Find, which only returns active objects, so
    /// InaktivierbareObjekte, InstObjekte and Vorlagen must be active when Start runs. The menu is
    /// hooked up only after these references exist.
    /// </summary>
    void Start()
    {
        if (isAngelaufen) return;

        // Verweise setzen
        //-----------------
        GameObject myCanvas = GameObject.Find("InaktivierbareObjekte");
        // Both components sit on the same InaktivierbareObjekte object; the Inaktiv one also
        // supplies the camera object below.
        myInactiveScript = myCanvas.GetComponent<Inaktiv>();
        myBatchScript = myCanvas.GetComponent<Batch>();

        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");

        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();

        // Everything the toggle handlers and the close button use is resolved in this call.
        MenueDirektsteuerungEinhaengen();
    }

    /// <summary>
    /// Finds every UI child by exact name and registers the listeners, so the names here must match
    /// the prefab hierarchy. Transform.Find returns null for a missing name, and the .gameObject
    /// access that follows then throws.
    /// </summary>
    void MenueDirektsteuerungEinhaengen()
    {
        // The menu is a direct child of this object, and the draggable area is a direct child of
        // the menu.
        myMenueDirektsteuerung = transform.Find("MenueDirektsteuerung").gameObject;
        myVB = myMenueDirektsteuerung.transform.Find("VerschiebbarerBereich").gameObject;



        // Submenu Buttons
        Component[] myComponent = myMenueDirektsteuerung.GetComponentsInChildren(typeof(Button), true);
        // The search above passes true, so buttons inside inactive templates are found too.
        // Whichever match wins, the key button's name is ButtonKeyAusloesen, and only that name is
        // used later, as a lookup path when keys are duplicated.
        foreach (Button myComp in myComponent)
        {
            if (myComp.name == "ButtonMenueSchliessen") myButtonMenueSchliessenDirekt = myComp;
            if (myComp.name == "ButtonKeyAusloesen") myButtonKeyAusloesen = myComp;
        }
        // Same search for toggles; a toggle whose name matches none of these leaves its field
        // null, and the AddListener calls below then throw.
        myComponent = myMenueDirektsteuerung.GetComponentsInChildren(typeof(Toggle), true);
        foreach (Toggle myComp in myComponent)
        {
            if (myComp.name == "ToggleTypLampe") myToggleTypLampe = myComp;
            else if (myComp.name == "ToggleTypKugelgenerator") myToggleTypKugelgenerator = myComp;
            else if (myComp.name == "ToggleTypSignal") myToggleTypSignal = myComp;
            else if (myComp.name == "ToggleTypWeiche") myToggleTypWeiche = myComp;
            else if (myComp.name == "ToggleTypBombe") myToggleTypBombe = myComp;
            else if (myComp.name == "ToggleTypKeys") myToggleTypKeys = myComp;
        }
        // The close button saves key edits and destroys the menu; see
        // OnButtonMenueSchliessenDirektPressed.
        myButtonMenueSchliessenDirekt.onClick.AddListener(OnButtonMenueSchliessenDirektPressed);
        // Each type toggle gets its own builder. Unity calls onValueChanged both when a toggle
        // turns on and when it turns off, so every builder also handles bOn false.
        myToggleTypLampe.onValueChanged.AddListener(OnValueTypLampeChanged);
        myToggleTypKugelgenerator.onValueChanged.AddListener(OnValueTypKugelgeneratorChanged);
        myToggleTypSignal.onValueChanged.AddListener(OnValueTypSignalChanged);
        myToggleTypWeiche.onValueChanged.AddListener(OnValueTypWeicheChanged);
        myToggleTypBombe.onValueChanged.AddListener(OnValueTypBombeChanged);
        myToggleTypKeys.onValueChanged.AddListener(OnValueTypKeysChanged);


        // Hauptmenu - Textobjekte
        myTextTypAuswaehlen = myVB.transform.Find("TextBitteTypAuswaehlen").gameObject;
        // The selection group holds the scroll view; each builder shows it in place of the prompt
        // text.
        myGruppeAuswahl = myVB.transform.Find("GruppeAuswahl").gameObject;
        myContent = myGruppeAuswahl.transform.Find("Scroll View/Viewport/Content").gameObject;
        // One placeholder text per type, shown when that type yields no rows; their names contain
        // TextKeine, which keeps them alive in LoeschenContent.
        myTextKeineLampenEvents = myContent.transform.Find("TextKeineLampenEv").gameObject;
        myTextKeineKugelgeneratorEvents = myContent.transform.Find("TextKeineKugelgeneratorEv").gameObject;
        myTextKeineSignalEvents = myContent.transform.Find("TextKeineSignalEv").gameObject;
        myTextKeineWeichenEvents = myContent.transform.Find("TextKeineWeichenEv").gameObject;
        myTextKeineBombenEvents = myContent.transform.Find("TextKeineBombenEv").gameObject;
        myTextKeineKeys = myContent.transform.Find("TextKeineKeys").gameObject;




        // Templates
        myTemplateHorizontal = myContent.transform.Find("GruppeHorizontalTemplate").gameObject;
        // The row templates stay in the content. Their names contain GruppeHorizontalTemplate,
        // which is how LoeschenContent tells them apart from generated rows.
        myTemplateHorizontal2 = myContent.transform.Find("GruppeHorizontalTemplate2").gameObject;
        myTemplateKeys = myContent.transform.Find("GruppeHorizontalTemplateKey").gameObject;
        // Label and event-panel templates live inside the first horizontal template; clones of
        // them are re-parented into rows built from the second template.
        myTemplateBeschriftungLampe = myTemplateHorizontal.transform.Find("GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftungLampe").gameObject;
        myTemplateBeschriftungKugelgenerator = myTemplateHorizontal.transform.Find("GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftungKugelgenerator").gameObject;
        myTemplateBeschriftungSignal = myTemplateHorizontal.transform.Find("GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftungSignal").gameObject;
        myTemplateBeschriftungWeiche = myTemplateHorizontal.transform.Find("GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftungWeiche").gameObject;
        myTemplateBeschriftungBombe = myTemplateHorizontal.transform.Find("GruppeObjekt/GruppeObjektVertikal/TemplateBeschriftungBombe").gameObject;
        myEventLampeTemplate = myTemplateHorizontal.transform.Find("EventLampeTemplate").gameObject;
        myEventKugelgeneratorTemplate = myTemplateHorizontal.transform.Find("EventKugelgeneratorTemplate").gameObject;
        myEventSignalTemplate = myTemplateHorizontal.transform.Find("EventSignalTemplate").gameObject;
        myEventWeicheTemplate = myTemplateHorizontal.transform.Find("EventWeicheTemplate").gameObject;
        myEventBombeTemplate = myTemplateHorizontal.transform.Find("EventBombeTemplate").gameObject;
        myGruppeKey = myTemplateKeys.transform.Find("GruppeKey").gameObject;
        myTextKeyBeschreibung = myGruppeKey.transform.Find("InputField/Text").gameObject.GetComponent<Text>();


        // Direktsteuerungsobjekte
        myDirLampen = transform.parent.Find("Lampen").gameObject;
        // Looked up through the parent, so these containers are siblings of this menu object.
        myDirKugelgeneratoren = transform.parent.Find("Kugelgeneratoren").gameObject;
        myDirSignale = transform.parent.Find("Signale").gameObject;
        myDirWeichen = transform.parent.Find("Weichen").gameObject;
        myDirBomben = transform.parent.Find("Bomben").gameObject;
        myDirKeys = transform.parent.Find("Keys").gameObject;



        // Objektverweise
        myScrollbarVertikal = myGruppeAuswahl.transform.Find("Scroll View/Scrollbar Vertical").gameObject.GetComponent<Scrollbar>();
        // In a default bottom-to-top Unity scrollbar, value 1 is the top, so the list starts
        // scrolled up.
        myScrollbarVertikal.value = 1;

        // Placement runs as a coroutine that waits for the end of the frame, so the positions it
        // reads are settled first.
        StartCoroutine(setPos());
    }

    /// <summary>
    /// Closes the menu. While the Keys toggle is on, it first copies each edited description into
    /// its Key; this is limited to the Keys view because choosing another type destroys the key
    /// rows the list points to. It then unregisters from the Eventsteuerung and destroys this
    /// object. A fired bomb event also calls it.
    /// </summary>
    public void OnButtonMenueSchliessenDirektPressed()
    {
        // Update Keys
        if (myToggleTypKeys.isOn && myKeyList != null && myKeyList.Count >= 0)
        {
            foreach (KeylistXX myKeyXX in myKeyList)
            {
                // Reads the Text child of the InputField, which shows the typed text; a
                // description is assigned only when it differs.
                if (myKeyXX.myKey.myBeschreibung != myKeyXX.myText.text) myKeyXX.myKey.myBeschreibung = myKeyXX.myText.text;
            }
        }

        // Unregister first; Destroy only takes effect at the end of the frame, so the rest of this
        // call still runs normally.
        myEventsteuerung.DirektsteuerungLoeschen(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Builds the lamp list. Each child of the Lampen container carries a GLink, and only links of
    /// type isLampe are followed, by path, to the lamp. Each such lamp gets one row with one panel
    /// per isEvent entry in the lamp's LLink list. Rows without events are removed again, and the
    /// placeholder shows when no row is left.
    /// </summary>
    private void OnValueTypLampeChanged(bool bOn)
    {
        // Any toggle change, on or off, swaps the prompt text for the selection group.
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            // Old rows are destroyed before new ones are added. Destroy is deferred to the end of
            // the frame, so old and new rows briefly coexist in the content.
            LoeschenContent();

            // An empty container shows the placeholder and stops without building anything.
            if (myDirLampen.transform.childCount == 0)
            {
                myTextKeineLampenEvents.SetActive(true);
                return;
            }
            else myTextKeineLampenEvents.SetActive(false);

            // Set once any lamp keeps at least one event panel; after the loop it decides whether
            // the placeholder shows.
            bool myEntry = false;
            for (int i = 0; i < myDirLampen.transform.childCount; i++)
            {
                // Every child is expected to have a GLink; one without it makes the field access
                // below throw.
                GLink myGLink = myDirLampen.transform.GetChild(i).GetComponent<GLink>();
                if (myGLink.myCLink.myLTyp == lTyp.isLampe)
                {
                    // The link stores the target's scene path; GameObject.Find only sees active
                    // objects, and a missing target makes the .gameObject access throw.
                    GameObject myLampe = GameObject.Find(myGLink.myCLink.pfadNameZiel).gameObject;
                    Lampe myLampeAct = myLampe.GetComponent<Lampe>();

                    // lege Horizontalgruppe an und Lampenbeschriftung
                    GameObject myAct = Instantiate(myTemplateHorizontal2);
                    // The row is built before its events are known and is destroyed below when the
                    // lamp has none.
                    myAct.name = myLampe.name;
                    myAct.transform.SetParent(myContent.transform);
                    myAct.SetActive(true);
                    GameObject myBeschriftungAct = Instantiate(myTemplateBeschriftungLampe);
                    myBeschriftungAct.name = "Lampenbeschriftung" + myLampe.name;
                    myBeschriftungAct.transform.SetParent(myAct.transform.Find("GruppeObjekt"));
                    myBeschriftungAct.SetActive(true);
                    // The row's header button is labelled with the lamp name.
                    myAct.transform.Find("GruppeObjekt/ButtonObjekt/Text").gameObject.GetComponent<Text>().text = myLampe.name;

                    // lege Eventobjekt an
                    bool myCreate = false;
                    foreach (cLink myLLink in myLampe.gameObject.GetComponent<LLink>().linkListe)
                    {
                        // Only event entries become panels; other link types in the list are
                        // ignored.
                        if (myLLink.myLTyp == lTyp.isEvent)
                        {
                            GameObject myObject = myLLink.myLinkObject;
                            // myEventAct is declared inside the loop, so each click lambda below
                            // captures its own event and not the last one.
                            Event myEventAct = myObject.GetComponent<Event>();
                            // Marks that this row keeps at least one panel.
                            myCreate = true;

                            // Event einsetzen
                            GameObject myEventLampe = Instantiate(myEventLampeTemplate);
                            myEventLampe.name = "Lampenevent " + myEventAct.name;
                            myEventLampe.transform.SetParent(myAct.transform);

                            // Button umlegen und benennen
                            Button myButtonEventAct = myEventLampe.transform.Find("ButtonEvent").gameObject.GetComponent<Button>();
                            // The button is renamed, and its label is then found through the new
                            // name. Transform.Find reads '/' as a path separator, so this lookup
                            // relies on the event name having none.
                            myButtonEventAct.name = "Button " + myEventAct.name;
                            myEventLampe.transform.Find(myButtonEventAct.name + "/Text").gameObject.GetComponent<Text>().text = myEventAct.name + "\nauslösen";
                            // The panel shows mode, position, rotation and colour from the lamp
                            // data set stored in the event.
                            myEventLampe.transform.Find("GruppeEventVertikal/TextLampenModus").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz.lModus.ToString();
                            myEventLampe.transform.Find("GruppeEventVertikal/TextLampenPosition").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz.pos.ToString();
                            myEventLampe.transform.Find("GruppeEventVertikal/TextLampenDrehung").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz.rot.ToString();
                            Image myColorImage = myEventLampe.transform.Find("GruppeEventVertikal/Farbfeld").gameObject.GetComponent<Image>();
                            myColorImage.color = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz.color;

                            // myEventAct beim Klicken übergeben
                            myButtonEventAct.onClick.AddListener(() => OnMyEventButtonClicked2(myEventAct));
                        }
                    }
                    // A row without events is dropped and does not count towards myEntry. Example:
                    // two link holders pointing at lamps without events leave myEntry false, so
                    // the placeholder shows.
                    if (!myCreate) Destroy(myAct);
                    else
                    {
                        myEntry = true;
                    }
                }
            }
            if (!myEntry)
            {
                myTextKeineLampenEvents.SetActive(true);
                return;
            }
        }
        else
        {
            // Turning the toggle off only hides this type's placeholder; the rows stay until the
            // next type's builder clears them.
            myTextKeineLampenEvents.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Ball generators sit directly in their container, each carrying the Kugelgenerator and its
    /// LLink. Unlike lamps, a row is created lazily at a generator's first event, so generators
    /// without events add no row at all and nothing has to be destroyed again.
    /// </summary>
    private void OnValueTypKugelgeneratorChanged(bool bOn)
    {
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            LoeschenContent();

            // An empty container shows the placeholder and stops.
            if (myDirKugelgeneratoren.transform.childCount == 0)
            {
                myTextKeineKugelgeneratorEvents.SetActive(true);
                return;
            }
            else myTextKeineKugelgeneratorEvents.SetActive(false);

            bool myEntry = false;
            for (int i = 0; i < myDirKugelgeneratoren.transform.childCount; i++)
            {
                Kugelgenerator myKugelgeneratorAct = myDirKugelgeneratoren.transform.GetChild(i).gameObject.GetComponent<Kugelgenerator>();
                // Reset for each generator: its first event creates the row, and later events
                // append to the same myGruppeHorizontalAct.
                bool eventCreated = false;
                foreach (cLink myLLink in myDirKugelgeneratoren.transform.GetChild(i).GetComponent<LLink>().linkListe)
                {
                    if (myLLink.myLTyp == lTyp.isEvent)
                    {
                        myEntry = true;
                        GameObject myObject = myLLink.myLinkObject;
                        Event myEventAct = myObject.GetComponent<Event>();

                        // Lege Horizontalgruppe an und Kugelgeneratorbeschriftung
                        if (!eventCreated)
                        {
                            // Only reached at the first event of this generator; example: a
                            // generator with three events gets one row here and three panels
                            // below.
                            myGruppeHorizontalAct = Instantiate(myTemplateHorizontal2);
                            myGruppeHorizontalAct.name = myKugelgeneratorAct.name;
                            myGruppeHorizontalAct.transform.SetParent(myContent.transform);
                            myGruppeHorizontalAct.SetActive(true);
                            GameObject myBeschriftungAct = Instantiate(myTemplateBeschriftungKugelgenerator);
                            myBeschriftungAct.name = "Kugelgeneratorbeschriftung" + myKugelgeneratorAct.name;
                            myBeschriftungAct.transform.SetParent(myGruppeHorizontalAct.transform.Find("GruppeObjekt"));
                            myBeschriftungAct.SetActive(true);
                            myGruppeHorizontalAct.transform.Find("GruppeObjekt/ButtonObjekt/Text").gameObject.GetComponent<Text>().text = myKugelgeneratorAct.name;
                        }
                        eventCreated = true;

                        // Event einsetzen
                        GameObject myEventKugelgenerator = Instantiate(myEventKugelgeneratorTemplate);
                        myEventKugelgenerator.name = "Kugelgeneratorevent " + myEventAct.name;
                        // Panels are added to the current generator's row, which the first event
                        // created.
                        myEventKugelgenerator.transform.SetParent(myGruppeHorizontalAct.transform);

                        // Button umlegen und benennen
                        Button myButtonEventAct = myEventKugelgenerator.transform.Find("ButtonEvent").gameObject.GetComponent<Button>();
                        myButtonEventAct.name = "Button " + myEventAct.name;
                        // Label found through the just-assigned button name, as in the lamp list.
                        myEventKugelgenerator.transform.Find(myButtonEventAct.name + "/Text").gameObject.GetComponent<Text>().text = myEventAct.name + "\nauslösen";
                        // Mode, position, colour, direction, angle, speed, volume, brightness and
                        // door state come from the generator data set stored in the event.
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextKGModus").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.KGModus.ToString();
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextPosition").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.pos.ToString();
                        Image myColorImage = myEventKugelgenerator.transform.Find("GruppeEventVertikal/Farbfeld").gameObject.GetComponent<Image>();
                        // Maps the stored ball colour to the swatch. Bunt gets a new random opaque
                        // colour each time the list is built, and any value not listed keeps the
                        // template colour.
                        switch (myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.color)
                        {
                            case Kugelgenerator.KugelFarbe.blau: myColorImage.color = Color.blue; break;
                            // Vector4 converts implicitly to Color; alpha 1 keeps the swatch
                            // opaque.
                            case Kugelgenerator.KugelFarbe.bunt: myColorImage.color = new Vector4(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1); break;
                            case Kugelgenerator.KugelFarbe.gruen: myColorImage.color = Color.green; break;
                            case Kugelgenerator.KugelFarbe.rot: myColorImage.color = Color.red; break;
                            case Kugelgenerator.KugelFarbe.weiss: myColorImage.color = Color.white; break;
                            default: break;
                        }
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextRichtung").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fRichtung.ToString();
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextWinkel").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fWinkel.ToString();
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextGeschwindigkeit").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fGeschwindigkeit.ToString();
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextLautstaerke").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fVolume.ToString();
                        myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextHelligkeit").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.fHelligkeit.ToString();
                        Text myTextTueren = myEventKugelgenerator.transform.Find("GruppeEventVertikal/TextTueren").gameObject.GetComponent<Text>();
                        // The door flag is shown as auf when true and zu when false.
                        if (myEventAct.myDatensatz.myEventdatensatz.myKugelgeneratordatensatz.bTuerAuf)
                        {
                            myTextTueren.text = "auf";
                        }
                        else
                        {
                            myTextTueren.text = "zu";
                        }

                        // myEventAct beim Klicken übergeben
                        myButtonEventAct.onClick.AddListener(() => OnMyEventButtonClicked2(myEventAct));
                    }
                }
            }
            // myEntry is only set when an event exists, so a container whose generators have no
            // events shows the placeholder.
            if (!myEntry)
            {
                myTextKeineKugelgeneratorEvents.SetActive(true);
            }
        }
        else
        {
            // Turning off only hides the placeholder; the rows are removed by the next builder.
            myTextKeineKugelgeneratorEvents.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Signals follow the generator pattern: the Signal and its LLink sit directly on each
    /// container child, a row is created only at a signal's first event, and each panel shows the
    /// status stored in the event's signal data set.
    /// </summary>
    private void OnValueTypSignalChanged(bool bOn)
    {
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            LoeschenContent();
            // An empty container shows the placeholder and stops.
            if (myDirSignale.transform.childCount == 0)
            {
                myTextKeineSignalEvents.SetActive(true);
                return;
            }
            else myTextKeineSignalEvents.SetActive(false);

            bool myEntry = false;
            for (int i = 0; i < myDirSignale.transform.childCount; i++)
            {
                Signal mySignalAct = myDirSignale.transform.GetChild(i).gameObject.GetComponent<Signal>();
                // Reset for each signal, so each signal's events share exactly one row.
                bool eventCreated = false;
                foreach (cLink myLLink in myDirSignale.transform.GetChild(i).GetComponent<LLink>().linkListe)
                {
                    if (myLLink.myLTyp == lTyp.isEvent)
                    {
                        myEntry = true;
                        GameObject myObject = myLLink.myLinkObject;
                        Event myEventAct = myObject.GetComponent<Event>();

                        // Lege Horizontalgruppe an und Signalbeschriftung
                        if (!eventCreated)
                        {
                            myGruppeHorizontalAct = Instantiate(myTemplateHorizontal2);
                            myGruppeHorizontalAct.name = mySignalAct.name;
                            myGruppeHorizontalAct.transform.SetParent(myContent.transform);
                            myGruppeHorizontalAct.SetActive(true);
                            GameObject myBeschriftungAct = Instantiate(myTemplateBeschriftungSignal);
                            myBeschriftungAct.name = "Signalbeschriftung" + mySignalAct.name;
                            myBeschriftungAct.transform.SetParent(myGruppeHorizontalAct.transform.Find("GruppeObjekt"));
                            myBeschriftungAct.SetActive(true);
                            myGruppeHorizontalAct.transform.Find("GruppeObjekt/ButtonObjekt/Text").gameObject.GetComponent<Text>().text = mySignalAct.name;
                        }
                        eventCreated = true;

                        // Event einsetzen
                        GameObject myEventSignal = Instantiate(myEventSignalTemplate);
                        myEventSignal.name = "Signalevent " + myEventAct.name;
                        // Appended to the row created at this signal's first event.
                        myEventSignal.transform.SetParent(myGruppeHorizontalAct.transform);

                        // Button umlegen und benennen
                        Button myButtonEventAct = myEventSignal.transform.Find("ButtonEvent").gameObject.GetComponent<Button>();
                        myButtonEventAct.name = "Button " + myEventAct.name;
                        myEventSignal.transform.Find(myButtonEventAct.name + "/Text").gameObject.GetComponent<Text>().text = myEventAct.name + "\nauslösen";
                        // The stored signal status enum is shown as its name.
                        myEventSignal.transform.Find("GruppeEventVertikal/TextSignalStatus").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus.ToString();

                        // myEventAct beim Klicken übergeben
                        myButtonEventAct.onClick.AddListener(() => OnMyEventButtonClicked2(myEventAct));
                    }
                }
            }
            // Shown when no signal had any event link.
            if (!myEntry)
            {
                myTextKeineSignalEvents.SetActive(true);
            }
        }
        else
        {
            myTextKeineSignalEvents.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Switches follow the lamp pattern: GLink holders of type isWeiche point to the switch by
    /// scene path, the row is built first, and it is removed again when the switch's LLink list
    /// holds no events.
    /// </summary>
    private void OnValueTypWeicheChanged(bool bOn)
    {
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            LoeschenContent();
            // An empty container shows the placeholder and stops.
            if (myDirWeichen.transform.childCount == 0)
            {
                myTextKeineWeichenEvents.SetActive(true);
                return;
            }
            else myTextKeineWeichenEvents.SetActive(false);

            bool myEntry = false;
            for (int i = 0; i < myDirWeichen.transform.childCount; i++)
            {
                // Every child is expected to carry a GLink; only links of type isWeiche are
                // followed.
                GLink myGLink = myDirWeichen.transform.GetChild(i).GetComponent<GLink>();
                if (myGLink.myCLink.myLTyp == lTyp.isWeiche)
                {
                    // GameObject.Find only sees active objects; a missing path makes the
                    // .gameObject access throw.
                    GameObject myWeiche = GameObject.Find(myGLink.myCLink.pfadNameZiel).gameObject;
                    Weiche myWeicheAct = myWeiche.GetComponent<Weiche>();

                    // lege Horizontalgruppe an und Weichenbeschriftung
                    GameObject myAct = Instantiate(myTemplateHorizontal2);
                    // Row built before its events are known; removed below when none are linked.
                    myAct.name = myWeiche.name;
                    myAct.transform.SetParent(myContent.transform);
                    myAct.SetActive(true);
                    GameObject myBeschriftungAct = Instantiate(myTemplateBeschriftungWeiche);
                    myBeschriftungAct.name = "Weichenbeschriftung" + myWeiche.name;
                    myBeschriftungAct.transform.SetParent(myAct.transform.Find("GruppeObjekt"));
                    myBeschriftungAct.SetActive(true);
                    myAct.transform.Find("GruppeObjekt/ButtonObjekt/Text").gameObject.GetComponent<Text>().text = myWeiche.name;

                    // lege Eventobjekt an
                    bool myCreate = false;
                    foreach (cLink myLLink in myWeiche.gameObject.GetComponent<LLink>().linkListe)
                    {
                        if (myLLink.myLTyp == lTyp.isEvent)
                        {
                            GameObject myObject = myLLink.myLinkObject;
                            Event myEventAct = myObject.GetComponent<Event>();
                            myCreate = true;

                            // Event einsetzen
                            GameObject myEventWeiche = Instantiate(myEventWeicheTemplate);
                            myEventWeiche.name = "Weichenevent " + myEventAct.name;
                            myEventWeiche.transform.SetParent(myAct.transform);

                            // Button umlegen und benennen
                            Button myButtonEventAct = myEventWeiche.transform.Find("ButtonEvent").gameObject.GetComponent<Button>();
                            myButtonEventAct.name = "Button " + myEventAct.name;
                            myEventWeiche.transform.Find(myButtonEventAct.name + "/Text").gameObject.GetComponent<Text>().text = myEventAct.name + "\nauslösen";
                            // The stored switch status enum is shown as its name.
                            myEventWeiche.transform.Find("GruppeEventVertikal/TextWeicheStatus").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus.ToString();

                            // myEventAct beim Klicken übergeben
                            myButtonEventAct.onClick.AddListener(() => OnMyEventButtonClicked2(myEventAct));
                        }
                    }
                    // Rows without events are dropped and do not count towards myEntry.
                    if (!myCreate) Destroy(myAct);
                    else
                    {
                        myEntry = true;
                    }
                }
            }
            if (!myEntry)
            {
                myTextKeineWeichenEvents.SetActive(true);
                return;
            }
        }
        else
        {
            myTextKeineWeichenEvents.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Bomb container children carry the Bombe and its LLink directly, with no GLink step. Every
    /// bomb gets a row that is removed again when it has no event panels.
    /// </summary>
    private void OnValueTypBombeChanged(bool bOn)
    {
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            LoeschenContent();
            // An empty container shows the placeholder and stops.
            if (myDirBomben.transform.childCount == 0)
            {
                myTextKeineBombenEvents.SetActive(true);
                return;
            }
            else myTextKeineBombenEvents.SetActive(false);

            bool myEntry = false;
            for (int i = 0; i < myDirBomben.transform.childCount; i++)
            {
                Bombe myBombe = myDirBomben.transform.GetChild(i).GetComponent<Bombe>();

                // lege Horizontalgruppe an und Bombenbeschriftung
                GameObject myAct = Instantiate(myTemplateHorizontal2);
                // The row is named after the bomb and its header button shows that name.
                myAct.name = myBombe.name;
                myAct.transform.SetParent(myContent.transform);
                myAct.SetActive(true);
                GameObject myBeschriftungAct = Instantiate(myTemplateBeschriftungBombe);
                myBeschriftungAct.name = "Bombenbeschriftung" + myBombe.name;
                myBeschriftungAct.transform.SetParent(myAct.transform.Find("GruppeObjekt"));
                myBeschriftungAct.SetActive(true);
                myAct.transform.Find("GruppeObjekt/ButtonObjekt/Text").gameObject.GetComponent<Text>().text = myBombe.name;

                // lege Eventobjekt an
                bool myCreate = false;
                foreach (cLink myLLink in myBombe.gameObject.GetComponent<LLink>().linkListe)
                {
                    if (myLLink.myLTyp == lTyp.isEvent)
                    {
                        GameObject myObject = myLLink.myLinkObject;
                        Event myEventAct = myObject.GetComponent<Event>();
                        myCreate = true;

                        // Event einsetzen
                        GameObject myEventBombe = Instantiate(myEventBombeTemplate);
                        myEventBombe.name = "Bombennevent " + myEventAct.name;
                        myEventBombe.transform.SetParent(myAct.transform);

                        // Button umlegen und benennen
                        Button myButtonEventAct = myEventBombe.transform.Find("ButtonEvent").gameObject.GetComponent<Button>();
                        myButtonEventAct.name = "Button " + myEventAct.name;
                        myEventBombe.transform.Find(myButtonEventAct.name + "/Text").gameObject.GetComponent<Text>().text = myEventAct.name + "\nauslösen";
                        // The panel shows type, blast force and position from the bomb data set
                        // stored in the event.
                        myEventBombe.transform.Find("GruppeEventVertikal/TextBombeTyp").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp.ToString();
                        myEventBombe.transform.Find("GruppeEventVertikal/TextBombeSprengkraft").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.fSprengkraft.ToString();
                        myEventBombe.transform.Find("GruppeEventVertikal/TextBombePosition").gameObject.GetComponent<Text>().text = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.pos.ToString();

                        // myEventAct beim Klicken übergeben
                        myButtonEventAct.onClick.AddListener(() => OnMyEventButtonClicked2(myEventAct));
                    }
                }
                // Rows without events are dropped; the placeholder shows when every bomb was
                // dropped.
                if (!myCreate) Destroy(myAct);
                else
                {
                    myEntry = true;
                }
            }
            if (!myEntry)
            {
                myTextKeineBombenEvents.SetActive(true);
                return;
            }
        }
        else
        {
            myTextKeineBombenEvents.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Puts all keys side by side in one row. The first key fills the group already inside the
    /// cloned key template, and later keys clone the separate group template into that same row.
    /// Each key gets its description field filled and a button that calls activateKey, and each is
    /// recorded in myKeyList so edits can be saved on close. Example: three keys give one row with
    /// three groups and a three-entry list.
    /// </summary>
    private void OnValueTypKeysChanged(bool bOn)
    {
        myTextTypAuswaehlen.SetActive(false);
        myGruppeAuswahl.SetActive(true);

        if (bOn)
        {
            LoeschenContent();

            // An empty container shows the placeholder and stops.
            if (myDirKeys.transform.childCount == 0)
            {
                myTextKeineKeys.SetActive(true);
                return;
            }
            else myTextKeineKeys.SetActive(false);

            // Here myEntry marks that the shared row and a fresh myKeyList already exist.
            bool myEntry = false;
            Button myButtonKeyAct = null;
            for (int i = 0; i < myDirKeys.transform.childCount; i++)
            {
                // Each child of the Keys container is expected to carry a Key component.
                Key myKey = myDirKeys.transform.GetChild(i).gameObject.GetComponent<Key>();
                Text myTextKeyBeschreibungAct = null;

                // erste Key einsetzen
                if (!myEntry)
                {
                    // Only the first key creates the row; every later key is added into it.
                    myGruppeHorizontalAct = Instantiate(myTemplateKeys);
                    myGruppeHorizontalAct.name = "Keys";
                    myGruppeHorizontalAct.transform.SetParent(myContent.transform);
                    myGruppeHorizontalAct.SetActive(true);

                    GameObject myGruppeKeyAct = myGruppeHorizontalAct.transform.Find("GruppeKey").gameObject;
                    myGruppeKeyAct.name = "Gruppe" + myKey.name;
                    myTextKeyBeschreibungAct = myGruppeKeyAct.transform.Find("InputField/Text").gameObject.GetComponent<Text>();
                    myTextKeyBeschreibungAct.text = myKey.myBeschreibung;
                    // Both the InputField and its Text child get the description, so the field
                    // value and the shown text agree before the user edits.
                    myTextKeyBeschreibungAct.transform.parent.gameObject.GetComponent<InputField>().text = myKey.myBeschreibung;
                    myButtonKeyAct = myGruppeKeyAct.transform.Find("ButtonKeyAusloesen").gameObject.GetComponent<Button>();
                    myButtonKeyAct.name = myKey.name + "Ausloesen";
                    myButtonKeyAct.transform.Find("Text").gameObject.GetComponent<Text>().text = myKey.name + " auslösen";
                    // The list is created once per display, so a list from an earlier display is
                    // replaced.
                    myEntry = true;

                    // Key-Liste erzeugen
                    myKeyList = new List<KeylistXX>();
                }
                else
                {
                    // Keys duplizieren
                    GameObject myGruppeKeyAct = Instantiate(myGruppeKey);
                    // Clones the untouched group of the template row, whose button still has the
                    // name ButtonKeyAusloesen held by myButtonKeyAusloesen; that name is the
                    // lookup path below.
                    myGruppeKeyAct.transform.SetParent(myGruppeHorizontalAct.transform);
                    myGruppeKeyAct.name = "Gruppe" + myKey.name;

                    // Button umlegen und benennen
                    myButtonKeyAct = myGruppeKeyAct.transform.Find(myButtonKeyAusloesen.name).gameObject.GetComponent<Button>();
                    myTextKeyBeschreibungAct = myGruppeKeyAct.transform.Find("InputField/Text").gameObject.GetComponent<Text>();
                    myTextKeyBeschreibungAct.text = myKey.myBeschreibung;
                    myTextKeyBeschreibungAct.transform.parent.gameObject.GetComponent<InputField>().text = myKey.myBeschreibung;
                    myButtonKeyAct.name = myKey.name + "Ausloesen";
                    myButtonKeyAct.transform.Find("Text").gameObject.GetComponent<Text>().text = myKey.name + " auslösen";
                }

                // KeyListe erweitern
                KeylistXX myKeyXX = new KeylistXX();
                // The stored Text is what OnButtonMenueSchliessenDirektPressed compares with the
                // key's description.
                myKeyXX.myKey = myKey;
                myKeyXX.myText = myTextKeyBeschreibungAct;
                // myKey is declared inside the loop, so each button's lambda fires its own key.
                myKeyList.Add(myKeyXX);

                // Beim Klicken auf Text hören und Event weitergeben
                myButtonKeyAct.onClick.AddListener(() => OnMyKeyButtonClicked(myKey));
            }
        }
        else
        {
            // Turning off only hides the placeholder; the key rows stay until another type is
            // chosen.
            myTextKeineKeys.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Destroys every content child except the templates and the TextKeine placeholders, which are
    /// told apart by substrings of their names. Indexing up to childCount works because Destroy
    /// only removes objects at the end of the frame, so the count and the indices do not change
    /// during the loop.
    /// </summary>
    private void LoeschenContent()
    {
        for (int i = 0; i < myContent.transform.childCount; i++)
        {
            Transform myAct = myContent.transform.GetChild(i);
            if (!myAct.name.Contains("GruppeHorizontalTemplate") && !myAct.name.Contains("TextKeine")) Destroy(myAct.gameObject);
        }
    }

    /// <summary>
    /// Dispatches a clicked event to its target: the data set's eventArt chooses the component
    /// type, the object is found by its stored path, and activateEvent receives the event. An
    /// eventArt value matching none of the branches does nothing.
    /// </summary>
    void OnMyEventButtonClicked2(Event myEvent)
    {
        // GameObject.Find only sees active objects, so each target must be active when its button
        // is clicked.
        if (myEvent.myDatensatz.eventArt == Eventsteuerung.selectArt.lampe)
        {
            GameObject myLampe = GameObject.Find(myEvent.myDatensatz.pfadName).gameObject;
            myLampe.GetComponent<Lampe>().activateEvent(myEvent);
        }
        else if (myEvent.myDatensatz.eventArt == Eventsteuerung.selectArt.kugelgenerator)
        {
            GameObject myKugelgenerator = GameObject.Find(myEvent.myDatensatz.pfadName).gameObject;
            myKugelgenerator.GetComponent<Kugelgenerator>().activateEvent(myEvent);
        }
        else if (myEvent.myDatensatz.eventArt == Eventsteuerung.selectArt.signal)
        {
            GameObject myKugelgenerator = GameObject.Find(myEvent.myDatensatz.pfadName).gameObject;
            myKugelgenerator.GetComponent<Signal>().activateEvent(myEvent);
        }
        else if (myEvent.myDatensatz.eventArt == Eventsteuerung.selectArt.weiche)
        {
            GameObject myKugelgenerator = GameObject.Find(myEvent.myDatensatz.pfadName).gameObject;
            myKugelgenerator.GetComponent<Weiche>().activateEvent(myEvent);
        }
        else if (myEvent.myDatensatz.eventArt == Eventsteuerung.selectArt.bombe)
        {
            GameObject myKugelgenerator = GameObject.Find(myEvent.myDatensatz.pfadName).gameObject;
            myKugelgenerator.GetComponent<Bombe>().activateEvent(myEvent);
            // Only bomb events close anything: first the owner's menu, then this menu unregisters
            // and destroys itself. Other event types leave the list open for further clicks.
            myEventsteuerung.OnButtonMenueSchliessenPressed();
            OnButtonMenueSchliessenDirektPressed();
        }
    }

    /// <summary>
    /// Key buttons call the key directly and leave the menu open.
    /// </summary>
    void OnMyKeyButtonClicked(Key myKey)
    {
        myKey.activateKey();
    }

    /// <summary>
    /// Clamps the menu's first child back onto the screen with a 20-unit margin, corrected by the
    /// offset and size of its Rahmen frame. Each axis is checked against a lower and an upper
    /// bound, and only the coordinate that is out of range changes.
    /// </summary>
    public void OnScrollMenue(string myName)
    {
        // zur click stelle zum body springen
        GameObject myBody = transform.Find("MenueDirektsteuerung").gameObject.transform.GetChild(0).gameObject;
        // Example: Screen.width 1920, frame width 400 and anchoredPosition.x 0 give x from 20 to
        // 1500, so x 1700 becomes 1500. With Screen.height 1080, frame height 300 and
        // anchoredPosition.y 0, y runs from 320 to 1060.
        RectTransform myNavbar = myBody.transform.Find("Rahmen").gameObject.GetComponent<RectTransform>();

        #region Fensterzentrierung
        // wenn Anlegefenster zu weit links ist
        if (myBody.transform.position.x < 20f - myNavbar.anchoredPosition.x)
        {
            myBody.transform.position = new Vector3(20f - myNavbar.anchoredPosition.x, myBody.transform.position.y, myBody.transform.position.z);
        }

        // wenn Anlegefenster zu weit rechts ist
        if (myBody.transform.position.x > Screen.width - 20 - myNavbar.rect.width - myNavbar.anchoredPosition.x)
        {
            myBody.transform.position = new Vector3(Screen.width - 20 - myNavbar.rect.width - myNavbar.anchoredPosition.x, myBody.transform.position.y, myBody.transform.position.z);
        }

        // wenn Anlegefenster zu weit unten ist
        if (myBody.transform.position.y < 20f + myNavbar.rect.height - myNavbar.anchoredPosition.y)
        {
            myBody.transform.position = new Vector3(myBody.transform.position.x, 20f + myNavbar.rect.height - myNavbar.anchoredPosition.y, myBody.transform.position.z);
        }
        // wenn Anlegefenster zu weit oben ist
        if (myBody.transform.position.y > Screen.height - 20 - myNavbar.anchoredPosition.y)
        {
            myBody.transform.position = new Vector3(myBody.transform.position.x, Screen.height - 20 - myNavbar.anchoredPosition.y, myBody.transform.position.z);
        }
        #endregion
    }

    /// <summary>
    /// Runs once from the menu hook-up.
    /// </summary>
    IEnumerator setPos()
    {
        // Waiting for the end of the frame lets the button and the panel have valid positions
        // before they are read.
        yield return new WaitForEndOfFrame();
        RectTransform myRect = myMenueDirektsteuerung.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
        RectTransform buttonRect = ButtonUebergeben.GetComponent<RectTransform>();
        // Places the draggable panel 50 units left of and 225 units below the button's world
        // position.
        myRect.position = buttonRect.position - 50f * Vector3.right - 225f * Vector3.up;
    }

    /// <summary>
    /// Pairs a Key with the Text that displays its edited description, so closing the menu can copy
    /// the text back into the key.
    /// </summary>
    private class KeylistXX
    {
        public Key myKey;
        public Text myText;
    }
}
