/// <summary>
/// The job a character takes in a region; GameManager keeps a turn delay for each.
/// </summary>
public enum CharacterRegionAssignment
{
    Governor,
    Searcher,
    Hospital,
}
