/*
 * Plays a randomly chosen click sound through an audio source whenever the button is clicked.
 * Awake fills in missing references: the button from this object, and the source from a scene
 * object found by name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ClickableSound : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private List<AudioClip> audioClips;
    [SerializeField] private Button button;


    /// <summary>
    /// The listener is added only when a button was found; without one, nothing here ever calls
    /// PlayRandomClip.
    /// </summary>
    private void Awake()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        if (audioSource == null)
        {
            audioSource = GameObject.Find("Persistent Audio Source").GetComponent<AudioSource>();
        }
        if (button != null)
        {
            button.onClick.AddListener(PlayRandomClip);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void PlayRandomClip()
    {
        if (audioClips != null && audioClips.Count > 0)
        {

            audioSource.clip = audioClips[Random.Range(0, audioClips.Count)];
        }
        else
        {
            // With no clips assigned, the shared default list is adopted and kept for later
            // clicks. In both branches the volume comes from the current profile's sound setting.
            audioClips = ResourcesManager.Instance.CommonButtonClickSounds;
            Debug.Log("Не было звука, поэтому ищем в RM.");
            audioSource.clip = audioClips[Random.Range(0, audioClips.Count)];
        }

        audioSource.volume = MainMenuManager.currentProfile.settings.audioSettings.soundsVolume;
        audioSource.Play();
    }
}
