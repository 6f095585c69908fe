/*
 * Keeps an asset-edited list of custom leader portraits and returns the one whose id matches.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Custom Leader Images", menuName = "Custom leader images", order = 51)]
public class CustomLeaderImageSO : ScriptableObject
{
    [SerializeField] private List<CustomLeaderImageItem> items = new List<CustomLeaderImageItem>();

    /// <summary>
    /// Null when no portrait has that id.
    /// </summary>
    public CustomLeaderImageItem FindItemById(int id)
    {
        // With duplicate ids, Find returns only the first matching entry in list order.
        return items.Find(item => item.id == id);
    }
}
