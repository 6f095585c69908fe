/*
 * Shows two fixed answer options and, when allowed, a custom text option, and turns a choice into
 * UnityEvents. Initialize sets the option texts and shows or hides the custom option through the
 * AllowAICustomChoice setter. SelectOption fires the first or second option event for indices 0
 * and 1. Any other index means the custom answer, which fires only when its text is non-empty and
 * then raises the input blocker.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class PlayerChoiceInput : MonoBehaviour
{
    [SerializeField] private bool allowAICustomChoice;
    public bool AllowAICustomChoice
    {
        get => allowAICustomChoice;
        private set
        {
            // The setter keeps the custom option container's visibility in step with the flag.
            allowAICustomChoice = value;
            if (allowAICustomChoice)
                customOptionContainer.SetActive(true);
            else
                customOptionContainer.SetActive(false);
        }
    }

    [Header("Events")] [SerializeField] UnityEvent option1Selected;
    [SerializeField] UnityEvent option2Selected;
    [SerializeField] UnityEvent customOptionSelected;
    [SerializeField] public UnityEvent answerRecieved;

    [Header("Objects")] [SerializeField] TMP_Text option1Text;
    [SerializeField] TMP_Text option2Text;
    [SerializeField] GameObject customOptionContainer;
    [SerializeField] TMP_Text option3CustomText;
    [SerializeField] GameObject aiWorkingInputBlocker;

    private void Start()
    {
        aiWorkingInputBlocker.SetActive(false);
    }

    public void Initialize(string option1Text, string option2Text, bool allowAICustomChoice)
    {
        this.option1Text.text = option1Text;
        this.option2Text.text = option2Text;
        AllowAICustomChoice = allowAICustomChoice;
    }

    void Update()
    {
    }

    public void SelectOption(int optionIndex)
    {
        switch (optionIndex)
        {
            case 0:
                option1Selected?.Invoke();
                break;
            case 1:
                option2Selected?.Invoke();
                break;
            default:
                // Zero-width spaces are stripped first, so text made only of them counts as empty
                // and nothing happens.
                if (string.IsNullOrEmpty(option3CustomText.text?.Replace("\u200B", "")))
                    return;
                // The blocker is shown before the event fires; nothing in this class hides it
                // again after Start.
                aiWorkingInputBlocker.SetActive(true);
                customOptionSelected?.Invoke();
                break;
        }
    }
}
