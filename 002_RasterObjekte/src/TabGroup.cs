using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A row of tabs: each tab button calls SelectTab with its index, which reports the index, then
/// shows that tab's page and hides the others (a page shown reads what the report chose).
/// </summary>
public class TabGroup : MonoBehaviour
{
    [SerializeField] private List<GameObject> tabPages = new List<GameObject>();
    public UnityEvent<int> tabSelected = new UnityEvent<int>();

    public void SelectTab(int index)
    {
        tabSelected.Invoke(index);
        for (int i = 0; i < tabPages.Count; i++)
        {
            if (tabPages[i] != null) tabPages[i].SetActive(i == index);
        }
    }
}
