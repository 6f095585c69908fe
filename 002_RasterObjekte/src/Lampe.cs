using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using RasterObjekte;

/// <summary>
/// Lamp placed on a base plate (template Vorlagen/Lampen/Lampe). The light sits on the child
/// "Lampe1/Sphere" (Light + Renderer). The lamp records itself as a level-2 step "Lampe" under its
/// plate, its menu "MenueLampe" sets colour, saturation, brightness and mode, and events store
/// mode, position, rotation and colour in a DatensatzEventLampe.
/// </summary>
public class Lampe : MonoBehaviour
{
    public enum StModus { none, keine, an, aus, sporadisch, Daemmerung, Bewegungsmelder }

    public StModus myModus = StModus.an;
    public bool batch;
    public ObjektBedienung myObjectBedienung;
    public GameObject myButtonLampeObjektG;
    public GameObject myBauplatte;
    public int iNummer;
    public bool bCopy;
    public int IdOri;
    public float hoehe;
    private bool bOn = true;

    private bool isAngelaufen = false;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private Bauplatte myBauplatteU;
    private Light myLight;
    private Material myMaterial;
    private Color colorMerk = Color.white;
    private float fHelligkeit = 0.8f, fSaettigung, fFarbe;
    private float fRaster = 5.0f;
    private bool mySperre = false;
    private float myDelayValue;
    private bool bBodenFaellt;
    private Flusssteuerung myFlusssteuerung;

    //****************** Menue ************************************************
    private GameObject myMenueLampe;
    private Button myButtonMenueSchliessen;
    private Button myButtonLoeschen;
    private Slider mySliderFarbe;
    private Slider mySliderSaettigung;
    private Slider mySliderHelligkeit;
    private Toggle myToggleAn;
    private Toggle myToggleAus;
    private Toggle myToggleSporadisch;
    private Toggle myToggleDaemmerung;
    private Toggle myToggleBewegung;
    private Image myAnzeigefeld;
    private GameObject myTextEventbearbeitungLaeuft;

    //****************** Events ***********************************************
    private Event myLastEventUebergeben;
    private bool bCreateEventRunning = false;
    private bool bChangeEventRunning = false;
    private Vector3 posEvAlt;
    private StModus modEvAlt;
    private Color colEvAlt;

    /// <summary>
    /// Sentinel start values meaning "not yet recorded": negative infinity for position and cyan
    /// for the colour.
    /// </summary>
    private bool bErstdurchlauf = true;
    private Vector3 posAlt = Vector3.negativeInfinity;
    private Quaternion rotAlt = Quaternion.identity;
    private StModus modusAlt;
    private Color colorAlt = Color.cyan;

    /// <summary>
    /// Called by hand from Bauplatte after all fields are set; the guard keeps the engine's own
    /// Start after SetActive(true) from running it twice. In batch mode colour and mode come from
    /// the replayed step, which is then recorded again and closed.
    /// </summary>
    public void Start()
    {
        if (isAngelaufen)
        {
            return;
        }
        isAngelaufen = true;
        iniVar();
        gameObject.name = "Lampe" + myInactiveScript.GetLampeNummer();
        colorMerk = myLight.color;
        if (batch)
        {
            Color myColor = myBatchScript.getParameterColor();
            // Cyan is the "no colour given" marker of the batch.
            if (myColor != Color.cyan)
            {
                colorMerk = myColor;
            }
            StModus myModusQ = myBatchScript.getParameterModusLampe();
            if (myModusQ != StModus.none && myModusQ != StModus.keine)
            {
                myModus = myModusQ;
            }
            Quaternion q = Quaternion.identity;
            if (myBatchScript.getRotation(ref q))
            {
                transform.rotation = q;
            }
            modusAnwenden();
            BatchEintragen();
            myBatchScript.subStepEnd();
        }
        else
        {
            modusAnwenden();
            BatchEintragen();
            MenueLampeEinhaengen();
        }
    }

    private void iniVar()
    {
        GameObject myInaktivierbareObjekte = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInaktivierbareObjekte.GetComponent<Inaktiv>();
        myBatchScript = myInaktivierbareObjekte.GetComponent<Batch>();
        myFlusssteuerung = myInaktivierbareObjekte.GetComponent<Flusssteuerung>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        GameObject mySphere = gameObject.transform.Find("Lampe1/Sphere").gameObject;
        myLight = mySphere.GetComponent<Light>();
        myMaterial = mySphere.GetComponent<Renderer>().material;
        if (myBauplatteU == null && myBauplatte != null)
        {
            myBauplatteU = myBauplatte.GetComponent<Bauplatte>();
        }
    }

    /// <summary>
    /// Modes that depend on the surroundings are followed every frame: dusk switches on below half
    /// the day light of the building camera, the motion detector while the camera is within 20
    /// units.
    /// </summary>
    void Update()
    {
        if (!isAngelaufen || myLight == null)
        {
            return;
        }
        if (myModus == StModus.Daemmerung)
        {
            bool bDunkel = myStillstandskamera.fHelligkeit < 0.65f;
            if (bDunkel != bOn) { if (bDunkel) lightOn(); else lightOff(); }
        }
        else if (myModus == StModus.Bewegungsmelder)
        {
            bool bNah = Vector3.Distance(myStillstandskamera.transform.position, transform.position) < 20f;
            if (bNah != bOn) { if (bNah) lightOn(); else lightOff(); }
        }
    }

    /// <summary>
    /// Applies myModus: on, off, or the sporadic flicker; dusk and motion detector are followed in
    /// Update.
    /// </summary>
    private void modusAnwenden()
    {
        switch (myModus)
        {
            case StModus.aus:
                lightOff();
                break;
            case StModus.sporadisch:
                // Bauplatte starts a new lamp by hand while it is still inactive; the flicker
                // then begins in OnEnable.
                if (gameObject.activeInHierarchy) StartCoroutine(mySporadic());
                break;
            case StModus.an:
            case StModus.none:
            case StModus.keine:
                lightOn();
                break;
        }
    }

    void OnEnable()
    {
        if (isAngelaufen && myModus == StModus.sporadisch)
        {
            StartCoroutine(mySporadic());
        }
    }

    IEnumerator mySporadic()
    {
        while (myModus == StModus.sporadisch && myLight != null)
        {
            if (bOn) lightOff(); else lightOn();
            myDelayValue = Random.Range(0.1f, 2f);
            yield return new WaitForSeconds(myDelayValue);
        }
        myDelayValue = 0;
    }

    public void lightOn()
    {
        if (myLight == null) iniVar();
        // Switching on restores the remembered colour on the light and on the emissive material.
        myLight.enabled = true;
        myLight.intensity = fHelligkeit;
        myMaterial.SetColor("_EmissionColor", colorMerk);
        myMaterial.color = colorMerk;
        myLight.color = colorMerk;
        bOn = true;
    }

    public void lightOff()
    {
        if (myLight == null) iniVar();
        myLight.enabled = false;
        myMaterial.SetColor("_EmissionColor", Color.black);
        bOn = false;
    }

    public void GibBauplatte(Bauplatte myBauplatte)
    {
        myBauplatteU = myBauplatte;
    }

    /// <summary>
    /// The lamp stands upright on its plate: its rotation is the plate's and becomes the baseline.
    /// </summary>
    public void DrehungRuecksetzen()
    {
        transform.localRotation = Quaternion.identity;
        rotAlt = transform.rotation;
    }

    /// <summary>
    /// Writes the lamp's batch record under its plate. The first call writes the full "Lampe" step;
    /// later calls write only the values that differ from the "Alt" snapshot.
    /// </summary>
    private void BatchEintragen()
    {
        if (myBauplatteU == null)
        {
            return;
        }
        iDscript myBasisIdS = myBauplatteU.gameObject.GetComponent<iDscript>();
        int iBasisId;
        if (myBasisIdS != null)
        {
            iBasisId = myBasisIdS.iD;
        }
        else
        {
            // A plate without an id (the ground plate) gets one through a modify step first.
            iBasisId = myBatchScript.beginMod(myBauplatteU.gameObject, 1, "Bauplatte");
        }
        myBatchScript.setBasis(iBasisId);
        if (bErstdurchlauf)
        {
            int iStep = myBatchScript.beginStep(gameObject.name, 2, "Lampe");
            int iIDalt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(gameObject, iStep, iIDalt);
            myBatchScript.addAttribute("IDchanU", iBasisId);
            if (bCopy)
            {
                myBatchScript.addAttribute("IdOri", IdOri);
            }
            myBatchScript.addParameter("Position", gameObject.transform.position);
            myBatchScript.addParameter("LocalPosition", gameObject.transform.localPosition);
            myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
            myBatchScript.addParameter("Raster", fRaster);
            myBatchScript.addParameter("PfadBauplatte", myBatchScript.getPfadname(myBauplatteU.gameObject));
            myBatchScript.addParameter("PfadLampe", myBatchScript.getPfadname(gameObject));
            myBatchScript.addParameter("IdBasis", iBasisId);
            myBatchScript.addParameter(colorMerk);
            myBatchScript.addParameter(myModus);
            bErstdurchlauf = false;
        }
        else
        {
            iDscript myIdScript = gameObject.GetComponent<iDscript>();
            if (myIdScript == null)
            {
                return;
            }
            int iAlt = myBatchScript.getAttributAltInt("ID");
            if (gameObject.transform.position != posAlt)
            {
                myBatchScript.changeParameter("Position", gameObject.transform.position, myIdScript, iAlt);
            }
            if (gameObject.transform.rotation != rotAlt)
            {
                myBatchScript.beginChan(myIdScript, iAlt);
                myBatchScript.addParameter("Rotation", gameObject.transform.rotation);
            }
            if (myModus != modusAlt)
            {
                myBatchScript.changeParameter(myModus, myIdScript, iAlt);
            }
            if (colorMerk != colorAlt)
            {
                myBatchScript.changeParameter(colorMerk, myIdScript, iAlt);
            }
        }
        posAlt = gameObject.transform.position;
        rotAlt = gameObject.transform.rotation;
        modusAlt = myModus;
        colorAlt = colorMerk;
    }

    /// <summary>
    /// Replays a recorded lamp change (or a copy when bCopyU is set, shifted by posDiff). Only the
    /// values the step carries are applied; the step is recorded again and closed.
    /// </summary>
    public void BatchChange(bool bCopyU, Vector3 posDiff)
    {
        iniVar();
        bool myChange = bCopyU;
        Color myChangeColor = myBatchScript.getParameterColor();
        if (myChangeColor != Color.cyan && myChangeColor != colorMerk)
        {
            colorMerk = myChangeColor;
            myChange = true;
        }
        StModus myModusChange = myBatchScript.getParameterModusLampe();
        if (myModusChange != StModus.keine && myModusChange != StModus.none && myModusChange != myModus)
        {
            myModus = myModusChange;
            myChange = true;
        }
        Vector3 myNeuePosition = myBatchScript.getPosition();
        if (!myNeuePosition.Equals(Vector3.negativeInfinity) && myNeuePosition + posDiff != transform.position)
        {
            gameObject.transform.position = myNeuePosition + posDiff;
            myChange = true;
        }
        Quaternion myNeueRotation = Quaternion.identity;
        if (myBatchScript.getRotation(ref myNeueRotation) && myNeueRotation != transform.rotation)
        {
            gameObject.transform.rotation = myNeueRotation;
            myChange = true;
        }
        if (myChange)
        {
            modusAnwenden();
            BatchEintragen();
        }
        myBatchScript.subStepEnd();
    }

    /// <summary>
    /// The lamp falls with its collapsing floor: it gets a free rigidbody once, counted by the
    /// flow control.
    /// </summary>
    public void BodenFaellt()
    {
        if (bBodenFaellt)
        {
            return;
        }
        bBodenFaellt = true;
        Rigidbody myRigid = gameObject.GetComponent<Rigidbody>();
        if (myRigid == null)
        {
            myRigid = gameObject.AddComponent<Rigidbody>();
        }
        myRigid.mass = 5f;
        myRigid.useGravity = true;
        myRigid.constraints = RigidbodyConstraints.None;
        if (myFlusssteuerung == null)
        {
            myFlusssteuerung = GameObject.Find("InaktivierbareObjekte").GetComponent<Flusssteuerung>();
        }
        myFlusssteuerung.counterNewRigid++;
    }

    /// <summary>
    /// Prepares a copied lamp (storey copy): the current values become the baseline, so only
    /// differences are recorded from now on.
    /// </summary>
    public void setVarEbeneKopieren()
    {
        iniVar();
        isAngelaufen = true;
        posAlt = transform.position;
        rotAlt = transform.rotation;
        modusAlt = myModus;
        colorAlt = colorMerk;
        bErstdurchlauf = false;
    }

    /// <summary>
    /// Opens the lamp menu again for editing (from the object menu).
    /// </summary>
    public void fortsetzen()
    {
        iniVar();
        MenueLampeEinhaengen();
    }

    //*************************************************************************
    // Events
    //*************************************************************************
    public void defineEvent(Event myEventAct)
    {
        defineEvent(myEventAct, false);
    }

    /// <summary>
    /// Starts recording an event on this lamp. The current state is kept and put back when the
    /// event is finished; in batch mode the event is finished at once from the replayed step.
    /// </summary>
    public void defineEvent(Event myEventAct, bool bBatch)
    {
        iniVar();
        batch = bBatch;
        bCreateEventRunning = true;
        bChangeEventRunning = false;
        myLastEventUebergeben = myEventAct;
        posEvAlt = transform.position;
        modEvAlt = myModus;
        colEvAlt = colorMerk;
        myEventAct.GetComponent<LLink>().makeLink(myBatchScript.getPfadname(gameObject), lTyp.isEvent);
        // The direct control lists the lamps linked from the event control's folder "Lampen" (once).
        GameObject.Find("InstObjekte/ObjekteEventsteuerung/Lampen").GetComponent<LLink>().makeLink(myBatchScript.getPfadname(gameObject), lTyp.isLampe);
        myEventAct.mySelectArt = Eventsteuerung.selectArt.lampe;
        if (!batch)
        {
            MenueLampeEinhaengen();
            if (myTextEventbearbeitungLaeuft != null) myTextEventbearbeitungLaeuft.SetActive(true);
        }
        else
        {
            OnButtonMenueSchliessenPressed(true);
        }
    }

    public void changeEvent(Event myEventAct)
    {
        changeEvent(myEventAct, false);
    }

    /// <summary>
    /// Loads an existing event into the lamp for editing; the event values are the baseline for
    /// the changes recorded when it is finished.
    /// </summary>
    public void changeEvent(Event myEventAct, bool bBatch)
    {
        iniVar();
        batch = bBatch;
        bChangeEventRunning = true;
        bCreateEventRunning = false;
        myLastEventUebergeben = myEventAct;
        posEvAlt = transform.position;
        modEvAlt = myModus;
        colEvAlt = colorMerk;
        DatensatzEventLampe myDaten = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz;
        if (myDaten != null)
        {
            if (!myDaten.pos.Equals(Vector3.negativeInfinity)) transform.position = myDaten.pos;
            transform.rotation = myDaten.rot;
            if (myDaten.lModus != StModus.none) myModus = myDaten.lModus;
            colorMerk = myDaten.color;
            modusAnwenden();
        }
        if (!batch)
        {
            MenueLampeEinhaengen();
            if (myTextEventbearbeitungLaeuft != null) myTextEventbearbeitungLaeuft.SetActive(true);
        }
        else
        {
            OnButtonMenueSchliessenPressed(true);
        }
    }

    /// <summary>
    /// Applies an event during playback: mode, position, rotation and colour come from the event.
    /// </summary>
    public void activateEvent(Event myEventAct)
    {
        iniVar();
        DatensatzEventLampe myDaten = myEventAct.myDatensatz.myEventdatensatz.myLampendatensatz;
        if (myDaten == null)
        {
            return;
        }
        if (!myDaten.pos.Equals(Vector3.negativeInfinity)) transform.position = myDaten.pos;
        transform.rotation = myDaten.rot;
        if (myDaten.lModus != StModus.none) myModus = myDaten.lModus;
        colorMerk = myDaten.color;
        modusAnwenden();
        BatchEintragen();
    }

    /// <summary>
    /// Finishes a new or changed event into its record and the batch ("Evt" step), then puts the
    /// lamp back into its state from before; without an event it records the lamp's own changes.
    /// </summary>
    private void OnButtonMenueSchliessenPressed(bool bBatch)
    {
        if (bCreateEventRunning || bChangeEventRunning)
        {
            if (myLastEventUebergeben.myDatensatz.myEventdatensatz.myLampendatensatz == null)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myLampendatensatz = new DatensatzEventLampe();
            }
            DatensatzEventLampe myDaten = myLastEventUebergeben.myDatensatz.myEventdatensatz.myLampendatensatz;
            myLastEventUebergeben.myDatensatz.nameObjekt = gameObject.name;
            myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(gameObject);
            myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.lampe;
            if (!bBatch)
            {
                myDaten.lModus = myModus;
                myDaten.pos = transform.position;
                myDaten.rot = transform.rotation;
                myDaten.color = colorMerk;
            }
            else
            {
                StModus myModusQ = myBatchScript.getParameterModusLampe();
                if (myModusQ != StModus.none && myModusQ != StModus.keine) myDaten.lModus = myModusQ;
                Vector3 myPos = myBatchScript.getPosition();
                if (!myPos.Equals(Vector3.negativeInfinity)) myDaten.pos = myPos;
                Quaternion myQuaternion = Quaternion.identity;
                if (myBatchScript.getRotation(ref myQuaternion)) myDaten.rot = myQuaternion;
                Color myColor = myBatchScript.getParameterColor();
                if (myColor != Color.cyan) myDaten.color = myColor;
            }
            BatchEintragenEvent(myDaten);
            // The lamp returns to its state from before the event editing.
            transform.position = posEvAlt;
            myModus = modEvAlt;
            colorMerk = colEvAlt;
            modusAnwenden();
            bCreateEventRunning = false;
            bChangeEventRunning = false;
            if (!bBatch) MenueLampeLoeschen();
            myBatchScript.stepEnd();
            return;
        }
        BatchEintragen();
        MenueLampeLoeschen();
    }

    private void BatchEintragenEvent(DatensatzEventLampe myDaten)
    {
        myBatchScript.setBasis();
        if (bCreateEventRunning)
        {
            int Bint = myBatchScript.beginStep(myLastEventUebergeben.name, 1, "Evt");
            int Aint = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(myLastEventUebergeben.gameObject, Bint, Aint);
            myBatchScript.addParameter("EventArt", (int)Eventsteuerung.selectArt.lampe);
            myBatchScript.addParameter("Position", myDaten.pos);
            myBatchScript.addParameter("Rotation", myDaten.rot);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
            myBatchScript.addAttribute("IdObj", gameObject.GetComponent<iDscript>().iD);
            myBatchScript.addParameter(myDaten.color);
            myBatchScript.addParameter(myDaten.lModus);
        }
        else
        {
            iDscript myIdScript = myLastEventUebergeben.GetComponent<iDscript>();
            if (myIdScript == null)
            {
                return;
            }
            int iAlt = myBatchScript.getAttributAltInt("ID");
            if (myDaten.pos != posEvAlt) myBatchScript.changeParameter("Position", myDaten.pos, myIdScript, iAlt);
            if (myDaten.lModus != modEvAlt) myBatchScript.changeParameter(myDaten.lModus, myIdScript, iAlt);
            if (myDaten.color != colEvAlt) myBatchScript.changeParameter(myDaten.color, myIdScript, iAlt);
        }
    }

    //*************************************************************************
    // Menue
    //*************************************************************************
    private void MenueLampeEinhaengen()
    {
        if (myMenueLampe != null)
        {
            return;
        }
        myInactiveScript.activate("MenueLampe");
        myMenueLampe = myInactiveScript.GetObject("MenueLampe");
        if (myMenueLampe == null)
        {
            return;
        }
        foreach (Button thisButton in myMenueLampe.GetComponentsInChildren<Button>(true))
        {
            if (thisButton.name == "ButtonMenueSchliessen") myButtonMenueSchliessen = thisButton;
            else if (thisButton.name == "ButtonLoeschen") myButtonLoeschen = thisButton;
        }
        foreach (Slider thisSlider in myMenueLampe.GetComponentsInChildren<Slider>(true))
        {
            if (thisSlider.name == "SliderFarbe") mySliderFarbe = thisSlider;
            else if (thisSlider.name == "SliderSaettigung") mySliderSaettigung = thisSlider;
            else if (thisSlider.name == "SliderHelligkeit") mySliderHelligkeit = thisSlider;
        }
        foreach (Toggle thisToggle in myMenueLampe.GetComponentsInChildren<Toggle>(true))
        {
            if (thisToggle.name == "ToggleAn") myToggleAn = thisToggle;
            else if (thisToggle.name == "ToggleAus") myToggleAus = thisToggle;
            else if (thisToggle.name == "ToggleSporadisch") myToggleSporadisch = thisToggle;
            else if (thisToggle.name == "ToggleDaemmerung") myToggleDaemmerung = thisToggle;
            else if (thisToggle.name == "ToggleBewegung") myToggleBewegung = thisToggle;
        }
        Transform tAnzeige = myMenueLampe.transform.Find("VerschiebbarerBereich/Anzeigefeld");
        if (tAnzeige != null) myAnzeigefeld = tAnzeige.GetComponent<Image>();
        Transform tText = myMenueLampe.transform.Find("VerschiebbarerBereich/TextEventbearbeitungLaeuft");
        if (tText != null) { myTextEventbearbeitungLaeuft = tText.gameObject; myTextEventbearbeitungLaeuft.SetActive(false); }

        // The sliders show the remembered colour in HSV, 0..100.
        Color.RGBToHSV(colorMerk, out fFarbe, out fSaettigung, out fHelligkeit);
        mySperre = true;
        if (mySliderFarbe != null) mySliderFarbe.value = fFarbe * 100f;
        if (mySliderSaettigung != null) mySliderSaettigung.value = fSaettigung * 100f;
        if (mySliderHelligkeit != null) mySliderHelligkeit.value = fHelligkeit * 100f;
        if (myAnzeigefeld != null) myAnzeigefeld.color = colorMerk;
        mySperre = false;

        if (myButtonMenueSchliessen != null) myButtonMenueSchliessen.onClick.AddListener(delegate { OnButtonMenueSchliessenPressed(false); });
        if (myButtonLoeschen != null) myButtonLoeschen.onClick.AddListener(OnButtonDeletePressed);
        if (mySliderFarbe != null) mySliderFarbe.onValueChanged.AddListener(delegate (float f) { fFarbe = f / 100f; farbeSetzen(); });
        if (mySliderSaettigung != null) mySliderSaettigung.onValueChanged.AddListener(delegate (float f) { fSaettigung = f / 100f; farbeSetzen(); });
        if (mySliderHelligkeit != null) mySliderHelligkeit.onValueChanged.AddListener(delegate (float f) { fHelligkeit = f / 100f; farbeSetzen(); });
        if (myToggleAn != null) myToggleAn.onValueChanged.AddListener(delegate (bool b) { if (b) modusSetzen(StModus.an); });
        if (myToggleAus != null) myToggleAus.onValueChanged.AddListener(delegate (bool b) { if (b) modusSetzen(StModus.aus); });
        if (myToggleSporadisch != null) myToggleSporadisch.onValueChanged.AddListener(delegate (bool b) { if (b) modusSetzen(StModus.sporadisch); });
        if (myToggleDaemmerung != null) myToggleDaemmerung.onValueChanged.AddListener(delegate (bool b) { if (b) modusSetzen(StModus.Daemmerung); });
        if (myToggleBewegung != null) myToggleBewegung.onValueChanged.AddListener(delegate (bool b) { if (b) modusSetzen(StModus.Bewegungsmelder); });
        if (myButtonLampeObjektG != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(setPos());
        }
    }

    /// <summary>
    /// Removes every listener the menu was given and hides it, so the next open starts clean.
    /// </summary>
    public void MenueLampeLoeschen()
    {
        if (myMenueLampe == null)
        {
            return;
        }
        if (myButtonMenueSchliessen != null) myButtonMenueSchliessen.onClick.RemoveAllListeners();
        if (myButtonLoeschen != null) myButtonLoeschen.onClick.RemoveAllListeners();
        if (mySliderFarbe != null) mySliderFarbe.onValueChanged.RemoveAllListeners();
        if (mySliderSaettigung != null) mySliderSaettigung.onValueChanged.RemoveAllListeners();
        if (mySliderHelligkeit != null) mySliderHelligkeit.onValueChanged.RemoveAllListeners();
        foreach (Toggle t in new Toggle[] { myToggleAn, myToggleAus, myToggleSporadisch, myToggleDaemmerung, myToggleBewegung })
        {
            if (t != null) t.onValueChanged.RemoveAllListeners();
        }
        if (myTextEventbearbeitungLaeuft != null) myTextEventbearbeitungLaeuft.SetActive(false);
        myInactiveScript.deActivate("MenueLampe");
        myMenueLampe = null;
        if (myObjectBedienung != null)
        {
            myObjectBedienung.resetLampe();
        }
    }

    private void modusSetzen(StModus myNeuerModus)
    {
        StopAllCoroutines();
        myModus = myNeuerModus;
        modusAnwenden();
    }

    /// <summary>
    /// Re-entry lock: a slider value set from here would call back; the lock opens at the end of
    /// the frame.
    /// </summary>
    private void farbeSetzen()
    {
        if (mySperre)
        {
            return;
        }
        mySperre = true;
        colorMerk = Color.HSVToRGB(fFarbe, fSaettigung, fHelligkeit);
        if (myAnzeigefeld != null) myAnzeigefeld.color = colorMerk;
        if (bOn) lightOn();
        StartCoroutine(waitFor());
    }

    IEnumerator waitFor()
    {
        yield return new WaitForEndOfFrame();
        mySperre = false;
    }

    IEnumerator setPos()
    {
        // One frame lets the just activated menu lay itself out before it is placed beside the
        // calling button.
        yield return new WaitForEndOfFrame();
        if (myMenueLampe == null || myButtonLampeObjektG == null)
        {
            yield break;
        }
        Transform tBereich = myMenueLampe.transform.Find("VerschiebbarerBereich");
        if (tBereich != null)
        {
            tBereich.GetComponent<RectTransform>().position = myButtonLampeObjektG.GetComponent<RectTransform>().position + 266 * Vector3.right - 100.5f * Vector3.up;
        }
    }

    /// <summary>
    /// Order matters: the batch entry is removed while the id component still exists, links are
    /// cleared before the object is destroyed.
    /// </summary>
    private void OnButtonDeletePressed()
    {
        iDscript myIdS = gameObject.GetComponent<iDscript>();
        if (myIdS != null)
        {
            myBatchScript.deleteStep(myIdS.iD, "");
        }
        MenueLampeLoeschen();
        LLink myLLink = gameObject.GetComponent<LLink>();
        if (myLLink != null) myLLink.clearLinks();
        Destroy(gameObject);
        if (myObjectBedienung != null)
        {
            myObjectBedienung.OnButtonMouseRelPressed();
            myObjectBedienung = null;
        }
    }
}
