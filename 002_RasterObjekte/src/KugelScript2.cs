/*
 * Drives one ball that counts itself into the shared Inaktiv total, stays muted and idle while
 * bSperre is true, then each frame takes volume and brightness from the Kugelgenerator two levels
 * up. It blinks while the DalvoZo camera looks at it, and it destroys itself after standing still
 * for long or at random while the total exceeds its maximum.
 */
using UnityEngine;

public class KugelScript2 : MonoBehaviour
{
    public Vector3 myVelocity;
    public int mySound;
    private Rigidbody myRigid;
	public AudioSource myAudioSource;
	private Kugelgenerator myScript;
    private Light myLight;
	private Color myEmissionColor;
    private Color myColorAlt = UnityEngine.Color.cyan;
	private Material myMaterial;
	private float hue;
    private float saturation;
    private float value;

	public bool bSperre = true;
    private GameObject myInactive;
    private Inaktiv myInactiveScript;
    private GameObject myStillstandskamera;
    private DalvoZo myStillstandskameraScript;
    private int iLoeschzaehler;

    // Start is called before the first frame update
    void Start()
    {
        myRigid = GetComponent<Rigidbody>();

        myInactive = GameObject.Find("InaktivierbareObjekte");
        myInactiveScript = myInactive.GetComponent<Inaktiv>();
        // Each Destroy path below first calls dekrKugelZahl, so the shared count stays balanced.
        myInactiveScript.inkrKugelZahl();
        myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");

        if (myStillstandskamera != null) { myStillstandskameraScript = myStillstandskamera.GetComponent<DalvoZo>(); }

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
				// Stays muted until Update runs with bSperre cleared.
				myAudioSource.mute = true;
				break;
			default:
				myAudioSource = myGetSounds[0];
				break;
		}

        myLight = GetComponent<Light>();

        myMaterial = gameObject.GetComponent<Renderer>().material;
        myEmissionColor = myMaterial.color;

        // Hue and saturation from the starting colour are kept; only value is later replaced by
        // brightness.
        Color.RGBToHSV(myEmissionColor, out hue, out saturation, out value);

        // Assumes the ball sits two levels below the object carrying Kugelgenerator.
        myScript = gameObject.transform.parent.parent.gameObject.GetComponent<Kugelgenerator>();
    }

    // Update is called once per frame
    void Update()
    {
		// While locked, nothing below runs, including the removal checks.
		if (bSperre == true) { return; }
		myAudioSource.mute = false;
		// E.g. a GetVolume of 50 gives an AudioSource volume of 0.5.
		myAudioSource.volume = myScript.GetVolume() / 100f;
        myLight.intensity = myScript.GetHelligkeit() / 10f;
        value = myScript.GetHelligkeit() / 10f;

        // Cyan in myColorAlt marks that no blink colour has been chosen yet.
        if (myStillstandskameraScript.getLookObj() != gameObject)
        {
            myColorAlt = UnityEngine.Color.cyan;
            myEmissionColor = Color.HSVToRGB(hue, saturation, value);
            myMaterial.SetColor("_EmissionColor", myEmissionColor);
            myMaterial.color = myEmissionColor;
        }
        else
        {
            // On the first looked-at frame the blink colour is black, unless the material is
            // exactly black, then white.
            if(myColorAlt == UnityEngine.Color.cyan)
            {
                if(myMaterial.color == UnityEngine.Color.white)
				{
					myColorAlt = UnityEngine.Color.black;
				}
				else if (myMaterial.color == UnityEngine.Color.black)
				{
					myColorAlt = UnityEngine.Color.white;
				}
                else
				{
					myColorAlt = UnityEngine.Color.black;
				}
			}

            // Even wall-clock seconds show the normal colour and odd seconds the alternate, so it
            // blinks in one-second steps.
            if (System.DateTime.Now.Second % 2 == 0)
            {
                myEmissionColor = Color.HSVToRGB(hue, saturation, value);
                myMaterial.SetColor("_EmissionColor", myEmissionColor);
                myMaterial.color = myEmissionColor;
            }
            else
            {
                if(myColorAlt != myEmissionColor)
                {
                    myEmissionColor = myColorAlt;
                    myMaterial.SetColor("_EmissionColor", myEmissionColor);
                    myMaterial.color = myColorAlt;
                }
            }
        }
        
        // A squared speed below 0.01 means a speed under 0.1; any faster frame resets the counter,
        // so removal needs 1000 slow frames in a row.
        if(myRigid.velocity.sqrMagnitude < 0.01){
            iLoeschzaehler++;
            if(iLoeschzaehler >= 1000){
                myInactiveScript.dekrKugelZahl();
                Destroy(gameObject);
            }
        }
        else{
            iLoeschzaehler = 0;
        }

        // While over iMaxKugelZahl, each ball has a 1% chance per frame to remove itself, thinning
        // the excess gradually.
        if(myInactiveScript.getKugelZahl() > myInactiveScript.iMaxKugelZahl && Random.value < 0.01){
            myInactiveScript.dekrKugelZahl();
            Destroy(gameObject);
        }
    }

	private void OnCollisionEnter()
	{
		myAudioSource.Play();
	}
}
