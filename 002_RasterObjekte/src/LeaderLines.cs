/*
 * Stores the dialogue lines of one leader as an asset, grouped by situation. Each property returns
 * a randomly chosen localized line from its group, or "..." when the group is empty. Special
 * peace-rejection and war-declaration lines are looked up by a numeric cause id and return "..."
 * when no entry matches. Reactions to a dead leader are filtered by the leader's enum value and
 * return null when no entry matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(fileName = "Lines for Leader", menuName = "Lines for a leader", order = 51)]
public class LeaderLines : ScriptableObject
{

    [SerializeField] private List<LocalizedString> defaultLines;
    [SerializeField] private List<LocalizedString> firstMeetingLines;
    [SerializeField] private List<LocalizedString> warLines;
    [SerializeField] private List<LocalizedString> peaceAcceptedLines;
    [SerializeField] private List<LocalizedString> peaceRejectedLines;
    [SerializeField] private List<LocalizedString> warDeclarationFromThisLine;
    [SerializeField] private List<LocalizedString> warDeclarationToThisLine;
    [SerializeField] private List<LocalizedString> reactionOverVictoryOverPlayer;
    [SerializeField] private List<LocalizedString> reactionOverDefeatOverPlayer;
    /// <summary>
    /// Each entry holds a causeId and its own set of lines. The first entry with a matching id is
    /// used.
    /// </summary>
    [SerializeField] private List<SpecialLine> peaceRejectionLines;
    [SerializeField] private List<SpecialLine> warDeclarationLines;
    /// <summary>
    /// Entries are keyed by the dead leader. Several entries may share a key, and a random one
    /// among them is chosen.
    /// </summary>
    [SerializeField] private List<enum_localizedString<E_Leader>> otherLeaderDeathReactionForWinner;
    [SerializeField] private List<enum_localizedString<E_Leader>> supportedReactionsOnSelfVictory;

    public string DefaultLine { get { return ReturnRandomLine(defaultLines);} }
    public string FirstMeetingLine { get { return ReturnRandomLine(firstMeetingLines);} }
    public string WarLine { get { return ReturnRandomLine(warLines);} }
    public string PeaceAcceptedLine { get { return ReturnRandomLine(peaceAcceptedLines);} }
    public string PeaceRejectedLine { get { return ReturnRandomLine(peaceRejectedLines);} }
    public string WarDeclarationFromThisLine { get { return ReturnRandomLine(warDeclarationFromThisLine);} }
    public string WarDeclarationToThisLine { get { return ReturnRandomLine(warDeclarationToThisLine);} }
    public string ReactionOverVictoryOverPlayer { get { return ReturnRandomLine(reactionOverVictoryOverPlayer);} }
    public string ReactionOverDefeatOverPlayer { get { return ReturnRandomLine(reactionOverDefeatOverPlayer);} }

    private string ReturnRandomLine(List<LocalizedString> list)
    {
        if (list == null || list.Count == 0) return "...";
        // The integer overload of Random.Range excludes its upper bound. With 3 lines, for
        // example, the index is 0, 1 or 2.
        return list[UnityEngine.Random.Range(0,list.Count)].GetLocalizedString();
    }

    public string GetSpecialPeaceRejectionLine(int causeId)
    {
        return GetRandomLineFromList(causeId, peaceRejectionLines);
    }

    public string GetSpecialWarDeclarationLine(int causeId)
    {
        return GetRandomLineFromList(causeId, warDeclarationLines);
    }

    private string GetRandomLineFromList(int causeId, List<SpecialLine> list)
    {
        // Only the first SpecialLine with a matching causeId is used. Any later duplicates are
        // never reached.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].causeId == causeId)
            {
                return list[i].ReturnRandomLine();
            }
        }
        return "...";
    }

    public string GetReactionOverDiedLeader(E_Leader diedLeader)
    {
        List<enum_localizedString<E_Leader>> randomLine = GetRandomLine(diedLeader, otherLeaderDeathReactionForWinner);
        // Returns null rather than "..." when no entry exists for this leader, so callers must be
        // able to handle null.
        if (randomLine.Count == 0) return null;
        return randomLine[UnityEngine.Random.Range(0,randomLine.Count)].localizedString.GetLocalizedString();
    }

    public string GetVictoryReactionOverDiedLeader(E_Leader diedLeader)
    {
        List<enum_localizedString<E_Leader>> randomLine = GetRandomLine(diedLeader, supportedReactionsOnSelfVictory);
        if (randomLine.Count == 0) return null;
        return randomLine[UnityEngine.Random.Range(0,randomLine.Count)].localizedString.GetLocalizedString();
    }
    /// <summary>
    /// Despite its name, this method makes no random choice. It returns a new list of every entry
    /// for the given leader, and the caller picks from that list.
    /// </summary>
    private List<enum_localizedString<E_Leader>> GetRandomLine(E_Leader diedLeader, List<enum_localizedString<E_Leader>> listToChooseFrom)
    {
        List<enum_localizedString<E_Leader>> localizedStrings = new List<enum_localizedString<E_Leader>>();
        for (int i = 0; i < listToChooseFrom.Count; i++)
        {
            if (listToChooseFrom[i].enumVariable == diedLeader)
            {
                localizedStrings.Add(listToChooseFrom[i]);
            }
        }
        return localizedStrings;
    }

}
