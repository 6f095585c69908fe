/*
 * Drives the menu buttons of the track-image view. One button toggles a block selection: it saves
 * each of the block's track sprites, paints them orange, and later puts them back. Other handlers
 * start, continue, mark or delete a route (Fahrweg), repaint switches for forward or backward
 * travel, step through layers, scale the view and place a movable menu panel. The handlers share
 * the partial class's fields: mySchiene is the selected track, myBildSpeicherListAct holds the
 * saved sprites during a block selection, and myFahrwegAusgewaehlt is the route currently painted
 * orange. Track images are found by scanning myVBZiel's children, either by name or by the GO
 * component's myLinkGO. FahrwegauswahlLoeschen turns a marked route back to yellow before a new
 * selection is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RasterObjekte;

public partial class Schienenabbild : MonoBehaviour {

    // Methods //
    // ## Blocksystem Buttons ## //

    void OnButtonBlockAuswahlPressed()
    {
        // Any route still marked orange is turned back to yellow first, so its images don't stay
        // orange under the block colours.
        FahrwegauswahlLoeschen();
        // The same button toggles: the first press selects the block of the clicked image, and the
        // next press restores its images and disables the route buttons.
        if (!bToggleBlockAuswahl)
        {
            bToggleBlockAuswahl = true;
            // One BildSpeicher is added per block track, in block order, so index i matches
            // myBlockSchienen[i] again in the restore branch.
            myBildSpeicherListAct = new List<BildSpeicher>();
            // The block is reached from the clicked image through its linked GameObject's Schiene
            // component, not from mySchiene.
            myBlockAct = myImageClicked.GetComponent<GO>().myLinkGO.GetComponent<Schiene>().myBlock.GetComponent<Block>();
            for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
            {
                BildSpeicher BildTemp = new BildSpeicher();
                BildTemp.mySchiene = myBlockAct.myBlockSchienen[i].mySchiene;

                // The matching image is the child named after the track plus "Bild", e.g. track
                // "S12" matches child "S12Bild". If no child matches, the entry keeps no image and
                // no sprite.
                for (int j = 0; j < myVBZiel.childCount; j++)
                {
                    if (myVBZiel.GetChild(j).name == BildTemp.mySchiene.name + "Bild")
                    {
                        BildTemp.mySchieneBild = myVBZiel.GetChild(j).gameObject.GetComponent<Image>();
                        // The sprite is saved before recolouring; the restore branch and
                        // BlockBilderWiederherstellen put exactly this value back.
                        BildTemp.mySprite = myVBZiel.GetChild(j).gameObject.GetComponent<Image>().sprite;
                        break;
                    }
                }
                myBildSpeicherListAct.Add(BildTemp);
            }
            foreach (BildSpeicher myBild in myBildSpeicherListAct) //ausgewählte Schienen auf orange setzen
            {
                // The orange sprite is looked up in myBilderliste by the name stored in the
                // image's GO component's myBildName.
                myBild.mySchieneBild.sprite = myBilderliste.Find(x => x.name == myBild.mySchieneBild.gameObject.GetComponent<GO>().myBildName).GetComponent<Bilderauswahl>().BildOrange;
            }
            myTextBlocknummerVorne.text = myBlockAct.iBlocknummer.ToString();
            myTextBlocknummerHinten.text = "";
            myStillstandsScript.deSelectSchiene(mySchiene.gameObject);

            myButtonSchieneAuswahl.interactable = true;
            FahrwegauswahlLoeschen();
            // This tests the block of mySchiene. When it already carries a route number above 0,
            // only "continue" is offered; without a route all three route buttons stay off.
            if (mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer > 0)
            {
                myButtonFahrwegLoeschen.interactable = false;
                myButtonFahrwegStarten.interactable = false;
                myButtonFahrwegFortsetzen.interactable = true;
                // If no route entry carries that number, the Lok toggle keeps its current value.
                FahrwegEintrag fahrwegTemp = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer);
                if (fahrwegTemp != null)
                {
                    myToggleFuerLok.isOn = fahrwegTemp.bFahrwegFuerLok;
                }
            }
            else
            {
                myButtonFahrwegStarten.interactable = false;
                myButtonFahrwegLoeschen.interactable = false;
                myButtonFahrwegFortsetzen.interactable = false;
            }
            iClickCounter = 2;
        }
        else
        {
            bToggleBlockAuswahl = false;

            // On restore, each saved entry gets its original sprite back on the first child whose
            // name matches. The Count check stops indexing past the saved list when it is shorter
            // than the block's track list.
            if (myBlockAct != null)
            { //nach der Block-Auswahl die ursprünglichen Bilder ohne Farbe wiederherstellen
                for (int i = 0; i < myBlockAct.myBlockSchienen.Count; i++)
                {
                    for (int j = 0; j < myVBZiel.childCount; j++)
                    {
                        if ((myBildSpeicherListAct.Count > i) && (myVBZiel.GetChild(j).name == myBildSpeicherListAct[i].mySchiene.name + "Bild"))
                        {
                            if (myBildSpeicherListAct[i].mySprite != null)
                            {
                                myVBZiel.GetChild(j).GetComponent<Image>().sprite = myBildSpeicherListAct[i].mySprite;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            myBildSpeicherListAct.Clear();
            myBildSpeicherListAct = null;
            myTextBlocknummerVorne.text = "";
            myTextBlocknummerHinten.text = "";

            myButtonSchieneAuswahl.interactable = false;
            FahrwegauswahlLoeschen();
            myButtonFahrwegStarten.interactable = false;
            myButtonFahrwegLoeschen.interactable = false;
            myButtonFahrwegFortsetzen.interactable = false;
            iClickCounter = 0;
        }
        // In both branches the route-select button follows the selected track's own route number,
        // not the block's.
        if (mySchiene.iFahrwegnummer > 0)
        {
            myButtonFahrwegAuswaehlen.interactable = true;
        }
        else
        {
            myButtonFahrwegAuswaehlen.interactable = false;
        }
        // With both flags false, the next press of the route-select button starts a fresh marking
        // instead of clearing one.
        bToggleSchieneAuswahl = false;
        bToggleFahrwegAuswahl = false;
    }

    void OnButtonFahrwegStartenPressed() /*das ist der Button wenn noch kein Fahrweg existiert*/
    {
        // A route may only start on a track whose block has route number 0; otherwise the start is
        // refused and the running flag is cleared.
        Block BlockAnfang = mySchiene.myBlock.GetComponent<Block>();
        // Reset first, so a refused start leaves no old start track behind.
        mySchieneAnfang = null;
        if (BlockAnfang.iFahrwegnummer != 0)
        {
            myInaktivScript.MessageBox("Schiene hat schon einen Fahrweg. Abbruch");
            bFahrwegauswahlLaeuft = false;
        }
        else
        {
            mySchieneAnfang = mySchiene;
            // The selected track becomes the start and the running flag is set; both route buttons
            // are disabled so the start can't be triggered twice.
            bFahrwegauswahlLaeuft = true;
            myButtonFahrwegStarten.interactable = false;
            myButtonFahrwegFortsetzen.interactable = false;
        }
    }

    void OnButtonFahrwegFortsetzenPressed() /*das ist der Button, der den Schienenvektor eines Fahrwegs wieder in einer Liste verfügbar macht*/
    {
        Block BlockAnfang = mySchiene.myBlock.GetComponent<Block>();
        // Reset first, so every abort path leaves no continuation start behind.
        mySchieneAnfangFortsetzen = null;

        // There are three cases: the block has no route (abort), the selected track is the block's
        // front or rear track (continue from it), or anything else (abort with a message).
        if (BlockAnfang.iFahrwegnummer == 0)
        {
            myInaktivScript.MessageBox("Schiene hat keinen Fahrweg. Abbruch");
            bFahrwegFortsetzenLaeuft = false;
            myButtonFahrwegFortsetzen.interactable = false;
        }
        else if (BlockAnfang.mySchieneVorne == mySchiene.gameObject || BlockAnfang.mySchieneHinten == mySchiene.gameObject)
        {
            mySchieneAnfangFortsetzen = mySchiene;
            bFahrwegFortsetzenLaeuft = true;
            myButtonFahrwegStarten.interactable = false;
            myButtonFahrwegFortsetzen.interactable = false;
        }
        else
        {
            myInaktivScript.MessageBox("Fahrweg fortsetzen geht nur wenn die erste oder die letzte Schiene eines Fahrwegs selektiert ist. Abbruch");
            myButtonFahrwegFortsetzen.interactable = false;
            bFahrwegFortsetzenLaeuft = false;
        }
    }

    void OnButtonFahrwegLoeschenPressed()  /*das ist der Button, der den selektierten Fahrweg löscht*/
    {
        // The route number comes from the selected track's block and is passed on unchanged, even
        // when it is 0.
        FahrwegLoeschen(mySchiene.myBlock.GetComponent<Block>().iFahrwegnummer);
    }

    void OnButtonFahrwegAuswaehlenPressed() /*Button, der einen Fahrweg orange kennzeichnet, sowie die Bilder wieder auf ihre Farbe setzt*/
    {
        // The same button toggles: the first press paints the route orange, and the next press
        // returns it to yellow through FahrwegauswahlLoeschen.
        if (!bToggleFahrwegAuswahl)
        {
            // The route is found by the selected track's own iFahrwegnummer. If none matches,
            // nothing is painted and the toggle stays in its first state.
            myFahrwegAusgewaehlt = myFahrwegListe.Find(el => el.iNummerFahrweg == mySchiene.iFahrwegnummer);
            if (myFahrwegAusgewaehlt != null)
            {
                foreach (Schiene mySchieneTemp in myFahrwegAusgewaehlt.schienenFahrweg)
                {
                    // For each route track, the children are scanned for the one whose GO
                    // component links to that track; the break ends the scan at the first match.
                    for (int j = 0; j < myVBZiel.childCount; j++)
                    {
                        GO GOTemp = myVBZiel.GetChild(j).GetComponent<GO>();
                        if ((GOTemp != null) && (GOTemp.myLinkGO == mySchieneTemp.gameObject))
                        {
                            // The route overlay is child 0 of the track image. It is activated and
                            // given the orange sprite. Images without children are skipped, but
                            // the scan for that track still ends.
                            if (myVBZiel.GetChild(j).childCount > 0)
                            {
                                myVBZiel.GetChild(j).GetChild(0).gameObject.SetActive(true);
                                Image imageAnzeige = getBildFahrweg(mySchieneTemp.gameObject).GetComponent<Image>();

                                if (imageAnzeige != null)
                                {
                                    // gerade and geradeV share the straight sprite, gebogen and
                                    // gebogenG share the curve sprite, and Weiche has its own. Any
                                    // other type keeps its sprite.
                                    switch (mySchieneTemp.typSchiene)
                                    {
                                        case schieneTyp.gerade:
                                        case schieneTyp.geradeV:
                                            imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneGeradeMenue").GetComponent<Bilderauswahl>().BildFahrwegOrange;
                                            break;
                                        case schieneTyp.gebogen:
                                        case schieneTyp.gebogenG:
                                            imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneBogenMenue").GetComponent<Bilderauswahl>().BildFahrwegOrange;
                                            break;
                                        case schieneTyp.Weiche:
                                            imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildFahrwegOrange;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                // The toggle is set only when a route was found, so the delete button becomes
                // available only together with a marked route.
                bToggleFahrwegAuswahl = true;
                myButtonFahrwegLoeschen.interactable = true;
            }
            else //kein Fahrweg vorhanden
            {
                bToggleFahrwegAuswahl = false;
                myButtonFahrwegLoeschen.interactable = false;
            }

        }
        else
        {
            // The second press repaints the route yellow and clears the marking. The delete button
            // then follows whether the selected track still has a route number.
            FahrwegauswahlLoeschen();

            if (mySchiene.iFahrwegnummer > 0)
            {
                myButtonFahrwegLoeschen.interactable = true;
            }
            else
            {
                myButtonFahrwegLoeschen.interactable = false;
            }
            bToggleFahrwegAuswahl = false;
        }
        bToggleSchieneAuswahl = false;
        // A block selection still active is undone here, so its orange tracks and the route
        // marking don't show at the same time.
        if (bToggleBlockAuswahl)
        {
            BlockBilderWiederherstellen();
        }
        bToggleBlockAuswahl = false;
    }

    void FahrwegauswahlLoeschen()
    {
        // This is the inverse of the marking in OnButtonFahrwegAuswaehlenPressed: the same search
        // and type switch, but with yellow sprites, and the overlay stays active.
        if (myFahrwegAusgewaehlt != null)
        {
            foreach (Schiene mySchieneTemp in myFahrwegAusgewaehlt.schienenFahrweg)
            {
                for (int j = 0; j < myVBZiel.childCount; j++)
                {
                    GO GOTemp = myVBZiel.GetChild(j).GetComponent<GO>();
                    if ((GOTemp != null) && (GOTemp.myLinkGO == mySchieneTemp.gameObject))
                    {
                        if (myVBZiel.GetChild(j).childCount > 0)
                        {
                            myVBZiel.GetChild(j).GetChild(0).gameObject.SetActive(true);
                            Image imageAnzeige = getBildFahrweg(mySchieneTemp.gameObject).GetComponent<Image>();

                            if (imageAnzeige != null)
                            {
                                switch (mySchieneTemp.typSchiene)
                                {
                                    case schieneTyp.gerade:
                                    case schieneTyp.geradeV:
                                        imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneGeradeMenue").GetComponent<Bilderauswahl>().BildFahrwegGelb;
                                        break;
                                    case schieneTyp.gebogen:
                                    case schieneTyp.gebogenG:
                                        imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneBogenMenue").GetComponent<Bilderauswahl>().BildFahrwegGelb;
                                        break;
                                    case schieneTyp.Weiche:
                                        imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildFahrwegGelb;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            // Clearing the field makes further calls do nothing until a route is marked again, so
            // handlers can call this freely before any selection.
            myFahrwegAusgewaehlt = null;
        }
    }

    /// <summary>
    /// Puts back the original sprites saved for the block selection and drops the saved list.
    /// </summary>
    private void BlockBilderWiederherstellen()
    {
        // It returns at once when no block selection has saved sprites.
        if (myBildSpeicherListAct == null)
        {
            return;
        }
        foreach (BildSpeicher myBild in myBildSpeicherListAct)
        {
            // Entries whose image was never found, or whose sprite was empty, are skipped.
            if ((myBild.mySchieneBild != null) && (myBild.mySprite != null))
            {
                myBild.mySchieneBild.sprite = myBild.mySprite;
            }
        }
        // Dropping the list makes a second call do nothing.
        myBildSpeicherListAct = null;
    }

    void OnValueToggleRueckwaertsChanged(bool isOn)
    {
            if (myFahrwegAct != null)
            {
                // Only switches (tracks with a Weiche component) of the active route myFahrwegAct
                // are repainted. isOn asks each switch for its backward target, and off asks for
                // its forward target.
                for (int i = 0; i < myFahrwegAct.schienenFahrweg.Count; i++)
                {
                    Schiene FahrwegSchiene = myFahrwegAct.schienenFahrweg[i];
                    Weiche WeicheTemp = FahrwegSchiene.GetComponent<Weiche>();
                    if (WeicheTemp != null)
                    {
                        //toggle= true --> mache einen FahrwegRueckwaerts()!
                        //toggle= false --> mache einen FahrwegVorwaerts()!
                        statusWeiche statusSollnachste = statusWeiche.none;
                        statusWeiche statusSollAlt = statusWeiche.none;

                        if (isOn)
                        {
                            statusSollnachste = WeicheTemp.getFahrwegWeicheRueckwaerts();
                        }
                        else
                        {
                            statusSollnachste = WeicheTemp.getFahrwegWeicheVorwaerts();
                        }
                        statusSollAlt = WeicheTemp.getStatusAlt();

                        // An alternierend switch flips against its stored last position. If it was
                        // quer, straight is shown and gerade stored; otherwise the curve is shown
                        // and quer stored. So toggling twice gives quer → gerade → quer.
                        if (statusSollnachste == statusWeiche.alternierend)
                        {
                            Image imageAnzeige = getBild(FahrwegSchiene.gameObject).GetComponent<Image>();

                            if (statusSollAlt == statusWeiche.quer)
                            {
                                imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildGeradeGruen;
                                WeicheTemp.setStatusAlt(statusWeiche.gerade);
                            }
                            else
                            {
                                imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildBogenGruen;
                                WeicheTemp.setStatusAlt(statusWeiche.quer);
                            }
                        }
                        else if (statusSollnachste != statusWeiche.none)
                        {
                            Image imageAnzeige = getBild(FahrwegSchiene.gameObject).GetComponent<Image>();

                            if (statusSollnachste == statusWeiche.gerade)
                            {
                                imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildGeradeGruen;
                            }
                            else
                            {
                                imageAnzeige.sprite = myBilderspeicherG.transform.Find("SchieneWeicheMenue").GetComponent<Bilderauswahl>().BildBogenGruen;
                            }
                        }
                    }
                }
            }
    }

    /*ebenenanzeige*/
    void OnButtonPlusPressed()
    {
        // The layer stays within iMinEbene..iMaxEbene. E.g. with min 0 and max 3, pressing at 2
        // goes to 3, disables plus and enables minus. Showing a single layer also ends the "all
        // layers" mode.
        if (iAktuelleEbene < iMaxEbene)
        {
            iAktuelleEbene++;
            ebeneAuswaehlen(iAktuelleEbene);

            if (iAktuelleEbene == iMaxEbene)
            {
                myButtonPlus.interactable = false;
            }
            if (iAktuelleEbene > iMinEbene)
            {
                myButtonMinus.interactable = true;
            }
            myTextAktuelleEbene.text = iAktuelleEbene.ToString();
            myButtonAllesAufblendenText.text = "alles aufblenden";
            bToggleAllesAufblenden = false;
        }
    }

    void OnButtonMinusPressed()
    {
        // This mirrors the plus button. Reaching iMinEbene disables minus, and any layer below
        // iMaxEbene enables plus again.
        if (iAktuelleEbene > iMinEbene)
        {
            iAktuelleEbene--;
            ebeneAuswaehlen(iAktuelleEbene);

            if (iAktuelleEbene == iMinEbene)
            {
                myButtonMinus.interactable = false;
            }
            if (iAktuelleEbene < iMaxEbene)
            {
                myButtonPlus.interactable = true;
            }
            myTextAktuelleEbene.text = iAktuelleEbene.ToString();
            myButtonAllesAufblendenText.text = "alles aufblenden";
            bToggleAllesAufblenden = false;
        }
    }

    void OnButtonAllesAufblendenPressed()
    {
        // This toggles between showing every layer and only iAktuelleEbene. The label names the
        // mode the next press will switch to.
        if (!bToggleAllesAufblenden)
        {
            ebeneAuswaehlenAlle();
            myButtonAllesAufblendenText.text = "einzelne Ebene";
            bToggleAllesAufblenden = true;
        }
        else
        {
            ebeneAuswaehlen(iAktuelleEbene);
            myButtonAllesAufblendenText.text = "alles aufblenden";
            bToggleAllesAufblenden = false;
        }
    }

    void OnValueSliderSkalierungChanged(float value)
    {
        // The view is scaled evenly on all three axes; a slider value of 1 keeps the original
        // size.
        myVBZiel.localScale = Vector3.one * value;
    }

    void OnButtonGrossKleinPressed()
    {
        // The arrow text shows the direction of the next press: "<" while the large group is open,
        // ">" while it is closed.
        if (!bToggleGrossKlein)
        {
            myGruppeGross.SetActive(true);
            bToggleGrossKlein = true;
            myButtonGrossKleinText.text = "<";
        }
        else
        {
            myGruppeGross.SetActive(false);
            bToggleGrossKlein = false;
            myButtonGrossKleinText.text = ">";
        }
    }

    /// <summary>
    /// Unlike the toggle button, this always leaves the menu collapsed, whatever its previous
    /// state.
    /// </summary>
    public void MenueKlein()
    {
            myGruppeGross.SetActive(false);
            bToggleGrossKlein = false;
            myButtonGrossKleinText.text = ">";
    }

    IEnumerator setPos()
    {
        // Nothing happens when the button is missing. Otherwise the move waits until the end of
        // the frame, so the button's layout position is settled, then places the panel 250 right
        // of and 135 below the button.
        if (myButtonSchienensystemG != null)
        {
            yield return new WaitForEndOfFrame();
            myMenueSchienensystem.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonSchienensystemG.GetComponent<RectTransform>().position + Vector3.right * 250 - Vector3.up * 135;
        }
    }

    public IEnumerator setPos2()
    {
        if (mySchienenLegenButton != null)
        {
            yield return new WaitForEndOfFrame();
            // The menu is looked up by child name when the field is not assigned yet, so this
            // coroutine can run before any other code sets it.
            if (myMenueSchienensystem == null)
            {
                myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
            }
            // The offset here is 310 right and 137 down, measured from the track-laying button.
            myMenueSchienensystem.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = mySchienenLegenButton.GetComponent<RectTransform>().position + Vector3.right * 310 - Vector3.up * 137;
        }
    }

    public IEnumerator setPos3()
    {
        if (mySzenarioMenue != null)
        {
            yield return new WaitForEndOfFrame();
            if (myMenueSchienensystem == null)
            {
                myMenueSchienensystem = transform.Find("MenueSchienensystem").gameObject;
            }
            // The panel is placed 117 right of and 274 above the scenario menu, unlike the other
            // two coroutines, which place it below their button.
            myMenueSchienensystem.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = mySzenarioMenue.GetComponent<RectTransform>().position + Vector3.right * 117 + Vector3.up * 274;
        }
    }
}
