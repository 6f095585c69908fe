using UnityEngine;

/// <summary>
/// The component of whoever interacts with an object, passed to the object's interaction calls.
/// </summary>
public class Interaction : MonoBehaviour
{
}
