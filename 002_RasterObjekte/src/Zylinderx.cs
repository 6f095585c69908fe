/*
 * Each physics step turns the horizontal movement of "Instrument" into a cylinder length. The
 * speed across the previous step's direction sets this object's y-scale and x offset. Its rotation
 * copies "KugelInstrumentxyz", turned 90 degrees about z.
 */
using UnityEngine;

public class Zylinderx : MonoBehaviour {
	GameObject kugel;
	Vector3 directionAlt;
	Vector3 positionAlt;
	Vector3 normAlt;
	Vector3 norm;
	GameObject myInstrument;
	GameObject myVerschiebung;
	Time timeNormal;
	Vector3 diff;

	void Start () {
		kugel = GameObject.Find ("KugelInstrumentxyz");
		myInstrument = GameObject.Find ("Instrument");
		myVerschiebung = GameObject.Find ("Verschiebung");
		directionAlt = Vector3.forward;
		normAlt = Vector3.forward;
		positionAlt = myInstrument.transform.position;
	}

	void FixedUpdate()
	{
		try {
			// If a reference fails, the objects are found again and positionAlt is reset, so this
			// step's diff is zero.
			diff = (myInstrument.transform.position - positionAlt) * 0.03f / Time.deltaTime;
		} 
		catch {
			kugel = GameObject.Find ("KugelInstrumentxyz");
			myInstrument = GameObject.Find ("Instrument");
			myVerschiebung = GameObject.Find ("Verschiebung");
			directionAlt = Vector3.forward;
			normAlt = Vector3.forward;
			positionAlt = myInstrument.transform.position;
			diff = (myInstrument.transform.position - positionAlt) * 0.03f / Time.deltaTime;
		}
		positionAlt = myInstrument.transform.position; 

		Vector3 diff2 = new Vector3 (diff.x, 0, diff.z); //nur Länge in der X-Z Ebene ist gültig
		
		// Near-zero horizontal movement reuses the previous perpendicular instead of a fresh cross
		// product.
		if (diff2.magnitude < 0.000001f)
		{
			norm=normAlt;
			
		}else{
			// This uses the previous step's direction. With directionAlt forward, norm is
			// (-1,0,0), so diff2 (0.5,0,0) gives magnitude -0.5 and a y-scale of -10.
			norm=Vector3.Cross(directionAlt,Vector3.up).normalized; 
			normAlt=norm;						
		}	
		float magnitude= Vector3.Dot(diff2,norm);
		
		directionAlt=diff2;

		Vector3 lagemerkerInstrument = myInstrument.transform.position;

		this.transform.localScale=new Vector3(1,magnitude*20,1);
		this.transform.rotation = kugel.transform.rotation;
		this.transform.Rotate(new Vector3(0,0,90));
		this.transform.localPosition=new Vector3(magnitude*20,0,0);

		myInstrument.transform.position = lagemerkerInstrument;
	}
}
