/*
 * Displays one resource's amount and, optionally, its change with a status icon and a signed
 * number. Constructor binds the resource, sets its icon and tooltip, and shows the starting
 * amount. The UpdateStat overloads then refresh the amount alone, the resource with its amount, or
 * the amount with its change.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResStatContainer : MonoBehaviour
{
    E_Resource resource;
    StatsContainer statsContainer;

    [Header("References")]
    [SerializeField] private Image resourceSprite;
    [SerializeField] private Image dynamicSprite;
    [SerializeField] private TMP_Text resourseQuantityText;
    /// <summary>
    /// The Show methods index this list as 0 for stagnation, 1 for negative and 2 for positive, so
    /// it needs at least three sprites.
    /// </summary>
    [SerializeField] private List<Sprite> stats_status_images;
    [SerializeField] private TMP_Text resourseQuantityDynamicText;
    [SerializeField] private VerticalLayoutGroup dynamicContainer;
    [SerializeField] private TooltipTriggerLocalizedString tooltipTrigger;

    public E_Resource Resource { get => resource; set => resource = value; }
    public StatsContainer StatsContainer { get => statsContainer; set => statsContainer = value; }

    public void UpdateStat(Resource newQuantity)
    {
        resourseQuantityText.text = newQuantity.ToString();
    }

    public void UpdateStat(Resource newQuantity, int dynamic, string dynamicJournal)
    {
        UpdateStat(newQuantity);

        // Zero hides the number and shows only the stagnation icon. A change of -3 shows "-3" and
        // +3 shows "+3", because int.ToString adds only the minus sign.
        if (dynamic == 0)
        {
            ShowStagnationDynamic();
            resourseQuantityDynamicText.gameObject.SetActive(false);
            dynamicContainer.reverseArrangement = false;
        }
        else if (dynamic < 0)
        {
            ShowNegativeDynamic();
            resourseQuantityDynamicText.gameObject.SetActive(true);
            resourseQuantityDynamicText.text = dynamic.ToString();
            // A negative change reverses the vertical layout order, which swaps the positions of
            // the icon and the number.
            dynamicContainer.reverseArrangement = true;
        }
        else
        {
            ShowPositiveDynamic();
            resourseQuantityDynamicText.gameObject.SetActive(true);
            resourseQuantityDynamicText.text = "+" + dynamic.ToString();
            dynamicContainer.reverseArrangement = false;
        }
    }

    public void UpdateStat(E_Resource newResource, Resource newQuantity)
    {
        resource = newResource;
        UpdateStat(newQuantity);
    }

    public void Constructor(E_Resource resource, Resource initialQuantity, StatsContainer statsContainer)
    {
        this.resource = resource;
        this.statsContainer = statsContainer;
        UpdateStat(initialQuantity);
        resourceSprite.sprite = ResourcesManager.Instance.GetResourceInfo(resource).sprite;
        tooltipTrigger.Initialize(ResourcesManager.Instance.GetResourceInfo(resource).localizedString, null);
    }

    public void ShowStagnationDynamic()
    {
        dynamicSprite.sprite = stats_status_images[0];
    }

    public void ShowNegativeDynamic()
    {
        dynamicSprite.sprite = stats_status_images[1];
    }

    public void ShowPositiveDynamic()
    {
        dynamicSprite.sprite = stats_status_images[2];
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
