/*
 * Decides which placement buttons of a plate's menu can be clicked, and reports whether another
 * plate sits against each edge. KnopffreigabeAktualisieren shrinks and nudges the physics body in
 * myRigid, then sweeps it forward, backward, right, left and down. It sets each move and grow
 * button from the hits and a size limit, undoes every change, and releases the body through
 * myRigidDel. Each getSperrbit method passes one compass direction to SperrbitBauplatteErmitteln,
 * which sweeps a reusable cube strip outward from that edge.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RasterObjekte
{
    public partial class Bauplatte : MonoBehaviour
    {
        /// <summary>
        /// fDiv and myMultFaktorAct turn the grid step into the sweep distance: a step of 1 with
        /// fDiv 2 and factor 1 gives 0.5.
        /// </summary>
        private void KnopffreigabeAktualisieren(float fDiv, Transform myTransU)
        {
            // With no menu there are no buttons to update, so nothing else runs.
            if (myMenueBauplatte == null) return;
            if (myRigid == null) myRigidGet();

            // The body shrinks by 0.1 on each axis here, and the matching additions at the end
            // restore it, so both blocks must stay paired.
            myRigid.transform.localScale -= 0.1f * Vector3.right;
            myRigid.transform.localScale -= 0.1f * Vector3.forward;
            myRigid.transform.localScale -= 0.1f * Vector3.up;
            // Each horizontal sweep starts 0.1 behind its direction. The body shifts back 0.1,
            // sweeps, shifts 0.2 the other way, sweeps the opposite way, then shifts back 0.1, so
            // the net move on each axis is zero.
            myRigid.transform.position -= 0.1f * Vector3.forward;
            RaycastHit myHit;

            // A hit within the step distance disables both front buttons. Without a hit, the grow
            // button is enabled again.
            if (myRigid.SweepTest(Vector3.forward, out myHit, GetRasterBauplatte() / fDiv * myMultFaktorAct))
            {
                myButtonVorneVerschieben.interactable = false;
                myButtonVornePlus.interactable = false;
            }
            else
            {
                // && binds tighter than ||, so moving is allowed outside a house, or inside one
                // only when myTransU exists and its parent is named "Innenausbau". Otherwise the
                // move button keeps its previous state.
                if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                {
                    if(myButtonVorneVerschieben != null)
                        myButtonVorneVerschieben.interactable = true;

                }
                myButtonVornePlus.interactable = true;
            }

            myRigid.transform.position += 0.1f * Vector3.forward;
            myRigid.transform.position += 0.1f * Vector3.forward;
            if (myRigid.SweepTest(-Vector3.forward, out myHit, GetRasterBauplatte() / fDiv * myMultFaktorAct))
            {


                myButtonHintenVerschieben.interactable = false;
                myButtonHintenPlus.interactable = false;


            }
            else
            {
                if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                {
                    myButtonHintenVerschieben.interactable = true;

                }
                myButtonHintenPlus.interactable = true;
            }
            

            myRigid.transform.position -= 0.1f* Vector3.forward;


            myRigid.transform.position -= 0.1f * Vector3.right;

            if (myRigid.SweepTest(Vector3.right, out myHit, GetRasterBauplatte() / fDiv * myMultFaktorAct))
            {
                myButtonRechtsVerschieben.interactable = false;
                myButtonRechtsPlus.interactable = false;

            }
            else
            {
                if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                {
                    myButtonRechtsVerschieben.interactable = true;
                }

                myButtonRechtsPlus.interactable = true;
            }

            myRigid.transform.position += 0.1f * Vector3.right;
            myRigid.transform.position += 0.1f * Vector3.right;
            if (myRigid.SweepTest(-Vector3.right, out myHit, GetRasterBauplatte() / fDiv * myMultFaktorAct))
            {
                myButtonLinksVerschieben.interactable = false;
                myButtonLinksPlus.interactable = false;


            }
            else
            {
                if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                {
                    myButtonLinksVerschieben.interactable = true;


                }
                myButtonLinksPlus.interactable = true;

            }
            myRigid.transform.position -= 0.1f * Vector3.right;

            // bIstObenFrei stays true, so the later check on it reduces to the house condition.
            bool bIstObenFrei = true;

            // The up-move and grow buttons are enabled first under the house rule. The downward
            // sweep below may still disable the grow button.
            if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
            {
                myButtonHochVerschieben.interactable = true;
            }


            if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
            {
                myButtonPlus.interactable = true;
            }

            // Lifting by a quarter of thickness and then sweeping 0.1 down tests for anything just
            // beneath the plate.
            myRigid.transform.position += thickness / 4 * Vector3.up;
            if (myRigid.SweepTest(-Vector3.up, out myHit, 0.1f))
            {
                
                
                myButtonRunterVerschieben.interactable = false;
                myButtonPlus.interactable = false;

            }
            else
            {
                if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                {
                    myButtonRunterVerschieben.interactable = true;
                }
                if (bIstObenFrei)
                {
                    if (!isInHaus || myTransU != null && myTransU.parent.name == "Innenausbau")
                    {
                        myButtonPlus.interactable = true;
                    }

                }

            }

            // This is an exact float comparison. Because of the else-if, when the width is at
            // maximum the depth limit is not checked in this call.
            if (transform.localScale.x == myGroesseMax)
            {

                myButtonLinksPlus.interactable = false;
                myButtonRechtsPlus.interactable = false;
            }
            else if (transform.localScale.z == myGroesseMax)
            {
                myButtonVornePlus.interactable = false;
                myButtonHintenPlus.interactable = false;
            }
            // Restores scale and height before handing the body to myRigidDel; skipping this would
            // leave it smaller and raised.
            myRigid.transform.localScale += 0.1f * Vector3.up;
            myRigid.transform.localScale += 0.1f * Vector3.forward;
            myRigid.transform.localScale += 0.1f * Vector3.right;
            myRigid.transform.position -= thickness / 4*Vector3.up;
            myRigidDel();
        }



        /// <summary>
        /// Each getter answers for one edge: true when another plate lies against it.
        /// </summary>
        public bool getSperrbitNorden()
        {
            return SperrbitBauplatteErmitteln(Bauplatte.richtung.norden);
        }
        public bool getSperrbitSueden()
        {
            return SperrbitBauplatteErmitteln(Bauplatte.richtung.sueden);
        }
        public bool getSperrbitOsten()
        {
            return SperrbitBauplatteErmitteln(Bauplatte.richtung.osten);
        }

        public bool getSperrbitWesten()
        {
            return SperrbitBauplatteErmitteln(Bauplatte.richtung.westen);
        }

        private bool SperrbitBauplatteErmitteln(Bauplatte.richtung myRichtung)
        {
            // With bDebugSp set, every direction reports free.
            if (bDebugSp)
            {
                return false;
            }

            // myCube is kept in a field and reused. After Destroy, Unity's overloaded null check
            // treats it as null, so the next call creates a fresh cube.
            if(myCube == null)   myCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            Rigidbody myRigidU = myCube.GetComponent<Rigidbody>();
            if(myRigidU == null) myRigidU = myCube.AddComponent<Rigidbody>();
            Vector3 myRichtungVector = Vector3.zero;
            if (bDebugE)myCube.AddComponent<Renderer>();
            myCube.transform.position = transform.position;
            switch (myRichtung) {
                case richtung.norden:
                    myRichtungVector = Vector3.forward;
                    
                    // The strip is 1 deep and 0.05 lower than the plate. For a plate depth of 4
                    // the offset is 4/2-0.6 = 1.4, so the strip spans 0.9 to 1.9 from the centre,
                    // ending 0.1 inside the edge at 2. The 0.2 sweep then reaches 0.1 beyond that
                    // edge.
                    myCube.transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y-(0.05f), 1);
                    myCube.transform.position += myRichtungVector * (transform.localScale.z / 2 - 0.6f);
                    break;
                case richtung.sueden:
                    myRichtungVector = -Vector3.forward;
                    myCube.transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y - (0.05f), 1);
                    myCube.transform.position += myRichtungVector * (transform.localScale.z / 2 - 0.6f);
                    break;
                case richtung.osten:
                    myRichtungVector = Vector3.right;
                    // East and west mirror this on the x axis, with a strip 1 wide spanning the
                    // plate's depth.
                    myCube.transform.localScale = new Vector3(1, transform.localScale.y - (0.05f), transform.localScale.z);
                    myCube.transform.position += myRichtungVector * (transform.localScale.x / 2 - 0.6f);
                    break;
                case richtung.westen:
                    myRichtungVector = -Vector3.right;
                    myCube.transform.localScale = new Vector3(1, transform.localScale.y - (0.05f), transform.localScale.z);
                    myCube.transform.position += myRichtungVector * (transform.localScale.x / 2 - 0.6f);
                    break;
                // Any other enum value counts as blocked.
                default:
                    return true;
            }
            
            bool bIstBelegt = false;

            // SweepTestAll returns every collider along the 0.2 path, not just the first one.
            RaycastHit[] hits = myRigidU.SweepTestAll(myRichtungVector, 0.2f);
            // 128 or more hits is treated as free.
            if (hits.Length >= 128) return false;
            if (hits.Length != 0) {
                for (int k = 0; k < hits.Length; k++) {
                    // Only the tag "Bauplatte" counts; other obstacles leave the edge free.
                    if (hits[k].collider.gameObject.tag == "Bauplatte") {
                        
                     bIstBelegt= true;
                        break;
                    }
                }
            }

            // With bDebugE set, the probe cube stays in the scene.
            if (!bDebugE)  Destroy(myCube);

            return bIstBelegt;
        }




    }
}
