/*
 * Runs a countdown bomb. Start clamps delay and bombForce, shows the delay in the first child's
 * TextMesh and starts the coroutine. The coroutine sets bExplosionRunning in Flusssteuerung and
 * counts down one second per step. It then spawns a copy of the Bombe template at myPosition and
 * shrinks an overlap sphere until the hit count fits the budget Flusssteuerung reports, freeing or
 * breaking building parts inside it. A second shrinking sphere picks rigidbodies that receive a
 * force scaled by the bombForce level, and then this object destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using RasterObjekte;
using UnityStandardAssets.Effects;
using UnityEngine;
using System;

public class BombenscriptVerzoegert : MonoBehaviour
{
    GameObject myBombV;
    GameObject myBomb;
    /// <summary>
    /// Centre of the spawned explosion and both overlap spheres; the transform's own position is
    /// passed only to Wand.OnExplosion.
    /// </summary>
    public Vector3 myPosition;

    GameObject counter;
    TextMesh myText;

    /// <summary>
    /// Countdown length in seconds. With 5, the text reads 5 at start and again after one second,
    /// then reaches 0 after six seconds in total.
    /// </summary>
    public int delay = 5;

    BombForce myBombForce;
    BombForce[] myBombForceArray;

    /// <summary>
    /// Level 1 to 10 that selects an entry of myBombForceArray through bombForce - 1; Start clamps
    /// values outside that range.
    /// </summary>
    public int bombForce = 1;

    Flusssteuerung myFlusssteuerung;

    BombenscriptVerzoegert(GameObject myBomb4, int pBombForce){
        myBombV = myBomb4;
        bombForce = pBombForce;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Zero falls back to 5 seconds; a negative delay is kept and makes the countdown loop run
        // no steps, so the explosion follows at once.
        if(delay == 0){
            delay = 5;
        }

        GameObject vorlagen = GameObject.Find("Vorlagen");

        // Only direct children of Vorlagen are scanned; if several share a name the last one wins,
        // and without a child named Bombe myBomb stays null.
        for(int i = 0; i < vorlagen.transform.childCount; i++){
            GameObject go = vorlagen.transform.GetChild(i).gameObject;

            if (go.name == "Bombe"){
                myBomb = go;
            }
            if(go.name == "BombeVerzoegert"){
                myBombV = go;
            }
        }

        // The first child must carry the TextMesh that shows the remaining seconds.
        counter = transform.GetChild(0).gameObject;
        myText = counter.GetComponent<TextMesh>();

        myText.text = string.Format("{0}", delay);

        // Ten levels whose rigidbody force grows tenfold per step, from 0.0001 at level 1 to
        // 100000 at level 10; the other two values are the same for every level.
        myBombForceArray = new BombForce[] {
            new BombForce(0.0001f, 10f, 10f),
            new BombForce(0.001f, 10f, 10f),
            new BombForce(0.01f, 10f, 10f),
            new BombForce(0.1f, 10f, 10f),
            new BombForce(1f, 10f, 10f),
            new BombForce(10f, 10f, 10f),
            new BombForce(100f, 10f, 10f),
            new BombForce(1000f, 10f, 10f),
            new BombForce(10000f, 10f, 10f),
            new BombForce(100000f, 10f, 10f)
        };

        // For example, 0 becomes 1 and 15 becomes 10, which keeps bombForce - 1 a valid index into
        // the ten entries.
        if (bombForce < 1 ) {
            bombForce = 1;
        }

        if (bombForce > 10) {
            bombForce = 10;
        }

        StartCoroutine("verzoegerterStart");
    }

    IEnumerator verzoegerterStart() {
        // Flusssteuerung is looked up lazily on InaktivierbareObjekte; its counters set the
        // collider budgets of both sphere passes below.
        if(myFlusssteuerung == null) {
            GameObject inaktiv;
            inaktiv = GameObject.Find("InaktivierbareObjekte");
            myFlusssteuerung = inaktiv.GetComponent<Flusssteuerung>();
        }
        myFlusssteuerung.bExplosionRunning = true;

        for(int i = delay; i >= 0; i--){

            yield return new WaitForSeconds(1);

            myText.text = string.Format("{0}", i);
        }
        
        // The templates are searched again, so the instance below is copied from whatever object
        // is named Bombe at explosion time.
        GameObject vorlagen = GameObject.Find("Vorlagen");

        for(int i = 0; i < vorlagen.transform.childCount; i++){
            GameObject go = vorlagen.transform.GetChild(i).gameObject;

            if (go.name == "Bombe"){
                myBomb = go;
            }
            if(go.name == "BombeVerzoegert"){
                myBombV = go;
            }
        }

        // The copy is placed at myPosition, and its first child's explosion force and particle
        // multiplier are set to 10 before it is activated.
        GameObject newBomb = Instantiate(myBomb);
        newBomb.transform.position = myPosition;

        ExplosionPhysicsForce aForce;
        ParticleSystemMultiplier aMult;

        aForce = newBomb.transform.GetChild(0).gameObject.GetComponent<ExplosionPhysicsForce>();
        aForce.explosionForce = 10f;

        aMult = newBomb.transform.GetChild(0).gameObject.GetComponent<ParticleSystemMultiplier>();
        aMult.multiplier = 10f;

        newBomb.SetActive(true);

        // First pass: the radius starts at 100 and shrinks by 0.9 per pass for at most 40 passes,
        // down to about 1.6, so the number of parts to break stays within budget.
        float sphereRadius = 100;

        Collider[] colliders = null;
        long sphereWallCount = 0;
        bool combined = false;
        bool altered = false;
        for(int i = 0; i < 40; i++){
            colliders = Physics.OverlapSphere(myPosition, sphereRadius);
            // Set only after a growth step below: the sphere has just been queried once more at
            // the larger radius, and that result is kept.
            if (altered) {
                break;
            }
            int sphereCount = 0;
            // Once a pass has found LOD1Wand pieces, exactly one piece in the new sphere ends the
            // search. None makes the radius grow by 1.11 for one last query. Two or more fall
            // through to the budget check.
            if (combined && !altered) {
                for (int j = 0; j < colliders.Length; j++) {
                    if (colliders[j].name == "LOD1Wand") {
                        sphereCount++;
                    }
                }
                if (sphereCount == 1) {
                    break;
                }
                else if (sphereCount == 0) {
                    sphereRadius *= 1.11f;
                    altered = true;
                    continue;
                }
            }
            for (int j = 0; j < colliders.Length; j++) {
                if (colliders[j].name == "LOD1Wand") {
                    // A LOD1Wand piece also counts its siblings under the same parent, so a
                    // combined wall weighs as much as the cubes it stands for.
                    sphereWallCount += colliders[j].transform.parent.childCount - 1;
                    combined = true;
                }
            }
            // Example: with a limit of 100, 60 colliders plus two LOD1Wand pieces whose parents
            // hold 21 children each give 60 + 40 = 100, which is not below the limit, so the
            // radius shrinks from 100 to 90.
            if (colliders.Length + sphereWallCount < myFlusssteuerung.counterNewRigidMax / 5 - myFlusssteuerung.myCounter) {
                break;
            }
            sphereWallCount = 0;
            sphereRadius *= 0.9f;
        }

        for (int i = 0; i < colliders.Length; i++){
            if(colliders[i].transform.parent != null) Debug.Log(colliders[i].transform.parent.name + ": Name: " + colliders[i].name + " in Explosion");
            else Debug.Log("Name: " + colliders[i].name + " in Explosion");
            if (!(colliders[i].name == "Stillstandskamera" || colliders[i].name == "Haftkamera")) {
                // A Container on the parent takes the whole explosion. Otherwise a Bauplatte that
                // is not a base, and is either in a house or not fixed, is freed: an existing
                // Rigidbody loses its constraints, or else a new one is added with mass 100 and
                // drag 1.
                if(colliders[i].tag == "Bauplatte"){
                    Container container;
                    container = colliders[i].transform.parent.gameObject.GetComponent<Container>();
                    if (container != null) {
                        container.OnExplosion();
                    }
                    else {
                        Bauplatte pBaup = null;
                        pBaup = colliders[i].transform.gameObject.GetComponent<Bauplatte>();
                        if (pBaup != null && !pBaup.isBasis && (pBaup.isInHaus || !pBaup.isFest)) {
                            if (pBaup.hasRigid) {
                                colliders[i].transform.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                            }
                            else {
                                // For a plate in a house, the grandparent Etage gets bRigidSp set
                                // and its own Rigidbody removed, if it has one, before the plate
                                // receives its own body.
                                if (pBaup.isInHaus) {
                                    Etage pETage;
                                    pETage = colliders[i].transform.parent.parent.gameObject.GetComponent<Etage>();
                                    pETage.bRigidSp = true;
                                    if (pETage.bHasRigid) {
                                        Destroy(pETage.gameObject.GetComponent<Rigidbody>());
                                        pETage.bHasRigid = false;
                                    }
                                }

                                pBaup.hasRigid = true;
                                Rigidbody bRigid = colliders[i].transform.gameObject.AddComponent<Rigidbody>();
                                bRigid.constraints = RigidbodyConstraints.None;
                                bRigid.useGravity = true;   
                                bRigid.mass = 100f;
                                bRigid.drag = 1f;
                            }
                        }
                    }
                }
                else if (colliders[i].tag == "wandwuerfel" || colliders[i].name == "LOD1Wand"){
                    Wand parentWall = null;
                    parentWall = colliders[i].transform.parent.parent.gameObject.GetComponent<Wand>();
                    if (parentWall != null) {
                        parentWall.OnExplosion(colliders[i].transform.gameObject, false, transform.position);
                    }
                    else {
                        colliders[i].GetComponent<Wuerfel2>().OnExplosion();
                    }
                    
                }
            }
            
        }

        // Second pass: the radius restarts at 100 and shrinks by 0.9 until fewer colliders than
        // counterNewRigidMax - myCounter remain; this pass has no one-fifth factor and no wall
        // counting.
        sphereRadius = 100;

        for(int i = 0; i < 40; i++){
            colliders = Physics.OverlapSphere(myPosition, sphereRadius);
            if(colliders.Length < myFlusssteuerung.counterNewRigidMax - myFlusssteuerung.myCounter){
                break;
            }
            sphereRadius *= 0.9f;
        }

        for(int i = 0; i < colliders.Length; i++){
            // Cameras and any object whose name starts with Bombe, including the spawned copy
            // named Bombe(Clone), get no force.
            if(!(colliders[i].name == "Stillstandskamera" || colliders[i].name == "Haftkamera" || colliders[i].name.StartsWith("Bombe"))){
                // Train parts push the nearest Rigidbody on or above them with the raw level
                // force, centred on that body's own position, with radius 10 and upward modifier
                // 2.
                if(colliders[i].tag == "Zugteil" || colliders[i].tag == "Zug"){
                    Rigidbody attachedRigidbody = colliders[i].transform.GetComponentInParent<Rigidbody>();
                    if (attachedRigidbody != null){
                        attachedRigidbody.AddExplosionForce(myBombForceArray[bombForce - 1].bombForceRigid, attachedRigidbody.transform.position, 10f, 2f);
                    }
                }
                else {
                    Rigidbody attachedRigidbody = colliders[i].GetComponent<Rigidbody>();
                    if (attachedRigidbody != null) {

                        // Other bodies scale the level force by mass times inertia tensor
                        // magnitude over 10. At level 5 (force 1), a body with mass 100 and tensor
                        // magnitude 2 gets 1 × 100 × 2 / 10 = 20.
                        float gewicht = myBombForceArray[bombForce - 1].bombForceRigid;
                        gewicht *= attachedRigidbody.mass * attachedRigidbody.inertiaTensor.magnitude / 10;

                        attachedRigidbody.AddExplosionForce(gewicht, attachedRigidbody.transform.position, 10f, 2f);
                    }
                }
            }
        }
        // After the force pass the spawned effect's multiplier drops to 1 and its explosion force
        // to 2; only this countdown object is destroyed here.
        aMult.multiplier = 1f;
        aForce.explosionForce = 2f;

        Destroy(gameObject);
    }
}

/// <summary>
/// One force level; only bombForceRigid is read when forces are applied.
/// </summary>
class BombForce {
    public float bombForceRigid;
    public float partSysMult;
    public float explosionForce;

    public BombForce(float p1, float p2, float p3) {
        bombForceRigid = p1;
        partSysMult = p2;
        explosionForce = p3;
    }
}
