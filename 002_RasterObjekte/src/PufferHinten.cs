/*
 * Rear buffer handler that forwards its collisions to the Wagen component two levels up the
 * hierarchy, calling KollisionHinten, and reports a broken joint through PufferAbgehaengt(false).
 */
using UnityEngine;

public class PufferHinten : MonoBehaviour
{
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private Wagen myWagen;

    // Use this for initialization
    void Start ()
    {
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = (Inaktiv)myInactive.GetComponent("Inaktiv");
        myWagen = (Wagen)gameObject.transform.parent.parent.gameObject.GetComponent("Wagen");
    }

    void OnCollisionEnter(Collision myCollision)
    {
        myWagen.KollisionHinten(myCollision);
    }

    void OnJointBreak(float breakForce)
    {
        myWagen.PufferAbgehaengt(false);
    }
}
