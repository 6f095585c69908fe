// Strategy game: a new game names the districts from the shipped text file (blank lines
// skipped) and spreads region bonuses, tags, items and artifacts over them by the spawn rules.
using System.IO;
using System.Linq;
using Xunit;

public class StrategyWorldCreationTests
{
    [Fact]
    public void NewWorldIsNamedAndFilledByTheRules()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        string[] names = File.ReadAllLines(Path.Combine(host.DataDir, StrategyWorld.DistrictNamesFile)).Where(l => l != "").ToArray();
        Assert.Equal(names.Take(StrategyMapScene.DistrictCount), GameManager.districts.Select(d => d.districtInfo.DistrictName));
        Assert.NotNull(host.Find("World_map/" + names[11]));

        var regions = GameManager.districts.Select(d => d.districtInfo).ToList();
        Assert.Contains(regions, r => r.RegionBonus == E_RegionBonus.VictoryPoints);
        Assert.Contains(regions, r => r.RegionBonus == E_RegionBonus.None);
        // forest: 2 to 4 regions, never with hills; herbs only in the forest; 1 or 2 crowns, never there
        Assert.InRange(regions.Count(r => r.HasTag(StrategyWorld.ForestId)), 2, 4);
        Assert.DoesNotContain(regions, r => r.HasTag(StrategyWorld.ForestId) && r.HasTag(StrategyWorld.HillsId));
        Assert.All(regions.Where(r => r.ItemIds.Contains(StrategyWorld.HerbsId)), r => Assert.True(r.HasTag(StrategyWorld.ForestId)));
        Assert.Contains(regions, r => r.ItemIds.Contains(StrategyWorld.PurseId));
        Assert.InRange(regions.Count(r => r.ArtifactIds.Contains(StrategyWorld.CrownId)), 1, 2);
        Assert.All(regions.Where(r => r.ArtifactIds.Count > 0), r => Assert.False(r.HasTag(StrategyWorld.ForestId)));
        Assert.All(regions, r => { Assert.InRange(r.ItemIds.Count, 0, 2); Assert.InRange(r.ArtifactIds.Count, 0, 1); });
    }
}
