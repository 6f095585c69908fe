/*
 * Reads and writes nullable GameId values for Json.NET, treating null, blank and invalid ids as
 * absent. Writing emits null unless the id is valid. Reading turns blank input into null, but
 * throws when non-blank text fails GameId.TryCreate.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

/// <summary>
/// Optional GameId converter that supports:
/// - null
/// - ""
/// - "cs:Name"
/// - legacy object form: { "value": "cs:Name" }
///
/// Intended for fields declared as `GameId?`.
/// </summary>
public sealed class OptionalGameIdJsonConverter : JsonConverter<GameId?>
{
    public override void WriteJson(JsonWriter writer, GameId? value, JsonSerializer serializer)
    {
        // ValidOrNull drops an id that exists but is not IsValid, so such a value is written as
        // null rather than as its text.
        GameId? valid = value.ValidOrNull();
        if (!valid.HasValue)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteValue(valid.Value.Value);
    }

    public override GameId? ReadJson(JsonReader reader, Type objectType, GameId? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        if (reader.TokenType == JsonToken.Null)
            return null;

        if (reader.TokenType == JsonToken.String)
            return ParseOptional(reader.Value as string, "GameId string");

        if (reader.TokenType == JsonToken.StartObject)
        {
            JObject obj = JObject.Load(reader);
            // The lowercase "value" key is tried first; "Value" is used only when the lowercase
            // key is missing or null.
            string raw = obj["value"]?.Value<string>() ?? obj["Value"]?.Value<string>();
            return ParseOptional(raw, "GameId object value");
        }

        throw new JsonSerializationException($"Unexpected token {reader.TokenType} when reading optional GameId.");
    }

    private static GameId? ParseOptional(string rawValue, string context)
    {
        if (string.IsNullOrWhiteSpace(rawValue))
            return null;

        if (GameId.TryCreate(rawValue, out GameId parsed, out string error))
            return parsed;

        throw new JsonSerializationException($"Invalid optional {context}: {error}");
    }
}
