/*
 * Opens the configured link, or any string passed to the static overload, through
 * Application.OpenURL.
 */
using UnityEngine;

public class WebLinkOpener : MonoBehaviour
{
    [SerializeField] string link;
    public void OpenLink()
    {
        OpenLink(link);
    }
    public static void OpenLink(string link)
    {
        Application.OpenURL(link);
    }
}
