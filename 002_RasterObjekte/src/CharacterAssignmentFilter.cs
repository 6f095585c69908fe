using UnityEngine;

/// <summary>
/// Map icon for the current country's governor in a district, scaled so that icons of any pixel
/// size match a reference sprite.
/// </summary>
public class CharacterAssignmentFilter : FilterItem
{
    [Header("References")]
    [SerializeField] private SpriteRenderer characterIconSpriteRenderer;
    [SerializeField] private GameObject IconRoot;

    [Header("Sizing")]
    [Tooltip("A sprite that already has the correct visual/world size, for example one of your old 256x256 icons.")]
    [SerializeField] private Sprite referenceSizedSprite;

    private Vector3 originalIconLocalScale;
    private float referenceLargestWorldSide;

    private void Awake()
    {
        // The scale is captured once, so Hide can restore it and every fit starts from it instead
        // of compounding earlier fits.
        originalIconLocalScale = characterIconSpriteRenderer.transform.localScale;

        // Without a reference sprite the side stays 0, and fitting then only logs a warning and
        // resets the scale.
        if (referenceSizedSprite != null)
            referenceLargestWorldSide = GetLargestWorldSide(referenceSizedSprite);

        // Starts empty until Refresh finds a governor.
        characterIconSpriteRenderer.sprite = null;
    }

    public override void Delete()
    {
        base.Delete();
    }

    public override void Initialize(District region)
    {
        Refresh(region);
    }

    public override void Refresh(District region)
    {
        // Only the current country's units are searched, so other countries' governors are never
        // shown.
        Unit unit = AssignCharacterRegionUI.FindAGovernorInTheRegion(
            GameManager.Instance.gameSession.GetCurrentCountry.Army.Units,
            region
        );

        if (unit != null)
            Show(unit.GetUnitInfo());
        else
            Hide();
    }

    public void Show(UnitInfo unitInfo)
    {
        // A governor without an icon is treated the same as no governor.
        if (unitInfo == null || unitInfo.Icon == null)
        {
            Hide();
            return;
        }

        IconRoot.SetActive(true);
        characterIconSpriteRenderer.sprite = unitInfo.Icon;
        FitSpriteToReferenceWorldSize(unitInfo.Icon);
    }

    public void Hide()
    {
        characterIconSpriteRenderer.sprite = null;
        characterIconSpriteRenderer.transform.localScale = originalIconLocalScale;
        IconRoot.SetActive(false);
    }

    /// <summary>
    /// Scales the SpriteRenderer so the new sprite ends up with the same WORLD size
    /// as the reference sprite.
    ///
    /// This is better than matching only width or height, because it preserves aspect ratio.
    /// Future sprites can have different pixel dimensions and still look visually consistent.
    /// </summary>
    private void FitSpriteToReferenceWorldSize(Sprite sprite)
    {
        if (sprite == null)
            return;

        if (referenceLargestWorldSide <= 0f)
        {
            Debug.LogWarning(
                $"CharacterAssignmentFilter on '{name}' has no valid reference sized sprite. " +
                "Assign a correctly-sized 256x256 icon to Reference Sized Sprite."
            );

            characterIconSpriteRenderer.transform.localScale = originalIconLocalScale;
            return;
        }

        float newLargestWorldSide = GetLargestWorldSide(sprite);

        // A zero-size sprite would divide by zero, so the previous scale is kept.
        if (newLargestWorldSide <= 0f)
            return;

        // Example: a reference largest side of 1 and a new sprite of 2 by 1.5 give a multiplier of
        // 0.5, so the longer side matches.
        float scaleMultiplier = referenceLargestWorldSide / newLargestWorldSide;

        characterIconSpriteRenderer.transform.localScale = originalIconLocalScale * scaleMultiplier;
    }

    /// <summary>
    /// bounds.size is already in:
    /// pixels / PixelsPerUnit
    ///
    /// So a 256x256 sprite with 256 PixelsPerUnit gives:
    /// bounds.size = (1, 1)
    ///
    /// That makes setting/comparing WORLD unit sizes.
    /// </summary>
    private static float GetLargestWorldSide(Sprite sprite)
    {
        return Mathf.Max(sprite.bounds.size.x, sprite.bounds.size.y);
    }
}
