/*
 * Base for settings tab components, each implementing ValueChanged.
 */
using UnityEngine;

public abstract class SettingsTab : MonoBehaviour
{
    public abstract void ValueChanged();
}
