/*
 * Fills in and opens a result window for a finished artifact search. It shows the region name as
 * the title and a localized body built from the found or not-found string, with the searcher's and
 * artifact's names inserted as Smart Format variables. It also sets the artifact icon or its
 * fallback, and the searcher's portrait.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;
using TMPro;

public class ArtifactSearchCompletedWindow : MonoBehaviour
{
    [SerializeField] private StandartWindow standartWindow;
    [SerializeField] private TMP_Text titleText;
    [SerializeField] private TMP_Text bodyText;
    [SerializeField] private Image artifactIcon;
    [SerializeField] private Sprite noArtifactIconSprite;
    [SerializeField] private Image characterIcon;
    [SerializeField] private LocalizedString artifactFoundString;
    [SerializeField] private LocalizedString artifactNotFoundString;

    public void Initialize(ItemDefinition artifactOrNull, Unit searcher, DistrictInfo region)
    {
        // A missing region, unit info or artifact name becomes an empty string, so the title and
        // the format variables never receive null.
        string regionName = region?.DistrictName ?? string.Empty;
        string searcherName = searcher?.GetUnitInfo()?.UnitName ?? string.Empty;
        string artifactName = artifactOrNull?.itemName == null || artifactOrNull.itemName.IsEmpty
            ? string.Empty
            : artifactOrNull.itemName.GetLocalizedString();

        titleText.text = regionName;

        if (artifactOrNull != null)
        {
            // localizedBody refers to the same LocalizedString object as the serialized field, so
            // the variables set here are the ones GetLocalizedString resolves when the body text
            // is assigned below.
            LocalizedString localizedBody = artifactFoundString;
            localizedBody["searcherName"] = new StringVariable { Value = searcherName };
            localizedBody["artifactName"] = new StringVariable { Value = artifactName };
            artifactIcon.sprite = artifactOrNull.itemIcon;
        }
        else
        {
            // The not-found text only receives the searcher's name.
            LocalizedString localizedBody = artifactNotFoundString;
            localizedBody["searcherName"] = new StringVariable { Value = searcherName };
            artifactIcon.sprite = noArtifactIconSprite;
        }

        bodyText.text = artifactOrNull != null ? artifactFoundString.GetLocalizedString() : artifactNotFoundString.GetLocalizedString();
        characterIcon.sprite = searcher.GetUnitInfo().Icon;
        standartWindow.Open();
    }
}
