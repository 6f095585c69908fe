/// <summary>
/// Read from the AI reply by name (Json.NET), so the names are the ones the reply schema offers.
/// </summary>
public enum CharacterEmotion
{
    Neutral,
    Happy,
    Sad,
    Angry,
}
