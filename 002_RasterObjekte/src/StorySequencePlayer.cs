/*
 * Steps through the StoryPlayer children under sequenceRoot, showing one at a time and updating an
 * n/total counter. StartSequence opens the window if there is one and moves to the first entry.
 * Calling Next on the last entry raises storyfinishedPlaying, then closes the window, or destroys
 * this object if there is no window.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class StorySequencePlayer : MonoBehaviour
{
    [SerializeField] GameObject sequenceRoot;
    [SerializeField] StandartWindow standartWindow;
    [SerializeField] List<StoryPlayer> storyPlayers = new();

    [SerializeField] TMP_Text counterText;
    [SerializeField][Range(0, 50)]
    int currentIndex;
    public UnityEvent storyfinishedPlaying;
    public void StartSequence()
    {
        if (standartWindow != null)
        {
            standartWindow.Open();
        }
        // -1 means nothing is shown yet, so the following Next shows index 0 without hiding
        // anything.
        currentIndex = -1;
        Next();
    }
    public void EndSequence()
    {
        storyfinishedPlaying.Invoke();
        if (standartWindow != null)
        {
            standartWindow.ForceClose();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void Next()
    {
        // On the last index Next ends the sequence; with an empty list, -1 equals Count - 1, so it
        // ends at once.
        if (currentIndex != storyPlayers.Count - 1)
        {
            if (currentIndex != -1)
            {
                HideStoryPlayer(currentIndex);
            }
            ShowStoryPlayer(++currentIndex);
            if (counterText != null)
            {
                // The counter is one-based: index 2 of 5 entries reads 3/5.
                counterText.text = string.Format("{0}/{1}", currentIndex + 1, storyPlayers.Count);
            }
        }
        else
        {
            Debug.Log("Конец Последовательности");
            EndSequence();

        }
    }
    public void Previous()
    {
        if (currentIndex != 0)
        {
            HideStoryPlayer(currentIndex);
            ShowStoryPlayer(--currentIndex);
            if (counterText != null)
            {
                counterText.text = string.Format("{0}/{1}", currentIndex + 1, storyPlayers.Count);
            }
        }
        else
        {
            Debug.Log("Начало Последовательности");

        }
    }
    void ShowStoryPlayer(int i)
    {
        storyPlayers[i].gameObject.SetActive(true);
        storyPlayers[i].Play();
    }
    void HideStoryPlayer(int i)
    {
        storyPlayers[i].Hide();
    }
    void Start()
    {
        standartWindow = GetComponent<StandartWindow>();
    }
    void Awake()
    {
        // Inactive children are included, so entries stay collected even while they are inactive,
        // before ShowStoryPlayer turns them on.
        storyPlayers = sequenceRoot.GetComponentsInChildren<StoryPlayer>(true).ToList();
        standartWindow = GetComponent<StandartWindow>();
    }
    // Update is called once per frame
    void Update()
    {
        
        
    }
}
/// <summary>
/// Plain record of an event id, the turn it happened on and the leader it benefited.
/// </summary>
public class OccurredErasEventReport
{
    public string eventId;
    public int turnOfOccurrence;
    public E_Leader benefitedleader;
}
