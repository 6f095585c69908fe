/*
 * Each frame, sets the cursor's shared material by name through Inaktiv: CursorRot while the
 * parent DalvoZo reports blocked, otherwise CursorGruen.
 */
using UnityEngine;

public class CursorStillstand : MonoBehaviour {
    private TextMesh xAnzeige;
    private TextMesh zAnzeige;

    DalvoZo myScript;
    Inaktiv myInaktivScript;

	// Use this for initialization
	void Start () {
        // Both references are fetched once in Start, so Update needs DalvoZo on this object or on
        // a parent.
        myScript = GetComponentInParent<DalvoZo>();
        myInaktivScript = GameObject.Find("InaktivierbareObjekte").GetComponent<Inaktiv>();
	}
	
	// Update is called once per frame
	void Update () {
        if (myScript.GetBlocked())
        {
            this.GetComponent<Renderer>().sharedMaterial = myInaktivScript.GetMaterial("CursorRot");
        }
        else
        {
            this.GetComponent<Renderer>().sharedMaterial = myInaktivScript.GetMaterial("CursorGruen");
        }
    }
}
