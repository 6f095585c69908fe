/*
 * Keeps this object turned toward the object named Stillstandskamera, set once at start and again
 * every frame.
 */
using UnityEngine;

public class BombCounter : MonoBehaviour 
{
    GameObject stillstandskamera;
	void Start ()
	{
	    stillstandskamera = GameObject.Find("Stillstandskamera");
	    transform.LookAt(stillstandskamera.transform, Vector3.up);
	    // The half turn about Y points the local forward axis away from the camera.
	    transform.Rotate(0f, 180f, 0f);
	}
	
	void Update () 
	{
        transform.LookAt(stillstandskamera.transform, Vector3.up);
        transform.Rotate(0f, 180f, 0f);
    }
}
