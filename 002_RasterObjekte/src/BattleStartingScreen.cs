/*
 * Fills the pre-battle screen that puts the left (attacking) team against the right (defending)
 * team. It shows the district at stake, tints each side's texts in its country color and sets the
 * leader names. It then gives each side's portrait Animator the leader's own animation controller
 * and forces it into the war pose. Initialize must be called with teams whose country and Leader
 * are already set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Security;

public class BattleStartingScreen : MonoBehaviour
{
    [SerializeField] private TMP_Text regionAtStakeText;
    [SerializeField] private TMP_Text battleStartedByALeaderText;

    [SerializeField] private Animator attackingCountryLeaderArt;
    [SerializeField] private TMP_Text attackingCountryRoleText;
    [SerializeField] private TMP_Text attackingCountryLeaderNameText;
    [SerializeField] private TMP_Text attackingCountryEffectsText;

    [SerializeField] private Animator defendingCountryLeaderArt;
    [SerializeField] private TMP_Text defendingCountryRoleText;
    [SerializeField] private TMP_Text defendingCountryLeaderNameText;
    [SerializeField] private TMP_Text defendingCountryEffectsText;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Initialize(BattleManager battleManager)
    {
        gameObject.SetActive(true);
        // Only the name and district texts get content here. The role and effects texts are only
        // recolored, so their wording comes from elsewhere.
        regionAtStakeText.text = battleManager.regionAtStake.DistrictName;
        // GetCountryColor is called once per text, so all four texts on a side take the same
        // color.
        attackingCountryRoleText.color = battleManager.leftTeam.country.GetCountryColor();
        attackingCountryLeaderNameText.color = battleManager.leftTeam.country.GetCountryColor(); 
        attackingCountryLeaderNameText.text = battleManager.leftTeam.country.Leader.LeaderName;
        attackingCountryEffectsText.color = battleManager.leftTeam.country.GetCountryColor();

        defendingCountryRoleText.color = battleManager.rightTeam.country.GetCountryColor();
        defendingCountryLeaderNameText.color = battleManager.rightTeam.country.GetCountryColor();
        defendingCountryLeaderNameText.text = battleManager.rightTeam.country.Leader.LeaderName;
        defendingCountryEffectsText.color = battleManager.rightTeam.country.GetCountryColor();

        SetAnimation(battleManager.leftTeam, attackingCountryLeaderArt);
        SetAnimation(battleManager.rightTeam, defendingCountryLeaderArt);
    }

    private void SetAnimation(Team team, Animator leaderArtImage)
    {
        // The screen's Animator takes the controller from the leader's own Animator, so it plays
        // that leader's clips.
        leaderArtImage.runtimeAnimatorController = team.country.Leader.LeaderMB.Animator.runtimeAnimatorController;
        // ForceWar is set after the controller swap, so the trigger applies to the new
        // controller's parameters.
        leaderArtImage.SetTrigger("ForceWar");
        // isWar and isNeutral are set as a pair, so the animation states do not get both flags at
        // once.
        leaderArtImage.SetBool("isWar", true);
        leaderArtImage.SetBool("isNeutral", false);
    }

    private void SetTexts(Team team)
    {

    }
}
