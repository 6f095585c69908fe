/*
 * Finds and selects the place in a rail net where laying continues. sucheStrangende walks linked
 * SchienenStruct entries to the end of a strand. hatPrellbock, istNurKreis and
 * geschlosseneEndenNull inspect mySchienenliste, and the button handlers drive the
 * MenueSchieneFortsetzen and MenueSchieneMehr menus. sucheStrangende and both selection handlers
 * end by writing the shared position state: iNumSpitze, posLast, winkelLast, oRueckwaerts, and
 * either herkunftsSchiene or folgeSchiene with the other cleared. The selection handlers then move
 * myTrans and the still camera there and record a batch step through myBatchScript, which the
 * open-end selection reads back in batch mode. OnButtonMehrPressed must have run before the
 * interactive open-end selection, because that path enables Weiche buttons which only
 * OnButtonMehrPressed looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Linq;
using scriptRasterObjekte = RasterObjekte;

namespace RasterObjekte {
  public partial class SchieneEmpty :MonoBehaviour {

        /// <summary>
        /// Starting at mySchienenStruct2, walks from rail to rail until one end is chosen as the
        /// stopping point. It then hands that end to CloseEnde, sets posLast, winkelLast,
        /// iNumSpitze and one rail link, and returns the rail; it returns null instead after 10000
        /// steps or when a pass picks no next rail. A neighbour is followed only if its iNumSchiene
        /// is above that of mySchienenStruct, so that field must point at the reference rail before
        /// the call.
        /// </summary>
        private SchienenStruct sucheStrangende() {

            // gefundeneSchiene is the rail under examination; its Schiene component is fetched
            // again each time the walk moves to another rail.
            SchienenStruct gefundeneSchiene = mySchienenStruct2;
            Schiene gefundeneSchienenScript = gefundeneSchiene.Schiene.GetComponent<Schiene>();
            // Next rail chosen during one pass; if it is still null at the end of a pass, the walk
            // stops with an error.
            SchienenStruct strangEndeschiene = null;
            bool gefunden = false;
            // Caps the walk at 10000 rails so that a cycle in the links cannot keep the loop
            // running for ever.
            int maxCount = 10000;
            int count = 0;
            // Number of the Folgeschiene1 candidate in the current pass, with 0 meaning ende2
            // offers no usable successor; it is compared against Folgeschiene2 to choose between
            // the two branches.
            int folgeSchienenNummer = 0;
            bool abbruch = false;
            // negativeInfinity and NaN mean that no stopping point has been chosen yet.
            Vector3 posAktEnde = Vector3.negativeInfinity;
            float winkelAktEnde = float.NaN;
            while (!gefunden) {
                // When the cap is hit, gefundeneSchiene is set to null and abbruch makes the
                // method return null after the loop.
                if (count >= maxCount) {
                    myScript.MessageBox("10000 bei suche Strangende erreicht. Abbruch.");
                    gefundeneSchiene = null;
                    abbruch = true;
                    gefunden = true;
                    break;
                } else {
                    count++;
                }
                // Rails laid vorwaerts are continued across ende2 and, for a third end, across
                // ende3; all other rails are continued across ende1 in the else branch below.
                if (gefundeneSchiene.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts) {
                    // haben prellbock in liste
                    if (gefundeneSchiene.ende2 == scriptRasterObjekte.endeTyp.geblockt) {
                        // A geblockt ende2 ends the strand on this rail, but the stopping point is
                        // the opposite end, ende1.
                        posAktEnde = gefundeneSchienenScript.ende1;
                        winkelAktEnde = gefundeneSchienenScript.winkel1;
                        gefunden = true;
                        // oRueckwaerts is the chosen end's ori flag XOR the rail's orientierung,
                        // e.g. ori1 true and orientierung true give false; every stopping point
                        // below applies the same rule to its own end.
                        oRueckwaerts = gefundeneSchienenScript.ori1 ^ gefundeneSchienenScript.orientierung;
                        break;
                    } else {
                        // An offen ende2 is itself the stopping point.
                        if (gefundeneSchiene.ende2 == scriptRasterObjekte.endeTyp.offen) {
                            posAktEnde = gefundeneSchienenScript.ende2;
                            winkelAktEnde = gefundeneSchienenScript.winkel2;
                            gefunden = true;
                            if (gefundeneSchiene.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts) {
                                oRueckwaerts = gefundeneSchienenScript.ori2 ^ gefundeneSchienenScript.orientierung;
                            } else {
                                oRueckwaerts = gefundeneSchienenScript.ori2 ^ gefundeneSchienenScript.orientierung;
                            }
                            break;
                        } else {
                            if (gefundeneSchiene.ende2 == scriptRasterObjekte.endeTyp.anschluss) {
                                // Folgeschiene1 becomes the candidate only if its number is above
                                // the reference rail's; otherwise folgeSchienenNummer drops to 0.
                                // Example: reference 5 and Folgeschiene1 8 keep 8 and make it the
                                // next rail, while Folgeschiene1 3 gives 0.
                                folgeSchienenNummer = gefundeneSchiene.Folgeschiene1.iNumSchiene;
                                if (folgeSchienenNummer > mySchienenStruct.iNumSchiene) {
                                    strangEndeschiene = gefundeneSchiene.Folgeschiene1;
                                } else {
                                    folgeSchienenNummer = 0;
                                }
                            }
                            // With a connected ende3, Folgeschiene2 competes with the ende2
                            // candidate if its number lies between the reference number
                            // (inclusive) and the candidate's number. Example: reference 5 and
                            // candidate 8 accept Folgeschiene2 6 but not 9 or 4.
                            if (gefundeneSchiene.ende3 == scriptRasterObjekte.endeTyp.anschluss) {
                                if ((folgeSchienenNummer > gefundeneSchiene.Folgeschiene2.iNumSchiene) && (gefundeneSchiene.Folgeschiene2.iNumSchiene >= mySchienenStruct.iNumSchiene)) {
                                    // An ende3 whose ori differs from the current ori stops the
                                    // walk there; a matching ori replaces the ende2 candidate with
                                    // Folgeschiene2.
                                    if (gefundeneSchienenScript.ori3 != ori){
                                        posAktEnde = gefundeneSchienenScript.ende3;
                                        winkelAktEnde = gefundeneSchienenScript.winkel3;
                                        gefunden = true;
                                        oRueckwaerts = gefundeneSchienenScript.ori3 ^ gefundeneSchienenScript.orientierung;
                                        break;
                                    } else {
                                        folgeSchienenNummer = gefundeneSchiene.Folgeschiene2.iNumSchiene;
                                        strangEndeschiene = gefundeneSchiene.Folgeschiene2;
                                    }
                                } else {
                                    // With no ende2 candidate and Folgeschiene2 below the
                                    // reference number, the walk stops at ende2. If an ende2
                                    // candidate exists and Folgeschiene2 merely fails the range
                                    // test, nothing is set here and the walk moves on to that
                                    // candidate.
                                    if ((folgeSchienenNummer == 0) && (gefundeneSchiene.Folgeschiene2.iNumSchiene < mySchienenStruct.iNumSchiene)) {
                                        posAktEnde = gefundeneSchienenScript.ende2;
                                        winkelAktEnde = gefundeneSchienenScript.winkel2;
                                        gefunden = true;
                                        oRueckwaerts = gefundeneSchienenScript.ori2 ^ gefundeneSchienenScript.orientierung;
                                        break;
                                    }
                                }
                            } else {
                                // Also reached when ende2 is anschluss but its successor's number
                                // is not above the reference.
                                if (folgeSchienenNummer == 0) {
                                    // Abzweig und kein weiter Weg
                                    posAktEnde = gefundeneSchienenScript.ende3;
                                    winkelAktEnde = gefundeneSchienenScript.winkel3;
                                    gefunden = true;
                                    oRueckwaerts = gefundeneSchienenScript.ori3 ^ gefundeneSchienenScript.orientierung;
                                    break;
                                } else {
                                    // With a usable successor, a differing ori2 stops the walk at
                                    // ende2. A matching ori2 resets folgeSchienenNummer but leaves
                                    // strangEndeschiene set, so the walk moves on to
                                    // Folgeschiene1.
                                    if (gefundeneSchienenScript.ori2 != ori) {
                                        posAktEnde = gefundeneSchienenScript.ende2;
                                        winkelAktEnde = gefundeneSchienenScript.winkel2;
                                        gefunden = true;
                                        oRueckwaerts = gefundeneSchienenScript.ori2 ^ gefundeneSchienenScript.orientierung;
                                        break;
                                    } else {
                                        folgeSchienenNummer = 0;
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // For rails not laid vorwaerts, a geblockt ende1 ends the strand at ende2, and
                    // this check comes before the ori test.
                    if (gefundeneSchiene.ende1 == scriptRasterObjekte.endeTyp.geblockt) {
                        posAktEnde = gefundeneSchienenScript.ende2;
                        winkelAktEnde = gefundeneSchienenScript.winkel2;
                        gefunden = true;
                        oRueckwaerts = gefundeneSchienenScript.ori2 ^ gefundeneSchienenScript.orientierung;
                        break;
                    }

                    // A differing ori1 stops the walk at ende1 whatever its type; offen and
                    // anschluss are examined only when ori1 matches.
                    if (gefundeneSchienenScript.ori1 != ori) {
                        posAktEnde = gefundeneSchienenScript.ende1;
                        winkelAktEnde = gefundeneSchienenScript.winkel1;
                        gefunden = true;
                        oRueckwaerts = gefundeneSchienenScript.ori1 ^ gefundeneSchienenScript.orientierung;
                        break;
                    } else {
                        if (gefundeneSchiene.ende1 == scriptRasterObjekte.endeTyp.offen) {
                            posAktEnde = gefundeneSchienenScript.ende1;
                            winkelAktEnde = gefundeneSchienenScript.winkel1;
                            gefunden = true;
                            oRueckwaerts = gefundeneSchienenScript.ori1 ^ gefundeneSchienenScript.orientierung;
                            break;
                        }
                        else
                        {
                            if (gefundeneSchiene.ende1 == scriptRasterObjekte.endeTyp.anschluss)
                            {
                                // A Herkunftsschiene at or below the reference number stops the
                                // walk at ende1, and a higher one becomes the next rail. Example:
                                // with reference 5, Herkunftsschiene 3 stops and 7 continues.
                                if (gefundeneSchiene.Herkunftsschiene.iNumSchiene <= mySchienenStruct.iNumSchiene)
                                {
                                    posAktEnde = gefundeneSchienenScript.ende1;
                                    winkelAktEnde = gefundeneSchienenScript.winkel1;
                                    gefunden = true;
                                    oRueckwaerts = gefundeneSchienenScript.ori1 ^ gefundeneSchienenScript.orientierung;
                                    break;
                                }
                                else
                                {
                                    strangEndeschiene = gefundeneSchiene.Herkunftsschiene;
                                }
                            }
                        }
                    }
                }
                // Reached only when this pass chose no stopping point. The chosen rail becomes
                // current and the candidate state is reset for the next pass; with no next rail,
                // the message is shown and the loop ends with abbruch set.
                if (strangEndeschiene != null) {
                    gefundeneSchiene = strangEndeschiene;
                    gefundeneSchienenScript = gefundeneSchiene.Schiene.GetComponent<Schiene>();
                    strangEndeschiene = null;
                    folgeSchienenNummer = 0;
                } else {
                    myScript.MessageBox("Zeigerfehler bei Strangwechsel.Abbruch.");
                    abbruch = true;
                    gefunden = true;
                }
                
            }
            // Both failure exits return before posLast, winkelLast, iNumSpitze or the rail links
            // are changed.
            if (abbruch) {
                return null;
            }
            if (gefundeneSchienenScript != null) {
                // The stopping point's position is handed to CloseEnde.
                CloseEnde(posAktEnde);
            }
            posLast = posAktEnde;
            // Turned by 180 degrees with no call to justWinkel, so an end angle of 270 gives 450.
            winkelLast = winkelAktEnde + 180f ;
            // oRueckwaerts decides where the found rail goes: herkunftsSchiene when false,
            // folgeSchiene when true, and the other link is cleared.
            if (!oRueckwaerts) {
                herkunftsSchiene = gefundeneSchiene;
                folgeSchiene = null;
            } else {
                folgeSchiene = gefundeneSchiene;
                herkunftsSchiene = null;
            }
            iNumSpitze = gefundeneSchiene.iNumSchiene;
            return gefundeneSchiene;
        }
        
        /// <summary>
        /// Returns true at the first rail in mySchienenliste with typSchiene Prellbock, and false
        /// for an empty list or when there is none. It overwrites the shared fields
        /// mySchienenStruct and myScript2 with the last rail it inspected, so their earlier values
        /// are lost.
        /// </summary>
        private bool hatPrellbock() {
            for (int count = 0;  count < mySchienenliste.Count; count++) {
                mySchienenStruct = mySchienenliste[count];
                myScript2 = mySchienenStruct.Schiene.GetComponent<Schiene>();
                if (myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Prellbock) {
                    return true ;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows links from mySchienenliste[0] for at most Count steps, using Folgeschiene1 for
        /// rails laid vorwaerts and Herkunftsschiene otherwise. It returns true only if the chain
        /// comes back to the first rail without a null link or a rail that has a Folgeschiene2.
        /// Example: rails A→B→C→A reach A on the third step and give true. The list must hold at
        /// least one rail, since element 0 is read first.
        /// </summary>
        private bool istNurKreis() {
            int maxSchienenCount = mySchienenliste.Count;
            SchienenStruct startSchiene = mySchienenliste[0];
            SchienenStruct tmpSchiene;
            SchienenStruct gefundeneSchiene = startSchiene;
            for (int schienenCount=0; schienenCount<maxSchienenCount; schienenCount++) {
                tmpSchiene = null;
                if (startSchiene.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts) {
                    tmpSchiene = startSchiene.Folgeschiene1;
                } else {
                    tmpSchiene = startSchiene.Herkunftsschiene;
                }
                if (tmpSchiene == null) {
                    return false;
                }
                // The Folgeschiene2 check comes before the return check, so a first rail with a
                // Folgeschiene2 gives false even when the chain closes.
                if (tmpSchiene.Folgeschiene2 != null) {// Weiche gefunden
                    return false;
                }
                if (tmpSchiene == gefundeneSchiene) {
                    return true;
                }
                startSchiene = tmpSchiene;
            }
            // Count steps without meeting the first rail, e.g. a chain that loops back to a later
            // rail, give false.
            return false;
        }

        /// <summary>
        /// The inverse of hatPrellbock: true when no rail is of type Prellbock, including for an
        /// empty list, with the same overwriting of mySchienenStruct and myScript2.
        /// </summary>
        private bool geschlosseneEndenNull() {
            for (int count = 0; count < mySchienenliste.Count; count++) {
                mySchienenStruct = mySchienenliste[count];
                myScript2 = mySchienenStruct.Schiene.GetComponent<Schiene>();
                if (myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Prellbock) {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Works in three states. On the first press, while geradeaus is not cached, it opens
        /// MenueSchieneFortsetzen and caches its direction toggles. With that menu open it calls
        /// FolgeschieneLegen for the selected direction, and with the menu closed it opens it
        /// again. In every state it then refreshes the rail image menu for the rail numbered
        /// iNumSpitze.
        /// </summary>
        public void OnButtonSchienenLegenPressed()
       {
            myUnterbrechenButton.interactable = true;
            MenueSchieneMehrAushaengen();
            
            if (geradeaus == null) {
                myScript.activate("MenueSchieneFortsetzen");
                // Looks up the nine direction toggles by name under VerschiebbarerBereich,
                // including inactive ones. All nine must exist, because each one is switched off
                // right afterwards.
                foreach (Toggle component in mySchienenMenueFortsetzen.transform.Find("VerschiebbarerBereich").GetComponentsInChildren<Toggle>(true)) {
                    if (component.name == "nachRechts") {
                        nachRechts = component;
                    }
                    if (component.name == "geradeaus") {
                        geradeaus = component; 
                    }
                    if (component.name == "nachLinks") {
                        nachLinks = component;
                    }
                    if (component.name == "nachRechtsOben") {
                        nachRechtsOben = component;
                    }
                    if (component.name == "nachRechtsUnten")
                    {
                        nachRechtsUnten = component;
                    }
                    if (component.name == "hoch") {
                        hoch = component;
                    }
                    if (component.name == "runter")
                    {
                        runter = component;
                    }
                    if (component.name == "nachLinksUnten")
                    {
                        nachLinksUnten = component;
                    }
                    if (component.name == "nachLinksOben")
                    {
                        nachLinksOben = component;
                    }

                }
                nachLinks.isOn = false;
                geradeaus.isOn = false;
                nachRechts.isOn = false;
                runter.isOn = false;
                hoch.isOn = false;
                nachLinksOben.isOn = false;
                nachLinksUnten.isOn = false;
                nachRechtsOben.isOn = false;
                nachRechtsUnten.isOn = false;
                // The ClickRegister is fetched only on this first press, together with the
                // toggles.
                myClickRegister = mySchienenMenueFortsetzen.GetComponent<ClickRegister>();

            } else {
                // The back button is enabled only when bSperreZurueck is clear and the list holds
                // more than one rail.
                if ((!bSperreZurueck) && (mySchienenliste.Count > 1)) {
                    myZurueckButton.interactable = true;
                }
                if (myScript.isEnabled("MenueSchieneFortsetzen")) {
                    // The toggles are read in a fixed order and each one that is on overwrites
                    // myRichtung, so if several are on the last in this order wins. Example:
                    // geradeaus and nachRechtsUnten together give nachRechtsUnten.
                    scriptRasterObjekte.schieneRichtung myRichtung = scriptRasterObjekte.schieneRichtung.none;
                    if (nachLinks.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachLinks;
                    }
                    if (geradeaus.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.geradeaus;    
                    }
                    if (nachRechts.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachRechts;
                    }
                    if (nachLinksOben.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachLinksOben;
                    }
                    if (hoch.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.hoch;
                    }
                    if (nachRechtsOben.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachRechtsOben;
                    }
                    if (nachLinksUnten.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachLinksUnten;
                    }
                    if (runter.isOn)
                    {
                        myRichtung = scriptRasterObjekte.schieneRichtung.runter;
                    }
                    if (nachRechtsUnten.isOn) {
                        myRichtung = scriptRasterObjekte.schieneRichtung.nachRechtsUnten;
                    }
                    if (myRichtung != scriptRasterObjekte.schieneRichtung.none) {
                        FolgeschieneLegen(myRichtung);
                    } else {
                        // With no toggle on, only bAbbruchGUIRichtung is set and no rail is laid.
                        bAbbruchGUIRichtung = true;
                    }
                    

                } else {
                    myScript.activate("MenueSchieneFortsetzen");
                }
            }
            RectTransform rTransformBoard = verschiebbarerBereich.GetComponent<RectTransform>();
            
            // Looked up only after the direction handling above, so any change that handling made
            // to iNumSpitze is already in effect.
            mySchienenStruct = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
            mySchieneBildInst = mySchienenStruct.SchieneBild;
            // Schienenabbild is fetched from this GameObject on first use; the selection handlers
            // below use the same lazy pattern.
            if (mySchienenabbild == null) {
                mySchienenabbild = transform.GetComponent<Schienenabbild>();
            }
            mySchienenabbild.MenueAktualisieren(mySchienenStruct.SchieneBild);
       }
       /// <summary>
       /// Replaces MenueSchieneFortsetzen with MenueSchieneMehr, shrinks the image menu, and finds
       /// that menu's buttons by name, including inactive ones, so it can wire each to its handler.
       /// </summary>
       void OnButtonMehrPressed() {
            mySchienenMenueMehr = myScript.GetObject("MenueSchieneMehr");
            myScript.activate("MenueSchieneMehr");
            myScript.deActivate("MenueSchieneFortsetzen");
            mySchienenabbild.MenueKlein();
            Component[] BButts = mySchienenMenueMehr.GetComponentsInChildren<Button>(true);
            foreach (Button gogo in BButts) {
                if (gogo.name == "ButtonAbschliessen")
                {
                    myAbschliessenButton = gogo;
                }
                if (gogo.name == "ButtonAuswaehlenOffen")
                {
                    myAuswahlButton = gogo;
                }
                if (gogo.name == "ButtonAuswaehlenGeschlossen")
                {
                    myAuswahlButtonGeschlossen = gogo;
                }
                if (gogo.name == "ButtonAbbruch")
                {
                    myAbbruchButton = gogo;
                }
                if (gogo.name == "ButtonWeicheLinks")
                {
                    myWeicheLinksButton = gogo;
                }
                if (gogo.name == "ButtonWeicheRechts")
                {
                    myWeicheRechtsButton = gogo;
                }
                if (gogo.name == "ButtonWeicheLinksR")
                {
                    myWeicheLinksRButton = gogo;
                }
                if (gogo.name == "ButtonWeicheRechtsR")
                {
                    myWeicheRechtsRButton = gogo;
                }
                if (gogo.name == "ButtonWeicheKLinks")
                {
                    myWeicheKLinksButton = gogo;
                }
                if (gogo.name == "ButtonWeicheKRechts")
                {
                    myWeicheKRechtsButton = gogo;
                }
                if (gogo.name == "ButtonSignalRueckwaerts")
                {
                    mySignalRueckwaertsButton = gogo;
                }
                if (gogo.name == "ButtonSignalVorwaerts")
                {
                    mySignalVorwaertsButton = gogo;
                }
            }
            // Each handler is removed before it is added, so reopening the menu does not stack a
            // second registration. Every named button must exist, or its field stays null here.
            myAbschliessenButton.onClick.RemoveListener(OnButtonAbschließenPressed);
            myAbschliessenButton.onClick.AddListener(OnButtonAbschließenPressed);
            myAbbruchButton.onClick.RemoveListener(OnButtonAbbruchPressed);
            myAbbruchButton.onClick.AddListener(OnButtonAbbruchPressed);
            myAuswahlButton.onClick.RemoveListener(OnButtonAuswahlPressed);
            myAuswahlButton.onClick.AddListener(OnButtonAuswahlPressed);
            myAuswahlButtonGeschlossen.onClick.RemoveListener(OnButtonAuswahlGeschlossenPressed);
            myAuswahlButtonGeschlossen.onClick.AddListener(OnButtonAuswahlGeschlossenPressed);
            myWeicheLinksButton.onClick.RemoveListener(OnButtonWeicheLinksPressed);
            myWeicheLinksButton.onClick.AddListener(OnButtonWeicheLinksPressed);
            myWeicheRechtsButton.onClick.RemoveListener(OnButtonWeicheRechtsPressed);
            myWeicheRechtsButton.onClick.AddListener(OnButtonWeicheRechtsPressed);
            myWeicheLinksRButton.onClick.RemoveListener(OnButtonWeicheLinksRPressed);
            myWeicheLinksRButton.onClick.AddListener(OnButtonWeicheLinksRPressed);
            myWeicheRechtsRButton.onClick.RemoveListener(OnButtonWeicheRechtsRPressed);
            myWeicheRechtsRButton.onClick.AddListener(OnButtonWeicheRechtsRPressed);
            myWeicheKLinksButton.onClick.RemoveListener(OnButtonWeicheKLinksPressed);
            myWeicheKLinksButton.onClick.AddListener(OnButtonWeicheKLinksPressed);
            myWeicheKRechtsButton.onClick.RemoveListener(OnButtonWeicheKRechtsPressed);
            myWeicheKRechtsButton.onClick.AddListener(OnButtonWeicheKRechtsPressed);
            mySignalRueckwaertsButton.onClick.RemoveListener(OnButtonSignalRueckwaertsPressed);
            mySignalRueckwaertsButton.onClick.AddListener(OnButtonSignalRueckwaertsPressed);
            mySignalVorwaertsButton.onClick.RemoveListener(OnButtonSignalVorwaertsPressed);
            mySignalVorwaertsButton.onClick.AddListener(OnButtonSignalVorwaertsPressed);
            // Abschliessen and Auswahl are usable only while bAbgeschlossen is false; the other
            // buttons keep their state.
            if (!bAbgeschlossen) {
                myAbschliessenButton.interactable = true;
                myAuswahlButton.interactable = true;
            } else {
                myAbschliessenButton.interactable = false;
                myAuswahlButton.interactable = false;
            }
        }
        void OnButtonAbbruchPressed()
       {

            MenueSchieneMehrAushaengen();
       }
       /// <summary>
       /// Parameterless form used by the button listener; it runs the interactive path.
       /// </summary>
       void OnButtonAuswahlPressed()
       {
            OnButtonAuswahlPressed(false);
       }
       /// <summary>
       /// Moves the position to one of the offeneEnden and makes that end's rail current.
       /// Interactively, each press steps to the next end number; in batch mode the end is found
       /// again from the position stored in the batch step. Afterwards the old position goes back
       /// into offeneEnden unless it is the chosen end, the chosen end is closed, and an
       /// OffenesEnde batch step is recorded.
       /// </summary>
       public void OnButtonAuswahlPressed(bool bBatch)
       {
            if (offeneEnden == null)
            {
                myScript.MessageBox("Keine offenen Enden gefunden");
                return;
            }
            if (offeneEnden.Count == 0)
            {
                myScript.MessageBox("Keine weiteren offenen Enden gefunden");
                return;
            }
            // gefunden records whether posLast held a real position before this call, and
            // posMerker keeps that position for the bookkeeping at the bottom.
            bool gefunden = true;
            Vector3 posMerker = Vector3.negativeInfinity;
            if (posLast.Equals(Vector3.negativeInfinity))
            {
                gefunden = false;
            }
            else
            {
                posMerker = posLast;
            }

            OffeneEndenStruct myOpenEnd = null;
            if (!bBatch)
            {
                // Interactively, mOpenEnd holds a numEnde value from 1 to iNumOffeneEnden; in the
                // batch branch it holds a list index instead.
                if (offeneEnden.Count == 1)
                {
                    myOpenEnd = offeneEnden[0];
                    mOpenEnd = myOpenEnd.numEnde;
                }
                else
                {
                    // After the highest number, selection wraps to the lowest numEnde present.
                    if (mOpenEnd == iNumOffeneEnden)
                    {
                        myOpenEnd = offeneEnden.OrderBy(el => el.numEnde).First();
                        mOpenEnd = myOpenEnd.numEnde;
                    }
                    else
                    {
                        // Otherwise the search starts at mOpenEnd + 1, wraps from above
                        // iNumOffeneEnden to 1, and skips numbers with no entry until it comes
                        // back to mOpenEnd. Example: with iNumOffeneEnden 4, mOpenEnd 2 and only
                        // entries 1 and 4, 3 is missing and 4 is taken; the next press then wraps
                        // to 1.
                        int mOpenEndAct = mOpenEnd;
                        mOpenEndAct++;
                        if (mOpenEndAct > iNumOffeneEnden)
                        {
                            mOpenEndAct = 1;
                        }
                        myOpenEnd = offeneEnden.Find(el => (el.numEnde == mOpenEndAct));
                        while (myOpenEnd == null && (mOpenEnd <= iNumOffeneEnden))
                        {
                            mOpenEndAct++;
                            if (mOpenEndAct > iNumOffeneEnden)
                            {
                                mOpenEndAct = 1;
                            }
                            myOpenEnd = offeneEnden.Find(el => (el.numEnde == mOpenEndAct));
                            if (mOpenEndAct == mOpenEnd)
                            {
                                break;
                            }
                        }
                        mOpenEnd = mOpenEndAct;
                    }
                }
            }
            else
            {
                // Batch replay without a stored position just advances the index with wrap-around,
                // e.g. Count 3 and index 2 give 0.
                Vector3 batchPosition = myBatchScript.getPosition();
                if (batchPosition.Equals(Vector3.negativeInfinity))
                {
                    if (mOpenEnd < offeneEnden.Count - 1)
                    {
                        mOpenEnd++;
                    }
                    else
                    {
                        mOpenEnd = 0;
                    }
                }
                else
                {
                    // Otherwise it takes the first entry whose Ende lies within 0.5 units of the
                    // stored position, and failing that, the first whose EndeOri lies within 0.5
                    // of the PosOri parameter. If neither matches, only a log line is written and
                    // the previous index stays.
                    bool positionGefunden = false;
                    for (int count = 0; count < offeneEnden.Count; count++)
                    {
                        Vector3 offenesEnde = offeneEnden[count].Ende;
                        if ((batchPosition - offenesEnde).magnitude < 0.5f)
                        {
                            mOpenEnd = count;
                            positionGefunden = true;
                            break;
                        }
                    }
                    if (!positionGefunden)
                    {
                        batchPosition = myBatchScript.getParameterVector3("PosOri");
                        bool oriGefunden = false;
                        if (!batchPosition.Equals(Vector3.negativeInfinity))
                        {
                            for (int count = 0; count < offeneEnden.Count; count++)
                            {
                                Vector3 offenesEndeOri = offeneEnden[count].EndeOri;
                                if ((batchPosition - offenesEndeOri).magnitude < 0.5f)
                                {
                                    mOpenEnd = count;
                                    oriGefunden = true;
                                    break;
                                }
                            }
                        }
                        if (!oriGefunden)
                        {
                            Debug.Log("Offenes Ende nicht gefunden");
                        }
                    }
                }
                // mOpenEnd must be a valid index into offeneEnden at this point.
                myOpenEnd = offeneEnden[mOpenEnd];
            }
            // The old rail number is kept so that the previous position can be reopened or its
            // entry renumbered below.
            var iAlteSchienenNum = iNumSpitze;
            mySchienenStruct = mySchienenliste.Find(x => (x.iNumSchiene == myOpenEnd.nSchiene));
            mySchiene2 = mySchienenStruct.Schiene;
            myScript2 = mySchiene2.GetComponent<Schiene>();
            iNumSpitze = myScript2.iNumSchiene;
            // From here on, iNumSpitze and the block fields already refer to the new rail, even if
            // the end check below fails.
            myBlock = myScript2.myBlock;
            myBlockScript = myBlock.GetComponent<Block>();
             // Decides which of the rail's three ends is the chosen one: it must be of type offen
             // and lie within squared distance 0.5, about 0.71 units. An end 0.6 away gives 0.36
             // and matches, and the first matching end wins.
             if (((Vector3.SqrMagnitude(myScript2.ende1 - myOpenEnd.Ende)) < 0.5f) && (mySchienenStruct.ende1 == scriptRasterObjekte.endeTyp.offen))
            {
                ori = myScript2.ori1;
                posLast = myScript2.ende1;
                // The end's angle is turned by 180 degrees and normalised by justWinkel.
                winkelLast = justWinkel(myScript2.winkel1 + 180f);
                // == binds tighter than ^, so this is (laid vorwaerts) XOR rueckwaerts. True gives
                // oRueckwaerts true at ende1 but false at ende2 and ende3, e.g. a rail laid
                // vorwaerts with rueckwaerts false gives true at ende1 and false at ende2.
                if (mySchienenStruct.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts ^ myScript2.rueckwaerts)
                {

                    oRueckwaerts = true;
                    // This method only sets bMerkerFuellzylinder to true and never clears it. For
                    // Weiche rails the flag depends on the end's ori XOR orientierung; at ende3
                    // the same test is applied with no type test.
                    if((myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Weiche) && (myScript2.ori1 ^ myScript2.orientierung))
                    {
                        bMerkerFuellzylinder = true;
                    }
                } else
                {
                    oRueckwaerts = false;
                    // The ! applies only to ori1, so this is (not ori1) XOR orientierung.
                    if ((myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Weiche) && (!myScript2.ori1 ^ myScript2.orientierung))
                    {
                        bMerkerFuellzylinder = true;
                    }
                }
            }
            else if (((Vector3.SqrMagnitude(myScript2.ende2 - myOpenEnd.Ende)) < 0.5f) && (mySchienenStruct.ende2 == scriptRasterObjekte.endeTyp.offen))
            {
                ori = myScript2.ori2;
                posLast = myScript2.ende2;
                winkelLast = justWinkel(myScript2.winkel2 + 180f);
                if (mySchienenStruct.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts ^ myScript2.rueckwaerts)
                {
                    oRueckwaerts = false;
                    if ((myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Weiche) && (!myScript2.ori2 ^ myScript2.orientierung))
                    {
                        bMerkerFuellzylinder = true;
                    }
                }
                else
                {
                    oRueckwaerts = true;
                    if ((myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Weiche) && (myScript2.ori2 ^ myScript2.orientierung))
                    {
                        bMerkerFuellzylinder = true;
                    }
                }
             }
             else if (((Vector3.SqrMagnitude(myScript2.ende3 - myOpenEnd.Ende)) < 0.5f) && (mySchienenStruct.ende3 == scriptRasterObjekte.endeTyp.offen))
             {
                ori = myScript2.ori3;
                posLast = myScript2.ende3;
                winkelLast = justWinkel(myScript2.winkel3 + 180f);
                if (mySchienenStruct.legerichtung == scriptRasterObjekte.legerichtung.vorwaerts ^ myScript2.rueckwaerts)
                {
                    oRueckwaerts = false;
                    if (!myScript2.ori3 ^ myScript2.orientierung)
                    {
                        bMerkerFuellzylinder = true;
                    }
                }
                else
                {
                    oRueckwaerts = true;
                    if (myScript2.ori3 ^ myScript2.orientierung)
                    {
                        bMerkerFuellzylinder = true;
                    }
                }
             }
            else
            {
                // When no end matches, the method stops with a message before myTrans is moved or
                // any batch step is recorded.
                myScript.MessageBox("Inkonsistenz bei Offene-Enden-Auswahl");
                return;
            }
            if (! oRueckwaerts)
            {
                herkunftsSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                folgeSchiene = null;
            }
            else
            {
                folgeSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                herkunftsSchiene = null;
            }
            // The transform is placed on the chosen end and turned by winkelLast about the
            // vertical axis.
            myTrans.position = posLast;
            myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);
            // The camera sits 10 units above and 20 units behind the position along
            // myTrans.forward, with the same rotation.
            myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - (myTrans.forward).normalized * 20, myTrans.rotation);
            if (mySchienenabbild == null)
            {
                mySchienenabbild = transform.GetComponent<Schienenabbild>();
            }
            mySchienenabbild.MenueAktualisieren(mySchienenStruct.SchieneBild);
            // Buttons change only on the interactive path; batch replay leaves the UI as it is.
            if (!bBatch) {
                myUnterbrechenButton.interactable = true;
                if (myFertigButton != null)
                {
                    myFertigButton.interactable = false;
                }
                myFocusActive = true;
                mySchienenLegenButton.interactable = true;
                myWeicheLinksButton.interactable = true;
                myWeicheRechtsButton.interactable = true;
                myWeicheLinksRButton.interactable = true;
                myWeicheRechtsRButton.interactable = true;
                setSignalButtons();
            }
            // *******************   Batch - Aufruf ********************
            myBatchScript.setBasis();
            // Records an OffenesEnde step; PosOri is the same key the batch branch above reads
            // back when it matches by EndeOri.
            myBatchScript.beginStep("OffenesEnde", 1, "OffenesEnde");
            iDscript tmpID = gameObject.GetComponent<iDscript>();
            myBatchScript.addParameter("IDnet", tmpID.iD);
            iDscript tmpRail = mySchiene2.GetComponent<iDscript>();
            myBatchScript.addParameter("IDrail", tmpRail.iD);
        
            myBatchScript.addParameter("Position", posLast);
            myBatchScript.addParameter("PosOri", myOpenEnd.EndeOri);

            // With no previous position, the chosen end is simply closed. If the previous position
            // is the chosen end itself, the entry is renumbered to the old rail instead; myOpenEnd
            // can be null, so it is a class and this changes the list entry. Otherwise the
            // previous position is reopened under the old rail number and the chosen end is
            // closed.
            if (!gefunden)
            {
                CloseEnde(myOpenEnd.Ende);
            }
            else if (((Vector3.SqrMagnitude(posMerker - myOpenEnd.Ende)) < 0.5f))
            {
                myOpenEnd.nSchiene = iAlteSchienenNum;
            }
            else
            {
                OpenEnde(posMerker, iAlteSchienenNum); 
                CloseEnde(myOpenEnd.Ende);
            }
            
            // Reached on every path that did not return early above.
            StartCoroutine(stepEndDelayed());
        }
        /// <summary>
        /// Parameterless form used by the button listener; it runs the interactive path.
        /// </summary>
        void OnButtonAuswahlGeschlossenPressed()
        {
            OnButtonAuswahlGeschlossenPressed(false);
        }
        /// <summary>
        /// Moves the position to the next closed end in two alternating phases. It first goes
        /// through the rails of type Prellbock in list order, resuming after myPrellbockMerker, and
        /// then through geschlosseneEnden in order via iMerker2. After that the cycle starts again
        /// with the Prellbock rails, and bDurchlauf2 marks the second phase between presses.
        /// </summary>
        public void OnButtonAuswahlGeschlossenPressed(bool bBatch)
        {
            if (mySchienenliste.Count < 2)
            {
                myScript.MessageBox("Schienensystem zu klein für geschlossenes Ende");
                return;
            }
            int startWert = 0;
            bool gefunden = false;
            // iMerker2 restarts at 0 whenever a press begins with no remembered Prellbock and
            // outside the second phase.
            if ((myPrellbockMerker == null) && !bDurchlauf2)
            {
                iMerker2 = 0;
            }
            // startWert becomes the index just after the remembered Prellbock, so the search
            // resumes there.
            if ((myPrellbockMerker != null) && !bDurchlauf2)
            {
                bool startGefunden = false;
                for (int count2 = 0; count2 < mySchienenliste.Count; count2++)
                {
                    mySchienenStruct = mySchienenliste[count2];
                    if (mySchienenStruct == myPrellbockMerker)
                    {
                        startGefunden = true;
                        startWert = count2 + 1;
                        break;
                    }
                }
                if (!startGefunden) {
                    myScript.MessageBox("Falscher Prellbockzeiger gemerkt");
                }
            }
            // With geschlosseneEnden present, the scan stops at the end of the list so it can fall
            // through to the second phase; without them it wraps to cover every rail. Example: 5
            // rails and startWert 3 scan indices 3,4 in the first case and 3,4,0,1,2 in the
            // second.
            for (int count = 0; !bDurchlauf2 && count < mySchienenliste.Count - (geschlosseneEnden.Count > 0 ? startWert : 0); count++)
            {
                if (count + startWert < mySchienenliste.Count)
                {
                    mySchienenStruct = mySchienenliste[count + startWert];
                }
                else
                {
                    mySchienenStruct = mySchienenliste[count + startWert - mySchienenliste.Count];
                }

                myScript2 = mySchienenStruct.Schiene.GetComponent<Schiene>();
                if (myScript2.typSchiene == scriptRasterObjekte.schieneTyp.Prellbock)
                {
                    gefunden = true;
                    // The Prellbock's anschluss end becomes the position, with its angle not
                    // turned and oRueckwaerts taken from the rail. If neither ende1 nor ende2 is
                    // anschluss, only a message is shown and posLast keeps its earlier value.
                    if (mySchienenStruct.ende1 == scriptRasterObjekte.endeTyp.anschluss)
                    {
                        ori = myScript2.ori1;
                        posLast = myScript2.ende1;
                        winkelLast = myScript2.winkel1;
                        oRueckwaerts = myScript2.rueckwaerts;
                    } else if (mySchienenStruct.ende2 == scriptRasterObjekte.endeTyp.anschluss) {
                        ori = myScript2.ori2;
                        posLast = myScript2.ende2;
                        winkelLast = myScript2.winkel2;
                        oRueckwaerts = myScript2.rueckwaerts;
                    } else
                    {
                        myScript.MessageBox("Inkonsistenz in Schienenliste; Prellbock ohne Anschluss");
                    }
                    iNumSpitze = myScript2.iNumSchiene;
                    if (!oRueckwaerts)
                    {
                        herkunftsSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                        folgeSchiene = null;
                    }
                    else
                    {
                        folgeSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                        herkunftsSchiene = null;
                    }
                    myTrans.position = posLast;
                    myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);
                    myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - (myTrans.forward).normalized * 20, myTrans.rotation);
                    if (mySchienenabbild == null)
                    {
                        mySchienenabbild = transform.GetComponent<Schienenabbild>();
                    }
                    mySchienenabbild.MenueAktualisieren(mySchienenStruct.SchieneBild);
                    myFocusActive = true;
                    // Remembering this Prellbock makes the next press continue the scan after it.
                    myPrellbockMerker = mySchienenStruct;
                    bSperreZurueck = false;
                    if (!bBatch)
                    {
                        myZurueckButton.interactable = true;
                    }
                    break;
                }
            }
            // The second phase, which is also entered directly while bDurchlauf2 is set, takes
            // geschlosseneEnden[iMerker2] and advances iMerker2, resetting to 0 and leaving the
            // phase after the last entry. Example: with two entries, press one uses 0, press two
            // uses 1 and ends the phase, and press three scans for Prellbock rails again.
            if (!gefunden && geschlosseneEnden.Count>0)
            {
                bDurchlauf2 = true;
                gefunden = true;
                GeschlosseneEndenStruct geschlossenesEndeAct = null;
                geschlossenesEndeAct = geschlosseneEnden[iMerker2];
                if (iMerker2 == (geschlosseneEnden.Count - 1))
                {
                    iMerker2 = 0;
                    bDurchlauf2 = false;
                } else
                {
                    iMerker2++;
                }
                mySchienenStruct = mySchienenliste.Find(el => el.iNumSchiene == geschlossenesEndeAct.nSchiene);
                myScript2 = mySchienenStruct.Schiene.GetComponent<Schiene>();
                bool gefundeneSchiene = false;
                SchienenStruct nextSchiene = null;
                // The stored position must match exactly under Vector3's ==, with no 0.5 tolerance
                // as for offeneEnden, and the end must be anschluss. The rail across it
                // (Herkunftsschiene, Folgeschiene1 or Folgeschiene2 for ende1, ende2 or ende3)
                // becomes nextSchiene.
                if ((mySchienenStruct.ende1 == scriptRasterObjekte.endeTyp.anschluss) && (myScript2.ende1 == geschlossenesEndeAct.Ende))
                {
                    posLast = myScript2.ende1;
                    nextSchiene = mySchienenStruct.Herkunftsschiene;
                    winkelLast = myScript2.winkel1;
                    gefundeneSchiene = true;
                }
                else if ((mySchienenStruct.ende2 == scriptRasterObjekte.endeTyp.anschluss) && (myScript2.ende2 == geschlossenesEndeAct.Ende))
                {
                    posLast = myScript2.ende2;
                    nextSchiene = mySchienenStruct.Folgeschiene1;
                    winkelLast = myScript2.winkel2;
                    gefundeneSchiene = true;
                }
                else if ((mySchienenStruct.ende3 == scriptRasterObjekte.endeTyp.anschluss) && (myScript2.ende3 == geschlossenesEndeAct.Ende))
                {
                    posLast = myScript2.ende3;
                    nextSchiene = mySchienenStruct.Folgeschiene2;
                    winkelLast = myScript2.winkel3;
                    gefundeneSchiene = true;
                }
                // Returning here skips the batch step and stepEndDelayed, although iMerker2 and
                // bDurchlauf2 have already advanced.
                if (!gefundeneSchiene)
                {
                    myScript.MessageBox("Geschlossenes Ende nicht gefunden");
                    return;
                }
                // The neighbour becomes the current rail, supplying iNumSpitze, ori (from its
                // ori1) and oRueckwaerts. The position and angle stay those of the shared end, and
                // the image shows the rail that owns the closed end.
                Schiene tmpSchiene = nextSchiene.Schiene.GetComponent<Schiene>();
                iNumSpitze = tmpSchiene.iNumSchiene;
                ori = tmpSchiene.ori1;
                oRueckwaerts = tmpSchiene.rueckwaerts;
                if (!oRueckwaerts)
                {
                    herkunftsSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                    folgeSchiene = null;
                }
                else
                {
                    folgeSchiene = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
                    herkunftsSchiene = null;
                }
                myTrans.position = posLast;
                myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);
                myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10 - (myTrans.forward).normalized * 20, myTrans.rotation);
                if (mySchienenabbild == null)
                {
                    mySchienenabbild = transform.GetComponent<Schienenabbild>();
                }
                mySchienenabbild.MenueAktualisieren(mySchienenStruct.SchieneBild);
                myFocusActive = true;
                // Clearing myPrellbockMerker makes the next Prellbock scan start at index 0.
                myPrellbockMerker = null;
                bSperreZurueck = false;
                if (!bBatch)
                {
                    myZurueckButton.interactable = true;
                }
                
            }
            // The EndeFinden batch step is recorded only when something was found, but
            // stepEndDelayed starts in both cases.
            if (!gefunden) {
                myScript.MessageBox("Keine geschlossenen Enden gefunden");
            } else {
                myBatchScript.setBasis();
                myBatchScript.beginStep("EndeFinden", 1, "GeschlossenesEnde");
                iDscript tmpID = gameObject.GetComponent<iDscript>();
                myBatchScript.addParameter("IDnet", tmpID.iD);

            }
            StartCoroutine(stepEndDelayed());

        }


        /// <summary>
        /// Parameterless form used by the button listener; it calls the overload with false.
        /// </summary>
        void OnButtonAbschließenPressed()
        {
            OnButtonAbschließenPressed(false);
        }
    }
}
