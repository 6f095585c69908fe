/*
 * Defines the map filter overlays drawn per district. FilterItem is the base contract: Initialize
 * and Refresh take a District, and Delete destroys the whole GameObject. RegionBonusFilter shows
 * the district's bonus sprite at full or dimmed alpha, depending on whether the bonus is active.
 * RegionProductionsFilter rebuilds one small building icon per non-empty building slot on each
 * refresh. Both subclasses implement Initialize by calling Refresh.
 */
using UnityEngine;

public abstract class FilterItem : MonoBehaviour
{
    public abstract void Initialize(District region);
    public abstract void Refresh(District region);

    public virtual void Delete()
    {
        Destroy(this.gameObject);
    }
}

public class RegionBonusFilter : FilterItem
{
    public float alphaActive = 1;
    public float alphaNotActive = 0.45f;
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
        GetComponent<SpriteRenderer>().sprite = region.districtInfo.RegionBonusInfo.GetRegionBonusSprite;
        // An active bonus is drawn at alphaActive, an inactive one at alphaNotActive.
        if (region.districtInfo.RegionBonusInfo.CheckActiveState(region.districtInfo))
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alphaActive);
        }
        else GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alphaNotActive);
    }
}

public class RegionProductionsFilter : FilterItem
{
    [SerializeField] private GameObject rootContainer;
    [SerializeField] private GameObject prefabItem;
    public float alphaActive = 100;
    public float alphaNotActive = 0.45f;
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
        // GetComponentsInChildren puts rootContainer's own Transform first. The loop therefore
        // starts at 1, so the container survives and only the previously created icons are
        // destroyed.
        Transform[] temp = rootContainer.GetComponentsInChildren<Transform>();
        for (int i = 1; i < temp.Length; i++)
        {
            Destroy(temp[i].gameObject);
        }

        for (int i = 0; i < region.districtInfo.Buildings.Count; i++)
        {
            // Slots holding E_Building.None get no icon, so a district with three slots, one of
            // them empty, shows two icons.
            if (region.districtInfo.Buildings[i].buildingType != E_Building.None)
            {
                GameObject temp2 = Instantiate(prefabItem);
                temp2.transform.SetParent(rootContainer.transform);
                temp2.transform.localScale = new UnityEngine.Vector3(0.6f, 0.6f, 0.6f);
                temp2.GetComponent<SpriteRenderer>().sprite = ResourcesManager.Instance.GetBuildingInfo(region.districtInfo.Buildings[i].buildingType).buildingSprite;
            }
        }
    }
}
