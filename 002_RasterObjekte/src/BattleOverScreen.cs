/*
 * Shows the end-of-battle panel and picks a localized Victory or Defeat headline from the battle
 * report, depending on whether the winning country's leader is the player.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleOverScreen : MonoBehaviour
{
    [SerializeField] private TMP_Text VerdictText;
    [SerializeField] private TMP_Text DetailsText;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Initialize(BattleManager battleManager, BattleReport br)
    {
        // The panel starts hidden, so it is switched on before its texts are filled.
        gameObject.SetActive(true);
        if (br.winner.country.Leader.IsPlayer)
        {
            VerdictText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Victory");
            // The details line is cleared in both outcomes, so text from an earlier battle does
            // not remain.
            DetailsText.text = "";
        }
        else
        {
            VerdictText.text = ResourcesManager.Instance.GetLocilizedString("UI", "Defeat");
            DetailsText.text = "";
        }
    }
}
