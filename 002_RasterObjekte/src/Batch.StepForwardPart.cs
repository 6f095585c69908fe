/*
 * Replays one recorded macro step, given as an XElement, against the running Unity scene by
 * dispatching on the step's Type attribute. Most object types follow three modes chosen by the
 * caller's flags: bMod looks an existing object up by its stored scene path, bChange looks it up
 * by the IDchan of the step being changed, and with neither flag a new object is built through the
 * same handlers the interactive tools call on myStillstandskameraScript. Changed objects get their
 * iDscript IDs rewritten and are registered again with GOSuchenAdd, so later steps that name the
 * old ID reach them. Steps that finish inside the call clear bStepRunning, while those handed on
 * to other scripts leave it as it is. The fields iDalt, xBasisX, xBasisR, bBatchCopy and
 * posDiffMerk carry state from one call to the next, and a BeaTief step changes the offset of
 * every step that follows it.
 */
using RasterObjekte;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Batch : MonoBehaviour
{
    /// <summary>
    /// Teilschritt eines Makros ausführen
    /// </summary>
    private void StepForwardPart(XElement xOver, ref bool bMod, ref bool bChan, ref bool bChange, Vector3 posDiff)
    {
        // posDiffMerk is nonzero only between a BeaTief Start step and its End step, and it moves
        // every step's offset down the world Y axis. For example, a posDiffMerk of 5 turns posDiff
        // (2,0,0) into (2,-5,0). posDiff is a value parameter, so the caller's vector is not
        // changed.
        if (posDiffMerk != 0)
            posDiff += posDiffMerk * Vector3.down;
        // A null step returns before any field is touched, including xBasisX and bStepRunning.
        if (xOver == null)
            return;
        // The current step is stored before dispatch, because the parameter and attribute helpers
        // used in the branches below take no element argument.
        xBasisX = xOver;
        // Objektteile ab hier
        if (xOver.Attribute("Type").Value == "Dmo")       // Delete modify
        {
            // Suche modifiziertes gameobject
            int iDsave = iDalt;
            iDalt = int.Parse(xOver.Attribute("ID").Value);
            // Both base fields point at this step while Pfad, IdBasis and DelTyp are read. They
            // are put back from xBasisRSave once the delete is done.
            xBasisR = xOver; xBasisX = xBasisR;
            string path = getParameterString("Pfad");
            int idB = getParameterInt("IdBasis");
            // PfadAktualisierenAlt rewrites the recorded path using IdBasis. GameObject.Find
            // returns null when no active object has that path.
            string pathNeu = PfadAktualisierenAlt(path, idB);
            GameObject goConst = GameObject.Find(pathNeu);
            string sStr = getParameterString("DelTyp");
            iDalt = iDsave;
            // An empty DelTyp skips the type-specific handling. The value Dach also clears hasDach
            // on the Bauplatte reached through the first entry of the object's LLink list, and it
            // does so before processDelTyp runs.
            if (sStr != "")
            {
                if (sStr == "Dach")
                    goConst.GetComponent<LLink>().linkListe[0].myLinkObject.GetComponent<Bauplatte>().hasDach = false;
                processDelTyp(goConst, sStr);
            }
            // bChan is a ref parameter, so the false written here also reaches the caller.
            bChan = false;
            // deleteMod runs while goConst still exists. Unity's Destroy removes the object only
            // at the end of the current frame.
            deleteMod(goConst, bChan, sStr);
            xBasisR = xBasisRSave; xBasisX = xBasisR;
            Destroy(goConst);
            // Clearing bStepRunning marks this step as finished within this call.
            bStepRunning = false;
        }
        else if (xOver.Attribute("Type").Value == "Laden")       // Szenario laden
        {
            // Laden steps need no replay and only end the step.
            bStepRunning = false;
        }
        else if (xOver.Attribute("Type").Value == "Haus1")
        {
            // bMod is tested before bChange, so a step flagged for both is handled as a modify.
            if (bMod)
            {
                // In modify mode, getPfadR(iDalt) gives the stored scene path, which is updated
                // with IdBasis before the lookup.
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                bChan = false;// hier ist ändern eh egal
                // The found object goes, together with iDalt, to BatchChange on the
                // Stillstandskamera script. No offset is passed in this mode.
                myStillstandskameraScript.BatchChange(objModify, bChan, iDalt);
            }
            else if (bChange)
            {
                // In change mode, the house is found through getGOSuchenAlt using the IDchan
                // attribute, and its Haus component redoes the change with posDiff applied.
                getGOSuchenAlt(getAttributInt("IDchan")).GetComponent<Haus>().BatchChange(bChan, iDalt, false, posDiff);
            }
            else
            {
                // A new house is built through Haus1Pressed with false as the first argument.
                // HausRumpf calls the same method with true.
                myStillstandskameraScript.Haus1Pressed(false, true, iDalt, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "HausRumpf")
        {
            if (bMod)
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                bChan = false;// hier ist ändern eh egal
                objModify.GetComponent<Haus>().BatchChange(bChan, iDalt, false, posDiff);
            }
            else if (bChange)
            {
                if (xOver.Attribute("form") != null) // Form muss zuerst geändert werden (delete syncronizing subsequent change)
                {
                    // A form change runs no BatchChange. It ends the step, sets bEndOfChange2 and
                    // clears bAbbruchVonUnten.
                    bStepRunning = false; bAbbruchVonUnten = false; bEndOfChange2 = true;
                    // ID ist die zu suchende ID aus der Datenbank
                    int idToSearch = int.Parse(xOver.Attribute("ID").Value);

                    // ändere aktuelle Datenbank dann auch
                    int ChangedID = int.Parse(getBasisChanged(xOver).Attribute("ID").Value);
                    // getBasisChanged(xOver) supplies the step whose ID names the existing object.
                    // That object is registered under idToSearch with 0 as its second ID, so later
                    // steps that refer to this step's ID resolve to it.
                    GameObject objOld = getGameObjectAlt(ChangedID);
                    GOSuchenAdd(objOld, idToSearch, 0);
                }
                else
                {
                    // Without a form attribute, the house found by IDchan is changed in place with
                    // the offset applied.
                    getGameObjectAlt(getAttributInt("IDchan")).GetComponent<Haus>().BatchChange(bChan, iDalt, false, posDiff);
                }
            }
            else
            {
                myStillstandskameraScript.Haus1Pressed(true, true, iDalt, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "Baum1")
        {
            // Baum1, Busch1 and Blume1 have no modify mode. bMod is ignored, and only bChange
            // decides between creating and changing.
            if (!bChange)
            {
                myStillstandskameraScript.OnButtonBaum1Pressed(true, false, posDiff);
            }
            else
            {
                // In change mode, the object of the changed step, found through IDchan, is handed
                // to BatchChange together with iDalt and the offset.
                GameObject objModify = getGameObjectAlt(getAttributInt("IDchan"));
                myStillstandskameraScript.BatchChange(objModify, false, iDalt, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "Busch1")
        {
            if (!bChange)
            {
                myStillstandskameraScript.OnButtonBusch1Pressed(true, false, posDiff);
            }
            else
            {
                GameObject objModify = getGameObjectAlt(getAttributInt("IDchan"));
                myStillstandskameraScript.BatchChange(objModify, false, iDalt, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "Blume1")
        {
            if (!bChange)
            {
                myStillstandskameraScript.OnButtonBlume1Pressed(true, false, posDiff);
            }
            else
            {
                int idChanged = getAttributInt("IDchan");
                GameObject objModify = getGameObjectAlt(idChanged);
                myStillstandskameraScript.BatchChange(objModify, false, iDalt, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "Gruppe")  // Gruppe
        {
            if (!bChange)
            {
                myStillstandskameraScript.OnButtonGRNeuPressed(true, false, posDiff);
            }
            else
            {
                // The group is found through IDchan. setBasis() is called without an ID before the
                // group receives iDalt and replays its change.
                Gruppen myG = getGOSuchenAlt(int.Parse(xOver.Attribute("IDchan").Value)).GetComponent<Gruppen>();
                setBasis();
                myG.iDalt = iDalt;
                myG.BatchChange(false, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "SetGruppe")  // setGruppe
        {
            // Only the first ';'-separated part of the element text is checked. Any such part
            // containing End, for example GruppeEnd, closes the active group through setBasisC and
            // EndGruppe.
            string[] xxS = xOver.Value.Split(';');
            if (xxS[0].Contains("End"))
            {
                setBasisC();
                myInaktivScript.EndGruppe();
            }
            else
            {
                // Otherwise IdGruppe names the group. Its ID becomes the base, and the scene
                // object found for it becomes the active group.
                int idG = int.Parse(xOver.Attribute("IdGruppe").Value);
                setBasis(idG);
                GameObject objMod = getGOSuchenAlt(idG);
                myInaktivScript.SetActGruppe(objMod);
            }
            // The step ends here in both cases.
            bStepRunning = false;
        }
        else if ((xOver.Attribute("Type").Value == "Wand"))  // Wand
        {
            // The wall found by its path is registered under the step's old ID (iDalt) together
            // with its current iD, so later steps that name iDalt reach this wall.
            if (bMod)        // 1x You need to edit the Prefab Name of that step object
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                iDscript myId = objModify.GetComponent<iDscript>();
                GOSuchenAdd(objModify, iDalt, myId.iD);
                myWand = objModify.GetComponent<Wand>();
                // iDalt2, iDChanAlt, iDalt and iNachladezyklus are all written before BatchChange
                // runs. In this mode bChan is true, the same as for a new wall, while in change
                // mode it is false.
                myWand.iDalt2 = iDalt;
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                iDchanNeu = myId.iD;
                bChan = true;
                myWand.BatchChange(bChan, false, posDiff);
            }
            else if (bChange)      // 2x You need to change the parameter
            {
                if (xOver.Attribute("form") != null)
                {
                    bStepRunning = false; bAbbruchVonUnten = false; bEndOfChange2 = true;
                    int idToSearch = int.Parse(xOver.Attribute("ID").Value);
                    int changedId = int.Parse(getBasisChanged(xOver).Attribute("ID").Value);
                    GameObject Basis = getGameObjectAlt(changedId);
                    GOSuchenAdd(Basis, idToSearch, 0);
                }
                else
                {
                    // iDchanged is a field, so it keeps the ID of the changed step after this
                    // call.
                    iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                    GameObject objModify = getGameObjectAlt(iDchanged);
                    if (objModify == null)
                    {
                        Debug.Log("Fehlerstop");
                    }
                    myWand = objModify.GetComponent<Wand>();
                    iDscript myId = objModify.GetComponent<iDscript>();
                    myId.iDChanAlt = iDalt;
                    myId.iDalt = iDalt;
                    myId.iNachladezyklus = iNachladezyklusAct;
                    // The wall is registered under the iDalt just written into its iDscript and
                    // under its current iD. iDchanNeu also keeps that current iD.
                    GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                    iDchanNeu = myId.iD;
                    myWand.iDalt2 = iDalt;
                    bChan = false;
                    myWand.BatchChange(bChan, false, posDiff);
                }
            }
            else                      // 3. You har to place a new Wand
            {
                // OnButtonMauerBauenPressed builds the new wall. myWand is read from myWandScript
                // only afterwards, so it refers to the wall just built.
                myStillstandskameraScript.OnButtonMauerBauenPressed(true, iDalt, false, posDiff);
                bChan = true; // speichere Schritt
                myWand = myStillstandskameraScript.myWandScript;
            }
        }
        else if (xOver.Attribute("Type").Value == "Etage")  // Etage
        {
            if (bMod)      // 1x You need to edit the Prefab Name of that step object
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                myEtage = objModify.GetComponent<Etage>();
                myEtage.iDalt2 = iDalt;
                // Unlike a wall, a modified floor also starts a modify record through beginMod
                // with the type Etage, and this happens before its IDs are rewritten.
                beginMod(objModify, 1, "Etage", iDalt);
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = true;
                myEtage.BatchChange(bChan, false, posDiff);
            }
            else if (bChange)      // 2x You need to change the parameter
            {
                if (xOver.Attribute("form") != null)
                {
                    bStepRunning = false; bAbbruchVonUnten = false; bEndOfChange2 = true;
                    int idToSearch = int.Parse(xOver.Attribute("ID").Value);
                    int changedId = int.Parse(getBasisChanged(xOver).Attribute("ID").Value);
                    GameObject Basis = getGameObjectAlt(changedId);
                    GOSuchenAdd(Basis, idToSearch, 0);
                }
                else
                {
                    iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                    GameObject objModify = getGameObjectAlt(iDchanged);
                    if (objModify == null)
                    {
                        Debug.Log("Fehlerstop");
                    }
                    myEtage = objModify.GetComponent<Etage>();
                    iDscript myId = objModify.GetComponent<iDscript>();
                    myId.iDChanAlt = iDalt;
                    myId.iDalt = iDalt;
                    myId.iNachladezyklus = iNachladezyklusAct;
                    GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                    iDchanNeu = myId.iD;
                    myEtage.iDalt2 = iDalt;
                    bChan = false;
                    myEtage.BatchChange(bChan, false, posDiff);
                }
            }
            else
            {
                // A new-floor step copies the floor held in myEtage, but only when that floor's
                // iDalt equals the first ';' field of IdOri2, or of IdOri when IdOri2 is missing.
                // For example, IdOri 17;3 gives 17. If the IDs do not match, nothing happens.
                if (myEtage != null)
                {
                    iDscript myId = myEtage.GetComponent<iDscript>();
                    XElement IdOri = xOver.Element("IdOri2");
                    if (IdOri == null)
                        IdOri = xOver.Element("IdOri");
                    int idOri = int.Parse(IdOri.Value.Split(';')[0]);
                    if (myId.iDalt == idOri)
                    {
                        myEtage.batch = true;
                        // bLesenNeu follows bBatchCopy, which is true only between a BeaTief Start
                        // step and its End step.
                        if (bBatchCopy)
                            myEtage.bLesenNeu = true;
                        else
                            myEtage.bLesenNeu = false;
                        myEtage.OnButtonKopierenPressed(iDalt);
                    }
                }
            }
        }
        else if (xOver.Attribute("Type").Value == "Bauplatte")  // Bodenplatte
        {
            if (bMod)      // 1x You need to edit the Prefab Name of that step object
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objOld = GameObject.Find(pathNeu);
                GameObject objNew = objOld;
                // Only an object that has a Bauplatte goes through GetBPLtoModify, which picks the
                // plate to modify. A null result ends the step with no further changes.
                if (objOld.GetComponent<Bauplatte>() != null)
                {
                    objNew = GetBPLtoModify(path, idB, objOld);
                    if (objNew == null)
                    {
                        bStepRunning = false;
                        return;
                    }
                }

                // myBauplatte is taken from objOld, the object found by its path, and not from
                // objNew.
                myBauplatte = objOld.GetComponent<Bauplatte>();
                bool bKeepOn = true;
                // For the object named Bauplatte1, beginModAlg runs on objNew only when
                // Baupl1Mod() returns false. Any other plate is only registered under iDalt with
                // its current iD.
                if (objOld.name == "Bauplatte1")
                {
                    if (!Baupl1Mod())
                        beginModAlg(objNew, 1, "Bauplatte");
                    bKeepOn = false;
                }
                else
                {
                    iDscript myId = objOld.GetComponent<iDscript>();
                    myId.iDalt = iDalt;
                    GOSuchenAdd(objOld, iDalt, myId.iD);
                    bKeepOn = false;
                }
                if (bKeepOn)
                {
                    iDscript myId = objNew.GetComponent<iDscript>();
                    myId.iDChanAlt = iDalt;
                    myId.iDalt = iDalt;
                    myId.iNachladezyklus = iNachladezyklusAct;
                    GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                    iDchanNeu = myId.iD;
                    bChan = true;
                    myBauplatte.BatchChange(bChan, false, posDiff);
                }
                else
                    bStepRunning = false;
            }
            else if (bChange)      // 2x You need to change the parameter
            {
                if (xOver.Attribute("form") != null)
                {
                    bStepRunning = false; bAbbruchVonUnten = false; bEndOfChange2 = true;
                    int idToSearch = int.Parse(xOver.Attribute("ID").Value);
                    int changedId = int.Parse(getBasisChanged(xOver).Attribute("ID").Value);
                    GameObject Basis = getGameObjectAlt(changedId);
                    GOSuchenAdd(Basis, idToSearch, 0);
                }
                else
                {
                    iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                    GameObject objModify = getGameObjectAlt(iDchanged);
                    // In change mode, the plate found through IDchan gets its IDs rewritten and
                    // registered before its own BatchChange replays the change with the offset.
                    Bauplatte myObj = objModify.GetComponent<Bauplatte>();
                    iDscript myId = objModify.GetComponent<iDscript>();
                    myId.iDChanAlt = iDalt;
                    myId.iDalt = iDalt;
                    myId.iNachladezyklus = iNachladezyklusAct;
                    GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                    iDchanNeu = myId.iD;
                    bChan = false;
                    myObj.BatchChange(bChan, false, posDiff);
                }
            }
            else
            {
                // A new plate is built through OnButtonBauplatteNeuPressed, and bChan is set to
                // true so that the step is stored.
                myStillstandskameraScript.OnButtonBauplatteNeuPressed(true, false, posDiff);
                bChan = true; // speichere den Step
            }
        }
        else if (xOver.Attribute("Type").Value == "Bombe")  // Bombe
        {
            UnityEngine.Debug.Log("Bombe: " + xOver.Name);
            if (bChange)      // 2x You need to change the parameter
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                if (objModify == null)
                {
                    Debug.Log("Fehlerstop");
                }
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                // Bombe.BatchChange takes only the offset. A new bomb is built with 0 as the last
                // argument.
                objModify.GetComponent<Bombe>().BatchChange(posDiff);
            }
            else
            {
                myStillstandskameraScript.OnButtonBombePressed(true, false, posDiff, 0);
            }
        }
        else if (xOver.Attribute("Type").Value == "Licht")
        {
            // The light menu is opened in batch mode and then saved at once. bStepRunning is left
            // unchanged.
            myStillstandskameraScript.OnEinstellmenueLicht(true);
            myStillstandskameraScript.OnEinstellmenueSpeichern();
        }
        else if (xOver.Attribute("Type").Value == "Gravitation")
        {
            // Only the first ';' part of the text is split on tabs, and its last field must be
            // GlobGravitation. For example, Param followed by a tab and GlobGravitation qualifies.
            // Any other gravity step does nothing.
            string[] skey = xOver.Value.Split(';')[0].Split('\t');
            if (skey[skey.Length - 1] == "GlobGravitation")
            {
                bool bAengl = false;
                // bAengl starts as false and is filled through the ref argument of
                // getParameterBoolRef. That value, not the returned bool, is what switches
                // gravity.
                bool bIst = getParameterBoolRef("Wert", ref bAengl);
                myInaktivScript.gravOnOffBatch(bAengl);
            }
        }
        else if (xOver.Attribute("Type").Value == "Schienennetz")
        {
            // A new rail network is created in batch mode.
            myStillstandskameraScript.schienenSystemNeu(true);
        }
        else if (xOver.Attribute("Type").Value == "Schiene")
        {
            if (bChange)      // 2x You need to change the parameter
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                if (objModify == null)
                {
                    Debug.Log("Fehlerstop");
                }
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                // Schiene.BatchChange takes no arguments, so posDiff does not reach a changed
                // rail.
                objModify.GetComponent<Schiene>().BatchChange();
            }
            else
            {
                // A new rail is laid from the network whose ID is given in IDnet. iDaltS is a
                // field, so it keeps that ID after the call.
                schieneRichtung myRichtAlt = getParameterSchieneRichtung();
                iDaltS = getParameterInt("IDnet");

                GameObject objModify = getGameObjectAlt(iDaltS);
                SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
                // If the found object carries no SchieneEmpty, the one on its direct parent is
                // used. Only one level up is searched.
                if (objNetScript == null)
                {
                    objNetScript = objModify.transform.parent.gameObject.GetComponent<SchieneEmpty>();
                }
                objNetScript.FolgeschieneLegen(myRichtAlt, true);
            }
        }
        else if (xOver.Attribute("Type").Value == "Weiche")
        {
            // Each flag starts as false before getParameterBoolRef fills it. The Kurve parameter
            // feeds isVorwaerts, which WeicheSetzen takes last, after isOriginal and a fixed true.
            bool isLeft = false;
            bool bIst = getParameterBoolRef("links", ref isLeft);
            bool isRueck = false;
            bIst = getParameterBoolRef("rueckwaerts", ref isRueck);
            bool isVorwaerts = false;
            bIst = getParameterBoolRef("Kurve", ref isVorwaerts);
            bool isOriginal = false;
            bIst = getParameterBoolRef("Ori", ref isOriginal);
            iDaltS = getParameterInt("IDnet");

            GameObject objModify = getGameObjectAlt(iDaltS);
            SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
            objNetScript.WeicheSetzen(isLeft, isRueck, isOriginal, true, isVorwaerts);
        }
        else if (xOver.Attribute("Type").Value == "Abschliessen")
        {
            // A network is closed only if at least one direct child element named Step has the
            // Status active. Each such child needs a Status attribute, or reading its Value
            // throws.
            IEnumerable<XElement> schiene = xOver.Elements().Cast<XElement>().Select(el => el);
            bool xBool = false;
            iMax = schiene.Count();
            // The loop uses the fields i and iMax as counters, so their values remain after the
            // step.
            for (i = 0; i < iMax; i++)
            {
                if (schiene.ElementAt(i).Name == "Step" && schiene.ElementAt(i).Attribute("Status").Value == "active")
                    xBool = true;
            }
            if (xBool)
            {
                iDaltS = getParameterInt("IDnet");

                GameObject objModify = getGameObjectAlt(iDaltS);
                SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
                objNetScript.OnButtonAbschließenPressed(true);
            }
        }
        else if (xOver.Attribute("Type").Value == "OffenesEnde")
        {
            // The net ID and the rail ID are checked in turn. setBasisR switches to each ID before
            // its Status is read, and setBasisR(iDalt) switches back before any object is touched.
            iDaltN = getParameterInt("IDnet");
            setBasisR(iDaltN);
            if (getAttributString("Status") != "del")
            {
                iDaltS = getParameterInt("IDrail");
                setBasisR(iDaltS);
                string sStatus = getAttributString("Status");
                setBasisR(iDalt);
                // The open end is selected on the net's SchieneEmpty only when neither the net
                // step nor the rail step is marked del.
                if (sStatus != "del")
                {
                    GameObject objModify = getGameObjectAlt(iDaltN);
                    SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
                    objNetScript.OnButtonAuswahlPressed(true);
                }
            }
        }
        else if (xOver.Attribute("Type").Value == "GeschlossenesEnde")
        {
            // These are the same checks as for OffenesEnde, but they end in the closed-end
            // selection instead.
            iDaltN = getParameterInt("IDnet");
            setBasisR(iDaltN);
            if (getAttributString("Status") != "del")
            {
                iDaltS = getParameterInt("IDrail");
                setBasisR(iDaltS);
                string sStatus = getAttributString("Status");
                setBasisR(iDalt);
                if (sStatus != "del")
                {
                    GameObject objModify = getGameObjectAlt(iDaltN);
                    SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
                    objNetScript.OnButtonAuswahlGeschlossenPressed(true);
                }
            }
        }
        else if (xOver.Attribute("Type").Value == "SchieneFertig")
        {
            // The network named by IDnet is finished through its SchieneEmpty in batch mode.
            iDaltS = getParameterInt("IDnet");

            GameObject objModify = getGameObjectAlt(iDaltS);
            SchieneEmpty objNetScript = objModify.GetComponent<SchieneEmpty>();
            objNetScript.OnButtonFertigPressed(true);
        }

        else if (xOver.Attribute("Type").Value == "Treppe")  // Treppe
        {
            if (bMod)      // 1x You need to edit the Prefab Name of that step object
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                Treppe objTreppe = objModify.GetComponent<Treppe>();
                bChan = false;// hier ist ändern eh egal
                // A modified stair gets only bChan false. Neither iDalt nor the offset is passed.
                objTreppe.BatchChange(bChan);
            }
            else if (bChange)      // 2x You need to change the parameter
            {

                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Treppe objTreppe = objModify.GetComponent<Treppe>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                objTreppe.BatchChange(bChan);
            }
            else
            {

                // A new stair is attached to the plate named by IDchanU. A nonzero offset, which
                // includes a nonzero posDiffMerk during BeaTief, looks the plate up through
                // getGOSuchenAlt, and a zero offset uses getGameObjectAlt. For example, posDiff
                // (0,-5,0) takes the first path.
                iDchanged = int.Parse(xOver.Attribute("IDchanU").Value);
                GameObject Hilfsobj = null;
                if (!posDiff.Equals(Vector3.zero))
                {
                    Hilfsobj = getGOSuchenAlt(iDchanged);
                }
                else
                {
                    Hilfsobj = getGameObjectAlt(iDchanged);
                }
                Hilfsobj.GetComponent<Bauplatte>().OnButtonTreppeNeuPressed(true, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "Kugelgenerator")  // Kugelgenerator
        {
            if (bChange)
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Kugelgenerator myObj = objModify.GetComponent<Kugelgenerator>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                // Kugelgenerator.BatchChange takes the offset. A new generator is built with 0 as
                // the last argument.
                myObj.BatchChange(posDiff);
            }
            else
            {
                myStillstandskameraScript.OnButtonKugelgeneratorPressed(true, false, posDiff, 0);
            }
        }
        else if (xOver.Attribute("Type").Value == "Signal")  // Signal
        {
            if (bChange)      // 2x You need to change the parameter
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Signal myObj = objModify.GetComponent<Signal>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                myObj.BatchChange();
            }
            else
            {
                // A new signal is attached to the rail found by its scene path PfadSchiene,
                // through the SchieneEmpty on that rail's parent.
                Schiene mySchiene = GameObject.Find(getParameterString("PfadSchiene")).GetComponent<Schiene>();
                mySchiene.transform.parent.GetComponent<SchieneEmpty>().SignalAnlegenBatch(mySchiene);
            }
        }
        else if (xOver.Attribute("Type").Value == "Dach")  // Dach
        {
            if (bMod)      // 1x You need to edit the Prefab Name of that step object
            {
                string path = getPfadR(iDalt);
                int idB = getParameterInt("IdBasis");
                string pathNeu = PfadAktualisierenAlt(path, idB);
                GameObject objModify = GameObject.Find(pathNeu);
                Dach objDach = objModify.GetComponent<Dach>();
                bChan = false;
                // As with stairs, a modified roof receives only bChan false.
                objDach.BatchChange(bChan);
            }
            else if (bChange)      // 2x You need to change the parameter
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Dach myObj = objModify.GetComponent<Dach>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                myObj.BatchChange(bChan);
            }
            else
            {
                // A new roof is built with the offset through OnButtonMakeDachPressed.
                myStillstandskameraScript.OnButtonMakeDachPressed(true, false, posDiff);
            }
        }
        else if (xOver.Attribute("Type").Value == "SzenarioLaden")       // Szenario laden
        {
            // Loading a scenario starts batch scenario mode, and SzenarioLadenEnde closes it
            // again. Both finish the step at once.
            mySzenarios.startBatchSzenario();
            bStepRunning = false;
        }
        else if (xOver.Attribute("Type").Value == "SzenarioLadenEnde")       // Szenario laden
        {
            mySzenarios.closeBatchReset();
            bStepRunning = false;
        }
        else if (xOver.Attribute("Type").Value == "NachLaden")       // Nach-Laden-Skript
        {
            // NachLaden, NachLadenEnde and Kopieren need no replay, so they return right after
            // ending the step.
            bStepRunning = false;
            return;
        }
        else if (xOver.Attribute("Type").Value == "NachLadenEnde")       // Nach-Laden-Skript
        {
            bStepRunning = false;
            return;
        }
        else if (xOver.Attribute("Type").Value == "Kopieren")       // Kopieren
        {
            bStepRunning = false;
            return;
        }
        else if (xOver.Attribute("Type").Value == "Evt")       // Event
        {
            UnityEngine.Debug.Log("Event: " + xOver.Name);
            if (bChange)
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Event myObj = objModify.GetComponent<Event>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                // A change step carries no IdObj of its own; it is taken from the changed (original) step.
                XElement xOri = xdoc[iRP].Element("Batch").Element("Body").Descendants("Step").FirstOrDefault(e => e.Attribute("ID").Value == xOver.Attribute("IDchan").Value);
                // IdObj is copied only when this step lacks it and the original step has one. The
                // copy comes before the switch, so the IdObj reads below find it.
                if (xOver.Attribute("IdObj") == null && xOri != null && xOri.Attribute("IdObj") != null) xOver.SetAttributeValue("IdObj", xOri.Attribute("IdObj").Value);
                // The event's existing mySelectArt chooses the device type, IdObj names the
                // device, and that device re-links the event through changeEvent. Any other type,
                // bombe included, shows a message and returns.
                switch (myObj.mySelectArt)
                {
                    case Eventsteuerung.selectArt.lampe:
                        int idO = getAttributInt("IdObj");
                        GameObject lampe = getGOSuchenAlt(idO);
                        lampe.GetComponent<Lampe>().changeEvent(myObj, true);
                        break;
                    case Eventsteuerung.selectArt.kugelgenerator:
                        int idOk = getAttributInt("IdObj");
                        GameObject kugelgen = getGOSuchenAlt(idOk);
                        kugelgen.GetComponent<Kugelgenerator>().changeEvent(myObj, true);
                        break;
                    case Eventsteuerung.selectArt.weiche:
                        int idOw = getAttributInt("IdObj");
                        GameObject weiche = getGOSuchenAlt(idOw);
                        weiche.GetComponent<Weiche>().changeEvent(myObj, true);
                        break;
                    case Eventsteuerung.selectArt.signal:
                        getGOSuchenAlt(getAttributInt("IdObj")).GetComponent<Signal>().changeEvent(myObj, true);
                        break;
                    default:
                        myInaktivScript.MessageBox("unbekannter Eventtyp");
                        return;
                }
            }
            else
            {
                // EventArt is stored as an int and cast to selectArt. Bombe events end the step
                // before any event is created.
                Eventsteuerung.selectArt sArt = (Eventsteuerung.selectArt)getParameterInt("EventArt");
                if (sArt == Eventsteuerung.selectArt.bombe)  // vorerst nicht
                {
                    bStepRunning = false;
                }
                else
                {
                    // The new event is created before the switch and handed to its device.
                    Eventsteuerung myES = instObj.transform.Find("ObjekteEventsteuerung").GetComponent<Eventsteuerung>();
                    Event myNewObj = myES.generateNewEvent();
                    // The device found through IdObj receives the new event through defineEvent.
                    // bStepRunning is not cleared for these types.
                    switch (sArt)
                    {
                        case Eventsteuerung.selectArt.lampe:
                            int idO = getAttributInt("IdObj");
                            GameObject lampe = getGOSuchenAlt(idO);
                            lampe.GetComponent<Lampe>().defineEvent(myNewObj, true);
                            break;
                        case Eventsteuerung.selectArt.kugelgenerator:
                            int idOk = getAttributInt("IdObj");
                            GameObject kugelgen = getGOSuchenAlt(idOk);
                            kugelgen.GetComponent<Kugelgenerator>().defineEvent(myNewObj, true);
                            break;
                        case Eventsteuerung.selectArt.weiche:
                            int idOw = getAttributInt("IdObj");
                            GameObject weiche = getGOSuchenAlt(idOw);
                            weiche.GetComponent<Weiche>().defineEvent(myNewObj, true);
                            break;
                        case Eventsteuerung.selectArt.bombe:
                            bStepRunning = false;
                            break;
                        case Eventsteuerung.selectArt.signal:
                            getGOSuchenAlt(getAttributInt("IdObj")).GetComponent<Signal>().defineEvent(myNewObj, true);
                            break;
                        default:
                            myInaktivScript.MessageBox("unbekannter Eventtyp");
                            return;
                    }
                }
            }
        }
        else if (xOver.Attribute("Type").Value == "Key")       // Key
        {
            if (bChange)
            {
                iDchanged = int.Parse(xOver.Attribute("IDchan").Value);
                GameObject objModify = getGameObjectAlt(iDchanged);
                Key myObj = objModify.GetComponent<Key>();
                iDscript myId = objModify.GetComponent<iDscript>();
                myId.iDChanAlt = iDalt;
                myId.iDalt = iDalt;
                myId.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myId.gameObject, myId.iDalt, myId.iD);
                iDchanNeu = myId.iD;
                bChan = false;
                // In change mode, the key found through IDchan gets its IDs rewritten and
                // registered before changeKey runs.
                myObj.changeKey();
            }
            else
            {
                // A new key comes from the Eventsteuerung under instObj and is then defined by
                // defineKey.
                Eventsteuerung myES = instObj.transform.Find("ObjekteEventsteuerung").GetComponent<Eventsteuerung>();
                Key myNewKey = myES.generateNewKey();
                myNewKey.defineKey();
            }
        }
        else if (xOver.Attribute("Type").Value == "BeaTief")  // BEA vereinfachen
        {
            // The text is split on tabs, line breaks and ';', and each field that is exactly Start
            // or End is acted on in order, so if both appear the later one wins. For example,
            // Tief, a tab, Start and a ';' give the fields Tief, Start and an empty one.
            string[] skey = xOver.Value.Split(new char[] { '\t', '\n', '\r', ';' });
            bool bKann = false;
            // The loop's int i is a local variable and hides the field i used by the Abschliessen
            // branch.
            for (int i = 0; i < skey.Length; i++)
                if (skey[i] == "Start")
                {
                    startBeaTief();
                    bBatchCopy = true;
                    // posDiffMerk takes the value of myNegPos and then lowers the offset of every
                    // later step until an End step resets it to 0.
                    posDiffMerk = myNegPos;
                    bKann = true;
                } // end if
                else if (skey[i] == "End")
                {
                    endBeaTief(false);
                    bBatchCopy = false;
                    posDiffMerk = 0;
                    bKann = true;
                } // end if
            bStepRunning = false; // immer
        }
        else if (xOver.Attribute("Type").Value == "Alg")       // Allgemein
        {
            // Allgemein is a single object under InstObjekte. The catch covers a missing
            // InstObjekte, whose transform access throws. Transform.Find itself returns null when
            // there is no such child.
            GameObject objInst = GameObject.Find("InstObjekte");
            myAllgemein = null;
            try
			{
                myAllgemein = objInst.transform.Find("Allgemein").gameObject;
            }
            catch
            {

            }
            if (myAllgemein == null)
            {
                // On first use, a copy of the template Vorlagen/Allgemein is placed under
                // InstObjekte at the local origin and named Allgemein, so the lookup above finds
                // it next time.
                GameObject objAllgemein = GameObject.Find("Vorlagen/Allgemein");
                myAllgemein = (GameObject)Instantiate(objAllgemein);
                myAllgemein.transform.SetParent(objInst.transform);
                myAllgemein.transform.localPosition = Vector3.zero;
                myAllgemein.transform.rotation = Quaternion.identity;
                myAllgemein.name = "Allgemein";
                myAllgemeinScript = myAllgemein.GetComponent<Allgemein>();
                // setBasis() comes before beginStep, which records a new Alg step and returns its
                // ID. That ID is stored on the object and becomes the base for later steps. The
                // step's own bMod or bChange is not applied on this call.
                setBasis();
                idAllgemein = beginStep("Allgemein", 1, "Alg");
                storeIDscript(myAllgemein, idAllgemein, 0);
                setBasis(idAllgemein);
                bStepRunning = false;
            }
            else
			{
                // With an existing object, a step whose MArt is neu only ends the step. Every Alg
                // step that reaches this point needs the MArt attribute.
                if (xOver.Attribute("MArt").Value == "neu")
                {
                    bStepRunning = false;
                    return;
                }
                iDscript myscr = myAllgemein.GetComponent<iDscript>();
                if (myscr != null)
                {
                    // When the base ID myBasisAlt differs from the object's old ID, beginChan
                    // records a change for the object, and its result iDret becomes the new base.
                    if (myBasisAlt != myscr.iDalt)
                    {
                        // Änderung hat schon in vorigem Schritt stattgefunden
                        iDret = beginChan(myscr.iD, myscr.iDalt);// hier ist ändern eh egal
                        setBasis(iDret);
                    }
                }
                if (bMod)      // 1x You need to edit the Prefab Name of that step object
                {
                    string path = getPfadR(iDalt);
                    int idB = getParameterInt("IdBasis");
                    // Unlike the other modify branches, this one passes the path from getPfadR
                    // straight to GameObject.Find without updating it through
                    // PfadAktualisierenAlt.
                    GameObject objModify = GameObject.Find(path);
                    bChan = false;// hier ist ändern eh egal
                    myAllgemeinScript.BatchChange(objModify, iDalt);
                }
                else if (bChange)      // 2x You need to change the parameter
                {
                    GameObject objModify = getGameObjectAlt(getAttributInt("IDchan"));
                    // In change mode, the object of the changed step, found through IDchan, goes
                    // to the Allgemein script together with iDalt.
                    myAllgemeinScript.BatchChange(objModify, iDalt);
                }
            }
        }
        else
        {
            // Any other Type shows a message naming the step and its type, and the step ends.
            myInaktivScript.MessageBox("Schritt" + xOver.Name + " Typ " + xOver.Attribute("Type").Value + " noch nicht behandelt.");
            bStepRunning = false;
        }
    }
}
