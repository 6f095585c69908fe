/*
 * Manages map overlay filters and an on-screen WASD control. When a filter is toggled on, it
 * instantiates one prefab per district under that filter's parent object and shows a localized
 * on/off label; when toggled off, it deletes those children. Each time the GameManager raises
 * mainInfoChanged, RefreshAllActiveFilters first places items for filters that start active (on
 * its first call only), then refreshes every existing item with district data. At start, the
 * virtual WASD input is shown on Android and hidden on other platforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Localization;


public class ViewFiltersManager : MonoBehaviour
{
    /// <summary>
    /// Set on the first RefreshAllActiveFilters call, so default filters are placed only once.
    /// </summary>
    private bool isInitialized = false;
    [Header("WASD виртуальное управление")]
    public bool WASDFilter;
    public GameObject WASDVirtualInput;
    
    [Header("Фильтры вывоза")]
    public List <FilterSetting> filterSettings;
    [Header("для canvas текста статуса фильтра")]
    public LocalizedString localizedTurnedOn;
    public LocalizedString localizedTurnedOff;
    [System.Serializable]
    public class FilterSetting
    {
        public string name;
        public LocalizedString localizedFilterName;
        public bool isActive;
        public GameObject ItemPrefab;
        public GameObject ParentObject;
        public TMP_Text statusText;
        public GameObject statusTextShadowGameObject;
    }
    /// <summary>
    /// Flips the flag first, then either places and labels the items or deletes them. An index
    /// outside filterSettings throws.
    /// </summary>
    public void ToggleFilter(int filterIndex)
    {
        filterSettings[filterIndex].isActive = !filterSettings[filterIndex].isActive;
        
        if (filterSettings[filterIndex].isActive)
        {
            Debug.Log(string.Format("Включён фильтр {0} - \"{1}\"", filterIndex, filterSettings[filterIndex].name));
            PlaceFilterOnMap(filterIndex);
            ShowFilterTextStatus(filterIndex, localizedTurnedOn);
        }
        else
        {
            Debug.Log(string.Format("Выключен фильтр {0} - \"{1}\"", filterIndex, filterSettings[filterIndex].name));
            DeleteFilterFromMap(filterIndex);
            ShowFilterTextStatus(filterIndex, localizedTurnedOff);
        }
    }

    /// <summary>
    /// Turning the label and its shadow off and back on re-enables them, so any OnEnable logic on
    /// those objects runs again each time the status changes.
    /// </summary>
    void ShowFilterTextStatus(int filterIndex, LocalizedString newStatusLocString)
    {
        filterSettings[filterIndex].statusText.gameObject.SetActive(false);
        filterSettings[filterIndex].statusText.gameObject.SetActive(true);

        filterSettings[filterIndex].statusTextShadowGameObject.gameObject.SetActive(false);
        filterSettings[filterIndex].statusTextShadowGameObject.gameObject.SetActive(true);

        // Produces a two-line label: the filter name, then the on/off word.
        filterSettings[filterIndex].statusText.text = filterSettings[filterIndex].localizedFilterName.GetLocalizedString() + "\n" + newStatusLocString.GetLocalizedString();
    }

    void PlaceFilterOnMap(int filterIndex)
    {
        for (int i = 0; i < GameManager.districts.Count; i++)
        {
            District district = GameManager.districts[i];
            // Parenting under ParentObject is what lets deletion and refresh find these items
            // again through GetComponentsInChildren.
            GameObject newObject = Instantiate(filterSettings[filterIndex].ItemPrefab, filterSettings[filterIndex].ParentObject.transform);
            newObject.transform.position =  district.Position;
            newObject.GetComponent<FilterItem>().Initialize(district);
        }
    }

    void DeleteFilterFromMap(int filterIndex)
    {
        FilterItem[] itemsInstantiated = filterSettings[filterIndex].ParentObject.GetComponentsInChildren<FilterItem>();
        foreach (FilterItem item in itemsInstantiated)
        {
            item.Delete();
        }
    }

    public void RefreshAllActiveFilters()
    {
        if (!isInitialized)
        {
            isInitialized = true;
            InitializeDefaultFilters();
        }
        for (int filterI = 0; filterI < filterSettings.Count; filterI++)
        {
            FilterItem[] itemsInstantiated = filterSettings[filterI].ParentObject.GetComponentsInChildren<FilterItem>();
            for (int itemI = 0; itemI < itemsInstantiated.Length; itemI++)
            {
                // Items are paired with districts by position. The third FilterItem found gets
                // districts[2], so this relies on child order matching district order and on each
                // filter having no more items than there are districts.
                itemsInstantiated[itemI].Refresh(GameManager.districts[itemI]);
            }
        }
    }

    public void InitializeDefaultFilters()
    {
        for (int filterI = 0; filterI < filterSettings.Count; filterI++)
        {
            // The empty-parent check keeps repeated calls from duplicating items that are already
            // placed.
            if (filterSettings[filterI].isActive && filterSettings[filterI].ParentObject.GetComponentsInChildren<FilterItem>().Length == 0)
            {
                PlaceFilterOnMap(filterI);
            }
        }
    }

    public void ToggleWASD()
    {
        // Flips the flag and shows or hides the control to match.
        WASDFilter = !WASDFilter;

        
        if (WASDFilter)
        {
            Debug.Log("Включён WASD");
            ShowWASD();
        }
        else
        {
            Debug.Log("Выключен WASD");
            HideWASD();
        }
    }
    public void ShowWASD()
    {
        WASDVirtualInput.SetActive(true);
    }

    public void HideWASD()
    {
        WASDVirtualInput.SetActive(false);
    }

    void Start()
    {
        // Looks the manager up by the object name "GameManager" and re-runs the refresh on each
        // info change.
        GameObject.Find("GameManager").GetComponent<GameManager>().mainInfoChanged.AddListener(RefreshAllActiveFilters);
        if (Application.platform == RuntimePlatform.Android)
        {
            ShowWASD();
        }
        else
        {
            HideWASD();
        }

    }

    void Update()
    {
        
    }
}
