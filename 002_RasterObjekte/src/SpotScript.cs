using UnityEngine;

/// <summary>
/// Sets the light's intensity every frame from fSpot on the first MivevoErstesScript on the main
/// camera.
/// </summary>
public class SpotScript : MonoBehaviour
{
    private MivevoErstesScript[] myScripts;

    // Start is called before the first frame update
    void Start()
    {
        // Read once, so a script added to the camera later is never seen. If the camera has none,
        // Update fails at index 0.
        myScripts = Camera.main.GetComponents<MivevoErstesScript>();
    }

    // Update is called once per frame
    void Update()
    {
        this.GetComponent<Light>().intensity = myScripts[0].fSpot;

    }
}
