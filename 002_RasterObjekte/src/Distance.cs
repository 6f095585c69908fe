using UnityEngine;

public class Distance : MonoBehaviour
{
    public float fAbstand;
    public float iStart;

    Vector3 distance;
    // Start is called before the first frame update
    void Start()
    {}

    // Update is called once per frame
    void Update()
    {
        // Offset from the camera to this object; its magnitude is the distance that drives the
        // brightness each frame.
        distance = transform.position - Camera.main.transform.position;
        fAbstand = distance.magnitude;
        // Linear ramp: at distance 0 intensity is 8, at 10 it equals iStart; e.g. iStart 2,
        // distance 5 gives 5.
        if (fAbstand < 10f)
            GetComponent<Light>().intensity = (8.0f-iStart) * (10.0f - fAbstand) / 10.0f + iStart;
        else
            GetComponent<Light>().intensity = iStart;
    }
}
