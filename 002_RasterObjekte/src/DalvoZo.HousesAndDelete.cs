using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Button = UnityEngine.UI.Button;
using System;

public partial class DalvoZo : MonoBehaviour {

    // Anbauten am Haus wie Regale oder Trommelwaschmaschinen können auf den Einbau des Hausrumpfes warten,
    // bis das ganze Haus gebaut worden ist. Dies wird von bHausRumpf gesteuert. Wenn true, dann wird gewartet.
    public void Haus1Pressed(bool rumpf, bool batch, int iDalt, bool bCopy, Vector3 pDiffCopy)
    {
        // Folgender Aufruf loescht die Grafikausgabe des Hamburgermenues.
        // Falls eine Objektbedienung noch eingebettet ist (z.B. beim Anzeigen einer Tabellenblattansicht eines Objektes),
        // so wird auch diese weggeschafft, denn man soll ja jetzt von vorne anfangen koennen, ohne dass die alten
        // Hamburgermenues einen stoeren.
        if (!bCopy && !batch)
            myObjektbedienung.MenuesLoeschen(myMenue.none);

        myHaus1 = myVorlagen.transform.Find("Haeuser/Haus1").gameObject;
        GameObject myHausNew = Instantiate(myHaus1);
        GameObject myParentHaus = instObj.transform.Find("Haeuser").gameObject;

        GameObject thisObjektbedienung = myInactiveScript.GetActGruppe();
        // Obacht, bZeiger wird nur gesetzt, wenn das neue Haus an die Position
        // des Menueteils, den man eingeschaltet hat, hinkommen soll:
        myHausNew.GetComponent<Haus1>().bZeiger = !myZeiger.Equals(Vector3.negativeInfinity);
        // Without an active group, the house goes under the global "Haeuser" container. Otherwise
        // it goes under the "Haeuser" node of the group with the same name, which must already
        // exist under "Gruppen".
        if (thisObjektbedienung == null)
        {
            myHausNew.transform.SetParent(myParentHaus.transform);
        }
        else
        {
            GameObject myParentHausObjBed = instObj.transform.Find("Gruppen/" + thisObjektbedienung.name + "/Haeuser").gameObject;
            myHausNew.transform.SetParent(myParentHausObjBed.transform);
        }
        Haus1 myHaus1Script = myHausNew.GetComponent<Haus1>();
        if (rumpf)
            myHaus1Script.myButtonHausG = myButtonHausRumpfG;
        else
            myHaus1Script.myButtonHausG = myButtonHaus1G;

        if (rumpf)
            myHaus1Script.bHausRumpf = true;

        if (batch) // Im Batchmodus wird das Haus ggf. positioniert
        {
            myHaus1Script.batch = true;
            if (bCopy)
            {
                // The base iD has to be set before the position is queried, because getPosition
                // and getLocalPosition are read relative to this basis.
                if (iDalt != 0)
                    myBatchScript.setBasisC (iDalt);
                // negativeInfinity serves as the marker for "no local position recorded". In that
                // case the world position plus pDiffCopy is used; otherwise the recorded local
                // position is used, relative to the parent set above.
                if (myBatchScript.getLocalPosition().Equals(Vector3.negativeInfinity))
                    myHausNew.transform.position = myBatchScript.getPosition() + pDiffCopy;
                else myHausNew.transform.localPosition = myBatchScript.getLocalPosition();
                myHaus1Script.bCopy = true;
                myHaus1Script.iDOri = iDalt;
            }
            else
            {
            /* Im Batchbetrieb muss hier auf das iD der Basis geachtet werden. Sonst setzt sich die Reihenfolge des 
            Replay durcheinander. Dann fehlt ein Objekt. Dies kann besonders bei Dachbaustein, Treppen
            und Befestigungen auftreten, wenn man nicht auf die Basis achtet.
            */
            if (iDalt != 0)
                myBatchScript.setBasisR(iDalt);
            // setPosReleased is queried here and again further down after the positioning. The
            // camera repositioning below depends on it too.
            if (myBatchScript.setPosReleased()) // Also ein Dach, eine Decke oder ein neuer Treppendurchbruch
            {
                LookAt(myHausNew.transform.position);
                if (myBatchScript.getLocalPosition().Equals(Vector3.negativeInfinity))
                    myHausNew.transform.position = myBatchScript.getPosition() + pDiffCopy;
                else myHausNew.transform.localPosition = myBatchScript.getLocalPosition();
            }
            else // Zu diesem Zweck wird die alte position gespeichert, ohne dass die Methode "speichIdAdd" aufgerufen wird!
            {
                if (myBatchScript.getLocalPosition().Equals(Vector3.negativeInfinity))
                    myHausNew.transform.position = myBatchScript.getPosition() + pDiffCopy;
                else myHausNew.transform.localPosition = myBatchScript.getLocalPosition();
            }
            }
            // Die Kamera wird vor das letzte gewählte Wandstück gestellt, sofern nicht aus einer Kopie heraus ein Haus erzeugt wird:
            if (!bCopy && myBatchScript.setPosReleased()) // Nur dem ersten Dachobjekt wird die Kamera vorganestellt.
                Nachfahren45(-transform.forward * 100f);
        } // Ende des Batchmodus
        else
        {
            // Folgendes ist NEU: Während Haus() öffnet die Wand mit der Position, welche für den Neubau eines Teiles vor-
            // gegeben wurde. Die Position wird normalerweise von der Kamera bei "OnButtonHaus1" kommend erworben.
            if (!GetZeiger().Equals(Vector3.negativeInfinity))
            {
                myHausNew.transform.position = GetZeiger();
                Nachfahren(GetZeiger() - transform.position - transform.forward*150 + Vector3.up*5); // Die Nachfahrvorschrift beisst sich mit der Gameobject.Find-Anweisung im Sinne der CPU-Zeit. Deshalb wird die Nachfahrvorschrift erledigt, der Zeiger aber entfernt.
                // Uses the pointer position and then removes the pointer, so a later call falls
                // back to the camera position.
                destroyZeiger();
            }
            else
            {
                // Dann soll die wand von der Stelle der Bodenplatte ausgehend ohne Verschiebung platziert werden.
                myHausNew.transform.position = transform.position + pDiffCopy;
            }
            // Falls man ein Haus auf der Bodenplatte erzeugt, dann soll dies im Abstand von 4.4,(besser 4.5) aufwachsen.
            // Das kommt z.B. von der Spiegelung eines zweiten Hauses. Handelt es sich nicht um die Bodenplatte, dann soll keine
            // Verschiebung stattfinden, denn sie ist nicht nötig, wie bei den Objekten, die von der Seite gebaut werden.
            if (gLookAct != null && gLookAct.name != "Bauplatte1" && myZeiger.Equals(Vector3.negativeInfinity))
            {
                myHausNew.transform.position = new Vector3(gLookAct.transform.position.x, myHausNew.transform.position.y, gLookAct.transform.position.z);
            }
        } // Ende des Live-Betriebs

        // Um den Kameramann vor der Haus-Einfüg-Verzerrung zu schuetzen (Wand verkleinert sich beim Entstehen gar auf null), 
        // stelle ihm einen Baum vor die Nase:
        transform.position -= 5 * transform.forward;
        if (!bCopy) // Sofern aus einer Kopie heraus das Haus erzeugt wird, soll nicht der Blickwinkel geändert werden.
            LookAt(myHausNew.transform.position);

        // The name gets a running number from the inactive-objects script. Other code finds
        // objects by path names, so the name has to be unique.
        myHausNew.name = "Haus" + myInactiveScript.GetHausNummer();
        myHaus1Script.pDiffCopy = pDiffCopy; // Hier ist pDiffCopy das Differenzenmaß zur Maus, wenn es vorher ein Haus gab.
        // iDalt is stored even when it is 0, meaning no previous object.
        myHaus1Script.iDalt = iDalt; // Nolens volens wird dieser Zahl immer geschrieben, auch wenn noch nichts alter da ist.
        myHausNew.SetActive(true);

        // Falls es einen Button zur Behandlung der Haeuserliste gab, so wird dieser jetzt bereinigt. Man kann ja genausogut in
        // Haus1.cs Schalter auffahren, um die Häuserliste wieder zu öffnen. Ob es dort geschieht, ist auch egal.
        // Wichtig ist jedoch auch, den Knopf zur Schaltung des Gesamtmenues auszumachen.

        if (!batch && myButtonHaeuser != null) // Im Batchmodus wird die Knopfzuordnung nicht veraendert und nichts ausgeschaltet.
        {
            myButtonHaeuser.onClick.RemoveAllListeners();
            myButtonPflanzen.onClick.RemoveAllListeners();
            myButtonSiedlungen.onClick.RemoveAllListeners();
            myInactiveScript.deActivate ("UntermenueFertigbau");
            myButtonHaeuser = null;
            myButtonPflanzen = null;
            myButtonSiedlungen = null;
            myHaeuseruebersicht.SetActive(false);
            if (myPflanzenuebersicht != null)
                myPflanzenuebersicht.SetActive(false);
            if (mySiedlungenuebersicht != null)
                mySiedlungenuebersicht.SetActive(false);
            bPflanzenuebersicht = false;
            bSiedlungenuebersicht = false;
            bFertigbaumenue = false;
        }
    } // Ende von Haus1Pressed

    public void OnButtonHausRumpfPressed()
    {
        // No overload of Haus1Pressed with one argument appears in this class part.
        Haus1Pressed(true);
    }
    public void OnButtonHausRumpfPressed(GameObject myButton)
    {
        myButtonHausRumpfG = myButton;
        Haus1Pressed(true);
    }

    public void OnButtonPflanzenPressed()
    {
        // Ends a running translate or rotate recording before the overview is switched.
        batchPosRot(false);
        if (myPflanzenuebersicht == null)
            myPflanzenuebersicht = myButtonPflanzen.gameObject.transform.Find("PflanzenUebersicht").gameObject;

        // Toggle: a second press closes the plant overview. Opening it closes the house and
        // settlement overviews and any open edit menu, so only one overview is visible at a time.
        if (!bPflanzenuebersicht)
        {
            if (bHaeuseruebersicht)
                myHaeuseruebersicht.SetActive(false);
            if (bSiedlungenuebersicht)
                mySiedlungenuebersicht.SetActive(false);
            if (bAendermenue)
            {
                AenderungsmenueLoeschen();
                myAuswahl.AuswahlAufheben();
            }
            bHaeuseruebersicht = false;
            bSiedlungenuebersicht = false;
            myPflanzenuebersicht.SetActive(true);
            bPflanzenuebersicht = true;
        }
        else
        {
            myPflanzenuebersicht.SetActive(false);
            bPflanzenuebersicht = false;
        }

    } // Ende von OnButtonPflanzenPressed()

    // Ermöglicht, dass PFlanzenmenues in Gang gesetzt wird:
    public void OnButtonSelect2Pressed()
    {
        // Falls noch keine Auswahl getroffen worden ist, wird alles Menuemachen gestoppt:
        if (!bAuswahlSelect2)
        {
            bHausGefunden = false;
            bPflanzeGefunden = false;
            RaycastHit myRaycastHit;
            Ray myRay = new Ray();
            // Lazy fallback for when the camera transform has not been set yet.
            if (myTransform == null)  // myTransform ist die Transform-Komponente der Hauptkamera.
                myTransform = transform;
            myRay.origin = myTransform.position;
            myRay.direction = myTransform.forward;
            // The ray runs from the camera along its view direction, up to 10000 units. Only the
            // first hit counts.
            if (Physics.Raycast(myRay, out myRaycastHit, 10000f))
            {
                myAuswahl.myPosition = myRaycastHit.collider.transform.position;
                myAuswahl.durchmesser = 1;
                myListTag = new List<string>();
                myListTag.Add("Dachteil");
                myListTag.Add("wandwuerfel");
                myListTag.Add("Bauplatte");
                myListTag.Add("Pflanze");
                myEmpty2 = myRaycastHit.collider.gameObject;
                if (myAuswahl.StartAuswaehlen2(myRaycastHit.collider.gameObject, myListTag))
                {
                    // 1 means another group and 2 means no group; in both cases only a question
                    // box appears and bAuswahlSelect2 stays false.
                    int iErg = myInactiveScript.gruppeIsKonsistent(gLookAct);
                    if (iErg == 1)
                    {
                        myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?",
                            new myCheckDelegate(myInactiveScript.myCheckboxReturn));
                    }
                    else
                    if (iErg == 2)
                    {
                        myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?",
                            new myCheckDelegate(myInactiveScript.myCheckboxReturn));
                    }
                    else // Es wurde ein Hausteil markiert. Hier muss dann auch die Leiste mit den Bedienungsknoepfen eingeblendet
                    // werden. Dies geschieht im Unterskript Auswahl.cs

                    {
                        // Dazu muss jedoch bekanntgemacht werden, dass das Tag ge-passt hat:aktiviert werden:
                        bool bTag = false;
                        GameObject obParent;
                        switch (myRaycastHit.collider.gameObject.tag)
                        {
                            case "Pflanze":
                                myObjectAlt = myRaycastHit.collider.gameObject;
                                bPflanzeGefunden = true;
                                bTag = true;
                                break;
                            case "Dachteil":
                            case "Bauplatte":
                            case "wandwuerfel":
                                obParent = myRaycastHit.collider.gameObject.transform.parent.gameObject;
                                myObjectAlt = obParent;
                                // Climbs the parent chain of the hit collider until it reaches the
                                // "Haeuser" container. myObjectAlt trails one step behind
                                // obParent, so on success it holds the direct child of "Haeuser",
                                // which is the whole house rather than the wall cube or roof part
                                // that was hit.
                                while (true)
                                {
                                    if (obParent.name == "Haeuser")
                                    {
                                        bHausGefunden = true;
                                        bTag = true;
                                        myObjectAltPos = myObjectAlt.transform.position;
                                        myObjectAltRot = myObjectAlt.transform.rotation;
                                        break;
                                    }
                                    myObjectAlt = obParent;
                                    // The loop also ends at the scene root or at "InstObjekte",
                                    // with bHausGefunden left false. This keeps a hit outside any
                                    // house from looping forever; the click is then treated as no
                                    // selection.
                                    if (obParent.transform.parent == null) break;
                                    obParent = obParent.transform.parent.gameObject;
                                    if (obParent.name == "InstObjekte")
                                        break;
                                }
                                break;
                        }
                        if (bTag) // Die weitere Behandlung wird an Auswahl abgegeben.
                            bAuswahlSelect2 = true; // Die angeklickte Figur kann jetzt im Sinne von Select2 verändert werden.
                    }
                }
            }
        }
        else // Falls bereits etwas angeklickt wurde, dann stoppo TranslateRotate zum Merken der Position.
             // und die Rotation des Hauses
        {
            // On a second press while something is selected, the running position and rotation
            // recording is stopped.
            batchPosRot(false);
        }

        if (bAuswahlSelect2)
        {
            if (!bAendermenue)
            {
                GameObject myVerschiebbarerBereichGO = null;
                // Plants get no edit menu; their own script continues right away and the selection
                // is cleared at once.
                if (!bPflanzeGefunden)
                {
                    myInactiveScript.activate("UntermenueAendern");
                    bAendermenue = true;
                    // Nun wird der verschiebbare Bereich des neuen Unter-Unter-Menues zum
                    // Vorschein gebracht. Position ist die des Buttons an der rechten Seite
                    // des Bildschirms. Leider muss diese
                    // Zeichnung verspätet erfolgen, da das Menue im Script von Inaktivobjekt.cs
                    // auf Objektgröße aktiviert wird.
                    myVerschiebbarerBereichGO = myInactiveScript.GetObject("UntermenueAendern").transform.Find("VerschiebbarerBereich").gameObject;
                    // The area is placed 72 units below the Select2 button. The coroutine sets the
                    // same position again later, because the menu only gets its final size after
                    // activation.
                    myVerschiebbarerBereichGO.transform.position = myButtonSelect2.transform.position - new Vector3(0, 72, 0);
                    GameObject myObjektText1 = myVerschiebbarerBereichGO.transform.Find("Objekttext").gameObject;
                    myObjektText1.GetComponent<Text>().text = myObjectAlt.name;
                    StartCoroutine(setPos(myVerschiebbarerBereichGO, myButtonSelect2.transform.position - new Vector3(0, 72, 0)));
                }
                else // Hier wird die Auswahl nicht an Auswahl abgegeben, denn es gibt nichts zu Entscheiden bei pflanzen.
                     // Stattdessen wird sofort fortgesetzt.
                {
                    Pflanze myPflanzeScript = myObjectAlt.GetComponent<Pflanze>();
                    myPflanzeScript.myButtonPflanzeObjektG = myButtonSelect2.gameObject;
                    myPflanzeScript.fortsetzen(true);
                    myAuswahl.AuswahlAufheben();
                    bAuswahlSelect2 = false;
                }
                if (bHaeuseruebersicht)
                {
                    myHaeuseruebersicht.SetActive(false);
                    bHaeuseruebersicht = false;
                }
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
                // myVerschiebbarerBereichGO is only set in the house branch. bHausGefunden and
                // bPflanzeGefunden rule each other out, so this access happens only after that
                // branch has run.
                if (bHausGefunden)
                {
                    myDeleteButton = myVerschiebbarerBereichGO.transform.Find("ButtonDelete").gameObject.GetComponent<Button>();
                    myDeleteButton.onClick.AddListener(OnButtonObjektDeletePressed);
                    myRotateButton = myVerschiebbarerBereichGO.transform.Find("ButtonRotate").gameObject.GetComponent<Button>();
                    myRotateButton.onClick.AddListener(OnButtonObjektRotatePressed); 
                    myModifyButton = myVerschiebbarerBereichGO.transform.Find("ButtonModify").gameObject.GetComponent<Button>();
                    myModifyButton.onClick.AddListener(OnButtonHausModifyPressed);
                    myTranslateButton = myVerschiebbarerBereichGO.transform.Find("ButtonTranslate").gameObject.GetComponent<Button>();
                    myTranslateButton.onClick.AddListener(OnButtonObjectTranslatePressed);
                    // Select3 muss schon vorher entfernt worden sein, denn es gibt nur die überflüssigen Knöpfe für move, select1 (rücknehmen), select3
                    // und park (moveold), die es in diesem kleineren Menue nicht gibt.
                }
            }
            else // Falls The Unterunterunter-Menue schon eingeblendet ist, dann wird alles gelöscht.
            {
                // Pressing again while the edit menu is shown closes it and its house-edit
                // submenu.
                myAuswahl.AuswahlAufheben();
                UntermenueHausBearbeitenLoeschen(); // Falls es geöffnet wurde.
                AenderungsmenueLoeschen();
                myAuswahl.AuswahlAufheben();
            }
        }
        else // Eine Auswahl hat nicht stattgefunden. Dann musst du den Unter-Unter-Menue aufheben,
             // damit der Benutzer es merkt. Hiermit ist das Untermenue Objektbedienung.cs gemeint.
        {
            // Das Menue muss hier geloescht werden. Dis geschieht beim wiederholten Aufruf in "Auswahl.cs".
            myAuswahl.AuswahlAufheben();
            // Without a selection, the object control bar is shown again so the user can start
            // over.
            if (myObjektbedienung != null)
                myObjektbedienung.ObjektbedienungEinblenden();
            myInactiveScript.MessageBox("Leider kein Fertigbauteil selektiert, Abbruch.");
        }
    } // Ende von OnButtonSelect2Pressed

    public void OnButtonSiedlungenPressed()
    {
        batchPosRot(false);
        if (mySiedlungenuebersicht == null)
            mySiedlungenuebersicht = myButtonSiedlungen.gameObject.transform.Find("SiedlungenUebersicht").gameObject;

        if (!bSiedlungenuebersicht)
        {
            if (bHaeuseruebersicht)
            {
                myHaeuseruebersicht.SetActive(false);
                bHaeuseruebersicht = false;
            }
            if (bPflanzenuebersicht)
            {
                myPflanzenuebersicht.SetActive(false);
                bPflanzenuebersicht = false;
            }
            if (bAendermenue)
            {
                AenderungsmenueLoeschen();
                myAuswahl.AuswahlAufheben();
            }
            mySiedlungenuebersicht.SetActive(true);
            bSiedlungenuebersicht = true;
        }
        else
        {
            mySiedlungenuebersicht.SetActive(false);
            bSiedlungenuebersicht = false;
        }
    }

    // Ermöglicht, dass Aktorenmenues in Gang gesetzt wird:
    public void OnButtonSelect3Pressed()
    {
        // Das Menue muss hier NICHT geloescht werden. Dis geschieht beim wiederholten Aufruf in "Auswahl.cs".
        bGefunden = false;
        RaycastHit myRaycastHit;
        Ray myRay = new Ray();
        if (myTransform == null)
            myTransform = transform;
        myRay.origin = myTransform.position;
        myRay.direction = myTransform.forward;
        if (Physics.Raycast(myRay, out myRaycastHit, 10000f))
        {
            // Stopped before selecting, so that looking around does not keep running during the
            // generator selection.
            lookStop(); // Falls ich einen weg-beton-ten Strang anfasse, wird der warme Klimawert falsch errechnet
            myAuswahl.myPosition = myRaycastHit.collider.transform.position;
            myAuswahl.durchmesser = 1;
            myListTag = new List<string>();
            myListTag.Add("Kugelgenerator");
            myEmpty2 = myRaycastHit.collider.gameObject;
            if (myAuswahl.StartAuswaehlen2(myRaycastHit.collider.gameObject, myListTag))
            {
                int iErg = myInactiveScript.gruppeIsKonsistent(gLookAct);
                if (iErg == 1)
                {
                    myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?",
                        new myCheckDelegate(myInactiveScript.myCheckboxReturn));
                }
                else
                if (iErg == 2)
                {
                    myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?",
                        new myCheckDelegate(myInactiveScript.myCheckboxReturn));
                }
                else
                {
                // bGefunden was reset at the start; it can only become true on a consistent
                // group.
                bGefunden = false;
                    switch (myRaycastHit.collider.gameObject.tag)
                    {
                        case "Kugelgenerator":
                            myObjectAlt = myRaycastHit.collider.gameObject;
                            bGefunden = true;
                            myObjectAltPos = myObjectAlt.transform.position;
                            myObjectAltRot = myObjectAlt.transform.rotation;
                            break;
                    }
                }
            }
        }
        // If the raycast missed, myRaycastHit has its default value, so this branch relies on
        // bGefunden having been reset.
        if(bGefunden)
        {
            UntermenueAktorenLoeschen();
            myAuswahl.AuswahlAufheben();
            // Uses the collider from the raycast above. The Kugelgenerator component is looked up
            // two levels above the hit collider, not on the tagged object itself.
            myRaycastHit.collider.transform.parent.parent.gameObject.GetComponent<Kugelgenerator>().fortsetzen();
        }
        else
        {
            myAuswahl.AuswahlAufheben();
            myInactiveScript.MessageBox("Leider kein Kugelgenerator ausgewählt.");
        }
    } // Ende von OnButtonSelect3Pressed

    public void OnButtonObjektDeletePressed()
    {
        OnButtonObjektDeletePressed(false, myObjectAlt);
    }

    public void OnButtonObjektDeletePressed(bool batch, GameObject myObjectAlt2)
    {
        // Es folgt zunächst der Speicher-Teil wegen der Versionenkontrolle:
        myBatchScript.deleteStep(myObjectAlt2.GetComponent<iDscript>().iD, "");
        // Link entries in other objects that point into this subtree must be removed while the
        // subtree still exists. Destroy below would otherwise leave dangling targets in the
        // neighbours' link lists.
        LDelTree(myObjectAlt2);
        Destroy(myObjectAlt2);
        // In batch mode no menus are touched, because replay calls this inside a loop over target
        // objects.
        if (!batch) // Im Batch-Modus kommen die Objekte weiterhin als Zielobjekte in einer for-Schleife vor.
        {
            AenderungsmenueLoeschen();
            myAuswahl.AuswahlAufheben();
            FertigbaumenueLoeschen();
        }
    } // Ende von OnButtonObjektDeletePressed

    void AenderungsmenueLoeschen()
    {
        if (myDeleteButton != null)
            myDeleteButton.onClick.RemoveAllListeners();
        if (myRotateButton != null)
            myRotateButton.onClick.RemoveAllListeners();
        if (myModifyButton != null)
            myModifyButton.onClick.RemoveAllListeners();
        if (myTranslateButton != null)
            myTranslateButton.onClick.RemoveAllListeners();

        // References are cleared so the next selection has to wire up the buttons again and no
        // listener is registered twice.
        myDeleteButton = null;
        myRotateButton = null;
        myModifyButton = null;
        myTranslateButton = null;
        if (bRotateToggle)
        {
            myWinkelauswahl.SetActive(false);
            bRotateToggle = false;
        }
        if (bTranslateToggle)
        {
            myVerschiebemenue.SetActive(false);
            bTranslateToggle = false;
        }
        myInactiveScript.deActivate("UntermenueAendern");
        bAendermenue = false;
        // Closing the edit menu also ends the Select2 selection.
        bAuswahlSelect2 = false;
    } // Ende von AenderungsmenueLoeschen

    void FertigbaumenueLoeschen()
    {
        // Returns early when the prefab menu is not open, because the button references below are
        // then already null.
        if (!bFertigbaumenue)
            return;

        if (bHaeuseruebersicht)
        {
            myHaeuseruebersicht.SetActive(false);
            bHaeuseruebersicht = false;
        }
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

        bFertigbaumenue = false;
        myButtonHaeuser.onClick.RemoveAllListeners();
        myButtonPflanzen.onClick.RemoveAllListeners();
        myButtonSiedlungen.onClick.RemoveAllListeners();
        myButtonSelect2.onClick.RemoveAllListeners();
        myButtonHaeuser = null;
        myButtonPflanzen = null;
        myButtonSiedlungen = null;
        myButtonSelect2 = null;
        myInactiveScript.deActivate("UntermenueFertigbau");
    } // Ende von FertigbaumenueLoeschen

    void UntermenueAktorenLoeschen()
    {
        bUntermenueAktoren = false;
        // myButtonBombe serves as the marker that the actor menu is wired up. The other buttons
        // are assumed to be set along with it.
        if(myButtonBombe != null)
        {
            myButtonBombe.onClick.RemoveAllListeners();
            myButtonKugelgenerator.onClick.RemoveAllListeners();
            myButtonSelect3.onClick.RemoveAllListeners();
            myButtonBombe = null;
            myButtonKugelgenerator = null;
            myButtonSelect3 = null;
            myInactiveScript.deActivate("UntermenueAktoren");
        }
    } // Ende von UntermenueAktorenLoeschen

    // Die folgende Methode schaut auf die Links innerhalb des Baumes und löscht das eigene Link im entfernten ZielObjekt
    // vor dem LDel-Aufruf:
    public void LDelTree(GameObject myObject)
    {
        // Recursion stops at a "GLink(Clone)" child. Its children are not searched further, and
        // only the link itself is handed to LDel.
        for (int i = 0; i < myObject.transform.childCount; i++)
        {
            GameObject myObjectCh = myObject.transform.GetChild(i).gameObject;
            if (myObjectCh.name == "GLink(Clone)")
                LDel(myObjectCh);
            else
                LDelTree(myObjectCh);
        }
    }

    // Folgende Methode soll helfen, ein gelöschtes Zielobjekt im Nachbarobjekt zu löschen:
    private void LDel(GameObject myObject)
    {
        GLink myGLink = myObject.GetComponent<GLink>();
        GameObject myObjectC = null;
        try
        {
            // GameObject.Find only finds active objects. An inactive or renamed target therefore
            // shows up here as a wrong-path message, not as an exception.
            myObjectC = GameObject.Find(myGLink.myCLink.pfadNameZiel);
        }
        catch
        {
        }
        if (myObjectC == null)
        {
            myInactiveScript.MessageBox("Falscher Zielpfad: " + myGLink.myCLink.pfadNameZiel);
            return;
        }
        LLink myLLinkScript = null;
        try
        {
            myLLinkScript = myObjectC.GetComponent<LLink>();
        }
        catch
        {
        }
        // If the target object has no LLink itself, the link script is also looked for one level
        // higher, on its parent.
        if (myLLinkScript == null)
        {
            try
            {
                myLLinkScript = myObjectC.transform.parent.gameObject.GetComponent<LLink>();
            }
            catch
            {
            }
            if (myLLinkScript == null)
            {
                myInactiveScript.MessageBox("Link-Skript fehlt: " + myGLink.myCLink.pfadNameZiel + "/" + myObjectC.transform.parent.gameObject.name);
                return;
            }
        }

        // Removes this object's path from the target's link list, so the target no longer refers
        // to the deleted object.
        myLLinkScript.delLink(myGLink.myCLink.myPfad);
    } // Ende von LDel

    // Für Pflanzen und Gebäude vorgesehen.
    public void OnButtonObjektRotatePressed()
    {
        // Falls der Unter-Unter-Menue schon mal aufgemacht wurde, wird alles zu machen:
        if (!bMSperre)
        {
            UntermenueHausBearbeitenLoeschen();
            myAuswahl.AuswahlAufheben();
        }
        if (myInactiveScript == null)
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
        }
        // Falls die Verschubanzeigeschaltfläche mal betätigt worden ist, soll sie sogar abgeschaltet werden:
        myWinkelauswahl = myRotateButton.transform.Find("SliderRotate").gameObject; // myWinkelauswahl ist der Slider
        if (bTranslateToggle)
        {
            bTranslateToggle = false;
            myVerschiebemenue.SetActive(false);
        }
            if (!bRotateToggle)
        {
            myWinkelauswahl.SetActive(true);
            sliderScriptRotate = myWinkelauswahl.GetComponent<Slider>();
            GameObject myWertGO = myInactiveScript.GetObject("UntermenueAendern").transform.Find("VerschiebbarerBereich/ButtonRotate/SliderRotate/Panel/Wert").gameObject;
            wertRotate = myWertGO.GetComponent<Text>();
            // The starting rotation is saved when the slider opens; all later slider values refer
            // to it.
            mQuad = myObjectAlt.transform.rotation;
        }
        else
        {
            myWinkelauswahl.SetActive(false);
        }
        bRotateToggle = !bRotateToggle;
    } // Ende von OnButtonObjektRotatePressed

    public void OnValueRotateChanged(float value)
    {
        // Reads the slider value directly instead of the value parameter. The snapping below then
        // catches small deviations around 0, 90 and -90 degrees. For example, 89.2 becomes 90 and
        // -1.3 becomes 0, while 87.0 stays 87.0.
        fRotate = sliderScriptRotate.value;
        // Die kleinen Winkel als Nachkommastellen werden herausaddiert.
        if (fRotate < 1.5f && fRotate > -1.5f)
            fRotate = 0;
        if (fRotate < 91.5f && fRotate > 88.5f)
            fRotate = 90;
        if (fRotate < -88.5 && fRotate > -91.5)
            fRotate = -90;
        wertRotate.text = fRotate + "";
        Quaternion qRot = Quaternion.Euler(0, fRotate, 0);
        // The slider angle is always applied to mQuad, the rotation stored when the rotate menu
        // was opened, and never to the current rotation. Moving the slider several times therefore
        // does not add up: 30 then 45 gives 45 degrees relative to the start, not 75.
        myObjectAlt.transform.rotation = qRot * mQuad; // Hier wird die Rotation festgestellt. myObjectAlt bleibt die originale Transform-Rotation außen vor.

        // Persistente Daten erzeugen. Wegen dieser Datenspeicherung muss aber die Wertschreibung jedesmal kommen

        eintrBatch();
    } // Ende von OnValueRotateChanged

    // Für die Wände vorgesehen. Es werden die Löcher im Dach oder an der Tür oder auch nichts verändert.
    public void OnButtonHausModifyPressed()
    {
        // Im Falle der Veranlassung des Unterunter-Menues durch Drehung schaltest du das Dreh-Menue ab.
        if (bRotateToggle)
        {
            myWinkelauswahl.SetActive(false);
            bRotateToggle = false;
        }
        if (bTranslateToggle)
        {
            bTranslateToggle = false;
            myVerschiebemenue.SetActive(false);
        }
        myBeschriftungsobjekt = null;
        myButtonFenster = null;
        myButtonTueren = null;
            
        GameObject myVerschiebbarerBereichGO = myInactiveScript.GetObject("UntermenueHausBearbeiten").transform.Find("VerschiebbarerBereich").gameObject;

        // Only wall cubes (windows and doors) and base plates (stairs and roof) switch buttons on.
        // For other tags, the buttons keep their last state, and the label shows "nichts".
        switch (myEmpty2.tag)
        {
            case "wandwuerfel":
                myBeschriftungsobjekt = myEmpty2.transform.parent.gameObject;
                myButtonFenster = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonFenster").gameObject;
                myButtonFensterScript = myButtonFenster.GetComponent<Button>();
                myButtonFensterScript.interactable = true;
                myButtonTueren = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonTueren").gameObject;
                myButtonTuerenScript = myButtonTueren.GetComponent<Button>();
                myButtonTuerenScript.interactable = true;
                myButtonTreppen = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonTreppen").gameObject;
                myButtonTreppenScript = myButtonTreppen.GetComponent<Button>();
                myButtonTreppenScript.interactable = false;
                myButtonDach = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonDach").gameObject;
                myButtonDachScript = myButtonDach.GetComponent<Button>();
                myButtonDachScript.interactable = false;
                break;
            case "Bauplatte":
                myBeschriftungsobjekt = myEmpty2.transform.parent.gameObject; 
                myButtonFenster = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonFenster").gameObject;
                myButtonFensterScript = myButtonFenster.GetComponent<Button>();
                myButtonFensterScript.interactable = false;
                myButtonTueren = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonTueren").gameObject;
                myButtonTuerenScript = myButtonTueren.GetComponent<Button>();
                myButtonTuerenScript.interactable = false;
                myButtonTreppen = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonTreppen").gameObject;
                myButtonTreppenScript = myButtonTreppen.GetComponent<Button>();
                myButtonTreppenScript.interactable = true;
                myButtonDach = myVerschiebbarerBereichGO.transform.Find("GruppeHorizontal/ButtonDach").gameObject;
                myButtonDachScript = myButtonDach.GetComponent<Button>();
                myButtonDachScript.interactable = true;
                break;
        }
        if (!bUntermenueHausBearbeiten)
        {
        myInactiveScript.activate("UntermenueHausBearbeiten");
        bUntermenueHausBearbeiten = true;
            // Nun wird der verschiebbare Bereich zum
            // Vorschein gebracht. Position ist die des Buttons an der rechten Seite
            // des Bildschirms. Leider muss diese
            // Zeichnung verspätet erfolgen, da der Menue im Script von Inaktivobjekt.cs
            // auf Objektgröße aktiviert wird.
            StartCoroutine(setPos(myVerschiebbarerBereichGO, myModifyButton.transform.position - new Vector3(0, 95, 0)));
            Text Wertausgabefeld = myVerschiebbarerBereichGO.transform.Find("Objekttext").gameObject.GetComponent<Text>();
            if (myBeschriftungsobjekt != null)
                Wertausgabefeld.text = myBeschriftungsobjekt.name;
            else
                Wertausgabefeld.text = "nichts";
        }
        else
        {
            UntermenueHausBearbeitenLoeschen();
        }
    } // Ende von OnButtonHausModifyPressed

    private void UntermenueHausBearbeitenLoeschen()
    {
        // Does nothing if the menu is not open, so it is safe to call several times.
        if (!bUntermenueHausBearbeiten)
            return;
        if (bFensterUebersicht)
        {
            myFensterUebersicht.SetActive(false);
            bFensterUebersicht = false;
        }
        if (bTuerUebersicht)
        {
            myTuerUebersicht.SetActive(false);
            bTuerUebersicht = false;
        }
        myInactiveScript.deActivate("UntermenueHausBearbeiten");
        if (myButtonFensterScript != null)
            myButtonFensterScript.interactable = false;
        if (myButtonTuerenScript != null)
            myButtonTuerenScript.interactable = false;
        bUntermenueHausBearbeiten = false;
    } // Ende von UntermenueHausBearbeitenLoeschen

    public void OnShowFensterUebersichtPressed()
    {
        // Window and door overviews rule each other out; opening one closes the other.
        if (!bFensterUebersicht)
        {
            if (bTuerUebersicht)
            {
                myTuerUebersicht.SetActive(false);
                bTuerUebersicht = false;
            }
            GameObject myUntermenueHausBearbeiten = myInactiveScript.GetObject("UntermenueHausBearbeiten");
            myFensterUebersicht = myUntermenueHausBearbeiten.transform.Find("VerschiebbarerBereich/GruppeHorizontal/ButtonFenster/FensterUebersicht").gameObject;
            myFensterUebersicht.SetActive(true);
            bFensterUebersicht = true;
        }
        else
        {
            myFensterUebersicht.SetActive(false);
            bFensterUebersicht = false;
        }
    }

    // Falls die Tueruebersicht auf dem Bildschirm ist, wird sie ausgemacht.
    public void OnShowTuerUebersichtPressed()
    {
        if (!bTuerUebersicht)
        {
            if (bFensterUebersicht)
            {
                myFensterUebersicht.SetActive(false);
                bFensterUebersicht = false;
            }
            GameObject myUntermenueHausBearbeiten = myInactiveScript.GetObject("UntermenueHausBearbeiten");
            myTuerUebersicht = myUntermenueHausBearbeiten.transform.Find("VerschiebbarerBereich/GruppeHorizontal/ButtonTueren/TuerenUebersicht").gameObject;
            myTuerUebersicht.SetActive(true);
            bTuerUebersicht = true;
        }
        else
        {
            myTuerUebersicht.SetActive(false);
            bTuerUebersicht = false;
        }
    }

    // Wird aufgerufen, um ein Fenster in eine Gebäudewand einzusetzen.
    public void OnButtonMakeFensterPressed(int i)
    {
        // Vorlage, EmptyFenster, ist vom Typ GameObject und in der Hierarchie des Vorlagen objekts zu finden:
        GameObject myFenster = Instantiate(myVorlagen.transform.Find("Hausteile/Fenster/EmptyFenster").gameObject);
        Fenster myFensterScript = myFenster.GetComponent<Fenster>();
        // The wall script is expected two levels above the selected wall cube.
        Wand myParentWandScript = myEmpty2.transform.parent.parent.gameObject.GetComponent<Wand>();
        // The window number comes from the wall. The parameter i is not used here.
        myFensterScript.GibWuerfel(myEmpty2, transform, myParentWandScript, myParentWandScript.getFensterNummer()); // Die Kamera hier benannt ist etwas ungünstig
        myFenster.SetActive(true);
        myAuswahl.AuswahlAufheben();
        // After inserting, all menus are closed from the inside out, and the selection is cleared.
        UntermenueHausBearbeitenLoeschen();
        AenderungsmenueLoeschen();
        FertigbaumenueLoeschen();
    } // Ende von OnButtonFensterPressed

    // Wird aufgerufen, um eine Tuer in eine Gebäudewand einzusetzen.
    public void OnButtonMakeTuerPressed(int i)
    {
        // Vorlage, EmptyTuer, ist vom Typ GameObject und in der Hierarchie des Vorlagen objekts zu finden:
        GameObject myTuer = Instantiate(myVorlagen.transform.Find("Hausteile/Tueren/EmptyTuer").gameObject);
        Tuer myTuerScript = myTuer.GetComponent<Tuer>();
        Wand myParentWandScript = myEmpty2.transform.parent.parent.gameObject.GetComponent<Wand>();
        // Same as for windows, with the door number taken from the wall.
        myTuerScript.GibWuerfel(myEmpty2, transform, myParentWandScript, myParentWandScript.getTuerNummer());
        myTuer.SetActive(true);
        myAuswahl.AuswahlAufheben();
        UntermenueHausBearbeitenLoeschen();
        AenderungsmenueLoeschen();
        FertigbaumenueLoeschen();
    } // Ende von OnButtonTuerPressed
} // Ende von DalvoZo
