using UnityEngine;

public class HelligkeitsScript : MonoBehaviour {
    private Light myLight;
    private MivevoErstesScript[] myScripts;

    void Start() {

        myScripts = Camera.main.GetComponents<MivevoErstesScript>();
       
    }

  
    void Update() {
        // Every frame, copies fHelligkeit from the first MivevoErstesScript on the main camera
        // into this light.
        GetComponent<Light>().intensity= myScripts[0].fHelligkeit;

    }
}
