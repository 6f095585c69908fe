/*
 * Holds a localized title and body text, set in the Inspector, for a hint window.
 */
using UnityEngine;
using UnityEngine.Localization;

public class HintWindowOpener : MonoBehaviour
{
    [SerializeField] private LocalizedString title;
    [SerializeField] private LocalizedString bodyText;

    public void Open()
    {
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
