/*
 * Builds, tears down and drives a Unity UI menu for the rail-system object this component sits on.
 * MenueSchienensystemAufblenden builds the menu once by looking up child objects by fixed paths,
 * hooking listeners, registering a click handler on each track image's EventTrigger and linking
 * images whose linked object carries a Signal. Later calls only restart the positioning coroutine.
 * MenueSchienensystemLoeschen detaches the listeners and nulls myMenueSchienensystem, so the next
 * open rebuilds everything. The track-selection button toggles a selection on myImageClicked and
 * mySchiene, then enables route buttons depending on whether the track's block already has a route
 * number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class Schienenabbild : MonoBehaviour
{
    /// <summary>
    /// Serves as the "menu is built" marker: non-null means MenueSchienensystemAufblenden skips
    /// construction, and MenueSchienensystemLoeschen sets it back to null.
    /// </summary>
    private GameObject myMenueSchienensystem;
    private GameObject myInaktiv;
    private Inaktiv myInaktivScript;
    private Batch myBatchScript;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandsScript;

    /// <summary>
    /// Doubles as the teardown guard; MenueSchienensystemLoeschen returns at once while this is
    /// null, so a second teardown call does nothing.
    /// </summary>
    private Button myButtonMenueSchliessen;
    private Button myButtonFocus;
    private Button myButtonTestanzeige;
    private Text myButtonTestanzeigeText;

    private Text myTextMenueSchienensystem;
    private GameObject myGruppeEbene;
    private Text myTextAktuelleEbene;
    private Button myButtonPlus;
    private Button myButtonMinus;
    private Text myTextZahlEbenen;
    private Button myButtonAllesAufblenden;
    private Text myButtonAllesAufblendenText;

    private GameObject myGruppeTest;
    private Text myTextBlocknummerVorne;
    private Text myTextBlocknummerHinten;
    private Text myTextSelObj;
    private Text myTextStatus;
    private Text myTextFahrwegNummer;
    private Toggle myToggleBlockanzeigeDynamisch;

    private GameObject myGruppeAuswahl;
    private Button myButtonSchieneAuswahl;
    private Button myButtonBlockAuswahl;
    private Button myButtonFahrwegStarten;
    private Button myButtonFahrwegFortsetzen;
    private Button myButtonFahrwegLoeschen;
    private Button myButtonFahrwegAuswaehlen;
    private Toggle myToggleFuerLok;
    private Toggle myToggleRueckwaerts;
    private Slider mySliderSkalierung;

    public ObjektBedienung myObjektBedienung;

    public GameObject myButtonSchienensystemG;
    public GameObject mySchienenLegenButton;
    public GameObject mySzenarioMenue;

    private RasterObjekte.SchieneEmpty mySchienensystem;
    private Transform myVBZiel;
    private Transform myView;
    /// <summary>
    /// Sized to the number of children under myVBZiel but filled only for children that have an
    /// EventTrigger, so trailing slots can stay null; teardown checks each slot for null.
    /// </summary>
    private EventTrigger[] myEventTriggers;

    private GameObject myBilderspeicherG;
    /// <summary>
    /// Filled with every direct child of the scene object "Bilderspeicher" when the menu is built.
    /// </summary>
    private List<GameObject> myBilderliste;
    private RectTransform myRectZiel;
    private RectTransform myRectView;
    private ScrollRect myScrollRect;

    private GameObject myGruppeGross;
    private Button myButtonGrossKlein;
    private Text myButtonGrossKleinText;

    private int iAktuelleEbene;
    private int iMaxEbene;
    private int iMinEbene;
    private Transform myBloeckeDir;
    /// <summary>
    /// True while the test group is shown; the button label shows the action the next press will
    /// perform.
    /// </summary>
    private bool bToggleTestanzeige;
    private bool bToggleSchieneAuswahl = false;
    private bool bToggleBlockAuswahl = false;
    private bool bFahrwegFortsetzenLaeuft = false;
    private RasterObjekte.Schiene mySchieneAnfangFortsetzen;
    private RasterObjekte.Schiene mySchieneEndeFortsetzen;
    /// <summary>
    /// The local variable declared in OnButtonSchieneAuswahlPressed shadows this field, so that
    /// method leaves this field unchanged.
    /// </summary>
    private FahrwegEintrag myFahrwegAusgewaehlt = null;
    private bool bToggleFahrwegAuswahl;
    private bool bToggleAllesAufblenden;
    private bool bToggleGrossKlein;

    /// <summary>
    /// Set to 1 when a track is selected and to 0 when the selection is cleared.
    /// </summary>
    private int iClickCounter;
    /// <summary>
    /// Sprite to put back on myImageClicked when the track selection is undone; it is only applied
    /// when it is non-null.
    /// </summary>
    private Sprite mySpriteAlt;
    private GameObject myBildAlt;
    /// <summary>
    /// Saved sprites for the tracks of myBlockAct. OnButtonSchieneAuswahlPressed writes them back
    /// onto the matching images, then clears the list and sets it to null.
    /// </summary>
    private List<BildSpeicher> myBildSpeicherListAct;
    private List<BildSpeicher> myBildSpeicherListAct2;
    private Block myBlockAct;
    private RasterObjekte.Schiene mySchiene;
    private bool bSperreDurchlauf;
    private bool bKreisSchliessen;

    private Bilderauswahl myImageClickedBilder;
    private Image myImageClicked;

    private List<BlocklistenEintrag> myBlockliste;
    private Transform myZugDir;

    public EventTrigger eventTriggerLokBild;

    private bool bFahrwegauswahlLaeuft = false;

    private bool bLokAusgewaehlt = false;
    private bool bLokAusgewaehltBatch = false;
    private Lok myLok;

    public EventTrigger eventTriggerWagenBild;

    private bool bLokanzeigeGestartet = false;

    private float myLimOben;
    private float myLimUnten;
    private float myPosGr;

    private GameObject mySchieneBild;
    private GameObject mySchieneBildInst;
    private GameObject verschiebbarerBereich;
    private RectTransform verschiebbarerBereichRect;

    public List<FahrwegEintrag> myFahrwegListe;
    private int iNumFahrwegMax;
    private RasterObjekte.Schiene mySchieneAnfang;
    private RasterObjekte.Schiene mySchieneEnde;
    public List<Block> myBloeckeFahrweg;
    public FahrwegEintrag myFahrwegAct;
    private FahrwegEintrag myFahrwegActFortsetzen;
    bool bBlockwechsel2 = false;
    bool bDebugLoeschsperre = false;

    /// <summary>
    /// Opens the menu. The first call does the full construction, and every later call only
    /// restarts setPos while myMenueSchienensystem is non-null. "InaktivierbareObjekte" and
    /// "Bilderspeicher" are found with GameObject.Find, and "Stillstandskamera" is fetched through
    /// the Inaktiv script's GetObject. If any lookup fails, the following GetComponent call throws.
    /// </summary>
    public void MenueSchienensystemAufblenden()
    {
        if(myMenueSchienensystem != null)
        {
            StartCoroutine(setPos());
            return;
        }

        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();

        // transform.Find searches only this object's own children, so the menu must be a direct
        // child named "MenueSchienensystem".
        myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
        myBilderspeicherG = GameObject.Find("Bilderspeicher");
        myBatchScript = myInaktiv.GetComponent<Batch>();

        myBilderliste = new List<GameObject>();
        for (int i = 0; i < myBilderspeicherG.transform.childCount; i++) myBilderliste.Add(myBilderspeicherG.transform.GetChild(i).gameObject);

        myStillstandskamera = myInaktivScript.GetObject("Stillstandskamera").gameObject;
        myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();

        myBloeckeDir = transform.Find("Bloecke");
        mySchienensystem = gameObject.GetComponent<RasterObjekte.SchieneEmpty>();

        GameObject go0 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/TextMenueSchienensystem").gameObject;
        myTextMenueSchienensystem = go0.GetComponent<Text>();
        // The heading shows the name of the rail-system object, so several rail systems can be
        // told apart.
        myTextMenueSchienensystem.text = "Menue " + transform.name;

        GameObject go1 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/ButtonMenueSchliessen").gameObject;
        myButtonMenueSchliessen = go1.GetComponent<Button>();
        myButtonMenueSchliessen.onClick.AddListener(OnButtonMenueSchliessenPressed);

        GameObject go20 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/ButtonFocus").gameObject;
        myButtonFocus = go20.GetComponent<Button>();
        myButtonFocus.onClick.AddListener(OnButtonFocusPressed);

        GameObject go3 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/ButtonTestanzeige").gameObject;
        myButtonTestanzeige = go3.GetComponent<Button>();
        myButtonTestanzeigeText = go3.transform.Find("Text").gameObject.GetComponent<Text>();
        myButtonTestanzeige.onClick.AddListener(OnButtonTestanzeigePressed);

        myGruppeTest = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest").gameObject;
        myTextBlocknummerVorne = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/PanelBlocknummerVorne/Text").gameObject.GetComponent<Text>();
        myTextBlocknummerHinten = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/PanelBlocknummerHinten/Text").gameObject.GetComponent<Text>();
        myTextSelObj = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/PanelSelObj/Text").gameObject.GetComponent<Text>();

        GameObject go30 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/ToggleBlockanzeigeDynamisch").gameObject;
        myToggleBlockanzeigeDynamisch = go30.GetComponent<Toggle>();

        myTextStatus = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/PanelStatus/Text").gameObject.GetComponent<Text>();
        myTextFahrwegNummer = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeTest/PanelFahrweg/Text").gameObject.GetComponent<Text>();

        myGruppeAuswahl = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl").gameObject;
        GameObject go40 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonSchieneAuswahl").gameObject;
        myButtonSchieneAuswahl = go40.GetComponent<Button>();
        myButtonSchieneAuswahl.onClick.AddListener(OnButtonSchieneAuswahlPressed);
        // All six selection and route buttons start out disabled; OnButtonSchieneAuswahlPressed
        // enables them once a track has been clicked.
        myButtonSchieneAuswahl.interactable = false;
        GameObject go41 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonBlockAuswahl").gameObject;
        myButtonBlockAuswahl = go41.GetComponent<Button>();
        myButtonBlockAuswahl.onClick.AddListener(OnButtonBlockAuswahlPressed);
        myButtonBlockAuswahl.interactable = false;
        GameObject go42 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonFahrwegStarten").gameObject;
        myButtonFahrwegStarten = go42.GetComponent<Button>();
        myButtonFahrwegStarten.onClick.AddListener(OnButtonFahrwegStartenPressed);
        myButtonFahrwegStarten.interactable = false;
        GameObject go43 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonFahrwegFortsetzen").gameObject;
        myButtonFahrwegFortsetzen = go43.GetComponent<Button>();
        myButtonFahrwegFortsetzen.onClick.AddListener(OnButtonFahrwegFortsetzenPressed);
        myButtonFahrwegFortsetzen.interactable = false;
        GameObject go44 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonFahrwegLoeschen").gameObject;
        myButtonFahrwegLoeschen = go44.GetComponent<Button>();
        myButtonFahrwegLoeschen.onClick.AddListener(OnButtonFahrwegLoeschenPressed);
        myButtonFahrwegLoeschen.interactable = false;
        GameObject go45 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ButtonFahrwegAuswaehlen").gameObject;
        myButtonFahrwegAuswaehlen = go45.GetComponent<Button>();
        myButtonFahrwegAuswaehlen.onClick.AddListener(OnButtonFahrwegAuswaehlenPressed);
        myButtonFahrwegAuswaehlen.interactable = false;
        GameObject go46 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ToggleFuerLok").gameObject;
        myToggleFuerLok = go46.GetComponent<Toggle>();
        myToggleFuerLok.isOn = false;
        GameObject go47 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeAuswahl/ToggleRueckwaerts").gameObject;
        myToggleRueckwaerts = go47.GetComponent<Toggle>();
        myToggleRueckwaerts.isOn = false;
        // The delegate reads isOn again when it fires instead of using the event argument; either
        // way the handler gets the new state.
        myToggleRueckwaerts.onValueChanged.AddListener(delegate {
            OnValueToggleRueckwaertsChanged(myToggleRueckwaerts.isOn);
        });

        GameObject go53 = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/SliderSkalierung").gameObject;
        mySliderSkalierung = go53.GetComponent<Slider>();
        mySliderSkalierung.onValueChanged.AddListener(OnValueSliderSkalierungChanged);

        myGruppeGross = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross").gameObject;
        // The large group starts hidden with its toggle flag false and the button showing ">", so
        // these three values must be kept in step.
        myGruppeGross.SetActive(false);
        bToggleGrossKlein = false;
        myButtonGrossKlein = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/ButtonGrossKlein").GetComponent<Button>();
        myButtonGrossKlein.onClick.AddListener(OnButtonGrossKleinPressed);
        myButtonGrossKleinText = myButtonGrossKlein.transform.Find("Text").GetComponent<Text>();
        myButtonGrossKleinText.text = ">";

        myGruppeEbene = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeGross/GruppeEbene").gameObject;
        myTextAktuelleEbene = myGruppeEbene.transform.Find("AnzeigeAktuelleEbene/Text").GetComponent<Text>();
        myTextZahlEbenen = myGruppeEbene.transform.Find("AnzeigeZahlEbenen/Text").GetComponent<Text>();
        myButtonPlus = myGruppeEbene.transform.Find("ButtonPlus").GetComponent<Button>();
        myButtonPlus.onClick.AddListener(OnButtonPlusPressed);
        myButtonMinus = myGruppeEbene.transform.Find("ButtonMinus").GetComponent<Button>();
        myButtonMinus.onClick.AddListener(OnButtonMinusPressed);
        myButtonAllesAufblenden = myGruppeEbene.transform.Find("ButtonAllesAufblenden").GetComponent<Button>();
        myButtonAllesAufblenden.onClick.AddListener(OnButtonAllesAufblendenPressed);
        myButtonAllesAufblendenText = myButtonAllesAufblenden.transform.Find("Text").GetComponent<Text>();

        // myVBZiel is the scroll content that holds one child per track image, and myView is its
        // viewport; the focus button uses both RectTransforms.
        myVBZiel = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
        myRectZiel = myVBZiel.GetComponent<RectTransform>();
        myView = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport");
        myRectView = myView.GetComponent<RectTransform>();

        myEventTriggers = new EventTrigger[myVBZiel.childCount];
        int iOC = 0;

        // The menu is made active before the loop over the track images, which adds the click
        // handlers and signal links.
        myMenueSchienensystem.SetActive(true);

        // Each child gets the click handler only if it has an EventTrigger. Every child must also
        // have a GO component whose myLinkGO is set, because the Signal lookup dereferences it
        // without a check.
        for (int i = 0; i < myVBZiel.transform.childCount; i++)
        {
            Transform myTF = myVBZiel.GetChild(i);
            Vector3 myPos = myTF.transform.localPosition;

            EventTrigger myEvTr = null;
            try { myEvTr = myTF.GetComponent<EventTrigger>(); } catch { }

            if (myEvTr != null)
            {
                myEventTriggers[iOC] = myEvTr;
                // iOC is advanced only here, so the triggers are packed at the front of the array
                // in child order.
                AddEventTrigger(OnPointerClickedPressed, EventTriggerType.PointerClick, myEventTriggers[iOC++]);
            }

            Signal mySig = myTF.GetComponent<GO>().myLinkGO.GetComponent<Signal>();
            if (mySig != null)
            {
                GO myGoTF = myTF.GetComponent<GO>();
                LLink myLLink = mySig.GetComponent<LLink>();

                // The link is made from the Signal's LLink to this image's path, as produced by
                // Batch.getPfadname, and is marked as a signal display.
                myLLink.makeLink(myBatchScript.getPfadname(myTF.gameObject), lTyp.isSignalAnzeige);
            }
        }
        myScrollRect = myMenueSchienensystem.GetComponent<ScrollRect>();
        // Every scroll change is passed on to OnScrollMenue with the menu's name.
        myScrollRect.onValueChanged.AddListener(delegate {
            OnScrollMenue("MenueSchienensystem");
        });

        StartCoroutine(setPos());

        // The levels are initialized first and then all levels are selected. The button text and
        // flag are then set to match, so the next press of that button switches to a single level.
        ebenenInitialisieren();
        ebeneAuswaehlenAlle();

        myButtonAllesAufblendenText.text = "einzelne Ebene";
        bToggleAllesAufblenden = true;
    }

    /// <summary>
    /// Undoes the construction done by MenueSchienensystemAufblenden. It removes all listeners from
    /// the listed buttons and the slider, nulls those fields, empties the trigger lists of the
    /// collected EventTriggers, then hides and forgets the menu. Afterwards the track images no
    /// longer react to clicks until the menu is rebuilt.
    /// </summary>
    public void MenueSchienensystemLoeschen()
    {
        // Returns early if the menu was never built or was already torn down, so the null
        // dereferences below cannot happen.
        if (myButtonMenueSchliessen == null) return;

        myButtonMenueSchliessen.onClick.RemoveAllListeners();
        myButtonMenueSchliessen = null;

        myButtonFocus.onClick.RemoveAllListeners();
        myButtonFocus = null;

        myButtonTestanzeige.onClick.RemoveAllListeners();
        myButtonTestanzeige = null;

        mySliderSkalierung.onValueChanged.RemoveAllListeners();
        mySliderSkalierung = null;

        myButtonPlus.onClick.RemoveAllListeners();
        myButtonPlus = null;

        myButtonMinus.onClick.RemoveAllListeners();
        myButtonMinus = null;

        myButtonAllesAufblenden.onClick.RemoveAllListeners();
        myButtonAllesAufblenden = null;

        myButtonGrossKlein.onClick.RemoveAllListeners();
        myButtonGrossKlein = null;

        myButtonSchieneAuswahl.onClick.RemoveAllListeners();
        myButtonSchieneAuswahl = null;
        myButtonBlockAuswahl.onClick.RemoveAllListeners();
        myButtonBlockAuswahl = null;
        myButtonFahrwegStarten.onClick.RemoveAllListeners();
        myButtonFahrwegStarten = null;
        myButtonFahrwegFortsetzen.onClick.RemoveAllListeners();
        myButtonFahrwegFortsetzen = null;
        myButtonFahrwegLoeschen.onClick.RemoveAllListeners();
        myButtonFahrwegLoeschen = null;
        myButtonFahrwegAuswaehlen.onClick.RemoveAllListeners();
        myButtonFahrwegAuswaehlen = null;

        for (int i = 0; i < myEventTriggers.Length; i++)
            if (myEventTriggers[i] != null) myEventTriggers[i].triggers.Clear();

        myMenueSchienensystem.SetActive(false);
        myMenueSchienensystem = null;
    }

    /// <summary>
    /// Clears the owner's toggle flag before the teardown, so its state matches the closed menu.
    /// </summary>
    private void OnButtonMenueSchliessenPressed()
    {
        if (myObjektBedienung != null) myObjektBedienung.bToggleSchienensystem = false;
        MenueSchienensystemLoeschen();
    }

    /// <summary>
    /// Resets the zoom to 1 and places the content at half the viewport width to the right and half
    /// its height down. For an 800×600 viewport, localPosition becomes (400, -300, 0). Nothing
    /// happens before the menu has been built.
    /// </summary>
    private void OnButtonFocusPressed()
    {
        if (myVBZiel != null)
        {
            myVBZiel.localScale = Vector3.one;
            myRectZiel.localPosition = myRectView.rect.width / 2 * Vector3.right + myRectView.rect.height / 2 * Vector3.down;
            // Setting the value invokes the slider's onValueChanged listener whenever the value
            // actually changes, so OnValueSliderSkalierungChanged runs as well.
            mySliderSkalierung.value = 1;
        }
    }

    /// <summary>
    /// Toggles the visibility of the test group, which holds the block number, selected-object,
    /// status and route-number displays.
    /// </summary>
    private void OnButtonTestanzeigePressed()
    {
        if (!bToggleTestanzeige)
        {
            myButtonTestanzeigeText.text = "Testanzeige\naus";

            myGruppeTest.SetActive(true);

            bToggleTestanzeige = true;
        }
        else
        {
            myButtonTestanzeigeText.text = "Testanzeige\nein";

            myGruppeTest.SetActive(false);

            bToggleTestanzeige = false;
        }
    }
    /// <summary>
    /// Toggles the selection of the clicked track. Selecting restores any block highlighting,
    /// clears the loco choice, marks the image with BildRot, tells the standstill script about the
    /// track and sets the route buttons from the block's route number. Deselecting puts the old
    /// sprite back, tells the standstill script to release the track and disables every selection
    /// and route button.
    /// </summary>
    private void OnButtonSchieneAuswahlPressed()
    {
        // Does nothing unless a track image, its Bilderauswahl and the track itself are all set.
        if (myImageClicked == null || myImageClickedBilder == null || mySchiene == null) return;

        if (!bToggleSchieneAuswahl)
        {
            bToggleSchieneAuswahl = true;
            // The loop runs up to the number of tracks in myBlockAct but indexes
            // myBildSpeicherListAct, so the saved list must hold at least that many entries in the
            // same order.
            if (myBildSpeicherListAct.Count != 0)
            {
                for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
                {
                    for (int j = 0; j < myVBZiel.childCount; j++)
                    {
                        // Track images are matched by name: the image for a track named "S12" must
                        // be called "S12Bild". The search stops at the first match.
                        if (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild")
                        {
                            // A null saved sprite leaves that image as it is, but the search still
                            // stops at that match.
                            if (myBildSpeicherListAct[i].mySprite != null)
                            {
                                myVBZiel.GetChild(j).GetComponent<Image>().sprite = myBildSpeicherListAct[i].mySprite;
                            }
                            break;
                        }
                    }
                }

                myBildSpeicherListAct.Clear();
                myBildSpeicherListAct = null;

                myTextBlocknummerVorne.text = "";
                myTextBlocknummerHinten.text = "";
            }

            // Selecting a track drops any loco selection, so a loco choice and a track choice are
            // not active at the same time.
            bLokAusgewaehlt = false;
            myLok = null;
            myImageClicked.sprite = myImageClickedBilder.BildRot;
            iClickCounter = 1;
            myTextBlocknummerVorne.text = "";
            myTextBlocknummerHinten.text = "";

            myStillstandsScript.selectSchiene(mySchiene.gameObject);

            myButtonBlockAuswahl.interactable = true;

            // Choosing an existing route is offered only when the track itself has a route number
            // above zero. Starting, continuing and deleting are decided below by the route number
            // of the track's block.
            if (mySchiene.iFahrwegnummer > 0)
            {
                myButtonFahrwegAuswaehlen.interactable = true;
            }

            // Any route selection is cleared and continuing is disabled first; the block check
            // below enables continuing again only when the block already has a route.
            FahrwegauswahlLoeschen();
            bToggleFahrwegAuswahl = false;
            myButtonFahrwegFortsetzen.interactable = false;

            // A route number above zero on the block means a route exists; zero or less means none
            // exists, so only starting a route is allowed.
            if (mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer > 0)
            {
                // Fahrweg existiert => Fahrweg loeschen und ggf. neu starten + Fahrweg fortsetzen

                myButtonFahrwegLoeschen.interactable = true;
                myButtonFahrwegStarten.interactable = false;
                myButtonFahrwegFortsetzen.interactable = true;

                // Fahrwegkonfiguration uebernehmen
                FahrwegEintrag myFahrwegAusgewaehlt = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer);
                // If no entry in myFahrwegListe has the block's route number, the loco toggle
                // keeps its current state.
                if (myFahrwegAusgewaehlt != null) myToggleFuerLok.isOn = myFahrwegAusgewaehlt.bFahrwegFuerLok;
            }
            else
            {
                // kein Fahrweg vorhanden => Fahrweg muss noch starten
                myButtonFahrwegLoeschen.interactable = false;
                myButtonFahrwegStarten.interactable = true;
                myButtonFahrwegFortsetzen.interactable = false;
            }

            // The selection button stays enabled so that a second press can clear the selection.
            myButtonSchieneAuswahl.interactable = true;
        }
        else
        {
            bToggleSchieneAuswahl = false;
            // The sprite is restored only if one was saved. Otherwise the image keeps BildRot
            // while the saved sprite is reset to null either way.
            if (mySpriteAlt != null && myImageClicked != null)
            {
                myImageClicked.sprite = mySpriteAlt;
            }
            iClickCounter = 0;
            mySpriteAlt = null;

            myTextBlocknummerVorne.text = "";
            myTextBlocknummerHinten.text = "";

            myStillstandsScript.deSelectSchiene(mySchiene.gameObject);

            // All six selection and route buttons are disabled, including this one, until a new
            // track image is clicked.
            myButtonSchieneAuswahl.interactable = false;
            myButtonBlockAuswahl.interactable = false;
            myButtonFahrwegAuswaehlen.interactable = false;

            FahrwegauswahlLoeschen();

            myButtonFahrwegLoeschen.interactable = false;
            myButtonFahrwegStarten.interactable = false;
            myButtonFahrwegFortsetzen.interactable = false;
        }

        // Both branches end with the block-selection and route-selection toggles cleared, so a
        // later press of those buttons always starts from the off state.
        bToggleBlockAuswahl = false;
        bToggleFahrwegAuswahl = false;
    }
}
