/*
 * Replaces the object's MeshFilter mesh with myMesh, if one is assigned, once at the end of the
 * first frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CorrectMesh : MonoBehaviour {
    public string[] myDachstuhlMeshGUID;
    public Mesh myMesh;

	// Use this for initialization
	void Start () {
        StartCoroutine(cMesh());	
	}

    private IEnumerator cMesh()
    {
        // Runs after the rest of the first frame's work.
        yield return new WaitForEndOfFrame();
        MeshFilter myMeshFil = this.gameObject.GetComponent<MeshFilter>();
        if (myMesh != null)
        {
            myMeshFil.sharedMesh = myMesh;
        }
        yield return 0;
    }

}
