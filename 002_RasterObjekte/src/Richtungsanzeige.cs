/*
 * Writes this object's heading into its TextMesh every frame, as an untruncated 0..360 degree
 * value measured clockwise from world +Z in the horizontal plane.
 */
using System;
using UnityEngine;

public class Richtungsanzeige : MonoBehaviour
{
    TextMesh myText;
    // Use this for initialization
    void Start ()
    {
        myText = GetComponent<TextMesh>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        float f1;
        f1 = Vector3.Angle(new Vector3(transform.forward.x,0,transform.forward.z), (Vector3.forward));
        if(Vector3.Dot(transform.right, Vector3.forward) < 0)
            myText.text = String.Format("{0}", f1);
        else
            myText.text = String.Format("{0}", 360 - f1);
    }
}
