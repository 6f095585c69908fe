/*
 * Controls one turnout on the track grid. It turns the tongue pivot and the arrow canvas to the
 * straight, diverging or off position, and opens a small menu for switching by hand. It records
 * turnout events for the event control and the batch step file, and picks the route for an
 * arriving train. The three setters obey the lock flag unless they are forced. Event editing
 * starts in defineEvent or changeEvent and ends in the close handler, which writes the step,
 * restores the position held before the edit and closes the menu; in batch mode the menu is
 * skipped and the close runs at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RasterObjekte;
using UnityEngine.UI;

public class Weiche : MonoBehaviour
{
    /// <summary>
    /// Current position. The setters write it, and event editing swaps it out and later puts it
    /// back through myStatusAlt.
    /// </summary>
    public statusWeiche myStatus = statusWeiche.none;
    /// <summary>
    /// Baseline for event editing. changeEvent sets it to the event's position so
    /// BatchEintragenEvent can see a change, and WerteZurueckstellen reapplies it when editing
    /// ends.
    /// </summary>
    private statusWeiche myStatusAlt = statusWeiche.none;
    private statusWeiche myStatusVorEvent = statusWeiche.none;   // the turnout's own status while an event is changed
    private Quaternion geradeaus = Quaternion.Euler(new Vector3(0f, -1f, 0f));       // Zungenschalter für "gerade" und "aus" eingestellt aufgrund der Toleranz im FBX-File für die Zunge
    /// <summary>
    /// Diverging tongue angle, 6.6 degrees about the vertical axis, against -1 degree for straight.
    /// </summary>
    private Quaternion quer = Quaternion.Euler(new Vector3(0f, 6.6f, 0f));
    /// <summary>
    /// The 90 degree tilt about x lays the arrow canvas flat; the diverging arrow is the same,
    /// turned 90 degrees about the vertical axis.
    /// </summary>
    private Quaternion pfeilGeradeaus = Quaternion.Euler(new Vector3(90f, 0f, 0f));
    private Quaternion pfeilQuer = Quaternion.Euler(new Vector3(90f, 90f, 0f));
	/// <summary>
	/// True while an event is created or changed without the menu; WerteZurueckstellen then leaves
	/// the menu alone.
	/// </summary>
	public bool batch = false;

    /// <summary>
    /// Route rule for trains running forwards from the Herkunftsschiene (none, gerade, quer or
    /// alternierend), read by SetFahrwegZug.
    /// </summary>
    public statusWeiche myStatusWeicheFahrwegVorwaerts = statusWeiche.none;
    /// <summary>
    /// Same rule for trains running backwards. When it is none, backward trains go diverging if the
    /// forward rule is quer and straight otherwise.
    /// </summary>
    public statusWeiche myStatusWeicheFahrwegRueckwaerts = statusWeiche.none;
    /// <summary>
    /// Last choice of the alternating routing; it stays none until the first alternating train
    /// passes.
    /// </summary>
    private statusWeiche statusWeicheAlt = statusWeiche.none;        // ermöglicht das Zurücksetzen der Schaltung durch den Block

    private GameObject myDrehpunkt;
    private GameObject myCanvas;
    private Inaktiv myInactiveScript;
    private Batch myBatchScript;
    private DalvoZo myStillstandskamera;
    private GameObject myInstObj;
    private GameObject myVorlagen;
    private SchieneEmpty mySchienensystem;
    public ObjektBedienung myObjektBedienung = null;
    /// <summary>
    /// Button that opened the menu; setPos places the menu relative to it, so it must be set before
    /// the menu opens.
    /// </summary>
    public GameObject myObjektButton = null;
    private GameObject myMenueWeiche;
    private Color myColorRahmenAlt;
    private GameObject myTextEventbearteitungLaeuft = null;
    private Image myImageBackground;
    /// <summary>
    /// Lock checked by setGerade, setQuer and zungeAus; only their forced calls switch a locked
    /// turnout, and the lock stays set afterwards.
    /// </summary>
    public bool bWeicheGesperrt = false;
    /// <summary>
    /// Lock value saved by each setter, so a forced call can lift the lock for its own run and put
    /// it back.
    /// </summary>
    private bool bGesperrtAlt = false;

    private Button myButtonWeicheGerade = null;
    private Button myButtonWeicheQuer = null;
    private Button myButtonWeicheAus = null;
    private Button myButtonSchliessen = null;

    private Vector3 myStillstandskameraPositionAlt;
    private Quaternion myStillstandskameraRotationAlt;
    private Text myNameWeiche;

    /// <summary>
    /// Event being created or changed. The close handler fills its dataset, and BatchEintragenEvent
    /// reads its name and ID script.
    /// </summary>
    private Event myLastEventUebergeben = null;
    /// <summary>
    /// At most one of this and bChangeEventRunning is set by defineEvent or changeEvent; together
    /// they pick the branch taken on closing and are both cleared afterwards.
    /// </summary>
    private bool bCreateEventRunning = false;
    private Eventsteuerung myEventsteuerung;
    private bool bChangeEventRunning = false;
    private iDscript myIdScript;

    // Use this for initialization
    void Start()
    {
        // These scene objects and the parent's SchieneEmpty are looked up by name and must exist,
        // or the following calls throw.
        GameObject myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myInactiveScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();                       //batch.cs Script in Inaktivierbare Objekte
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myInstObj = GameObject.Find("InstObjekte");
        mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();          // SchienenEmpty von RasterobjekteEditor
        myDrehpunkt = gameObject.transform.Find("Drehpunkt").gameObject;
        // Pivot and arrow stay hidden until a setter picks a position.
        myDrehpunkt.SetActive(false);
        myCanvas = gameObject.transform.Find("Canvas").gameObject;
        myCanvas.SetActive(false);
        LLink myLinkWeicheInEvent = myInstObj.transform.Find("ObjekteEventsteuerung/Weichen").gameObject.GetComponent<LLink>();  // sucht die letzte aufgesetzte Weiche im Weichenordner unter Eventsteuerung 
        GameObject myWeiche = gameObject;                                                       // nur noch in Rasterobjekte/Weiche gesucht
        string pfad = "";                                                                       // wegen Anhaften von Weichen an Weichen guckt die vorherige Variante nicht immer nach der richtigen Weiche
        // Builds the hierarchy path upwards; e.g. an object W1 under Rasterobjekte gives
        // InstObjekte/Rasterobjekte/W1. An object with no ancestor named InstObjekte reaches a
        // null parent and throws.
        while (myWeiche.name != "InstObjekte")
        {
            pfad = "/" + myWeiche.name + pfad;
            myWeiche = myWeiche.transform.parent.gameObject;
        }
        // Registers this turnout by that path with the link under ObjekteEventsteuerung/Weichen.
        myLinkWeicheInEvent.makeLink("InstObjekte" + pfad, lTyp.isWeiche);
    }

    public void setQuer()   // Funktion für Klick auf ButtonWeicheQuer_
    {
        setQuer(false);
    }

    /// <summary>
    /// A locked turnout with bForce false returns unchanged. A forced call clears the lock, turns
    /// the tongue to the diverging angle and the arrow crosswise, sets quer and then restores the
    /// saved lock, so a locked turnout stays locked after being switched.
    /// </summary>
    public void setQuer(bool bForce)    // in bForce kommt vom MenueWeiche myBatchScript.forceSetWeiche -> es soll die Weiche im Menü geschaltet werden, auch wenn Weichen gesperrt waren
    {
        bGesperrtAlt = bWeicheGesperrt;
        if (bWeicheGesperrt)
        {
            if (bForce == false)
            {
                return;
            }
            else
            {
                bWeicheGesperrt = false;
            }
        }
        myDrehpunkt.SetActive(true);
        myDrehpunkt.transform.localRotation = quer;
        myCanvas.SetActive(true);
        myCanvas.transform.localRotation = pfeilQuer;
        myStatus = statusWeiche.quer;
        bWeicheGesperrt = bGesperrtAlt;

    }

    public void setGerade()      // Funktion für Klick auf ButtonWeicheGerade_
    {
        setGerade(false);
    }

    /// <summary>
    /// Same lock handling as setQuer(bool), with the straight tongue and arrow angles.
    /// </summary>
    public void setGerade(bool bForce)    // in bForce kommt vom MenueWeiche myBatchScript.forceSetWeiche -> es soll die Weiche im Menü geschaltet werden, auch wenn Weichen gesperrt waren
    {
        bGesperrtAlt = bWeicheGesperrt;
        if (bWeicheGesperrt)
        {
            if (bForce == false)
            {
                return;
            }
            else
            {
                bWeicheGesperrt = false;
            }
        }
        myDrehpunkt.SetActive(true);
        myDrehpunkt.transform.localRotation = geradeaus;      // Zungenschalter sind einzustellen aufgrund der Toleranz im FBX-File für die Zunge
        myCanvas.SetActive(true);
        myCanvas.transform.localRotation = pfeilGeradeaus;
        myStatus = statusWeiche.gerade;
        bWeicheGesperrt = bGesperrtAlt;
    }

    public void zungeAus()      // Funktion für Klick auf ButtonWeicheAus_
    {
        zungeAus(false);
    }

    /// <summary>
    /// Same lock handling; off hides the pivot and arrow instead of turning them.
    /// </summary>
    public void zungeAus(bool bForce)    // in bForce kommt vom MenueWeiche myBatchScript.forceSetWeiche -> es soll die Weiche im Menü geschaltet werden, auch wenn Weichen gesperrt waren
    {
        bGesperrtAlt = bWeicheGesperrt;
        if (bWeicheGesperrt)
        {
            if (bForce == false)
            {
                return;
            }
            else
            {
                bWeicheGesperrt = false;
            }
        }
        myDrehpunkt.SetActive(false);
        myCanvas.SetActive(false);
        myStatus = statusWeiche.aus;
        bWeicheGesperrt = bGesperrtAlt;
    }

    /// <summary>
    /// Opens the menu and binds its four buttons to this turnout. Buttons are found by name among
    /// all children, inactive ones included; if one of the names is missing, AddListener on its
    /// null field throws. MenueWeicheLoeschen removes the listeners again, so each open adds
    /// exactly one handler per button.
    /// </summary>
    public void MenueWeicheEinhaengen()     // Menü MenueWeiche wird geoeffnet -> OnObjektButtonPressedWeiche() ist der Aufruf in ObjektBedienung
    {
        myInactiveScript.activate("MenueWeiche");
        myMenueWeiche = myInactiveScript.GetObject("MenueWeiche");

        Button[] myButtons = myMenueWeiche.GetComponentsInChildren<Button>(true);
        foreach (Button myButton in myButtons) // Bei einem Ereignis über das Schildersymbol auf der 3D-Oberfläche -> Aufruf der entsprechenden Methode
        {
            if (myButton.name == "ButtonWeicheGerade")
            {
                myButtonWeicheGerade = myButton;
            }
            if (myButton.name == "ButtonWeicheQuer")
            {
                myButtonWeicheQuer = myButton;
            }
            if (myButton.name == "ButtonWeicheAus")
            {
                myButtonWeicheAus = myButton;
            }
            if (myButton.name == "ButtonSchliessen")
            {
                myButtonSchliessen = myButton;
            }
        }
        myButtonWeicheGerade.onClick.AddListener(OnButtonWeicheGeradePressed);
        myButtonWeicheQuer.onClick.AddListener(OnButtonWeicheQuerPressed);
        myButtonWeicheAus.onClick.AddListener(OnButtonWeicheAusPressed);
        myButtonSchliessen.onClick.AddListener(OnButtonSchliessenPressed);

        mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();           // SchienenEmpty von RasterobjekteEditor

        // aktiviert den gesamten variablen Bereich und die Verschiebbarkeit des MenuObjektSchiene
        myMenueWeiche.transform.Find("VerschiebbarerBereich/GruppeWeiche").gameObject.SetActive(true);
        myTextEventbearteitungLaeuft = myMenueWeiche.transform.Find("VerschiebbarerBereich/TextEventbearbeitungLaeuft").gameObject;
        myImageBackground = myMenueWeiche.transform.Find("VerschiebbarerBereich/Rahmen").GetComponent<Image>();
        myNameWeiche = myMenueWeiche.transform.Find("VerschiebbarerBereich/TextNameWeiche").GetComponent<Text>();
        // Menu title is the turnout's object name followed by a colon.
        myNameWeiche.text = gameObject.name + ":";

        // Positioning waits until the end of the frame; see setPos.
        StartCoroutine(setPos());

        Schiene mySchiene = gameObject.GetComponent<Schiene>();
        // Saves the still camera's pose so MenueWeicheLoeschen can put it back.
        myStillstandskameraPositionAlt = myStillstandskamera.transform.position;
        myStillstandskameraRotationAlt = myStillstandskamera.transform.rotation;
        // Places the camera 10 units behind ende1 of the rail, measured along the turnout's
        // forward direction, and 10 units up.
        myStillstandskamera.transform.position = mySchiene.ende1 - transform.forward * 10f + Vector3.up * 10f;
        // A throwaway copy of this object, moved 10 units ahead, serves as the look-at target and
        // is destroyed right after.
        Transform dummy = Instantiate(transform);
        dummy.position = dummy.position + transform.forward * 10f;
        myStillstandskamera.transform.LookAt(dummy);
        Destroy(dummy.gameObject);
    }

    public void MenueWeicheLoeschen()     // Menü MenueWeiche wird geschlossen
    {
        // The guard makes closing harmless when the menu is not open, e.g. on a second close.
        if (myMenueWeiche == null)
        {
            return;
        }
        // Listeners are cleared before the fields are nulled, so the shared menu buttons stop
        // calling this turnout.
        myButtonWeicheGerade.onClick.RemoveAllListeners();
        myButtonWeicheGerade = null;
        myButtonWeicheQuer.onClick.RemoveAllListeners();
        myButtonWeicheQuer = null;
        myButtonWeicheAus.onClick.RemoveAllListeners();
        myButtonWeicheAus = null;
        myButtonSchliessen.onClick.RemoveAllListeners();
        myButtonSchliessen = null;
        myInactiveScript.deActivate("MenueWeiche");
        myMenueWeiche = null;
        myStillstandskamera.transform.position = myStillstandskameraPositionAlt;
        myStillstandskamera.transform.rotation = myStillstandskameraRotationAlt;
    }

    private IEnumerator setPos()
    {
        // warten bis Layoutgroup ihre RectTransform-Werte im Menue-Panel angepasst hat und gelesen werden koennen
        yield return new WaitForEndOfFrame();

        var Verschiebebereich = myMenueWeiche.transform.Find("VerschiebbarerBereich").gameObject;

        RectTransform myRect = Verschiebebereich.GetComponent<RectTransform>();

        // Kommt vom Schilderknopf am Schienenformteil auf der 3D-Oberflaeche auf den 2D-Button des Menues wobei hier der Abstand der Einhänge-Mgl. von der Schiene (hinten, links, rechts) von Bedeutung ist      

        if (myObjektButton.name == "ButtonSchiene")
        {
            // From the rail's sign button the menu is shifted 90 to the right and 24 down; from
            // any other button it sits on the button's position.
            myRect.position = myObjektButton.GetComponent<RectTransform>().position + 90f * Vector3.right - 24f * Vector3.up;
        }
        else
        {
            myRect.position = myObjektButton.GetComponent<RectTransform>().position;
        }
    }

    /// <summary>
    /// Close button handler: runs the close logic as an interactive close, then lets
    /// ObjektBedienung reset its rail if one is set.
    /// </summary>
    private void OnButtonSchliessenPressed()
    {
        OnButtonSchliessenPressed(false);
        if (myObjektBedienung != null)
        {
            myObjektBedienung.resetSchiene();
        }
    }

    // schließt das Menue -> das ist die normale Ereignisbehandlung beim Klick auf das Schildersymbol auf der 3D-Oberflaeche -> die Weiche bleibt als Weiche bestehen
    private void OnButtonSchliessenPressed(bool batch)
    {
        // Creating an event fills its dataset with name, path, kind and a fresh turnout record.
        // The record's status is the shown position, or the batch parameter in batch mode. The new
        // step is then written and the turnout is restored to where it was before editing.
        if (bCreateEventRunning)
        {
            myLastEventUebergeben.myDatensatz.nameObjekt = gameObject.name;
            myLastEventUebergeben.myDatensatz.pfadName = myBatchScript.getPfadname(gameObject);
            myLastEventUebergeben.myDatensatz.eventArt = Eventsteuerung.selectArt.weiche;
            myLastEventUebergeben.myDatensatz.myEventdatensatz.myWeichendatensatz = new DatensatzEventWeiche();
            DatensatzEventWeiche myWeichendaten = myLastEventUebergeben.myDatensatz.myEventdatensatz.myWeichendatensatz;
            if (batch == false)
            {
                myWeichendaten.myStatus = myStatus;
            }
            else
            {
                myWeichendaten.myStatus = myBatchScript.getParameterStatusWeiche();
            }
            BatchEintragenEvent();
            WerteZurueckstellen();
        }
        else if (bChangeEventRunning)
        {
            // Changing an event gives the event's record the new position. In batch mode the
            // record is overwritten only when the batch parameter is not none, and myStatus keeps
            // the event's value, so BatchEintragenEvent writes no change.
            if (batch == false)
            {
                myLastEventUebergeben.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus = myStatus;
            }
            else
            {
                if (myBatchScript.getParameterStatusWeiche()!= statusWeiche.none)
                {
                    myLastEventUebergeben.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus = myBatchScript.getParameterStatusWeiche();
                }
                // sonst nichts mehr anpassen, da bereits vorher die write-Sequenz durchgelaufen war
            }
            BatchEintragenEvent();
            // After the change check, the restore target becomes the position held before
            // changeEvent. Example: turnout gerade, event quer, user picks aus: the step gets aus,
            // and the turnout returns to gerade.
            myStatusAlt = myStatusVorEvent;
            WerteZurueckstellen();
        }
        else
        {
            // Plain close outside event editing: the current position becomes the restore value
            // and the menu closes.
            myStatusAlt = myStatus;
            if (bChangeEventRunning == true || bCreateEventRunning == true)
            {
                BatchEintragenEvent();
            }
            MenueWeicheLoeschen();
            myBatchScript.stepEnd();
        }
        // Both flags are cleared, so the next close is a plain one.
        bChangeEventRunning = false;
        bCreateEventRunning = false;
    }

    private void OnButtonWeicheGeradePressed()
    {
        // The menu's straight and diverging buttons switch even a locked turnout.
        setGerade(true);
    }

    private void OnButtonWeicheQuerPressed()
    {
        setQuer(true);
    }

    private void OnButtonWeicheAusPressed()
    {
        // This goes through the unforced overload, so on a locked turnout the off button changes
        // nothing.
        zungeAus();
    }

    public void changeEvent(Event myEventAct)
    {
        changeEvent(myEventAct, false);
    }

    /// <summary>
    /// Starts editing an existing turnout event. The turnout takes the event's position as myStatus
    /// and as the change baseline, and keeps its own position in myStatusVorEvent. Interactive mode
    /// opens the menu marked for event editing; batch mode closes at once.
    /// </summary>
    public void changeEvent(Event myEventAct, bool bBatch)
    {
        batch = bBatch;
        bChangeEventRunning = true;
        bCreateEventRunning = false;
        myLastEventUebergeben = myEventAct;
        // Scene objects are looked up again here, as in Start, before the menu or batch script are
        // used.
        GameObject myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();
        myInstObj = GameObject.Find("InstObjekte");
        myVorlagen = GameObject.Find("Vorlagen");
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject.GetComponent<DalvoZo>();
        myEventsteuerung = myInstObj.transform.Find("ObjekteEventsteuerung").gameObject.GetComponent<Eventsteuerung>();
        myStatusVorEvent = myStatus;
        myStatus = myEventAct.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus;
        myStatusAlt = myStatus;
        if (batch == false)
        {
            MenueWeicheEinhaengen();
            myTextEventbearteitungLaeuft.SetActive(true);
            // The frame colour is saved before the event tint is applied; WerteZurueckstellen puts
            // it back.
            myColorRahmenAlt = myImageBackground.material.color;
            myImageBackground.color = Event.myBackgroundEventColor;
        }
        else
        {
            OnButtonSchliessenPressed(batch);
        }
    }

    public void defineEvent(Event myEventAct)
    {
        defineEvent(myEventAct, false);
    }

    /// <summary>
    /// In batch mode the status comes from the batch parameters and the menu never opens; closing
    /// runs at once. The event's step is written on closing only.
    /// </summary>
    public void defineEvent(Event myEventAct, bool bBatch)
    {
        batch = bBatch;
        bCreateEventRunning = true;
        bChangeEventRunning = false;
        myLastEventUebergeben = myEventAct;
        // Position before editing, which WerteZurueckstellen restores once the event step is
        // written.
        myStatusAlt = myStatus;
        LLink myLinkEventInWeiche = myEventAct.transform.GetComponent<LLink>();
        GameObject myWeiche = gameObject;                                                            // nur noch in Rasterobjekte/Weiche gesucht
        string pfad = "";                                                                       // wegen Anhaften von Weichen an Weichen guckt die vorherige Variante nicht immer nach der richtigen Weiche
        while (myWeiche.name != "InstObjekte")
        {
            pfad = "/" + myWeiche.name + pfad;
            myWeiche = myWeiche.transform.parent.gameObject;
        }
        // Same path build as in Start; the event's link now points at this turnout and is marked
        // as an event link.
        myLinkEventInWeiche.makeLink("InstObjekte" + pfad, lTyp.isEvent); 
        myEventAct.mySelectArt = Eventsteuerung.selectArt.weiche;
        myLastEventUebergeben = myEventAct;

        if (batch == false)
        {
            MenueWeicheEinhaengen();
            myTextEventbearteitungLaeuft.SetActive(true);
            myColorRahmenAlt = myImageBackground.material.color;
            myImageBackground.color = Event.myBackgroundEventColor;
        }
        else
        {
            // In batch mode the new position comes straight from the batch parameters, without
            // moving the tongue; the close then stores it in the event and the step.
            myStatus = myBatchScript.getParameterStatusWeiche();
            OnButtonSchliessenPressed(true);
        }
    }


    /// <summary>
    /// Ends event editing by reapplying the restore position through the forced setters, so a
    /// locked turnout also returns; none leaves the visuals untouched. Only interactive editing has
    /// a menu to reset and close, and the batch step is ended in both modes.
    /// </summary>
    private void WerteZurueckstellen()
    {
        myStatus = myStatusAlt;
        switch (myStatus)
        {
            case statusWeiche.aus:
                zungeAus(true);
                break;
            case statusWeiche.gerade:
                setGerade(true);
                break;
            case statusWeiche.quer:
                setQuer(true);
                break;
            default:
                break;
        }
        if (batch == false)
        {
            myTextEventbearteitungLaeuft.SetActive(false);
            myImageBackground.color = myColorRahmenAlt;
            MenueWeicheLoeschen();
        }
        myBatchScript.stepEnd();
    }

    public void BatchEintragenEvent()
    {
        BatchEintragenEvent(false);
    }

    /// <summary>
    /// Writes the event to the batch step file. Passing true for b2 takes the change path even
    /// while an event is being created.
    /// </summary>
    public void BatchEintragenEvent(bool b2)
    {
        myBatchScript.setBasis();
        if (bCreateEventRunning == true && b2 == false)     // wird die Event gerade angelegt? -> neuer Eintrag in Stepfile
        {
            // A new event opens a step named after the event and keeps the mapping from the event
            // object to the new and previous step IDs. It stores the event kind as its integer
            // value, this turnout's path, its object ID and the position.
            int pStep = myBatchScript.beginStep(myLastEventUebergeben.name, 1, "Evt");    // im Stepfile [Step] Evt-ObjektName
            int pStepAlt = myBatchScript.getIDalt();
            myBatchScript.storeIDscript(myLastEventUebergeben.gameObject, pStep, pStepAlt);   // Step merken für später

            myBatchScript.addParameter("EventArt", (int) myLastEventUebergeben.mySelectArt);
            string sPfad = myBatchScript.getPfadname(gameObject);
            myBatchScript.addParameter("PfadWeiche", sPfad);
            iDscript myIdThisObject = gameObject.GetComponent<iDscript>();
            myBatchScript.addAttribute("IdObj", myIdThisObject.iD);
            myBatchScript.addParameter(myStatus);
        }
        else                                                // Event wird geändert
        {
            // A parameter is rewritten only if the event object has an ID script and the position
            // differs from the baseline; e.g. event quer, still quer on closing, writes nothing.
            myIdScript = myLastEventUebergeben.GetComponent<iDscript>();
            if (myIdScript != null && myStatus != myStatusAlt)
            {
                myBatchScript.changeParameter(myStatus, myIdScript, myBatchScript.getAttributAltInt("ID"));
            }
        }
    }
    /// <summary>
    /// Replays a stored event through the unforced setters, so a locked turnout keeps its position;
    /// none changes nothing visible.
    /// </summary>
    public void activateEvent(Event myEventAct)
    {
        myLastEventUebergeben = myEventAct;
        myStatus = myEventAct.myDatensatz.myEventdatensatz.myWeichendatensatz.myStatus;
        switch (myStatus)
        {
            case statusWeiche.gerade:
                setGerade();
                break;
            case statusWeiche.quer:
                setQuer();
                break;
            case statusWeiche.aus:
                zungeAus();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets the turnout for a train coming from mySchieneVorher. A train from a branch gets the
    /// tongue set to that branch so it can pass: Folgeschiene1 gives straight and Folgeschiene2
    /// diverging. Only trains from the Herkunftsschiene are routed by the direction rules, and a
    /// train from any other rail changes nothing. Every call here uses the unforced setters.
    /// </summary>
    public void SetFahrwegZug(Schiene mySchieneVorher, bool bVorwaerts)
    {
        if (mySchienensystem == null)
        {
            mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();
        }
        // The entry is matched by this rail's iNumSchiene, and the tests below compare against its
        // neighbouring rails.
        SchienenStruct mySchiSt = mySchienensystem.mySchienenliste.Find(el => (el.iNumSchiene == gameObject.GetComponent<Schiene>().iNumSchiene));   // findet in einer Liste von SchienenStructs die zu dieser Weiche passende Schiene heraus

        if (mySchieneVorher.iNumSchiene == mySchiSt.Folgeschiene1.iNumSchiene)
        {
            setGerade();
            return;
        }
        if (mySchieneVorher.iNumSchiene == mySchiSt.Folgeschiene2.iNumSchiene)
        {
            setQuer();
            return;
        }
        if (mySchieneVorher.iNumSchiene == mySchiSt.Herkunftsschiene.iNumSchiene)
        {
            // Alternating routing: a train arriving from the Herkunftsschiene while statusWeicheAlt
            // is not quer (none at first) gets the diverging route and records quer. The next train
            // falls through to the branch below and gets straight, and the two then keep taking
            // turns.
            if (myStatusWeicheFahrwegVorwaerts == statusWeiche.alternierend && bVorwaerts == true && statusWeicheAlt != statusWeiche.quer)
            {
                setQuer();                                          // setting from waggon
                statusWeicheAlt = statusWeiche.quer;
                return;
            }
            else if (myStatusWeicheFahrwegRueckwaerts == statusWeiche.alternierend && bVorwaerts == false && statusWeicheAlt != statusWeiche.quer)
            {
                setQuer();                                          // setting from waggon
                statusWeicheAlt = statusWeiche.quer;
                return;
            }

            // A train arriving after one that got quer goes straight and records gerade.
            // A block can reset the cycle through setStatusAlt or the two-argument setFahrweg
            // methods.
            if (myStatusWeicheFahrwegVorwaerts == statusWeiche.alternierend )
            {
                if (bVorwaerts == true && statusWeicheAlt == statusWeiche.quer)
                {
                    setGerade();
                    statusWeicheAlt = statusWeiche.gerade;
                    return;
                }
            }
            if (myStatusWeicheFahrwegRueckwaerts == statusWeiche.alternierend)
            {
                if (bVorwaerts == false && statusWeicheAlt == statusWeiche.quer)
                {
                    setGerade();
                    statusWeicheAlt = statusWeiche.gerade;
                    return;
                }
            }
            // Fixed diverging rule for the train's direction.
            if ((myStatusWeicheFahrwegVorwaerts == statusWeiche.quer && bVorwaerts == true)
                    || (myStatusWeicheFahrwegRueckwaerts == statusWeiche.quer && bVorwaerts == false))
            {
                setQuer();
                return;
            }

            // A backward train with no backward rule borrows the forward one: quer gives quer, and
            // any other forward rule, alternierend included, gives straight.
            if (myStatusWeicheFahrwegRueckwaerts == statusWeiche.none && bVorwaerts == false)
            {
                if (myStatusWeicheFahrwegVorwaerts == statusWeiche.quer)           // vorwaerts lang und rueckwaerts lang
                {
                    setQuer();
                }
                else
                {
                    setGerade();
                }
                return;
            }
            // Remaining fixed straight rules. A forward train whose forward rule is none falls
            // through every test and leaves the turnout as it is.
            if (myStatusWeicheFahrwegRueckwaerts == statusWeiche.gerade && bVorwaerts == false)
            {
                setGerade();
                return;
            }
            if (myStatusWeicheFahrwegVorwaerts == statusWeiche.gerade && bVorwaerts == true)
            {
                setGerade();
                return;
            }
            if (myStatusWeicheFahrwegRueckwaerts == statusWeiche.quer && bVorwaerts == false)
            {
                setQuer();
                return;
            }
            if (myStatusWeicheFahrwegVorwaerts == statusWeiche.quer && bVorwaerts == true)
            {
                setQuer();
                return;
            }
        }
    }

    /// <summary>
    /// Also seeds the alternating memory. Passing gerade makes the next alternating forward train
    /// from the Herkunftsschiene go diverging; passing quer makes it go straight.
    /// </summary>
    public void setFahrwegWeicheVorwaerts(statusWeiche myStatusFahrweg, statusWeiche myStatus)
    {
        statusWeicheAlt = myStatus;
        setFahrwegWeicheVorwaerts(myStatusFahrweg);
    }

    public void setFahrwegWeicheVorwaerts(statusWeiche myStatusFahrweg)
    {
        myStatusWeicheFahrwegVorwaerts = myStatusFahrweg;
    }

    public void setFahrwegWeicheRueckwaerts(statusWeiche myStatusFahrweg, statusWeiche myStatus)
    {
        statusWeicheAlt = myStatus;
        setFahrwegWeicheRueckwaerts(myStatusFahrweg);
    }

    public void setFahrwegWeicheRueckwaerts(statusWeiche myStatusFahrweg)
    {
        myStatusWeicheFahrwegRueckwaerts = myStatusFahrweg;
    }

    public statusWeiche getFahrwegWeicheVorwaerts()
    {
        return myStatusWeicheFahrwegVorwaerts;
    }

    public statusWeiche getFahrwegWeicheRueckwaerts()
    {
        return myStatusWeicheFahrwegRueckwaerts;
    }

    /// <summary>
    /// True for any backward rule other than none.
    /// </summary>
    public bool getFahrwegWeicheRueckwaertsGesetzt()
    {
        if (myStatusWeicheFahrwegRueckwaerts != statusWeiche.none)
        {
            return true;
        }
        return false;
    }

    public statusWeiche getStatusAlt()
    {
        return statusWeicheAlt;
    }

    public void setStatusAlt(statusWeiche myStatus)
    {
        statusWeicheAlt = myStatus;
    }

    public void SetWeicheGesperrt(bool bOn)
    {
        bWeicheGesperrt = bOn;
    }

    /// <summary>
    /// Locking is done directly. Unlocking is handed to the Block referenced by the rail's myBlock,
    /// which must be set, or the lookup throws.
    /// </summary>
    public void SetWeicheGesperrtBlock(bool bOn)
    {
        if (bOn)
        {
            SetWeicheGesperrt(true);
        }
        else
        {
            Block myBlock = gameObject.GetComponent<RasterObjekte.Schiene>().myBlock.GetComponent<Block>();
            myBlock.WeicheMerkenFreigeben(this);
        }
    }
}
