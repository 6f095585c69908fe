/*
 * Keeps a ball's Rigidbody moving at the speed given by myVelocity, picks one of its AudioSources
 * by mySound and plays it on each collision. Every frame it copies volume and light intensity from
 * the first MivevoLampenKamera on the main camera; Start must run first to cache these components.
 */
using UnityEngine;

public class KugelScript : MonoBehaviour
{
	public Vector3 myVelocity;
	public int mySound;
	private Rigidbody myRigid;
	public AudioSource myAudioSource;
	MivevoLampenKamera[] myScripts;
	private Light myLight;

	// Start is called before the first frame update
	void Start()
	{
		myRigid = GetComponent<Rigidbody>();
		myRigid.velocity = myVelocity;

		AudioSource[] myGetSounds;
		myGetSounds = GetComponents<AudioSource>();

		switch (mySound)
		{
			case 1:
			case 2:
			case 3:
			case 4:
				myAudioSource = myGetSounds[mySound - 1];
				myAudioSource.enabled = true;
				break;
			default:
				myAudioSource = myGetSounds[0];
				break;
		}

		myScripts = Camera.main.GetComponents<MivevoLampenKamera>();
		myLight = GetComponent<Light>();
    }

	// Update is called once per frame
	void Update()
	{
		// Keeps the current direction but rescales the speed to the length of myVelocity, e.g. a
		// target of 5 and a current speed of 2 multiplies velocity by 2.5.
		myRigid.velocity = myRigid.velocity * (myVelocity.magnitude / myRigid.velocity.magnitude);
		myAudioSource.volume = myScripts[0].fVolume;
		myLight.intensity = myScripts[0].fHelligkeit;
	}

	private void OnCollisionEnter()
	{
		myAudioSource.Play();
	}
}
