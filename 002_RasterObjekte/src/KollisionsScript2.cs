/*
 * Logs a debug message when a collision or trigger starts on this object.
 */
using UnityEngine;

public class KollisionsScript2 : MonoBehaviour {

    void OnCollisionEnter(Collision collision) {
        Debug.Log("Kollision Wand erkannt");
    }

    void OnTriggerEnter() {
        Debug.Log("Trigger Wand erkannt");
    }
}
