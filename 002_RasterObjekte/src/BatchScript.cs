/*
 * Replays recorded batch steps onto a copied structure in the scene, and loads a scenario into a
 * pair of XML documents. Steps are elements under Batch/Body in xdoc[iWP]. copySubStep takes one
 * step and finds the matching object of the copy iDCopy through getBasisIDcopy or getBasisCopy.
 * Both follow IDchan or IDchanU links back to an element whose IdOri and IdBasisC tie it to that
 * copy. copySubStep then paints, deletes, adds or changes that object, and several methods save
 * the shared element xBasisX, repoint it and restore it afterwards. LoadSzenario gets the scenario
 * text, either directly or through a web coroutine, and passes it to myInit2, which fills the read
 * document, rebuilds the write document, records a scenario-load step and starts reading the batch
 * file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using RasterObjekte;
using UnityEngine.Networking;

public partial class Batch : MonoBehaviour
    {
    /// <summary>
    /// Applies one step element to the copy. It sets the running flags at entry and first paints an
    /// optional material. The step's Type then picks the action. If nothing opened a change (bChan
    /// still false), the existing object is tagged with the step ID instead. bProcessSubStepRunning
    /// is cleared at the end. This method clears bSubStepRunning only on the early return and in
    /// the Dmo, Wuerfel, painted-chan and unknown-type branches.
    /// </summary>
    private /*static*/ void copySubStep(XElement xElementCopy)
        {
        bProcessSubStepRunning = true;
        bAbbruchVonUnten = false;
        bSubStepRunning = true;
        bEndOfChange2 = false;
        // int.Parse throws if the ID attribute is missing or not numeric.
        iDOriLast = int.Parse(xElementCopy.Attribute("ID").Value);
        // Steps with MArt non or Type BeaTief need nothing on the copy: all flags are put into
        // their finished state, with bEndOfChange2 set, and the method returns at once.
        if (xElementCopy.Attribute("MArt") != null && xElementCopy.Attribute("MArt").Value == "non" ||
            xElementCopy.Attribute("Type") != null && xElementCopy.Attribute("Type").Value == "BeaTief")
        {
            bSubStepRunning = false;
            bProcessSubStepRunning = false;
            bAbbruchVonUnten = false;
            bEndOfChange2 = true;
            return;
        }
        // bBemalt records whether the painting block ran; the chan branches of Fenster1 and Tuer1
        // skip their change when it did. IdCopyAct starts at 0, which in those branches means the
        // ID is taken from the step and resolved.
        bBemalt = false;
        IdCopyAct = 0;
         matTyp matTypTmp = getParameterMaterial(xElementCopy);
         // Only a material other than matTyp.none leads to painting.
         if (matTypTmp != matTyp.none)
        {
            IdOriMalen = getAttributInt("ID");
           
            // beginChan and setBasis run only while no change is open; once bChan is true it stays
            // true, which also suppresses the tagging block at the end of the method.
            if (!bChan)
            {
                myIDact = beginChan(iDchanNeu, iDalt);
                setBasis(myIDact);
                bChan = true;
            }
                      
            int iD = getAttributInt("ID");
            
            // The step's ID is replaced by the iD of the corresponding object in the copy.
            iD = getBasisIDcopy(iD);
        
            // xBasisX and iDalt are saved here and restored after painting, because the path
            // lookup below repoints both at the step.
            XElement xBasisXMerk = xBasisX;
            int iDaltmerk = iDalt;
            iDalt = int.Parse(xElementCopy.Attribute("ID").Value);
            xBasisX = xElementCopy;
            xBasisX = getBasisChangedNeu(xBasisX);
            string Pfad = "";
            Pfad = getParameterString("Pfad");
            // Without its own Pfad, the step uses the path of the nearest earlier step. Each round
            // reads IDchan, looks up the element with that ID in the write document and moves
            // xBasisX to it. The walk stops at an element with a non-empty Pfad child or at an
            // IDchan of 0.
            if (Pfad == "")
           {
                bool bLauf = false;
                XElement xElementAlt = xBasisX;
                while (!bLauf)
                    {
                    idChanAct = getAttributInt("IDchan");
                    if (idChanAct == 0)
                        {
                        break;
                    }
                    // ElementAt(0) throws if no element carries that ID, and every descendant
                    // needs an ID attribute for the int.Parse in the filter.
                    query = from el in xdoc[iWP].Element("Batch").Element("Body").Descendants() where int.Parse(el.Attribute("ID").Value) == idChanAct select el;
                    XElement xEle = query.ElementAt(0);
                    Pfad = "";
                    // An element without a Pfad child makes Element("Pfad") null; the empty catch
                    // turns that into an empty path so the walk goes on.
                    try
                    {
                        Pfad = xEle.Element("Pfad").Value;
                    }

                    catch { }

                    if (Pfad != "")
                        {
                        bLauf = true;
                        // The stored path loses its final character before use, and xBasisX goes
                        // back to the step the walk started from.
                        Pfad = Pfad.Remove(Pfad.Length - 1);
                        xBasisX = xElementAlt;
                        break;
                    }

                    xBasisX = xEle;
                    
                    
                }
            }
            // The original's path is rewritten for the copy with PfadAktualisierenNeuC; an empty
            // result falls back to PfadAktualisierenAlt.
            if (Pfad != "")
            {
                string PfadN = PfadAktualisierenNeuC(Pfad, iD);
                if (PfadN == "")
                {
                    Pfad = PfadAktualisierenAlt(Pfad, iD);
                }
                else
                {
                    Pfad = PfadN;
                }

                // GameObject.Find returns null when the path names no active object, and the
                // GetComponent call then throws.
                GameObject other = GameObject.Find(Pfad);
                other.GetComponent<MatScript>().ChangeMaterial(matTypTmp);
                // bMalen runs with the field xEle temporarily set to xBasisX and bCopyMalen set;
                // xEle is restored right after.
                XElement xEleMerk = xEle;
                
                xEle = xBasisX;
                bCopyMalen = true;
               bMalen(other, matTypTmp, false, true);
                xEle = xEleMerk;
            }
            
            bBemalt = true;
            iDalt = iDaltmerk;
            xBasisX = xBasisXMerk;
        }

        // Del, Dmo, Wuerfel, Fenster1, Tuer1, Treppe and Lampe are handled; any other Type shows a
        // message and clears bSubStepRunning.
        string myTyp = xElementCopy.Attribute("Type").Value;
        if (myTyp == "Del") //löschen
        {
            // IDdel names the object to remove: its iDscript id goes to deleteStep, then the
            // GameObject is destroyed.
            int iIDdel = int.Parse( xElementCopy.Attribute("IDdel").Value);

                GameObject gamOb = getGameObjectNeu(iIDdel);
                iDscript myIdScript=gamOb.GetComponent<iDscript>();
                deleteStep(myIdScript.iD, "");
                Destroy(gamOb);
            
        }
        else if (myTyp == "Dmo")
        {
            
                // Dmo removes a model. The Pfad parameter of the step is rewritten for the copy
                // and looked up in the scene. The model is passed to deleteMod while xBasisX
                // points at the changed base. xBasisX is restored before Destroy, and setting
                // bChan here skips the tagging block.
                int iIDOri = getBasisIDcopy(getAttributInt("ID"));
                XElement xEleBasis1 = xBasisX;
                iDalt = int.Parse(xElementCopy.Attribute("ID").Value);
                xBasisX = xElementCopy;
                string PfadAlt3 = getParameterString("Pfad");
                PfadAlt3 = PfadAktualisierenNeuC(PfadAlt3, iIDOri);
                GameObject gOmodel = GameObject.Find(PfadAlt3);
                bChan = true;
                xBasisX = getBasisChangedNeu(xBasisX);
                deleteMod(gOmodel, bChan, "", 0);
                xBasisX = xEleBasis1;



                Destroy(gOmodel);
                bSubStepRunning = false;

        }
        else if (myTyp == "Wuerfel")
        {
            
            // Only the sub-step flag is cleared; unless painting opened a change, the tagging
            // block at the end runs for this step.
            bSubStepRunning = false;
        }
        else if (myTyp == "Fenster1")
        {
            // iID is the step's own ID while IdCopyAct is 0, otherwise IdCopyAct itself; only the
            // first case is later mapped through getBasisIDcopy.
            int iID = 0;
            if (IdCopyAct == 0)//modify
            {
                iID = getAttributInt("ID");
                
            }
            else //original
            {
                iID = IdCopyAct;
            }

            // xEleBasis1 keeps the step as the starting point for the path walk in the chan
            // branch.
            xBasisX = xElementCopy;
            XElement xEleBasis1 = xBasisX;
            
            // MArt neu adds a window through the Wand returned by getBasisCopy, passing posDiffKop
            // and iID, and opens a change. MArt chan changes an existing window, but only when
            // painting did not already handle this step.
            string sSubTyp = xElementCopy.Attribute("MArt").Value;
            switch (sSubTyp)
            {
                case "chan":
                    break;
                case "neu":

                    
                    Wand zK133 = getBasisCopy(xElementCopy).GetComponent<Wand>();
                    zK133.iDalt2 = iDalt;
                    zK133.OnButtonFenster1Pressed(true, true, posDiffKop, iID);
                    bChan = true;
                    break;
                default:
                    break;
            }

            if (sSubTyp == "chan" && !bBemalt)
            {
                
                if (IdCopyAct == 0)
                {
                    iID = getBasisIDcopy(iID);
                    
                }


                // Same Pfad lookup and IDchan walk as in the painting block, starting from
                // xEleBasis1.
                string Pfad = "";
                Pfad = getParameterString("Pfad");
                if (Pfad == "")
                {
                    bool bLauf = false;
                    XElement xElementAlt = xEleBasis1;
                    while (!bLauf)
                    {
                        idChanAct = getAttributInt("IDchan");

                        if (idChanAct == 0)
                        {
                            break;
                        }
                        query = from el in xdoc[iWP].Element("Batch").Element("Body").Descendants() where int.Parse(el.Attribute("ID").Value) == idChanAct select el;
                        XElement xEle = query.ElementAt(0);
                        Pfad = "";
                        try
                        {
                            Pfad = xEle.Element("Pfad").Value;

                        }

                        catch { }

                        if (Pfad != "")
                        {
                            bLauf = true;
                            Pfad = Pfad.Remove(Pfad.Length - 1);
                            xBasisX = xElementAlt;
                            break;
                        }
                        xBasisX = xEle;

                    }
                }
                if (Pfad != "")
                {
                    string PfadN = PfadAktualisierenNeuC(Pfad, iID);
                    if (PfadN == "")
                    {
                        Pfad = PfadAktualisierenAlt(Pfad, iID);
                    }
                    else
                    {
                        Pfad = PfadN;
                    }
                    // The window at the rewritten path gets the step ID as IdOri before
                    // BatchChange runs.
                    Fenster fenster = GameObject.Find(Pfad).GetComponent<Fenster>();
                    fenster.IdOri = int.Parse(xElementCopy.Attribute("ID").Value);
                    fenster.BatchChange();
                }

            }
            else if (sSubTyp == "chan") //bemalt
            {
                bSubStepRunning = false;
            }
        }
        else if (myTyp == "Tuer1")
        {

            // Mirrors Fenster1 for doors, with iDalt kept in iDAltSave and OnButtonTuer1Pressed
            // used for neu.
            int iID = 0;
            if (IdCopyAct == 0)//modify
            {
                iID = getAttributInt("ID");
            }
            else //original
            {
                iID = IdCopyAct;
            }

            iDAltSave = iDalt;
            xBasisX = xElementCopy;

            XElement xEleMerk = xBasisX;
            string sSubTyp = xElementCopy.Attribute("MArt").Value;
            switch (sSubTyp)
            {
                case "chan":
                    break;
                case "neu":

                    Wand waX = getBasisCopy(xElementCopy).GetComponent<Wand>();
                    waX.iDalt2 = iDalt;
                    waX.OnButtonTuer1Pressed(true, true, posDiffKop, iID);
                    bChan = true;
                    break;
                default:
                    break;
            }

            if (sSubTyp == "chan" && !bBemalt)
            {
                if (IdCopyAct == 0)//modify
                {
                    iID = getBasisIDcopy(iID);
                }

                string Pfad = "";
                Pfad = getParameterString("Pfad");
                if (Pfad == "")
                {
                    bool bLauf = false;
                    XElement xElementAlt = xEleMerk;
                    while (!bLauf)
                    {
                        idChanAct = getAttributInt("IDchan");
                        if (idChanAct == 0)

                        {
                            break;
                        }

                        query = from el in xdoc[iWP].Element("Batch").Element("Body").Descendants() where int.Parse(el.Attribute("ID").Value) == idChanAct select el;
                        XElement xEle = query.ElementAt(0);
                        Pfad = "";
                        try
                        {
                            Pfad = xEle.Element("Pfad").Value;

                        }

                        catch { }
                        if (Pfad != "")

                        {
                            bLauf = true;
                            Pfad = Pfad.Remove(Pfad.Length - 1);
                            xBasisX = xElementAlt;
                            break;

                        }
                        
                        xBasisX = xEle;

                    }
                }
                if (Pfad != "")
                {
                    string PfadN = PfadAktualisierenNeuC(Pfad, iID);
                    if (PfadN == "")
                    {
                        Pfad = PfadAktualisierenAlt(Pfad, iID);
                    }
                    else
                    {
                        Pfad = PfadN;
                    }
                    // The door at the rewritten path gets the step ID as IdOri before BatchChange
                    // runs.
                    Tuer tuer = GameObject.Find(Pfad).GetComponent<Tuer>();
                    tuer.IdOri = int.Parse(xElementCopy.Attribute("ID").Value);
                    tuer.BatchChange();
                }

            } else if (sSubTyp == "chan") //bemalt
            {
                bSubStepRunning = false;
            }
        }
        else if (myTyp == "Treppe")
        {
        }
        else if (myTyp == "Lampe")
        {

            // iDalt becomes the step ID after its previous value is kept in iDAltSave.
            int iID = getAttributInt("ID");
            iDAltSave = iDalt;
            iDalt = int.Parse(xElementCopy.Attribute("ID").Value);

            string sSubTyp = xElementCopy.Attribute("MArt").Value;
            switch (sSubTyp)
            {
                case "neu":

                    // For neu, the Bauplatte is resolved from xBasisX as it stands before xBasisX
                    // is repointed to the step.
                    Bauplatte zK1 = getBasisIDcopy(xBasisX).GetComponent<Bauplatte>();
                    xBasisX = xElementCopy;
                    zK1.OnButtonLampeNeuPressed(true, true, posDiffKop, int.Parse(xElementCopy.Attribute("ID").Value));
                    bChan = true;
                    break;
                default:
                    // For any other MArt, xBasisX is pointed at the step first; the Lampe found
                    // from it is flagged bCopy and given the step ID as IdOri.
                    xBasisX = xElementCopy;
                    Lampe zL = getBasisIDcopy(xBasisX).GetComponent<Lampe>();
                    xBasisX = xElementCopy;
                    zL.bCopy = true;
                    zL.IdOri = int.Parse(xElementCopy.Attribute("ID").Value);
                    zL.BatchChange(true, posDiffKop);
                    break;

            }

        }
        else
        {

            myInaktivScript.MessageBox("Unbekannter Substep");
            bSubStepRunning = false;
        }
        
        // Reached when no branch opened a change. xBasisX moves to the changed base, and its
        // IDchan names the object, looked up by getGameObjectChanAlt and then by getGameObjectAlt.
        // The object's iDscript receives the step ID as iDalt and the current reload cycle, and
        // both IDs go to GOSuchenAdd.
        if (!bChan)
        {
         
            UnityEngine.Debug.Log("Änderung ohne Inhalt");
            GameObject goNeu = null;
            int xIdOri = int.Parse(xElementCopy.Attribute("ID").Value);

            xBasisX = getBasisChanged(xBasisX);
            int iIDchanOri = getAttributAltInt("IDchan");
            goNeu = getGameObjectChanAlt(iIDchanOri);
            if (goNeu == null)
            {
                goNeu = getGameObjectAlt(iIDchanOri);
            }
            // A null object or a missing iDscript throws inside the try and is ignored, so the
            // step stays untagged.
            try
            {
                myIdScript = goNeu.GetComponent<iDscript>();
                myIdScript.iDalt = xIdOri;
                myIdScript.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myIdScript.gameObject, xIdOri, myIdScript.iD);
            }
            catch { } //Wuerfel
        }
        // Only this flag is cleared on every path that reaches the end of the method.
        bProcessSubStepRunning = false;


    }

    /// <summary>
    /// Marks a change as open, which makes copySubStep skip its final tagging block.
    /// </summary>
    public void setBChan() { bChan = true; }
    
    /// <summary>
    /// Returns the PfadKopie parameter of the copy iDCopy, with xBasisX saved and restored around
    /// the lookup.
    /// </summary>
    public string getPathCopy()
    { XElement xErhalt = xBasisX; 
        setBasisC(iDCopy);
        string sReturn = getParameterString("PfadKopie");
        xBasisX = xErhalt;
        return sReturn;
    }
    /// <summary>
    /// Only the GameObject is returned; the iD filled by the ref overload is dropped.
    /// </summary>
    private GameObject getBasisIDcopy(XElement xElementCopy)
    
    { GameObject gReturn = null; int iID = 0;
        getBasisIDcopy(xElementCopy,ref gReturn, ref iID);
        return gReturn;
    }

    /// <summary>
    /// Returns the iD, in the copy, of the object for the element with ID iD in xBasis; xBasisX is
    /// saved and restored around the lookup.
    /// </summary>
    public int getBasisIDcopy(int iD)
    {        
        XElement xErhalt = xBasisX;        
        GameObject myGame = null ; int iID1=0;
        setBasisC();


        // The first element with that ID is used; none throws, and a descendant without an ID
        // attribute makes the filter throw.
        XElement xEle = xBasis.Descendants().Cast<System.Xml.Linq.XElement>().
            Where(elXX => elXX.Attribute("ID").Value == iD.ToString()).ElementAt(0);
        getBasisIDcopy(xEle, ref myGame ,ref iID1);
        xBasisX = xErhalt;
        return iID1;
    }
    /// <summary>
    /// Walks back from the given step to the step that created or changed the object. It then finds
    /// the element in xBasis whose IdOri is that step's ID and whose IdBasisC, minus its final
    /// character, equals iDCopy. Its GameObject and iDscript id are returned through the ref
    /// arguments.
    /// </summary>
    private void getBasisIDcopy(XElement xElementCopy,ref GameObject myGame, ref int iID)
        { // bei Change... oder copy..  probiert, zur kopie den zeitlich letzten Step zu finden.
        setBasisC();
        XElement xElementAct, xCont;
            xElementAct = xElementCopy;
            xCont = xdoc[iWP].Element("Batch").Element("Body");
            // Follows the IDchan or IDchanU links for at most 100 hops and stops at the first step
            // whose MArt is mod, neu or non, or at a step with no link (an object's own new step);
            // if none is reached, the last visited step is used.
            for (int i = 0; i < 100; i++)
            {
                // The filter reads xElementAct when the query is enumerated, so Count and
                // ElementAt both use the current step; a step with both IDchan and IDchanU takes
                // the first element matching either.
                IEnumerable<XElement> queryAct = from el in xCont.Descendants() where(xElementAct.Attribute("IDchan") != null && el.Attribute("ID").Value==xElementAct.Attribute("IDchan").Value)|| ( xElementAct.Attribute("IDchanU") != null && el.Attribute("ID").Value == xElementAct.Attribute("IDchanU").Value) select el;

                if (queryAct.Count() == 0)
                {
                    break;
                }
                xElementAct = queryAct.ElementAt(0);
                // Every element reached needs an MArt attribute, otherwise .Value throws.
                if (xElementAct.Attribute("MArt").Value == "mod" || xElementAct.Attribute("MArt").Value == "neu"
                    || xElementAct.Attribute("MArt").Value == "non")
                {
                    break;
                }
            }
            string sQ = xElementAct.Attribute("ID").Value;
                // Example: with iDCopy 4 and step ID 12, an element with IdOri 12 and IdBasisC
                // text of 4 plus one trailing character matches. An element with IdOri but no
                // IdBasisC child makes the filter throw.
                IEnumerable<XElement> queryBasis = from elXX in xBasis.Descendants()
                    where elXX.Attribute("IdOri") != null && elXX.Attribute("IdOri").Value == sQ
                    && elXX.Element("IdBasisC").Value.Remove(elXX.Element("IdBasisC").Value.Length - 1) == iDCopy.ToString()
                    select elXX;
            int iAnz = queryBasis.Count();

            // The first match is used; no match throws ArgumentOutOfRangeException.
            int iIDBasis = int.Parse(queryBasis.ElementAt(0).Attribute("ID").Value);
            myGame = getGOSuchenNeu(iIDBasis);
            iDscript scr = myGame.GetComponent<iDscript>();
            iID = scr.iD;

    }

    /// <summary>
    /// Returns the object in the copy iDCopy that stands for the base of a step. The base ID is
    /// IDchanU if present, else IDchan, else empty. When exactly one element in the write body has
    /// that IdOri and a matching IdBasisC, it is used. Otherwise IDchan links are followed from the
    /// base element, for up to 100 hops, until one ID matches exactly once.
    /// </summary>
    public GameObject getBasisCopy(XElement xElementCopy)
    {
        XElement xBase = xdoc[iWP].Element("Batch").Element("Body"); 
        string S = "";
        if (xElementCopy.Attribute("IDchanU") != null)
        {
            S = xElementCopy.Attribute("IDchanU").Value;
        }
        else if (xElementCopy.Attribute("IDchan") != null)
        {
            S = xElementCopy.Attribute("IDchan").Value;
        }
        //else bei neu wird S=""

        IEnumerable<XElement> queryBasis = from elXX in xBase.Descendants()
                where elXX.Attribute("IdOri") != null && elXX.Attribute("IdOri").Value == S
                && elXX.Element("IdBasisC").Value.Remove(elXX.Element("IdBasisC").Value.Length - 1)
                == iDCopy.ToString()
                select elXX;
        int count = queryBasis.Count();
        if (count ==1)
        { }
        else
        {
            // The element with ID S must exist and carry IDchan; when no element has that ID,
            // ElementAt(0) throws.
            XElement xAn1 = xBase.Descendants().Cast<System.Xml.Linq.XElement>().
            Where(elXX => elXX.Attribute("ID")!=null && elXX.Attribute("ID").Value == S).ElementAt(0);
            string iIDchan = xAn1.Attribute("IDchan").Value;
            // An empty IDchan ends the walk.
            for (int i = 0; i < 100; i++)
            {
                if(iIDchan == "")
                {
                    break;
                }
                queryBasis = from elXX in xBase.Descendants()
                        where elXX.Attribute("IdOri") != null && elXX.Attribute("IdOri").Value == iIDchan
                        && elXX.Element("IdBasisC").Value.Remove(elXX.Element("IdBasisC").Value.Length - 1)
                        == iDCopy.ToString()
                        select elXX;
                if (queryBasis.Count() == 1)
                {
                    break;
                }
                XElement xAn = xBase.Descendants().Cast<System.Xml.Linq.XElement>().
            Where(elXX => elXX.Attribute("ID") != null && elXX.Attribute("ID").Value == iIDchan).ElementAt(0);
                iIDchan = xAn.Attribute("IDchan").Value;

            }
        }
        // queryBasis is deferred, so ElementAt(0) evaluates it with the current iIDchan. If the
        // walk ended without a single match, the first of several matches is taken, and none
        // throws.
        XElement xEle31 = queryBasis.ElementAt(0);
        int iK = int.Parse(xEle31.Attribute("ID").Value);

        return getGOSuchenNeu(iK);
    }

   
    /// <summary>
    /// Turns the plate number in the old path's last segment, minus the number in the new path from
    /// getPfadR, into an offset among the parent's Bauplatte children. Example: an old path ending
    /// Container2/Bauplatte5 and a new one ending Bauplatte2 give 3, so the fourth child with a
    /// Bauplatte component is returned.
    /// </summary>
    private GameObject GetBPLtoModify(string myPath400, int myIdBasis400, GameObject myObChangedBasis)
    {
        string[] sSplit = myPath400.Split('/'); // der alte Pfad
        int myZaehlerBplChanged = 0;
        // A last segment no longer than Bauplatte, or Bauplatte followed by Fundament, counts as
        // 0. BauplatteDecke7 gives 7 and Bauplatte3 gives 3; any other suffix must be numeric, or
        // int.Parse throws.
        if (sSplit[sSplit.Length - 1].Length <= "Bauplatte".Length || sSplit[sSplit.Length - 1].Substring("Bauplatte".Length) == "Fundament")
        {
            myZaehlerBplChanged = 0;
        }
        else if (sSplit[sSplit.Length-1].StartsWith("BauplatteDecke"))
            { 
            myZaehlerBplChanged =int.Parse(sSplit[sSplit.Length - 1].Substring("BauplatteDecke".Length));
        }
        else
        {
            myZaehlerBplChanged =int.Parse(sSplit[sSplit.Length - 1].Substring("Bauplatte".Length));
        }

        string[] sSplitNeu = getPfadR(myIdBasis400).Split('/');

        // myObChangedBasis comes back unchanged when the new path has at most one segment or the
        // old plate's parent segment does not start with Container.
        if (sSplitNeu.Length <= 1) { return myObChangedBasis; }
        if (!sSplit[sSplit.Length - 2].StartsWith("Container")) { return myObChangedBasis; }

        int myZaehlerBplChangedNeu = 0;
        // The new number is read the same way, but with no BauplatteDecke case.
        if(sSplitNeu[sSplitNeu.Length - 1].Length > "Bauplatte".Length)
        {
            if (sSplitNeu[sSplitNeu.Length - 1].Substring("Bauplatte".Length) == "Fundament")
            {
                myZaehlerBplChangedNeu = 0;
            }
            else
            {
                myZaehlerBplChangedNeu = int.Parse(sSplitNeu[sSplitNeu.Length - 1].Substring("Bauplatte".Length));
            }
        }
        else
        {
            myZaehlerBplChangedNeu = 0;
        }
        int idiff =  myZaehlerBplChanged - myZaehlerBplChangedNeu;
       
        Transform parent = myObChangedBasis.transform.parent;

        int myIndexBpl = 0;
        // Children without a Bauplatte component are neither matched nor counted; a negative
        // offset, or one past the last plate, yields null.
        for (int i = 0; i < parent.childCount; i++)
        {
            Bauplatte zBpl = parent.GetChild(i).GetComponent<Bauplatte>();

            if (zBpl != null)
            {
                if (myIndexBpl == idiff)
                {
                    return zBpl.gameObject;
                }
                
                    myIndexBpl++;
                
            }
        }
        return null; 
    }
    /// <summary>
    /// Reloads testtest2 when that scene is loaded, otherwise loads SzeneMinimiert.
    /// allowSceneActivation lets the scene activate as soon as it is ready, and iNumStepAct goes
    /// back to 0.
    /// </summary>
    public void Reset()
    {
        AsyncOperation myAsyncOperation1 = null;
        if (SceneManager.GetSceneByName("testtest2").isLoaded)
            // Loads the scene in a background thread without blocking the main thread, returns an asynchronous operation that is used to track the scene load progress 
        {
             myAsyncOperation1 = SceneManager.LoadSceneAsync("testtest2");

        }
        if (myAsyncOperation1 == null)
        {
             myAsyncOperation1 = SceneManager.LoadSceneAsync("SzeneMinimiert");
        }
        myInaktivScript.MessageBox("Bitte warten, Szene wird neu geladen");
        myAsyncOperation1.allowSceneActivation = true;
        iNumStepAct = 0;
    }
    /// <summary>
    /// mySzenarioMerk must be set before myInit2 runs, since myInit2 uses it for the SzenarioLaden
    /// step and its path. On PlatformSwitcher 2 or 3 the WebDateiLaden coroutine fetches the file
    /// and calls myInit2 later. Otherwise the file is read at once from the relative
    /// Szenariodateien folder, and ReadAllText throws if it is missing.
    /// </summary>
    public void LoadSzenario(string mySzenario) //szenario.xml bereits vorhanden
    {
        bSzenarioWirdGeladen = true;
        mySzenarioMerk = mySzenario; //nach dem Laden
        string datei = "";
        if (myInaktivScript==null)
        {
            // GameObject.Find returns null when no active InaktivierbareObjekte exists, and
            // GetComponent then throws.
            myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
        }
        if (myInaktivScript.PlatformSwitcher()==2|| myInaktivScript.PlatformSwitcher() == 3)
        {
           StartCoroutine(WebDateiLaden("Szenariodateien/" + mySzenario + ".xml",new LadenCallback(myInit2)));
        }
        else
        {

            datei = System.IO.File.ReadAllText("Szenariodateien/" + mySzenario + ".xml");
            myInit2(datei);
        }

    }
    /// <summary>
    /// Index 0 is the read document and index 1 the write document. With text, the scenario is
    /// parsed into the read document, and its largest ID and Level1 go into iD[iRP] and
    /// iNumStep[iRP]. With empty text, the read document gets header1 and the version entries. The
    /// write document is always rebuilt, a SzenarioLaden step is recorded in it, and
    /// BatchdateiKomplettEinlesen starts as a coroutine.
    /// </summary>
    void myInit2(string text)
    {
        iRP = 0;
        iWP = 1;


        xdoc[iRP] = new System.Xml.Linq.XDocument();


        if (text != "")
        {
            xdoc[iRP] = System.Xml.Linq.XDocument.Parse(text);
            xBasisR = xdoc[iRP].Element("Batch").Element("Body"); //read von Datei
            xBasisX = xBasisR; //write

            //der größte iD aus dem Batch-File

            IEnumerable<XElement> queryR = from XElement el in xBasisR.Descendants() select el;

            // iD[iRP] and iNumStep[iRP] are only raised, never reset here, so each ends as the
            // larger of its prior value and the file's maximum. Example: IDs 3, 9 and 5 with iD[0]
            // at 0 give 9; every descendant needs a numeric ID.
            for (int i = 0; i < queryR.Count(); i++)
            {
                string val = queryR.ElementAt(i).Attribute("ID").Value;

                if (int.Parse(val) > iD[iRP])
                    {
                        iD[iRP] = int.Parse(val);
                    }
                XAttribute xAt = null;
                try
                {
                    xAt = queryR.ElementAt(i).Attribute("Level1");
                   }
                catch { xAt = null; }

                if (xAt != null && int.Parse(xAt.Value) > iNumStep[iRP])
                {
                    iNumStep[iRP] = int.Parse(xAt.Value);
                }
            }

        }
        else  //Header in den Puffer Batch
        {
            // iRP is 0 here, so xdoc[0] is the read document and xBasisR below is its Body.
            xdoc[0] = System.Xml.Linq.XDocument.Parse(header1);
            xdoc[0].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
            xdoc[0].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionUnity", myVersionen.VersionUnity));
            xdoc[0].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionSzene", myVersionen.VersionScene));
            xdoc[0].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("Plattform", myVersionen.Platform));
            xdoc[0].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("DatumBuild", myVersionen.DatumBuild));

            xBasisR = xdoc[iRP].Element("Batch").Element("Body"); //read von Datei
            xBasisX = xBasisR; //write
        }
        

        // The write document is replaced on every call, so anything recorded in the previous one
        // is no longer reachable through xdoc[iWP].
        xdoc[iWP] = new System.Xml.Linq.XDocument();

        xdoc[iWP] = System.Xml.Linq.XDocument.Parse(header1);


        DateTime dateThen5 = System.DateTime.Now;
        // Created uses DateTime.Now.ToString(), so its format follows the current culture.
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("Created", dateThen5.ToString()));
       
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionBatchdatei", myVersionen.VersionBatchdatei));
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionUnity", myVersionen.VersionUnity));
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("VersionSzene", myVersionen.VersionScene));
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("Plattform", myVersionen.Platform));
        xdoc[iWP].Element("Batch").Element("Header").Add(new System.Xml.Linq.XElement("DatumBuild", myVersionen.DatumBuild));
        xBasis = xdoc[iWP].Element("Batch").Element("Body");

        SchreibzyklusEintragen();
        // The scenario path is stored as PfadSzenario between beginStep and endStep, using the id
        // beginStep returned. iNumStepAct is then reset before the coroutine reads the whole batch
        // file.
        int id = beginStep(mySzenarioMerk,1, "SzenarioLaden");

       
        addParameter("PfadSzenario", "Szenariodateien/" + mySzenarioMerk  +".xml");
        endStep(id);
        iNumStepAct = 0;
        StartCoroutine(BatchdateiKomplettEinlesen());

    }
}
