/*
 * Drives a test and error menu in the scene. Start fetches the components on the object named
 * InaktivierbareObjekte and the DalvoZo script of the Stillstandskamera, then MenueEinhaengen
 * finds each button, toggle and text by its child path, attaches the handlers and fills the info
 * panel once from VersionenSpiel. Start must finish those lookups before MenueEinhaengen runs,
 * since it reads myFlusssteuerung and myInaktivScript. The handlers then work on that shared
 * state: closing the menu, blocking or releasing LOD0, switching test functions, clearing
 * PlayerPrefs, opening a separate error report menu, toggling the info group and keeping its
 * content on screen while it scrolls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;
using Comm = System.Collections.Generic;
using XmlN = System.Xml.Linq;
using System.Text;


public class Fehler : MonoBehaviour
{
    private GameObject myInaktiv;
    private Inaktiv myInaktivScript;
    private Batch myBatchScript;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    private Flusssteuerung myFlusssteuerung;
    private Button myButtonAllesLoeschen;
    private Button myButtonDelPrefs;   // Testmenue
    private Button myButtonLOD0sperren;   // Testmenue
    private Button myButtonTest;       // Nur so zum test button
    private Button myButtonInkr;       // Inkrementieren Flugzeuglimit
    private Button myButtonTestfunktionenEinAus;     // Testfunktionen ein / aus
    private Text myButtonTestfunktionenEinAusText; // Text vom Button "Testfunktionen ein / aus" 
    private Button myButtonFehlermeldung;
    private Button myButtonInfo;
    private ScrollRect myVScriptInfo;
    private GameObject myGruppeInfo;
    private GameObject myVBInfo;
    private VersionenSpiel myVersionenSpiel;    // Instanz Script VersionenSpiel (wg. Info im Menü)
    private Text myTextButtonLOD0sperren;
    private Text myWertVersionSzene, myWertPlattform, myWertDatumBereitstellung, myWertVersionUnity, myWertVersionBatchdatei, myWertRigiBew;   // Anzeige Versionen, etc. im Informationsmenü
    private RectTransform myRect2; // RectTransform Hintergrund Infotext (Gruppe Info)
    private Toggle myToggleFrameSuperv; // Checkbox Supervision
    /// <summary>
    /// Tracks whether the info group is shown; it starts false, so the first Info click always
    /// activates the group, whatever its state in the scene.
    /// </summary>
    private bool myToggleInfo;

    void Start()
    {
        myInaktiv = GameObject.Find("InaktivierbareObjekte");   // Instanz InaktivierbareObjekte erstellen
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();    //    Script in der Instanz InaktivierbareObjekte ansprechen
        myBatchScript = myInaktiv.GetComponent<Batch>();    // Batch-Script holen
        // The GameObject of the camera is kept so its DalvoZo script can have bToggleFehler
        // cleared whenever this menu closes.
        myStillstandskamera = myInaktivScript.getCam("Stillstandskamera").gameObject;   // Kamera im Stillstand
        myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        myFlusssteuerung = myInaktiv.GetComponent<Flusssteuerung>();    // Script Flusssteuerung   
        MenueEinhaengen();  // Callbacks für die Buttons einhängen
    }


    private void MenueEinhaengen(){
        myButtonAllesLoeschen = transform.Find("VerschiebbarerBereich/ButtonAllesLoeschen").GetComponent<Button>();   //   Button instanzieren
        myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);   // Hier wurde ein Button gedrueckt und OnButtonAllesLoeschenPressed als Event eingetragen
        myButtonDelPrefs = transform.Find("VerschiebbarerBereich/GruppeTest/ButtonPrefabs").GetComponent<Button>();   //   Button instanzieren
        myButtonDelPrefs.onClick.AddListener(OnButtonDelPrefsPressed);  
        myButtonLOD0sperren = transform.Find("VerschiebbarerBereich/GruppeTest/ButtonLOD0sperren").GetComponent<Button>();   //   Button instanzieren
        myButtonLOD0sperren.onClick.AddListener(OnButtonLOD0sperrenPressed);  
        myButtonTest = transform.Find("VerschiebbarerBereich/GruppeTest/ButtonTest").GetComponent<Button>();
        myButtonTest.onClick.AddListener(OnButtonTestPressed);
        myButtonInkr = transform.Find("VerschiebbarerBereich/GruppeTest/ButtonInkr").GetComponent<Button>();
        myButtonInkr.onClick.AddListener(OnButtonInkrPressed);

        myButtonTestfunktionenEinAus = transform.Find("VerschiebbarerBereich/GruppeTest/ButtonTestfunktionenEinAus").GetComponent<Button>();
        myButtonTestfunktionenEinAus.onClick.AddListener(OnButtonTestfunktionenEinAusPressed);
        myButtonTestfunktionenEinAusText = myButtonTestfunktionenEinAus.transform.Find("Text").GetComponent<Text>();
        myToggleFrameSuperv = transform.Find("VerschiebbarerBereich/GruppeTest/ToggleFrameSuperv").GetComponent<Toggle>();
        myToggleFrameSuperv.onValueChanged.AddListener((bool bWert) => {OnToggleFrameSupervValueChanged();});

        myButtonFehlermeldung = transform.Find("VerschiebbarerBereich/ButtonFehlermeldung").GetComponent<Button>();   //   Button instanzieren
        myButtonFehlermeldung.onClick.AddListener(OnButtonFehlermeldungPressed);    // Hier wurde ein Button gedrueckt und OnButtonFehlermeldungPressed als Event eingetragen
        myButtonInfo = transform.Find("VerschiebbarerBereich/ButtonInfo").GetComponent<Button>();   //   Button instanzieren
        myButtonInfo.onClick.AddListener(OnButtonInfoPressed);  // Hier wurde ein Button gedrueckt und OnButtonInfoPressed als Event eingetragen

        myGruppeInfo = transform.Find("VerschiebbarerBereich/GruppeInfo").gameObject;
        myVScriptInfo = myGruppeInfo.GetComponent<ScrollRect>();    // ScrollRect instanzieren
        myVScriptInfo.onValueChanged.AddListener(OnScrollMenue); // Callback für den Scrollview des Infomenüs

        myVBInfo = myGruppeInfo.transform.Find("VerschiebbarerBereich").gameObject; // GameObject für den verschiebbaren Bereich des Infomenüs
        myVersionenSpiel = GameObject.Find("Versionen").GetComponent<VersionenSpiel>(); // instanzieren des Versionenscripts
        myWertVersionSzene = myVBInfo.transform.Find("WertVersionSzene").GetComponent<Text>();  // Versionsnummer Spiel anzeigen
        // The version values are turned into text once here and are not refreshed while the menu
        // stays open.
        myWertVersionSzene.text = myVersionenSpiel.VersionScene.ToString();
        myWertPlattform = myVBInfo.transform.Find("WertPlattform").GetComponent<Text>();  // Plattform anzeigen
        myWertPlattform.text = myVersionenSpiel.Platform.ToString();
        myWertDatumBereitstellung = myVBInfo.transform.Find("WertDatumBereitstellung").GetComponent<Text>();  // Datum Bereitstellung anzeigen
        myWertDatumBereitstellung.text = myVersionenSpiel.DatumBuild.ToString();
        myWertVersionUnity = myVBInfo.transform.Find("WertVersionUnity").GetComponent<Text>();  // Version Unity anzeigen
        myWertVersionUnity.text = myVersionenSpiel.VersionUnity.ToString();
        myWertVersionBatchdatei = myVBInfo.transform.Find("WertVersionBatchdatei").GetComponent<Text>();  // Version Batchdatei anzeigen
        myWertVersionBatchdatei.text = myVersionenSpiel.VersionBatchdatei.ToString();

        // The current limit is written into the input field's placeholder, so it shows while the
        // field is empty; OnButtonInkrPressed rewrites it after each increment.
        myWertRigiBew = transform.Find("VerschiebbarerBereich/GruppeTest/InputFieldCounterMax/Placeholder").GetComponent<Text>();
        myWertRigiBew.text = myFlusssteuerung.counterNewRigidMax.ToString();

        Transform myRect; // RectTransform Hintergrund für Infotext (Gruppe Info) holen
        myRect = myVBInfo.transform.Find("Rahmen");
        myRect2 = myRect.GetComponent<RectTransform>();

        myTextButtonLOD0sperren = myButtonLOD0sperren.transform.Find("Text").GetComponent<Text>();
        // The starting label mirrors the current LOD0 state because OnButtonLOD0sperrenPressed
        // reads the label text as its state; the strings set here must match the ones compared
        // there exactly.
        if (!myInaktivScript.GetLOD0sperren()) {
            myTextButtonLOD0sperren.text = "LOD0sperren";
        }
        else
        {
           myTextButtonLOD0sperren.text = "LOD0freig.";
        }
    }

    /// <summary>
    /// Copies the toggle's isOn into bFrameRateSupervision; if myFlusssteuerung is not assigned,
    /// nothing changes.
    /// </summary>
    private void OnToggleFrameSupervValueChanged()  // The toggle has changed state
    {
        if (myFlusssteuerung == null) { return; }
        if (myToggleFrameSuperv.isOn)
        {
            myFlusssteuerung.bFrameRateSupervision = true;
        }
        else
        {
            myFlusssteuerung.bFrameRateSupervision = false;
        }
    }



 // Callback aller Buttons in diesem Menü löschen
    private void MenueLoeschen(){
        // The null field marks listeners as already removed, so a second call returns at once.
        if (myButtonAllesLoeschen == null) {return;}
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonAllesLoeschen = null;
        myButtonDelPrefs.onClick.RemoveAllListeners();
        myButtonTest.onClick.RemoveAllListeners();
        myButtonTestfunktionenEinAus.onClick.RemoveAllListeners();
        myButtonFehlermeldung.onClick.RemoveAllListeners();
        myButtonInfo.onClick.RemoveAllListeners();
        myVScriptInfo.onValueChanged.RemoveAllListeners();
    }

/// <summary>
/// Clears bToggleFehler on the camera script and only deactivates the menu; the object and its
/// listeners stay, and Unity does not run Start again when it is reactivated.
/// </summary>
private void OnButtonAllesLoeschenPressed()  // Menü schliessen
    {
       myStillstandskameraScript.bToggleFehler = false;
       gameObject.SetActive(false);
    }
   
   /// <summary>
   /// The stored VersionSzene is read before DeleteAll and written back after it; swapping the
   /// order would lose that entry.
   /// </summary>
   private void OnButtonDelPrefsPressed()  // Test: Preferences löschen (VersionSzene bleibt erhalten)
    {
       string myVersionSzene = PlayerPrefs.GetString("VersionSzene");
       PlayerPrefs.DeleteAll();
       PlayerPrefs.SetString("VersionSzene", myVersionSzene);
    }

    private void OnButtonLOD0sperrenPressed()  // LOD0 sperren bzw. freigeben
     {
        // The label acts as the state flag: "LOD0sperren" means LOD0 is free now, so the click
        // blocks it and the label becomes "LOD0freig.", and any other text releases it and
        // restores "LOD0sperren".
        if (myTextButtonLOD0sperren.text == "LOD0sperren")
        {
          myInaktivScript.SetLOD0sperren();
          myTextButtonLOD0sperren.text = "LOD0freig.";
        }
        else 
        {
           myInaktivScript.ResetLOD0sperren();
           myTextButtonLOD0sperren.text = "LOD0sperren";
        }
     }
   private void OnButtonTestPressed()  // Button Test gedrückt
    {
        myInaktivScript.MessageBoxScroll("Warum hast Du auf diesen Knopf gedrückt?\nBist Du überhaupt ein Tester?\nDreh Dich mal um, da steht schon das Monster (wenn Du kein Tester bist)");
    }

   /// <summary>
   /// toggleTestfunktionen returns the new state, and the label names the action of the next click:
   /// true shows "Testfunktionen aus", false shows "Testfunktionen ein".
   /// </summary>
   private void OnButtonTestfunktionenEinAusPressed()  // Button Testfunktionen ein / aus gedrückt
    {
        bool bTestfunktionen = myInaktivScript.toggleTestfunktionen();

        if (bTestfunktionen == true)
        {
        myButtonTestfunktionenEinAusText.text = "Testfunktionen aus";

        }
        else
        {
            myButtonTestfunktionenEinAusText.text = "Testfunktionen ein";
        }
    }


    /// <summary>
    /// Closes this menu just as the close button does, then instantiates a new copy of the object
    /// returned for "MenueFehlermeldung" and activates it; this menu is only deactivated, not
    /// destroyed.
    /// </summary>
    private void OnButtonFehlermeldungPressed()  // Button Fehlermeldung gedrückt
    {
        myStillstandskameraScript.bToggleFehler = false;   // alle ToggleFehler löschen
        gameObject.SetActive(false);    // MenueFehler abschalten
        GameObject MenueFehlermeldung2;
        MenueFehlermeldung2 =
        Instantiate(myInaktivScript.GetObject("MenueFehlermeldung")); // Fehlermeldungsmenü anmelden
        MenueFehlermeldung2.SetActive(true);
    }
  /// <summary>
  /// Flips myToggleInfo and sets the group's active state to match, so repeated clicks alternate
  /// show and hide.
  /// </summary>
  private void OnButtonInfoPressed()  // Button Info gedrückt
    {
        if (myToggleInfo == false)
        {
          myToggleInfo = true;
          myGruppeInfo.SetActive(true);
        }
        else
        {
           myToggleInfo = false;
           myGruppeInfo.SetActive(false);
        }
    }

/// <summary>
/// Keeps the info content on screen by clamping its world position after each scroll, with a 20
/// unit margin and the size and anchored offset of "Rahmen"; the scroll value itself is ignored.
/// For example, with anchoredPosition (100, 50), rect 400 by 300 and a 1920 by 1080 screen, x is
/// held between 20 - 100 = -80 and 1920 - 20 + 400 - 100 = 2200, and y between 20 - 300 - 50 = -330
/// and 1080 - 20 - 50 = 1010. Each check changes only its own axis and keeps z.
/// </summary>
private void OnScrollMenue(Vector2 myValue){    // Callback für das Scrollen im Infomenü
   if (myVBInfo.transform.position.x < 20 - myRect2.anchoredPosition.x) 
   {
       myVBInfo.transform.position = new Vector3(20 - myRect2.anchoredPosition.x, myVBInfo.transform.position.y, myVBInfo.transform.position.z);
   }
   if (myVBInfo.transform.position.x > ((Screen.width) - 20 + myRect2.rect.width - myRect2.anchoredPosition.x)) 
   {
       myVBInfo.transform.position = new Vector3((Screen.width) - 20 + myRect2.rect.width - myRect2.anchoredPosition.x, myVBInfo.transform.position.y, myVBInfo.transform.position.z);
   }
   if (myVBInfo.transform.position.y < 20 - myRect2.rect.height - myRect2.anchoredPosition.y) 
   {
       myVBInfo.transform.position = new Vector3(myVBInfo.transform.position.x, 20 - myRect2.rect.height - myRect2.anchoredPosition.y, myVBInfo.transform.position.z);
   }
   if (myVBInfo.transform.position.y > (Screen.height) - 20 - myRect2.anchoredPosition.y) 
   {
       myVBInfo.transform.position = new Vector3(myVBInfo.transform.position.x, (Screen.height) - 20 - myRect2.anchoredPosition.y, myVBInfo.transform.position.z);
   }
 }

 /// <summary>
 /// After InkrMyCounterMax, counterNewRigidMax is read back so the placeholder shows the value
 /// Flusssteuerung actually holds.
 /// </summary>
 private void OnButtonInkrPressed()  // Button Inkrementieren gedrückt
    {
       myFlusssteuerung.InkrMyCounterMax();
       myWertRigiBew.text = myFlusssteuerung.counterNewRigidMax.ToString();
    }

}
