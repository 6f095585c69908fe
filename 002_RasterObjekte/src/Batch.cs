/*
 * Sets up the batch recorder for a scene and keeps its two XML batch documents in the slots
 * xdoc[iWP] and xdoc[iRP]. Start waits for a scenario selection callback and, only when no
 * scenario is selected, startWeiter2 picks one of three starts. On a restart it restores both
 * documents from preferences or files; on a load it reads a named file, from the web or from disk,
 * and hands it to initDateien. Otherwise it creates two fresh documents with version headers. Each
 * ID and Level1 maximum found while reading is kept per slot in iD and iNumStep. Update runs
 * queued loader and tester callbacks one per queue per frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Xml.Linq;
using RasterObjekte;


[System.Serializable]
public partial class Batch : MonoBehaviour
{
    private XElement xEle;
    private XElement xEleEtage;
    private XElement xEleEtageAlt;

    /// <summary>
    /// xBasis is the Body element of the write slot's document; xBasisR and xBasisX both point to
    /// the Body of the read slot's document after each load path.
    /// </summary>
    private XElement xBasis;
    private XElement xBasisR;
    private XElement xBasisR2;
    private XElement xBasisX;
    private XElement xBasisN;

    private GameObject myMenueBatch;

    private Button myButtonAnzeigen;
    private Button myButtonSchreiben;
    private Button myButtonReset;
    private Button myButtonStepForward;
    private Button myButtonStepOver;
    private Button myButtonStepBack;
    private Button myButtonFertig;
    private Text myTextNextStep;
    private string indentString;
    private Inaktiv myInaktivScript;
    private iDscript myIdScript;
    private int iDalt;
    private int iDchanAlt;
    private int iDchanNeu;
    private int cW;
    private int iDaltStep;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    private GameObject instObj;

    /// <summary>
    /// These flags are static, so they are shared by every Batch instance and keep their values
    /// when a scene reloads within the same running application.
    /// </summary>
    private static bool bStepRunning;
    private static bool bSubStepRunning;
    private static bool bProcessSubStepRunning;
    private bool bSperreBatchMenue;
    private bool bLadeDatei;
    private bool bResetLaeuft;
    private Szenarios mySzenarios;
    private Autopilot myAutopilot;
    private bool bNachladenLaeuft;
    private GameObject myVersionenG;
    private VersionenSpiel myVersionen;

    private int iNachladezyklus;
    private int iNachladezyklusAct;
    private XElement xEleEtageOri;
    private XElement xEleEtageOriAlt;
    private int myBas2;
    private int myBasisTAlt;
    private int myBasisAlt;
    private int myIDact;
    private GameObject myAllgemein;
    private Allgemein myAllgemeinScript;
    private int idAllgemein;
    private bool bCopyMalen;
    private int IdOriMalen;

    private int iDgefunden;
    private GameObject gameGefunden;
    private int iNext;
    private int iDchanged;
    private int iDaltS;
    private int iDaltN;
    private int iMax;
    private int iDret;
    public List<myStepList> myStepListAct;
    private bool bOnButtonStepForwardPressedWeiterRunning;
    private Wand myWand;
    private Etage myEtage;
    private RasterObjekte.Bauplatte myBauplatte;
    private bool bAntwortSperre;
    private IEnumerable<XElement> query;
    private bool bButtonStepForwardPressed;
    private int posDiffMerk;
    private bool bDebugUeberspringen;
    private float sleepTime;
    private bool bAbbruchVonUnten;
    private XElement xBasisRsave;
    private bool bChan;
    private XElement xBasisRSave;
    private XElement xBasisY;
    private IEnumerable<XElement> querxy;
    private int iLaufend;
    private XElement myFirstSubStep;
    private XElement myLastSubStep;
    private int myLastID;
    /// <summary>
    /// Like the loader and tester queues below, this list is drained by Update, one entry per
    /// frame.
    /// </summary>
    public List<TestenCallbackData> myCreateDirCallbackList;
    private DateTime myTime2;
    private int i;
    private int ix;
    private bool bDurchlaufBegonnen;
    private bool bKopRunning;
    private XElement myTempEle;
    private XElement xCopy;
    private int numDes;
    public int iDCopy;
    private int iDcopAlt;
    private bool bAbbruchDebug;
    private int iDcopAltStep;
    private bool bDebug;
    private List<myChList> myChangeList;
    private bool bBatchCopy;
    private bool bBeaTief;
    private GameObject myBauplatte1;
    private GameObject myBauplatte1InstTemp;
    private GameObject myTerrain;
    private GameObject myTerrainInst;
    private bool bIdCopyFehlt;
    private int iDCopyTief;
    private XElement xEleBeaTief;
    private bool bEndOfChange;
    private bool bEndOfChange2;
    private int idChanAct;
    private int IdCopyAct;
    private int i2;
    private bool bBemalt;
    private bool bDebugWeb;
    private BatchRuecksprung myRuecksprungUebergeben;
    public List<myStepList> myStepListActN;
    private int iCount;
    private XElement myEle;
    private myStepList myEleAct;
    public List<myGOSuchen> myGOSuchList;
    public List<Transform> myGONachladenList;
    public List<LadenCallbackData> myLadenCallbackList;
    public List<LadenCallbackData2> myLadenCallbackList2;
    public List<LadenCallbackBinData> myLadenCallbackListBin;
    private bool bTesten;
    public List<TestenCallbackData> myTestenCallbackList;
    public List<TestenCallbackData2> myTestenCallbackList2;
    private bool bLastStepRunning;

    static string myVersionScene; //Vers Szene
    static string myPlatform; //Platform
    static string myDateBuild; //used in Version
    static string myUnityVersion;

    List<int> myNonSchrittListe;
    List<int> myNonSchrittListeAlt;
    private XElement xBasisV;

    // Start is called before the first frame update
    private void Start()
    {
        // Stays true until the restart or fresh-document branch of startWeiter2 clears it; the
        // load branch leaves it as it is.
        bAktiv = true;
        // With the invariant culture, int.Parse and the Created timestamp text behave the same on
        // every device locale.
        System.Globalization.CultureInfo.CurrentCulture =
    System.Globalization.CultureInfo.InvariantCulture;
        bSperreBatchMenue = false;
        bResetLaeuft = false;

        bSubStepRunning = false;
        bProcessSubStepRunning = false;

        // Cleared to false again by initZeiger once initialization has run.
        bAbbruchVonUnten = true;
        idSubChan = new List<int>();

        myVersionenG = GameObject.Find("Versionen");
        myVersionen = myVersionenG.GetComponent<VersionenSpiel>();

        instObj = GameObject.Find("InstObjekte");

        mySzenarios = GameObject.Find("Szenarios").GetComponent<Szenarios>();
        myAutopilot = GameObject.Find("Oberflieger").GetComponent<Autopilot>();
        // startWeiter is handed over as the callback, so the rest of initialization waits until
        // the scenario check reports back.
        StartCoroutine(mySzenarios.SzenarioSelectedWait(startWeiter));

        myGOSuchList = new List<myGOSuchen>();

    }

    // Update is called once per frame
    private void Update()
    {
        // Each queue is first-in-first-out and yields at most one call per frame; a queue that is
        // still null is skipped.
        if (myLadenCallbackList != null && myLadenCallbackList.Count > 0)
        {
            // The entry is removed only after its callback returns, so a callback that throws
            // stays at the head and runs again next frame.
            myLadenCallbackList.ElementAt(0).myCallback(myLadenCallbackList.ElementAt(0).myText);
            myLadenCallbackList.RemoveAt(0);
        }
        if (myLadenCallbackList2!= null && myLadenCallbackList2.Count > 0)
        {
            myLadenCallbackList2.ElementAt(0).myCallback(myLadenCallbackList2.ElementAt(0).myText, myLadenCallbackList2.ElementAt(0).posDiff);
            myLadenCallbackList2.RemoveAt(0);
        }
        if (myTestenCallbackList != null && myTestenCallbackList.Count > 0)
        {
            myTestenCallbackList.ElementAt(0).myCallback(myTestenCallbackList.ElementAt(0).bTesten);
            myTestenCallbackList.RemoveAt(0);
        }
        if (myTestenCallbackList2 != null && myTestenCallbackList2.Count > 0)
        {
            myTestenCallbackList2.ElementAt(0).myCallback(myTestenCallbackList2.ElementAt(0).bTesten, myTestenCallbackList2.ElementAt(0).posDiff);
            myTestenCallbackList2.RemoveAt(0);
        }

        if (myLadenCallbackListBin != null && myLadenCallbackListBin.Count > 0)
        {
            myLadenCallbackListBin.ElementAt(0).myCallback(myLadenCallbackListBin.ElementAt(0).myBytes);
            myLadenCallbackListBin.RemoveAt(0);
        }

        if(myCreateDirCallbackList != null && myCreateDirCallbackList.Count > 0)
        {
            myCreateDirCallbackList.ElementAt(0).myCallback(myCreateDirCallbackList.ElementAt(0).bTesten);
            myCreateDirCallbackList.RemoveAt(0);
        }

    }

    private void startWeiter(bool bIsSelected)
    {
        // When a scenario is selected nothing below runs, including initZeiger.
        if (!bIsSelected)
        {
            startWeiter2();
        }
    }

    private void startWeiter2()
    {
        // Fetched again here because Start's lookup may be stale by the time the scenario callback
        // arrives.
        myVersionen = myVersionenG.GetComponent<VersionenSpiel>();



        // Initialisierung für ein nachgeladenes Batchmenu
        if (PlayerPrefs.GetInt("BatchRestart") == 1)
        {
            // Cleared at once so a later start takes another branch unless the flag is set again.
            PlayerPrefs.SetInt("BatchRestart", 0);
            myBasisTAlt = 0;
            myBas2 = 0;
            iNumStepAct = 0;
            // initZeiger at the end of this method sets this flag false again.
            bStepRunning = true;
            bAbbruchVonUnten = false;

            if (myButtonStepForward != null)
            {
                myButtonStepForward.interactable = true;
                myButtonStepOver.interactable = true;
            }

            bResetLaeuft = true;
            // cW and iWP come back from preferences, so the write slot index matches the one
            // stored before the scene was reloaded.
            cW = PlayerPrefs.GetInt("cW");



            iWP = PlayerPrefs.GetInt("iWP");
            xdoc[iWP] = new XDocument();

            string myTempText = "";
            myTempText = PlayerPrefs.GetString("Batch-Datei");     // Den Dateinamen von der vorherigen Szene wird hieraus wiedergewonnen.
            // An empty stored text falls back to the background batch file: PlatformSwitcher 2
            // reads it from preferences, any other value reads it from disk.
            if (myTempText == "")
            {
                // myInaktivScript is not yet assigned by initZeiger here, so it is looked up first.
                if (myInaktivScript == null)
                {
                    myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
                }
                if (myInaktivScript.PlatformSwitcher() == 2)
                {
                    myTempText = PlayerPrefs.GetString("HintergrundBatchdatei.xml");
                } else
                {
                    myTempText = System.IO.File.ReadAllText("HintergrundBatchdatei.xml");
                }
            }
            // A text that is not valid XML makes Parse throw, and the rest of this branch does not
            // run.
            xdoc[iWP] = XDocument.Parse(myTempText);

            xBasis = xdoc[iWP].Element("Batch").Element("Body");


            // Raises iD[iWP] to the largest ID attribute found; e.g. IDs 4, 12 and 9 with iD at 0
            // give 12.
            IEnumerable<XElement> descendants3 = from el in xBasis.Descendants().Cast<XElement>() select el;
            for (int i = 0; i < descendants3.Count(); i++)
            {
                if (int.Parse(descendants3.ElementAt(i).Attribute("ID").Value) > iD[iWP])
                {
                    iD[iWP] = int.Parse(descendants3.ElementAt(i).Attribute("ID").Value);
                }
                // An element without Level1, or with a value that is not a number, is caught here
                // and only skipped for the step maximum.
                try
                {
                    if (int.Parse(descendants3.ElementAt(i).Attribute("Level1").Value) > iNumStep[iWP])
                    {
                        iNumStep[iWP] = int.Parse(descendants3.ElementAt(i).Attribute("Level1").Value);
                    }
                }
                catch
                {

                }
            }
            // The read slot is always the other slot: iWP 0 gives iRP 1, and iWP 1 gives iRP 0.
            iRP = 0;
            if (iWP == 0)
            {
                iRP = 1;
            }

            xdoc[iRP] = new XDocument();
            string myText2 = "";

            // This branch checks Application.platform for WebGL rather than PlatformSwitcher to
            // pick preferences or disk.
            if (Application.platform == RuntimePlatform.WebGLPlayer)
                {
                myText2 = PlayerPrefs.GetString("AktuelleBatchdatei.xml");
            } else {
                myText2 = System.IO.File.ReadAllText("AktuelleBatchdatei.xml");
            }

            xdoc[iRP] = XDocument.Parse(myText2);

            xBasisR = xdoc[iRP].Element("Batch").Element("Body");

            xBasisX = xBasisR;
            IEnumerable<XElement> descendants2 = from el in xBasisR.Descendants().Cast<XElement>() select el;
            for (int i = 0; i < descendants2.Count(); i++)
            {
                string myTemp = descendants2.ElementAt(i).Attribute("ID").Value;
                if(int.Parse(myTemp) > iD[iRP])
                {
                    iD[iRP] = int.Parse(myTemp);
                }

                XAttribute myTemp2 = null;
                try
                {
                    // Attribute returns null for a missing Level1, which the null check below
                    // skips; here an unparsable value is not caught.
                    myTemp2 = descendants2.ElementAt(i).Attribute("Level1");
                }
                catch
                {
                    myTemp2 = null;
                }

                if (myTemp2 != null && int.Parse(myTemp2.Value) > iNumStep[iRP])
                {
                    iNumStep[iRP] = int.Parse(myTemp2.Value);
                }
            }
            // Runs only after both slots and their Body elements are set.
            SchreibzyklusEintragen();

            // The restart is recorded as a level 1 "Reset" step; the value beginStep returns is
            // passed to naechstenSchrittAnzeigen and endStep.
            iLaufend = beginStep("Reset", 1, "Reset");
            naechstenSchrittAnzeigen("Reset", iLaufend);
            endStep(iLaufend);

            bAktiv = false;
        }
        else if ((PlayerPrefs.GetInt("BatchRestart") == 2) || (bLadeDatei == true))
        {
            PlayerPrefs.SetInt("BatchRestart", 0);
            iNumStepAct = 0;
            myBasisTAlt = 0;
            myBas2 = 0;
            // Unlike the restart branch, stepping starts off here.
            bStepRunning = false;

            cW = PlayerPrefs.GetInt("cW");


            iWP = PlayerPrefs.GetInt("iWP");
            iRP = 0;
            if (iWP == 0)
            {
                iRP = 1;
            }

            // Von Laden aus dem Menu

            bLadeDatei = false;

            // The stored load file name is read before bLadeDatei is cleared, and it is used as a
            // web path or a disk path.
            string myText = PlayerPrefs.GetString("Ladedateiname");
            string myText2 = "";
            if (myInaktivScript == null)
            {
                myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
            }


            // On the web path initDateien runs later as the coroutine's callback, after initZeiger
            // below has already run; on the local path it runs at once.
            if ((myInaktivScript.PlatformSwitcher() == 2) || (myInaktivScript.PlatformSwitcher() == 3))
            {
                StartCoroutine(WebDateiLaden(myText, initDateien));       // Kommt die Datei über WEB ? - Sonst lokales Laden
            } else
            {
                try
                {
                    myText2 = System.IO.File.ReadAllText(myText);
                }
                catch
                {
                    // A missing or unreadable file shows a message and continues with empty text,
                    // so initDateien keeps the read slot as it is.
                    myInaktivScript.MessageBox("Kann Speicherdatei nicht finden");
                    myText2 = "";
                }

                initDateien(myText2);
            }



        }
        else
        {
            // Fresh start: slot 0 is the document xBasis points to, and iWP is not changed here.
            myBasisTAlt = 0;
            myBas2 = 0;


            xdoc[0] = new XDocument();
            xdoc[0] = XDocument.Parse(header1);

            xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
            xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionUnity", myVersionen.VersionUnity));
            xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionSzene", myVersionen.VersionScene));
            xdoc[0].Element("Batch").Element("Header").Add(new XElement("Plattform", myVersionen.Platform));
            xdoc[0].Element("Batch").Element("Header").Add(new XElement("DatumBuild", myVersionen.DatumBuild));

            xdoc[1] = new XDocument();
            xdoc[1] = XDocument.Parse(header2);

            xdoc[1].Element("Batch").Element("Header").Add(new XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
            xdoc[1].Element("Batch").Element("Header").Add(new XElement("VersionUnity", myVersionen.VersionUnity));
            xdoc[1].Element("Batch").Element("Header").Add(new XElement("VersionSzene", myVersionen.VersionScene));
            xdoc[1].Element("Batch").Element("Header").Add(new XElement("Plattform", myVersionen.Platform));
            xdoc[1].Element("Batch").Element("Header").Add(new XElement("DatumBuild", myVersionen.DatumBuild));


            // One timestamp is taken, so both documents carry the same Created value.
            System.DateTime time = System.DateTime.Now;
            xdoc[0].Element("Batch").Element("Header").Add(new XElement("Created", time.ToString()));
            xdoc[1].Element("Batch").Element("Header").Add(new XElement("Created", time.ToString()));

            xBasis = xdoc[0].Element("Batch").Element("Body");
            SchreibzyklusEintragen();
            bAktiv = false;
        }
        // Runs after every branch, but on the web load path before the file has arrived.
        initZeiger();
    }

    private void initZeiger()
    {

        indentString = "\t\t";

        // Reassigns myInaktivScript from this GameObject's own component, replacing any Find
        // result from the branches above.
        myInaktivScript = this.gameObject.GetComponent<Inaktiv>();

        myStillstandskamera = myInaktivScript.GetObject("Stillstandskamera");

        if (myStillstandskamera != null)
        {
            myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
        }



        instObj = GameObject.Find("InstObjekte");
        // Whichever branch ran, these run flags end false here.
        bStepRunning = false;
        bSubStepRunning = false;
        bProcessSubStepRunning = false;
        bAbbruchVonUnten = false;
    }
    /// <summary>
    /// An empty text skips parsing, leaving the read slot (an empty one if there is none) and its ID and step maxima as they were.
    /// </summary>
    private void initDateien(string text)
    {
        if (text != "")
        {
            // Parsing replaces the read slot; its maxima are only raised, never lowered, so values
            // from earlier documents stay if they were higher.
            xdoc[iRP] = XDocument.Parse(text);
            xBasisR = xdoc[iRP].Element("Batch").Element("Body");
            xBasisX = xBasisR;
            IEnumerable<XElement> descendants2 = from el in xBasisR.Descendants().Cast<XElement>() select el;
            for (int i = 0; i < descendants2.Count(); i++)
            {
                string myTemp = descendants2.ElementAt(i).Attribute("ID").Value;
                if (int.Parse(myTemp) > iD[iRP])
                {
                    iD[iRP] = int.Parse(myTemp);
                }

                XAttribute myTemp2 = null;
                try
                {
                    myTemp2 = descendants2.ElementAt(i).Attribute("Level1");
                }
                catch
                {
                    myTemp2 = null;
                }

                if (myTemp2 != null && int.Parse(myTemp2.Value) > iNumStep[iRP])
                {
                    iNumStep[iRP] = int.Parse(myTemp2.Value);
                }
            }
        }
        else if (xdoc[iRP] == null) xdoc[iRP] = XDocument.Parse(header2); // a reloaded scene has no read document yet: read an empty one
        // The write slot is always rebuilt from header1, whatever text was loaded; here Created is
        // added before the version entries.
        xdoc[iWP] = new XDocument();
        xdoc[iWP] = XDocument.Parse(header1);

        System.DateTime time = System.DateTime.Now;
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("Created", time.ToString()));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionUnity", myVersionen.VersionUnity));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionSzene", myVersionen.VersionScene));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("Plattform", myVersionen.Platform));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("DatumBuild", myVersionen.DatumBuild));
        xBasis = xdoc[iWP].Element("Batch").Element("Body");
        SchreibzyklusEintragen();

        // The load is recorded as a level 1 "Laden" step, which is closed at once before the
        // loaded document is read.
        iLaufend = beginStep("Laden", 1, "Laden");
        endStep(iLaufend);
        // The loaded file is read by this coroutine after initDateien returns.
        StartCoroutine(BatchdateiKomplettEinlesen());
    }
    public int beginStep(string name, int level, string type)
    {
        // All three overloads forward to beginStepAllg: the first flag is true only for
        // beginStepChan, and the second only when a caller passes bNon true.
        return beginStepAllg(name, level, type, false, false);
    }
    public int beginStep(string name, int level, string type, bool bNon)
    {
        return beginStepAllg(name, level, type, false, bNon);
    }
    public int beginStepChan(string name, int level, string type)
    {
        return beginStepAllg(name, level, type, true, false);
    }
    public void ResetFirstCopyId()
    {
        // -1 is the value a caller of GetFirstCopyId sees after a reset.
        iDFirstCopy = -1;
    }
    public int GetFirstCopyId()
    {
        return iDFirstCopy;
    }

}
