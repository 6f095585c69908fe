using UnityEngine;

/// <summary>
/// Carries no behaviour of its own, and both callbacks are empty.
/// </summary>
public class PathSeeker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
