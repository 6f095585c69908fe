/*
 * Feedback panel that forwards thumbs-up or thumbs-down and text feedback to an
 * IFeedbackRecievable component. Awake resets the panel to its asking state. A boolean press
 * forwards the choice, then either swaps the two buttons for the detailed-feedback button or locks
 * them, depending on allowDetailedFeedback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Localization;
using TMPro;

public class AIFeedback : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject aiComponent;
    [SerializeField] private TMP_Text mainText;
    [SerializeField] private Button goodFeedbackButton;
    [SerializeField] private Button badFeedbackButton;
    [SerializeField] private Button detailedFeedbackButton;

    [Space]
    [Header("Settings")]
    [SerializeField] private bool allowDetailedFeedback = true;


    [SerializeField] private LocalizedString askingForFeedbackString;
    [SerializeField] private LocalizedString feedbackRecievedString;

    private void Awake()
    {
        mainText.text = askingForFeedbackString.GetLocalizedString();

        goodFeedbackButton.gameObject.SetActive(true);
        badFeedbackButton.gameObject.SetActive(true);

        goodFeedbackButton.interactable = true;
        badFeedbackButton.interactable = true;

        detailedFeedbackButton.gameObject.SetActive(false);

        // With no reference set, the receiver is looked up on this same GameObject.
        if (aiComponent == null)
        {
            aiComponent = gameObject;
        }
    }

    public void BooleanFeedbackButtonPressed(bool isGoodFeedback)
    {
        // The receiver is fetched on every press, so it can be added or swapped at runtime.
        var feedbackReceiver = aiComponent.GetComponent<IFeedbackRecievable>();

        if (feedbackReceiver == null)
        {
            Debug.LogError("The aiComponent does not implement IFeedbackRecievable.");
            return;
        }

        feedbackReceiver.RecieveBooleanFeedback(isGoodFeedback);

        // Hiding the buttons stops a second vote; without detailed feedback they stay visible but
        // disabled.
        if (allowDetailedFeedback)
        {
            goodFeedbackButton.gameObject.SetActive(false);
            badFeedbackButton.gameObject.SetActive(false);

            detailedFeedbackButton.gameObject.SetActive(true);
        }
        else
        {
            goodFeedbackButton.interactable = false;
            badFeedbackButton.interactable = false;
        }
        
        // An unset confirmation string leaves the asking text in place.
        if (!feedbackRecievedString.IsEmpty)
        {
            mainText.text = feedbackRecievedString.GetLocalizedString();
        }
    }

    public void StringFeedbackButtonPressed()
    {
        var feedbackReceiver = aiComponent.GetComponent<IFeedbackRecievable>();

        // The text sent is always empty; nothing is read from the UI here.
        var stringFeedback = "";

        if (feedbackReceiver == null)
        {
            Debug.LogError("The aiComponent does not implement IAIFeedbackDataProducable.");
            return;
        }

        feedbackReceiver.RecieveStringFeedback(stringFeedback);
    }
}
