/*
 * Pops up short-lived colored effect text at one of several serialized corner spots. The parent
 * transform is chosen by the requested corner. A random offset is added to the position, and each
 * label is destroyed after one second.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EffectsTextManager : MonoBehaviour
{
    [SerializeField] private GameObject effectTextPrefab;
    /// <summary>
    /// Lookup is by corner, so every corner passed in, including the default random one, needs an
    /// entry here. With duplicate corners, the first matching entry is used.
    /// </summary>
    [SerializeField] private List<placementSpot> placementSpots;
    [Serializable]
    private struct placementSpot
    {
        public E_Corner corner;
        public Transform transform;
    }

    public void ShowEffectText(string effectText, Color color, E_Corner corner = E_Corner.random)
    {
        GameObject instantiatedParent = placementSpots.Find(item => item.corner == corner).transform.gameObject;

        Vector3 positionAddition;
        // The integer Random.Range excludes its upper bound, so the spread is -70 to 69 units for
        // random and -20 to 19 units for a fixed corner.
        if (corner == E_Corner.random) { positionAddition = new Vector2(UnityEngine.Random.Range(-70, 70), UnityEngine.Random.Range(-70, 70)); }
        else { positionAddition = new Vector2(UnityEngine.Random.Range(-20, 20), UnityEngine.Random.Range(-20, 20)); }

        GameObject effectTextInstance = Instantiate(effectTextPrefab, instantiatedParent.transform);
        // The offset is added after parenting, so it moves the label away from the chosen spot
        // instead of replacing that position.
        effectTextInstance.transform.position += positionAddition;
        TextMeshProUGUI effectTextText = effectTextInstance.GetComponent<TextMeshProUGUI>();
        effectTextText.text = effectText;
        effectTextText.color = color;        

        // The one-second timer destroys the label on its own, so callers never have to clean it
        // up.
        Destroy(effectTextInstance, 1);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
