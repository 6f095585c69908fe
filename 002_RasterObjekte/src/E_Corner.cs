/// <summary>
/// Position choices: random, the middle, or one of the named sides and corners.
/// </summary>
public enum E_Corner
{
    random,
    middle,
    middleLeft,
    topLeft,
    bottomLeft,
    topRight,
}
