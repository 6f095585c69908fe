/*
 * Drives the context menu for the scene object currently looked at. It reads that object, picks a
 * mode from its tag, name or parent chain, clones the matching template buttons into a vertical or
 * horizontal strip, and wires each button to a handler that opens or closes an editor on the
 * object's own component. Most handlers first ask the Inaktiv component whether the object fits
 * the active group and stop with a confirmation box when it does not, then call MenuesLoeschen so
 * that only one editor stays open, tracked by the bToggle flags. Selection is shown by moving
 * every renderer under an object to another layer and later restoring the saved layers, and two
 * static indices hold the chosen raster step for plates and walls. Start or
 * ObjektbedienungEinblenden builds the menu, ObjektmenueAktualisieren rebuilds it for a new
 * object, and ObjektmenueLoeschen tears it down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RasterObjekte;
using UnityEngine.UI;
public class ObjektBedienung : MonoBehaviour {
    /// <summary>
    /// Menu modes chosen in ObjektmenueAktualisieren; keineAuswahl means no type-specific buttons
    /// are built. Signal shares the rail template group, and Wuerfel also covers doors and windows.
    /// </summary>
    private enum oModus { keineAuswahl, Bauplatte, Wuerfel, Dachteil, Pflanze, Lokteil, Wagenteil, Schiene, Kugelgenerator,Signal, Bombe }
    /// <summary>
    /// Look object set from outside before Start. Start compares it with myObjectLook to drop the
    /// old highlight and then copies it over, while ObjektmenueAktualisieren instead fetches the
    /// object from the still camera when the two differ.
    /// </summary>
    public GameObject myObjectLookU;
    /// <summary>
    /// Set true when the mouse-release button is pressed and reset to false in Start.
    /// </summary>
    public bool bMouseRel = false;
    /// <summary>
    /// Guards initialisieren so the scene lookups run once; several entry points test it, or a null
    /// camera reference, before using the cached components.
    /// </summary>
    private bool isAngelaufen = false;
    /// <summary>
    /// One-shot flag: when ObjektmenueAktualisieren finds it set, it shows a message, clears it and
    /// builds no new menu.
    /// </summary>
    public bool bSperreGruppenwechsel = false;
    /// <summary>
    /// Object the menu is currently built for; null means nothing is selected and the label shows
    /// "nichts". Deleting an object sets it back to null.
    /// </summary>
    private GameObject myObjectLook;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private GameObject myInstObjekte;
    private Button myButtonMausFreigeben;
    private Button myButtonHorizontal;
    /// <summary>
    /// Chooses the container for cloned buttons: gruppeVertikal when true, gruppeHorizontal when
    /// false. The horizontal and vertical buttons flip it and rebuild the menu.
    /// </summary>
    bool bMenueVertikal=true;
    private Button myButtonVertikal;
    private Button myButtonDetails;
    private Button myButtonZeiger;
    private GameObject myObjektMenue;
    /// <summary>
    /// Mode picked by the last rebuild; it is reset to keineAuswahl before each choice, so an
    /// object matching no rule gets no type buttons.
    /// </summary>
    private oModus myActModus;
    private GameObject gruppeHorizontal;
    private GameObject gruppeVertikal;
    private GameObject ButtonReset;
    private Toggle myToggleKamera;
    private Image myKameraIm;
    private GameObject Aufblendgruppe;
    private Lok myLokScript;
    private Wagen myWagenScript;
    private GameObject myActGruppe;
    private Text myAuswahlTextUI;
    private GameObject mySperrtext;
    /// <summary>
    /// True when the look object's name matches the fixed list in ObjektmenueAktualisieren; then
    /// the lock text is shown and no type buttons are built.
    /// </summary>
    private bool bLockBearbeitung=false;
    /// <summary>
    /// Cloned buttons of the current menu. A rebuild removes their listeners and destroys the
    /// children of both containers; ObjektmenueLoeschen destroys the button objects directly and
    /// sets the list to null.
    /// </summary>
    List<Button> myActiveButtons;
    
    GameObject myButtonTreppenstufeG;
    Button myButtonTreppenstufe;
    GameObject myButtonTreppeG;
    Button myButtonTreppe;
    GameObject myButtonGelaenderG;
    Button myButtonGelaender;
    GameObject myButtonLampeG;
    Button myButtonLampe;
    GameObject myButtonBauplatteG;
    Button myButtonBauplatte;
    GameObject myButtonContainerG;
    Button myButtonContainer;
    Bauplatte myBauplattenScript;
    GameObject myButtonEtageG;
    Button myButtonEtage;
    Etage myEtagenScript;
    GameObject myButtonHausG;
    Button myButtonHaus;
    Haus myHausScript;
    Container myContainerScript;
    GameObject myButtonFensterG;
    Button myButtonFenster;
    Fenster myFensterScript;
    GameObject myButtonTuerG;
    Button myButtonTuer;
    Tuer myTuerScript;
    GameObject myButtonWuerfelG;
    Button myButtonWuerfel;
    GameObject myButtonWandG;
    Button myButtonWand;
    Wand myWandScript;
    GameObject myButtonDachteilG;
    Button myButtonDachteil;
    GameObject myButtonDachG;
    Button myButtonDach;
    GameObject myButtonPflanzeG;
    Button myButtonPflanze;
    GameObject myButtonKugelgeneratorG;
    Button myButtonKugelgenerator;
    GameObject myButtonKugelgeneratorenG;
    Button myButtonKugelgeneratoren;
    GameObject myButtonEventsteuerungG;
    Button myButtonEventsteuerung;
    GameObject myButtonLokteilG;
    Button myButtonLokteil;
    GameObject myButtonLokG;
    Button myButtonLok;
    GameObject myButtonZugG;
    Button myButtonZug;
    GameObject myButtonSchienensystemG;
    Button myButtonSchienensystem;
    GameObject myButtonWagenteilG;
    Button myButtonWagenteil;
    GameObject myButtonWagenG;
    Button myButtonWagen;
    GameObject myButtonSchieneG;
    Button myButtonSchiene;
    GameObject myButtonSignalG;
    Button myButtonSignal;
    GameObject myButtonGruppeG;
    Button myButtonGruppe;
    GameObject myButtonBombeG;
    Button myButtonBombe;
    Button myButtonReset;
    /// <summary>
    /// Mode saved by ActivateReset so OnButtonResetPressed knows which reset to run; only Wuerfel
    /// is acted on.
    /// </summary>
    oModus myModeUebergeben;
    Flusssteuerung myFlusssteuerung;
    /// <summary>
    /// Starts true, so the first press of the details button calls ResetDetails and each further
    /// press alternates.
    /// </summary>
    public bool bDetails=true;
    /// <summary>
    /// Callback type handed to the Haftkamera menu; RuecksprungHaftkamera is the method assigned to
    /// it.
    /// </summary>
    public delegate void rueckSprungHaftkamera();
    public rueckSprungHaftkamera myRuecksprungHaftkamera;
    Lampe myLampe;
    /// <summary>
    /// Each bToggle flag marks one editor as open. Handlers flip them, MenuesLoeschen and
    /// ObjektmenueAktualisieren clear them, and each editor receives this instance in its
    /// myObjektBedienung field when opened.
    /// </summary>
    private bool bToggleUntermenueBauplatte = false;
    private bool bToggleUntermenueEtage = false;
    private bool bToggleHaus = false;
    private bool bToggleFenster=false;
    private bool bToggleTuer=false;
    public bool bToggleWuerfel = false;
    RasterObjekte.Wuerfel2 myWuerfel;
    private bool bToggleUntermenueWand = false; 
    private bool bToggleDach = false;
    Dach myDach;
    private bool bTogglePflanze=false;
    private bool bToggleKugelgenerator = false;
    Kugelgenerator myKugelgenerator;
    private bool bToggleBombe = false;
    Bombe myBombe;
    /// <summary>
    /// Public, unlike most toggles. The rail-system button flips it; the rail and signal buttons
    /// clear it without closing the rail-system view.
    /// </summary>
    public bool bToggleSchienensystem=false;
    Schienenabbild mySchienenabbild;
    private bool bToggleSchiene = false;
    RasterObjekte.Schiene mySchieneScript;
    Weiche myWeiche;
    private bool bToggleGruppe = false;
    Gruppen myGruppenScript;
    private bool bToggleSignal = false;
    Signal mySignalScript;
    Button myDeleteButton;
    Button myRotateButton;
    Button myModifyButton;
    Button myTranslateButton;
    /// <summary>
    /// Object shown in the change submenu, resolved through getObjectSel; the parameterless delete
    /// handler deletes this object.
    /// </summary>
    GameObject ObjektSelektiert;
    Button myButtonBauplatteRasterPlus;
    Button myButtonBauplatteRasterMinus;
    /// <summary>
    /// Non-null only while the plate raster submenu is open; UntermenueBauplatteLoeschen returns at
    /// once when it is null.
    /// </summary>
    GameObject myUntermenueBauplatteG = null;
    Text myRasterWert;
    Button myButtonWandRasterPlus;
    Button myButtonWandRasterMinus;
    GameObject myUntermenueWandG = null;
    Text myRasterWertWand;
    /// <summary>
    /// Allowed raster values from the Raster component, filled in Start. Indices into it are offset
    /// by one: index 0 means automatic and shows "a", 1..Length select zulRaster[index-1], and
    /// Length+1 shows "b" and yields -1.
    /// </summary>
    int[] zulRaster;
    RasterObjekte.Raster myRasterScript;
    /// <summary>
    /// Root of the current highlight; its renderers have been moved to layer 10 and their previous
    /// layers are stored in mySelObjList.
    /// </summary>
    GameObject selectedObject;

    /// <summary>
    /// Record of one renderer object and the layer it had before highlighting, so the layer can be
    /// put back; layer -1 means nothing stored yet.
    /// </summary>
    public class selObj
    {
        public int layer;
        public GameObject GO;
        public selObj()
        {
            GO = null;
            layer = -1;
        }
    };
    /// <summary>
    /// Same record as selObj for the copy highlight, kept in its own list so the selection and copy
    /// highlights never mix their saved layers.
    /// </summary>
    public class kopObj
    {
        public int layer;
        public GameObject GO;
        public kopObj()
        {
            GO = null;
            layer = -1;
        }
    };
    List<selObj> mySelObjList;
    GameObject copiedObject;
    List<kopObj> myKopObjList;
    /// <summary>
    /// Set by ObjektbedienungAusblenden so repeated hide calls skip the teardown;
    /// ObjektbedienungEinblenden clears it.
    /// </summary>
    private bool bObjektbedienungAusgeblendet=false;
    /// <summary>
    /// Static, so the wall and plate raster choices are shared by every instance and survive menu
    /// rebuilds. int.MaxValue marks "not yet set", and Start replaces it with zulRaster.Length+1.
    /// </summary>
    static int mauerRasterIndex=int.MaxValue;
    static int bauplatteRasterIndex=int.MaxValue;

    // Use this for initialization
    public void Start () {
        if (!isAngelaufen)
        {
            initialisieren();            
        }
        if(myObjectLookU!=myObjectLook)
        {
            // Called with false, selectGameObject ignores its object argument and clears whatever
            // is currently highlighted.
            selectGameObject(myObjectLook,false);
        }
        myObjectLook = myObjectLookU;
        bMouseRel = false;
        myObjektMenue = myInactiveScript.GetObject("ObjektMenue");
        Raster myRasterStart = null;
        myRasterStart = this.gameObject.GetComponent<Raster>();
        zulRaster = myRasterStart.GetRasterArray();
        if (bauplatteRasterIndex == int.MaxValue)
        {
            bauplatteRasterIndex = zulRaster.Length+1;
        }
        if (mauerRasterIndex == int.MaxValue)
        {
            mauerRasterIndex = (zulRaster.Length+1);
        }
        ObjektmenueErzeugenAufblenden();
        // The menu starts without a highlight; each editor highlights its own object when it
        // opens.
        selectGameObject(myObjectLook,false);
    }

    /// <summary>
    /// Finds the InaktivierbareObjekte and InstObjekte objects by name and caches the Inaktiv,
    /// Batch and still-camera DalvoZo components. Both objects must exist in the scene, since
    /// GetComponent is called on the result of GameObject.Find. Sets isAngelaufen so later callers
    /// skip this.
    /// </summary>
    public void initialisieren()
    {
        GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();
        myBatchScript = myInaktivierbareObjekte.GetComponent<Batch>();
        myStillstandskamera = myInactiveScript.getCam("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myInstObjekte = GameObject.Find("InstObjekte");
        isAngelaufen = true;
    }

    /// <summary>
    /// Tears the menu down: removes the listeners added in ObjektmenueErzeugenAufblenden, destroys
    /// the cloned buttons, hides the menu object and ends any door or window editor.
    /// myButtonMausFreigeben doubles as the "menu is built" marker, so a second call returns at
    /// once.
    /// </summary>
    public void ObjektmenueLoeschen()
    {
        
        if (myButtonMausFreigeben == null) return;
        myButtonMausFreigeben.onClick.RemoveAllListeners();
        myButtonMausFreigeben = null;
        myButtonHorizontal.onClick.RemoveAllListeners();
        myButtonHorizontal = null;
        myButtonVertikal.onClick.RemoveAllListeners();
        myButtonVertikal = null;
        myButtonDetails.onClick.RemoveAllListeners();
        myButtonDetails = null;
        myButtonZeiger.onClick.RemoveAllListeners();
        myButtonZeiger = null;
     
        myToggleKamera.onValueChanged.RemoveAllListeners();
        myToggleKamera = null;
       
        if (myActiveButtons != null)
        {
            foreach (Button b in myActiveButtons)
            {
                b.onClick.RemoveAllListeners();
                Destroy(b.gameObject);
            }
        }
        myActiveButtons=null;
        myInactiveScript.deActivate("ObjektMenue");
        
        // Only door and window editors are ended here; ObjektmenueAktualisieren ends them only
        // when nothing is selected, so they would otherwise stay open after the menu is gone.
        if (myTuerScript != null)
        {
            myTuerScript.fortsetzen(false);
            bToggleTuer = false;
        }
        if(myFensterScript!=null)
        {
            myFensterScript.fortsetzen(false);
            bToggleFenster = false;
        }
        myObjektMenue = null;
    }

    /// <summary>
    /// Builds the menu frame and then fills it. The fixed buttons and the camera toggle are wired
    /// only while the menu object is not yet enabled, which keeps listeners from being added twice
    /// when this runs on a menu already shown. Without an ObjektMenue object from the Inaktiv
    /// component it does nothing.
    /// </summary>
    void ObjektmenueErzeugenAufblenden()
    {        
        if (!isAngelaufen)
        {
            initialisieren();
        }
        myObjektMenue = myInactiveScript.GetObject("ObjektMenue");
        if (myObjektMenue == null)
        {
            return;
        }
        if (!myInactiveScript.isEnabled("ObjektMenue"))
        {
            myButtonMausFreigeben = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonMouseRel").gameObject.GetComponent<Button>();
            myButtonMausFreigeben.onClick.AddListener(OnButtonMouseRelPressed);
            myButtonHorizontal = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonHorizontal").gameObject.GetComponent<Button>();
            myButtonHorizontal.onClick.AddListener(OnButtonHorizontalPressed);
            myButtonVertikal = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonVertikal").gameObject.GetComponent<Button>();
            myButtonVertikal.onClick.AddListener(OnButtonVertikalPressed);
            myButtonDetails = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonDetails").gameObject.GetComponent<Button>();
            myButtonDetails.onClick.AddListener(OnButtonDetailsPressed);
            myButtonZeiger = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonZeiger").gameObject.GetComponent<Button>();
            myButtonZeiger.onClick.AddListener(OnButtonZeigerPressed);
            myInactiveScript.activate("ObjektMenue");           
            gruppeHorizontal = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeHorizontal").gameObject;
            gruppeVertikal = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeVertikal").gameObject;
            Aufblendgruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/Aufblendgruppe").gameObject;
            // Fresh list for the buttons cloned by the rebuild that follows.
            myActiveButtons = new List<Button>();

            GameObject myToggle = myObjektMenue.transform.Find("VerschiebbarerBereich/ToggleKamera").gameObject;
            myToggleKamera = myToggle.GetComponent<Toggle>();
            // The toggle's new value is not passed on; OnToggleKameraPressed reads isOn itself.
            myToggleKamera.onValueChanged.AddListener(delegate { OnToggleKameraPressed(); });

            GameObject myToggleBg = myObjektMenue.transform.Find("VerschiebbarerBereich/ToggleKamera/Background").gameObject;
            myKameraIm = myToggleBg.GetComponent<Image>();
        }
        ObjektmenueAktualisieren();      
    }

    /// <summary>
    /// Rebuilds the menu for myObjectLook in a fixed order: group checks can abort before anything
    /// changes; then all submenus and old buttons are removed; editors that no longer fit the
    /// object are ended; and only for a non-null, unlocked object a mode is chosen and its buttons
    /// are cloned from the template group into the active container. Returns early when no menu
    /// object exists.
    /// </summary>
    public void ObjektmenueAktualisieren()
    {
        if (myObjektMenue==null) return;
        // When the public field differs from the internal one, the current highlight is dropped
        // and the look object is taken from the still camera, not from the public field.
        if (myObjectLook != myObjectLookU)
        {
            selectGameObject(myObjectLook,false);
            myObjectLook = myStillstandskamera.getLookObj();
        }

        // gruppeIsKonsistent result 1 is answered with the message that the object belongs to
        // another group, 2 with the message that it belongs to no group. Either case opens a
        // confirmation box and leaves the old menu as it is.
        int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);

        if (bSperreGruppenwechsel)
        {
            myInactiveScript.MessageBox("Objekt gehört zu einer anderen Gruppe und kann daher nicht ausgewählt werden");
            bSperreGruppenwechsel = false;
            return;
        }
        else if (iGruppenCheckMode == 1)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            return;
        }
        else if (iGruppenCheckMode == 2)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            return;
        }



        // Hidden first and shown again below, once the old buttons are gone.
        if (Aufblendgruppe != null)
        {
            Aufblendgruppe.SetActive(false);
        }

        // Every submenu is closed before new buttons are built; the plate and wall closers return
        // early when their submenu is not open, so this is harmless on an empty menu.
        UntermenueAenderungsmenueLoeschen();
        UntermenueBauplatteLoeschen();
        UntermenueWandLoeschen();
        UntermenueEtageLoeschen();

        // The label is looked up once and then cached.
        if (myAuswahlTextUI == null)
        {
            myAuswahlTextUI = myObjektMenue.transform.Find("VerschiebbarerBereich/Aufblendgruppe/Rahmen2/AnzeigeAuswahl/Panel/TextAuswahlObjekt").gameObject.GetComponent<Text>();
        }

        if (myObjectLook != null)
        {
            myAuswahlTextUI.text = myObjectLook.name;
        }
        else
        {
            myAuswahlTextUI.text = "nichts";
        }

        // The lock text object is looked up on every rebuild and shown only for a locked, non-null
        // object.
        mySperrtext = myObjektMenue.transform.Find("VerschiebbarerBereich/Aufblendgruppe/Rahmen2/Sperrtext").gameObject;
        // Recomputed on every rebuild. Names match exactly or by substring as written, so for
        // example "Cube (3)" locks through Contains("Cube"), and any name containing "Kugel" or
        // "F_" locks too.
        bLockBearbeitung = false;
        if (myObjectLook != null)
        {
            if (myObjectLook.name == "Bauplatte1")
            {
                bLockBearbeitung = true;
            }
            else if (myObjectLook.name == "Willow")
            {
                bLockBearbeitung = true;
            }
            else if (myObjectLook.name.Contains("Cube"))
            {
                bLockBearbeitung = true;
            }
            else if (myObjectLook.name == "Startbahn")
            {
                bLockBearbeitung = true;
            }           
            else if (myObjectLook.name.Contains("F_"))
            {
                bLockBearbeitung = true;
            }
            else if (myObjectLook.name == "Terrain")
            {
                bLockBearbeitung = true;
            }
            else if(myObjectLook.name == "Oberflieger")
            {
                bLockBearbeitung = true;
            }
            else if (myObjectLook.name.Contains("Kugel"))
            {
                bLockBearbeitung = true;
            }


            if (bLockBearbeitung)
            {
                mySperrtext.SetActive(true);
            }
            else
            {
                mySperrtext.SetActive(false);
            }
        }
        else
        {
            mySperrtext.SetActive(false);
        }

        // Listeners are removed from the old list before it is replaced; destroying the container
        // children below removes the button objects themselves.
        if (myActiveButtons!=null)
        {
            foreach (Button b in myActiveButtons)
            {
                b.onClick.RemoveAllListeners();
            }
        }
        myActiveButtons = new List<Button>();
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child index is visited.
        for (int c = 0; c < gruppeHorizontal.transform.childCount;c++)
        {
            Destroy(gruppeHorizontal.transform.GetChild(c).gameObject);
        }
        for (int c = 0; c < gruppeVertikal.transform.childCount; c++)
        {
            Destroy(gruppeVertikal.transform.GetChild(c).gameObject);
        }
        // Hidden on every rebuild; only ActivateReset shows it again, for a cube outside a wall.
        ButtonReset = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonReset").gameObject;
        ButtonReset.SetActive(false);
        Aufblendgruppe.SetActive(true);

        // Each block below ends an editor whose object type no longer matches the look object and
        // clears its flag. Cube and wall editors end unless the object is tagged wandwuerfel.
        if (myObjectLook == null || myObjectLook.tag != "wandwuerfel")
        {
            if (myWuerfel != null)
            {
                myWuerfel.fortsetzen(false);                
            }
            bToggleWuerfel = false;

            if (myWandScript != null)
            {
                myWandScript.fortsetzen(false,myObjectLook);
            }
            bToggleUntermenueWand = false;
        }

        // Door and window editors are ended only when nothing is selected.
        if (myObjectLook == null)
        {
            if(myTuerScript!=null)
            {
                myTuerScript.fortsetzen(false);                
            }
            bToggleTuer = false;
        }

        if (myObjectLook == null )
        {
            if (myFensterScript != null)
            {
                myFensterScript.fortsetzen(false);
            }
            bToggleFenster = false;
        }


        // The house editor ends with bearbeitenAbbrechen(false) here, whereas MenuesLoeschen
        // passes true.
        if (myObjectLook == null || myObjectLook.GetComponent<Haus>() == null)
        {            
            if (myHausScript != null)
            {
                myHausScript.bearbeitenAbbrechen(false);
            }
            bToggleHaus = false;

        }

        if (myObjectLook == null || myObjectLook.GetComponent<Bombe>() == null)
        {          
            if (myBombe != null)
            {
                myBombe.fortsetzen(false);
            }
            bToggleBombe = false;
        }

        // The change submenu was already closed above; the plant and roof flags are cleared
        // unconditionally, without calling into the plant or roof scripts.
        if (myObjectLook == null || myObjectLook.GetComponent<Pflanze>() == null)
        {
            UntermenueAenderungsmenueLoeschen();
        }
        bTogglePflanze = false;

        bToggleDach = false;

        if (myObjectLook == null)
        {
            if (myGruppenScript != null)
            {
                myGruppenScript.fortsetzen(false);
            }
            bToggleGruppe = false;
        }

        bToggleSignal = false;
        if (mySignalScript!=null)
        {
            mySignalScript.MenueSignalLoeschen();
        }

        // Rail and switch menus are removed when nothing is selected or when the new object itself
        // carries a Schiene or Weiche; selecting any other kind of object leaves bToggleSchiene as
        // it was.
        if (myObjectLook == null || myObjectLook.GetComponent<RasterObjekte.Schiene>() != null)
        {
            bToggleSchiene = false;
            if (mySchieneScript != null)
            {
                mySchieneScript.MenueSchieneLoeschen();
            }
        }        
        if (myObjectLook == null || myObjectLook.GetComponent<Weiche>() != null)
        {
            bToggleSchiene = false;
            if (myWeiche != null)
            {
                myWeiche.MenueWeicheLoeschen();
            }
        }

        // The plate editor ends unless the new object is tagged Bauplatte.
        if (myObjectLook == null || myObjectLook.tag != "Bauplatte")
        {
            if (myBauplattenScript != null)
            {
                myBauplattenScript.fortsetzen(false);
            }
            bToggleUntermenueBauplatte = false;         
        }

        if (myObjectLook == null || myObjectLook.GetComponent<Kugelgenerator>()==null)
        {
            if (myKugelgenerator != null)
            {
                // The back reference is set again before fortsetzen(false), and the reference is
                // then dropped so the next press looks the generator up anew.
                myKugelgenerator.myObjectBedienung = this;
                myKugelgenerator.fortsetzen(false);
                myKugelgenerator = null;
            }
            bToggleKugelgenerator = false;
        }
        // Nothing more is built for an empty selection or a locked object, so the containers stay
        // empty.
        if (myObjectLook == null || bLockBearbeitung) return;

        myActModus = oModus.keineAuswahl;
        // First match wins: tags are tested before parent names, so a Bauplatte-tagged object
        // under "Tueren" still gets plate mode. Stair steps are recognised by a parent named
        // "Stufen", railings by "Gelaender" in the name, lamps by their tag.
        if (myObjectLook.tag == "Bauplatte" || 
            (myObjectLook.transform.parent != null && myObjectLook.transform.parent.name == "Stufen") || 
            myObjectLook.name.Contains("Gelaender") ||
            myObjectLook.tag=="Lampe")
        {          
            myActModus = oModus.Bauplatte;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeBauplatte").gameObject;
        }
        else if (myObjectLook.tag == "wandwuerfel")
        {
            myActModus = oModus.Wuerfel;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeWuerfel").gameObject;
        }
        else if (myObjectLook.tag == "Dachteil")
        {
            myActModus = oModus.Dachteil;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeDachteil").gameObject;
        }
        else if (myObjectLook.tag == "Pflanze")        {
            myActModus = oModus.Pflanze;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppePflanze").gameObject;
        }
        else if (myObjectLook.tag == "Zugteil")        {
            myLokScript = null;
            GameObject myObjectPrc = myObjectLook;
            // Searches upward for the first Lok or Wagen. The root object itself is never checked.
            // If neither is found, no mode is set and no type-specific buttons are made.
            while (myObjectPrc.transform.parent != null)
            {
                myLokScript = myObjectPrc.GetComponent<Lok>();
                if(myLokScript!=null)
                { 
                    myActModus = oModus.Lokteil;
                    myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeLokteil").gameObject;
                    break;
                }
                // Lok is tested before Wagen on each level, so an object carrying both resolves to
                // Lokteil.
                myWagenScript= myObjectPrc.GetComponent<Wagen>();
                if (myWagenScript != null)
                {
                    myActModus = oModus.Wagenteil;
                    myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeWagenteil").gameObject;
                    break;
                }
                myObjectPrc = myObjectPrc.transform.parent.gameObject;
            }
        }
        else if (myObjectLook.tag == "Schiene")     {
            myActModus = oModus.Schiene;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeSchiene").gameObject;
        }
        else if (myObjectLook.tag == "Signal"  )       {
            myActModus = oModus.Signal;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeSchiene").gameObject;
        }
        else if (myObjectLook.tag == "Kugelgenerator")
        {
            myActModus = oModus.Kugelgenerator;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeKugelgenerator").gameObject;
        }
        else if (myObjectLook.transform.parent != null && (myObjectLook.transform.parent.name == "Tueren" || myObjectLook.transform.parent.name == "Fenster"))
        {
            // Doors and windows share cube mode and its template group; the Wuerfel case tells
            // them apart by parent name.
            myActModus = oModus.Wuerfel;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeWuerfel").gameObject;
        }
        else if (myObjectLook.transform.name.Contains("Bombe") || myObjectLook.GetComponent <Bombe>()!=null)
        {
            myActModus = oModus.Bombe;
            myActGruppe = myObjektMenue.transform.Find("VerschiebbarerBereich/GruppeBombe").gameObject;
        }

        GameObject myMenueUnterlage= null;
        if (bMenueVertikal)
        {
            myMenueUnterlage = gruppeVertikal;
        }
        else
        {
            myMenueUnterlage = gruppeHorizontal;
        }


        // Each case clones template buttons by name from myActGruppe, renames the copy to drop the
        // "(Clone)" suffix Instantiate adds, appends it as the container's last child, records it
        // in myActiveButtons and wires its handler.
        if (myActModus != oModus.keineAuswahl)
        {
            Button[] myButtons = myActGruppe.GetComponentsInChildren<Button>(true);
            switch (myActModus)
            {
                case oModus.Bauplatte:

                    // Cleared first: stair and railing objects leave it null, which sends them to
                    // the container branch below.
                    myBauplattenScript = null;
                    if (myObjectLook.transform.parent != null && myObjectLook.transform.parent.name == "Stufen")
                    {
                        myButtonTreppenstufeG= Instantiate(myActGruppe.transform.Find("ButtonTreppenstufe").gameObject);
                        myButtonTreppenstufeG.name = "ButtonTreppenstufe";
                        myButtonTreppenstufe = myButtonTreppenstufeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonTreppenstufe);
                        myButtonTreppenstufeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonTreppenstufe.onClick.AddListener(OnButtonTreppenstufePressed);

                        myButtonTreppeG = Instantiate(myActGruppe.transform.Find("ButtonTreppe").gameObject);
                        myButtonTreppeG.name = "ButtonTreppe";
                        myButtonTreppe = myButtonTreppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonTreppe);
                        myButtonTreppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonTreppe.onClick.AddListener(OnButtonTreppePressed);
                        
                        // Stair steps read the Container from their fifth ancestor, so a step must
                        // sit at least five levels deep.
                        myContainerScript = myObjectLook.transform.parent.parent.parent.parent.parent.gameObject.GetComponent<Container>();
                    }
                    else if (myObjectLook.name.Contains("Gelaender"))
                    {
                        myButtonGelaenderG= Instantiate(myActGruppe.transform.Find("ButtonGelaender").gameObject);
                        myButtonGelaenderG.name= "ButtonGelaender";
                        myButtonGelaender = myButtonGelaenderG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGelaender);
                        myButtonGelaenderG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGelaender.onClick.AddListener(OnButtonGelaenderPressed);

                        // Railings read the Container from their sixth ancestor.
                        myContainerScript = myObjectLook.transform.parent.parent.parent.parent.parent.parent.gameObject.GetComponent<Container>();

                    }
                    else if (myObjectLook.tag == "Lampe")
                    {
                        myButtonLampeG = Instantiate(myActGruppe.transform.Find("ButtonLampe").gameObject);
                        myButtonLampeG.name="ButtonLampe";
                        myButtonLampe = myButtonLampeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonLampe);
                        myButtonLampeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonLampe.onClick.AddListener(OnButtonLampePressed);

                        myButtonEventsteuerungG = Instantiate(myActGruppe.transform.Find("ButtonEventsteuerung").gameObject);
                        myButtonEventsteuerungG.name="ButtonEventsteuerung";
                        myButtonEventsteuerung = myButtonEventsteuerungG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonEventsteuerung);
                        myButtonEventsteuerungG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonEventsteuerung.onClick.AddListener(OnButtonEventsteuerungPressed);

                        myButtonBauplatteG = Instantiate(myActGruppe.transform.Find("ButtonBauplatte").gameObject);
                        myButtonBauplatteG.name="ButtonBauplatte";
                        myButtonBauplatte = myButtonBauplatteG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonBauplatte);
                        myButtonBauplatteG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonBauplatte.onClick.AddListener(OnButtonBauplattePressed);
                        // A lamp's Bauplatte sits on its third ancestor and, when that plate is in
                        // a container, the Container on the fourth.
                        myBauplattenScript = myObjectLook.transform.parent.parent.parent.gameObject.GetComponent<Bauplatte>();
                        if (myBauplattenScript.isInContainer)
                        {
                            myContainerScript = myObjectLook.transform.parent.parent.parent.parent.gameObject.GetComponent<Container>();
                        }
                    }
                    else
                    {
                         myButtonBauplatteG = Instantiate(myActGruppe.transform.Find("ButtonBauplatte").gameObject);
                        myButtonBauplatteG.name="ButtonBauplatte";
                        myButtonBauplatte = myButtonBauplatteG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonBauplatte);
                        myButtonBauplatteG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonBauplatte.onClick.AddListener(OnButtonBauplattePressed);
                        // For a plain plate the Bauplatte is on the object itself and its
                        // Container on the direct parent.
                        myBauplattenScript = myObjectLook.GetComponent<Bauplatte>();
                        if (myBauplattenScript != null && myBauplattenScript.isInContainer)
                        {
                            myContainerScript = myObjectLook.transform.parent.gameObject.GetComponent<Container>();
                        }
                    }
                    // Plates outside containers get house buttons only when in a house. Everything
                    // else, including stairs and railings whose script stays null, gets the
                    // container button.
                    if (myBauplattenScript != null && (!myBauplattenScript.isInContainer))
                    {
                        if (myBauplattenScript.isInHaus)
                        {
                            myButtonEtageG = Instantiate(myActGruppe.transform.Find("ButtonEtage").gameObject);
                            myButtonEtageG.name="ButtonEtage";
                            myButtonEtage = myButtonEtageG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonEtage);
                            myButtonEtageG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonEtage.onClick.AddListener(OnButtonEtagePressed);

                            myButtonHausG = Instantiate(myActGruppe.transform.Find("ButtonHaus").gameObject);
                            myButtonHausG.name="ButtonHaus";
                            myButtonHaus = myButtonHausG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonHaus);
                            myButtonHausG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonHaus.onClick.AddListener(OnButtonHausPressed);
                        }
                        if (isInGruppe())
                        {
                            myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                            myButtonGruppeG.name="ButtonGruppe";
                            myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonGruppe);
                            myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                        }
                    }
                    else
                    {
                        myButtonContainerG = Instantiate(myActGruppe.transform.Find("ButtonContainer").gameObject);
                        myButtonContainerG.name="ButtonContainer";
                        myButtonContainer = myButtonContainerG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonContainer);
                        myButtonContainerG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonContainer.onClick.AddListener(OnButtonContainerPressed);

                        // && binds tighter than ||, so this holds either when the Container's
                        // parent name contains "Decke" or when the plate is a base plate.
                        if (myContainerScript != null &&
                            myContainerScript.transform.parent != null &&
                            myContainerScript.transform.parent.name.Contains("Decke") ||
                            (myBauplattenScript != null && myBauplattenScript.isBasis))
                        {
                            myButtonEtageG = Instantiate(myActGruppe.transform.Find("ButtonEtage").gameObject);
                            myButtonEtageG.name="ButtonEtage";
                            myButtonEtage = myButtonEtageG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonEtage);
                            myButtonEtageG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonEtage.onClick.AddListener(OnButtonEtagePressed);

                            myButtonHausG = Instantiate(myActGruppe.transform.Find("ButtonHaus").gameObject);
                            myButtonHausG.name="ButtonHaus";
                            myButtonHaus = myButtonHausG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonHaus);
                            myButtonHausG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonHaus.onClick.AddListener(OnButtonHausPressed);
                        }
                        if (isInGruppe())
                        {
                            myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                            myButtonGruppeG.name="ButtonGruppe";
                            myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonGruppe);
                            myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                        }
                    }                    
                    break;
                case oModus.Wuerfel:                    
                    // Reset so that only the branches below that find a wall add the wall button.
                    myWandScript = null;
                    // Needs a parent: its name picks window, door or plain cube, and in each wall
                    // case the Wand is read from the grandparent.
                    if (myObjectLook.transform.parent.name == "Fenster")
                    {
                        myButtonFensterG = Instantiate(myActGruppe.transform.Find("ButtonFenster").gameObject);
                        myButtonFensterG.name="ButtonFenster";
                        myButtonFenster = myButtonFensterG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonFenster);
                        myButtonFensterG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonFenster.onClick.AddListener(OnButtonFensterPressed);

                        myWandScript = myObjectLook.transform.parent.parent.gameObject.GetComponent<Wand>();
                    }
                    else if(myObjectLook.transform.parent.name == "Tueren")
                    {
                        myButtonTuerG = Instantiate(myActGruppe.transform.Find("ButtonTuer").gameObject);
                        myButtonTuerG.name="ButtonTuer";
                        myButtonTuer = myButtonTuerG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonTuer);
                        myButtonTuerG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonTuer.onClick.AddListener(OnButtonTuerPressed);

                        myWandScript = myObjectLook.transform.parent.parent.gameObject.GetComponent<Wand>();
                    }
                    else
                    {
                        myButtonWuerfelG = Instantiate(myActGruppe.transform.Find("ButtonWuerfel").gameObject);
                        myButtonWuerfelG.name="ButtonWuerfel";
                        myButtonWuerfel = myButtonWuerfelG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonWuerfel);
                        myButtonWuerfelG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonWuerfel.onClick.AddListener(OnButtonWuerfelPressed);
                        if (myObjectLook.transform.parent.name.Contains("Wand"))
                        {
                            myWandScript = myObjectLook.transform.parent.parent.gameObject.GetComponent<Wand>();
                        }
                        else
                        {
                            // A cube whose parent name lacks "Wand" gets the reset button.
                            ActivateReset(oModus.Wuerfel);
                        }
                    }
                    if (myWandScript != null) 
                    {
                        myButtonWandG = Instantiate(myActGruppe.transform.Find("ButtonWand").gameObject);
                        myButtonWandG.name="ButtonWand";
                        myButtonWand = myButtonWandG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonWand);
                        myButtonWandG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonWand.onClick.AddListener(OnButtonWandPressed);
                        // Etage and Haus buttons appear only when the wall's grandparent name
                        // contains "Etage".
                        if(myWandScript.transform.parent.parent != null && myWandScript.transform.parent.parent.name.Contains("Etage"))
                        {
                            myButtonEtageG = Instantiate(myActGruppe.transform.Find("ButtonEtage").gameObject);
                            myButtonEtageG.name="ButtonEtage";
                            myButtonEtage = myButtonEtageG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonEtage);
                            myButtonEtageG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonEtage.onClick.AddListener(OnButtonEtagePressed);

                            myButtonHausG = Instantiate(myActGruppe.transform.Find("ButtonHaus").gameObject);
                            myButtonHausG.name="ButtonHaus";
                            myButtonHaus = myButtonHausG.GetComponent<Button>();
                            myActiveButtons.Add(myButtonHaus);
                            myButtonHausG.transform.SetParent(myMenueUnterlage.transform);
                            myButtonHaus.onClick.AddListener(OnButtonHausPressed);
                        }
                    }
                    // Every mode except Bombe adds the group button whenever some ancestor's name
                    // contains "Gruppe".
                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                // Roof parts always get Etage and Haus buttons; no check is made here that a house
                // exists.
                case oModus.Dachteil:                   
                    myButtonDachteilG = Instantiate(myActGruppe.transform.Find("ButtonDachteil").gameObject);
                    myButtonDachteilG.name="ButtonDachteil";
                    myButtonDachteil = myButtonDachteilG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonDachteil);
                    myButtonDachteilG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonDachteil.onClick.AddListener(OnButtonDachteilPressed);

                    myButtonDachG = Instantiate(myActGruppe.transform.Find("ButtonDach").gameObject);
                    myButtonDachG.name="ButtonDach";
                    myButtonDach = myButtonDachG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonDach);
                    myButtonDachG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonDach.onClick.AddListener(OnButtonDachPressed);

                    myButtonEtageG = Instantiate(myActGruppe.transform.Find("ButtonEtage").gameObject);
                    myButtonEtageG.name="ButtonEtage";
                    myButtonEtage = myButtonEtageG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonEtage);
                    myButtonEtageG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonEtage.onClick.AddListener(OnButtonEtagePressed);

                    myButtonHausG = Instantiate(myActGruppe.transform.Find("ButtonHaus").gameObject);
                    myButtonHausG.name="ButtonHaus";
                    myButtonHaus = myButtonHausG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonHaus);
                    myButtonHausG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonHaus.onClick.AddListener(OnButtonHausPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }                    
                    break;
                case oModus.Pflanze:                   
                    myButtonPflanzeG = Instantiate(myActGruppe.transform.Find("ButtonPflanze").gameObject);
                    myButtonPflanzeG.name="ButtonPflanze";
                    myButtonPflanze = myButtonPflanzeG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonPflanze);
                    myButtonPflanzeG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonPflanze.onClick.AddListener(OnButtonPflanzePressed);
                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                // Locomotive and wagon parts share the Zug and Schienensystem buttons; only their
                // first two buttons differ.
                case oModus.Lokteil:                 
                    myButtonLokteilG = Instantiate(myActGruppe.transform.Find("ButtonLokteil").gameObject);
                    myButtonLokteilG.name="ButtonLokteil";
                    myButtonLokteil = myButtonLokteilG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonLokteil);
                    myButtonLokteilG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonLokteil.onClick.AddListener(OnButtonLokteilPressed);

                    myButtonLokG = Instantiate(myActGruppe.transform.Find("ButtonLok").gameObject);
                    myButtonLokG.name="ButtonLok";
                    myButtonLok = myButtonLokG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonLok);
                    myButtonLokG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonLok.onClick.AddListener(OnButtonLokPressed);

                    myButtonZugG = Instantiate(myActGruppe.transform.Find("ButtonZug").gameObject);
                    myButtonZugG.name="ButtonZug";
                    myButtonZug = myButtonZugG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonZug);
                    myButtonZugG.transform.SetParent(myMenueUnterlage.transform);                   
                    myButtonZug.onClick.AddListener(OnButtonZugPressed);

                    myButtonSchienensystemG = Instantiate(myActGruppe.transform.Find("ButtonSchienensystem").gameObject);
                    myButtonSchienensystemG.name="ButtonSchienensystem";
                    myButtonSchienensystem = myButtonSchienensystemG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchienensystem);
                    myButtonSchienensystemG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchienensystem.onClick.AddListener(OnButtonSchienensystemPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                case oModus.Wagenteil:                    
                    myButtonWagenteilG = Instantiate(myActGruppe.transform.Find("ButtonWagenteil").gameObject);
                    myButtonWagenteilG.name="ButtonWagenteil";
                    myButtonWagenteil = myButtonWagenteilG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonWagenteil);
                    myButtonWagenteilG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonWagenteil.onClick.AddListener(OnButtonWagenteilPressed);

                    myButtonWagenG = Instantiate(myActGruppe.transform.Find("ButtonWagen").gameObject);
                    myButtonWagenG.name="ButtonWagen";
                    myButtonWagen = myButtonWagenG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonWagen);
                    myButtonWagenG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonWagen.onClick.AddListener(OnButtonWagenPressed);

                    myButtonZugG = Instantiate(myActGruppe.transform.Find("ButtonZug").gameObject);
                    myButtonZugG.name= "ButtonZug";
                    myButtonZug = myButtonZugG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonZug);
                    myButtonZugG.transform.SetParent(myMenueUnterlage.transform);                    
                    myButtonZug.onClick.AddListener(OnButtonZugPressed);

                    myButtonSchienensystemG = Instantiate(myActGruppe.transform.Find("ButtonSchienensystem").gameObject);
                    myButtonSchienensystemG.name="ButtonSchienensystem";
                    myButtonSchienensystem = myButtonSchienensystemG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchienensystem);
                    myButtonSchienensystemG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchienensystem.onClick.AddListener(OnButtonSchienensystemPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                case oModus.Schiene:                    
                    myButtonSchieneG = Instantiate(myActGruppe.transform.Find("ButtonSchiene").gameObject);
                    myButtonSchieneG.name="ButtonSchiene";
                    myButtonSchiene = myButtonSchieneG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchiene);
                    myButtonSchieneG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchiene.onClick.AddListener(OnButtonSchienePressed);

                    myButtonSchienensystemG = Instantiate(myActGruppe.transform.Find("ButtonSchienensystem").gameObject);
                    myButtonSchienensystemG.name="ButtonSchienensystem";
                    myButtonSchienensystem = myButtonSchienensystemG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchienensystem);
                    myButtonSchienensystemG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchienensystem.onClick.AddListener(OnButtonSchienensystemPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;

                // Signals use the rail template group and also get a Schiene button, so the
                // signal's rail can be edited from the same menu.
                case oModus.Signal:
                    myButtonSignalG = Instantiate(myActGruppe.transform.Find("ButtonSignal").gameObject);
                    myButtonSignalG.name="ButtonSignal";
                    myButtonSignal = myButtonSignalG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSignal);
                    myButtonSignalG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSignal.onClick.AddListener(OnButtonSignalPressed);

                    myButtonSchieneG = Instantiate(myActGruppe.transform.Find("ButtonSchiene").gameObject);
                    myButtonSchieneG.name="ButtonSchiene";
                    myButtonSchiene = myButtonSchieneG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchiene);
                    myButtonSchieneG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchiene.onClick.AddListener(OnButtonSchienePressed);

                    myButtonSchienensystemG = Instantiate(myActGruppe.transform.Find("ButtonSchienensystem").gameObject);
                    myButtonSchienensystemG.name="ButtonSchienensystem";
                    myButtonSchienensystem = myButtonSchienensystemG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonSchienensystem);
                    myButtonSchienensystemG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonSchienensystem.onClick.AddListener(OnButtonSchienensystemPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                // Generators get their own Eventsteuerung copy from GruppeKugelgenerator; the same
                // handler serves lamps and bombs.
                case oModus.Kugelgenerator:
                    myButtonKugelgeneratorG = Instantiate(myActGruppe.transform.Find("ButtonKugelgenerator").gameObject);
                    myButtonKugelgeneratorG.name="ButtonKugelgenerator";
                    myButtonKugelgenerator = myButtonKugelgeneratorG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonKugelgenerator);
                    myButtonKugelgeneratorG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonKugelgenerator.onClick.AddListener(OnButtonKugelgeneratorPressed);

                    myButtonKugelgeneratorenG = Instantiate(myActGruppe.transform.Find("ButtonKugelgeneratoren").gameObject);
                    myButtonKugelgeneratorenG.name="ButtonKugelgeneratoren";
                    myButtonKugelgeneratoren = myButtonKugelgeneratorenG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonKugelgeneratoren);
                    myButtonKugelgeneratorenG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonKugelgeneratoren.onClick.AddListener(OnButtonKugelgeneratorenPressed);

                    myButtonEventsteuerungG = Instantiate(myActGruppe.transform.Find("ButtonEventsteuerung").gameObject);
                    myButtonEventsteuerungG.name="ButtonEventsteuerung";
                    myButtonEventsteuerung = myButtonEventsteuerungG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonEventsteuerung);
                    myButtonEventsteuerungG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonEventsteuerung.onClick.AddListener(OnButtonEventsteuerungPressed);

                    if (isInGruppe())
                    {
                        myButtonGruppeG = Instantiate(myActGruppe.transform.Find("ButtonGruppe").gameObject);
                        myButtonGruppeG.name="ButtonGruppe";
                        myButtonGruppe = myButtonGruppeG.GetComponent<Button>();
                        myActiveButtons.Add(myButtonGruppe);
                        myButtonGruppeG.transform.SetParent(myMenueUnterlage.transform);
                        myButtonGruppe.onClick.AddListener(OnButtonGruppePressed);
                    }
                    break;
                // The template is named ButtonBombeAendern but the copy is renamed ButtonBombe;
                // bombs get no group button.
                case oModus.Bombe:
                    myButtonBombeG = Instantiate(myActGruppe.transform.Find("ButtonBombeAendern").gameObject);
                    myButtonBombeG.name = "ButtonBombe";
                    myButtonBombe = myButtonBombeG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonBombe);
                    myButtonBombeG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonBombe.onClick.AddListener(OnButtonBombePressed);

                    myButtonEventsteuerungG = Instantiate(myActGruppe.transform.Find("ButtonEventsteuerung").gameObject);
                    myButtonEventsteuerungG.name="ButtonEventsteuerung";
                    myButtonEventsteuerung = myButtonEventsteuerungG.GetComponent<Button>();
                    myActiveButtons.Add(myButtonEventsteuerung);
                    myButtonEventsteuerungG.transform.SetParent(myMenueUnterlage.transform);
                    myButtonEventsteuerung.onClick.AddListener(OnButtonEventsteuerungPressed);
                    break;
            }
        }
    }
    
    bool isInGruppe()
    {
        return isInGruppeProcessLevel(myObjectLook);
    }

    /// <summary>
    /// Walks up the parent chain and answers true at the first parent whose name contains "Gruppe";
    /// the object's own name is not tested. It stops with false at the root or at a parent named
    /// exactly "InstObjekte". Example: a cube under "Wand1" under "Gruppe2" under "InstObjekte"
    /// returns true on the second step.
    /// </summary>
    bool isInGruppeProcessLevel(GameObject myObjectAct)
    {
        if (myObjectAct.transform.parent == null) return false;

        if (myObjectAct.transform.parent.name.Contains("Gruppe")) return true;
        if (myObjectAct.transform.parent.name != "InstObjekte")
        {
            return isInGruppeProcessLevel(myObjectAct.transform.parent.gameObject);
        }
        else
        {
            return false;
        }
    }

    GameObject getGruppe()
    {
        return getGruppeLevel(myObjectLook);
    }

    /// <summary>
    /// Same walk as isInGruppeProcessLevel but returns the matching parent, or null wherever that
    /// method returns false.
    /// </summary>
    GameObject getGruppeLevel(GameObject myObjectAct)
    {
        if (myObjectAct.transform.parent == null) return null;

        if (myObjectAct.transform.parent.name.Contains("Gruppe")) return myObjectAct.transform.parent.gameObject;
        if (myObjectAct.transform.parent.name != "InstObjekte")
        {
            return getGruppeLevel(myObjectAct.transform.parent.gameObject);
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Stores the mode for OnButtonResetPressed and shows the reset button. Listeners are removed
    /// before adding, so repeated rebuilds leave exactly one handler.
    /// </summary>
    void ActivateReset(oModus myMod)
    {
        myModeUebergeben = myMod;
        myButtonReset = myObjektMenue.transform.Find("VerschiebbarerBereich/ButtonReset").gameObject.GetComponent<Button>();
        myButtonReset.gameObject.SetActive(true);
        myButtonReset.onClick.RemoveAllListeners();
        myButtonReset.onClick.AddListener(OnButtonResetPressed);

    }

    public void OnValueTransparentChanged(bool bOn)
    {
    }

    /// <summary>
    /// Listener entry point; passes false so the mouse is released.
    /// </summary>
    public void OnButtonMouseRelPressed()
    {
        OnButtonMouseRelPressed(false);
    }
    /// <summary>
    /// Tears the menu down, ends the cube editor and drops the highlight, then, unless mausSperre
    /// is true, releases the mouse through the still camera, initialising it on demand first.
    /// </summary>
    public void OnButtonMouseRelPressed(bool mausSperre)
    {
        this.bMouseRel = true;
        ObjektmenueLoeschen();
        // Since none is not wuerfel, an open cube editor is always ended here.
        MenuesLoeschenTeilweise( myMenue.none);
        selectGameObject(myObjectLook,false);
        if(myStillstandskamera==null)        {
            initialisieren();
        }
        if (!mausSperre)
        {
            myStillstandskamera.ReleaseMouse();
        }
    }
    /// <summary>
    /// Rebuilds so the buttons are cloned into the horizontal container.
    /// </summary>
    void OnButtonHorizontalPressed()
    {
        bMenueVertikal = false;
        ObjektmenueAktualisieren();
    }
    void OnButtonVertikalPressed()
    {
        bMenueVertikal =true;
        ObjektmenueAktualisieren();
    }

    /// <summary>
    /// Fetches the Flusssteuerung from the Inaktiv object on each press and alternates between
    /// SetDetails and ResetDetails; does nothing before initialisation.
    /// </summary>
    public void OnButtonDetailsPressed()
    {
        if (myInactiveScript == null)
        {
            return;
        }
        myFlusssteuerung = myInactiveScript.transform.GetComponent<Flusssteuerung>();
        if (!bDetails)
        {
            myFlusssteuerung.SetDetails();
            bDetails = true;
        }
        else
        {
            myFlusssteuerung.ResetDetails();
            bDetails = false;
        }
    }

       void OnButtonZeigerPressed()
    {
        myStillstandskamera.OnButtonZielAnklickenPressed();
    }

    /// <summary>
    /// Toggle off starts the Haftkamera and turns the image red; toggle on returns from it. With
    /// nothing selected or a name from the list below, the toggle is forced back on and nothing
    /// else happens. The list matches the lock list in ObjektmenueAktualisieren except that "Kugel"
    /// names are allowed here.
    /// </summary>
    void OnToggleKameraPressed()
    {
        
        if (myInactiveScript == null) return;
        Haftkamera myFaktiv = null;

        bool booObjektTest = false;
        if(myObjectLook==null)
        {
            booObjektTest = true;
        }
        if (myObjectLook != null)
        {
            if (myObjectLook.name == "Bauplatte1")
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name == "Willow")
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name.Contains("Cube"))
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name == "Startbahn")
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name.Contains("F_"))
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name == "Terrain")
            {
                booObjektTest = true; 
            }
            else if (myObjectLook.name == "Oberflieger")
            {
                booObjektTest = true; 
            }
        }
        if (booObjektTest)
        {
            myKameraIm.color = Color.white;
            // Assigning isOn raises onValueChanged again when the value changes; that nested call
            // lands in this branch with isOn already true and returns.
            myToggleKamera.isOn = true;
            return;
        }

        if (!myToggleKamera.isOn)
        {
            myInactiveScript.activateCam("Haftkamera");
            myFaktiv= myInactiveScript.getCam("Haftkamera").gameObject.GetComponent<Haftkamera>();
            // Stored in the field and handed to the Haftkamera so it can call
            // RuecksprungHaftkamera.
            myRuecksprungHaftkamera = RuecksprungHaftkamera;
            myFaktiv.MenueHaftkameraStarten(myRuecksprungHaftkamera);
            myKameraIm.color = Color.red;
        } else
        {
            // Rücksprung
            RuecksprungHaftkamera();
            // isOn is already true in this branch, so this assignment raises no further event.
            myKameraIm.color = Color.white;
            myToggleKamera.isOn = true;
        }
    }

    /// <summary>
    /// Returns from the Haftkamera: removes its menu, deactivates it, reactivates the still camera
    /// and re-enables its controls, then resets the toggle image. Public so the Haftkamera can
    /// reach it through the delegate.
    /// </summary>
    public void RuecksprungHaftkamera()
    {
        Haftkamera myFaktiv = myInactiveScript.getCam("Haftkamera").gameObject.GetComponent<Haftkamera>();
        myFaktiv.MenueHaftkameraLoeschen();
        myInactiveScript.deActivate("Haftkamera");
        myInactiveScript.activateCam("Stillstandskamera");
        myStillstandskamera.FreigabeBedienung();
        myKameraIm.color=Color.white;
    }

    /// <summary>
    /// The stair, railing, container, roof part, locomotive, wagon, train and generator-list
    /// buttons only close other editors and show a message box.
    /// </summary>
    void OnButtonTreppenstufePressed()
    {
        MenuesLoeschen(myMenue.treppenstufe);
        myInactiveScript.MessageBox("HalloTreppenstufe!");
    }
    void OnButtonTreppePressed()
    {
        MenuesLoeschen(myMenue.treppe);
        myInactiveScript.MessageBox("HalloTreppe!");
    }
    void OnButtonGelaenderPressed()
    {
        MenuesLoeschen(myMenue.gelaender);
        myInactiveScript.MessageBox("HalloGeländer!");
    }
    /// <summary>
    /// The Lampe sits on the grandparent of the clicked part. Other editors are closed before the
    /// group check, so they stay closed even when the check stops the press.
    /// </summary>
    void OnButtonLampePressed()
    {
        MenuesLoeschen(myMenue.lampe);
        myLampe = myObjectLook.transform.parent.parent.gameObject.GetComponent<Lampe>();
        if (myLampe != null)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            UntermenueBauplatteLoeschen();
            myLampe.myObjectBedienung = this;
            myLampe.batch = false;
            myLampe.myButtonLampeObjektG = myButtonLampeG;
            myLampe.fortsetzen();
            // The lamp object itself, not the clicked part, is highlighted.
            selectGameObject(myLampe.gameObject,true);
            return;
        }
        // Reached only when the grandparent carries no Lampe.
        myInactiveScript.MessageBox("HalloLampe! Kein Startpunkt gefunden.");
    }

    /// <summary>
    /// The public reset methods clear one flag or reference without calling into the editor.
    /// </summary>
    public void resetLampe()
    {
        myLampe = null;
    }

    public void resetSchiene()
    {
        bToggleSchiene = false;
    }

    public void resetSignal()
    {
        bToggleSignal = false; 
    }
    public void resetBombe()
    {
        bToggleBombe = false;
    }


    /// <summary>
    /// Ends every open editor and submenu except the one named by myMen, then lets the still camera
    /// close its own menus. Editors are touched only when their flag or reference marks them open.
    /// Example: MenuesLoeschen(myMenue.dach) leaves the roof editor alone but ends an open cube
    /// editor and closes the plate, wall, change and floor submenus.
    /// </summary>
    public void MenuesLoeschen(myMenue myMen)
    {
        if(bToggleHaus&&myMen!=myMenue.haus)
        {
            myHausScript.bearbeitenAbbrechen(true);
            bToggleHaus = false;
        }
        if(bToggleGruppe&&myMen!=myMenue.gruppe)
        {
            myGruppenScript.GruppenmenueLoeschen();
            bToggleGruppe = false;
        }
        // The lamp has no flag: a non-null myLampe counts as open, and the reference is kept after
        // its menu is removed.
        if(myLampe!=null&&myMen!=myMenue.lampe)
        {
            myLampe.MenueLampeLoeschen();
        }
        if(bToggleWuerfel&&myMen!=myMenue.wuerfel)
        {
            myWuerfel.fortsetzen(false);
            bToggleWuerfel = false;
        }
        if(bToggleTuer&&myMen!=myMenue.tuer)
        {
            myTuerScript.fortsetzen(false);
            bToggleTuer = false;
        }
        if (bToggleFenster && myMen != myMenue.fenster)
        {
            myFensterScript.fortsetzen(false);
            bToggleFenster = false;
        }
        if(bToggleKugelgenerator&&myMen!=myMenue.kugelgenerator)
        {
            myKugelgenerator.fortsetzen(false);
            bToggleKugelgenerator = false;
        }
        if(bToggleDach&&myMen!=myMenue.dach)
        {
            myDach.fortsetzen(false);
            bToggleDach = false;
        }
        if(bToggleSignal&&myMen!=myMenue.signal)
        {
            mySignalScript.MenueSignalLoeschen();
            bToggleSignal = false;
        }
        // Submenus close unless named; the plate and wall closers return early when nothing is
        // open.
        if (myMen != myMenue.bauplatte)
        {
            UntermenueBauplatteLoeschen();
        }
        if (myMen != myMenue.wand)
        {
            UntermenueWandLoeschen();
        }
        if(myMen!=myMenue.aenderung)
        {
            UntermenueAenderungsmenueLoeschen();
        }
        if(myMen!=myMenue.etage)
        {
            UntermenueEtageLoeschen();
        }
        myStillstandskamera.MenuesLoeschen();
    }
   
    /// <summary>
    /// Reduced form of MenuesLoeschen that ends only the cube editor.
    /// </summary>
    public void MenuesLoeschenTeilweise(myMenue myMen)
    {     
        if (bToggleWuerfel && myMen != myMenue.wuerfel)
        {
            myWuerfel.fortsetzen(false);
            bToggleWuerfel = false;
        }
    }

    /// <summary>
    /// Toggles the plate raster submenu. The group check runs before other editors are closed, so a
    /// stopped press changes nothing; the second press closes the submenu, whose closer also clears
    /// the flag.
    /// </summary>
    void OnButtonBauplattePressed()
    {
        
        if (!bToggleUntermenueBauplatte)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            MenuesLoeschen(myMenue.bauplatte);
            UntermenueBauplatteAufblenden();
            bToggleUntermenueBauplatte = true;
            selectGameObject(myObjectLook,true);
        } else
        {
            UntermenueBauplatteLoeschen();
        }
    }
    void OnButtonContainerPressed()
    {
        MenuesLoeschen(myMenue.container);
        myInactiveScript.MessageBox("HalloContainer!");
    }
    /// <summary>
    /// Closes other editors first; MenuesLoeschen(etage) leaves the floor submenu alone, so the
    /// toggle below still sees its state. The flag is set even when UntermenueEtageAufblenden finds
    /// no Etage and returns early.
    /// </summary>
    void OnButtonEtagePressed()
    {
        MenuesLoeschen(myMenue.etage);
        if (!bToggleUntermenueEtage)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            UntermenueEtageAufblenden();
            bToggleUntermenueEtage = true;
            
        }
        else
        {
            UntermenueEtageLoeschen();
            bToggleUntermenueEtage = false;
        }
    }

    /// <summary>
    /// Opens or ends the house editor on the nearest ancestor carrying Haus or Pflanze; if that
    /// object has no Haus the press does nothing. The house script receives this instance and the
    /// Haus button before starting or cancelling.
    /// </summary>
    void OnButtonHausPressed()
    {
        MenuesLoeschen(myMenue.haus);

        int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
        if (iGruppenCheckMode == 1)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            return;
        }
        else if (iGruppenCheckMode ==2)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            return;
        }

        GameObject myGameObject = getObjectSel(myObjectLook);
        if (myGameObject == null || myGameObject.GetComponent<Haus>() == null) return;
        myHausScript = myGameObject.GetComponent<Haus>();
        
        myHausScript.myObjektBedienung = this;
        myHausScript.myHausButton= myButtonHaus.gameObject;

        if (!bToggleHaus)
        {
            myHausScript.bearbeitenStarten();            
            bToggleHaus = true;
            // The house root is highlighted only when the editor starts.
            selectGameObject(myHausScript.gameObject,true);
        } else
        {
            myHausScript.bearbeitenAbbrechen(true);      
            bToggleHaus = false;
        }
    }

    /// <summary>
    /// Window toggle: the Fenster must be on the clicked object itself. Closing calls
    /// fortsetzen(false) only when a window script was stored.
    /// </summary>
    void OnButtonFensterPressed()
    {

        if(!bToggleFenster)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            MenuesLoeschen(myMenue.fenster);
            myFensterScript = myObjectLook.GetComponent<Fenster>();
            myFensterScript.myObjektBedienung = this;            
            myFensterScript.myButtonMenueObjektG = myButtonFenster.gameObject;
            myFensterScript.fortsetzen(true);            
            bToggleFenster = true;
            selectGameObject(myFensterScript.gameObject,true);
        }
        else
        {
            if(myFensterScript!=null)
            {
                myFensterScript.fortsetzen(false);
            }
            bToggleFenster = false;
        }
    }

      /// <summary>
      /// Door toggle, same pattern as the window: group check, close others, start the Tuer on the
      /// clicked object and highlight it.
      /// </summary>
      void OnButtonTuerPressed()
    {

        if(!bToggleTuer)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            MenuesLoeschen(myMenue.tuer);
            myTuerScript = myObjectLook.GetComponent<Tuer>();
            myTuerScript.myObjektBedienung = this;            
            myTuerScript.myButtonMenueObjektG = myButtonTuer.gameObject;
            myTuerScript.fortsetzen(true);            
            bToggleTuer = true;
            selectGameObject(myTuerScript.gameObject,true);
        }
        else
        {
            if(myTuerScript!=null)
            {
                myTuerScript.fortsetzen(false);            
            }
            bToggleTuer = false;
        }
    }
    /// <summary>
    /// Cube toggle. Other editors are closed before the group check and the flag test; because
    /// MenuesLoeschen(wuerfel) skips the cube editor, the flag still holds its true state.
    /// </summary>
    void OnButtonWuerfelPressed()
    {
        MenuesLoeschen(myMenue.wuerfel);
        if(!bToggleWuerfel)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            myWuerfel = myObjectLook.GetComponent<Wuerfel2>();
            myWuerfel.myObjektBedienung = this;            
            myWuerfel.myButtonWuerfelObjektG = myButtonWuerfelG;
            myWuerfel.fortsetzen(true);
            bToggleWuerfel = true;
            selectGameObject(myWuerfel.gameObject,true);
        }
        else
        {
            myWuerfel.fortsetzen(false);
            bToggleWuerfel = false;
        }        
    }

    /// <summary>
    /// Toggles the wall raster submenu; UntermenueWandLoeschen clears the flag, so the next press
    /// opens it again.
    /// </summary>
    void OnButtonWandPressed()
    {
        MenuesLoeschen(myMenue.wand);
        if(!bToggleUntermenueWand)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }


            UntermenueWandAufblenden();            
            bToggleUntermenueWand = true;
            
        }
        else
        {
            UntermenueWandLoeschen();
        }
    }
    void OnButtonDachteilPressed()
    {
        MenuesLoeschen(myMenue.dachteil);
        myInactiveScript.MessageBox("HalloDachteil!");
    }
    /// <summary>
    /// Roof toggle. The look object is highlighted before the search, so it stays highlighted even
    /// when no Dach is found.
    /// </summary>
    void OnButtonDachPressed()
    {
        MenuesLoeschen(myMenue.dach);
        if (!bToggleDach)
        {
            selectGameObject(myObjectLook,true);

            // Without a Dach on the object, the loop climbs at most 100 levels: each step moves to
            // the parent, then reads Dach from that parent's parent, so the direct parent is never
            // tested. Example: tile T under row R under roof D; step one moves to R and finds D.
            // Reaching the root or a parent named "InstObjekte" returns without opening anything.
            myDach = myObjectLook.GetComponent<Dach>();
            if (myDach == null)
            {
                GameObject myDummy = myObjectLook;
                int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
                if (iGruppenCheckMode == 1)
                {
                    myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                    return;
                }
                else if (iGruppenCheckMode == 2)
                {
                    myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                    return;
                }

                int i = 0;
                for (; i < 100; i++)
                {
                    if (myDummy.transform.parent == null)
                    {
                        return;
                    }
                    if (myDummy.transform.parent.name == "InstObjekte") {
                        return;
                    }
                    myDummy = myDummy.transform.parent.gameObject;
                    myDach = myDummy.transform.parent.GetComponent<Dach>();
                    if (myDach != null)
                    {
                        break;
                    }
                }
                // i reaches 100 only when the loop ran out without finding a roof.
                if (i >= 100)
                {
                    return;
                }
            }            
            myDach.myButtonDachObjektG = myButtonDach.gameObject;
            myDach.myObjektBedienung = this;
            myDach.fortsetzen(true);
            bToggleDach = true;
        } else
        {
            // The flag is cleared before the null check, so a press with no stored roof still
            // resets the toggle.
            bToggleDach = false;
            if (myDach==null)
            {
                return;
            }
            myDach.fortsetzen(false);
        }
    }

    /// <summary>
    /// Plant toggle. Highlights first, then runs the group check; the Pflanze must be on the
    /// clicked object, and the closing press reads it again from the current object.
    /// </summary>
    void OnButtonPflanzePressed()
    {
        MenuesLoeschen(myMenue.pflanze);
        if (!bTogglePflanze)
        {
            selectGameObject(myObjectLook,true);
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            Pflanze myPflanze = myObjectLook.GetComponent<Pflanze>();
            myPflanze.myButtonPflanzeObjektG = myButtonPflanze.gameObject;
            myPflanze.myObjektBedienung = this;            
            myPflanze.fortsetzen(true);
            bTogglePflanze = true;
        }        
        else
        {
            bTogglePflanze = false;
            Pflanze myPflanze = myObjectLook.GetComponent<Pflanze>();
            myPflanze.fortsetzen(false);
        }
    }

    /// <summary>
    /// The Kugelgenerator is taken from the nearest ancestor carrying one, before the toggle test;
    /// if none exists, opening does nothing and the flag stays false.
    /// </summary>
    void OnButtonKugelgeneratorPressed()
    {
        MenuesLoeschen(myMenue.kugelgenerator);
        myKugelgenerator = getObjectSelKG(myObjectLook).GetComponent<Kugelgenerator>();
        if (!bToggleKugelgenerator)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }


            if (myKugelgenerator != null)
            {
                myKugelgenerator.myObjectBedienung = this;
                myKugelgenerator.batch = false;
                myKugelgenerator.myButtonKugelgenerator = myButtonKugelgenerator.gameObject;
                myKugelgenerator.myObjectLook = myObjectLook;
                myKugelgenerator.fortsetzen(true);
                bToggleKugelgenerator = true;
                selectGameObject(myKugelgenerator.gameObject,true);
            }
        } else
        {
            myKugelgenerator.fortsetzen(false);
            myKugelgenerator = null;
            bToggleKugelgenerator = false;
        }
    }

    void OnButtonKugelgeneratorenPressed()
    {
        MenuesLoeschen(myMenue.kugelgeneratoren);
        myInactiveScript.MessageBox("HalloKugelgeneratoren!");
    }
    /// <summary>
    /// Bomb toggle mirroring the generator, except that the Bombe must be on the clicked object
    /// itself.
    /// </summary>
    void OnButtonBombePressed()
    {
        MenuesLoeschen(myMenue.bombe);
        myBombe = myObjectLook.GetComponent<Bombe>();
        if (!bToggleBombe)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            if (myBombe != null)
            {
                myBombe.myObjektBedienung = this;
                myBombe.batch = false;
                myBombe.myObjektButton = myButtonBombe.gameObject;
                myBombe.fortsetzen(true);
                bToggleBombe = true;
                selectGameObject(myBombe.gameObject,true);
            }
        }
        else
        {
            myBombe.fortsetzen(false);
            myBombe = null;
            bToggleBombe = false;
        }
    }

    /// <summary>
    /// Uses the ObjekteEventsteuerung child of InstObjekte for lamps, generators and bombs alike.
    /// No toggle flag is kept here and no other editor is closed; the same call with the clicked
    /// button is made on every press.
    /// </summary>
    void OnButtonEventsteuerungPressed()
    {
        Eventsteuerung myEventsteuerungScript =  myInstObjekte.transform.Find("ObjekteEventsteuerung").GetComponent<Eventsteuerung>();
        myEventsteuerungScript.myObjectBedienung = this;
        myEventsteuerungScript.EventsteuerungAktivierenDeaktivieren(myButtonEventsteuerungG);
    }

    void OnButtonLokteilPressed()
    {
        MenuesLoeschen(myMenue.lokteil);
        myInactiveScript.MessageBox("HalloLokteil!");
    }
    void OnButtonLokPressed()
    {
        MenuesLoeschen(myMenue.lok);
        myInactiveScript.MessageBox("HalloLok!");
    }
    void OnButtonZugPressed()
    {
        MenuesLoeschen(myMenue.zug);
        myInactiveScript.MessageBox("HalloZug!");
    }
    /// <summary>
    /// Toggles the rail-system view. After the group check any open rail, switch or signal menu is
    /// closed. A Schiene on the object or its parent leads to the Schienenabbild on the rail's
    /// parent; otherwise a Signal on the parent or grandparent is followed through its link list.
    /// </summary>
    void OnButtonSchienensystemPressed()
    {
        MenuesLoeschen(myMenue.schienensystem);
        int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
        if (iGruppenCheckMode == 1)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            return;
        }
        else if (iGruppenCheckMode == 2)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            return;
        }

        if (bToggleSchiene)
        {
            if (mySchieneScript != null)
            {
                mySchieneScript.MenueSchieneLoeschen();                
            }
            if (myWeiche != null)
            {
                myWeiche.MenueWeicheLoeschen();                
            }
            bToggleSchiene = false;
        }
        if (bToggleSignal)
        {
            mySignalScript.MenueSignalLoeschen();
            bToggleSignal = false;
        }

        RasterObjekte.Schiene mySchScript = myObjectLook.GetComponent<RasterObjekte.Schiene>();
        if (mySchScript == null)
        {
            // The parent fallback needs a parent; it covers parts nested one level under a rail.
            mySchScript = myObjectLook.transform.parent.gameObject.GetComponent<RasterObjekte.Schiene>();
        }
        if(mySchScript!=null)
        {
            mySchienenabbild = mySchScript.gameObject.transform.parent.gameObject.GetComponent<Schienenabbild>();
        } else
        {
            // This local hides the mySignalScript field, so the field keeps its previous value.
            Signal mySignalScript = myObjectLook.transform.parent.gameObject.GetComponent<Signal>();
            if (mySignalScript == null && myObjectLook.transform.parent.parent!=null)
            {
                mySignalScript = myObjectLook.transform.parent.parent.gameObject.GetComponent<Signal>();
            }
            if (mySignalScript != null)
            {
                LLink myld = mySignalScript.gameObject.GetComponent<LLink>();
                cLink myact = null;
                // Takes the first link of type isSignal; the Schienenabbild is then read from the
                // parent of that link's object.
                foreach (cLink lDummy in myld.linkListe)
                {
                    if (lDummy.myLTyp == lTyp.isSignal)
                    {
                        myact = lDummy;
                        break;
                    }                   
                }
                mySchienenabbild = myact.myLinkObject.transform.parent.gameObject.GetComponent<Schienenabbild>();
            }
            else
            {
                myInactiveScript.MessageBox("nicht behandelter Objekttyp bei Suche nach Schienensystem");
            }
            

        }

        if (!bToggleSchienensystem)
        {
            if (mySchienenabbild != null)
            {
                mySchienenabbild.myObjektBedienung = this;
                mySchienenabbild.myButtonSchienensystemG = myButtonSchienensystemG;
                mySchienenabbild.MenueSchienensystemAufblenden();
            }
            // The flag turns true even when no Schienenabbild was found, so the next press takes
            // the closing branch.
            bToggleSchienensystem= true;
        }
        else
        {
            mySchienenabbild.MenueSchienensystemLoeschen();
            bToggleSchienensystem = false;
        }
    }
    void OnButtonWagenteilPressed()
    {
        MenuesLoeschen(myMenue.wagenteil);
        myInactiveScript.MessageBox("HalloWagenteil!");
    }
    void OnButtonWagenPressed()
    {
        MenuesLoeschen(myMenue.wagen);
        myInactiveScript.MessageBox("HalloWagen!");
    }
    /// <summary>
    /// Toggles the rail or switch menu. bToggleSchienensystem is only cleared here, without closing
    /// the rail-system view, and an open signal menu is closed.
    /// </summary>
    void OnButtonSchienePressed()
    {    
        int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
        if (iGruppenCheckMode == 1)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            return;
        }
        else if (iGruppenCheckMode == 2)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            return;
        }

        MenuesLoeschen(myMenue.schiene);
        if (bToggleSchienensystem)
        {
            bToggleSchienensystem = false;
        }
        if(bToggleSignal)
        {
            mySignalScript.MenueSignalLoeschen();
            bToggleSignal = false;
        }
         
        RasterObjekte.Schiene mySchienenobjektdummy = getSchiene();
        // Only rails that report isAenderbar get a menu.
        if (mySchienenobjektdummy!=null&&mySchienenobjektdummy.isAenderbar())
        {
            mySchieneScript = mySchienenobjektdummy;
            mySchieneScript.myObjektBedienung = this;
            mySchieneScript.myObjektButton = myButtonSchiene.gameObject;
            // A Weiche on the rail replaces the plain rail menu; both receive this instance and
            // the Schiene button.
            myWeiche = mySchienenobjektdummy.gameObject.GetComponent<Weiche>();
            if (myWeiche != null)
            {
                myWeiche.myObjektBedienung = this;
                myWeiche.myObjektButton = myButtonSchiene.gameObject;
                if (!bToggleSchiene)
                {
                    myWeiche.MenueWeicheEinhaengen();
                }
                else
                {
                    myWeiche.MenueWeicheLoeschen();
                }
            } else
            {
                if (!bToggleSchiene)
                {
                    mySchieneScript.MenueSchieneEinhaengen();
                }
                else
                {
                    mySchieneScript.MenueSchieneLoeschen();
                }
            }
        }
        // The flag flips even when no changeable rail was found.
        bToggleSchiene = !bToggleSchiene;
    }

    /// <summary>
    /// Looks for a Schiene on the object, then on its parent, then follows a Signal on the parent
    /// to its mySchiene. Returns null when all fail or when the object has no parent and no
    /// Schiene.
    /// </summary>
    RasterObjekte.Schiene getSchiene()
    {
        RasterObjekte.Schiene mySchienenobjektdummy = myObjectLook.GetComponent<RasterObjekte.Schiene>();
        if (mySchienenobjektdummy == null && myObjectLook.transform.parent!=null)
        {
            mySchienenobjektdummy = myObjectLook.transform.parent.gameObject.GetComponent<RasterObjekte.Schiene>();
            if (mySchienenobjektdummy == null)
            {
                Signal mySignaldummy = myObjectLook.transform.parent.GetComponent<Signal>();
                if (mySignaldummy != null)
                {
                    mySchienenobjektdummy = mySignaldummy.mySchiene.GetComponent<RasterObjekte.Schiene>();
                }
            }
        }

        return mySchienenobjektdummy;
    }

    public void resetGruppe()
    {
        bToggleGruppe = false;
    }

    /// <summary>
    /// Group toggle on the nearest ancestor whose name contains "Gruppe"; with no such ancestor the
    /// press does nothing. The look object's world position goes into myPosOri before the editor
    /// starts or ends, and the group root is highlighted only when opening.
    /// </summary>
    void OnButtonGruppePressed()
    {

        // MenuesLoeschen(gruppe) keeps the group editor open so this press can close it.
        MenuesLoeschen(myMenue.gruppe);        
        GameObject myGruppe = getGruppe();
        if(myGruppe!=null)
        {
            int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
            if (iGruppenCheckMode == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                return;
            }
            else if (iGruppenCheckMode == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                return;
            }

            myGruppenScript = myGruppe.GetComponent<Gruppen>();
            myGruppenScript.myObjektBedienung = this;
            myGruppenScript.myPosOri = myObjectLook.transform.position;            
            myGruppenScript.myObjektButton = myButtonGruppe.gameObject;
            bToggleGruppe = !bToggleGruppe;
            myGruppenScript.fortsetzen(bToggleGruppe);
            if (bToggleGruppe)
            {
                selectGameObject(myGruppenScript.gameObject,true);
            }
        }
     
    }

    /// <summary>
    /// Signal toggle: closes an open rail menu and clears the rail-system flag, then opens or
    /// closes the menu of the Signal on the look object's parent.
    /// </summary>
    void OnButtonSignalPressed()
    {
        MenuesLoeschen(myMenue.signal);        
        int iGruppenCheckMode = myInactiveScript.gruppeIsKonsistent(myObjectLook);
        if (iGruppenCheckMode == 1)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            return;
        }
        else if (iGruppenCheckMode == 2)
        {
            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            return;
        }

        if (bToggleSchienensystem)
        {
            bToggleSchienensystem = false;
        }

        if(bToggleSchiene)
        {           
            if(mySchieneScript!=null)
            {
                mySchieneScript.MenueSchieneLoeschen();
                bToggleSchiene = false;
            }       
        }


        Signal mySigdummy = getSignal();
        if (mySigdummy!=null)
        {
            mySignalScript = mySigdummy;
            mySignalScript.myObjektBedienung = this;
            mySignalScript.myObjektButton = myButtonSignal.gameObject;

            if (!bToggleSignal)
            {
                mySignalScript.MenueSignalEinhaengen();
                bToggleSignal = true;
            }
            else
            {
                mySignalScript.MenueSignalLoeschen();                
                bToggleSignal = false;
            }
        }
    }

    /// <summary>
    /// Only the direct parent is searched, so the look object must have a parent.
    /// </summary>
    Signal getSignal()
    {
        Signal mySigScript = myObjectLook.transform.parent.gameObject.GetComponent<Signal>();

        return mySigScript;
    }


    void OnButtonResetPressed()
    {
        // Only cube mode has a reset; Wuerfel2 is read from the current look object. Afterwards
        // the press behaves like the mouse-release button and tears the menu down.
        if (myModeUebergeben == oModus.Wuerfel)
        {
            myObjectLook.GetComponent<RasterObjekte.Wuerfel2>().Reset();
        }
        OnButtonMouseRelPressed();
    }

    /// <summary>
    /// Opens the change submenu for the nearest Haus or Pflanze ancestor: shows its name, moves the
    /// panel 150 units right of the house or plant button through a camera coroutine, wires delete,
    /// rotate and translate, and hands the buttons and object to the still camera.
    /// </summary>
    void UntermenueAenderungsmenueAufblenden()
    {
        myInactiveScript.activate("UntermenueAendern");
        GameObject myVerschiebbarBereich = myInactiveScript.GetObject("UntermenueAendern").transform.Find("VerschiebbarerBereich").gameObject;


        Text myObjektText=myVerschiebbarBereich.transform.Find("Objekttext").gameObject.GetComponent<Text>();
        ObjektSelektiert = getObjectSel(myObjectLook);
        myObjektText.text = ObjektSelektiert.name;
        // The house button wins; if neither button reference is set the panel stays where it is.
        if (myButtonHaus != null)
        {
            StartCoroutine(myStillstandskamera.setPos(myVerschiebbarBereich, myButtonHaus.transform.position + Vector3.right * 150));
        }
        else if (myButtonPflanze != null)
        {
            StartCoroutine(myStillstandskamera.setPos(myVerschiebbarBereich, myButtonPflanze.transform.position + Vector3.right * 150));
        }

        myDeleteButton = myVerschiebbarBereich.transform.Find("ButtonDelete").gameObject.GetComponent<Button>();
        myDeleteButton.onClick.AddListener(OnButtonObjektDeletePressed);

        myRotateButton = myVerschiebbarBereich.transform.Find("ButtonRotate").gameObject.GetComponent<Button>();
        myRotateButton.onClick.AddListener(myStillstandskamera.OnButtonObjektRotatePressed);

        myModifyButton = myVerschiebbarBereich.transform.Find("ButtonModify").gameObject.GetComponent<Button>();
        // Modify stays disabled with no listener, though closing still clears its listeners.
        myModifyButton.interactable = false;

        myTranslateButton = myVerschiebbarBereich.transform.Find("ButtonTranslate").gameObject.GetComponent<Button>();
        myTranslateButton.onClick.AddListener(myStillstandskamera.OnButtonObjectTranslatePressed);


        myStillstandskamera.MenuesVersorgen(myTranslateButton, myRotateButton, ObjektSelektiert);
    }

    /// <summary>
    /// Recurses up to the first object with Haus or Pflanze; when none exists it returns the
    /// hierarchy root, not null. Null input gives null.
    /// </summary>
    GameObject getObjectSel(GameObject myObjectAct)
    {
        if (myObjectAct == null) return null;
        if (myObjectAct.GetComponent<Haus>() == null && myObjectAct.GetComponent<Pflanze>() == null && myObjectAct.transform.parent != null)
        {
            myObjectAct = getObjectSel(myObjectAct.transform.parent.gameObject);
        }
        return myObjectAct;
    }
    /// <summary>
    /// Same climb for Kugelgenerator: null input returns null, and a missing generator yields the
    /// root.
    /// </summary>
    GameObject getObjectSelKG(GameObject myObjectAct)
    {
        if (myObjectAct != null && myObjectAct.GetComponent<Kugelgenerator>() == null && myObjectAct.transform.parent != null)
        {
            myObjectAct = getObjectSelKG(myObjectAct.transform.parent.gameObject);
        }
        return myObjectAct;
    }

    /// <summary>
    /// Removes the change-submenu listeners, drops the button references, releases the camera's
    /// menus and hides the submenu. It runs on every rebuild, so it initialises first when needed.
    /// </summary>
    void UntermenueAenderungsmenueLoeschen()
    {
		if(myStillstandskamera==null)        {
            initialisieren();
        }
        if (myDeleteButton != null)
        {
            myDeleteButton.onClick.RemoveAllListeners();
        }
        if (myRotateButton != null)
        {
            myRotateButton.onClick.RemoveAllListeners();
        }
        if (myModifyButton != null)
        {
            myModifyButton.onClick.RemoveAllListeners();
        }
        if (myTranslateButton != null)
        {
            myTranslateButton.onClick.RemoveAllListeners();
        }
        myDeleteButton = null;
        myRotateButton = null;
        myModifyButton = null;
        myTranslateButton = null;
        myStillstandskamera.MenuesFreigeben();
        myInactiveScript.deActivate("UntermenueAendern");
    }
    /// <summary>
    /// Deletes the object resolved when the change submenu opened.
    /// </summary>
    public void OnButtonObjektDeletePressed()
    {
        OnButtonObjektDeletePressed(false, ObjektSelektiert);
    }
    /// <summary>
    /// Records a delete step in Batch under the object's iDscript id, lets the camera remove its
    /// tree, destroys it and clears the look object. The object must carry an iDscript. With batch
    /// true the menus are left alone; otherwise the change submenu closes and the menu is rebuilt.
    /// </summary>
    public void OnButtonObjektDeletePressed(bool batch,GameObject myObjectAlt2)
    {
        myBatchScript.deleteStep(myObjectAlt2.GetComponent<iDscript>().iD, "");
        myStillstandskamera.LDelTree(myObjectAlt2);
        Destroy(myObjectAlt2);
        myObjectLook = null;
        if (!batch)
        {
            UntermenueAenderungsmenueLoeschen();
            ObjektmenueAktualisieren();
        }
    }

    /// <summary>
    /// Opens the plate raster submenu. The Bauplatte comes from the object or, failing that, its
    /// third ancestor; otherwise an error box stops here. The label shows the shared index, the
    /// plus and minus buttons are wired, the plate editor starts and the panel is placed next to
    /// the plate button after the frame ends.
    /// </summary>
    void UntermenueBauplatteAufblenden()
    {
        myBauplattenScript = myObjectLook.GetComponent<Bauplatte>();

        if (myBauplattenScript == null && myObjectLook.transform.parent != null && myObjectLook.transform.parent.parent != null && myObjectLook.transform.parent.parent.parent != null)
        {
            myBauplattenScript = myObjectLook.transform.parent.parent.parent.gameObject.GetComponent<Bauplatte>();
        }
        if (myBauplattenScript == null)
        {
            myInactiveScript.MessageBox("Fehler beim Aufbau Bauplattenmenue");
            return;
        }

        myUntermenueBauplatteG = myObjektMenue.transform.Find("VerschiebbarerBereich/UntermenueBauplatte").gameObject;
        GameObject myVerschiebbarBereich = myUntermenueBauplatteG.transform.Find("VBUntermenueBauplatte").gameObject;
        myButtonBauplatteRasterPlus = myVerschiebbarBereich.transform.Find("ButtonRaster+").gameObject.GetComponent<Button>();
        myButtonBauplatteRasterPlus.onClick.AddListener(OnButtonBauplatteRasterPlusPressed);
        myButtonBauplatteRasterMinus = myVerschiebbarBereich.transform.Find("ButtonRaster-").gameObject.GetComponent<Button>();
        myButtonBauplatteRasterMinus.onClick.AddListener(OnButtonBauplatteRasterMinusPressed);


        if (myRasterWert == null)
        {
            myRasterWert = myUntermenueBauplatteG.transform.Find("VBUntermenueBauplatte/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        // Index 0 shows "a", Length+1 shows "b", any other index shows its raster value; with
        // zulRaster {5,10,20}, index 2 shows 10.
        if (bauplatteRasterIndex == 0)
        {
            myRasterWert.text = "a";
        } else if (bauplatteRasterIndex == zulRaster.Length+1)
        {
            myRasterWert.text = "b";
        } else
        {
            myRasterWert.text = zulRaster[bauplatteRasterIndex-1].ToString();
        }

        myBauplattenScript.myObjektBedienung = this;
        myBauplattenScript.batch = false;
        myBauplattenScript.fortsetzen(true);
        myBauplattenScript.myButtonBauplatteObjektG = myButtonBauplatteG;
        myUntermenueBauplatteG.SetActive(true);
        StartCoroutine(setPosRaster(myButtonBauplatteG));
    }


    /// <summary>
    /// Waits for the end of the frame, then places the plate submenu panel 85 units right of and 72
    /// units below the given button.
    /// </summary>
    IEnumerator setPosRaster(GameObject myButton)
    {
        yield return new WaitForEndOfFrame();
        Transform myTransform = myObjektMenue.transform.Find("VerschiebbarerBereich/UntermenueBauplatte/VBUntermenueBauplatte").gameObject.GetComponent<RectTransform>();
        myTransform.position = myButton.GetComponent<RectTransform>().position + 85 * Vector3.right - 72 * Vector3.up;
    }
    /// <summary>
    /// Closes the plate submenu: removes the listeners added on opening, hides the panel, ends the
    /// plate editor and clears its back reference and the flag. A null panel means the submenu is
    /// closed and the method returns.
    /// </summary>
    public void UntermenueBauplatteLoeschen()
    {
        if (myUntermenueBauplatteG == null) return;
        if (myButtonBauplatteRasterPlus != null)
        {
            myButtonBauplatteRasterPlus.onClick.RemoveAllListeners();
        }
        if (myButtonBauplatteRasterMinus != null)
        {
            myButtonBauplatteRasterMinus.onClick.RemoveAllListeners();
        }
        myButtonBauplatteRasterPlus = null;
        myButtonBauplatteRasterMinus = null;
        myUntermenueBauplatteG.SetActive(false);
        myUntermenueBauplatteG = null;

        // myBauplattenScript is expected to be set whenever the panel reference is.
        myBauplattenScript.fortsetzen(false);
        myBauplattenScript.myObjektBedienung = null;
        myBauplattenScript = null;

        bToggleUntermenueBauplatte = false;

    }

    /// <summary>
    /// Opens the wall raster submenu. Unlike the plate version there is no fallback: the Wand must
    /// sit on the look object's grandparent. The panel is not repositioned; the wall is highlighted
    /// instead.
    /// </summary>
    void UntermenueWandAufblenden()
    {
        myUntermenueWandG = myObjektMenue.transform.Find("VerschiebbarerBereich/UntermenueWand").gameObject;
        GameObject myVerschiebbarBereich = myUntermenueWandG.transform.Find("VBUntermenueWand").gameObject;
        myButtonWandRasterPlus = myVerschiebbarBereich.transform.Find("ButtonRaster+").gameObject.GetComponent<Button>();
        myButtonWandRasterPlus.onClick.AddListener(OnButtonWandRasterPlusPressed);
        myButtonWandRasterMinus = myVerschiebbarBereich.transform.Find("ButtonRaster-").gameObject.GetComponent<Button>();
        myButtonWandRasterMinus.onClick.AddListener(OnButtonWandRasterMinusPressed);

        if (myRasterWertWand == null)
        {
            myRasterWertWand = myUntermenueWandG.transform.Find("VBUntermenueWand/RasterPanel/Wert").gameObject.GetComponent<Text>(); ;
        }
        if (mauerRasterIndex == 0)
        {
            myRasterWertWand.text = "a";
        }
        else if (mauerRasterIndex == zulRaster.Length+1)
        {
            myRasterWertWand.text = "b";
        }
        else
        {
            myRasterWertWand.text = zulRaster[mauerRasterIndex-1].ToString();
        }

        myWandScript = myObjectLook.transform.parent.parent.gameObject.GetComponent<Wand>();
        myWandScript.myObjektBedienung = this;
        myWandScript.batch = false;
        myWandScript.fortsetzen(true,myObjectLook);
        myWandScript.myButtonWandObjektG = myButtonWandG;
        myUntermenueWandG.SetActive(true);
        selectGameObject(myWandScript.gameObject,true);
    }

    /// <summary>
    /// Mirror of UntermenueBauplatteLoeschen for walls; it also clears the current highlight,
    /// whatever object that is.
    /// </summary>
    public void UntermenueWandLoeschen()
    {
        if (myUntermenueWandG == null) return;
        if (myButtonWandRasterPlus != null)
        {
            myButtonWandRasterPlus.onClick.RemoveAllListeners();
        }
        if (myButtonWandRasterMinus != null)
        {
            myButtonWandRasterMinus.onClick.RemoveAllListeners();
        }
        myButtonWandRasterPlus = null;
        myButtonWandRasterMinus = null;
        myUntermenueWandG.SetActive(false);
        myUntermenueWandG = null;

        if (myWandScript != null)
        {
            myWandScript.fortsetzen(false,myObjectLook);
            myWandScript.myObjektBedienung = null;            
            selectGameObject(myWandScript.gameObject,false);
            myWandScript = null;
        }
        bToggleUntermenueWand = false;
    }

    /// <summary>
    /// Searches for an Etage on the look object and its ancestors, testing at most five objects:
    /// the object and four parents. Example: an Etage on the third parent is found at i = 3.
    /// Without an Etage nothing opens; otherwise the floor starts, receives the Etage button and is
    /// highlighted.
    /// </summary>
    void UntermenueEtageAufblenden()
    {                   
        Transform myTransformScan = myObjectLook.transform;

        for (int i = 0; i <= 4; i++)
        {
            myEtagenScript = myTransformScan.GetComponent<Etage>();
            if (myEtagenScript == null && myTransformScan.parent != null)
            {
                myTransformScan = myTransformScan.parent;
            } else
            {
                break;
            }
        }
        if (myEtagenScript == null)
        {
            return;
        }
        myEtagenScript.myObjektBedienung = this;
        myEtagenScript.batch = false;
        myEtagenScript.fortsetzen(true,myObjectLook);
        myEtagenScript.myButtonEtageObjektG = myButtonEtageG;
        selectGameObject(myEtagenScript.gameObject,true);
        bToggleUntermenueEtage = true;
    }

    /// <summary>
    /// A stored Etage script marks the submenu as open; closing ends it, drops its back reference
    /// and clears the current highlight.
    /// </summary>
    public void UntermenueEtageLoeschen()
    {
        if (myEtagenScript != null)
        {
            myEtagenScript.fortsetzen(false,myObjectLook);
            myEtagenScript.myObjektBedienung = null;                    
            selectGameObject(myEtagenScript.gameObject,false);
            myEtagenScript = null;
        }
        bToggleUntermenueEtage = false;
    }

    /// <summary>
    /// The plus button steps the index down and wraps from 0 to Length+1. With zulRaster {5,10,20}:
    /// 4 ("b") → 3 (20) → 2 (10) → 1 (5) → 0 ("a") → 4.
    /// </summary>
    public void OnButtonBauplatteRasterPlusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myUntermenueBauplatteG.transform.Find("VBUntermenueBauplatte/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bauplatteRasterIndex == 0)
        {
            bauplatteRasterIndex = zulRaster.Length+1;
        } else
        {
            bauplatteRasterIndex -=1;
        }

        if (bauplatteRasterIndex == 0)
        {
            myRasterWert.text = "a";
        } else if(bauplatteRasterIndex== zulRaster.Length+1)
        {
            myRasterWert.text = "b";
        } else
        {
            myRasterWert.text = zulRaster[bauplatteRasterIndex-1].ToString();
        }
    }

    /// <summary>
    /// The minus button steps the index up and wraps from Length+1 to 0; with three values: 0 → 1 →
    /// 2 → 3 → 4 → 0.
    /// </summary>
    public void OnButtonBauplatteRasterMinusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myUntermenueBauplatteG.transform.Find("VBUntermenueBauplatte/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bauplatteRasterIndex == zulRaster.Length+1)  
        {
            bauplatteRasterIndex = 0;
        }
        else
        {
            bauplatteRasterIndex += 1;
        }
        if (bauplatteRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (bauplatteRasterIndex == zulRaster.Length+1)
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[bauplatteRasterIndex-1].ToString();
        }
    }

    /// <summary>
    /// Raster for plates: index 0 asks the Raster component for its current value, Length+1 returns
    /// -1, any other index returns zulRaster[index-1]. Returns 20 when this GameObject has no
    /// Raster component.
    /// </summary>
    public int GetRasterBauplatte()
    {
        if (myRasterScript == null)
        {
            myRasterScript = this.gameObject.GetComponent<Raster>();
        }
        if (myRasterScript == null) return 20;
        if (bauplatteRasterIndex == 0)
        {
            return myRasterScript.GetRaster();
        }
        else if (bauplatteRasterIndex == zulRaster.Length+1)
        {
            return -1;
        }
        else
        {
            return zulRaster[bauplatteRasterIndex - 1];
        }
    }
    /// <summary>
    /// True only at index 0, the automatic setting.
    /// </summary>
    public bool GetRasterBauplatteAuto()
    {
        if (bauplatteRasterIndex == 0)
        {
            return true;
        } else
        {
            return false;
        }
    }

    /// <summary>
    /// Applies a raster value. In automatic mode it goes to the Raster component, which must have
    /// been cached by an earlier GetRaster call; at Length+1 it is ignored; otherwise the index
    /// moves to the entry equal to iRast (10 in {5,10,20} gives index 2), and stays put when no
    /// entry matches.
    /// </summary>
    public void SetRasterBauplatte(int iRast)
    {
        if (bauplatteRasterIndex == 0)
        {
            myRasterScript.SetRaster(iRast);
        } else if (bauplatteRasterIndex == zulRaster.Length+1)
        {

        }
        else
        {
            for (int i = 0; i < zulRaster.Length; i++)
            {
                if (iRast == zulRaster[i])
                {
                    bauplatteRasterIndex= i+1;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Wall counterparts of the plus and minus steps, working on the shared mauerRasterIndex with
    /// the same wrap rules and labels.
    /// </summary>
    public void OnButtonWandRasterPlusPressed()
    {
        if (myRasterWertWand == null)
        {
            myRasterWertWand = myUntermenueWandG.transform.Find("VBUntermenueWand/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (mauerRasterIndex == 0)
        {
            mauerRasterIndex = zulRaster.Length + 1;
        }
        else
        {
            mauerRasterIndex -= 1;
        }
        if (mauerRasterIndex == 0)
        {
            myRasterWertWand.text = "a";
        }
        else if (mauerRasterIndex == zulRaster.Length + 1)
        {
            myRasterWertWand.text = "b";
        }
        else
        {
            myRasterWertWand.text = zulRaster[mauerRasterIndex-1].ToString();
        }
    }

    public void OnButtonWandRasterMinusPressed()
    {
        if (myRasterWertWand == null)
        {
            myRasterWertWand = myUntermenueWandG.transform.Find("VBUntermenueWand/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (mauerRasterIndex == zulRaster.Length + 1)
        {
            mauerRasterIndex = 0;
        }
        else
        {
            mauerRasterIndex += 1;
        }
        if (mauerRasterIndex == 0)
        {
            myRasterWertWand.text = "a";
        }
        else if (mauerRasterIndex == zulRaster.Length+1)
        {
            myRasterWertWand.text = "b";
        }
        else
        {
            myRasterWertWand.text = zulRaster[mauerRasterIndex-1].ToString();
        }
    }

    /// <summary>
    /// Same mapping as GetRasterBauplatte, read from the wall index.
    /// </summary>
    public int GetRasterWand()
    {
        if (myRasterScript == null)
        {
            myRasterScript = this.gameObject.GetComponent<Raster>();
        }
        if (myRasterScript == null) return 20;
        if (mauerRasterIndex == 0)
        {
            return myRasterScript.GetRaster();
        }
        else if (mauerRasterIndex == zulRaster.Length + 1)
        {
            return -1;
        }
        else
        {
            return zulRaster[mauerRasterIndex - 1];
        }
    }

    public bool GetRasterWandAuto()
    {
        if (mauerRasterIndex == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Highlights an object tree. Turning on first restores the previous highlight, starts a fresh
    /// record list and moves every renderer below the new object to layer 10. Turning off ignores
    /// myGame and restores whatever is highlighted, doing nothing when nothing is. The still
    /// camera's projector is switched along with it.
    /// </summary>
    public void selectGameObject(GameObject myGame, bool bOn)
    {
        if (bOn)
        {
            if (selectedObject != null)
            {
                proceedLevelSel(selectedObject, false);
            }
            // The list is replaced only after the old highlight is restored, because restoring
            // looks its entries up in this list.
            mySelObjList = new List<selObj>();
            selectedObject = myGame;
            proceedLevelSel(selectedObject, true);
            myStillstandskamera.acivateProjector(true);
        }
        else
        {
            if (selectedObject != null)
            {
                proceedLevelSel(selectedObject, false);
                selectedObject = null;
                myStillstandskamera.acivateProjector(false);
            }
        }
    }

    /// <summary>
    /// Recursive walk over the whole subtree. With bOn, each object with a Renderer records its
    /// layer and moves to layer 10; with bOn false the saved layer is restored and the record
    /// removed. Objects added after highlighting have no record and keep their layer.
    /// </summary>
    void proceedLevelSel(GameObject myGame, bool bOn)
    {
        if (myGame == null) return;

        if (myGame.GetComponent<Renderer>() != null)
        {
            if (bOn)
            {
                selObj myselection = new selObj();
                myselection.GO = myGame;
                myselection.layer = myGame.layer;
                mySelObjList.Add(myselection);
                myGame.layer = 10;
            }
            else
            {
                selObj myel = mySelObjList.Find(el => (el.GO == myGame));
                if (myel != null)
                {
                    myel.GO.layer = myel.layer;
                    mySelObjList.Remove(myel);
                }
            }
        }
        if (myGame.transform.childCount == 0) return;
        for (int i = 0; i < myGame.transform.childCount; i++)
        {
            proceedLevelSel(myGame.transform.GetChild(i).gameObject, bOn);
        }
    }

    /// <summary>
    /// Same mechanism for the copy highlight, using layer 11, myKopObjList and the camera's copy
    /// projector, independent of the selection highlight.
    /// </summary>
    public void selectKopGameObject(GameObject myGame, bool bOn)
    {
        if (bOn)
        {
            if (copiedObject != null)
            {
                proceedLevelKop(copiedObject, false);
            }
            myKopObjList = new List<kopObj>();
            copiedObject= myGame;
            proceedLevelKop(copiedObject, true);
            myStillstandskamera.acivateProjectorKop(true);
        }
        else
        {
            if (copiedObject != null)
            {
                proceedLevelKop(copiedObject, false);
                copiedObject = null;
                myStillstandskamera.acivateProjectorKop(false);
            }
        }
    }

    void proceedLevelKop(GameObject myGame, bool bOn)
    {
        if (myGame == null) return;

        if (myGame.GetComponent<Renderer>() != null)
        {
            if (bOn)
            {
                kopObj myselection = new kopObj();
                myselection.GO = myGame;
                myselection.layer = myGame.layer;
                myKopObjList.Add(myselection);
                myGame.layer = 11;
            }
            else
            {
                kopObj myel = myKopObjList.Find(el => (el.GO == myGame));
                if (myel != null)
                {
                    myel.GO.layer = myel.layer;
                    myKopObjList.Remove(myel);
                }
            }
        }
        if (myGame.transform.childCount == 0) return;
        for (int i = 0; i < myGame.transform.childCount; i++)
        {
            proceedLevelKop(myGame.transform.GetChild(i).gameObject, bOn);
        }
    }

    /// <summary>
    /// Hides the menu once; further calls while it is hidden do nothing.
    /// </summary>
    public void ObjektbedienungAusblenden()
    {
        if (bObjektbedienungAusgeblendet)
        {
            return;
        }
        ObjektmenueLoeschen();
        bObjektbedienungAusgeblendet = true;
    }
    /// <summary>
    /// Shows the menu again by rebuilding it from scratch.
    /// </summary>
    public void ObjektbedienungEinblenden()
    {
        bObjektbedienungAusgeblendet = false;
        ObjektmenueErzeugenAufblenden();
    }
}
