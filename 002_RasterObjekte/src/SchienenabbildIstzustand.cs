/*
 * Drives the interactive track diagram. OnPointerClickedPressed acts on the scene object that a
 * clicked image's GO links to: signals toggle, and tracks either finish a pending route search or
 * continuation or step a track-then-block highlight, saving the sprites it replaces so they can be
 * put back. BlockabbildAktualisieren recolours an occupied block and restores its saved sprites
 * once the block is free, keeping one myBlockliste entry per block. LokAnmelden and WagenAnmelden
 * place loco and wagon menu items at scaled world positions and hook their pointer events.
 * LokAnmelden also fills myBilderliste, myVBZiel and posOri, which the other methods read.
 */
using RasterObjekte;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class Schienenabbild : MonoBehaviour
{
    /// <summary>
    /// Click handler for diagram images. The scene object linked through GO decides the path: a
    /// Signal is toggled; a track is passed to route continuation, to route selection, or to the
    /// standard highlight cycle, in that order of priority. Every track click ends by showing the
    /// track's route number and its block number.
    /// </summary>
    public void OnPointerClickedPressed(BaseEventData data)
    {
        // Re-entrancy guard. A signal, route or selection action triggered here could raise
        // another click before this one has finished, and that click is dropped. The flag is
        // cleared in the finally, so an exception further down does not block later clicks.
        if (bSperreDurchlauf)
            return;

        bSperreDurchlauf = true;
        try {
        // The cast assumes pointer event data. pointerPress is the object that took the press, and
        // its name is shown as the selected object.
        PointerEventData myPointerEventData = (PointerEventData)data;
        if (myPointerEventData.pointerPress != null)
        {
            myTextSelObj.text = myPointerEventData.pointerPress.name;
            
            // Signal?
            Signal mySig = myPointerEventData.pointerPress.GetComponent<GO>().myLinkGO.GetComponent<Signal>();
            // Only a linked object without a Signal is tested for a track. Anything that is
            // neither clears the status text.
            if (mySig != null)
            {
                // Red switches to green; any other status switches to red. The status text is read
                // after the toggle, so it shows the new state.
                if (mySig.myStatus == enumSig.rot)
                    mySig.OnButtonGruenPressed();
                else
                    mySig.OnButtonRotPressed();
                myTextStatus.text = mySig.myStatus.ToString();
            }
            else
            {
                // Schiene?
                mySchiene = myPointerEventData.pointerPress.GetComponent<GO>().myLinkGO.GetComponent<RasterObjekte.Schiene>();
                if (mySchiene != null)
                {
                    // Continuation mode takes precedence over selection mode, and both take
                    // precedence over the standard highlight. Each mode is consumed by a single
                    // track click.
                    if (bFahrwegFortsetzenLaeuft)
                    {
                        // Reset on every continuation click, so a loop closed earlier cannot carry
                        // over.
                        bKreisSchliessen = false;
                        bool bFertig = false;
                        // A clicked track with the same route number as the start track lies on
                        // the route being continued. This is accepted only to close a loop,
                        // meaning the first and last tracks of that route.
                        if (mySchiene.iFahrwegnummer == mySchieneAnfangFortsetzen.iFahrwegnummer)
                        {
                            // Kreis?
                            // Nummer in PanelInteraktivesSchienenabbild angeklickt, liegt in der Fahrweg-Liste?
                            // Gleiche Fahrwegnummer 
                            bFertig = true;
                            Block lastBlock = mySchiene.myBlock.GetComponent<Block>();

                            FahrwegEintrag iDerFahrwegAct = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchieneAnfangFortsetzen.iFahrwegnummer);
                            // Lage der Schienen auf dem Fahrweg prüfen 
                            if (iDerFahrwegAct.schienenFahrweg[0] == mySchieneAnfangFortsetzen) 
                            {
                                // Start is the first track and the click is the last. The two are
                                // swapped so the start becomes the last track and the target
                                // becomes the first, the same orientation as the else-if case
                                // below. The search therefore always runs from the route's end
                                // back to its start.
                                if (iDerFahrwegAct.schienenFahrweg[iDerFahrwegAct.schienenFahrweg.Count - 1] == mySchiene)
                                {
                                    //Kreis schließen!
                                    bKreisSchliessen = true;
                                    RasterObjekte.Schiene Temp;
                                    Temp = mySchieneAnfangFortsetzen;
                                    mySchieneAnfangFortsetzen = mySchiene;
                                    mySchiene = Temp;
                                }
                            }
                            else if (iDerFahrwegAct.schienenFahrweg[iDerFahrwegAct.schienenFahrweg.Count - 1] == mySchieneAnfangFortsetzen && iDerFahrwegAct.schienenFahrweg[0] == mySchiene)
                            {
                                //Kreis schließen!
                                bKreisSchliessen = true;
                            }
                        }
                        // Kreis schiessen explizit angekickt und nicht erste und letzte Schiene
                        if ((!bFertig) || (bKreisSchliessen))
                        {
                            // Reached either for a track of another route (bFertig false) or for a
                            // valid loop closure. Continuing and setting the route happen only
                            // when the search succeeds, but the search numbers are cleared either
                            // way.
                            if (FahrwegSuchenFortsetzen(mySchiene))
                            {
                                FahrwegFortsetzen();
                                FahrwegEinstellenFortsetzen();
                            }
                            // Die paarweise Liste foundSchienenMatrix für Fahrwegsuche komplett löschen
                            SuchnummernLoeschen();
                        }
                        else
                            myInaktivScript.MessageBox("Kreis schließen geht nur wenn die erste und die letzte Schiene eines Fahrwegs selektiert werden");
                        // The continuation mode ends after this one click, whether it succeeded,
                        // failed or only showed the message.
                        bFahrwegFortsetzenLaeuft = false;
                    }
                    else if (bFahrwegauswahlLaeuft)
                    {
                        // Searches from mySchieneAnfang, which OnLokClicked takes from the loco's
                        // last track, to the clicked track. After the entry is made, the route is
                        // set using the route number read from the start track.
                        if (FahrwegSuchen(mySchiene))
                        {
                            FahrwegEintragen();
                            FahrwegEinstellen(mySchieneAnfang.iFahrwegnummer);
                            myButtonFahrwegLoeschen.interactable = true;
                            myButtonFahrwegFortsetzen.interactable = true;
                            // myFahrwegAct may be null here, in which case the loco toggle is left
                            // unchanged.
                            if (myFahrwegAct != null)
                                myToggleFuerLok.isOn = myFahrwegAct.bFahrwegFuerLok;
                        }
                        SuchnummernLoeschen();
                        // The selection mode is consumed by this click, whether the search
                        // succeeded or not.
                        bFahrwegauswahlLaeuft = false;
                    }
                    else
                    {
                        // Standard
                        myImageClickedBilder = myBilderliste.Find(x => x.name == myPointerEventData.pointerPress.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>();
                        // The clicked image and its picture set, looked up by GO.myBildName in the
                        // cached myBilderliste, are used below to colour it red and restore it.
                        myImageClicked = myPointerEventData.pointerPress.GetComponent<Image>();

                        // Wenn selektiert, Status des Selektierten anzeigen
                        Weiche myWeiche = this.mySchiene.gameObject.GetComponent<Weiche>();
                        // A point shows its status, with ", Sp." appended when it is locked. Any
                        // other track shows an empty status.
                        if (myWeiche != null)
                        {
                            if (!myWeiche.bWeicheGesperrt)
                                myTextStatus.text = myWeiche.myStatus.ToString();
                            else
                                myTextStatus.text = myWeiche.myStatus.ToString() + ", Sp.";
                        }
                        else
                            myTextStatus.text = "";

                        // Nur wenn anschließende Meldung im anderen Fenster angekommen ist
                        if (myBildAlt != null)
                        {
                            // A click on a different image while something is highlighted first
                            // undoes the old highlight. The saved block sprites go back, then the
                            // old image's original sprite, and the counter returns to 0 so the new
                            // click starts a fresh cycle.
                            if (myBildAlt != myPointerEventData.pointerPress)
                            {
                                if (myBildSpeicherListAct != null)
                                {
                                    // The saved list is indexed by the block's track index. Both
                                    // were built from the same myBlockSchienen in the counter-1
                                    // branch, so their lengths match as long as the block's track
                                    // list has not changed since.
                                    for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
                                    {
                                        for (int j = 0; j < myVBZiel.childCount; j++)
                                        {
                                            if (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild")
                                            {
                                                if (myBildSpeicherListAct[i].mySprite != null)
                                                    myVBZiel.GetChild(j).GetComponent<Image>().sprite = myBildSpeicherListAct[i].mySprite;

                                                break;
                                            }
                                        }
                                    }
                                    myBildSpeicherListAct.Clear();
                                    // Null marks that no block highlight is active.
                                    myBildSpeicherListAct = null;
                                }
                                // Letztes selektierte Bild rückbauen
                                if (mySpriteAlt != null)
                                    myBildAlt.GetComponent<Image>().sprite = mySpriteAlt;
                                myBildAlt = null;
                                mySpriteAlt = null;

                                // With the counter at 0, the branches below treat this click as a
                                // first selection.
                                iClickCounter = 0;
                                myTextBlocknummerVorne.text = "";
                                myTextBlocknummerHinten.text = "";
                            }
                        }

                        // The counter is a three-step cycle on the same image. 0 means nothing
                        // selected; the first click colours the track red and sets 1. A second
                        // click colours the whole block orange and sets 2. A third click restores
                        // everything and returns to 0.
                        if (iClickCounter == 2)
                        {
                            // This restores the block sprites first. Because the block list was
                            // captured while the clicked track was red, the clicked track is red
                            // again after this loop. The else branch below then puts back its
                            // original sprite, so the two restores must stay in this order.
                            for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
                            {
                                for (int j = 0; j < myVBZiel.childCount; j++)
                                {
                                    if (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild")
                                    {
                                        if (myBildSpeicherListAct[i].mySprite != null)
                                            myVBZiel.GetChild(j).GetComponent<Image>().sprite = myBildSpeicherListAct[i].mySprite;

                                        break;
                                    }
                                }
                            }

                            // Nochmal anklicken - wieder normaler Betrieb, selektiertes Bild anzeigen
                            myBildSpeicherListAct.Clear();
                            myBildSpeicherListAct = null;
                            myTextBlocknummerVorne.text = "";
                            myTextBlocknummerHinten.text = "";

                            // In the idle state no selection, block, route or route-action button
                            // is usable.
                            myButtonSchieneAuswahl.interactable = false;
                            myButtonBlockAuswahl.interactable = false;
                            FahrwegauswahlLoeschen();
                            myButtonFahrwegStarten.interactable = false;
                            myButtonFahrwegLoeschen.interactable = false;
                            myButtonFahrwegFortsetzen.interactable = false;
                            myButtonFahrwegAuswaehlen.interactable = false;
                        }
                        else if (iClickCounter == 1)
                        {
                            // Estatus auf Orange setzen
                            myBildSpeicherListAct = new List<BildSpeicher>();
                            // The block is taken from the currently clicked track and stays in
                            // myBlockAct so the later restore loops can iterate over the same
                            // tracks.
                            myBlockAct = mySchiene.myBlock.GetComponent<Block>();
                            for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
                            {
                                // Each entry pairs a block track with its diagram image, found by
                                // the name convention track name plus "Bild", and with the sprite
                                // that image shows before turning orange. If no image matches,
                                // both stay unset.
                                BildSpeicher myBild = new BildSpeicher();
                                myBild.mySchiene = myBlockAct.myBlockSchienen[i].mySchiene;
                                for (int j = 0; j < myVBZiel.childCount; j++)
                                {
                                    if (myVBZiel.GetChild(j).name == myBild.mySchiene.name + "Bild")
                                    {
                                        myBild.mySchieneBild = myVBZiel.GetChild(j).gameObject.GetComponent<Image>();
                                        myBild.mySprite = myVBZiel.GetChild(j).gameObject.GetComponent<Image>().sprite;
                                        break;
                                    }
                                }
                                myBildSpeicherListAct.Add(myBild);
                            }

                            // This recolours only after every original has been saved, so the
                            // capture never records orange.
                            foreach (BildSpeicher myBild in myBildSpeicherListAct)
                            {
                                myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildOrange;
                            }

                            myTextBlocknummerVorne.text = myBlockAct.iBlocknummer.ToString();
                            myTextBlocknummerHinten.text = "";

                            // The single-track selection is withdrawn from myStillstandsScript
                            // while the whole block is highlighted.
                            myStillstandsScript.deSelectSchiene(mySchiene.gameObject);
                            myButtonSchieneAuswahl.interactable = true;
                            myButtonBlockAuswahl.interactable = false;
                            FahrwegauswahlLoeschen();
                            myButtonFahrwegAuswaehlen.interactable = false;
                            // A block that already carries a route offers delete and continue; a
                            // block without one offers only start. The loco toggle mirrors the
                            // stored route when it can be found.
                            if (mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer > 0)
                            {
                                myButtonFahrwegLoeschen.interactable = true;
                                myButtonFahrwegStarten.interactable = false;
                                myButtonFahrwegFortsetzen.interactable = true;
                                FahrwegEintrag myFahrweg = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer);
                                if (myFahrweg != null)
                                    myToggleFuerLok.isOn = myFahrweg.bFahrwegFuerLok;
                            }
                            else
                            {
                                myButtonFahrwegStarten.interactable = true;
                                myButtonFahrwegLoeschen.interactable = false;
                                myButtonFahrwegFortsetzen.interactable = false;

                            }
                        }
                        // Counter 1 only moves to 2 here, and the block work was done above.
                        // Counters 0 and 2 both record the image and then either select or reset.
                        if (iClickCounter != 1)
                        {
                            // This image is compared on the next click to detect a click on a
                            // different object.
                            myBildAlt = myPointerEventData.pointerPress;
                            if (iClickCounter == 0)
                            {
                                // A fresh track selection drops any loco chosen earlier through
                                // OnLokClicked.
                                bLokAusgewaehlt = false;
                                myLok = null;
                                // The original sprite is kept so that deselection, the third click
                                // or a click elsewhere can restore it.
                                mySpriteAlt = myImageClicked.sprite;
                                myImageClicked.sprite = myImageClickedBilder.BildRot;

                                iClickCounter = 1;
                                myTextBlocknummerVorne.text = "";
                                myTextBlocknummerHinten.text = "";

                                myStillstandsScript.selectSchiene(mySchiene.gameObject);
                                myButtonBlockAuswahl.interactable = true;
                                // Picking a route is offered only when the track itself has a
                                // route number. Delete, continue and start depend on the block's
                                // route number.
                                if (mySchiene.iFahrwegnummer > 0)
                                    myButtonFahrwegAuswaehlen.interactable = true;
                                FahrwegauswahlLoeschen();
                                bToggleFahrwegAuswahl = false;
                                myButtonFahrwegFortsetzen.interactable = false;
                                if (mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer > 0)
                                {
                                    myButtonFahrwegLoeschen.interactable = true;
                                    myButtonFahrwegStarten.interactable = false;
                                    myButtonFahrwegFortsetzen.interactable = true;
                                    FahrwegEintrag myFahrweg = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer);
                                    if (myFahrweg != null)
                                        myToggleFuerLok.isOn = myFahrweg.bFahrwegFuerLok;
                                }
                                else
                                {
                                    myButtonFahrwegLoeschen.interactable = false;
                                    myButtonFahrwegStarten.interactable = true;
                                    myButtonFahrwegFortsetzen.interactable = false;
                                }
                                myButtonSchieneAuswahl.interactable = false;
                            }
                            else
                            {
                                // The original sprite goes back after any block restore above,
                                // which ends the cycle at counter 0.
                                if (mySpriteAlt != null)
                                    myImageClicked.sprite = mySpriteAlt;

                                iClickCounter = 0;
                                mySpriteAlt = null;

                                myTextBlocknummerVorne.text = "";
                                myTextBlocknummerHinten.text = "";

                                myStillstandsScript.deSelectSchiene(mySchiene.gameObject);
                                myButtonSchieneAuswahl.interactable = false;
                                myButtonBlockAuswahl.interactable = false;
                                myButtonFahrwegAuswaehlen.interactable = false;
                                FahrwegauswahlLoeschen();
                                myButtonFahrwegLoeschen.interactable = false;
                                myButtonFahrwegStarten.interactable = false;
                                myButtonFahrwegFortsetzen.interactable = false;
                            }
                        }
                        else
                            iClickCounter = 2;
                    }
                    // This runs after every track path, so the front label always shows the
                    // clicked track's block number and overwrites the clearing done above.
                    myTextFahrwegNummer.text = mySchiene.iFahrwegnummer.ToString();
                    myTextBlocknummerVorne.text = this.mySchiene.myBlock.GetComponent<Block>().iBlocknummer.ToString();
                    myTextBlocknummerHinten.text = "";
                }
                else
                    myTextStatus.text = "";
            }
        }
        else
        {
            // The click had no pressed object, so the selection status is cleared.
            myInaktivScript.MessageBox("geklickt");
            myTextStatus.text = "";
        }
        } finally { bSperreDurchlauf = false; }
    }

    /// <summary>
    /// Wraps the action in a new TriggerEvent and appends it as an entry for the given event type.
    /// Each call adds another entry, so registering the same trigger twice makes the action run
    /// twice per event.
    /// </summary>
    void AddEventTrigger(UnityEngine.Events.UnityAction<BaseEventData> action, EventTriggerType triggerType, EventTrigger myEventTrigger)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => {
            action(eventData);
        });

        EventTrigger.Entry entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };

        myEventTrigger.triggers.Add(entry);
    }

    /// <summary>
    /// Updates the diagram for one block after its occupancy changed. bVorne chooses the front or
    /// rear block-number label. An occupied block is coloured only while the dynamic toggle is on.
    /// A block that has become free gets its saved sprites back and its myBlockliste entry removed;
    /// if its route was one for a loco, that route is also dissolved.
    /// </summary>
    public void BlockabbildAktualisieren(Block myBlock, bool bVorne)
    {
        if (myBlock == null)
            return;
        Block myBlockS = myBlock.GetComponent<Block>();
        // Nothing is drawn while the menu reference is null. LokAnmelden and WagenAnmelden reset
        // it to null after a call in which they had to find it themselves.
        if (myMenueSchienensystem == null)
            return;
        
        if (myBlockliste == null)
            myBlockliste = new List<BlocklistenEintrag>();

        if (myBildSpeicherListAct2 == null)
            myBildSpeicherListAct2 = new List<BildSpeicher>();

        // Entries are matched by block name. The checks against default(BlocklistenEintrag) below
        // treat a result for which no entry matched.
        BlocklistenEintrag myEintragAct = myBlockliste.Find(x => x.myBlock.name == myBlock.name);
        if (myBlock.GetBelegtVorwaerts() || myBlock.GetBelegtRueckwaerts() || myBlock.GetBelegtStill())
        {
            // With the toggle missing or off, an occupied block is left as it is and no entry is
            // created.
            if (myToggleBlockanzeigeDynamisch != null)
            {
                // Dynamische Blockanzeige angeklickt?
                if (myToggleBlockanzeigeDynamisch.isOn)
                {
                    // Block wurde gerade belegt...
                    if ((myEintragAct.Equals(default(BlocklistenEintrag))) || (myEintragAct.myBlock == null) || (myEintragAct.myBildListe == null))
                    {
                        // Block besetzt und bestand vorher nicht oder wurde vorher wieder geleert
                        // Anzeige EIN-Schalten
                        BlocklistenEintrag myEintragNeu = new BlocklistenEintrag();
                        myEintragNeu.myBlock = myBlock;
                        
                        // The sprites are captured before any colouring, and only when the block
                        // has no entry yet. Later updates reuse the stored list, so recolouring
                        // never overwrites the originals kept for restoring.
                        myBildSpeicherListAct2 = new List<BildSpeicher>();
                        for (int i = 0; i < myBlock.myBlockSchienen.Count; i++)
                        {
                            BildSpeicher myBild = new BildSpeicher();
                            myBild.mySchiene = myBlock.myBlockSchienen[i].mySchiene;
                            myBild.mySpriteNext = null;
                            for (int j = 0; j < myVBZiel.childCount; j++)
                            {
                                if (myVBZiel.GetChild(j).name == myBild.mySchiene.name + "Bild")
                                {
                                    myBild.mySchieneBild = myVBZiel.GetChild(j).gameObject.GetComponent<Image>();
                                    myBild.mySprite = myVBZiel.GetChild(j).gameObject.GetComponent<Image>().sprite;
                                    break;
                                }
                            }
                            myBildSpeicherListAct2.Add(myBild);
                        }
                        myEintragNeu.myBildListe = myBildSpeicherListAct2;
                        myBlockliste.Add(myEintragNeu);
                    }
                    else
                    {
                        // Dynamische Blockanzeige angeklickt, aber Block ist bereits vorhanden
                        // Minimales Eigenleben
                        myBildSpeicherListAct2 = myEintragAct.myBildListe;
                    }

                    // Bild in alle Felder, egal ob neu oder im minimalen Eigenleben
                    // Richtung ist entweder vorwärts, rückwärts oder still
                    foreach (BildSpeicher myBild in myBildSpeicherListAct2)
                    {
                        // Still is tested first, so a block that reports stillness together with a
                        // direction is drawn purple. Forward is drawn blue and backward green.
                        if (myBlockS.GetBelegtStill())
                            myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildLila;
                        else if (myBlockS.GetBelegtVorwaerts())
                            myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildBlau;
                        else if (myBlockS.GetBelegtRueckwaerts())
                            myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildGruen;
                        else
                            myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildOrange;
                    }
                    BlocknummerEintragen(myBlock, bVorne);
                }
            }
        }
        else
        {
            // Block war einmal belegt und ist jetzt wieder leer
            // Wenn Block belegt und dynamisch, und Fahrweg für Lok programmiert ist,...
            bool bFahrwegAufLokVorhanden = false;
            // Only blocks that were coloured and listed earlier are restored here. A free block
            // without an entry changes nothing.
            if (!myEintragAct.Equals(default(BlocklistenEintrag)))
            {
                if (myEintragAct.myBlock != null)
                {
                    if (myEintragAct.myBlock.iFahrwegnummer != 0)
                    {
                        FahrwegEintrag myFahrweg = myFahrwegListe.Find(el => el.iNummerFahrweg == myEintragAct.myBlock.iFahrwegnummer);
                        if (myFahrweg != null)
                        {
                            // For a loco route, the freed block leaves the route: its tracks lose
                            // their route number, its direction flag is cleared, and it is removed
                            // from the route's block list. The route itself is deleted once no
                            // block remains, for example after its last block is freed.
                            if (myFahrweg.bFahrwegFuerLok)
                            {
                                foreach (Block.BlockSchiene myBlockSchieneTest in myEintragAct.myBlock.myBlockSchienen)
                                {
                                    myBlockSchieneTest.mySchiene.GetComponent<RasterObjekte.Schiene>().iFahrwegnummer = 0;
                                }
                                myEintragAct.myBlock.bFahrwegVorwaerts = false;
                                bFahrwegAufLokVorhanden = true;
                                myFahrweg.bloeckeFahrweg.Remove(myEintragAct.myBlock);
                                if (myFahrweg.bloeckeFahrweg.Count == 0)
                                    myFahrwegListe.Remove(myFahrweg);
                            }
                        }
                    }

                    // Wenn belegter Block gelistet ist, d.h. vor Belegung mindestens einmal unbelegt war...
                    if ((!myEintragAct.Equals(default(BlocklistenEintrag))) && (!(myEintragAct.myBlock == null)) && (myEintragAct.myBildListe != null))
                    {
                        // auch gesplittete Blöcke, die immer komplett gelöscht werden - egal ob besetzt oder unbesetzt
                        // Ziel ist die Voreinstellung in der Darstellung
                        myBildSpeicherListAct2 = myEintragAct.myBildListe;
                        for (int i = 0; i < myBildSpeicherListAct2.Count; i++)
                        {
                            for (int j = 0; j < myVBZiel.childCount; j++)
                            {
                                if (myVBZiel.GetChild(j).name == myBildSpeicherListAct2[i].mySchiene.name + "Bild")
                                {
                                    if (myBildSpeicherListAct2[i].mySprite != null)
                                    {
                                        if (bFahrwegAufLokVorhanden)
                                        {
                                            // When a loco route was dissolved, an image's single
                                            // child object is hidden. Images with no child or
                                            // several children keep theirs.
                                            if (myVBZiel.GetChild(j).transform.childCount == 1)
                                            {
                                                myVBZiel.GetChild(j).GetChild(0).gameObject.SetActive(false);
                                            }
                                        }
                                        // An image currently showing "SchieneWeicheTrans" keeps
                                        // that sprite; all others get their saved sprite back.
                                        if (myVBZiel.GetChild(j).GetComponent<Image>().sprite.name != "SchieneWeicheTrans") // alte Zustände in Gelb zurückwandeln
                                            myVBZiel.GetChild(j).GetComponent<Image>().sprite = myBildSpeicherListAct2[i].mySprite;
                                    }
                                    break;
                                }
                            }
                        }

                        // Anzeige Aus-Schalten
                        // Block nach belegt wieder frei gegeben!
                        myBlockliste.Remove(myEintragAct);
                        // The entry is removed from myBlockliste before its fields are cleared, so
                        // Remove still finds it by the values Find returned.
                        // myBildSpeicherListAct2 refers to the same list and is emptied with it.
                        myEintragAct.myBildListe.Clear();
                        myEintragAct.myBildListe = null;
                        myEintragAct.myBlock = null;
                        // BlocknummerLoeschen reads only bVorne, so the block argument being null
                        // here does not change its effect.
                        BlocknummerLoeschen(myEintragAct.myBlock, bVorne);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the block number into the front label when bVorne is true, otherwise into the rear
    /// label.
    /// </summary>
    public void BlocknummerEintragen(Block myBlock, bool bVorne)
    {
        if (bVorne)
            myTextBlocknummerVorne.text = myBlock.iBlocknummer.ToString();
        else
            myTextBlocknummerHinten.text = myBlock.iBlocknummer.ToString();
    }

    /// <summary>
    /// Clears only the label chosen by bVorne; the block argument is not read.
    /// </summary>
    public void BlocknummerLoeschen(Block myBlock, bool bVorne)
    {
        if (bVorne)
            myTextBlocknummerVorne.text = "";
        else
            myTextBlocknummerHinten.text = "";
    }

    // Bei Klick auf das Lokbild
    public void OnLokClicked(BaseEventData data)
    {
        // Arms route selection: the next track click searches a route from this loco's last track
        // to the clicked track.
        bFahrwegauswahlLaeuft = true;
        PointerEventData myPointerEventData = (PointerEventData)data;
        // The clicked loco image's parent is the loco menu object. LokAnmelden links that object's
        // GO to the loco.
        GO myGo = myPointerEventData.pointerClick.transform.parent.GetComponent<GO>();
        myLok = myGo.myLinkGO.GetComponent<Lok>();
        mySchieneAnfang = myLok.mySchieneAlt;
        // A loco whose block already belongs to a route cannot start a new one, so the mode is
        // disarmed right away.
        if (mySchieneAnfang.myBlock.GetComponent<Block>().iFahrwegnummer != 0)
        {
            myInaktivScript.MessageBox("Lok steht schon auf Fahrweg. Abbruch");
            bFahrwegauswahlLaeuft = false;
            bLokAusgewaehlt = false;
        }
        else
            bLokAusgewaehlt = true;
    }

    // Mouse über Nummer Lok legen - dann liegt die Nummer über allen und kann selektiert werden
    public void OnLokBildEntered(BaseEventData data)
    {
        // pointerEnter's parent is searched for the number label. The label is then moved one
        // level up, into the same parent as the image's parent object.
        PointerEventData myPointerEventData = (PointerEventData)data;
        Transform myTransformBild = myPointerEventData.pointerEnter.transform.parent;
        Transform myTransformLokNummer = myTransformBild.Find("LokNummer");
        Transform myTransformLokNummerParent = myTransformBild.parent;
        // The number label is moved up to the parent of the image, beside it, so it is drawn above
        // the image and can be clicked. This is not undone; a second enter finds it moved already.
        if (myTransformLokNummer != null) myTransformLokNummer.SetParent(myTransformLokNummerParent);
    }

    // Mouse über Nummer Wagen legen - dann liegt die Nummer über allen und kann selektiert werden
    public void OnWagenBildEntered(BaseEventData data)
    {
        // Same move as for a loco, applied to the wagon number label. For wagons only the enter
        // event is hooked.
        PointerEventData myPointerEventData = (PointerEventData)data;
        Transform myTransformBild = myPointerEventData.pointerEnter.transform.parent;
        Transform myTransformWagenNummer = myTransformBild.Find("WagenNummer");
        Transform myTransformWagenNummerParent = myTransformBild.parent;
        // SetParent keeps the world position and appends the label as the last child. In the UI,
        // later siblings are drawn on top, which makes the number clickable above the images.
        if (myTransformWagenNummer != null) myTransformWagenNummer.SetParent(myTransformWagenNummerParent);
    }

    // Initiierung Schienenabbild und Anmeldung einer Lok
    public void LokAnmelden(GameObject myLok)
    {
        // Adds one loco to the diagram. Its menu item is moved under myVBZiel at a position scaled
        // from the loco's world position and rotated to its heading, and its click and enter
        // events are hooked. The periodic loco display update is started on the first call.
        Lok myLokS = myLok.GetComponent<Lok>();
        bool bTemp = false;
        // First-call initialisation: scene objects are found by name, and the picture sets under
        // "Bilderspeicher" are cached in myBilderliste. The other methods look up picture sets by
        // name in this list.
        if (myInaktiv == null)
        {
            bTemp = true;
            // Objekt in der Szene
            myInaktiv = GameObject.Find("InaktivierbareObjekte");
            // Script an diesem Objekt
            myInaktivScript = myInaktiv.GetComponent<Inaktiv>();
            myBilderspeicherG = GameObject.Find("Bilderspeicher");
            myBatchScript = myInaktiv.GetComponent<Batch>();
            myBilderliste = new List<GameObject>();
            myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
            for (int i = 0; i < myBilderspeicherG.transform.childCount; i++)
            {
                // einmal packen, um unnötig häufiges Abfragen zu vermeiden
                myBilderliste.Add(myBilderspeicherG.transform.GetChild(i).gameObject);
            }
            myVBZiel = myMenueSchienensystem.transform.Find("VerschiebbarerBereich/GruppeInteraktivesSchienenabbild/Scroll View/Viewport/VerschiebbarerBereich");
        }
        // bTemp records that the menu reference was found by this call. It is set back to null at
        // the end, so the reference outlasts the call only if it was already set beforehand.
        if (myMenueSchienensystem == null)
        {
            bTemp = true;
            myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
        }
        // Orientierung
        posOri = transform.Find("Schiene1Ori").gameObject.GetComponent<RasterObjekte.Schiene>().ende1;
        Transform myMenueAlle = null;

        myMenueAlle = myVBZiel;
        Transform myLokMenueTransform = myLokS.myLokMenue.transform;
        myLokMenueTransform.SetParent(myMenueAlle);
        myLokMenueTransform.localScale = Vector3.one;

        GameObject myLokGo = myLokMenueTransform.Find("LokBild").gameObject;

        // The loco number comes from the Lok component. The train number comes from the Zug
        // component on the loco's parent object.
        myLokMenueTransform.Find("LokNummer/Text").gameObject.GetComponent<Text>().text = myLok.GetComponent<Lok>().myLokNummer.ToString();
        myLokMenueTransform.Find("ZugNummer/Text").gameObject.GetComponent<Text>().text = myLok.transform.parent.GetComponent<Zug>().myZugNummer.ToString();

        // The world offset is scaled by 0.4 and flattened, with world x becoming x and world z
        // becoming y. Example: a loco at (10, 0, 5) with posOri at (0, 0, 0) gets local position
        // (4, 2, 0).
        Vector3 myPosRelativ = (myLok.transform.position - posOri) * 0.4f;
        myLokMenueTransform.localPosition = new Vector3(myPosRelativ.x, myPosRelativ.z, 0);
        // A world yaw of y becomes a z rotation of 90 - y. Example: yaw 0 gives 90 degrees, and
        // yaw 90 gives 0.
        myLokGo.transform.rotation = Quaternion.Euler(0f, 0f, 90f - myLok.transform.rotation.eulerAngles.y);
        
        // Trigger erst wenn Zug schon läuft im Event anmelden, dann ist auch schon myOwnerLok ausgefüllt
        eventTriggerLokBild = myLokGo.GetComponent<EventTrigger>();
        // These are added on every call, so registering the same loco twice runs its handlers
        // twice.
        AddEventTrigger((data) => { OnLokClicked(data); }, EventTriggerType.PointerClick, eventTriggerLokBild);
        AddEventTrigger((data) => { OnLokBildEntered(data); }, EventTriggerType.PointerEnter, eventTriggerLokBild);

        // The link lets OnLokClicked and the click handler find the loco from the menu item.
        myLokMenueTransform.GetComponent<GO>().myLinkGO = myLok;
        myLokMenueTransform.gameObject.SetActive(true);
        myLokMenueTransform.SetAsLastSibling();

        // The flag is set after the first start, so later registrations do not start a second
        // coroutine.
        if (!bLokanzeigeGestartet)
            StartCoroutine(LokanzeigeAktualisieren());
        bLokanzeigeGestartet = true;
        if (bTemp)
            myMenueSchienensystem = null;
    }

    // Initiierung Schienenabbild und Anmeldung eines Wagens
    public void WagenAnmelden(GameObject myWagen)
    {
        // Sicherheit gegen Anmelden nach Fahrwegauflösung und Splitten-Steynplatz
        bool bTemp = false;
        // Adds one wagon the same way as LokAnmelden adds a loco, with only the pointer-enter
        // event hooked.
        if (myMenueSchienensystem == null)
        {
            myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
            bTemp = true;
        }

        // myVBZiel and posOri are not set here. They come from an earlier LokAnmelden call.
        Transform myMenueAlle = myVBZiel;
        
        GameObject myWagenMenueTransform = myWagen.GetComponent<Wagen>().myWagenMenue;
        myWagenMenueTransform.transform.SetParent(myMenueAlle);
        myWagenMenueTransform.transform.localScale = Vector3.one;

        // Unterobjekt WagenBild in Objektinspektor
        GameObject myWagenGo = myWagenMenueTransform.transform.Find("WagenBild").gameObject;

        myWagenMenueTransform.transform.Find("WagenNummer/Text").GetComponent<Text>().text = myWagen.GetComponent<Wagen>().wagenNummer.ToString();

        // Same scaling as for locos: 0.4 times the world offset from posOri, with world z mapped
        // to y.
        Vector3 myPosRelativ = (myWagen.transform.position - posOri) * 0.4f;
        myWagenMenueTransform.transform.localPosition = new Vector3(myPosRelativ.x, myPosRelativ.z, 0);
        myWagenGo.transform.rotation = Quaternion.Euler(0f, 0f, 90f - myWagen.transform.rotation.eulerAngles.y);

        myWagenMenueTransform.GetComponent<GO>().myLinkGO = myWagen;
        myWagenMenueTransform.SetActive(true);
        myWagenMenueTransform.transform.SetAsLastSibling();
        // The menu reference is released again only if this call had to find it.
        if (bTemp)
            myMenueSchienensystem = null;
        eventTriggerWagenBild = myWagenGo.GetComponent<EventTrigger>();
        // Added on every call, so registering the same wagon again adds another handler.
        AddEventTrigger((data) => { OnWagenBildEntered(data); }, EventTriggerType.PointerEnter, eventTriggerWagenBild);
    }
}
