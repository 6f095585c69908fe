// Strategy game: items work on their holder (the crown's limit while the country holds
// it, the purse's gold and the herbs' healing of a unit each turn), show in the inventory window (slot,
// integrity, selection); the HUD counter shows the gold with its limit and the regions' forecast; the
// resources keep their limits through JSON, and a copy of them changes apart from them. The window's
// Give button moves an item found in play from the country to the character and back, with its effects
// on the character.
using System.Linq;
using Newtonsoft.Json;
using Xunit;

public class StrategyItemsTests
{
    [Fact]
    public void CountryItemsWorkAndShowAndResourcesKeepTheirLimits()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2");
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        Assert.True(player.Inventory.TryAdd(StrategyWorld.CrownId, 1, player, out _));
        Assert.True(player.Inventory.TryAdd(StrategyWorld.PurseId, 1, player, out _));
        Resource gold = player.Resources[E_Resource.Gold];
        Assert.Equal(150, gold.Limit);
        Unit leader = player.Army.Units[0];
        leader.CurrentDefPoints -= 2;
        Assert.True(leader.Inventory.TryAdd(StrategyWorld.HerbsId, 1, leader, out _));

        int expected = gold.Quantity + player.Regions.Sum(r => r.GetResourceIncomeValuePerTurns(E_Resource.Gold)) + 1;
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        Assert.Equal(expected, gold.Quantity);
        Assert.Equal(leader.MaxDefPoints - 1, leader.CurrentDefPoints);
        string hud = host.Run("show Canvas/Resources");
        Assert.Contains("\"" + expected + "/150\"", hud);
        Assert.Contains("\"+" + player.Regions.Sum(r => r.GetResourceIncomeValuePerTurns(E_Resource.Gold)) + "\"", hud);

        host.Run("click World_map/Ashmoor", "click \"Canvas/District panel/Governor/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/Inventory\"", "click \"Canvas/Inventory/Country items/Item(Clone)\"");
        string window = host.Run("show Canvas/Inventory");
        Assert.Contains("selectedItemName [on] (0, 0, 0) RectTransform TextMeshProUGUI \"Old crown\"", window);
        Assert.Contains("Resource limit while active: +50 Gold", window);
        Assert.Contains("\"100/120\"", window);
        Assert.NotNull(host.Find("Canvas/Inventory/Character items/Item(Clone)"));

        ResourcesDictinary copy = JsonConvert.DeserializeObject<ResourcesDictinary>(JsonConvert.SerializeObject(player.Resources));
        Assert.Equal(150, copy[E_Resource.Gold].Limit);
        copy[E_Resource.Gold] += 1000;
        Assert.Equal(150, copy[E_Resource.Gold].Quantity);
        copy[E_Resource.VictoryPoints] += -5;
        Assert.Equal(0, copy[E_Resource.VictoryPoints].Quantity);
        int goldBefore = gold.Quantity;
        ResourcesDictinary copied = new ResourcesDictinary(player.Resources);
        copied[E_Resource.Gold] -= 1;
        Assert.Equal(goldBefore - 1, copied[E_Resource.Gold].Quantity);
        Assert.Equal(goldBefore, gold.Quantity);
    }

    [Fact]
    public void GiveMovesTheFoundItemToTheCharacterAndBack()
    {
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click World_map/Ashmoor", "click \"Canvas/District panel/Searcher/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/buttonPlaceInRegion\"");
        StrategyTurns.QuietStart();
        StrategyTurns.EndTurn(host);
        StrategyTurns.EndTurn(host);
        Country player = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry();
        Unit leader = player.Army.Units[0];
        float maxDefence = leader.MaxDefPoints;
        host.Run("click \"Artifact search completed(Clone)/Close\"", "click World_map/Ashmoor", "click \"Canvas/District panel/Governor/addCharacterButton\"",
            "click \"Canvas/Army picker/theArmyContentPanel/Army unit(Clone)/Inventory\"", "click \"Canvas/Inventory/Country items/Item(Clone)\"",
            "click Canvas/Inventory/Give", "frames 1");
        Assert.Empty(player.Inventory.Entries);
        Assert.Equal(StrategyWorld.HerbsId, Assert.Single(leader.Inventory.Entries).ItemId);
        Assert.Equal(maxDefence + 1, leader.MaxDefPoints);
        Assert.Null(host.Find("Canvas/Inventory/Country items/Item(Clone)"));

        host.Run("click \"Canvas/Inventory/Character items/Item(Clone)\"", "click Canvas/Inventory/Give", "frames 1");
        Assert.Empty(leader.Inventory.Entries);
        Assert.Single(player.Inventory.Entries);
        Assert.Equal(maxDefence, leader.MaxDefPoints);
        Assert.NotNull(host.Find("Canvas/Inventory/Country items/Item(Clone)"));
    }
}
