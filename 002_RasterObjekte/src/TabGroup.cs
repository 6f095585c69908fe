using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A row of tabs: each tab button calls SelectTab with its index, which shows that tab's page,
/// hides the others and reports the index.
/// </summary>
public class TabGroup : MonoBehaviour
{
    [SerializeField] private List<GameObject> tabPages = new List<GameObject>();
    public UnityEvent<int> tabSelected = new UnityEvent<int>();

    public void SelectTab(int index)
    {
        for (int i = 0; i < tabPages.Count; i++)
        {
            if (tabPages[i] != null) tabPages[i].SetActive(i == index);
        }
        tabSelected.Invoke(index);
    }
}
