/*
 * Plain data classes that Newtonsoft.Json fills from mod JSON: a manifest, character definitions
 * with sprites, stats, audio, appearance and abilities, and banters made of speaker lines. Text is
 * localized as en/ru string pairs, while localized audio paths are kept as raw JTokens and
 * flattened into per-locale path lists. Ability helpers derive targeting and amount rules from the
 * optional effect type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

public class ModManifest
{
    public string modId;
    public string displayName;
    public string version;
    public ModGameVersionRange gameVersion;
    public string author;
    public string description;

    /// <summary>
    /// Field initializers such as this default of 1 stay in place when the JSON omits the property.
    /// </summary>
    public int manifestVersion = 1;
    public string license;
    public string homepageUrl;
    public string supportUrl;
    public string sourceUrl;
    /// <summary>
    /// Initialized so a manifest without this key gives an empty list rather than null.
    /// </summary>
    public List<string> characters = new List<string>();

    public List<string> banters = new List<string>();
}

public class ModGameVersionRange
{
    public string min;
    public string max;
}

public class ModCharacterDefinition
{
    public string characterId;
    public ModLocalizedValue name;
    public ModLocalizedValue lore;
    public ModLocalizedValue dialogueSystemPrompt;
    public ModLocalizedValue firstMessage;

    public int schemaVersion = 1;
    public ModCharacterSprites sprites;
    public ModCharacterStats stats;
    public ModCharacterAudio audio;
    public ModCharacterAppearance appearanceEvent;
    public List<ModAbilityDefinition> abilities = new List<ModAbilityDefinition>();
}

public class ModCharacterSprites
{
    public string fullBodyMainArtwork;
    public string squareIcon;
    public string deathArt;
    public string battleArt;
    public ModVector2 mainArtHeadPivot;
}

public class ModVector2
{
    public float x;
    public float y;

    public UnityEngine.Vector2 ToVector2()
    {
        return new UnityEngine.Vector2(x, y);
    }
}

public class ModCharacterStats
{
    public int goldCostPerDefensePointRestore;
    /// <summary>
    /// Both maxima default to 1 and the gold cost to 0 when the JSON leaves them out.
    /// </summary>
    public float maxDefensePoints = 1f;
    public float maxHealthPoints = 1f;
}

public class ModCharacterAudio
{
    public List<ModLocalizedLine> universal = new List<ModLocalizedLine>();

    public List<ModLocalizedLine> takingDamage = new List<ModLocalizedLine>();

    public List<ModLocalizedLine> receivingHealing = new List<ModLocalizedLine>();
}

public class ModLocalizedLine
{
    public ModLocalizedAssetPath audio;
    public ModLocalizedValue subtitle;
    /// <summary>
    /// Nullable so a missing duration can be told apart from an explicit zero.
    /// </summary>
    public float? subtitleDuration;

    public bool HasAudio => audio != null && audio.HasAnyPath;

    public bool HasSubtitle => subtitle != null && subtitle.HasAnyValue;
}

public class ModBanterDefinition
{
    public string banterId;

    public int schemaVersion = 1;

    public List<string> teamOne = new List<string>();

    public List<string> teamTwo = new List<string>();

    public List<ModBanterLineDefinition> lines = new List<ModBanterLineDefinition>();
}

/// <summary>
/// Banter lines reuse the audio and subtitle fields of a localized line and add the speaker.
/// </summary>
public class ModBanterLineDefinition : ModLocalizedLine
{
    public string speaker;
}

public class ModCharacterAppearance
{
    /// <summary>
    /// StringEnumConverter lets the JSON name enum members as strings; nullable fields stay null
    /// when the property is absent.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public ModAppearanceMode? mode;

    [JsonConverter(typeof(StringEnumConverter))]
    public ModStartingLeader? startingLeader;

    [JsonConverter(typeof(StringEnumConverter))]
    public ModStartingCountry? startingCountry;
}

public class ModAbilityDefinition
{
    public string abilityId;
    [JsonConverter(typeof(StringEnumConverter))]
    public ModAbilityEffectType? type;
    public ModLocalizedValue name;
    public ModLocalizedValue description;
    public int actionPoints;
    public float? amount;
    public string squareIcon;
    public string iconText;
    public ModLocalizedValue activationText;
    public List<ModLocalizedLine> audio = new List<ModLocalizedLine>();

    public string StableId => abilityId;

    /// <summary>
    /// A missing amount reads as 0, and a missing type as the enum's zero value.
    /// </summary>
    public float Amount => amount ?? 0f;

    public ModAbilityEffectType EffectType => type.GetValueOrDefault();

    /// <summary>
    /// The zero-valued effect type, which a missing type also falls into, and HealDefenseSingleAlly
    /// are the types that need an amount.
    /// </summary>
    public bool RequiresAmount => 
        EffectType == default(ModAbilityEffectType) || 
        EffectType == ModAbilityEffectType.HealDefenseSingleAlly;

    /// <summary>
    /// ShieldRandomAlly counts both as ally-targeting and as random; a type may target neither
    /// allies nor enemies.
    /// </summary>
    public bool TargetsAllies =>
        EffectType == ModAbilityEffectType.ShieldSingleAlly ||
        EffectType == ModAbilityEffectType.HealDefenseSingleAlly ||
        EffectType == ModAbilityEffectType.ShieldRandomAlly;

    public bool TargetsEnemies =>
        EffectType == ModAbilityEffectType.DamageDefenseSingleEnemy;

    public bool IsRandomTarget =>
        EffectType == ModAbilityEffectType.ShieldRandomAlly;
}

public class ModLocalizedValue
{
    public string en;
    public string ru;

    /// <summary>
    /// Empty strings count as absent here and in ToDictionary.
    /// </summary>
    public bool HasAnyValue => !string.IsNullOrEmpty(en) || !string.IsNullOrEmpty(ru);

    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        // Only non-empty locales are included, so the dictionary can be empty.
        if (!string.IsNullOrEmpty(en)) values["en"] = en;
        if (!string.IsNullOrEmpty(ru)) values["ru"] = ru;
        return values;
    }
}

public class ModLocalizedAssetPath
{
    /// <summary>
    /// JTokens let each locale hold a JSON array of paths; other token types produce no paths.
    /// </summary>
    public JToken en;
    public JToken ru;

    /// <summary>
    /// Rebuilds the dictionary on each call and is true only when some locale has at least one
    /// path.
    /// </summary>
    public bool HasAnyPath => ToPathListDictionary().Values.Any(paths => paths.Count > 0);

    public Dictionary<string, List<string>> ToPathListDictionary()
    {
        Dictionary<string, List<string>> values = new Dictionary<string, List<string>>();
        AddPaths(values, "en", en);
        AddPaths(values, "ru", ru);
        return values;
    }

    private static void AddPaths(Dictionary<string, List<string>> values, string locale, JToken token)
    {
        // A missing or JSON-null token adds no locale; any other token adds the locale key, even
        // if its list stays empty.
        if (token == null || token.Type == JTokenType.Null) return;

        if (!values.TryGetValue(locale, out List<string> paths))
        {
            paths = new List<string>();
            values[locale] = paths;
        }

        if (token.Type == JTokenType.Array)
        {
            foreach (JToken value in token.Children())
            {
                // Non-string array elements and empty strings are dropped.
                if (value.Type != JTokenType.String) continue;
                string path = value.ToString();
                if (!string.IsNullOrEmpty(path)) paths.Add(path);
            }
        }
    }
}
