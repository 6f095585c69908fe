/// <summary>
/// Resource kinds; a new game sets each country's Gold amount and its limit.
/// </summary>
public enum E_Resource
{
    Gold,
    VictoryPoints,
    Nothing,
}
