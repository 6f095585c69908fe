/*
 * Serializable entry that pairs a cause id with localized peace rejection lines, one of which is
 * picked at random when asked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
[System.Serializable]
public struct SpecialLine
{
    public int causeId; // ID вызвавшего события
    public string description; //для логов
    public List<LocalizedString> peaceRejectionLines;
    public string ReturnRandomLine()
    {
        if (peaceRejectionLines == null || peaceRejectionLines.Count == 0)
        {
            // A missing or empty list returns a placeholder instead of throwing.
            return "...";
        }
        int index = Random.Range(0, peaceRejectionLines.Count);
        return peaceRejectionLines[index].GetLocalizedString();
    }
}
