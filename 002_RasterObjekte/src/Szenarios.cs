/*
 * Brings up one scenario, a descendant of the "Szenarios" object addressed by a path such as
 * "Art/Name", either at startup from the text in Szenario.txt or from a two-level dropdown menu.
 * Both routes test whether Szenariodateien/<path>.xml exists: with the file, Batch takes over and
 * waitForBatch polls until the "Szenario" PlayerPrefs key disappears; without it, ini values are
 * reset, the Autopilot is restarted and the scenario's first child is shown once openMenueDelayed
 * sees the run-up finish. On platforms 2 and 3 file reads and tests go through Batch coroutines
 * that call back into this class; elsewhere System.IO is used directly. State shared between the
 * steps is myPrefsSzenario, the PlayerPrefs keys "Szenario" and "SzenarioBatch", and
 * bIsAngelaufen, which SzenarioSelectedWait polls. prepareForBatchReset and closeBatchReset
 * bracket a batch reset, and the "SzenarioBatch" key makes Start skip scenario selection in
 * between.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.EventSystems;

public class Szenarios : MonoBehaviour
{
    GameObject myInaktiv;
    Inaktiv myInaktivScript;
    Batch myBatchScript;
    GameObject myStillstandskamera;
    DalvoZo myStillstandskameraScript;

    /// <summary>
    /// Path of the current scenario relative to the Szenarios object, for example "A/B". It serves
    /// both as a Transform.Find path and as the file name under Szenariodateien.
    /// </summary>
    string myPrefsSzenario;
    GameObject mySzenarios;
    EmptySzenario myEmptySzenario;

    /// <summary>
    /// Set true at the end of SzenarioWeiter and cleared by prepareForBatchReset and
    /// ResetActiveSzenario; SzenarioSelectedWait waits for it.
    /// </summary>
    public bool bIsAngelaufen = false;
    /// <summary>
    /// True from Start until SzenarioWeiter finishes; on the web path this spans the file-loading
    /// coroutine and blocks re-entry.
    /// </summary>
    bool bIsStarted = false;
    Flusssteuerung myFlusssteuerung;

    /// <summary>
    /// Records which dropdown last produced a real selection, so that choosing option 0 in
    /// OnDropdownSelect only clears that dropdown's state.
    /// </summary>
    public enum selectArt { none, art, name}
    selectArt myActualSelection;

    /// <summary>
    /// True while the menu is hooked in by fortsetzen; MenueAushaengen clears it.
    /// </summary>
    bool bToggle;

    GameObject myVB;
    /// <summary>
    /// Pairs a dropdown option with its scene object. Each list starts with a "nichts" entry whose
    /// object is null, and inactive children are skipped for both lists, so a list index equals the
    /// dropdown option index.
    /// </summary>
    struct myDropData
    {
        public GameObject myGame;
        public string myName;
    }

    Button myButtonMenueSchliessen;
    Button myButtonLaden;
    Dropdown myDropdownArt;
    Dropdown myDropdownName;

    public EventTrigger eventTriggerArt;
    public EventTrigger eventTriggerNamen;

    List<myDropData> myDropDataListArt;
    List<myDropData> myDropDataListNamen;

    Text myTextBeschreibung;

    GameObject myObjektArtSelektiert;
    GameObject myObjektNameSelektiert;

    Autopilot autopilot;

    /// <summary>
    /// When true, the selection handlers ignore input without changing the selection.
    /// </summary>
    bool bBlockSel = false;


    // Start is called before the first frame update
    void Start()
    {
        // Guards against running the setup a second time while loading is in progress or after it
        // has finished.
        if (bIsStarted)
            return;
        if (bIsAngelaufen)
            return;
        bIsStarted = true;

        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myFlusssteuerung = myInaktiv.GetComponent<Flusssteuerung>();
        myBatchScript = myInaktiv.GetComponent<Batch>();

        mySzenarios = GameObject.Find("Szenarios");

        // The camera script's bSperreObjektmenue flag is set before any scenario decision, so it
        // also holds on the early return below.
        myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        myStillstandskameraScript.bSperreObjektmenue = true;

        // A non-empty "SzenarioBatch" means prepareForBatchReset ran and closeBatchReset has not
        // yet run. Start then returns before disabling Flusssteuerung and without calling
        // SzenarioWeiter, so bIsAngelaufen keeps its value.
        myPrefsSzenario = PlayerPrefs.GetString("SzenarioBatch");
        if (myPrefsSzenario != null && myPrefsSzenario != "")
            return;



        // Stays disabled until waitForBatch turns it back on.
        myFlusssteuerung.enabled = false;

        string text = null;

        Time.timeScale = 1;

        // On platforms 2 and 3 Batch.WebDateiLaden reads the file and calls SzenarioWeiter back
        // later; other platforms read synchronously below.
        int iPlatform = myInaktivScript.PlatformSwitcher();
        if (iPlatform == 2 || iPlatform == 3)
        {
            StartCoroutine(myBatchScript.WebDateiLaden("Szenario.txt", SzenarioWeiter));
        }
        else
        {
            // A missing or unreadable file leaves text null, so SzenarioWeiter does not touch the
            // "Szenario" pref.
            try
            {
                text = File.ReadAllText("Szenario.txt");
            }
            catch
            {
            }

            myInaktivScript.Blop();

            SzenarioWeiter(text);
        }
    }

    void SetIniValues()
    {
        myInaktivScript.SetIniValues();
        myStillstandskameraScript.SetIniValues();
    }

    void SzenarioWeiter(string text)
    {
        // Only non-empty text overwrites the pref. An empty Szenario.txt keeps a "Szenario" key
        // that already exists, such as the one WeiterMitSzenariodateiBeiLaden stores before
        // Batch.Reset.
        if (text != null && text.Length > 0)
        {
            PlayerPrefs.SetString("Szenario", text);
        }

        // Without the key nothing is loaded, but the component is still marked as started below.
        if (SzenarioSelected())
        {
            myPrefsSzenario = PlayerPrefs.GetString("Szenario");

            int iPlatform = myInaktivScript.PlatformSwitcher();
            if (iPlatform == 2 || iPlatform == 3)
            {
                StartCoroutine(myBatchScript.WebDateiTesten("Szenariodateien/" + myPrefsSzenario + ".xml", WeiterNachWebTesten));
            }
            else
            {
                if (File.Exists("Szenariodateien/" + myPrefsSzenario + ".xml"))
                {
                    WeiterMitSzenariodatei();
                }
                else
                {
                    WeiterOhneSzenariodatei();
                }
            }
        }
        // These run right after the branch is taken. On the file path that happens before
        // waitForBatch finishes, and on the web path before the test callback fires.
        bIsAngelaufen = true;
        bIsStarted = false;
    }

    void WeiterNachWebTesten(bool bDateiExistiert)
    {
        if (bDateiExistiert)
        {
            WeiterMitSzenariodatei();
            return;
        }

        WeiterOhneSzenariodatei();
    }

    /// <summary>
    /// Loads the scenario through Batch and hands completion to waitForBatch, which expects the
    /// "Szenario" key to be removed once reading is done.
    /// </summary>
    void WeiterMitSzenariodatei()
    {
        myStillstandskameraScript.Start();
        myInaktivScript.Blip("Lade Szenario, bitte warten");
        myBatchScript.LoadSzenario(myPrefsSzenario);
        
        StartCoroutine(waitForBatch());
    }

    /// <summary>
    /// Startup variant of the path without a scenario file. Beyond the menu-load variant it also
    /// calls IniSzenario and MenueBauenAushaengen, empties Szenario.txt and deletes the "Szenario"
    /// key, so SzenarioSelected returns false afterwards.
    /// </summary>
    void WeiterOhneSzenariodatei()
    {
        SetIniValues();
        myBatchScript.IniSzenario(myPrefsSzenario);

        GameObject oberflieger = GameObject.Find("Oberflieger");
        autopilot = oberflieger.GetComponent<Autopilot>();
        autopilot.mCamera0 = false;

        myInaktivScript.activate("Camera2");
        autopilot.HauptmenueLoeschen2();

        autopilot.bAbbruch = true;
        autopilot.mCamera2 = true;
        autopilot.pauseAlt = false;
        autopilot.aKreisen = false;
        autopilot.myRigid.constraints = RigidbodyConstraints.None;
        StartCoroutine(autopilot.Anfang());
        StartCoroutine(autopilot.Intro());

        // The path must name an existing descendant of Szenarios; openMenueDelayed later needs
        // myEmptySzenario.
        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        // Unhooks any open scenario menu first; it is a no-op when the menu was never hooked in.
        MenueAushaengen();
        StartCoroutine(openMenueDelayed());

        myStillstandskameraScript.MenueBauenAushaengen();

        if (myInaktivScript.PlatformSwitcher() == 1) File.WriteAllText("Szenario.txt", ""); else StartCoroutine(myBatchScript.WebDateiSchreiben("Szenario.txt", "")); // read locally on platform 1 (Start), so emptied there too
        ResetSzenario();

        Time.timeScale = 1f;
    }

    IEnumerator waitForBatch()
    {
        
        // Polls once per frame end until some other code deletes the "Szenario" key, for at most
        // 10000 frames, which is about 167 s at 60 fps.
        int iMax = 10000;
        int i = 0;
        while (i < iMax)
        {

            bool bHasKey = PlayerPrefs.HasKey("Szenario");
            if (!bHasKey)
            {
                break;
            }
            yield return new WaitForEndOfFrame();

            i++;
        }
        // On timeout the message is shown and the scenario setup below is skipped.
        if (i == iMax)
        {
            myInaktivScript.MessageBox("Fehler bei Warten auf Einlesen Szenario");
            myInaktivScript.Blop();
            yield break;

        }

        GameObject oberflieger = GameObject.Find("Oberflieger");
        Autopilot aut = oberflieger.GetComponent<Autopilot>();
        aut.OnHauptmenueBauen(false, true);
        
        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        // A zero posKamera means no stored camera pose. Otherwise the camera is moved, and the
        // coroutine waits 5 s of scaled time before locking controls.
        if (myEmptySzenario.posKamera != Vector3.zero)
        {
            myStillstandskameraScript.setCameraPosition(myEmptySzenario.posKamera, myEmptySzenario.quatKamera);
            yield return new WaitForSeconds(5f);
        }

        myStillstandskameraScript.SperreBedienung();
        myInaktivScript.iNumMenueLinksUnten = myInaktivScript.iNumMenueLinksUnten + 1;
        // Showing the scenario's first child is what activates it; ResetActiveSzenario and
        // prepareForBatchReset hide it again.
        myEmptySzenario.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        myInaktivScript.Blop();
        
        // Emptying the file means the next Start reads no text and does not set the "Szenario"
        // pref again.
        if (myInaktivScript.PlatformSwitcher() == 1) File.WriteAllText("Szenario.txt", ""); else StartCoroutine(myBatchScript.WebDateiSchreiben("Szenario.txt", "")); // read locally on platform 1 (Start), so emptied there too
        myFlusssteuerung.enabled = true;
        Time.timeScale = 1f;
    }

    public bool SzenarioSelected()
    {
        if (PlayerPrefs.HasKey("Szenario"))
            return true;
        return false;
    }

    public void ResetSzenario()
    {
        PlayerPrefs.DeleteKey("Szenario");
    }

    public delegate void SelectSzenarioCallback(bool bIsSelected);

    /// <summary>
    /// Waits up to 10000 frames for bIsAngelaufen, then reports whether a scenario key exists. On
    /// timeout it shows a message and always reports false.
    /// </summary>
    public IEnumerator SzenarioSelectedWait(SelectSzenarioCallback myCallback)
    {

        int iMax = 10000;
        int i = 0;
        while (i < iMax)
        {
            if (bIsAngelaufen)
                break;
            yield return new WaitForEndOfFrame();
            i++;
        }
        if (i >= iMax)
        {
            myInaktivScript.MessageBox("Notausgang Warten auf Anlauf Datei Szenarios genommen");
            myCallback(false);
        }
        else
        {
            if (PlayerPrefs.HasKey("Szenario"))
                myCallback(true);
            else
                myCallback(false);
        }
    }

    /// <summary>
    /// Toggles the menu: the first call hooks it in, the next unhooks it, and MenueAushaengen
    /// resets bToggle so the cycle repeats.
    /// </summary>
    public void fortsetzen()
    {
        GameObject oberflieger = GameObject.Find("Oberflieger");
        Autopilot aut = oberflieger.GetComponent<Autopilot>();

        if (!bToggle)
        {
            MenueEinhaengen();
            bToggle = true;
        } else
        {
            MenueAushaengen();
        }
    }

    /// <summary>
    /// Listeners are added on every call. MenueAushaengen removing all of them is what keeps
    /// handlers from firing twice after reopening.
    /// </summary>
    void MenueEinhaengen()
    {
        myObjektArtSelektiert = null;
        myObjektNameSelektiert = null;

        // Start may not have run yet, so the Inaktiv script is looked up on demand.
        if (myInaktivScript == null)
        {
            GameObject inaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = inaktiv.GetComponent<Inaktiv>();
        }
        
        myInaktivScript.activate("MenueSzenario");

        myVB = myInaktivScript.GetObject("MenueSzenario").transform.Find("VerschiebbarerBereich").gameObject;

        GameObject buttonObjM = myVB.transform.Find("ButtonMenueSchliessen").gameObject;
        myButtonMenueSchliessen = buttonObjM.GetComponent<Button>();
        myButtonMenueSchliessen.onClick.AddListener(OnButtonMenueSchliessenPressed);

        GameObject buttonObjL = myVB.transform.Find("ButtonLaden").gameObject;
        myButtonLaden = buttonObjL.GetComponent<Button>();
        myButtonLaden.onClick.AddListener(OnButtonLadenPressed);

        GameObject dropObjA = myVB.transform.Find("GruppeAuswahl/Scroll View/Viewport/Content/GruppeArt/DropdownArt").gameObject;
        myDropdownArt = dropObjA.GetComponent<Dropdown>();

        GameObject dropObjN = myVB.transform.Find("GruppeAuswahl/Scroll View/Viewport/Content/GruppeAuswahlName/DropdownName").gameObject;
        myDropdownName = dropObjN.GetComponent<Dropdown>();

        myDropdownArt.ClearOptions();
        List<string> itemsArt = new List<string>();
        itemsArt.Add("nichts");

        // With no scenarios the label reads "keine" and myDropDataListArt is not rebuilt, leaving
        // only the "nichts" option.
        if (mySzenarios.transform.childCount == 0)
        {
            GameObject dropText = myDropdownArt.transform.Find("Label").gameObject;
            Text myDropText = dropText.GetComponent<Text>();
            myDropText.text = "keine";
        }
        else
        {
            myDropDataListArt = new List<myDropData>();
                
            myDropData myDropDataX;
            myDropDataX.myGame = null;
            myDropDataX.myName = "nichts";

            myDropDataListArt.Add(myDropDataX);

            for (int i = 0; i < mySzenarios.transform.childCount; i++)
            {
                // Only children active in the hierarchy are listed. The same filter is used for
                // the data list so indices stay aligned.
                if (mySzenarios.transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    itemsArt.Add(mySzenarios.transform.GetChild(i).name);

                    myDropData myDropDataY;
                    myDropDataY.myGame = mySzenarios.transform.GetChild(i).gameObject;
                    myDropDataY.myName = mySzenarios.transform.GetChild(i).name;
                    myDropDataListArt.Add(myDropDataY);
                }
            }
        }
        
        myDropdownArt.AddOptions(itemsArt);

        eventTriggerArt = myDropdownArt.GetComponent<EventTrigger>();
        // Existing entries are cleared first, so repeated hooking leaves exactly one PointerEnter
        // entry.
        eventTriggerArt.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerEnter, ref eventTriggerArt);

        myDropdownArt.onValueChanged.AddListener(OnDropdownArtChanged);

        GameObject textObjB = myVB.transform.Find("GruppeBeschreibung/InputField/Placeholder").gameObject;
        myTextBeschreibung = textObjB.GetComponent<Text>();

        MenueNamenAktualisieren();
    }

    /// <summary>
    /// Wraps the action in a new TriggerEvent and appends it as an entry for the given event type
    /// to the trigger's list.
    /// </summary>
    void AddEventTrigger(UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType, ref EventTrigger myEventTrigger)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action(eventData));
        EventTrigger.Entry entry = new EventTrigger.Entry() { callback = trigger, eventID = triggerType  };
        myEventTrigger.triggers.Add(entry);
    }

    

    void MenueAushaengen()
    {
        // A null close button marks the menu as already unhooked, which makes repeated calls
        // return early.
        if (myButtonMenueSchliessen == null)
            return;
        myButtonMenueSchliessen.onClick.RemoveAllListeners();
        myButtonMenueSchliessen = null;
        myButtonLaden.onClick.RemoveAllListeners();

        myInaktivScript.deActivate("MenueSzenario");

        myDropdownArt.onValueChanged.RemoveAllListeners();
        myDropdownArt = null;

        eventTriggerArt.triggers.Clear();
        eventTriggerArt = null;

        myDropdownName.onValueChanged.RemoveAllListeners();
        myDropdownName = null;

        eventTriggerNamen.triggers.Clear();
        eventTriggerNamen = null;

        myObjektArtSelektiert = null;
        myObjektNameSelektiert = null;

        bToggle = false;
    }

    /// <summary>
    /// Rebuilds the name dropdown from the active children of the selected art and resets it to
    /// option 0. The Laden button is left disabled in both branches; only a name selection enables
    /// it.
    /// </summary>
    void MenueNamenAktualisieren()
    {
        myDropdownName.ClearOptions();
        List<string> itemsName = new List<string>();
        itemsName.Add("nichts");

        // No art selected, or an art without children, leaves only "nichts" with the label
        // "keiner".
        if (myObjektArtSelektiert == null || myObjektArtSelektiert.transform.childCount == 0)
        {
            GameObject dropText = myDropdownName.transform.Find("Label").gameObject;
            Text myDropText = dropText.GetComponent<Text>();
            myDropText.text = "keiner";
            myObjektNameSelektiert = null;
            myButtonLaden.interactable = false;
        } else
        {
            myDropDataListNamen = new List<myDropData>();

            myDropData myDropDataX;
            myDropDataX.myGame = null;
            myDropDataX.myName = "nichts";

            myDropDataListNamen.Add(myDropDataX);

            for (int i = 0; i< myObjektArtSelektiert.transform.childCount; i++)
            {
                if (myObjektArtSelektiert.transform.GetChild(i).gameObject.activeInHierarchy)
                {
                    itemsName.Add(myObjektArtSelektiert.transform.GetChild(i).name);

                    myDropData myDropDataY;
                    myDropDataY.myGame = myObjektArtSelektiert.transform.GetChild(i).gameObject;
                    myDropDataY.myName = myObjektArtSelektiert.transform.GetChild(i).name;
                    myDropDataListNamen.Add(myDropDataY);
                }
            }
            myButtonLaden.interactable = false;
        }
        myDropdownName.AddOptions(itemsName);
        myDropdownName.value = 0;

        eventTriggerNamen = myDropdownName.GetComponent<EventTrigger>();
        eventTriggerNamen.triggers.Clear();
        AddEventTrigger(OnDropdownSelect, EventTriggerType.PointerEnter, ref eventTriggerNamen);

        // Added on every rebuild; MenueAushaengen removes these listeners when the menu closes.
        myDropdownName.onValueChanged.AddListener(OnDropdownNameChanged);
    }

    void OnButtonMenueSchliessenPressed()
    {
        MenueAushaengen();
    }

    /// <summary>
    /// Loads a scenario from outside the menu. Both objects must be non-null, because their names
    /// form the path.
    /// </summary>
    public void SzenarioLaden(GameObject myObjektArtU, GameObject myObjektNameU)
    {
        myObjektArtSelektiert = myObjektArtU;
        myObjektNameSelektiert = myObjektNameU;
        OnButtonLadenPressed();
    }

    void OnButtonLadenPressed()
    {
        // Must run before myPrefsSzenario is overwritten, because it deactivates the scenario
        // under the old path.
        ResetActiveSzenario();

        myStillstandskameraScript.SperreBedienung();

        // For example art "A" and name "B" give "A/B", so the file tested is
        // Szenariodateien/A/B.xml and the scene object is B under child A.
        myPrefsSzenario = myObjektArtSelektiert.name + "/" + myObjektNameSelektiert.name;

        int iPlatform = myInaktivScript.PlatformSwitcher();
        if (iPlatform == 2 || iPlatform == 3)
        {
            StartCoroutine(myBatchScript.WebDateiTesten("Szenariodateien/" + myPrefsSzenario + ".xml", WeiterNachWebTestenBeiLaden));
        }
        else
        {
            if (File.Exists("Szenariodateien/" + myPrefsSzenario + ".xml"))
            {
                WeiterMitSzenariodateiBeiLaden();
            }
            else
            {
                WeiterOhneSzenariodateiBeiLaden();
            }
        }
    }

    void WeiterNachWebTestenBeiLaden(bool bDateiExists)
    {
        if (bDateiExists)
        {
            WeiterMitSzenariodateiBeiLaden();
            return;
        }

        WeiterOhneSzenariodateiBeiLaden();
    }

    /// <summary>
    /// The path is stored as "Szenario" before Batch.Reset, so code that later checks
    /// SzenarioSelected finds it.
    /// </summary>
    void WeiterMitSzenariodateiBeiLaden()
    {
        PlayerPrefs.SetString("Szenario", myPrefsSzenario);
        myBatchScript.Reset();
    }

    /// <summary>
    /// Menu variant of the path without a scenario file: it restarts the Autopilot, closes the menu
    /// and shows the scenario after the run-up, without touching Szenario.txt or the pref.
    /// </summary>
    void WeiterOhneSzenariodateiBeiLaden()
    {
        SetIniValues();

        GameObject oberflieger = GameObject.Find("Oberflieger");
        autopilot = oberflieger.GetComponent<Autopilot>();
        autopilot.mCamera0 = false;

        myInaktivScript.activate("Camera2");
        autopilot.HauptmenueLoeschen2();

        autopilot.bAbbruch = true;
        autopilot.mCamera2 = true;
        autopilot.pauseAlt = false;
        autopilot.aKreisen = false;
        autopilot.myRigid.constraints = RigidbodyConstraints.None;
        StartCoroutine(autopilot.Anfang());
        StartCoroutine(autopilot.Intro());

        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        MenueAushaengen();
        StartCoroutine(openMenueDelayed());

        Time.timeScale = 1f;
    }

    /// <summary>
    /// Checks once a second, for up to 100 s, whether the autopilot's bAnlauf has cleared. If it
    /// clears after 3.5 s, the scenario appears at the 4 s check. The first child is shown even
    /// when the loop runs out.
    /// </summary>
    IEnumerator openMenueDelayed()
    {
        for (int i =  0; i < 100; i++)
        {
            yield return new WaitForSeconds(1f);
            if (autopilot != null && !autopilot.bAnlauf)
                break;
        }
        myEmptySzenario.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        if (autopilot != null)
            autopilot.bHauptmenueAusgeblendet = false;
    }

    /// <summary>
    /// PointerEnter handler on both dropdowns. BaseEventData.selectedObject is the EventSystem's
    /// selected object, not necessarily the one under the pointer.
    /// </summary>
    public void OnDropdownSelect(BaseEventData data)
    {
        if (bBlockSel)
            return;

        GameObject myObject = data.selectedObject;
        if (myObject == null)
            return;

        Dropdown dd = myObject.GetComponent<Dropdown>();
        if (dd == null)
        {
            // When the event comes from an item inside the open list, the Dropdown sits further
            // up the hierarchy.
            dd = myObject.GetComponentInParent<Dropdown>();
            if (dd == null)
                return;
            myObject = dd.gameObject;
        }
        GameObject dropText = myObject.transform.Find("Label").gameObject;
        Text myDropText = dropText.GetComponent<Text>();

        selectArt mySelect = selectArt.none;

        // Tells the two dropdowns apart by reference; a Dropdown that is neither leaves the
        // selection at none.
        if (dd == myDropdownArt)
            mySelect = selectArt.art;
        if (dd == myDropdownName)
            mySelect = selectArt.name;

        // Option 0 clears state only when this dropdown is the current selection source; otherwise
        // the event is ignored.
        if (dd.value == 0)
        {
            if (mySelect == myActualSelection)
            {
                myButtonLaden.interactable = false;

                if (mySelect == selectArt.art)
                {
                    myObjektArtSelektiert = null;
                    myObjektNameSelektiert = null;
                    MenueNamenAktualisieren();
                }
                else
                {
                    myObjektNameSelektiert = null;
                    MenueNamenAktualisieren();
                    myTextBeschreibung.text = "";
                }
            }
            return;
        }
        switch (mySelect)
        {
            case selectArt.art:
                // Indexes the data list by the current value, which is valid because the list and
                // the options are built in parallel.
                GameObject myGameObj = myDropDataListArt[myDropdownArt.value].myGame;
                if (myGameObj != null)
                {
                    if (!bBlockSel)
                    {
                        myObjektArtSelektiert = myGameObj.gameObject;
                        myObjektNameSelektiert = null;
                        myActualSelection = selectArt.art;
                        myButtonLaden.interactable = false;
                    }
                } else
                {
                    myButtonLaden.interactable = false;
                    myObjektArtSelektiert = null;
                    myObjektNameSelektiert = null;
                }
                MenueNamenAktualisieren();
                break;

            case selectArt.name:
                GameObject myGameObjN = myDropDataListNamen[myDropdownName.value].myGame;
                if (myGameObjN != null)
                {
                    if (!bBlockSel)
                    {
                        myActualSelection = selectArt.name;
                        myButtonLaden.interactable = true;

                        // Each name object carries a Text whose content is shown as the
                        // description in the placeholder.
                        Text myText = myGameObjN.GetComponent<Text>();

                        myTextBeschreibung.text = myText.text;
                    }
                } else
                {
                    myButtonLaden.interactable = false;
                    myTextBeschreibung.text = "";
                    MenueNamenAktualisieren();
                }
                break;
        }
    }

    void OnDropdownArtChanged(int arg0)
    {
        // Option 0 disables loading and rebuilds the names; myObjektArtSelektiert is not changed
        // here.
        if (arg0 == 0)
        {
            myButtonLaden.interactable = false;
            MenueNamenAktualisieren();
            return;
        }
        if (!bBlockSel)
        {
            myObjektArtSelektiert = myDropDataListArt[arg0].myGame;
            myObjektNameSelektiert = null;
            myActualSelection = selectArt.art;
            myButtonLaden.interactable = false;
            MenueNamenAktualisieren();
        }
    }

    /// <summary>
    /// Option 0 clears the name selection and its description. Any other option enables loading and
    /// shows that object's Text as the description.
    /// </summary>
    void OnDropdownNameChanged(int arg0)
    {
        if (arg0 == 0)
        {
            myButtonLaden.interactable = false;
            MenueNamenAktualisieren();
            myTextBeschreibung.text = "";
            myObjektNameSelektiert = null;
            return;
        }
        if (!bBlockSel)
        {
            myObjektNameSelektiert = myDropDataListNamen[arg0].myGame;
            myActualSelection = selectArt.name;
            myButtonLaden.interactable = true;
            myTextBeschreibung.text = myDropDataListNamen[arg0].myGame.GetComponent<Text>().text;
        }
    }

    /// <summary>
    /// Returns false when no scenario is active. Otherwise it stores the path under
    /// "SzenarioBatch", which makes Start return early, hides the scenario through its reset
    /// callback or by disabling its first child, and clears bIsAngelaufen. closeBatchReset undoes
    /// this.
    /// </summary>
    public bool prepareForBatchReset()
    {
        if (myPrefsSzenario == null || myPrefsSzenario == "")
            return false;

        PlayerPrefs.SetString("SzenarioBatch", myPrefsSzenario);
        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        // schalte die entsprechenden Menues wieder aus
        if (myEmptySzenario.MyResetFunction != null)
        {
            myEmptySzenario.MyResetFunction();
        } else
        {
            myEmptySzenario.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        if (autopilot != null)
            autopilot.bHauptmenueAusgeblendet = true;
        bIsAngelaufen = false;
        return true;
    }

    public void startBatchSzenario()
    {
        
    }

    /// <summary>
    /// Restores the scenario saved by prepareForBatchReset, shows its first child and main menu
    /// again, and deletes the "SzenarioBatch" key.
    /// </summary>
    public void closeBatchReset()
    {
        myPrefsSzenario = PlayerPrefs.GetString("SzenarioBatch");
        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        if (myEmptySzenario != null)
        {
            myEmptySzenario.gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (autopilot != null)
            autopilot.bHauptmenueAusgeblendet = false;

        PlayerPrefs.DeleteKey("SzenarioBatch");
    }

    /// <summary>
    /// bIsAngelaufen is cleared even when no scenario path is set.
    /// </summary>
    public void ResetActiveSzenario()
    {
        bIsAngelaufen = false;

        if (myPrefsSzenario == "")
            return;
        myEmptySzenario = mySzenarios.transform.Find(myPrefsSzenario).gameObject.GetComponent<EmptySzenario>();

        // schalte die entsprechenden Menues wieder aus
        if (myEmptySzenario.MyResetFunction != null)
        {
            myEmptySzenario.MyResetFunction();
        }
        else
        {
            myEmptySzenario.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
