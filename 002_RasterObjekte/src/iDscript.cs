/*
 * Holds five integers exposed to the Unity inspector and has no behaviour.
 */
using UnityEngine;

public class iDscript : MonoBehaviour {

	[SerializeField]public int iD;
	[SerializeField]public int iDalt;
	[SerializeField]public int iDChanAlt;
	[SerializeField]public int iDobs;
	[SerializeField]public int iNachladezyklus;

}
