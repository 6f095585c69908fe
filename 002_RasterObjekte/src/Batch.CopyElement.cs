/*
 * Replays recorded building steps as a copy. copyElement takes one XML step element and skips
 * those marked as not to be copied. For the rest, its Type and MArt attributes decide whether it
 * places a new object through the camera or base-plate scripts, hands an existing copy to its
 * BatchChange with the offset posDiffKop, or applies a recorded deletion. Many helpers read the
 * shared Batch fields xBasis and xBasisX, so branches often save both, switch the basis, and
 * restore them. The flags bStepRunning, bAbbruchVonUnten and bEndOfChange2 report whether a step
 * finished at once. endBeaTief closes a BeaTief section by shifting terrain, base plate and an
 * optional copied object by myNegPos, then records or deletes the BeaTief step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

    public partial class Batch : MonoBehaviour
    {
        public void endBeaTief(bool bAlt)
        {
            // When bIdCopyFehlt is set nothing is moved, destroyed or recorded, and IDBeginBeaTief
            // also keeps its current value.
            if (bIdCopyFehlt) return;
            
            // An iDCopyTief of -2 skips moving a copied object here, and further down it makes the
            // opening step get deleted instead of closed with an End step.
            if (bBeaTief && iDCopyTief != -2)
            {
                Transform myTransGameObjekt = null;

                // bAlt selects whether the id is looked up with getGOSuchenAlt or getGOSuchenNeu;
                // a null result just leaves the object where it is.
                if (bAlt)
                {
                    GameObject myTerrainTemp = getGOSuchenAlt(iDCopyTief);
                    if (myTerrainTemp != null) myTransGameObjekt = myTerrainTemp.transform;
                }
                else
                {
                    GameObject myTerrainTemp = getGOSuchenNeu(iDCopyTief);
                    if (myTerrainTemp != null) myTransGameObjekt = myTerrainTemp.transform;
                }

                if (myTransGameObjekt != null)
                    myTransGameObjekt.position = myTransGameObjekt.position + (float) myNegPos * Vector3.up;
            }
            
            // These steps run whatever bBeaTief is: the temporary instances are destroyed and the
            // base plate and terrain are shifted by myNegPos along world up, the same amount
            // applied to the copied object above.
            Destroy(myBauplatte1InstTemp);
            myBauplatte1.transform.position = myBauplatte1.transform.position + (float) myNegPos * Vector3.up;
            Destroy(myTerrainInst);
            myTerrain.transform.position = myTerrain.transform.position + (float) myNegPos * Vector3.up;
            bBeaTief = false;

            if (iDCopyTief != -2)
            {
                // Both basis elements are saved because setBasis() is switched in only while the
                // End step is written; afterwards the caller's values are put back.
                XElement xBasisT = xBasis;
                XElement xBasisXT = xBasisX;
                setBasis();
                beginStep("End",1,"BeaTief");
                // The End step stores IdBegin, the id of the step that opened this BeaTief
                // section.
                addParameter("IdBegin",IDBeginBeaTief);
                IDBeginBeaTief = int.MinValue;
                xBasis = xBasisT;
                xBasisX = xBasisXT;
            }
            else
            {
                // With iDCopyTief at -2 the opening BeaTief step is removed instead of being
                // closed.
                deleteStep(IDBeginBeaTief,"BeaTief");                
            }

            // int.MinValue is written on both paths, so after this call no begin id is kept.
            IDBeginBeaTief = int.MinValue;
        }

        /// <summary>
        /// Dispatches one recorded step on its Type attribute, with MArt picking change (chan),
        /// modification (mod) or, for any other or missing value, placement of a new object. ID
        /// must exist and parse as int, and Type must exist, or an exception is thrown before
        /// anything is dispatched.
        /// </summary>
        private void copyElement(XElement xElementCopy)
        {
            bool bChanging = false;
            bool bModding = false;
            
            // Cleared on entry and set again at the end, so it is false only while a step is being
            // dispatched, and it stays false if a callee throws.
            bEndOfChange2 = false;
            // iDOriLast records the source id even for steps that are skipped right below.
            iDOriLast = int.Parse(xElementCopy.Attribute("ID").Value);
                
            // Steps with MArt non, and BeaTief or Kopieren steps themselves, are not replayed: the
            // step is marked finished at once and nothing else changes.
            if ((xElementCopy.Attribute("MArt") != null && xElementCopy.Attribute("MArt").Value == "non") ||
                xElementCopy.Attribute("Type").Value == "BeaTief" || xElementCopy.Attribute("Type").Value == "Kopieren")
            {
                bStepRunning = false;
                bAbbruchVonUnten = false;
                bEndOfChange2 = true;

                return;
            }

            // Only chan and mod are told apart; any other MArt leaves both flags false, and the
            // branches below then treat the step as a new placement.
            if (xElementCopy.Attribute("MArt") != null && xElementCopy.Attribute("MArt").Value == "chan")
            {
                bChanging = true;
            } else if (xElementCopy.Attribute("MArt") != null && xElementCopy.Attribute("MArt").Value == "mod")
            {
                bModding = true;
            }

            // Haus1 and HausRumpf differ only in the first argument to Haus1Pressed and in
            // HausRumpf not setting xBasisX for a change; neither has a separate mod branch.
            if (xElementCopy.Attribute("Type").Value == "Haus1")
            {
                if (bChanging)
                {
                    // A changed house that has a form attribute is not rebuilt: the step is marked
                    // finished and its ID is registered with GOSuchenAdd, with 0 as the last
                    // argument.
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                                
                        int iIdCur = int.Parse(xElementCopy.Attribute("ID").Value);
                        // getBasisChanged resolves the element this change refers to, and the
                        // object getGameObjectAlt returns for that element's ID is registered
                        // under the step's own ID.
                        int iIdAct = int.Parse(getBasisChanged(xElementCopy).Attribute("ID").Value);
                        GameObject myGameObject = getGameObjectAlt(iIdAct);
                        GOSuchenAdd(myGameObject, iIdCur, 0);
                    }
                    else
                    {
                        // setBasisC switches the shared basis before getBasisCopy finds the copied
                        // house and is not undone here; IDchan must exist and parse as int for
                        // BatchChange.
                        setBasisC();
                        string sIdChan = xElementCopy.Attribute("IDchan").Value;
                        Haus myHausScript = getBasisCopy(xElementCopy).GetComponent<Haus>();
                        myHausScript.bCopy = true;
                        xBasisX = xElementCopy;
                                
                        myHausScript.BatchChange(false, int.Parse(sIdChan), true,posDiffKop);
                    }
                }
                else
                {
                    // A new house: the basis is set from the step's own ID, and the same ID goes
                    // to Haus1Pressed together with the offset posDiffKop.
                    setBasis(int.Parse(xElementCopy.Attribute("ID").Value));
                    myStillstandskameraScript.Haus1Pressed(false,true,int.Parse(xElementCopy.Attribute("ID").Value),true, posDiffKop);
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "HausRumpf")
            {
                if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                                
                        int iIdCur = int.Parse(xElementCopy.Attribute("ID").Value);
                        int iIdAct = int.Parse(getBasisChanged(xElementCopy).Attribute("ID").Value);
                        GameObject weg = getGameObjectAlt(iIdAct);
                        GOSuchenAdd(weg, iIdCur, 0);
                    }
                    else
                    {
                        setBasisC();
                        string sIdChan = xElementCopy.Attribute("IDchan").Value;
                        Haus myHausScript = getBasisCopy(xElementCopy).GetComponent<Haus>();
                        myHausScript.bCopy = true;
                                
                        myHausScript.BatchChange(false, int.Parse(sIdChan), true,posDiffKop);
                    }
                }
                else
                {
                    setBasis(int.Parse(xElementCopy.Attribute("ID").Value));
                    myStillstandskameraScript.Haus1Pressed(true,true,int.Parse(xElementCopy.Attribute("ID").Value),true, posDiffKop);
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Bauplatte")
            {
                // A modification is applied to the copy of the base plate, which is found at the
                // same child index under the copy's parent as the original has under its own
                // parent.
                if (bModding)
                {
                    // The basis is saved so the query can run on the copy basis from setBasisC;
                    // the caller's basis is put back as soon as the query is built.
                    XElement xBasisT = xBasis;
                    XElement xBasisXT = xBasisX;
                    setBasisC();
                    string sIdChan = xElementCopy.Attribute("IDchan").Value;
                    // xBasis.Descendants() is bound now, so restoring xBasis below does not change
                    // what is searched; the filter runs only at ElementAt. A match has IdOri equal
                    // to IDchan and an IdBasisC child that equals iDCopy once its last character
                    // is dropped, e.g. with iDCopy 57, 57 plus one trailing character matches.
                    // Every element with IdOri must have an IdBasisC child.
                    IEnumerable<XElement> cSC = from el in xBasis.Descendants().Cast<XElement>()
                        where el.Attribute("IdOri") != null && el.Attribute("IdOri").Value == sIdChan && el.Element("IdBasisC").Value.Remove(el.Element("IdBasisC").Value.Length - 1) == iDCopy.ToString()
                        select el;
                    xBasis = xBasisT;
                    xBasisX = xBasisXT;

                    // The original's path is split on '/': for A/B/C the last part C is its name,
                    // and removing it leaves A/B/, which GameObject.Find uses for the parent.
                    string sPfad = getPfad(int.Parse(xElementCopy.Attribute("ID").Value));
                    string[] sTeile = sPfad.Split(new[] {'/'});
                    GameObject cParTemp = GameObject.Find(sPfad.Remove(sPfad.Length - sTeile[sTeile.Length - 1].Length));
                    GameObject myBauplatteTemp = cParTemp.transform.GetChild(0).gameObject;

                    // iNBp becomes the original's sibling index under its parent; it stays -1 if
                    // no child has that name, and GetChild(-1) further down then throws.
                    int iNBp = -1;
                    
                    for (int i = 0; i < cParTemp.transform.childCount; i++)
                    {
                        if (cParTemp.transform.GetChild(i).name == sTeile[sTeile.Length - 1])
                        {
                            iNBp = i;
                            break;
                        }
                    }
                    // ElementAt(0) takes the first match and throws if there is none; each
                    // ElementAt call runs the query again, here and two lines below.
                    int iId = int.Parse(cSC.ElementAt(0).Attribute("ID").Value);
                    GameObject myGONeu = getGameObjectNeu(iId);
                    string sTemp2 = getPfadname(myGONeu);

                    string[] sTeile2 = sTemp2.Split(new[] {'/'});
                    // The copy's path is trimmed to its parent the same way, and the child at
                    // index iNBp is taken as the modified plate, so both parents must order their
                    // children alike.
                    sTemp2 = sTemp2.Remove(sTemp2.Length - sTeile2[sTeile2.Length - 1].Length);
                    cParTemp = GameObject.Find(sTemp2);
                    GameObject myBauplatte2 = getGOSuchenNeu(int.Parse(cSC.ElementAt(0).Attribute("ID").Value));
                    GameObject myBP = cParTemp.transform.GetChild(iNBp).gameObject;
                    myBauplatte = myBP.GetComponent<RasterObjekte.Bauplatte>();
                    // A plate named Bauplatte1 is not modified; the step simply ends through
                    // stepEnd.
                    if (myBauplatte.name != "Bauplatte1")
                    {
                        // The new modification step records the source ID as IdOri and iDCopy as
                        // IdBasisC, the same keys the copy lookups in this method match on.
                        beginMod(myBP, 1, "Bauplatte");
                        addAttribute("IdOri", int.Parse(xElementCopy.Attribute("ID").Value));
                        addParameter("IdBasisC", iDCopy);
                        bChan = true;
                        // Both basis elements point at the source step while BatchChange runs, and
                        // they are not restored in this branch.
                        xBasis = xElementCopy;
                        xBasisX = xElementCopy;
                        myBauplatte.GetComponent<RasterObjekte.Bauplatte>().bCopy = true;
                                
                        myBauplatte.BatchChange(bChan, true, posDiffKop);
                    }
                    else
                    {
                        stepEnd();
                    }
                }
                else if (bChanging)
                {
                    // A changed plate with a form attribute only ends the step; unlike Haus1, no
                    // id is registered.
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        // The copy's iDscript gets the current iDalt as both old ids and the
                        // current reload cycle, and GOSuchenAdd links iDalt to the object's own
                        // iD, which is also kept in iDchanNeu; Wand, Etage, Treppe, the plants,
                        // Kugelgenerator and Bombe repeat this pattern.
                        GameObject myBauplatteTemp = getBasisIDcopy(xElementCopy);
                        RasterObjekte.Bauplatte myScript = myBauplatteTemp.GetComponent<RasterObjekte.Bauplatte>();
                        myScript.bCopy = true;
                        iDscript myBauplatteiDscript = myBauplatteTemp.GetComponent<iDscript>();
                        myBauplatteiDscript.iDChanAlt = iDalt;
                        myBauplatteiDscript.iDalt = iDalt;
                        myBauplatteiDscript.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myBauplatteiDscript.gameObject, myBauplatteiDscript.iDalt,
                            myBauplatteiDscript.iD);
                        iDchanNeu = myBauplatteiDscript.iD;
                        bChan = false;
                        xBasisX = xElementCopy;
                        myScript.BatchChange(bChan, true,posDiffKop);
                    }
                }
                else
                {
                    // A new plate: xBasisX points at the step before the camera script places it,
                    // and bChan is set only after that call returns.
                    xBasisX = xElementCopy;
                    myStillstandskameraScript.OnButtonBauplatteNeuPressed(true, true, posDiffKop);
                    bChan = true;
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Wand")
            {
                // Same lookup as the plate modification, except that the copy's path comes from
                // PfadAktualisierenNeuC with the matched id, no plate name is excluded, and the
                // basis stays as restored.
                if (bModding)
                {
                    XElement xBasisT = xBasis;
                    XElement xBasisXT = xBasisX;
                    setBasisC();
                    string sIdChan = xElementCopy.Attribute("IDchan").Value;
                    IEnumerable<XElement> cSC = from el in xBasis.Descendants().Cast<XElement>()
                                                where el.Attribute("IdOri") != null && el.Attribute("IdOri").Value == sIdChan && el.Element("IdBasisC").Value.Remove(el.Element("IdBasisC").Value.Length - 1) == iDCopy.ToString()
                                                select el;
                    xBasis = xBasisT;
                    xBasisX = xBasisXT;
                    
                    string sPfad = getPfad(int.Parse(xElementCopy.Attribute("ID").Value));
                    string[] sTeile = sPfad.Split(new[] {'/'});
                    GameObject cParTemp = GameObject.Find(sPfad.Remove(sPfad.Length - sTeile[sTeile.Length - 1].Length));
                    int iNBp = -1;
                    
                    for (int i = 0; i < cParTemp.transform.childCount; i++)
                    {
                        if (cParTemp.transform.GetChild(i).name == sTeile[sTeile.Length - 1])
                        {
                            iNBp = i;
                            break;
                        }
                    }
                    int iId = int.Parse(cSC.ElementAt(0).Attribute("ID").Value);
                    // PfadAktualisierenNeuC turns the original's path, with the matched id iId,
                    // into the path whose parent holds the copy; the last part is cut off as
                    // before.
                    sPfad = PfadAktualisierenNeuC(sPfad, iId);
                    
                    sTeile = sPfad.Split(new[] {'/'});
                    sPfad = sPfad.Remove(sPfad.Length - sTeile[sTeile.Length - 1].Length);
                    cParTemp = GameObject.Find(sPfad);
                    GameObject myWP = cParTemp.transform.GetChild(iNBp).gameObject;
                    myWand = myWP.GetComponent<Wand>();
                    beginMod(myWP, 1, "Wand");
                    addAttribute("IdOri", int.Parse(xElementCopy.Attribute("ID").Value));
                    addParameter("IdBasisC", iDCopy);

                    bChan = true;
                    myWand.BatchChange(bChan, true,posDiffKop);
                }
                else if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myWandTemp = getBasisIDcopy(xElementCopy);
                        Wand myScript = myWandTemp.GetComponent<Wand>();
                        myScript.bCopy = true;
                        iDscript myWandiDscript = myWandTemp.GetComponent<iDscript>();
                        myWandiDscript.iDChanAlt = iDalt;
                        myWandiDscript.iDalt = iDalt;
                        myWandiDscript.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myWandiDscript.gameObject, myWandiDscript.iDalt, myWandiDscript.iD);
                        iDchanNeu = myWandiDscript.iD;
                        bChan = false;
                        xBasisX = xElementCopy;
                        myScript.BatchChange(bChan, true,posDiffKop);
                    }
                }
                else
                {
                    // After a new wall is placed, myWand is taken from the camera script's
                    // myWandScript so later steps can use it.
                    xBasisX = xElementCopy;
                    myStillstandskameraScript.OnButtonMauerBauenPressed(true,true,posDiffKop);
                    myWand = myStillstandskameraScript.myWandScript;
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Etage")
            {
                // Same lookup as the wall modification; the floor is also marked bCopy before
                // BatchChange.
                if (bModding)
                {
                    XElement xBasisT = xBasis;
                    XElement xBasisXT = xBasisX;
                    setBasisC();
                    string sIdChan = xElementCopy.Attribute("IDchan").Value;
                    IEnumerable<XElement> cSC = from el in xBasis.Descendants().Cast<XElement>()
                                                where el.Attribute("IdOri") != null && el.Attribute("IdOri").Value == sIdChan && el.Element("IdBasisC").Value.Remove(el.Element("IdBasisC").Value.Length - 1) == iDCopy.ToString()
                                                select el;
                    xBasis = xBasisT;
                    xBasisX = xBasisXT;
                    
                    string sPfad = getPfad(int.Parse(xElementCopy.Attribute("ID").Value));
                    string[] sTeile = sPfad.Split(new[] {'/'});
                    GameObject cParTemp = GameObject.Find(sPfad.Remove(sPfad.Length - sTeile[sTeile.Length - 1].Length));
                    int iNBp = -1;
                    
                    for (int i = 0; i < cParTemp.transform.childCount; i++)
                    {
                        if (cParTemp.transform.GetChild(i).name == sTeile[sTeile.Length - 1])
                        {
                            iNBp = i;
                            break;
                        }
                    }
                    int iId = int.Parse(cSC.ElementAt(0).Attribute("ID").Value);
                    sPfad = PfadAktualisierenNeuC(sPfad, iId);
                    
                    sTeile = sPfad.Split(new[] {'/'});
                    sPfad = sPfad.Remove(sPfad.Length - sTeile[sTeile.Length - 1].Length);
                    cParTemp = GameObject.Find(sPfad);
                    GameObject myEtagenG = cParTemp.transform.GetChild(iNBp).gameObject;
                    myEtage = myEtagenG.GetComponent<Etage>();
                    beginMod(myEtagenG, 1, "Etage");
                    addAttribute("IdOri", int.Parse(xElementCopy.Attribute("ID").Value));
                    addParameter("IdBasisC", iDCopy);

                    bChan = true;
                    myEtage.bCopy = true;
                    myEtage.BatchChange(bChan, true,posDiffKop);
                }
                else if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myEtageTemp = getBasisIDcopy(xElementCopy);
                        Etage myScript = myEtageTemp.GetComponent<Etage>();
                        myScript.bCopy = true;
                        iDscript myEtageiDscript = myEtageTemp.GetComponent<iDscript>();
                        myEtageiDscript.iDChanAlt = iDalt;
                        myEtageiDscript.iDalt = iDalt;
                        myEtageiDscript.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myEtageiDscript.gameObject, myEtageiDscript.iDalt, myEtageiDscript.iD);
                        iDchanNeu = myEtageiDscript.iD;
                        bChan = false;
                        xBasisX = xElementCopy;
                        myScript.BatchChange(bChan, true,posDiffKop);
                    }
                }
                else if (myEtage != null)
                {

                    // IdOri2 is read as a ';'-separated list and only its first entry is used,
                    // e.g. 12;30 gives 12; bLesenNeu simply follows bBatchCopy.
                    int iIdOri2 = int.Parse(xElementCopy.Element("IdOri2").Value.Split(';')[0]);
                    myEtage.batch = true;
                    myEtage.bCopy = true;
                    if(bBatchCopy) myEtage.bLesenNeu = true;
                    else myEtage.bLesenNeu = false;
                    myEtage.OnButtonKopierenPressed(iIdOri2);
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Dach")
            {
                // A roof step is handled the same way whatever its MArt: the house it belongs to
                // is found through IDchanU with the same IdOri/IdBasisC match and passed to
                // OnButtonMakeDachPressed.
                GameObject myHauseink = null;
                XElement xBasisT = xBasis;
                XElement xBasisXT = xBasisX;
                setBasisC();
                string sIdChanU = xElementCopy.Attribute("IDchanU").Value;
                IEnumerable<XElement> cSC = from el in xBasis.Descendants().Cast<XElement>()
                                            where el.Attribute("IdOri") != null && el.Attribute("IdOri").Value == sIdChanU && el.Element("IdBasisC").Value.Remove(el.Element("IdBasisC").Value.Length - 1) == iDCopy.ToString()
                                            select el;
                // The query is run while xBasis still holds the copy basis, before the caller's
                // basis is restored.
                myHauseink = getGOSuchenNeu(int.Parse(cSC.ElementAt(0).Attribute("ID").Value));
                xBasis = xBasisT;
                xBasisX = xBasisXT;
                myStillstandskameraScript.OnButtonMakeDachPressed(true,true,posDiffKop, myHauseink);
            }
            else if (xElementCopy.Attribute("Type").Value == "Treppe")
            {
                // A stair modification does not read the step element: the path comes from the
                // current iDalt and the IdBasis parameter, and GameObject.Find must find a Treppe
                // there.
                if (bModding)
                {
                    string sPfad = getPfadR(iDalt);
                    int iIdBasisOri1 = getParameterInt("IdBasis");
                    sPfad = PfadAktualisierenAlt(sPfad, iIdBasisOri1);
                    Treppe myTreppe = GameObject.Find(sPfad).GetComponent<Treppe>();
                    bChan = false;
                    myTreppe.BatchChange(bChan);
                }
                else if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myBauplatteTemp = getBasisIDcopy(xElementCopy);
                        Treppe myScript = myBauplatteTemp.GetComponent<Treppe>();
                        myScript.bCopy = true;
                        iDscript myBauplatteiDscript = myBauplatteTemp.GetComponent<iDscript>();
                        myBauplatteiDscript.iDChanAlt = iDalt;
                        myBauplatteiDscript.iDalt = iDalt;
                        myBauplatteiDscript.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myBauplatteiDscript.gameObject, myBauplatteiDscript.iDalt, myBauplatteiDscript.iD);
                        iDchanNeu = myBauplatteiDscript.iD;
                        bChan = false;
                        myScript.BatchChange(bChan);
                    }
                }
                else
                {
                    // A new stair is placed through the copied base plate's own method with the
                    // step's ID; the basis is restored before that call.
                    XElement xBasisT = xBasis;
                    XElement xBasisXT = xBasisX;
                    setBasisC();
                    RasterObjekte.Bauplatte myBP = getBasisCopy(xElementCopy).GetComponent<RasterObjekte.Bauplatte>();
                    xBasis = xBasisT;
                    xBasisX = xBasisXT;
                    myBP.OnButtonTreppeNeuPressed(true,true,posDiffKop,int.Parse(xElementCopy.Attribute("ID").Value));
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Blume1" || xElementCopy.Attribute("Type").Value == "Baum1" ||
                     xElementCopy.Attribute("Type").Value == "Busch1")
            {
                // For plants, mod has no branch of its own, so it goes down the placement branch
                // like a step without MArt.
                if (!bChanging)
                {
                    xBasisX = xElementCopy;
                    string sTypTemp = xElementCopy.Attribute("Type").Value;
                    switch (sTypTemp)
                    {
                        case "Blume1":
                            myStillstandskameraScript.OnButtonBlume1Pressed(true,true,posDiffKop);
                            break;
                        case "Busch1":
                            myStillstandskameraScript.OnButtonBusch1Pressed(true,true,posDiffKop);
                            break;
                        case "Baum1":
                            myStillstandskameraScript.OnButtonBaum1Pressed(true,true,posDiffKop);
                            break;
                    }
                }
                else if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myGOTemp = getBasisIDcopy(xElementCopy);
                        iDscript myiDscript = myGOTemp.GetComponent<iDscript>();
                        myiDscript.iDChanAlt = iDalt;
                        myiDscript.iDalt = iDalt;
                        myiDscript.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myiDscript.gameObject, myiDscript.iDalt, myiDscript.iD);
                        iDchanNeu = myiDscript.iD;
                        bChan = false;
                        // The change goes to the camera script's BatchChange with the copied
                        // object and the step's ID, and bProcessSubStepRunning is set first.
                        bProcessSubStepRunning = true;
                        xBasis = xBasisT;
                        xBasisX = xElementCopy;
                        myStillstandskameraScript.BatchChange(myGOTemp, false,int.Parse(xElementCopy.Attribute("ID").Value), true,posDiffKop);
                    }
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Gruppe")
            {
                // A new group is placed without pointing xBasisX at the step, unlike most other
                // placement branches.
                if (!bChanging)
                {
                    myStillstandskameraScript.OnButtonGRNeuPressed(true, true, posDiffKop);
                }
                else if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        setBasisC();
                        string sIdChan = xElementCopy.Attribute("IDchan").Value;
                        Gruppen myGruppeScript = getBasisCopy(xElementCopy).GetComponent<Gruppen>();
                        xBasisX = xElementCopy;
                        myGruppeScript.BatchChange(false,true,posDiffKop);
                    }
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "SetGruppe")
            {
                // Value is the step's concatenated text; if its first ';'-separated part contains
                // End the active group is closed, otherwise the group with IdGruppe becomes the
                // active one.
                if (xElementCopy.Value.Split(';')[0].Contains("End"))
                {
                    setBasisC();
                    myInaktivScript.EndGruppe();
                }
                else
                {
                    int iId = int.Parse(xElementCopy.Attribute("IdGruppe").Value);
                    setBasis(iId);
                    GameObject myGruppe = getGOSuchenNeu(iId);
                    myInaktivScript.SetActGruppe(myGruppe);
                }

                // Group selection finishes at once, so the step is marked not running on both
                // paths.
                bStepRunning = false;
            }
            else if (xElementCopy.Attribute("Type").Value == "Kugelgenerator")
            {
                if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myKugelgeneratorTemp = getBasisIDcopy(xElementCopy);
                        Kugelgenerator myScript = myKugelgeneratorTemp.GetComponent<Kugelgenerator>();
                        iDscript myKugelgenerator = myKugelgeneratorTemp.GetComponent<iDscript>();
                        myKugelgenerator.iDChanAlt = iDalt;
                        myKugelgenerator.iDalt = iDalt;
                        myKugelgenerator.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myKugelgenerator.gameObject, myKugelgenerator.iDalt, myKugelgenerator.iD);
                        iDchanNeu = myKugelgenerator.iD;
                        bChan = false;
                        xBasisX = xElementCopy;
                        myScript.bCopy = true;
                        // IdOri carries the source step's ID into the generator's BatchChange.
                        myScript.IdOri = int.Parse(xElementCopy.Attribute("ID").Value);
                        myScript.BatchChange(posDiffKop);
                    }
                }
                else
                {
                    // Any MArt other than chan, including mod, places a new generator with the
                    // step's ID.
                    myStillstandskameraScript.OnButtonKugelgeneratorPressed(true,true,posDiffKop, int.Parse(xElementCopy.Attribute("ID").Value));
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Bombe")
            {
                if (bChanging)
                {
                    if (xElementCopy.Attribute("form") != null)
                    {
                        bStepRunning = false;
                        bAbbruchVonUnten = false;
                        bEndOfChange2 = true;
                    }
                    else
                    {
                        XElement xBasisT = xBasis;
                        XElement xBasisXT = xBasisX;
                        GameObject myBombeTemp = getBasisIDcopy(xElementCopy);
                        Bombe myScript = myBombeTemp.GetComponent<Bombe>();
                        iDscript myBombe = myBombeTemp.GetComponent<iDscript>();
                        myBombe.iDChanAlt = iDalt;
                        myBombe.iDalt = iDalt;
                        myBombe.iNachladezyklus = iNachladezyklusAct;
                        GOSuchenAdd(myBombe.gameObject, myBombe.iDalt, myBombe.iD);
                        iDchanNeu = myBombe.iD;
                        bChan = false;
                        xBasis = xBasisT;
                        xBasisX = xElementCopy;
                        myScript.bCopy = true;
                        myScript.IdOri = int.Parse(xElementCopy.Attribute("ID").Value);
                        myScript.BatchChange(posDiffKop);
                    }
                }
                else
                {
                    xBasisX = xElementCopy;
                    // Any MArt other than chan, including mod, places a new bomb; xBasisX points
                    // at the step first.
                    myStillstandskameraScript.OnButtonBombePressed(true,true,posDiffKop, int.Parse(xElementCopy.Attribute("ID").Value));
                }
            }
            else if (xElementCopy.Attribute("Type").Value == "Dmo")
            {
                // getAttributInt runs while xBasisX still holds the caller's element;
                // getBasisIDcopy turns that id into iIdAct, which later rewrites the recorded
                // Pfad.
                int iIdAct = getBasisIDcopy(getAttributInt("ID"));
                XElement xBasisXT = xBasisX;
                // iDalt and xBasisX are switched to this step before the Pfad and DelTyp
                // parameters are read.
                iDalt = int.Parse(xElementCopy.Attribute("ID").Value);

                xBasisX = xElementCopy;

                string sPfad = getParameterString("Pfad");
                sPfad = PfadAktualisierenNeuC(sPfad, iIdAct);
                
                GameObject myDel = GameObject.Find(sPfad);
                string sDelTyp = getParameterString("DelTyp");
                
                // Deleting a roof first clears hasDach on the Bauplatte of the first entry in the
                // object's LLink list.
                if (sDelTyp == "Dach")
                {
                    myDel.GetComponent<LLink>().linkListe[0].myLinkObject.GetComponent<RasterObjekte.Bauplatte>().hasDach = false;
                }
                
                // deleteMod sees xBasisX from getBasisChangedNeu; the saved value is put back
                // before the object is destroyed and the step ends.
                xBasisX = getBasisChangedNeu(xBasisX);
                deleteMod(myDel, false, sDelTyp, 0);
                xBasisX = xBasisXT;
                Destroy(myDel);
                stepEnd();
            }
            else
            {
                // Unknown types are logged and the step is ended so nothing stays open.
                Debug.Log("Unbekanntes Element beim Kopieren");
                stepEnd();
            }
            
            bEndOfChange2 = true;
        }

        /// <summary>
        /// Returns iDCopy, the id this class writes as IdBasisC and compares against in its copy
        /// lookups.
        /// </summary>
        public int getIdCopy()
        {
            return iDCopy;
        }
    }
