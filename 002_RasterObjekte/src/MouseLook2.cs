using UnityEngine;

/// <summary>
/// Free look with the mouse for the building camera (Stillstandskamera): horizontal mouse
/// movement turns the object about the world y axis, vertical movement tilts it, clamped between
/// minimumY and maximumY degrees. The camera scripts switch it off with enabled while a menu
/// needs the mouse.
/// </summary>
public class MouseLook2 : MonoBehaviour
{
    public float sensitivityX = 5f;
    public float sensitivityY = 5f;
    public float minimumY = -60f;
    public float maximumY = 60f;

    private float rotationY = 0f;

    void OnEnable()
    {
        // The tilt is taken from the current pose whenever the look is switched on (the camera
        // scripts turn the camera while it is off), mapped to -180..180.
        rotationY = -transform.localEulerAngles.x;
        if (rotationY < -180f) rotationY += 360f;
        if (rotationY > 180f) rotationY -= 360f;
    }

    void Update()
    {
        float rotationX = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * sensitivityX;
        rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        transform.localEulerAngles = new Vector3(-rotationY, rotationX, 0f);
    }
}
