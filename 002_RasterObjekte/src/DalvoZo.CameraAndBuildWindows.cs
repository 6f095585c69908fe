/*
 * Drives a free-flying editor camera and the IMGUI pop-up windows used to place objects. Update
 * reads mouse and keyboard each frame: a left click enters menu mode and hands the looked-at
 * object to ObjektBedienung, and a right click picks a new target. ChangePosition then moves or
 * zooms the camera, backs it away, or glides it toward a target set by the Nachfahren family or
 * setCameraPosition. While menuAction is set, OnGUI draws the windows selected by the
 * showPopUpWindow flags, and it polls the rail and train placement scripts so it can leave those
 * modes once pieces are placed. Shared flags such as menuAction, bGoBack, bGoPos and
 * bSperreBedienung carry state between these paths, and bombs and new rails can also be built from
 * a Batch step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using RasterObjekte;

public partial class DalvoZo : MonoBehaviour
{
    /// <summary>
    /// Removes all click listeners from nine settings buttons and the value listener from
    /// myToggleGrEin, then drops each reference. Only myButtonLicht is checked for null, so a
    /// repeated call returns immediately once the first call has cleared it.
    /// </summary>
    public void KnoepfeEinstellungenAushaengen()
    {
        if (myButtonLicht == null) return;
        myButtonLicht.onClick.RemoveAllListeners();
        myButtonLicht = null;
        myButtonLautstaerke.onClick.RemoveAllListeners();
        myButtonLautstaerke = null;
        myButtonRaster.onClick.RemoveAllListeners();
        myButtonRaster = null;
        myButtonGeschwindigkeit.onClick.RemoveAllListeners();
        myButtonGeschwindigkeit = null;
        myButtonSpeichern.onClick.RemoveAllListeners();
        myButtonSpeichern = null;
        myButtonTasten.onClick.RemoveAllListeners();
        myButtonTasten = null;
        myButtonZeit.onClick.RemoveAllListeners();
        myButtonZeit = null;
        myButtonPlus.onClick.RemoveAllListeners();
        myButtonPlus = null;
        myButtonMinus.onClick.RemoveAllListeners();
        myButtonMinus = null;
        myToggleGrEin.onValueChanged.RemoveAllListeners();
        myToggleGrEin = null;
    }

    /// <summary>
    /// The left-click block runs before the bSperreBedienung check, so entering menu mode still
    /// works while the other controls are locked.
    /// </summary>
    void Update()
    {
        // A left click while not in menu mode and with mouse look on switches into menu mode. It
        // remembers the camera transform as myTransform, turns mouse look off and lets
        // ObjektBedienung rebuild its menu for gLookAct.
        if (Input.GetMouseButtonDown(0) && !menuAction && myMouse.enabled)  // ClientVersion
        {
            myTransform = transform; // ClientVersion
            menuAction = true; // ClientVersion
            myMouse.enabled = false; // ClientVersion
            // ObjektBedienung is looked up lazily on this same GameObject and cached. Start is
            // called by hand so the menu is set up again for the current target on every entry.
            if (myOB == null)
            {
                GameObject myObjectLook = this.gameObject;
                myOB = myObjectLook.GetComponent<ObjektBedienung>();
            }
            myOB.myObjectLookU = gLookAct;
            myOB.Start();
        }
        // Everything below, movement included, is skipped while bSperreBedienung is set.
        if (bSperreBedienung) return;
        ChangePosition();

        // Escape leaves menu mode with the cursor shown and mouse look still off. GetKey is true
        // on every frame the key is held, so the same assignments simply repeat.
        if (Input.GetKey(KeyCode.Escape))
        {
            myMouse.enabled = false; // ClientVersion
            Cursor.visible = true; // ClientVersion
            menuAction = false; // ClientVersion
        }
        // On the press frame the camera picks the object under the mouse with lookObjectMouseClick
        // and, if an ObjektBedienung is known, refreshes its menu for the new gLookAct. Every
        // other frame resets bRightMouseButtonDown.
        if (Input.GetMouseButtonDown(1))
        {
            if (!bRightMouseButtonDown)    // Rechte Maustaste gedrueckt
            {
                bRightMouseButtonDown = true;
                lookObjectMouseClick();  // tatsaechlich ob angeklickt
                if (myOB != null)
                {
                    myOB.myObjectLookU = gLookAct;
                    myOB.ObjektmenueAktualisieren();
                }
            }
        }
        else // Wenn Rechte Maustaste losgelassen wurde
        {
            bRightMouseButtonDown = false;
        }
        // Keeps the camera above ground: subtracting (y - 10) from y lifts it to exactly 10. For
        // example, y = -3 becomes -3 - (-13) = 10.
        if (transform.position.y < 0)
        {
            transform.position = transform.position - (transform.position.y - 10) * Vector3.up;
        }
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, once per GUI event, so every step here,
    /// including the mode polling, can run more than once in a frame.
    /// </summary>
    private void OnGUI()
    {
        if (bSperreBedienung) return;
        // Verschiebt Labels wegen unsichtbarem Menuebalken
        GUILayout.Label(" "); // Changed Code
        GUILayout.Label(" "); // Changed Code
        GUILayout.Label(" "); // Changed Code
        GUILayout.Label(" "); // Changed Code

        bUeberwachung = false;

        // Holding F1 hooks in the build menu through MenueBauenEinhaengen on every GUI pass while
        // the key is down.
        if (Input.GetKey(KeyCode.F1))
        {
            MenueBauenEinhaengen(); // ClientVersion
        }
        // ClientVersion S

        if (geschwindigkeitsSchritt!=1) GUILayout.Label("Stufe " + geschwindigkeitsSchritt.ToString(), labelStyle);

        // ClientVersion E

        if (bSchienenmodus)
        {
            // Rail mode ends as soon as the rail script reports at least one placed piece. The GUI
            // goes back to menu mode, the references are released, and the return skips the rest
            // of this pass. While nothing is placed, menuAction stays false, so the pop-up windows
            // stay hidden.
            if (mySchieneScript.SchienenGelegt() > 0) // gibt Anzahl der gelegten Schienen oder Schienenabschnitte an
            {
                menuAction = true;
                bSchienenmodus = false;

                // If placement was cancelled, the rail object is looked up by name, either
                // directly under instObj or in the active group's container under Gruppen/, and
                // both that object and mySchiene are destroyed. Otherwise only the rail script is
                // disabled, and the rails stay in the scene.
                if (mySchieneScript != null && mySchieneScript.Abbruch()) // Schienenlegen abbrechen
                {
                    GameObject myGruppe = myInactiveScript.GetActGruppe();
                    GameObject myS;
                    if (myGruppe == null)
                    {
                        myS = instObj.transform.Find(mySchiene.name).gameObject;
                    }
                    else
                    {
                        Transform gruppe = instObj.transform.Find("Gruppen/" + myGruppe.name);
                        GameObject myGruppeCon = gruppe.gameObject;
                        Transform sTrans = myGruppeCon.transform.Find(mySchiene.name);
                        myS = sTrans.gameObject;
                    }
                    if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
                    Destroy(myS);
                    Destroy(mySchiene);
                }
                else mySchieneScript.enabled = false;
                mySchiene = null;
                mySchieneScript = null;
                return;
            }
            else menuAction = false;
        }
        if (bZugmodus)
        {
            // Putting a train on the track follows the same pattern as rail mode. A positive count
            // of placed train parts ends the mode, a cancel destroys myZug2, and otherwise the
            // script is disabled. While nothing is placed, bZugSperre is cleared.
            if (myZugScript.zugAufgesetzt() > 0) // gibt Anzahl der aufgesetzten Zugteile an = Laenge des Zuges
            {
                menuAction = true;
                bZugmodus = false;

                if (myZugScript != null && myZugScript.abbruch()) // Zugaufsetzen abbrechen
                {
                    if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
                    Destroy(myZug2);
                }
                else if (myZugScript != null) myZugScript.enabled = false;
                myZug2 = null;
                myZugScript = null;
                return;
            }
            else
            {
                menuAction = false;
                bZugSperre = false;
            }
        }
        // Beschraenkt auf X- und Z- Achse:  Hier Wuerfel oder Mauer bauen.
        if (menuAction)
        {
            // Each pop-up window is drawn while its flag is set. GUI.Window returns the possibly
            // dragged rectangle, which is stored back so the window keeps its place, and the ids
            // 3, 4, 6 and 7 keep the windows apart.
            if (showPopUpWindowBombForce)
            {
                myRect3 = GUI.Window(3, myRect3, makeBomb, "Bitte Sprengkraft eingeben!");
            }

            if (showPopUpWindowBuildWall)
            {
                // iInside selects the wall dialog: 1 shows only a notice that the position is
                // wrong, 2 opens the input window, and any other value draws nothing.
                switch (iInside) 
                {
                    case 1: // Falsche Position gewaehlt
                        GUILayout.Button("Falsche Position. Bitte aendern");
                        break;
                    case 2: // Felder fuer Mauerbau anzeigen 
                        myRect4 = GUI.Window(4, myRect4, buildWall, "Bitte Daten fuer Mauer eingeben!");
                        break;
                }
            }
            if (showPopUpWindowBuildRail)
            {
                myRect6 = GUI.Window(6, myRect6, buildRail, "Bitte Daten fuer Schiene eingeben!");
            }
            if (showPopUpWindowSetTrain)
            {
                myRect7 = GUI.Window(7, myRect7, buildTrain, "Bitte Zug zusammenstellen!");
            }
            // Beschraenkt auf X- und Z- Achse:  Ende

            // für beide Bauweisen verwendbar. Wird in Batch nur von Grundstück verwendet
            if (showPopUpWindowAufraeumen)
            {
                Aufraeumen();
            }
            // Clearing the flag right after the deletion limits PlayerPrefs.DeleteAll to one pass
            // per request.
            if (showPopUpWindowTesthilfe && myTesthilfe != null)
            {
                PlayerPrefs.DeleteAll(); // Alles loeschen,weil es wegen Rechenaufgaben in FehlermeldungClick zweimal aufgerufen wird.
                showPopUpWindowTesthilfe = false;
            }
            if (showPopUpWindowSetMalen)
            {
                Malen(false);
            }
            // Client-Version S
            try
            {
                // When ObjektBedienung reports bMouseRel, menu mode is left and mouse look is
                // turned back on. Any exception from this check is swallowed.
                if (myOB != null && myOB.bMouseRel)
                {
                    showPopUpWindowTesthilfe = false;
                    menuAction = false;
                    myMouse.enabled = true;
                }
            }
            catch
            {

            }
            // Client-Version E
        }
    }
    /// <summary>
    /// Debounce for the speed step: entprell stays true for 0.1 s after an arrow press, and during
    /// that time further GetKeyDown presses do not change the step.
    /// </summary>
    IEnumerator StufenGeschwindigkeit()
    {
        entprell = true;
        yield return new WaitForSeconds( .1f);
        entprell = false;
        yield return 1;
    }
    /// <summary>
    /// geschwindigkeitsSchritt stays within 1..20. Up adds one below 20, down subtracts one above
    /// 1, and the reset returns it to 1. OnGUI shows a label whenever it is not 1.
    /// </summary>
    void GeschwindigkeitsSchrittAuf()
    {
        if (geschwindigkeitsSchritt < 20) geschwindigkeitsSchritt++;
    }
    void GeschwindigkeitsSchrittAb()
    {
        if (geschwindigkeitsSchritt > 1) geschwindigkeitsSchritt--;
    }

    public void resetGeschwindikeitsSchritte()
    {
        geschwindigkeitsSchritt = 1;
    }

    // hier wird die Position der Kamera gewechselt
    void ChangePosition()
    {
        if(!gameObject.activeInHierarchy) return; // Kamera deaktiviert
        // Every translation uses tSpeed * geschwindigkeitsSchritt * Time.deltaTime, so speed does
        // not depend on frame rate and grows linearly with the step. For example, step 3 covers
        // three times the distance per second of step 1. Translate without a Space argument moves
        // along the camera's own axes.
        if (Input.GetKey(KeyCode.UpArrow))  // UpArrow
        {
            // With Shift held, Up rises along the camera's up axis with no collision test.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {

                bGoBack = false;    // unterdrueckt Rueckwaertsbewegung im Fehlerfall
                counterBack = 0;
                transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.up);
                blocked = false;
            }
            else
            {
                bGoBack = false;    // unterdrueckt Rueckwaertsbewegung im Fehlerfall
                counterBack = 0;
                // Forward motion stops when a sphere of radius 1, cast 10 units ahead, hits
                // something in layerMask. This applies only while the camera looks level or
                // downward (forward.y <= 0); when looking upward it always moves.
                if (Physics.SphereCast(transform.position, 1f, transform.forward, out hitInfo, 10f, layerMask)&&transform.forward.y<=0)
                {
                    // Setzt den Vektor fuer hit und einn Winkelbereich
                    blocked = true; // Blockierung der Vorwaertsbewegung aktiv und sichtbar
                }
                else
                {
                    transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.forward);
                    blocked = false; // Blockierung in Menue-System wirksam
                }
            }
        }
        // A fresh Up press without Shift also raises the speed step, so tapping Up both moves and
        // accelerates. Shift+Up changes height without touching the step.
        if (Input.GetKeyDown(KeyCode.UpArrow) && !entprell) // UpArrow
        {
            if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))) // ClientVersion
            {
                StartCoroutine(StufenGeschwindigkeit());
                GeschwindigkeitsSchrittAuf();
            }
        }
        if (Input.GetKey(KeyCode.DownArrow))  // DownArrow
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {

                bGoBack = false;    // unterdrueckt Rueckwaertsbewegung im Fehlerfall
                counterBack = 0;
                // Shift+Down sinks along the camera's down axis unless the sphere cast 10 units
                // below hits something in layerMask.
                if (Physics.SphereCast(transform.position, 1f, -transform.up, out hitInfo, 10f, layerMask) )
                {
                    // Setzt den Vektor fuer hit und einn Winkelbereich
                    blocked = true; // Blockierung der Vorwaertsbewegung aktiv und sichtbar
                }
                else
                {
                    transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.down);
                    blocked = false; // Blockierung in Menue-System wirksam
                }
            }
            else
            {
                bGoBack = false;    // unterdrueckt Rueckwaertsbewegung im Fehlerfall
                counterBack = 0;
                // Backward motion is tested behind the camera, and only while it looks level or
                // upward (forward.y >= 0).
                if (Physics.SphereCast(transform.position, 1f, -transform.forward, out hitInfo, 10f, layerMask)&&transform.forward.y>=0)
                {
                    // Setzt den Vektor fuer hit und einn Winkelbereich
                    blocked = true; // Blockierung der Vorwaertsbewegung aktiv und sichtbar
                }
                else
                {
                    transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.back);
                    blocked = false; // Blockierung in Menue-System wirksam
                }
            }
        }
        // A fresh Down press without Shift lowers the step by one, debounced the same way as Up.
        if (Input.GetKeyDown(KeyCode.DownArrow) && !entprell) // DownArrow
        {
            if (!(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))) // ClientVersion
            {
                StartCoroutine(StufenGeschwindigkeit());
                GeschwindigkeitsSchrittAb();
            }
        }
        // Sideways moves along the camera's left and right axes have no collision test.
        if (Input.GetKey(KeyCode.LeftArrow))  // LeftArrow
        {
            transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.left);
        }
        if (Input.GetKey(KeyCode.RightArrow))  // RightArrow
        {
            transform.Translate(tSpeed * geschwindigkeitsSchritt * Time.deltaTime * Vector3.right);
        }
        // Client-Version S
        if (Input.GetKey(KeyCode.Equals) || Input.GetKey(KeyCode.KeypadPlus))
        {
            // The plus keys zoom in by narrowing fieldOfView by 0.1 degrees per frame, and the
            // minus keys widen it. The checks against 0 and 180 bound the change.
            if (GetComponent<Camera>().fieldOfView > 0)
            {
                GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView - .1f;
            }
        }
        if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
        {
            if (GetComponent<Camera>().fieldOfView < 180)
            {
                GetComponent<Camera>().fieldOfView = GetComponent<Camera>().fieldOfView + .1f;
            }
        }
        // Client-Version E
        if (bGoBack)
        {
            // bGoBack backs the camera away in world space, opposite to its view. When it looks
            // upward, the vertical part is dropped so it does not sink. Otherwise it also rises as
            // it backs away from a downward view.
            Vector3 vect = Vector3.zero;
            if (transform.forward.y > 0)
            {
                vect = -new Vector3(transform.forward.x, 0, transform.forward.z);
            }
            else
            {
                vect = -new Vector3(transform.forward.x, transform.forward.y, transform.forward.z);
            }
            transform.Translate(vect * tSpeed * geschwindigkeitsSchritt * Time.deltaTime, Space.World); // Kamera zurueckfahren
            // counterBack is compared before it is incremented, so the backing runs for 201 frames
            // (counter values 0 to 200). An arrow key or any key held ends it earlier.
            if (counterBack++ >= 200)
            {
                bGoBack = false; // Rueckwaertsewegung beenden
                counterBack = 0; // und Counter zuruecksetzen
            }
        }

        // bGoPos glides toward tPos and tRot, which are set by Nachfahren, Nachdrehen or
        // setCameraPosition. Slerp with Time.deltaTime covers a fraction of the remaining gap each
        // frame, so the approach slows down. It ends only when the position is within 0.01 units
        // and the angle within 0.01 degrees.
        if (bGoPos)
        {
            bool posOK = false;
            // A target below ground is raised: y - (y - 1) = 1, so for example -4 becomes 1.
            if (tPos.y < 0) tPos = tPos - (tPos.y - 1) * Vector3.up; // Client-Version
            transform.position = Vector3.Slerp(transform.position, tPos, Time.deltaTime); // Camera-Version
            if (Vector3.Magnitude(transform.position - tPos) < 0.01) posOK = true;

            transform.rotation = Quaternion.Slerp(transform.rotation, tRot, Time.deltaTime);
            if (posOK)
                if (Quaternion.Angle(transform.rotation, tRot) < 0.01) bGoPos = false;
        }

        // Any key held cancels both automatic motions. This check runs after the moves above, so
        // this frame's automatic step has already happened.
        if (Input.anyKey)
        {
            bGoPos = false;
            bGoBack = false;
        }
    }
    /// <summary>
    /// Each Nachfahren variant sets a target relative to the current position and starts the glide.
    /// A target with negative y is raised to 0 by subtracting y. This variant keeps the current
    /// rotation.
    /// </summary>
    public void Nachfahren(Vector3 korr)
    {
        tPos = transform.position + korr;
        if (tPos.y < 0) tPos -= tPos.y * Vector3.up;
        tRot = transform.rotation;
        bGoPos = true;
    }
    /// <summary>
    /// LookAt turns the camera at once and that rotation becomes tRot, so only the position glides.
    /// </summary>
    public void Nachfahren(Vector3 korr, Vector3 lookAt)
    {
        tPos = transform.position + korr;
        if (tPos.y < 0) tPos -= tPos.y * Vector3.up;
        transform.LookAt(lookAt);
        tRot = transform.rotation;
        bGoPos = true;
    }

    /// <summary>
    /// The target is offset by korr plus 5 units up. The camera turns at once to face horizontally
    /// opposite to korr: for example, korr (10, 0, 0) makes it face -x while it moves toward +x.
    /// </summary>
    public void NachfahrenWaagerecht(Vector3 korr)
    {
        tPos = transform.position + korr + 5.0f * Vector3.up; // Client-Version
        if (tPos.y < 0) tPos -= tPos.y * Vector3.up;
        transform.LookAt(transform.position - new Vector3(korr.x, 0, korr.z));
        tRot = transform.rotation;
        bGoPos = true;
    }
    /// <summary>
    /// Adds a height equal to the horizontal length of korr, placing the target 45 degrees above,
    /// and looks back down along the same line. For example, korr (3, 0, 4) has length 5, giving
    /// offset (3, 5, 4) and view direction (-3, -5, -4). The y of korr is ignored.
    /// </summary>
    public void Nachfahren45(Vector3 korr)
    {
        tPos = transform.position + new Vector3(korr.x, Mathf.Sqrt(korr.x * korr.x + korr.z * korr.z), korr.z);
        if (tPos.y < 0) tPos -= tPos.y * Vector3.up;
        transform.LookAt(transform.position - new Vector3(korr.x, Mathf.Sqrt(korr.x * korr.x + korr.z * korr.z), korr.z));
        tRot = transform.rotation;
        bGoPos = true;
    }
    /// <summary>
    /// Keeps the position and glides only the rotation. Multiplying by korr on the left applies it
    /// about world axes to the current rotation.
    /// </summary>
    public void Nachdrehen(Quaternion korr)
    {
        tPos = transform.position;

        Quaternion aktuelleRotation = transform.rotation;
        tRot = korr * aktuelleRotation;
        bGoPos = true;
    }

    /// <summary>
    /// The camera is turned only while the batch offset from getNegPos has zero y; otherwise the
    /// call does nothing.
    /// </summary>
    public void LookAt(Vector3 myPos)
    {
        if (myBatchScript.getNegPos().y != 0) return;
        transform.LookAt(myPos);
    }

    /// <summary>
    /// Window callbacks for the brightness slider (0..2) and the volume slider (0..1). The
    /// parameterless getVolume overload returns the stored volume.
    /// </summary>
    void getHelligkeit(int windowID)
    {
        fHelligkeit = GUILayout.HorizontalSlider(fHelligkeit, 0f, 2f);
    }
    public void getVolume(int windowID)
    {
        fVolume = GUILayout.HorizontalSlider(fVolume, 0f, 1f);
    }
    public float getVolume()
    {
        return fVolume;
    }
    /// <summary>
    /// Starts a glide to an absolute pose. A negative target height is lifted to 1 by
    /// ChangePosition while gliding.
    /// </summary>
    public void setCameraPosition(Vector3 myPosition, Quaternion myRotation)
    {
        bGoPos = true;
        tPos = myPosition;
        tRot = myRotation;
    }

    /// <summary>
    /// Bomb dialog: the slider limits force to 1..10. Zuenden places a bomb at the camera, and
    /// Abbruch closes the window and shows the object controls again.
    /// </summary>
    void makeBomb(int windowID)
    {
        fBombForce = GUILayout.HorizontalSlider(fBombForce, 1f, 10f);
        if (GUILayout.Button("Zuenden"))
        {
            makeBomb(false);
        }
        if (GUILayout.Button("Abbruch"))
        {
            showPopUpWindowBombForce = false;
            if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
        }
    }
    /// <summary>
    /// Creates a delayed bomb either from the current Batch step (bBatch true) or at the remembered
    /// camera transform, then records a new Batch step in both cases. Setting bGoBack makes the
    /// camera retreat afterwards.
    /// </summary>
    public void makeBomb(bool bBatch)   // bBatch ist ClientVersion
    {
        bGoBack = true; // Camera-Version und ClientVersion

        GameObject bomb2 = Instantiate(myBombV); // ClientVersion
        BombenscriptVerzoegert bombSkriptVerzoegert2 = bomb2.GetComponent<BombenscriptVerzoegert>();

        if (bBatch)
        {
            // ClientVersion
            Vector3 myPos = myBatchScript.getPosition();
            bomb2.transform.position = myPos;
            bombSkriptVerzoegert2.myPosition = (myPos);
            int iForce = bombSkriptVerzoegert2.bombForce = myBatchScript.getParameterInt("Force");
            // In batch mode the camera is placed 200 units behind the bomb along the recorded
            // Forward direction. It is turned toward the bomb only if setPosReleased returns true.
            Vector3 tFow = myBatchScript.getParameterVector3("Forward");

            transform.position = myPos - 200 * tFow;
            if (myBatchScript.setPosReleased()) LookAt(bomb2.transform.position);
            bombSkriptVerzoegert2.bombForce = iForce;
        }
        else
        {
            if (myTransform == null) myTransform = transform; // Bei gesetzten Bomben in RasterobjektForceV
            bomb2.transform.position = myTransform.position;
            bombSkriptVerzoegert2.myPosition = myTransform.position;
            // The float slider value is rounded, so for example 7.4 gives force 7.
            int ifb = Mathf.RoundToInt(fBombForce);
            bombSkriptVerzoegert2.bombForce = ifb;
        }
        bomb2.SetActive(true);// Client-Version, weil als false generiert


        // Client-Version Ende

        showPopUpWindowBombForce = false;

        // ClientVersion
        myBatchScript.beginStep("Bombe", 1, "Bombe");
        // The recorded position adds getNegPos to the bomb position, and Forward is the camera
        // direction at this moment, after any LookAt above.
        myBatchScript.addParameter("Position", bombSkriptVerzoegert2.myPosition + myBatchScript.getNegPos());
        myBatchScript.addParameter("Force", bombSkriptVerzoegert2.bombForce);
        myBatchScript.addParameter("Forward", transform.forward);
        myBatchScript.stepEnd(15f); // ClientVersion
        // Client-Version Ende
    }
    /// <summary>
    /// Wall dialog: two text fields of at most 5 characters take the number of rows and the cubes
    /// per row. Bauen builds in the same call, because bBuildWall is set before the block further
    /// down that configures the Wuerfel.
    /// </summary>
    void buildWall(int windowID) // Erforderlich ab hier wird ein Rasterobjekt gebaut
    {
        text5 = GUILayout.TextField(text5, 5);
        text6 = GUILayout.TextField(text6, 5);
        if (GUILayout.Button("Bauen"))
        {
            lookStop();
            // TryParse leaves 0 on failure, so empty or invalid text and non-positive numbers all
            // become 1; for example, "abc" or "-3" gives 1.
            int.TryParse(text5, out iNumHigh);
            int.TryParse(text6, out iNumWidth);

            if (iNumHigh <= 0) iNumHigh = 1;
            if (iNumWidth <= 0) iNumWidth = 1;
            bBuildWall = true; // jetzt wird die Mauer gebaut
            bGoBack = true; // Camera-Version und C-Version
            myWuerfel2 = Instantiate(myWuerfel); // ClientVersion
            if (myWuerfel2 == null)
            {
                showPopUpWindowBuildWall = false;
                if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
            }
            else
            {
                // If parenting under instObj throws, Renew is called. The parent is then set again
                // below, under the active group's container if there is one.
                try
                {
                    myWuerfel2.transform.parent = instObj.transform;
                }
                catch
                {
                    Renew();
                }

                // ClientVersion
                GameObject myGruppe = myInactiveScript.GetActGruppe();
                if (myGruppe == null) myWuerfel2.transform.parent = instObj.transform;
                else
                {
                    Transform gruppe = instObj.transform.Find("Gruppen/" + myGruppe.name);
                    GameObject myGruppeCon = gruppe.gameObject;
                    myWuerfel2.transform.parent = myGruppeCon.transform;
                }
                //Client-Version Ende
                myWuerfel2.name = "Wuerfel" + myInactiveScript.GetWuerfelNummer();
            }
        }
        else
        {
            // ClientVersion: Die naechsten Zeilen
            bLookObject = true;
            // While Bauen is not pressed, every pass of this window starts the lookObject
            // coroutine in lookWand mode.
            StartCoroutine(lookObject(eLookObject.lookWand));
        }
        if (bBuildWall && myWuerfel2 != null)
        {
            // The wall direction comes from the camera's right vector on the ground plane, with
            // its x and z stored in richtungMauer.x and .y.
            Wuerfel myWuerfelScript = myWuerfel2.GetComponent<Wuerfel>();
            myWuerfelScript.numberLines = iNumHigh;
            myWuerfelScript.numberCubes = iNumWidth;
            if (myTransform == null) myTransform = transform; // Falls Figur instanziert spaeter, verhindert Nullverweis
            myWuerfelScript.richtungMauer.x = myTransform.right.x;
            myWuerfelScript.richtungMauer.y = myTransform.right.z;
            myWuerfelScript.enabled = true; // hier als Rasterobjekt aktiviert
            // Client-Version S

            myWuerfelScript.gerastert = myRaster;
            myWuerfelScript.senkrecht = mySenkrecht;

            // The wall starts at the looked-at object's x and z at camera height, or at the camera
            // itself when nothing is targeted.
            if (gLookAct != null)
                myWuerfelScript.positionFirst = new Vector3(gLookAct.transform.position.x, myTransform.position.y, gLookAct.transform.position.z);
            else 
                myWuerfelScript.positionFirst = myTransform.position;
            myWuerfel2.SetActive(true);
            // Client-Version Ende

            showPopUpWindowBuildWall = false;
            bBuildWall = false; // keine Daten mehr aendern
        }
        // The Raster and Senkrecht toggles are drawn after the build block, so a change made in
        // one pass takes effect on the next Bauen.
        myRaster = GUILayout.Toggle(myRaster, "Raster");
        mySenkrecht = GUILayout.Toggle(mySenkrecht, "Senkrecht");
        if (GUILayout.Button("Abbruch"))
        {
            showPopUpWindowBuildWall = false;
            if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
        }
    }
    /// <summary>
    /// Rail dialog: tCurve is reset to none on every call, so a rail is set up only in the pass
    /// where one of the two buttons was clicked.
    /// </summary>
    void buildRail(int windowID)
    {
        RasterObjekte.schieneTyp tCurve = RasterObjekte.schieneTyp.none;
        if (GUILayout.Button("Gerade Schiene legen")) 
        {
            mySchiene = Instantiate(myEmptySchiene);
            if (mySchiene == null)
            {
                showPopUpWindowBuildRail = false;
                if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
            }
            else tCurve = RasterObjekte.schieneTyp.gerade;
        }
        if (GUILayout.Button("Gebogene Schiene legen"))
        {
            mySchiene = Instantiate(myEmptySchiene);
            if (mySchiene == null)
            {
                showPopUpWindowBuildRail = false;
                if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
            }
            else tCurve = RasterObjekte.schieneTyp.gebogen;
        }
        if (tCurve != RasterObjekte.schieneTyp.none)
        {
            // After the new rail network is configured, the window closes, and rail mode lets
            // OnGUI poll SchienenGelegt until pieces are placed.
            schienenSystemNeu(mySchiene, tCurve, false);
            showPopUpWindowBuildRail = false;
            bSchienenmodus = true;
        }
        if (GUILayout.Button("Schienenbau fortsetzen"))
        {
            // bSFO keeps the list of existing rail networks open across GUI passes until one is
            // chosen or the empty-list notice is clicked.
            bSFO = true;
        }
		if(bSFO)
        {
            // Candidates are children tagged Schiene directly under InstObjekte, or one level
            // below each group under InstObjekte/Gruppen; deeper objects are not listed. The list
            // is rebuilt on every pass, and anzObj always equals obj.Count.
            GameObject obCon = GameObject.Find("InstObjekte"); // Alle angelegten Objekte stehen unter InstObjekte
            List<GameObject> obj = new List<GameObject>(); // gefundene Schienensysteme
            int anzObj = 0; // aktuelle Anzahl
            for (int i = 0; i < obCon.transform.childCount; i++) // angelegten Objekte werden aufgeteilt
            {
                if (obCon.transform.GetChild(i).gameObject.tag == "Schiene")
                {
                    obj.Add(obCon.transform.GetChild(i).gameObject);
                    anzObj++;
                }
            }
            GameObject gruppencon = GameObject.Find("InstObjekte/Gruppen"); // Objekte, die zu Gruppen gehoeren stehen unter Gruppen/
            for (int i = 0; i < gruppencon.transform.childCount; i++)
            {
                GameObject myGruppe = gruppencon.transform.GetChild(i).gameObject;
                for (int j = 0; j < myGruppe.transform.childCount; j++)
                {
                    if (myGruppe.transform.GetChild(j).gameObject.tag == "Schiene")
                    {
                        obj.Add(myGruppe.transform.GetChild(j).gameObject);
                        anzObj++;
                    }
                }
            }

            for (int i = 0; i < anzObj; i++)
            {
                // Choosing a network enables its SchieneEmpty script again, calls Fortsetzen and
                // switches to rail mode.
                if (GUILayout.Button(obj[i].name))
                {
                    bSFO = false;
                    mySchiene = obj[i];
                    mySchieneScript = mySchiene.GetComponent<SchieneEmpty>();
                    mySchieneScript.enabled = true;
                    mySchieneScript.Fortsetzen();
                    showPopUpWindowBuildRail = false;
                    bSchienenmodus = true;
                }
            }
            if (anzObj == 0)
            {
                if (GUILayout.Button("keine angelegten Schienensysteme gefunden"))
                {
                    bSFO = false;
                }
            }
        }
        if (GUILayout.Button("Abbruch"))
        {
            showPopUpWindowBuildRail = false;
            if (myObjektbedienung != null) myObjektbedienung.ObjektbedienungEinblenden();
        }
    }
    /// <summary>
    /// Calls the full form in batch mode, so the rail is instantiated there and its type, position,
    /// rotation and angle come from the current Batch step.
    /// </summary>
    public void schienenSystemNeu(bool batch)
    {
        schienenSystemNeu(null, RasterObjekte.schieneTyp.none, true);
    }
    /// <summary>
    /// Configures a rail network: it is named SchienenNetz plus the next number, and its first end
    /// and heading are set. Its SchieneEmpty script is enabled and the object is activated last.
    /// </summary>
    public void schienenSystemNeu(GameObject mySchiene, RasterObjekte.schieneTyp mTyp, bool batch)
    {
        int tSN;
        // The Batch component is looked up on InaktivierbareObjekte the first time it is needed,
        // then cached.
        if (myBatchScript == null)
        {
            GameObject myRC = GameObject.Find("InaktivierbareObjekte");
            myBatchScript = myRC.GetComponent<Batch>();
        }
        if (batch)
        {
            mySchiene = Instantiate(myEmptySchiene);
            // setBasisRAnfangsschiene is paired with resetBasisRAnfangsschiene, which runs after
            // Winkel1 has been read. Together they bracket the reads of direction, position,
            // rotation and angle.
            myBatchScript.setBasisRAnfangsschiene();
            // A direction of geradeaus gives a straight rail; every other direction gives a curved
            // one.
            if (myBatchScript.getParameterSchieneRichtung() == RasterObjekte.schieneRichtung.geradeaus) mTyp = RasterObjekte.schieneTyp.gerade;
            else mTyp = RasterObjekte.schieneTyp.gebogen;
            myTransform = transform;
            // The camera is moved to the batch position, and rotated only if getRotation supplies
            // a rotation.
            myTransform.position = myBatchScript.getPosition();
            Quaternion actRotation = Quaternion.identity;
            if (myBatchScript.getRotation(ref actRotation)) myTransform.rotation = actRotation;
        }
        tSN = myInactiveScript.GetSchieneNetzNummer();
        mySchiene.name = "SchienenNetz" + tSN;

        mySchieneScript = mySchiene.GetComponent<SchieneEmpty>();
        mySchieneScript.typSchiene = mTyp;
        mySchieneScript.batch = batch;
        if (myTransform == null) myTransform = transform;
        // A myZeiger equal to Vector3.negativeInfinity means there is no pointer position, and the
        // first end is then the camera position.
        if (!myZeiger.Equals(Vector3.negativeInfinity))
        {
            mySchieneScript.ende1 = myZeiger + 20*Vector3.up; // damit ende[1] nicht zu tief liegt
        }
        else
        {
            mySchieneScript.ende1 = myTransform.position;
        }
        if (!batch)
        {
            // winkel1 is the camera's signed heading on the ground: the angle from world forward
            // (0..180) is negated when the view points toward negative x. For example, forward (1,
            // 0, 1) gives 45 and forward (-1, 0, 0) gives -90.
            mySchieneScript.winkel1 = Vector3.Angle(Vector3.forward, Vector3.ProjectOnPlane(myTransform.forward, Vector3.up));
            if (Vector3.Dot(myTransform.forward, Vector3.right) < 0) mySchieneScript.winkel1 = -mySchieneScript.winkel1;
        }
        else
        {
            float tWinkel = myBatchScript.getParameterFloat("Winkel1");
            mySchieneScript.winkel1 = tWinkel;
            myBatchScript.resetBasisRAnfangsschiene();
        }
        
        mySchieneScript.enabled = true;
        mySchiene.SetActive(true);
    }
}
