using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An on-screen stand-in for a held key: each frame it receives input it raises inputRecieved,
/// e.g. to move the camera while the pointer rests on a screen edge.
/// </summary>
public class VirtualInputButton : MonoBehaviour
{
    public UnityEvent inputRecieved = new UnityEvent();

    public void RecieveInput()
    {
        inputRecieved.Invoke();
    }
}
