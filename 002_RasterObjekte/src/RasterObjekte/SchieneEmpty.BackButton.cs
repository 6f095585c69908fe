/*
 * Undoes the most recently laid rail of a track layout that is built piece by piece, and keeps the
 * linked rail entries in mySchienenliste, the track blocks and the laying cursor consistent.
 * OnButtonZurueckPressed looks up the tip rail by iNumSpitze and takes one of three paths. A
 * switch is handed to ZeigerSetzenWeicheLöschen, after legerichtungPasst has checked the laying
 * direction where needed; a buffer stop has its single neighbour's end reopened; an ordinary rail
 * gives way to its predecessor as the new tip. On the buffer-stop and ordinary-rail paths, a true
 * result from OpenEnde makes BlockSplit divide the rail's block; otherwise the rail is only taken
 * out of its block. The helpers read shared fields (iNumSpitze, posLast, winkelLast, oRueckwaerts,
 * mySchienenStruct2/3, myScript2/3/4), so these must be set before each call.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
    public partial class SchieneEmpty : MonoBehaviour
    {

        /// <summary>
        /// Removes the tip rail (number iNumSpitze) and steps the laying cursor back to the rail it
        /// was attached to. It refuses with a message box when at most one rail is left, or when
        /// the tip is rail 0, the first one laid. In those cases only "Alles löschen" can remove
        /// the start of the layout.
        /// </summary>
        public void OnButtonZurueckPressed()
        {
            bVorlaeufigAbgeschlossen = false;

            if (mySchienenliste.Count <= 1)
            {
                myScript.MessageBox("Funktion \"Zurück\" für letze Schiene gesperrt.\n Bitte \"Alles löschen\" verwenden");
                return;
            }
            if (iNumSpitze == 0)
            {
                myScript.MessageBox("Funktion \"Zurück\" für erste gelegte Schiene gesperrt.\n Bitte \"Alles löschen\" verwenden");
                return;
            }
            bSperreZurueck = false;
            mySchienenStruct = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);
            // sNext keeps the deleted rail's entry for the bookkeeping after the branches. On the
            // non-switch path mySchienenStruct is moved to the new tip, but sNext still names the
            // removed rail when the counter is checked and the entry is taken out of the list.
            SchienenStruct sNext = mySchienenStruct;

            // b3Wege stays false in this method, so sNext is removed from the list at the end.
            // mSchiene holds a buffer stop's neighbour number, or -1 when there is none. bOpen
            // keeps OpenEnde's last result and chooses between splitting the block and dropping
            // the rail from it.
            bool b3Wege = false;
            int mSchiene = -1;
            bool bOpen = false;

            mySchiene2 = mySchienenStruct.Schiene;
            myScript2 = mySchiene2.GetComponent<Schiene>();
            // The iD component is read here, before the rail's GameObject is destroyed, so the
            // batch script can be told which rail was deleted.
            iDscript myID = mySchiene2.GetComponent<iDscript>();

            // For a switch, iAkt is the end the cursor sits on. iNext is the connected end whose
            // neighbour has the highest rail number; that neighbour becomes the new tip. iToOpen
            // or iOpen describes the remaining end, depending on whether it is connected or open.
            // Ends are numbered 1 to 3, pairing ende1/Herkunftsschiene, ende2/Folgeschiene1 and
            // ende3/Folgeschiene2.
            if (myScript2.typSchiene == schieneTyp.Weiche)
            {
                iAkt = 0;
                iNext = 0;
                iToOpen = 0;
                iOpen = 0;

                // Der hier formulierte Code gilt nur für drei Wege, die noch ausstehen. Bei Abzweigungen
                // mit einem Weg anwenden
                int maxSchiene = 0;
                // negativeInfinity marks a position that was not found; posToOpen keeps it when
                // the third end is open.
                Vector3 posNextOpen = Vector3.negativeInfinity, posWeiche = Vector3.negativeInfinity, posToOpen = Vector3.negativeInfinity;

                // Ends are matched by a squared distance below 0.5, i.e. a distance under about
                // 0.71 units; an end 0.6 units from posLast gives 0.36 and matches. If no end of
                // the switch is near the cursor, the undo is abandoned before anything has
                // changed.
                if (Mathf.Abs((myScript2.ende1 - posLast).sqrMagnitude) < 0.5f)
                {
                    iAkt = 1;
                }
                else if (Mathf.Abs((myScript2.ende2 - posLast).sqrMagnitude) < 0.5f)
                {
                    iAkt = 2;
                }
                else if (Mathf.Abs((myScript2.ende3 - posLast).sqrMagnitude) < 0.5f)
                {
                    iAkt = 3;
                }
                else
                {
                    myScript.MessageBox("Aktuelles Weichenende nicht feststellbar");
                    return;
                }
                // Among the two other ends, this picks the neighbour with the highest iNumSchiene,
                // i.e. the rail laid most recently next to the switch. Ties go to the later end,
                // because only smaller numbers are skipped. With neighbour 4 on end 1 and
                // neighbour 9 on end 3, iNext becomes 3 and mySchienenStruct2 becomes rail 9.
                for (int i = 1; i <= 3; i++)
                {
                    if (i == iAkt) continue;
                    switch (i)
                    {
                        case 1:
                            if (mySchienenStruct.Herkunftsschiene == null) continue;
                            if (mySchienenStruct.Herkunftsschiene.iNumSchiene < maxSchiene) continue;
                            maxSchiene = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                            mySchienenStruct2 = mySchienenStruct.Herkunftsschiene;
                            posWeiche = myScript2.ende1;
                            iNext = i;
                            break;
                        case 2:
                            if (mySchienenStruct.Folgeschiene1 == null) continue;
                            if (mySchienenStruct.Folgeschiene1.iNumSchiene < maxSchiene) continue;
                            maxSchiene = mySchienenStruct.Folgeschiene1.iNumSchiene;
                            mySchienenStruct2 = mySchienenStruct.Folgeschiene1;
                            posWeiche = myScript2.ende2;
                            iNext = i;
                            break;
                        case 3:
                            if (mySchienenStruct.Folgeschiene2 == null) continue;
                            if (mySchienenStruct.Folgeschiene2.iNumSchiene < maxSchiene) continue;
                            maxSchiene = mySchienenStruct.Folgeschiene2.iNumSchiene;
                            mySchienenStruct2 = mySchienenStruct.Folgeschiene2;
                            posWeiche = myScript2.ende3;
                            iNext = i;
                            break;
                    }
                }
                // myScript3 is the new tip's Schiene component; ZeigerSetzenWeicheLöschen uses it
                // to find which end of that rail touches the switch.
                myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                // jetzt geöffneten Weg ermitteln
                for (int y = 1; y <= 3; y++)
                {
                    // The break after the switch statement ends the loop at the first end that is
                    // neither iAkt nor iNext. If that end is connected (anschluss), its neighbour
                    // and position are kept as the end to reopen; if it is open (offen), its
                    // position is kept so it can be closed.
                    if (y == iAkt || y == iNext) continue;
                    switch (y)
                    {
                        case 1:
                            if (mySchienenStruct.ende1 == endeTyp.anschluss)
                            {
                                iToOpen = y;
                                mySchienenStruct3 = mySchienenStruct.Herkunftsschiene;
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();
                                posToOpen = myScript2.ende1;
                                break;
                            }
                            if (mySchienenStruct.ende1 != endeTyp.offen) break;
                            iOpen = y;
                            posNextOpen = myScript2.ende1;
                            break;
                        case 2:
                            if (mySchienenStruct.ende2 == endeTyp.anschluss)
                            {
                                iToOpen = y;
                                mySchienenStruct3 = mySchienenStruct.Folgeschiene1;
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();
                                posToOpen = myScript2.ende2;
                                break;
                            }
                            if (mySchienenStruct.ende2 != endeTyp.offen) break;
                            iOpen = y;
                            posNextOpen = myScript2.ende2;
                            break;
                        case 3:
                            if (mySchienenStruct.ende3 == endeTyp.anschluss)
                            {
                                iToOpen = y;
                                mySchienenStruct3 = mySchienenStruct.Folgeschiene2;
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();
                                posToOpen = myScript2.ende3;
                                break;
                            }
                            if (mySchienenStruct.ende3 != endeTyp.offen) break;
                            iOpen = y;
                            posNextOpen = myScript2.ende3;
                            break;
                    }
                    break;
                }
                // jetzt wird noch gerichtungstechnisch die Schiene umgeschaltet.
                Schiene p = mySchienenStruct.Schiene.GetComponent<Schiene>();
                // Leaving the switch from end iAkt through end iNext may turn the laying
                // direction. When ori differs from the orientation stored for the exit end, both
                // ori and oRueckwaerts are flipped. legerichtungPasst below reads the resulting
                // oRueckwaerts, and ZeigerSetzenWeicheLöschen later sets it again from the new
                // tip's legerichtung.
                switch (iAkt)
                {
                    case 1:
                        switch (iNext)
                        {
                            case 2:
                                if (ori != p.ori2)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                            case 3:
                                if (ori != p.ori3)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                        }
                        break;
                    case 2:
                        switch (iNext)
                        {
                            case 1:
                                if (ori != p.ori1)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                            case 3:
                                // Between ends 2 and 3, oRueckwaerts is toggled once before the
                                // test, so the rule is inverted. If ori already equals p.ori3,
                                // oRueckwaerts ends up flipped and ori unchanged. If they differ,
                                // ori flips and oRueckwaerts is toggled twice, keeping its value.
                                oRueckwaerts = !oRueckwaerts;
                                if (ori != p.ori3)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                        }
                        break;
                    case 3:
                        switch (iNext)
                        {
                            case 1:
                                if (ori != p.ori1)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                            case 2:
                                // Same inverted rule as for end 2 to end 3, here tested against
                                // p.ori2.
                                oRueckwaerts = !oRueckwaerts;
                                if (ori != p.ori2)
                                {
                                    ori = !ori;
                                    oRueckwaerts = !oRueckwaerts;
                                }
                                break;
                        }
                        break;
                }
                // If the third end is open, it is closed at its position and the switch is
                // removed, with the cursor moved to the switch end that leads to the new tip.
                // Otherwise OpenEnde is called for the connected third end with its neighbour's
                // number before the switch is removed.
                if (iOpen != 0)
                {
                    // ein anderer Weg steht für den letzten Schritt zur Verfügung
                    CloseEnde(posNextOpen);
                    ZeigerSetzenWeicheLöschen(posToOpen, posWeiche);
                }
                else
                {
                    // A neighbour numbered higher than the switch was laid after it, and only then
                    // must its laying direction agree with the current one. If it does not, the
                    // undo stops with a message; no rail has been removed, though ori and
                    // oRueckwaerts may already have been flipped above.
                    if (maxSchiene > mySchienenStruct.iNumSchiene)
                    {
                        if (legerichtungPasst())
                        {
                            bOpen = OpenEnde(posToOpen, mySchienenStruct3.iNumSchiene);
                            ZeigerSetzenWeicheLöschen(posToOpen, posWeiche);
                        }
                        else
                        {
                            myScript.MessageBox("Kein Zurück möglich. Bitte geschlossenes Ende suchen");
                            return;
                        }
                    }
                    else
                    {
                        bOpen = OpenEnde(posToOpen, mySchienenStruct3.iNumSchiene);
                        ZeigerSetzenWeicheLöschen(posToOpen, posWeiche);
                    }
                }
                // At this point ZeigerSetzenWeicheLöschen has taken the switch out of the list and
                // moved iNumSpitze to the new tip. If the switch carried the highest number handed
                // out (iNumFolgeschienen), the counter drops by one. A tip at or above the new
                // counter is clamped to it; otherwise the counter is lowered to the highest number
                // still listed. Example: counter 8, switch 8, tip 5 gives counter 7, and if the
                // highest listed number is 6 the counter becomes 6.
                if (iNumFolgeschienen == mySchienenStruct.iNumSchiene)
                {
                    iNumFolgeschienen--;
                    bSperreZurueck = false;
                    if (iNumSpitze >= iNumFolgeschienen)
                    {
                        iNumSpitze = iNumFolgeschienen;
                    }
                    else if (iNumSpitze < iNumFolgeschienen)
                    {
                        int i = 0;
                        for (int a = 0; a < mySchienenliste.Count; a++)
                        {
                            if (mySchienenliste[a].iNumSchiene > i)
                            {
                                i = mySchienenliste[a].iNumSchiene;
                            }
                        }
                        if (i < iNumFolgeschienen)
                        {
                            iNumFolgeschienen = i;
                        }
                    }
                }
            }
            else
            {
                // A buffer stop has one connected end. Its neighbour is reached through
                // Herkunftsschiene when ende1 is connected, else through Folgeschiene1, and the
                // neighbour's end facing the buffer stop is set back to offen. mSchiene records
                // the neighbour's number so that it becomes the new tip.
                if (myScript2.typSchiene == schieneTyp.Prellbock)
                {
                    oRueckwaerts = myScript2.rueckwaerts;
                    // myPrellbockMerker is cleared when it refers to the buffer stop being
                    // deleted.
                    if (mySchienenStruct == myPrellbockMerker) 
                        myPrellbockMerker = null;

                    if (mySchienenStruct.ende1 == endeTyp.anschluss)
                    {
                        myScript2 = mySchienenStruct.Herkunftsschiene.Schiene.GetComponent<Schiene>();
                        if (myScript2.typSchiene == schieneTyp.Weiche)
                        {
                            mySchienenStruct2 = mySchienenStruct.Herkunftsschiene;
                            // For a switch neighbour, the link that points back to the buffer stop
                            // tells which switch end to reopen: Folgeschiene1 maps to ende2,
                            // Folgeschiene2 to ende3, Herkunftsschiene to ende1. If no link points
                            // back, the message is shown and mSchiene stays -1, so the rail goes
                            // through the ordinary-rail handling below.
                            if (mySchienenStruct2.Folgeschiene1 != null && mySchienenStruct2.Folgeschiene1 == mySchienenStruct)
                            {
                                mSchiene = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                                mySchienenStruct2.ende2 = endeTyp.offen;

                            }
                            else if (mySchienenStruct2.Folgeschiene2 != null && mySchienenStruct2.Folgeschiene2 == mySchienenStruct)
                            {
                                mSchiene = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                                mySchienenStruct2.ende3 = endeTyp.offen;
                            }
                            else if (mySchienenStruct2.Herkunftsschiene != null && mySchienenStruct2.Herkunftsschiene == mySchienenStruct)
                            {
                                mSchiene = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                                mySchienenStruct2.ende1 = endeTyp.offen;
                            }
                            else
                            {
                                myScript.MessageBox("Programmierfehler SchieneEmpty OnButtonZurueck");
                                mSchiene = -1;
                            }
                        }
                        else
                        {
                            mSchiene = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                            // myScript2 now refers to the neighbour, so the neighbour's own
                            // rueckwaerts flag picks whether its ende2 or its ende1 faced the
                            // buffer stop.
                            if (myScript2.rueckwaerts == false)
                            {
                                mySchienenStruct.Herkunftsschiene.ende2 = endeTyp.offen;
                            }
                            else
                            {
                                mySchienenStruct.Herkunftsschiene.ende1 = endeTyp.offen;
                            }
                        }
                    }
                    else
                    {
                        myScript2 = mySchienenStruct.Folgeschiene1.Schiene.GetComponent<Schiene>();
                        if (myScript2.typSchiene == schieneTyp.Weiche)
                        {
                            int iTest;
                            // The switch is taken from Herkunftsschiene when that link is set,
                            // else from Folgeschiene1; if neither is set, the undo stops with a
                            // message.
                            if (mySchienenStruct.Herkunftsschiene != null)
                            {
                                mySchienenStruct2 = mySchienenStruct.Herkunftsschiene;
                                iTest = mySchienenStruct.Herkunftsschiene.iNumSchiene;
                            }
                            else if (mySchienenStruct.Folgeschiene1 != null)
                            {
                                mySchienenStruct2 = mySchienenStruct.Folgeschiene1;
                                iTest = mySchienenStruct.Folgeschiene1.iNumSchiene;
                            }
                            else
                            {
                                myScript.MessageBox("Inkonsistenz bei zurück 2");
                                return;
                            }
                            if (mySchienenStruct2.Folgeschiene1 != null && mySchienenStruct2.Folgeschiene1 == mySchienenStruct)
                            {
                                mSchiene = iTest;
                                mySchienenStruct2.ende2 = endeTyp.offen;
                            }
                            else if (mySchienenStruct2.Folgeschiene2 != null && mySchienenStruct2.Folgeschiene2 == mySchienenStruct)
                            {
                                mSchiene = iTest;
                                mySchienenStruct2.ende3 = endeTyp.offen;
                            }
                            else if (mySchienenStruct2.Herkunftsschiene != null && mySchienenStruct2.Herkunftsschiene == mySchienenStruct)
                            {
                                // A match on Herkunftsschiene reopens ende1 here, as the branch
                                // above does for the same link.
                                mSchiene = iTest;
                                mySchienenStruct2.ende1 = endeTyp.offen;
                            }
                            else
                            {
                                myScript.MessageBox("Programmierfehler SchieneEmpty OnButtonZurueck 2");
                                mSchiene = -1;
                            }
                        }
                        else
                        {
                            mSchiene = mySchienenStruct.Folgeschiene1.iNumSchiene;
                            // For a plain neighbour reached through Folgeschiene1, the buffer
                            // stop's own legerichtung decides the end: rueckwaerts reopens the
                            // neighbour's ende1, anything else its ende2.
                            if (mySchienenStruct.legerichtung == legerichtung.rueckwaerts)
                            {
                                mySchienenStruct.Folgeschiene1.ende1 = endeTyp.offen;
                            }
                            else
                            {
                                mySchienenStruct.Folgeschiene1.ende2 = endeTyp.offen;
                            }
                        }
                    }
                }
                // When a neighbour was recorded, it is looked up again by number, and its Schiene
                // component is kept in myScript3 for the pointer cleanup below.
                if (mSchiene >= 0)
                {
                    mySchienenStruct2 = mySchienenliste.Find(x => x.iNumSchiene == mSchiene);
                    myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                }
                else
                {
                    // This handles an ordinary rail, or a buffer stop whose neighbour could not be
                    // matched. Any signals attached through its LLink component are deleted first.
                    // Its predecessor, chosen by the laying direction, then becomes
                    // mySchienenStruct2.
                    if (mySchienenStruct.bHasSignalVorwaerts || mySchienenStruct.bHasSignalRueckwaerts)
                    {
                        LLink myLink = mySchienenStruct.Schiene.GetComponent<LLink>();
                        GameObject linkObjekt;
                        Signal mySignal;
                        for (int i = 0; i < myLink.linkCount; i++)
                        {
                            linkObjekt = myLink.getLinkObject(i);
                            mySignal = linkObjekt.GetComponent<Signal>();
                            mySignal.OnButtonDeletePressed();
                        }
                    }
                    // Laying forwards, the predecessor is Herkunftsschiene, and its ende2 position
                    // is handed to CloseEnde. If the deleted rail also has a Folgeschiene1, it was
                    // joined to a further rail. Every link of that rail pointing back to the
                    // deleted one is cleared, its end is set to offen and passed to OpenEnde, and
                    // bOpen keeps the result of the last such call.
                    if (oRueckwaerts == false)
                    {
                        mySchienenStruct2 = mySchienenStruct.Herkunftsschiene;
                        if (mySchienenStruct2 != null)
                        {
                            myScript2 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                            CloseEnde(myScript2.ende2);
                            if (mySchienenStruct.Folgeschiene1 != null)
                            {
                                mySchienenStruct3 = mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.Folgeschiene1.iNumSchiene);
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();
                                if (mySchienenStruct3.Herkunftsschiene != null && mySchienenStruct3.Herkunftsschiene.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende1 = endeTyp.offen;
                                    mySchienenStruct3.Herkunftsschiene = null;
                                    bOpen = OpenEnde(myScript4.ende1, myScript4.iNumSchiene);
                                }
                                if (mySchienenStruct3.Folgeschiene1 != null && mySchienenStruct3.Folgeschiene1.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende2 = endeTyp.offen;
                                    mySchienenStruct3.Folgeschiene1 = null;
                                    bOpen = OpenEnde(myScript4.ende2, myScript4.iNumSchiene);
                                }
                                if (mySchienenStruct3.Folgeschiene2 != null && mySchienenStruct3.Folgeschiene2.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende3 = endeTyp.offen;
                                    mySchienenStruct3.Folgeschiene2 = null;
                                    bOpen = OpenEnde(myScript4.ende3, myScript4.iNumSchiene);
                                }
                            }
                            myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                        }
                    }
                    else
                    {
                        // Mirror of the forward case for laying backwards: the predecessor is
                        // Folgeschiene1, with its ende1 passed to CloseEnde, and the further rail
                        // is found through Herkunftsschiene.
                        mySchienenStruct2 = mySchienenStruct.Folgeschiene1;
                        if (mySchienenStruct2 != null)
                        {
                            myScript2 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                            CloseEnde(myScript2.ende1);
                            if (mySchienenStruct.Herkunftsschiene != null)
                            {
                                mySchienenStruct3 = mySchienenliste.Find(x => x.iNumSchiene == mySchienenStruct.Herkunftsschiene.iNumSchiene);
                                myScript4 = mySchienenStruct3.Schiene.GetComponent<Schiene>();
                                if (mySchienenStruct3.Herkunftsschiene != null && mySchienenStruct3.Herkunftsschiene.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende1 = endeTyp.offen;
                                    mySchienenStruct3.Herkunftsschiene = null;
                                    bOpen = OpenEnde(myScript4.ende1, myScript4.iNumSchiene);
                                }
                                if (mySchienenStruct3.Folgeschiene1 != null && mySchienenStruct3.Folgeschiene1.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende2 = endeTyp.offen;
                                    mySchienenStruct3.Folgeschiene1 = null;
                                    bOpen = OpenEnde(myScript4.ende2, myScript4.iNumSchiene);
                                }
                                if (mySchienenStruct3.Folgeschiene2 != null && mySchienenStruct3.Folgeschiene2.iNumSchiene == mySchienenStruct.iNumSchiene)
                                {
                                    mySchienenStruct3.ende3 = endeTyp.offen;
                                    mySchienenStruct3.Folgeschiene2 = null;
                                    bOpen = OpenEnde(myScript4.ende3, myScript4.iNumSchiene);
                                }
                            }
                            myScript3 = mySchienenStruct2.Schiene.GetComponent<Schiene>();
                        }
                    }

                }

                // jetzt müssen wir bei den Zeigern aufräumen
                if (mySchienenStruct2 != null && mySchienenStruct2.Herkunftsschiene != null && mySchienenStruct2.Herkunftsschiene.iNumSchiene == iNumSpitze)
                {
                    // A link of mySchienenStruct2 that still points to the deleted tip is cleared
                    // and its end set to offen. That end becomes the cursor: posLast is its
                    // position, and winkelLast is its stored angle plus 180, passed through
                    // justWinkel. iNumSpitze moves to mySchienenStruct2.
                    mySchienenStruct2.ende1 = endeTyp.offen;
                    mySchienenStruct2.Herkunftsschiene = null;
                    iNumSpitze = mySchienenStruct2.iNumSchiene;
                    posLast = myScript3.ende1;
                    winkelLast = justWinkel(myScript3.winkel1 + 180);
                }
                // The check above is a separate if. Once it has matched, iNumSpitze already names
                // mySchienenStruct2 itself, so these checks compare against the new tip number.
                if (mySchienenStruct2 != null && mySchienenStruct2.Folgeschiene1 != null && mySchienenStruct2.Folgeschiene1.iNumSchiene == iNumSpitze)
                {
                    mySchienenStruct2.ende2 = endeTyp.offen;
                    mySchienenStruct2.Folgeschiene1 = null;
                    iNumSpitze = mySchienenStruct2.iNumSchiene;
                    posLast = myScript3.ende2;
                    winkelLast = justWinkel(myScript3.winkel2 + 180);
                }
                else if (mySchienenStruct2 != null && mySchienenStruct2.Folgeschiene2 != null && mySchienenStruct2.Folgeschiene2.iNumSchiene == iNumSpitze)
                {
                    mySchienenStruct2.ende3 = endeTyp.offen;
                    mySchienenStruct2.Folgeschiene2 = null;
                    iNumSpitze = mySchienenStruct2.iNumSchiene;
                    posLast = myScript3.ende3;
                    winkelLast = justWinkel(myScript3.winkel3 + 180);
                }
                // For a buffer stop, the neighbour number found earlier sets the tip directly.
                if (mSchiene != -1)
                {
                    iNumSpitze = mSchiene;
                }

                // evtl. müssen die Blöcke aufgeteilt werden   
                myBlock = mySchienenStruct.Schiene.GetComponent<Schiene>().myBlock;
                // The deleted rail's block decides what happens next. If OpenEnde returned true,
                // BlockSplit splits the block at this rail; otherwise only the rail's entry is
                // removed from the block's list. BlockSplit reads myBlock and myBlockScript, so
                // both are set first.
                myBlockScript = myBlock.GetComponent<Block>();
                if (bOpen)
                {
                    BlockSplit(!oRueckwaerts, mySchienenStruct.Schiene);
                }
                else
                {
                    myBlockScript = myBlock.GetComponent<Block>();
                    Block.BlockSchiene blockEintrag = myBlockScript.myBlockSchienen.Find(el => el.mySchiene == mySchienenStruct.Schiene);
                    myBlockScript.myBlockSchienen.Remove(blockEintrag);
                }
                // Unity carries out Destroy after the current update, so the GameObjects can still
                // be compared this frame. The list entry stays until it is removed below, and
                // mySchienenStruct moves to the new tip.
                Destroy(mySchienenStruct.Schiene);
                Destroy(mySchienenStruct.SchieneBild);
                mySchienenStruct = mySchienenliste.Find(x => x.iNumSchiene == iNumSpitze);

                // The new tip is stored as herkunftsSchiene when laying forwards and as
                // folgeSchiene when laying backwards; setSignalButtons reads whichever one is set.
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
            }


            // The batch script is told about the deletion once the undo has gone through, using
            // the rail's iD.
            myBatchScript.deleteStep(myID.iD, "");

            // Same counter bookkeeping as in the switch branch, keyed on the deleted rail kept in
            // sNext. On the switch path the block above has already handled the case, so this
            // comparison cannot match there.
            if (iNumFolgeschienen == sNext.iNumSchiene)
            {
                iNumFolgeschienen--;
                bSperreZurueck = false;
                if (iNumSpitze >= iNumFolgeschienen)
                {
                    iNumSpitze = iNumFolgeschienen;
                }
                else if (iNumSpitze < iNumFolgeschienen)
                {
                    int i = 0;
                    for (int a = 0; a < mySchienenliste.Count; a++)
                    {
                        if (mySchienenliste[a].iNumSchiene > i)
                        {
                            i = mySchienenliste[a].iNumSchiene;
                        }
                    }
                    if (i < iNumFolgeschienen)
                    {
                        iNumFolgeschienen = i;
                    }
                }
            }

            // On the switch path ZeigerSetzenWeicheLöschen has already removed this entry, and
            // List.Remove then leaves the list unchanged.
            if (!b3Wege)
            {
                mySchienenliste.Remove(sNext);
            }

            // The Zurück button stays usable only while more than one rail remains and
            // bSperreZurueck is not set.
            if (bSperreZurueck || mySchienenliste.Count <= 1)
            {
                myZurueckButton.interactable = false;
            }
            else
            {
                myZurueckButton.interactable = true;
            }

            // The cursor transform is placed on posLast and turned by winkelLast about the
            // vertical axis. myStillstandsKamera is then put 10 units above it and 30 units behind
            // it along its forward direction, with the same rotation.
            myTrans.position = posLast;
            myTrans.rotation = Quaternion.Euler(0, winkelLast, 0);

            myStillstandsKamera.setCameraPosition(myTrans.position + Vector3.up * 10.0f - myTrans.forward.normalized * 30.0f, myTrans.rotation);
            // The Schienenabbild component is fetched only on first use and kept in the field.
            if (mySchienenabbild == null)
            {
                mySchienenabbild = transform.GetComponent<Schienenabbild>();
            }
            mySchienenabbild.MenueAktualisieren(mySchienenStruct.SchieneBild);
            myUnterbrechenButton.interactable = true;
            if (myFertigButton != null)
            {
				myFertigButton.interactable = false;
            }
            // When the switch buttons exist, the four of them and myAuswahlButton are enabled;
            // otherwise the rail laying button is enabled instead.
            if (myWeicheLinksButton != null)
            {
                myWeicheLinksButton.interactable = true;
                myWeicheRechtsButton.interactable = true;
                myWeicheLinksRButton.interactable = true;
                myWeicheRechtsRButton.interactable = true;
                myAuswahlButton.interactable = true;
            }
            else
            {
                mySchienenLegenButton.interactable = true;
            }
            if (myAbschliessenButton != null)
            {
                myAbschliessenButton.interactable = true;
            }
            setSignalButtons();
            bAbgeschlossen = false;
            // mySchienenLegenButton ends up enabled whichever branch was taken above.
            mySchienenLegenButton.interactable = true;

        }
        /// <summary>
        /// Splits the block of a rail that is about to be deleted into two. It walks from the rail
        /// one way, collecting members of the same block with keys 0, -1, -2 and so on, then the
        /// other way with keys 1, 2, 3 and so on. Each walk stops at a missing link or at a rail of
        /// another block. Example, with the first walk heading towards B in A-B-S-C-D and S
        /// deleted: B gets 0, A -1, C 1, D 2. The old block keeps A and B; the new block gets C and
        /// D, with D as mySchieneHinten.
        /// </summary>
        private void BlockSplit(bool bVorwaerts, GameObject mySchieneG)
        {
            myStr eintrag;
            eintrag = new myStr();

            // mySuchList is rebuilt on every call; the rail passed in is never added, so after the
            // rebuild it belongs to neither block.
            mySuchList = new List<myStr>();
            int iSetzZahl = 0;
            Schiene schieneScript = mySchieneG.GetComponent<Schiene>();
            SchienenStruct startStruct = mySchienenliste.Find(x => x.Schiene == mySchieneG);
            SchienenStruct tempsStruct = startStruct;

            // Each walk takes at most as many steps as the block has entries.
            int iBlockliste = myBlockScript.myBlockSchienen.Count;
            bool bZurück = false;

            for (int i = 0; i < iBlockliste; i++)
            {
                // !bVorwaerts XOR orientierung: true makes the first walk follow Herkunftsschiene,
                // false makes it follow Folgeschiene1, and the second loop takes the other link
                // for the same condition. Example: bVorwaerts true and orientierung false gives
                // false XOR false = false, so the first walk follows Folgeschiene1.
                if (!bVorwaerts ^ schieneScript.orientierung)
                {
                    if (tempsStruct.Herkunftsschiene == null) break;
                    // The first step only moves off the start rail. Later steps record the rail
                    // they reached and then move on, so the first member recorded gets key 0.
                    if (i == 0)
                    {
                        tempsStruct = tempsStruct.Herkunftsschiene;
                    }
                    else
                    {
                        // Meeting the start rail again means the walk went round a closed ring.
                        // bZurück then skips the whole split, and the block list is left as it
                        // was.
                        if (tempsStruct.Schiene == mySchieneG && i > 0)
                        {
                            bZurück = true;
                            break;
                        }
                        if (tempsStruct.Schiene.GetComponent<Schiene>().myBlock != myBlock) break;
                        eintrag.myObj = tempsStruct.Schiene;
                        eintrag.x = iSetzZahl--;
                        mySuchList.Add(eintrag);
                        tempsStruct = tempsStruct.Herkunftsschiene;
                    }
                }
                else
                {
                    if (tempsStruct.Folgeschiene1 == null) break;
                    if (i == 0)
                    {
                        tempsStruct = tempsStruct.Folgeschiene1;
                    }
                    else
                    {
                        if (tempsStruct.Schiene == mySchieneG && i > 0)
                        {
                            bZurück = true;
                            break;
                        }
                        if (tempsStruct.Schiene.GetComponent<Schiene>().myBlock != myBlock) break;
                        eintrag.myObj = tempsStruct.Schiene;
                        eintrag.x = iSetzZahl--;
                        mySuchList.Add(eintrag);
                        tempsStruct = tempsStruct.Folgeschiene1;  // FolgeSchiene
                    }
                }
            }
            // The second walk records each neighbour as soon as it has stepped onto it, starting
            // at key 1.
            if (!bZurück)
            {
                iSetzZahl = 1;
                tempsStruct = startStruct;
                for (int i = 0; i < iBlockliste; i++)
                {
                    if (!bVorwaerts ^ schieneScript.orientierung)
                    {
                        if (tempsStruct.Folgeschiene1 == null) break;
                        tempsStruct = tempsStruct.Folgeschiene1;
                        if (tempsStruct.Schiene.GetComponent<Schiene>().myBlock != myBlock) break;
                        eintrag.myObj = tempsStruct.Schiene;
                        eintrag.x = iSetzZahl++;
                        mySuchList.Add(eintrag);
                    }
                    else
                    {
                        if (tempsStruct.Herkunftsschiene == null) break;
                        eintrag.myObj = tempsStruct.Schiene;
                        tempsStruct = tempsStruct.Herkunftsschiene;
                        if (tempsStruct.Schiene.GetComponent<Schiene>().myBlock != myBlock) break;
                        eintrag.myObj = tempsStruct.Schiene;
                        eintrag.x = iSetzZahl++;
                        mySuchList.Add(eintrag);
                    }
                }
                // Sorting by key puts the members in track order, from the far end of the first
                // walk through 0 to the far end of the second. Each block's list is therefore
                // filled in that order.
                mySuchList.Sort((a, b) => a.x.CompareTo(b.x));
                myBlockScript.myBlockSchienen.Clear();
                foreach (myStr altEintrag in mySuchList)
                {
                    if (altEintrag.x <= 0)
                    {
                        Block.BlockSchiene altBlockSchiene = new Block.BlockSchiene();
                        altBlockSchiene.mySchiene = altEintrag.myObj;
                        // An entry is marked backwards in its block when exactly one of the rail's
                        // rueckwaerts and orientierung flags is set.
                        if (altEintrag.myObj.GetComponent<Schiene>().rueckwaerts ^ altEintrag.myObj.GetComponent<Schiene>().orientierung)
                        {
                            altBlockSchiene.bSchieneBlockRueckwaerts = true;
                        }
                        myBlockScript.myBlockSchienen.Add(altBlockSchiene);
                    }
                }
                myBlockScript.mySchieneHinten = mySchieneG;

                // The new block is created from myBlockTemplate under myBlockDir and named by
                // getBlocknummer. It receives the current iBlocknummer before the counter
                // advances. Both of its ends start at the start rail's Folgeschiene1, which must
                // be set.
                myBlock = Instantiate(myBlockTemplate);
                myBlock.transform.SetParent(myBlockDir);
                myBlock.name = getBlocknummer();
                myBlockScript = myBlock.GetComponent<Block>();
                myBlockScript.iBlocknummer = iBlocknummer++;
                myBlockScript.bIsZwischenstueck = false;
                myBlockScript.mySchieneVorne = startStruct.Folgeschiene1.Schiene;
                myBlockScript.mySchieneHinten = startStruct.Folgeschiene1.Schiene;
                myBlock.SetActive(true);
                foreach (myStr neuEintrag in mySuchList)
                {
                    // Members with a key above 0 go into the new block in order. mySchieneHinten
                    // follows each one, so it ends at the farthest rail, and each rail's myBlock
                    // is repointed to the new block; myBlock and myBlockScript are left pointing
                    // at the new block.
                    if (neuEintrag.x > 0)
                    {
                        Block.BlockSchiene neuBlockSchiene = new Block.BlockSchiene();
                        neuBlockSchiene.mySchiene = neuEintrag.myObj;
                        if (neuEintrag.myObj.GetComponent<Schiene>().rueckwaerts ^ neuEintrag.myObj.GetComponent<Schiene>().orientierung)
                        {
                            neuBlockSchiene.bSchieneBlockRueckwaerts = true;
                        }
                        myBlockScript.myBlockSchienen.Add(neuBlockSchiene);
                        myBlockScript.mySchieneHinten = neuEintrag.myObj;

                        // jetzt müssen noch die bestehenden Blöcke angepasst werden
                        neuEintrag.myObj.GetComponent<Schiene>().myBlock = myBlock;
                    }
                }
            }
        }
        /// <summary>
        /// Enables both signal buttons only when the tip rail (herkunftsSchiene, or else
        /// folgeSchiene) is of type gerade, gebogen or gebogenG; every other type, such as a switch
        /// or a buffer stop, disables them. Nothing changes in batch mode or when
        /// mySignalRueckwaertsButton is not assigned.
        /// </summary>
        private void setSignalButtons()
        {
            if (batch == true) return;

            if (mySignalRueckwaertsButton == null)
            {
                // eigentlich ein Fehler
                return;
            }

            SchienenStruct shs = null;
            if (herkunftsSchiene != null)
            {
                shs = herkunftsSchiene;
            }
            else
            {
                shs = folgeSchiene;
            }
            switch (shs.Schiene.GetComponent<Schiene>().typSchiene)
            {
                case schieneTyp.gerade:
                case schieneTyp.gebogen:
                case schieneTyp.gebogenG:
                    mySignalVorwaertsButton.interactable = true;
                    mySignalRueckwaertsButton.interactable = true;
                    break;
                default:
                    mySignalVorwaertsButton.interactable = false;
                    mySignalRueckwaertsButton.interactable = false;
                    break;
            }
        }
        /// <summary>
        /// Returns true when the legerichtung stored on mySchienenStruct2 matches oRueckwaerts:
        /// rueckwaerts with the flag set, or vorwaerts with it cleared. Any other combination gives
        /// false. mySchienenStruct2 must already be the switch neighbour that is about to become
        /// the tip.
        /// </summary>
        private bool legerichtungPasst()
        {
            // für Weiche
            if (oRueckwaerts)
            {
                if (mySchienenStruct2.legerichtung == legerichtung.rueckwaerts)
                {
                    return true;
                }
            }
            else
            {
                if (mySchienenStruct2.legerichtung == legerichtung.vorwaerts)
                {
                    return true;
                }
            }
            return false;

        }
        /// <summary>
        /// Removes the switch held in mySchienenStruct and makes mySchienenStruct2 the new tip. It
        /// relies on myScript2 being the switch's Schiene component and myScript3 the new tip's,
        /// both set by OnButtonZurueckPressed. posNext, the switch end towards the new tip, becomes
        /// posLast.
        /// </summary>
        private void ZeigerSetzenWeicheLöschen(Vector3 posToOpen, Vector3 posNext)
        {
            // Zuerst den "physik. Zeiger" setzen
            posLast = posNext;
            // Ends match within a squared distance of 0.5, as in the caller. If no switch end
            // matches, winkelLast keeps its previous value; unlike the non-switch cleanup, no 180
            // is added here.
            if (Mathf.Abs((myScript2.ende1 - posLast).sqrMagnitude) < 0.5f)
            {
                winkelLast = justWinkel(myScript2.winkel1);
            }
            else if (Mathf.Abs((myScript2.ende2 - posLast).sqrMagnitude) < 0.5f)
            {
                winkelLast = justWinkel(myScript2.winkel2);
            }
            else if (Mathf.Abs((myScript2.ende3 - posLast).sqrMagnitude) < 0.5f)
            {
                winkelLast = justWinkel(myScript2.winkel3);
            }

            // "schienenliste" nachführen. mySchienenStruct2 bezeichnet hier den neuen "Zeiger" mySchienenStruct ist die alte Schiene
            if (Vector3.SqrMagnitude(myScript3.ende1 - posLast) < 0.5f)
            {
                // The new tip's end that touches the switch is reopened, and its link back to the
                // switch is cleared.
                mySchienenStruct2.ende1 = endeTyp.offen;
                mySchienenStruct2.Herkunftsschiene = null;
            }
            else if (Vector3.SqrMagnitude(myScript3.ende2 - posLast) < 0.5f)
            {
                mySchienenStruct2.ende2 = endeTyp.offen;
                mySchienenStruct2.Folgeschiene1 = null;
            }
            else if (Vector3.SqrMagnitude(myScript3.ende3 - posLast) < 0.5f)
            {
                mySchienenStruct2.ende3 = endeTyp.offen;
                mySchienenStruct2.Folgeschiene2 = null;
            }
            else
            {
                // When no end of the new tip lies at posLast, only this message is shown and the
                // removal still goes on.
                myScript.MessageBox("Inkonsistenz Schienenliste");
            }


            // Only the switch's entry is dropped from its own block; no split happens here. The
            // switch GameObject and its image are then destroyed, and its entry leaves
            // mySchienenliste.
            myBlock = mySchienenStruct.Schiene.GetComponent<Schiene>().myBlock;
            myBlockScript = myBlock.GetComponent<Block>();

            Block.BlockSchiene blockEintrag = myBlockScript.myBlockSchienen.Find(el => el.mySchiene == mySchienenStruct.Schiene.gameObject);
            myBlockScript.myBlockSchienen.Remove(blockEintrag);
            Destroy(mySchienenStruct.Schiene);
            Destroy(mySchienenStruct.SchieneBild);
            mySchienenliste.Remove(mySchienenStruct);

            // The direction afterwards comes from the new tip's legerichtung, replacing whatever
            // the caller computed. It also decides whether the tip is stored as herkunftsSchiene
            // or as folgeSchiene.
            if (mySchienenStruct2.legerichtung == legerichtung.vorwaerts)
            {
                oRueckwaerts = false;
            }
            else
            {
                oRueckwaerts = true;
            }
            if (oRueckwaerts == false)
            {
                herkunftsSchiene = mySchienenStruct2;
                folgeSchiene = null;
            }
            else
            {
                folgeSchiene = mySchienenStruct2;
                herkunftsSchiene = null;
            }
            // iNumSpitze now names the new tip, which the caller's counter bookkeeping compares
            // against.
            iNumSpitze = mySchienenStruct2.iNumSchiene;
        }
    }
}
