/*
 * Fills and opens a window announcing that a hero joined either the player or a rival leader,
 * using a HeroEventReport. Open looks the hero up by id and sets the result line, name, quoted
 * joining line and portrait. It then opens the StandartWindow on this object and plays the hero's
 * universal audio line.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;

/// <summary>
/// A hero's outcome for the player: collected, missed to another leader, or died.
/// CharacterStatusView picks its texts and colours by this value.
/// </summary>
public enum CharacterCollectionData
{
    Collected, // Collected
    Missed, // Missed
    Died // Died
}

public class CharacterResourceBasedEventUI : MonoBehaviour
{
    [SerializeField] private TMPro.TMP_Text resultHintText;
    [SerializeField] private TMPro.TMP_Text unitNameText;
    [SerializeField] private TMPro.TMP_Text unitLineText;
    [SerializeField] private UnityEngine.UI.Image unitArt;

    [SerializeField] private AudioSource audioSource;

    private void Start()
    {

    }

    private void Update()
    {
    }

    public void Open(HeroEventReport eventInfo)
    {
        ResourcesManager resMan = ResourcesManager.Instance;
        UnitInfo hero = resMan.GetUnitInfo(eventInfo.HeroInQuestion);

        // Any leader other than the player means the hero went to a rival, shown in red with that
        // leader's name.
        if (eventInfo.LatestOccurrenceReport.benefitedleader != E_Leader.Player)
        {
            resultHintText.color = Color.red;
            // The {name} smart variable receives the rival leader's display name.
            resultHintText.text = new LocalizedString("UI", "A character joins another leader!")
            {
                {"name", new StringVariable(){Value = GameManager.Instance.GetLeaderDisplayName(eventInfo.LatestOccurrenceReport.benefitedleader) } }
            }.GetLocalizedString();
        }
        else
            resultHintText.text = resMan.GetLocilizedString("UI", "A character joins you!");

        unitNameText.text = hero.UnitName;
        unitLineText.text = "\"" + eventInfo.JoiningLine.GetLocalizedString() + "\"";
        unitArt.sprite = hero.Icon;

        GetComponent<StandartWindow>().Open();
        hero.PlayUniversalAudioLine(audioSource);
    }
}
