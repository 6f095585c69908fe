/*
 * Shows a short-lived toast with a discovered item's icon and name, then hides it after a delay
 * using a coroutine. Each UI reference that is null is skipped.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemDiscoveryToast : MonoBehaviour
{
    [SerializeField] private GameObject root;
    [SerializeField] private Image icon;
    [SerializeField] private TMP_Text text;
    [SerializeField, Min(0f)] private float defaultDurationSeconds = 3f;

    private Coroutine hideRoutine;

    /// <summary>
    /// A negative duration, including the default -1, selects defaultDurationSeconds; zero or any
    /// positive value is used as given.
    /// </summary>
    public void Show(ItemDefinition item, float durationSeconds = -1f)
    {
        if (root != null)
        {
            root.SetActive(true);
        }

        if (icon != null)
        {
            icon.gameObject.SetActive(item?.itemIcon != null);
            icon.sprite = item?.itemIcon;
        }

        if (text != null)
        {
            // Uses the shared "Item Found" UI string when the item or its name is missing or
            // empty.
            text.text = item?.itemName == null || item.itemName.IsEmpty
                ? ResourcesManager.Instance.GetLocilizedString("UI", "Item Found")
                : item.itemName.GetLocalizedString();
        }

        // Stopping the running timer keeps an earlier toast's countdown from hiding this newer one
        // before its full duration.
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
        }

        hideRoutine = StartCoroutine(HideAfter(durationSeconds >= 0f ? durationSeconds : defaultDurationSeconds));
    }

    private IEnumerator HideAfter(float durationSeconds)
    {
        yield return new WaitForSeconds(durationSeconds);
        if (root != null)
        {
            root.SetActive(false);
        }

        // Cleared so a later Show does not try to stop a coroutine that has already finished.
        hideRoutine = null;
    }
}
