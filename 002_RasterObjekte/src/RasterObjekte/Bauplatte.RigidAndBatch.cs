/*
 * Part of the Bauplatte component that opens and closes the plate's edit mode, applies one batch
 * step to the plate, and manages the physics bodies used for docking. fortsetzen works as a
 * toggle: the first call snapshots the plate's transform, material, raster, gravity and link flags
 * into the *Alt fields and hangs in an edit submenu, and the next call removes it again.
 * BatchChange reads parameters from the Batch component on "InaktivierbareObjekte" and compares
 * them with the same kind of snapshot. It may move the plate into a Decke or Container object,
 * docks it to neighbouring plates by sweep tests, and applies position, rotation, size and
 * material. It ends every step with stepEnd. Both paths fetch their scene references again on each
 * call rather than relying on earlier caching.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {
        public void fortsetzen()
        {
            
            // A second call while edit mode is open takes this branch and closes it again, so the
            // flag order below matters: bToggleFortsetzen must be cleared before returning or the
            // next call would close instead of open.
            if (bToggleFortsetzen)
            {
                if (myObjektBedienung != null)
                {
                    UntermenueBauplatteBearbeitenObjektAushaengen();
                }
                else
                {
                    UntermenueBauplatteBearbeitenAushaengen();
                }
                bAufrufObjektbedienung = false;
                bAufrufStillstandsscript = false;
                bDoppelaufrufsperre = false;
                bToggleFortsetzen = false;
                // Only when something was changed during the session is the finish handler run; an
                // unchanged session closes silently.
                if (bAenderung)
                {
                    OnButtonFertigPressed();
                }
                return;
            }
            
            // When the call does not come from the object operating menu, any menu that panel has
            // open is deleted and its reference dropped. As a result, the object variant of the
            // submenu further down is only hung in when bAufrufObjektbedienung is set.
            if (!bAufrufObjektbedienung)
            {
                if (bDoppelaufrufsperre)
                {
                    myInactiveScript.MessageBox("Menü kann nicht doppelt aufgebaut werden");
                    return;
                }

                bAufrufStillstandsscript = true;

                if (myObjektBedienung != null)
                {
                    myObjektBedienung.UntermenueBauplatteLoeschen();
                    myObjektBedienung = null;
                }
            }
            myBauplatteGefunden = null;
            myBauplScript = null;

            // GameObject.Find only returns active objects, so opening edit mode needs
            // "InaktivierbareObjekte" and "Stillstandskamera" to be active in the scene.
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();

            bCallback = false;

            myStillstandskamera = GameObject.Find("Stillstandskamera");
            myRaster = myStillstandskamera.GetComponent<Raster>();
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();

            bAusgewaehlt = true;

            // Snapshot of the current state; BatchChange and the finish logic compare against
            // these *Alt values to detect what changed.
            myMatScript = gameObject.GetComponent<MatScript>();
            matAlt = myMatScript.getMatAct();
            posAlt = gameObject.transform.position;
            rotAlt = gameObject.transform.rotation;
            scalAlt = gameObject.transform.localScale;

            bGravAlt = bGrav;
            myRasterAlt = mRaster;
            bLinkNordenAlt = bLinkNorden; bLinkSuedenAlt = bLinkSueden; bLinkOstenAlt = bLinkOsten; bLinkWestenAlt = bLinkWesten;
            bFortsetzen = true;
            bFirstBatch = false;

            this.enabled = true;
            if (myObjektBedienung != null)
            {
                UntermenueBauplatteBearbeitenObjektEinhaengen();
            }
            else
            {
                UntermenueBauplatteBearbeitenEinhaengen();
            }
            // The toggle flag is set last, so the next fortsetzen call takes the closing branch
            // above.
            KnopffreigabeAktualisieren(2f);
            bToggleFortsetzen = true;
        }

        private void myRigidGet()
        {
            myRigidGet(false);
        }

        /// <summary>
        /// Makes sure the plate has a Rigidbody, adding one if needed, for the sweep tests in
        /// BatchChange. The early return means settings such as useGravity and isTrigger are only
        /// applied when myRigid was still null, not on later calls after bGrav changes.
        /// </summary>
        private void myRigidGet(bool bTrigger)
        {
            if (myRigid != null)
            {
                return;
            }

            myRigid = gameObject.GetComponent<Rigidbody>();
            if (myRigid == null)
            {
                myRigid = gameObject.AddComponent<Rigidbody>();
            }

            myRigid.mass = 10f;
            if (bGrav)
            {
                myRigid.useGravity = true;
            }
            else
            {
                myRigid.useGravity = false;
            }
            myRigid.angularDrag = 0.05f;
            myRigid.drag = 0.01f;
            myRigid.velocity = Vector3.zero;
            // Position and X/Z rotation are frozen, so the body can only turn about the vertical
            // axis; it serves as a sweep probe rather than a freely falling object.
            myRigid.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            hasRigid = true;

            // Assumes the plate has a Collider; GetComponent would return null otherwise and this
            // line would throw.
            gameObject.GetComponent<Collider>().isTrigger = bTrigger;
        }

        /// <summary>
        /// Gets or adds a Rigidbody on myContainer with the same settings as the plate's own body.
        /// Unlike myRigidGet it has no cache, so every call reapplies the settings from the current
        /// bGrav. Returns null when there is no container.
        /// </summary>
        private Rigidbody myContainerRigidGet()
        {
            if (myContainer == null)
            {
                return null;
            }

            Rigidbody myConRig = null;
            try
            {
                myConRig = myContainer.GetComponent<Rigidbody>();
            }
            catch { }

            if (myConRig == null)
            {
                myConRig = myContainer.AddComponent<Rigidbody>();
            }

            myConRig.mass = 10f;
            if (bGrav)
            {
                myConRig.useGravity = true;
            }
            else
            {
                myConRig.useGravity = false;
            }
            myConRig.angularDrag = 0.05f;
            myConRig.drag = 0.01f;
            myConRig.velocity = Vector3.zero;
            myConRig.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

            myContainer.GetComponent<Collider>().isTrigger = false;
            return myConRig;
        }

        /// <summary>
        /// Only destroys the body cached in myRigid; a Rigidbody added by other code while myRigid
        /// is null stays in place.
        /// </summary>
        private void myRigidDel()
        {
            if (myRigid == null)
            {
                return;
            }

            GameObject.Destroy(myRigid);
            myRigid = null;
            hasRigid = false;
        }

        /// <summary>
        /// Removes whatever Rigidbody the container carries; it does not touch the plate's own body
        /// or the hasRigid flag.
        /// </summary>
        private void myContainerRigidDel()
        {
            if (myContainer == null)
            {
                return;
            }

            Rigidbody myConRig = null;
            try
            {
                myConRig = myContainer.GetComponent<Rigidbody>();
            }
            catch { }
            
            if (myConRig == null)
            {
                return;
            }
            GameObject.Destroy(myConRig);
            myConRig = null;
        }

        /// <summary>
        /// Shifts each linked object by the same offset as the plate. Only direct children named
        /// exactly "GLink(Clone)" are considered, and each one's GLink.myCLink.myLinkObject is
        /// moved.
        /// </summary>
        private void moveLink(Vector3 myKVec)
        {
            int i;
            GameObject myHelp;
            for (i = 0; i < gameObject.transform.childCount; i++)
            {
                myHelp = gameObject.transform.GetChild(i).gameObject;
                if (myHelp.name == "GLink(Clone)")
                {
                    myHelp.GetComponent<GLink>().myCLink.myLinkObject.transform.position += myKVec;
                }
            }
        }

        /// <summary>
        /// Plain batch step: not a copy, so no position offset is added.
        /// </summary>
        public void BatchChange(bool bChan)
        {
            BatchChange(bChan, false, Vector3.zero);
        }

        /// <summary>
        /// bCopyU marks a copy step; then the path and ID checks are skipped and posDiffKopU is
        /// added to any batch position. Each batch parameter is optional: missing values come back
        /// as int.MaxValue, NaN, Vector3.negativeInfinity, matTyp.none or a false return, and leave
        /// the field as it is. Every parameter that is present sets bChan.
        /// </summary>
        public void BatchChange(bool bChan, bool bCopyU, Vector3 posDiffKopU)
        {
            posAlt = gameObject.transform.position;
            rotAlt = gameObject.transform.rotation;
            myRasterAlt = mRaster;
            scalAlt = gameObject.transform.localScale;

            myInactive = GameObject.Find("InaktivierbareObjekte");
            myVorlagen = GameObject.Find("Vorlagen");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
            myMatScript = gameObject.GetComponent<MatScript>();
            matAlt = myMatScript.getMatAct();
            iDscript myIdScript = gameObject.GetComponent<iDscript>();

            string sPfadNamNeu = myBatchScript.getParameterString("Pfad");
            int iIDNeu = myBatchScript.getParameterInt("IdBasis");

            string sPfadNamAlt = myBatchScript.getPfadname(gameObject);
            int iIDAlt = 0;

            int iChan = myBatchScript.getAttributInt("IDchan");

            // int.MaxValue from getAttributInt means the "IDchan" attribute is absent.
            bMod = false;

            if (iChan != int.MaxValue && !bCopyU)
            {
                // Empty path or missing IDs are filled from the other side, so only values that
                // were really given can differ. Example: IdBasis 5 and no "IdBasis" parameter
                // gives iIDNeu = iIDAlt = 5.
                if (sPfadNamNeu == "")
                {
                    sPfadNamNeu = sPfadNamAlt;
                }
                iIDAlt = IdBasis;
                if (iIDNeu == int.MaxValue)
                {
                    iIDNeu = iIDAlt;
                }
                if (iIDAlt == int.MaxValue)
                {
                    iIDAlt = iIDNeu;
                }
                iDscript myIdM = GetComponent<iDscript>();
                if (myIdM != null)
                {
                    iDalt = myIdM.iDalt;
                }
                else
                {
                    iDalt = 0;
                }

                // Without a stored old ID the current iD is used; only when the plate has no
                // iDscript at all is a new modification started at the batch's "ID" attribute to
                // obtain one.
                if (iDalt == 0)
                {
                    myIdM = gameObject.GetComponent<iDscript>();
                    if (myIdM != null)
                    {
                        iDalt = myIdM.iD;
                    }
                    else
                    {
                        myBatchScript.setBasisR();
                        iDalt = myBatchScript.beginMod(gameObject, 1, "Bauplatte", myBatchScript.getAttributInt("ID"));
                    }
                }
            }
            else
            {
                // Copies and steps without "IDchan" make old and new path equal, so the
                // reparenting block below is skipped.
                sPfadNamAlt = sPfadNamNeu;
                iIDAlt = iIDNeu;
                iDalt = 0;
            }

            if (sPfadNamAlt != sPfadNamNeu)
            {
                bChan = true;
                if (iIDAlt != iIDNeu)
                {
                    string sPfaAm = myBatchScript.PfadAktualisierenNeu(sPfadNamNeu, iIDNeu);
                    string[] saPfadAm = sPfaAm.Split('/');
                    GameObject srx;
                    if (!sPfadNamAlt.Contains("Decke") && sPfadNamNeu.Contains("Decke"))
                    {
                        // Cuts the last two path segments and their two slashes. Example:
                        // "A/B/C/D" has length 7, minus 1, 1 and 2 gives 3, leaving "A/B". Needs
                        // at least two segments after the split.
                        sPfaAm = sPfaAm.Remove(sPfaAm.Length - saPfadAm[saPfadAm.GetLength(0) - 1].Length - saPfadAm[saPfadAm.GetLength(0) - 2].Length - 2);
                        srx = GameObject.Find(sPfaAm);
                        int ips;
                        // Scans the children of the shortened-path object for a Decke. The first
                        // child whose name lacks "Decke" triggers creation of a new Decke from the
                        // "Hausteile/EmptyDecke" template. The new Decke is named after the Etage
                        // floor number and the plate is moved under it with its world position
                        // kept. Because srx is then reassigned, the loop goes on over the new
                        // Decke's children.
                        for (ips = 0; ips < srx.transform.childCount; ips++)
                        {
                            if (srx.transform.GetChild(ips).name.Contains("Decke"))
                            {
                                srx = srx.transform.GetChild(ips).gameObject;
                                break;
                            }
                            else
                            {
                                GameObject myInNeu = srx;
                                GameObject go5 = GameObject.Instantiate(myVorlagen.transform.Find("Hausteile/EmptyDecke").gameObject);
                                Etage myEta = myInNeu.GetComponent<Etage>();
                                go5.name = "Decke" + myEta.EtagenNummer.ToString();
                                GameObject myGo = myInNeu;
                                go5.transform.SetParent(myGo.transform);
                                go5.transform.localPosition = Vector3.zero;
                                go5.SetActive(true);
                                srx = go5;
                                Vector3 myKoord = gameObject.transform.position;
                                gameObject.transform.SetParent(srx.transform);
                                gameObject.transform.position = myKoord;
                                // Expects the plate to sit four levels below an object that has a
                                // "Decken" child with an LLink component.
                                LLink myL = gameObject.transform.parent.parent.parent.parent.Find("Decken").GetComponent<LLink>();
                                GameObject arx = gameObject;
                                string SaPfa = "";
                                // Builds the plate's path below "InstObjekte" from the leaf
                                // upward. Example: plate P under Decke2 under X under Y under
                                // InstObjekte gives "InstObjekte/Y/X/Decke2/P".
                                while (arx.name != "InstObjekte")
                                {
                                    string Pfa = SaPfa;
                                    SaPfa = "/" + arx.name + Pfa;
                                    arx = arx.transform.parent.gameObject;
                                }
                                myL.makeLink("InstObjekte" + SaPfa, lTyp.isDecke);
                            }
                        }
                    }
                    // When the second-to-last segment names a Container, the plate is put under
                    // that object's first child, creating a container first if that child is not
                    // one. If the Decke branch ran, sPfaAm has already been shortened there, while
                    // saPfadAm still holds the full path's segments.
                    if (saPfadAm.GetLength(0) > 2 && saPfadAm[saPfadAm.GetLength(0) - 2].Contains("Container"))
                    {
                        GameObject sax = GameObject.Find(sPfaAm).transform.GetChild(0).gameObject;
                        if (sax.name.StartsWith("Container"))
                        {
                            srx = sax;
                        }
                        else
                        {
                            ContainerAnlegenVert(sPfaAm);
                            srx = GameObject.Find(sPfaAm).transform.GetChild(0).gameObject;
                        }
                        Vector3 sKoord = gameObject.transform.position;
                        gameObject.transform.SetParent(srx.transform);
                        gameObject.transform.position = sKoord;
                    }
                }
                else
                {
                    // Same ID but different path: the container is looked up from the plate's
                    // current placement instead.
                    getContainer(gameObject);
                }
            }

            // The sweep tests below need a Rigidbody.
            myRigidGet();

            try
            {
                // An exception while reading is swallowed and leaves bLinkNorden unchanged.
                myBatchScript.getParameterBoolRef("LinkNorden", ref bLinkNorden);
            }
            catch { }
            // Docking only happens when the link flag is newly switched on compared with
            // bLinkNordenAlt. BatchChange does not refresh that snapshot; fortsetzen stores it.
            if (bLinkNorden && !bLinkNordenAlt)
            {
                bChan = true;
                float fDistanceOld = 2000f;
                // The body is pulled back 0.1 units before sweeping and restored afterwards, so a
                // plate already touching this face is still hit.
                myRigid.position -= .1f * Vector3.forward;
                hitInfo = myRigid.SweepTestAll(Vector3.forward, 1000f);
                myRigid.position += .1f * Vector3.forward;
                foreach (RaycastHit rch in hitInfo)
                {
                    if (rch.collider.gameObject.tag == "Bauplatte")
                    {
                        // Every hit closer than the best so far is linked and docked, so the
                        // nearest plate is handled last.
                        if (rch.distance < fDistanceOld)
                        {
                            fDistanceOld = rch.distance;
                            linkNorden(rch.collider.gameObject);
                            dockKorrigieren(rch);
                        }
                    }
                }
            }

            try
            {
                myBatchScript.getParameterBoolRef("LinkOsten", ref bLinkOsten);
            }
            catch { }
            // Same docking as north, sweeping along +X.
            if (bLinkOsten && !bLinkOstenAlt)
            {
                bChan = true;
                float fDistanceOld = 2000f;
                myRigid.position -= .1f * Vector3.right;
                hitInfo = myRigid.SweepTestAll(Vector3.right, 1000f);
                myRigid.position += .1f * Vector3.right;
                foreach (RaycastHit rch in hitInfo)
                {
                    if (rch.collider.gameObject.tag == "Bauplatte")
                    {
                        if (rch.distance < fDistanceOld)
                        {
                            fDistanceOld = rch.distance;
                            linkOsten(rch.collider.gameObject);
                            dockKorrigieren(rch);
                        }
                    }
                }
            }

            try
            {
                myBatchScript.getParameterBoolRef("LinkSueden", ref bLinkSueden);
            }
            catch { }
            // Same docking, sweeping along -Z; the probe is offset the other way to match.
            if (bLinkSueden && !bLinkSuedenAlt)
            {
                bChan = true;
                float fDistanceOld = 2000f;
                myRigid.position += .1f * Vector3.forward;
                hitInfo = myRigid.SweepTestAll(-Vector3.forward, 1000f);
                myRigid.position -= .1f * Vector3.forward;
                foreach (RaycastHit rch in hitInfo)
                {
                    if (rch.collider.gameObject.tag == "Bauplatte")
                    {
                        if (rch.distance < fDistanceOld)
                        {
                            fDistanceOld = rch.distance;
                            linkSueden(rch.collider.gameObject);
                            dockKorrigieren(rch);
                        }
                    }
                }
            }

            try
            {
                myBatchScript.getParameterBoolRef("LinkWesten", ref bLinkWesten);
            }
            catch { }
            // Same docking, sweeping along -X.
            if (bLinkWesten && !bLinkWestenAlt)
            {
                bChan = true;
                float fDistanceOld = 2000f;
                myRigid.position += .1f * Vector3.right;
                hitInfo = myRigid.SweepTestAll(-Vector3.right, 1000f);
                myRigid.position -= .1f * Vector3.right;
                foreach (RaycastHit rch in hitInfo)
                {
                    if (rch.collider.gameObject.tag == "Bauplatte")
                    {
                        if (rch.distance < fDistanceOld)
                        {
                            fDistanceOld = rch.distance;
                            linkWesten(rch.collider.gameObject);
                            dockKorrigieren(rch);
                        }
                    }
                }
            }
            
            Vector3 v3Pos = myBatchScript.getPosition();
            // Vector3.negativeInfinity means no position was given; a copy adds its offset to the
            // batch position.
            if (!v3Pos.Equals(Vector3.negativeInfinity))
            {
                bChan = true;

                transform.position = v3Pos + posDiffKopU;
            }

            Quaternion qUat = Quaternion.identity;
            if (myBatchScript.getRotation(ref qUat))
            {
                bChan = true;
                gameObject.transform.rotation = qUat;
            }

            
            
            bool b = false;
            if (myBatchScript.getParameterBoolRef("Gravitation", ref b))
            {
                bGrav = b;
                bChan = true;
            }

            // int.MaxValue means no raster value was given.
            int i = myBatchScript.getParameterInt("Raster");
            if (i != int.MaxValue)
            {
                bChan = true;
                mRaster = i;
            }

            // Each size parameter maps to one scale axis (Breite x, Dicke y, Laenge z); axes not
            // given keep their current scale. Example: scale (2, 0.1, 3) with only Dicke 0.2
            // becomes (2, 0.2, 3).
            bool bNeuMas = false;
            float fWid = transform.localScale.x;
            float fHei = transform.localScale.y;
            float fLen = transform.localScale.z;

            float myVal = myBatchScript.getParameterFloat("Breite");
            if (!float.IsNaN(myVal))
            {
                bChan = true;
                fWid = myVal;
                bNeuMas = true;
            }

            myVal = myBatchScript.getParameterFloat("Laenge");
            if (!float.IsNaN(myVal))
            {
                bChan = true;
                fLen = myVal;
                bNeuMas = true;
            }

            myVal = myBatchScript.getParameterFloat("Dicke");
            if (!float.IsNaN(myVal))
            {
                bChan = true;
                fHei = myVal;
                bNeuMas = true;
            }
            if (bNeuMas)
            {
                gameObject.transform.localScale = new Vector3(fWid, fHei, fLen);
            }

            matTyp myMat = myBatchScript.getParameterMaterial();
            if (myMat != matTyp.none)
            {
                bChan = true;
                myMatScript.ChangeMaterial(myMat);
            }

            try
            {
                myBatchScript.getParameterBoolRef("isInHaus", ref isInHaus);
            }
            catch { }

            bGeaendert = false;
            // The batch file entries are written before the physics cleanup below, so they reflect
            // bChan and the values set above.
            EintraegeBatchDateiMachen(bChan);
            // Anchored plates, such as those in a container, in a house, basis or fixed plates,
            // lose their own body. Basis and fixed plates also lose gravity.
            if (isBasis || isInContainer || isInHaus || isFest)
            {
                myRigidDel();
                if (isBasis || isFest)
                {
                    bGrav = false;
                }
            }
            // A container plate with gravity gets its physics on the container instead of itself.
            if (isInContainer && !isBasis && bGrav)
            {
                myContainerRigidGet();
            }

            // Outside copy mode, when the batch releases the position, the still camera is placed
            // 5 units behind the plate, aimed at it, and sent to follow 30 units behind.
            if (!bCopy && myBatchScript.setPosReleased())
            {
                myStillstandskamera.transform.position = gameObject.transform.position - 5f * gameObject.transform.forward;
                myStillstandsScript.LookAt(gameObject.transform.position);
                myStillstandsScript.Nachfahren45(-30f * gameObject.transform.forward);
            }
            // Closes the batch step in every path through this method.
            myBatchScript.stepEnd();
        }

        /// <summary>
        /// Caches the same scene references as the batch path. The still camera is fetched through
        /// Inaktiv.GetObject rather than GameObject.Find, so it is found even when inactive.
        /// </summary>
        private void iniVar()
        {
            myInactive = GameObject.Find("InaktivierbareObjekte");
            myInactiveScript = myInactive.GetComponent<Inaktiv>();
            myBatchScript = myInactive.GetComponent<Batch>();
            myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera").gameObject;
            myRaster = myStillstandskamera.GetComponent<Raster>();
            myStillstandsScript = myStillstandskamera.GetComponent<DalvoZo>();
            
            myVorlagen = GameObject.Find("Vorlagen");
        }

        /// <summary>
        /// Takes over the plate hit by a docking sweep. The hit plate is moved under this plate's
        /// parent with its world position kept and marked as in a container. This plate inherits
        /// its basis state. If the hit plate is in a house, this plate joins the house, stops being
        /// fixed and copies its start and current material.
        /// </summary>
        private void dockKorrigieren(RaycastHit myHit)
        {
            myBauplatteGefunden = myHit.collider.gameObject;
            Vector3 myVec = myBauplatteGefunden.transform.position;
            myBauplatteGefunden.transform.SetParent(transform.parent);
            myBauplatteGefunden.transform.position = myVec;
            myBauplScript = myBauplatteGefunden.GetComponent<Bauplatte>();
            myBauplScript.isInContainer = true;
            if (myBauplScript.isBasis)
            {
                isBasis = true;
            }
            if (myBauplScript.isInHaus)
            {
                isInHaus = true;
                isFest = false;
                MatScript myMs = gameObject.GetComponent<MatScript>();
                MatScript myMsGef = myBauplatteGefunden.GetComponent<MatScript>();
                myMs.startMatTyp = myMsGef.startMatTyp;
                myMs.ChangeMaterial(myMsGef.getMatAct());
            }
        }
    }
}
