/*
 * Implements the side-panel button handlers of a Bauplatte: moving it up, down and sideways on the
 * raster, growing or shrinking one edge while the opposite edge stays put, changing its thickness,
 * turning it by 90°, docking, and swinging the standstill camera round it. Most handlers first
 * call KnopffreigabeAktualisieren to refresh the buttons' interactable flags, act only if their
 * own button is still interactable, then refresh again so the panel matches the new size or
 * position. Moves are passed on through positionNachfahren and, when bZusammenVerschieben is set,
 * moveLink. Vertical moves share bDiffYGesetzt and iSichtbarkeitslevel with KorrPosY to keep a
 * plate lowered below ground level lifted by a small per-level offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {
        // Buttons Drehen -------------------------------------------------------
        private void OnButtonHochVerschiebenPressed()
        {
            // The flags are refreshed before the check so a button that has just become invalid
            // does not act on a stale interactable state.
            KnopffreigabeAktualisieren(2);
            if (myButtonHochVerschieben.interactable)
            {
                // The plate moves by the raster step times myMultFaktorAct, while
                // positionNachfahren and moveLink below receive the raw raster step.
                gameObject.transform.position += GetRasterBauplatte() * Vector3.up * myMultFaktorAct;
                positionNachfahren(GetRasterBauplatte() * Vector3.up);
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * Vector3.up);

                }
                // Only a plate that KorrPosY lowered earlier (bDiffYGesetzt) and that is now above
                // the ground threshold of -thickness/2 with 1 mm tolerance gets its offset taken
                // back.
                if (bDiffYGesetzt && gameObject.transform.position.y > -thickness / 2 - 0.001)
                {
                    // KorrPosY(false) returns a downward vector of 0.01 per visibility level,
                    // clears bDiffYGesetzt and resets the level to 0.
                    Vector3 myKorrek = KorrPosY(false);
                    gameObject.transform.position += myKorrek;
                    if (bZusammenVerschieben)
                    {
                        moveLink(myKorrek);
                    }
                    // This is derived from the final height rather than from myKorrek, so
                    // followers get the plate's resulting offset.
                    positionNachfahren(Vector3.up * (gameObject.transform.position.y - thickness / 2));
                }
                KnopffreigabeAktualisieren(2);
            }
        }

        private void OnButtonHochKameraDrehenPressed()
        {
            // Only the distance of the camera is kept; its old direction is dropped.
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            Vector3 myHorDir = transform.up;
            // Subtracting transform.up puts the camera on the side opposite the plate's up axis at
            // the same distance, and it is then aimed at the plate's centre.
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }

        private void OnButtonRunterAndockenPressed()
        {
            // Vertical docking uses index 0; dockHor uses 0 to 3 for the front, right, back and
            // left buttons.
            dockVert(0);
        }
        
        private void OnButtonRunterVerschiebenPressed()
        {
            KnopffreigabeAktualisieren(2);
            if (myButtonRunterVerschieben.interactable)
            {
                // Unlike moving up, moveLink runs before positionNachfahren here.
                gameObject.transform.position += GetRasterBauplatte() * -Vector3.up * myMultFaktorAct;
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * -Vector3.up);
                }
                positionNachfahren(GetRasterBauplatte() * -Vector3.up);
                // Falling below -thickness/2 (with 1 mm tolerance) means the plate has gone under
                // its ground position, so it is lifted back and stacked by visibility level.
                if (gameObject.transform.position.y < -thickness / 2 - 0.001)
                {
                    // Example: thickness 0.2, y -0.3, level 1 gives a correction of 0.3 - 0.1 +
                    // 0.01 = 0.21, so y ends at -0.09.
                    Vector3 myKorrek = KorrPosY(true);
                    gameObject.transform.position += myKorrek;
                    // A plate snapped back to ground level this way is marked as a base plate.
                    isBasis = true;
                    if (bZusammenVerschieben)
                    {
                        moveLink(myKorrek);
                    }
                    // With the example above, -y - thickness/2 = 0.09 - 0.1 = -0.01, i.e. the
                    // level offset, not the correction vector.
                    positionNachfahren(Vector3.up * (-gameObject.transform.position.y - thickness / 2));
                }
                KnopffreigabeAktualisieren(2);
            }
        }

        /// <summary>
        /// Returns the vertical correction for the ground snap and keeps the collider,
        /// bDiffYGesetzt and iSichtbarkeitslevel consistent with it; calls with true and false must
        /// alternate so the collider shifts cancel out.
        /// </summary>
        Vector3 KorrPosY(bool bRunter)
        {
            BoxCollider myBoxCollider = transform.GetComponent<BoxCollider>();
            if (bRunter)
            {
                // The level must be known before the offset is built, because the returned vector
                // places the plate at -thickness/2 + 0.01 * level.
                iSichtbarkeitslevel = getSichtbarkeitslevel();
                bDiffYGesetzt = true;
                // The collider centre moves down 0.01 in local units; the up branch moves it back
                // by the same amount.
                myBoxCollider.center = new Vector3(myBoxCollider.center.x, myBoxCollider.center.y-0.01f, myBoxCollider.center.z);
                return (Vector3.up * (-gameObject.transform.position.y - thickness / 2 + 0.01f * iSichtbarkeitslevel));
            }
            else
            {
                bDiffYGesetzt = false;
                myBoxCollider.center = new Vector3(myBoxCollider.center.x, myBoxCollider.center.y+0.01f, myBoxCollider.center.z);
                // The offset is taken before the level is reset, otherwise it would always be
                // zero.
                Vector3 tempDown = Vector3.down * (0.01f * iSichtbarkeitslevel);
                iSichtbarkeitslevel = 0;
                return (tempDown);
            }
        }
        
        /// <summary>
        /// Finds the Bauplatte directly below this plate's ground position and returns its
        /// visibility level plus one, or 0 if nothing is hit or the hit has no Bauplatte.
        /// </summary>
        public int getSichtbarkeitslevel()
        {
            // If no rigidbody exists, one is created for the sweep and removed again afterwards,
            // so the method leaves the plate's components as it found them.
            bool bvorhanden = true;
            if (myRigid == null)
            {
                myRigidGet();
                bvorhanden = false;
            }
            // The shift places the rigidbody's transform at height thickness/2 + 0.1; example:
            // thickness 0.2 and y -0.1 give a lift of 0.3, ending at y 0.2.
            float myToeAufrasterY = -myRigid.transform.position.y + thickness / 2 + 0.1f;
            myRigid.transform.position += myToeAufrasterY * Vector3.up;
            // The sweep reaches thickness/2 + 0.1 downward, which is just the lift above ground
            // position, so it covers plates lying at ground level.
            myHits = myRigid.SweepTestAll(Vector3.down, thickness/2+0.1f);
            // The same amount is subtracted so the transform is back where it was before any
            // caller reads it.
            myRigid.transform.position += myToeAufrasterY * Vector3.down;
            if (!bvorhanden)
            {
                myRigidDel();
            }
            // myTestList and myHits are fields, so each call overwrites the results of the
            // previous one.
            myTestList = new List<DalvoZo.myLookSort>();
            for (int x = 0; x < myHits.Length; x++)
            {
                DalvoZo.myLookSort myLookSort = new DalvoZo.myLookSort();
                myLookSort.myGame = myHits[x].collider.gameObject;
                myLookSort.myDistance = myHits[x].distance;
                Bauplatte myBau = myLookSort.myGame.GetComponent<Bauplatte>();
                // A negative level on a hit plate is not copied and the entry keeps its default
                // visibility.
                if (myBau != null && myBau.iSichtbarkeitslevel >= 0)
                {
                    myLookSort.mySichtbarkeit = myBau.iSichtbarkeitslevel;
                }
                myTestList.Add(myLookSort);
            }

            // The list is sorted with myLookSort's own comparison; only its first entry is used
            // below.
            myTestList.Sort();
            // Stays 0 when nothing was hit, which puts the plate exactly at ground position in
            // KorrPosY.
            int myNeuesLevel = 0;
            if (myTestList.Count > 0)
            {
                Bauplatte myBau = myTestList[0].myGame.GetComponent<Bauplatte>();
                if (myBau != null)
                {
                    myNeuesLevel = myBau.iSichtbarkeitslevel + 1;
                }
            }
            return (myNeuesLevel);
        }

        /// <summary>
        /// Sets the level directly, without moving the plate or touching its collider.
        /// </summary>
        public void setSichtbarkeitslevel(int myLevel)
        {
            iSichtbarkeitslevel = myLevel;
        }
        
        private void OnButtonRunterKameraDrehenPressed()
        {
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            // With -transform.up the camera goes to the plate's up side instead of the opposite
            // side used by the up button.
            Vector3 myHorDir = -transform.up;
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }
        
        private void OnButtonLinksMinusPressed()
        {
            // bAenderung is set even if the button turns out not to be interactable and nothing
            // changes.
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonLinksMinus.interactable)
            {
                // The shrink needs the current length to exceed one scaled step so the length
                // stays positive.
                if (transform.localScale.x > GetRasterBauplatte() * myMultFaktorAct)
                {
                    // A raster smaller than mRaster lowers mRaster and refreshes the raster, width
                    // and thickness fields.
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myBreite.text = gameObject.transform.localScale.z.ToString();
                        myDicke.text = gameObject.transform.localScale.y.ToString();
                    }
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - GetRasterBauplatte() * myMultFaktorAct, gameObject.transform.localScale.y, gameObject.transform.localScale.z);

                    // The vector is the plate's local x axis for its yaw only; moving by half a
                    // step along it keeps the right edge fixed. Example: length 2, step 0.5 gives
                    // length 1.5 and a 0.25 shift.
                    gameObject.transform.position += GetRasterBauplatte() * myMultFaktorAct / 2f * (-Vector3.forward * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myLaenge.text = gameObject.transform.localScale.x.ToString();
                    KnopffreigabeAktualisieren(2);
                }
            }
        }

        private void OnButtonLinksPlusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(1);
            if (myButtonLinksPlus.interactable)
            {
                // Growth is only allowed while one full scaled step still fits below myGroesseMax.
                if (transform.localScale.x < myGroesseMax - GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myBreite.text = gameObject.transform.localScale.z.ToString();
                        myDicke.text = gameObject.transform.localScale.y.ToString();
                    }
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + GetRasterBauplatte() * myMultFaktorAct, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
                    
                    // Moving half a step against the local x axis keeps the right edge fixed while
                    // the left edge extends.
                    gameObject.transform.position -= GetRasterBauplatte() * myMultFaktorAct / 2f * (-Vector3.forward * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myLaenge.text = gameObject.transform.localScale.x.ToString();
                    KnopffreigabeAktualisieren(1);
                }
                else
                {
                    // Otherwise the length is clamped to myGroesseMax; example: max 10, length
                    // 9.8, step 0.5 gives growth 0.2 and a 0.1 shift.
                    float myZuwachs = myGroesseMax - gameObject.transform.localScale.x;
                    gameObject.transform.localScale = new Vector3(myGroesseMax, gameObject.transform.localScale.y, gameObject.transform.localScale.z);

                    gameObject.transform.position -= myZuwachs / 2f * (-Vector3.forward * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myLaenge.text = gameObject.transform.localScale.x.ToString();
                    KnopffreigabeAktualisieren(1);
                }
            }
        }
        
        private void OnButtonLinksDockPressed()
        {
            // Index 3 is used for the left side.
            dockHor(3);
        }
        
        private void OnButtonLinksVerschiebenPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonLinksVerschieben.interactable)
            {
                // The move is along world x, not the plate's local axis, and it is half a raster
                // step times myMultFaktorAct.
                gameObject.transform.position += GetRasterBauplatte() * -Vector3.right / 2 * myMultFaktorAct;
                positionNachfahren(GetRasterBauplatte() * -Vector3.right / 2);
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * -Vector3.right / 2);
                }
                KnopffreigabeAktualisieren(2);
            }
        }
        
        private void OnButtonLinksKameraDrehenPressed()
        {
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            Vector3 myHorDir = -transform.right;
            // The horizontal camera positions are also raised 40 units, so the camera looks down
            // on the plate from that side.
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude + 40 * Vector3.up;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }

        private void OnButtonRechtsMinusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonRechtsMinus.interactable)
            {
                // Same guard as the left shrink, so the length cannot drop to zero or below.
                if (transform.localScale.x > GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myBreite.text = gameObject.transform.localScale.z.ToString();
                        myDicke.text = gameObject.transform.localScale.y.ToString();
                    }
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x - GetRasterBauplatte() * myMultFaktorAct, gameObject.transform.localScale.y, gameObject.transform.localScale.z);

                    // Here the shift is against the local x axis, so the left edge stays fixed and
                    // the right edge moves in.
                    gameObject.transform.position -= GetRasterBauplatte() * myMultFaktorAct / 2f * (-Vector3.forward * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myLaenge.text = gameObject.transform.localScale.x.ToString();
                    KnopffreigabeAktualisieren(2);
                }
            }
        }

        private void OnButtonRechtsPlusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(1);
            if (myButtonRechtsPlus.interactable)
            {
                // There is no clamping branch for this side, so a step that would exceed
                // myGroesseMax does nothing.
                if (transform.localScale.x < myGroesseMax - GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myBreite.text = gameObject.transform.localScale.z.ToString();
                        myDicke.text = gameObject.transform.localScale.y.ToString();
                    }
                    gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x + GetRasterBauplatte() * myMultFaktorAct, gameObject.transform.localScale.y, gameObject.transform.localScale.z);
                    
                    // Half a step along the local x axis keeps the left edge fixed while the right
                    // edge extends.
                    gameObject.transform.position += GetRasterBauplatte() * myMultFaktorAct / 2f * (-Vector3.forward * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myLaenge.text = gameObject.transform.localScale.x.ToString();
                    KnopffreigabeAktualisieren(1);
                }
            }
        }
        
        private void OnButtonRechtsDockPressed()
        {
            // Index 1 is used for the right side.
            dockHor(1);
        }
        
        private void OnButtonRechtsVerschiebenPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonRechtsVerschieben.interactable)
            {
                // Like the left move, this uses the world axis and half a step.
                gameObject.transform.position += GetRasterBauplatte() * Vector3.right / 2 * myMultFaktorAct;
                positionNachfahren(GetRasterBauplatte() * Vector3.right / 2);
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * Vector3.right / 2);
                }
                KnopffreigabeAktualisieren(2);
            }
        }
        
        private void OnButtonRechtsKameraDrehenPressed()
        {
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            // Subtracting transform.right places the camera on the plate's left side for the right
            // button.
            Vector3 myHorDir = transform.right;
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude + 40 * Vector3.up;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }

        private void OnButtonVorneMinusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonVorneMinus.interactable)
            {
                // The width (z scale) must exceed one scaled step so it stays positive.
                if (transform.localScale.z > GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myLaenge.text = transform.localScale.x.ToString();
                        myDicke.text = transform.localScale.y.ToString();
                    }
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - GetRasterBauplatte() * myMultFaktorAct);

                    // The vector is the plate's yaw-only forward axis; moving against it keeps the
                    // back edge fixed while the front retracts.
                    transform.position -= GetRasterBauplatte() * myMultFaktorAct / 2f * (Vector3.forward * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myBreite.text = transform.localScale.z.ToString();
                    KnopffreigabeAktualisieren(2);
                }
            }
        }

        private void OnButtonVornePlusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(1);
            if (myButtonVornePlus.interactable)
            {
                // Growth only while one scaled step fits below myGroesseMax; there is no clamping
                // branch.
                if (transform.localScale.z < myGroesseMax - GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myLaenge.text = transform.localScale.x.ToString();
                        myDicke.text = transform.localScale.y.ToString();
                    }
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z + GetRasterBauplatte() * myMultFaktorAct);

                    // Moving half a step forward keeps the back edge fixed while the front
                    // extends.
                    transform.position += GetRasterBauplatte() * myMultFaktorAct / 2f * (Vector3.forward * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myBreite.text = transform.localScale.z.ToString();
                    KnopffreigabeAktualisieren(1);
                }
            }
        }
        
        private void OnButtonVorneDockPressed()
        {
            // Index 0 is used for the front side.
            dockHor(0);
        }
        
        private void OnButtonVorneVerschiebenPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonVorneVerschieben.interactable)
            {
                // -Vector3.back equals world forward, so this moves along world z, not the plate's
                // own facing.
                gameObject.transform.position += GetRasterBauplatte() * -Vector3.back / 2 * myMultFaktorAct;
                positionNachfahren(GetRasterBauplatte() * -Vector3.back / 2);
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * -Vector3.back / 2);
                }
                KnopffreigabeAktualisieren(2);

            }
        }
        
        private void OnButtonVorneKameraDrehenPressed()
        {
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            // Subtracting transform.forward puts the camera behind the plate, looking at its
            // front.
            Vector3 myHorDir = transform.forward;
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude + 40 * Vector3.up;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }

        private void OnButtonHintenMinusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonHintenMinus.interactable)
            {
                // Same positive-width guard as the front shrink.
                if (transform.localScale.z > GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myLaenge.text = transform.localScale.x.ToString();
                        myDicke.text = transform.localScale.y.ToString();
                    }
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z - GetRasterBauplatte() * myMultFaktorAct);

                    // Moving forward by half a step keeps the front edge fixed while the back edge
                    // retracts.
                    transform.position += GetRasterBauplatte() * myMultFaktorAct / 2f * (Vector3.forward * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myBreite.text = transform.localScale.z.ToString();
                    KnopffreigabeAktualisieren(2);
                }
            }
        }

        private void OnButtonHintenPlusPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(1);
            if (myButtonHintenPlus.interactable)
            {
                // Growth only while one scaled step fits below myGroesseMax.
                if (transform.localScale.z < myGroesseMax - GetRasterBauplatte() * myMultFaktorAct)
                {
                    if (GetRasterBauplatte() < mRaster)
                    {
                        mRaster = GetRasterBauplatte();
                        myRasterWert.text = mRaster.ToString();
                        myLaenge.text = transform.localScale.x.ToString();
                        myDicke.text = transform.localScale.y.ToString();
                    }
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z + GetRasterBauplatte() * myMultFaktorAct);

                    // Moving backward by half a step keeps the front edge fixed while the back
                    // extends.
                    transform.position -= GetRasterBauplatte() * myMultFaktorAct / 2f * (Vector3.forward * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad) +
                            Vector3.right * Mathf.Sin(transform.rotation.eulerAngles.y * Mathf.Deg2Rad));

                    myBreite.text = transform.localScale.z.ToString();
                    KnopffreigabeAktualisieren(1);
                }
            }
        }
        
        private void OnButtonHintenDockPressed()
        {
            // Index 2 is used for the back side.
            dockHor(2);
        }
        
        private void OnButtonHintenVerschiebenPressed()
        {
            bAenderung = true;
            KnopffreigabeAktualisieren(2);
            if (myButtonHintenVerschieben.interactable)
            {
                // Vector3.back moves along world -z by half a raster step times myMultFaktorAct.
                gameObject.transform.position += GetRasterBauplatte() * Vector3.back / 2 * myMultFaktorAct;
                positionNachfahren(GetRasterBauplatte() * Vector3.back / 2);
                if (bZusammenVerschieben)
                {
                    moveLink(GetRasterBauplatte() * Vector3.back / 2);
                }
                KnopffreigabeAktualisieren(2);
            }
        }
        
        private void OnButtonHintenKameraDrehenPressed()
        {
            Vector3 laenge = myStillstandskamera.transform.position - transform.position;
            // Subtracting -transform.forward puts the camera in front of the plate, looking at its
            // back.
            Vector3 myHorDir = -transform.forward;
            Vector3 myKameraPosNeu = transform.position - myHorDir * laenge.magnitude + 40 * Vector3.up;
            myStillstandskamera.transform.position = myKameraPosNeu;
            myStillstandsScript.LookAt(transform.position);
        }
        
        private void OnButtonDrehen90Pressed()
        {
            bAenderung = true;
			// The condition compares the quaternion's y component, not an Euler angle, with 270.
			Quaternion myRotation = transform.rotation;
			if (Mathf.Abs(myRotation.y - 270) < 0.01)
			{
				transform.rotation = Quaternion.Euler(0, -90, 0) * myRotation;
			}
			else
			{
				// Multiplying on the left applies the 90° turn about the world Y axis on top of
				// the current rotation.
				transform.rotation = Quaternion.Euler(0, 90, 0) * myRotation;
			}
        }
        
        // Buttons Drehen Ende -------------------------------------------------------

        // Dicke ---------------------------------------------------------------------
        private void OnButtonPlusPressed()
        {
            bAenderung = true;
            // Thickness always changes by the raw raster step, without myMultFaktorAct.
            if (GetRasterBauplatte() < mRaster)
            {
                mRaster = GetRasterBauplatte();
                myRasterWert.text = mRaster.ToString();
                myLaenge.text = transform.localScale.x.ToString();
                myBreite.text = transform.localScale.z.ToString();
            }
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + GetRasterBauplatte(), transform.localScale.z);
            // The thickness field is kept in step with the y scale because the ground threshold
            // and KorrPosY use it.
            thickness = thickness + GetRasterBauplatte();
            // Lowering by half a step keeps the top face at the same height while the plate gets
            // thicker downward.
            transform.position -= GetRasterBauplatte() / 2f * Vector3.up;
            myDicke.text = gameObject.transform.localScale.y.ToString();
            KnopffreigabeAktualisieren(2);
        }

        private void OnButtonMinusPressed()
        {
            bAenderung = true;
            // The y scale must exceed one step so the thickness stays positive.
            if (transform.localScale.y > GetRasterBauplatte())
            {
                if (GetRasterBauplatte() < mRaster)
                {
                    mRaster = GetRasterBauplatte();
                    myRasterWert.text = mRaster.ToString();
                    myLaenge.text = transform.localScale.x.ToString();
                    myBreite.text = transform.localScale.z.ToString();
                }
                transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y - GetRasterBauplatte(), transform.localScale.z);
                thickness = thickness - GetRasterBauplatte();
                // Raising by half a step keeps the top face fixed while the bottom moves up.
                transform.position += GetRasterBauplatte() / 2f * Vector3.up;
                myDicke.text = gameObject.transform.localScale.y.ToString();
                KnopffreigabeAktualisieren(2);
            }
        }

        // Dicke Ende -------------------------------------------------------------
        
        // Button Mehr -------------------------------------------------------------------
        private void OnButtonMehrPressed()
        {
            // bToggleMehr mirrors whether myGruppeDrehen is shown, so repeated presses switch it
            // on and off.
            if (!bToggleMehr)
            {
                myGruppeDrehen.SetActive(true);
                bToggleMehr = true;
            }
            else
            {
                myGruppeDrehen.SetActive(false);
                bToggleMehr = false;
            }
        }
        // Button Mehr Ende --------------------------------------------------------------
        
        void KnopffreigabeAktualisieren(float fDiv)
        {
            // Forwards with null as the second argument of the two-parameter overload.
            KnopffreigabeAktualisieren(fDiv, null);
        }
    }
}
