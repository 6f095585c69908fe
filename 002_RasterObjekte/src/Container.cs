/*
 * Turns a building container and its parts into physics bodies when it is hit or starts to move.
 * OnExplosion removes the Rigidbody on the container or on its Etage (the grandparent) and gives
 * each plate and stair piece its own body. OnCollisionFlieger instead gives bodies to the
 * containers under the hit object's parent. Every added body raises the shared Flusssteuerung
 * counter, and the entry points stop once it passes counterNewRigidMax (OnCollisionFlieger only
 * when fOn is true). BewegungUeberwachen watches a container and, once it moves fast, tells
 * whatever rests on it that its floor is falling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Container : MonoBehaviour
{
    /// <summary>
    /// True when this container itself carries a Rigidbody that must be removed before its parts
    /// get their own; AddRigids and BewegungUeberwachen set it when they add one.
    /// </summary>
    public bool bHasRigid = false;
    /// <summary>
    /// Basis containers are ignored by explosions, collisions and movement watching.
    /// </summary>
    public bool isBasis = false;
    /// <summary>
    /// Set once the container has been split into separate bodies; after that, explosions and
    /// movement watching return at once.
    /// </summary>
    public bool bHasRigids = false;



    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private Flusssteuerung myFlusssteuerung;
    /// <summary>
    /// Edge distances from the reference plate, filled by getSizeContainer; east and west run along
    /// world X, north and south along world Z.
    /// </summary>
    private float fGNord;
    private float fGSued;
    private float fGOst;
    private float fGWest;

    /// <summary>
    /// Seconds of watching left in BewegungUeberwachen, starting at 120.
    /// </summary>
    private int iDurchlaufzaehler;

    /// <summary>
    /// True once the upward sweep has run and myHits holds what lies on this container.
    /// </summary>
    private bool bGefunden;
    private RaycastHit[] myHits;

    /// <summary>
    /// Centre last computed by getSizeContainer, with Y always 0.
    /// </summary>
    public Vector3 posMitte = Vector3.zero;

    public bool bBewegungWirdUeberwacht = false;

    /// <summary>
    /// Set once the watched container moves fast enough to count as falling.
    /// </summary>
    private bool bBodenFaellt;

        public void OnExplosion()
    {
        if (myFlusssteuerung == null)
        {
            GameObject myTemp = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myTemp.GetComponent<Flusssteuerung>();
        }
        if (bHasRigids)
        {
            return;
        }
        if (isBasis)
        {
            return;
        }
        // Only the first child with a Bauplatte decides: a plate inside a house or not fixed lets
        // the break-up go on, and any other plate cancels it. With no plate at all, the break-up
        // also goes on.
        for (int i_0 = 0; i_0 < transform.childCount; i_0++)
        {
            RasterObjekte.Bauplatte myPlatte = transform.GetChild(i_0).GetComponent<RasterObjekte.Bauplatte>();
            if (myPlatte != null)
            {
                if (myPlatte.isInHaus || myPlatte.isFest == false)
                {
                    break;
                }
                else
                {
                    return;
                }
            }
        }
        // Skips the break-up when too many new bodies already exist; ContainerZerlegen raises this
        // counter once per body it adds.
        if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
        {
            return;
        }
        // The existing body on the container, or else on its Etage, is removed before the parts
        // get their own, and bRigidSp is set on the Etage.
        if (bHasRigid)
        {
            Destroy(gameObject.GetComponent<Rigidbody>());
        }
        else
        {
            Etage myParentScript = transform.parent.parent.gameObject.GetComponent<Etage>();
            myParentScript.bRigidSp = true;
            if (myParentScript.bHasRigid)
            {
                Destroy(myParentScript.gameObject.GetComponent<Rigidbody>());
                myParentScript.bHasRigid = false;
            }
        }
        // Flags are updated before the split, so a later explosion returns at the bHasRigids
        // check.
        bHasRigid = false;
        bHasRigids = true;
        ContainerZerlegen();
    }
    /// <summary>
    /// Handles a collision with myGame: it removes this container's or its Etage's body and gives
    /// bodies to the containers under myGame's parent. fOn decides whether the new-body cap
    /// applies.
    /// </summary>
    public void OnCollisionFlieger(GameObject myGame , bool fOn)
    {
        if (isBasis )
        {
            return;
        }
        // Nothing happens while Inaktiv reports a collision lock; this reference is set only after
        // ContainerZerlegen has run on this instance.
        if (myInactiveScript != null)
        {
            if (myInactiveScript.getKollisionssperreWegenBearbeitung())
            {
                return;
            }
        }
        if (myFlusssteuerung == null)
        {
            GameObject myTemp = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myTemp.GetComponent<Flusssteuerung>();
        }
        if (fOn == true)
        {
            if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax)
            {
                return;
            }
        }
        if (bHasRigid)
        {
            Destroy(gameObject.GetComponent<Rigidbody>());
        }
        else
        {
            Etage myParentScript = transform.parent.parent.gameObject.GetComponent<Etage>();
            if (myParentScript != null)
            {
                myParentScript.bRigidSp = true;
                if (myParentScript.bHasRigid)
                {
                    Destroy(myParentScript.gameObject.GetComponent<Rigidbody>());
                    myParentScript.bHasRigid = false;
                }
            }
        }
        bHasRigid = false;
        bHasRigids = true;
        // The bodies go to the children of myGame's parent, not to this container's own children.
        AddRigids(myGame.transform.parent.gameObject);
    }

    /// <summary>
    /// Gives each direct plate child a free body (mass 100, drag 1) and breaks stairs into falling
    /// pieces; each added body increments counterNewRigid.
    /// </summary>
    private void ContainerZerlegen()
    {
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();

        for (int i_0 = 0; i_0 < transform.childCount; i_0++)
        {
            GameObject go = transform.GetChild(i_0).gameObject;
            RasterObjekte.Bauplatte myPl = null;
            myPl = go.GetComponent<RasterObjekte.Bauplatte>();
            if (myPl != null)
            {
                myPl.hasRigid = true;
                Rigidbody myRigi = go.AddComponent<Rigidbody>();
                myRigi.constraints = RigidbodyConstraints.None;
                myRigi.useGravity = true;
                myRigi.mass = 100f;
                myRigi.drag = 1f;
                myFlusssteuerung.counterNewRigid += 1;
            }
            else if (go.name == "Treppen")
            {
                // Each stair's Treppenteile holds step rows named Stufen or other parts. For the
                // other parts, the first child of Drehobjekt becomes a body of mass 20.
                for (int i_2 = 0; i_2 < go.transform.childCount; i_2++)
                {
                    GameObject myGO = go.transform.GetChild(i_2).Find("Treppenteile").gameObject;
                    for (int i_3 = 0; i_3 < myGO.transform.childCount; i_3++)
                    {
                        GameObject myTreppe = myGO.transform.GetChild(i_3).gameObject;
                        if (myTreppe.name == "Stufen")
                        {
                            GameObject mySt = null;
                            for (int i_4 = 0; i_4 < myTreppe.transform.childCount; i_4++)
                            {
                                // The first step always starts a chunk with its own body. Each
                                // later step starts a new chunk when Random.value exceeds 0.8,
                                // about one time in five; otherwise it is attached under the
                                // current chunk.
                                if (Random.value > 0.8 || mySt == null)
                                {
                                    mySt = myTreppe.transform.GetChild(i_4).gameObject;
                                    Rigidbody myRigi = mySt.AddComponent<Rigidbody>();
                                    myRigi.constraints = RigidbodyConstraints.None;
                                    myRigi.useGravity = true;
                                    myFlusssteuerung.counterNewRigid += 1;
                                }
                                else
                                {
                                    myTreppe.transform.GetChild(i_4).SetParent(mySt.transform);
                                    // SetParent removes the step from myTreppe, which shifts the
                                    // next step into this index, so the index steps back; for
                                    // example, with steps A, B, C, attaching B to A leaves A, C,
                                    // and C is read at index 1.
                                    i_4 = i_4 - 1;
                                }
                            }

                        }
                        else
                        {
                            GameObject myDreh = myTreppe.transform.Find("Drehobjekt").GetChild(0).gameObject;
                            Rigidbody myRigi = myDreh.AddComponent<Rigidbody>();
                            myRigi.constraints = RigidbodyConstraints.None;
                            myRigi.useGravity = true;
                            myRigi.mass = 20f;
                            myFlusssteuerung.counterNewRigid += 1;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates each child of start. A child with a Container but no Rigidbody is marked bHasRigid
    /// and gets a body of mass 100 and drag 0.5; other children are only activated.
    /// </summary>
    private void AddRigids(GameObject start)
    {
        for (int i_0 = 0; i_0 < start.transform.childCount; i_0++)
        {
            GameObject go = start.transform.GetChild(i_0).gameObject;
            if (!go.activeSelf)
            {
                go.SetActive(true);
            }
            if (go.GetComponent<Rigidbody>() == null)
            {
                Container myContainer = go.GetComponent<Container>();
                if (myContainer != null)
                {
                    myContainer.bHasRigid = true;
                    Rigidbody myRigi = go.AddComponent<Rigidbody>();
                    myRigi.constraints = RigidbodyConstraints.None;
                    myRigi.useGravity = true;
                    myRigi.mass = 100f;
                    myRigi.drag = 0.5f;
                    myFlusssteuerung.counterNewRigid += 1;
                }
            }
        }
    }

    /// <summary>
    /// Returns the X/Z footprint of the active plate children and writes its centre (Y = 0) to
    /// myPos and posMitte. The first active plate's world X/Z is the reference, and each plate's
    /// local scale is taken as its size. For example, plates of scale x 2 at x 0 and x 4 give east
    /// 5, west 1, width 6 and centre x 2.
    /// </summary>
    public Vector2 getSizeContainer(ref Vector3 myPos)
    {
        Vector2 v2Container = new Vector2();
        fGNord = 0f;
        fGSued = 0f;
        fGOst = 0f;
        fGWest = 0f;
        Vector2 v2VorhandenerBereich = Vector2.zero;
        // Inactive children and children without a Bauplatte are skipped; if none remain, the size
        // is zero and myPos is the origin.
        for (int loop_i = 0; loop_i < gameObject.transform.childCount; loop_i++)
        {
            Transform child = gameObject.transform.GetChild(loop_i);
            if (child.gameObject.activeInHierarchy && child.gameObject.GetComponent<RasterObjekte.Bauplatte>() != null)
            {
                if (v2VorhandenerBereich == Vector2.zero)
                {
                    v2VorhandenerBereich = new Vector2(child.position.x, child.position.z);
                }
                Vector2 v2Verschiebung = new Vector2(child.position.x, child.position.z) - v2VorhandenerBereich;
                if ((child.localScale.x / 2f + v2Verschiebung.x) > fGOst && (child.localScale.x / 2f + v2Verschiebung.x) > 0f)
                {
                    fGOst = child.localScale.x / 2f + v2Verschiebung.x;
                }
                if ((child.localScale.x / 2f - v2Verschiebung.x) > fGWest && (child.localScale.x / 2f - v2Verschiebung.x) > 0f)
                {
                    fGWest = child.localScale.x / 2f - v2Verschiebung.x;
                }
                if ((child.localScale.z / 2f + v2Verschiebung.y) > fGNord && (child.localScale.z / 2f + v2Verschiebung.y) > 0f)
                {
                    fGNord = child.localScale.z / 2f + v2Verschiebung.y;
                }
                if ((child.localScale.z / 2f - v2Verschiebung.y) > fGSued && (child.localScale.z / 2f - v2Verschiebung.y) > 0f)
                {
                    fGSued = child.localScale.z / 2f - v2Verschiebung.y;
                }
            }
        }
        v2Container.x = fGOst + fGWest;
        v2Container.y = fGNord + fGSued;
        myPos = new Vector3(v2VorhandenerBereich.x + (fGOst - fGWest)/2f,0f, v2VorhandenerBereich.y + (fGNord - fGSued)/2f);
        posMitte = myPos;
        return v2Container;
    }


    /// <summary>
    /// Gives the container a body, then checks once per second for up to 120 seconds. On the first
    /// fast reading it sweeps upward, calls BodenFaellt on what lies above, and then removes the
    /// body.
    /// </summary>
    public IEnumerator BewegungUeberwachen()
    {
        if (isBasis || bHasRigids)
        {
            yield break;
        }
        iDurchlaufzaehler = 120;
        if (bBewegungWirdUeberwacht)
        {
            yield return 0;
        }
        if (myFlusssteuerung == null)
        {
            GameObject myTemp = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = myTemp.GetComponent<Flusssteuerung>();
        }
        // A container without a body gets one here, and bHasRigid is set so that a later break-up
        // removes it.
        Rigidbody myRigid = transform.GetComponent<Rigidbody>();
        if (myRigid == null)
        {
            bHasRigid = true;
            myRigid = this.gameObject.AddComponent<Rigidbody>();
            myRigid.useGravity = true;
            myRigid.mass = 100f;
            myRigid.drag = 0.5f;
            myRigid.constraints = RigidbodyConstraints.None;
            myFlusssteuerung.myCounter++;
        }
        yield return new WaitForSeconds(1f);
        Rigidbody myRigidSweep = transform.GetComponent<Rigidbody>();
        while (iDurchlaufzaehler > 0)
        {
            yield return new WaitForSeconds(1f);
            if (myRigid == null) continue;
            iDurchlaufzaehler--;
            if (bGefunden == false)
            {
                // The container counts as at rest while both squared linear and angular speed stay
                // below 10 (about 3.16 per second); a velocity of (2,2,2) gives 12 and triggers
                // the sweep.
                if ((myRigid.velocity.sqrMagnitude < 10) && (myRigid.angularVelocity.sqrMagnitude < 10))
                    continue;
                bBodenFaellt = true;
                float thickness = transform.GetComponentInChildren<RasterObjekte.Bauplatte>().thickness;
                // The body is lowered by the plate thickness so that the upward sweep of thickness
                // + 1.5 reaches from below the plate to 1.5 above its original place; the position
                // is restored right after.
                myRigidSweep.transform.position = myRigidSweep.transform.position - thickness * Vector3.up;
                myHits = myRigidSweep.SweepTestAll(Vector3.up, (thickness + 1.5f));
                myRigidSweep.transform.position = myRigidSweep.transform.position + thickness * Vector3.up;
                // With nothing above, there is nothing to notify, so watching stops.
                if (myHits.Length == 0)
                    break;
                bGefunden = true;
            }
            // While the new-body cap is exceeded, the stored hits are kept and retried each second
            // until the cap allows it or the time runs out.
            if (myFlusssteuerung.counterNewRigid > myFlusssteuerung.counterNewRigidMax) continue;
            for (int loop_i = 0; loop_i < myHits.Length; loop_i++)
            {
                // The collider named Stillstandskamera is skipped. For every other hit, the first
                // matching component type, in this order, receives BodenFaellt, and only a
                // Bauplatte is passed this container.
                if (myHits[loop_i].collider.name != "Stillstandskamera")
                {
                    RasterObjekte.Bauplatte myTemp = myHits[loop_i].collider.GetComponent<RasterObjekte.Bauplatte>();
                    if (myTemp != null)
                    {
                        myTemp.BodenFaellt(this.gameObject);
                    }
                    else
                    {
                        RasterObjekte.Wuerfel2 myTemp2 = myHits[loop_i].collider.GetComponent<RasterObjekte.Wuerfel2>();
                        if (myTemp2 != null)
                        {
                            myTemp2.BodenFaellt();
                        }
                        else
                        {
                            Wand myTemp3 = myHits[loop_i].collider.GetComponent<Wand>();
                            if (myTemp3 != null)
                            {
                                myTemp3.BodenFaellt();
                            }
                            else
                            {
                                Lampe myTemp4 = myHits[loop_i].collider.GetComponent<Lampe>();
                                if (myTemp4 != null)
                                {
                                    myTemp4.BodenFaellt();
                                }
                                else
                                {
                                    Kugelgenerator myTemp5 = myHits[loop_i].collider.GetComponent<Kugelgenerator>();
                                    if (myTemp5 != null)
                                    {
                                        myTemp5.BodenFaellt();
                                    }
                                    else
                                    {
                                        Pflanze myTemp6 = myHits[loop_i].collider.GetComponent<Pflanze>();
                                        if (myTemp6 != null)
                                        {
                                            myTemp6.BodenFaellt();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            iDurchlaufzaehler = 0;
            break;
        }
        // The body is removed however the loop ended, even one that existed before the coroutine
        // started.
        Destroy(myRigidSweep);
        bBewegungWirdUeberwacht = false;
    }

    public void BodenFaellt()
    {
    }
}
