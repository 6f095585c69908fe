/*
 * Places new ball generators and runs the camera's look-and-select highlighting: it tracks which
 * object the view or a click targets, saves that object's original look, and recolours it for
 * contrast. gLookAct holds the highlighted object, and matAlt, matsAlt, matTypAlt, myColorAlt and
 * myColorEmissionAlt hold its saved look. farbeEintragen fills these fields and applies the
 * highlight; lookObject, lookObjectMouseClick, lookStop, lookSuspend and selectSchiene write the
 * saved look back before moving on. bRueckfaerbSperre can skip one such write-back, and
 * bNewContainer makes it reach every MatScript child of the highlighted object's parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RasterObjekte;
using System.Linq;
using UnityEngine.UI;

public partial class DalvoZo : MonoBehaviour
{
    #region Button-Steuerung

    /// <summary>
    /// Places one interactive (non-batch) ball generator, not as a copy, with a zero offset and
    /// IdOri 0.
    /// </summary>
    public void OnButtonKugelgeneratorPressed()
    {
        OnButtonKugelgeneratorPressed(false, false, Vector3.zero, 0);
    }
    /// <summary>
    /// Delegates with batch set to true, no copy, a zero offset and IdOri 0.
    /// </summary>
    public void OnButtonKugelgeneratorPressed(bool batch)
    {
        OnButtonKugelgeneratorPressed(true, false, Vector3.zero, 0);
    }

    /// <summary>
    /// Clones the "Kugelgenerator" template under myVorlagen, picks its start position, can move
    /// and turn the camera toward it, and then sets the batch, copy and IdOri fields on its
    /// Kugelgenerator script before activating it.
    /// </summary>
    public void OnButtonKugelgeneratorPressed(bool batch, bool bCopy, Vector3 posDiff, int IdOri)
    {
        // Only interactive placement clears the actor submenu and restores any highlighted object,
        // so batch runs leave the current selection alone.
        if (!batch)
        {
            UntermenueAktorenLoeschen();
            lookStop();
        }

        // Finds the template by child name; if no such child exists, Find returns null and the
        // .gameObject access throws.
        GameObject instanz = Instantiate(myVorlagen.transform.Find("Kugelgenerator").gameObject);
        Kugelgenerator kugelgeneratorscript = instanz.GetComponent<Kugelgenerator>();

        // The short-lived empty object only carries the chosen base position; it is destroyed
        // again before the method returns.
        this.myEmpty4 = new GameObject();
        Transform nTrans = this.myEmpty4.transform;

        if (!batch)
        {
            nTrans.position = this.transform.position;
        }
        else
        {
            // In batch mode the base is the batch script's position plus the caller's offset, so
            // copies can be spread relative to one origin.
            nTrans.position = myBatchScript.getPosition() + posDiff;
        }

        // The position is chosen in order: batch position, then the pointer hit (if GetZeiger is
        // not negativeInfinity), then the camera position when nothing is highlighted, and
        // otherwise the highlighted object's x and z at camera height.
        if (batch)
        {
            instanz.transform.position = nTrans.position;
        }
        else if (!GetZeiger().Equals(Vector3.negativeInfinity))
        {
            // The generator starts 10 units above the pointer hit.
            instanz.transform.position = GetZeiger() + 10f * Vector3.up;
            // The vector passed to Nachfahren runs from the camera to a point 120 units back along
            // the camera's forward axis from the pointer and 5 units higher. The pointer is then
            // flagged on the script and removed.
            Nachfahren(GetZeiger() - this.transform.position - this.transform.forward * 120 + Vector3.up * 5);

            kugelgeneratorscript.bZeiger = true;
            destroyZeiger();
        }
        else if (gLookAct == null)
        {
            instanz.transform.position = nTrans.position;
        }
        else
        {
            // Keeps the camera's height but takes the highlighted object's x and z, so the
            // generator appears above or beside it.
            instanz.transform.position = new Vector3(gLookAct.transform.position.x, nTrans.position.y, gLookAct.transform.position.z);
        }

        if (!bCopy)
        {
            // When setPosReleased returns true for a non-copy, the camera steps back 50 units
            // along its forward axis so the new generator is in view.
            if (myBatchScript.setPosReleased())
            {
                this.transform.position -= this.transform.forward * 50;
            }
        }

        // The helper is no longer needed once the instance position is set.
        Object.Destroy(this.myEmpty4);
        this.myEmpty4 = null;

        if (!bCopy)
        {
            // Copies leave the camera direction unchanged; a single placement turns the camera
            // toward the new generator.
            LookAt(instanz.transform.position);
        }

        // These fields are set while the instance may still be inactive, so if the template is
        // inactive, the script's OnEnable and Start see them only after SetActive(true).
        kugelgeneratorscript.batch = batch;
        kugelgeneratorscript.bCopy = bCopy;
        kugelgeneratorscript.IdOri = IdOri;
        kugelgeneratorscript.isAngelaufen = false;

        instanz.SetActive(true);
    }

    #endregion Button-Steuerung

    /// <summary>
    /// Returns the camera's own world position.
    /// </summary>
    public Vector3 getPosition()
    {
        return (this.transform.position);
    }
    #region HoverTransform
    /// <summary>
    /// Builds a new scene object named "StKamGetTransform" that holds a reference pose derived from
    /// the camera and the highlighted object, and stores it in nTrans. Every call creates another
    /// object, and nothing here destroys it.
    /// </summary>
    public GameObject getTransform()
    {
        nTrans = new GameObject();
        nTrans.name = "StKamGetTransform";

        // Caches the camera transform on first use; lookObject and lookObjectMouseClick do the
        // same.
        if (myTransform == null)
        {
            myTransform = this.transform;
        }

        if (gLookAct == null)
        {
            nTrans.transform.position = myTransform.position;
            nTrans.transform.rotation = myTransform.rotation;
        }
        else if (gLookAct.tag == "Wandwuerfel")
        {
            // For a wall cube the pose keeps the camera rotation and height but centres on the
            // cube's x and z.
            nTrans.transform.rotation = myTransform.rotation;

            nTrans.transform.position = new Vector3(
                gLookAct.transform.position.x,
                myTransform.position.y,
                gLookAct.transform.position.z);
        }
        else if (gLookAct.tag == "Bauplatte")
        {
            // A build plate starts from the camera pose; only the axes handled below may be moved
            // onto the plate's centre.
            nTrans.transform.position = myTransform.position;
            nTrans.transform.rotation = myTransform.rotation;

            // Plates inside a house always centre on the plate's x and z.
            if (gLookAct.GetComponent<RasterObjekte.Bauplatte>().isInHaus)
            {
                nTrans.transform.position = new Vector3(
                    gLookAct.transform.position.x,
                    myTransform.position.y,
                    gLookAct.transform.position.z);
            }
            else
            {
                // Treats localScale as the plate's extent. For a plate at x 10 with scale 4, the
                // span is 8 to 12: camera x 5 snaps to 10, while camera x 9 stays 9.
                if (myTransform.position.x < gLookAct.transform.position.x - gLookAct.transform.localScale.x / 2)
                {
                    nTrans.transform.position = new Vector3(
                        gLookAct.transform.position.x,
                        myTransform.position.y,
                        nTrans.transform.position.z);
                }
                else if (myTransform.position.x > gLookAct.transform.position.x + gLookAct.transform.localScale.x / 2)
                {
                    nTrans.transform.position = new Vector3(
                        gLookAct.transform.position.x,
                        myTransform.position.y,
                        nTrans.transform.position.z);
                }

                // The z axis is handled in the same way, independently, and keeps the x chosen
                // above.
                if (myTransform.position.z < gLookAct.transform.position.z - gLookAct.transform.localScale.z / 2)
                {
                    nTrans.transform.position = new Vector3(
                        nTrans.transform.position.x,
                        myTransform.position.y,
                        gLookAct.transform.position.z);
                }
                else if (myTransform.position.z > gLookAct.transform.position.z + gLookAct.transform.localScale.z / 2)
                {
                    nTrans.transform.position = new Vector3(
                        nTrans.transform.position.x,
                        myTransform.position.y,
                        gLookAct.transform.position.z);
                }
            }
        }
        else
        {
            // Any other tagged object gives back the plain camera pose.
            nTrans.transform.position = myTransform.position;
            nTrans.transform.rotation = myTransform.rotation;
        }

        return nTrans;
    }

    /// <summary>
    /// Returns the currently highlighted object, or null.
    /// </summary>
    public GameObject getLookObj()
    {
        return gLookAct;
    }
    #endregion

    /// <summary>
    /// Coroutine that, about once per second while bLookObject is true, casts a ray up to 10000
    /// units along the camera's forward axis. When the ray lands on a new object, it restores the
    /// old highlight and, depending on the mode elo, highlights the new hit or clears gLookAct.
    /// </summary>
    private IEnumerator lookObject(eLookObject elo)
    {
        // Only one loop may run, and none during multi-selection. bLookRunning stays true after
        // the loop ends until lookStop clears it.
        if (bLookRunning)
        {
            yield break;
        }

        if (bMehrfachSelektion)
        {
            yield break;
        }

        // Clearing lastView makes the first hit count as new, so it is evaluated even if the
        // camera has not moved.
        this.lastView = null;

        bLookRunning = true;

        while (bLookObject)
        {
            Ray myRay = new Ray();

            Renderer myRenderer = null;

            // When lastView is null the access throws and the catch keeps myRenderer null, so only
            // a MatScript object can be restored below.
            try
            {
                myRenderer = lastView.gameObject.GetComponent<Renderer>();
            }
            catch
            {
            }

            if (myTransform == null)
            {
                myTransform = this.transform;
            }

            myRay.origin = myTransform.position;
            myRay.direction = myTransform.forward;

            // A miss clears gLookAct without writing back the saved look.
            if (Physics.Raycast(myRay, out myHit, 10000))
            {
                // A hit on the same object as last time changes nothing, so the highlight stays
                // until the view moves to another object.
                if (lastView == null || myHit.collider.gameObject != lastView.gameObject)
                {
                    // Puts the previous highlight back: a MatScript object returns to matTypAlt,
                    // and otherwise lastView's renderer gets matAlt, its colour and its emission.
                    if (matAlt != null && gLookAct != null)
                    {
                        myMat = gLookAct.GetComponent<MatScript>();

                        if (myMat != null)
                        {
                            myMat.ChangeMaterialTemp(matTypAlt);
                        }
                        else if (myRenderer != null)
                        {
                            myRenderer.material = matAlt;
                            myRenderer.material.color = myColorAlt;
                            myRenderer.material.SetColor("_EmissionColor", myColorEmissionAlt);
                        }
                    }

                    // Painting mode highlights any hit; the other modes accept only matching
                    // targets and otherwise clear gLookAct.
                    if (elo == eLookObject.lookMalen)
                    {
                        farbeEintragen();
                    }
                    else if (elo == eLookObject.lookBauplatte)
                    {
                        // Plate and wall modes accept a Wuerfel2, or a Bauplatte whose object is
                        // also tagged "Bauplatte".
                        if (myHit.collider.gameObject.GetComponent<Wuerfel2>() != null)
                        {
                            farbeEintragen();
                        }
                        else if (myHit.collider.gameObject.GetComponent<Bauplatte>() != null
                            && myHit.collider.gameObject.tag == "Bauplatte")
                        {
                            farbeEintragen();
                        }
                        else
                        {
                            gLookAct = null;
                        }
                    }
                    else if (elo == eLookObject.lookWand)
                    {
                        if (myHit.collider.gameObject.GetComponent<Wuerfel2>() != null)
                        {
                            farbeEintragen();
                        }
                        else if (myHit.collider.gameObject.GetComponent<Bauplatte>() != null
                            && myHit.collider.gameObject.GetComponent<Bauplatte>().tag == "Bauplatte")
                        {
                            farbeEintragen();
                        }
                        else
                        {
                            gLookAct = null;
                        }
                    }
                    else if (elo == eLookObject.lookLoeschen)
                    {
                        // Delete and change modes accept any object with a MatScript.
                        if (myHit.collider.gameObject.GetComponent<MatScript>() != null)
                        {
                            farbeEintragen();
                        }
                        else
                        {
                            gLookAct = null;
                        }
                    }
                    else if (elo == eLookObject.lookAendern)
                    {
                        if (myHit.collider.gameObject.GetComponent<MatScript>() != null)
                        {
                            farbeEintragen();
                        }
                        else
                        {
                            gLookAct = null;
                        }
                    }
                    else if (elo == eLookObject.lookKugelgenerator)
                    {
                        // Ball-generator mode goes by the collider's tag only.
                        if (myHit.collider.tag == "Kugelgenerator")
                        {
                            farbeEintragen();
                        }
                        else
                        {
                            gLookAct = null;
                        }
                    }
                    else
                    {
                        // Any other mode, including none, never highlights.
                        gLookAct = null;
                    }
                }

                // Recorded even when the hit was rejected, so a rejected object is not tested
                // again until the view leaves it.
                lastView = myHit.collider.gameObject;
            }
            else
            {
                gLookAct = null;
            }

            // The one-second wait sets how fast the highlight follows the view.
            yield return new WaitForSeconds(1f);

            // Checked after the wait as well, so starting multi-selection ends the loop within a
            // second.
            if (bMehrfachSelektion)
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// Forces the next click to rebuild the hit list instead of cycling through the old one.
    /// </summary>
    public void setLookObjectNeu()
    {
        bSetLookObjectNeu = true;
    }

    /// <summary>
    /// True when the click selection has moved past the first entry of the hit list.
    /// </summary>
    public bool getUntenSelektiert()
    {
        return bUntenSelektiert;
    }

    /// <summary>
    /// Handles a click along the camera ray. A repeated click from about the same pose steps
    /// through the objects stacked along the ray; otherwise it builds a new sorted hit list. It
    /// then switches signals, updates the rail image, moves the highlight, and finally checks group
    /// membership.
    /// </summary>
    private void lookObjectMouseClick()
    {
        // Clicks are ignored while input is locked or during multi-selection.
        if (this.bSperreBedienung)
        {
            return;
        }

        if (bMehrfachSelektion)
        {
            return;
        }

        Ray myRay = new Ray();

        Renderer myRenderer = null;
        myHit = new RaycastHit();

        Signal signalAlt;

        GameObject myGameNeu = null;
        bool isInList = false;

        // The renderer used to restore the old highlight comes from lastView, not from gLookAct.
        if (lastView != null)
        {
            myRenderer = lastView.gameObject.GetComponent<Renderer>();
        }

        if (myTransform == null)
        {
            myTransform = this.transform;
        }

        myRay.origin = myTransform.position;
        myRay.direction = myTransform.forward;

        // Cycling needs an unforced click, a ray close to the previous one, and a non-empty list
        // from the last build.
        if (!bSetLookObjectNeu)
        {
            // Origins count as equal within 1 unit. For unit directions, a squared difference
            // below 1 means 2 − 2cos θ < 1, so the angle is under 60 degrees.
            if ((myRayAlt.origin - myRay.origin).sqrMagnitude < 1f)
            {
                if ((myRayAlt.direction - myRay.direction).sqrMagnitude < 1f)
                {
                    if (myLookList != null && myLookList.Count > 0)
                    {
                        //Nachschauen, ob das aktuelle Element in der Mitte der Liste steht.
                        if (iAktuell == -1)
                        {
                            // When iAktuell is -1, entry 0 counts as already shown by the rebuild,
                            // so the first step goes to entry 1, or stays on 0 if it is the only
                            // entry.
                            if (myLookList.Count == 1)
                            {
                                myGameNeu = myLookList[0].myGame;
                                iAktuell = 0;
                                bUntenSelektiert = false;
                            }
                            else
                            {
                                myGameNeu = myLookList[1].myGame;
                                iAktuell = 1;
                                bUntenSelektiert = true;
                            }
                        }
                        else if (iAktuell + 1 < myLookList.Count)    //gibt noch ein Element weiter unten
                        {
                            // Each repeat click moves one entry further along the sorted list.
                            myGameNeu = myLookList[iAktuell + 1].myGame;
                            iAktuell++;
                            bUntenSelektiert = true;
                        }
                        else //unten ist nichts mehr da, also oben anfangen
                        {
                            // After the last entry the cycle wraps to the first. With three hits,
                            // clicks show 0, 1, 2, 0, 1, …
                            myGameNeu = myLookList[0].myGame;
                            iAktuell = 0;
                            bUntenSelektiert = false;
                        }

                        isInList = true;
                    }
                }
            }
        }
        //Im else-Fall passiert nichts, rutscht auf Liste erstellen

        if (!isInList)
        {
            // A rebuild starts a new cycle; bUntenSelektiert is false because entry 0 will be
            // selected.
            bSetLookObjectNeu = false;

            bUntenSelektiert = false;

            myLookList = new List<myLookSort>();

            myDistanceLast = 100000f;
            myDistanceLastMin = 0f;
            iGefunden = -1;

            // RaycastAll has no distance limit and returns hits in no set order, so the list is
            // sorted below.
            myHits = Physics.RaycastAll(myRay);

            for (int x = 0; x < myHits.Length; x++)
            {
                // The camera's own collider and the pointer cursor are never selectable.
                if (myHits[x].collider.gameObject.name == "Stillstandskamera")
                {
                    continue;
                }
                if (myHits[x].collider.gameObject.name == "ZeigerCursor")
                {
                    continue;
                }

                //als Object im Bauplatten-Kontext
                Bauplatte bp;

                myLookSort myLookSortObj_ = new myLookSort();
                myLookSortObj_.myGame = myHits[x].collider.gameObject;
                myLookSortObj_.myDistance = myHits[x].distance;
                // Only build plates with a visibility level of 0 or more set mySichtbarkeit; other
                // entries keep its default.
                bp = myLookSortObj_.myGame.GetComponent<Bauplatte>();
                if (bp != null && bp.iSichtbarkeitslevel >= 0)
                {
                    myLookSortObj_.mySichtbarkeit = bp.iSichtbarkeitslevel;
                }
                myLookList.Add(myLookSortObj_);
            }

            // The order comes from myLookSort's own comparison; entry 0 becomes the candidate.
            myLookList.Sort();

            if (myLookList.Count > 0)
            {
                isInList = true;
                myGameNeu = myLookList[0].myGame;
            }
        }

        // Saved after every click so the next click can compare its ray with this one.
        this.myRayAlt.origin = myRay.origin;
        this.myRayAlt.direction = myRay.direction;

        // A hit on something new moves the selection. Clicking the object that is already selected
        // takes the else branch and deselects it.
        if (isInList && myGameNeu != null)
        {
            myZeigerObject = myGameNeu;
            if (lastView == null || myGameNeu != lastView.gameObject)
            {
                //Wenn das Objekt der LichtRot ist, das Signal schalten, Menü schließen, und Funktion abbrechen
                if (myGameNeu.name == "LichtRot")
                {
                    // Clicking a red or green lamp switches the Signal two levels up and closes
                    // its menu, then returns before any highlight or lastView change.
                    signalAlt = myGameNeu.transform.parent.parent.gameObject.GetComponent<Signal>();
                    signalAlt.OnButtonRotPressed();
                    signalAlt.MenueSignalLoeschen();
                    return;
                }

                if (myGameNeu.name == "LichtGruen")
                {
                    signalAlt = myGameNeu.transform.parent.parent.gameObject.GetComponent<Signal>();
                    signalAlt.OnButtonGruenPressed();
                    signalAlt.MenueSignalLoeschen();
                    return;
                }

                // Any other signal part only closes the signal menu. The Signal is looked up on
                // the grandparent first and then on the parent.
                if (myGameNeu.tag == "Signal")
                {
                    signalAlt = myGameNeu.transform.parent.parent.gameObject.GetComponent<Signal>();

                    if (signalAlt == null)
                    {
                        signalAlt = myGameNeu.transform.parent.gameObject.GetComponent<Signal>();
                    }

                    signalAlt.MenueSignalLoeschen();
                }


                Schiene mySchiene = null;

                //Prüfen, ob das Objekt eine Schienenkachel ist.
                if (gLookAct != null)
                {
                    // If the old selection is a rail tile, its image is deselected. The
                    // Schienenabbild is cached from the first rail's parent and reused afterwards.
                    mySchiene = gLookAct.GetComponent<Schiene>();
                    if (mySchiene != null)
                    {
                        if (mySchienenabbild == null)
                        {
                            this.mySchienenabbild = mySchiene.transform.parent.GetComponent<Schienenabbild>();
                        }
                        this.mySchienenabbild.DeselectBild(gLookAct);
                    }
                }

                //Neue Schiene
                mySchiene = myGameNeu.GetComponent<Schiene>();
                // A newly clicked rail tile is marked in the cached rail image.
                if (mySchiene != null)
                {
                    if (mySchienenabbild == null)
                    {
                        this.mySchienenabbild = mySchiene.transform.parent.GetComponent<Schienenabbild>();
                    }
                    this.mySchienenabbild.SelectBild(myGameNeu);
                }

                //Materialumschaltung nach der Block-Parent-Schiene-Prüfung
                if (bRueckfaerbSperre == false)
                {
                    // Unless bRueckfaerbSperre is set, the old object's saved look is written back
                    // before the new one is recorded. If it is set, this single write-back is
                    // skipped and the flag is cleared.
                    if ((matAlt != null || matsAlt != null) && gLookAct != null)
                    {
                        // For a container, every MatScript child of the old object's parent gets
                        // matAlt, and the flag is cleared so this happens once.
                        if (bNewContainer)
                        {
                            GameObject myParent = gLookAct.transform.parent.gameObject;
                            Container myContainerScript = myParent.GetComponent<Container>();

                            for (int i = 0; i < myParent.transform.childCount; i++)
                            {
                                if (myParent.transform.GetChild(i).GetComponent<MatScript>() != null)
                                {
                                    myRenderer = myParent.transform.GetChild(i).GetComponent<Renderer>();
                                    myRenderer.material = matAlt;
                                }
                            }

                            bNewContainer = false;
                        }
                        else
                        {
                            myMat = gLookAct.GetComponent<MatScript>();

                            if (myMat != null)
                            {
                                myMat.ChangeMaterialTemp(matTypAlt);
                            }
                            else if (myRenderer != null)
                            {
                                // A multi-material renderer gets its saved array back element by
                                // element, then the array is assigned as a whole, because editing
                                // the returned copy alone would not change the renderer.
                                if (matsAlt != null)
                                {
                                    Material[] renderMat = myRenderer.materials;
                                    for (int i = 0; i < myRenderer.materials.Length; i++)
                                    {
                                        renderMat[i] = matsAlt[i];
                                    }
                                    myRenderer.materials = renderMat;
                                }
                                else
                                {
                                    myRenderer.material = matAlt;
                                    myRenderer.material.color = myColorAlt;

                                    //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                                    if (myRenderer.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                                    {
                                        myRenderer.material.SetColor("_EmissionColor", myColorEmissionAlt);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    bRueckfaerbSperre = false;
                }

                // Records the new object's look, recolours it, and makes it gLookAct before
                // lastView is updated.
                farbeEintragen(myGameNeu);

                this.lastView = myGameNeu;
            }
            else
            {
                // Clicking the current selection again undoes its rail mark and its highlight.
                Schiene mySchiene = null;

                if (gLookAct != null)
                {
                    mySchiene = gLookAct.GetComponent<Schiene>();
                }

                if (mySchiene != null && this.mySchienenabbild != null)
                {
                    this.mySchienenabbild.DeselectBild(gLookAct);
                }

                // With bRueckfaerbSperre clear, the saved look is restored; when it is set, the
                // look is left as it is and the flag stays set.
                if (bRueckfaerbSperre == false)
                {
                    if ((matAlt != null || matsAlt != null) && gLookAct != null)
                    {
                        if (bNewContainer)
                        {
                            GameObject myParent = gLookAct.transform.parent.gameObject;
                            Container myContainerScript = myParent.GetComponent<Container>();

                            for (int i = 0; i < myParent.transform.childCount; i++)
                            {
                                if (myParent.transform.GetChild(i).GetComponent<MatScript>() != null)
                                {
                                    myRenderer = myParent.transform.GetChild(i).GetComponent<Renderer>();
                                    myRenderer.material = matAlt;
                                }
                            }

                            bNewContainer = false;
                        }
                        else
                        {
                            myMat = gLookAct.GetComponent<MatScript>();

                            if (myMat != null)
                            {
                                myMat.ChangeMaterialTemp(matTypAlt);
                            }
                            else if (myRenderer != null)
                            {
                                if (matsAlt != null)
                                {
                                    Material[] renderMat = myRenderer.materials;
                                    for (int i = 0; i < myRenderer.materials.Length; i++)
                                    {
                                        renderMat[i] = matsAlt[i];
                                    }
                                    myRenderer.materials = renderMat;
                                }
                                else
                                {
                                    myRenderer.material = matAlt;
                                    myRenderer.material.color = myColorAlt;

                                    //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                                    if (myRenderer.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                                    {
                                        myRenderer.material.SetColor("_EmissionColor", myColorEmissionAlt);
                                    }
                                }
                            }

                        }
                    }
                }
                else
                {
                    bRueckfaerbSperre = true;
                }

                // Both are cleared, so the next click on the same object counts as new and selects
                // it again.
                this.lastView = null;
                gLookAct = null;
            }
        }
        else
        {
            // An empty hit list drops the selection without restoring any colours.
            gLookAct = null;
        }

        //Weitere Prüfung, ob das aktuelle angeklickte Objekt noch in eine andere Gruppe wechseln soll, falls dort schon Mitglieder sind.
        if (gLookAct != null)
        {
            // Result 1 asks whether to switch to the object's other group; result 2 asks whether
            // to leave the current group because the object belongs to none. Both answers go to
            // myCheckboxReturn.
            int iGruppenTest = myInactiveScript.gruppeIsKonsistent(gLookAct);

            if (iGruppenTest == 1)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu einer anderen Gruppe. Soll die Gruppe gewechselt werden?", myInactiveScript.myCheckboxReturn);
            }
            else if (iGruppenTest == 2)
            {
                myInactiveScript.CheckBox("Ausgewähltes Objekt gehört zu keiner Gruppe. Soll die akt. Gruppe verlassen werden?", myInactiveScript.myCheckboxReturn);
            }
        }

        return;
    }

    /// <summary>
    /// Highlights the object from the most recent raycast hit stored in myHit.
    /// </summary>
    private void farbeEintragen()
    {
        farbeEintragen(myHit.collider.gameObject);
    }

    /// <summary>
    /// Saves the object's current look into the shared fields, then gives it a high-contrast look
    /// and makes it gLookAct. Every restore path later reads these fields, so they must be filled
    /// here before the highlight is applied.
    /// </summary>
    private void farbeEintragen(GameObject myGameNeu)
    {
        Renderer renderer = null;

        try
        {

            renderer = myGameNeu.GetComponent<Renderer>();
            myMat = myGameNeu.gameObject.GetComponent<MatScript>();

            //Falls mehrere Materialien drauf sind (Auerhahn, Storch) also mehrere Teillichter zusammenhängen...
            if (renderer != null)
            {
                // With several materials the whole array is saved and matAlt is null, so the
                // restore paths use matsAlt; with one material, matAlt is saved and matsAlt is
                // cleared.
                if (renderer.materials.Length > 1)
                {
                    matAlt = null;
                    matsAlt = renderer.materials;
                    myColorAlt = matsAlt[0].color;
                }
                else
                {
                    matAlt = renderer.material;
                    matsAlt = null;
                    myColorAlt = matAlt.color;
                }
            }

            // A MatScript object saves its start material type, not the type it currently shows.
            if (myMat != null)
            {
                matTypAlt = myMat.startMatTyp;
            }

            // Cyan marks "no emission read"; the catch path uses this value to decide whether to
            // read the emission again.
            myColorEmissionAlt = Color.cyan;

            if (matAlt != null)
            {
                try
                {
                    int myInt = matAlt.shader.FindPropertyIndex("_EmissionColor");
                    // The emission colour is read only when the property index is neither -1 nor
                    // 0.
                    if (myInt != 0 && myInt != -1)
                        myColorEmissionAlt = matAlt.GetColor("_EmissionColor");
                }
                catch
                {
                }
            }

            Color myColor = Color.cyan;

            if (renderer != null)
            { myColor = renderer.material.color; }

            if (myMat != null)
            {
                // Example: a mid-grey with grayscale 0.6 becomes the schwarz type on a MatScript
                // object, but a white colour elsewhere, because that threshold is 0.8.
                matTyp biMa = matTyp.weiss;

                if (myColor.grayscale > 0.5f)
                {
                    biMa = matTyp.schwarz;
                }

                myMat.ChangeMaterialTemp(biMa);
            }
            else
            {
                Color neuColor = Color.white;

                if (myColor.grayscale > 0.8f)
                {
                    neuColor = Color.black;
                }

                if (renderer != null)
                {
                    // Multi-material objects get the "schwarz" material in every slot, whatever
                    // the contrast colour.
                    if (matsAlt != null)
                    {
                        Material[] renderMat = renderer.materials;
                        for (int i = 0; i < renderer.materials.Length; i++)
                        {
                            renderMat[i] = myInactiveScript.GetMaterial("schwarz");
                        }
                        renderer.materials = renderMat;
                    }
                    else
                    {
                        renderer.material.color = neuColor;

                        //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                        if (renderer.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                        {
                            renderer.material.SetColor("_EmissionColor", neuColor);
                        }
                    }
                }
            }

            // gLookAct is set only after the highlight succeeds; the catch path below sets it as
            // well.
            gLookAct = myGameNeu;
        }
        catch
        {
            // If anything above throws, the colours are taken again from matAlt, and the object is
            // still tinted with the contrast colour and made gLookAct.
            if (matAlt != null)
            {
                myColorAlt = matAlt.color;

                if (myColorEmissionAlt != Color.cyan)
                {
                    myColorEmissionAlt = matAlt.GetColor("_EmissionColor");
                }
            }

            Color neuColor = Color.white;

            if (myColorAlt.grayscale > 0.8f)
            {
                neuColor = Color.black;
            }

            if (renderer != null)
            {
                renderer.material.color = neuColor;

                //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                if (renderer.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                {
                    renderer.material.SetColor("_EmissionColor", neuColor);
                }
            }

            gLookAct = myGameNeu.gameObject;
        }
    }

    /// <summary>
    /// Writes the highlighted object's saved look back, ends the periodic look loop, and drops the
    /// saved materials so later restores skip. gLookAct itself is kept.
    /// </summary>
    public void lookStop()
    {
        Renderer rendererNeu = null;

        if (gLookAct != null)
        {
            //1.2-Schiene-Bugfix
            if ((matAlt != null || matsAlt != null))
            {
                // A container restore applies matAlt to every MatScript child of the parent and
                // clears bNewContainer.
                if (bNewContainer)
                {
                    GameObject myParent = gLookAct.transform.parent.gameObject;
                    Container myContainerScript = myParent.GetComponent<Container>();
                    for (int i = 0; i < myParent.transform.childCount; i++)
                    {
                        if (myParent.transform.GetChild(i).GetComponent<MatScript>() != null)
                        {
                            rendererNeu = myParent.transform.GetChild(i).GetComponent<Renderer>();
                            rendererNeu.material = matAlt;
                        }
                    }
                    bNewContainer = false;
                }
                else
                {
                    try
                    {
                        // The renderer comes from the highlighted object gLookAct.
                        rendererNeu = gLookAct.GetComponent<Renderer>();
                        myMat = gLookAct.GetComponent<MatScript>();

                        if (myMat != null)
                        {
                            myMat.ChangeMaterialTemp(matTypAlt);
                        }
                        else if (rendererNeu != null)
                        {
                            if (matsAlt != null)
                            {
                                Material[] renderMat = rendererNeu.materials;
                                for (int i = 0; i < rendererNeu.materials.Length; i++)
                                {
                                    renderMat[i] = matsAlt[i];
                                }
                                rendererNeu.materials = renderMat;
                            }
                            else
                            {
                                rendererNeu.material = matAlt;
                                rendererNeu.material.color = myColorAlt;

                                //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                                if (rendererNeu.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                                {
                                    rendererNeu.material.SetColor("_EmissionColor", myColorEmissionAlt);
                                }
                            }
                        }
                    }
                    catch
                    {
                        // If the restore throws, only the single saved material, colour and
                        // emission are reapplied.
                        if (rendererNeu != null)
                        {
                            rendererNeu.material = matAlt;
                            rendererNeu.material.color = myColorAlt;

                            //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                            if (rendererNeu.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                            {
                                rendererNeu.material.SetColor("_EmissionColor", myColorEmissionAlt);
                            }
                        }

                    }
                }
            }
        }

        this.StopCoroutine(this.lookObject(eLookObject.none));

        // The running loop sees bLookObject false at its next check after the one-second wait and
        // ends. Clearing bLookRunning lets lookObject start again.
        this.bLookObject = false;
        this.bLookRunning = false;

        // Once both are null, every restore path skips until farbeEintragen records a look again.
        matAlt = null;
        matsAlt = null;
    }

    /// <summary>
    /// Temporarily restores the highlighted object's original look but keeps gLookAct and the saved
    /// materials, so lookResume can apply the highlight again.
    /// </summary>
    public void lookSuspend()
    {
        Renderer rendererNeu = null;

        if (gLookAct != null)
        {
            if ((matAlt != null || matsAlt != null))
            {
                // Unlike lookStop, this leaves bNewContainer set.
                if (bNewContainer)
                {
                    GameObject myParent = gLookAct.transform.parent.gameObject;
                    Container myContainerScript = myParent.GetComponent<Container>();
                    for (int i = 0; i < myParent.transform.childCount; i++)
                    {
                        if (myParent.transform.GetChild(i).GetComponent<MatScript>() != null)
                        {
                            rendererNeu = myParent.transform.GetChild(i).GetComponent<Renderer>();
                            rendererNeu.material = matAlt;
                        }
                    }
                }
                else
                {
                    try
                    {
                        rendererNeu = gLookAct.GetComponent<Renderer>();
                        myMat = gLookAct.GetComponent<MatScript>();

                        if (myMat != null)
                        {
                            myMat.ChangeMaterialTemp(matTypAlt);
                        }
                        else if (rendererNeu != null)
                        {
                            if (matsAlt != null)
                            {
                                Material[] renderMat = rendererNeu.materials;
                                for (int i = 0; i < rendererNeu.materials.Length; i++)
                                {
                                    renderMat[i] = matsAlt[i];
                                }
                                rendererNeu.materials = renderMat;
                            }
                            else
                            {
                                rendererNeu.material = matAlt;
                                rendererNeu.material.color = myColorAlt;
                                // Emission is written here without checking whether the shader has
                                // that property.
                                rendererNeu.material.SetColor("_EmissionColor", myColorEmissionAlt);
                            }
                        }
                    }
                    catch
                    {
                        if (rendererNeu != null)
                        {
                            rendererNeu.material = matAlt;
                            rendererNeu.material.color = myColorAlt;
                            rendererNeu.material.SetColor("_EmissionColor", myColorEmissionAlt);
                        }
                    }
                }
            }
        }

        // lookResume does nothing unless this flag is set.
        bLookSuspended = true;
    }

    /// <summary>
    /// Undoes lookSuspend: it saves gLookAct's look again and reapplies the same contrast rules as
    /// farbeEintragen. bLookSuspended is cleared on every path, including the catch.
    /// </summary>
    public void lookResume()
    {
        if (bLookSuspended == false)
        {
            return;
        }

        Renderer renderer = null;

        // A null gLookAct throws at the first line, so only the catch path runs, and with a null
        // renderer it just updates the colour fields.
        try
        {
            renderer = gLookAct.GetComponent<Renderer>();
            myMat = gLookAct.GetComponent<MatScript>();

            //Falls mehrere Materialien drauf sind (Auerhahn, Storch) also mehrere Teillichter zusammenhängen...
            if (renderer != null)
            {
                if (renderer.materials.Length > 1)
                {
                    matAlt = null;
                    matsAlt = renderer.materials;
                }
                else
                {
                    matAlt = renderer.material;
                }
            }

            // A MatScript object refreshes only its start type; otherwise the base colour and
            // emission are read again, with cyan as the default.
            if (myMat != null)
            {
                matTypAlt = myMat.startMatTyp;
            }
            else
            {
                if (matsAlt != null)
                {
                    myColorAlt = matsAlt[0].color;
                }
                else
                {
                    myColorAlt = matAlt.color;
                }

                myColorEmissionAlt = Color.cyan;

                if (matAlt.shader.FindPropertyIndex("_EmissionColor") != -1)
                {
                    myColorEmissionAlt = matAlt.GetColor("_EmissionColor");
                }
            }

            Color myColor = Color.cyan;

            if (renderer != null)
            { myColor = renderer.material.color; }

            // Same thresholds as farbeEintragen: above 0.5 gives the schwarz type for MatScript
            // objects, above 0.8 gives black for plain renderers.
            if (myMat != null)
            {
                matTyp biMa = matTyp.weiss;

                if (myColor.grayscale > 0.5f)
                {
                    biMa = matTyp.schwarz;
                }

                myMat.ChangeMaterialTemp(biMa);
            }
            else
            {
                Color neuColor = Color.white;

                if (myColor.grayscale > 0.8f)
                {
                    neuColor = Color.black;
                }

                if (renderer != null)
                {
                    if (matsAlt != null)
                    {
                        Material[] renderMat = renderer.materials;
                        for (int i = 0; i < renderer.materials.Length; i++)
                        {
                            renderMat[i] = myInactiveScript.GetMaterial("schwarz");
                        }
                        renderer.materials = renderMat;
                    }
                    else
                    {
                        renderer.material.color = neuColor;
                        renderer.material.SetColor("_EmissionColor", neuColor);
                    }
                }
            }
        }
        catch
        {
            // The fallback tints the renderer with white or black, chosen from the saved colour.
            if (matAlt != null)
            {
                myColorAlt = matAlt.color;

                if (myColorEmissionAlt != Color.cyan)
                {
                    myColorEmissionAlt = matAlt.GetColor("_EmissionColor");
                }
            }

            Color neuColor = Color.white;

            if (myColorAlt.grayscale > 0.8f)
            {
                neuColor = Color.black;
            }

            if (renderer != null)
            {
                renderer.material.color = neuColor;
                renderer.material.SetColor("_EmissionColor", neuColor);
            }
        }

        bLookSuspended = false;
    }

    /// <summary>
    /// Selects a rail object passed in directly: it ends the periodic look loop, restores the
    /// previous highlight (honouring bRueckfaerbSperre), and then highlights the rail.
    /// </summary>
    public void selectSchiene(GameObject mySchiene)
    {
        if (bSperreBedienung)
        {
            return;
        }

        if (bMehrfachSelektion)
        {
            return;
        }

        // The look loop ends at its next check, so it does not overwrite this selection.
        bLookObject = false;
        Renderer rendererNeu = null;

        // This is the same restore as in lookObjectMouseClick, without its try/catch, and it takes
        // the renderer from gLookAct.
        if (bRueckfaerbSperre == false)
        {
            if ((matAlt != null || matsAlt != null) && gLookAct != null)
            {
                if (bNewContainer)
                {
                    GameObject myParent = gLookAct.transform.parent.gameObject;
                    Container myContainerScript = myParent.GetComponent<Container>();

                    for (int i = 0; i < myParent.transform.childCount; i++)
                    {
                        if (myParent.transform.GetChild(i).GetComponent<MatScript>() != null)
                        {
                            rendererNeu = myParent.transform.GetChild(i).GetComponent<Renderer>();
                            rendererNeu.material = matAlt;
                        }
                    }

                    bNewContainer = false;
                }
                else
                {
                    rendererNeu = gLookAct.GetComponent<Renderer>();
                    myMat = gLookAct.GetComponent<MatScript>();

                    if (myMat != null)
                    {
                        myMat.ChangeMaterialTemp(matTypAlt);
                    }
                    else if (rendererNeu != null)
                    {
                        if (matsAlt != null)
                        {
                            Material[] renderMat = rendererNeu.materials;
                            for (int i = 0; i < rendererNeu.materials.Length; i++)
                            {
                                renderMat[i] = matsAlt[i];
                            }
                            rendererNeu.materials = renderMat;
                        }
                        else
                        {
                            rendererNeu.material = matAlt;
                            rendererNeu.material.color = myColorAlt;

                            //die Haupttextur hat hier keine Emission, würde also Fehler ergeben
                            if (rendererNeu.material.shader.FindPropertyIndex("_EmissionColor") != -1)
                            {
                                rendererNeu.material.SetColor("_EmissionColor", myColorEmissionAlt);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            bRueckfaerbSperre = false;
        }

        // Neither lastView nor the rail image is updated here; only the saved look and gLookAct
        // change.
        farbeEintragen(mySchiene);
    }
}
