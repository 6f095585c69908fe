/*
 * Declares an empty MouseLook component that the camera scripts enable and disable.
 */
using UnityEngine;

public class MouseLook : MonoBehaviour
{
}
