/*
 * Builds and tears down the on-screen menu of a Bauplatte. BauplattenmenueEinhaengen activates the
 * MenueBauplatte panel and finds each Button, Toggle, InputField and Text under the
 * VerschiebbarerBereichBPL path. It stores them in fields and registers one handler per control.
 * It then fills the display from the object's localScale, mRaster and Y rotation, and decides
 * which move, dock and plus buttons are clickable from the four bLink flags and isInHaus.
 * BauplattenmenueLoeschen undoes this: it strips the runtime listeners, nulls the button fields,
 * deactivates the panel and lowers bCallback, so the two calls belong together as a pair.
 */
using UnityEngine;
using UnityEngine.UI;


namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {

        // Das bPlatte-Menü wird in das MenueBauplatte-Panel Prefab eingehängt
        private void BauplattenmenueEinhaengen()
        {
            // The panel is activated by name first and only then fetched with GetObject, so every
            // Find below runs on the hooked-in MenueBauplatte object; all later paths are relative
            // to its transform.
            myInactiveScript.activate("MenueBauplatte");  // Menü einhängen
            // myMenueBauplatte is the root for every lookup in this method;
            // BauplattenmenueLoeschen sets it back to null.
            myMenueBauplatte = myInactiveScript.GetObject("MenueBauplatte");

            #region Settings Hintergrundmenü

            // -- Hochmodus

            GameObject gObject_myButtonHochAndocken = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHoch/ButtonHochAndocken").gameObject;  // Button Hochandocken
            // Each control is wired the same way: Transform.Find walks the slash-separated child
            // path, GetComponent takes the Button and AddListener registers the matching handler.
            // If a path no longer matches the panel hierarchy, Find returns null and the
            // .gameObject access throws, leaving the controls found before it wired and the rest
            // unset.
            myButtonHochAndocken = gObject_myButtonHochAndocken.GetComponent<Button>();                               // Path zu myButtonHochAndocken im Objekt MenueBauplatte
            myButtonHochAndocken.onClick.AddListener(OnButtonHochAndockenPressed);

            GameObject gObject_myButtonHochVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHoch/ButtonHochVerschieben").gameObject;  // Button Hochverschieben
            myButtonHochVerschieben = gObject_myButtonHochVerschieben.GetComponent<Button>();                               // Path zu myButtonHochVerschieben im Objekt MenueBauplatte
            myButtonHochVerschieben.onClick.AddListener(OnButtonHochVerschiebenPressed);

            // Every side group ends with its own KameraDrehen button, each with its own handler
            // rather than a shared one with a direction argument.
            GameObject gObject_myButtonHochKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHoch/ButtonHochKameraDrehen").gameObject;  // Button HochKameraDrehen
            myButtonHochKameraDrehen = gObject_myButtonHochKameraDrehen.GetComponent<Button>();                               // Path zu myButtonHochKameraDrehen im Objekt MenueBauplatte
            myButtonHochKameraDrehen.onClick.AddListener(OnButtonHochKameraDrehenPressed);

            // -- Runtermodus

            GameObject gObject_myButtonRunterAndocken = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRunter/ButtonRunterAndocken").gameObject;  // Button Runterandocken
            // The Runter group mirrors the Hoch group with the same three buttons (Andocken,
            // Verschieben, KameraDrehen); neither group has plus or minus buttons, and neither is
            // touched by the interactable rules further down.
            myButtonRunterAndocken = gObject_myButtonRunterAndocken.GetComponent<Button>();                               // Path zu myButtonRunterAndocken im Objekt MenueBauplatte
            myButtonRunterAndocken.onClick.AddListener(OnButtonRunterAndockenPressed);

            GameObject gObject_myButtonRunterVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRunter/ButtonRunterVerschieben").gameObject;  // Button Runterverschieben
            myButtonRunterVerschieben = gObject_myButtonRunterVerschieben.GetComponent<Button>();                               // Path zu myButtonRunterVerschieben im Objekt MenueBauplatte
            myButtonRunterVerschieben.onClick.AddListener(OnButtonRunterVerschiebenPressed);

            GameObject gObject_myButtonRunterKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRunter/ButtonRunterKameraDrehen").gameObject;  // Button RunterKameraDrehen
            myButtonRunterKameraDrehen = gObject_myButtonRunterKameraDrehen.GetComponent<Button>();                               // Path zu myButtonRunterKameraDrehen im Objekt MenueBauplatte
            myButtonRunterKameraDrehen.onClick.AddListener(OnButtonRunterKameraDrehenPressed);

            // -- Linksmodus

            GameObject gObject_myButtonLinksMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeLinks/ButtonLinks-").gameObject;  // Button Linksminus
            // The Links, Rechts, Vorne and Hinten groups each have five buttons: minus, plus,
            // Andocken, Verschieben and KameraDrehen. Their plus, dock and move buttons may be
            // switched off by the bLink rules below, while minus is only ever switched on there.
            myButtonLinksMinus = gObject_myButtonLinksMinus.GetComponent<Button>();                               // Path zu myButtonLinksMinus im Objekt MenueBauplatte
            myButtonLinksMinus.onClick.AddListener(OnButtonLinksMinusPressed);

            // The child names end in a literal "-" or "+", as in "ButtonLinks+", so renaming these
            // children in the panel means changing these path strings as well.
            GameObject gObject_myButtonLinksPlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeLinks/ButtonLinks+").gameObject;  // Button LinksPlus
            myButtonLinksPlus = gObject_myButtonLinksPlus.GetComponent<Button>();                               // Path zu myButtonLinksPlus im Objekt MenueBauplatte
            myButtonLinksPlus.onClick.AddListener(OnButtonLinksPlusPressed);

            GameObject gObject_myButtonLinksDock = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeLinks/ButtonLinksAndocken").gameObject;  // Button Linksdock
            myButtonLinksDock = gObject_myButtonLinksDock.GetComponent<Button>();                               // Path zu myButtonLinksDock im Objekt MenueBauplatte
            myButtonLinksDock.onClick.AddListener(OnButtonLinksDockPressed);

            GameObject gObject_myButtonLinksVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeLinks/ButtonLinksVerschieben").gameObject;
            myButtonLinksVerschieben = gObject_myButtonLinksVerschieben.GetComponent<Button>();                               // Path zu myButtonLinksVerschieben im Objekt MenueBauplatte
            myButtonLinksVerschieben.onClick.AddListener(OnButtonLinksVerschiebenPressed);

            GameObject gObject_myButtonLinksKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeLinks/ButtonLinksKameraDrehen").gameObject;
            myButtonLinksKameraDrehen = gObject_myButtonLinksKameraDrehen.GetComponent<Button>();                               // Path zu myButtonLinksKameraDrehen im Objekt MenueBauplatte
            myButtonLinksKameraDrehen.onClick.AddListener(OnButtonLinksKameraDrehenPressed);


            // -- Rechtsmodus

            GameObject gObject_myButtonRechtsMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRechts/ButtonRechts-").gameObject;  // Button Rechtsminus
            myButtonRechtsMinus = gObject_myButtonRechtsMinus.GetComponent<Button>();                               // Path zu myButtonRechtsMinus im Objekt MenueBauplatte
            myButtonRechtsMinus.onClick.AddListener(OnButtonRechtsMinusPressed);

            GameObject gObject_myButtonRechtsPlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRechts/ButtonRechts+").gameObject;  // Button RechtsPlus
            myButtonRechtsPlus = gObject_myButtonRechtsPlus.GetComponent<Button>();                               // Path zu myButtonRechtsPlus im Objekt MenueBauplatte
            myButtonRechtsPlus.onClick.AddListener(OnButtonRechtsPlusPressed);

            GameObject gObject_myButtonRechtsDock = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRechts/ButtonRechtsAndocken").gameObject;  // Button Rechtsdock
            myButtonRechtsDock = gObject_myButtonRechtsDock.GetComponent<Button>();                               // Path zu myButtonRechtsDock im Objekt MenueBauplatte
            myButtonRechtsDock.onClick.AddListener(OnButtonRechtsDockPressed);

            GameObject gObject_myButtonRechtsVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRechts/ButtonRechtsVerschieben").gameObject;
            myButtonRechtsVerschieben = gObject_myButtonRechtsVerschieben.GetComponent<Button>();                               // Path zu myButtonRechtsVerschieben im Objekt MenueBauplatte
            myButtonRechtsVerschieben.onClick.AddListener(OnButtonRechtsVerschiebenPressed);

            GameObject gObject_myButtonRechtsKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeRechts/ButtonRechtsKameraDrehen").gameObject;
            myButtonRechtsKameraDrehen = gObject_myButtonRechtsKameraDrehen.GetComponent<Button>();                               // Path zu myButtonRechtsKameraDrehen im Objekt MenueBauplatte
            myButtonRechtsKameraDrehen.onClick.AddListener(OnButtonRechtsKameraDrehenPressed);

            // -- VorneModus

            GameObject gObject_myButtonVorneMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeVorne/ButtonVorne-").gameObject;  // Button Vorneminus
            // In the rules below, Vorne is tied to bLinkNorden and Hinten to bLinkSueden, while
            // Rechts pairs with bLinkOsten and Links with bLinkWesten.
            myButtonVorneMinus = gObject_myButtonVorneMinus.GetComponent<Button>();                               // Path zu myButtonVorneMinus im Objekt MenueBauplatte
            myButtonVorneMinus.onClick.AddListener(OnButtonVorneMinusPressed);

            GameObject gObject_myButtonVornePlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeVorne/ButtonVorne+").gameObject;  // Button VornePlus
            myButtonVornePlus = gObject_myButtonVornePlus.GetComponent<Button>();                               // Path zu myButtonVornePlus im Objekt MenueBauplatte
            myButtonVornePlus.onClick.AddListener(OnButtonVornePlusPressed);

            GameObject gObject_myButtonVorneDock = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeVorne/ButtonVorneAndocken").gameObject;  // Button Vornedock
            myButtonVorneDock = gObject_myButtonVorneDock.GetComponent<Button>();                               // Path zu myButtonVorneDock im Objekt MenueBauplatte
            myButtonVorneDock.onClick.AddListener(OnButtonVorneDockPressed);

            GameObject gObject_myButtonVorneVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeVorne/ButtonVorneVerschieben").gameObject;
            myButtonVorneVerschieben = gObject_myButtonVorneVerschieben.GetComponent<Button>();                               // Path zu myButtonVorneVerschieben im Objekt MenueBauplatte
            myButtonVorneVerschieben.onClick.AddListener(OnButtonVorneVerschiebenPressed);

            GameObject gObject_myButtonVorneKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeVorne/ButtonVorneKameraDrehen").gameObject;
            myButtonVorneKameraDrehen = gObject_myButtonVorneKameraDrehen.GetComponent<Button>();                               // Path zu myButtonVorneKameraDrehen im Objekt MenueBauplatte
            myButtonVorneKameraDrehen.onClick.AddListener(OnButtonVorneKameraDrehenPressed);
            // -- HintenModus

            GameObject gObject_myButtonHintenMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHinten/ButtonHinten-").gameObject;  // Button Hintenminus
            // The Hinten group is the last of the four side groups and is wired exactly like
            // Vorne, only under GruppeHinten.
            myButtonHintenMinus = gObject_myButtonHintenMinus.GetComponent<Button>();                               // Path zu myButtonHintenMinus im Objekt MenueBauplatte
            myButtonHintenMinus.onClick.AddListener(OnButtonHintenMinusPressed);

            GameObject gObject_myButtonHintenPlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHinten/ButtonHinten+").gameObject;  // Button HintenPlus
            myButtonHintenPlus = gObject_myButtonHintenPlus.GetComponent<Button>();                               // Path zu myButtonHintenPlus im Objekt MenueBauplatte
            myButtonHintenPlus.onClick.AddListener(OnButtonHintenPlusPressed);

            GameObject gObject_myButtonHintenDock = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHinten/ButtonHintenAndocken").gameObject;  // Button Hintendock
            myButtonHintenDock = gObject_myButtonHintenDock.GetComponent<Button>();                               // Path zu myButtonHintenDock im Objekt MenueBauplatte
            myButtonHintenDock.onClick.AddListener(OnButtonHintenDockPressed);

            GameObject gObject_myButtonHintenVerschieben = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHinten/ButtonHintenVerschieben").gameObject;
            myButtonHintenVerschieben = gObject_myButtonHintenVerschieben.GetComponent<Button>();                               // Path zu myButtonHintenVerschieben im Objekt MenueBauplatte
            myButtonHintenVerschieben.onClick.AddListener(OnButtonHintenVerschiebenPressed);

            GameObject gObject_myButtonHintenKameraDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeHinten/ButtonHintenKameraDrehen").gameObject;
            myButtonHintenKameraDrehen = gObject_myButtonHintenKameraDrehen.GetComponent<Button>();                               // Path zu myButtonHintenKameraDrehen im Objekt MenueBauplatte
            myButtonHintenKameraDrehen.onClick.AddListener(OnButtonHintenKameraDrehenPressed);

            // -- Bereich unten

            GameObject gObject_myButtonFertig = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonFertig").gameObject;
            // The bottom controls sit directly under VerschiebbarerBereichBPL rather than in a
            // Gruppe child, so their paths have only two segments.
            myButtonFertig = gObject_myButtonFertig.GetComponent<Button>();                               // Path zu myButtonFertig im Objekt MenueBauplatte
            myButtonFertig.onClick.AddListener(OnButtonFertigPressed);

            GameObject gObject_myButtonAllesLoeschen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonAllesLoeschen").gameObject;
            myButtonAllesLoeschen = gObject_myButtonAllesLoeschen.GetComponent<Button>();                               // Path zu myButtonAllesLoeschen im Objekt MenueBauplatte
            myButtonAllesLoeschen.onClick.AddListener(OnButtonAllesLoeschenPressed);

            // Drehen90, Plus, Minus and Mehr follow the same Find, GetComponent and AddListener
            // pattern as the side buttons.
            GameObject gObject_myButtonDrehen90 = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonDrehen90").gameObject;
            myButtonDrehen90 = gObject_myButtonDrehen90.GetComponent<Button>();                               // Path zu myButtonDrehen90 im Objekt MenueBauplatte
            myButtonDrehen90.onClick.AddListener(OnButtonDrehen90Pressed);

            GameObject gObject_myButtonPlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonPlus").gameObject;
            myButtonPlus = gObject_myButtonPlus.GetComponent<Button>();                               // Path zu myButtonPlus im Objekt MenueBauplatte
            myButtonPlus.onClick.AddListener(OnButtonPlusPressed);
            GameObject gObject_myButtonMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonMinus").gameObject;
            myButtonMinus = gObject_myButtonMinus.GetComponent<Button>();                               // Path zu myButtonMinus im Objekt MenueBauplatte
            myButtonMinus.onClick.AddListener(OnButtonMinusPressed);

            GameObject gObject_myButtonMehr = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/ButtonMehr").gameObject;
            myButtonMehr = gObject_myButtonMehr.GetComponent<Button>();                               // Path zu myButtonMehr im Objekt MenueBauplatte
            myButtonMehr.onClick.AddListener(OnButtonMehrPressed);
            // myButtonMehr is forced clickable here whatever state the panel had; myButtonMult
            // gets the same treatment further down.
            myButtonMehr.interactable = true;

            GameObject gObject_myToggleGrav = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GravitationEin").gameObject;
            myToggleGrav = gObject_myToggleGrav.GetComponent<Toggle>();                               // Path zu myToggleGrav im Objekt MenueBauplatte
            // isOn is set before the listener is added, so copying bGrav into the toggle does not
            // fire OnToggleGravChanged. Swapping these two lines would call the handler during
            // setup whenever bGrav differs from the toggle's current state.
            myToggleGrav.isOn = bGrav;
            // The anonymous delegate drops the bool that onValueChanged passes, so the handler
            // gets no argument; the new value is only available from myToggleGrav.isOn.
            myToggleGrav.onValueChanged.AddListener(delegate { OnToggleGravChanged(); });



            // --- Anzeigen:

            GameObject gObject_myBreite = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeAnzeige/Breite").gameObject;
            // Breite, Laenge, Dicke and Raster are only InputField references with no listener
            // attached here, so nothing registered in this method reacts to text typed into them.
            myBreite = gObject_myBreite.GetComponent<InputField>();                               // Path zu myBreite im Objekt MenueBauplatte

            GameObject gObject_myLaenge = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeAnzeige/Laenge").gameObject;
            myLaenge = gObject_myLaenge.GetComponent<InputField>();                               // Path zu myLaenge im Objekt MenueBauplatte

            GameObject gObject_myDicke = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeAnzeige/Dicke").gameObject;
            myDicke = gObject_myDicke.GetComponent<InputField>();                               // Path zu myDicke im Objekt MenueBauplatte

            GameObject gObject_myRasterWert = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeAnzeige/Raster").gameObject;
            myRasterWert = gObject_myRasterWert.GetComponent<InputField>();                               // Path zu myRasterWert im Objekt MenueBauplatte
            myRasterWert.text = mRaster.ToString();                                                       // Anzeige Rasterwert in Metern

            // The fields are filled from localScale: Dicke takes y, Laenge x and Breite z. For
            // example, a plate scaled (2, 0.1, 3) shows Laenge 2, Dicke 0.1 and Breite 3.
            // float.ToString uses the current culture, so under a German locale 0.1 is shown as
            // 0,1.
            myDicke.text = gameObject.transform.localScale.y.ToString();              // scale.y in die Anzeige des Menüs schreiben
            myLaenge.text = gameObject.transform.localScale.x.ToString();             // scale.x in die Anzeige des Menüs schreiben
            myBreite.text = gameObject.transform.localScale.z.ToString();             // scale.z in die Anzeige des Menüs schreiben


            // The multiplier button sits one level deeper, inside
            // GruppeAnzeige/MultiplikationsFaktor; its GameObject is kept in myMultiplikator and
            // its Button in myButtonMult.
            myMultiplikator = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeAnzeige/MultiplikationsFaktor/ButtonMult").gameObject;
            myButtonMult = myMultiplikator.GetComponent<Button>();                              // Path zu myButtonMult im Objekt MenueBauplatte
            myButtonMult.onClick.AddListener(OnButtonMultPressed);
            // The label is the child named "Text" of the button, found relative to the button's
            // transform rather than the panel, and is kept in myMultiplikatorText.
            myMultiplikatorText = myButtonMult.transform.Find("Text").GetComponent<Text>();
            myButtonMult.interactable = true;

            #endregion

            // bCallback is raised here, after the buttons above are wired but before the
            // interactable rules run and before the Winkel buttons are found;
            // BauplattenmenueLoeschen lowers it again as its last step.
            bCallback = true;  // alles mit Buttons eingerichtet

        #region Einstellungen der Buttons

            // -- nachfolgender Abschnitt schaltet nach Setzen des Objektzustandes die Buttons ein/aus
            // Hochmodus:
            if (bLinkNorden)
            {
                // When the north side is linked, the Vorne dock and plus buttons are switched off,
                // and so is the move button unless isInHaus is true. VorneMinus is left unchanged
                // in this branch, and the null test on the move button is the only check before
                // the group's buttons are used.
                if (myButtonVorneVerschieben != null)
                {
                    if (! isInHaus) {myButtonVorneVerschieben.interactable = false;  }
                    myButtonVorneDock.interactable = false;
                    myButtonVornePlus.interactable = false;    // keine Verkürzung Nord möglich (Nord bleibt fest)
                }
            }
            else
            {
                // If north is free, the Vorne and Hinten move buttons are both turned on only when
                // south is free as well and isInHaus is false. Vorne minus and plus are turned on
                // in either case, but the Vorne dock button is not re-enabled here.
                if (myButtonVorneVerschieben != null)
                {
                    if (! bLinkSueden)
                    {
                        if (!isInHaus) { myButtonVorneVerschieben.interactable = true; }
                        if (!isInHaus) { myButtonHintenVerschieben.interactable = true; }
                    }
                    myButtonVorneMinus.interactable = true;
                    myButtonVornePlus.interactable = true;
                }
            }

            // The south rules mirror the north ones for the Hinten buttons, except that the Hinten
            // move button is switched off whether or not isInHaus is set.
            if (bLinkSueden)
            {
                if (myButtonHintenVerschieben != null)
                {
                    myButtonHintenVerschieben.interactable = false;
                    myButtonHintenDock.interactable = false;
                    myButtonHintenPlus.interactable = false;    // keine Verkürzung Hinten möglich (Hinten bleibt fest)
                }
            }
            else
            {
                if (myButtonHintenVerschieben != null)
                {
                    // With neither end linked and isInHaus false, both this branch and the north
                    // one enable the Vorne and Hinten move buttons, so the order of the two blocks
                    // does not matter. Example: bLinkNorden true, bLinkSueden false, isInHaus
                    // false turns Vorne move, dock and plus off and Hinten minus and plus on, and
                    // leaves Hinten move, Hinten dock and Vorne minus as they were.
                    if (!bLinkNorden)
                    {
                        if (!isInHaus) { myButtonHintenVerschieben.interactable = true; }
                        if (!isInHaus) { myButtonVorneVerschieben.interactable = true; }
                    }
                    myButtonHintenMinus.interactable = true;
                    myButtonHintenPlus.interactable = true;
                }

            }
            // Osten Rechtsmodus:

            if (bLinkOsten)
            {
                // East and west follow the same pattern for Rechts and Links: a linked side loses
                // its move, dock and plus buttons, and both move buttons come back only when
                // neither side is linked and isInHaus is false.
                if (myButtonRechtsVerschieben != null)
                {
                    if (!isInHaus) { myButtonRechtsVerschieben.interactable = false; }
                    myButtonRechtsDock.interactable = false;
                    myButtonRechtsPlus.interactable = false;    // keine Verkürzung Osten möglich (im Raster)
                }
            }
            else
            {
                if (myButtonRechtsVerschieben != null)
                {
                    if (!bLinkWesten)
                    {
                        if (!isInHaus) { myButtonRechtsVerschieben.interactable = true; }
                        if (!isInHaus) { myButtonLinksVerschieben.interactable = true; }
                    }
                    myButtonRechtsMinus.interactable = true;
                    myButtonRechtsPlus.interactable = true;
                }
            }

            // Westen Linksmodus:

            if (bLinkWesten)
            {
                // As with Hinten, the Links move button is switched off here without looking at
                // isInHaus, unlike the Rechts move button above.
                if (myButtonLinksVerschieben != null)
                {
                    myButtonLinksVerschieben.interactable = false;
                    myButtonLinksDock.interactable = false;
                    myButtonLinksPlus.interactable = false;    // keine Verkürzung Westen möglich (im Raster)
                }
            }
            else
            {
                if (myButtonLinksVerschieben != null)
                {
                    if (!bLinkOsten)
                    {
                        if (!isInHaus) { myButtonLinksVerschieben.interactable = true; }
                        if (!isInHaus) { myButtonRechtsVerschieben.interactable = true; }
                    }
                    myButtonLinksMinus.interactable = true;
                    myButtonLinksPlus.interactable = true;
                }
            }

        #endregion
            // Hier neue Referenzen für die Menüelemente setzen

            GameObject gObject_myButtonWinkelPlus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/ButtonWinkel+").gameObject;
            // The Winkel buttons are found after the interactable rules, under
            // GruppeDrehen/VBGruppeDrehen; BauplattenmenueLoeschen guards them with their own null
            // check.
            myButtonWinkelPlus = gObject_myButtonWinkelPlus.GetComponent<Button>();
            myButtonWinkelPlus.onClick.AddListener(OnButtonWinkelPlusPressed);


            GameObject gObject_myButtonWinkelMinus = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/ButtonWinkel-").gameObject;
            myButtonWinkelMinus = gObject_myButtonWinkelMinus.GetComponent<Button>();
            myButtonWinkelMinus.onClick.AddListener(OnButtonWinkelMinusPressed);


            // WertWinkel is a plain Text inside the RasterPanel of the rotate group and only
            // displays winkelWert; it has no listener.
            GameObject gObject_myTextWertWinkel = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeDrehen/VBGruppeDrehen/RasterPanel/WertWinkel").gameObject;
            myTextWertWinkel = gObject_myTextWertWinkel.GetComponent<Text>();
            // Reads the world rotation, not localRotation. The Y Euler angle is lowered by 0.01
            // before rounding up, so float noise just above a whole degree does not push it to the
            // next one: 90.00002 becomes 89.99002 and rounds to 90, where CeilToInt alone would
            // give 91. eulerAngles.y lies in 0 to 360, so 0 gives -0.01 and rounds to 0, and
            // 359.999 gives 360.
            winkelWert = Mathf.CeilToInt(transform.rotation.eulerAngles.y - 0.01f); // Drehwinkel in Grad
            myTextWertWinkel.text = winkelWert.ToString();


            // GruppeDrehen holds the Winkel buttons and the angle text. It is hidden at the end of
            // setup while bToggleMehr is set to false, so each run of this method leaves those
            // extra controls collapsed.
            GameObject gObject_myGruppeDrehen = myMenueBauplatte.transform.Find("VerschiebbarerBereichBPL/GruppeDrehen").gameObject;
            myGruppeDrehen = gObject_myGruppeDrehen;                                // gObject holen
            bToggleMehr = false;                                             // Weitere Schalter/Anzeigen sind aus
            myGruppeDrehen.SetActive(false);                                 // und u.a. bWinkel-Schalter werden versteckt

        }

        /// <summary>
        /// Reverses BauplattenmenueEinhaengen: removes the runtime listeners of each wired control,
        /// nulls its field, then deactivates the panel and lowers bCallback.
        /// </summary>
        private void BauplattenmenueLoeschen()
        {
            // myButtonHochAndocken is the first button Einhaengen assigns, so a null here is taken
            // to mean the menu was never set up. In that case only myMenueBauplatte is cleared,
            // and neither deActivate nor the bCallback reset runs.
            if (myButtonHochAndocken == null)
            {
                myMenueBauplatte = null;
                return;
            }

            // RemoveAllListeners removes only listeners added with AddListener at runtime, not
            // persistent ones set in the Inspector, so handlers configured on the panel itself
            // stay attached.
            myButtonHochAndocken.onClick.RemoveAllListeners();
            myButtonHochAndocken = null;

            myButtonHochVerschieben.onClick.RemoveAllListeners();
            myButtonHochVerschieben = null;

            myButtonHochKameraDrehen.onClick.RemoveAllListeners();
            myButtonHochKameraDrehen = null;

            myButtonRunterAndocken.onClick.RemoveAllListeners();
            myButtonRunterAndocken = null;

            myButtonRunterVerschieben.onClick.RemoveAllListeners();
            myButtonRunterVerschieben = null;

            myButtonRunterKameraDrehen.onClick.RemoveAllListeners();
            myButtonRunterKameraDrehen = null;

            myButtonLinksMinus.onClick.RemoveAllListeners();
            myButtonLinksMinus = null;

            myButtonLinksPlus.onClick.RemoveAllListeners();
            myButtonLinksPlus = null;

            myButtonLinksDock.onClick.RemoveAllListeners();
            myButtonLinksDock = null;

            myButtonLinksVerschieben.onClick.RemoveAllListeners();
            myButtonLinksVerschieben = null;

            myButtonLinksKameraDrehen.onClick.RemoveAllListeners();
            myButtonLinksKameraDrehen = null;

            myButtonRechtsMinus.onClick.RemoveAllListeners();
            myButtonRechtsMinus = null;

            myButtonRechtsPlus.onClick.RemoveAllListeners();
            myButtonRechtsPlus = null;

            myButtonRechtsDock.onClick.RemoveAllListeners();
            myButtonRechtsDock = null;

            myButtonRechtsVerschieben.onClick.RemoveAllListeners();
            myButtonRechtsVerschieben = null;

            myButtonRechtsKameraDrehen.onClick.RemoveAllListeners();
            myButtonRechtsKameraDrehen = null;


            // The Vorne and Hinten groups are released in the same order as they were wired, five
            // buttons each.
            myButtonVorneMinus.onClick.RemoveAllListeners();
            myButtonVorneMinus = null;

            myButtonVornePlus.onClick.RemoveAllListeners();
            myButtonVornePlus = null;

            myButtonVorneDock.onClick.RemoveAllListeners();
            myButtonVorneDock = null;

            myButtonVorneVerschieben.onClick.RemoveAllListeners();
            myButtonVorneVerschieben = null;

            myButtonVorneKameraDrehen.onClick.RemoveAllListeners();
            myButtonVorneKameraDrehen = null;


            myButtonHintenMinus.onClick.RemoveAllListeners();
            myButtonHintenMinus = null;

            myButtonHintenPlus.onClick.RemoveAllListeners();
            myButtonHintenPlus = null;

            myButtonHintenDock.onClick.RemoveAllListeners();
            myButtonHintenDock = null;

            myButtonHintenVerschieben.onClick.RemoveAllListeners();
            myButtonHintenVerschieben = null;

            myButtonHintenKameraDrehen.onClick.RemoveAllListeners();
            myButtonHintenKameraDrehen = null;


            // The bottom buttons follow, with the same remove-then-null step for each.
            myButtonFertig.onClick.RemoveAllListeners();
            myButtonFertig = null;

            myButtonAllesLoeschen.onClick.RemoveAllListeners();
            myButtonAllesLoeschen = null;

            myButtonDrehen90.onClick.RemoveAllListeners();
            myButtonDrehen90 = null;


            myButtonPlus.onClick.RemoveAllListeners();
            myButtonPlus = null;

            myButtonMinus.onClick.RemoveAllListeners();
            myButtonMinus = null;

            myButtonMehr.onClick.RemoveAllListeners();
            myButtonMehr = null;

            // The toggle's listener is an anonymous delegate that cannot be removed by reference,
            // so RemoveAllListeners is what detaches it.
            myToggleGrav.onValueChanged.RemoveAllListeners();
            myToggleGrav = null;

            // myButtonMult is cleared, but myMultiplikator and myMultiplikatorText keep pointing
            // at the panel's children.
            myButtonMult.onClick.RemoveAllListeners();
            myButtonMult = null;

            // The Winkel buttons get their own check because Einhaengen assigns them last; only
            // WinkelPlus is tested, and WinkelMinus is used without a check of its own once it
            // passes.
            if (myButtonWinkelPlus != null)
            {
                myButtonWinkelPlus.onClick.RemoveAllListeners();
                myButtonWinkelPlus = null;

                myButtonWinkelMinus.onClick.RemoveAllListeners();
                myButtonWinkelMinus = null;
            }


            // The InputField, Text and myGruppeDrehen references are not cleared here and still
            // refer to the panel's children after this point.
            myMenueBauplatte = null;
            // deActivate is given the same name that activate received in Einhaengen, so the two
            // strings have to stay the same.
            myInactiveScript.deActivate("MenueBauplatte");
            // Lowered only on this full path, after all listeners are removed, matching the point
            // in Einhaengen where it was raised.
            bCallback = false;


        }

    }

}
