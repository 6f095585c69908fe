/*
 * Attaches a plate horizontally or vertically to another object in the scene. Horizontal docking
 * uses a plate in view, or else the nearest plate tagged "Bauplatte" found by a rigidbody sweep,
 * then resizes this plate from it and places it flush against one side. Vertical docking lowers
 * the plate onto a rail, the floor, another plate or a wall cube, or hangs it under a rail above.
 * Before any horizontal join, both plates are gathered under a shared container object; when none
 * exists, one is created from a template together with a hidden backup copy of the first plate.
 * Side flags are set in pairs so each plate records its neighbour on the opposite face, and wall
 * cubes inside a storey make the plate part of that storey's ceiling.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System.Runtime.CompilerServices;
using System.Linq;

namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {
        /// <summary>
        /// Docks this plate beside another one. Mode gives the side of this plate where the
        /// neighbour lies: 0 north (+Z, front buttons), 1 east (+X, right), 2 south (−Z, back), 3
        /// west (−X, left). A plate in view is preferred; otherwise a sweep in that direction finds
        /// the neighbour. An optional look target replaces the one from the stillstand script.
        /// </summary>
        private void dockHor(int mode, GameObject myGameLook = null)
        {
            // Plates already gathered into a container are not docked again.
            if (isInContainer)
            {
                return;
            }
            Bauplatte refGP = null;
            var myVector = Vector3.forward;
            // myRigid must be set before the sweeps below use it.
            myRigidGet();
            GameObject myGame = null;

            // With an explicit target, setDockHor runs only when bAndock is set, and that flag is
            // cleared here. It receives myGame by reference, so the target used below is whatever
            // it leaves there.
            if (myGameLook != null)
            {
                myGame = myGameLook;
                if (bAndock)
                {
                    bAndock = false;
                    setDockHor(mode, ref myGame);
                }
            }
            else
            {

                // Without a target, the object in view comes from the stillstand script and
                // setDockHor always runs.
                myGame = myStillstandsScript.getLookObj();
                setDockHor(mode, ref myGame);
            }

            bool myIf = false;
            RaycastHit hit = new RaycastHit();
            // fDist holds the distance of the best hit so far, starting from 2000.
            float fDist = 2000;
            float hoehendifferenz;
            // Only another object carrying a Bauplatte component counts as a look target; an
            // exception from GetComponent just leaves myGP null.
            if ((myGame != null) && (myGame != this.gameObject))
            {
                Bauplatte myGP = null;
                try
                {
                    myGP = myGame.GetComponent<Bauplatte>();
                }
                catch { }
                if (myGP != null)
                {
                    refGP = myGP;
                    // Both plates go into the same container before this plate is moved and
                    // resized.
                    getContainer(refGP.gameObject);

                    // Starting from the neighbour's centre, dimBalkon (through adaptBauplatte2)
                    // then shifts this plate outward by half the two depths along the docking
                    // axis.
                    this.transform.position = refGP.transform.position;
                    switch (mode)
                    {
                        case 0:
                            adaptBauplatte2(refGP.gameObject, 0);
                            linkNorden(refGP.gameObject);
                            myIf = true;
                            // The three buttons of the now occupied side are disabled. Only the
                            // move button is checked for null; the dock and plus buttons are used
                            // as if they were set together with it.
                            if (myButtonVorneVerschieben != null)
                            {
                                myButtonVorneVerschieben.interactable = false;
                                myButtonVorneDock.interactable = false;
                                myButtonVornePlus.interactable = false;
                            }
                            break;
                        case 2:
                            adaptBauplatte2(refGP.gameObject, 2);
                            linkSueden(refGP.gameObject);
                            myIf = true;
                            if (myButtonHintenVerschieben != null)
                            {
                                myButtonHintenVerschieben.interactable = false;
                                myButtonHintenDock.interactable = false;
                                myButtonHintenPlus.interactable = false;
                            }
                            break;
                        case 3:
                            adaptBauplatte2(refGP.gameObject, 3);
                            linkWesten(refGP.gameObject);
                            myIf = true;
                            if (myButtonLinksVerschieben != null)
                            {
                                myButtonLinksVerschieben.interactable = false;
                                myButtonLinksDock.interactable = false;
                                myButtonLinksPlus.interactable = false;
                            }
                            break;
                        case 1:
                            adaptBauplatte2(refGP.gameObject, 1);
                            linkOsten(refGP.gameObject);
                            myIf = true;
                            if (myButtonRechtsVerschieben != null)
                            {
                                myButtonRechtsVerschieben.interactable = false;
                                myButtonRechtsDock.interactable = false;
                                myButtonRechtsPlus.interactable = false;
                            }
                            break;
                    }
                }
            }
            // A successful look-target dock ends here, so the sweep path runs only when no usable
            // plate was in view.
            if (myIf)
            {
                return;
            }
            switch (mode)
            {
                // The body is pulled back 0.1 against the sweep direction so that a plate already
                // touching that face is still reported. It is then put back in its old place.
                case 0:
                    myRigid.transform.position -= Vector3.forward * 0.1f;
                    // hitInfo is a field that each sweep in this class overwrites.
                    hitInfo = myRigid.SweepTestAll(Vector3.forward, mySearchLengthNord);
                    myRigid.transform.position += Vector3.forward * .1f;
                    // Every tagged hit nearer than the best so far is adapted to and linked. If
                    // hits arrive in falling order of distance, several plates can be processed
                    // this way. The hit finally kept is the nearest one.
                    foreach (RaycastHit hitInfoS in hitInfo)
                    {
                        if ((hitInfoS.collider.gameObject.tag == "Bauplatte") && (hitInfoS.distance < fDist))
                        {
                            getContainer(hitInfoS.collider.gameObject);
                            adaptBauplatte(hitInfoS.collider.gameObject, mode);
                            fDist = hitInfoS.distance;
                            myVector = Vector3.forward;
                            hit = hitInfoS;
                            linkNorden(hitInfoS.collider.gameObject);
                        }
                    }
                    break;
                case 1:
                    myRigid.transform.position -= Vector3.right * 0.1f;
                    hitInfo = myRigid.SweepTestAll(Vector3.right, mySearchLengthOst);
                    myRigid.transform.position += Vector3.right * .1f;
                    foreach (RaycastHit hitInfoS in hitInfo)
                    {
                        if ((hitInfoS.collider.gameObject.tag == "Bauplatte") && (hitInfoS.distance < fDist))
                        {
                            getContainer(hitInfoS.collider.gameObject);
                            adaptBauplatte(hitInfoS.collider.gameObject, mode);
                            fDist = hitInfoS.distance;
                            myVector = Vector3.right;
                            hit = hitInfoS;
                            linkOsten(hitInfoS.collider.gameObject);
                        }
                    }
                    break;
                case 2:
                    // South and west sweep against the axis, so the body is first shifted the
                    // other way.
                    myRigid.transform.position += Vector3.forward * .1f;
                    hitInfo = myRigid.SweepTestAll(-Vector3.forward, mySearchLengthSued);
                    myRigid.transform.position -= Vector3.forward * .1f;
                    foreach (RaycastHit hitInfoS in hitInfo)

                    {
                        if ((hitInfoS.collider.gameObject.tag == "Bauplatte") && (hitInfoS.distance < fDist))
                        {
                            getContainer(hitInfoS.collider.gameObject);
                            adaptBauplatte(hitInfoS.collider.gameObject, mode);
                            fDist = hitInfoS.distance;
                            myVector = -Vector3.forward;
                            hit = hitInfoS;
                            linkSueden(hitInfoS.collider.gameObject);
                        }
                    }
                    break;
                case 3:
                    myRigid.transform.position += Vector3.right * .1f;
                    hitInfo = myRigid.SweepTestAll(-Vector3.right, mySearchLengthWest);
                    myRigid.transform.position -= Vector3.right * .1f;
                    foreach (RaycastHit hitInfoS in hitInfo)

                    {
                        if ((hitInfoS.collider.gameObject.tag == "Bauplatte") && (hitInfoS.distance < fDist))
                        {
                            getContainer(hitInfoS.collider.gameObject);
                            adaptBauplatte(hitInfoS.collider.gameObject, mode);
                            fDist = hitInfoS.distance;
                            myVector = -Vector3.right;
                            hit = hitInfoS;
                            linkWesten(hitInfoS.collider.gameObject);
                        }
                    }
                    break;
                default:
                    // Unknown modes end here with a message, including after the look-target
                    // branch when its switch matched no case.
                    myInactiveScript.MessageBox("Falscher Aufruf von dockHor");
                    return;
            }
            // If no hit carries the plate tag, nothing is moved.
            if (hit.collider == null)
            {
                myInactiveScript.MessageBox("Keine Bauplatte zum Andocken gefunden");
                return;
            }
            // Half the sum of both sizes along the docking axis is the centre distance at which
            // the faces meet. Example for mode 2 (myVector −Z): own z size 4 and neighbour 6 give
            // |−4 − 6| / 2 = 5. This plate is then placed 5 along +Z from the neighbour, with its
            // south face on the neighbour's north face.
            hoehendifferenz = (Mathf.Abs(Vector3.Dot(this.transform.localScale, myVector) + Vector3.Dot(hit.collider.gameObject.transform.localScale, myVector))) / 2;
            this.gameObject.transform.position = hit.collider.gameObject.transform.position - hoehendifferenz * myVector;
        }


        /// <summary>
        /// Ensures myGame sits in a container object and moves this plate into the same one. The
        /// container is returned and also stored in myContainer. myGame must have a parent; a
        /// parent tagged "Container" is reused as it is.
        /// </summary>
        public GameObject getContainer(GameObject myGame)
        {
            // The world pose of both plates is saved so it can be written back after the
            // reparenting below.
            Vector3 myGamePos = myGame.transform.position;
            Quaternion myGameRot = myGame.transform.rotation;
            Vector3 myGO_Pos = this.gameObject.transform.position;
            Quaternion myGO_Quat = this.gameObject.transform.rotation;


            if (myGame.transform.parent.gameObject.tag != "Container")
            {
                // Scene objects and the container template are looked up by name only on first
                // use, then cached in fields.
                if (myVorlagen == null)
                {
                    myVorlagen = GameObject.Find("Vorlagen");
                }
                if (myInactive == null)
                {
                    myInactive = GameObject.Find("InaktivierbareObjekte");
                    myInactiveScript = myInactive.GetComponent<Inaktiv>();
                }
                if (myContainerTemplate == null)
                {

                    myContainerTemplate = myVorlagen.transform.Find("Hausteile/EmptyContainer").gameObject;
                }
                // The new container takes myGame's old parent and local position with no rotation.
                // Its name uses the next number from the Inaktiv script, e.g. "Container7" when
                // GetContainerNummer returns 7.
                myContainer = GameObject.Instantiate(myContainerTemplate);
                myContainer.transform.SetParent(myGame.transform.parent);
                myInactiveScript.myContainerNumber = myInactiveScript.GetContainerNummer();
                myContainer.name = "Container" + myInactiveScript.myContainerNumber.ToString();
                myContainer.transform.localPosition = myGame.transform.localPosition;
                myContainer.transform.rotation = Quaternion.identity;
                myContainer.SetActive(true);
                // myGame becomes the container's first plate; dockVert looks for this isFirst flag
                // before setting link bits in a ceiling.
                myGame.GetComponent<Bauplatte>().isFirst = true;
                myGame.GetComponent<Bauplatte>().isInContainer = true;

                myGame.transform.SetParent(myContainer.transform);

                // After moving myGame, its LLink is corrected with this plate's transform; at the
                // end it is corrected again with myGame's own transform.
                myGame.GetComponent<LLink>().correctLinks(this.transform);

                myContainerScript = myContainer.GetComponent<Container>();
                // The container's isBasis mirrors that of the first plate.
                myContainerScript.isBasis = myGame.GetComponent<Bauplatte>().isBasis;
                // A copy of the first plate is stored inactive under "SicherungUrsprung". It has
                // no rigidbody and is not marked as in a container. Its iD and iDalt are set to
                // int.MinValue, so it does not share the live plate's ids.
                GameObject myGame2 = GameObject.Instantiate(myGame);
                myGame2.name = myGame.name;
                Destroy(myGame2.GetComponent<Rigidbody>());
                myGame2.transform.SetParent(myContainer.transform.Find("SicherungUrsprung"));
                myGame2.GetComponent<Bauplatte>().isInContainer = false;
                iDscript myiD1 = myGame2.GetComponent<iDscript>();
                if (myiD1 != null)
                {
                    myiD1.iD = int.MinValue;
                    myiD1.iDalt = int.MinValue;
                }
                myGame2.SetActive(false);

            }
            else
            {
                // For an existing container, the neighbour's parent is reused and nothing is
                // copied.
                myContainer = myGame.transform.parent.gameObject;
            }
            // This plate joins the container, and its saved world position and rotation are
            // written back.
            this.gameObject.transform.SetParent(myContainer.transform);
            this.gameObject.transform.position = myGO_Pos;
            this.gameObject.transform.rotation = myGO_Quat;
            isInContainer = true;
            // Inside a container, myGame loses its rigidbody and hasRigid is cleared; its saved
            // pose is then restored.
            Destroy(myGame.GetComponent<Rigidbody>());
            myGame.GetComponent<Bauplatte>().hasRigid = false;
            myGame.transform.position = myGamePos;
            myGame.transform.rotation = myGameRot;
            myGame.GetComponent<LLink>().correctLinks(myGame.transform);
            // If this plate is the one currently looked at, the stillstand script is told that a
            // new container exists.
            if (myStillstandsScript.gLookAct == this.gameObject) { myStillstandsScript.bNewContainer = true; }
            return myContainer;


        }

        /// <summary>
        /// Copies the neighbour's material type, active material, grid (the old value is kept in
        /// myRasterAlt), thickness and flags into this plate, sizes it with dimBalkon and sets
        /// bDockHor. Unlike adaptBauplatte2, it also moves the plate vertically by half the
        /// thickness change minus 0.99. For example, old 0.3 and new 0.2 give 0.05 − 0.99 = −0.94,
        /// a move down of 0.94.
        /// </summary>
        private void adaptBauplatte(GameObject myGame, int mode)
        {
            MatScript myMatGO = this.gameObject.GetComponent<MatScript>();
            // Look handling is suspended around the material change and resumed before dimBalkon
            // runs.
            myStillstandsScript.lookSuspend();
            MatScript myMatGame = myGame.GetComponent<MatScript>();
            myMatGO.startMatTyp = myMatGame.startMatTyp;
            Bauplatte myBP = myGame.GetComponent<Bauplatte>();
            myRasterAlt = mRaster;
            mRaster = myBP.mRaster;
            float thickneAlt = thickness;
            thickness = myBP.thickness;
            isBasis = myBP.isBasis;
            isAngelaufen = myBP.isAngelaufen;
            this.gameObject.transform.position += (((thickneAlt - thickness) / 2 - 0.99f) * Vector3.up);
            myRasterWert.text = mRaster.ToString();
            // These size texts show the plate's scale before dimBalkon changes it.
            myDicke.text = this.transform.localScale.y.ToString();
            myLaenge.text = this.transform.localScale.x.ToString();
            myBreite.text = this.transform.localScale.z.ToString();
            myMatGO.ChangeMaterial(myMatGame.getMatAct());
            myStillstandsScript.lookResume();
            dimBalkon(mode, myGame);
            bDockHor = true;
        }
        /// <summary>
        /// Same copy as adaptBauplatte, used on the look-target path, but without the vertical
        /// shift. Here the texts are written after dimBalkon, so they show the new size.
        /// </summary>
        private void adaptBauplatte2(GameObject myGame, int mode)
        {
            MatScript myMatGO = this.gameObject.GetComponent<MatScript>();
            myStillstandsScript.lookSuspend();
            MatScript myMatGame = myGame.GetComponent<MatScript>();
            myMatGO.startMatTyp = myMatGame.startMatTyp;
            Bauplatte myBP = myGame.GetComponent<Bauplatte>();
            myRasterAlt = mRaster;
            mRaster = myBP.mRaster;
            thickness = myBP.thickness;
            isBasis = myBP.isBasis;
            isAngelaufen = myBP.isAngelaufen;
            myMatGO.ChangeMaterial(myMatGame.getMatAct());
            myStillstandsScript.lookResume();
            dimBalkon(mode, myGame);
            myRasterWert.text = mRaster.ToString();

            myDicke.text = this.transform.localScale.y.ToString();
            myLaenge.text = this.transform.localScale.x.ToString();
            myBreite.text = this.transform.localScale.z.ToString();

            bDockHor = true;

        }

        /// <summary>
        /// Sizes this plate from the neighbour and moves it next to it along its own forward or
        /// right axis; other modes change nothing. Modes 0 and 2 take a third of the neighbour's x
        /// size as length, floored to a multiple of mRaster. Example with neighbour x 12 and
        /// mRaster 1: length 4, width 4 / 1.75 = 2.29 floored to 2, giving scale (4, neighbour y,
        /// 2).
        /// </summary>
        private void dimBalkon(int mode, GameObject myGame)
        {
            float gradThreshold = 3f;
            switch (mode)
            {
                case 0:
                case 2:
                    float balkenLaenge1 = myGame.transform.localScale.x / gradThreshold;
                    // Balkenlänge muss ganzzahliges Vielfaches von mRaster sein
                    balkenLaenge1 -= balkenLaenge1 % mRaster;
                    // A length below 2 is raised to 2, which need not be a multiple of mRaster.
                    if (balkenLaenge1 < 2f)
                    { balkenLaenge1 = 2f; }
                    float balkenBreite1 = balkenLaenge1 / 1.75f;
                    balkenBreite1 -= balkenBreite1 % mRaster;


                    this.transform.localScale = new Vector3(balkenLaenge1, myGame.transform.localScale.y, balkenBreite1);
                    // A size floored to zero becomes one grid step. Example: mRaster 3 and
                    // neighbour x 12 give length 4 → 3 and width 3 / 1.75 = 1.71 → 0 → 3.
                    if (this.transform.localScale.x == 0) { this.transform.localScale += mRaster * Vector3.right; }
                    if (this.transform.localScale.z == 0) { this.transform.localScale += mRaster * Vector3.forward; }
                    if (mode == 0)
                    {
                        // Moves back for mode 0 and forward for mode 2 by half the summed depths,
                        // so that, starting from the neighbour's centre, the faces meet. The dot
                        // with localScale picks the z size only when this axis lines up with world
                        // Z.
                        this.transform.position -= this.transform.forward * (Vector3.Dot(myGame.transform.localScale, this.transform.forward) + Vector3.Dot(this.gameObject.transform.localScale, this.transform.forward)) / 2;
                    }
                    else
                    {
                        this.transform.position += this.transform.forward * (Vector3.Dot(myGame.transform.localScale, this.transform.forward) + Vector3.Dot(this.gameObject.transform.localScale, this.transform.forward)) / 2;
                    }
                    return;


                case 1:
                case 3:
                    // Modes 1 and 3 size from a third of the neighbour's z size, with the same
                    // flooring, minimum and zero rules.
                    float balkenBreite = myGame.transform.localScale.z / gradThreshold;
                    // Balkenlänge muss ganzzahliges Vielfaches von mRaster sein
                    balkenBreite -= balkenBreite % mRaster;
                    if (balkenBreite < 2f)
                    { balkenBreite = 2f; }
                    float balkenLaenge2 = balkenBreite / 1.75f;
                    balkenLaenge2 -= balkenLaenge2 % mRaster;

                    this.transform.localScale = new Vector3(balkenLaenge2, myGame.transform.localScale.y, balkenBreite);
                    if (this.transform.localScale.x == 0) { this.transform.localScale += mRaster * Vector3.right; }
                    if (this.transform.localScale.z == 0) { this.transform.localScale += mRaster * Vector3.forward; }
                    // Mode 1 moves along −right and mode 3 along +right.
                    if (mode == 1)
                    {
                        this.transform.position -= this.transform.right * (Vector3.Dot(myGame.transform.localScale, this.transform.right) + Vector3.Dot(this.gameObject.transform.localScale, this.transform.right)) / 2;
                    }
                    else
                    {
                        this.transform.position += this.transform.right * (Vector3.Dot(myGame.transform.localScale, this.transform.right) + Vector3.Dot(this.gameObject.transform.localScale, this.transform.right)) / 2;
                    }
                    return;
            }
        }

        /// <summary>
        /// Marks this plate as having a neighbour to the north and the neighbour as having one to
        /// the south. The other three link methods pair east with west and south with north in the
        /// same way. A target without Bauplatte sets only the own flag.
        /// </summary>
        private void linkNorden(GameObject myGame)
        {
            bLinkNorden = true;
            Bauplatte myGS = myGame.GetComponent<Bauplatte>();
            if (myGS != null)
            {
                myGS.bLinkSueden = true;
            }
        }
        private void linkOsten(GameObject myGame)
        {
            bLinkOsten = true;
            Bauplatte myGS = myGame.GetComponent<Bauplatte>();
            if (myGS != null)
            {
                myGS.bLinkWesten = true;
            }
        }

        private void linkSueden(GameObject myGame)
        {
            bLinkSueden = true;
            Bauplatte myGS = myGame.GetComponent<Bauplatte>();
            if (myGS != null)
            {
                myGS.bLinkNorden = true;
            }
        }
        private void linkWesten(GameObject myGame)
        {
            bLinkWesten = true;
            Bauplatte myGS = myGame.GetComponent<Bauplatte>();
            if (myGS != null)
            {
                myGS.bLinkOsten = true;
            }

        }

        /// <summary>
        /// Sets the up and down dock buttons from the current state. Both are off once the plate is
        /// docked vertically or inside a container, and a plate in a house leaves them unchanged.
        /// </summary>
        private void getDockVert()
        {
            if (isInHaus)
            {
                return;
            }
            if (bDockVert || isInContainer)
            {
                myButtonRunterAndocken.interactable = false;
                myButtonHochAndocken.interactable = false;
                return;
            }
            // Docking down is offered only at height 0 or above.
            if (this.gameObject.transform.position.y < 0)
            {
                myButtonRunterAndocken.interactable = false;
            }
            else
            {
                myButtonRunterAndocken.interactable = true;
            }
            myRigidGet();
            // Docking up is offered only if an upward sweep of up to 1000 meets an object tagged
            // "Schiene".
            hitInfo = myRigid.SweepTestAll(Vector3.up, 1000f);
            myButtonHochAndocken.interactable = false;
            foreach (RaycastHit hitInfoS in hitInfo)
            {
                if (hitInfoS.collider.gameObject.tag == "Schiene")
                {
                    myButtonHochAndocken.interactable = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Freezes the rigidbody's rotation and its position on all three axes.
        /// </summary>
        private void freezeRigid()
        {
            if (!bGrav)
            {
                myRigid.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
                return;
            }
            myRigid.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;

        }

        /// <summary>
        /// Parameterless form for the downward mode 0.
        /// </summary>
        private void dockVert()
        {
            dockVert(0); //Prüfung, ob man in einem bestimmten Objekt verankern möchte
        }

        /// <summary>
        /// Docks vertically. Mode 0 sweeps down, using the plate in view as footprint when there is
        /// one, and sets this plate on whatever is hit. Any other mode sweeps up and hangs the
        /// plate under the first hit tagged "Schiene" in the returned order.
        /// </summary>
        private void dockVert(int mode)
        {

            // myRigid is fetched only when missing here, while dockHor always calls myRigidGet.
            if (myRigid == null)
            {
                myRigidGet();
            }
            if (mode == 0)
            {
                Bauplatte myGP = null;
                GameObject myGame = myStillstandsScript.getLookObj();
                bool lookInd = false;
                RaycastHit hitS = new RaycastHit();

                Bauplatte refGP = null;
                // A plate in view becomes the footprint: the swept body takes its size and its x,
                // z position at the current height, and mRaster is copied from it.
                if ((myGame != null) && (myGame != this.gameObject))
                {

                    try
                    {
                        refGP = myGame.GetComponent<Bauplatte>();
                    }

                    catch { }

                    if (refGP != null)
                    {
                        lookInd = true;
                        myGP = refGP;
                        myRigid.transform.localScale = myGP.transform.localScale;
                        myRigid.transform.position = new Vector3(myGP.transform.position.x, this.transform.position.y, myGP.transform.position.z);

                        thickness = this.transform.localScale.y;
                        Bauplatte refGP1 = myGP.GetComponent<Bauplatte>();
                        mRaster = refGP1.mRaster;
                        // The footprint is narrowed by 0.05 in x and z for the down sweep and
                        // widened back after a hit; with no hit, the method returns at once.
                        myRigid.transform.localScale -= Vector3.forward * 0.05f;
                        myRigid.transform.localScale -= Vector3.right * 0.05f;
                        if (!myRigid.SweepTest(-Vector3.up, out hitS, 1000f))
                        {
                            return;
                        }
                        myRigid.transform.localScale += Vector3.forward * 0.05f;
                        myRigid.transform.localScale += Vector3.right * 0.05f;

                    }
                }
                // Without a plate in view, the nearest hit below that is not this plate is taken;
                // hitS starts as the first hit.
                if (myGP == null)
                {
                    hitInfo = myRigid.SweepTestAll(-Vector3.up, 1000f);
                    if (hitInfo == null || hitInfo.Length == 0)
                    { return; }
                    float maxDistance = 1000;
                    hitS = hitInfo[0];
                    foreach (RaycastHit hitInfoS in hitInfo)
                    {
                        if ((hitInfoS.collider.gameObject == this.gameObject) || !(hitInfoS.distance < maxDistance))
                        {
                            continue;
                        }
                        maxDistance = hitInfoS.distance;
                        hitS = hitInfoS;
                    }

                }
                if (hitS.collider == null)
                {
                    myInactiveScript.MessageBox("Andocken ist nur an eine Bauplatte in Blickrichtung/noder ein unter der Bauplatte liegendes Objekt mmöglich");


                    return;
                }

                // Under a rail, the plate hangs with its centre half its thickness below the
                // rail's centre. Example: rail at y 4 and thickness 0.2 give a new y of 3.9.
                if (hitS.collider.gameObject.tag == "Schiene")
                {
                    float yNew = this.gameObject.transform.position.y;
                    this.gameObject.transform.position -= (yNew - hitS.collider.transform.position.y + thickness / 2) * Vector3.up;
                    // positionNachfahren gets the height change minus half the thickness, e.g.
                    // moving from y 10 to 3.9 with thickness 0.2 gives 3.9 − 10 − 0.1 = −6.2.
                    positionNachfahren((this.gameObject.transform.position.y - yNew - thickness / 2) * Vector3.up);
                    bDockVert = true;
                    return;
                }
                // On terrain or the Floor layer, the centre goes to the hit object's y plus half
                // the thickness plus 1, e.g. floor at 0 and thickness 0.4 give 1.2. The plate is
                // then marked as base.
                if ((hitS.collider.gameObject.name == "Terrain") || (hitS.collider.gameObject.layer == LayerMask.NameToLayer("Floor")))
                {
                    float yNew2 = this.gameObject.transform.position.y;
                    this.gameObject.transform.position -= (yNew2 - hitS.collider.transform.position.y - thickness / 2 - 1f) * Vector3.up;//Minus, weil Mindesthoehe von 1 m
                    positionNachfahren((this.gameObject.transform.position.y - yNew2 - thickness / 2) * Vector3.up);
                    isBasis = true;
                    bDockVert = true;
                    return;
                }
                // On another plate it rests on top: hit y + half the hit's height + half its own
                // thickness, e.g. 3 + 0.25 + 0.15 = 3.4. Here positionNachfahren gets the change
                // plus half the thickness.
                if (hitS.collider.gameObject.tag == "Bauplatte")
                {
                    float yNew3 = this.gameObject.transform.position.y;
                    this.gameObject.transform.position -= (yNew3 - hitS.collider.transform.position.y - hitS.collider.transform.localScale.y / 2 - thickness / 2) * Vector3.up;
                    positionNachfahren((this.gameObject.transform.position.y - yNew3 + thickness / 2) * Vector3.up);
                    bDockVert = true;
                    return;
                }
                // On a wall cube, the plate first rests at cube y + fRaster/2 + thickness/2. If
                // the cube's third ancestor is named "Waende", the plate becomes part of that
                // storey's ceiling; otherwise it only moves and bDockVert stays unset.
                if (hitS.collider.gameObject.tag == "wandwuerfel")
                {
                    float yNew = this.gameObject.transform.position.y;
                    Wuerfel2 myWuerfel = hitS.collider.gameObject.GetComponent<Wuerfel2>();
                    this.gameObject.transform.position -= (yNew - hitS.collider.transform.position.y - myWuerfel.myWuerfelInfo.fRaster / 2 - thickness / 2) * Vector3.up;
                    positionNachfahren((this.gameObject.transform.position.y - yNew + thickness / 2) * Vector3.up);
                    if (myWuerfel.transform.parent.parent.parent.name == "Waende")
                    {
                        // The storey is the parent of the "Waende" object, that is, the cube's
                        // fourth ancestor.
                        GameObject myEtage = myWuerfel.transform.parent.parent.parent.parent.gameObject;

                        bool bDeckeVorhanden = false;
                        isInHaus = true;
                        isFest = false;
                        // Without a look target the reference plate is taken from below. Storeys
                        // above 1 use the ceiling of the storey below; storey 1 uses the plate
                        // "BauplatteFundament" in "Fundament". Either may sit directly or inside a
                        // container; in a container the first active plate is taken, past the
                        // hidden backup "SicherungUrsprung".
                        if (!lookInd)
                        {
                            //myGP des refObjektes (Unterseite) bestimmen
                            Etage myEG = myWuerfel.transform.parent.parent.parent.parent.GetComponent<Etage>();
                            Container myCont = null;
                            if (myEG.EtagenNummer > 1)
                            {
                                // The lower storey and its ceiling are found by name; storey 3,
                                // for example, looks for "Etage2" and in it "Decke2".
                                GameObject myRefEtage = myEG.transform.parent.Find("Etage" + (myEG.EtagenNummer - 1).ToString()).Find("Decke" + (myEG.EtagenNummer - 1).ToString()).gameObject;
                                try
                                {
                                    // If reading the first child throws, myCont stays null and the
                                    // plate is read from that child directly.
                                    myCont = myRefEtage.transform.GetChild(0).GetComponent<Container>();
                                }
                                catch { }
                                if (myCont == null)
                                {
                                    myGP = myRefEtage.transform.GetChild(0).GetComponent<Bauplatte>();
                                }
                                else
                                {
                                    myGP = myCont.GetComponentInChildren<Bauplatte>();
                                }


                            }
                            else
                            {
                                // Storey numbers 1 and below use the object "Fundament" two levels
                                // above the storey.
                                GameObject myRefFundament = myEG.transform.parent.parent.Find("Fundament").gameObject;
                                try
                                {
                                    myCont = myRefFundament.transform.GetChild(0).GetComponent<Container>();
                                }
                                catch { }
                                if (myCont == null)
                                {
                                    myGP = myRefFundament.transform.Find("BauplatteFundament").GetComponent<Bauplatte>();
                                }
                                else
                                {
                                    myGP = myCont.transform.Find("BauplatteFundament").GetComponent<Bauplatte>();
                                }


                            }
                        }
                        // The loop returns on the first child whose name contains "Decke", so the
                        // code after it runs only for a storey with no ceiling object yet.
                        for (int i = 0; i < myEtage.transform.childCount; i++)
                        {
                            GameObject myChild = myEtage.transform.GetChild(i).gameObject;
                            // Any child whose name contains "Decke" is taken as the existing
                            // ceiling, and the plate copies the reference plate's size and grid.
                            if (myChild.name.Contains("Decke"))
                            {
                                this.transform.localScale = myGP.transform.localScale;
                                // The height is the cube's top plus half the reference plate's
                                // mRaster, not its thickness; x and z come from the reference
                                // plate.
                                this.transform.position = new Vector3(myGP.transform.position.x, (myWuerfel.transform.position.y + myWuerfel.myWuerfelInfo.fRaster / 2 + (float)myGP.mRaster / 2), myGP.transform.position.z);
                                mRaster = myGP.mRaster;
                                thickness = myGP.thickness;
                                isBasis = true;
                                isAngelaufen = true;
                                freezeRigid();
                                // An empty ceiling object serves as the container itself. A
                                // ceiling holding just one plate has that plate wrapped by
                                // getContainer, which also moves this plate in and sets
                                // myContainer. Otherwise the ceiling's first child is taken as the
                                // container.
                                if (myChild.transform.childCount == 0)
                                {
                                    myContainer = myChild;

                                }
                                else if (myChild.transform.childCount == 1 && myChild.transform.GetChild(0).tag == "Bauplatte")
                                {
                                    getContainer(myChild.transform.GetChild(0).gameObject);//aus der Bauplatte in einen Container erheben und zurückgeben

                                }
                                else
                                {
                                    myContainer = myChild.transform.GetChild(0).gameObject;

                                }
                                // Reparenting keeps the world position by saving and restoring it;
                                // isBasis, set true above, is cleared once the plate sits in the
                                // ceiling.
                                Vector3 myPosVor = this.gameObject.transform.position;
                                this.gameObject.transform.SetParent(myContainer.transform);

                                this.gameObject.transform.position = myPosVor;
                                isBasis = false;
                                // An empty ceiling has no plates to link to yet.
                                if (myChild.transform.childCount == 0)
                                {
                                    return; //Aufruf aus instantiieren heraus

                                }
                                GameObject myFirst = null;

                                // The last child with isFirst set is taken as the container's
                                // first plate; if none is found, the plate is left without link
                                // bits.
                                for (int i1 = 0; i1 < myContainer.transform.childCount; i1++)
                                {
                                    if ((myContainer.transform.GetChild(i1).gameObject.GetComponent<Bauplatte>() != null) && (myContainer.transform.GetChild(i1).gameObject.GetComponent<Bauplatte>().isFirst))
                                    {
                                        myFirst = myContainer.transform.GetChild(i1).gameObject;
                                    }

                                }
                                if (myFirst == null)
                                {
                                    return; //Aufruf aus instantiieren heraus
                                }
                                // Link bits are set only after the plate is marked as in a
                                // container.
                                isInContainer = true;

                                setLinkBits();
                                return;

                            }

                        }
                        if (!bDeckeVorhanden)
                        {
                            // Creates a ceiling object named "Decke" plus the storey number from
                            // the template at the storey's origin, then moves the plate into it
                            // while keeping its world position.
                            GameObject myDecke = GameObject.Instantiate<GameObject>(myVorlagen.transform.Find("Hausteile/EmptyDecke").gameObject);
                            Etage myEt = myEtage.GetComponent<Etage>();
                            myDecke.name = "Decke" + myEt.EtagenNummer.ToString();
                            GameObject myE = myEtage;
                            myDecke.transform.SetParent(myE.transform);
                            myDecke.transform.localPosition = Vector3.zero;
                            myDecke.SetActive(true);

                            Vector3 myPosVor = this.gameObject.transform.position;
                            this.gameObject.transform.SetParent(myDecke.transform);

                            this.gameObject.transform.position = myPosVor;

                        }


                        this.transform.localScale = myGP.transform.localScale;
                        this.transform.position = new Vector3(myGP.transform.position.x, myWuerfel.transform.position.y + myWuerfel.myWuerfelInfo.fRaster / 2 + (float)myGP.mRaster / 2, myGP.transform.position.z);


                        mRaster = myGP.mRaster;
                        thickness = myGP.thickness;
                        isAngelaufen = true;
                        // The plate's fourth ancestor must have a child "Decken" with an LLink.
                        // The link receives the plate's path from "InstObjekte", e.g.
                        // "InstObjekte/A/B/C/P" for a plate P under objects A, B and C. The plate
                        // must sit below an object named "InstObjekte", since the walk upward
                        // stops only there.
                        LLink myDecken = this.gameObject.transform.parent.parent.parent.parent.Find("Decken").GetComponent<LLink>();
                        GameObject myObj = this.gameObject;
                        string myPfad = "";
                        while (myObj.name != "InstObjekte")
                        {
                            myPfad = "/" + myObj.name + myPfad;
                            myObj = myObj.transform.parent.gameObject;
                        }
                        myDecken.makeLink("InstObjekte" + myPfad, lTyp.isDecke);

                        bDockVert = true;
                        return;

                    }
                }
                else
                {
                    // Any other hit object ends with a message and no move.
                    myInactiveScript.MessageBox("Kein geeignetes Andockobjekt gefunden.");
                    return;
                }




            }
            else
            {
                // Upward mode uses the first element of the sweep result tagged "Schiene", which
                // need not be the nearest, and places the plate as in the rail case above.
                hitInfo = myRigid.SweepTestAll(Vector3.up, 1000f);
                foreach (RaycastHit hitInfoS in hitInfo)
                {
                    if (hitInfoS.collider.gameObject.tag == "Schiene")
                    {
                        float yNew = this.gameObject.transform.position.y;
                        this.gameObject.transform.position -= (yNew - hitInfoS.collider.transform.position.y + thickness / 2) * Vector3.up;
                        positionNachfahren((this.gameObject.transform.position.y - yNew - thickness / 2) * Vector3.up);
                        bDockVert = true;
                        return;
                    }
                }
            }

        }
        /// <summary>
        /// Switches the menu on or off by setting bToggleFortsetzen to the opposite of mOn and
        /// calling the parameterless fortsetzen. It returns false without doing so when
        /// bAufrufStillstandsscript is set, or when opening is blocked by bDoppelaufrufsperre,
        /// which also shows a message.
        /// </summary>
        public bool fortsetzen(bool mOn)
        {
            if (mOn && bDoppelaufrufsperre)
            {
                myInactiveScript.MessageBox("Menü kann nicht doppelt aufgebaut werden");
                return false;
            }
            if (bAufrufStillstandsscript)
            {
                return false;
            }
            if (mOn)
            {
                // Turning on records the call in bAufrufObjektbedienung; turning off leaves that
                // flag unchanged.
                bAufrufObjektbedienung = true;
            }
            bToggleFortsetzen = (!mOn);
            fortsetzen();
            return true;
        }

    }



}
