/*
 * Fills one shop entry for a hirable unit: name, cost and limit-increase text, health, defense and
 * portrait. The Hire button is enabled only if the country can afford the unit when the entry is
 * filled. Pressing it buys the unit for the stored country and fires the main-info and
 * army-changed events. Through those events, TheArmyUI rebuilds the lists and these entries with
 * fresh affordability.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StoreUnitUI_Item : MonoBehaviour
{
    [SerializeField] private UnitInfoOpener unitInfoOpener;
    [SerializeField] private Image unitIconSprite;
    [SerializeField] private PortraitSetter portraitSetter;
    [SerializeField] private TMP_Text unitNameText;
    [SerializeField] private TMP_Text costText;
    [SerializeField] private TMP_Text healthsText;
    [SerializeField] private TMP_Text defPointsText;
    [SerializeField] private Button button;
    [SerializeField] private TMP_Text buttonText;


    /// <summary>
    /// Both fields are stored by Initialize so that BuyButtonPressed can act later without
    /// parameters.
    /// </summary>
    private Country country;
    private UnitInfo unitInfo;

    public void Initialize(Country country, UnitInfo unitInfo)
    {
        this.unitInfo = unitInfo;
        this.country = country;
        unitInfoOpener.UnitToShow = unitInfo;
        unitNameText.text = unitInfo.UnitName; 

        // The label ends in a newline, so each cost entry starts on its own line below it.
        costText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Cost") + ": \n";
        
        for (int i = 0; i < unitInfo.BuyingCost.Count; i++)
        {
            // Each cost adds its own localized text, with "; " passed in as the separator
            // argument.
            costText.text += unitInfo.BuyingCost[i].GetLocalizedString("; ");
        }

        // The limit-increase heading is added only when the unit takes up resources. Otherwise
        // nothing is appended, not even a newline.
        costText.text += unitInfo.OccupyingResources.Count > 0 ? "\n" + ResourcesManager.Instance.GetLocilizedString("UI", "limit increase") + ": \n" : "";

        for (int i = 0; i < unitInfo.OccupyingResources.Count; i++)
        {
            costText.text += unitInfo.OccupyingResources[i].GetLocalizedString("; ");
        }

        healthsText.text = unitInfo.MaxDeaths.ToString();
        defPointsText.text = unitInfo.MaxDefPoints.ToString();

        portraitSetter.Initialize(unitInfo);

        // The check runs once here. The button state stays fixed until the entry is filled again
        // by a refresh.
        if (this.unitInfo.CheckBuyingPossibility(country))
        {
            button.interactable = true;
            buttonText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Hire");
        } else
        {
            button.interactable = false;
            buttonText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Lacking!");
        }
    }

    public void BuyButtonPressed()
    {
        unitInfo.BuyUnit(country);
        // mainInfoChanged is invoked with a null check. armyChanged is a static field that is set
        // when declared.
        GameManager.Instance.mainInfoChanged?.Invoke();
        TheArmyUI.armyChanged?.Invoke();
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
