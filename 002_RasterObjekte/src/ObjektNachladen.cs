/*
 * Turns a UI button into a trigger for reloading an object. On click it may end the current group,
 * then passes its stored scale, rotation, original position, path, type and distance to the
 * LadenSpeichern component on the object named "Stillstandskamera".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ObjektNachladen : MonoBehaviour
{
	public Vector3 myScale = Vector3.one;
	public float myRot = 0;
	public Vector3 myPosOri = Vector3.zero;

	public string myPfadNachladen = "";
	public string myTyp;
	public float fEntfernung = 200;
	public bool bGrupperuecksetzenSperren = false;
	private LadenSpeichern meinLadenSpeichern;
	private Button myButton;

	private GameObject myInactive;
	private Inaktiv myInactiveScript;
	private GameObject myStillstandskamera;

	void Start()
	{
		myButton = gameObject.GetComponent<Button>();

		myInactive = GameObject.Find("InaktivierbareObjekte");
		myInactiveScript = myInactive.GetComponent<Inaktiv>();

		myStillstandskamera = myInactiveScript.GetObject("Stillstandskamera");
		meinLadenSpeichern = myStillstandskamera.GetComponent<LadenSpeichern>();

		// The listener is added only after all lookups succeed, so a click always finds
		// meinLadenSpeichern set.
		myButton.onClick.AddListener(OnButtonPressed);
	}

    void OnDestroy()
    {
        // This clears every onClick listener on the button, including any added elsewhere.
        myButton.onClick.RemoveAllListeners();
    }

    public void OnButtonPressed()
    {
		// When set, this flag leaves the current group active before loading.
		if(!bGrupperuecksetzenSperren)
		{
			myInactiveScript.EndGruppe();
		}
		meinLadenSpeichern.fortsetzenNachladen(myScale, myRot, myPosOri, myPfadNachladen, myTyp, fEntfernung);
    }
}
