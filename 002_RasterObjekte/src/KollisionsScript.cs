/*
 * Plays this object's AudioSource on each collision or trigger entry. Before playing, it sets the
 * volume from the fVolume field of a DalvoZo component on the object that Inaktiv.GetObject
 * returns for "Stillstandskamera". That component is looked up on the first contact and cached.
 */
using UnityEngine;

public class KollisionsScript : MonoBehaviour
{
    private AudioSource myAudio;

    /// <summary>
    /// Cached DalvoZo whose fVolume drives the volume; null until a lookup succeeds.
    /// </summary>
    private DalvoZo myScript;

    void Start()
    {
        myAudio = GetComponent<AudioSource>();
    }

    void OnCollisionEnter()
    {
        Debug.Log("Kollision Wand erkannt");
        if (myScript == null)
        {
            // If any step throws, the volume stays as it was and the lookup is tried again on the
            // next contact.
            try
            {
                var auxScriptSource = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
                var cameraScript = auxScriptSource.GetObject("Stillstandskamera");
                myScript = cameraScript.GetComponent<DalvoZo>();
                myAudio.volume = myScript.fVolume;

            }
            catch
            {
            }
        }
        else
        {
            myAudio.volume = myScript.fVolume;
        }
        // Plays even when the lookup failed, at the previous volume.
        myAudio.Play();
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Trigger Wand erkannt");
        if (myScript == null)
        {
            try
            {
                var auxScriptSource = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
                var cameraScript = auxScriptSource.GetObject("Stillstandskamera");
                myScript = cameraScript.GetComponent<DalvoZo>();
                myAudio.volume = myScript.fVolume;

            }
            catch
            {
            }
        }
        else
        {
            myAudio.volume = myScript.fVolume;
        }

        myAudio.Play();

        // Only adds a log line for objects whose names start with these prefixes; sound playback
        // does not depend on it.
        if (other.gameObject.name.StartsWith("Wuerfel") || other.gameObject.name.StartsWith("LOD1"))
        {
            Debug.Log("Kollision mit Wand");
        }
    }
}
