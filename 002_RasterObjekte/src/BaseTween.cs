/*
 * Base for tweens that start themselves each time the object is enabled, unless autoStartOnEnable
 * is cleared.
 */
using UnityEngine;

public abstract class BaseTween : MonoBehaviour
{
    public bool autoStartOnEnable = true;

    private void OnEnable()
    {
        if (autoStartOnEnable)
        {
            StartTween();
        }
    }
    public abstract void StartTween();
}
