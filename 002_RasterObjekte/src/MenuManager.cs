using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one menu of its list at a time; ChangeMenu(-1) closes them all.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager manager;

    [SerializeField] private List<GameObject> menus = new List<GameObject>();

    private void Awake()
    {
        manager = this;
    }

    public void ChangeMenu(int menuIndex)
    {
        for (int i = 0; i < menus.Count; i++)
        {
            if (menus[i] != null) menus[i].SetActive(i == menuIndex);
        }
    }
}
