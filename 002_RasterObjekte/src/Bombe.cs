/*
 * Places a bomb marker in the scene and lets the user move it on a grid, set its blast force, and
 * then either detonate it as a delayed bomb or store it as a bomb event, recording its actions as
 * steps in the shared Batch script so they can be replayed. Interactive use goes through the
 * MenueBombe panel, whose buttons MenueBombeEinhaengen wires and MenueBombeLoeschen unwires. In
 * replay (batch true) the same handlers run without the menu and read their values from Batch
 * parameters. Event work is tracked by bCreateEventRunning and bChangeEventRunning: defineEvent or
 * the event button start a creation, changeEvent starts an edit, and OnButtonFertigPressed or
 * OnButtonSchliessenPressed write the Event record and Batch entries and clear both flags.
 * Movement buttons step by half the chosen raster, and a temporary Rigidbody sweep then re-checks
 * which directions are still free.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bombe : MonoBehaviour
{

    /// <summary>
    /// True while replaying: handlers then skip the menu and take type, position and force from the
    /// Batch parameters.
    /// </summary>
    public bool batch;

    public ObjektBedienung myObjektBedienung;
    public GameObject myObjektButton;
    public bool bZeiger;
    /// <summary>
    /// When set, BatchEintragen adds the IdOri attribute and the copy parameters to the first step
    /// it writes.
    /// </summary>
    public bool bCopy;
    public int IdOri;

    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private GameObject myInstObj, myVorlagen, myMenueBombe;
    private Color myColorRahmenAlt;
    private GameObject myTextEventbearteitungLaeuft;
    private Image myImageBackground;


    private Rigidbody myRigid;
    private GameObject myBombV;
    private Transform myBombenDir;

    /// <summary>
    /// Blast force; the slider is initialised from it and it is read back from the slider before
    /// use. It is rounded to an int only when handed to the spawned delayed bomb.
    /// </summary>
    private float fBombForce = 2;
    public bombenTyp myTyp;

    private Button myButtonBombeEvent, myButtonBombeVerzoegert, myButtonOst, myButtonWest, myButtonSued, myButtonNord,
        myButtonHoch, myButtonRunter, myButtonRasterPlus, myButtonRasterMinus;
    private Button myButtonFertig, myButtonZuenden, myButtonLoeschen, myButtonSchliessen;
    private Slider myBombForceSlider;
    /// <summary>
    /// The *EventAlt values hold the event's stored data as loaded by changeEvent, so
    /// BatchEintragenEvent can tell what changed. Until then the position is negative infinity and
    /// the force is NaN; NaN compares unequal to every float, so any force counts as changed.
    /// </summary>
    private Vector3 posEventAlt = Vector3.negativeInfinity;
    private float fSprengkraftEventAlt = float.NaN;
    private bombenTyp myTypEventAlt;

    private Event myLastEventUebergeben;
    private bool bCreateEventRunning = false, bChangeEventRunning;
    private Eventsteuerung myEventsteuerung;
    private bool bFirstEvent = true;

    /// <summary>
    /// The *Alt values hold the bomb's own type, position and force. They are snapshotted by
    /// changeEvent or the first BatchEintragen, and OnButtonFertigPressed restores them after an
    /// event edit.
    /// </summary>
    private bombenTyp myTypAlt;
    private iDscript myIdScript;

    /// <summary>
    /// True until the bomb's first Batch step has been written; it decides between writing a new
    /// step and writing a change.
    /// </summary>
    private bool bErstdurchlauf = true;
    private Text myRasterWert;
    private int[] zulRaster;
    private RasterObjekte.Raster myRasterScript;
    /// <summary>
    /// Static, so all Bombe instances share it, and each Start resets it. The value 0 means the
    /// automatic raster, Length+1 means rasterBombeDefault, and 1..Length index zulRaster at i-1.
    /// </summary>
    private static int bombeRasterIndex = int.MaxValue;

    private Vector3 posAlt = Vector3.negativeInfinity;
    private float fSprengkraftAlt = float.NaN;

    private int rasterBombeDefault = 10;

    private RaycastHit[] myHits;

    // Start is called before the first frame update
    void Start()
    {

        // References are looked up by object name, so these scene objects must exist before the
        // first frame of any Bombe.
        GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        this.gameObject.name = "Bombe" + myInactiveScript.GetBombeNummer();


        Vector3 posCube = this.transform.position;
        myInstObj = GameObject.Find("InstObjekte");
        myBombenDir = myInstObj.transform.Find("ObjekteEventsteuerung/Bomben");
        // Reparents the bomb under the Bomben group and restores the position captured just
        // before.
        this.transform.SetParent(myBombenDir);
        this.transform.position = posCube;

        myBombV = myVorlagen.transform.Find("BombeVerzoegert").gameObject;

        // Interactive: hook up the menu and remember the frame's material colour so it can be
        // restored after event editing. In batch mode the colour stays default, which equals
        // Color.clear.
        if (!batch)
        {
            MenueBombeEinhaengen();
            myColorRahmenAlt = myImageBackground.material.color;
        }
        else
        {
            myTyp = myBatchScript.getParameterBombenTyp();
            this.fBombForce = myBatchScript.getParameterFloat("Force");
            this.transform.position = myBatchScript.getPosition();
            // Replays the recorded type: a delayed bomb is spawned and this marker destroyed at
            // once, while an event bomb goes straight through the event creation path.
            switch (myTyp)
            {
                case (bombenTyp.verzoegert):
                    OnButtonBombeVerzoegertPressed();
                    break;
                case (bombenTyp.ev):
                    this.transform.position = myBatchScript.getPosition();
                    OnButtonBombeEventPressed();
                    break;
                default: break;
            }
        }
        myRasterScript = myStillstandskamera.gameObject.GetComponent<RasterObjekte.Raster>();
        zulRaster = myRasterScript.GetRasterArray();
        // Starts every bomb on the "b" entry, i.e. the default raster of 10.
        bombeRasterIndex = zulRaster.Length + 1;
    }

    /// <summary>
    /// Activates the shared bomb menu and binds its buttons to this instance. Buttons are matched
    /// by exact GameObject name, and inactive children are included. A name missing from the menu
    /// leaves its field null, and the AddListener calls below would then throw.
    /// </summary>
    public void MenueBombeEinhaengen()
    {
        myInactiveScript.activate("MenueBombe");
        myMenueBombe = myInactiveScript.GetObject("MenueBombe");
        Component[] components = myMenueBombe.GetComponentsInChildren<Button>(true);

        foreach (Button b in components)
        {
            if (b.name == "ButtonBombeEvent")
            {
                myButtonBombeEvent = b;
            }
            if (b.name == "ButtonBombeVerzoegert")
            {
                myButtonBombeVerzoegert = b;
            }
            if (b.name == "ButtonOst")
            {
                myButtonOst = b;
            }
            if (b.name == "ButtonWest")
            {
                myButtonWest = b;
            }
            if (b.name == "ButtonNord")
            {
                myButtonNord = b;
            }
            if (b.name == "ButtonSued")
            {
                myButtonSued = b;
            }
            if (b.name == "ButtonHoch")
            {
                myButtonHoch = b;
            }
            if (b.name == "ButtonRunter")
            {
                myButtonRunter = b;
            }
            if (b.name == "ButtonRaster+")
            {
                myButtonRasterPlus = b;
            }
            if (b.name == "ButtonRaster-")
            {
                myButtonRasterMinus = b;
            }
            if (b.name == "ButtonFertig")
            {
                myButtonFertig = b;
            }
            if (b.name == "ButtonZuenden")
            {
                myButtonZuenden = b;
            }
            if (b.name == "ButtonAllesLoeschen")
            {
                myButtonLoeschen = b;
            }
            if (b.name == "ButtonMenueSchliessen")
            {
                myButtonSchliessen = b;
            }
        }
        // On the first pass both type choices are offered; for a delayed bomb the finish and
        // ignite buttons are then disabled, since choosing that type already detonates it.
        if (this.bErstdurchlauf)
        {
            this.myButtonBombeEvent.interactable = true;
            this.myButtonBombeVerzoegert.interactable = true;
        }

        myButtonBombeEvent.onClick.AddListener(OnButtonBombeEventPressed);
        myButtonBombeVerzoegert.onClick.AddListener(OnButtonBombeVerzoegertPressed);
        myButtonOst.onClick.AddListener(OnButtonOstVerschiebenPressed);
        myButtonWest.onClick.AddListener(OnButtonWestVerschiebenPressed);
        myButtonNord.onClick.AddListener(OnButtonNordVerschiebenPressed);
        myButtonSued.onClick.AddListener(OnButtonSuedVerschiebenPressed);
        myButtonHoch.onClick.AddListener(OnButtonHochVerschiebenPressed);
        myButtonRunter.onClick.AddListener(OnButtonRunterVerschiebenPressed);
        myButtonRasterPlus.onClick.AddListener(OnButtonBombeRasterPlusPressed);
        myButtonRasterMinus.onClick.AddListener(OnButtonBombeRasterMinusPressed);
        myButtonLoeschen.onClick.AddListener(OnButtonLoeschenPressed);
        myButtonFertig.onClick.AddListener(OnButtonFertigPressed);
        myButtonZuenden.onClick.AddListener(OnButtonZuendenPressed);
        myButtonSchliessen.onClick.AddListener(OnButtonSchliessenPressed);
        if (myTyp == bombenTyp.verzoegert)
        {
            myButtonZuenden.interactable = false;
            myButtonFertig.interactable = false;
            myButtonLoeschen.interactable = true;
        }
        myBombForceSlider = myMenueBombe.transform.Find("VerschiebbarerBereich/GruppeSprengkraft/SliderSprengkraft").gameObject.GetComponent<Slider>();
        myBombForceSlider.value = fBombForce;
        myTextEventbearteitungLaeuft = myMenueBombe.transform.Find("VerschiebbarerBereich/TextEventbearbeitungLaeuft").gameObject;
        myImageBackground = myMenueBombe.transform.Find("VerschiebbarerBereich/Rahmen").GetComponent<Image>();
        // The menu is positioned one frame later, at the end of the frame.
        StartCoroutine(setPos());
    }

    /// <summary>
    /// Unbinds every button listener and deactivates the menu. The menu object is looked up by
    /// name, so listeners left on it would otherwise keep calling into this component. Doing
    /// nothing when no menu is hooked makes repeated calls harmless.
    /// </summary>
    public void MenueBombeLoeschen()
    {
        if (myMenueBombe == null)
            return;
        myButtonBombeEvent.onClick.RemoveAllListeners();
        myButtonBombeEvent = null;
        myButtonBombeVerzoegert.onClick.RemoveAllListeners();
        myButtonBombeVerzoegert = null;
        myButtonOst.onClick.RemoveAllListeners();
        myButtonOst = null;
        myButtonWest.onClick.RemoveAllListeners();
        myButtonWest = null;
        myButtonNord.onClick.RemoveAllListeners();
        myButtonNord = null;
        myButtonSued.onClick.RemoveAllListeners();
        myButtonSued = null;
        myButtonHoch.onClick.RemoveAllListeners();
        myButtonHoch = null;
        myButtonRunter.onClick.RemoveAllListeners();
        myButtonRunter = null;
        myButtonRasterPlus.onClick.RemoveAllListeners();
        myButtonRasterPlus = null;
        myButtonRasterMinus.onClick.RemoveAllListeners();
        myButtonRasterMinus = null;
        myButtonLoeschen.onClick.RemoveAllListeners();
        myButtonLoeschen = null;
        myButtonFertig.onClick.RemoveAllListeners();
        myButtonFertig = null;
        myButtonZuenden.onClick.RemoveAllListeners();
        myButtonZuenden = null;
        myButtonSchliessen.onClick.RemoveAllListeners();
        myButtonSchliessen = null;

        myInactiveScript.deActivate("MenueBombe");
        myMenueBombe = null;
    }

    /// <summary>
    /// Waits for the end of the frame, then places the menu's scrollable area next to the object
    /// button. The offset is (116, -131) without an ObjektBedienung and (177, -132) with one.
    /// </summary>
    IEnumerator setPos()
    {
        yield return new WaitForEndOfFrame();
        RectTransform myScrollMenu = myMenueBombe.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();
        if (myObjektBedienung == null)
        {
            myScrollMenu.position = myObjektButton.GetComponent<RectTransform>().position + 116 * Vector3.right - 131 * Vector3.up;
        }
        else
        {
            myScrollMenu.position = myObjektButton.GetComponent<RectTransform>().position + 177 * Vector3.right - 132 * Vector3.up;
        }

    }


    /// <summary>
    /// Starts creating a bomb event. Interactively it locks the type buttons and enables finish and
    /// ignite; in batch mode it finishes immediately with the recorded values.
    /// </summary>
    void OnButtonBombeEventPressed()
    {
        myTyp = bombenTyp.ev;
        bCreateEventRunning = true;
        if (!batch)
        {
            myButtonBombeVerzoegert.interactable = false;
            myButtonBombeEvent.interactable = false;
            myButtonZuenden.interactable = true;
            myButtonFertig.interactable = true;
        }
        else
            OnButtonFertigPressed();
    }

    void OnButtonBombeVerzoegertPressed()
    { OnButtonBombeVerzoegertPressed(false); }

    /// <summary>
    /// Detonates: a copy of the BombeVerzoegert template is spawned at the bomb position with the
    /// current force, a "Bombe" step is recorded unless bSperreBatch is set, and this marker is
    /// destroyed. activateEvent passes true so replaying an event does not write a second step.
    /// </summary>
    void OnButtonBombeVerzoegertPressed(bool bSperreBatch)
    {
        myInactiveScript.StartExplosion();
        myTyp = bombenTyp.verzoegert;

        // The button is null when no menu is hooked, for example in batch mode; the slider is only
        // read when it exists.
        if (this.myButtonBombeVerzoegert != null)
        {
            this.myButtonBombeVerzoegert.interactable = false;
            this.myButtonBombeEvent.interactable = false;
            fBombForce = myBombForceSlider.value;
        }
        myStillstandskamera.bGoBack = true;
        GameObject myBomb = Object.Instantiate(myBombV);
        BombenscriptVerzoegert myBombscript = myBomb.GetComponent<BombenscriptVerzoegert>();
        // Batch force is truncated by the int cast, while the interactive path rounds: 2.6 gives 2
        // here and 3 below.
        if (batch)
        {
            Vector3 pos = myBatchScript.getPosition();
            myBomb.transform.position = pos;
            myBombscript.myPosition = pos;
            this.fBombForce = myBatchScript.getParameterFloat("Force");
            myBombscript.bombForce = (int)this.fBombForce;
            Vector3 m_Forward = myBatchScript.getParameterVector3("Forward");
            // Puts this object 200 units back along the recorded forward direction and turns it
            // toward the bomb, so the forward written below matches the recorded one.
            transform.position = pos - 200 * m_Forward;
            transform.LookAt(myBomb.transform);
        }
        else
        {
            myBomb.transform.position = this.transform.position;
            myBombscript.myPosition = this.transform.position;
            int iBombForce = Mathf.RoundToInt(fBombForce);
            myBombscript.bombForce = iBombForce;
        }
        // The spawned copy is only activated after its position and force are set.
        myBomb.SetActive(true);

        MenueBombeLoeschen();
        if (!bSperreBatch)
        {
            myBatchScript.beginStep("Bombe", 1, "Bombe");
            myBatchScript.addParameter("Position", myBombscript.myPosition);
            myBatchScript.addParameter("Force", this.fBombForce);
            myBatchScript.addParameter("Forward", transform.forward);
            myBatchScript.addParameter(myTyp);
            myBatchScript.stepEnd(15f);
        }
        if (this.myObjektBedienung != null)
        {
            this.myObjektBedienung.OnButtonMouseRelPressed();
        }
        // Destroy takes effect at the end of the frame, so the rest of the caller's code still
        // runs.
        Destroy(this.gameObject);
    }

    void OnButtonSchliessenPressed()
    { OnButtonSchliessenPressed(false); }
    /// <summary>
    /// The parameter shadows the batch field. Closing during an event creation stores only name,
    /// path, kind and type in a fresh bomb record; closing during an edit updates only the type;
    /// otherwise the menu is simply closed. In every case both event flags are cleared.
    /// </summary>
    void OnButtonSchliessenPressed(bool batch)
    {
        if (bCreateEventRunning && myLastEventUebergeben != null)
        {
            myLastEventUebergeben.myDatensatz.nameObjekt = this.gameObject.name;
            myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(this.gameObject);
            myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.bombe;
            myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz = new DatensatzEventBombe();
            DatensatzEventBombe myBombendaten = myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz;
            if (!batch)
            {
                myBombendaten.myTyp = this.myTyp;
            }
            else
            {
                myBombendaten.myTyp = myBatchScript.getParameterBombenTyp();
            }
            BatchEintragenEvent();
            if (!batch)
                this.WerteZurueckstellen();
        }
        else if (bChangeEventRunning)
        {
            if (!batch)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp = myTyp;
            }
            else
            {
                // In batch mode the type is kept unless the replayed step carries a bomb type
                // other than none.
                if (myBatchScript.getParameterBombenTyp() != bombenTyp.none)
                {
                    myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp = myTyp;
                }
            }
            BatchEintragenEvent();
            if (!batch)
                this.WerteZurueckstellen();
        }
        else
        {
            if (bChangeEventRunning || bCreateEventRunning)
                this.BatchEintragenEvent();
            MenueBombeLoeschen();
            myBatchScript.stepEnd();
        }
        bChangeEventRunning = false;
        bCreateEventRunning = false;
    }

    /// <summary>
    /// Finishes the current action in one of three ways: completing an event creation, applying an
    /// event edit, or recording a plain bomb placement. Afterwards both event flags are cleared and
    /// bErstdurchlauf is false.
    /// </summary>
    void OnButtonFertigPressed()
    {
        if (!batch)
            fBombForce = myBombForceSlider.value;
        if (bCreateEventRunning)
        {
            // On the first finish a new Event is generated and defineEvent links it to this bomb.
            // Because bFirstEvent is still true, defineEvent returns without recording, and the
            // steps below do it.
            if (bFirstEvent)
            {
                myEventsteuerung = myInstObj.transform.Find("ObjekteEventsteuerung").gameObject.GetComponent<Eventsteuerung>();
                myLastEventUebergeben = myEventsteuerung.generateNewEvent();
                this.defineEvent(myLastEventUebergeben, batch);
            }

            myLastEventUebergeben.myDatensatz.nameObjekt = this.gameObject.name;
            myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(this.gameObject);
            myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.bombe;
            myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz = new DatensatzEventBombe();
            DatensatzEventBombe myBombendaten = myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz;
            if (!batch)
            {
                myBombendaten.pos = this.transform.position;
                myBombendaten.fSprengkraft = this.fBombForce;
                myBombendaten.myTyp = this.myTyp;
            }
            else
            {
                myBombendaten.pos = myBatchScript.getPosition();
                myBombendaten.fSprengkraft = myBatchScript.getParameterFloat("Force");
                myBombendaten.myTyp = myBatchScript.getParameterBombenTyp();
            }

            // The bomb's own step is written before the event step, since BatchEintragenEvent
            // reads the bomb's iDscript as IdObj.
            if (bFirstEvent)
                this.BatchEintragen();
            this.BatchEintragenEvent();

            if (!batch)
            {
                MenueBombeLoeschen();
                myTextEventbearteitungLaeuft.SetActive(false);
                myImageBackground.color = myColorRahmenAlt;
            }
            else if (myBatchScript.setPosReleased())
            {
                myStillstandskamera.transform.position = this.transform.position;
                positionNachfahren(-Vector3.forward * 20);
            }

            myBatchScript.stepEnd();
            bFirstEvent = false;
        }
        else if (bChangeEventRunning)
        {
            if (!batch)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.pos = this.transform.position;
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp = myTyp;
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.fSprengkraft = this.fBombForce;
            }
            else
            {
                // In batch mode only fields present in the step are applied: negative infinity
                // marks a missing position, none a missing type and NaN a missing force.
                if (!myBatchScript.getPosition().Equals(Vector3.negativeInfinity))
                {
                    myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.pos = transform.position;
                }
                myTyp = myBatchScript.getParameterBombenTyp();
                if (myTyp != bombenTyp.none)
                {
                    myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp = myTyp;
                }
                if (!float.IsNaN(myBatchScript.getParameterFloat("Force")))
                {
                    myLastEventUebergeben.myDatensatz.myEventdatensatz.myBombendatensatz.fSprengkraft = this.fBombForce;
                }
            }
            this.BatchEintragenEvent();
            // changeEvent moved the bomb to the event's values; this puts back the bomb's own
            // position, type and force.
            this.transform.position = posAlt;
            myTyp = myTypAlt;
            fBombForce = fSprengkraftAlt;
            if (!batch)
            {
                MenueBombeLoeschen();
                myTextEventbearteitungLaeuft.SetActive(false);
                myImageBackground.color = myColorRahmenAlt;
            }
            myBatchScript.stepEnd();
        }
        else
        {
            this.BatchEintragen();

            if (!batch)
            {
                MenueBombeLoeschen();
                myTextEventbearteitungLaeuft.SetActive(false);
                // Color.clear is the default colour, left when the frame colour was never
                // captured, so it is not applied to the frame.
                if (myColorRahmenAlt != Color.clear)
                {
                    myImageBackground.color = myColorRahmenAlt;
                }
                myBatchScript.stepEnd();
            }
            else
            {
                myStillstandskamera.transform.position = transform.position;
                positionNachfahren(-Vector3.forward * 20);
                myBatchScript.stepEnd();
            }
        }
        bCreateEventRunning = false;
        bChangeEventRunning = false;
        if (myObjektBedienung != null)
        {
            myObjektBedienung.resetBombe();
        }
        bErstdurchlauf = false;
    }

    /// <summary>
    /// Ignites immediately: the creation flag is cleared first, then the bomb detonates as a
    /// delayed bomb.
    /// </summary>
    void OnButtonZuendenPressed()
    {
        bCreateEventRunning = false;
        OnButtonBombeVerzoegertPressed();
        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
        }
    }

    /// <summary>
    /// Deletes the bomb: its Batch step is removed when an iDscript identifies it, then the menu is
    /// closed and the object destroyed.
    /// </summary>
    void OnButtonLoeschenPressed()
    {
        iDscript myIdscript = null;
        try
        {
            myIdscript = this.gameObject.GetComponent<iDscript>();
        }
        catch { }
        if (myIdscript != null)
        {
            this.myBatchScript.deleteStep(myIdscript.iD);
        }
        MenueBombeLoeschen();
        Destroy(this.gameObject);
    }

    public void changeEvent(Event myEventAct)
    {
        this.changeEvent(myEventAct, false);
    }

    /// <summary>
    /// Begins editing an existing bomb event. The bomb's own values are saved in the *Alt fields,
    /// the event's stored values are loaded into the bomb, and they are also kept in the *EventAlt
    /// fields for change detection. References are fetched again here rather than relying on Start.
    /// In batch mode the edit is closed at once through the change branch of
    /// OnButtonSchliessenPressed.
    /// </summary>
    public void changeEvent(Event myEventAct, bool bBatch)
    {
        batch = bBatch;
        this.bChangeEventRunning = true;
        this.bCreateEventRunning = false;
        myLastEventUebergeben = myEventAct;
        GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myEventsteuerung = myInstObj.transform.Find("ObjekteEventsteuerung").gameObject.GetComponent<Eventsteuerung>();

        myTypAlt = myTyp;
        posAlt = this.transform.position;
        fSprengkraftAlt = fBombForce;

        this.myTyp = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp;
        this.transform.position = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.pos;
        this.fBombForce = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.fSprengkraft;

        myTypEventAlt = myTyp;
        posEventAlt = this.transform.position;
        fSprengkraftEventAlt = fBombForce;

        // Interactive editing shows the "editing" text, tints the frame with the event colour, and
        // allows only finishing.
        if (!batch)
        {
            MenueBombeEinhaengen();
            myTextEventbearteitungLaeuft.SetActive(true);
            myColorRahmenAlt = myImageBackground.material.color;
            myImageBackground.color = Event.myBackgroundEventColor;
            myButtonFertig.interactable = true;
            myButtonLoeschen.interactable = false;
            myButtonZuenden.interactable = false;
        }
        else
        {
            OnButtonSchliessenPressed(batch);
        }
    }

    public void defineEvent(Event myEventAct) { defineEvent(myEventAct, false); }
    /// <summary>
    /// Marks this bomb as the source of the given event. It links the event to this object's path,
    /// and unless this is the first event it records the event and opens the menu in editing mode,
    /// or closes it at once in batch mode.
    /// </summary>
    public void defineEvent(Event myEventAct, bool bBatch)
    {
        batch = bBatch;

        this.bCreateEventRunning = true;
        bChangeEventRunning = false;
        myLastEventUebergeben = myEventAct;
        myTypAlt = myTyp;
        LLink myChild = myEventAct.transform.GetComponent<LLink>();
        GameObject myGO = gameObject;
        string sPfad = "";
        // Builds the path by walking up the parents until an object named "InstObjekte"; Bombe3
        // under Bomben under ObjekteEventsteuerung gives "/ObjekteEventsteuerung/Bomben/Bombe3".
        // An ancestor with that name is required, or the parent lookup fails.
        while (myGO.name != "InstObjekte")
        {
            sPfad = "/" + myGO.name + sPfad;
            myGO = myGO.transform.parent.gameObject;
        }
        myChild.makeLink("InstObjekte" + sPfad, lTyp.isEvent);
        myEventAct.mySelectArt = Eventsteuerung.selectArt.bombe;

        myLastEventUebergeben = myEventAct;

        if (!bFirstEvent)
        {
            this.BatchEintragenEvent();
            if (!batch)
            {
                MenueBombeEinhaengen();
                myTextEventbearteitungLaeuft.SetActive(true);
                myColorRahmenAlt = myImageBackground.material.color;
                myImageBackground.color = Event.myBackgroundEventColor;
                myButtonFertig.interactable = true;
                myButtonZuenden.interactable = false;
                myButtonLoeschen.interactable = false;
            }
            else
            {
                OnButtonSchliessenPressed(bBatch);
            }
        }
    }

    /// <summary>
    /// Ends event editing: hides the editing text, restores the frame colour if one was captured,
    /// closes the menu interactively, and ends the Batch step. With no editing text hooked (menu
    /// never opened) nothing is done.
    /// </summary>
    void WerteZurueckstellen()
    {
        if (myTextEventbearteitungLaeuft == null)
            return;
        myTextEventbearteitungLaeuft.SetActive(false);
        if (myColorRahmenAlt != Color.clear)
        {
            myImageBackground.color = myColorRahmenAlt;
        }

        if (!batch)
        {
            MenueBombeLoeschen();
        }
        myBatchScript.stepEnd();
    }


    /// <summary>
    /// Records the bomb in the Batch script. The first call writes a full "Bombe" step and
    /// snapshots position, force and type as the reference values. Later calls write only what
    /// differs from that snapshot; the type is not compared here.
    /// </summary>
    public void BatchEintragen()
    {

        myBatchScript.setBasis();
        if (bErstdurchlauf)
        {
            int iStepNr = myBatchScript.beginStep(this.gameObject.name, 1, "Bombe");
            int iIDalt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(this.gameObject, iStepNr, iIDalt);
            myBatchScript.addParameter("Position", this.gameObject.transform.position);
            myBatchScript.addParameter("PfadBombe", myBatchScript.getPfadname(this.gameObject));
            myBatchScript.addParameter("Force", this.fBombForce);
            myBatchScript.addParameter("Forward", transform.forward);
            myBatchScript.addParameter(this.myTyp);
            // In the copy case the IdOri attribute, the copy id and the copy's path are added to
            // the step opened above.
            myBatchScript.setIdCopy(iStepNr);

            if (this.bCopy)
            {
                myBatchScript.addAttribute("IdOri", this.IdOri);
                myBatchScript.addParameter("IdBasisC", myBatchScript.iDCopy);
                string pfadKopie = myBatchScript.getPfadname(this.gameObject);
                myBatchScript.addParameter("PfadKopie", pfadKopie);
            }
            this.posAlt = this.gameObject.transform.position;
            fSprengkraftAlt = fBombForce;
            myTypAlt = myTyp;
            bErstdurchlauf = false;
        }
        else
        {
            myBatchScript.setBasis();
            try
            {
                myIdScript = this.gameObject.GetComponent<iDscript>();
            }
            catch { }
            if (myIdScript != null)
            {
                bool bWritten = false;
                // The first changed value opens a change entry with changeParameter; a second one
                // is appended with addParameter. The bomb path is added each time.
                if (this.gameObject.transform.position != posAlt)
                {
                    myBatchScript.changeParameter("Position", this.gameObject.transform.position, myIdScript, myBatchScript.getAttributAltInt("ID"));
                    myBatchScript.addParameter("PfadBombe", myBatchScript.getPfadname(this.gameObject));
                    bWritten = true;
                }
                if (fBombForce != fSprengkraftAlt)
                {
                    if (!bWritten)
                    {
                        myBatchScript.changeParameter("Force", fBombForce, myIdScript, myBatchScript.getAttributAltInt("ID"));
                        myBatchScript.addParameter("PfadBombe", myBatchScript.getPfadname(this.gameObject));
                    }
                    else
                    {
                        myBatchScript.addParameter("Force", fBombForce);
                        myBatchScript.addParameter("PfadBombe", myBatchScript.getPfadname(this.gameObject));
                    }
                    bWritten = true;
                }
            }
        }

    }

    public void BatchEintragenEvent() { BatchEintragenEvent(false); }
    /// <summary>
    /// Records the current event. During a creation (and without b2) a new "Evt" step is written,
    /// carrying the event kind, the bomb path, the bomb's id as IdObj, and the type. Otherwise the
    /// values that differ from those loaded by changeEvent are written as changes against the
    /// event's iDscript.
    /// </summary>
    public void BatchEintragenEvent(bool b2)
    {
        myBatchScript.setBasis();
        if (bCreateEventRunning && !b2)
        {
            int iEventNr = myBatchScript.beginStep(myLastEventUebergeben.name, 1, "Evt");
            myBatchScript.addParameter("EventArt", (int)myLastEventUebergeben.mySelectArt);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(this.gameObject));
            // Requires the bomb to carry an iDscript, which BatchEintragen stores on its first
            // call.
            iDscript myIdScript = this.gameObject.GetComponent<iDscript>();
            myBatchScript.addAttribute("IdObj", myIdScript.iD);
            int iIDalt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(myLastEventUebergeben.gameObject, iEventNr, iIDalt);
            myBatchScript.addParameter(myTyp);
        }
        else
        {
            myIdScript = myLastEventUebergeben.GetComponent<iDscript>();
            if (myIdScript != null)
            {
                bool bWritten = false;
                // A type change opens the change entry; a later position or force change is then
                // appended to it.
                if (myTyp != myTypEventAlt)
                {
                    myBatchScript.changeParameter(myTyp,
                        myIdScript, myBatchScript.getAttributAltInt("ID"));
                    bWritten = true;
                }
                if (transform.position != posEventAlt)
                {
                    if (!bWritten)
                    {
                        myBatchScript.changeParameter("Position", transform.position,
                            myIdScript, myBatchScript.getAttributAltInt("ID"));
                    }
                    else
                    {
                        myBatchScript.addParameter("Position", transform.position);
                    }
                }
                if (this.fBombForce != fSprengkraftEventAlt)
                {
                    if (!bWritten)
                    {
                        myBatchScript.changeParameter("Force", this.fBombForce,
                            myIdScript, myBatchScript.getAttributAltInt("ID"));
                    }
                    else
                    {
                        myBatchScript.addParameter("Force", this.fBombForce);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires the bomb stored in an event. The event's values are loaded, each object reached
    /// through this bomb's child links is destroyed along with its Batch step, the bomb's own step
    /// is deleted, and it then detonates without writing a new step.
    /// </summary>
    public void activateEvent(Event myEventAct)
    {
        this.myLastEventUebergeben = myEventAct;
        myTyp = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.myTyp;
        this.transform.position = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.pos;
        this.fBombForce = myEventAct.myDatensatz.myEventdatensatz.myBombendatensatz.fSprengkraft;

        int iChildCount = transform.childCount;
        for (int i = 0; i < iChildCount; i++)
        {
            // Each child must carry a GLink whose target path GameObject.Find can resolve. If Find
            // returns null, the call below throws and the catch leaves the id null, so no step is
            // deleted.
            GameObject myChild = GameObject.Find(transform.GetChild(i).gameObject.GetComponent<GLink>().myCLink.pfadNameZiel);
            iDscript myIdScriptZiel = null;
            try
            {
                myIdScriptZiel = myChild.GetComponent<iDscript>();
            }
            catch { }
            if (myIdScriptZiel != null)
            {
                myBatchScript.deleteStep(myIdScriptZiel.iD);
            }
            Destroy(myChild);
        }

        iDscript myIdScript = null;
        try
        {
            myIdScript = this.gameObject.GetComponent<iDscript>();
        }
        catch { }
        if (myIdScript != null)
        {
            myBatchScript.deleteStep(myIdScript.iD);
        }

        // Cleared so the detonation takes the interactive branch, with the bomb's current position
        // and rounded force.
        batch = false;
        OnButtonBombeVerzoegertPressed(true);
    }

    /// <summary>
    /// Steps the shared raster index down, wrapping from 0 to Length+1. With three raster values
    /// and index 4 ("b"), one press gives index 3 and shows zulRaster[2]; from 0 it returns to 4.
    /// </summary>
    public void OnButtonBombeRasterPlusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueBombe.transform.Find("VerschiebbarerBereich/GruppeRaster/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bombeRasterIndex == 0)
            bombeRasterIndex = zulRaster.Length + 1;
        else bombeRasterIndex -= 1;

        if (bombeRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (bombeRasterIndex == zulRaster.Length + 1)
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[bombeRasterIndex - 1].ToString();
        }
    }

    /// <summary>
    /// Steps the shared raster index up, wrapping from Length+1 to 0. With three raster values,
    /// index 4 ("b") goes to 0 ("a"), and 1 shows zulRaster[0].
    /// </summary>
    public void OnButtonBombeRasterMinusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueBombe.transform.Find("VerschiebbarerBereich/GruppeRaster/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bombeRasterIndex == zulRaster.Length + 1)
            bombeRasterIndex = 0;
        else bombeRasterIndex += 1;

        if (bombeRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (bombeRasterIndex == zulRaster.Length + 1)
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[bombeRasterIndex - 1].ToString();
        }
    }

    /// <summary>
    /// Returns the step size for the current raster choice. Index 0 asks the Raster script for its
    /// current raster, Length+1 gives 10, and any other index gives zulRaster[index-1]. If no
    /// Raster script is found on the camera or on this object, 20 is returned.
    /// </summary>
    public int GetRasterBombe()
    {
        if (myRasterScript == null)
        {
            myRasterScript = this.gameObject.GetComponent<RasterObjekte.Raster>();
        }
        if (myRasterScript == null)
            return 20;
        if (bombeRasterIndex == 0)
            return myRasterScript.GetRaster();
        else if (bombeRasterIndex == zulRaster.Length + 1)
            return rasterBombeDefault;
        return zulRaster[bombeRasterIndex - 1];
    }

    /// <summary>
    /// True only when the automatic raster ("a", index 0) is chosen.
    /// </summary>
    public bool GetRasterBombeAuto()
    {
        if (bombeRasterIndex == 0)
            return true;
        return false;
    }
    /// <summary>
    /// Each move is half the raster: with raster 10 the bomb and the still camera move 5 units. The
    /// button states are refreshed in between.
    /// </summary>
    void OnButtonNordVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.forward / 2;
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.forward / 2;
    }

    void OnButtonSuedVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.back / 2;
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.back / 2;
    }

    void OnButtonOstVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.right / 2;
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.right / 2;
    }

    void OnButtonWestVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.left / 2;
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.left / 2;
    }

    void OnButtonHochVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.up / 2;
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.up / 2;
    }

    void OnButtonRunterVerschiebenPressed()
    {
        this.gameObject.transform.position += GetRasterBombe() * Vector3.down / 2;
        // Keeps the bomb at least half a unit above ground. At y 3 with raster 10 it would reach
        // -2, so it is lifted by 2.51 to y 0.51, and the camera is lifted by the same amount.
        if (this.gameObject.transform.position.y < 0.499f)
        {
            Vector3 diff = Vector3.up * (-this.gameObject.transform.position.y + 0.5f + 0.01f);
            this.gameObject.transform.position += diff;
            this.myStillstandskamera.transform.position += diff;
        }
        KnopffreigabeAktualisieren();
        myStillstandskamera.transform.position += GetRasterBombe() * Vector3.down / 2;
    }

    /// <summary>
    /// Enables or disables the move buttons depending on whether something lies within one step. A
    /// temporary Rigidbody is added, the bomb is shrunk by 0.1 per axis so that objects merely
    /// touching it are not hit, and it is swept in each direction. Scale and position are then
    /// restored and the Rigidbody removed.
    /// </summary>
    private void KnopffreigabeAktualisieren()
    {
        if (myRigid == null)
            myRigidGet();
        myRigid.transform.localScale -= 0.1f * Vector3.up;
        myRigid.transform.localScale -= 0.1f * Vector3.forward;
        myRigid.transform.localScale -= 0.1f * Vector3.right;
        RaycastHit myInfo;
        // North sweeps half the raster minus 0.01; the other three directions sweep half the
        // raster minus 0.1.
        if (SweepTestX(myRigid, Vector3.forward, out myInfo, GetRasterBombe() / 2f - 0.01f))
        {
            myButtonNord.interactable = false;
        }
        else
        {
            myButtonNord.interactable = true;
        }
        if (SweepTestX(myRigid, -Vector3.forward, out myInfo, GetRasterBombe() / 2f - 0.1f))
        {
            myButtonSued.interactable = false;
        }
        else
        {
            myButtonSued.interactable = true;
        }
        if (SweepTestX(myRigid, Vector3.right, out myInfo, GetRasterBombe() / 2f - 0.1f))
        {
            myButtonOst.interactable = false;
        }
        else
        {
            myButtonOst.interactable = true;
        }
        if (SweepTestX(myRigid, -Vector3.right, out myInfo, GetRasterBombe() / 2f - 0.1f))
        {
            myButtonWest.interactable = false;
        }
        else
        {
            myButtonWest.interactable = true;
        }
        // Upward movement is never blocked.
        myButtonHoch.interactable = true;

        // For the downward test the bomb is lowered half a unit and swept 0.1 further; any hit
        // blocks moving down.
        myRigid.transform.position -= 0.5f * Vector3.up;
        if (SweepTestX(myRigid, -Vector3.up, out myInfo, 0.1f))
        {
            myButtonRunter.interactable = false;
        }
        else
        {
            myButtonRunter.interactable = true;
        }
        myRigid.transform.localScale += 0.1f * Vector3.up;
        myRigid.transform.localScale += 0.1f * Vector3.forward;
        myRigid.transform.localScale += 0.1f * Vector3.right;
        myRigid.transform.position += 0.5f * Vector3.up;
        myRigidDel();
    }

    /// <summary>
    /// Sweeps the body and reports the nearest hit, ignoring any collider named
    /// "Stillstandskamera". 1000 marks "no hit", so true means at least one other collider lay
    /// within the distance. With no hit, the out value is a default RaycastHit.
    /// </summary>
    private bool SweepTestX(Rigidbody myRigidX, Vector3 myDirection, out RaycastHit myHitInfoX, float myDistance)
    {
        myHits = myRigidX.SweepTestAll(myDirection, myDistance);
        myHitInfoX = new RaycastHit();
        float myDistanceAct = 1000;
        foreach (RaycastHit hit in myHits)
        {
            if (hit.collider.gameObject.name == "Stillstandskamera")
                continue;
            if (hit.distance < myDistanceAct)
            {
                myHitInfoX = hit;
                myDistanceAct = hit.distance;
            }
        }
        if (myDistanceAct < 1000)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hands the offset to the still camera's Nachfahren.
    /// </summary>
    private void positionNachfahren(Vector3 korr)
    {
        this.myStillstandskamera.Nachfahren(korr);
    }

    /// <summary>
    /// Creates or reuses a Rigidbody for the sweep tests. It has no gravity and all motion frozen,
    /// so it does not move the bomb. The bomb's collider is made non-trigger, so a Collider
    /// component is required.
    /// </summary>
    private void myRigidGet()
    {
        if (myRigid != null)
            return;
        myRigid = this.gameObject.GetComponent<Rigidbody>();
        if (myRigid == null)
            myRigid = this.gameObject.AddComponent<Rigidbody>();
        myRigid.mass = 10;
        myRigid.useGravity = false;
        myRigid.angularDrag = 0.05f;
        myRigid.drag = 0.01f;
        myRigid.velocity = Vector3.zero;
        myRigid.constraints = RigidbodyConstraints.FreezeRotationX |
            RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ |
            RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY |
            RigidbodyConstraints.FreezePositionZ;
        this.gameObject.GetComponent<Collider>().isTrigger = false;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame; clearing the field lets myRigidGet set it up
    /// again next time.
    /// </summary>
    private void myRigidDel()
    {
        if (myRigid == null)
            return;
        Destroy(myRigid);
        myRigid = null;
    }
    /// <summary>
    /// Resumes or pauses menu control of this bomb: true fetches the references again and reopens
    /// the menu with finish, ignite and delete enabled; false closes the menu.
    /// </summary>
    public void fortsetzen(bool bOn)
    {
        if (bOn)
        {
            GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();

            Vector3 posCube = this.transform.position;
            myInstObj = GameObject.Find("InstObjekte");
            myBombenDir = myInstObj.transform.Find("ObjekteEventsteuerung/Bomben");

            MenueBombeEinhaengen();
            this.myButtonFertig.interactable = true;
            this.myButtonZuenden.interactable = true;
            this.myButtonLoeschen.interactable = true;
        }
        else
        {
            MenueBombeLoeschen();
        }
    }

    public void BatchChange() { BatchChange(Vector3.zero); }

    /// <summary>
    /// Applies a replayed change. The batch position plus posDiff replaces the bomb position when
    /// present, and the batch force when it is not NaN. If either differs from the recorded values,
    /// BatchEintragen writes the change. A batch position of (10, 0.5, 4) with posDiff (2, 0, 0)
    /// places the bomb at (12, 0.5, 4).
    /// </summary>
    public void BatchChange(Vector3 posDiff)
    {
        GameObject myInactive = GameObject.Find("InaktivierbareObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myBatchScript = myInactive.GetComponent<Batch>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        bool bWriteBatchTree = false;
        if (!myBatchScript.getPosition().Equals(Vector3.negativeInfinity))
        {
            this.transform.position = myBatchScript.getPosition() + posDiff;
            if (this.transform.position != posAlt)
                bWriteBatchTree = true;
        }
        if (!float.IsNaN(myBatchScript.getParameterFloat("Force")))
        {
            this.fBombForce = myBatchScript.getParameterFloat("Force");
            if (fBombForce != fSprengkraftAlt)
                bWriteBatchTree = true;
        }
        if (bWriteBatchTree)
        {
            this.BatchEintragen();
        }
        // The Batch step is ended whether or not anything was written.
        myBatchScript.stepEnd();
    }
}
