/*
 * Binds three volume sliders, for sounds, dialogs and music, to the profile's audio settings. On
 * enable, each slider and its percent label are loaded from the settings and the sliders start
 * reporting changes. Any change copies all three values back, refreshes the labels and tells the
 * music manager to apply the new volume. The settings are only written out through SaveSessions
 * when the tab is disabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class SoundSettingsTab : SettingsTab
{
    [SerializeField] private TMP_Text soundsVolumeValueText;
    [SerializeField] private Slider soundsVolumeSlider;

    [SerializeField] private TMP_Text dialogsVolumeValueText;
    [SerializeField] private Slider dialogsVolumeSlider;

    [SerializeField] private TMP_Text musicVolumeValueText;
    [SerializeField] private Slider musicVolumeSlider;
    private void OnEnable()
    {
        AudioSettings audioSettings = MainMenuManager.currentProfile.settings.audioSettings;

        soundsVolumeValueText.text = GetFormatedValue(audioSettings.soundsVolume);
        soundsVolumeSlider.value = audioSettings.soundsVolume;

        dialogsVolumeValueText.text = GetFormatedValue(audioSettings.dialogsVolume);
        dialogsVolumeSlider.value = audioSettings.dialogsVolume;

        musicVolumeValueText.text = GetFormatedValue(audioSettings.musicVolume);
        musicVolumeSlider.value = audioSettings.musicVolume;

        // The value each slider passes in is ignored, because ValueChanged rereads all three
        // sliders.
        soundsVolumeSlider.onValueChanged.AddListener((float _) => { ValueChanged(); });
        dialogsVolumeSlider.onValueChanged.AddListener((float _) => { ValueChanged(); });
        musicVolumeSlider.onValueChanged.AddListener((float _) => { ValueChanged(); });
    }
    private void OnDisable()
    {
        MainMenuManager.SaveSessions();
    }
    public override void ValueChanged()
    {
        AudioSettings audioSettings = MainMenuManager.currentProfile.settings.audioSettings;

        audioSettings.soundsVolume = soundsVolumeSlider.value;
        soundsVolumeValueText.text = GetFormatedValue(soundsVolumeSlider.value);

        audioSettings.dialogsVolume = dialogsVolumeSlider.value;
        dialogsVolumeValueText.text = GetFormatedValue(dialogsVolumeSlider.value);

        audioSettings.musicVolume = musicVolumeSlider.value;
        musicVolumeValueText.text = GetFormatedValue(musicVolumeSlider.value);

        MusicManager.Instance.UpdateVolumeSetting();

    }
    private string GetFormatedValue(float value)
    {
        // Volumes are 0–1 fractions shown as whole percents: 0.456 becomes 45.6, and the "0"
        // format rounds it to 46.
        value *= 100;
        return value.ToString("0");
    }

}
