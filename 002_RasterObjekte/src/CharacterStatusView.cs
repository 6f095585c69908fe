/*
 * Shows whether one hero, characterToCheck, ended up with the player, with another leader, or
 * dead, by searching the armies in the current game session. When autoActivate is set, Check runs
 * on every enable and decides the state. It passes the state to Initialize, which sets the
 * localized verdict, the hint and the colours for that state. When the hero is found nowhere, the
 * whole object is deactivated.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

public class CharacterStatusView : MonoBehaviour
{
    [Header("Object References")]
    [SerializeField] private TMPro.TMP_Text verdictText;
    [SerializeField] private TMPro.TMP_Text hintText;
    [SerializeField] private UnityEngine.UI.Image backgroundImage;

    [Header("Settings")]
    [SerializeField] private bool autoActivate;
    [SerializeField] private LocalizedString collectedLS;
    [SerializeField] private LocalizedString missedLS;
    [SerializeField] private LocalizedString diedLS;
    [SerializeField] private LocalizedString collectedHintLS;
    [SerializeField] private LocalizedString missedHintLS;
    [SerializeField] private LocalizedString diedHintLS;
    [SerializeField] public UnitInfo characterToCheck;
    [Tooltip("enum + backgroundColor + textColor")]
    [SerializeField] private List<DataHolder<CharacterCollectionData, Color, Color>> colorData;

    private void Start()
    {

    }

    private void OnEnable()
    {
        if (autoActivate)
        {
            Check();
        }
    }

    public void Check()
    {
        // The search order matters. It checks the player's living units, then the player's dead
        // heroes, then each country in session order, and stops at the first match. Matches
        // compare UnitInfo references, so the same asset must be assigned to characterToCheck.
        Army playerArmy = GameManager.Instance.gameSession.GetSingleplayerPlayerCountry().Army;

        // Check Collected
        if (playerArmy.Units.Find(item => item.GetUnitInfo() == characterToCheck) != null)
        {
            Initialize(CharacterCollectionData.Collected, "");
            return;
        }

        // Check Died
        else if (playerArmy.DiedHeroes.Find(item => item.GetUnitInfo() == characterToCheck) != null)
        {
            Initialize(CharacterCollectionData.Died, "");
            return;
        }

        foreach (Country country in GameManager.Instance.gameSession.Countries)
        {
            // Check Missed
            if (country.Army.Units.Find(item => item.GetUnitInfo() == characterToCheck) != null)
            {
                Initialize(CharacterCollectionData.Missed, country.Leader.LeaderName);
                return;
            }
            // Check Died
            else if (country.Army.DiedHeroes.Find(item => item.GetUnitInfo() == characterToCheck) != null)
            {
                Initialize(CharacterCollectionData.Died, "");
                return;
            }
        }

        // Once hidden, the object runs Check again only if it is re-enabled while autoActivate is
        // on.
        gameObject.SetActive(false);
    }

    public void Initialize(CharacterCollectionData characterCollectionData, string leaderName)
    {
        var colors = colorData.Find(item => item.x == characterCollectionData);
        switch (characterCollectionData)
        {
            case CharacterCollectionData.Collected:
                verdictText.text = collectedLS.GetLocalizedString();
                hintText.text = collectedHintLS.GetLocalizedString();
                // The colours are the colorData entry whose enum field x is the state.
                verdictText.color = colors.z;
                hintText.color = colors.z;
                backgroundImage.color = colors.y;
                break;
            case CharacterCollectionData.Missed:
                verdictText.text = missedLS.GetLocalizedString();
                // The missed hint's smart string receives the leader name through the variable
                // named 0; the other states ignore leaderName.
                missedHintLS["0"] = new StringVariable() { Value = leaderName };
                hintText.text = missedHintLS.GetLocalizedString();
                verdictText.color = colors.z;
                hintText.color = colors.z;
                backgroundImage.color = colors.y;
                break;
            case CharacterCollectionData.Died:
                verdictText.text = diedLS.GetLocalizedString();
                hintText.text = diedHintLS.GetLocalizedString();
                verdictText.color = colors.z;
                hintText.color = colors.z;
                backgroundImage.color = colors.y;
                break;
        }
    }
}
