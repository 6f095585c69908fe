/*
 * Instantiates a copy of a window prefab and opens it. The static method lets other code do the
 * same for any StandartWindow, and logs an error instead when given null.
 */
using UnityEngine;

public class UIPrefabOpener : MonoBehaviour
{
    [SerializeField] GameObject standartWindowToOpen;
    public void Open()
    {
        InstansiateAndOpenStandartWindow(standartWindowToOpen.GetComponent<StandartWindow>());
    }
    public static void InstansiateAndOpenStandartWindow(StandartWindow standartWindowToOpen)
    {
        if (standartWindowToOpen == null)
        {
            Debug.LogError("standartWindowToOpen == null");
            return;
        }

        Instantiate(standartWindowToOpen).Open();
    }
}
