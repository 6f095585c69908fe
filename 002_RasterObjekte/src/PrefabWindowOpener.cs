using UnityEngine;

/// <summary>
/// Opens a fresh copy of the window prefab each call; copies are not reused.
/// </summary>
public class PrefabWindowOpener : MonoBehaviour
{
    [SerializeField] StandartWindow standartWindowToOpen; 
    public void Open()
    {
        Instantiate(standartWindowToOpen).Open();
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
