using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of open windows: a window opened over another pauses it, closing the top one
/// resumes the one below, and Escape sends a close request to the top window. Camera input is
/// locked while a window asks for it.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    private readonly List<GameObject> openWindows = new List<GameObject>();
    private bool lockCameraInput;

    public bool LockCameraInput { get => lockCameraInput; set => lockCameraInput = value; }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && openWindows.Count > 0)
        {
            openWindows[openWindows.Count - 1].GetComponent<IWindow>()?.CloseRequest();
        }
    }

    public void newWindowOpened(GameObject window)
    {
        openWindows.Remove(window);
        if (openWindows.Count > 0 && openWindows[openWindows.Count - 1] != null)
        {
            openWindows[openWindows.Count - 1].GetComponent<IWindow>()?.Pause();
        }
        openWindows.Add(window);
    }

    /// <summary>
    /// Drops the closed window (the top one when none is named) and any destroyed ones; when it was
    /// the top one, the window below it resumes.
    /// </summary>
    public void currentWindowClosed(GameObject closedWindow = null)
    {
        int index = closedWindow != null ? openWindows.LastIndexOf(closedWindow) : openWindows.Count - 1;
        bool wasTop = index >= 0 && index == openWindows.Count - 1;
        if (index >= 0)
        {
            openWindows.RemoveAt(index);
        }
        openWindows.RemoveAll(window => window == null);
        if (openWindows.Count > 0)
        {
            if (wasTop) openWindows[openWindows.Count - 1].GetComponent<IWindow>()?.Resume();
        }
        else
        {
            lockCameraInput = false;
        }
    }
}
