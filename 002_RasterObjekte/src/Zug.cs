/*
 * Builds and manages one train on a track network. It places a locomotive at the network's origin
 * rail, then adds wagons behind it one at a time, and keeps a list of the vehicles along with
 * small images of them in a scrollable train-overview menu. Adding a wagon takes several steps
 * driven from outside. aufsetzen pushes the locomotive forward and stores the next step in
 * myNextFunctionInst, and each aufsetzenFortsetzen call runs that stored step: aufsetzen2 places
 * the wagon and starts a coroutine that waits for the push, then aufsetzen3 ends the sequence once
 * the locomotive has backed onto the wagon. menueEinhaengen and menueLoeschen hook and unhook the
 * menu controls, menueSichern parks the overview images under this object so that Fortsetzen can
 * restore them, and Fortsetzen also decides whether the train may be changed.
 */
using System.Collections;
using System.Collections.Generic;
using RasterObjekte;
using System.Runtime.Serialization;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Requires schienenNetz to be set and a child named VerschiebbarerBereichZU, because Start looks
/// both up; the menu button fields are null whenever the menu is unhooked.
/// </summary>
public class Zug : MonoBehaviour
{
    public GameObject schienenNetz;
    public int myZugNummer;
    GameObject myInstObjekte, myVorlagen, myLokVorlage, myWagenVorlage;
    GameObject myInactive;
    Inaktiv myInactiveScript;
    /// <summary>
    /// Reset to 0 in Start and Fortsetzen, set to 1 by the delete, back and done buttons;
    /// zugAufgesetzt() reports it to other scripts.
    /// </summary>
    int iZugAufgesetzt; // 1 wenn aufsetzen angefangen
    GameObject myStillstandskamera;
    DalvoZo myStillstandskameraScript;
    Button myLoeschenButton, myZurueckButton, myFertigButton;
    GameObject myGruppeZeit;
    Text myTextZeit;
    Button myButtonPlus, myButtonMinus;
    Toggle myToggleTime;
    /// <summary>
    /// aufsetzen refuses to add vehicles while this is false; Fortsetzen recomputes it from the
    /// positions of the vehicles.
    /// </summary>
    bool bZugInAenderungsposition = true; // nur für Update nach Fortsetzen
    float fAbstandMax = 30f; // Position am Schienenende
    /// <summary>
    /// Flattened end point of the network, filled on the first AbstandBerechnen call and negative
    /// infinity until then.
    /// </summary>
    Vector3 myPosEnde = Vector3.negativeInfinity;
    GameObject myZugMenue, myZugUebersicht;
    /// <summary>
    /// Set only by the delete button and reported by abbruch(); Fortsetzen clears it again.
    /// </summary>
    bool bAbbruch;
    int myLokNummer; // gleich bei Init gesetzt
    int myWagenNummerVorne; // gleich bei Init gesetzt als Integer konvertieren
    int myWagenNummerHinten; // gleich bei Init gesetzt als Integer konvertieren
    GameObject myLokInst, myLokBild;
    Lok myLokScript;
    GameObject myWagenInst, myWagenBild;
    GameObject myCallbackButton;
    Button myLokButton, myWagenButton;
    Camera myLokCam, myZugCam;
    GameObject verschiebbarerBereich, verschiebbarerBereichSicherung;
    /// <summary>
    /// Once true, the done button stays visible whenever the menu is hooked again.
    /// </summary>
    bool bFertig;
    /// <summary>
    /// Number of vehicles including the locomotive; 0 means no locomotive yet, so the next
    /// aufsetzen call must place one.
    /// </summary>
    int iNumObj;
    SchieneEmpty mySchienenScript;
    public bool bAktive;
    /// <summary>
    /// One entry per vehicle in myZugliste; the locomotive is entered first with iNumObj 0, and
    /// each wagon with the vehicle count at the moment it is placed.
    /// </summary>
    [System.Serializable]
    public class ZugStruct // diese Struktur wird in Zugsteuerung 1 pro Zug exemplarisch angelegt
    {
        public int iNumObj { get; set; } // Anzahl der Objekte im Zug mit Lok
        public int iNumFahrzeug { get; set; } // laufende Nummer des Zugteils Locknummer bzw. Wagennummer
        public GameObject Fahrzeug { get; set; } // Unity-Objekt
        public GameObject FahrzeugBild { get; set; } // Unity-Objekt: was im 3D-Raum aufgesetzt wird
        public GameObject FahrzeugBildZuguebersicht { get; set; } // Unity-Objekt: das Bild das in der Zugübersicht erscheint
        public float FahrzeugLaenge { get; set; } //  Länge in Metern
        public bool isLok { get; set; } // Wahr wenn Lok
        public bool hatBremse { get; set; } // Parameter zur Einsetzung in allgemeine Gleichungen
        public bool hatAntrieb { get; set; } // Parameter zur Einsetzung in allgemeine Gleichungen
        public bool isGekuppeltVorne { get; set; } // Kupplungszustand
        public bool isGekuppeltHinten { get; set; } // Kupplungszustand
        /// <summary>
        /// Defaults describe a braked, unpowered vehicle with both couplings open; neither
        /// aufsetzen nor aufsetzen2 changes the coupling flags.
        /// </summary>
        public ZugStruct() // default constructor
        {
            iNumObj = 0;
            iNumFahrzeug = 0;
            Fahrzeug = null;
            FahrzeugBild = null;
            FahrzeugBildZuguebersicht = null;
            FahrzeugLaenge = 0.0f;
            isLok = false;
            hatBremse = true;
            hatAntrieb = false;
            isGekuppeltVorne = false;
            isGekuppeltHinten = false;
        }
        /// <summary>
        /// Reads each value back under the same key string that GetObjectData writes; a key renamed
        /// in only one of the two methods makes the lookup throw.
        /// </summary>
        public ZugStruct(SerializationInfo info, StreamingContext myContext) // Serialization
        {
            iNumObj = info.GetInt32("iNumObj");
            iNumFahrzeug = info.GetInt32("iNumFahrzeug");
            Fahrzeug = (GameObject)info.GetValue("Fahrzeug", typeof(GameObject));
            FahrzeugBild = (GameObject)info.GetValue("FahrzeugBild", typeof(GameObject));
            FahrzeugBildZuguebersicht = (GameObject)info.GetValue("FahrzeugBildZuguebersicht", typeof(GameObject));
            FahrzeugLaenge = (float)info.GetValue("FahrzeugLaenge", typeof(float));
            isLok = (bool)info.GetValue("isLok", typeof(bool));
            hatBremse = (bool)info.GetValue("hatBremse", typeof(bool));
            hatAntrieb = (bool)info.GetValue("hatAntrieb", typeof(bool));
            isGekuppeltVorne = (bool)info.GetValue("isGekuppeltVorne", typeof(bool));
            isGekuppeltHinten = (bool)info.GetValue("isGekuppeltHinten", typeof(bool));
        }
        /// <summary>
        /// Writes every property under its own name as key; only the keys matter to the reading
        /// constructor, not the order of the calls.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext myContext) // Serialization
        {
            info.AddValue("iNumObj", this.iNumObj);
            info.AddValue("iNumFahrzeug", this.iNumFahrzeug);
            info.AddValue("Fahrzeug", this.Fahrzeug);
            info.AddValue("FahrzeugBild", this.FahrzeugBild);
            info.AddValue("FahrzeugBildZuguebersicht", this.FahrzeugBildZuguebersicht);
            info.AddValue("FahrzeugLaenge", this.FahrzeugLaenge);
            info.AddValue("isLok", this.isLok);
            info.AddValue("hatBremse", this.hatBremse);
            info.AddValue("hatAntrieb", this.hatAntrieb);
            info.AddValue("isGekuppeltVorne", this.isGekuppeltVorne);
            info.AddValue("isGekuppeltHinten", this.isGekuppeltHinten);
        }
    } // struct
    /// <summary>
    /// Null until the locomotive is placed and again after deletion; loeschen and the delete button
    /// test for null before walking it.
    /// </summary>
    List<ZugStruct> myZugliste; // 1 pro Zug bzw Zug
    Wagen myWagenScript;
    /// <summary>
    /// Signature of a pending assembly step; the int handed in is merkerI.
    /// </summary>
    public delegate void myNextFunction(int i);
    /// <summary>
    /// Non-null while a wagon is being added; aufsetzenRunning, the done button and aufsetzen
    /// itself use it as the busy marker.
    /// </summary>
    myNextFunction myNextFunctionInst;
    /// <summary>
    /// Type code of the aufsetzen call that started the pending step (100 for a wagon), passed to
    /// the step when aufsetzenFortsetzen runs it.
    /// </summary>
    int merkerI;
    /// <summary>
    /// bGebogen is set when the locomotive was placed on a curved origin rail, and it shortens both
    /// the forward push and the push back by 5.
    /// </summary>
    bool bGebogen, bZugSteht;
    /// <summary>
    /// Wait time shown in the menu, kept in step with the standstill camera script.
    /// </summary>
    float timeAct = 1f;
    /// <summary>
    /// Plus and minus move timeAct in steps of timeIncr, staying within timeMin and timeMax.
    /// </summary>
    float timeMax = 7f, timeMin = 0.5f, timeIncr = 0.5f;
    /// <summary>
    /// bZugIni is set by myZugScriptIni so that Start keeps the given train number instead of
    /// drawing a new one.
    /// </summary>
    bool bZugIni, bZugmenueKomplettEingehaengt, bZugrichtungFalsch;
    /// <summary>
    /// Cached by AbstandBerechnen on first use.
    /// </summary>
    SchieneEmpty mySchienensystem;
    GameObject myMenueBild;
    Transform myVBSchienenabbildMenue, myVBSchienenabbildSicherung;

    // Start is called before the first frame update
    void Start()
    {
        // Lok and Wagen templates are picked by child name; if a name is missing, the matching
        // template field stays null.
        myVorlagen = GameObject.Find("Vorlagen");
        for (int i = 0; i < myVorlagen.transform.childCount; i++)
        {
            GameObject myChild = myVorlagen.transform.GetChild(i).gameObject; // eine Vorlage
            if (myChild.name == "Lok") myLokVorlage = myChild;
            if (myChild.name == "Wagen") myWagenVorlage = myChild;
        }
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        myStillstandskamera = myInactiveScript.getCam("Stillstandskamera").gameObject;
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        bAktive = true;
        // menueEinhaengen assigns myZugMenue, which the two path lookups below depend on, so it
        // has to run first.
        menueEinhaengen();
        myZugUebersicht = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU").gameObject;
        verschiebbarerBereich = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU").gameObject;
        verschiebbarerBereichSicherung = gameObject.transform.Find("VerschiebbarerBereichZU").gameObject;
        // Empties an overview left by another train. Destroy takes effect only at the end of the
        // frame, so childCount stays constant and index i reaches every child.
        for (int i = 0; i < verschiebbarerBereich.transform.childCount; i++)
        {
            Destroy(verschiebbarerBereich.transform.GetChild(i).gameObject);
        }
        iZugAufgesetzt = 0;
        // Moves the train under the network; AbstandBerechnen later reads the SchieneEmpty from
        // this parent.
        transform.parent = schienenNetz.transform;
        mySchienenScript = schienenNetz.GetComponent<SchieneEmpty>();
        bFertig = false;
        myNextFunctionInst = null;

        bZugInAenderungsposition = true;
        // Without an earlier myZugScriptIni call a new number is drawn and the wagon counters are
        // derived from it: train 3 starts rear wagons at 300 and front wagons at 350.
        if (!bZugIni)
        {
            myZugNummer = myInactiveScript.GetZugNummer();
            gameObject.name = "Zug" + myZugNummer.ToString();
            myWagenNummerVorne = myZugNummer * 100 + 50; myWagenNummerHinten = myZugNummer * 100;
        }
    } // Start()
    /// <summary>
    /// Sets the train number before Start runs; Start then skips drawing its own number because
    /// bZugIni is true.
    /// </summary>
    public void myZugScriptIni(int myZugNummerU)
    {
        myZugNummer = myZugNummerU;
        myWagenNummerVorne = myZugNummer * 100 + 50; myWagenNummerHinten = myZugNummer * 100;
        bZugIni = true;
    } // myZugScriptIni(int myZugNummerU)

    // Update is called once per frame
    void Update()
    {
    } // Update()
    /// <summary>
    /// Connects every menu control to this train. myZugMenue is assigned even when the method
    /// returns early, and bZugmenueKomplettEingehaengt stops a second call from adding the
    /// listeners twice. Buttons are found by name among all children, including inactive ones. The
    /// time controls are found by path, and the shown time is read from the standstill camera
    /// script. myTimeCallback is registered there so that later changes reach the text field.
    /// </summary>
    void menueEinhaengen()
    { // jetzt Buttons aktivieren
        myZugMenue = myInactiveScript.GetObject("MenueZug");
        if (!bAktive) return;
        if (bZugmenueKomplettEingehaengt) return;
        myInactiveScript.activate("MenueZug");
        Component[] myButtons = myZugMenue.GetComponentsInChildren<Button>(true);
        foreach (Button myButton in myButtons)
        {
            if (myButton.name == "ButtonLoeschen") myLoeschenButton = myButton;
            if (myButton.name == "ButtonZurueck") myZurueckButton = myButton;
            if (myButton.name == "ButtonFertig") myFertigButton = myButton;
            if (myButton.name == "ButtonLok") myLokButton = myButton;
            if (myButton.name == "ButtonWagen") myWagenButton = myButton;
        } // for myButton
        myLoeschenButton.onClick.AddListener(OnButtonLoeschenPressed);
        myZurueckButton.onClick.AddListener(OnButtonZurueckPressed);
        myFertigButton.onClick.AddListener(OnButtonFertigPressed);
        // The done button stays hidden until a locomotive exists or the train was finished once;
        // aufsetzen and menueWiederherstellen show it again.
        if (!bFertig) myFertigButton.gameObject.SetActive(false);
        myLokButton.onClick.AddListener(aufsetzenLok);
        myWagenButton.onClick.AddListener(aufsetzenWagen);
        GameObject aObject;
        aObject = myZugMenue.transform.Find("VerschiebbarerBereich/ToggleTime").gameObject;
        myToggleTime = aObject.GetComponent<Toggle>();
        myToggleTime.onValueChanged.AddListener(OnToggleTimeChanged);
        myGruppeZeit = myZugMenue.transform.Find("VerschiebbarerBereich/GruppeZeit").gameObject;
        myGruppeZeit.SetActive(myToggleTime.isOn);
        aObject = myZugMenue.transform.Find("VerschiebbarerBereich/GruppeZeit/ButtonPlus").gameObject;
        myButtonPlus = aObject.GetComponent<Button>();
        myButtonPlus.onClick.AddListener(OnButtonPlusPressed);
        aObject = myZugMenue.transform.Find("VerschiebbarerBereich/GruppeZeit/ButtonMinus").gameObject;
        myButtonMinus = aObject.GetComponent<Button>();
        myButtonMinus.onClick.AddListener(OnButtonMinusPressed);
        myTextZeit = myGruppeZeit.transform.Find("InputField/Placeholder").GetComponent<Text>();
        myStillstandskameraScript.TimeActCallbackAnmelden(new DalvoZo.callbackTimeAct(this.myTimeCallback));
        timeAct = myStillstandskameraScript.getTimeAct();
        myTextZeit.text = timeAct.ToString();
        bZugmenueKomplettEingehaengt = true;
    } // menueEinhaengen();
    // Methode um verschiebbaren Bereich und dessen Inhalte zu sichern
    public void menueSichern()
    {
        // SetParent takes the child out of the overview at once, so repeatedly moving child 0
        // until none are left transfers every image, in order, into the backup container under
        // this train; the menu is unhooked afterwards.
        while (verschiebbarerBereich.transform.childCount > 0)
        {
            verschiebbarerBereich.transform.GetChild(0).gameObject.transform.SetParent(verschiebbarerBereichSicherung.transform);
        }
        menueLoeschen();
    } // menueSichern

    // Methode um Menüeinträge zu schließen
    private void menueLoeschen()
    {
        // Returns at once when the menu is not hooked, so a second call does nothing. The button
        // fields are set to null, which menueWiederherstellen reads as "menu unhooked".
        if (!bZugmenueKomplettEingehaengt) return;
        bZugmenueKomplettEingehaengt = false;
        myLoeschenButton.onClick.RemoveAllListeners(); myLoeschenButton = null;
        myZurueckButton.onClick.RemoveAllListeners(); myZurueckButton = null;
        myFertigButton.onClick.RemoveAllListeners(); myFertigButton = null;
        myLokButton.onClick.RemoveAllListeners(); myLokButton = null;
        myWagenButton.onClick.RemoveAllListeners(); myWagenButton = null;
        myToggleTime.onValueChanged.RemoveListener(OnToggleTimeChanged);
        myButtonPlus.onClick.RemoveListener(OnButtonPlusPressed);
        myButtonMinus.onClick.RemoveListener(OnButtonMinusPressed);
        myInactiveScript.deActivate("MenueZug");
        myZugMenue = null;
    } // menueLoeschen

    // Methode um verschiebbaren Bereich und dessen Inhalte wiederherzustellen
    private void menueWiederherstellen()
    {
        // Moves the images back from the backup container and lines them up from the left edge, 30
        // apart: with a parent width of 400 the first lands at x -400 and the second at -370.
        // Scale is reset to one because reparenting keeps world scale by default and so alters the
        // local scale.
        int i = 0;
        while (verschiebbarerBereichSicherung.transform.childCount > 0)
        {
            GameObject myChild = verschiebbarerBereichSicherung.transform.GetChild(0).gameObject;
            myChild.transform.SetParent(verschiebbarerBereich.transform);
            myChild.transform.localScale = Vector3.one;
            RectTransform rt = verschiebbarerBereich.transform.parent.gameObject.GetComponent<RectTransform>();
            myChild.transform.localPosition = Vector3.zero - Vector3.right * (rt.rect.width - i * 30);
            i++;
        }
        // With at least one vehicle the done button is shown, hooking the menu first if its button
        // fields were cleared.
        if (iNumObj > 0)
        {
            if (myFertigButton == null) menueEinhaengen();
            myFertigButton.gameObject.SetActive(true);
        }
    } // menueWiederherstellen
    // Methoden für von außen aufrufbare Funktionen
    // Methode um dieses Skript zu aktivieren
    public void Fortsetzen()
    {
        // Makes the train editable again: it looks up every scene reference anew and restores the
        // menu. Then it checks each direct child carrying a Lok or a Wagen. A vehicle on block 1
        // within fAbstandMax of the network end allows changes. A block occupied forwards while
        // the locomotive runs backwards, or the reverse, marks the direction as wrong. Either
        // outcome is shown in a message box and blocks aufsetzen.
        bAktive = true;
        iZugAufgesetzt = 0;
        bAbbruch = false;
        GameObject aObject = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = aObject.GetComponentInChildren<Inaktiv>();
        myStillstandskamera = myInactiveScript.getCam("Stillstandskamera").gameObject;
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        mySchienenScript = schienenNetz.GetComponent<SchieneEmpty>();
        menueEinhaengen();
        Transform myTrans = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU");
        myZugUebersicht = myTrans.gameObject;
        verschiebbarerBereich = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU").gameObject;
        verschiebbarerBereichSicherung = gameObject.transform.Find("VerschiebbarerBereichZU").gameObject;
        myInactiveScript.activate("MenueZug");
        menueWiederherstellen();
        // Starts false, so only a vehicle found near the network end can allow changes.
        bZugInAenderungsposition = false;
        bZugrichtungFalsch = false;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform myChild = transform.GetChild(i);
            Lok myLok = myChild.GetComponent<Lok>();
            if (myLok != null)
            {
                if (myLok.myBlockScript.iBlocknummer == 1 && AbstandBerechnen(myChild.position) < fAbstandMax) bZugInAenderungsposition = true;
                if (myLok.myBlockScript.bIsBelegtVorwaerts && myLok.getRueckwaerts()) bZugrichtungFalsch = true;
                if (myLok.myBlockScript.bIsBelegtRueckwaerts && !myLok.getRueckwaerts()) bZugrichtungFalsch = true;
            }
            else
            {
                Wagen wagen = myChild.GetComponent<Wagen>();
                if (wagen != null)
                {
                    // A wagon without a block script is skipped for both checks; its direction is
                    // judged against the locomotive it reports through getLokScript.
                    if ((wagen.myBlockScript != null) && (wagen.myBlockScript.iBlocknummer == 1) && (AbstandBerechnen(myChild.position) < fAbstandMax)) bZugInAenderungsposition = true;
                    myLok = wagen.getLokScript();
                    if (myLok != null && wagen.myBlockScript != null)
                    {
                        if (wagen.myBlockScript.bIsBelegtVorwaerts && myLok.getRueckwaerts()) bZugrichtungFalsch = true;
                        if (wagen.myBlockScript.bIsBelegtRueckwaerts && !myLok.getRueckwaerts()) bZugrichtungFalsch = true;
                    } // if wagen.myLok != null               
                }
            }
        } // for int i...
        if (!bZugInAenderungsposition) myInactiveScript.MessageBox("Zug steht nicht in Änderungsposition und kann daher nicht geändert werden");
        if (bZugrichtungFalsch) myInactiveScript.MessageBox("Mit dieser Funktion können Wagen an der Lok nur hinten angekuppelt werden");
    } // Fortsetzen()

    // AbstandBerechnen(): gibt Abstand des Fahrzeugs am Pos myPos zum Ende der Schiene in m: errechnet myPosEnde für diese Schiene
    float AbstandBerechnen(Vector3 myPos)
    {
        // Horizontal distance to the network's ende1: both points lose their y component before
        // subtracting. For end (10, 2, 0) and vehicle (4, 5, 8) the flattened difference is (6, 0,
        // -8), giving 10. The end point is cached on first use, and the compound assignment also
        // writes the flattened value back into ende1 of the SchieneEmpty.
        if (mySchienensystem == null)
        {
            mySchienensystem = transform.parent.GetComponent<SchieneEmpty>();
            myPosEnde = mySchienensystem.ende1 -= mySchienensystem.ende1.y * Vector3.up;
        }
        myPos -= myPos.y * Vector3.up;
        Vector3 myD = myPosEnde-myPos;
        return myD.magnitude;
    } // AbstandBerechnen()
    //
    // Methoden für Menü-Callback
    // OnButtonLoeschenPressed(): Zug löschen: komplettes Gameobject löschen
    private void OnButtonLoeschenPressed()
    {
        // Removes the whole train in this order: locomotive cleanup, ending a Zugsteuerung sibling
        // of the network, clearing the network's train reference, destroying each vehicle with its
        // menu and image, detaching the overview images, unhooking the menu, and finally
        // destroying this object. bAbbruch is set so that abbruch() reports the deletion.
        if (myLokScript != null) myLokScript.BeforeDestroy();
        Transform myTrans = transform.parent.parent.Find("Zugsteuerung");
        if (myTrans != null) myTrans.GetComponent<Zugsteuerung>().ZugsteuerungBeenden();
        bAktive = false;
        mySchienenScript.EnterZug(null);
        myLokInst = null;
        myLokBild = null;
        myWagenInst = null;
        myWagenBild = null;
        if (myZugliste != null)
        {
            foreach (ZugStruct myProp in myZugliste)
            {
                // The locomotive menu is checked first; an entry whose locomotive has no menu
                // still falls through to the wagon check.
                Lok lok = myProp.Fahrzeug.GetComponent<Lok>();
                if (lok != null && lok.myLokMenue != null)
                {
                    Destroy(lok.myLokMenue);
                }
                else
                {
                    Wagen myWagen = myProp.Fahrzeug.GetComponent<Wagen>();
                    if (myWagen != null && myWagen.myWagenMenue != null) Destroy(myWagen.myWagenMenue);
                }
                Destroy(myProp.Fahrzeug);
                Destroy(myProp.FahrzeugBild);
            } // foreach
            myZugliste.Clear();
            myZugliste = null;
        } // if(myZugliste...
        // DetachChildren leaves the overview images in the scene without a parent; it does not
        // destroy them.
        if (myZugUebersicht.transform.childCount > 0) myZugUebersicht.transform.DetachChildren();
        iZugAufgesetzt = 1;
        menueLoeschen();
        bAbbruch = true; // Abbruch bei while Schleife in Zugsteuerung::Start()
        iNumObj = 0;
        Destroy(gameObject);
    } // OnButtonLoeschenPressed()
    // OnButtonZurueckPressed(): zurück: der Zug bleibt erhalten
    private void OnButtonZurueckPressed()
    {
        // Keeps the train like the done button, but also informs the standstill camera script and
        // does not wait for a running wagon sequence.
        myStillstandskameraScript.OnButtonZugAufsetzenPressed();
        bAktive = false;
        iZugAufgesetzt = 1;
        bFertig = true;
        menueSichern();
        mySchienenScript.EnterZug(this.gameObject); // für Bremsung setzen
        menueLoeschen();
    } // OnButtonZurueckPressed()
    //
    // OnButtonFertigPressed(): Zug behalten
    private void OnButtonFertigPressed()
    {
        // Refuses while a wagon step is pending, since the vehicle list and images are still being
        // built.
        if (myNextFunctionInst != null)
        {
            myInactiveScript.MessageBox("Bitte noch auf Abschluss Zugbildung warten!");
            return;
        }
        bAktive = false;
        iZugAufgesetzt = 1;
        bFertig = true;
        menueSichern();
        mySchienenScript.EnterZug(this.gameObject); // für Bremsung setzen
        menueLoeschen();
    } // OnButtonFertigPressed()
    // Methode um anderen Skripten mitzuteilen, ob ein AufsetzenVorgang gerade läuft
    public int zugAufgesetzt() { return iZugAufgesetzt; }
    // Methode um einem anderem Skript mitzuteilen, ob Abbruch gedrückt wurde (unvollendeten aufgesetzten Zug müssen wieder entfernt werden)
    public bool abbruch()
    {
        // Drops any pending wagon step and unhooks the menu before reporting, so calling it also
        // ends editing, whatever it returns.
        if (myNextFunctionInst != null) myNextFunctionInst = null;
        bAktive = false;
        menueLoeschen();
        return bAbbruch;
    }
    // aufsetzenLok()
    public void aufsetzenLok() { aufsetzen(0); } // Lok aufsetzen        
    // aufsetzenWagen()
    public void aufsetzenWagen() { aufsetzen(100); } // Wagen aufsetzen        
    // aufsetzenRunning(): running: 1 else 0
    public bool aufsetzenRunning()
    {
        // True from the start of a wagon sequence until aufsetzen3 clears the pending step.
        if (myNextFunctionInst != null) return true;
        return false;
    }
    // aufsetzen(): Lok: i == 0  Wagen: i == 100
    public void aufsetzen(int i)
    {
        // Type code 0 adds the locomotive and 100 adds a wagon; any other code is rejected. With
        // no vehicles, only a locomotive is accepted, and it is placed right here. Once a
        // locomotive exists, only wagons are accepted, and each one starts the step sequence
        // instead of being placed here.
        if (!bZugInAenderungsposition || bZugrichtungFalsch) return; // nur im definierten Abstand vom Schienenende änderbar
        if (myNextFunctionInst != null)
        {
            myInactiveScript.MessageBox("Bitte einen Moment warten, Lok wird verschoben");
            return; // nur einfachstes Timing
        }
        // Null templates mean Start has not run for this object, so the same lookups are done
        // here.
        if (myVorlagen == null)
        { // bei ResourceManagement alles vorbereiten
            myVorlagen = GameObject.Find("Vorlagen");
            for (int j = 0; j < myVorlagen.transform.childCount; j++)
            {
                GameObject myChild = myVorlagen.transform.GetChild(j).gameObject; // eine Vorlage
                if (myChild.name == "Lok") myLokVorlage = myChild;
                if (myChild.name == "Wagen") myWagenVorlage = myChild;
            }
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            menueEinhaengen();
            Transform myTrans = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU");
            myZugUebersicht = myTrans.gameObject;
            verschiebbarerBereich = myZugMenue.transform.Find("VerschiebbarerBereich/ZugUebersicht/VerschiebbarerBereichZU").gameObject;
            verschiebbarerBereichSicherung = gameObject.transform.Find("VerschiebbarerBereichZU").gameObject;
        }
        if (iNumObj == 0)
        { // 1. Lok aufsetzen
            if (i != 0)
            {
                myInactiveScript.MessageBox("Bitte erst Lok aufsetzen");
                return;
            }
            bAktive = true;
            myLokInst = Instantiate(myLokVorlage);
            myLokNummer = myInactiveScript.GetLokNummer();
            myLokInst.name = "Lok" + myLokNummer.ToString();
            myLokInst.transform.SetParent(gameObject.transform, true); // parent: Zug
            myLokScript = myLokInst.GetComponent<Lok>(); // Script Lok
            myLokScript.myLokNummer = myLokNummer;
            Transform myTrans = myLokInst.transform.Find("LokBild"); myLokBild = myTrans.gameObject; // GameObject LokBild
            myMenueBild = Instantiate(myLokBild);
            myMenueBild.transform.SetParent(verschiebbarerBereich.transform, true);
            myMenueBild.transform.localScale = Vector3.one;
            myMenueBild.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            RectTransform rt = verschiebbarerBereich.transform.parent.gameObject.GetComponent<RectTransform>();
            myMenueBild.transform.localPosition = Vector3.zero - Vector3.right * (rt.rect.width);
            GO myGO = myLokInst.transform.Find("LokBild").GetComponent<GO>();
            myGO.myLinkGO = myMenueBild;
            myGO.myBildName = myTrans.GetComponent<Image>().sprite.name;
            // 
            GameObject mySchieneAlt = schienenNetz.transform.Find("Schiene" + schienenNetz.name.Substring(12) + "Ori").gameObject;
            // The origin rail is found by a name built from the network's name from index 12
            // onward; its rail type decides how the locomotive is placed.
            Schiene mySchieneAltScript = mySchieneAlt.GetComponent<Schiene>();
            switch (mySchieneAltScript.typSchiene)
            {
                case schieneTyp.gerade:
                    // On a straight rail the locomotive moves along the rail's forward axis by its
                    // template z offset plus half its length plus a quarter of the rail length,
                    // keeps its template height, and is turned by winkel1 about the vertical axis.
                    myLokInst.GetComponent<Rigidbody>().transform.position = mySchieneAlt.transform.position + mySchieneAlt.transform.forward * (myLokInst.transform.position.z + myLokScript.lokLaenge / 2 + mySchieneAltScript.laengeSchiene / 4f) + myLokInst.transform.position.y * Vector3.up;
                    Quaternion myQ = myLokInst.GetComponent<Rigidbody>().transform.rotation;
                    myLokInst.GetComponent<Rigidbody>().transform.rotation = Quaternion.Euler(0f, mySchieneAltScript.winkel1, 0f) * myQ;
                    break;
                case schieneTyp.gebogen:
                    // The sign of diffWinkel gives the bend direction. Scaled by half the vehicle
                    // length over the rail length, it becomes the turn at the vehicle centre:
                    // winkel1 0, winkel2 210, lokLaenge 10 and laengeSchiene 50 give 30 · 10 / 2 /
                    // 50 = 3 degrees.
                    float diffWinkel = -180f + mySchieneAltScript.winkel2 - mySchieneAltScript.winkel1; // gebogene Schiene Anfang zu Ende: signed diffWinkel
                    if (Mathf.Abs(diffWinkel) > 180f) myInactiveScript.MessageBox("Falsche Differenzberechnung" + diffWinkel.ToString());
                    diffWinkel *= (myLokScript.lokLaenge / 2f / mySchieneAltScript.laengeSchiene);
                    myLokInst.GetComponent<Rigidbody>().transform.position = mySchieneAlt.transform.position - mySchieneAlt.transform.right * myLokInst.transform.position.z + myLokInst.transform.position.y * Vector3.up + mySchieneAlt.transform.forward * myLokInst.transform.position.z * Mathf.Sin(Mathf.Deg2Rad * diffWinkel);
                    Quaternion myQ2 = myLokInst.GetComponent<Rigidbody>().transform.rotation;
                    myLokInst.GetComponent<Rigidbody>().transform.rotation = Quaternion.Euler(0f, mySchieneAltScript.winkel1 + diffWinkel, 0f) * myQ2;
                    bGebogen = true;
                    break;
            } // switch
            // Marks the origin rail's block as occupied in forward direction.
            mySchieneAltScript.myBlock.GetComponent<Block>().BelegtVorwaertsSetzen();
            myLokInst.SetActive(true);
            // The locomotive's own camera is switched off; a later wagon uses its position to
            // place the train camera.
            myLokCam = myLokInst.GetComponentInChildren<Camera>();
            myLokCam.gameObject.SetActive(false);
            if (myFertigButton != null) myFertigButton.gameObject.SetActive(true );

            // The list starts over with the locomotive as its only entry, and setting iNumObj to 1
            // moves later calls into the wagon branch.
            myZugliste = new List<ZugStruct>
            {
                new ZugStruct()
                {
                    iNumObj = 0, // Bestandteil des Zuges
                    iNumFahrzeug = myLokNummer, // laufende Lok-Nummer
                    Fahrzeug = myLokInst, // Unity-Objekt
                    FahrzeugBild = myLokBild, // Unity-Objekt: was im 3D-Raum aufgesetzt wird
                    FahrzeugLaenge = myLokInst.GetComponent<Lok>().lokLaenge, // Länge in Metern
                    isLok = true, // Wahr wenn Lok
                    hatAntrieb = true,
                    hatBremse = true
                } // new ZugStruct()
            };
            iNumObj = 1;
        } // 1. Lok aufsetzen
        else
        {
            GameObject myWagenVorlageAct;
            switch (i)
            { // 2. Wagen..
                case 0:
                    myInactiveScript.MessageBox("Nur eine Lok pro Zug zulässig");
                    return;
                case 100:
                    myWagenInst = Instantiate(myWagenVorlage);
                    break;
                default:
                    myInactiveScript.MessageBox("Fehlerhafter Fahrzeugtyp");
                    return;
            } // switch
            // On the first wagon the rear counter restarts at the locomotive number times 100;
            // locomotive 4 gives wagon 400.
            if (iNumObj == 1)
            {
                myWagenNummerHinten = myLokNummer * 100;
                myLokScript = myLokInst.GetComponent<Lok>();
            }
            // Recounts from the children: the locomotive plus each Wagen child whose name, after
            // its first five characters, parses to a number below 149. The new wagon is not yet a
            // child and is not counted; a non-numeric name there makes int.Parse throw.
            iNumObj = 1;
            for(int j = 0; j < transform.childCount; j++)
            {
                GameObject myChild = transform.GetChild(j).gameObject; // Wagen im Zug
                if (myChild.GetComponent<Wagen>() != null && int.Parse(myChild.name.Substring(5)) < 149)  iNumObj++;
            }
            // The locomotive is released, set to forward travel and taken off automatic before it
            // is pushed.
            myLokScript.Feststellbremse(false); // sonst keine Geschwindigkeit möglich
            if (myLokScript.getRueckwaerts()) myLokScript.FahrtrichtungUmdrehen(true); // Zug muss aufschließend am 
            myLokScript.setAutomatik(false);
            // From here the wagon sequence is pending; aufsetzenFortsetzen will call aufsetzen2
            // with merkerI.
            myNextFunctionInst = new myNextFunction(aufsetzen2); merkerI = i;
            myWagenScript = myWagenInst.GetComponent<Wagen>(); myWagenScript.wagenNummer = myWagenNummerHinten;
            float tmp = 0f; 
            // The push is the wagon length plus 15 (10 on a curved origin rail), plus 5 when the
            // rear counter does not end in 00, so for any rear wagon after the first. A 12 m
            // second wagon on a straight rail gives 12 + 15 + 5 = 32.
            if(myWagenNummerHinten % 100 > 0) tmp = 5f;
            if (bGebogen) myLokScript.lokSchieben(myWagenScript.wagenLaenge + 10f+ tmp);
            else myLokScript.lokSchieben(myWagenScript.wagenLaenge + 15f + tmp); // Annahme: länger als Schienenlänge, wenn nicht vom Bediener tmp verhindert wird
            myZugCam = gameObject.transform.Find("Kamera").gameObject.GetComponent<Camera>();
            // The train camera is placed 100 units to the left of the locomotive camera and aimed
            // at the locomotive.
            myZugCam.transform.position=myLokCam.transform.position- myLokCam.transform.right* 100;
            myZugCam.transform.LookAt(myLokInst.transform);
            myZugCam.enabled = true;
        } // else

    } // aufsetzen()
    public void setNumLok() { iNumObj = 1; }
    /// <summary>
    /// Places the wagon prepared by aufsetzen on the origin rail and names it after the rear
    /// counter. It adds an overview image 30 further right per vehicle, appends the wagon's entry
    /// to myZugliste, advances the counter, and starts waiting for the locomotive's push to end.
    /// </summary>
    private void aufsetzen2(int i)
    { // jetzt kann der Wagen aufgesetzt werden
        myWagenInst.name = "Wagen" + myWagenNummerHinten.ToString();
        myWagenInst.transform.SetParent(gameObject.transform, true); // parent: Zug
        Transform myTrans = myWagenInst.transform.Find("WagenBild");
        myWagenBild = myTrans.gameObject;
        myMenueBild = Instantiate(myWagenBild);
        myMenueBild.transform.SetParent(verschiebbarerBereich.transform, true);
        myMenueBild.transform.localScale = Vector3.one;
        myMenueBild.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        RectTransform rt = verschiebbarerBereich.transform.parent.gameObject.GetComponent<RectTransform>();
        // With a parent width of 400 and iNumObj 2, the image sits at x -340.
        myMenueBild.transform.localPosition = Vector3.zero - Vector3.right * (rt.rect.width - iNumObj * 30);
        GameObject mySchieneAlt = schienenNetz.transform.Find("Schiene" + schienenNetz.name.Substring(12) + "Ori").gameObject;
        GO myGO = myWagenInst.transform.Find("WagenBild").GetComponent<GO>();
        myGO.myLinkGO = myMenueBild;
        myGO.myBildName = myTrans.GetComponent<Image>().sprite.name;
        Schiene mySchieneAltScript = mySchieneAlt.GetComponent<Schiene>();
        switch (mySchieneAltScript.typSchiene)
        {
            case schieneTyp.gerade:
                // Unlike the locomotive, a wagon on a straight rail uses only its template z
                // offset along the rail, and the yaw is multiplied on the right of the current
                // rotation rather than the left.
                myWagenInst.GetComponent<Rigidbody>().transform.position = mySchieneAlt.transform.position + mySchieneAlt.transform.forward * myWagenInst.transform.position.z + myWagenInst.transform.position.y * Vector3.up;
                myWagenInst.GetComponent<Rigidbody>().transform.rotation *= Quaternion.Euler(0f, mySchieneAltScript.winkel1, 0f);
                break;
            case schieneTyp.gebogen:
                float diffWinkel = -180f + mySchieneAltScript.winkel2 - mySchieneAltScript.winkel1; // gebogene Schiene Anfang zu Ende: signed diffWinkel
                if (Mathf.Abs(diffWinkel) > 180f) myInactiveScript.MessageBox("Falsche Differenzberechnung" + diffWinkel.ToString());
                diffWinkel *= (myWagenScript.wagenLaenge / 2f / mySchieneAltScript.laengeSchiene);
                // On a curve the forward offset is reduced by Querverschiebung before being scaled
                // by the sine of the turn.
                myWagenInst.GetComponent<Rigidbody>().transform.position = mySchieneAlt.transform.position + myWagenInst.transform.position.y * Vector3.up - mySchieneAlt.transform.right * myWagenInst.transform.position.z + mySchieneAlt.transform.forward * (myWagenInst.transform.position.z - myWagenScript.Querverschiebung)* Mathf.Sin(Mathf.Deg2Rad * diffWinkel); 
                myWagenInst.GetComponent<Rigidbody>().transform.rotation *= Quaternion.Euler(0f, mySchieneAltScript.winkel1 + diffWinkel, 0f);
                break;
        }
        // Marks the wagon to couple at its front.
        myWagenScript.kuppelnVorne = true;
        myWagenInst.SetActive(true);
        ZugStruct myZugProp = new ZugStruct();
        // iNumObj is stored before aufsetzen3 increments it, so the first wagon's entry holds 1.
        myZugProp.iNumObj = iNumObj; // Anzahl der Bestandteile
        myZugProp.iNumFahrzeug = myWagenNummerHinten;
        myZugProp.Fahrzeug = myWagenInst;
        myZugProp.FahrzeugBild = myWagenBild;
        myZugProp.FahrzeugBildZuguebersicht = myMenueBild;
        myZugProp.FahrzeugLaenge = myWagenInst.GetComponent<Wagen>().wagenLaenge;
        myZugProp.isLok = false;
        myZugProp.hatAntrieb = false;
        myZugProp.hatBremse = true;
        myZugliste.Add(myZugProp);
        // Advances the counter for the next wagon, for example from 400 to 401.
        myWagenNummerHinten++;
        StartCoroutine(waitForStandstill());
    } // aufsetzen2()
    /// <summary>
    /// Polls once per second whether the push has ended, checking before each wait, so an already
    /// finished push is seen at once. After 99 waits countSeconds reaches 100; a message is shown
    /// and the pending step is left unchanged. Otherwise aufsetzen3 becomes the pending step and
    /// the locomotive is pushed back by 25 (20 on a curve) to close up to the wagon.
    /// </summary>
    IEnumerator waitForStandstill()
    {
        int countSeconds;
        for (countSeconds = 1; countSeconds < 100; countSeconds++)
        {
            if (myLokScript.LokSchiebenBeendet()) break;
            yield return new WaitForSeconds(1f);
        } // for
        if (countSeconds == 100)
        { // maximale Zahl der Wiederholung erreicht
            myInactiveScript.MessageBox("Schiebeziel nicht erreicht. Abbruch");
            yield break;
        }
        myNextFunctionInst = new myNextFunction(aufsetzen3);
        if (bGebogen) myLokScript.lokSchieben(-20f);
        else myLokScript.lokSchieben(-25f);
    }
    /// <summary>
    /// Ends the wagon sequence: it counts the new wagon, clears the busy state, turns off the train
    /// camera, and returns the locomotive to forward travel with both reverse flags cleared.
    /// </summary>
    private void aufsetzen3(int i)
    {
        iNumObj++;
        myNextFunctionInst = null;
        myZugCam.enabled = false;
        myLokScript.FahrtrichtungUmdrehen(true);
        myLokScript.rueckwaerts = false;
        myLokScript.rueckwaertsVerzoegert = false;
    }
    /// <summary>
    /// Advances the sequence by one step per call and does nothing when no step is pending.
    /// </summary>
    public void aufsetzenFortsetzen()
    {
        if (myNextFunctionInst != null) myNextFunctionInst(merkerI); // siehe aufsetzen2, siehe aufsetzen3
    }
    /// <summary>
    /// Removes one wagon's list entry and its images: the overview image stored in the entry, plus
    /// the first image named "Bild" plus the wagon name in the track-system menu and in the backup
    /// container (ZU, or WG if ZU is absent). The wagon object itself is not destroyed. Returning
    /// right after Remove ends the foreach before the changed list would be enumerated again and
    /// throw.
    /// </summary>
    public void WagenLoeschen(GameObject myWagen)
    {
        myVBSchienenabbildMenue = transform.parent.Find("MenueSchienensystem/VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
        myVBSchienenabbildSicherung = transform.Find("VerschiebbarerBereichZU");
        if (myVBSchienenabbildSicherung == null) myVBSchienenabbildSicherung = transform.Find("VerschiebbarerBereichWG");
        foreach (ZugStruct myProp in myZugliste)
        {
            if (myProp.Fahrzeug == myWagen)
            {
                Destroy(myProp.FahrzeugBildZuguebersicht);
                for (int i = 0; i < myVBSchienenabbildMenue.childCount; i++)
                {
                    Transform childT = myVBSchienenabbildMenue.GetChild(i);
                    if (childT.name == "Bild" + myProp.Fahrzeug.name)
                    {
                        Destroy(childT.gameObject);
                        break;
                    }
                } // for i...
                for (int i = 0; i < myVBSchienenabbildSicherung.childCount; i++)
                {
                    Transform childT = myVBSchienenabbildSicherung.transform.GetChild(i);
                    if (childT.name == "Bild" + myProp.Fahrzeug.name)
                    {
                        Destroy(childT.gameObject);
                        break;
                    }
                } // for i...
                myZugliste.Remove(myProp);
                return;
            }
        } // foreach myProp in myZugliste
    }
    /// <summary>
    /// Returns the locomotive script set in aufsetzen; null before a locomotive has been placed.
    /// </summary>
    public Lok getLokScript() { return myLokScript; }

    /// <summary>
    /// Destroys every vehicle and its 3D image and detaches the overview images, but unlike the
    /// delete button it leaves menus, this object and the network's train reference as they are.
    /// </summary>
    public void loeschen()
    {
        myLokInst = null;
        myLokBild = null;
        myWagenInst = null;
        myWagenBild = null;
        if (myZugliste != null)
        {
            foreach (ZugStruct myProp in myZugliste)
            {
                Destroy(myProp.Fahrzeug);
                Destroy(myProp.FahrzeugBild);
            } // foreach
            myZugliste.Clear();
            myZugliste = null;
        } // if(myZugliste...
        if (myZugUebersicht.transform.childCount > 0) myZugUebersicht.transform.DetachChildren();
    } // loeschen()

    // beginn Callback
    // Callback für Toggle: Zeit verändderbar: Methode OnToggleTimeChanged ist bei addListener angemeldet
    private void OnToggleTimeChanged(bool bOn)
    {
        // Shows the time controls only while the toggle is on.
        if (bOn)
        {
            myGruppeZeit.SetActive(true);
        }
        else
        {
            myGruppeZeit.SetActive(false);
        }
    } // OnToggleTimeChanged()
    private void OnButtonPlusPressed()
    {
        // The base is the camera script's current value, not timeAct, so changes made elsewhere
        // count. It rises by 0.5 only while below 7, so from 6.5 it reaches 7 and stops.
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct < timeMax)
        {
            timeAct = timeAct + timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }
    private void OnButtonMinusPressed()
    {
        // Mirror of plus: it drops by 0.5 only while above 0.5, so from 1 it reaches 0.5 and
        // stops.
        timeAct = myStillstandskameraScript.getTimeAct();
        if (timeAct > timeMin)
        {
            timeAct = timeAct - timeIncr;
            myTextZeit.text = timeAct.ToString();
            myStillstandskameraScript.setTimeAct(timeAct);
        }
    }
    // end Callback
    public void myTimeCallback(float myTimeActU)
    {
        // Called by the standstill camera script, where menueEinhaengen registered it, to show a
        // time changed there.
        timeAct = myTimeActU;
        myTextZeit.text = timeAct.ToString();
    }
    // nur für Wiederherstellung
    public void resetWagenNummerHinten()
    {
        // Restarts the rear counter at train number times 100.
        myWagenNummerHinten = myZugNummer * 100;
    }
    public void resetWagenNummerVorne()
    {
        // Restarts the front counter at train number times 100 plus 50.
        myWagenNummerVorne = 50 + myZugNummer * 100;
    }
    public int getWagenNummerHinten()
    {
        // Post-increment: returns the current number and then advances it, so 300 is returned and
        // 301 comes next.
        return myWagenNummerHinten++;
    }
    public int getWagenNummerVorne()
    {
        // Same pattern for front wagons: 350 is returned and 351 comes next.
        return myWagenNummerVorne++;
    }
    /// <summary>
    /// Plain get and set of a standing flag that nothing else in this class changes.
    /// </summary>
    public bool GetZugSteht() { return bZugSteht; }
    public void SetZugSteht(bool bZugStehtU) { bZugSteht = bZugStehtU; }
} // class Zug
