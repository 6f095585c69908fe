// The strategy map's part for units and battles: the buttons of the army and store rows,
// the unit info window and what the battle board's rows open.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;

public static partial class StrategyMapScene
{
    /// <summary>
    /// Wires the battle rows' buttons, builds the unit info window, gives unit infos that lack a
    /// class tag one, then hands off to the album, character and map-view builders.
    /// </summary>
    static partial void UnitsAndBattles(GameManager gameManager, BattleManager battleManager, Transform canvas)
    {
        // The rows of the army and the store are prefabs: their buttons call the row's methods.
        ArmyUnitUI_Item armyItem = Get<GameObject>(battleManager.leftTeam.armyUI, "armyUnitPrefab").GetComponent<ArmyUnitUI_Item>();
        // The rows are the left team's army UI prefabs, so these listeners sit on the templates
        // themselves rather than on any row already shown.
        Get<Button>(armyItem, "buttonFire").onClick.AddListener(armyItem.FireButton);
        Get<Button>(armyItem, "buttonHeal").onClick.AddListener(armyItem.HealButton);
        Get<Button>(armyItem, "buttonChooseForBattle").onClick.AddListener(armyItem.ChooseForBattleButton);
        Get<Button>(armyItem, "buttonPlaceInRegion").onClick.AddListener(armyItem.ChooseForRegionPlacement);
        Get<Button>(armyItem, "buttonDialog").onClick.AddListener(armyItem.OpenDialog);
        StoreUnitUI_Item storeItem = Get<GameObject>(battleManager.leftTeam.armyUI, "storeUnitPrefab").GetComponent<StoreUnitUI_Item>();
        Get<Button>(storeItem, "button").onClick.AddListener(storeItem.BuyButtonPressed);
        using (Engine.Prefabs())
        {
            // Only the army row gets an Inventory button; the store row has none.
            InventoryButton(armyItem.transform, armyItem.OpenInventory);
            // Both row kinds hold a unitInfoOpener field, and each gets an Info button calling its
            // OpenUnit.
            foreach (Component row in new Component[] { armyItem, storeItem })
            {
                UnitInfoOpener opener = Get<UnitInfoOpener>(row, "unitInfoOpener");
                Button("Info", opener.transform, opener.OpenUnit);
            }
        }

        // ResourcesManager holds the window as the prefab that unit info is opened from, so it is
        // built before any tags are handed out.
        ResourcesManager.Instance.unitInfoPrefab = BuildUnitInfoWindow(battleManager);
        // The soldier's tags: his class and one more.
        UnitInfo soldier = ResourcesManager.Instance.GetUnitInfo(new GameId("core.unit.soldier"));
        // Set before the loop below, which fills only null class tags, so the soldier keeps
        // Infantry instead of his classification's tag.
        Set(soldier, "characterClassTag", MakeTag<ClassificationTagSO>("Infantry"));
        soldier.CharacterTags.Add(MakeTag<CharacterTagSO>("Human"));
        // The others' class is their classification: Leader, Hero or Unit.
        foreach (E_UnitClassification classification in Enum.GetValues(typeof(E_UnitClassification)))
        {
            // One tag object per classification, shared by every unit info the inner loop assigns
            // it to.
            ClassificationTagSO classTag = MakeTag<ClassificationTagSO>(classification.ToString());
            foreach (UnitInfo info in ResourcesManager.Instance.UnitInfos)
                if (info.CharacterClassTag == null && info.UnitClassification == classification) Set(info, "characterClassTag", classTag);
        }
        BuildArmyAlbum(battleManager, canvas);
        BuildCharacters(gameManager, canvas);
        BuildMapViews(gameManager, canvas);
    }

    // The army and store album of the player's country, opened from the map.
    static void BuildArmyAlbum(BattleManager battleManager, Transform canvas)
    {
        StandartWindow album = Add<StandartWindow>("Army album", canvas, false);
        TheArmyUI armyUI = Wire(Add<TheArmyUI>("Army UI", album.transform));
        // The album reuses the battle UI's row prefabs, so the buttons wired above work in the
        // album too.
        foreach (string prefab in new[] { "armyUnitPrefab", "armyUnitWithAdditionalTextPrefab", "storeUnitPrefab" })
            Set(armyUI, prefab, Get<GameObject>(battleManager.leftTeam.armyUI, prefab));
        AddCollectionTeasers(armyUI);
        Button("Close", album.transform, album.CloseRequest);
        // The player's country is read at click time, so the album shows whichever session is
        // current when it opens.
        Button("Army", canvas, () =>
        {
            armyUI.Initialize(GameManager.Instance.gameSession.GetSingleplayerPlayerCountry());
            album.Open();
        });
    }

    /// <summary>
    /// A runtime tag asset whose name, localized title and description all key off one string, e.g.
    /// "Infantry" looks up Names_and_Terms/Infantry and Descriptions/Infantry.
    /// </summary>
    static T MakeTag<T>(string name) where T : TagSO
    {
        T tag = ScriptableObject.CreateInstance<T>();
        tag.name = name;
        Set(tag, "tagName", Loc("Names_and_Terms", name));
        Set(tag, "tagDescription", Loc("Descriptions", name));
        return tag;
    }

    // The unit info window: name, lore, tags, abilities; a StandartWindow destroyed on close.
    static GameObject BuildUnitInfoWindow(BattleManager battleManager)
    {
        // The selected-unit panel supplies the ability prefabs, so the info window shows abilities
        // with the same templates as the battle panel.
        SelectedUnitPanel panel = battleManager.leftTeam.selectedUnitUI;
        UnitInfoUI window;
        using (Engine.Prefabs())
        {
            // One Tag prefab serves both tag fields, with and without image.
            Tag tag = Wire(Add<Tag>("Tag"));
            window = Wire(Add<UnitInfoUI>("Unit info"), "abilityPrefab", "abilityPassivePrefab", "tagPrefab", "tagWithImagePrefab");
            StandartWindow standartWindow = Set(window.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true);
            Button("Close", window.transform, standartWindow.CloseRequest);
            Set(window, "abilityPrefab", Get<GameObject>(panel, "abilityPrefab"));
            Set(window, "abilityPassivePrefab", Get<GameObject>(panel, "abilityPassivePrefab"));
            Set(window, "tagPrefab", tag);
            Set(window, "tagWithImagePrefab", tag);
        }
        return window.gameObject;
    }
}
