/*
 * Spawns the shared unit info prefab from ResourcesManager and opens it for the unit set in the
 * inspector, through Initialize or through UnitToShow.
 */
using UnityEngine;

public class UnitInfoOpener : MonoBehaviour
{
    [SerializeField] UnitInfo unitToShow;
    public UnitInfo UnitToShow { get => unitToShow; set => unitToShow = value; }

    public void Initialize(UnitInfo unitInfo)
    {
        unitToShow = unitInfo;
    }
    public void OpenUnit()
    {
        Instantiate(ResourcesManager.Instance.unitInfoPrefab).GetComponent<UnitInfoUI>().Open(unitToShow);
    }
}
