/*
 * Handles the physics and edit-menu side of a building plate. Plates find and record touching
 * neighbours with short sweeps, and a collision turns a free plate into a falling rigidbody. A
 * falling plate sweeps upward, tells every plate, roof, wall, lamp, ball generator, cube and plant
 * resting on it to fall as well, and each notified plate repeats this, so the collapse spreads
 * layer by layer. BodenFaellt starts a watch coroutine plus the Aufraeumen loop, which removes the
 * rigidbody once the plate has been slow on two checks in a row. The watch coroutines share
 * hasRigid, isFest/isFestAlt, myRigid, bBodenFaellt, bBewegungWirdUeberwacht, bRigidActive and
 * bIsRuhig. The painting submenu, the angle buttons and the step-multiplier button are handled
 * here too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {

        /// <summary>
        /// Sweeps the rigidbody's collider a short distance in each of the four horizontal
        /// directions and sets the matching link flag on this plate and the opposite flag on each
        /// plate it meets. Only objects tagged "Bauplatte" under the same parent count. The
        /// transform is shifted and scaled temporarily and ends where it started.
        /// </summary>
        void setLinkBits()
        {
            // fDiff is both the amount the box is shrunk by and the length of each sweep.
            float fDiff = 0.1f;
            // Shrinking depth and width by fDiff keeps neighbours lying beside the plate from
            // being hit by a sweep along the other axis.
            myRigid.transform.localScale = myRigid.transform.localScale - Vector3.forward * fDiff;
            myRigid.transform.localScale = myRigid.transform.localScale - Vector3.right * fDiff;
            // Moving back by half of fDiff lets the forward sweep cover the band at the front edge
            // of the plate. The position offsets on each axis add up to zero: -0.05, +0.1, -0.05
            // on z, then the same on x.
            myRigid.transform.position = myRigid.transform.position - Vector3.forward * fDiff / 2;

            foreach (RaycastHit hit in myRigid.SweepTestAll(Vector3.forward, fDiff))
            {
                // Links are set on both plates, so one call also updates the neighbours' flags
                // without running their own sweeps.
                if (hit.collider.gameObject.tag == "Bauplatte" && hit.collider.transform.parent == transform.parent)
                {
                    bLinkNorden = true;
                    hit.collider.gameObject.GetComponent<Bauplatte>().bLinkSueden = true;
                }
            }

            // The box now sits half of fDiff in front of its start, ready for the backward sweep.
            myRigid.transform.position = myRigid.transform.position + Vector3.forward * fDiff;

            foreach (RaycastHit hit in myRigid.SweepTestAll(-Vector3.forward, fDiff))
            {
                if (hit.collider.gameObject.tag == "Bauplatte" && hit.collider.transform.parent == transform.parent)
                {
                    bLinkSueden = true;
                    hit.collider.gameObject.GetComponent<Bauplatte>().bLinkNorden = true;
                }
            }

            // Returns z to its start, then applies the same half-step offset on x for the east and
            // west sweeps.
            myRigid.transform.position = myRigid.transform.position - Vector3.forward * fDiff / 2;
            myRigid.transform.position = myRigid.transform.position - Vector3.right * fDiff / 2;

            foreach (RaycastHit hit in myRigid.SweepTestAll(Vector3.right, fDiff))
            {
                if (hit.collider.gameObject.tag == "Bauplatte" && hit.collider.transform.parent == transform.parent)
                {
                    bLinkOsten = true;
                    hit.collider.gameObject.GetComponent<Bauplatte>().bLinkWesten = true;
                }
            }

            myRigid.transform.position = myRigid.transform.position + Vector3.right * fDiff;

            foreach (RaycastHit hit in myRigid.SweepTestAll(-Vector3.right, fDiff))
            {
                if (hit.collider.gameObject.tag == "Bauplatte" && hit.collider.transform.parent == transform.parent)
                {
                    bLinkWesten = true;
                    hit.collider.gameObject.GetComponent<Bauplatte>().bLinkOsten = true;
                }
            }

            // Puts x back, so position is unchanged overall.
            myRigid.transform.position = myRigid.transform.position - Vector3.right * fDiff / 2;

            // The restore adds the literal 0.1, which equals fDiff. Both must change together or
            // the scale will drift with each call.
            myRigid.transform.localScale = myRigid.transform.localScale + Vector3.forward * 0.1f;
            myRigid.transform.localScale = myRigid.transform.localScale + Vector3.right * 0.1f;

        
        }

        /// <summary>
        /// Collision entry point. It filters out edit mode, active batches, base plates, plates at
        /// ground height and the camera. Only a plate without a rigidbody that is not marked fixed
        /// is then made to fall.
        /// </summary>
        void OnCollisionEnter(Collision other) // Beim Zusammenstoß mit etwas
        {
            // A missing Inaktiv or Batch script also blocks the reaction, not only an active lock.
            if (myInactiveScript == null || myInactiveScript.getKollisionssperreWegenBearbeitung())
                return;

            if (myBatchScript == null || myBatchScript.bAktiv == true)
                return;

            if (isBasis)     // falls es sich um eine Basisbauplatte handelt->keine Aktion
                return;
            // Treats a plate whose centre is within 0.1 of resting on y = 0 as lying on the
            // ground. With a height of 0.2 the limit is 0.2, so a plate centred at 0.1 returns
            // here.
            if (transform.position.y < transform.localScale.y / 2 + 0.1f)     // falls es sich um die Basisbauplatte handelt->keine Aktion
                return;

            if (other.transform.name == "Stillstandskamera")
                return;

            // Flusssteuerung is found lazily on the "InaktivierbareObjekte" object and then
            // cached.
            if (myFlusssteuerung == null)  // variablen setzen
            {
                GameObject myGameObjekt = GameObject.Find("InaktivierbareObjekte");
                myFlusssteuerung = myGameObjekt.GetComponent<Flusssteuerung>();
            }

            // The flyer flag is stored on the shared Flusssteuerung, not on this plate, so later
            // collisions of any plate see it in the check below.
            if (other.collider.name == "Oberflieger")
                myFlusssteuerung.setCollisionFlyer();


            if (!hasRigid && !isFest)
            {
                Container myContainer = null;
                // The grandparent is tested, but the Container is read from the direct parent.
                if (gameObject.transform.parent != null && gameObject.transform.parent.parent != null)
                    myContainer = gameObject.transform.parent.gameObject.GetComponent<Container>();

                if (myFlusssteuerung.getCollisionFlyer() || other.collider.gameObject.name == "Bauplatte1" || other.collider.gameObject.name == "Terrain")
                {
                    // A plate inside a container hands the event to its container and does nothing
                    // else itself.
                    if (myContainer != null)
                    {
                        myContainer.OnCollisionFlieger(this.gameObject, false);
                        return;
                    }

                    Etage myEtage = null;
                    // isBasis is already known to be false here because of the early return above.
                    if (isInHaus && !isBasis)
                        if (transform.parent.parent != null)
                        {
                            myEtage = transform.parent.parent.GetComponent<Etage>();
                            // The floor is marked through bRigidSp before this plate gets its
                            // rigidbody.
                            myEtage.bRigidSp = true;
                        }



                    // Reactivates the object so the rigidbody added below takes part in the
                    // simulation.
                    if (gameObject.activeSelf == false)
                        gameObject.SetActive(true);

                    Rigidbody r = null;
                    r = gameObject.GetComponent<Rigidbody>();

                    // A rigidbody is added only if none exists. It gets gravity, mass 100 and drag
                    // 0.5, the same values BewegungUeberwachen uses.
                    if (r == null)
                    {
                        Bauplatte bp = gameObject.GetComponent<Bauplatte>();
                        if (!bp.isBasis)
                        {
                            bp.hasRigid = true;
                            r = gameObject.AddComponent<Rigidbody>();
                            r.useGravity = true;
                            r.mass = 100;
                            r.drag = 0.5f;
                        }
                    }

                    // Constraints are cleared and the shared counter is raised whether the
                    // rigidbody was just added or already present.
                    if (r != null)
                    {
                        r.constraints = RigidbodyConstraints.None;
                        myFlusssteuerung.myCounter++;
                    }

                    // Roofs hung from this plate are found through their LLink entries by path
                    // name and broken into rigidbody pieces by setRigid.
                    if (hasDach == true)    // notwendig, wenn Dach an die Decke angehaengt wird
                    {
                        LLink myLlink = gameObject.GetComponent<LLink>();

                        for (int i = 0; i < myLlink.linkCount; i++)
                        {
                            cLink myLink = myLlink.linkListe[i];
                            if (myLink.myLTyp == lTyp.isDach)
                            {
                                GameObject myDach = GameObject.Find(myLink.pfadNameZiel);
                                setRigid(myDach);
                            }
                        }
                    }

                    // When the plate belongs to a floor, the first child of that floor's "Decke"
                    // object is watched. That child is a rigidbody-free Container if there is one,
                    // otherwise its Bauplatte, otherwise this plate.
                    if (myEtage != null)
                    {
                        Container myContainer1 = myEtage.transform.Find("Decke" + myEtage.EtagenNummer.ToString()).GetChild(0).GetComponent<Container>();
                        if (myContainer1 != null && !myContainer1.bHasRigids)
                        {
                            // The coroutine belongs to the container but is started on this
                            // component. Its lifetime follows this MonoBehaviour, so it stops if
                            // this object is deactivated or destroyed.
                            StartCoroutine(myContainer1.BewegungUeberwachen());
                        }
                        else
                        {
                            Bauplatte myBauplatte1 = myEtage.transform.Find("Decke" + myEtage.EtagenNummer.ToString()).GetChild(0).GetComponent<Bauplatte>();
                            if (myBauplatte1 != null)
                            {
                                StartCoroutine(myBauplatte1.BewegungUeberwachen());
                            }
                            else
                                StartCoroutine(this.BewegungUeberwachen());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the hierarchy depth first. It deletes every "Dachflaeche1Oben" child and gives
        /// every other child that has a MeshRenderer its own rigidbody with gravity, mass 10 and
        /// drag 0.5.
        /// </summary>
        void setRigid(GameObject myGame)    // hier werden gameObjects, die es betrifft eine Rigidbody gegeben,
        {                                   // wird das gameObject verschoben
            for (int i = 0; i < myGame.transform.childCount; i++)
            {
                // Children are handled before their parent, so nested roof parts get rigidbodies
                // too.
                if (myGame.transform.GetChild(i).childCount > 0)
                {
                    setRigid(myGame.transform.GetChild(i).gameObject);
                }
                // Destroy takes effect later in the frame, so childCount and the loop index stay
                // valid during this loop.
                if (myGame.transform.GetChild(i).name == "Dachflaeche1Oben")
                    Destroy(myGame.transform.GetChild(i).gameObject);
                else if (myGame.transform.GetChild(i).gameObject.GetComponent<MeshRenderer>() != null)
                {
                    Rigidbody r = myGame.transform.GetChild(i).gameObject.AddComponent<Rigidbody>();
                    // The settings are only applied when AddComponent returned a component.
                    if (r != null)
                    {
                        r.useGravity = true;
                        r.mass = 10;
                        r.drag = 0.5f;
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the painting submenu. The flag is set after hooking in and cleared before
        /// unhooking, so each press does the opposite of the one before.
        /// </summary>
        public void OnButtonMalenPressed()      // Knopf Malen wird gedrueckt
        {

            if (bUntermenueMalenAktiviert == false)  //Untermenue hinzufuegen und bearbeiten
            {
                UntermenueMalenEinhaengen();
                bUntermenueMalenAktiviert = true;
            }
            else
            {
                bUntermenueMalenAktiviert = false;
                UntermenueMalenAushaengen();    
            }
        }

        /// <summary>
        /// Activates the shared submenu, places it 90 units below this plate's ButtonMalen,
        /// connects the painting script and points the edit button at this plate.
        /// </summary>
        void UntermenueMalenEinhaengen()
        {
            myInactiveScript.activate("UntermenueAuswahlObjektBearbeiten");         // aktivieren und positionieren
            myUntermenueMalen = myInactiveScript.GetObject("UntermenueAuswahlObjektBearbeiten");
            GameObject myT = myUntermenueMalen.transform.Find("VerschiebbarerBereich").gameObject;

            // Two menu layouts exist. If the path without "GruppeOben" is not found, Find returns
            // null and .gameObject throws, so the catch tries the path through "GruppeOben". If
            // that also fails, the exception propagates.
            try
            {


                myT.transform.position = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90.0f;
                // The position is set at once and again through the Stillstand script's setPos
                // coroutine.
                StartCoroutine(myStillstandsScript.setPos(myT, myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90.0f));
            }
            catch
            {
                myT.transform.position = myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90.0f;
                StartCoroutine(myStillstandsScript.setPos(myT, myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich/GruppeOben/Bedienungselemente/VerschiebbarerBereich/ButtonMalen").gameObject.transform.position - Vector3.up * 90.0f));
            }



            // The painting script on the standstill camera is looked up once and cached.
            if (myMalen == null)
            {
                myMalen = myStillstandskamera.GetComponent<malen>();
            }

            GameObject myB = myUntermenueMalen.transform.Find("VerschiebbarerBereich/ButtonPSelektObj").gameObject;      //'Objekt bearbeiten'  knopf
            // The painting script receives the edit button so that it can reparent it.
            myMalen.myButtonBearbeitenG = myB;                                                                           // setzen fuer Malscript, im Malscript wird Parent umgesetzt

            // mInitialize is deferred to the end of this frame, after the submenu has been
            // activated and placed.
            StartCoroutine(setPosMalen());


            myButtonBearbeiten = myB.GetComponent<Button>();
            // The button is shared, so old listeners are removed first. Otherwise a press would
            // also reach the plate that opened the menu before.
            myButtonBearbeiten.onClick.RemoveAllListeners();
            myButtonBearbeiten.onClick.AddListener(OnButtonBearbeitenPressed);

        }

        /// <summary>
        /// Undoes UntermenueMalenEinhaengen. It needs myButtonBearbeiten to be set whenever
        /// myUntermenueMalen is, and both are set together there.
        /// </summary>
        void UntermenueMalenAushaengen()
        {


            if (myUntermenueMalen != null)
            {

                if (myMalen == null)
                {
                    myMalen = myStillstandskamera.GetComponent<malen>();
                }

                // Painting is stopped before the menu is deactivated.
                myMalen.mStop();


                // Detaches this plate from the shared button before it is released.
                myButtonBearbeiten.onClick.RemoveAllListeners();
                myButtonBearbeiten = null;
                myInactiveScript.deActivate("UntermenueAuswahlObjektBearbeiten");
                myUntermenueMalen = null;
            }
        }

        /// <summary>
        /// Paints this plate directly, passing its batch.
        /// </summary>
        void OnButtonBearbeitenPressed()
        {
            myMalen.mMalenDirekt(this.gameObject, batch);
        }

        /// <summary>
        /// Runs once, after the frame has finished rendering.
        /// </summary>
        IEnumerator setPosMalen()
        {
            yield return new WaitForEndOfFrame();
            myMalen.mInitialize();

        }

        /// <summary>
        /// After the current frame, places the edit menu's movable area 294 units right and 37
        /// units down from the object button.
        /// </summary>
        IEnumerator setPos()
        {
            yield return new WaitForEndOfFrame();
            myMenueBauplatteBearbeiten.transform.Find("VerschiebbarerBereich").gameObject.GetComponent<RectTransform>().position = myButtonBauplatteObjektG.GetComponent<RectTransform>().position + 294.0f * Vector3.right - 37.0f * Vector3.up;
        }


        /// <summary>
        /// Returns the footprint: x scale as x and z scale (depth) as y, in local units.
        /// </summary>
        public Vector2 getSizeBauplatte()
        {
            Vector2 myVectorReturn;
            myVectorReturn.x = transform.localScale.x;
            myVectorReturn.y = transform.localScale.z;
            return myVectorReturn;
        }

        /// <summary>
        /// Locks the move, dock, delete, rotate, size and more buttons while the plate is part of a
        /// house.
        /// </summary>
        void inHausBedienungenSperren()     // wenn je nachdem, ob bauplatte in etage liegt, Knoepfe disablen
        {
            if (isInHaus == true)
            {
                // If this button is not assigned, the whole set is treated as not yet set up and
                // nothing is changed.
                if (myButtonHochAndocken == null)
                    return;

                myButtonHochAndocken.interactable = false;
                myButtonHochVerschieben.interactable = false;
                myButtonRunterAndocken.interactable = false;
                myButtonRunterVerschieben.interactable = false;
                myButtonLinksVerschieben.interactable = false;
                myButtonRechtsVerschieben.interactable = false;
                myButtonVorneVerschieben.interactable = false;
                myButtonHintenVerschieben.interactable = false;
                myButtonAllesLoeschen.interactable = false;
                myButtonDrehen90.interactable = false;
                myButtonPlus.interactable = false;
                myButtonMinus.interactable = false;
                myButtonMehr.interactable = false;
                if (myButtonBauplatteAndockenV != null)
                    myButtonBauplatteAndockenV.interactable = false;

            }
        }


        /// <summary>
        /// Cycles through the four multipliers. From 3 the counter goes to 4 and wraps to 0, so
        /// text and factor are read from index 0.
        /// </summary>
        void OnButtonMultPressed()                      // Button: x1, x5, x25, x125
        {
            iCounter++;
            if (iCounter == 4)
                iCounter = 0;
            myMultiplikatorText.text = myMultTextAuswahl[iCounter];
            myMultFaktorAct = myMultFaktorArray[iCounter];
        }

        /// <summary>
        /// Turns the plate by 22.5° steps and keeps the value in 0..360. From 337.5 the value
        /// becomes 360, which stays because it is not above 360, and the next press gives 382.5 −
        /// 360 = 22.5.
        /// </summary>
        void OnButtonWinkelPlusPressed()
        {
            winkelWert += 22.5f;
            if (winkelWert > 360)
                winkelWert -= 360;
            myTextWertWinkel.text = winkelWert.ToString();
            transform.rotation = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
            KnopffreigabeAktualisieren(1.0f);
        }

        void OnButtonWinkelMinusPressed()
        {
            // From 0 the value becomes −22.5 and wraps to 337.5.
            winkelWert -= 22.5f;
            if (winkelWert < 0)
                winkelWert += 360;
            myTextWertWinkel.text = winkelWert.ToString();
            transform.rotation = Quaternion.Euler(transform.rotation.x, winkelWert, transform.rotation.z);
            KnopffreigabeAktualisieren(1.0f);
        }


        /// <summary>
        /// Adds a force with Unity's default ForceMode.Force. It does nothing if the object has no
        /// rigidbody.
        /// </summary>
        public void KraftAufbringen(Vector3 myKraft)
        {
            if (myRigid == null)
                myRigid = gameObject.GetComponent<Rigidbody>();
            if (myRigid == null)
                return;
            myRigid.AddForce(myKraft);

        }
        /// <summary>
        /// Makes this plate start to fall and begins watching what lies on it. The caller is stored
        /// as the plate whose height BewegungUeberwachen2 follows.
        /// </summary>
        public void BodenFaellt(GameObject myBauplatteAufrufU)
        {
            if (myInactiveScript != null && myInactiveScript.getKollisionssperreWegenBearbeitung())
                return;


            // The caller is stored before the guards, so a call that returns early still replaces
            // it.
            myBauplatteAufruf = myBauplatteAufrufU;

            // A plate already falling and no longer watched is not started again. Calls that come
            // in while a watch is running pass and start another watch.
            if (bBodenFaellt && !bBewegungWirdUeberwacht)
                return;

            bBodenFaellt = true;


            myRigidGet();
            // Relies on myRigidGet leaving a rigidbody in myRigid.
            myRigid.constraints = RigidbodyConstraints.None;

            if (!isInHaus)
                StartCoroutine(this.BewegungUeberwachen());
            else
            {
                // A house foundation uses the kinematic watch and returns before the cleanup loop,
                // so its rigidbody is not removed by Aufraeumen.
                if (bFundament)
                {
                    StartCoroutine(this.BewegungUeberwachen2());
                    return;
                }
                else
                    StartCoroutine(this.BewegungUeberwachen());
            }

            // Marks the plate as moving so that Aufraeumen needs two fresh slow checks.
            bIsRuhig = false;
            bRigidActive = true;
            StartCoroutine(Aufraeumen());
        }


        /// <summary>
        /// Every 5 seconds, checks whether the rigidbody has settled. Two slow checks in a row
        /// remove it, restore isFest from isFestAlt and disable this component. For example, slow
        /// at 5 s sets bIsRuhig and slow again at 10 s removes the body, while any fast check in
        /// between resets the count.
        /// </summary>
        IEnumerator Aufraeumen()
        {

            while (bRigidActive)
            {
                yield return new WaitForSeconds(5f);

                GameObject o = transform.gameObject;
                Rigidbody myRigidfoo = o.GetComponent<Rigidbody>();

                // hasRigid is set but the component is not there yet, so the loop waits for the
                // next round.
                if (hasRigid && myRigidfoo == null)
                {
                    continue;
                }


                if (hasRigid == true)
                {
                    // Slow means squared speed below 10, a speed under about 3.16, for both linear
                    // and angular motion.
                    if (myRigid.velocity.sqrMagnitude < 10f)
                    {
                        if (myRigid.angularVelocity.sqrMagnitude < 10f)
                        {

                            // A non-fixed, non-foundation plate inside a house keeps its
                            // rigidbody. This loop keeps checking it without removing it.
                            if (!isFestAlt && isInHaus && !bFundament)
                            {
                                bIsRuhig = false;
                                continue;
                            }

                            if (bIsRuhig == true)
                            {
                                Destroy(myRigid);
                                myRigid = null;
                                hasRigid = false;
                                if (isFestAlt)
                                    isFest = true;
                                bGrav = false;
                                // Disabling the component does not stop this coroutine. The loop
                                // ends through bRigidActive instead.
                                enabled = false;
                                bRigidActive = false;
                            }
                            else
                            {
                                bIsRuhig = true;
                            }

                            continue;
                        }


                    }

                    bIsRuhig = false;

                }
                else
                {
                    // Without a rigidbody there is nothing to clean up, so the component is
                    // disabled and the loop ends.
                    enabled = false;
                    bRigidActive = false;
                }
            }
        }


        /// <summary>
        /// Waits, for up to 120 one-second steps, until this plate starts moving. Then it sweeps
        /// upward once and calls BodenFaellt on everything resting on it, which spreads the fall
        /// upward. It ends when nothing is found above, when the notifications are sent, or when
        /// the counter runs out.
        /// </summary>
        public IEnumerator BewegungUeberwachen()                            // 'Immer noch-Zeit-Warteabfrage' vom Flusssteuerung wird genutzt
        {
            // The counter is reset even when another watch is already running, which extends that
            // watch too.
            iDurchlaufzaehler = 120;

            // The first early yield only waits for one frame. It does not end the coroutine.
            if (bBewegungWirdUeberwacht)
                yield return 0;



            bGefunden = false;
            bBewegungWirdUeberwacht = true;
            // Base plates, and fixed plates outside a house, are not watched.
            if (isBasis || (!isInHaus && isFest))
            {
                bBewegungWirdUeberwacht = false;
                yield break;
            }


            if (myFlusssteuerung == null)                               //variablen setzen
            {
                GameObject myGameObjekt = GameObject.Find("InaktivierbareObjekte");
                myFlusssteuerung = myGameObjekt.GetComponent<Flusssteuerung>();
            }





            // isFest is cleared so the plate can fall. isFestAlt records it, and Aufraeumen sets
            // isFest again once the plate rests.
            if (isFest)                                                // feste Baustein erstmal gravity 'aufladen' damit der Baustein von der Decke fallen kann
            {
                isFestAlt = true;
                isFest = false;

            }

            // hasRigid is set whether the rigidbody was found or added. The shared counter only
            // counts bodies added here.
            if (myRigid == null)
            {
                hasRigid = true;

                myRigid = gameObject.GetComponent<Rigidbody>();                // fest soll der baustein einen Gravity bekommen, wird immer aufgerufen, wenn ein Objekt darauf faellt

                if (myRigid == null)                                        // falls nicht: Component wird dem gameObject angehaengt
                {
                    myRigid = gameObject.AddComponent<Rigidbody>();
                    myRigid.useGravity = true;
                    myRigid.mass = 100;
                    myRigid.drag = 0.5f;
                    myRigid.constraints = RigidbodyConstraints.None;
                    myFlusssteuerung.myCounter++;
                }
            }

            while (iDurchlaufzaehler > 0)                               // Zeitschleife
            {
                yield return new WaitForSeconds(1.0f);

                // While there is no rigidbody, the counter is not decremented, so the wait goes
                // on.
                if (myRigid == null)
                    continue;


                iDurchlaufzaehler--;


                if (!bGefunden)
                {
                    // A plate still below the speed limit just keeps waiting. The sweep runs only
                    // once it moves.
                    if (myRigid.velocity.sqrMagnitude < 10)
                        if (myRigid.angularVelocity.sqrMagnitude < 10)
                            continue;

                    Rigidbody r = null;
                    // A plate in a container sweeps with the container's rigidbody, so objects on
                    // the whole container are found.
                    if (!isInContainer)
                    {
                        myRigidGet();
                        r = myRigid;
                    }
                    else
                    {
                        r = myContainerRigidGet();
                    }
                    bBodenFaellt = true;

                    // The body is lowered by its thickness and swept up by thickness + 1.5, then
                    // raised back. With a thickness of 0.2 the sweep runs 1.7 from 0.2 below,
                    // ending 1.5 above the plate's start.
                    r.transform.position = r.transform.position - thickness * Vector3.up;
                    myHits = r.SweepTestAll(Vector3.up, thickness + 1.5f);
                    r.transform.position = r.transform.position + thickness * Vector3.up;


                    // Nothing rests on the plate, so the watch ends early.
                    if (myHits.Length == 0)
                        break;

                    // The hits are kept. If the budget below is full, later rounds retry with the
                    // same hits and no new sweep.
                    bGefunden = true;
                }

                // Notifications are only sent while Flusssteuerung's count of new rigidbodies is
                // within its maximum. Otherwise the loop tries again a second later until the
                // counter runs out.
                if (myFlusssteuerung.counterNewRigid <= myFlusssteuerung.counterNewRigidMax)
                {
                    for (int i = 0; i < myHits.Length; i++)
                    {
                        if (myHits[i].collider.name == "Stillstandskamera")
                            continue;


                        // Each hit object receives at most one notification, and the first
                        // matching component type wins.
                        Bauplatte myBauplatte = myHits[i].collider.GetComponent<Bauplatte>();
                        if (myBauplatte != null)
                        {

                            // Roofs hung from the plate above are told to fall before the plate
                            // itself.
                            if (myBauplatte.hasDach)     // notwendig, wenn Dach an die Decke angehaengt wird
                            {
                                LLink myLlink = myBauplatte.GetComponent<LLink>();

                                for (int j = 0; j < myLlink.linkCount; j++)
                                {
                                    cLink myLink = myLlink.linkListe[j];
                                    if (myLink.myLTyp == lTyp.isDach)
                                    {
                                        GameObject myDach = GameObject.Find(myLink.pfadNameZiel);
                                        myDach.GetComponent<Dach>().BodenFaellt();
                                    }
                                }
                            }



                            // This plate becomes the caller of the plate above, which is the
                            // reference a foundation's BewegungUeberwachen2 follows.
                            myBauplatte.BodenFaellt(this.gameObject);

                        }
                        else
                        {

                            Wuerfel2 myWuerfel = myHits[i].collider.GetComponent<Wuerfel2>();
                            if (myWuerfel != null)
                            {
                                myWuerfel.BodenFaellt();
                                continue;
                            }

                            Wand myWand = myHits[i].collider.GetComponent<Wand>();
                            if (myWand != null)
                            {
                                myWand.BodenFaellt();
                                continue;
                            }

                            // Wall parts are looked up two levels up the hierarchy. A collider
                            // without a grandparent is not looked up there.
                            Transform myParent = myHits[i].collider.transform.parent;
                            Wand myWand1 = (myParent != null && myParent.parent != null) ? myParent.parent.GetComponent<Wand>() : null;
                            if (myWand1 != null)
                            {
                                myWand1.BodenFaellt();
                                continue;
                            }

                            Lampe myLampe = myHits[i].collider.GetComponent<Lampe>();
                            if (myLampe != null)
                            {
                                myLampe.BodenFaellt();
                                continue;
                            }

                            Kugelgenerator myKugelgenerator = myHits[i].collider.GetComponent<Kugelgenerator>();
                            if (myKugelgenerator != null)
                            {
                                myKugelgenerator.BodenFaellt();
                                continue;
                            }

                            Pflanze myPflanze = myHits[i].collider.GetComponent<Pflanze>();
                            if (myPflanze != null)
                            {
                                myPflanze.BodenFaellt();
                                continue;
                            }
                        }
                    }


                    // Setting the counter to zero and breaking ends the watch after one
                    // notification round.
                    iDurchlaufzaehler = 0;
                    break;
                }
            }

            // The flag is cleared first so that the BodenFaellt call below is not treated as
            // happening during a watch.
            bBewegungWirdUeberwacht = false;


            if (myInactiveScript == null)
            {
                myInactive = GameObject.Find("InaktivierbareObjekte");
                myInactiveScript = myInactive.GetComponent<Inaktiv>();
            }

            // Removes this plate from Inaktiv's list of watched objects.
            myInactiveScript.RemoveBewegungsUeberwachung(this.gameObject);
            // When the watch ends, BodenFaellt runs again on this plate itself, and the cleanup
            // loop is started if it is not running yet.
            BodenFaellt(gameObject);
            // BodenFaellt passes its guard only while bBodenFaellt is false, so Aufraeumen is
            // started here when that call did not start it. The in-house foundation is excluded,
            // matching BodenFaellt.
            if (!bRigidActive && hasRigid && !(isInHaus && bFundament))
            {
                bIsRuhig = false;
                bRigidActive = true;
                StartCoroutine(Aufraeumen());
            }


        }

        /// <summary>
        /// Foundation watch. The plate is made kinematic and does not fall. It follows the height
        /// of the plate that called BodenFaellt, and once that plate keeps sinking it notifies
        /// everything resting on it and then deactivates itself.
        /// </summary>
        public IEnumerator BewegungUeberwachen2()                             // 'Immer noch-Zeit-Warteabfrage' vom Flusssteuerung wird genutzt
        {
            // 2400 steps of 0.005 s. Each WaitForSeconds lasts at least one frame, so the real
            // time depends on the frame rate.
            iDurchlaufzaehler = 120 * 20;

            if (bBewegungWirdUeberwacht)
                yield return 0;


            bGefunden = false;

            bBewegungWirdUeberwacht = true;

            // This only waits one frame and continues. Unlike in BewegungUeberwachen, fixed plates
            // outside a house are still watched.
            if (!isInHaus && isFest)
                yield return 0;

            if (myFlusssteuerung == null)                               //variablen setzen
            {
                GameObject myGameObjekt = GameObject.Find("InaktivierbareObjekte");
                myFlusssteuerung = myGameObjekt.GetComponent<Flusssteuerung>();
            }


            // isFest is set aside as in BewegungUeberwachen so the plate counts as not fixed while
            // watched.
            if (isFest)                                                 // feste Baustein erstmal kinematic 'aufladen' damit der Baustein von der Decke fallen kann
            {
                isFestAlt = true;
                isFest = false;
            }

            // The rigidbody, new or existing, is made kinematic without gravity, so this plate
            // itself does not move.
            if (myRigid == null)
            {
                hasRigid = true;

                myRigid = gameObject.GetComponent<Rigidbody>();                // fest soll der baustein einen Gravity bekommen, wird immer aufgerufen, wenn ein Objekt darauf faellt

                if (myRigid == null)                                        // falls nicht: Component wird dem gameObject angehaengt
                {
                    myRigid = gameObject.AddComponent<Rigidbody>();
                    myRigid.useGravity = false;
                    myRigid.isKinematic = true;
                    myRigid.mass = 100;
                    myRigid.drag = 0.5f;
                    myRigid.constraints = RigidbodyConstraints.None;
                    myFlusssteuerung.myCounter++;
                }
            }
            else
            {
                myRigid.useGravity = false;
                myRigid.isKinematic = true;
                myRigid.mass = 100;
                myRigid.drag = 0.5f;
            }

            // NaN marks "no height recorded yet".
            float myYPosAlt = float.NaN;
            float myYPosUralt = float.NaN;
            while (iDurchlaufzaehler > 0)                               // Zeitschleife
            {
                // Without a rigidbody the loop only waits and counts down.
                if (myRigid != null)
                {
                    // float.Equals treats NaN as equal to NaN, while == would never be true here,
                    // so this test is what detects the first pass.
                    if (myYPosAlt.Equals(float.NaN))
                    {
                        myYPosAlt = myBauplatteAufruf.transform.position.y;
                        myYPosUralt = myYPosAlt;
                    }
                    yield return new WaitForSeconds(0.005f);
                    iDurchlaufzaehler--;

                    // The caller must be below its first height and lower than at the last step.
                    // The else branch updates only myYPosAlt, so for heights 5.0, 5.0, 4.9, 4.8
                    // the test first holds at 4.8, since 5.0 > 4.9 > 4.8.
                    if (myYPosUralt > myYPosAlt && myYPosAlt > myBauplatteAufruf.transform.position.y)
                    {
                        if (!bGefunden)
                        {

                            Rigidbody r = null;
                            if (!isInContainer)
                            {
                                myRigidGet();
                                r = myRigid;
                            }
                            else
                            {
                                r = myContainerRigidGet();
                            }

                            bBodenFaellt = true;
                            r.transform.position = r.transform.position - thickness * Vector3.up;
                            myHits = r.SweepTestAll(Vector3.up, thickness + 1.5f);
                            r.transform.position = r.transform.position + thickness * Vector3.up;
                            // With no hits, the empty array means the loop below sends nothing and
                            // the watch still ends.
                            if (myHits.Length > 0)
                                bGefunden = true;

                        }

                        myYPosUralt = myYPosAlt;
                        myYPosAlt = myBauplatteAufruf.transform.position.y;

                        // Same notification pass as in BewegungUeberwachen, but without the
                        // new-rigidbody budget check.
                        for (int i = 0; i < myHits.Length; i++)
                        {

                            if (myHits[i].collider.name == "Stillstandskamera")
                            {
                                continue;
                            }

                            Bauplatte myBauplatte = myHits[i].collider.GetComponent<Bauplatte>();
                            if (myBauplatte != null)
                            {

                                if (myBauplatte.hasDach)     // notwendig, wenn Dach an die Decke angehaengt wird
                                {
                                    LLink myLlink = myBauplatte.GetComponent<LLink>();

                                    for (int j = 0; j < myLlink.linkCount; j++)
                                    {
                                        cLink myLink = myLlink.linkListe[j];
                                        if (myLink.myLTyp == lTyp.isDach)
                                        {
                                            GameObject myDach = GameObject.Find(myLink.pfadNameZiel);
                                            myDach.GetComponent<Dach>().BodenFaellt();
                                        }
                                    }
                                }

                                myBauplatte.BodenFaellt(this.gameObject);

                            }
                            else
                            {
                                Wuerfel2 myWuerfel = myHits[i].collider.GetComponent<Wuerfel2>();
                                if (myWuerfel != null)
                                {
                                    myWuerfel.BodenFaellt();
                                    continue;
                                }

                                Wand myWand = myHits[i].collider.GetComponent<Wand>();
                                if (myWand != null)
                                {
                                    myWand.BodenFaellt();
                                    continue;
                                }

                                Wand myWand1 = myHits[i].collider.transform.parent.parent.GetComponent<Wand>();
                                if (myWand1 != null)
                                {
                                    myWand1.BodenFaellt();
                                    continue;
                                }

                                Lampe myLampe = myHits[i].collider.GetComponent<Lampe>();
                                if (myLampe != null)
                                {
                                    myLampe.BodenFaellt();
                                    continue;
                                }

                                Kugelgenerator myKugelgenerator = myHits[i].collider.GetComponent<Kugelgenerator>();
                                if (myKugelgenerator != null)
                                {
                                    myKugelgenerator.BodenFaellt();
                                    continue;
                                }

                                Pflanze myPflanze = myHits[i].collider.GetComponent<Pflanze>();
                                if (myPflanze != null)
                                {
                                    myPflanze.BodenFaellt();
                                    continue;
                                }
                            }
                        }

                        // One notification round ends the watch.
                        iDurchlaufzaehler = 0;
                        break;
                    }
                    else
                    {
                        // Not sinking yet, so only the last height is updated.
                        myYPosAlt = myBauplatteAufruf.transform.position.y;
                    }
                }
                else
                {
                    // Without a rigidbody the loop only counts down at the same pace.
                    yield return new WaitForSeconds(0.005f);
                    iDurchlaufzaehler--;
                }
            }

            bBewegungWirdUeberwacht = false;

            if (myInactiveScript == null)
            {
                myInactive = GameObject.Find("InaktivierbareObjekte");
                myInactiveScript = myInactive.GetComponent<Inaktiv>();
            }

            // Removes this plate from Inaktiv's list of watched objects.
            myInactiveScript.RemoveBewegungsUeberwachung(this.gameObject);

            // Deactivating the object stops every coroutine running on this component, including
            // ones it started for other objects.
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Calls iniVar, then copies the current local transform, raster, gravity flag, material
        /// and the four link flags into the matching *Alt fields, and clears bFirstBatch.
        /// </summary>
        public void setVarEbeneKopieren()
        {
            iniVar();

            posAlt = transform.localPosition;
            rotAlt = transform.localRotation;
            scalAlt = transform.localScale;

            myRasterAlt = mRaster;

            bGravAlt = bGrav;

            myMatScript = gameObject.GetComponent<MatScript>();

            // The object must carry a MatScript, since getMatAct is called on the component found.
            matTyp myMat = myMatScript.getMatAct();
            matAlt = myMat;

            bLinkNordenAlt = bLinkNorden;
            bLinkSuedenAlt = bLinkSueden;
            bLinkWestenAlt = bLinkWesten;
            bLinkOstenAlt = bLinkOsten;

            bFirstBatch = false;

        }




    }

}
