using UnityEngine;

/// <summary>
/// An item lying in the world. The Player takes it on touch; a thrown item carries one as well.
/// </summary>
public class Pickup : MonoBehaviour {
  public enum Type {
    EMPTY,
    BALL,
    BATTERY
  }

  public Type type;
}
