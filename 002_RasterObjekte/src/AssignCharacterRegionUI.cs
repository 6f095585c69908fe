/*
 * Shows and edits one character slot of a district, with the serialized mode choosing the
 * governor, searcher or hospital slot. Open stores the district and draws its cached occupant. The
 * add button opens the army picker, NewCharacterAssigned clears the old occupant, writes the new
 * one with the mode's turn delay and closes the picker, and RemoveCurrentCharacter empties the
 * slot. Each of these paths ends in Refresh, which redraws the name, effect text, icons and
 * buttons, then the delay counter and, in searcher mode, the search progress, and finally raises
 * mainInfoChanged. The district field is shared state that Open must set before the other members
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class AssignCharacterRegionUI : MonoBehaviour
{



    
    /// <summary>
    /// Set per panel in the inspector and read by every switch below; an unknown value logs an
    /// error or falls back to the governor-style text.
    /// </summary>
    [SerializeField] CharacterRegionAssignment mode;
    public CharacterRegionAssignment Mode { get => mode; private set => mode = value; }
    
    [Header("Common")]
    [SerializeField] GameObject rootGameObject;
    [SerializeField] TMP_Text characterNameText;
    [SerializeField] TMP_Text effectText;
    [SerializeField] Image characterIcon;
    [SerializeField] GameObject plusIcon;
    [SerializeField] Button addCharacterButton;
    [SerializeField] EventTrigger deleteCharacterTrigger;
    [SerializeField] GameObject deleteCharacterIcon;
    [SerializeField] TheArmyUI theArmyUI;
    [SerializeField] StandartWindow theArmyUIStandartWindow;
    [SerializeField] AudioSource audioSource;
    
    public TheArmyUI TheArmyUI => theArmyUI;
    public AudioSource AudioSource => audioSource;

    /// <summary>
    /// Shown as the character name whenever the slot is empty.
    /// </summary>
    [SerializeField] UnityEngine.Localization.LocalizedString noneCharacterString;
    

    
    [Header("Delay UI")]
    [SerializeField] GameObject searchPauseContainer;
    [SerializeField] TMP_Text pauseTurnsText;

    [Header("For Governor UI Mode")]
    [SerializeField] UnityEngine.Localization.LocalizedString defaultHintString;

    [Header("For Searcher UI Mode")]
    [SerializeField] UnityEngine.Localization.Components.LocalizeStringEvent searchProgressLocalizedTextEvent;
    [SerializeField] GameObject searchProgressContainer;
    [SerializeField] UnityEngine.Localization.LocalizedString searchCompleteString;
    [SerializeField] UnityEngine.Localization.LocalizedString searchSpeedString;






    /// <summary>
    /// Set only by Open and null before that; CanAssignInCurrentMode, RefreshDelayInfo and
    /// IsCharacterAssignedInCurrentMode treat null as no district.
    /// </summary>
    District district;
    public District District { get => district; private set => district = value; }



    /// <summary>
    /// Проверяет, назначен ли персонаж в области в текущем режиме
    /// </summary>
    public bool CheckCharacterAssigned(GameId characterId)
    {
        // Compares the id stored in this mode's slot with characterId; an unknown mode falls
        // through to the error log and returns false.
        switch (mode)
        {
            case CharacterRegionAssignment.Governor:
                return district.districtInfo.AssignedGovernor == characterId;
            case CharacterRegionAssignment.Searcher:
                return district.districtInfo.AssignedSearcher == characterId;
            case CharacterRegionAssignment.Hospital:
                return district.districtInfo.AssignedHospitalResident == characterId;
        }

        Debug.LogError("Unknown placement");
        return false;
    }

    /// <summary>
    /// Кнопка добавления персонажа
    /// </summary>
    public void AddCharacterButtonPressed()
    {
        // In searcher mode a finished artifact search blocks the picker; the other modes always
        // pass.
        if (!CanAssignInCurrentMode()) return;
        // The current character stays until the picker assigns another, so closing it without a
        // choice keeps the slot as it was.
        TheArmyUI.Initialize(GameManager.Instance.gameSession.GetCurrentCountry, null, this);
    }
    /// <summary>
    /// Скрывает окно управителя
    /// </summary>
    public void Close()
    {
        rootGameObject.SetActive(false);
    }

    public void Open(District district) 
    {
        rootGameObject.SetActive(true);
        // Stored before Refresh because the hint, delay and progress helpers all read it; an
        // unknown mode shows the empty state.
        this.district = district;
        switch (mode)
        {
            case CharacterRegionAssignment.Governor:
                Refresh(district.districtInfo.AssignedGovernorCached);
                break;
            case CharacterRegionAssignment.Searcher:
                Refresh(district.districtInfo.AssignedSearcherCached);
                break;
            case CharacterRegionAssignment.Hospital:
                Refresh(district.districtInfo.AssignedHospitalResidentCached);
                break;
            default:
                Refresh(null);
                break;
        }
    }


    /// <summary>
    /// Убираем текущего персонажа области в текущем режиме
    /// </summary>
    public void RemoveCurrentCharacter()
    {
        // Each branch passes a null character and a zero delay to SetAssignment for its own slot;
        // Refresh(null) then draws the empty state.
        switch (mode)
        {
            case CharacterRegionAssignment.Governor:
                district.districtInfo.SetAssignment(CharacterRegionAssignment.Governor, null, 0);
                break;
            case CharacterRegionAssignment.Searcher:
                district.districtInfo.SetAssignment(CharacterRegionAssignment.Searcher, null, 0);
                break;
            case CharacterRegionAssignment.Hospital:
                district.districtInfo.SetAssignment(CharacterRegionAssignment.Hospital, null, 0);
                break;
            default:
                Debug.LogError("Unknown placement");
                break;
        }

        Refresh(null);
    }

    /// <summary>
    /// Метод, что назначает юнита в окне ассайна управителя
    /// </summary> 
    public void NewCharacterAssigned(Unit unit)
    {
        // Checked before removal, so a searcher on a completed search is neither replaced nor
        // cleared on this path.
        if (!CanAssignInCurrentMode()) return;
        // The previous occupant is always cleared first, and a null unit leaves the slot empty.
        // This call already runs Refresh(null), so Refresh and mainInfoChanged run twice per
        // assignment.
        RemoveCurrentCharacter();
        if (unit != null)
        {
            switch (mode)
            {
                case CharacterRegionAssignment.Governor:
                    district.districtInfo.SetAssignment(CharacterRegionAssignment.Governor, unit.DefinitionId, GetAssignmentTurnsDelay());
                    break;
                case CharacterRegionAssignment.Searcher:
                    // Passes the game-wide default requirement before the searcher is set, the
                    // same call RefreshSearchProgressInfo makes before it reads progress.
                    district.districtInfo.EnsureArtifactSearchRequired(GameManager.Instance.ArtifactSearchRequiredDefault);
                    district.districtInfo.SetAssignment(CharacterRegionAssignment.Searcher, unit.DefinitionId, GetAssignmentTurnsDelay());
                    break;
                case CharacterRegionAssignment.Hospital:
                    district.districtInfo.SetAssignment(CharacterRegionAssignment.Hospital, unit.DefinitionId, GetAssignmentTurnsDelay());
                    break;
                default:
                    Debug.LogError("Unknown placement");
                    break;
            }

            // Plays the unit's universal audio line through this panel's AudioSource, only when a
            // real unit was chosen.
            unit.GetUnitInfo().PlayUniversalAudioLine(audioSource);
        }
        // The picker window is closed whether or not a unit was given.
        theArmyUIStandartWindow.CloseRequest();
        Refresh(unit);
    }
    
    /// <summary>
    /// Обновление, что актуализирует состояние окна согласно данным области (назначение/убирание)
    /// </summary>
    public void Refresh(Unit unit)
    {
        // Empty slot: the add button follows CanAssignInCurrentMode, so a completed search shows
        // the plus icon with the button disabled.
        if (unit == null)
        {
            characterNameText.text = noneCharacterString.GetLocalizedString();
            effectText.text = GetLocalizedDefaultHintText();
            characterIcon.gameObject.SetActive(false);
            plusIcon.SetActive(true);
            bool canAssign = CanAssignInCurrentMode();
            addCharacterButton.interactable = canAssign;
            deleteCharacterTrigger.enabled = false;
            deleteCharacterIcon.gameObject.SetActive(false);
        }
        else
        {
            characterNameText.text = unit.GetUnitInfo().UnitName;
            switch (mode)
            {
                case CharacterRegionAssignment.Governor:
                    effectText.text = unit.GetUnitInfo().GetAssignmentEffectText();
                    break;
                case CharacterRegionAssignment.Searcher:
                    effectText.text = GetSearcherEffectText(unit);
                    break;
                case CharacterRegionAssignment.Hospital:
                    effectText.text = GetLocalizedDefaultHintText();
                    break;
                default:
                    effectText.text = unit.GetUnitInfo().GetAssignmentEffectText();
                    break;
            }
            plusIcon.SetActive(false);
            characterIcon.gameObject.SetActive(true);
            characterIcon.sprite = unit.GetUnitInfo().Icon;
            // Occupied slot: the add button stays enabled so the occupant can be swapped, and the
            // delete trigger becomes active.
            addCharacterButton.interactable = true;
            deleteCharacterTrigger.enabled = true;
            deleteCharacterIcon.gameObject.SetActive(false);
        }

        // Both branches reach these steps; they read the district, not the unit.
        RefreshDelayInfo();
        RefreshSearchProgressInfo();
        GameManager.Instance.mainInfoChanged?.Invoke();
    }

    /// <summary>
    /// Returns the hint text shown for the current mode when no character details apply.
    /// </summary>
    private string GetLocalizedDefaultHintText()
    {
        switch (mode)
        {
            case CharacterRegionAssignment.Governor:
                return defaultHintString.GetLocalizedString();
            case CharacterRegionAssignment.Searcher:
                // Completed-search text takes priority. Otherwise the per-turn gold cost is
                // written into the cost variable before formatting.
                if (district != null && district.districtInfo.IsArtifactSearchComplete)
                    return searchCompleteString.GetLocalizedString();
                defaultHintString["cost"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = GameManager.Instance.ArtifactSearchGoldCostPerTurn.ToString() };
                return defaultHintString.GetLocalizedString();
            case CharacterRegionAssignment.Hospital:
                // The hospital hint gets the per-turn defence heal through the heal variable.
                defaultHintString["heal"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = GameManager.Instance.HospitalDefenceHealPerTurn.ToString() };
                return defaultHintString.GetLocalizedString();
            default:
                return defaultHintString.GetLocalizedString();
        }
    }

    private string GetSearcherEffectText(Unit unit)
    {
        // Builds two lines: the unit's search speed, then the shared hint with the gold cost. A
        // speed of 2.5 is inserted as "2.5".
        defaultHintString["cost"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = GameManager.Instance.ArtifactSearchGoldCostPerTurn.ToString() };
        searchSpeedString["speed"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable { Value = FormatSearchNumber(unit.GetUnitInfo().ArtifactSearchSpeed) };
        return searchSpeedString.GetLocalizedString() + "\n" + defaultHintString.GetLocalizedString();
    }

    /// <summary>
    /// Refreshes the artifact search progress text (current and required values).
    /// </summary>
    private void RefreshSearchProgressInfo()
    {
        // Other modes leave the progress text untouched.
        if (mode != CharacterRegionAssignment.Searcher)
            return;

        var localizedTextEvent = searchProgressLocalizedTextEvent;
        // Ensures a requirement exists before reading. The max shown is the district's effective
        // requirement computed against the game default.
        district.districtInfo.EnsureArtifactSearchRequired(GameManager.Instance.ArtifactSearchRequiredDefault);
        localizedTextEvent.StringReference["current"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable
        {
            Value = FormatSearchNumber(district.districtInfo.ArtifactSearchProgress)
        };
        localizedTextEvent.StringReference["max"] = new UnityEngine.Localization.SmartFormat.PersistentVariables.StringVariable
        {
            Value = FormatSearchNumber(district.districtInfo.GetEffectiveArtifactSearchRequired(GameManager.Instance.ArtifactSearchRequiredDefault))
        };
        // Redraws the text so the new current and max variables take effect.
        localizedTextEvent.RefreshString();
    }

    /// <summary>
    /// Formats artifact search values as non-negative invariant-culture numbers.
    /// </summary>
    private static string FormatSearchNumber(float value)
    {
        // Negative values become "0", 7 becomes "7" and 12.5 becomes "12.5"; the invariant culture
        // always uses a dot as decimal separator.
        return Mathf.Max(0f, value).ToString("0.##", CultureInfo.InvariantCulture);
    }

    public int GetAssignmentTurnsDelay()
    {
        // Falls back to 0 when no GameManager instance exists.
        return GameManager.Instance == null ? 0 : GameManager.Instance.GetAssignmentTurnsDelay(mode);
    }

    /// <summary>
    /// A completed search remains assigned, but it no longer accepts new work.
    /// </summary>
    public bool CanAssignInCurrentMode()
    {
        // False only in searcher mode with a known district whose search is complete; governor and
        // hospital modes, and a null district, always return true.
        return mode != CharacterRegionAssignment.Searcher || district == null || !district.districtInfo.IsArtifactSearchComplete;
    }

    /// <summary>
    /// Обновляет отображение оставшихся ходов задержки назначения
    /// </summary>
    private void RefreshDelayInfo()
    {
        if (searchPauseContainer == null || pauseTurnsText == null) return;
        
        // With a delay of 3 and 2 turns left on an assigned slot the label reads "2/3"; with 0
        // turns left or no occupant the container is hidden.
        int maxValue = GetAssignmentTurnsDelay();
        int remaining = district == null ? 0 : district.districtInfo.GetAssignmentTurnsDelayRemaining(mode);
        bool isActive = IsCharacterAssignedInCurrentMode() && remaining > 0;
        
        searchPauseContainer.SetActive(isActive);
        if (!isActive) return;
        
        pauseTurnsText.text = $"{remaining}/{maxValue}";
    }

    private bool IsCharacterAssignedInCurrentMode()
    {
        // A missing district counts as unassigned; otherwise the mode's stored id must pass
        // HasValidValue.
        if (district == null) return false;
        switch (mode)
        {
            case CharacterRegionAssignment.Governor:
                return district.districtInfo.AssignedGovernor.HasValidValue();
            case CharacterRegionAssignment.Searcher:
                return district.districtInfo.AssignedSearcher.HasValidValue();
            case CharacterRegionAssignment.Hospital:
                return district.districtInfo.AssignedHospitalResident.HasValidValue();
            default:
                return false;
        }
    }
    /// <summary>
    /// Извлекаем управителя области из массива юнитов по id
    /// </summary>
    [Obsolete]
    public static Unit FindAGovernorInTheRegion(System.Collections.Generic.List<Unit> charactersToCheck, District district)
    {
        // Returns the district's cached governor; the charactersToCheck list is not read.
        return district.districtInfo.AssignedGovernorCached;
    }
}
