/*
 * Opens and closes the build-plate and prefab-build submenus and runs the actions behind their
 * buttons. The actions create a new build plate, pick an existing plate or staircase by view ray
 * or from a generated list, and cycle the plate grid setting. They also record position and
 * rotation changes of an object into the batch list. Each submenu is a toggle guarded by a bool
 * flag: the first press looks up the menu's buttons by name, wires their listeners and activates
 * the panel, and the next press or a finishing action unwires them, nulls the button fields and
 * clears the flag. The fields myObjectAlt, myObjectAltPos and myObjectAltRot carry an object's
 * last known pose from BatchChange into batchPosRot, which compares against it and then clears
 * myObjectAlt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RasterObjekte;

public partial class DalvoZo : MonoBehaviour
{
    /// <summary>
    /// Toggle handler: with bBauplattenmenue false it builds and shows the submenu, otherwise it
    /// tears it down and releases a plate still in edit mode.
    /// </summary>
    public void OnButtonBauplattePressed(BaseEventData data)
    {
        if (!bBauplattenmenue)
        {
            //  Überflüssiges Menü schließen
            if (myObjektbedienung == null)
            {
                myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
            }
            // Other open menus are closed first so that only this submenu remains visible.
            myObjektbedienung.MenuesLoeschen(myMenue.none);

            // If the panel is already enabled, nothing is wired and bBauplattenmenue stays false,
            // so the next press takes this branch again rather than the close branch.
            if (myInactiveScript.isEnabled("UntermenueAuswahl"))
            {
                return;
            }

            bBauplattenmenue = true;

            myMenueAuswahl = myInactiveScript.GetObject("UntermenueAuswahl");

            //  Buttons finden
            Component[] buttons = myMenueAuswahl.GetComponentsInChildren<Button>(true);
            // Buttons are matched by exact GameObject name, including inactive ones; a name that
            // is not found leaves the field at its previous value, possibly null.
            foreach (Button b in buttons)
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
                    myButtonBauplatteRasterPlus = b;
                }
                if (b.name == "ButtonRaster-")
                {
                    myButtonBauplatteRasterMinus = b;
                }
            }
            // New, select and list listeners are added without prior removal; the close paths
            // strip them with RemoveAllListeners, which keeps them from stacking across
            // reopenings.
            myButtonNeu.onClick.AddListener(OnButtonBauplatteNeuPressed);
            myButtonAuswahlBlick.onClick.AddListener(OnButtonBauplatteAuswahlBlickPressed);
            myButtonAuswahlList.onClick.AddListener(OnButtonBauplatteAuswahlListPressed);
            // The grid buttons are only ever freed by removing these specific handlers, so each is
            // removed before it is added again to keep it registered exactly once.
            myButtonBauplatteRasterPlus.onClick.RemoveListener(OnButtonBauplatteRasterPlusPressed);
            myButtonBauplatteRasterPlus.onClick.AddListener(OnButtonBauplatteRasterPlusPressed);
            myButtonBauplatteRasterMinus.onClick.RemoveListener(OnButtonBauplatteRasterMinusPressed);
            myButtonBauplatteRasterMinus.onClick.AddListener(OnButtonBauplatteRasterMinusPressed);

            //  Bescheibungsbereich verschieben
            GameObject myVB = myMenueAuswahl.transform.Find("VerschiebbarerBereich").gameObject;
            GameObject go = data.selectedObject;
            if (go != null)
            {
                // The movable panel is placed 65 units below the pressed button; setPos defers
                // this to the end of the frame because the panel is only activated on the next
                // line.
                StartCoroutine(setPos(myVB, go.transform.position - Vector3.up * 65));
            }
            myInactiveScript.activate("UntermenueAuswahl");

            if (myRasterWert == null)
            {
                // The grid value label is looked up once and cached for the Raster plus and minus
                // handlers.
                myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
            }
            // Only the label is set here; bauplatteRasterIndex keeps whatever value it already
            // had.
            myRasterWert.text = "b";
            bLookObject = true;
            // The view-following coroutine runs until lookStop is called, which every action
            // handler below does first.
            StartCoroutine(lookObject(eLookObject.lookBauplatte));

            myBauVerschiebebereich = myInactive.transform.Find("MenueBauen/Verschiebebereich").gameObject.GetComponent<RectTransform>();
            // Keeps the build menu's movable area at an x position of at least 20 so it is not
            // pushed off the left edge; y, z and rotation are kept.
            if (myBauVerschiebebereich.transform.position.x < 20f)
            {
			    myBauVerschiebebereich.transform.SetPositionAndRotation(new Vector3(20f, myBauVerschiebebereich.transform.position.y, myBauVerschiebebereich.transform.position.z), myBauVerschiebebereich.transform.rotation);
            }
        }
        else
        {
            //  Untermenue rausnehmen
            lookStop();
            // Close branch: stops the look coroutine, hides the panel and unwires all buttons,
            // leaving the state as before the first press.
            myInactiveScript.deActivate("UntermenueAuswahl");
            bBauplattenmenue = false;
            //  Buttonaktuon löschen
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
            myButtonAuswahlList.onClick.RemoveAllListeners();
            myButtonNeu = null;
            myButtonAuswahlBlick = null;
            myButtonAuswahlList = null;
            myButtonBauplatteRasterPlus.onClick.RemoveListener(OnButtonBauplatteRasterPlusPressed);
            myButtonBauplatteRasterPlus = null;
            myButtonBauplatteRasterMinus.onClick.RemoveListener(OnButtonBauplatteRasterMinusPressed);
            myButtonBauplatteRasterMinus = null;

            //  ausgewaeltes Objekt wieder in Normal versetzen
            if (myBauplatte2 != null)
            {
                Bauplatte myBauplatte2Skript = myBauplatte2.GetComponent<Bauplatte>();
                myBauplatte2Skript.UntermenueBauplatteBearbeitenAushaengen();
                myBauplatte2Skript.bToggleFortsetzen = false;
            }
        }
    }

    /// <summary>
    /// Resumes at the end of the current frame, after rendering, and only then applies the
    /// position.
    /// </summary>
    public IEnumerator setPos(GameObject myVB, Vector3 myPos)
    {
        yield return new WaitForEndOfFrame();
        myVB.transform.position = myPos;
    }
    /// <summary>
    /// Default entry for the button: interactive creation, no copy, no offset.
    /// </summary>
    public void OnButtonBauplatteNeuPressed()
    {
        OnButtonBauplatteNeuPressed(false);
    }
    public void OnButtonBauplatteNeuPressed(bool batch)
    {
        OnButtonBauplatteNeuPressed(batch, false, Vector3.zero);
    }
    /// <summary>
    /// Creates one build plate; batch replays a stored step, bCopy places a copy, and pDiffCopy is
    /// the offset added to the base position.
    /// </summary>
    public void OnButtonBauplatteNeuPressed(bool batch, bool bCopy, Vector3 pDiffCopy)
    {
        if (!batch)
        {
            // During a batch replay the look coroutine is left running; only interactive creation
            // stops it.
            lookStop();
        }
        GameObject originalPrefab = UnityEngine.Object.Instantiate(myBauplatte);

        //  Dummy am Ende des Lookax setzen
        myInactiveScript.GetActGruppe();
        // A temporary empty GameObject serves only as a transform that the grid code can snap
        // before its position is copied to the new plate.
        myEmpty4 = new GameObject();
        Transform trans = myEmpty4.transform;
        if (!batch && !bCopy)
        {
            // Interactive creation starts from the camera position; batch or copy starts from the
            // position stored in the batch script.
            trans.position = transform.position + pDiffCopy;
        }
        else
        {
            //  wenn ein Objekt per Batch oder Kopie erstellt wird, soll es am gespeicherten Ort entstehen
            trans.position = myBatchScript.getPosition() + pDiffCopy;
        }
        if (!batch)
        {
            if (myRasterScript == null)
            {
                myRasterScript = gameObject.GetComponent<Raster>();
            }
            // Passes half the plate's grid value together with the GetRasterBauplatte method
            // itself as a delegate; trans is passed by ref so the snapped position is written back
            // into the dummy.
            myRasterScript.RasterBauplatte(ref trans, originalPrefab.GetComponent<Bauplatte>().GetRasterBauplatte() / 2f, originalPrefab.GetComponent<Bauplatte>().GetRasterBauplatte, batch);
            if (gLookAct != null && gLookAct.name != "Bauplatte1")
            {
                // When something other than the object named Bauplatte1 is being looked at, x and
                // z follow that object and only the snapped height is kept.
                trans.position = new Vector3(gLookAct.transform.position.x, trans.position.y, gLookAct.transform.position.z);
            }
        }
        // A set pointer position wins over the computed one: the plate appears 20 units above the
        // pointer; Vector3.negativeInfinity marks no pointer.
        if (!myZeiger.Equals(Vector3.negativeInfinity))
            originalPrefab.transform.position = myZeiger + 20 * Vector3.up;
        else
            originalPrefab.transform.position = trans.position;
        if (!bCopy && !batch)
        {
            // Only an upward y component is zeroed, so the camera steps back 150 units without
            // being lowered; for forward (0, -0.6, 0.8) the position changes by (0, +90, -120).
            Vector3 vo = transform.forward;
            if (vo.y > 0) vo.y = 0;
            transform.position -= vo * 150;
        }
        //  Dummy löschen
        Destroy(myEmpty4);
        myEmpty4 = null;
        //  auf letzte Bauplatte blicken, wenn relativ erstellt wird
        if (!bCopy && myBatchScript.setPosReleased())
        {
            // The view is turned to the new plate only for non-copy creation and when the batch
            // script reports its position as released.
            LookAt(originalPrefab.transform.position + pDiffCopy);
        }
        // The batch flags and offset are written before SetActive(true), so they are already in
        // place when the plate becomes active.
        Bauplatte bauplat = originalPrefab.GetComponent<Bauplatte>();
        bauplat.batch = batch;
        bauplat.bCopy = bCopy;
        bauplat.pDiffCopy = pDiffCopy;
        originalPrefab.SetActive(true);


        // A non-null myButtonNeu means the submenu is open; it is closed after creation, while the
        // grid button references are left as they are.
        if (myButtonNeu != null)
        {
            myInactiveScript.deActivate("UntermenueAuswahl");
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
            myButtonAuswahlList.onClick.RemoveAllListeners();
            myButtonNeu = null;
            myButtonAuswahlBlick = null;
            myButtonAuswahlList = null;
            bBauplattenmenue = false;
        }
    }

    /// <summary>
    /// Selects a plate or staircase along the current view ray and hands it to that object's
    /// continue routine.
    /// </summary>
    public void OnButtonBauplatteAuswahlBlickPressed()
    {
        lookStop();
        if (!bAuswahlSelect)
        {
            RaycastHit myHit;
            Ray myRay = new Ray();
            //  Erste falsche Lookrichtig am Anfang
            if (myTransform == null)
            {
                myTransform = transform;
            }
            // The ray starts at this object's position along its forward axis and reaches at most
            // 10000 units.
            myRay.origin = myTransform.position;
            myRay.direction = myTransform.forward;
            if (Physics.Raycast(myRay, out myHit, 10000f))
            {
                myAuswahl.myPosition = myHit.collider.transform.position;

                // Only objects tagged Bauplatte or Treppe may be selected.
                myAuswahl.durchmesser = 1;

                myListTag = new List<string>();
                myListTag.Add("Bauplatte");
                myListTag.Add("Treppe");
                myEmpty4 = myHit.collider.gameObject;
                // A successful selection is then checked against the active group: result 1 means
                // another group and 2 means no group, and both ask a question instead of
                // proceeding.
                if (myAuswahl.StartAuswaehlen2(myHit.collider.gameObject, myListTag, true))
                {
                    int gcheck = myInactiveScript.gruppeIsKonsistent(gLookAct);
                    if (gcheck == 1)
                    {
                        myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
                    }
                    else if (gcheck == 2)
                    {
                        myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
                    }
                    else
                    {
                        // Only a consistent group sets bAuswahlSelect; in the other two cases the
                        // block below does not run during this call.
                        bAuswahlSelect = true;
                    }
                }
                // myEmpty4 holds the hit object for the tag test below, also in cases where the
                // selection was not accepted.
                myEmpty4 = myHit.collider.gameObject;
            }
        }

        if (bAuswahlSelect)
        {
            if (myEmpty4.tag == "Bauplatte")
            {
                myBauplatte2 = myEmpty4;

                // The plate switches into continued editing, the highlight is removed and iInside
                // is set to 2.
                myBauplatte2.GetComponent<Bauplatte>().fortsetzen();
                myAuswahl.AuswahlAufheben();
                bAuswahlSelect = false;
                iInside = 2;
            }
            else if (myEmpty4.tag == "Treppe")
            {
                GameObject go = myEmpty4;
                Treppe treppeScript = null;
                // Walks up from the hit part, stopping at the first object carrying a Treppe
                // component or when the parent's name starts with Container.
                while (!go.transform.parent.name.StartsWith("Container"))
                {
                    try
                    {
                        treppeScript = go.GetComponent<Treppe>();
                        if (treppeScript != null)
                        {
                            break;
                        }
                        else
                        {
                            go = go.transform.parent.gameObject;
                        }
                    }
                    catch
                    {
                        // If reading the component throws, the search continues one level further
                        // up.
                        go = go.transform.parent.gameObject;       //  ein tiefer gehen
                    }
                }
                if (treppeScript == null)
                {
                    // The loop exits without checking the object directly beneath the Container,
                    // so that object is checked here.
                    treppeScript = go.GetComponent<Treppe>();
                }
                if (treppeScript == null)
                {
                    myInactiveScript.MessageBox("Fehler bei Treppenauswahl!");
                }
                else
                {
                    treppeScript.fortsetzen(myEmpty4);
                }
                myAuswahl.AuswahlAufheben();
                bAuswahlSelect = false;
                iInside = 2;
            }
        }
        // Reset unconditionally so the next press begins with a fresh ray cast.
        bAuswahlSelect = false;

        if (myButtonNeu != null)
        {
            myInactiveScript.deActivate("UntermenueAuswahl");
            myButtonNeu.onClick.RemoveAllListeners();
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
            myButtonAuswahlList.onClick.RemoveAllListeners();
            myButtonNeu = null;
            myButtonAuswahlBlick = null;
            myButtonAuswahlList = null;
            bBauplattenmenue = false;
        }
    }

    /// <summary>
    /// Fills the list panel with one button per plate found directly beneath InstObjekte.
    /// </summary>
    public void OnButtonBauplatteAuswahlListPressed()
    {
        lookStop();
        GameObject myIS = GameObject.Find("InstObjekte");
        // Sized for all children but only the first j entries hold plates; j counts the
        // plate-tagged children.
        GameObject[] bauspl = new GameObject[myIS.transform.childCount];
        int j = 0;
        for  (int i = 0; i < myIS.transform.childCount; i++) {
            if (myIS.transform.GetChild(i).gameObject.tag == "Bauplatte")
            {
                bauspl[j++] = myIS.transform.GetChild(i).gameObject;
            }
        }
        //  Bauplatte liste anlegen
        myAuswahlListe = myMenueAuswahl.transform.Find("VerschiebbarerBereich/ButtonList/Auswahlliste").gameObject;
        myAuswahlListe.SetActive(true);
        // Counts backwards because destroyed children are removed from the hierarchy; the
        // ButtonLeer template is kept.
        for (int i = myAuswahlListe.transform.childCount - 1; i >= 0; i--)
        {
            if (myAuswahlListe.transform.GetChild(i).name != "ButtonLeer")
            {
                Destroy(myAuswahlListe.transform.GetChild(i).gameObject);
            }
        }
        // The template is activated first so that its clones are created active.
        myButtonLeer.gameObject.SetActive(true);
        for (int i = 0; i < j; i++)
        {
            Button myPos = Instantiate(myButtonLeer);
            myPos.gameObject.transform.SetParent(myAuswahlListe.transform, true);
            // The button name equals the plate name, which is how
            // OnButtonBauplatteInAuswahlListPressed finds the plate again.
            myPos.name = bauspl[i].name;
            myPos.GetComponentInChildren<Text>().text = bauspl[i].name;
            eventTrigger = myPos.GetComponent<EventTrigger>();
            AddEventTrigger(OnButtonBauplatteInAuswahlListPressed, EventTriggerType.PointerClick, eventTrigger);
        }
        // With no plates the template itself stays visible and clickable; otherwise it is hidden
        // behind the generated buttons.
        if (j == 0)
        {
            eventTrigger = myButtonLeer.GetComponent<EventTrigger>();
            AddEventTrigger(OnButtonBauplatteInAuswahlListPressed, EventTriggerType.PointerClick, eventTrigger);
        }
        else
        {
            myButtonLeer.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Wraps the action in a new trigger entry and appends it; every call adds one more entry, so
    /// repeated calls on the same trigger fire the action repeatedly.
    /// </summary>
    private void AddEventTrigger(UnityAction<BaseEventData> action, EventTriggerType triggerType, EventTrigger myEventTrigger)
    {
        var trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action(eventData));
        var entry = new EventTrigger.Entry
        {
            callback = trigger,
            eventID = triggerType
        };
        myEventTrigger.triggers.Add(entry);
    }
    /// <summary>
    /// Picks the plate whose name matches the clicked list button and then closes the whole
    /// submenu; clicking ButtonLeer only closes it.
    /// </summary>
    public void OnButtonBauplatteInAuswahlListPressed(BaseEventData data)
    {
        lookStop();
        GameObject myGo = data.selectedObject;
        if (myGo != null && myGo.name != "ButtonLeer")
        {
            GameObject myIS = GameObject.Find("InstObjekte");
            myBauplatte2 = null;
            for (int i = 0; i < myIS.transform.childCount; i++)
            {
                // With duplicate plate names the first matching child wins.
                if (myIS.transform.GetChild(i).gameObject.tag == "Bauplatte" && myIS.transform.GetChild(i).gameObject.name == myGo.name)
                {
                    myBauplatte2 = myIS.transform.GetChild(i).gameObject;
                    break;
                }
            }
            if (myBauplatte2 != null)
            {
                myBauplatte2.GetComponent<Bauplatte>().fortsetzen();
            }
        }
        // Null checks here because this handler may run after another path has already cleared the
        // buttons.
        if (myButtonNeu != null)
        {
            myButtonNeu.onClick.RemoveAllListeners();
        }
        if (myButtonAuswahlBlick != null)
        {
            myButtonAuswahlBlick.onClick.RemoveAllListeners();
        }
        if (myButtonAuswahlList != null)
        {
            myButtonAuswahlList.onClick.RemoveAllListeners();
        }
        myButtonNeu = null;
        myButtonAuswahlBlick = null;
        myButtonAuswahlList = null;
        bBauplattenmenue = false;
        if (myAuswahlListe != null)
        {
            //  Eventtrigger entfernen
            for (int i = myAuswahlListe.transform.childCount - 1; i >= 0; i--)
            {
                // The generated buttons are destroyed while the template only loses its listeners,
                // so it can be cloned again on the next list build.
                Button myButton = myAuswahlListe.transform.GetChild(i).gameObject.GetComponent<Button>();
                myButton.onClick.RemoveAllListeners();
                if (myButton.name != "ButtonLeer")
                {
                    Destroy(myAuswahlListe.transform.GetChild(i).gameObject);
                }
            }
            myAuswahlListe.SetActive(false);
        }
        myInactiveScript.deActivate("UntermenueAuswahl");
        myAuswahlListe = null;
        // The menu references are cleared, so the next opening looks the panel up again.
        myMenueAuswahl = null;
    }

    public void OnButtonBauplatteHelpPressed()
    {
        //  Meldungsbrief öffnen
        myInactiveScript.MessageBoxScroll("Die Bauplatte ist eine Grundplatte,\nauf der andere Objekte aufgebaut werden können.\n" +
	"Sie kann an den Boden, an andere Bauplatten, Schienen oder Würfel angedockt werden.\nTasten:\nd: Drehen (Bauplatte oder Kamera)\ndock: Andocken\n+: vergrößern\n-: verkleinern\nv: verschieben\nmehr: vogesehen für weitere Funktionen\n" +
	"Die jeweilige Vergrößerung ist über dasRaster einstellbar.\nDie Funktionen sind den Gruppen:\n \"hoch\", \"runter\", \"Nord\", \"Süd\", \"West\", \"Ost\" zugeordnet.\n" +
	"fertig: schließt das Menü.\nBauplatte löschen: Löscht die ausgewählte Platte.");

    }

    /// <summary>
    /// Same toggle pattern as the build-plate menu, for the prefab-build submenu with houses,
    /// plants and settlements.
    /// </summary>
    public void OnButtonFertigbauPressed(BaseEventData data) {
        if (!bFertigbaumenue)
        {
            //  Überflüssiges Menü schließen
            if (myObjektbedienung == null)
            {
                myObjektbedienung = gameObject.GetComponent<ObjektBedienung>();
            }
            myObjektbedienung.MenuesLoeschen(myMenue.none);

            if (myInactiveScript.isEnabled("UntermenueFertigbau"))
            {
                return;
            }

            bFertigbaumenue = true;

            myMenueFertigbau = myInactiveScript.GetObject("UntermenueFertigbau");

            //  Buttons finden
            Component[] buttons = myMenueFertigbau.GetComponentsInChildren<Button>(true);
            foreach (Button b in buttons)
            {
                if (b.name == "ButtonHaeuser")
                {
                    myButtonHaeuser = b;
                }
                if (b.name == "ButtonPflanzen")
                {
                    myButtonPflanzen = b;
                }
                if (b.name == "ButtonSiedlungen")
                {
                    myButtonSiedlungen = b;
                }
                if (b.name == "ButtonSelect")
                {
                    myButtonSelect2 = b;
                }
            }
            myButtonHaeuser.onClick.AddListener(OnButtonHaeuserPressed);
            myButtonPflanzen.onClick.AddListener(OnButtonPflanzenPressed);
            myButtonSiedlungen.onClick.AddListener(OnButtonSiedlungenPressed);
            // The select button is cleared of all listeners before wiring, so only
            // OnButtonSelect2Pressed stays attached.
            myButtonSelect2.onClick.RemoveAllListeners();
            myButtonSelect2.onClick.AddListener(OnButtonSelect2Pressed);

            //  Bescheibungsbereich verschieben
            GameObject myVB = myMenueFertigbau.transform.Find("VerschiebbarerBereich").gameObject;
            GameObject go = data.selectedObject;
            if (go != null)
            {
                StartCoroutine(setPos(myVB, go.transform.position - Vector3.up * 65));
            }
            myInactiveScript.activate("UntermenueFertigbau");

            // All three overviews start closed whenever the menu opens.
            bPflanzenuebersicht = false;
            bHaeuseruebersicht = false;
            bSiedlungenuebersicht = false;
        }
        else {
            //  Untermenue rausnehmen
            if (bHausGefunden)
            {
                // Pending pose changes of a found house or plant are written to the batch list
                // before closing; if both flags are set the second call returns at once because
                // the first cleared myObjectAlt.
                batchPosRot(false);
            }
            if (bPflanzeGefunden)
            {
                batchPosRot(false);
            }
            UntermenueHausBearbeitenLoeschen();
            AenderungsmenueLoeschen();
            myAuswahl.AuswahlAufheben();
            FertigbaumenueLoeschen();
        }
    }
    /// <summary>
    /// Applies a recorded batch step to an object without copy or offset.
    /// </summary>
    public void BatchChange(GameObject myObjectA, bool bChan, int iDalt)
    {
        BatchChange(myObjectA, bChan, iDalt, false, Vector3.zero);
    }
    public void BatchChange(GameObject myObjectA, bool bChan, int iDalt, bool bCopy, Vector3 posDiffKop)
    {
        // The current pose is stored before the batch pose is applied, so batchPosRot later sees
        // the difference and records it.
        myObjectAlt = myObjectA;
        myObjectAltPos = myObjectAlt.transform.position;
        myObjectAltRot = myObjectAlt.transform.rotation;

        myInactive = GameObject.Find("InaktivierbareObjekte");
        myBatchScript = myInactive.GetComponent<Batch>();

        myObjectAlt = myObjectA;
        iDscript idscript = myObjectA.GetComponent<iDscript>();
        if (!bCopy) {
            // A normal step bases on the old ID through setBasisR; a copy uses setBasis.
            myBatchScript.setBasisR(iDalt);
        }
        else {
            myBatchScript.setBasis(iDalt);
        }
        Vector3 pos = myBatchScript.getPosition();
        // Vector3.negativeInfinity means the batch holds no position, and the object then stays
        // where it is; a copy offset is added to a stored position.
        if (!pos.Equals(Vector3.negativeInfinity))
        {
            myObjectAlt.transform.position = pos + posDiffKop;
        }
        Quaternion myRotation = Quaternion.identity;
        if (myBatchScript.getRotation(ref myRotation))
        {
            myObjectAlt.transform.rotation = myRotation;
        }
        // After the pose is applied the basis switches to the object's own ID, which is the entry
        // batchPosRot writes to.
        myBatchScript.setBasis(idscript.iD);
        batchPosRot(bChan);
        myBatchScript.stepEnd();
    }
    /// <summary>
    /// Writes position and rotation changes of myObjectAlt into the batch list compared with the
    /// stored pose; bChan true means a change entry is already open.
    /// </summary>
    private void batchPosRot(bool bChan)
    {
        if (myObjectAlt == null)
        {
            return;
        }
        // bOK tracks whether an entry is open: the first change without one overwrites via
        // changeParameter, later changes append; a move plus a turn with bChan false gives
        // changeParameter for Position, then addParameter for Rotation.
        bool bOK = bChan;

        iDscript idscript = myObjectAlt.GetComponent<iDscript>();
        if (myObjectAlt.transform.position != myObjectAltPos)
        {
            if (!bOK)
            {
                //  ab hier wird die Batchliste geändert, d.H. eingetragen oder überschrieben.

                //  A1 Objekt verschoben
                myBatchScript.changeParameter("Position", myObjectAlt.transform.position + myBatchScript.getNegPos(), idscript, myBatchScript.getAttributAltInt("ID"));
                // The stored pose is brought up to date so the same change is not recorded a
                // second time.
                myObjectAltPos = myObjectAlt.transform.position;
                bOK = true;
            }
            else
            {
                // Positions are stored with the batch script's getNegPos offset added, as in the
                // branch above.
                myBatchScript.addParameter("Position", myObjectAlt.transform.position + myBatchScript.getNegPos());
                myObjectAltPos = myObjectAlt.transform.position;
            }
        }
        if (myObjectAlt.transform.rotation != myObjectAltRot)
        {
            if (!bOK)
            {
                //  ab hier wird die Batchliste geändert, d.H. eingetragen oder überschrieben.

                //  Objekt gedreht
                myBatchScript.changeParameter("Rotation", myObjectAlt.transform.rotation, idscript, myBatchScript.getAttributAltInt("ID"));
                myObjectAltRot = myObjectAlt.transform.rotation;
                bOK = true;
            }
            else
            {
                myBatchScript.addParameter("Rotation", myObjectAlt.transform.rotation);
                myObjectAltRot = myObjectAlt.transform.rotation;
            }
        }
        // Without any change and without an open entry, the object is still entered into the list.
        if (!bOK)
            myBatchScript.beginChan(idscript.iD, idscript.iDalt, 0, false, true);  //  trotzdem geänderte Objekt in die Liste
        // Cleared so later calls return immediately until BatchChange sets a new object.
        myObjectAlt = null;
    }

    /// <summary>
    /// Steps the grid index downwards, wrapping from 0 to zulRaster.Length + 1; with three entries
    /// it runs 4, 3, 2, 1, 0, 4, showing b, three values, then a.
    /// </summary>
    public void OnButtonBauplatteRasterPlusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bauplatteRasterIndex == 0)
        {
            // Valid indices are 0 to zulRaster.Length + 1: 0 shows a, the top value shows b, and
            // anything in between shows zulRaster at index minus one.
            bauplatteRasterIndex = zulRaster.Length + 1;
        }
        else
        {
            bauplatteRasterIndex--;
        }
        if (bauplatteRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (bauplatteRasterIndex == zulRaster.Length + 1)
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[bauplatteRasterIndex - 1].ToString();
        }
    }
    /// <summary>
    /// Mirror of the plus handler: steps upwards, wrapping from zulRaster.Length + 1 back to 0.
    /// </summary>
    public void OnButtonBauplatteRasterMinusPressed()
    {
        if (myRasterWert == null)
        {
            myRasterWert = myMenueAuswahl.transform.Find("VerschiebbarerBereich/RasterPanel/Wert").gameObject.GetComponent<Text>();
        }
        if (bauplatteRasterIndex == zulRaster.Length + 1)
        {
            bauplatteRasterIndex = 0;
        }
        else
        {
            bauplatteRasterIndex++;
        }
        if (bauplatteRasterIndex == 0)
        {
            myRasterWert.text = "a";
        }
        else if (bauplatteRasterIndex == zulRaster.Length + 1)
        {
            myRasterWert.text = "b";
        }
        else
        {
            myRasterWert.text = zulRaster[bauplatteRasterIndex - 1].ToString();
        }
    }
    /// <summary>
    /// Maps the grid index to a size: 20 while no grid script is cached, the grid script's value at
    /// index 0, -1 at the top index, and the table value otherwise.
    /// </summary>
    public int GetRasterBauplatte() {
        if (myRasterScript == null)
        {
            return 20;
        }
        if (bauplatteRasterIndex == 0)
        {
            return myRasterScript.GetRaster();
        }
        else if (bauplatteRasterIndex == zulRaster.Length + 1)
        {
            return -1;
        }
        else
        {
            return zulRaster[bauplatteRasterIndex - 1];
        }
    }

    /// <summary>
    /// Opening the house overview first writes pending pose changes of a selected object to the
    /// batch list.
    /// </summary>
    public void OnButtonHaeuserPressed() {
        batchPosRot(false);
        // The overview and its house buttons are looked up on first use only and then cached.
        if (myHaeuseruebersicht == null)
        {
            myHaeuseruebersicht = myButtonHaeuser.gameObject.transform.Find("HaeuserUebersicht").gameObject;
            //  Buttons der Häuser finden
            myButtonHaus1G = myHaeuseruebersicht.transform.Find("VerschiebbarerBereichHaeuser/ButtonHaus1").gameObject;
            myButtonHausRumpfG = myHaeuseruebersicht.transform.Find("VerschiebbarerBereichHaeuser/ButtonHausRumpf").gameObject;
        }
        if (!bHaeuseruebersicht)
        {
            // The plant and settlement overviews and any open change menu are closed so only the
            // house overview is shown.
            if (bPflanzenuebersicht)
            {
                myPflanzenuebersicht.SetActive(false);
                bPflanzenuebersicht = false;
            }
            if (bSiedlungenuebersicht)
            {
                mySiedlungenuebersicht.SetActive(false);
                bSiedlungenuebersicht = false;
            }
            if (bAendermenue) {
                AenderungsmenueLoeschen();
                myAuswahl.AuswahlAufheben();
            }
            myHaeuseruebersicht.SetActive(true);
            bHaeuseruebersicht = true;
        }
        else
        {
            myHaeuseruebersicht.SetActive(false);
            bHaeuseruebersicht = false;
        }
    }
    /// <summary>
    /// Button entry: builds a full house, without batch replay.
    /// </summary>
    public void OnButtonHaus1Pressed()
    {
        Haus1Pressed(false);
    }
    /// <summary>
    /// Stores the pressed button before building so later steps refer to that button.
    /// </summary>
    public void OnButtonHaus1Pressed(GameObject myButton)
    {
        myButtonHaus1G = myButton;
        Haus1Pressed(false);
    }
    /// <summary>
    /// Convenience overloads that fill the remaining parameters with no batch, old ID 0, no copy
    /// and zero offset.
    /// </summary>
    public void Haus1Pressed(bool rumpf)
    {
        Haus1Pressed(rumpf, false, 0);
    }
    public void Haus1Pressed(bool rumpf, bool batch, int iDalt)
    {
        Haus1Pressed(rumpf, batch, iDalt, false, Vector3.zero);
    }
}
