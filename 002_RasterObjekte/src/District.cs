using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A district on the map. Its game state lives in the session's DistrictInfo; this object knows
/// its neighbours, shows its holder's colour and passes clicks on to the GameManager.
/// </summary>
public class District : MonoBehaviour, IPointerDownHandler
{
    public static GameManager gameManager;

    public int id;
    public DistrictInfo districtInfo;
    public List<District> nearbyDistricts = new List<District>();
    /// <summary>
    /// Region tags this district always keeps; the tag distributor does not place them elsewhere.
    /// </summary>
    public List<GameId> LockedRegionTagIds = new List<GameId>();

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Color neutralColor = new Color(0.8f, 0.8f, 0.8f, 1f);
    [SerializeField] private Color highlightColor = Color.white;

    private Coroutine highlight;

    public Vector3 Position => transform.position;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (gameManager != null) gameManager.DistrictPressed(this);
    }

    /// <summary>
    /// True when this district or one of its neighbours belongs to the country.
    /// </summary>
    public bool CheckForBeingNearCountry(Country country)
    {
        if (districtInfo != null && districtInfo.holder == country) return true;
        foreach (District district in nearbyDistricts)
        {
            if (district != null && district.districtInfo != null && district.districtInfo.holder == country) return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the colour of the holder (grey when nobody holds it); with stopHighlight a running
    /// highlight ends first.
    /// </summary>
    public void UpdateColor(bool stopHighlight)
    {
        if (stopHighlight && highlight != null)
        {
            StopCoroutine(highlight);
            highlight = null;
        }
        if (spriteRenderer == null) return;
        spriteRenderer.color = districtInfo != null && districtInfo.holder != null ? districtInfo.holder.GetCountryColor() : neutralColor;
    }

    /// <summary>
    /// Flashes the district for the given seconds, then shows its holder's colour again.
    /// </summary>
    public void HighlightDistrict(int seconds)
    {
        UpdateColor(true);
        if (spriteRenderer == null || !gameObject.activeInHierarchy) return;
        highlight = StartCoroutine(Highlight(seconds));
    }

    private IEnumerator Highlight(int seconds)
    {
        Color baseColor = spriteRenderer.color;
        float passed = 0;
        while (passed < seconds)
        {
            passed += Time.deltaTime;
            spriteRenderer.color = Color.Lerp(baseColor, highlightColor, Mathf.PingPong(passed * 2, 1));
            yield return null;
        }
        highlight = null;
        UpdateColor(false);
    }
}
