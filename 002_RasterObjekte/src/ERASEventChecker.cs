/*
 * Unity component base class whose virtual Check does nothing until a subclass overrides it.
 */
using UnityEngine;

public class ERASEventChecker : MonoBehaviour
{
    private void Start()
    {
    }

    public virtual void Check() { }
}
