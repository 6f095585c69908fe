/*
 * Shows or hides two indicator objects according to flags stored on the current country's leader.
 * Each setter finds the country whose Leader matches the given one, writes that flag, then calls
 * Refresh. The dots therefore show the current leader's flags, not those of the leader just
 * changed. Other code reaches the instance through the static Instance.
 */
using UnityEngine;

public class RedDotsManager : MonoBehaviour {

    
    [SerializeField] private GameObject armyDot;
    [SerializeField] private GameObject inventoryDot;

    private static RedDotsManager instance;
    public static RedDotsManager Instance => instance;
   
    private void Awake()
    {
        // Only the first Awake claims the instance; later copies stay alive but are not reachable
        // through Instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start() {}

    public void Refresh()
    {
        armyDot.SetActive(GameManager.Instance.gameSession.GetCurrentCountry.Leader.armyRedDot);
        inventoryDot.SetActive(GameManager.Instance.gameSession.GetCurrentCountry.Leader.inventoryRedDot);
    }

   public void SetArmyDot(Leader leader, bool activate = true)
    {
       // If no country has this leader, no flag is written, but Refresh still runs.
       foreach (Country _c in GameManager.Instance.gameSession.Countries)
        { 
           if (_c.Leader == leader)
           {
               _c.Leader.armyRedDot = activate;
               break;
           }
       }
       Refresh();
   }
   
   public void SetArmyDot(bool activate = true)
   {
       SetArmyDot(GameManager.Instance.gameSession.GetCurrentCountry.Leader, activate);
   }

   public void SetInventoryDot(Leader leader, bool activate = true)
   {
       foreach (Country _c in GameManager.Instance.gameSession.Countries)
       {
           if (_c.Leader == leader)
           {
               _c.Leader.inventoryRedDot = activate;
               break;
           }
       }
       Refresh();
   }
   
   public void SetInventoryDot(bool activate = true)
   {
       SetInventoryDot(GameManager.Instance.gameSession.GetCurrentCountry.Leader, activate);
   }


}
