/// <summary>
/// When a waiting hero's marker shows on the map: by default only while the region is near a
/// country, or always, or never.
/// </summary>
public enum RandomRegionHeroEventPreviewVisibility
{
    NearCountry,
    AlwaysShow,
    NeverShow,
}
