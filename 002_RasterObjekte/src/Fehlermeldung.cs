using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;
using Comm = System.Collections.Generic;
using XmlN = System.Xml.Linq;
using System.Text;
using System.Globalization;

/// <summary>
/// Bug-report form. It loads the next report number from the web server, collects text and class,
/// and writes the report XML, the batch file and the raised number back to the server.
/// </summary>
public class Fehlermeldung : MonoBehaviour
{

	/// <summary>
	/// Skeleton of the report XML; Start and OnButtonFertigPressed add children to Header and Body
	/// by these element names.
	/// </summary>
	private string header =  // Kopfzeile der Fehlerdatei
   "<Fehler>" +
      "<Header>" +
        "<Kopfzeile>Fehlermeldung CUSpiel</Kopfzeile>" +
      "</Header>" +
      "<Body>" +
      "</Body>" +
   "</Fehler>";

    private Inaktiv myInaktivScript;
    private Batch myBatchScript;
    private GameObject myVersionenG;
    private VersionenSpiel myVersionen;
    private Autopilot myAutopilot;
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    XmlN.XDocument xdoc;
    /// <summary>
    /// The server stores the number as raw bytes (see StartWeiter and FertigWeiter).
    /// </summary>
    private string nameDateiHoechsteFehlernummer = "./Fehler/Fehlernummer.unity"; // Name der Datei mit der hoechsten Fehlernummer auf dem Webserver
    private long iFehlerNummer;
    [Serializable]
        public class AktFehlernummer {
            public long iFehlernummer;
        };
    private Text myFehlerText;
    private Text myFehlerKlasse;
    private Text myTextFehlernummer;
    private Button myButtonAllesLoeschen;
    private Button myButtonFertig;
    private Scrollbar myScrollbarVertical;
    private string myDirName;

    void Start ()
    {
        // Sets the culture for the whole thread so numbers and dates written into the report use
        // the invariant format.
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture; // Komma oder Punkt in den Fließkommazahlen exportieren

        myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        myBatchScript = myInaktivScript.gameObject.GetComponent<Batch>();    // Batch-Script holen
        myVersionenG = GameObject.Find("Versionen");
        myVersionen = myVersionenG.GetComponent<VersionenSpiel>();
        myAutopilot = GameObject.Find("Oberflieger").GetComponent<Autopilot>();   // Autopilot holen, um die Tasten während der Fehlermeldung zu sperren
        myInactive = GameObject.Find("InaktivierbareObjekte");    // Instanz InaktivierbareObjekte erstellen
        myInactiveScript = myInactive.GetComponent<Inaktiv>();    //    Script in der Instanz InaktivierbareObjekte ansprechen
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");    // Script Stillstandskamera in der Instanz InactiveObjekte ansprechen
        if (myStillstandskamera != null)
        {
          myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        }

        // Input stays blocked until FertigWeiter or OnButtonAllesLoeschenPressed unlocks it again.
        BedienungSpielSperren();    // Bedienung des restlichen Spiels während der Fehlermeldung sperren

        xdoc = new XmlN.XDocument();
        xdoc = XmlN.XDocument.Parse(header);    // xdoc mit dem Header der Fehlerdatei belegen
        xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("VersionBatchdatei", myVersionen.VersionBatchdatei));
        xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("VersionUnity", myVersionen.VersionUnity));
        xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("VersionSzene", myVersionen.VersionScene));
        xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("Plattform", myVersionen.Platform));
        xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("DatumBuild", myVersionen.DatumBuild));

        // The load runs as a coroutine; the buttons are wired only in StartWeiter, so the form
        // cannot be submitted before a number exists.
        StartCoroutine(myBatchScript.WebDateiLadenBin(nameDateiHoechsteFehlernummer, StartWeiter));
              
                   
	}

    /// <summary>
    /// Takes either a bare 8-byte Int64 or a longer buffer ending in 0x0B whose value sits in the 8
    /// bytes in front of that end byte. Any other content or an exception gives number 1.
    /// </summary>
    public void StartWeiter(Byte[] myBytes) {
    try
    {
      AktFehlernummer ttt = new AktFehlernummer();
      if (myBytes.Length == 8)
      {
        ttt.iFehlernummer = BitConverter.ToInt64(myBytes, 0);
      }
      else if (myBytes.Length > 9 && myBytes[myBytes.Length - 1] == 0x0B)
      {
        // For a 20-byte buffer the value is read from offset 11, bytes 11 to 18.
        ttt.iFehlernummer = BitConverter.ToInt64(myBytes, myBytes.Length - 9); // bisheriges Dateiformat: Wert steht vor dem Endezeichen
      }
      else
      {
        ttt.iFehlernummer = 1;
      }
      iFehlerNummer = ttt.iFehlernummer;
    }
    catch
    {
      iFehlerNummer = 1;
    }
		  myFehlerText = transform.Find("VerschiebbarerBereich/Scroll View/Viewport/InputField/Text").GetComponent<Text>();
      myFehlerKlasse = transform.Find("VerschiebbarerBereich/GruppeFehlerklasse/Dropdown/Label").GetComponent<Text>();
      myTextFehlernummer = transform.Find("VerschiebbarerBereich/GruppeFehlernummer/TextFehlernummerAusgabe").GetComponent<Text>();
      myTextFehlernummer.text = iFehlerNummer.ToString();
      myButtonAllesLoeschen = transform.Find("VerschiebbarerBereich/ButtonAllesLoeschen").GetComponent<Button>();   //   Button instanzieren
      myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);   // Hier wurde ein Button gedrueckt und OnButtonAllesLoeschenPressed als Event eingetragen
      myButtonFertig = transform.Find("VerschiebbarerBereich/ButtonFertig").GetComponent<Button>();   //   Button instanzieren
      myButtonFertig.onClick.AddListener(OnButtonFertigPressed);  // Hier wurde ein Button gedrueckt und OnButtonFertigPressed als Event eingetragen
      myScrollbarVertical = transform.Find("VerschiebbarerBereich/Scroll View/Scrollbar Vertical").GetComponent<Scrollbar>();
      // A value of 1 puts the vertical scrollbar at the top of the text.
      myScrollbarVertical.value = 1.0f;

    }

    private void CallbacksLoeschen() {  // Callbacks entfernen
        if (myButtonAllesLoeschen == null) {return;}
        myButtonAllesLoeschen.onClick.RemoveAllListeners();
        myButtonAllesLoeschen = null;
        myButtonFertig.onClick.RemoveAllListeners();
    }


    private void OnButtonFertigPressed()    // Anlegen der Fehlermeldung durch den Spieler
    { 
     DateTime currentDate = System.DateTime.Now;  // so brauche ich das Datum nicht explizit in der Batch zu übergeben

     // An empty report is refused and the form stays open.
     if (myFehlerText.text.Length == 0) {
      myInaktivScript.MessageBox ("Bitte erst Fehlertext eintragen");
      return;
     }
     // Date and number are added only on submit, so a refused submit leaves the XML unchanged.
     xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("Created", currentDate.ToString()));  // aktuelles Datum
     xdoc.Element ("Fehler").Element("Body").Add ( new XmlN.XElement ("TextFehlermeldung", myFehlerText.text));    // Fehlertext
     xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("FehlerNummer", iFehlerNummer.ToString())); // Fehlernummer
     xdoc.Element ("Fehler").Element("Header").Add ( new XmlN.XElement ("FehlerKlasse", myFehlerKlasse.text));   // Fehlerklasse

	  // Each report gets its own folder named after its number.
	  myDirName = "./Fehler/Neu/Fehler" + iFehlerNummer.ToString();

		StartCoroutine(myBatchScript.WebCreateDir(myDirName, FertigWeiter));
	}

	byte[] StringToByteArray(string str)
    {
        return Encoding.UTF8.GetBytes(str);
    }

    		
    
	/// <summary>
	/// The report directory is created first; the files are written only if that worked. The form
	/// closes and input is released in either case.
	/// </summary>
	public void FertigWeiter(bool myRet) {
		if (!myRet) {
           myInaktivScript.MessageBox ("Anlegen Fehlerdirectory schief gegangen");
		}
		else
		{
       StartCoroutine(myBatchScript.WebDateiSchreiben(myDirName+"/Fehler"+iFehlerNummer.ToString()+".xml",xdoc.ToString()));	// Fehlerdatei auf den Webserver schreiben

       myBatchScript.BatchFehlerdateiSpeichern(myDirName+"/Batchdatei"+iFehlerNummer.ToString()+".xml");   // Batchdatei auf den Webserver schreiben

       // Neue Fehlernummer auf dem Webserver abspeichern
       AktFehlernummer akt = new AktFehlernummer();
       // The next number is stored after the report writes are started, not after they finish; two
       // forms sharing the same loaded number would write to the same folder.
       akt.iFehlernummer = iFehlerNummer + 1;
       // Written as a bare 8-byte value in the platform byte order, which matches the first case
       // in StartWeiter.
       byte [] buffer1 = BitConverter.GetBytes(akt.iFehlernummer);
       StartCoroutine(myBatchScript.WebDateiSchreibenBin(nameDateiHoechsteFehlernummer,buffer1));
		}

       CallbacksLoeschen(); // Callbacks löschen
       BedienungSpielFreigeben();  // Bedienung des Spiels während der Fehlermeldung freigeben
       Destroy(this.gameObject); // Fehlermeldung schließen
    }
    

    public void OnButtonAllesLoeschenPressed()  // Fenster für die Fehlermeldung wieder schließen
    {
      CallbacksLoeschen(); // Callbacks löschen
      BedienungSpielFreigeben();   // Bedienung des Spiels während der Fehlermeldung freigeben
      Destroy(this.gameObject); // Fehlermeldung schließen
    }


    // Bedienung des Spiels zum Anlegen der Fehlermeldung für den Spieler sperren
    private void BedienungSpielSperren() {
        myAutopilot.TastenSperren(true);
	}


    // Bedienung des restlichen Spiels nach dem Anlegen der Fehlermeldung wieder freigeben
    private void BedienungSpielFreigeben() {
        myAutopilot.TastenSperren(false);
    }

}
