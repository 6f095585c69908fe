/*
 * Drives one locomotive's Rigidbody each physics step and keeps the surrounding track, block and
 * signal objects in step with where it is. Start caches child objects, the Zug script on the
 * parent and the Schienenabbild on the grandparent, and registers the loco there. FixedUpdate then
 * uses one of three force modes: a push over a set length started by lokSchieben, automatic
 * running inside a speed band with braking for red signals, or manual throttle through myForce.
 * After the forces are applied it raycasts down from the leading end to find the Schiene
 * underneath and keeps the last three rails. When the rail changes it updates block occupancy,
 * then switches, then signal braking, then the cameras, in that order. Public methods change
 * direction, throttle, brake, coupling and pending switch choices, and a direction change is
 * passed on to coupled Wagen and to every block the train occupies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RasterObjekte;

public class Lok : MonoBehaviour
{
    /// <summary>
    /// Local travel axis. rigDir turns it into world space with the current rotation and negates it
    /// while rueckwaerts, so `direction` points the way the loco is meant to move.
    /// </summary>
    private Vector3 dir = new Vector3(-1, 0, 0);//Richtung, in die die Lok ohne Rotation fährt
    public int myLokNummer;//Lok wird von Zuweisung aus AWiKlemmschild_2 ausgelesen
    public float myMaxForce = 100;//maximale Anziehungskraft einer Lok
    /// <summary>
    /// Also sets where the rail probe starts: FixedUpdate casts from half this length ahead of or
    /// behind the centre (9.5 units for 19). Start uses it to shift the camera 1.3 lengths back
    /// when driving backwards (-24.7 on local x for 19).
    /// </summary>
    public float lokLaenge = 19f;//gibt den offest der Lok an, dieser wird benötigt, um die Lok korrekt zu bremsen
    public float weichenDrehmoment = 0.5f;
    public float weichenQuerkraft = 0.5f;
    /// <summary>
    /// Filled in Start from lokLaenge and added to the camera's start position while
    /// rueckwaertsVerzoegert is true.
    /// </summary>
    private Vector3 diffRueckwaerts = Vector3.zero;
    private Vector3 myPosDiffKamera = Vector3.zero;
    public bool rueckwaerts;//richtungsfaktor, gibt die Richtung an
    /// <summary>
    /// rueckwaerts flips as soon as a reversal is requested. This copy only follows it once the
    /// loco has stopped under automatic braking, at the end of a push, or when setFahrtrichtung or
    /// lokSchieben set it directly. The rail probe, camera and indicators use this copy, so the old
    /// leading end keeps being probed until the loco stands.
    /// </summary>
    public bool rueckwaertsVerzoegert;//Zeigt die verzoegerte Fahrtrichtung an.
    public bool myAutomatik;//Automatik steuert ob auf Vortrieb von AWiKeyBrett zugegriffen wird (wird aktuell vertlich gesteuert)
    private Vector3 posLast = Vector3.zero;
    public bool ausgewaehlt;//Zeigt an, ob die ausgewählt wurde
    private int iCountAusgewaehlt;//zählt die Ankoppelbeziehungen von anderen Loks und Wagen. Solange mindestens Lok oder Wagen ausgewählt ist, wird ausgewaehlt aufrecht erhalten
    /// <summary>
    /// The parameterless FahrtrichtungUmdrehen only reverses while this is true. A reversal sets it
    /// false. Manual mode sets it true again on every step, automatic mode only once the speed is
    /// back inside the target band, so a second automatic reversal request is ignored until then.
    /// </summary>
    private bool fahrtrichtungsumkehrAbgeschlossen = true;

    private Rigidbody myRigid;//dient als Referenz für den Rigidbody der Lok, um alle Funktionen des Rigidbodies zu gewähren
    private int i;
    public Vector3 direction;//gibt die Richtung im Vector3 an; Richtung von myDir*RigidPosition
    //Anzeigeelement
    private GameObject anzeigeZylinder;
    private Quaternion rotAnzeigeZylinder;
    /// <summary>
    /// True when Start found no Rigidbody. FixedUpdate then does nothing except start lateStart,
    /// which sets it false about two seconds later. bSperr makes sure the coroutine is started only
    /// once.
    /// </summary>
    private bool bSer = false;
    private bool bSperr = false;

    //Bremsen
    private bool bremsen = true;//wird benötigt um im Update der Lok zu steuern, ob gebremst wird oder nicht; ist dynamisch anpassbar, je nachdem die Geschwindigkeit
    private GameObject myInactive;//Verweis auf das GameObject "InaktivierbareObjekte"
    private Inaktiv myInactiveScript;//Skript InaktivierbareObjekte
    //Zugkraft manuell
    private float myForce;//dient der Signalisierung der Zugkraft, welche auf "Gaspedalbetätigung zurückzuführen ist", wird mit myMaxForce verrechnet
    //Rücksetzen
    public Vector3 myAnfangsPosition;//Merker für die Anfangsposition der Lok, die aus dem XML-Dokument geholt wird
    public Quaternion myAnfangsRotation;
    //Neugierde
    private bool nWLinksM;
    private bool nWGeradeausM;
    private bool nWRechtsM;
    private GameObject myInstObj;
    private Zugsteuerung myZugsteuerung;
    //Schienen, Kollidierung für Fahrweg und Geschwindigkeit
    private PhysicMaterial myPhys;

    //Deklaration der Variablen
    private RasterObjekte.Schiene mySchieneScript;
    /// <summary>
    /// Filled again on every FixedUpdate; only the nearest hit that carries a Schiene is used.
    /// </summary>
    private RaycastHit[] myHits;//Raycast für Schienen
    private GameObject mWeiche;
    /// <summary>
    /// Last Weiche whose entry side was checked, so the three-end distance test runs once per
    /// Weiche and not on every step. It is cleared on leaving a Weiche, on a reversal and at the
    /// end of a push.
    /// </summary>
    private GameObject mWeicheAlt;
    /// <summary>
    /// Shifted together with the next two fields after each rail probe. When NeueSchieneBearbeiten
    /// runs, mySchieneVorher is the rail just left and mySchieneVorVorher is the rail before that
    /// one, because VorVorher is only updated one step after a change.
    /// </summary>
    public RasterObjekte.Schiene mySchieneAlt;//aktuelle Schiene unter der Lok
    private RasterObjekte.Schiene mySchieneVorher;
    private RasterObjekte.Schiene mySchieneVorVorher;//brauchen wir zum Sperren von möglichen Weichen

    /// <summary>
    /// mLinks and mRechts are read only by weichenQuerkraftAufbringen, which turns them into
    /// indicator colours and the Zugsteuerung display.
    /// </summary>
    private bool mLinks;//signalisiert, ob die Lok Weiche links überfährt
    private bool mRechts;//signalisiert, ob die Lok Weiche rechts überfährt

    //Kameras
    private GameObject myKamera;//Referenz auf die Fahrerkamera
    private Vector3 myKameraLocalPositionStart;
    private Quaternion myKameraLocalRotationStart;
    /// <summary>
    /// Value of rueckwaertsVerzoegert at the last camera update, so the camera moves only when that
    /// value changes and not on every step.
    /// </summary>
    private bool rueckwaertsVerzoegertAlt;

    //Schieben
    private volatile bool bLokSchieben = false;
    private volatile bool mBFirst = false;
    private volatile bool mBFirstDisable = false;
    private float fLaengeSchiebenAktuell = 0;
    /// <summary>
    /// During a push, true switches FixedUpdate from driving to braking to standstill. It is set
    /// once less than 2 units are left and cleared by the end coroutine.
    /// </summary>
    public volatile bool befehlBremsen = false;
    /// <summary>
    /// While true, rigDir leaves `direction` unchanged. It is set by a Prellbock reversal and
    /// cleared when the loco stops, reaches the speed band or meets a green signal.
    /// </summary>
    private bool bSperreRichtung = false;
    /// <summary>
    /// Whether the loco runs against the rail's own orientation. It flips on every reversal, is
    /// worked out again on entering and leaving a Weiche, and decides forward or backward block
    /// occupancy and how a trailing Weiche is set.
    /// </summary>
    public bool gegenSchienenrichtung = false;

    private Material myBlinkerLinks;
    private Material myBlinkerRechts;
    private Color myBlinkerColorAlt;
    //Ankuppeln
    public GameObject wagenVorne;//Referenz auf den ggf. ankommenden Wagen
    private int wagennummerVorne;
    public GameObject wagenHinten;//Referenz auf den ggf. abgehenden Wagen
    private int wagennummerHinten;
    private GameObject ersterWagenVorne;
    private GameObject letzterWagenHinten;
    /// <summary>
    /// Makes the next FixedUpdate run NeueSchieneBearbeiten even when the rail has not changed, so
    /// block and switch state take new wagons into account.
    /// </summary>
    private bool bNeugekuppelt;
    //Lok-Anzeigeelemente
    private bool bBremsenSignal;
    private bool bBremsenSignalVerzoegert;
    private bool bBremsenSignalAlt;
    private GameObject myStillstandskamera;
    private GameObject myBlock;//aktueller Block, auf dem die Lok fährt
    public Block myBlockScript;
    /// <summary>
    /// Only while true does the loco set switches, check signals and choose the block's occupancy
    /// direction. It becomes false when a coupled wagon sets the train's orientation.
    /// </summary>
    public bool bVorne = true;//welche Lokseite ist gerade vorne?
    public ObjektBedienung myObjektbedienung;//Objektbedienung - zum Aufrufen der Objektmenüs
    private GameObject myVorlagen;//Vorlage fürs Lokmenü
    public GameObject myLokMenue;//Lokmenü des Prefabs
    public LokStatus myLokStatus;//Zustand der Lok
    private Schienenabbild mySchienenabbild;//Schienenabbild
    private Zug myZugScript;//Zeiger auf Zug
    /// <summary>
    /// Set while the current block belongs to a Fahrweg. bLokAufFahrwegAlt makes the reset of
    /// straight-ahead choices on leaving a Fahrweg happen once.
    /// </summary>
    private bool bLokAufFahrweg;//gibt an, ob die Lok zurzeit auf einem vorbestimmten Fahrweg fährt
    private bool bSetQuer;
    //Verwendet für die Weichenquerkräfte
    private int iDragNotwendig;
    private bool bCoroutineAufgerufen = false;
    private bool bLokAufFahrwegAlt = false;
    public bool bHandbedienungWeiche;
    //Haltepositionen
    private Vector3 myPosStopFest = Vector3.negativeInfinity;
    private Vector3 myPosStop = Vector3.negativeInfinity;
    private Vector3 vPosition = Vector3.negativeInfinity;
    //Annäherung Signal
    private float fSignalabstandAnfang = 0;
    private float fGeschwindigkeitAnfang = 0;
    private Signal signalMerk;
    private bool bStehtVorSignal = false;
    /// <summary>
    /// Speed below which a push counts as finished braking and a signal approach counts as stopped.
    /// </summary>
    public float vGrenze = 2;
    public float myRigidDragIni = 0.1f;
    /// <summary>
    /// Automatic and push modes keep the speed between 20% and 25% of this value: 5 to 6.25 for 25.
    /// </summary>
    public float fVAutoSoll = 25;//Automatik-Sollgeschwindigkeit
    private bool bSperreFahrtrichtungsumkehr = false;
    private List<AnzeigeAktualisieren> myAnzeigenListe = null;//Anzeigen - wir ausgelöst, wenn sich was an der Lok ändert
    private float fSignalAbstandEndeVorwaerts = 30;//Abstand, den die Lok noch vorwärts fährt, nachdem das Signal für sie auf "Halt zeigt"
    private float fSignalAbstandEndeRueckwaerts = 30;//Abstand, den die Lok noch rückwärts fährt, nachdem das Signal für sie auf "Halt zeigt"
    //Feststellbremse
    private bool bFBremse = true;
    /// <summary>
    /// When true, the next AbbremsenVorSignalTeil1 call only clears it and returns without checking
    /// the signal.
    /// </summary>
    private bool bSignalEntsperren;
    //Stillstand für Wagen
    private bool bLeerlauf;

    //Start function--------------------------------------------------------------
    private void Start()
    {
        myRigid = GetComponent<Rigidbody>();//Belegung des RigidBodies
        bSperr = false;

        bremsen = true;
        // Camera offset used for backward running, for example (-24.7, 0, 0) with lokLaenge 19.
        diffRueckwaerts = new Vector3(-lokLaenge * 1.3f, 0, 0);
        myForce = 0;
        // reset puts the loco back to this position and rotation.
        myAnfangsPosition = gameObject.transform.position;
        myAnfangsRotation = gameObject.transform.rotation;
        myKamera = gameObject.transform.Find("KameraLok").gameObject;
        myKameraLocalPositionStart = myKamera.transform.localPosition;
        myPosDiffKamera = myKamera.transform.position - transform.position;
        myKameraLocalRotationStart = myKamera.transform.localRotation;
        myStillstandskamera = GameObject.Find("Stillstandskamera");
        myZugScript = transform.parent.GetComponent<Zug>();
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();

        //Anzeigeelemente
        anzeigeZylinder = transform.Find("Anzeige").Find("Cylinder").gameObject;
        rotAnzeigeZylinder = Quaternion.Euler(90, 0, 0);
        myInstObj = GameObject.Find("InstObjekte");
        myBlinkerRechts = gameObject.transform.Find("Blinker").Find("BlinkerRechts").gameObject.GetComponent<Renderer>().material;
        myBlinkerLinks = gameObject.transform.Find("Blinker").Find("BlinkerLinks").gameObject.GetComponent<Renderer>().material;
        myBlinkerColorAlt = myBlinkerLinks.color;
        // If the Zugsteuerung cannot be found it stays null. Every use checks for null, and
        // WeicheSteuern tries the lookup again.
        try
        {
            myZugsteuerung = myInstObj.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
        }
        catch
        {
        }

        // Without a Rigidbody the rest of the setup, including the menu and registration, is
        // skipped here and FixedUpdate hands over to lateStart.
        if (myRigid == null)
        {
            bSer = true;
        }
        else
        {
            myRigidDragIni = myRigid.drag;
            bSer = false;
            rueckwaerts = false;//lok ist anfangs vorwärts ausgerichtet
            myLokStatus = LokStatus.stehtVorwaerts;
            gegenSchienenrichtung = false;

            // If this throws, a new Rigidbody with mass 20 is added and Start returns before the
            // menu is created and before the loco registers with the Schienenabbild.
            try
            {
                direction = myRigid.transform.TransformDirection(dir);//errechnet die Richtung mittels der Lok-Rotation
            }
            catch
            {
                gameObject.AddComponent<Rigidbody>();
                myRigid = gameObject.GetComponent<Rigidbody>();
                myRigid.mass = 20;
                myRigid.useGravity = true;
                myRigid.angularDrag = 0.05f;
                myRigid.velocity = Vector3.zero;
                return;
            }

            bVorne = true;
            myVorlagen = GameObject.Find("Vorlagen");

            GameObject myNeuesLokMenue = myVorlagen.transform.Find("LokMenue").gameObject;
            // Each loco gets its own copy of the menu template, named "Bild" followed by the
            // loco's name.
            myLokMenue = (GameObject)Instantiate(myNeuesLokMenue);
            myLokMenue.name = "Bild" + gameObject.name;

            mySchienenabbild = transform.parent.parent.gameObject.GetComponent<Schienenabbild>();
            mySchienenabbild.LokAnmelden(gameObject);
        }
    }

    /// <summary>
    /// Only updates indicators: the side in mLinks or mRechts is lit yellow and the other side gets
    /// its original colour back. While rueckwaertsVerzoegert is true the sides are swapped, so the
    /// lit side follows the direction of travel and not the model. With neither flag set, both go
    /// back and the Zugsteuerung display is cleared.
    /// </summary>
    private void weichenQuerkraftAufbringen()
    {
        //Blinker
        if (mLinks)
        {
            if (myZugsteuerung != null)
            {
                myZugsteuerung.setQueranzeige(mLinks, this);
            }
            if (rueckwaertsVerzoegert)
            {
                myBlinkerRechts.color = Color.yellow;
                myBlinkerLinks.color = myBlinkerColorAlt;
            }
            else
            {
                myBlinkerLinks.color = Color.yellow;
                myBlinkerRechts.color = myBlinkerColorAlt;
            }
        }
        if (mRechts)
        {
            if (myZugsteuerung != null)
            {
                myZugsteuerung.setQueranzeige(mLinks, this);
            }
            if (rueckwaertsVerzoegert)
            {
                myBlinkerLinks.color = Color.yellow;
                myBlinkerRechts.color = myBlinkerColorAlt;
            }
            else
            {
                myBlinkerRechts.color = Color.yellow;
                myBlinkerLinks.color = myBlinkerColorAlt;
            }
        }
        if (!mRechts && !mLinks)
        {
            myBlinkerLinks.color = myBlinkerColorAlt;//Change wird nur vorgenommen, wenn es notwendig ist
            myBlinkerRechts.color = myBlinkerColorAlt;
            if (myZugsteuerung != null)
            {
                myZugsteuerung.deleteQueranzeige();
            }
        }
    }

    //Update function--------------------------------------------------------------
    private void FixedUpdate()
    {
        if (bSer)//Kann die Referenz auf den RigidBody, um dessen Funktionen zu nutzen, nicht gefunden werden, wird an dieser Stelle Einmalig ein allgemein möglicher RigidBody an den Parent adressiert. Dannach wird bSer auf false geschaltet.
        {
            if (!bSperr)
            {
                // Started only once thanks to bSperr. Until lateStart clears bSer, no force or
                // rail tracking runs.
                StartCoroutine(lateStart());
                bSperr = true;
            }
        }
        else
        {
            // Push mode drives until at most 2 units are left, then brakes to below vGrenze, and
            // then hands over to LokSchiebenBeendenVerzoegert, which ends the push after 0.3 s.
            if (bLokSchieben == true)
            {
                // Kept false while pushing. The end coroutine sets it true, so the loco is held by
                // the normal brake afterwards.
                bremsen = false;
                rigDir();
                if (befehlBremsen == false)
                { //Zeigt an, ob die Lok gerade schieben soll
                    // More than 5 units left: the same band as automatic mode. For example, with
                    // fVAutoSoll 25, vGrenze 2 and speed 1, the force is 5×myMaxForce; at 4 it is
                    // 1.5×; at 7 it is -1.5×; between 5 and 6.25 there is no force.
                    if (fLaengeSchiebenAktuell > 5)
                    {
                        if (myRigid.velocity.magnitude < fVAutoSoll * 0.2f)
                        {
                            if (myRigid.velocity.magnitude < vGrenze)
                            {
                                myRigid.AddForce(direction * myMaxForce * 5);//setzt die volle Kraft ein, wenn der Schwellwert zu langsam wird
                            }
                            else
                            {
                                myRigid.AddForce(direction * myMaxForce * 1.5f);
                            }
                        }
                        else if (myRigid.velocity.magnitude > fVAutoSoll * 0.25f)
                        {
                            myRigid.AddForce(-direction * myMaxForce * 1.5f);//geht assymetrisch in die Bremse, um minimales Überschiessen abzufangen
                        }
                    }
                    else
                    {
                        // In the last 5 units the remaining distance acts as the speed limit: with
                        // 3 units left the loco is pushed while its speed is 3 or less and braked
                        // above that, so the limit falls as it gets closer.
                        bCoroutineAufgerufen = false;
                        if (myRigid.velocity.magnitude > Mathf.Abs(fLaengeSchiebenAktuell))
                        {//Beschleunigung
                            myRigid.AddForce(-direction * myMaxForce * 1.5f);
                        }
                        else
                        {//Verzögerung
                            if (!befehlBremsen)
                            {

                                myRigid.AddForce(direction * myMaxForce * 1.5f);
                            }

                        }
                    }
                    // The distance moved since the previous step is subtracted. Because the
                    // magnitude is used, movement in either direction uses up the remaining
                    // length.
                    Vector3 xX1 = (gameObject.transform.position - posLast);
                    fLaengeSchiebenAktuell = fLaengeSchiebenAktuell - xX1.magnitude;//Länge vermindern
                    if (Mathf.Abs(fLaengeSchiebenAktuell) <= 2)
                    {
                        fLaengeSchiebenAktuell = 0;//also auf <=2 statt =0
                        befehlBremsen = true;
                        posLast = gameObject.transform.position;
                        mWeicheAlt = null;
                    }
                    posLast = gameObject.transform.position;
                }
                else
                {//Lok nach dem Schieben bis zum Stillstand abbremsen
                    // Braking after a push works against the velocity's component along
                    // `direction`. The returns here also skip the rail probe below while the push
                    // ends.
                    if (myRigid.velocity.magnitude > vGrenze)
                    {
                        if (Vector3.Dot(myRigid.velocity, direction) > 0)
                        {
                            myRigid.AddForce(-direction * myMaxForce * 1.5f);
                        }
                        else
                        {
                            myRigid.AddForce(direction * myMaxForce * 1.5f);
                        }
                        StopCoroutine(LokSchiebenBeendenVerzoegert());
                        return;
                    }
                    // Once slow enough, the end coroutine is started once. bCoroutineAufgerufen
                    // stops repeats within a push, and mBFirstDisable stops it after a push has
                    // ended.
                    if (!mBFirstDisable && !bCoroutineAufgerufen)
                    {
                        mBFirst = true;
                        bCoroutineAufgerufen = true;
                        StartCoroutine(LokSchiebenBeendenVerzoegert());
                    }
                    return;
                }
            }
            else
            {
                // The camera moves only when the delayed direction changes: backwards it is
                // shifted by diffRueckwaerts and turned to a fixed rotation, forwards its start
                // pose is restored.
                if (rueckwaertsVerzoegert == true && rueckwaertsVerzoegertAlt == false)
                {
                    myKamera.transform.localPosition = myKameraLocalPositionStart + diffRueckwaerts;
                    myKamera.transform.localRotation = Quaternion.Euler(0, 120, 90);
                    rueckwaertsVerzoegertAlt = rueckwaertsVerzoegert;
                }
                else if (rueckwaertsVerzoegert == false && rueckwaertsVerzoegertAlt == true)
                {
                    myKamera.transform.localPosition = myKameraLocalPositionStart;
                    myKamera.transform.localRotation = myKameraLocalRotationStart;
                    rueckwaertsVerzoegertAlt = rueckwaertsVerzoegert;
                }
                if (myAutomatik == true)
                {
                    myForce = 0;
                    // When stopLok is set, the Rigidbody is frozen completely. The next running
                    // step calls rigDir, which sets the constraints back to None.
                    if (myInactiveScript.stopLok == false)
                    {
                        rigDir();
                        // The indicator cylinder points along `direction`, and its length and
                        // offset are half the speed (speed 6 gives a y scale of 3). The sign of
                        // the offset depends on rueckwaerts together with bremsen.
                        Quaternion aW1 = Quaternion.LookRotation(direction, Vector3.up);
                        anzeigeZylinder.transform.rotation = aW1 * rotAnzeigeZylinder;
                        // A NaN speed stops this step before any force is applied.
                        if (float.IsNaN(myRigid.velocity.magnitude))
                        {
                            return;
                        }
                        else
                        {
                            anzeigeZylinder.transform.localScale = new Vector3(anzeigeZylinder.transform.localScale.x, myRigid.velocity.magnitude * 4f / 8f, anzeigeZylinder.transform.localScale.z);

                            if ((rueckwaerts == true && bremsen == false) || (rueckwaerts == false && bremsen == true))
                            {
                                anzeigeZylinder.transform.localPosition = new Vector3(anzeigeZylinder.transform.localPosition.x, anzeigeZylinder.transform.localPosition.y, (myRigid.velocity.magnitude * 4f / 8f));
                            }
                            else
                            {
                                anzeigeZylinder.transform.localPosition = new Vector3(anzeigeZylinder.transform.localPosition.x, anzeigeZylinder.transform.localPosition.y, -(myRigid.velocity.magnitude * 4f / 8f));
                            }
                        }
                        // Automatic braking pushes at 2.5×myMaxForce against the motion. The
                        // return skips speed control and the rail probe while braking. Once under
                        // 0.1 the drag is restored, braking ends, the delayed direction takes the
                        // new direction and the Zug is marked as stopped if the loco leads.
                        if (bremsen == true && !bLeerlauf)
                        {
                            if (myRigid.velocity.magnitude > 0.1f)
                            {
                                if (Vector3.Dot(myRigid.velocity, direction) > 0)
                                {
                                    myRigid.AddForce(-direction * myMaxForce * 2.5f);
                                }
                                else
                                {
                                    myRigid.AddForce(direction * myMaxForce * 2.5f);
                                }
                                if (iDragNotwendig > 20)
                                {//kommt die Lok länger nicht zum Stillstand, erhöht sich der Drag
                                    myRigid.drag = 10;
                                }
                                iDragNotwendig++;
                                return;
                            }
                            else
                            {//steht die Lok, setze Bremsung auf false
                                myRigid.drag = myRigidDragIni;
                                iDragNotwendig = 0;
                                bremsen = false;
                                rueckwaertsVerzoegert = rueckwaerts;
                                bSperreRichtung = false;
                                if (bVorne) myZugScript.SetZugSteht(true);
                            }
                        }
                        // Speed control in automatic mode uses 1×myMaxForce. Inside the band a
                        // pending reversal counts as complete and the direction lock is released.
                        if (bBremsenSignal == false && !bLeerlauf)
                        {
                            if (myRigid.velocity.magnitude < fVAutoSoll * 0.2f)
                            {
                                myRigid.AddForce(direction * myMaxForce);
                            }
                            else if (myRigid.velocity.magnitude > fVAutoSoll * 0.25f)
                            {
                                myRigid.AddForce(-direction * myMaxForce);
                            }
                            else
                            {
                                fahrtrichtungsumkehrAbgeschlossen = true;
                                bSperreRichtung = false;
                            }
                        }
                    }
                    else
                    {
                        myRigid.constraints = RigidbodyConstraints.FreezeAll;
                    }
                }
                else
                {
                    // Signal braking does not apply in manual mode, and any reversal counts as
                    // complete at once.
                    bBremsenSignal = false;
                    bBremsenSignalVerzoegert = false;

                    fahrtrichtungsumkehrAbgeschlossen = true;
                    bSperreRichtung = false;
                    rigDir();//dient dazu, die Richtung an die Rotation anzupassen
                    if (myForce >= myMaxForce)
                    {
                        myForce = myMaxForce;
                    }//maximalen Wert begrenzen
                    if (myForce < -myMaxForce)
                    {
                        myForce = -myMaxForce;
                    }

                    // Positive throttle restores the drag and pushes. From below 0.1 it adds ten
                    // times the force to get the loco moving.
                    if (bremsen == false)
                    {
                        if (myForce > 0)
                        {
                            myRigid.drag = myRigidDragIni;
                            myPosStop = Vector3.negativeInfinity;

                            myRigid.AddForce(direction * myForce);
                            if (Mathf.Abs(myRigid.velocity.magnitude) < 0.1f)
                            {
                                myRigid.AddForce(direction * myForce * 10);
                            }

                        }
                        else if (Mathf.Abs(myRigid.velocity.magnitude) > 0.5f)
                        {
                            myRigid.drag = 1;

                            if (Vector3.Dot(myRigid.velocity, direction) > 0)
                            {
                                myRigid.AddForce(direction * myForce * Mathf.Min(myRigid.velocity.magnitude, 1));
                            }
                            else
                            {
                                myRigid.AddForce(-direction * myForce * Mathf.Min(myRigid.velocity.magnitude, 1));
                            }
                        }
                        else
                        {
                            // Almost at rest: the velocity is set to zero and the first position
                            // is kept as myPosStop. A drift of more than 1 unit along `direction`
                            // is pushed back at 1.5×myMaxForce.
                            myRigid.velocity = Vector3.zero;
                            myRigid.drag = 1;

                            if (myPosStop.Equals(Vector3.negativeInfinity))
                            {
                                myPosStop = transform.position;
                            }
                            if (Vector3.Dot(transform.position - myPosStop, direction) > 1)
                            {
                                myRigid.AddForce(-direction * myMaxForce * 1.5f);
                            }
                            else if (Vector3.Dot(transform.position - myPosStop, direction) < -1)
                            {
                                myRigid.AddForce(direction * myMaxForce * 1.5f);
                            }

                        }
                        // Cleared so the brake sets a new hold point the next time it brings the
                        // loco to a stop.
                        myPosStopFest = Vector3.negativeInfinity;
                    }
                    else if (Mathf.Abs(myRigid.velocity.magnitude) > 0.1f)
                    {
                        if (Vector3.Dot(myRigid.velocity, direction) > 0)
                        {
                            myRigid.AddForce(-direction * myMaxForce * 2f * Mathf.Min(myRigid.velocity.magnitude, 1));
                        }
                        else
                        {
                            myRigid.AddForce(direction * myMaxForce * 2f * Mathf.Min(myRigid.velocity.magnitude, 1));
                        }
                    }
                    else
                    {
                        // Braked standstill: the position is kept once, a drift of more than 1
                        // unit gets a gentle 0.2× correction, and the velocity is set to zero on
                        // every step.
                        if (myPosStopFest.Equals(Vector3.negativeInfinity))
                        {
                            myPosStopFest = transform.position;
                        }
                        if (Vector3.Dot(transform.position - myPosStopFest, direction) > 1)
                        {
                            myRigid.AddForce(-direction * myMaxForce * 0.2f);
                        }
                        else if (Vector3.Dot(transform.position - myPosStopFest, direction) < -1)
                        {
                            myRigid.AddForce(direction * myMaxForce * 0.2f);
                        }
                        myRigid.velocity = new Vector3(0, 0, 0);

                    }
                }
            }

            // The probe starts above the end given by rueckwaertsVerzoegert and goes 200 units
            // down. The nearest hit with a Schiene on the collider or on its parent wins.
            if (rueckwaertsVerzoegert == true)
            {//wenn die rueckwaerts bereits steht, dann bleibt sie dann
                myHits = Physics.RaycastAll(transform.position - lokLaenge / 2 * transform.TransformDirection(dir), Vector3.down, 200);
            }
            else
            {
                myHits = Physics.RaycastAll(transform.position + lokLaenge / 2 * transform.TransformDirection(dir), Vector3.down, 200);
            }
            float hDist = 10000;
            Schiene hitTmp = null;
            Schiene hSchiene = null;
            foreach (RaycastHit hit in myHits)
            {
                if (hit.collider != null)
                {
                    hitTmp = hit.collider.gameObject.GetComponent<Schiene>();
                    if (hitTmp == null && hit.collider.gameObject.transform.parent != null)
                    {
                        hitTmp = hit.collider.gameObject.transform.parent.gameObject.GetComponent<Schiene>();
                    }
                    if (hitTmp != null && hit.distance < hDist)
                    {
                        hSchiene = hitTmp;
                        hDist = hit.distance;//fragliche Stelle, wenn Fahrweg vergessen wird. Vielleicht Prellbock-Bremsung.
                    }
                }
            }
            if ((hSchiene != null))
            {
                float dist1 = 10000f;
                float dist2 = 10000f;
                float dist3 = 10000f;

                // On reaching a new Weiche, the end nearest the loco shows how it is entered.
                // Squared distances 4, 25 and 36 make ende1 nearest, so the loco runs with the
                // rail. If ende2 or ende3 is nearest it runs against it, and bSetQuer records
                // whether ende3 was the nearer of the two.
                if (hSchiene.typSchiene == schieneTyp.Weiche)
                {
                    mWeiche = hSchiene.gameObject;
                    Weiche mWeicheScript = hSchiene.GetComponent<Weiche>();
                    if (mWeiche != mWeicheAlt)//immer bei neuer Weiche überprüfen, in welcher Fahrtrichtung sie gerade überfahren wird
                    {
                        dist1 = (transform.position - hSchiene.ende1).sqrMagnitude;
                        dist2 = (transform.position - hSchiene.ende2).sqrMagnitude;
                        dist3 = (transform.position - hSchiene.ende3).sqrMagnitude;
                        if (dist1 < dist2 && dist1 < dist3)
                        {
                            gegenSchienenrichtung = false;
                        }
                        else
                        {
                            gegenSchienenrichtung = true;

                            if (dist2 < dist3)
                            {
                                bSetQuer = false;
                            }
                            else
                            {
                                bSetQuer = true;
                            }
                        }
                        mWeicheAlt = mWeiche;
                    }
                }
                else if (mySchieneAlt != null && hSchiene.typSchiene != schieneTyp.Weiche && mySchieneAlt.typSchiene == schieneTyp.Weiche)
                {
                    dist1 = (transform.position - mySchieneAlt.ende1).sqrMagnitude;
                    dist2 = (transform.position - mySchieneAlt.ende2).sqrMagnitude;
                    dist3 = (transform.position - mySchieneAlt.ende3).sqrMagnitude;
                    if (dist1 < dist2 && dist1 < dist3)//Kontakt mit Weiche wärt fort, muss also dort in die Richtung vor der Weiche gesetzt worden sein. Umkehr der Richtung nötig, kommt aber iwie anders welche Richtung gesetzt wurde. Brauche daher andere Variable.
                    {
                        if (mySchieneAlt.orientierung ^ mySchieneAlt.ori1 ^ hSchiene.orientierung)
                        {
                            gegenSchienenrichtung = !gegenSchienenrichtung;
                        }
                    }
                    else if (dist2 < dist3)
                    {
                        bSetQuer = false;

                        if (mySchieneAlt.orientierung ^ mySchieneAlt.ori2 ^ hSchiene.orientierung)//gerade-ende
                        {
                            gegenSchienenrichtung = !gegenSchienenrichtung;
                        }
                    }
                    else
                    {
                        bSetQuer = true;

                        if (mySchieneAlt.orientierung ^ mySchieneAlt.ori3 ^ hSchiene.orientierung)//quer-ende
                        {
                            gegenSchienenrichtung = !gegenSchienenrichtung;
                        }
                    }
                    mWeicheAlt = null;
                }
                // VorVorher only moves on when Vorher and Alt differ, so it keeps the rail from
                // before the last change and not just the previous step's rail.
                if (mySchieneVorher != mySchieneAlt)
                {
                    mySchieneVorVorher = mySchieneVorher;
                }
                mySchieneVorher = mySchieneAlt;
                mySchieneAlt = hSchiene;
            }
            // Runs once per rail change or after new coupling. Otherwise, while stopped at a
            // signal, the signal is checked again on every step; hSchiene may be null here if no
            // rail was hit.
            if (mySchieneAlt != mySchieneVorher || bNeugekuppelt)//bei veränderter Schiene neue Berechnung starten
            {
                NeueSchieneBearbeiten(mySchieneAlt, mySchieneVorher);
            }
            else//bei gleicher Schiene AbbremsenVorSignalTeil1
            {
                if (bStehtVorSignal)
                {
                    AbbremsenVorSignalTeil1(hSchiene);
                }
            }
            if (bBremsenSignalVerzoegert)
            {
                AbbremsenVorSignalTeil2(mySchieneAlt);
            }
        }
    }

    /// <summary>
    /// Handles one rail change in a fixed order: block occupancy, then switches, then the signal
    /// ahead, then the cameras. On the very first rail it first registers the loco with that rail's
    /// block and its Fahrweg, if there is one.
    /// </summary>
    private void NeueSchieneBearbeiten(Schiene mySchiene, Schiene mySchieneVorher)
    {
        //Block bestimmen und Lok zuordnen, falls nicht vorhanden
        if (myBlock == null)
        {
            myBlock = mySchiene.myBlock;
            myBlockScript = myBlock.GetComponent<Block>();
            myBlockScript.LokSetzen(gameObject);
            if (myBlockScript.iFahrwegnummer > 0)
            {
                SetLokAufFahrweg(true);
                mySchienenabbild.LokAufFahrweg(this, myBlockScript.iFahrwegnummer);
            }
            else
            {
                ResetGeradeaus();
            }
        }
        BlockbelegungAktualisieren(mySchiene, mySchieneVorher);
        //Auswertung Weichen
        WeicheSteuern(mySchiene, mySchieneVorher);
        //Neuberechnung Abbremsung zum folgenden Signal
        AbbremsenVorSignalTeil1(mySchiene);
        //Synchronisieren der Kameras
        KamerasSynchronisieren();
        bNeugekuppelt = false;

    }

    /// <summary>
    /// Clears the Fahrweg flag and the pending straight-ahead choice on the loco and on both end
    /// wagons.
    /// </summary>
    private void ResetGeradeaus()
    {
        bLokAufFahrweg = false;
        nWGeradeausM = false;
        if (letzterWagenHinten != null)
        {
            letzterWagenHinten.GetComponent<Wagen>().resetNWGeradeaus();
        }
        if (ersterWagenVorne != null)
        {
            ersterWagenVorne.GetComponent<Wagen>().resetNWGeradeaus();
        }
    }

    private void BlockbelegungAktualisieren(Schiene mySchiene, Schiene mySchieneVorher)
    {
        // OnTriggerEnter stores a Schiene here. Such a stored rail uses up one block update, which
        // is skipped, and it is cleared so the next change is processed.
        if (mySchieneScript != null)
        {
            mySchieneScript = null;
            return;
        }
        bool neuerBlock = false;
        if (myBlock == null)
        {
            neuerBlock = true;
        }
        else
        {
            //der folgende if stellt fest, wenn ein Fahrweg in den aktuellen Block der Lok reinragt.
            if (!bVorne && mySchieneVorher != null && mySchieneVorher.iFahrwegnummer != 0 && mySchiene.iFahrwegnummer != mySchieneVorher.iFahrwegnummer)
            {
                mySchienenabbild.FahrwegLokLoeschen(mySchieneVorher.iFahrwegnummer);
            }

            // The block is compared by rail name. If the current rail is not in the block's list,
            // the loco has left the block.
            if (myBlockScript.myBlockSchienen.Find(x => x.mySchiene.name == mySchieneAlt.name) == null)
            {
                //Block aktuallisieren
                if (myBlock != null && myBlockScript.GetLok() == gameObject)
                {
                    myBlockScript.LokSetzen(null);


                    // In automatic mode, when there is no Fahrweg or the Fahrweg belongs to this
                    // loco, the signal at the exit for the occupied direction is set to red,
                    // unless it is aus.
                    if (getAutomatik()) //Signalstellung aktualisieren
                    {
                        if (!bLokAufFahrweg || (bLokAufFahrweg && mySchienenabbild.getFahrweg(myBlockScript.iFahrwegnummer) != null && mySchienenabbild.getFahrweg(myBlockScript.iFahrwegnummer).bFahrwegFuerLok))
                        {
                            if (myBlockScript.GetBelegtRueckwaerts())
                            {
                                if (myBlockScript.mySignalHinten != null)
                                {
                                    Signal mySignalScript = myBlockScript.mySignalHinten.GetComponent<Signal>();
                                    if (mySignalScript != null)
                                    {
                                        if (mySignalScript.myStatus != enumSig.aus)
                                        {
                                            mySignalScript.OnButtonRotPressed();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (myBlockScript.mySignalVorne != null)
                                {
                                    Signal mySignalScript = myBlockScript.mySignalVorne.GetComponent<Signal>();
                                    if (mySignalScript != null)
                                    {
                                        if (mySignalScript.myStatus != enumSig.aus)
                                        {
                                            mySignalScript.OnButtonRotPressed();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Occupancy is only released when no wagons are still behind the loco in the
                    // block: no rear wagon going forward, no front wagon going backward unless
                    // RolltZurueck, or no wagons at all. Otherwise the wagons keep the block
                    // occupied.
                    if ((letzterWagenHinten == null && !rueckwaerts) || ((ersterWagenVorne == null && rueckwaerts && !RolltZurueck()) || (ersterWagenVorne == null && letzterWagenHinten == null)))
                    {
                        //der folgende if stellt fest, wenn ein Fahrweg in den aktuellen Block der Lok reinragt. Hierzu wird die Schiene vorher betrachtet. Ist der Fahrweg verschieden von der aktuellen Schiene, so wird der Fahrweg gelöscht.
                        if (mySchieneVorher != null && mySchieneVorher.iFahrwegnummer != 0)
                        {
                            if (mySchiene.iFahrwegnummer != mySchieneVorher.iFahrwegnummer)
                            {
                                mySchienenabbild.FahrwegLokLoeschen(mySchieneVorher.iFahrwegnummer);
                            }
                            else
                            {
                                mySchienenabbild.BlockAusFahrwegLoeschen(myBlockScript, mySchieneVorher.iFahrwegnummer);
                            }
                        }
                        myBlockScript.bVorne = bVorne;
                        myBlockScript.BelegtLoeschen();
                        myBlockScript.BelegtStillLoeschen();
                    }
                }
                neuerBlock = true;
            }
        }
        // Takes over the block of the current rail and records whether it lies on a Fahrweg.
        // Leaving a Fahrweg resets the manual switch override and the straight-ahead choices once.
        if (neuerBlock)
        {
            myBlock = mySchieneAlt.GetComponent<Schiene>().myBlock;
            myBlockScript = myBlock.GetComponent<Block>();
            myBlockScript.LokSetzen(gameObject);
            //der folgende if stellt fest, wenn ein Fahrweg in den aktuellen Block der Lok reinragt
            if (mySchiene.iFahrwegnummer > 0)
            {
                SetLokAufFahrweg(true);
                mySchienenabbild.LokAufFahrweg(this, myBlockScript.iFahrwegnummer);
                bLokAufFahrwegAlt = true;//lese in Weiche
            }
            else
            {
                SetLokAufFahrweg(false);
                if (bLokAufFahrwegAlt == true)
                {//nur beim ersten Mal die Geradeausrichtung an den Wagen schicken, danach nur beim Verlassen des Fahrwegs
                    bHandbedienungWeiche = false;
                    ResetGeradeaus();
                    lokAnzeigeAktualisieren();
                    bLokAufFahrwegAlt = false;
                }
            }

            // The occupancy direction comes from the entry rail. If the block's two end rails have
            // the same name, gegenSchienenrichtung decides. Entry via the hinten rail, or via a
            // rail named "Schiene1Ori", means forward, and entry via the vorne rail means
            // backward. A rail in the middle sets neither.
            if (bVorne || myBlockScript.GetBelegtStill())
            {
                if (bVorne)
                {
                    myBlockScript.bVorne = true;
                }
                else
                {
                    myBlockScript.bVorne = false;//Sollte nie zum Tragen kommen, unnötig
                }
                myBlockScript.BelegtStillLoeschen();
                if (myBlockScript.mySchieneHinten.name == myBlockScript.mySchieneVorne.name)
                {//vorne und hinten gleicher Block
                    if (!gegenSchienenrichtung)
                    {
                        myBlockScript.BelegtVorwaertsSetzen();
                    }
                    else
                    {
                        myBlockScript.BelegtRueckwaertsSetzen();
                    }
                }
                else if (myBlockScript.mySchieneHinten.name == mySchieneAlt.name || mySchieneAlt.name == "Schiene1Ori")
                {
                    myBlockScript.BelegtVorwaertsSetzen();
                }
                else if (myBlockScript.mySchieneVorne.name == mySchieneAlt.name)
                {
                    myBlockScript.BelegtRueckwaertsSetzen();
                }
            }
            else
            {
                myBlockScript.bVorne = false;
                myBlockScript.AnzeigeAktualisieren();
            }
        }
    }

    /// <summary>
    /// True only while the Zug is stopped and the loco moves against the delayed direction. The
    /// local -right axis matches the transformed `dir`. A dot product of exactly zero while
    /// rueckwaertsVerzoegert is true also gives true.
    /// </summary>
    private bool RolltZurueck()
    {
        if (myZugScript.GetZugSteht())
        {
            if (Vector3.Dot(myRigid.velocity, -transform.right) < 0)
            {
                if (!rueckwaertsVerzoegert)
                {
                    return true;//Lok rollt in richtung des ersten Wagens zurück
                }
            }
            else if (rueckwaertsVerzoegert)//rollt in richtung der letzten Wagen
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// When wagons are coupled at the end facing the direction of travel, the Weiche two rails back
    /// is released from its block lock first. Only the leading loco sets switches. A trailing loco
    /// only shows an indicator based on the current Weiche status.
    /// </summary>
    private void WeicheSteuern(Schiene mySchiene, Schiene mySchieneVorher)
    {
        if ((ersterWagenVorne != null && !rueckwaertsVerzoegert) || (letzterWagenHinten != null && rueckwaertsVerzoegert))
        {
            WeicheFreigeben(mySchieneVorVorher);
        }
        // On a Fahrweg without a manual override, the Weiche is told which rail the loco came from
        // and the Fahrweg's travel direction. Blocks without a Fahrweg number are skipped.
        if (bVorne && bLokAufFahrweg && !bHandbedienungWeiche)
        {
            mWeiche = mySchiene.gameObject;

            Weiche mWeicheScript = mySchiene.GetComponent<Weiche>();
            if (mWeicheScript != null)
            {
                Block myNBlockScript = mySchiene.myBlock.GetComponent<Block>();
                Schienenabbild.FahrwegEintrag fwEintrag = null;
                if (myNBlockScript.iFahrwegnummer > 0)
                {
                    fwEintrag = mySchienenabbild.getFahrweg(myNBlockScript.iFahrwegnummer);
                    mWeicheScript.SetFahrwegZug(mySchieneVorher, fwEintrag.myLokVorwaerts);
                }
            }
        }
        if (bVorne)
        {
            if (mySchiene.typSchiene == schieneTyp.Weiche)
            {
                mWeiche = mySchiene.gameObject;
                Weiche mWeicheScript = mySchiene.GetComponent<Weiche>();

                // The Weiche under the leading loco is locked. An unset status defaults to
                // straight so it cannot stay undefined while being crossed.
                mWeicheScript.SetWeicheGesperrt(true);

                if (!bLokAufFahrweg || bHandbedienungWeiche)
                {//fest verriegeln, schieben wenn Weichen verstellt werden, auf die die Lok noch zu fährt
                    if (mWeicheScript.myStatus == statusWeiche.none)
                    {
                        mWeicheScript.setGerade();
                    }
                    if (myZugsteuerung == null)
                    {
                        if (myInstObj == null)
                        {
                            myInstObj = GameObject.Find("InstObjekte");
                        }
                        try
                        {
                            myZugsteuerung = myInstObj.transform.Find("Zugsteuerung").gameObject.GetComponent<Zugsteuerung>();
                        }
                        catch
                        {
                        }
                    }
                    // Running with the rail, a pending choice is applied: on a Weiche whose links
                    // flag is set, nWLinks gives quer and the left indicator, and any other choice
                    // gives straight with the right indicator; the other kind of Weiche is the
                    // mirror image. A diverging choice is then cleared, and the manual override
                    // lasts for this one Weiche.
                    if (!gegenSchienenrichtung)
                    {
                        if (nWLinksM || nWRechtsM || nWGeradeausM)
                        {
                            //Wenn der Fahrer eine Umstellung gewünscht hat.
                            if (mySchiene.links)
                            {//kommt von Gerade oder Quer
                                if (nWLinksM)
                                {
                                    mLinks = true;
                                    mRechts = false;
                                    nWLoeschen();
                                    mWeicheScript.setQuer(true);
                                    if (myZugsteuerung != null)
                                    {
                                        myZugsteuerung.resetNWeiche();
                                    }
                                }
                                else
                                {
                                    mLinks = false;
                                    mRechts = true;
                                    if (nWGeradeausM)
                                    {
                                        mWeicheScript.setGerade(true);
                                    }
                                    else
                                    {
                                        mWeicheScript.setGerade();
                                    }
                                }
                            }
                            else
                            {//kommt von Gerade oder Quer
                                if (nWRechtsM)
                                {
                                    mLinks = false;
                                    mRechts = true;
                                    nWLoeschen();
                                    mWeicheScript.setQuer(true);
                                    if (myZugsteuerung != null)
                                    {
                                        myZugsteuerung.resetNWeiche();
                                    }
                                }
                                else
                                {
                                    mLinks = true;
                                    mRechts = false;
                                    if (nWGeradeausM)
                                    {
                                        mWeicheScript.setGerade(true);
                                    }
                                    else
                                    {
                                        mWeicheScript.setGerade();
                                    }
                                }
                            }
                            lokAnzeigeAktualisieren();
                            weichenQuerkraftAufbringen();
                            bHandbedienungWeiche = false;
                        }
                        else
                        {//Sonst automatisch nach Position des Schienen-Rigidbodies stellen
                            // Without a pending choice the Weiche is set straight, and the
                            // indicator shows the side opposite the Weiche's links flag.
                            if (mySchiene.links)//kommt von Gerade oder Quer nach links und im nicht entgegen den Schienenrichtung würde die Weiche auf Gerade gestellt
                            {
                                mLinks = false;
                                mRechts = true;
                            }
                            else
                            {
                                mLinks = true;
                                mRechts = false;
                            }
                            mWeicheScript.setGerade(true);
                            weichenQuerkraftAufbringen();
                        }
                    }
                    else
                    {
                        // Running against the rail, the Weiche is set to the leg the loco entered
                        // from, as recorded in bSetQuer when ende3 was nearer than ende2.
                        if (bSetQuer)
                        {
                            mWeicheScript.setQuer(true);
                        }
                        else
                        {
                            mWeicheScript.setGerade(true);
                        }
                    }
                }
                mWeicheAlt = mySchiene.gameObject;
                // A loco without wagons also releases the Weiche two rails back, because nothing
                // of the train is still on it.
                if (ersterWagenVorne == null && letzterWagenHinten == null && mySchieneVorVorher != null)
                {
                    Weiche mWeicheScriptVorVorher = mySchieneVorVorher.GetComponent<Weiche>();
                    if (mWeicheScriptVorVorher != null)
                    {
                        mWeicheScriptVorVorher.SetWeicheGesperrtBlock(false);
                    }
                }
            }
            else
            {
                if (ersterWagenVorne == null && letzterWagenHinten == null)
                {
                    WeicheFreigeben(mySchieneVorVorher);
                }
                mLinks = false;
                mRechts = false;
                weichenQuerkraftAufbringen();
            }
        }
        else
        {
            // A trailing loco leaves the Weiche as it is. A quer Weiche lights the side of its
            // links flag; a straight one running with the rail lights the opposite side; against
            // the rail nothing is lit.
            Weiche mWeicheScript = mySchiene.GetComponent<Weiche>();
            if (mWeicheScript != null)
            {
                if (mWeicheScript.myStatus == statusWeiche.quer)
                {
                    //force quer wird angezeigt
                    if (mySchiene.links)
                    {
                        mLinks = true;
                        mRechts = false;
                    }
                    else
                    {
                        mLinks = false;
                        mRechts = true;
                    }
                    weichenQuerkraftAufbringen();
                }
                else
                {
                    if (!gegenSchienenrichtung)
                    {
                        if (mySchiene.links)
                        {
                            mRechts = true;
                            mLinks = false;
                        }
                        else
                        {
                            mRechts = false;
                            mLinks = true;
                        }
                        weichenQuerkraftAufbringen();
                    }
                    else
                    {
                        mLinks = false;
                        mRechts = false;
                        weichenQuerkraftAufbringen();
                    }
                }
            }
            else
            {
                mLinks = false;
                mRechts = false;
                weichenQuerkraftAufbringen();
            }
        }
    }

    /// <summary>
    /// Works only in automatic mode for the leading loco, and only on the block's end rail in the
    /// occupied direction: the vorne rail for forward or still-without-backward, the hinten rail
    /// for backward. Red starts braking and remembers the signal; green clears braking and the
    /// direction lock; any other status changes nothing. In manual mode, or when not leading, any
    /// stop at a signal is cleared.
    /// </summary>
    private void AbbremsenVorSignalTeil1(Schiene mySchiene)//neue Betrachtung des Signals nach Änderung der Schiene (auf den nächsten) oder Endgeschwindigkeit unterschritten wurde
    {
        if (bSignalEntsperren == true)
        {
            bSignalEntsperren = false;
            return;
        }
        if (myAutomatik == true && bVorne == true)
        {
            if (mySchiene != null)
            {
                Block myBlockScript = mySchiene.myBlock.GetComponent<Block>();
                if (myBlockScript.GetBelegtVorwaerts() || (myBlockScript.GetBelegtStill() && !myBlockScript.GetBelegtRueckwaerts()))//der !myBlockScript.GetBelegtRueckwaerts() wird verwendet, weil man nicht zwischen Signal vorne und Signal hinten unterscheiden kann, wenn man das Signal zwar superknapp aber trotzdem hinter sich hat. HINWEIS: Falls man mal eine Blockgroesse = 1 Schiene will, geht das hier nimmer. ;-)
                {//Lok faehrt in Blockrichtung
                    if (mySchiene.gameObject == myBlockScript.mySchieneVorne && myBlockScript.mySignalVorne != null)
                    {//VORNE
                        Signal mySignalScript = myBlockScript.mySignalVorne.GetComponent<Signal>();
                        if (mySignalScript.myStatus == enumSig.rot)
                        {
                            signalMerk = mySignalScript;
                            bBremsenSignal = true;
                            bBremsenSignalVerzoegert = true;
                        }
                        else if (mySignalScript.myStatus == enumSig.gruen)
                        {
                            bBremsenSignal = false;
                            bSperreRichtung = false;
                            bStehtVorSignal = false;
                            myZugScript.SetZugSteht(false);
                        }
                    }
                }
                if (myBlockScript.GetBelegtRueckwaerts() || (myBlockScript.GetBelegtStill() && !myBlockScript.GetBelegtVorwaerts()))//falls die Lok im Stillen Block stoppt kein Abbrenen erfolgen
                {
                    if (mySchiene.gameObject == myBlockScript.mySchieneHinten && myBlockScript.mySignalHinten != null)
                    {//HINTEN
                        Signal mySignalScript = myBlockScript.mySignalHinten.GetComponent<Signal>();
                        if (mySignalScript.myStatus == enumSig.rot)
                        {
                            signalMerk = mySignalScript;
                            bBremsenSignal = true;
                            bBremsenSignalVerzoegert = true;
                            return;
                        }
                        else if (mySignalScript.myStatus == enumSig.gruen)
                        {
                            bBremsenSignal = false;
                            bSperreRichtung = false;
                            bStehtVorSignal = false;
                            myZugScript.SetZugSteht(false);
                            return;
                        }
                    }
                }
            }
        }
        else
        {
            bStehtVorSignal = false;
            myZugScript.SetZugSteht(false);
        }
    }

    /// <summary>
    /// Keeps the speed proportional to the remaining straight-line distance to a point
    /// signalAbstandEnde before the signal. For example, starting 60 units away at speed 10 with 30
    /// as the end distance, the loco brakes at 50 units while its speed is 10 (20 &lt; 30), and
    /// coasts at speed 5 (20 is not &lt; 15).
    /// </summary>
    private void AbbremsenVorSignalTeil2(Schiene mySchiene)//Betrachtung des Signals permanent
    {
        if (myAutomatik == true)
        {
            // The drag is first reset on every step so that the branches below can raise it again
            // for this step only.
            myRigid.drag = myRigidDragIni;
            if (bStehtVorSignal)//stand die Lok bereits am Signal
            {
                AbbremsenVorSignalTeil1(mySchiene);
            }
            if (bBremsenSignal == true)//und wenn kein Hindernis ist
            {
                if (bBremsenSignal != bBremsenSignalAlt)
                {//Zeitpkt 0
                    fGeschwindigkeitAnfang = myRigid.velocity.magnitude;
                    fSignalabstandAnfang = (signalMerk.transform.position - myRigid.position).magnitude;
                }
                // Below vGrenze the approach counts as finished: the stop position is kept, the
                // drag goes to 10 and the Zug is marked as stopped.
                if (myRigid.velocity.magnitude < vGrenze && !bStehtVorSignal)
                {//seine maximal verbleibende Distanz wurde aufgebrauch, jetzt stoppt die Lok. Endgeschwindigkeit erreicht
                    if (vPosition.Equals(Vector3.negativeInfinity))
                    {
                        vPosition = transform.position;//notierte Vorstoppposition
                    }
                    myRigid.drag = 10;
                    bStehtVorSignal = true;
                    myZugScript.SetZugSteht(true);
                }
                else
                {
                    bSperreRichtung = false;
                    // While stopped, drag 100 holds the loco. A move of more than 20 units sets a
                    // new stop position. Between 1 and 20 units, drag 1 and a 1.5× push bring it
                    // back toward the stop position.
                    if (bStehtVorSignal && myRigid.velocity.magnitude < vGrenze * 2)
                    {
                        myRigid.drag = 100;
                        if ((transform.position - vPosition).magnitude > 20)
                        {
                            vPosition = transform.position;//neu setzen, da vermutlich Signal selbst gestellt wurde oder wurde mutmaßlich verschoben.
                        }

                        if ((transform.position - vPosition).magnitude > 1)//wenn weg von der Vorstoppposition
                        {
                            myRigid.drag = 1;
                            if (Vector3.Dot(transform.position - vPosition, direction) > 1)
                            {
                                myRigid.AddForce(-direction * myMaxForce * 1.5f);
                            }
                            else if (Vector3.Dot(transform.position - vPosition, direction) < -1)
                            {
                                myRigid.AddForce(direction * myMaxForce * 1.5f);
                            }
                            else
                            {
                                myRigid.drag = 100;
                            }
                        }
                    }
                    else
                    {
                        float signalAbstandEnde = 0;
                        if (rueckwaerts)
                        {
                            signalAbstandEnde = fSignalAbstandEndeRueckwaerts;
                        }
                        else
                        {
                            signalAbstandEnde = fSignalAbstandEndeVorwaerts;
                        }
                        if ((signalMerk.transform.position - myRigid.position).magnitude - signalAbstandEnde < (fSignalabstandAnfang - signalAbstandEnde) * (myRigid.velocity.magnitude / fGeschwindigkeitAnfang))
                        {
                            if (vPosition.Equals(Vector3.negativeInfinity))
                            {
                                myRigid.AddForce(-direction * myMaxForce * Mathf.Min(myRigid.velocity.magnitude, 1));
                            }
                            else
                            {//dann verringen, damit es vPosition-abgestimmt bis zur Endgeschwindigkeit stoppt
                                // After a stop position exists, a new approach brakes with
                                // 5×myMaxForce while the speed along `direction` exceeds 1 either
                                // way, and drag 100 is added.
                                if (myRigid.velocity.magnitude > vGrenze / 10f)
                                {
                                    if (Vector3.Dot(myRigid.velocity, direction) > 1)
                                    {
                                        myRigid.AddForce(-direction * myMaxForce * 5f);
                                    }
                                    if (Vector3.Dot(myRigid.velocity, direction) < -1)
                                    {
                                        myRigid.AddForce(direction * myMaxForce * 5f);
                                    }
                                }
                                myRigid.drag = 100;
                            }
                        }
                    }
                }
                bBremsenSignalAlt = bBremsenSignal;
            }
            else
            {
                // Without a red signal, the stop position, drag and delayed flag are reset, so the
                // next red signal starts a new profile.
                vPosition = Vector3.negativeInfinity;
                myRigid.drag = myRigidDragIni;
                bBremsenSignalVerzoegert = false;
                bBremsenSignalAlt = false;
            }
        }
        else
        {
            vPosition = Vector3.negativeInfinity;
            bBremsenSignal = false;
            bBremsenSignalAlt = false;
            myRigid.drag = myRigidDragIni;
            bBremsenSignalVerzoegert = false;
        }
    }

    /// <summary>
    /// The standstill camera copies the loco camera's pose only while that camera is active.
    /// </summary>
    private void KamerasSynchronisieren()
    {
        if (myKamera.gameObject.activeInHierarchy == true)
        {
            myStillstandskamera.transform.position = myKamera.transform.position;
            myStillstandskamera.transform.rotation = myKamera.transform.rotation;
        }
    }

    /// <summary>
    /// After 0.3 s, if still armed, it ends the push: the brake takes over, the delayed direction
    /// is synced, the start of a new end coroutine is blocked until the next push, and the Zug is
    /// told to continue with aufsetzenFortsetzen.
    /// </summary>
    private IEnumerator LokSchiebenBeendenVerzoegert()
    {
        yield return new WaitForSeconds(0.3f);
        if (mBFirst)
        {
            Zug myZugScriptDieseLok = this.gameObject.transform.parent.gameObject.GetComponent<Zug>();//Das scheint nötig zu sein, da coroutine ggf. in einem Wagen und nicht in der Lok aufgerufen ist
            bLokSchieben = false;
            befehlBremsen = false;
            bremsen = true;
            posLast = this.gameObject.transform.position;
            mBFirstDisable = true;
            mBFirst = false;
            rueckwaertsVerzoegert = rueckwaerts;
            myZugScriptDieseLok.aufsetzenFortsetzen();
            bCoroutineAufgerufen = false;
        }
        bVorne = true;//Nur wichtig für Schiff, damit richtig Richtung ermittelt wird und um Ankuppeln zu verhindern.
    }

    /// <summary>
    /// Lets callers poll whether the end coroutine has finished the last push.
    /// </summary>
    public bool LokSchiebenBeendet()
    {
        return !bLokSchieben;
    }

    /// <summary>
    /// Adds a frozen Rigidbody with mass 7 if none exists, waits, lifts the loco 0.3 units, gives
    /// every child of "Rad" a convex MeshCollider built from its own mesh with the "ZeroFriction"
    /// material, unfreezes the body, waits again, nudges it forward with force 40 and finally lets
    /// FixedUpdate take over. Every child of "Rad" must have a MeshFilter and a MeshCollider.
    /// </summary>
    private IEnumerator lateStart()
    {
        if (myRigid == null)
        {
            gameObject.AddComponent<Rigidbody>();
            myRigid = gameObject.GetComponent<Rigidbody>();
            myRigid.mass = 7;
            myRigid.useGravity = true;
            myRigid.angularDrag = 0.05f;
            myRigid.velocity = Vector3.zero;
            myRigid.constraints = RigidbodyConstraints.FreezeAll;
        }
        yield return new WaitForSeconds(1);

        //Lok wird um 0.3 Meter nach oben verlagert, damit sie nicht schon von vornherein an der Schiene hängt
        myRigid.position += 0.3f * Vector3.up;

        GameObject myRad = transform.Find("Rad").gameObject;

        // If no loaded PhysicMaterial is named "ZeroFriction", myPhys stays as it was and the
        // colliders get that value.
        UnityEngine.Object[] physMaterials = Resources.FindObjectsOfTypeAll(typeof(PhysicMaterial));
        foreach (PhysicMaterial phyMa in physMaterials)
        {
            if (phyMa.name == "ZeroFriction")//nur die ZeroFriction wird geholt
            {
                myPhys = phyMa;
                break;
            }
        }
        for (int i = 0; i < myRad.transform.childCount; i++)
        {
            GameObject myRadChildObject = myRad.transform.GetChild(i).gameObject;
            MeshFilter radMeshFilter = myRadChildObject.GetComponent<MeshFilter>();
            MeshCollider radMeshCollider = myRadChildObject.GetComponent<MeshCollider>();
            radMeshCollider.sharedMesh = radMeshFilter.mesh;
            radMeshCollider.sharedMaterial = myPhys;
            radMeshCollider.convex = true;
        }

        myRigid.constraints = RigidbodyConstraints.None;

        yield return new WaitForSeconds(1);

        myRigid.AddForce(myRigid.transform.forward * 40);

        bSer = false;
    }
    /// <summary>
    /// Works only in automatic mode while not braking, and only for colliders tagged "Schiene" that
    /// have a Schiene. A Prellbock reverses the loco at most once every 5 seconds and locks
    /// `direction` so the loco first brakes along its old axis. The stored Schiene makes the next
    /// block update be skipped.
    /// </summary>
    private void OnTriggerEnter(Collider myCollider)
    {//steht die Lok an einem Prellbock, wird die Fahrtrichtung umgedreht. - Aktuell schließen nur noch die Weichen 1-4 aus.
        if (mySchieneScript != null)
        {
            return;
        }
        if (myCollider.gameObject.tag == "Schiene")
        {
            if (!bremsen && myAutomatik)
            {
                mySchieneScript = myCollider.gameObject.GetComponent<Schiene>();
                if (mySchieneScript == null)
                {
                    return;
                }
                if (mySchieneScript.typSchiene == schieneTyp.Prellbock && !bSperreFahrtrichtungsumkehr)
                {
                    bSperreFahrtrichtungsumkehr = true;
                    bSperreRichtung = true;//hier bei schnellen Loks kommen auch mal Fehler vor
                    FahrtrichtungUmdrehen(true);
                    StatusAnpassen();
                    StartCoroutine(ResetSperreFahrtrichtungsumkehr());
                }
                if (myBlockScript != null)
                {
                    myBlockScript.bVorne = bVorne;
                }
            }
        }
    }

    private IEnumerator ResetSperreFahrtrichtungsumkehr()
    {
        yield return new WaitForSeconds(5);
        bSperreFahrtrichtungsumkehr = false;
    }

    /// <summary>
    /// With the delayed direction forward and a front wagon present, only that wagon counts as
    /// front. Backward with a rear wagon, only that wagon counts. Otherwise the answer is !bVorne.
    /// The bool cast treats null and destroyed objects as false.
    /// </summary>
    public bool getVorne(GameObject myWagen)
    {//prüft, ob der Wagen der gegebene Wagen an der Lok vorne angekuppelt ist:
        if (rueckwaertsVerzoegert == false && (bool)ersterWagenVorne)//rueckwaertsVerzoegert ist auch beim Zugaufsetzen der Lok wichtig, bevor noch keine Fahrt statt gefunden hat und rueckwaertsVerzoegert nicht aktualisiert.
        {
            if (myWagen == ersterWagenVorne)//der erste Wagen vom Block bestimmt die Vorne/Hinten-Ausrichtung
            {
                return true;
            }
            else return false;
        }
        else if (rueckwaertsVerzoegert == true && (bool)letzterWagenHinten)
        {
            if (myWagen == letzterWagenHinten)
            {
                return true;
            }
            else return false;
        }
        else return (!bVorne);
    }

    public void FahrtrichtungUmdrehen()
    {
        // Ignored while an earlier automatic reversal is not yet complete.
        FahrtrichtungUmdrehen(fahrtrichtungsumkehrAbgeschlossen);
    }

    /// <summary>
    /// Flips both direction flags, tells the end wagons and works out bVorne again: false with
    /// wagons at both ends, and with one end the result depends on whether that wagon has status
    /// ersterWagenVorne. It then sets the brake, flips the Fahrweg's travel direction, swaps first
    /// and last wagon in the wagons' blocks and turns around the occupancy of every block the train
    /// touches.
    /// </summary>
    public void FahrtrichtungUmdrehen(bool bAbgeschlossen)
    {
        if (bAbgeschlossen)
        {
            rueckwaerts = !rueckwaerts;//dreht die LokRichtung um
            gegenSchienenrichtung = !gegenSchienenrichtung;
            if (ersterWagenVorne != null)
            {
                ersterWagenVorne.GetComponent<Wagen>().FahrtrichtungWechseln();
            }
            if (letzterWagenHinten != null)
            {
                letzterWagenHinten.GetComponent<Wagen>().FahrtrichtungWechseln();
            }
            if (ersterWagenVorne != null && letzterWagenHinten != null)
            {
                bVorne = false;//der erste Wagen vom Block bestimmt die Vorne/Hinten-Ausrichtung
            }
            else if (ersterWagenVorne != null)
            {
                if (ersterWagenVorne.GetComponent<Wagen>().myStatus == WagenStatus.ersterWagenVorne)
                {
                    bVorne = false;
                }
                else
                {
                    bVorne = true;
                }
            }
            else if (letzterWagenHinten != null)
            {
                if (letzterWagenHinten.GetComponent<Wagen>().myStatus == WagenStatus.ersterWagenVorne)
                {
                    bVorne = false;
                }
                else
                {
                    bVorne = true;
                }
            }
            else
            {
                bVorne = true;
            }

            // The brake is set so automatic mode first stops the loco; rueckwaertsVerzoegert only
            // takes the new direction once the speed is below 0.1.
            bremsen = true;
            mWeicheAlt = null;
            fahrtrichtungsumkehrAbgeschlossen = false;

            if (myBlockScript != null)
            {
                if (myBlockScript.iFahrwegnummer != 0)
                {
                    Schienenabbild.FahrwegEintrag fwEintrag = mySchienenabbild.getFahrweg(myBlockScript.iFahrwegnummer);
                    fwEintrag.myLokVorwaerts = !fwEintrag.myLokVorwaerts;
                }
                myBlockScript.bVorne = bVorne;
            }
            StatusAnpassen();
            //ErsterWAgen und LetzterWagen vertauschen
            if (ersterWagenVorne != null)
            {
                Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
                if (ersterWagenVorneScript.myBlockScript != null)
                {
                    GameObject myWechselWagen = ersterWagenVorneScript.myBlockScript.GetLetzterWagen();
                    ersterWagenVorneScript.myBlockScript.LetzterWagenSetzen(ersterWagenVorneScript.myBlockScript.GetErsterWagen());
                    ersterWagenVorneScript.myBlockScript.ErsterWagenSetzen(myWechselWagen);
                }
            }
            if (letzterWagenHinten != null)
            {
                Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
                if (letzterWagenHintenScript.myBlockScript != null)
                {
                    GameObject myWechselWagen = letzterWagenHintenScript.myBlockScript.GetLetzterWagen();
                    letzterWagenHintenScript.myBlockScript.LetzterWagenSetzen(letzterWagenHintenScript.myBlockScript.GetErsterWagen());
                    letzterWagenHintenScript.myBlockScript.ErsterWagenSetzen(myWechselWagen);
                }
            }

            //Wagen bearbeiten
            List<Block> myListeBloecke = new List<Block>();
            myListeBloecke.Add(myBlockScript);
            if (ersterWagenVorne != null)
            {
                Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
                // Walks the coupled chain through myKoppelWagenScript for up to 21 steps and
                // collects each block once. A wagon without a block does not advance the walk.
                for (int j = 0; j <= 20; j++)
                {//maximal 20 Wagen bearbeiten
                    Block myNeuerBlockScript = ersterWagenVorneScript.GetBlock();
                    if (myNeuerBlockScript != null)
                    {
                        if (!myListeBloecke.Contains(myNeuerBlockScript))
                        {
                            myListeBloecke.Add(myNeuerBlockScript);//probieren, ob die Bloecke noch nicht bearbeitet wurden
                        }
                        if (ersterWagenVorneScript.myKoppelWagenScript != null)
                        {
                            ersterWagenVorneScript = ersterWagenVorneScript.myKoppelWagenScript;
                        }
                        else break;
                    }
                }
            }
            if (letzterWagenHinten != null)
            {
                Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
                for (int j = 0; j <= 20; j++)
                {//maximal 20 Wagen bearbeiten
                    Block myNeuerBlockScript = letzterWagenHintenScript.GetBlock();
                    if (myNeuerBlockScript != null)
                    {
                        if (!myListeBloecke.Contains(myNeuerBlockScript))
                        {
                            myListeBloecke.Add(myNeuerBlockScript);//probieren, ob die Bloecke noch nicht bearbeitet wurden
                        }
                        if (letzterWagenHintenScript.myKoppelWagenScript != null)
                        {
                            letzterWagenHintenScript = letzterWagenHintenScript.myKoppelWagenScript;
                        }
                        else break;
                    }
                }
            }

            //Signalallgemeine Status berechnen
            foreach (Block myNeuerBlockScript in myListeBloecke)
            {
                // Each collected block gets the opposite occupancy direction: backward becomes
                // forward, and anything else becomes backward.
                if (myNeuerBlockScript.GetBelegtRueckwaerts())
                {
                    myNeuerBlockScript.BelegtVorwaertsSetzen();//Endrichtungsstatus setzen
                }
                else
                {
                    myNeuerBlockScript.BelegtRueckwaertsSetzen();//Endrichtungsstatus setzen
                }
                myNeuerBlockScript.AnzeigeAktualisieren();//Signale im Endrichtungsstatus aktualisieren
            }
            myListeBloecke.Clear();
        }
    }

    /// <summary>
    /// Speed along the current direction. While a reversal is pending, `direction` already points
    /// the new way, so the sign is flipped: moving at 5 the old way gives a dot product of -5 and a
    /// result of 5.
    /// </summary>
    public float getSpeed()
    {
        if (rueckwaerts == rueckwaertsVerzoegert)
        {
            return Vector3.Dot(myRigid.velocity, direction);
        }
        else
        {
            return -Vector3.Dot(myRigid.velocity, direction);
        }
    }

    public bool getRueckwaerts()
    {
        return rueckwaertsVerzoegert;
    }

    /// <summary>
    /// Leaving automatic mode drops the throttle and any stop at a signal, so manual control starts
    /// from rest.
    /// </summary>
    public void setAutomatik(bool autoOn)
    {
        if (myAutomatik == true && autoOn == false)
        {
            myForce = 0;
            vPosition = Vector3.negativeInfinity;
            bStehtVorSignal = false;
            myZugScript.SetZugSteht(false);
        }
        myAutomatik = autoOn;
    }

    public bool getAutomatik()
    {
        return myAutomatik;
    }

    /// <summary>
    /// Any throttle change also leaves automatic mode. Only the increasing variants reset the drag
    /// that signal braking may have raised.
    /// </summary>
    public void fPlus()
    {
        myAutomatik = false;
        myRigid.drag = myRigidDragIni;
        myForce += myMaxForce / 10;
    }

    public void fMinus()
    {
        myForce -= myMaxForce / 10;
        myAutomatik = false;
    }

    public void fPlusTaste()
    {
        myAutomatik = false;
        myRigid.drag = myRigidDragIni;
        myForce += myMaxForce / 100;
    }

    public void fMinusTaste()
    {
        myForce -= myMaxForce / 100;
        myAutomatik = false;
    }

    /// <summary>
    /// Applying the brake forces manual mode. Releasing it clears the handbrake flag but leaves
    /// bremsen unchanged in automatic mode, where braking is controlled by automatic mode itself.
    /// </summary>
    public void fBremse(bool fOn)
    {//bool überprüft, ob die Bremse an oder aus gestellt werden soll. 
        if (fOn == true)
        {
            myAutomatik = false;
            bFBremse = true;
        }
        else
        {
            bFBremse = false;
            if (myAutomatik == true)
            {//wird die Automatik gerade benutzt, nichts machen
                return;
            }
        }
        bremsen = fOn;
    }

    public bool getFBremse()
    {
        return bFBremse;
    }

    public void fZero()
    {
        myForce = 0;
    }

    /// <summary>
    /// Marks a manual switch override even when the choice is being switched off. The choice is
    /// mirrored to both end wagons and the displays are refreshed; the same holds for the two
    /// setters below.
    /// </summary>
    public void nWLinks(bool wOn)
    {
        bHandbedienungWeiche = true;
        nWLinksM = wOn;
        if (nWLinksM == true)
        {
            nWGeradeausM = false;
        }
        if (nWLinksM == true)
        {
            nWRechtsM = false;
        }
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            ersterWagenVorneScript.nWLinks(wOn);
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            letzterWagenHintenScript.nWLinks(wOn);
        }
        lokAnzeigeAktualisieren();
    }
    public void nWGeradeaus(bool wOn)
    {
        bHandbedienungWeiche = true;
        nWGeradeausM = wOn;
        if (nWGeradeausM == true)
        {
            nWLinksM = false;
        }
        if (nWGeradeausM == true)
        {
            nWRechtsM = false;
        }
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            ersterWagenVorneScript.nWGeradeaus(wOn);
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            letzterWagenHintenScript.nWGeradeaus(wOn);
        }
        lokAnzeigeAktualisieren();
    }
    public void nWRechts(bool wOn)
    {
        bHandbedienungWeiche = true;
        nWRechtsM = wOn;
        if (nWRechtsM == true)
        {
            nWGeradeausM = false;
        }
        if (nWRechtsM == true)
        {
            nWLinksM = false;
        }
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            ersterWagenVorneScript.nWRechts(wOn);
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            letzterWagenHintenScript.nWRechts(wOn);
        }
        lokAnzeigeAktualisieren();
    }
    /// <summary>
    /// Clears left and right on the loco but keeps its straight-ahead choice; on the end wagons all
    /// three are cleared.
    /// </summary>
    public void nWLoeschen()
    {
        nWRechtsM = false;
        nWLinksM = false;
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            ersterWagenVorneScript.nWRechts(false);
            ersterWagenVorneScript.nWLinks(false);
            ersterWagenVorneScript.nWGeradeaus(false);
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            letzterWagenHintenScript.nWRechts(false);
            letzterWagenHintenScript.nWLinks(false);
            letzterWagenHintenScript.nWGeradeaus(false);
        }
    }

    /// <summary>
    /// True if either end wagon or the loco itself has the choice; the two getters below work the
    /// same way.
    /// </summary>
    public bool getNWLinks()
    {
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            if (ersterWagenVorneScript.getNWLinks())
            {
                return true;
            }
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            if (letzterWagenHintenScript.getNWLinks())
            {
                return true;
            }
        }
        return nWLinksM;
    }
    public bool getNWGeradeaus()
    {
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            if (ersterWagenVorneScript.getNWGeradeaus())
            {
                return true;
            }
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            if (letzterWagenHintenScript.getNWGeradeaus())
            {
                return true;
            }
        }
        return nWGeradeausM;
    }
    public bool getNWRechts()
    {
        if (ersterWagenVorne != null)
        {
            Wagen ersterWagenVorneScript = ersterWagenVorne.GetComponent<Wagen>();
            if (ersterWagenVorneScript.getNWRechts())
            {
                return true;
            }
        }
        if (letzterWagenHinten != null)
        {
            Wagen letzterWagenHintenScript = letzterWagenHinten.GetComponent<Wagen>();
            if (letzterWagenHintenScript.getNWRechts())
            {
                return true;
            }
        }
        return nWRechtsM;
    }

    /// <summary>
    /// Ignores null and any delegate that compares equal to one already registered, so a handler is
    /// called at most once per refresh.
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
        foreach (AnzeigeAktualisieren myCAnzeige in myAnzeigenListe)
        {
            if (myCAnzeige == myAnzeige)
            {
                return;
            }
        }
        myAnzeigenListe.Add(myAnzeige);
    }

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
    /// Calls each registered display with this loco's GameObject.
    /// </summary>
    public void lokAnzeigeAktualisieren()
    {
        if (myAnzeigenListe == null)
        {
            return;
        }

        foreach (AnzeigeAktualisieren myCAnzeige in myAnzeigenListe)
        {
            myCAnzeige(gameObject);
        }
    }

    /// <summary>
    /// Returns false while moving faster than 0.01. Otherwise it reverses only if the requested
    /// direction differs from the delayed one, sets the delayed direction at once, because the loco
    /// already stands, and returns true.
    /// </summary>
    public bool setFahrtrichtung(bool bRueckwaerts)
    {
        if (Mathf.Abs(myRigid.velocity.magnitude) > 0.01f)//nur wenn Lok steht, richtung setzen
        {
            return false;
        }
        if (bRueckwaerts ^ rueckwaertsVerzoegert)//dann umdrehen
        {
            FahrtrichtungUmdrehen(true);
            StatusAnpassen();
            StartCoroutine(ResetSperreFahrtrichtungsumkehr());
            rueckwaertsVerzoegert = bRueckwaerts;
        }
        return true;
    }
    public bool getFahrtrichtung()
    {
        return rueckwaertsVerzoegert;
    }

    public float getForce()
    {
        return myForce;
    }

    public float getMaxForce()
    {
        return myMaxForce;
    }



    public delegate void AnzeigeAktualisieren(GameObject myGame);//wird im MessageSender gekoppelt, falls dort eine Lok-Anzeige benötigt wird

    public delegate void AnzeigeAktualisierenLoeschen();

    /// <summary>
    /// For each other child of the Zug, the coupling fields are cleared, and if the child is a
    /// Wagen it is uncoupled, removed from the Zug and destroyed. Destroy only takes effect after
    /// the current frame, so childCount stays the same during the loop. The buffer Rigidbodies are
    /// then removed and the loco is put back at its start pose, braked, manual and facing forward.
    /// </summary>
    public void reset()//Entkuppelt alle Rigidbodies der anderen Objekte von der Lok und setzt die Lok an die Startposition
    {
        Transform parentGameObj = transform.parent;
        //Wagen löschen und Koppelbeziehungen entfernen
        for (i = 0; i < parentGameObj.transform.childCount; i++)
        {
            if (parentGameObj.transform.GetChild(i).gameObject != gameObject)
            {
                Wagen myAnhaengerWagen = null;
                wagenHinten = null;
                wagenVorne = null;
                ersterWagenVorne = null;
                letzterWagenHinten = null;
                try
                {
                    myAnhaengerWagen = parentGameObj.transform.GetChild(i).gameObject.GetComponent<Wagen>();
                }
                catch
                {
                }
                if (myAnhaengerWagen != null)
                {
                    myAnhaengerWagen.entKuppelnAlle();
                    myZugScript.WagenLoeschen(myAnhaengerWagen.gameObject);
                    GameObject.Destroy(parentGameObj.transform.GetChild(i).gameObject);
                }
            }
        }
        myZugScript.setNumLok();
        GameObject myVorne = transform.Find("Puffer").Find("PufferVorne").gameObject;
        GameObject myHinten = transform.Find("Puffer").Find("PufferHinten").gameObject;
        GameObject.Destroy(myVorne.GetComponent<Rigidbody>());
        GameObject.Destroy(myHinten.GetComponent<Rigidbody>());
        gameObject.transform.position = myAnfangsPosition;
        myRigid.position= myAnfangsPosition;
        gameObject.transform.rotation = myAnfangsRotation;
        myRigid.rotation = myAnfangsRotation;
        myRigid.velocity = new Vector3(0, 0, 0);
        bremsen = true;
        befehlBremsen = true;
        myAutomatik = false;
        gegenSchienenrichtung = false;
        rueckwaerts = false;
        rueckwaertsVerzoegert = false;
        StartCoroutine(rigidRestore());
    }

    /// <summary>
    /// After one second, recreates the buffer Rigidbodies and attaches the first FixedJoint to the
    /// front buffer and the second to the rear one. The loco must have at least two FixedJoints.
    /// </summary>
    private IEnumerator rigidRestore()
    {
        yield return new WaitForSeconds(1);
        GameObject myVorne = transform.Find("Puffer").Find("PufferVorne").gameObject;
        GameObject myHinten = transform.Find("Puffer").Find("PufferHinten").gameObject;
        myVorne.AddComponent<Rigidbody>();
        Rigidbody myNRb = myVorne.GetComponent<Rigidbody>();
        gameObject.GetComponent<FixedJoint>().connectedBody = myNRb;
        myHinten.AddComponent<Rigidbody>();
        myNRb = myHinten.GetComponent<Rigidbody>();
        gameObject.GetComponents<FixedJoint>()[1].connectedBody = myNRb;
    }



    /// <summary>
    /// Returns 1 while a push is still running and 0 once a new one has started. A negative length
    /// means backwards: lokSchieben(-12) while facing forward reverses the loco, sets both
    /// direction flags to backward and stores 12 as the distance.
    /// </summary>
    public int lokSchieben(float laenge)//Lok um laenge verschieben. Schiebt auch die angehängten Wagen.
    {
        if (bLokSchieben == false)
        {
            if ((laenge > 0 && rueckwaerts == true) || (laenge < 0 && rueckwaerts == false))
            {
                FahrtrichtungUmdrehen(true);
            }
            fLaengeSchiebenAktuell = laenge;
            bremsen = false;
            befehlBremsen = false;
            if (laenge < 0)
            {
                rueckwaerts = true;
                rueckwaertsVerzoegert = true;
                laenge = -laenge;
                fLaengeSchiebenAktuell = laenge;
            }
            else
            {
                rueckwaerts = false;
                rueckwaertsVerzoegert = false;
            }
            posLast = gameObject.transform.position;
            mBFirstDisable = false;
            StopCoroutine(LokSchiebenBeendenVerzoegert());
            this.bLokSchieben = true;
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Also unfreezes the Rigidbody, which ends a stopLok freeze. If accessing the Rigidbody
    /// throws, a new one with mass 20 is added and `direction` keeps its old value for this step.
    /// </summary>
    private void rigDir()//ändert den Blickwinkel der Lok direkt, ohne Zuhilfenahme der Bremse
    {
        if (bSperreRichtung)
        {
            return;
        }
        try
        {
            myRigid.constraints = RigidbodyConstraints.None;
            if (rueckwaerts)
            {
                direction = -myRigid.transform.TransformDirection(dir).normalized;
            }
            else
            {
                direction = myRigid.transform.TransformDirection(dir).normalized;
            }
        }
        catch
        {
            gameObject.AddComponent<Rigidbody>();
            myRigid = gameObject.GetComponent<Rigidbody>();
            myRigid.mass = 20;
            myRigid.useGravity = true;
            myRigid.angularDrag = 0.05f;
            myRigid.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Clears the references whose stored number matches. Then exactly one end reference is
    /// cleared: the front one if vorne XOR the reversed-coupling flag is true, otherwise the rear
    /// one (true and true clears the rear).
    /// </summary>
    public void ungewollteZugtrennung(int wagenNummer, bool vorne, bool bUmgekehrtAngekuppeltU)
    {//Methode für gewaltsam ausgelöste Zugtrennung.
        if (wagennummerVorne == wagenNummer)
        {
            wagenVorne = null;//funktioniert bei anderen Wagen, bei L2 und DG nicht.
            ersterWagenVorne = null;
        }
        if (wagennummerHinten == wagenNummer)
        {
            wagenHinten = null;//funktioniert bei anderen Wagen, bei L2 und DG nicht.
            letzterWagenHinten = null;
        }
        if (vorne ^ bUmgekehrtAngekuppeltU)
        {
            ersterWagenVorne = null;
        }
        else
        {
            letzterWagenHinten = null;
        }
        if (myZugsteuerung != null)
        {
            myZugsteuerung.ZugtrennungAnzeigen();
        }
    }

    /// <summary>
    /// Records the direct neighbour and its number for one side; ungewollteZugtrennung and the
    /// getters below use these numbers.
    /// </summary>
    public void WagenAngehaengt(GameObject wagen, bool vorne, int wagenNummer)
    {
        if (vorne == true)
        {
            wagenVorne = wagen;
            wagennummerVorne = wagenNummer;
        }
        else
        {
            wagenHinten = wagen;
            wagennummerHinten = wagenNummer;
        }
    }

    public int getWagennummerVorne()
    {
        return wagennummerVorne;
    }

    public int getWagennummerHinten()
    {
        return wagennummerHinten;
    }

    /// <summary>
    /// Forces a rail update on the next step. bVorne becomes false when the delayed direction and
    /// the reversed-coupling flag are the same; letzterWagenAngehaengt does this when they differ.
    /// </summary>
    public void ersterWagenAngehaengt(GameObject wagen, bool bUmgedrehtAngekuppeltU)
    {//Setzt den ersten Wagen in rueckwaerts = false, was der Soll-Zustand des Wagens ist
        ersterWagenVorne = wagen;
        bNeugekuppelt = true;
        if ((rueckwaertsVerzoegert ^ bUmgedrehtAngekuppeltU) == false)
        {
            bVorne = false;
        }
    }

    public void letzterWagenAngehaengt(GameObject wagen, bool bUmgedrehtAngekuppeltU)
    {//ruft FahrtrichtungWechseln() des Wagens letzterWagenVorne auf, wenn ein Wagen am Zug hinten angebracht wird und rueckwaerts == true, damit er entgegen Lok-Richtung zeigt.
        letzterWagenHinten = wagen;
        bNeugekuppelt = true;
        if ((rueckwaertsVerzoegert ^ bUmgedrehtAngekuppeltU) == true)
        {
            bVorne = false;
        }
    }
    /// <summary>
    /// Refused with a message while the handbrake is set. Otherwise the neighbour is uncoupled, the
    /// first wagon is released for coupling and made into its own group, and the front references
    /// are cleared. ersterWagenVorne must be set whenever wagenVorne is.
    /// </summary>
    public void entkuppelnVorne()
    {
        if (bFBremse == true)
        {
            myInactiveScript.MessageBox("Bitte vor Entkuppeln Feststellbremse lösen");
            return;
        }
        if (wagenVorne != null)
        {
            wagenVorne.GetComponent<Wagen>().entKuppeln(false);
            wagenVorne = null;
            ersterWagenVorne.GetComponent<Wagen>().kuppelnFreigeben(true);
            ersterWagenVorne.GetComponent<Wagen>().WagengruppeAnlegen();

            ersterWagenVorne = null;
            wagennummerVorne = 0;
            myZugScript.resetWagenNummerVorne();
            bLeerlauf = false;
        }
    }

    public void entkuppelnHinten()
    {
        if (bFBremse == true)
        {
            myInactiveScript.MessageBox("Bitte vor Entkuppeln Feststellbremse lösen");
            return;
        }
        if (wagenHinten != null)
        {
            wagenHinten.GetComponent<Wagen>().entKuppeln(true);
            wagenHinten = null;
            letzterWagenHinten.GetComponent<Wagen>().kuppelnFreigeben(false);
            letzterWagenHinten.GetComponent<Wagen>().WagengruppeAnlegen();

            letzterWagenHinten = null;
            wagennummerHinten = 0;
            myZugScript.resetWagenNummerHinten();
            bLeerlauf = false;
        }
    }


    /// <summary>
    /// Sets bLeerlauf, which pauses automatic braking and speed control.
    /// </summary>
    public void BremseSignal(bool bOn)
    {
        bLeerlauf = bOn;
    }

    /// <summary>
    /// Releases the block lock only if the given rail is a Weiche.
    /// </summary>
    private void WeicheFreigeben(Schiene mySchieneVorVorher)
    {
        if (mySchieneVorVorher == null || mySchieneVorVorher.typSchiene != schieneTyp.Weiche)
        {
            return;
        }
        Weiche mWeicheScript = mySchieneVorVorher.GetComponent<Weiche>();
        if (mWeicheScript != null)
        {
            mWeicheScript.SetWeicheGesperrtBlock(false);
        }
    }

    /// <summary>
    /// Deletes the current Fahrweg if it belongs to this loco, releases the block and drops every
    /// registered display so none is called after removal.
    /// </summary>
    public void BeforeDestroy()
    {
        if (myBlockScript != null)
        {
            if (myBlockScript.iFahrwegnummer != 0 && mySchienenabbild.getFahrweg(myBlockScript.iFahrwegnummer).bFahrwegFuerLok)
            {
                mySchienenabbild.FahrwegLoeschen(myBlockScript.iFahrwegnummer);
            }
            myBlockScript.BelegtLoeschen();
        }
        if (myAnzeigenListe != null)
        {
            myAnzeigenListe.RemoveAll(x => true);
        }
    }

    /// <summary>
    /// Works as a reference count: two selections and one deselection leave the loco selected, and
    /// only reaching exactly 0 clears the flag.
    /// </summary>
    public void LokAuswaehlen()
    {
        iCountAusgewaehlt++;
        ausgewaehlt = true;
    }

    public void LokAbwaehlen()
    {
        iCountAusgewaehlt--;
        if (iCountAusgewaehlt == 0)
        {
            ausgewaehlt = false;
        }
    }

    private LokStatus GetLokStatus()
    {
        return myLokStatus;
    }
    /// <summary>
    /// gestoert is never overwritten here. Otherwise side and motion decide the status; a squared
    /// speed of 0.1 is about 0.32 units per second.
    /// </summary>
    private void StatusAnpassen()
    {
        if (myLokStatus == LokStatus.gestoert)
        {
            return;
        }
        if (bVorne)
        {
            if (myRigid.velocity.sqrMagnitude < 0.1f)
            {
                myLokStatus = LokStatus.stehtVorwaerts;
            }
            else
            {
                myLokStatus = LokStatus.faehrtVorwaerts;
            }
        }
        else
        {
            if (myRigid.velocity.sqrMagnitude < 0.1f)
            {
                myLokStatus = LokStatus.stehtRueckwaerts;
            }
            else
            {
                myLokStatus = LokStatus.faehrtRueckwaerts;
            }
        }
    }

    public bool GetLokAufFahrweg()
    {
        return bLokAufFahrweg;
    }

    /// <summary>
    /// Leaving a Fahrweg also resets the straight-ahead choices and refreshes the displays.
    /// </summary>
    public void SetLokAufFahrweg(bool bOn)
    {
        bLokAufFahrweg = bOn;
        if (bOn == false)
        {
            ResetGeradeaus();
            lokAnzeigeAktualisieren();
        }
    }

    public bool GetHandbedienungWeiche()
    {
        return bHandbedienungWeiche;
    }

    /// <summary>
    /// Drag 10 holds the loco, or the initial drag is restored. The signal stop position is cleared
    /// so a later signal stop is measured from where the loco is then.
    /// </summary>
    public void Feststellbremse(bool isOn)
    {
        if (isOn)
        {
            myRigid.drag = 10;
        }
        else
        {
            myRigid.drag = myRigidDragIni;
        }
        vPosition = Vector3.negativeInfinity;
    }
}
