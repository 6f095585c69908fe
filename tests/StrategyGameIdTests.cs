// Strategy game: GameId parsing and its JSON forms.
using System;
using Newtonsoft.Json;
using Xunit;

public class StrategyGameIdTests
{
    /// <summary>
    /// Holder gives one GameId field the type's default JSON handling and puts the nullable one
    /// through OptionalGameIdJsonConverter, so one round trip tests both forms.
    /// </summary>
    class Holder
    {
        public GameId Id;
        [JsonConverter(typeof(OptionalGameIdJsonConverter))] public GameId? Optional;
    }

    [Fact]
    public void ParseNormalizesAndJsonReadsStringAndObjectForms()
    {
        // Parse trims surrounding whitespace and lowercases, so "  Core.Character.Explorer "
        // becomes "core.character.explorer" and equals CoreUnitIds.Explorer.
        GameId id = GameId.Parse("  Core.Character.Explorer ");
        Assert.Equal("core.character.explorer", id.Value);
        Assert.Equal(CoreUnitIds.Explorer, id);

        string json = JsonConvert.SerializeObject(new Holder { Id = id, Optional = id });
        // Both forms write the id as a bare string, not an object.
        Assert.Equal("{\"Id\":\"core.character.explorer\",\"Optional\":\"core.character.explorer\"}", json);

        // Reading takes an object with a "value" property as well as a string, and the optional
        // converter reads a whitespace-only string as null.
        Holder fromObject = JsonConvert.DeserializeObject<Holder>("{\"Id\":{\"value\":\"core.unit.wolf\"},\"Optional\":\"  \"}");
        Assert.Equal("core.unit.wolf", fromObject.Id.Value);
        Assert.Null(fromObject.Optional);
    }

    [Fact]
    public void InvalidIdsAreRejected()
    {
        // A two-segment id is refused, and an empty segment between dots gives the quoted error.
        Assert.Throws<ArgumentException>(() => GameId.Parse("core.explorer"));
        Assert.False(GameId.TryCreate("core..explorer", out _, out string error));
        Assert.Contains("Segments cannot be empty", error);
        // A number, or an object without "value", fails JSON reading with a serialization
        // exception.
        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<Holder>("{\"Id\":12}"));
        Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<Holder>("{\"Id\":{\"name\":\"x\"}}"));
    }
}
