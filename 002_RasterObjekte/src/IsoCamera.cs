/*
 * Makes the camera orthographic, sets its size from distance, and points it down at tilt degrees
 * with a 45° yaw.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Ice;

public class IsoCamera : MonoBehaviour
{
    public float tilt = 60;
    public float distance;

    private Camera camera;
    
    // Start is called before the first frame update
    void Start()
    {
        Apply();
    }

    [ExposeMethod]
    void Apply() {
        // Looked up lazily, so Apply also works when called through ExposeMethod before Start.
        if (this.camera == null) {
            this.camera = GetComponent<Camera>();
        }

        camera.orthographic = true;
        camera.orthographicSize = distance;
        this.transform.rotation = Quaternion.Euler(tilt, 45, 0);
    }
}
