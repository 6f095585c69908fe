/*
 * When enabled, logs the sorting layer, order, mask interaction and shader of every child
 * SpriteRenderer, inactive ones included. It also logs the front sorting settings of the assigned
 * mask.
 */
using UnityEngine;

public class SpriteMaskDebug : MonoBehaviour
{
    public SpriteMask mask;

    void Start() { }
    void Awake() { }
    void OnEnable()
    {
        var renderers = GetComponentsInChildren<SpriteRenderer>(true);
        Debug.Log("=== Sprite Mask Debug ===");

        foreach (var r in renderers)
        {
            // "NONE" is logged when a renderer has no shared material.
            Debug.LogFormat("SpriteRenderer '{0}': layer={1}, order={2}, interaction={3}, shader={4}",
                r.name, r.sortingLayerName, r.sortingOrder, r.maskInteraction,
                r.sharedMaterial != null ? r.sharedMaterial.shader.name : "NONE");
        }

        if (mask != null)
        {
            Debug.LogFormat("Mask: layer={0}, order={1}, customRange={2}",
                mask.frontSortingLayerID, mask.frontSortingOrder, mask.isCustomRangeActive);
        }
    }
}
