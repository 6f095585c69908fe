/*
 * Reports every trigger entry and every collision on its GameObject as a message box. It uses the
 * Inaktiv component, which Start fetches from "InaktivierbareObjekte" and which must exist before
 * the first contact.
 */
using UnityEngine;

public class TestKollision : MonoBehaviour {

    GameObject myInactive;
    Inaktiv myInactiveScript;

	// Use this for initialization
	void Start () {
        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
    }

    private void OnTriggerEnter(Collider myCollider)
    {
        myInactiveScript.MessageBox("Trigger: " + this.gameObject.name + " durch " + myCollider.name);
    }

    private void OnCollisionEnter(Collision myCollision)
    {
        myInactiveScript.MessageBox("Kollision: " + this.gameObject.name + " mit " + myCollision.gameObject.name);
	}
}
