/*
 * Replays recorded batch steps from XML onto the live Unity scene. Its main job is to find scene
 * objects again by their old ID, their change ID or their new ID, then apply each substep:
 * material changes, deletions, and window, door and lamp changes. Substep handling repoints the
 * shared basis elements xBasisR and xBasisX at the substep so that the parameter getters at the
 * end read from it, and restores them afterwards on several paths. Running flags (bStepRunning,
 * bSubStepRunning, bProcessSubStepRunning) and sleepTime pass progress between these methods, the
 * step-end callbacks and the per-frame timing coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine.SceneManagement;
using System.Resources;

public partial class Batch : MonoBehaviour
{
    /// <summary>
    /// True when at least one descendant of the Body in document iWP has MArt "mod" and text
    /// containing "Bauplatte1". XElement.Value joins all nested text, so an ancestor whose subtree
    /// mentions the name also matches. The null check on MArt comes first so that elements without
    /// the attribute are skipped rather than throwing.
    /// </summary>
    private bool Baupl1Mod()
    {
        if ( (  from XElement el in xdoc[iWP].Element("Batch").Element("Body").Descendants()
                where el.Value.Contains("Bauplatte1") && el.Attribute("MArt") != null
                && el.Attribute("MArt").Value == "mod" select el).Count() >=1 )
        {   return true; }  
        else
        {   return false; }
    }

    /// <summary>
    /// Advances iNext and shows the entry at the old iNext. For example, iNext 3 becomes 4 and
    /// myStepListAct[3] is displayed, so the list must hold at least the new iNext entries.
    /// </summary>
    public void OnButtonStepOverPressed ()
    {   //  Springt direkt von einem Schritt zum nächsten
        iNext = iNext + 1;
        naechstenSchrittAnzeigen(myStepListAct[iNext -1].xEle, myStepListAct[iNext -1].ID);
    }

    // Anzeige des nächsten Schritts
    private void naechstenSchrittAnzeigen(XElement myEle, int ID)   //Ab Version_0_33_Optix
    {
        if (bDebugUeberspringen) {return; }
        // The step name is the text before the first ';' with leading tabs, spaces and newlines
        // trimmed. For example, "\n\tWand0;x" gives "Wand0".
        string stepName = myEle.Value.Split(';')[0].TrimStart( new Char [] {'\t', ' ', '\n'});
        naechstenSchrittAnzeigen(stepName, ID);   //Ab Version_0_33_Optix
    }

    private void naechstenSchrittAnzeigen(string stepName, int ID)  //  Ab version_0_35_0_DelTypNeu
    {
        if (bDebugUeberspringen) {return; }
        // With no label assigned, the display is skipped silently instead of throwing.
        if (myTextNextStep == null) {return; }
        // For example, stepName "Wand0" and ID 12 display as "Wand0 ID: 12".
        myTextNextStep.text = stepName + " ID: " + ID.ToString(); //Ab Version_0_33_Optix
   }

    // Answer to "Do you want to reset"
    public void myReturnReset(bool bYes)
    {
        // The answer lock is released whether the user says yes or no. Only yes triggers the
        // reset.
        bAntwortSperre = false;
        if (bYes )
        {
            OnButtonResetPressed();
        }
    }

    /// <summary>
    /// Clearing bStepRunning ends the loop in ZeitStepForwardMessen. This overload is the same as
    /// stepEnd(0).
    /// </summary>
    public void stepEnd()
    {   bStepRunning = false;
        sleepTime = 0f;
    }
    
    /// <summary>
    /// Same as stepEnd(), but it leaves the given time in sleepTime instead of 0.
    /// </summary>
    public void stepEnd(float time)
    {   bStepRunning = false;
        sleepTime = time;}

    public void subStepEnd()
    {
        // bSubStepRunning is also set here by processSubStep. This callback clears it when a
        // substep finishes elsewhere.
        bSubStepRunning = false;
        sleepTime = 0f;
    }
    
    public void subStepEnd(float time)
    {
        bSubStepRunning = false;
        sleepTime = time;}

    public void setAbbruch()
    {
        // processSubStep resets this flag to false at the start of every substep that gets past
        // its early returns, so the flag only reports a cancel raised during the current substep.
        bAbbruchVonUnten = true;
    }
    public bool getAbbruch()
    {
        return bAbbruchVonUnten;
    }

    /// <summary>
    /// Runs once per frame while bStepRunning is true. It stores in myTimeEndeSubSteps the moment
    /// bProcessSubStepRunning first falls back to false after being true. Later substep runs within
    /// the same step are ignored, because both local flags stay set.
    /// </summary>
    IEnumerator ZeitStepForwardMessen(int i)
    {
        DateTime myTimeAnfangSubSteps = DateTime.Now;
        bool bZeitNahmeSubSteps = false;
        bool bSubstepsEnde = false;

        while (bStepRunning)
        {
            if (bProcessSubStepRunning && !bZeitNahmeSubSteps)
            {
                myTimeAnfangSubSteps = DateTime.Now;
                // The end time starts equal to the start time. If the step ends before the
                // substeps finish, the stored end time is the start moment.
                myTimeEndeSubSteps = myTimeAnfangSubSteps;
                bZeitNahmeSubSteps = true;
            }
            if (!bProcessSubStepRunning)
            {
                if (bZeitNahmeSubSteps && !bSubstepsEnde)
                {
                    myTimeEndeSubSteps = DateTime.Now;
                    bSubstepsEnde = true;
                }
            }
            // Waiting for end of frame makes this a once-per-frame poll. The loop ends only when
            // something such as stepEnd or OnButtonStepBackPressed clears bStepRunning.
            yield return new WaitForEndOfFrame();   // Ab Optix_recover
        }
    }

    public void setBasisRAnfangsschiene()
    {   //Rückspeichern xBasisR in xBasisSave

        // This copies a reference, not the element. Changes made to that XElement's content before
        // resetBasisRAnfangsschiene are not undone.
        xBasisRsave = xBasisR;

        // Every child of xBasisR must carry a Type attribute, and at least one must be "Schiene".
        // Otherwise the comparison or First() throws.
        var querBasLev = from XElement el in xBasisR.Elements()
                         where el.Attribute("Type").Value == "Schiene"
                         select el;
        // Overwrites the shared xEle with the first rail element. Its ID then becomes the new
        // basis through setBasisR.
        xEle = querBasLev.First();
        int iScheneID = int.Parse(xEle.Attribute("ID").Value);
        setBasisR(iScheneID);
    }

    public void resetBasisRAnfangsschiene()
    {   //  xBasisR aus xBasisSave wiederherstellen
        // Counterpart of setBasisRAnfangsschiene. It must follow it, or xBasisRsave holds an older
        // or empty basis.
        xBasisR = xBasisRsave;
        // xBasisX is reset too, so the getters that read xBasisX and the ones that read xBasisR
        // see the same restored basis.
        xBasisX = xBasisR;
    }

    void processSubStep(XElement mySub)
    {
        // Plain replay with no position offset.
        processSubStep(mySub, Vector3.zero);
    }

    // Achtung: auch im Batch aufgerufen
    void processSubStep(XElement mySub, Vector3 posDiff)
    {
        if (posDiffMerk != 0)
        {
            // A stored offset shifts the substep down. For example, posDiffMerk 2 and posDiff
            // (1,0,0) give (1,-2,0).
            posDiff = posDiff + (float)posDiffMerk * Vector3.down;
        }


        // Antwort auf MArt/"non" von siehe Wizard.doAnalogSubStep
        if (mySub.Attribute("MArt")!=null  && mySub.Attribute("MArt").Value == "non")
        {
            // Under MArt "non", only cube substeps do work. Every other type returns below without
            // touching the running flags.
            if (mySub.Attribute("Type").Value == "Wuerfel")
            {   
                // The substep's own ID, later stored on the found cube by storeIDscript.
                int iDneu = int.Parse(mySub.Attribute("ID").Value);

                string mySupStep = mySub.Attribute("supStep").Value;
                XElement myBasisS = xBasisR;
                // The search runs over the whole body. xBasisR.Descendants() is called when the
                // query is built, so restoring xBasisR right after does not change what the query
                // enumerates.
                setBasisRBody();

                IEnumerable<XElement> querBasSup = from XElement el in xBasisR.Descendants()
                                                   where el.Name == "Step" && el.Attribute("Level1") != null && el.Attribute("Level1").Value == mySupStep
                                                   select el;
                xBasisR = myBasisS;

                //Ab version_0_35_0_link_alles
                int iZeiger = int.Parse(querBasSup.ElementAt(0).Attribute("ID").Value);
                GameObject myGo = getGOSuchenAlt(iZeiger);
                Transform myTransformAbbauB = myGo.transform;

                // Ziel: Zugriff auf die Unterelemente der Bauplatte
                // "Bauplatte1Neu/Wand0/Wuerfel0/wBasis"

                Transform myWand=null;
                // Picks the first child whose name starts with "Wand". If none matches, myWand is
                // left as the last child examined.
                for (int j = 0; j < myTransformAbbauB.childCount; j++)
                {
                    myWand = myTransformAbbauB.GetChild(j);
                     if ( myWand.name.StartsWith("Wand")) { break;}
                }
                string subStepsParentText = mySub.Value;
                // The cube name is the last tab-separated piece, cut at its first ';'. For
                // example, "\t\tWuerfel0;x" gives "Wuerfel0", which is looked up as
                // "<wall>/Wuerfel0" under the plate.
                string[] subStepsParentText1 = subStepsParentText.Split('\t');
                string[] subStepsParentText2 = (subStepsParentText1[subStepsParentText1.Length-1]).Split(';');
                Transform myWuerfel0 = myTransformAbbauB.Find(myWand.name + "/" + subStepsParentText2[0]);
                iDscript myWuerfelScript = myGo.GetComponent<iDscript>();
                // The plate's own iD becomes the basis before the cube's step is opened at level
                // 2. storeIDscript then ties the new step number and iDneu to the cube.
                setBasis(myWuerfelScript.iD);
                int iMyStep = beginStep(myWuerfel0.name, 2, "Wuerfel",true);
                storeIDscript( myWuerfel0.gameObject, iMyStep, iDneu);
            }
               // Every MArt "non" substep ends here, whatever its type.
               return;
        }
          // Deleted objects are skipped, except Del and Dmo substeps, which carry the deletion
          // themselves.
          if (mySub.Attribute("Status") != null && mySub.Attribute("Status").Value == "del" && mySub.Attribute("Type").Value != "Del" && mySub.Attribute("Type").Value != "Dmo")
          { // nix tun
              return; // deleted objects wird bereits auch im Step geprüft
          }


        // Ist wichiger Hilfsschalter
          bProcessSubStepRunning = true;

        // Resets the cancel flag and marks the substep as running before any branch runs. The Del,
        // Dmo and final exits clear bProcessSubStepRunning again.
        bAbbruchVonUnten = false;
        bSubStepRunning = true;

        // matTyp.none means the substep carries no material change, so the colouring block is
        // skipped.
        matTyp myMat = getParameterMaterial(mySub);   //Sonderfall: Deleted hier wird myMat nicht verwendet
        if (myMat != matTyp.none)    
        {
            // The previous iDalt is put back only after a material has actually been applied.
            int iDaltSave = iDalt;

            iDalt = int.Parse(mySub.Attribute("ID").Value);
            int idChan = int.Parse(mySub.Attribute("IDchan").Value);
            GameObject tool;
            iDscript ido;
            // Looks up by old ID first, then by change ID.
            tool = getGameObjectAlt(idChan);//Ab version_0_35_0_link_alles
            if (tool == null) { tool = getGameObjectChanAlt(idChan);}// Ab Version_0_32_LadenRandobjekte
            ido = null;
            // Swallowing the exception leaves ido null when no object was found.
            try { ido = tool.GetComponent<iDscript>();
            } catch { }
            if (ido == null)
            {
                myIDact = beginChan(ido, iDalt);
                ido.iDChanAlt = idChan;
                ido.iNachladezyklus = iNachladezyklusAct;
                bChan = true;
               }
            else
            { // Anpassung für Step mit mehreren subMat mit gleicher IDChan
              ido.iDChanAlt = idChan;
              ido.iDalt=iDalt;
              ido.iNachladezyklus = iNachladezyklusAct;
              GOSuchenAdd(ido.gameObject, iDalt, ido.iD);
            }


                xBasisR = mySub;
                xBasisX = xBasisR;

                // Follows the IDchan chain to the element where the object was created or
                // modified. Parameters such as Pfad are then read from there, while
                // getAttributAltInt still reads the substep itself.
                xBasisX = getBasisChanged(xBasisX);


                GameObject goPfad = null;
                string querselectedPfad = getParameterString("Pfad");
                // With no Pfad, the target is the object with the substep's own ID. Otherwise the
                // stored path is rewritten with ido.iDalt and resolved by name.
                if (querselectedPfad == "") { goPfad = getGameObjectAlt(getAttributAltInt("ID"));}//Ab version_0_35_0_link_alles
                else
                { int idNeu = ido.iDalt; 
                  querselectedPfad = PfadAktualisierenAlt(querselectedPfad, idNeu);
                  goPfad = GameObject.Find(querselectedPfad);
                }
                // Without a MatScript, the change is only logged. The restore of iDalt, xEle and
                // the basis below then does not run.
                if (goPfad.GetComponent<MatScript>() == null)
                {
                    Debug.Log(goPfad.name.ToString() + " hat kein Materialscript");
                }
                else
                {
                    goPfad.GetComponent<MatScript>().ChangeMaterial(myMat);

                    // bMalen works on the shared xEle, so xEle points at the substep for the call
                    // and is restored afterwards. The basis then falls back to xBasisRSave.
                    XElement eleSave = xEle;
                    xEle = xBasisR;
                    bMalen(goPfad, myMat, false, true);
                    iDalt = iDaltSave;
                    xEle = eleSave;
                    xBasisR = xBasisRSave; xBasisX = xBasisR;
                }
                bChan = true;
        }
        // Del substeps name their victim in IDdel. Type-specific cleanup via DelTyp runs before
        // the step record is deleted and the object destroyed.
        if (mySub.Attribute("Type").Value == "Del") 
        {
            int idDel = int.Parse(mySub.Attribute("IDdel").Value);
            GameObject goDel = getGameObjectAlt(idDel);   //Ab version_0_35_0_link_alles   // Sonderfall Del  +ef 1_35g       /Ab version_0_35_0_iDCopy
            if (goDel != null)
            {   // Ab Version_0_34_links_notorisch
                string delTyp = getParameterString("DelTyp");
                if (delTyp != "")
                {
                    processDelTyp(goDel, delTyp);
                }

                iDscript ido = goDel.GetComponent<iDscript>();
                deleteStep(ido.iD,delTyp);

                // Unity carries out Destroy after the current update, so the object can still be
                // found during the rest of this frame.
                Destroy(goDel);
            }
            // Clears both running flags before returning, so the type dispatch below is skipped
            // for Del.
            bChan = true;
            bSubStepRunning = false;
            bProcessSubStepRunning = false;
            return;
        }
        if (mySub.Attribute("Type").Value == "Dmo")
        {
            int iDaltSave = iDalt;
            // iDalt is set to the substep ID while the path is rewritten. It is restored right
            // after the parameters are read, before deleteMod runs.
            iDalt = int.Parse(mySub.Attribute("ID").Value);
            xBasisR = mySub;
            xBasisX = xBasisR;
            string pfad = getParameterString("Pfad");
            int id = getParameterInt("IdBasis");
            pfad = PfadAktualisierenAlt(pfad, id);
            GameObject goMod =  GameObject.Find(pfad);

            string delTyp = getParameterString("DelTyp");
            iDalt = iDaltSave;
            if (delTyp != "")
            {
                // Ab version_0_35_0_Dmo_Dach
                if (delTyp == "Dach") { goMod.GetComponent<LLink>().linkListe[0].myLinkObject.GetComponent<RasterObjekte.Bauplatte>().hasDach = false; }   //bei "Dach"  den Link auf der Bauplatte auf hasDach=false setzen
                // For "Dach", the first linked plate has its roof flag cleared before the generic
                // DelTyp cleanup.
                processDelTyp(goMod, delTyp);
            }

            bChan = true;

            // bChan is true at this point, so deleteMod always receives true here.
            deleteMod(goMod,bChan,delTyp,0);    // Ab Version_0_34_links_notorisch 

            xBasisR = xBasisRSave;
            xBasisX = xBasisR;

            Destroy(goMod);
            bSubStepRunning = false;
            bProcessSubStepRunning = false;
            return;
        }
        if (mySub.Attribute("Type").Value == "Fenster1")
        {
            // The field iDAltSave, not a local, keeps the previous iDalt. The iDalt itself is left
            // unchanged in this branch.
            iDAltSave = iDalt;
            xBasisR = mySub;
            xBasisX = xBasisR;
            string myMArt = mySub.Attribute("MArt").Value;
            GameObject goFenster = null;
            switch (myMArt)
            {
                case "chan":
                    // Read from xBasisR, which is the substep itself, not the resolved chain
                    // element.
                    int iDChanAlt = getAttributAltInt("IDchan");
                    XElement  myBasisS2 = xBasisX;
                    // The chain is resolved only for the lookup. xBasisX is set back to the
                    // substep before BatchChange runs, so BatchChange reads the substep's own
                    // parameters.
                    xBasisX = getBasisChanged(xBasisX);     //Ab version_0_35_0_link_alles   Ist für die drei gleich
                    // Without a search list, the window is found by walking the hierarchy for its
                    // change ID.
                    if (myGOSuchList == null) { goFenster = getGameObjectChanAlt(iDChanAlt); } else { goFenster = getGOSuchenAlt(iDChanAlt); }
                    
                    // A missing window or missing Fenster component only shows a message. The
                    // basis is restored and bChan is left unchanged.
                    if (goFenster == null) {myInaktivScript.MessageBox("Fenster nicht gesetzt"); xBasisX = myBasisS2; break;}
                    Fenster myFptr;
                    myFptr = goFenster.GetComponent<Fenster>();
                    if (myFptr ==null) {myInaktivScript.MessageBox("Fenster nicht gesetzt"); xBasisX = myBasisS2; break;}

                    xBasisX = myBasisS2;
                    myFptr.BatchChange();

                    break;
                case "neu":
                    Wand myWandu = null;
                    // getAttributAltInt returns int.MaxValue when IDchanU is missing or not a
                    // number. That value selects the fallback to myWand.
                    int iDTch = getAttributAltInt("IDchanU");
                    if (!iDTch.Equals(int.MaxValue))
                    {   // Ab version_0_35_0_link_alles
                        if (myGOSuchList == null) { goFenster = getGameObjectChanAlt(iDTch); } else { goFenster = getGOSuchenAlt(iDTch); }
                        myWandu = goFenster.GetComponent<Wand>();
                    }
                    else { myWandu = myWand.GetComponent<Wand>(); }
                    myWandu.iDalt2 = iDalt;
                             // Creates the window as a batch replay, shifted by posDiff. Any MArt
                             // other than "chan" or "neu" does nothing in this switch.
                             myWandu.OnButtonFenster1Pressed(true,false,posDiff,0);
                            bChan = true;
                    break;
            }
        }

        else if (mySub.Attribute("Type").Value == "Tuer1")
        {
            iDAltSave = iDalt;
            xBasisR = mySub;
            xBasisX = xBasisR;
            string myMArt = mySub.Attribute("MArt").Value;
            GameObject goTuer = null;
            switch (myMArt)
            {
                case "chan":
                    // Same flow as the window case, but there is no check for a missing door or
                    // Tuer component.
                    int iIDchan = int.Parse(mySub.Attribute("IDchan").Value);
                    
                    XElement myBasisS2 = xBasisX;
                    xBasisX = getBasisChanged(xBasisX);      //Ab version_0_35_0_link_alles  Ist für die drei gleich

                    if (myGOSuchList == null) { goTuer = getGameObjectChanAlt(iIDchan); } else { goTuer = getGOSuchenAlt(iIDchan); }
                    Tuer myTptr;
                    myTptr = goTuer.GetComponent<Tuer>();

                    xBasisX = myBasisS2;

                    myTptr.BatchChange();
                    break;
                case "neu":
                    Wand myWandu = null;
                    int iDTch = getAttributAltInt("IDchanU");
                    if (!iDTch.Equals(int.MaxValue))
                    {   // Ab version_0_35_0_link_alles
                        if (myGOSuchList == null) { goTuer = getGameObjectChanAlt(iDTch); } else { goTuer = getGOSuchenAlt(iDTch); }
                        myWandu = goTuer.GetComponent<Wand>();
                    }
                    else { myWandu = myWand.GetComponent<Wand>(); }
                    myWandu.iDalt2 = iDalt;
                    // Creates the door on the resolved wall, shifted by posDiff.
                    myWandu.OnButtonTuer1Pressed(true, false, posDiff, 0);
                    bChan = true;
                    break;
            }
        }

        else if (mySub.Attribute("Type").Value == "Wuerfel")
        { bSubStepRunning = false; } //Ohne leeren Inhalt oder Del, Dmo oder Mit eigenem Step muss der Schalter gesetzt werden
       
        else if (mySub.Attribute("Type").Value == "Lampe")
        {
            iDAltSave = iDalt;
            iDalt = int.Parse(mySub.Attribute("ID").Value);
           
                string myMArt = mySub.Attribute("MArt").Value;

                if (myMArt != null && myMArt == "neu")
                {
                    GameObject go = null;
                    // For a new lamp, the plate is found through one IDchan/IDchanU hop in
                    // document iRP, or through the substep itself.
                    go = getGameObjectAltChanged(mySub);
                    myBauplatte = go.GetComponent<RasterObjekte.Bauplatte>();
                    xBasisR = mySub;
                    xBasisX = xBasisR;
                    myBauplatte.OnButtonLampeNeuPressed(true, false, posDiff, 0);
                }
                else
                {
                    xBasisR = mySub;
                    xBasisX = xBasisR;

                    int iDChan = getAttributAltInt("IDchan"); 
                    GameObject go = getGameObjectAlt(iDChan);//Ab version_0_35_0_link_alles
                    // Looks up by old ID first, then through the search list. The lamp then
                    // applies its own stored changes with the offset.
                    if (go == null) { go = getGOSuchenAlt(iDChan); } //  Ab version_0_35_0_link_alles

                    Lampe iScriptB = go.GetComponent<Lampe>();
                    iScriptB.BatchChange(false, posDiff);
                }

                // Every lamp substep counts as a change. The previous iDalt stays only in
                // iDAltSave.
                bChan = true;
        }
        else if (mySub.Attribute("Type").Value == "Prellbock")
        {
            // Rails and buffer stops count as handled here and end the substep without further
            // work.
            bChan = true;   //Im Step kommt an der Stelle noch eine Abfrage auf IDchan/IDchanU
            bSubStepRunning = false;
        }

        else if (mySub.Attribute("Type").Value == "Schiene")
        {   // Subsets/wird nicht verwendet, arbeite an Sonderfall der Level2, stattdessen im Step   Body/Step   Body/Level2/Step 
            bChan = true;   
            bSubStepRunning = false;
        }
        else if (mySub.Attribute("Type").Value != "Treppe")
        {
            // Any other type except Treppe reports an unknown substep. Treppe passes through with
            // bSubStepRunning still true.
            myInaktivScript.MessageBox("Unbekannter Substep");
            bSubStepRunning = false;
        }

        // bChan is not cleared in this method, so this fallback runs only if nothing earlier left
        // it true.
        if (!bChan)
        {   // Debuginhalt
            Debug.Log("Änderung ohne Inahlt");
            // Hilfe für alle Änderungen, denen kein Komando vorrausgeht, so sie denn das Komando und xBasisR-Augenblicksbasis finden
            GameObject tool = null;
            int iD1 = int.Parse(mySub.Attribute("ID").Value);

            // Looks up by change ID first, then by old ID. The substep ID is recorded on the found
            // object and registered. A missing object is swallowed by the catch.
            xBasisX = getBasisChanged(xBasisX);
            int idChan = getAttributAltInt("IDchan");
            tool = getGameObjectChanAlt(idChan);//Ab version_0_35_0_link_alles

            if (tool == null) { tool = getGameObjectAlt(idChan); }  //Ab version_0_35_0_link_alles
            try
            {   
                myIdScript = tool.GetComponent<iDscript>();
                myIdScript.iDalt = iD1;
                myIdScript.iNachladezyklus = iNachladezyklusAct;
                GOSuchenAdd(myIdScript.gameObject, iD1, myIdScript.iD);
              }
            catch { }
           
        }
        // Normal end of a substep, seen by ZeitStepForwardMessen as the end of substep processing.
        bProcessSubStepRunning = false;
    }

    XElement getBasisChanged(XElement myBas)
    {   // Ab version_0_33_DmoLi / wendet verknüpft Step xEle.Attribute("IDchan").Value an
        // Resolves the chain in document iRP. getBasisChangedNeu does the same in document iWP.
        return getBasisChangedX(myBas, iRP);
    }
    XElement getBasisChangedNeu(XElement myBas)
    {   // Ab version_0_33_DmoLi / wendet verknüpft Step xEle.Attribute("IDchan").Value an
        return getBasisChangedX(myBas, iWP);
    }
    XElement getBasisChangedX(XElement myBas, int iZeiger)  // Da bei Bauklötzchen nochmal das Doppelte passieren muss
    {   // wieder eingebaut Version_0_35_0
        XElement xBasisY = xdoc[iZeiger].Element("Batch").Element("Body");
        XElement myBasisChanged = myBas;
        // Follows IDchan, or IDchanU, up to 100 hops, stopping at MArt mod, neu or non. For
        // example, A (IDchan 7) leads to element 7 (IDchan 3), which leads to element 3 with MArt
        // neu; element 3 is returned. If 100 hops pass without a stop, the last element reached is
        // returned.
        for (int i = 0; i < 100; i++)
        {
            if (myBasisChanged.Attribute("MArt") != null
              && (   myBasisChanged.Attribute("MArt").Value == "mod" 
                  || myBasisChanged.Attribute("MArt").Value == "neu"
                  || myBasisChanged.Attribute("MArt").Value == "non"))
            { break; }
            // Every descendant compared must carry an ID attribute, and some element must match,
            // or ElementAt(0) throws.
            var querxy = from XElement elXX in xBasisY.Descendants()
                         where (myBasisChanged.Attribute("IDchan") != null 
                         && elXX.Attribute("ID").Value == myBasisChanged.Attribute("IDchan").Value
                         || (myBasisChanged.Attribute("IDchanU") != null 
                         && elXX.Attribute("ID").Value == myBasisChanged.Attribute("IDchanU").Value))
                         select elXX;
            myBasisChanged = querxy.ElementAt(0);
        }
        return myBasisChanged;
    }

    public void OnButtonStepBackPressed()
    {
        // Stops the running step, which ends the timing coroutine, and re-enables the forward and
        // step-over buttons.
        bStepRunning = false;
        myButtonStepForward.interactable = true;
        myButtonStepOver.interactable = true;
    }

    public GameObject getGameObjectAlt(int iDalt)
    {   //ab version_0_35_0_EinzelFli auch ungefrickelt zugelassen, allerdings im Test noch nicht verwendet
        // Uses the search list first. Only when that fails is the scene object named "Bauplatte1"
        // accepted, and only if its iDalt matches.
        GameObject tool1 = getGOSuchenAlt(iDalt);
        if (tool1 == null)            
        {
            GameObject myBauplatte = GameObject.Find("Bauplatte1");
            iDscript myScrip1B = myBauplatte.GetComponent<iDscript>();
            if (myScrip1B != null && myScrip1B.iDalt == iDalt) {return myBauplatte;}
        }
        return tool1;
    }

    public GameObject getGameObjectAltObs(int iDalt)
    {
        GameObject tool = instObj;
        // Walks the whole hierarchy under instObj instead of the search list. Only objects from
        // the current reload cycle match.
        tool = proceedLeveliDalt(tool, iDalt);
        if (tool == null) 
        {
            GameObject myBauplatte = GameObject.Find("Bauplatte1");
            iDscript myScrip1B = myBauplatte.GetComponent<iDscript>();
            if (myScrip1B != null && myScrip1B.iDalt == iDalt) { return myBauplatte; }
        }
        return tool;
    }

    public GameObject getGameObjectAltChanged(XElement xEle)
    {   // Ab version_0_35_0_link_alles_Step
        // Overwrites the shared fields xBasisY and querxy. The parameter xEle hides the field of
        // that name, which stays untouched.
        xBasisY = xdoc[iRP].Element("Batch").Element("Body");
        querxy = from XElement elXX in xBasisY.Descendants()
                     where (xEle.Attribute("IDchan") != null && elXX.Attribute("ID").Value == xEle.Attribute("IDchan").Value
                     || (xEle.Attribute("IDchanU") != null && elXX.Attribute("ID").Value == xEle.Attribute("IDchanU").Value))
                     select elXX;

        XElement myXEleT = null;
        // Only one hop is taken. With no IDchan or IDchanU match, the element's own ID is used.
        if (querxy.Count() == 0)
        { myXEleT = xEle;
        }else {myXEleT = querxy.ElementAt(0);}

        int idNew = int.Parse(myXEleT.Attribute("ID").Value);// ist das ID aus dem Batch gelesen aus Bauplatte...
        GameObject tool = getGOSuchenAlt(idNew); 
        if (tool == null) 
        {
            GameObject myBauplatte = GameObject.Find("Bauplatte1");
            iDscript myScrip1B = myBauplatte.GetComponent<iDscript>();
            if (myScrip1B != null && myScrip1B.iDalt == idNew) {return myBauplatte;}
        }
        return tool;
    }

    /// <summary>
    /// Depth-first search: a child's subtree is searched before the child itself, and the start
    /// object is never checked. A match needs the same iDalt and iNachladezyklus equal to
    /// iNachladezyklusAct.
    /// </summary>
    private GameObject proceedLeveliDalt(GameObject myGameAct, int iDalt)
    {   // Statt iD in XML schon vorhandenes iDalt mit einbeziehen
        GameObject retGameObject = null;
        for (int i = 0; i < myGameAct.transform.childCount; i++)
        {   //Wand, Wuerfel
            GameObject myGameSave = myGameAct.transform.GetChild(i).gameObject;
            if (myGameSave.transform.childCount > 0) { retGameObject = proceedLeveliDalt(myGameSave, iDalt); } //rekursiver Aufruf hier ist iD das Gesuchte
            if (retGameObject != null) { break; }
            iDscript myScriptGame = myGameSave.GetComponent<iDscript>();
            if (myScriptGame != null)
            {
                if (myScriptGame.iDalt == iDalt && myScriptGame.iNachladezyklus == iNachladezyklusAct)
                {
                    retGameObject = myGameSave;
                    break;
                }
            }
        }
        return retGameObject;
    }

    // Ab version_0_32_LadenRandobjekte
    public GameObject getGameObjectChanAlt(int iDChanAlt)
    {
        // Searches the hierarchy under instObj by change ID. Returns null when nothing matches.
        GameObject tool = instObj;
        tool = proceedLeveliDChanAlt(tool, iDChanAlt);
        return tool;
    }

    private GameObject proceedLeveliDChanAlt(GameObject myGameAct, int iDChanAlt)
    {
        GameObject retGameObject = null;
        for (int i = 0; i < myGameAct.transform.childCount; i++)
        {   //Wand, Wuerfel
            GameObject myGameSave = myGameAct.transform.GetChild(i).gameObject;
            if (myGameSave.transform.childCount > 0) { retGameObject = proceedLeveliDChanAlt(myGameSave, iDChanAlt); } //rekursiver Aufruf hier ist iD das Gesuchte
            
            if (retGameObject != null) { break; }
            iDscript myScriptGame = myGameSave.GetComponent<iDscript>();
            if (myScriptGame != null)
            {
                if (myScriptGame.iDChanAlt == iDChanAlt)    
                {      // "ID" ist IDalt aus dem XML und ID im Script

                    // die neueste Idee war: beim Laden von Objekten in eine bestehende Instanz das iNachladezyklus zu verwenden um alte und neue Objekte trennen zu können
                    if (myScriptGame.iNachladezyklus == iNachladezyklusAct || iNachladezyklusAct == 0) // Ab Version_0_37_007 
                    {
                        retGameObject = myGameSave;
                        break;
                    }
                }
            }
        }
        return retGameObject;
    }

    // Ab version_0_33_DmoLi
    public GameObject getGameObjectNeu(int iD)
    {
        // New IDs are looked up only through the search list.
        GameObject tool = getGOSuchenNeu(iD);
        return tool;
    }

    //Ab version_0_32_LadenRandobjekte
    GameObject proceedLeveliDneu(GameObject myGameAct, int iD)
    {
        GameObject retGameObject = null;
        for (int i = 0; i < myGameAct.transform.childCount; i++)
        {   //Wand, Wuerfel
            GameObject myGameSave = myGameAct.transform.GetChild(i).gameObject;
            if (myGameSave.transform.childCount > 0) { retGameObject = proceedLeveliDneu(myGameSave, iD); } //rekursiver Aufruf hier ist iD das Gesuchte
            if (retGameObject != null) { break; }
            iDscript myScriptGame = myGameSave.GetComponent<iDscript>();
            if (myScriptGame != null)
            {
                if (myScriptGame.iD == iD)
                {                          
                    retGameObject = myGameSave;
                    break;
                }
            }
        }
        return retGameObject;
    }

    // Ab version_0_33_DmoLi
    public GameObject getGameObjectNeuCopy(int iDNeu)
    {
        // Zero or negative IDs return null without a lookup.
        if (iDNeu <= 0) { return null; }
        // Matches a Step whose IdOri equals iDNeu and whose IdBasisC text, minus its last
        // character, equals iDCopy. For example, "125" becomes "12". Such Steps need a non-empty
        // IdBasisC child, and at least one must match.
        var quer = from XElement el in xdoc[iWP].Element("Batch").Element("Body").Descendants()
                   where (el.Name == "Step" && el.Attribute("IdOri") != null && el.Attribute("IdOri").Value == iDNeu.ToString()
                   && el.Element("IdBasisC").Value.Remove(el.Element("IdBasisC").Value.Length -1) == iDCopy.ToString())
                   select el;
        int id = int.Parse(quer.ElementAt(0).Attribute("ID").Value);
        
        GameObject tool = getGOSuchenNeu(id);    
        return tool;
    }
    public Vector3 getPosition()
    {
        try
        {
            XElement xP = xBasisX.Element("Position");
            if (xP != null)
            {
                // Uses the text before the first ';' as "x,y,z". For example, "1.5,0,2;x" gives
                // (1.5,0,2).
                string[] xPs = xP.Value.Split(';')[0].Split(',');
                float px = float.Parse(xPs[0]);
                float py = float.Parse(xPs[1]);
                float pz = float.Parse(xPs[2]);
                return new Vector3(px, py, pz);
            }
            else { return Vector3.negativeInfinity; }
        }
        catch
        {
            // Vector3.negativeInfinity signals a missing element or unparsable text.
            return Vector3.negativeInfinity;
        }
    }

    public Vector3 getLocalPosition()
    {
        try
        {
            // Same format and sentinel as getPosition, read from LocalPosition.
            XElement xP = xBasisX.Element("LocalPosition");
            if (xP != null)
            {
                string[] xPs = xP.Value.Split(';')[0].Split(',');
                float px = float.Parse(xPs[0]);
                float py = float.Parse(xPs[1]);
                float pz = float.Parse(xPs[2]);
                return new Vector3(px, py, pz);
            }
            else { return Vector3.negativeInfinity; }
        }
        catch
        {
            return Vector3.negativeInfinity;
        }
    }

    public Vector3 getParameterVector3(string name)
    {
        try
        {
            // Same parsing as getPosition for any named child of xBasisX.
            XElement xE = xBasisX.Element(name);
            if (xE != null)
            {
                string[] xPs = xE.Value.Split(';')[0].Split(',');
                float px = float.Parse(xPs[0]);
                float py = float.Parse(xPs[1]);
                float pz = float.Parse(xPs[2]);
                return new Vector3(px, py, pz);
            }
            else { return Vector3.negativeInfinity; }
        }
        catch
        {
            return Vector3.negativeInfinity;
        }
    }

    public bool getRotation(ref Quaternion myQuat)
    {
        try
        {
            XElement xP = xBasisX.Element("Rotation");
            if (xP != null)
            {
                // The stored text "a,b,c,d" is read into the Unity constructor (x,y,z,w) reversed,
                // giving x=d, y=c, z=b, w=a.
                string[] xPs = xP.Value.Split(';')[0].Split(',');
                float w = float.Parse(xPs[3]);
                float z = float.Parse(xPs[2]);
                float y = float.Parse(xPs[1]);
                float x = float.Parse(xPs[0]);
                myQuat = new Quaternion(w, z, y, x);
                // myQuat is changed only when true is returned.
                return true;
            }
            else { return false; }
        }
        catch { return false; }
    }

    public bool getParameterBoolRef(string name, ref bool bRet)
    {
        try
        {
            XElement xP = xBasisX.Element(name);
            if (xP != null)
            {
                string[] xPs = xP.Value.Split(';');
                // bool.Parse accepts "true" or "false" in any case. bRet stays unchanged when
                // false is returned.
                bRet = bool.Parse(xPs[0]);
                return true;
            }
            else { return false; }
        }
        catch { return false; }
    }

    public float getParameterFloat(string name)
    {
        try
        {
            XElement xE = xBasisX.Element(name);
            if (xE != null)
            {
                // Parses the text before the first ';'. NaN signals a missing or unparsable value,
                // so callers must test with float.IsNaN, because NaN never equals itself.
                float pFloat = float.Parse(xE.Value.Split(';')[0]);
                return pFloat;
            }
            else { return float.NaN; }
        }
        catch { return float.NaN; }
    }

    public int getParameterInt(string name)
    {
        try
        {
            XElement xE = xBasisX.Element(name);
            if (xE != null)
            {
                // int.MaxValue signals a missing or unparsable value, as tested by the IDchanU
                // checks above.
                int pInt = int.Parse(xE.Value.Split(';')[0]);
                return pInt;
            }
            else { return int.MaxValue; }
        }
        catch { return int.MaxValue; }
    }

    public int getAttributInt(string name)
    {
        try
        {
            // Reads from xBasisX, which may be a chain element found by getBasisChanged.
            XAttribute xE = xBasisX.Attribute(name);    //Angelehnt: Damit aktuelle Kopie im BatchVersCopy instanz. wird
            if (xE != null)
            {
                int pInt = int.Parse(xE.Value);
                return pInt;
            }
            else { return int.MaxValue; }
        }
        catch { return int.MaxValue; }
    }

    public int getAttributAltInt(string name)
    {
        try
        {
            // Reads from xBasisR, which during processSubStep is the substep itself.
            XAttribute xE = xBasisR.Attribute(name);    //Angelehnt: Damit aktuelle Kopie im BatchVersCopy instanz. wird
            if (xE != null)
            {
                int pInt = int.Parse(xE.Value);
                return pInt;
            }
            else { return int.MaxValue; }
        }
        catch { return int.MaxValue; }
    }

    public string getAttributString(string name)
    {
        try
        {
            XAttribute xE = xBasisX.Attribute(name);    //Angelehnt: Damit aktuelle Kopie im BatchVersCopy instanz. wird
            if (xE != null)
            {
                // The full attribute text, with no ';' cut. Missing attributes give "".
                return xE.Value;
            }
            else { return ""; }
        }
        catch { return ""; }
    }

    public string getParameterString(string name)
    {
        // Reads from the current xBasisX.
        return getParameterString(name, xBasisX);
    }

    public string getParameterString(string name, XElement xBasisAct)
    {
        try
        {
            XElement xE = xBasisAct.Element(name);    // NZ
            if (xE != null)
            {
                // Returns the text before the first ';'. A missing element, or a null xBasisAct
                // caught below, gives "".
                return xE.Value.Split(';')[0];
            }
            else { return ""; }
        }
        catch { return ""; }
    }
}
