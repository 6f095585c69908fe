/*
 * Fills a unit detail window from a UnitInfo and then opens it. Open writes the texts and art,
 * instantiates tag items into two containers and ability items into a third, and opens the
 * StandartWindow on the same object. It then plays the unit's voice line, but only outside battle
 * mode.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnitInfoUI : MonoBehaviour
{
    [SerializeField] private TMP_Text unitNameText;
    [SerializeField] private TMP_Text unitLoreText;
    [SerializeField] private TMP_Text variantName;
    [SerializeField] private TMP_Text unitClassification;
    [SerializeField] private TMP_Text originCountry;
    [SerializeField] private Image unitArt;

    [SerializeField] private TMP_Text maxDeathsText;
    [SerializeField] private TMP_Text maxHealthText;

    [SerializeField] private GameObject abilityPrefab;
    [SerializeField] private GameObject abilityPassivePrefab;
    [SerializeField] private Tag tagPrefab;
    [SerializeField] private Tag tagWithImagePrefab;

    [SerializeField] private GameObject essentialTagContainer;
    [SerializeField] private GameObject tagContainer;
    [SerializeField] private GameObject abilityContainer;

    [SerializeField] private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Open(UnitInfo unitInfo)
    {
        var resourcesManager = ResourcesManager.Instance;

        //3 sections
        unitNameText.text = unitInfo.UnitName;
        // The class tag is always instantiated, and the variant and affiliation tags only when
        // present, all from the icon tag prefab in the essential container. Each call adds new
        // instances, and nothing here removes earlier ones.
        GameObject.Instantiate(tagWithImagePrefab, essentialTagContainer.transform).Initialize(unitInfo.CharacterClassTag);
        if (unitInfo.VariantTag != null)
            GameObject.Instantiate(tagWithImagePrefab, essentialTagContainer.transform).Initialize(unitInfo.VariantTag);
        if (unitInfo.AffiliationTag != null)
            GameObject.Instantiate(tagWithImagePrefab, essentialTagContainer.transform).Initialize(unitInfo.AffiliationTag);
        for(int i = 0; i < unitInfo.CharacterTags.Count; i++)
        {
            GameObject.Instantiate(tagPrefab, tagContainer.transform).Initialize(unitInfo.CharacterTags[i]);
        }

        unitLoreText.text = unitInfo.Lore;
        unitArt.sprite = unitInfo.Art;

        maxDeathsText.text = unitInfo.MaxDeaths.ToString();
        // The health label shows the unit's MaxDefPoints value.
        maxHealthText.text = unitInfo.MaxDefPoints.ToString();

        // Passive items are created before active ones in the shared container, so passives come
        // first in sibling order. Each item receives its own list index.
        for (int i = 0; i < unitInfo.PassiveAbilities.Count; i++)
        {
            GameObject.Instantiate(abilityPassivePrefab, abilityContainer.transform).GetComponent<AbilityPassiveUIitem>().Initialize(unitInfo.PassiveAbilities[i], i, null, true);
        }
        for (int i = 0; i < unitInfo.Abilities.Count; i++)
        {
            GameObject.Instantiate(abilityPrefab, abilityContainer.transform).GetComponent<AbilityUIitem>().Initialize(unitInfo.Abilities[i], i, E_AbilityType.Active, null, true);
        }

        // The window is opened only after all content has been created.
        GetComponent<StandartWindow>().Open();

        if (!GameManager.Instance.IsInBattleMode)
        {
            unitInfo.PlayUniversalAudioLine(audioSource);
        }



    }
}
