using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    public Camera camera;
    
    // Start is called before the first frame update
    void Start()
    {
        // Takes whichever Camera Unity finds first; with several cameras the choice is not
        // defined.
        camera = FindObjectOfType<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
