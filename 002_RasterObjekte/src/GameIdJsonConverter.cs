using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Json.NET converter exposing `GameId` as a plain string value.
///
/// This keeps serialized output readable and stable, e.g. "": "cs:Gold", instead of
/// serializing the full wrapper object.
/// </summary>
public sealed class GameIdJsonConverter : JsonConverter<GameId>
{
    /// <summary>
    /// Writes only the inner string, so the output holds no wrapper object.
    /// </summary>
    public override void WriteJson(JsonWriter writer, GameId value, JsonSerializer serializer)
    {
        writer.WriteValue(value.Value);
    }

    public override GameId ReadJson(JsonReader reader, System.Type objectType, GameId existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // JSON null yields default(GameId), not an error.
        if (reader.TokenType == JsonToken.Null)
            return default;

        if (reader.TokenType == JsonToken.String)
            return new GameId((string)reader.Value);

        if (reader.TokenType == JsonToken.StartObject)
        {
            JObject token = JObject.Load(reader);
            // The object form accepts "value" or "Value", checking lowercase first; a missing or
            // blank value throws instead of producing an empty id.
            string rawValue = token["value"]?.Value<string>() ?? token["Value"]?.Value<string>();
            if (string.IsNullOrWhiteSpace(rawValue))
                throw new JsonSerializationException("GameId object must contain a 'value' field.");

            return new GameId(rawValue);
        }

        // Numbers, booleans, arrays and other tokens are rejected.
        throw new JsonSerializationException($"Unexpected token {reader.TokenType} when reading GameId.");
    }
}
