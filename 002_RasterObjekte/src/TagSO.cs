/*
 * Tag definition asset with a localized name and description, an icon and a color. Text set at
 * runtime takes priority over the serialized localized strings whenever it is present.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "TagSO", menuName = "Tag/BaseTagSO", order = 51)]
public class TagSO : GameDefinitionSO
{
    [SerializeField] protected LocalizedString tagName;
    [SerializeField] protected  LocalizedString tagDescription;
    [SerializeField] protected  Sprite tagIcon;
    [SerializeField] protected  Color tagColor;
    protected ModLocalizedString runtimeTagName;
    protected ModLocalizedString runtimeTagDescription;

    public LocalizedString TagName { get => tagName; }
    public LocalizedString TagDescription { get => tagDescription; }
    public Sprite TagIcon { get => tagIcon; }
    public Color TagColor { get => tagColor; }
    /// <summary>
    /// Runtime text wins when it is set. A missing or empty serialized string returns string.Empty
    /// instead of a lookup.
    /// </summary>
    public virtual string TagNameText
    {
        get
        {
            if (runtimeTagName != null)
                return runtimeTagName.GetLocalizedString();

            return tagName == null || tagName.IsEmpty ? string.Empty : tagName.GetLocalizedString();
        }
    }
    public virtual string TagDescriptionText
    {
        get
        {
            if (runtimeTagDescription != null)
                return runtimeTagDescription.GetLocalizedString();

            return tagDescription == null || tagDescription.IsEmpty
                ? string.Empty
                : tagDescription.GetLocalizedString();
        }
    }

    public bool HasRuntimeText => runtimeTagName != null || runtimeTagDescription != null;

    /// <summary>
    /// Overwrites the icon and color on this instance. If name or description is passed as null,
    /// that part keeps falling back to the serialized localized string, and HasRuntimeText is true
    /// if either one is set.
    /// </summary>
    public void InitializeRuntimeTag(
        ModLocalizedString name,
        ModLocalizedString description,
        Sprite icon,
        Color color)
    {
        runtimeTagName = name;
        runtimeTagDescription = description;
        tagIcon = icon;
        tagColor = color;
    }
}
