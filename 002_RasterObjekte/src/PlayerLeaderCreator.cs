/*
 * Lets the player describe a leader in free text and asks an AI service to turn it into a name and
 * lore, then hands the result to NewGameStartedSetUp. While the panel is open, a looping tween
 * chain fades through localized example texts, and the player can copy the shown one into the
 * input. Start disables the input and the create button when the profile's AI setting is off.
 * Generate blocks input and sends the localized prompt with the player's text. AnswerRecieved
 * either reports an error and unblocks input, or passes on a reduced leader record.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat.PersistentVariables;
using UnityEngine.UI;

public class PlayerLeaderCreator : MonoBehaviour, IAIAnswerRecievable
{
    [SerializeField] TMP_InputField leaderStoryInputField;
    [SerializeField] GameObject inputBlocker;
    [SerializeField] private TMP_Text errorTextAIDisabled;
    [SerializeField] private Button createButton;
    [SerializeField] ButtonHoverEffect createButtonHoverEffect;
    [SerializeField] NewGameStartedSetUp newGameStartedSetUp;


    [Header("ExampleTexts")]
    [SerializeField] private List<LocalizedString> exampleTexts;
    /// <summary>
    /// Starts at -1 so that the first cycle advances it to index 0.
    /// </summary>
    [SerializeField] private int exampleTextIndex = -1;
    [SerializeField] private float changeInterval = 5f;
    [SerializeField] private TMP_Text currentExampleText;
    Tween exampleTextTween;

    [Header("Prompts")]
    [SerializeField] LocalizedString mainCreationPrompt;
    [SerializeField] string mainCreationPromptJsonSchema;
    [SerializeField] CustomLeaderImageSO customLeaderImageSO;

    void Start()
    {
        StartTween();

        if (AIFeaturesEnabled())
        {
            errorTextAIDisabled.gameObject.SetActive(false);
            createButtonHoverEffect.enabled = true;
            createButton.interactable = true;
            leaderStoryInputField.interactable = true;
        }
        else
        {
            errorTextAIDisabled.gameObject.SetActive(true);
            createButtonHoverEffect.enabled = false;
            createButton.interactable = false;
            leaderStoryInputField.interactable = false;
        }
    }

    public void StartTween()
    {
        StopTween();
        // Calling StopTween first keeps two example cycles from running at once.
        exampleTextTween = DOVirtual.DelayedCall(0f, () =>
        {
            CycleExampleText();
        });
    }

    public void StopTween()
    {
        if (exampleTextTween != null && exampleTextTween.IsActive())
        {
            // Kill(false) stops the tween without running its OnComplete, so no further step is
            // scheduled from it.
            exampleTextTween.Kill(false);
            exampleTextTween = null;
        }
    }

    private void CycleExampleText()
    {
        // Fade out the current text
        exampleTextTween = currentExampleText
            .DOFade(0f, 0.40f)
            .SetEase(Ease.OutSine)
            .OnComplete(() =>
            {
                // Wraps the index, so with three examples it runs 0, 1, 2, 0. The list must not be
                // empty, because the modulo divides by its count.
                exampleTextIndex = (exampleTextIndex + 1) % exampleTexts.Count;
                currentExampleText.text = exampleTexts[exampleTextIndex].GetLocalizedString();

                currentExampleText
                .DOFade(1f, 0.5f)
                .OnComplete(() =>
                {
                    // After the fade-in, waiting changeInterval seconds (5 by default) before the
                    // next fade-out keeps the loop going until it is stopped.
                    exampleTextTween = DOVirtual.DelayedCall(changeInterval, CycleExampleText);
                });
            });
    }

    public void ApplyCurrentExampleText()
    {
        // Relies on exampleTextIndex being valid, which holds only after the first cycle step has
        // moved it from -1.
        leaderStoryInputField.text = exampleTexts[exampleTextIndex].GetLocalizedString();
    }

    public void Generate()
    {
        // Whitespace-only text counts as empty and is rejected before any request is made.
        if (string.IsNullOrEmpty(leaderStoryInputField.text.Trim()))
        {
            APIManager.Instance.ShowErrorMessage("Empty");
            return;
        }

        // Block input while waiting for the AI response
        inputBlocker.SetActive(true);
        // The raw, untrimmed input becomes the prompt's playerText variable.
        mainCreationPrompt["playerText"] = new StringVariable { Value = leaderStoryInputField.text };
        APIManager.Instance.RequestAITextHelp(mainCreationPrompt.GetLocalizedString(), AnswerRecieved, null);
    }

    public void Skip()
    {
        newGameStartedSetUp.LeaderGenerationSkiped();
    }

    bool AIFeaturesEnabled()
    {
        return MainMenuManager.currentProfile.settings.AISettings.IsEnabled;
    }

    public void AnswerRecieved(bool isError, string answer)
    {
        if (isError == true)
        {
            Debug.LogError($"API error: \"{answer}\".");
            APIManager.Instance.ShowErrorMessage(answer);
            inputBlocker.SetActive(false);
            return;
        }
        else
        {
            CustomLeaderInfo resultData = APIManager.GetParsedObject<CustomLeaderInfo>(answer);

            if (resultData == null)
            {
                // A parse failure reuses the error path, so input is unblocked and the message is
                // shown.
                AnswerRecieved(true, "Parsing error.");
                return;
            }

            // Only name and lore are kept from the parsed answer, and imageIndex is forced to 0.
            CustomLeaderInfo clearResult = new CustomLeaderInfo
            {
                name = resultData.name,
                lore = resultData.lore,
                imageIndex = 0
            };

            newGameStartedSetUp.LeaderGenerated(clearResult);
        }
    }
}
