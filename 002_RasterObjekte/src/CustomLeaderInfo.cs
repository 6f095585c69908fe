/// <summary>
/// Holds a leader's name, lore text and image index as plain public fields.
/// </summary>
public class CustomLeaderInfo
{
    public string name;
    public string lore;
    public int imageIndex;

    public CustomLeaderInfo() { }
}
