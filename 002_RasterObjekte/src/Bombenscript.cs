/*
 * Hides this object's mesh, copies a volume setting onto its child audio source when the lookup
 * chain succeeds, and destroys the object after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bombenscript : MonoBehaviour
{
    MeshRenderer myMeshRenderer;

    // Start is called before the first frame update
    void Start()
    {
        myMeshRenderer = GetComponent<MeshRenderer>();

        myMeshRenderer.enabled = false;

        // Any missing object or component in this chain skips the volume copy silently.
        try {
            DalvoZo cSK;
            cSK = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>().GetObject("Stillstandskamera").GetComponent<DalvoZo>();

            GetComponentInChildren<AudioSource>().volume = cSK.fVolume;
        }
        catch {
        }

        StartCoroutine("Loeschen");
    }

    IEnumerator Loeschen()
    {
        yield return new WaitForSeconds(5);
        Destroy(gameObject);
    }
}
