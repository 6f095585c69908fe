/// <summary>
/// An empty serializable class that declares no fields and holds no data.
/// </summary>
[System.Serializable]
public class LeaderButtonStartInfo
{
}
