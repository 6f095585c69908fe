/*
 * Hooks a scenario's shared menu into the scene and keeps its controls tied to the stationary
 * camera's DalvoZo script. A scenario script such as Fliegen1 passes a menu GameObject to
 * MenueSzenarioEinhaengen, which finds the operation toggle, the big/small menu buttons and the
 * lighting group by fixed child paths and attaches listeners. While a menu is hooked in, Update
 * lets the toggle be used only in the Bauen game status, unless the menu came in as Fliegen, where
 * the toggle stays disabled. MenueSzenarioLoeschen removes the listeners, clears the references
 * and deactivates this GameObject, so another Einhaengen is needed before the menu works again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptySzenario : MonoBehaviour
{
    public string Pfadname;
    /// <summary>
    /// Scenario scripts search this object for their own buttons; the parameter of the same name in
    /// MenueSzenarioEinhaengen hides it, so that method does not write it.
    /// </summary>
    public GameObject MenueSzenario;
    public Vector3 posKamera;
    /// <summary>
    /// Signature of the delete callback that a scenario hands to MenueSzenarioEinhaengen, such as
    /// Fliegen1.MenueFliegen1Loeschen.
    /// </summary>
    public delegate void Loeschaufruf();

    /// <summary>
    /// none is what the two-argument overload passes; Fliegen keeps the operation toggle disabled,
    /// because Update returns early for it.
    /// </summary>
    public enum myMenueSzenario
    {
        none,
        Fliegen,
    }
    /// <summary>
    /// Scenario scripts store their MyReset here, which tears down their menu and deactivates them.
    /// </summary>
    public delegate void myResetFunction();
    public myResetFunction MyResetFunction;
    /// <summary>
    /// Passed to SperreBedienung whenever the operation toggle is switched off.
    /// </summary>
    public bool mausSperre;
    public Quaternion quatKamera;
    public Vector3 posKameraOver;
    /** Die Namen der nachzuladenden Objektgruppen für das Szenario */
    public string[] PfadnamenNachladen;
    public Quaternion quatKameraOver;

    /** Das inaktive Objekt */
    private GameObject myInaktiv;
    /** Das zum inaktiven Objekt gehörende Script */
    private Inaktiv myInaktivScript;
    /** Der Batch des Inaktiven Objekts */
    private Batch myBatchScript;
    /** die Stillstandskamera aus den Inaktiven Objekten. */
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    /** instantiierte Objekte, Inhalt der DropDown-Liste Szenario (owner = map).
     enthält die instantiierten Objekte, Inhalt der DropDown-Liste "Szenario" */
    private GameObject instObj;
    /** Der Autopilot. */
    private Autopilot myAutopilot;
    private Toggle myToggleBedienung;
    private GameObject myMenueGross;
    private GameObject myMenueKlein;

    // Button "MenueGross" Bereich Menueszenario
    private Button myButtonMenueGross;
    // Button "MenueKlein" Bereich Menueszenario
    private Button myButtonMenueKlein;
    // Button "Beleuchtung_auswaehlen" Bereich Menueszenario
    private Button myButtonBeleuchtungAuswaehlen;
    private GameObject myGruppeBeleuchtung;
    private Button myButtonTag;
    private Button myButtonNacht;
    /// <summary>
    /// Day and night values are passed unchanged to DalvoZo.OnValueLightChanged by the two lighting
    /// buttons.
    /// </summary>
    public float fLightDay = 1.3f;
    public float fLightNight = 0.1f;
    /// <summary>
    /// Overwritten by every Einhaengen call, so it always reflects the most recently hooked-in
    /// menu.
    /// </summary>
    private myMenueSzenario menueSzenario;
    /// <summary>
    /// Mirrors whether the lighting group is shown; each press of the select button flips both.
    /// </summary>
    private bool bToggleBeleuchtung;



    /// <summary>
    /// Caches scene objects by name; GameObject.Find returns null for a missing name, and the
    /// following GetComponent then throws. Einhaengen repeats these lookups while the camera is
    /// still unset, so either call order works.
    /// </summary>
    void Start()
    {
        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();

        myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        myStillstandskameraScript.bSperreObjektmenue = true;

        instObj = GameObject.Find("InstObjekte");
        myAutopilot = GameObject.Find("Oberflieger").GetComponent<Autopilot>();
    }

    void Update()
    {
        // Null before the first Einhaengen and again after MenueSzenarioLoeschen, so Update idles
        // while no menu is hooked in.
        if (myToggleBedienung == null) return;
        if (menueSzenario == myMenueSzenario.Fliegen) return;
        // Evaluated every frame: in Bauen the toggle becomes usable, in any other status it is
        // greyed out.
        if (myInaktivScript.eSpielstatus != spStatus.Bauen)
        {
            myToggleBedienung.interactable = false;
            return;
        }
        myToggleBedienung.interactable = true;
    }

    // rufen wir von außen auf
    public void MenueSzenarioEinhaengen(GameObject MenueSzenario,
            Loeschaufruf myLoeschaufruf)
    {
        MenueSzenarioEinhaengen(MenueSzenario, myLoeschaufruf, myMenueSzenario.none);
    }

    // rufen wir von außen auf
    public void MenueSzenarioEinhaengen(GameObject MenueSzenario,
            Loeschaufruf myLoeschaufruf, myMenueSzenario menueSzenarioU)
    {
        // wenn der Batch aus einem anderen Menue mit myMenueEinhaengen kommt, sind 
        // hier die Startwerte noch nicht eingetragen
        menueSzenario = menueSzenarioU;
        if (myStillstandskamera == null)
        {
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();

            myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
            myStillstandskameraScript.bSperreObjektmenue = true;

            instObj = GameObject.Find("InstObjekte");
            myAutopilot = GameObject.Find("Oberflieger").GetComponent<Autopilot>();
        }

        // All paths are relative to the passed menu; if a child is missing, Find returns null and
        // .gameObject throws.
        GameObject myToggleBedienungGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ToggleBedienung").gameObject;
        myToggleBedienung = myToggleBedienungGo.GetComponent<Toggle>();
        myToggleBedienung.onValueChanged.AddListener(OnToggleBedienungChanged);
        // Set after the listener is attached: if the toggle was on, the change fires
        // OnToggleBedienungChanged(false), which locks operation; if it was already off, no event
        // fires.
        myToggleBedienung.isOn = false;

        myMenueGross = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross").gameObject;
        myMenueKlein = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueKlein").gameObject;

        GameObject myButtonMenueGrossGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueKlein/ButtonMenueGross").gameObject;
        myButtonMenueGross = myButtonMenueGrossGo.GetComponent<Button>();
        myButtonMenueGross.onClick.AddListener(OnButtonMenueGrossPressed);

        GameObject myButtonMenueKleinGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonMenueKlein").gameObject;
        myButtonMenueKlein = myButtonMenueKleinGo.GetComponent<Button>();
        myButtonMenueKlein.onClick.AddListener(OnButtonMenueKleinPressed);
        GameObject myButtonBeleuchtungAuswaehlenGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonBeleuchtungAuswaehlen").gameObject;
        myButtonBeleuchtungAuswaehlen = myButtonBeleuchtungAuswaehlenGo.GetComponent<Button>();
        myButtonBeleuchtungAuswaehlen.onClick.AddListener(OnButtonBeleuchtungAuswaehlenPressed);

        myGruppeBeleuchtung = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeBeleuchtung").gameObject;
        GameObject myButtonTagGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeBeleuchtung/ButtonTag").gameObject;
        myButtonTag = myButtonTagGo.GetComponent<Button>();
        myButtonTag.onClick.AddListener(OnButtonTagPressed);
        GameObject myButtonNachtGo = MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeBeleuchtung/ButtonNacht").gameObject;
        myButtonNacht = myButtonNachtGo.GetComponent<Button>();
        myButtonNacht.onClick.AddListener(OnButtonNachtPressed);

        myGruppeBeleuchtung.SetActive(false);
        // Update returns early for Fliegen, so this disabled state lasts until the menu is
        // deleted.
        if (menueSzenario == myMenueSzenario.Fliegen)
        {
            // während des Fliegens soll das Toggle "Bedienung von Objekten" disabled sein.
            myToggleBedienung.interactable = false;
        }
    }

    /// <summary>
    /// Must follow an Einhaengen, since it dereferences all six cached controls without null
    /// checks.
    /// </summary>
    public void MenueSzenarioLoeschen()
    {
        myToggleBedienung.onValueChanged.RemoveAllListeners();
        myToggleBedienung = null;

        myButtonMenueGross.onClick.RemoveAllListeners();
        myButtonMenueGross = null;

        myButtonMenueKlein.onClick.RemoveAllListeners();
        myButtonMenueKlein = null;

        myButtonBeleuchtungAuswaehlen.onClick.RemoveAllListeners();
        myButtonBeleuchtungAuswaehlen = null;

        myButtonTag.onClick.RemoveAllListeners();
        myButtonTag = null;

        myButtonNacht.onClick.RemoveAllListeners();
        myButtonNacht = null;

        // Deactivating this object also deactivates its children, such as the scenario script
        // whose menu this was, and stops Update.
        gameObject.SetActive(false);
    }
    private void OnToggleBedienungChanged(bool bOn)
    {
        // On turns operation on through FreigabeBedienung; off locks it with the current
        // mausSperre flag.
        if (bOn)
        {
            myStillstandskameraScript.FreigabeBedienung();
            return;
        }
        myStillstandskameraScript.SperreBedienung(mausSperre);
    }


    /// <summary>
    /// The two menu states are exclusive: one panel is hidden and the other is shown.
    /// </summary>
    public void OnButtonMenueGrossPressed()
    {
        myMenueKlein.SetActive(false);
        myMenueGross.SetActive(true);
    }
    public void OnButtonMenueKleinPressed()
    {
        myMenueGross.SetActive(false);
        myMenueKlein.SetActive(true);
    }

    /// <summary>
    /// Leaves the sticky camera in order: its menu is deleted while the camera is still reachable,
    /// then it is deactivated, the stationary camera is activated and the big menu reopens.
    /// </summary>
    public void RuecksprungHaftkamera()
    {
        myInaktivScript.getCam("Haftkamera").gameObject.GetComponent<Haftkamera>().MenueHaftkameraLoeschen();
        myInaktivScript.deActivate("Haftkamera");
        myInaktivScript.activateCam("Stillstandskamera");
        OnButtonMenueGrossPressed();
    }

    public void OnButtonBeleuchtungAuswaehlenPressed()
    {
        // A first press shows the group and sets the flag; the next press hides it and clears the
        // flag.
        if (!bToggleBeleuchtung)
        {
            myGruppeBeleuchtung.SetActive(true);
            bToggleBeleuchtung = true;
            return;
        }
        myGruppeBeleuchtung.SetActive(false);
        bToggleBeleuchtung = false;
    }

    private void OnButtonTagPressed()
    {
        myStillstandskameraScript.OnValueLightChanged(fLightDay);
    }

    private void OnButtonNachtPressed()
    {
        myStillstandskameraScript.OnValueLightChanged(fLightNight);
    }

}
