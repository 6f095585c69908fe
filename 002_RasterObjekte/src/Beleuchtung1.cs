/*
 * Runs a scene with two lamps on a build plate. Start finds the scenario parent, the shared
 * inactivatable-object scripts and both lamps, then hooks a scenario menu whose buttons, toggle
 * and sliders call the handlers here. Each lamp has an on/off button and a slider that maps its
 * value onto the lamp's x position around the plate centre. A time group steps Time.timeScale, and
 * a view button raises clip distance and render quality while frame-rate supervision pauses for 20
 * seconds. Removing the menu strips every listener and nulls the control fields; MyReset,
 * registered with EmptySzenario, does this and then deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// Beleuchtung mit zwei verschiebbaren, schaltbaren Lampen
public class Beleuchtung1 : MonoBehaviour
{
    // Inaktivierbare Objekte
    private GameObject          myInaktiv;
    private Inaktiv             myInaktivScript;
    private Batch               myBatchScript;
    private GameObject          myStillstandskamera;
    private DalvoZo
                                myStillstandskameraScript;
    private Flusssteuerung      myFlusssteuerung;
    // Instanziierte Objekte
    private GameObject          instObj;
    
    private EmptySzenario       myEmptySzenario;
    // Kleines Level
    private Button              myButtonNaechstesSzenario;
    // Großes Level
    private Button              myButtonNachladen;
    private Button              myButtonSichtPlus;
    private Toggle              myToggleTime;
    private GameObject          myGruppeZeit;
    private Text                myTextZeit;
    private Button              myButtonPlus;
    private Button              myButtonMinus;
    private float               timeAct = 1f;    // Vors internen Zeitfaktor 
    private float               timeMax = 7f;    // Max. int. Zeitfaktor    
    private float               timeMin = 0.5f;    // Min. int. Zeitfaktor
    private float               timeIncr = 0.5f;   // Schrittweite int. Zeitfaktor
    private Button              myButtonLampe1;
    private Text                myTextLampe1;
    private Slider              mySliderLampe1;
    private Button              myButtonLampe2;
    private Text                myTextLampe2;
    private Slider              mySliderLampe2;

    private Lampe               myLampe1;
    private Lampe               myLampe2;
    private GameObject          myBauplatte;
    /// <summary>
    /// The plate centre x and half its x scale are captured once in Start. The sliders map value v
    /// to posXMitte + v * maxVerschiebung, and the menu reads lamp positions back with (x -
    /// posXMitte) / maxVerschiebung.
    /// </summary>
    private float               posXMitte;
    private float               maxVerschiebung;

    // Toolsteuerung
    private bool                isAngelaufen;
    private bool                bIstNachgeladen;

    // Spezielle Tasten- und Toggle-Merker
    private bool                bToggleLampe1;
    private bool                bToggleLampe2;

    // Beim Starten der Szene
    void Start()
    {  
        // The parent object must carry EmptySzenario. MyReset is registered there as its reset
        // delegate before any menu work.
        myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
        myEmptySzenario.MyResetFunction = new EmptySzenario.myResetFunction(MyReset);
        GameObject.Find("InstObjekte/ObjekteEventsteuerung/Signale");

        // Vorbereitungen: Übergeordnete Felder
        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
        myBatchScript = myInaktiv.GetComponent<Batch>();

        // Vorbereitungen: Kameras, Skripte
        myStillstandskamera = myInaktivScript.GetObject("Stillstandskamera");
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();  

        // Instanziierte Objekte
        instObj = GameObject.Find("InstObjekte");
        myFlusssteuerung = myInaktiv.GetComponent<Flusssteuerung>();

        // Ermittlung der Lampen
        myLampe1 = instObj.transform.Find("Bauplatte2/Lampe1").GetComponent<Lampe>();
        myLampe2 = instObj.transform.Find("Bauplatte2/Lampe2").GetComponent<Lampe>();
        myBauplatte = instObj.transform.Find("Bauplatte2").gameObject;
        posXMitte = myBauplatte.transform.position.x;
        // For example, a plate at x 4 with x scale 6 gives posXMitte 4 and maxVerschiebung 3, so
        // slider values -1 and 1 map to x 1 and x 7.
        maxVerschiebung = myBauplatte.transform.localScale.x / 2;

        // Einhängen Menüs
        MenueBeleuchtung1Einhaengen();

        // Objektsteuerung
        isAngelaufen = true;
    }
   
    void Update()
    {
    }

    private void MenueBeleuchtung1Einhaengen()
    {        
        // Start sets myStillstandskamera before calling this, so the branch runs only when the
        // method is reached with that field still null. It then resolves the shared objects again
        // and takes the camera through getCam.
        if (myStillstandskamera==null)
        {
            // Übergeordnete Felder
            myEmptySzenario = this.gameObject.transform.parent.gameObject.GetComponent<EmptySzenario>();
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBatchScript = myInaktiv.GetComponent<Batch>();

            // Vorbereitungen: Kamera, Skript holen
            myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();

            // Sperren des Objektmenüs
            myStillstandskameraScript.bSperreObjektmenue = false;
            myStillstandskameraScript.FreigabeBedienung();
            myStillstandskameraScript.SperreBedienung(true);

            // Instanziierte Objekte
            instObj = GameObject.Find("InstObjekte");            
        }

        // MenueBeleuchtung1Loeschen is registered here as the delete callback. Every control below
        // is looked up under myEmptySzenario.MenueSzenario, so this call comes first.
        myEmptySzenario.MenueSzenarioEinhaengen(this.gameObject, new EmptySzenario.Loeschaufruf(MenueBeleuchtung1Loeschen));

        // Button: Weiter zum nächsten Level im großen Format
        GameObject instButtonNaechstesSzenario = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNaechstesSzenario").gameObject;
        myButtonNaechstesSzenario = instButtonNaechstesSzenario.GetComponent<Button>();
        myButtonNaechstesSzenario.onClick.AddListener(OnButtonNaechstesSzenarioPressed);

        // Button: Szenario nachladen im großen Format
        GameObject instButtonNachladen = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonNachladen").gameObject;
        myButtonNachladen = instButtonNachladen.GetComponent<Button>();
        myButtonNachladen.onClick.AddListener(OnButtonNachladenPressed);

        // Button: Sicht verbessern
        GameObject instButtonSichtPlus = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ButtonSichtPlus").gameObject;
        myButtonSichtPlus = instButtonSichtPlus.GetComponent<Button>();
        myButtonSichtPlus.onClick.AddListener(OnButtonSichtPlusPressed);

        // Toggle: Intern schnellere Zeit
        GameObject instToggleTime = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/ToggleTime").gameObject;
        myToggleTime = instToggleTime.GetComponent<Toggle>();
        myToggleTime.onValueChanged.AddListener(OnToggleTimeChanged);

        // Gruppe Zeit
        myGruppeZeit = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit").gameObject;
        // The time group starts visible only if the toggle is already on; later changes go through
        // OnToggleTimeChanged.
        myGruppeZeit.SetActive(myToggleTime.isOn);

        // Button: Intern schnellere Zeit erhöhen
        GameObject instButtonPlus = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonPlus").gameObject;
        myButtonPlus = instButtonPlus.GetComponent<Button>();
        myButtonPlus.onClick.AddListener(OnButtonPlusPressed);

        // Button: Intern schnellere Zeit erniedrigen
        GameObject instButtonMinus = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeZeit/ButtonMinus").gameObject;
        myButtonMinus = instButtonMinus.GetComponent<Button>();
        myButtonMinus.onClick.AddListener(OnButtonMinusPressed);

        // Text: Interner Zeitfaktor
        myTextZeit = myGruppeZeit.transform.Find("InputField/Placeholder").GetComponent<Text>();
       
        // Button: Lampe1
        GameObject instButtonLampe1 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeLampe1/ButtonLampe").gameObject;
        myButtonLampe1 = instButtonLampe1.GetComponent<Button>();
        myButtonLampe1.onClick.AddListener(OnButtonLampe1Pressed);
        // Text: Lampe 1
        myTextLampe1 = instButtonLampe1.transform.Find("Text").GetComponent<Text>();
        myTextLampe1.text = "aus";
        // Slider: Bewegung Lampe1
        GameObject instSliderLampe1 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeLampe1/Slider").gameObject;
        mySliderLampe1 = instSliderLampe1.GetComponent<Slider>();
        // The slider starts at the lamp's current offset: a lamp at x 5.5 on a plate centred at 4
        // with maxVerschiebung 3 gives 0.5. The value is set before the listener is added, so this
        // does not move the lamp.
        mySliderLampe1.value = (myLampe1.transform.position.x - posXMitte) / maxVerschiebung;
        // The lambda ignores its argument and reads the slider's value, which is the same number
        // the event delivers.
        mySliderLampe1.onValueChanged.AddListener((float a) => { OnValueLampe1Changed(mySliderLampe1.value); });

        // Button: Lampe2
        GameObject instButtonLampe2 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeLampe2/ButtonLampe").gameObject;
        myButtonLampe2 = instButtonLampe2.GetComponent<Button>();
        myButtonLampe2.onClick.AddListener(OnButtonLampe2Pressed);
        // Text: Lampe 2
        myTextLampe2 = instButtonLampe2.transform.Find("Text").GetComponent<Text>();
        myTextLampe2.text = "aus";
        // Slider: Bewegung Lampe2
        GameObject instSliderLampe2 = myEmptySzenario.MenueSzenario.transform.Find("VerschiebbarerBereich/MenueGross/GruppeLampe2/Slider").gameObject;
        mySliderLampe2 = instSliderLampe2.GetComponent<Slider>();
        mySliderLampe2.value = (myLampe2.transform.position.x - posXMitte) / maxVerschiebung;
        mySliderLampe2.onValueChanged.AddListener((float a) => { OnValueLampe2Changed(mySliderLampe2.value); });

        // Methode für erstes automatisches Aufklären von Level kommt hierher                
        OnButtonSichtPlusPressed();

    }

    // Löschen des Menüs
    public void MenueBeleuchtung1Loeschen()
    {
        // Each control field is used without a null check, so this expects the menu to be hooked.
        // The fields are nulled afterwards, and ResetSicht relies on that for myButtonSichtPlus.
        myEmptySzenario.MenueSzenarioLoeschen();

        myButtonNaechstesSzenario.onClick.RemoveAllListeners();
        myButtonNaechstesSzenario = null;
        myButtonNachladen.onClick.RemoveAllListeners();
        myButtonNachladen = null;
        myButtonSichtPlus.onClick.RemoveAllListeners();
        myButtonSichtPlus = null;
        myToggleTime.onValueChanged.RemoveAllListeners();
        myToggleTime = null;
        myButtonPlus.onClick.RemoveAllListeners();
        myButtonPlus = null;
        myButtonMinus.onClick.RemoveAllListeners();
        myButtonMinus = null;
        myButtonLampe1.onClick.RemoveAllListeners();
        myButtonLampe1 = null;
        mySliderLampe1.onValueChanged.RemoveAllListeners();
        mySliderLampe1 = null;
        myButtonLampe2.onClick.RemoveAllListeners();
        myButtonLampe2 = null;
        mySliderLampe2.onValueChanged.RemoveAllListeners();
        mySliderLampe2 = null;
    }

    private void OnButtonEinfrierenPressed()
    {
    }

    private void OnButtonNaechstesSzenarioPressed()
    {
    }
    private void OnButtonNachladenPressed()
    {
    }

    private void OnButtonSichtPlusPressed()
    {        
        // Update der Framerate-Beobachtung für einige Sekunden einstellen
        myFlusssteuerung.bFrameRateSupervision = false;
        // Clipping weitestmöglich erhöhen 
        myInaktivScript.getCam().farClipPlane = 100000f;
        // Rendering-Qualität erhöhen 
        QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        // names.Length - 1 is the last configured quality level. The button stays disabled until
        // ResetSicht re-enables it, so further presses cannot start overlapping coroutines.
        // ResetSicht restores only the button and the supervision flag, not the clip plane or the
        // quality level.
        myButtonSichtPlus.interactable = false;
        StartCoroutine(ResetSicht());
    }
    /// <summary>
    /// WaitForSeconds counts scaled time, so a raised Time.timeScale shortens the real wait: at
    /// factor 2 it ends after 10 real seconds.
    /// </summary>
    IEnumerator ResetSicht()
    {
        // Für voreingestellte Sekunden: Reset-Coroutine
        yield return new WaitForSeconds(20f);
        // If the menu was deleted before the 20 seconds end, this button is null and is skipped.
        if (myButtonSichtPlus != null) myButtonSichtPlus.interactable = true;
        // Update der Framerate-Beobachtung einstellen
        myFlusssteuerung.bFrameRateSupervision = true;
    }

    private void OnToggleTimeChangedAlt(bool bOn)
    {
        if (bOn)
        {
            Time.timeScale = 5.0f;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }

    private void OnToggleTimeChanged(bool bOn)
    {
        // The toggle only shows or hides the plus/minus group. Time.timeScale keeps whatever value
        // the buttons last set, even while the group is hidden.
        if (bOn)
        {
            myGruppeZeit.SetActive(true);
        }
        else
        {
            myGruppeZeit.SetActive(false);
        }
    }

    private void OnButtonPlusPressed()
    {
        // The bound is checked before stepping, so from 6.5 one press reaches timeMax 7 and
        // further presses do nothing. Steps of 0.5 are exact in float, so the bound is hit
        // exactly.
        if (timeAct<timeMax)
        {
            timeAct += timeIncr;
            myTextZeit.text = timeAct.ToString();
            Time.timeScale = timeAct;
        }
    }
   
    private void OnButtonMinusPressed()
    {
        // From 1, one press gives timeMin 0.5; at 0.5 the check fails and the factor stays.
        if (timeAct>timeMin)
        {
            timeAct -= timeIncr;
            myTextZeit.text = timeAct.ToString();
            Time.timeScale = timeAct;
        }       
    }

    private void OnButtonLampe1Pressed()
    {
        if (!bToggleLampe1)
        {
            myLampe1.myModus = Lampe.StModus.aus;
            myLampe1.lightOff();
            myTextLampe1.text = "ein";
            bToggleLampe1 = true;
        }
        else
        {
            myLampe1.myModus = Lampe.StModus.an;
            myLampe1.lightOn();
            myTextLampe1.text = "aus";
            bToggleLampe1 = false;
        }
    }

    private void OnValueLampe1Changed(float value)
    {
        if (!isAngelaufen) { return; }
        // Only x changes, and y and z are kept. Value -0.5 with posXMitte 4 and maxVerschiebung 3
        // places the lamp at x 2.5.
        myLampe1.transform.position = new Vector3(posXMitte + value * maxVerschiebung, myLampe1.transform.position.y, myLampe1.transform.position.z);
    }
    /// <summary>
    /// This alternates in the same way as lamp 1, with its own flag and label.
    /// </summary>
    private void OnButtonLampe2Pressed()
    {
        if (!bToggleLampe2)
        {
            myLampe2.myModus = Lampe.StModus.aus;
            myLampe2.lightOff();
            myTextLampe2.text = "ein";
            bToggleLampe2 = true;
        }
        else
        {
            myLampe2.myModus = Lampe.StModus.an;
            myLampe2.lightOn();
            myTextLampe2.text = "aus";
            bToggleLampe2 = false;
        }
    }

    private void OnValueLampe2Changed(float value)
    {
        if (!isAngelaufen) { return; }
        // Both lamps share the plate centre and range, so equal slider values put them at the same
        // x.
        myLampe2.transform.position = new Vector3(posXMitte + value * maxVerschiebung, myLampe2.transform.position.y, myLampe2.transform.position.z);
    }



    // Reset auf Anfangsposition
    public void MyReset()
    {
        // This is called through the EmptySzenario reset delegate. The menu is unhooked first,
        // while the control fields are still set, and only then is this object deactivated.
        MenueBeleuchtung1Loeschen();
        this.gameObject.SetActive(false);
    }
}
