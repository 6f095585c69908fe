/// <summary>
/// The era an in-game event belongs to. The code names no era, so none is listed yet.
/// </summary>
public enum E_Era
{
}
