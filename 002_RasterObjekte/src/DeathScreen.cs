/*
 * Shows a death panel for a unit, filling in its name and art, playing a sound at the current
 * profile's sounds volume, and hiding the panel four seconds later.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DeathScreen : MonoBehaviour
{
    [SerializeField] private TMP_Text characterNameText;
    [SerializeField] private Image characterArt;
    [SerializeField] private AudioSource audioSource;

    public void Initialize(Unit diedUnit, Unit reactedUnit=null)
    {
        UnitInfo diedUnitInfo = diedUnit.GetUnitInfo();
        characterNameText.text = diedUnitInfo.UnitName ?? "";

        // Falls back to the regular art when the unit has no death art.
        if (diedUnitInfo.DeathArt == null)
        {
            characterArt.sprite = diedUnitInfo.Art;
        }
        else
        {
            characterArt.sprite = diedUnitInfo.DeathArt;
        }

        audioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.soundsVolume;
        audioSource.Play();

        // Close is found by its name string, so renaming that method stops the panel from hiding.
        Invoke("Close", 4);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    void Start()
    {
        
    }


    void Update()
    {
        
    }
}
