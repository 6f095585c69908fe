/*
 * Controls a track signal with the states red, green and off. It drives two lamps and their
 * emission colors and mirrors red and green onto linked display images. Start parents the signal
 * under the signals folder, freezes its rigidbody, links it to its rail, makes the lamps clickable
 * and records its definition in the Batch log. A shared popup menu, bound by MenueSignalEinhaengen
 * and released by MenueSignalLoeschen, switches the state and closes or deletes the signal.
 * defineEvent and changeEvent set a flag so that closing writes the chosen status into an event
 * record, logs it and then restores the signal's earlier status. activateEvent and BatchChange
 * apply a stored or replayed status to the live signal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RasterObjekte;


/// <summary>
/// Three status fields work together: myStatus is the shown status, myStatusAlt is the baseline
/// last logged or to restore after an event, and myStatusVorEvent holds the status the signal had
/// before changeEvent overwrote myStatus.
/// </summary>
public class Signal : MonoBehaviour
{
    /// <summary>
    /// True while the signal is driven by a replayed step rather than by the user. Start reads the
    /// status from the batch parameters and clears this flag after ending the step. defineEvent and
    /// changeEvent set it from their bBatch argument.
    /// </summary>
    public bool batch;
    public ObjektBedienung myObjektBedienung;
    public GameObject myObjektButton;
    public GameObject mySchiene;
    /// <summary>
    /// Direction on the rail the signal belongs to. It is logged as a parameter, and on delete it
    /// selects which rail marker, block entry and has-signal parameter are cleared.
    /// </summary>
    public bool vorwaerts;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private GameObject myInstObj;
    private GameObject myVorlagen;
    private LLink myLLink;
    private Light LichtRot;
    private Material MaterialRot;
    private Light LichtGruen;
    private Material MaterialGruen;
    private GameObject myMenueSignal;
    private Button myButtonRot;
    private Button myButtonGruen;
    private Button myButtonAus;
    private Button myButtonSchliessen;
    private Button myButtonLoeschen;
    private EventTrigger eventTriggerRot;
    private EventTrigger eventTriggerGruen;
    private Transform mySignaleDir;
    private Rigidbody mySignalRigidbody;
    private Color myColorRahmenAlt;
    private GameObject myTextEventbearteitungLaeuft;
    private Image myImageBackground;
    private Transform myBilderspeicher;
    private Transform verschiebbarerBereich;
    private iDscript myIdScript;
    /// <summary>
    /// Event last handed to defineEvent, changeEvent or activateEvent. The close handler writes
    /// into its data record, and BatchEintragenEvent reads its name and iDscript.
    /// </summary>
    private Event myLastEventUebergeben;
    /// <summary>
    /// Set by defineEvent and cleared at the end of OnButtonSchliessenPressed(bool). While it or
    /// bChangeEventRunning is set, closing the menu fills the event instead of logging a plain
    /// signal change, and the delete button is disabled.
    /// </summary>
    private bool bCreateEventRunning;
    private Eventsteuerung myEventsteuerung;
    private bool bChangeEventRunning;
    public float myAbstand = 10f;
    public float myAbstand2 = 5f;
    /// <summary>
    /// True until the first BatchEintragen call, which writes the complete definition; every later
    /// call can only log a status change.
    /// </summary>
    private bool bErstdurchlauf = true;
    private enumSig myStatusAlt = enumSig.rot;
    private enumSig myStatusVorEvent = enumSig.rot;   // the signal's own status while an event is changed
    /// <summary>
    /// Callbacks registered through addAnzeige. The list is created on the first add, so it is null
    /// until then, and the other list methods return early in that case.
    /// </summary>
    private List<AnzeigeAktualisieren> myAnzeigenListe;
    public enumSig myStatus = enumSig.rot;

    /// <summary>
    /// The lookups use fixed scene names and child paths, and each result is dereferenced at once.
    /// The new parent lies under InstObjekte, which is the ancestor that defineEvent later walks up
    /// to when it builds the event link path.
    /// </summary>
    private void Start()
    {
        myInactiveScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myBatchScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent(typeof(DalvoZo)) as DalvoZo;
        myLLink = gameObject.GetComponent(typeof(LLink)) as LLink;
        myMenueSignal = null;
        mySignaleDir = myInstObj.transform.Find("ObjekteEventsteuerung/Signale");
        mySignalRigidbody = (Rigidbody)gameObject.GetComponent(typeof(Rigidbody));
        myBilderspeicher = GameObject.Find("Bilderspeicher").transform;

        transform.SetParent(mySignaleDir);

        mySignalRigidbody.constraints = RigidbodyConstraints.FreezeAll;

        LichtRot = transform.Find("Gehaeuse/LichtRot").gameObject.GetComponent(typeof(Light)) as Light;
        // Reading .material gives this renderer its own material instance, so recoloring the lens
        // does not change other signals that share the asset.
        MaterialRot = LichtRot.gameObject.GetComponent<MeshRenderer>().material;

        LichtGruen = transform.Find("Gehaeuse/LichtGruen").gameObject.GetComponent(typeof(Light)) as Light;
        MaterialGruen = LichtGruen.gameObject.GetComponent<MeshRenderer>().material;

        // In replay, the starting status comes from the recorded step instead of the serialized
        // myStatus.
        if (batch)
        {
            myStatus = myBatchScript.getParameterStatusSignal();
        }
        // none is handled like red. Besides enabling the matching lamp, the lit lens gets its
        // emission color and the other lens gets black emission.
        switch (myStatus)
        {
            case enumSig.none:
            case enumSig.rot:
                LichtRot.enabled = true;
                LichtGruen.enabled = false;
                MaterialRot.color = Color.red;

                MaterialRot.SetColor("_EmissionColor", Color.red);
                MaterialGruen.SetColor("_EmissionColor", Color.black);
                break;
            case enumSig.gruen:
                LichtRot.enabled = false;
                LichtGruen.enabled = true;
                MaterialGruen.color = Color.green;

                MaterialGruen.SetColor("_EmissionColor", Color.green);
                MaterialRot.SetColor("_EmissionColor", Color.black);
                break;
            case enumSig.aus:
                LichtRot.enabled = false;
                LichtGruen.enabled = false;
                MaterialGruen.SetColor("_EmissionColor", Color.black);
                MaterialRot.SetColor("_EmissionColor", Color.black);
                break;
            default:
                myInactiveScript.MessageBox("Fehler");
                break;
        }

        LichtGruen.enabled = false;
        MaterialRot.color = Color.red;
        // Links the signal to its rail by the rail's path. OnButtonDeletePressed later reads the
        // first link as that rail.
        myLLink.makeLink(myBatchScript.getPfadname(mySchiene), lTyp.isSignal);

        eventTriggerRot = LichtRot.gameObject.GetComponent<EventTrigger>();
        // Clicking a lamp in the scene switches the signal directly through the BaseEventData
        // overloads, without the menu.
        AddEventTrigger(delegate (BaseEventData data) { OnButtonRotPressed(data); }, EventTriggerType.PointerClick, eventTriggerRot);
        eventTriggerGruen = LichtGruen.gameObject.GetComponent<EventTrigger>();
        AddEventTrigger(delegate (BaseEventData data) { OnButtonGruenPressed(data); }, EventTriggerType.PointerClick, eventTriggerGruen);
        // This is the first call, so it writes the complete definition step.
        BatchEintragen();

        // Ends the replayed step and returns the signal to user mode.
        if (batch)
        {
            myBatchScript.stepEnd();
            batch = false;
        }
        // Scroll content of the rail system menu. OnButtonDeletePressed searches its children for
        // the one whose GO component has myLinkGO set to this signal.
        verschiebbarerBereich = mySchiene.transform.parent.Find("MenueSchienensystem/VerschiebbarerBereich" + "/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
    }

    /// <summary>
    /// Activates the shared MenueSignal popup and binds its buttons by child name, inactive
    /// children included. Listeners are added on every call, so MenueSignalLoeschen has to remove
    /// them before the menu is bound again; otherwise one click would run several handlers.
    /// </summary>
    public void MenueSignalEinhaengen()
    {
        myInactiveScript.activate("MenueSignal");
        myMenueSignal = myInactiveScript.GetObject("MenueSignal");


        foreach (Button item in myMenueSignal.GetComponentsInChildren<Button>(true))
        {
            if (item.name == "ButtonRot")
            {
                myButtonRot = item;
            }
            if (item.name == "ButtonGruen")
            {
                myButtonGruen = item;
            }
            if (item.name == "ButtonAus")
            {
                myButtonAus = item;
            }
            if (item.name == "ButtonSchliessen")
            {
                myButtonSchliessen = item;
            }
            if (item.name == "ButtonLoeschen")
            {
                myButtonLoeschen = item;
            }
        }

        myButtonRot.onClick.AddListener(delegate { OnButtonRotPressed(); });
        myButtonGruen.onClick.AddListener(delegate { OnButtonGruenPressed(); });
        myButtonAus.onClick.AddListener(delegate { OnButtonAusPressed(); });
        myButtonSchliessen.onClick.AddListener(delegate { OnButtonSchliessenPressed(); });
        myButtonLoeschen.onClick.AddListener(delegate { OnButtonDeletePressed(); });

        // Deleting the signal is blocked while an event is being created or changed.
        if (bCreateEventRunning || bChangeEventRunning)
        {
            myButtonLoeschen.interactable = false;
        }
        else
        {
            myButtonLoeschen.interactable = true;
        }

        myTextEventbearteitungLaeuft = myMenueSignal.transform.Find("VerschiebbarerBereich/TextEventbearbeitungLaeuft").gameObject;
        myImageBackground = myMenueSignal.transform.Find("VerschiebbarerBereich/Rahmen").GetComponent<Image>();

        // setPos runs as a coroutine and places the panel after the current frame has ended.
        StartCoroutine(setPos());
    }

    /// <summary>
    /// Returns at once when no menu is bound, so a second call does nothing. Otherwise it removes
    /// all listeners from the shared buttons, drops the references, hides the menu and calls
    /// resetSignal on the attached ObjektBedienung if one is set.
    /// </summary>
    public void MenueSignalLoeschen()
    {
        if (myMenueSignal == null)
        {
            return;
        }
        myButtonRot.onClick.RemoveAllListeners();
        myButtonRot = null;
        myButtonGruen.onClick.RemoveAllListeners();
        myButtonGruen = null;
        myButtonAus.onClick.RemoveAllListeners();
        myButtonAus = null;
        myButtonSchliessen.onClick.RemoveAllListeners();
        myButtonSchliessen = null;
        myButtonLoeschen.onClick.RemoveAllListeners();
        myButtonLoeschen = null;

        myInactiveScript.deActivate("MenueSignal");
        myMenueSignal = null;
        if (myObjektBedienung != null)
        {
            myObjektBedienung.resetSignal();
        }
    }

    /// <summary>
    /// Sets the lamps to red and then updates each linked display of type isSignalAnzeige. A
    /// display that has a Button only gets its Image tinted red. Any other display gets the BildRot
    /// sprite of the Bilderauswahl found in Bilderspeicher under its GO component's myBildName.
    /// Nothing is logged here; logging happens when the menu closes.
    /// </summary>
    public void OnButtonRotPressed()
    {
        LichtRot.enabled = true;
        LichtGruen.enabled = false;
        MaterialRot.color = Color.red;
        MaterialRot.SetColor("_EmissionColor", Color.red);
        MaterialGruen.SetColor("_EmissionColor", Color.black);

        myStatus = enumSig.rot;
        for (int i = 0; i < myLLink.linkCount; i++)
        {
            if (myLLink.linkListe[i].myLTyp == lTyp.isSignalAnzeige)
            {
                Image myImageAct = myLLink.linkListe[i].myLinkObject.GetComponent<Image>();
                if (myLLink.linkListe[i].myLinkObject.GetComponent<Button>() != null)
                {
                    myImageAct.color = Color.red;
                }
                else
                {
                    GO myGOAct = myLLink.linkListe[i].myLinkObject.GetComponent<GO>();
                    Bilderauswahl myBilderauswahlAct = myBilderspeicher.Find(myGOAct.myBildName).gameObject.GetComponent<Bilderauswahl>();
                    myImageAct.sprite = myBilderauswahlAct.BildRot;
                }
            }
        }
    }
    /// <summary>
    /// Adapter with the EventTrigger callback signature, used by the lamp click trigger set up in
    /// Start.
    /// </summary>
    public void OnButtonRotPressed(BaseEventData data)
    {
        OnButtonRotPressed();
    }

    /// <summary>
    /// Green counterpart of OnButtonRotPressed. It uses the green lamp and tint and the BildGruen
    /// sprite.
    /// </summary>
    public void OnButtonGruenPressed()
    {
        LichtGruen.enabled = true;
        LichtRot.enabled = false;
        MaterialGruen.color = Color.green;
        MaterialGruen.SetColor("_EmissionColor", Color.green);
        MaterialRot.SetColor("_EmissionColor", Color.black);

        myStatus = enumSig.gruen;
        for (int i = 0; i < myLLink.linkCount; i++)
        {
            if (myLLink.linkListe[i].myLTyp == lTyp.isSignalAnzeige)
            {
                Image myImageAct = myLLink.linkListe[i].myLinkObject.GetComponent<Image>();
                if (myLLink.linkListe[i].myLinkObject.GetComponent<Button>() != null)
                {
                    myImageAct.color = Color.green;
                }
                else
                {
                    GO myGOAct = myLLink.linkListe[i].myLinkObject.GetComponent<GO>();
                    Bilderauswahl myBilderauswahlAct = myBilderspeicher.Find(myGOAct.myBildName).gameObject.GetComponent<Bilderauswahl>();
                    myImageAct.sprite = myBilderauswahlAct.BildGruen;
                }
            }
        }
    }
    public void OnButtonGruenPressed(BaseEventData data)
    {
        OnButtonGruenPressed();
    }

    /// <summary>
    /// Switches both lamps and both emissions off. Linked displays are left as they are.
    /// </summary>
    public void OnButtonAusPressed()
    {
        LichtGruen.enabled = false;
        LichtRot.enabled = false;
        MaterialRot.SetColor("_EmissionColor", Color.black);
        MaterialGruen.SetColor("_EmissionColor", Color.black);

        myStatus = enumSig.aus;
    }

    public void OnButtonSchliessenPressed()
    {
        OnButtonSchliessenPressed(false);
    }

    /// <summary>
    /// The parameter batch hides the field of the same name. Here it only chooses where the status
    /// comes from, while WerteZurueckstellen reads the field. There are three cases: creating an
    /// event, changing an event, or a plain close.
    /// </summary>
    public void OnButtonSchliessenPressed(bool batch)
    {
        if (bCreateEventRunning == true)
        {
            // Fills the event with the signal's name, path and the kind signal, and gives it a new
            // DatensatzEventSignal, which replaces any earlier one.
            myLastEventUebergeben.myDatensatz.nameObjekt = gameObject.name;
            myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(gameObject);
            myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.signal;
            myLastEventUebergeben.myDatensatz.myEventdatensatz.mySignaldatensatz = new DatensatzEventSignal();

            DatensatzEventSignal myDatensatz = myLastEventUebergeben.myDatensatz.myEventdatensatz.mySignaldatensatz;
            enumSig myStatusLok;
            // From the menu, the shown status is stored; in replay, the recorded parameter is
            // stored.
            if (batch == false)
            {
                myStatusLok = myStatus;
            }
            else
            {
                myStatusLok = myBatchScript.getParameterStatusSignal();
            }
            myDatensatz.myStatus = myStatusLok;

            // With bCreateEventRunning still set, this writes the complete event step.
            // WerteZurueckstellen then returns the signal to the myStatusAlt that defineEvent
            // saved.
            BatchEintragenEvent();
            WerteZurueckstellen();
        }
        else if (bChangeEventRunning == true)
        {
            // A replayed parameter of none keeps the status already held in the event record.
            if (batch == false)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus = myStatus;
            }
            else if (myBatchScript.getParameterStatusSignal() != enumSig.none)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus = myBatchScript.getParameterStatusSignal();
            }
            // Logs only if myStatus differs from myStatusAlt, which changeEvent set to the event's
            // stored status. Example: the event stores green and the user picks red, so a change
            // is logged; picking green again logs nothing.
            BatchEintragenEvent();
            // Makes the baseline the signal's status from before changeEvent, so
            // WerteZurueckstellen shows that status again instead of the event's.
            myStatusAlt = myStatusVorEvent;
            WerteZurueckstellen();
        }
        else
        {
            // This is the ordinary close with no event running. BatchEintragen logs the shown
            // status if it differs from the baseline, which it then becomes, so the next close
            // logs only a new change. The inner event check is always false here.
            if (bChangeEventRunning || bCreateEventRunning)
            {
                BatchEintragenEvent();
            }
            else
            {
                BatchEintragen();
            }
            myStatusAlt = myStatus;
            MenueSignalLoeschen();
            myBatchScript.stepEnd();
        }
        // Reached by all three branches, so the next close is a plain close unless a new event
        // starts.
        bChangeEventRunning = false;
        bCreateEventRunning = false;
    }

    /// <summary>
    /// Appends an entry that forwards events of triggerType to action. Existing entries stay, so
    /// calling this twice on the same trigger adds a second handler.
    /// </summary>
    private void AddEventTrigger(UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType, EventTrigger myEventTrigger)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener(delegate (BaseEventData eventData) { action.Invoke(eventData); });
        var entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        myEventTrigger.triggers.Add(entry);
    }
    /// <summary>
    /// Removes the signal from the log and the scene. It deletes the recorded step by id when there
    /// is an iDscript, or a mod otherwise. Outside replay it closes the menu. It then clears the
    /// rail marker and block entry for this direction, logs the rail's has-signal flag as false,
    /// removes the menu entry, clears the links, destroys the object and ends the step.
    /// </summary>
    public void OnButtonDeletePressed()
    {
        if (gameObject.GetComponent<iDscript>() != null)
        {
            myBatchScript.deleteStep(gameObject.GetComponent<iDscript>().iD);
        }
        else
        {
            myBatchScript.deleteMod(gameObject, true);
        }
        if (batch == false)
        {
            MenueSignalLoeschen();
        }

        // This local hides the field; both refer to the same component on this object.
        LLink myLLink = gameObject.GetComponent(typeof(LLink)) as LLink;
        // The first link is taken as the rail, as makeLink set it up in Start.
        Schiene mySchienenAct = myLLink.getLinkObject(0).GetComponent<Schiene>();

        SchieneEmpty mySchieneEmptyAct = (SchieneEmpty)mySchienenAct.transform.parent.gameObject.GetComponent(typeof(SchieneEmpty));
        mySchieneEmptyAct.SetSignalMarker(mySchienenAct.gameObject, vorwaerts, false);
        mySchieneEmptyAct.BlockeintragSignalLoeschen(vorwaerts, mySchienenAct.gameObject);
        iDscript myID = mySchienenAct.gameObject.GetComponent<iDscript>();
        if (vorwaerts)
        {
            myBatchScript.changeParameter("bHasSignalVorwaerts", false, myID, myBatchScript.getAttributAltInt("ID"));
        }
        else
        {
            myBatchScript.changeParameter("bHasSignalRueckwaerts", false, myID, myBatchScript.getAttributAltInt("ID"));
        }

        // The break means at most one matching menu entry is destroyed.
        for (int i = 0; i < verschiebbarerBereich.childCount; i++)
        {
            GO myGOAct = verschiebbarerBereich.GetChild(i).GetComponent<GO>();
            if (myGOAct != null && myGOAct.myLinkGO == gameObject)
            {
                Destroy(myGOAct.gameObject);
                break;
            }
        }
        myLLink.clearLinks();
        // Destroy takes effect at the end of the frame, so the statements below still run on this
        // component.
        Destroy(gameObject);

        if (myObjektBedienung != null)
        {
            myObjektBedienung.OnButtonMouseRelPressed();
            myObjektBedienung = null;
        }
        myBatchScript.stepEnd();
    }
    /// <summary>
    /// Projects the signal's world position with the Stillstandskamera and moves the panel right by
    /// half its width plus 30 and up by half its height plus 50. Example: a 200 by 100 panel over a
    /// signal at (400, 300) ends centered at (530, 400).
    /// </summary>
    private IEnumerator setPos()
    {
        yield return new WaitForEndOfFrame();

        RectTransform myRectTransform = myMenueSignal.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>();

        Camera cameraAct = myInactiveScript.getCam("Stillstandskamera");
        myRectTransform.position = cameraAct.WorldToScreenPoint(this.transform.position);
        myRectTransform.position += Vector3.right * (myRectTransform.rect.width / 2f + 30f) + Vector3.up * (myRectTransform.rect.height / 2f + 50f);
    }

    private void BatchEintragen()   //hier wird eingetragen, wenn nicht durch ein Event ausgelöst
    {
        myBatchScript.setBasis();
        // Only the first call writes the full definition. Later calls change the status parameter
        // only if it differs from myStatusAlt and an iDscript exists; the logged status becomes
        // the new myStatusAlt.
        if (bErstdurchlauf)
        {
            // Starts a completeDefine step named after the object and passes this object with the
            // new step number to storeIDscript. Later calls look up the iDscript on the object to
            // address changes.
            int iAktStep = myBatchScript.beginStep(gameObject.name, (int)enumSBstep.completeDefine, "Signal");
            int iIDaltLok = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(gameObject, iAktStep, iIDaltLok);
            myBatchScript.addParameter("PfadSignal", myBatchScript.getPfadname(gameObject));
            myBatchScript.addParameter("vorwaerts", vorwaerts);
            myBatchScript.addParameter("PfadSchiene", myBatchScript.getPfadname(mySchiene)); //Schiene Konstruktor = PfadSchiene
            // The status is written through the enumSig overload of addParameter.
            myBatchScript.addParameter(myStatus);
            myStatusAlt = myStatus;
            bErstdurchlauf = false;
        }
        else
        {
            try
            {
                myIdScript = gameObject.GetComponent<iDscript>();
            }
            catch
            {
            }
            if (myIdScript != null && myStatus != myStatusAlt)
            {
                myBatchScript.changeParameter(myStatus, myIdScript, myBatchScript.getAttributAltInt("ID"));
                myBatchScript.addParameter("PfadSignal", myBatchScript.getPfadname(gameObject));
                myStatusAlt = myStatus;
            }
        }
    }

    /// <summary>
    /// Replay path for a recorded status change. It finds the shared scene objects again, applies
    /// the recorded status through the same handlers the buttons use, and logs it. Example: the
    /// signal is red and the step says green, so the lamps turn green and the change is logged. If
    /// the step says red, nothing is applied, but stepEnd still runs.
    /// </summary>
    public void BatchChange() //hier wird eingetragen, wenn durch ein Event ausgelöst
    {
        myInactiveScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myVorlagen = GameObject.Find("Vorlagen");
        myInactiveScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myBatchScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent(typeof(DalvoZo)) as DalvoZo;
        bool bBatchEintragen = false;
        enumSig myStatusLok = myBatchScript.getParameterStatusSignal();
        // A step without a status (none) is ignored, as is one equal to the current status. Only a
        // real change is applied and logged.
        if (myStatusLok != enumSig.none && myStatusLok != myStatus)
        {
            myStatus = myStatusLok;
            bBatchEintragen = true;

            switch (myStatus)
            {
                case enumSig.none:
                case enumSig.rot:
                    OnButtonRotPressed();
                    break;
                case enumSig.gruen:
                    OnButtonGruenPressed();
                    break;
                case enumSig.aus:
                    OnButtonAusPressed();
                    break;
                default:
                    break;
            }
        }
        if (bBatchEintragen)
        {
            // Once Start has run, bErstdurchlauf is false, so this takes the change path and logs
            // because myStatus now differs from myStatusAlt.
            BatchEintragen();
        }
        myBatchScript.stepEnd();
    }

    // ab hier sind die Funktionen von Signal

    /// <summary>
    /// MyEvent muss einmal mit uebergeben werden, damit sie useful ist
    /// </summary>
    /// <param name="myEventAct"></param>
    public void defineEvent(Event myEventAct) //wird aufgerufen, wenn Event Signal erstellen aufgerufen wird (über Button in Eventeinstellung)
    {
        defineEvent(myEventAct, false);
    }

    /// <summary>
    /// Starts creating an event that sets this signal. It saves the current status as the baseline,
    /// links the event to this signal by its path, marks the event as a signal event, and either
    /// opens the menu with event styling or completes the event in replay.
    /// </summary>
    public void defineEvent(Event myEventAct, bool bBatch) //wird aufgerufen, wenn Event Signal erstellen aufgerufen wird (über Button in Eventeinstellung)
    {
        batch = bBatch;
        bCreateEventRunning = true;
        bChangeEventRunning = false;
        myLastEventUebergeben = myEventAct;
        myStatusAlt = myStatus;

        LLink myLLinkAct = myEventAct.transform.GetComponent<LLink>();
        GameObject myGameObject = gameObject;
        string eventsteuerungspfad = "";
        // Builds the path by walking up the parents until InstObjekte. For example, signal S1
        // under InstObjekte/ObjekteEventsteuerung/Signale gives the link
        // InstObjekte/ObjekteEventsteuerung/Signale/S1. An ancestor named InstObjekte is required.
        while (myGameObject.name != "InstObjekte")
        {
            eventsteuerungspfad = "/" + myGameObject.name + eventsteuerungspfad;
            myGameObject = myGameObject.transform.parent.gameObject;
        }
        myLLinkAct.makeLink("InstObjekte" + eventsteuerungspfad, lTyp.isEvent);
        myEventAct.mySelectArt = Eventsteuerung.selectArt.signal;
        myLastEventUebergeben = myEventAct;
        if (batch == false)
        {
            MenueSignalEinhaengen();
            // Shows the note that an event is being edited; WerteZurueckstellen hides it again and
            // restores the frame color.
            myTextEventbearteitungLaeuft.SetActive(true);
            myColorRahmenAlt = myImageBackground.material.color;    //speicher Originalwert für Bildrahmen;
            myImageBackground.color = Event.myBackgroundEventColor;      //färbt Hintergrund grau
        }
        else
        {
            // In replay no menu opens. The event is completed at once with the recorded status.
            OnButtonSchliessenPressed(true);
        }
    }

    /// <summary>
    /// Returns the signal to myStatusAlt after the event record is written, so editing an event
    /// changes the event and not the live signal. A none baseline leaves the lamps untouched.
    /// Outside replay it also undoes the menu styling and closes the menu. It ends the step in
    /// every case.
    /// </summary>
    private void WerteZurueckstellen()
    {
        myStatus = myStatusAlt;
        switch (myStatus)
        {
            case enumSig.rot:
                OnButtonRotPressed();
                break;
            case enumSig.gruen:
                OnButtonGruenPressed();
                break;
            case enumSig.aus:

                OnButtonAusPressed();
                break;
            default:
                break;
        }
        if (batch == false)
        {
            myTextEventbearteitungLaeuft.SetActive(false);
            myImageBackground.color = myColorRahmenAlt;    //stellt Originalwert für Bildrahmen wieder her
            MenueSignalLoeschen();
        }
        myBatchScript.stepEnd();
    }

    public void BatchEintragenEvent()
    {
        BatchEintragenEvent(false);
    }

    /// <summary>
    /// When creating an event and b2 is false, it writes the complete event step: kind, signal
    /// path, event-to-step link, this signal's iD as IdObj, and the status. Otherwise it logs a
    /// change on the event's own iDscript, but only when myStatus differs from myStatusAlt.
    /// </summary>
    public void BatchEintragenEvent(bool b2)
    {
        myBatchScript.setBasis();

        if (bCreateEventRunning == true && b2 == false)
        {
            int iAktStep = myBatchScript.beginStep(myLastEventUebergeben.name, (int)enumSBstep.completeDefine, "Evt");  //eigentlich überflüssig, da Event schon eingetragen wurde
            myBatchScript.addParameter("EventArt", (int)myLastEventUebergeben.mySelectArt);
            myBatchScript.addParameter("Pfad", myBatchScript.getPfadname(gameObject));
            int iIDaltLok = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(myLastEventUebergeben.gameObject, iAktStep, iIDaltLok);
            // This signal needs an iDscript component here; without one, reading iD fails.
            myBatchScript.addAttribute("IdObj", gameObject.GetComponent<iDscript>().iD);
            myBatchScript.addParameter(myStatus);
        }
        else
        {
            myIdScript = myLastEventUebergeben.GetComponent<iDscript>();
            if (myIdScript != null && myStatus != myStatusAlt)
            {
                myBatchScript.changeParameter(myStatus, myIdScript, myBatchScript.getAttributAltInt("ID"));
            }
        }
    }

    /// <summary>
    /// Applies a fired event's stored status to the live signal and logs it like a user change. For
    /// none, the lamps stay as they are, but myStatus still becomes none.
    /// </summary>
    public void activateEvent(Event myEventAct)  //wird aufgerufen, wenn Event ausgelöst wird (siehe Eventsteuerung in Funktionen Weg.. eingetragen)
    {
        myLastEventUebergeben = myEventAct;
        myStatus = myEventAct.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus;
        switch (myStatus)
        {
            case enumSig.rot:
                OnButtonRotPressed();
                break;
            case enumSig.gruen:
                OnButtonGruenPressed();
                break;
            case enumSig.aus:
                OnButtonAusPressed();
                break;
            default:
                break;
        }
        BatchEintragen();
    }

    public void changeEvent(Event myEventAct)//wird aufgerufen, wenn Event Signal veändern aufgerufen wird (über Button in Eventeinstellung)
    {
        changeEvent(myEventAct, false);
    }

    /// <summary>
    /// Starts editing an existing signal event. The signal's own status goes to myStatusVorEvent,
    /// and myStatus and the baseline take the event's stored status. The lamps are not switched
    /// here; OnButtonSchliessenPressed runs at once in replay, and otherwise the menu opens.
    /// </summary>
    public void changeEvent(Event myEventAct, bool bBatch)//wird aufgerufen, wenn Event Signal verändern aufgerufen wird (über Button in Eventeinstellung)
    {
        batch = bBatch;
        bChangeEventRunning = true;
        bCreateEventRunning = false;

        myLastEventUebergeben = myEventAct;
        myInactiveScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myBatchScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent(typeof(DalvoZo)) as DalvoZo;
        myEventsteuerung = myInstObj.transform.Find("ObjekteEventsteuerung").gameObject.GetComponent(typeof(Eventsteuerung)) as Eventsteuerung;

        myStatusVorEvent = myStatus;
        myStatus = myEventAct.myDatensatz.myEventdatensatz.mySignaldatensatz.myStatus;
        myStatusAlt = myStatus;

        if (batch == false)
        {
            MenueSignalEinhaengen();
            myTextEventbearteitungLaeuft.SetActive(true);
            myColorRahmenAlt = myImageBackground.material.color;    //speicher Originalwert für Bildrahmen;
            myImageBackground.color = Event.myBackgroundEventColor;      //färbt Hintergrund grau
        }
        else
        {
            OnButtonSchliessenPressed(batch);
        }
    }

    /// <summary>
    /// Callback type for objects that want to be refreshed through signalAnzeigeAktualisieren.
    /// </summary>
    public delegate void AnzeigeAktualisieren();

    /// <summary>
    /// Registers a callback once. Null is ignored, and a delegate equal to one already listed (same
    /// target and method) is skipped. The ref parameter is only read.
    /// </summary>
    public void addAnzeige(ref AnzeigeAktualisieren myAnzeige)
    {
        if (myAnzeige == null)
        {
            return;
        }
        if (myAnzeigenListe == null)
        {
            myAnzeigenListe = new List<AnzeigeAktualisieren>();
        }
        foreach (AnzeigeAktualisieren item in myAnzeigenListe)
        {
            if (item == myAnzeige)
            {
                return;
            }
        }
        myAnzeigenListe.Add(myAnzeige);
    }

    /// <summary>
    /// List.Remove drops the first equal delegate and does nothing if there is none.
    /// </summary>
    public void delAnzeige(AnzeigeAktualisieren myAnzeige)
    {
        if (myAnzeige == null)
        {
            return;
        }
        if (myAnzeigenListe == null)
        {
            return;
        }
        myAnzeigenListe.Remove(myAnzeige);
    }

    /// <summary>
    /// Calls the registered callbacks in the order they were added. Adding or removing entries from
    /// inside a callback changes the list during the foreach, which throws.
    /// </summary>
    public void signalAnzeigeAktualisieren()
    {
        if (myAnzeigenListe == null)
        {
            return;
        }
        foreach (AnzeigeAktualisieren item in myAnzeigenListe)
        {
            item();
        }
    }
}
