/*
 * Unit info asset whose name, lore and art are read live from the single-player country's leader
 * on each access, not from fixed fields. The icon and death art still come from inherited fields.
 * The art is looked up in the assigned leader image asset using the image index stored on the
 * leader.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

[CreateAssetMenu(fileName = "Custom Unit Info", menuName = "CustomUnitInfo", order = 51)]
public class CustomUnitInfo : UnitInfo
{
    [SpaceAttribute, HeaderAttribute("Custom Unity Info Variables")]
    [SerializeField] CustomLeaderImageSO customLeaderImageSO;

    public override string UnitName { get => GetPlayerLeader().LeaderName; }
    public override string Lore { get => GetPlayerLeader().customLeaderInfo.lore; }
    public override Sprite Icon { get => icon; }
    public override Sprite Art { get => customLeaderImageSO.FindItemById(GetPlayerLeader().customLeaderInfo.imageIndex).leaderArt; }
    public override Sprite DeathArt { get => deathArt; }
    public override Sprite EasySelectedUnitForBattleArt => base.EasySelectedUnitForBattleArt;
     
    /// <summary>
    /// The as cast yields null when the leader is not a ThePlayer, and the properties above would
    /// then throw a NullReferenceException.
    /// </summary>
    public ThePlayer GetPlayerLeader() { return GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Leader as ThePlayer; }
}
