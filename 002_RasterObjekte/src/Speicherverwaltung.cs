/*
 * Wires the save-management menu held by Inaktiv. Start resolves Inaktiv and hooks the menu's
 * buttons and player input field to the handlers here. The save, load-new, load-group and abort
 * buttons each unhook the listeners, deactivate the menu and clear the menu reference.
 * SpeicherverwaltungAktivieren hooks the menu again when that reference is null and then activates
 * it by name, so closing and reopening the menu goes through Aushaengen and then Einhaengen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speicherverwaltung : MonoBehaviour
{
    private GameObject myInaktiv;
    private Inaktiv myInaktivScript;
    private GameObject myMenueSpeicherverwaltung;
    private Button myButtonAnlageNeu;
    private InputField myIFSpieler;
    private Button  myButtonSpeichern;
    private Button  myButtonLadenNeu;
    private Button  myButtonLadenGruppe;
    private Button  myButtonAbbruch;

    public void Start()
    {
        // Übergeordnete Felder
        myInaktiv = GameObject.Find("InaktivierbareObjekte");
        myInaktivScript = myInaktiv.GetComponent<Inaktiv>();

        // Einhängen Menü
        MenueSpeicherverwaltungEinhaengen();

    }
    
    public void SpeicherverwaltungAktivieren()
    {
        // The reference is null only after MenueSpeicherverwaltungAushaengen. Hooking only in that
        // case keeps a menu that is still hooked from gaining a second set of listeners.
        if (myMenueSpeicherverwaltung == null)
        {
            MenueSpeicherverwaltungEinhaengen();
        }
        // Activation uses the same name that MenueSpeicherverwaltungEinhaengen uses to fetch the
        // menu and MenueSpeicherverwaltungAushaengen uses to deactivate it in Inaktiv.
        myInaktivScript.activate("MenueSpeicherverwaltung");
    }

    public void MenueSpeicherverwaltungEinhaengen()
    {
        // The menu object is taken from Inaktiv by name. Every control below is found by path
        // under VerschiebbarerBereich and must exist there, or the gameObject access fails.
        myMenueSpeicherverwaltung = myInaktivScript.GetObject("MenueSpeicherverwaltung");
        // Button Anlage Neu
        GameObject instButtonAnlageNeu = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/ButtonAnlageNeu").gameObject;
        myButtonAnlageNeu = instButtonAnlageNeu.GetComponent<Button>();
        myButtonAnlageNeu.onClick.AddListener(OnButtonAnlageNeuPressed);
        // InputField Spieler
        GameObject instIFSpieler = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/GruppeEingabeSpieler/InputField").gameObject;
        myIFSpieler = instIFSpieler.GetComponent<InputField>();
        myIFSpieler.onValueChanged.AddListener(OnValueSpielerChanged);
        myIFSpieler.onEndEdit.AddListener(OnSpielerEndEdit);
        myIFSpieler.text = myIFSpieler.ToString();
        // Button Speichern
        GameObject instButtonSpeichern = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/ButtonSpeichern").gameObject;
        myButtonSpeichern = instButtonSpeichern.GetComponent<Button>();
        myButtonSpeichern.onClick.AddListener(OnButtonSpeichernPressed);
        // Button Laden mit neuem Spiel
        GameObject instButtonLadenNeu = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/ButtonLadenNeu").gameObject;
        myButtonLadenNeu = instButtonLadenNeu.GetComponent<Button>();
        myButtonLadenNeu.onClick.AddListener(OnButtonLadenNeuPressed);
        // Button Laden mit Gruppe
        GameObject instButtonLadenGruppe = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/ButtonLadenGruppe").gameObject;
        myButtonLadenGruppe = instButtonLadenGruppe.GetComponent<Button>();
        myButtonLadenGruppe.onClick.AddListener(OnButtonLadenGruppePressed);
        // Button Abbruch
        GameObject instButtonAbbruch = myMenueSpeicherverwaltung.transform.Find("VerschiebbarerBereich/ButtonAbbruch").gameObject;
        myButtonAbbruch = instButtonAbbruch.GetComponent<Button>();
        myButtonAbbruch.onClick.AddListener(OnButtonAbbruchPressed);
    }

    /// <summary>
    /// Every button and the input field lose their listeners here, so hooking the menu in again
    /// starts without old handlers.
    /// </summary>
    public void MenueSpeicherverwaltungAushaengen()
    {
        myButtonLadenGruppe.onClick.RemoveAllListeners();
        myButtonLadenGruppe = null;
        myButtonSpeichern.onClick.RemoveAllListeners();
        myButtonSpeichern = null;
        myButtonLadenNeu.onClick.RemoveAllListeners();
        myButtonLadenNeu = null;
        myButtonAnlageNeu.onClick.RemoveAllListeners();
        myButtonAbbruch.onClick.RemoveAllListeners();
        myIFSpieler.onValueChanged.RemoveAllListeners();
        myIFSpieler.onEndEdit.RemoveAllListeners();
        // Deactivation and clearing the reference come last, after the listeners are gone. The
        // null reference is what makes SpeicherverwaltungAktivieren hook the menu again.
        myInaktivScript.deActivate("MenueSpeicherverwaltung");
        myMenueSpeicherverwaltung = null;
    }

    public void OnButtonAnlageNeuPressed()
    {

    }
    
    public void OnValueSpielerChanged(string myString)
    {
        
    }

    public void OnSpielerEndEdit(string myString)
    {

    }

    public void OnButtonSpeichernPressed()
    {
        // Saving, both load buttons and abort all end by closing the menu in the same way.
        MenueSpeicherverwaltungAushaengen();
    }
    
    public void OnButtonLadenNeuPressed()
    {
        MenueSpeicherverwaltungAushaengen();
    }
    public void OnButtonLadenGruppePressed()
    {
        MenueSpeicherverwaltungAushaengen();
    }

    public void OnButtonAbbruchPressed()
    {
        MenueSpeicherverwaltungAushaengen();
    }
}
