/*
 * Holds the Batch component's shared state and the routines that walk a batch XML document whose
 * elements carry ID attributes and link to other elements through IDchan or IDchanU. iniNextNon
 * and iniNextNonAlt follow such links from one element to the first element marked mod, neu or
 * non, and buffer the IDs of its direct non children. getNextNon and getNextNonAlt then hand those
 * IDs out one per call. setBasisChangedNeu compares the ancestor path of a requested element with
 * the path of the element held in iD[iWP] and, level by level, either moves the base via setBasisC
 * or opens a new chain via beginChan. It stores the Body it searched in xBasisV, which suchEleVV
 * then searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;

public partial class Batch : MonoBehaviour
{
    //################################################################
    // aus DatenBasis
    #region

    #endregion
    //################################################################


    //################################################################
    // Bezug zu anderen Objekten
    #region

    int[] iD = new int[4];
    int[] iNumStep = new int[4];
    int[] iNumSubStep = new int[4];
    int[] iNumBasic = new int[4];
    int iNumStepAct = int.MaxValue;
    /// <summary>
    /// Slots are addressed through iWP (0) and iRP (1). Every lookup in these methods starts at
    /// Element("Batch").Element("Body"), so a document used here needs that root and child, as in
    /// the skeletons below.
    /// </summary>
    XDocument[] xdoc = new XDocument[3];
    /// <summary>
    /// Two batch-document skeletons that differ only in the Kopfzeile text; both have an empty
    /// Body.
    /// </summary>
    string header1 = "<Batch>" +
        "<Header>" +
        "<Kopfzeile>" + "CUSpiel-Batch-Datei 1" + "</Kopfzeile>" +
        "</Header>" +
        "<Body></Body>" +
        "</Batch>";
    string header2 = "<Batch>" +
        "<Header>" +
        "<Kopfzeile>" + "CUSpiel-Batch-Datei 2" + "</Kopfzeile>" +
        "</Header>" +
        "<Body></Body>" +
        "</Batch>";

    public bool bAktiv = true;
    bool bSzenarioWirdGeladen = true;
    int iDFirstCopy = -1;
    int iAnzeigeDoc = -1;

    DateTime myTimeAnfang = DateTime.Now;
    DateTime myTimeEndeSubSteps = DateTime.Now;
    List<int> schritteUebersprungen = new List<int>();
    List<int> idSubChan = new List<int>();
    int iDAltSave = int.MinValue;
    string myPath12 = "DateiSchreiben.php";
    string myPath13 = "DirectoryAnlegen.php";

    private Vector3 posDiffKop = Vector3.zero;
    public int iDOriLast = int.MinValue;
    int myNegPos = 10000;
    int IDBeginBeaTief = int.MinValue;

    string mySzenarioMerk = "";
    string dateinameUebergeben = "";
    string myTextNachladen = "";
    string textLaden = "";
    private string myPathAbsolut = "https://www.spielserver.example/UnityWeb/";
    private string myPath11 = "DateiLesen.php";
    private bool bReleaseSetPos = true;

    /// <summary>
    /// Static, so shared by every Batch instance. They select the slot in xdoc and iD: iniNextNon,
    /// setBasisChangedNeu and getKopSchr0 read slot iWP, and iniNextNonAlt reads slot iRP.
    /// </summary>
    static int iWP = 0;
    static int iRP = 1;

    /// <summary>
    /// Instances sort ascending by iDalt alone. CompareTo(null) returns 1, so a null entry sorts
    /// before any instance.
    /// </summary>
    public class myGOSuchen : IComparable<myGOSuchen>
    {
        public int iDalt;
        public int iDneu;
        public int iNachladenZyklus;
        public GameObject GO;

        public int CompareTo(myGOSuchen myGOSuch)
        {
            if (myGOSuch == null)
            {
                return 1;
            }
            else
                return this.iDalt.CompareTo(myGOSuch.iDalt);
        }
    }

    /// <summary>
    /// Ordering uses ID only; Step2 and StepNr play no part in CompareTo.
    /// </summary>
    public class myStepList : IComparable<myStepList>
    {
        public int ID;
        public XElement xEle;
        public bool Step2;
        public int StepNr;

        public int CompareTo(myStepList myStep)
        {
            if (myStep == null)
            {
                return 1;
            }
            else
                return this.ID.CompareTo(myStep.ID);
        }
    }

    /// <summary>
    /// Ordered by ID, like myStepList.
    /// </summary>
    public class myChList : IComparable<myChList>
    {
        public int ID;
        public XElement xEle;

        public int CompareTo(myChList myStep)
        {
            return this.ID.CompareTo(myStep.ID);
        }
    }

    /// <summary>
    /// This class and the four below each pair one of the delegates declared after them with the
    /// value it is to be called with. The variants ending in 2 also carry a position offset,
    /// posDiff.
    /// </summary>
    public class LadenCallbackData
    {
        public LadenCallback myCallback;
        public string myText;
    }

    public class LadenCallbackData2
    {
        public LadenCallback2 myCallback;
        public string myText;
        public Vector3 posDiff;
    }

    public class LadenCallbackBinData
    {
        public LadenCallbackBin myCallback;
        public byte[] myBytes;
    }

    public class TestenCallbackData
    {
        public TestenCallback myCallback;
        public bool bTesten;
    }

    public class TestenCallbackData2
    {
        public TestenCallback2 myCallback;
        public bool bTesten;
        public Vector3 posDiff;
    }

    /// <summary>
    /// Callback signatures: a batch result, the start ID of a finished copy, loaded text or bytes
    /// (optionally with an offset), and whether a file exists.
    /// </summary>
    public delegate void BatchRuecksprung(bool result);
    public delegate void KopieFertig(int idAnf);
    public delegate void LadenCallback(string text);
    public delegate void LadenCallback2(string text, Vector3 posDiff);
    public delegate void LadenCallbackBin(byte[] data);
    public delegate void TestenCallback(bool bDateiExists);
    public delegate void TestenCallback2(bool bDateiExists, Vector3 posDiff);
    #endregion
    //################################################################


    //################################################################
    // Batch-Bearbeitung
    #region

    int myNonSchrittZeiger = -1;
    /// <summary>
    /// Rebuilds myNonSchrittListe and resets the cursor to 0 before any check, so after a failed
    /// call getNextNon returns -2 rather than old IDs. Example: element 12 has IDchan="20", element
    /// 20 has MArt="mod" and two children with IDs 31 and 32 marked non; the list becomes [31, 32]
    /// and true is returned.
    /// </summary>
    public bool iniNextNon(int myId)
    {
        myNonSchrittListe = new List<int>();
        myNonSchrittZeiger = 0;
        XElement xBatchV = xdoc[iWP].Element("Batch").Element("Body");
        IEnumerable<XElement> xList = null;

        xList = from eluu in xBatchV.Descendants().Cast<XElement>()
                where (eluu.Attribute("ID") != null && eluu.Attribute("ID").Value == myId.ToString())
                select eluu;

        // A missing ID and an ID that occurs more than once both end the search with false.
        if (xList == null || xList.Count() != 1)
        {
            return false;
        }

        XElement xElementAct = xList.ElementAt(0);

        // At most 100 links are followed, so a chain that loops back on itself stops after 100
        // hops at whatever element it last reached.
        for (int i = 0; i < 100; i++)
        {
            // Descendants without an ID attribute are skipped. With both links set, the first match
            // in document order wins.
            IEnumerable<XElement> xListe = from elXX in xBatchV.Descendants().Cast<XElement>()
                                           where (xElementAct.Attribute("IDchan") != null && elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == xElementAct.Attribute("IDchan").Value) ||
                                                 (xElementAct.Attribute("IDchanU") != null && elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == xElementAct.Attribute("IDchanU").Value)
                                           select elXX;

            // No link target: the walk ends on the current element, which on the first pass is the
            // starting element itself.
            if (xListe.Count() == 0)
            {
                break;
            }

            xElementAct = xListe.ElementAt(0);

            // An element marked mod, neu or non ends the walk, and other MArt values are passed
            // through. Every link target must carry MArt, since its Value is read directly.
            if (xElementAct.Attribute("MArt").Value == "mod" || xElementAct.Attribute("MArt").Value == "neu" || xElementAct.Attribute("MArt").Value == "non" )
            {
                break;
            }
        }

        IEnumerable<XElement> xListNon = null;

        // Only direct children are searched, not deeper descendants.
        xListNon = from eluu in xElementAct.Elements().Cast<XElement>()
                    where (eluu.Attribute("MArt") != null && eluu.Attribute("MArt").Value == "non")
                    select eluu;

        if (xListNon == null || xListNon.Count() == 0)
        {
            return false;
        }

        // IDs are added in document order, and each non child needs an integer ID attribute for
        // int.Parse.
        for (int iePos = 0; iePos < xListNon.Count(); iePos++)
        {
            int myIDLoop = int.Parse(xListNon.ElementAt(iePos).Attribute("ID").Value);
            myNonSchrittListe.Add(myIDLoop);
        }

        return true;
    }

    /// <summary>
    /// Returns -1 when the list is null and -2 once every buffered ID has been handed out, which
    /// includes the empty list left by a failed iniNextNon. Example: with [31, 32], successive
    /// calls give 31, 32, -2, -2.
    /// </summary>
    public int getNextNon()
    {
        if (myNonSchrittListe == null)
        {
            return -1;
        }

        if (myNonSchrittZeiger >= myNonSchrittListe.Count())
        {
            return -2;
        }

        myNonSchrittZeiger++;
        return myNonSchrittListe[myNonSchrittZeiger - 1];
    }

    int myNonSchrittZeigerAlt = -1;
    /// <summary>
    /// Same walk as iniNextNon, but over xdoc[iRP] for the old ID iDalt. It fills a separate list
    /// and cursor, so both iterations can run side by side.
    /// </summary>
    public bool iniNextNonAlt(int iDalt)
    {
        myNonSchrittListeAlt = new List<int>();
        myNonSchrittZeigerAlt = 0;
        XElement xBatchV = xdoc[iRP].Element("Batch").Element("Body");
        IEnumerable<XElement> xList = null;

        xList = from eluu in xBatchV.Descendants().Cast<XElement>()
                where (eluu.Attribute("ID") != null && eluu.Attribute("ID").Value == iDalt.ToString())
                select eluu;

        if (xList == null || xList.Count() != 1)
        {
            return false;
        }

        XElement xElementAct = xList.ElementAt(0);

        for (int i = 0; i < 100; i++)
        {
            IEnumerable<XElement> xListe = from elXX in xBatchV.Descendants().Cast<XElement>()
                                           where (xElementAct.Attribute("IDchan") != null && elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == xElementAct.Attribute("IDchan").Value) ||
                                                 (xElementAct.Attribute("IDchanU") != null && elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == xElementAct.Attribute("IDchanU").Value)
                                           select elXX;

            if (xListe.Count() == 0)
            {
                break;
            }

            xElementAct = xListe.ElementAt(0);

            if ( xElementAct.Attribute("MArt").Value == "mod" || xElementAct.Attribute("MArt").Value == "neu" || xElementAct.Attribute("MArt").Value == "non" )
            {
                break;
            }
        }

        IEnumerable<XElement> xListNon = null;

        xListNon = from eluu in xElementAct.Elements().Cast<XElement>()
                   where (eluu.Attribute("MArt") != null && eluu.Attribute("MArt").Value == "non")
                   select eluu;

        if (xListNon == null || xListNon.Count() == 0)
        {
            return false;
        }

        for (int iePos = 0; iePos < xListNon.Count(); iePos++)
        {
            int myIDLoop = int.Parse(xListNon.ElementAt(iePos).Attribute("ID").Value);
            myNonSchrittListeAlt.Add(myIDLoop);
        }

        return true;
    }

    /// <summary>
    /// Same -1 and -2 conventions as getNextNon, applied to the Alt list and cursor.
    /// </summary>
    public int getNextNonAlt()
    {
        if (myNonSchrittListeAlt == null)
        {
            return -1;
        }

        if (myNonSchrittZeigerAlt >= myNonSchrittListeAlt.Count())
        {
            return -2;
        }

        myNonSchrittZeigerAlt++;
        return myNonSchrittListeAlt[myNonSchrittZeigerAlt - 1];
    }

    /// <summary>
    /// For callers that do not need to know whether the basis object was met; the flag is
    /// discarded.
    /// </summary>
    public int setBasisChangedNeu (int myIdBasis, bool bCopy = false, bool bBasisU = false)
    {
        bool bBasisUbernommen = false;
        return setBasisChangedNeu(myIdBasis, bCopy, bBasisU, ref bBasisUbernommen);
    }

    /// <summary>
    /// Returns the ID of the last chain opened with beginChan, or myIdBasis when the comparison
    /// changed nothing. It returns -1 when either lookup fails, or when the basis object was met
    /// without a chain being opened. bGefunden is set when any compared element resolves, through
    /// getGOSuchenNeu, to the same GameObject as myIdBasis.
    /// </summary>
    public int setBasisChangedNeu(int myIdBasis, bool bCopy, bool bBasisU, ref bool bGefunden)
    {
        int myIdX = myIdBasis;
        int iDret = myIdBasis;
        int myIDNeu = -1;
        bGefunden = false;
        List<XElement> xListeVorderstes = new List<XElement>();
        List<XElement> xListeAltstes = new List<XElement>();
        // Kept in a field so that suchEleVV searches the same Body.
        xBasisV = xdoc[iWP].Element("Batch").Element("Body");
        IEnumerable<XElement> xList = null;
        bool bqq = false;

        xList = from eluu in xBasisV.Descendants().Cast<XElement>()
                where (eluu.Attribute("ID") != null && eluu.Attribute("ID").Value == myIdX.ToString())
                select eluu;

        // Unknown or duplicate basis ID: the base is set directly with setBasis(myIdBasis) and -1
        // is returned.
        if (xList == null || xList.Count() != 1)
        {
            setBasis(myIdBasis);
            return -1;
        }

        XElement xElementAct = xList.ElementAt(0);

        // Collects the element and its ancestors up to, but not including, Body. Index 0 is the
        // element itself, and the last index is its top-level ancestor under Body.
        while (xElementAct.Name != "Body")
        {
            xListeVorderstes.Add(xElementAct);
            xElementAct = xElementAct.Parent;
        }

        xList = null;

        xList = from eluu in xBasisV.Descendants().Cast<XElement>()
                where (eluu.Attribute("ID") != null && eluu.Attribute("ID").Value == iD[iWP].ToString())
                select eluu;


        // Unlike the basis lookup, a failed lookup of the current ID iD[iWP] returns -1 without
        // touching the base.
        if (xList == null || xList.Count() != 1)
        {
            return -1;
        }

        xElementAct = xList.ElementAt(xList.Count() - 1);

        while (xElementAct.Name != "Body")
        {
            xListeAltstes.Add(xElementAct);
            xElementAct = xElementAct.Parent;
        }

        int iePosV = 0;
        bool bFirst = false;
        bool bChNachNachf = false;
        bool bChNachf = false;
        // Limits the comparison depth: the loop stops once iePosV exceeds xListeAltstes.Count -
        // iPosAnf. Example: with a current path of 3 levels and iPosAnf 2, only iePosV 0 and 1 are
        // compared, so the current element itself (index 0) never is. With bBasisU, iPosAnf is 1
        // and iePosV 2 reaches it as well.
        int iPosAnf = 2;

        if (bBasisU)
        {
            iPosAnf = 1;
        }

        // Walks both paths from the top-level ancestor downward, comparing the elements at the
        // same depth; iePosV counts levels from the top.
        while (iePosV < xListeVorderstes.Count)
        {
            // ist vordersten auch in alten enthalten ?
            if (xListeAltstes.Count - iPosAnf - iePosV < 0)
            {
                break;
            }

            // Same element at this depth: the base moves to that element's object. The exception
            // is reaching the basis object without bBasisU; then the base is only reset with
            // setBasisC(), and only at the top level.
            if (xListeVorderstes[xListeVorderstes.Count - 1 - iePosV] == xListeAltstes[xListeAltstes.Count - 1 - iePosV])
            {
                int myIDGefunden = int.Parse(xListeVorderstes[xListeVorderstes.Count - 1 - iePosV].Attribute("ID").Value);
                GameObject myGOGefunden = getGOSuchenNeu(myIDGefunden);
                iDscript myiDscriptMerk = myGOGefunden.GetComponent<iDscript>();
                bool bBasisUe = false;
                if (myGOGefunden == getGOSuchenNeu(myIdBasis))
                {
                    bGefunden = true;
                    bBasisUe = true;
                }
                if (bBasisUe && !bBasisU)
                {
                    if (iePosV == 0)
                    {
                        setBasisC();
                    }
                }
                else
                {
                    setBasisC(myiDscriptMerk.iD);
                }
                bFirst = true;
            }
            else
            {
                // The paths differ at this depth. suchEleVV checks whether the current path's
                // element reaches the basis path's element through IDchan/IDchanU links, and if it
                // does, the element is handled like an identical one.
                bChNachNachf = true;
                XElement myX = suchEleVV(xListeVorderstes[xListeVorderstes.Count - 1 - iePosV], xListeAltstes[xListeAltstes.Count - 1 - iePosV]);
                if (myX != null)
                {
                    int myIDGefunden = int.Parse(xListeVorderstes[xListeVorderstes.Count - 1 - iePosV].Attribute("ID").Value);
                    GameObject myGOGefunden = getGOSuchenNeu(myIDGefunden);
                    iDscript myiDscriptMerk = myGOGefunden.GetComponent<iDscript>();
                    bool bBasisUe = false;
                    if (myGOGefunden == getGOSuchenNeu(myIdBasis))
                    {
                        bGefunden = true;
                        bBasisUe = true;
                    }
                    if (bBasisUe && !bBasisU)
                    {
                        if (iePosV == 0)
                        {
                            setBasisC();
                        }
                    }
                    else
                    {
                        setBasisC(myiDscriptMerk.iD);
                    }
                    bFirst = true;
                }
                else
                {
                    // Neither identical nor linked. If this is the basis object and bBasisU is not
                    // set, the base goes to the current path's element one level higher, at index
                    // Count - iePosV, or is reset at the top level. Otherwise a new chain with
                    // form 0 is opened and becomes the base. Example: a current path of 4 with
                    // iePosV 2 gives index 2, the element at depth 1.
                    int myIDAppl = int.Parse(xListeVorderstes[xListeVorderstes.Count - 1 - iePosV].Attribute("ID").Value);
                    GameObject myGOAppl = getGOSuchenNeu(myIDAppl);
                    if (myGOAppl != null)
                    {
                        iDscript myiDscriptAppl = myGOAppl.GetComponent<iDscript>();
                        bool bBasisUe = false;
                        if (myGOAppl == getGOSuchenNeu(myIdBasis))
                        {
                            bGefunden = true;
                            bBasisUe = true;
                        }
                        if (bBasisUe && !bBasisU)
                        {
                            if (iePosV > 0)
                            {
                                int myIDSetBasis = int.Parse(xListeAltstes[xListeAltstes.Count - iePosV].Attribute("ID").Value);
                                setBasisC(myIDSetBasis);
                            }
                            else
                            {
                                setBasisC();
                            }
                            bChNachf = true;
                        }
                        else
                        {
                            myIDNeu = beginChan(myiDscriptAppl.iD, myiDscriptAppl.iDalt, 0, bFirst, bBasisU);
                            addAttribute("form", 0);
                            setBasisC(myIDNeu);
                        }
                        bqq = true;
                        bFirst = true;
                    }
                    // Incremented here, even when no GameObject exists, because break skips the
                    // increment at the end of the loop.
                    iePosV++;
                    break;
                }
            }
            iePosV++;
        }

        // The basis path was not walked to its end, a divergence was seen, and neither the basis
        // object nor a parent step has been handled yet. Then the basis element itself (index 0)
        // is treated in the same way, and any chain is opened with bFirst forced to true.
        if (iePosV < xListeVorderstes.Count)
        {
            // ist vordersten in alten enthalten
            if (bChNachNachf && !bChNachf && !bGefunden)
            {
                int myIDMerk = int.Parse(xListeVorderstes[0].Attribute("ID").Value);
                GameObject myGOAppl = getGOSuchenNeu(myIDMerk);
                if (myGOAppl != null)
                {
                    iDscript myiDscriptAppl = myGOAppl.GetComponent<iDscript>();
                    bool bBasisUe = false;
                    if (myGOAppl == getGOSuchenNeu(myIdBasis))
                    {
                        bGefunden = true;
                        bBasisUe = true;
                    }
                    if (bBasisUe && !bBasisU)
                    {
                        // The base is left alone when an earlier branch already set it.
                        if (!bqq)
                        {
                            if (iePosV > 0)
                            {
                                int myIDSetBasis = int.Parse(xListeAltstes[xListeAltstes.Count - iePosV].Attribute("ID").Value);
                                setBasisC(myIDSetBasis);
                            }
                            else
                            {
                                setBasisC();
                            }
                        }
                    }
                    else
                    {
                        myIDNeu = beginChan(myiDscriptAppl.iD, myiDscriptAppl.iDalt, 0, true, bBasisU);
                        addAttribute("form", 0);
                        setBasisC(myIDNeu);
                        bFirst = true;
                    }
                    bqq = true;
                }
            }
        }

        // alte Chan erweitern
        if (xListeVorderstes.Count < xListeAltstes.Count)
        {
            // The basis path is shorter than the current path: the current element itself
            // (xListeAltstes[0]) gets the same treatment, unless the basis object was already met.
            if (!bChNachf && !bGefunden)
            {
                int myIDMerk3 = int.Parse(xListeAltstes[0].Attribute("ID").Value);
                GameObject myGOAppl = getGOSuchenNeu(myIDMerk3);
                if (myGOAppl != null)
                {
                    iDscript myiDscriptAppl = myGOAppl.GetComponent<iDscript>();
                    bool bBasisUe = false;
                    if (myGOAppl == getGOSuchenNeu(myIdBasis))
                    {
                        bGefunden = true;
                        bBasisUe = true;
                    }
                    if (bBasisUe && !bBasisU)
                    {
                        if (iePosV > 0)
                        {
                            int myIDSetBasis = int.Parse(xListeAltstes[xListeAltstes.Count - iePosV].Attribute("ID").Value);
                            setBasisC(myIDSetBasis);
                        }
                        else
                        {
                            setBasisC();
                        }
                    }
                    else
                    {
                        myIDNeu = beginChan(myiDscriptAppl.iD, myiDscriptAppl.iDalt, 0, bFirst, bBasisU);
                        addAttribute("form", 0);
                        setBasisC(myIDNeu);
                    }
                    bqq = true;
                }
            }
        }
        // Nothing was changed: the base goes to the last compared level of the current path, or is
        // reset when no level was compared, and myIdBasis is returned.
        if (!bqq && !bGefunden)
        {
            if (iePosV > 0)
            {
                int myIDSetBasis = int.Parse(xListeAltstes[xListeAltstes.Count - iePosV].Attribute("ID").Value);
                setBasisC(myIDSetBasis);
            }
            else
            {
                setBasisC();
            }
            myIDNeu = iDret;
        }
        return myIDNeu;
    }

    /// <summary>
    /// Starting at myEleOben, follows IDchan/IDchanU links through xBasisV until the single link
    /// target is myEleUnten, and returns that element. It returns null as soon as a link leads to
    /// no element. When an element has both links, or a target ID occurs twice, the first match in
    /// document order is followed.
    /// </summary>
    private XElement suchEleVV (XElement myEleUnten, XElement myEleOben)
    {
        XElement myEleGefunden = myEleOben;
        bool bSuchEnd = false;

        do
        {
            IEnumerable<XElement> iList = from eluu in xBasisV.Descendants().Cast<XElement>()
                                          where ((eluu.Attribute("ID") != null && myEleGefunden.Attribute("IDchan") != null && eluu.Attribute("ID").Value == myEleGefunden.Attribute("IDchan").Value) ||
                                          (eluu.Attribute("ID") != null && myEleGefunden.Attribute("IDchanU") != null && eluu.Attribute("ID").Value == myEleGefunden.Attribute("IDchanU").Value))
                                          select eluu;

            if (iList == null || iList.Count() == 0)
            {
                return null;
            }

            // A match counts only when it is the sole target. If several elements match, the walk
            // moves on to the first of them even when myEleUnten is among them.
            if (iList.Count() == 1 && iList.ElementAt(0) == myEleUnten)
            {
                myEleGefunden = iList.ElementAt(0);
                bSuchEnd = true;
                break;
            }

            myEleGefunden = iList.ElementAt(0);
        } while (!bSuchEnd);

        return myEleGefunden;
    }

    public bool getBNachladen()
    {
        return bNachladenLaeuft;
    }


    /// <summary>
    /// Only when myInaktivScript reports an active group is an "End" step of type SetGruppe
    /// written, after the base is reset with setBasis().
    /// </summary>
    public void endGruppe()
    {
        if (myInaktivScript.GetActGruppe() != null)
        {
            setBasis();
            beginStep("End", 1, "SetGruppe");
        }
    }

    /// <summary>
    /// Writes a SetGruppe step named after the GameObject from a reset base, then records the
    /// group's iDscript id as the IdGruppe attribute; the GameObject must carry an iDscript.
    /// </summary>
    public void setGruppe(GameObject myGame)
    {
        setBasis();
        beginStep(myGame.name, 1, "SetGruppe");
        int myiDGruppe = myGame.GetComponent<iDscript>().iD;
        addAttribute("IdGruppe", myiDGruppe);
    }

    /// <summary>
    /// Returns the value after ';' from the first "KopSchrEtage" child whose value before ';' is 0;
    /// if several match, the last one wins. Returns -1 if none match. Throws if ID is absent.
    /// </summary>
    public int getKopSchr0(int ID)
    {
        XElement xEleSzenario = xdoc[iWP].Element("Batch").Element("Body");

        IEnumerable<XElement> xListeStep = xEleSzenario.Descendants().Cast<XElement>().Where(elXX => elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == ID.ToString());

        // ElementAt(0) throws when no element has this ID; if the ID occurs more than once, the
        // first in document order is used.
        XElement eleStep = xListeStep.ElementAt(0);
        int myEtage = -1;
        // Example: children KopSchrEtage with values "1;4", "0;3" and "0;5" give 5, and "1;4" is
        // skipped because its first part is not 0.
        for (int i = 0; i < eleStep.Elements().Count(); i++)
        {
            XElement eleL = eleStep.Elements().ElementAt(i);

            if (eleL.Name == "KopSchrEtage")
            {
                string[] myStr = eleL.Value.Split(';');

                if (int.Parse(myStr[0]) == 0)
                {
                    myEtage = int.Parse(myStr[1]);
                }
            }
        }
        return myEtage;
    }
    #endregion
    //################################################################

    //################################################################
    // Batch-Bearbeitung
    #region Batch - Fahrempfehlung
    #endregion
    //################################################################


}
