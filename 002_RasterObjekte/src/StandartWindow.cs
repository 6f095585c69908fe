using UnityEngine;

/// <summary>
/// A plain UI window: opening shows it and registers it with the InputManager, closing hides it
/// (or destroys an instantiated copy) and hands input back to the window below.
/// </summary>
public class StandartWindow : MonoBehaviour, IWindow
{
    [SerializeField] private bool destroyOnClose = false;
    [SerializeField] private bool lockCameraInput = true;
    /// <summary>
    /// When set, the window hides while another window is open over it and shows again on resume.
    /// </summary>
    [SerializeField] private bool disableOnPause = false;

    public bool DisableOnPause { get => disableOnPause; set => disableOnPause = value; }

    public void Open()
    {
        gameObject.SetActive(true);
        InputManager.Instance?.newWindowOpened(gameObject);
        if (InputManager.Instance != null && lockCameraInput)
        {
            InputManager.Instance.LockCameraInput = true;
        }
    }

    public void CloseRequest()
    {
        ForceClose();
    }

    public void ForceClose()
    {
        gameObject.SetActive(false);
        InputManager.Instance?.currentWindowClosed(gameObject);
        if (destroyOnClose)
        {
            Destroy(gameObject);
        }
    }

    public void Pause()
    {
        if (disableOnPause)
        {
            gameObject.SetActive(false);
        }
    }

    public void Resume()
    {
        gameObject.SetActive(true);
        if (InputManager.Instance != null && lockCameraInput)
        {
            InputManager.Instance.LockCameraInput = true;
        }
    }

    public void RegionPressed(District pressedDistrict, Country informationReciever)
    {
    }
}
