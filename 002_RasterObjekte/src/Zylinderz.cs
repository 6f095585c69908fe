using UnityEngine;

/// <summary>
/// Drives the third bar from the instrument's full speed. Its length is the magnitude and is never
/// negative.
/// </summary>
public class Zylinderz : MonoBehaviour {
	GameObject kugel;
	GameObject myInstrument;
	Vector3 positionAlt;
	
	
	void Start () {
		kugel = GameObject.Find ("KugelInstrumentxyz");
		myInstrument = GameObject.Find ("Instrument");
		positionAlt = myInstrument.transform.position;
	}
	
	void FixedUpdate()
	{
		try {
			Vector3 diff2 = (myInstrument.transform.position - positionAlt) * 0.03f / Time.deltaTime;
			// The instrument position is saved before this object is scaled and moved and written
			// back afterwards. The same value becomes the reference for the next step.
			Vector3 lagemerkerInstrument = myInstrument.transform.position;
			this.transform.localScale = new Vector3 (1, diff2.magnitude, 1);
			this.transform.localPosition=new Vector3(0,0,diff2.magnitude);
			this.transform.rotation = kugel.transform.rotation;
			// Turns the bar so its local Y axis, which carries the scale, lies along the sphere's
			// Z axis.
			this.transform.Rotate(new Vector3(90,0,0));
			myInstrument.transform.position = lagemerkerInstrument;
				
			positionAlt = lagemerkerInstrument;
		} 
		catch {
			kugel = GameObject.Find ("KugelInstrumentxyz");
			myInstrument = GameObject.Find ("Instrument");
			positionAlt = myInstrument.transform.position;
		}
	}
}
