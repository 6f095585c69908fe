using UnityEngine;
using System;
using System.Collections;
using System.IO;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public partial class Batch : MonoBehaviour
{
    public void IniSzenario(string mySzenario)
    {
        iRP = 0;
        // A new scenario is always written into document 1. Reloaded files always go into document
        // 2, so the two never overwrite each other.
        iWP = 1; // Szenario immer im Schreibdokument 1 anlegen, Nachladen dann immer in 2.
        
        myBasisTAlt = 0;
        myBas2 = 0;
        
        xdoc[0] = new XDocument();
        // Document 0 gets the same version header as the write document but no "Created" entry,
        // and it serves as the read reference.
        xdoc[0] = XDocument.Parse(header1);
        xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
        xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionUnity", myVersionen.VersionUnity));
        xdoc[0].Element("Batch").Element("Header").Add(new XElement("VersionSzene", myVersionen.VersionScene));
        xdoc[0].Element("Batch").Element("Header").Add(new XElement("Plattform", myVersionen.Platform));
        xdoc[0].Element("Batch").Element("Header").Add(new XElement("DatumBuild", myVersionen.DatumBuild));
        xBasisR = xdoc[iRP].Element("Batch").Element("Body"); // Als Referenzdocument nehme ich immer das 0te (also das erste Batchdokument). Ist eigentlich auch unnötig.
        xBasisX = xBasisR;

        xdoc[iWP] = new XDocument();
        xdoc[iWP] = XDocument.Parse(header1);
        DateTime dT = DateTime.Now;
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("Created", dT.ToString()));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionUnity", myVersionen.VersionUnity));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("VersionSzene", myVersionen.VersionScene));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("Plattform", myVersionen.Platform));
        xdoc[iWP].Element("Batch").Element("Header").Add(new XElement("DatumBuild", myVersionen.DatumBuild));
        xBasis= xdoc[iWP].Element("Batch").Element("Body");

        // The step counter of the write document is reset before the first steps are logged, so
        // "SzenarioLaden" starts the numbering afresh.
        iNumStep[iWP] = 0;
        SchreibzyklusEintragen();
        int i = beginStep(mySzenario, 1, "SzenarioLaden");
        addParameter("PfadSzenario", "");
        endStep(i);
        i = beginStep(mySzenario, 1, "SzenarioLadenEnde");
        endStep(i);
        // Reading starts from the beginning again, because both counters are reset after the
        // header steps are written.
        iNumStepAct = 0;
        iNumStep[iRP] = 0;
    }

    public void BatchdateiNachladen(string myDateiName)
    {
        BatchdateiNachladen(myDateiName, null);  // Wird nur von aussen aufgerufen (über die Taste "Batchdatei einlesen" oder zu Beginn vom BatchManager mit StandardXMLInitialisiern.xml. Starte beim nachladen immer hier.
    }
    public void BatchdateiNachladen(string myDateiName, BatchRuecksprung myRuecksprung)   // Nach dem Nachladen wird autoamtisch myRuecksprung ausgeführt. Nachzuladende Batchdatei wird immer an das xdoc[2] angehängt, nachdem das xdoc[1] freigegeben wird.
    {
        BatchdateiNachladen(myDateiName, myRuecksprung, Vector3.zero);
    }

    public void BatchdateiNachladen(string myDateiName, BatchRuecksprung myRuecksprung, Vector3 posDiff)   // Nach dem Nachladen wird autoamtisch myRuecksprung ausgeführt. Nachzuladende Batchdatei wird immer an das xdoc[2] angehängt, nachdem das xdoc[1] freigegeben wird.
    {
        if (myDateiName == null)
        {
                return;
        }
        bAktiv = true;
        iNachladezyklus++;
        iNachladezyklusAct = iNachladezyklus;
        // Platform codes 2 and 3, or the debug flag, make the file come from the web server. The
        // name and callback are kept in fields because the test callback only receives a bool and
        // posDiff. A second reload started before the first one finishes overwrites them.
        if (myInaktivScript.PlatformSwitcher() == 2 || myInaktivScript.PlatformSwitcher() == 3 || bDebugWeb)
        {
            // Fragt die verschiedenen Dateitypen ab
            dateinameUebergeben = myDateiName;
            myRuecksprungUebergeben = myRuecksprung;
            StartCoroutine(WebDateiTesten(myDateiName, WeiterNachSzenarioTest, posDiff));
            return;
        }
        // If the file is missing, the reload is marked inactive again and the callback gets false.
        if (!System.IO.File.Exists(myDateiName))   // Die angegebene Datei wird an der angegebenen Stelle gesucht. Findet sie sie wird weiter gearbeitet.
        {
                myInaktivScript.Blop();
                bAktiv = false;
                iNachladezyklusAct = 0;
                if (myRuecksprung != null)
                {
                    myRuecksprung(false); // Rücksprungaktionen
                }
                return;
        }
        // The reload always goes into xdoc[2], replacing whatever an earlier reload left there. A
        // parse error throws before the coroutine starts.
        xdoc[2] = new XDocument();
        myTextNachladen = File.ReadAllText(myDateiName);
        xdoc[2] = XDocument.Parse(myTextNachladen);
        StartCoroutine(BatchdateiNachladenWeiter(myDateiName, myRuecksprung, posDiff));
        myInaktivScript.Blop();
    }

    void WeiterNachSzenarioTest(bool bTest, Vector3 posDiff)
    {
        // The test fails on a network error, an empty reply, the "!leer!" marker or text starting
        // with "<<<". In each case the stored callback gets false and nothing is parsed.
        if (!bTest)
        {
            myInaktivScript.Blop();
            bAktiv = false;
            iNachladezyklusAct = 0;
            if (myRuecksprungUebergeben != null)
            {
                myRuecksprungUebergeben(false); // Rücksprungaktionen
            }
            return;
        }
        xdoc[2] = new XDocument();
        StartCoroutine(WebDateiLaden(dateinameUebergeben, WeiterNachSzenarioTest2, posDiff));
    }

    void WeiterNachSzenarioTest2(string text, Vector3 posDiff)
    {
        
        // An empty text, which the loader produces for error and marker replies, is treated as a
        // failed reload.
        if (string.IsNullOrEmpty(text))
        {
            bAktiv = false;
            iNachladezyklusAct = 0;
            if (myRuecksprungUebergeben != null)
            {
                myRuecksprungUebergeben(false); // Rücksprungaktionen
            }
            return;
        }
        xdoc[2] = XDocument.Parse(text);

        StartCoroutine(BatchdateiNachladenWeiter(dateinameUebergeben, myRuecksprungUebergeben, posDiff));
    }

    public GameObject getGOSuchenAlt(int iDalt)
    {
        // An old id is only unique within one reload cycle, so the lookup is limited to entries
        // from the active cycle. When no reload is active (iNachladezyklusAct == 0), every cycle
        // matches and the first entry found wins.
        myGOSuchen myGOSucheuu = myGOSuchList.Find(el => ( el.iDalt == iDalt && (el.iNachladenZyklus == iNachladezyklusAct || iNachladezyklusAct == 0)));
        if (myGOSucheuu == null)
        {
            return null;
        }
        return myGOSucheuu.GO;
    }

    public GameObject getGOSuchenNeu(int iDneu)
    {
        // New ids are looked up without the cycle filter. If an id was added twice, Find returns
        // the earliest entry.
        myGOSuchen myGOSucheuu = myGOSuchList.Find(el => (el.iDneu == iDneu));
        if (myGOSucheuu == null)
        {
            return null;
        }
        return myGOSucheuu.GO;
    }

    public void GOSuchenAdd(GameObject GO, int iDalt, int iDneu)
    {
        if (myGOSuchList == null)
            return;
        // An entry with neither id could never be found again, so it is not stored.
        if (iDalt == 0 && iDneu == 0)
        {
            return;
        }
        // An old id of 0 is stored as -1, so a lookup for 0 can never hit an entry that only has a
        // new id.
        if (iDalt == 0)
        {
            iDalt = -1;
        }
        myGOSuchen myGOSucheuu = new myGOSuchen();
        myGOSucheuu.GO = GO;
        myGOSucheuu.iDalt = iDalt;
        myGOSucheuu.iDneu = iDneu;
        myGOSucheuu.iNachladenZyklus = iNachladezyklusAct;

        myGOSuchList.Add(myGOSucheuu);
        // While a reload runs, every object it creates is also collected, so the whole batch can
        // later be handled as one group, for example to apply posDiff.
        if (bNachladenLaeuft && myGONachladenList != null)
        {
            myGONachladenList.Add(GO.transform);
        }
    }

    IEnumerator BatchdateiNachladenWeiter(string myDateiName, BatchRuecksprung myRuecksprung, Vector3 posDiff)
    {
        bAbbruchVonUnten = false;
        bStepRunning = false;
        bProcessSubStepRunning = false;
        if(myGONachladenList != null)
        {
            myGONachladenList.Clear();
        }
        myGONachladenList = new List<Transform>();
        yield return new WaitForEndOfFrame();
        // Replay cannot start until the scene object "Stillstandskamera" and its DalvoZo
        // component exist. Until then this checks once per frame with no limit.
        while (myStillstandskameraScript == null)
        {
            myStillstandskamera = myInaktivScript.GetObject("Stillstandskamera");
            if (myStillstandskamera != null)
            {
                myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>();
            }
            yield return new WaitForEndOfFrame();
        }
        bNachladenLaeuft = true;
        setBasis();

        int iDBegin = beginStep(gameObject.name, 1, "NachLaden");   // Protokoll im Schreibdokument xdoc[1]
        addParameter("PfadDatei", myDateiName);
        addParameter("posDiff", posDiff);
        XElement xBasisRMerk = xBasisR;

        // The read index is switched to 2 only for the duration of the reload and restored
        // afterwards, so steps written during replay still go to xdoc[iWP].
        int iRPMerk = iRP; // Gemerktes Wieder-Lese-Document (Lese-Document umschalten möglichst nur über setBasis, wird das wieder-Lese-document (also iRP) eingestellt ist
        xBasisX = xdoc[2].Element("Batch").Element("Body");

        bStepRunning = false;
        bSubStepRunning = false;
        iCount = 0;
        iRP = 2;  // Im Moment ist nur das Nachladedocument 2 ausgefüllt, also steht auch hier die 2.
        xBasisN = xBasisX;

        // Jetzt sind die StepListen zu sortieren. Wichtig wenn mehrere dach reinkommen etc., dann müssen die Backnummern bereits richtig sein.
        bool bMod = false;                                                          // bMod zeigt dass das Element bereits hier modifiziert lief und daher die anderen Modifikationen unterdrückt werden müssen.
        bool bChanN = false, bChanditAlreadyRun = false;                            // bchanditAlreadyRun stellt sicher, dass ein Changedit-Eintrag z.B. bei einem zu löschenden Element mit datfl nicht 2x wegen Del und new läuft
        myStepListActN = new List<myStepList>();
        xBasisN = xdoc[2].Element("Batch").Element("Body");
        
        // Every Step element anywhere under the reload body is collected, including nested ones,
        // in document order. Sorting below then fixes the replay order.
        query = ((xBasisN).Descendants()).Where(el => el.Name == "Step");
        for (int j = query.Count(), ij = 0; ij < j; ij++)
        {
            myStepList xx = new myStepList();
            xx.xEle = query.ElementAt(ij);
            xx.ID = Int32.Parse(query.ElementAt(ij).Attribute("ID").Value); // bereits für altes Dokument angepasst. egtl überflüssige Info, steht hier nur der Vollständigkeit halber. Nicht entfernen, sonst muss da so viel gefummelt werden.
            // Del steps keep the default StepNr, and Step2 stays false. That means a Del that also
            // has Level2 is still replayed as a main step.
            if(query.ElementAt(ij).Attribute("Type").Value == "Del")
            {
                xx.Step2 = false;
            } else if (query.ElementAt(ij).Attribute("Level2") != null)
            {
                xx.Step2 = true;
                xx.StepNr = Int32.Parse(query.ElementAt(ij).Attribute("Level2").Value);
            } else
            {
                xx.StepNr = Int32.Parse(query.ElementAt(ij).Attribute("Level1").Value);
            }
            
            myStepListActN.Add(xx);
        }

        // Sorting relies on the comparison defined by myStepList. Steps must be in their final
        // order before replay, so that back references such as several roofs resolve to the right
        // numbers.
        myStepListActN.Sort();
        ix = 0;
        // Count is read again on every pass, because replaying a step can change myStepListActN.
        while(ix < myStepListActN.Count) // Keine for-Schleife, da im sekundären Lauf manches aus dem Batchdoc entnommen wird. Dann wird das Batchdokument neu durchsucht, aber das kann nicht in derselben for-Schleife wie die gerade laufende sein
        {
            myEleAct = myStepListActN.ElementAt(ix);
            myEle = myEleAct.xEle;
            bMod = false;
            bChan = false;
            bChanditAlreadyRun = false;

            // A step already marked "mod" is still replayed, but with bMod set, so StepForwardPart
            // skips the changes it would otherwise apply again.
            if (myEle.Attribute("Status").Value == "mod")   // Elemente, die bereits in diesem Vorlauf behandelt wurden können jetzt rausgefiltert werden
            {
                bMod = true;
                iDchanAlt = 0;
            }
            // The IDchan check runs after the mod check. For a step that has both, iDchanAlt ends
            // up as the step ID and not 0.
            if ( myEle.Attribute("IDchan") != null)    // Ein Changdit-Eintrag, der ein Datafile entfernt ist wichtig für das einlesen des Gebäudes
            {
                iDchanAlt = myEleAct.ID;
                if (iDchanAlt > 0)
                {
                    bChanditAlreadyRun = true;
                }
            }

            xBasisX = myEle;     // Wichtige Anweisung, damit das Nachladedokument durchsucht werden kann und nicht das, was gerade aktiv ist
            xBasisR = myEle;
            iDalt = myEleAct.ID;
            if (myEleAct.Step2)
            {
                bChan = false;
                processSubStep(myEle, posDiff);

                // Waits at most 10000 frames for the sub step. If that runs out, or an abort comes
                // from below, only a log line is written and the loop goes on with the next step.
                bool bRFault = true;
                i = 0;
                while (i < 10000)
                {
                    yield return new WaitForEndOfFrame();
                    if (!bProcessSubStepRunning && !bAbbruchVonUnten)
                    {
                        bRFault = false;
                        break;
                    }
                    i++;
                }

                if (bRFault || bAbbruchVonUnten)
                {
                    Debug.Log("Fehler SubStep Nachladen");
                }
            }
            else
            {
                bStepRunning = true;
                if (myEle.Attribute("MArt") != null && myEle.Attribute("MArt").Value == "non")
                {
                    bStepRunning = false;
                } else
                {
                    StepForwardPart(myEle, ref bMod, ref bChanN, ref bChanditAlreadyRun, posDiff);
                }
                yield return new WaitForEndOfFrame();
                int iCount7 = 0;
                // A step that never clears bStepRunning is forced off after 10000 frames and the
                // next step follows. An abort from below ends the whole replay loop.
                while (bStepRunning && !bAbbruchVonUnten)
                {
                    yield return new WaitForEndOfFrame();
                    if (++iCount7 == 10000)
                    {
                        myInaktivScript.MessageBox("Notausgang Nachladedatei komplett einlesen genommen");
                        bStepRunning = false;
                        break;
                    }
                }
                // iCount is set to 0 above and only changed inside the called step methods.
                // Reaching 10000 there stops every coroutine on this object, including this one,
                // so the restore below is skipped.
                if (iCount >= 10000 || bAbbruchVonUnten)
                {
                    break;
                }
            }
            ix++;
        }
        if(iCount >= 10000)
        {
            myInaktivScript.MessageBox("Abbruch, iCount = " + iCount);
            StopAllCoroutines();
        }

        // Restores the read document and its pointers that were active before the reload. setBasis
        // must run after iRP is back, because it rebuilds xBasisR from it.
        xBasisR = xBasisRMerk;
        xBasisX = xBasisRMerk;
        iRP = iRPMerk;
        setBasis(); // wird benötigt wegen xBasisR

        // The end record keeps iDBegin, the index of the "NachLaden" step, so the start and end of
        // this reload can be paired in the write document.
        beginStep(gameObject.name, 1, "NachLadenEnde");   // Protokoll im Schreibdokument xdoc[1]
        addParameter("iDBegin", iDBegin);
        addParameter("posDiff", posDiff);
        if (myRuecksprung != null)
        {
            if (!bAbbruchVonUnten)
            {
                myRuecksprung(true); // Rücksprungaktionen
            }
            else
            {
                myRuecksprung(false); // Rücksprungaktionen
            }
        }
        bNachladenLaeuft = false;
        bAktiv = false;
        // Resetting the active cycle to 0 makes getGOSuchenAlt search across all cycles again.
        iNachladezyklusAct = 0;
    }

    public IEnumerator WebDateiLaden(string Dateiname, LadenCallback2 myReturn, Vector3 posDiff)
    {
        initZeiger();
        textLaden = "";
        using (UnityWebRequest myWWW11 = UnityWebRequest.Get(myPathAbsolut + myPath11 + "?dateiname=" + Dateiname))  // .text nach www zum Auslesen dieses Wertes in der WebGl-Version
        {
            yield return myWWW11.SendWebRequest();
            if (myWWW11.isNetworkError || myWWW11.isHttpError)
            {
                myInaktivScript.MessageBox("Fehler beim Einlesen der Datei: " + Dateiname + ": " + myWWW11.error);
            }
            else
            {
                textLaden = myWWW11.downloadHandler.text;
                // The "!leer!" and "Standardspiel" replies and text starting with "<<<" are turned
                // into an empty string, the same as after a network error. The callback cannot
                // tell these cases apart.
                if (textLaden == "!leer!" || textLaden == "Standardspiel")
                {
                    textLaden = "";
                }
                else if (textLaden.StartsWith("<<<"))
                {
                    myInaktivScript.MessageBox("Kann Datei " + Dateiname + " nicht lesen");
                    textLaden = "";
                }
            }
        }
        // The result is not returned directly. It is queued with its callback, and something else
        // takes it off the list later.
        if (myLadenCallbackList2 == null)
        {
            myLadenCallbackList2 = new List<LadenCallbackData2>();
        }
        LadenCallbackData2 myLadenCallbackData = new LadenCallbackData2();
        myLadenCallbackData.myCallback = myReturn;
        myLadenCallbackData.myText = textLaden;
        myLadenCallbackData.posDiff = posDiff;
        myLadenCallbackList2.Add(myLadenCallbackData);
        myInaktivScript.Blop();
    }

    public IEnumerator WebDateiLaden(string Dateiname, LadenCallback myReturn)
    {
        initZeiger();
        textLaden = "";
        using (UnityWebRequest myWWW11 = UnityWebRequest.Get(myPathAbsolut + myPath11 + "?dateiname=" + Dateiname))  // .text nach www zum Auslesen dieses Wertes in der WebGl-Version
        {
            yield return myWWW11.SendWebRequest();
            if (myWWW11.isNetworkError || myWWW11.isHttpError)
            {
                myInaktivScript.MessageBox("Fehler beim Einlesen der Datei: " + Dateiname + ": " + myWWW11.error);
            }
            else
            {
                textLaden = myWWW11.downloadHandler.text;
                if (textLaden == "!leer!" || textLaden == "Standardspiel")
                {
                    textLaden = "";
                }
                else if (textLaden.StartsWith("<<<"))
                {
                    myInaktivScript.MessageBox("Kann Datei " + Dateiname + " nicht lesen");
                    textLaden = "";
                }
            }
        }
        if (myLadenCallbackList == null)
        {
            myLadenCallbackList = new List<LadenCallbackData>();
        }
        LadenCallbackData myLadenCallbackData = new LadenCallbackData();
        myLadenCallbackData.myCallback = myReturn;
        myLadenCallbackData.myText = textLaden;
        myLadenCallbackList.Add(myLadenCallbackData);
        myInaktivScript.Blop();
    }
    public IEnumerator WebDateiLadenBin(string Dateiname, LadenCallbackBin myReturn)
    {
        initZeiger();
        byte[] myBytes = new byte[1];

        using (UnityWebRequest myWWW11 = UnityWebRequest.Get(myPathAbsolut + myPath11 + "?dateiname=" + Dateiname))  // .text nach www zum Auslesen dieses Wertes in der WebGl-Version
        {
            yield return myWWW11.SendWebRequest();
            if (myWWW11.isNetworkError || myWWW11.isHttpError)
            {
                myInaktivScript.MessageBox("Fehler beim Einlesen der Datei: " + Dateiname + ": " + myWWW11.error);
            }
            else
            {
                // After an error the callback gets the 1-byte array allocated above, not null.
                myBytes = new byte[myWWW11.downloadedBytes];
                myBytes = myWWW11.downloadHandler.data;
            }
        }
        if (myLadenCallbackListBin == null)
        {
            myLadenCallbackListBin = new List<LadenCallbackBinData>();
        }
        LadenCallbackBinData myLadenCallbackData = new LadenCallbackBinData();
        myLadenCallbackData.myCallback = myReturn;
        myLadenCallbackData.myBytes = myBytes;
        myLadenCallbackListBin.Add(myLadenCallbackData);
        myInaktivScript.Blop();
    }
    public IEnumerator WebDateiTesten (string Dateiname, TestenCallback myReturn)   // callback enthält einen true/false-Wert bTesten der angibt, ob inhaltlich etwas zurückgelifert wurde.
    {
        initZeiger();
        bTesten = false;
        using (UnityWebRequest myWWW22 = UnityWebRequest.Get(myPathAbsolut + myPath11 + "?dateiname=" + Dateiname))  // .text nach www zum Auslesen dieses Wertes in der WebGl-Version
        {
            yield return myWWW22.SendWebRequest();
            if (myWWW22.isNetworkError || myWWW22.isHttpError)
            {
                myInaktivScript.MessageBox("Fehler beim Einlesen der Datei: " + Dateiname + ": " + myWWW22.error);
            }
            else
            {
                string mytxt = myWWW22.downloadHandler.text;
                if  (!(mytxt.StartsWith("<<<")) && mytxt.Length > 0 && mytxt != "!leer!")
                {
                    bTesten = true;
                } 
            }
        }
        if(myTestenCallbackList == null)
        {
            myTestenCallbackList = new List<TestenCallbackData>();
        }
        TestenCallbackData myTestenCallbackData = new TestenCallbackData();
        myTestenCallbackData.myCallback = myReturn;
        myTestenCallbackData.bTesten = bTesten;
        myTestenCallbackList.Add(myTestenCallbackData);
        myInaktivScript.Blop();
    }

    public IEnumerator WebDateiTesten(string Dateiname, TestenCallback2 myReturn, Vector3 posDiff)   // callback enthält einen true/false-Wert bTesten der angibt, ob inhaltlich etwas zurückgelifert wurde.
    {
        initZeiger();
        bTesten = false;
        using (UnityWebRequest myWWW22 = UnityWebRequest.Get(myPathAbsolut + myPath11 + "?dateiname=" + Dateiname))  // .text nach www zum Auslesen dieses Wertes in der WebGl-Version
        {
            yield return myWWW22.SendWebRequest();
            if (myWWW22.isNetworkError || myWWW22.isHttpError)
            {
                myInaktivScript.MessageBox("Fehler beim Einlesen der Datei: " + Dateiname + ": " + myWWW22.error);
            }
            else
            {
                string mytxt = myWWW22.downloadHandler.text;
                if (!(mytxt.StartsWith("<<<")) && mytxt.Length > 0 && mytxt != "!leer!")
                {
                    bTesten = true;
                }
            }
        }
        if (myTestenCallbackList2 == null)
        {
            myTestenCallbackList2 = new List<TestenCallbackData2>();
        }
        TestenCallbackData2 myTestenCallbackData = new TestenCallbackData2();
        myTestenCallbackData.myCallback = myReturn;
        myTestenCallbackData.bTesten = bTesten;
        myTestenCallbackData.posDiff = posDiff;
        myTestenCallbackList2.Add(myTestenCallbackData);
        myInaktivScript.Blop();
    }

    public bool setPosReleased()
    {
        if(bLastStepRunning)
        {
            return true;
        }
        if (bButtonStepForwardPressed)
        {
            return true;
        }
        // Calls to set a position are allowed at most once every 5 seconds, unless the last step
        // or a manual step forward is running. While a reload runs, they are refused outright.
        if (!bReleaseSetPos)  // Jedesmal 5 Sekunden warten, bis die SetPos-Funktionen hier wieder frei werden.
        {
            return false;
        }
        if (bNachladenLaeuft)
        {
            return false;
        }
        // Blocks further calls until toggleSetPos releases them again 5 seconds later.
        bReleaseSetPos = false;
        StartCoroutine(toggleSetPos());
        return true;
    }

    IEnumerator toggleSetPos() // Jedesmal 5 Sekunden warten, bis die SetPos-Funktionen hier wieder frei werden.
    {
        yield return new WaitForSeconds(5);
        bReleaseSetPos = true;
        yield break;
    }
    
    void processDelTyp(GameObject myGame, string myDelTyp)
    {
        // Only the "Dach" delete type is handled. Any other type does nothing.
        if (myDelTyp == "Dach")
        {
            myGame.GetComponent<Dach>().delBatch();
        }
    }

    public int getParameterAltBpl(int iDalt, int iNumBPL)
    {
        XElement xBasisTG = xdoc[iRP].Element("Batch").Element("Body");
        IEnumerable<XElement> myXesuchBas;
        // Matches Descendants whose IdBUr and iNumBPL child texts, minus their last character,
        // equal iDalt and iNumBPL; e.g. IdBUr "17x" matches iDalt 17. An element whose IdBUr or
        // iNumBPL text is empty makes Remove throw, because the length minus one is -1.
        myXesuchBas = ((xBasisTG).Descendants().Cast<XElement>()).Where(eluu => (eluu.Element("IdBUr") != null) && (eluu.Element("IdBUr").Value.Remove(eluu.Element("IdBUr").Value.Length - 1) == iDalt.ToString()) && (eluu.Element("iNumBPL") != null) && (eluu.Element("iNumBPL").Value.Remove(eluu.Element("iNumBPL").Value.Length - 1) == iNumBPL.ToString()));

        // iDalt and iNumBPL are checked only after the query is built. Because the query is lazy,
        // Count() still runs the filter first, so a malformed IdBUr throws before a non-positive
        // id can return 0.
        if (myXesuchBas == null || myXesuchBas.Count() == 0 || iDalt <= 0 || iNumBPL <= 0 )
        {
            return 0;
        }

        // Damit wird geholt, was zu diesem Bauteil gehört
        return Int32.Parse(myXesuchBas.First().Attribute("ID").Value);
    }

    public int getParameterNeuBpl(int iDneu, int iNumBPL)
    {
        XElement xBasisTG = xdoc[iWP].Element("Batch").Element("Body");
        IEnumerable<XElement> myXesuchBas;
        // Descendants without an ID attribute are skipped. The first match must also carry IdOri,
        // which is parsed below.
        myXesuchBas = ((xBasisTG).Descendants().Cast<XElement>()).Where(eluu => eluu.Attribute("ID") != null && eluu.Attribute("ID").Value == iDneu.ToString());
        if (myXesuchBas == null || myXesuchBas.Count() == 0 || iDneu <= 0 || iNumBPL <= 0)
        {
            return 0;
        }
        XElement myBasOriXXXX = myXesuchBas.First();
        int myIdOri = Int32.Parse(myBasOriXXXX.Attribute("IdOri").Value);
        XElement xBasisTG2 = xdoc[iWP].Element("Batch").Element("Body");
        // Same trimmed match as in getParameterAltBpl, but it is keyed on the IdOri of the step
        // found above and searches the write document xdoc[iWP], not the read document.
        myXesuchBas = ((xBasisTG2).Descendants().Cast<XElement>()).Where(eluu => (eluu.Element("IdBUr") != null) && (eluu.Element("IdBUr").Value.Remove(eluu.Element("IdBUr").Value.Length - 1) == myIdOri.ToString()) && (eluu.Element("iNumBPL") != null) && (eluu.Element("iNumBPL").Value.Remove(eluu.Element("iNumBPL").Value.Length - 1) == iNumBPL.ToString()));
        if (myXesuchBas == null || myXesuchBas.Count() == 0 || iDneu <= 0 || iNumBPL <= 0)
        {
            return 0;
        }
        XElement myBasOriXXXX2 = myXesuchBas.First();

        // Damit wird geholt, was zu diesem Bauteil gehört
        return Int32.Parse(myBasOriXXXX2.Attribute("ID").Value);
    }
}
