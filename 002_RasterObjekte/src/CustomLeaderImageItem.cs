using System;
using UnityEngine;
using UnityEngine.Localization;

/// <summary>
/// One portrait the player can choose for a custom leader, with the text that describes it.
/// </summary>
[Serializable]
public class CustomLeaderImageItem
{
    public int id;
    public Sprite leaderArt;
    public LocalizedString leaderImageDescription;
}
