using UnityEngine;

/// <summary>
/// Keeps the linked GameObject directly, since the link itself finds it only through Find().
/// </summary>
public class GO : MonoBehaviour {
    public GameObject myLinkGO = null;  // Der link findet das gameobject nur über Find() .Deswegen wird es auch hier zwischengespeichert.
    public string myBildName;
}
