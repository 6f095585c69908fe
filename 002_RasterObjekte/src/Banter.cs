using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

/// <summary>
/// A short exchange of lines between characters of two teams. A battle start banter plays when every
/// character of team one stands on one side and every character of team two on the other.
/// </summary>
[CreateAssetMenu(fileName = "Banter", menuName = "Banter", order = 51)]
public class Banter : ScriptableObject
{
    [Serializable]
    public class BanterItem
    {
        public GameId character;
        public LocalizedString subtitle;
        public LocalizedAudioClip audio;
        /// <summary>
        /// Filled only for banters built at run time (mods); otherwise subtitle and audio are used.
        /// </summary>
        public LocalizedAudioHolder runtimeLine;
    }

    [SerializeField] private List<GameId> bantingCharactersOnTeamOne = new List<GameId>();
    [SerializeField] private List<GameId> bantingCharactersOnTeamTwo = new List<GameId>();
    [SerializeField] private List<BanterItem> banters = new List<BanterItem>();

    public List<GameId> BantingCharactersOnTeamOne { get => bantingCharactersOnTeamOne; set => bantingCharactersOnTeamOne = value; }
    public List<GameId> BantingCharactersOnTeamTwo { get => bantingCharactersOnTeamTwo; set => bantingCharactersOnTeamTwo = value; }
    public List<BanterItem> Banters { get => banters; set => banters = value; }
}
