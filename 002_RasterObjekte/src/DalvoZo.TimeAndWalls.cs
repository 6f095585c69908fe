/*
 * Handles the button actions of the build menu on the camera-side controller: game speed, help
 * texts, the actor submenu with bombs, wall building and wall selection, the wall grid selector,
 * rails, trains, tidying, painting and copying. Speed changes go through a shared pattern: update
 * timeAct, mirror it into Unity's Time.timeScale and the label, then call every registered
 * callback with the new value. Most menu handlers are toggles, where a bool field decides between
 * an opening branch and a closing branch. Opening finds buttons by name, wires their listeners and
 * positions the submenu under the pressed button; closing reverses this. Aufräumen, Ändern and
 * Malen share one flag, so only one of them is open at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using RasterObjekte;

public partial class DalvoZo : MonoBehaviour
{

    /// <summary>
    /// Raises the game speed by one timeIncr step. The bound is checked before adding and the sum
    /// is not clamped afterwards, which differs from setTimeAct. With timeAct 1.0, timeIncr 0.5 and
    /// timeMax 2.0, the presses give 1.5 and then 2.0, and a third press is ignored.
    /// </summary>
    public void OnEinstellmenuePlusPressed()
    {
        if (timeAct < timeMax)
        {
            timeAct += timeIncr;
            myTextZeit.text = timeAct.ToString();
            // Time.timeScale scales Unity's game clock, so the counter directly speeds up or slows
            // down physics and time-based motion.
            Time.timeScale = timeAct;
            // The list is created only by the first registration, so it stays null until someone
            // subscribes.
            if (myTimeCallbackList != null)
            {
                foreach (callbackTimeAct myCallback in myTimeCallbackList)
                {
                    myCallback(timeAct);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of the plus handler: lowers timeAct by timeIncr while it is still above timeMin. The
    /// result is not clamped to timeMin.
    /// </summary>
    public void OnEinstellmenueMinusPressed()
    {
        if (timeAct > timeMin)
        {
            timeAct -= timeIncr;
            myTextZeit.text = timeAct.ToString();
            Time.timeScale = timeAct;
            if (myTimeCallbackList != null)
            {
                foreach (callbackTimeAct myCallback in myTimeCallbackList)
                {
                    myCallback(timeAct);
                }
            }
        }
    }

    public float getTimeAct()
    {
        return timeAct;
    }

    /// <summary>
    /// Sets the speed from code, clamping the value into [timeMin, timeMax] first. For example,
    /// with the range 0.5 to 3, an input of 10 becomes 3 and an input of 0 becomes 0.5. Unlike the
    /// button handlers, it tolerates a missing label, so it can run before the UI exists.
    /// </summary>
    public void setTimeAct(float timeActU)
    {
        if (timeActU> timeMax)
        {
            timeActU = timeMax;
        }
        if (timeActU<timeMin)
        {
            timeActU = timeMin;
        }
        timeAct = timeActU;
        if (myTextZeit != null)
        {
            myTextZeit.text = timeAct.ToString();
        }
        Time.timeScale = timeAct;
        if (myTimeCallbackList != null)
        {
            foreach (callbackTimeAct myCallback in myTimeCallbackList)
            {
                myCallback(timeAct);
            }
        }

    }

    /// <summary>
    /// Registers a listener for speed changes. Null is ignored. The list allows duplicates, so a
    /// callback added twice is called twice per change.
    /// </summary>
    public void TimeActCallbackAnmelden(callbackTimeAct myCallback)
    {
        if (myCallback == null)
        {
            return;
        }
        if (myTimeCallbackList == null)
        {
            myTimeCallbackList = new List<callbackTimeAct>();
        }
        myTimeCallbackList.Add(myCallback);
    }
    /// <summary>
    /// List.Remove removes only the first matching entry, so a callback registered twice needs two
    /// removals. Null input, or a list that has never been created, is ignored.
    /// </summary>
    public void TimeActCallbackLoeschen(callbackTimeAct myCallback)
    {
        if (myCallback == null)
        {
            return;
        }
        if (myTimeCallbackList == null)
        {
            return;
        }
        myTimeCallbackList.Remove(myCallback);
    }


    /// <summary>
    /// Hides the build menu and tells the user that F1 brings it back.
    /// </summary>
    public void OnButtonAusblendenPressed()
    {
        MenueBauenAushaengen();
        myInactiveScript.MessageBox("Menü wieder einblenden mit Taste F1");
    }




    /// <summary>
    /// Shows the wall help (context 2) regardless of the current context. iHelpContext is restored
    /// afterwards, so the context-sensitive help button keeps working for the active mode.
    /// </summary>
    public void OnButtonHelpPressed1()
    {
        int iSave;

        iSave = iHelpContext;
        iHelpContext = 2;
        OnButtonHelpPressed();
        iHelpContext = iSave;
    }

    /// <summary>
    /// Picks the help text by iHelpContext. Contexts 1 to 8 have texts; any other value shows an
    /// error message.
    /// </summary>
    public void OnButtonHelpPressed()
    {
        switch (iHelpContext)
        {
            case 1:
                myInactiveScript.MessageBoxScroll("Du bist im Baumodus" +
                    "\nBitte zunächst mit den Tasten " + "\u2191‘, " + "\u2191, " + "\u2190, " + "\u2192" + "\r\nund mit der Maus zur gewünschten Position bewegen." +
                    "\r\nDurch wiederholtes Drücken der Taste " + "\u2191‘" + " geht es schneller," +
                    "\r\ndurch wiederholtes Drücken der Taste " + "\u2193“" + " geht es langsamer");
                break;
            case 2:
                myInactiveScript.MessageBoxScroll("Baut Wände aus Steinen in der in \"Raster\" eingestellten Größe" +
                    "Sie kann auf Bauplatten gebaut werden." +
                    "\nTasten:" +
                    "\nd: Drehen (Wand oder Kamera)" +
                    "\ndock: Anmauern" +
                    "\n+: vergrößern" +
                    "\n-: verkleinern" +
                    "\nv: verschieben" +
                    "\nmehr: vogesehen für weitere Funktionen" +
                    "\nDie Funktionen sind den Gruppen:\n \"hoch\", \"runter\", \"Nord\", \"Süd\", \"West\", \"Ost\" zugeordnet." +
                    "\nfertig: schließt das Menü." +
                    "\nWand löschen: Löscht die ausgewählte Wand.");
                break;
            case 3:
                myInactiveScript.MessageBox("Legt ein Schienensystem");
                break;
            case 4:
                myInactiveScript.MessageBox("Setzt einen Zug (Lok + ggf. Wagen) auf. Voraussetzung: Schienensystem vorhanden");
                break;
            case 5:
                myInactiveScript.MessageBox("Räumt auf oder löscht Objekte");
                break;
            case 6:
                myInactiveScript.MessageBox("Bemalt Objekte (nicht alle Objekte sind bemalbar)");
                break;
            case 7:
                myInactiveScript.MessageBox("Erzeugt eine Platte, auf der z.B. ein Haus gebaut werden kann. Die Bauplatte kann mit anderen Bauplatten kombiniert, kann durch ein Loch und eine Treppe modifiziert werden.");
                break;
            case 8:
                myInactiveScript.MessageBox("Hier können vordefinierte Objekte wie Häuser und Pflanzen gebaut/gepflanzt werden.");
                break;
            default:
                myInactiveScript.MessageBox("Falsche Kontextnummer");
                break;
        }
    }


    /// <summary>
    /// Toggles the actor submenu. Opening starts the object-look coroutine for the ball generator
    /// before checking whether the submenu is already enabled. So an early return still leaves
    /// looking active, while bUntermenueAktoren stays false.
    /// </summary>
    public void OnButtonAktorenPressed(BaseEventData data)
    {
        if (bUntermenueAktoren == false)
        {
            bLookObject = true;
            StartCoroutine(lookObject(eLookObject.lookKugelgenerator));
            if (myInactiveScript.isEnabled("UntermenueAktoren"))
            {
                return;
            }
            bUntermenueAktoren = true;
            myMenueAktoren = myInactiveScript.GetObject("UntermenueAktoren");
            GameObject verschiebeBereichBauen = myMenueAktoren.transform.Find("VerschiebbarerBereich").gameObject;
            GameObject objektButtonBewegen = data.selectedObject;
            myInactiveScript.activate("UntermenueAktoren");
            // Passing true includes inactive buttons. The buttons are matched by their GameObject
            // names, so renaming one in the scene leaves its field unset and makes the following
            // AddListener calls fail.
            Component[] Kinder = myMenueAktoren.GetComponentsInChildren<Button>(true);
            foreach (Button b in Kinder)
            {
                if (b.name == "ButtonBombe")
                {
                    myButtonBombe = b;
                }
                if (b.name == "ButtonKugelgenerator")
                {
                    myButtonKugelgenerator = b;
                }
                if (b.name == "ButtonSelect")
                {
                    myButtonSelect3 = b;
                }
            }
            myButtonBombe.onClick.AddListener(OnButtonBombePressed);
            myButtonKugelgenerator.onClick.AddListener(OnButtonKugelgeneratorPressed);
            myButtonSelect3.onClick.AddListener(OnButtonSelect3Pressed);

            // Places the draggable part of the submenu 65 units below the button that was pressed,
            // using the event's selected object as the anchor.
            StartCoroutine(setPos(verschiebeBereichBauen, objektButtonBewegen.transform.position - Vector3.up * 65));
        }

        else
        {
            // Closing stops the look coroutine before the submenu is removed.
            lookStop();
            UntermenueAktorenLoeschen();
            
        }
    }


    /// <summary>
    /// Button entry: it stops looking, places one interactive (non-batch) bomb without an offset or
    /// copy, and then closes the actor submenu.
    /// </summary>
    public void OnButtonBombePressed()
    {
        lookStop();
        OnButtonBombePressed(false, false, Vector3.zero, 0);
        UntermenueAktorenLoeschen();
    }

    /// <summary>
    /// Creates a bomb from the template and places it. If a pointer position exists (not the
    /// negativeInfinity sentinel from GetZeiger), the bomb goes near that point. Otherwise it goes
    /// 10 units in front of the camera, shifted by posDiff.
    /// </summary>
    public void OnButtonBombePressed(bool batch, bool bCopy, Vector3 posDiff, int IdOriU)
    {
        GameObject gBombe = Instantiate(myVorlagen.transform.Find("TemplateBombe").gameObject);
        if (!GetZeiger().Equals(Vector3.negativeInfinity))
        {
            GameObject myZeigerContainer = GetZeigerGame();
            Bauplatte myBauplatte = myZeigerContainer.GetComponent<Bauplatte>();
            // On a wall, the bomb is set 5 units back toward the camera so it sits in front of the
            // surface, and the camera follows to 80 units behind the point. On anything else, it
            // is placed 5 units above the point, and the camera gets an extra 10 units of height.
            if (myZeigerContainer.GetComponent<Wand>()!= null)
            {
                gBombe.transform.position = GetZeiger() - 5f * transform.forward;
                Nachfahren(GetZeiger() - transform.position - transform.forward * 80f);
            }
            else
            {
                gBombe.transform.position = GetZeiger() + 5f * Vector3.up;
                Nachfahren(GetZeiger() - transform.position - transform.forward * 80f + Vector3.up * 10f);
            }
            gBombe.GetComponent<Bombe>().bZeiger = true;
            // The pointer is consumed here. A second bomb without a new pointer therefore uses the
            // in-front-of-camera position.
            destroyZeiger();
        } else
        {
            gBombe.transform.position = transform.position + 10 * transform.forward + posDiff;
        }
        if (myBatchScript.setPosReleased())
        {
            LookAt(gBombe.transform.position);
        }

        var bombe = gBombe.GetComponent<Bombe>();
        // Only interactive bombs get a link to the menu button; batch bombs are created without
        // it.
        if (!batch) {
            bombe.myObjektButton = myButtonBombe.gameObject;
        }
        
        bombe.batch = batch;
        bombe.bCopy = bCopy;
        bombe.IdOri = IdOriU;
        // The instance is activated last. If the template is inactive, the Bombe code that runs on
        // activation already sees batch, bCopy and IdOri.
        gBombe.SetActive(true);
    }

    /// <summary>
    /// Button entry for a new wall: it is not batch and not a copy, with iDalt 0 and no offset.
    /// </summary>
    public void OnButtonMauerBauenPressed()
    {
        OnButtonMauerBauenPressed(false, 0, false, Vector3.zero);
    }

    public void OnButtonMauerBauenPressed(bool batch, bool bCopy, Vector3 posDiff)
    {
        OnButtonMauerBauenPressed(batch, 0, bCopy, posDiff);
    }

    /// <summary>
    /// Builds a new empty wall from the template. It closes other object menus first so that only
    /// the wall's own menu is shown.
    /// </summary>
    public void OnButtonMauerBauenPressed(bool batch, int iDalt, bool bCopyU, Vector3 posDiffU)
    {
        if (myObjektbedienung == null)
        {
            myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
        }
        myObjektbedienung.MenuesLoeschen(myMenue.none);

        GameObject gWand = Instantiate(myVorlagen.transform.Find("Hausteile/Waende/EmptyWand").gameObject);

        myWandScript = gWand.GetComponent<Wand>();
        if (batch)
        {
            myWandScript.batch = true;

            // In batch mode without copying, and when the batch script allows positioning, the
            // camera jumps to PositionFirst plus the offset and then backs off 100 units. Copies
            // and the other case only place the wall at that position and leave the camera alone.
            if (!bCopyU && myBatchScript.setPosReleased())
            {
                LookAt(gWand.transform.position);
                transform.position = myBatchScript.getParameterVector3("PositionFirst") + posDiffU;
                gWand.transform.position = transform.position;
                Nachfahren45(-transform.forward * 100);
            } else
            {
                gWand.transform.position = myBatchScript.getParameterVector3("PositionFirst") + posDiffU;
            }
            myWandScript.iDalt2 = myBatchScript.getIDalt();
        } else if (gLookAct != null)  
        {
            if (gLookAct.tag == "Bauplatte")
            {
                Bauplatte myBauplatte;
                myBauplatte = gLookAct.GetComponent<Bauplatte>();
                myWandScript.mRaster = myBauplatte.mRaster;

            }
        }

        // These fields are set before SetActive, so the Wand sees them when it initializes.
        // SelfInit tells it to set itself up.
        myWandScript.SelfInit = true;
        myWandScript.batch = batch;
        myWandScript.bCopy = bCopyU;
        myWandScript.pDiffCopy = posDiffU;
        myWandScript.iDalt2 = iDalt;
        gWand.SetActive(true);
    }

    /// <summary>
    /// Toggles the wall selection submenu. Opening detaches any wall edit menu that is still open.
    /// It returns early if the submenu is already enabled, keeps the build menu's movable area at x
    /// of at least -30, and wires the buttons found by name.
    /// </summary>
    public void OnButtonMauerPressed(BaseEventData data)
    {
        if (bMauermenue == false)
        {
            if (myWandScript != null)
            {
                myWandScript.UntermenueWandBearbeitenAushaengen();
                myWandScript = null;
            }
            if (myInactiveScript.isEnabled("UntermenueAuswahl"))
            {
                return;
            }
            myBauVerschiebebereich = myInactive.transform.Find("MenueBauen/Verschiebebereich").gameObject.GetComponent<RectTransform>();
            if (myBauVerschiebebereich.transform.position.x < -30f)
            {
                myBauVerschiebebereich.transform.position = new Vector3(-30f, myBauVerschiebebereich.transform.position.y, myBauVerschiebebereich.transform.position.z);
            }

            bMauermenue = true;
            myMenueAuswahl = myInactiveScript.GetObject("UntermenueAuswahl");

            Component[] Kinder = myMenueAuswahl.GetComponentsInChildren<Button>(true);
            foreach (Button b in Kinder)
            {
                if (b.name == "ButtonNeu")
                {
                    myButtonNeu = b;
                }
                if (b.name == "ButtonSelect")
                {
                    myButtonAuswahlBlick = b;
                }
                if (b.name == "ButtonList")
                {
                    myButtonAuswahlList = b;
                }

                if (b.name == "ButtonLeer")
                {
                    myButtonLeer = b;
                }
                if (b.name == "ButtonRaster+")
                {
                    myButtonMauerRasterPlus = b;
                }
                if (b.name == "ButtonRaster-")
                {
                    myButtonMauerRasterMinus = b;
                }
            }
            myButtonNeu.onClick.AddListener(OnButtonMauerBauenPressed);
            myButtonAuswahlBlick.onClick.AddListener(OnButtonMauerAuswahlBlickPressed);
            myButtonAuswahlList.onClick.AddListener(OnButtonMauerAuswahlListPressed);
            myButtonMauerRasterPlus.onClick.AddListener(OnButtonMauerRasterPlusPressed);
            myButtonMauerRasterMinus.onClick.AddListener(OnButtonMauerRasterMinusPressed);

            GameObject verschiebeBereichBauen = myMenueAuswahl.transform.Find("VerschiebbarerBereich").gameObject;
            GameObject objektButtonBewegen = data.selectedObject;

            if (myRasterWert == null)
            {
                myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
            }

            // The grid label is set to "b" on each opening. In the grid selector this label stands
            // for the last index, zulRaster.Length + 1.
            myRasterWert.text = "b";

            StartCoroutine(setPos(verschiebeBereichBauen, objektButtonBewegen.transform.position - Vector3.up * 65));

            myInactiveScript.activate("UntermenueAuswahl");
            myWandScript = null;

            // Starts looking for walls so that aiming at one can be used with the Select button.
            // mouse85 and mouse60 bracket the open and closed states of this menu.
            bLookObject = true;
            StartCoroutine(lookObject(eLookObject.lookWand));
            mouse85();

        }
        else
        {
            // Closing removes all listeners from the selection buttons. The grid buttons lose only
            // their own handlers, and the button fields are cleared so that the next opening finds
            // them again.
            lookStop();
            if (myWandScript != null)
            {
                myWandScript.UntermenueWandBearbeitenAushaengen();
                myWandScript = null;

            }
            myInactiveScript.deActivate("UntermenueAuswahl");
            bMauermenue = false;
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
            myButtonAuswahlList.onClick.RemoveAllListeners();

            myButtonNeu = null;
            myButtonAuswahlBlick = null;
            myButtonAuswahlList = null;
            myButtonMauerRasterPlus.onClick.RemoveListener(OnButtonMauerRasterPlusPressed);
            myButtonMauerRasterPlus = null;
            myButtonMauerRasterMinus.onClick.RemoveListener(OnButtonMauerRasterMinusPressed);
            myButtonMauerRasterMinus = null;
            mouse60();
        }
    }

    /// <summary>
    /// Selects an existing wall by aiming: it casts a ray along the camera's view for up to 10000
    /// units. A hit is accepted only if StartAuswaehlen2 accepts it under the "wandwuerfel" tag
    /// filter.
    /// </summary>
    public void OnButtonMauerAuswahlBlickPressed()
    {
        lookStop();

        if (bAuswahlSelect == false)
        {
            RaycastHit myHit;
            Ray myRay = new Ray();
            if (myTransform == null)
            {
                myTransform = transform;
            }

            myRay.origin = myTransform.position;
            myRay.direction = myTransform.forward;
            if (Physics.Raycast(myRay, out myHit, 10000f))
            {
                myAuswahl.myPosition = myHit.collider.transform.position;
                myAuswahl.durchmesser = 1;
                myListTag = new List<string>();
                myListTag.Add("wandwuerfel");
                myEmpty4 = myHit.collider.gameObject;
                if (myAuswahl.StartAuswaehlen2(myHit.collider.gameObject, myListTag))
                {
                    // Hier wird das ausgewählte Objekt .. in der Form wie von StartAuswaehlen2 übergeben gespeiter .. überprüft, ob es und seine Eltern
                    // in dieselbe Gruppe gehören. Wenn es anders ist, wird ein Dialog darüber geöffnet.
                    int iConsDelta = myInactiveScript.gruppeIsKonsistent(gLookAct);
                    // gruppeIsKonsistent returns 1 when the object belongs to another group and 2
                    // when it belongs to none. Both cases open a question dialog and leave
                    // bAuswahlSelect false, so the wall is not continued in this call.
                    if (iConsDelta == 1)
                    {
                        myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                    } else
                    {
                        if (iConsDelta == 2)
                        {
                            myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                        } else
                        {
                            bAuswahlSelect = true;
                        }
                    }
                }
                else
                {
                    myInactiveScript.MessageBox("keine Mauer ausgewählt!");
                    myAuswahl.AuswahlAufheben();
                }
                myEmpty4 = myHit.collider.gameObject;
            }
            else
            {
                myInactiveScript.MessageBox("keine Mauer ausgewählt!");
                myAuswahl.AuswahlAufheben();
            }
        }
        // Continuing a wall: the hit cube's Wuerfel2 points through w0 to the real Wuerfel, whose
        // parent should carry the Wand.
        if (bAuswahlSelect)
        {
            if (myEmpty4.tag == "wandwuerfel")
            {
                Wuerfel myWuerfel;
                myWuerfel = myEmpty4.GetComponent<Wuerfel2>().w0.GetComponent<Wuerfel>();
                myWandScript = myWuerfel.gameObject.transform.parent.gameObject.GetComponent<Wand>();
                // If the cube has no Wand parent, a new empty wall is put in between its parent
                // and the cube. SetParent with true keeps world positions, so nothing moves
                // visibly.
                if (myWandScript == null)
                {
                    GameObject myGameObject = Instantiate(myVorlagen.transform.Find("Hausteile/Waende/EmptyWand").gameObject);

                    myGameObject.SetActive(true);
                    myGameObject.transform.SetParent(myWuerfel.gameObject.transform.parent.gameObject.transform, true);
                    myWuerfel.gameObject.transform.SetParent(myGameObject.gameObject.transform, true);

                    myWandScript = myGameObject.GetComponent<Wand>();
                }
                // fortsetzen hands the hit cube to the wall so building continues from it. iInside
                // is then set to 2.
                myWandScript.fortsetzen(myEmpty4);
                myAuswahl.AuswahlAufheben();
                bAuswahlSelect = false;
                iInside = 2;
            }
            else
            {
                myInactiveScript.MessageBox("keine Mauer ausgewählt!");
                myAuswahl.AuswahlAufheben();
            }
        }
        // Whatever the result, the selection menu is closed here and its button listeners are
        // removed. The plus and minus buttons lose only their own handlers.
        myEmpty4 = null;
        bAuswahlSelect = false;
        myInactiveScript.deActivate("UntermenueAuswahl");
        myButtonNeu.onClick.RemoveAllListeners();
        myButtonAuswahlBlick.onClick.RemoveAllListeners();
        myButtonAuswahlList.onClick.RemoveAllListeners();
        myButtonMauerRasterPlus.onClick.RemoveListener(OnButtonMauerRasterPlusPressed);
        myButtonMauerRasterMinus.onClick.RemoveListener(OnButtonMauerRasterMinusPressed);
        myButtonNeu = null;
        myButtonAuswahlBlick = null;
        myButtonAuswahlList = null;
        bMauermenue = false;
    }

    public void OnButtonMauerAuswahlListPressed()
    {
        myInactiveScript.MessageBox("noch nicht realisiert!");
    }

    /// <summary>
    /// Steps the wall grid one entry back, cycling through the indexes. 0 means auto ("a"), 1 to
    /// Length map to zulRaster[index-1], and Length+1 is "b". With three allowed values, pressing
    /// from 0 gives 4 ("b"), then 3, which shows zulRaster[2].
    /// </summary>
    public void OnButtonMauerRasterPlusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (mauerRasterIndex == 0)
        {
            mauerRasterIndex = zulRaster.Length + 1;
        }
        else
        {
            mauerRasterIndex--;
        }
        if (mauerRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (mauerRasterIndex == (zulRaster.Length + 1))
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[mauerRasterIndex - 1].ToString();
        }
    }


    /// <summary>
    /// The opposite direction of the plus button: the index counts up and wraps from Length+1 back
    /// to 0 ("a"). With three values, it goes 4 → 0, then 1, which shows zulRaster[0].
    /// </summary>
    public void OnButtonMauerRasterMinusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (mauerRasterIndex == (zulRaster.Length + 1))
        {
            mauerRasterIndex = 0;
        }
        else
        {
            mauerRasterIndex++;
        }
        if (mauerRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (mauerRasterIndex == (zulRaster.Length + 1))
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[mauerRasterIndex - 1].ToString();
        }
    }


    /// <summary>
    /// Returns the grid size for new walls. It is a fixed 20 when no raster script exists. In auto
    /// mode (index 0) it is the raster script's current grid, in the "b" mode it is -1, and
    /// otherwise it is the selected entry of zulRaster.
    /// </summary>
    public int GetRasterMauer()
    {
        if (myRasterScript == null)
        {
            return 20;
        }
        if (mauerRasterIndex == 0)
        {
            return myRasterScript.GetRaster();
        }
        if (mauerRasterIndex == zulRaster.Length + 1)
        {
            return -1;
        }
        return zulRaster[mauerRasterIndex - 1];
    }

    public bool GetMauerRasterAuto() // liefert true, wenn der Auto-Modus eingeschaltet ist.
    {
        if (mauerRasterIndex == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adopts a grid value: in auto mode it is passed to the raster script, and in "b" mode it is
    /// ignored. Otherwise the index moves to the first exact match in zulRaster. A value not in the
    /// list leaves the index unchanged, and the label is not updated here.
    /// </summary>
    public void SetRasterMauer(int iRast)
    {
        if (mauerRasterIndex == 0)
        {
            myRasterScript.SetRaster(iRast);
        }
        else if (mauerRasterIndex == zulRaster.Length + 1)
        {
            return;
        }
        else
        {
            for (int i = 0; i < zulRaster.Length; i++)
            {
                if (iRast == zulRaster[i])
                {
                    mauerRasterIndex = i + 1;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same rules as SetRasterMauer, applied to the build plate's own index bauplatteRasterIndex.
    /// </summary>
    public void SetRasterBauplatte(int iRast)
    {
        if (bauplatteRasterIndex == 0)
        {
            myRasterScript.SetRaster(iRast);
        }
        else if (bauplatteRasterIndex == (zulRaster.Length + 1))
        {
            return;
        }
        else
        {
            for (int i = 0; i < zulRaster.Length; i++)
            {
                if (iRast == zulRaster[i])
                {
                    bauplatteRasterIndex = i + 1;
                    break;
                }
            }
        }
    }


    // Schienensystem (Raildesigner) legen
    public void OnButtonSchienenLegenPressed()
    {
        // The ObjektBedienung component is looked up lazily and cached in the field for later
        // calls.
        if (myObjektbedienung == null)
        {
            myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
        }
        myObjektbedienung.ObjektbedienungAusblenden();


        // Only the flag is set here. The rail builder window is shown by whatever code reads
        // showPopUpWindowBuildRail.
        showPopUpWindowBuildRail = true;
    }

    

    // Lok aufsetzen

    public void OnButtonZugAufsetzenPressed()
    {
        if (myObjektbedienung == null)
        {
            myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
        }
        // Closes open object menus before the train selection appears, so the two do not overlap.
        myObjektbedienung.MenuesLoeschen(myMenue.none);
        UntermenueZugauswahlAufblenden();
    }
    /// <summary>
    /// Toggles tidy mode. The flag is shared with Ändern and Malen, so pressing this while one of
    /// them is open runs the closing branch instead.
    /// </summary>
    public void OnButtonAufraeumenPressed()
    {

        showPopUpWindowSetMalen = false;
        if (bUntermenueAuswaehlenAktiviert == false)
        {
            bLookObject = true;
            StartCoroutine(lookObject(eLookObject.lookLoeschen));
            myInactiveScript.activate("UntermenueAuswahlBearbeiten");
            GameObject l = myInactiveScript.GetObject("UntermenueAuswahlBearbeiten");
            l.transform.Find("VerschiebbarerBereich/Auswahltext").gameObject.GetComponent<Text>().text = "Aufräumen ausgewählt";
            GameObject verschiebeBereichBearbeiten = l.transform.Find("VerschiebbarerBereich").gameObject;
            

            // Places the edit submenu 110 units below the Aufräumen button of the build menu.
            StartCoroutine(setPos(verschiebeBereichBearbeiten, myMenueBauen.transform.Find("Verschiebebereich/ButtonAufraeumen").gameObject.transform.position - Vector3.up * 110));

            showPopUpWindowAufraeumen = true;

            bUntermenueAuswaehlenAktiviert = true;
            // The four action flags are reset so that no button state from an earlier session is
            // acted on.
            bMDoAllRelatedPressed = false;
            bMDoAllSelectedPressed = false;
            bMBackPressed = false;
            bMSelectPressed = false;
        }
        else
        {
            lookStop();
            myInactiveScript.deActivate("UntermenueAuswahlBearbeiten");
            showPopUpWindowAufraeumen = false;

            bUntermenueAuswaehlenAktiviert = false;
            bAuswahlSelect = false;
            // The selection may not exist yet if nothing was ever selected, hence the null check.
            if (myAuswahl != null)
            myAuswahl.AuswahlAufheben();

        }
    }
    /// <summary>
    /// Toggles the change mode using the same shared flag and submenu as tidying, placed below the
    /// Ändern button.
    /// </summary>
    public void OnButtonAendernPressed()
    {
        showPopUpWindowSetMalen = false;
        if (bUntermenueAuswaehlenAktiviert == false)
        {
            bLookObject = true;
            StartCoroutine(lookObject(eLookObject.lookAendern));
            myInactiveScript.activate("UntermenueAuswahlBearbeiten");
            GameObject l = myInactiveScript.GetObject("UntermenueAuswahlBearbeiten");
            l.transform.Find("VerschiebbarerBereich/Auswahltext").gameObject.GetComponent<Text>().text = "Aendern ausgewählt";
            GameObject verschiebeBereichBearbeiten = l.transform.Find("VerschiebbarerBereich").gameObject;

            StartCoroutine(setPos(verschiebeBereichBearbeiten, myMenueBauen.transform.Find("Verschiebebereich/ButtonAendern").gameObject.transform.position - Vector3.up * 110));

            bUntermenueAuswaehlenAktiviert = true;
            myInactiveScript.MessageBox("noch nicht realisiert");
        }
        else
        {
            lookStop();
            myInactiveScript.deActivate("UntermenueAuswahlBearbeiten");
            bUntermenueAuswaehlenAktiviert = false;

        }
    }

    /// <summary>
    /// Toggles copy mode with its own flag, so it can be open alongside the other edit submenus.
    /// Opening builds the build menu if needed, because the copy object takes the Kopieren button's
    /// position from it.
    /// </summary>
    public void OnButtonKopierenPressed()
    {
        showPopUpWindowSetMalen = false;
        if (bUntermenueKopierenAuswaehlenAktiviert == false)
        {
            bLookObject = true;
            if (myMenueBauen == null)
            {
                MenueBauenEinhaengen();
            }
            GameObject eingriff = myVorlagen.transform.Find("Kopierobjekt").gameObject;
            // The copy object gets its own instance of the template together with the menu button.
            // Closing cancels it and then destroys the instance.
            meineKopiervorlage = Instantiate(eingriff).GetComponent<Kopieren>();
            meineKopiervorlage.positionButtonKopieren = myMenueBauen.transform.Find("Verschiebebereich/ButtonKopieren").gameObject.transform.position;
            meineKopiervorlage.KnopfKopierenBaumenue = myButtonKopieren;
            meineKopiervorlage.gameObject.SetActive(true);
            bUntermenueKopierenAuswaehlenAktiviert = true;
        }
        else
        {
            if (meineKopiervorlage != null)
            {
                meineKopiervorlage.OnButtonAbbruchPressed();
                Destroy(meineKopiervorlage.gameObject);
            }
            bUntermenueKopierenAuswaehlenAktiviert = false;
        }
    }

    /// <summary>
    /// Toggles paint mode. It first closes object menus, then opens the shared edit submenu below
    /// the Malen button.
    /// </summary>
    public void OnButtonMalenPressed()
    {
        showPopUpWindowAufraeumen = false;
        if (bUntermenueAuswaehlenAktiviert == false)
        {
            if (myObjektbedienung == null)
            {
                myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
            }
            myObjektbedienung.MenuesLoeschen(myMenue.none);
            myInactiveScript.activate("UntermenueAuswahlBearbeiten");
            GameObject l = myInactiveScript.GetObject("UntermenueAuswahlBearbeiten");
            l.transform.Find("VerschiebbarerBereich/Auswahltext").gameObject.GetComponent<Text>().text = "Malen ausgewählt";
            GameObject verschiebeBereichBearbeiten = l.transform.Find("VerschiebbarerBereich").gameObject;
            // If the build menu or its Malen button cannot be reached, the lookup throws. The menu
            // is then built and the position is set again.
            try
            {
                verschiebeBereichBearbeiten.transform.position = myMenueBauen.transform.Find("Verschiebebereich/ButtonMalen").gameObject.transform.position - Vector3.up * 110;
            }
            catch
            {
                MenueBauenEinhaengen();

                verschiebeBereichBearbeiten.transform.position = myMenueBauen.transform.Find("Verschiebebereich/ButtonMalen").gameObject.transform.position - Vector3.up * 110;
            }

            StartCoroutine(setPos(verschiebeBereichBearbeiten, myMenueBauen.transform.Find("Verschiebebereich/ButtonMalen").gameObject.transform.position - Vector3.up * 110));

            // Both paint flags are raised so the paint window opens and starts in its new state.
            showPopUpWindowSetMalen = true;
            showPopUpWindowSetMalenNeu = true;

            bUntermenueAuswaehlenAktiviert = true;
            bMDoAllRelatedPressed = false;
            bMDoAllSelectedPressed = false;
            bMBackPressed = false;
            bMSelectPressed = false;

        }
        else
        {
            lookStop();
            myInactiveScript.deActivate("UntermenueAuswahlBearbeiten");
            showPopUpWindowSetMalen = false;
            bUntermenueAuswaehlenAktiviert = false;
            // Closing stops painting and clears any selection. It also resets stopLok to false.
            myMalen.mStop();
            bAuswahlSelect = false;
            myAuswahl.AuswahlAufheben();
            myInactiveScript.stopLok = false;

        }
    }
}
