/*
 * Each physics step sets this object's local y offset and y-scale to twice the vertical part of
 * Instrument's scaled velocity (displacement times 0.03 over deltaTime). Its rotation copies
 * KugelInstrumentxyz.
 */
using UnityEngine;

public class Zylindery : MonoBehaviour {
	GameObject kugel;
	GameObject myInstrument;
	Vector3 positionAlt;
	
	void Start () {
		myInstrument = GameObject.Find ("Instrument");
		kugel = GameObject.Find ("KugelInstrumentxyz");
		positionAlt = myInstrument.transform.position;
	}
	
	void FixedUpdate()
	{
		try {
			Vector3 diff2 = (myInstrument.transform.position - positionAlt) * 0.03f / Time.deltaTime;
			positionAlt = myInstrument.transform.position;

			this.transform.localPosition=new Vector3(0,diff2.y*2,0);
			this.transform.localScale=new Vector3(1,diff2.y*2,1);
			this.transform.rotation = kugel.transform.rotation;
		} 
		catch {
			// A failed reference reloads both objects, and the cylinder stays unchanged this step.
			myInstrument = GameObject.Find ("Instrument");
			kugel = GameObject.Find ("KugelInstrumentxyz");
			positionAlt = myInstrument.transform.position;
		}
	}
}
