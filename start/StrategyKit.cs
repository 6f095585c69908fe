// Helpers for the strategy game's scenes: objects, serialized fields set by name as Unity's loader
// does, and the game's data in its plainest form (unit infos, leader lines, region bonuses).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityStub;
using Object = UnityEngine.Object;

public static class StrategyKit
{
    const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static FieldInfo FindField(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new ArgumentException(type.Name + " has no field '" + name + "'");
    }

    // Sets a serialized field by name (private ones and those of base classes too) of an object of a
    // class (not of a struct); returns the target.
    public static T Set<T>(T target, string field, object value) where T : class
    {
        FindField(target.GetType(), field).SetValue(target, value);
        return target;
    }

    public static TValue Get<TValue>(object target, string field)
    {
        return (TValue)FindField(target.GetType(), field).GetValue(target);
    }

    public static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        if (!active) g.SetActive(false);
        return g;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    // A text field of a UI object.
    public static TMP_Text Text(string name, Transform parent)
    {
        return Add<TextMeshProUGUI>(name, parent);
    }

    static bool IsSerialized(FieldInfo f)
    {
        if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(HideInInspector), false)) return false;
        return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
    }

    // Gives every empty serialized GameObject/component field of the object a child named after the field
    // (TMP_Text fields get a TextMeshProUGUI), the children's own game components likewise (three levels
    // deep), empty lists to null list fields, and fills plain serializable classes the same way. Fields
    // named like prefabs ("...Prefab") and those named in skip are left for the scene to set.
    public static T Wire<T>(T component, params string[] skip) where T : Component
    {
        WireObject(component, component.transform, new HashSet<string>(skip), 0);
        return component;
    }

    static void WireObject(object target, Transform owner, HashSet<string> skip, int depth)
    {
        for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Instance | BindingFlags.DeclaredOnly))
            {
                if (f.Name.Contains("k__BackingField")) continue;
                if (!IsSerialized(f) || skip.Contains(f.Name) || f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                if (ft == typeof(GameObject))
                {
                    if ((value as Object) == null) f.SetValue(target, Go(f.Name, owner));
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    if ((value as Object) != null) continue;
                    if (ft == typeof(Transform)) { f.SetValue(target, Go(f.Name, owner).transform); continue; }
                    Type concrete = ft == typeof(TMP_Text) ? typeof(TextMeshProUGUI) : ft;
                    if (concrete.IsAbstract) continue;
                    Component made = Go(f.Name, owner).AddComponent(concrete);
                    f.SetValue(target, made);
                    if (depth < 3 && concrete.Assembly == typeof(GameManager).Assembly) WireObject(made, made.transform, new HashSet<string>(), depth + 1);
                }
                else if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
                }
                else if (depth < 3 && ft.IsClass && ft.Assembly == typeof(GameManager).Assembly && ft.IsDefined(typeof(SerializableAttribute), false)
                         && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    if (value == null) { value = Activator.CreateInstance(ft); f.SetValue(target, value); }
                    WireObject(value, owner, skip, depth + 1);
                }
            }
        }
    }

    // Keeps the object tree aside as a prefab (out of the scene, found by nothing, no messages).
    public static T Prefab<T>(T component) where T : Component
    {
        Engine.MakePrefab(component.gameObject);
        return component;
    }

    // A button under the parent that calls the action when clicked.
    public static UnityEngine.UI.Button Button(string name, Transform parent, UnityEngine.Events.UnityAction action)
    {
        UnityEngine.UI.Button button = Add<UnityEngine.UI.Button>(name, parent);
        if (action != null) button.onClick.AddListener(action);
        return button;
    }

    // An Inventory button under the parent (an army row's, a character dialog's): it opens the inventory
    // and clears the inventory's red dot, wired to RedDotsManager's one-bool overload as in the editor.
    public static void InventoryButton(Transform parent, UnityEngine.Events.UnityAction open)
    {
        Button("Inventory", parent, open).onClick.AddListener(() => RedDotsManager.Instance.SetInventoryDot(false));
    }

    // What a fresh run of the game starts with: the static state of the strategy game's classes.
    public static void ResetStatics()
    {
        UnitOnBattleboard.nextTurnUnitEvent.RemoveAllListeners();
        ((UnityEngine.Events.UnityEvent)typeof(UnitBattlePlace).GetField("expectedUnitChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).RemoveAllListeners();
        typeof(UnitBattlePlace).GetField("expectedUnitPlacement", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        BattleManager.abilitySelected.RemoveAllListeners();
        TheArmyUI.armyChanged.RemoveAllListeners();
        BattleReport.playerInvolved = false;
        Unit.BattleManager = null;
        SelectedUnitPanel.battleManager = null;
        GameManager.districts = new List<District>();
    }

    // The AI service with its error message, made by the first scene part that needs it.
    public static void EnsureAPIManager(Transform canvas)
    {
        if (Object.FindAnyObjectByType<APIManager>(FindObjectsInactive.Include) != null) return;
        APIManager api = Add<APIManager>("APIManager", null, false);
        GameObject errorMessage = Go("AI error", canvas, false);
        Set(api, "errorMessage", errorMessage);
        Set(api, "errorText", Text("Text", errorMessage.transform));
        api.gameObject.SetActive(true);
    }

    static string profilesLoadedFrom;

    // The profiles of the run's data folder; a new data folder (a new run of the program) starts
    // without a session to load and reads its own profiles.
    public static void EnsureProfiles()
    {
        if (profilesLoadedFrom == Application.persistentDataPath && MainMenuManager.currentProfile != null) return;
        profilesLoadedFrom = Application.persistentDataPath;
        MainMenuManager.sessionToLoad = null;
        MainMenuManager.LoadProfiles();
    }

    public static LocalizedString Loc(string table, string entry)
    {
        return new LocalizedString(table, entry);
    }

    // A basic ability: variable 0 is its damage (or heal), the change of the team's action points.
    public static Ability MakeAbility(string name, float amount, int actionPointsChange)
    {
        Ability a = new Ability();
        Set(a, "abilityName", Loc("Names_and_Terms", name));
        Set(a, "abilityDescription", Loc("Descriptions", name));
        Set(a, "variables", new List<string_T_mapper<float>> { new string_T_mapper<float> { variable = amount, stringVar = "damage" } });
        Set(a, "actionPointsChange", actionPointsChange);
        return a;
    }

    public static UnitInfo MakeUnitInfo(GameId id, Type runtimeType, E_UnitClassification classification, string name,
        float maxDef, float maxDeaths, int goldCost, params Ability[] abilities)
    {
        UnitInfo info = ScriptableObject.CreateInstance<UnitInfo>();
        info.name = name;
        Set(info, "id", id);
        Set(info, "runtimeType", new UnitRuntimeTypeReference(runtimeType));
        Set(info, "unitClassification", classification);
        Set(info, "unitName", Loc("Names_and_Terms", name));
        Set(info, "lore", Loc("Descriptions", name));
        Set(info, "variantName", new LocalizedString());
        Set(info, "maxHealth", maxDef);
        Set(info, "maxDeaths", maxDeaths);
        Set(info, "characterTags", new List<CharacterTagSO>());
        Set(info, "universalAudioLines", new List<LocalizedAudioHolder>());
        Set(info, "inBattleSpawnAudioLines", new List<LocalizedAudioHolder>());
        Set(info, "damageAudioLines", new List<LocalizedAudioHolder>());
        Set(info, "healAudioLines", new List<LocalizedAudioHolder>());
        Set(info, "abilities", new List<Ability>(abilities));
        Set(info, "passiveAbilities", new List<AbilityPassive>());
        Set(info, "occupyingResources", new List<enum_quantity<E_Resource>>());
        Set(info, "isBuyable", goldCost > 0);
        Set(info, "buyingCost", goldCost > 0 ? new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, -goldCost) } : new List<enum_quantity<E_Resource>>());
        Set(info, "allowedCountries", new List<E_Country>());
        Set(info, "fixedHealingCost", new List<enum_quantity<E_Resource>>());
        Set(info, "healingCostPerDefPoint", new List<enum_quantity<E_Resource>> { Quantity(E_Resource.Gold, -1) });
        Set(info, "regionBonusReqForRegionAssign", new List<E_RegionBonus>());
        Set(info, "buildingReqsForRegionAssign", new List<E_Building>());
        Set(info, "resourseChangesEveryTurnOnRegionAssign", new List<enum_quantity<E_Resource>>());
        Set(info, "satisfactionLevelBonuses", new List<UnitInfo.RangeBasedBonus>());
        return info;
    }

    public static enum_quantity<E_Resource> Quantity(E_Resource resource, int change)
    {
        return new enum_quantity<E_Resource> { resourceToChange = resource, changesQuantity = change };
    }

    public static LeaderLines MakeLeaderLines(string leader)
    {
        LeaderLines lines = ScriptableObject.CreateInstance<LeaderLines>();
        lines.name = "Lines of " + leader;
        foreach (string list in new[] { "defaultLines", "firstMeetingLines", "warLines", "peaceAcceptedLines", "peaceRejectedLines",
                     "warDeclarationFromThisLine", "warDeclarationToThisLine", "reactionOverVictoryOverPlayer", "reactionOverDefeatOverPlayer" })
        {
            Set(lines, list, new List<LocalizedString> { Loc("UI", leader + " " + list) });
        }
        Set(lines, "peaceRejectionLines", new List<SpecialLine>());
        Set(lines, "warDeclarationLines", new List<SpecialLine>());
        Set(lines, "otherLeaderDeathReactionForWinner", new List<enum_localizedString<E_Leader>>());
        Set(lines, "supportedReactionsOnSelfVictory", new List<enum_localizedString<E_Leader>>());
        return lines;
    }

    public static RegionBonusInfo MakeRegionBonus(E_RegionBonus bonus)
    {
        RegionBonusInfo info = ScriptableObject.CreateInstance<RegionBonusInfo>();
        info.name = bonus.ToString();
        enum_string_image<E_RegionBonus> main = new enum_string_image<E_RegionBonus> { enumVariable = bonus, localizedString = Loc("Names_and_Terms", bonus.ToString()) };
        Set(info, "mainInfo", main);
        foreach (FieldInfo f in typeof(RegionBonusInfo).GetFields(Instance))
        {
            if (f.FieldType == typeof(List<enum_quantity<E_Resource>>) && f.GetValue(info) == null) f.SetValue(info, new List<enum_quantity<E_Resource>>());
        }
        return info;
    }
}
