// The strategy map's part for characters: the AI service on the map, the dialog with a
// character, the player's leader created through the AI, viewed and edited.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using static StrategyKit;

public static partial class StrategyMapScene
{
    /// <summary>
    /// The {characterName} placeholder appears twice and {dialogHistory} once. BuildCharacters
    /// stores this text under the "Character dialog prompt" key of the "UI" table, and the dialog
    /// receives it only through Loc on that key, so the key must stay the same in both places.
    /// </summary>
    public const string DialogPrompt = "You are {characterName}. The talk so far: {dialogHistory} Answer as {characterName}.";
    /// <summary>
    /// A JSON Schema handed unchanged to the dialog as its mainDialogPromptJsonSchema: an object
    /// that must carry both a characterMessage string and a characterEmotion, the latter limited to
    /// one of four enum values.
    /// </summary>
    public const string CharacterMessageSchema = "{\"type\":\"object\",\"properties\":{\"characterMessage\":{\"type\":\"string\"},"
        + "\"characterEmotion\":{\"enum\":[\"Neutral\",\"Happy\",\"Sad\",\"Angry\"]}},\"required\":[\"characterMessage\",\"characterEmotion\"]}";
    /// <summary>
    /// Stored under the "Leader creation prompt" key, and reached by the leader creator only
    /// through Loc on that key, as its mainCreationPrompt.
    /// </summary>
    public const string LeaderPrompt = "Make a leader from the player's words. {playerText}";

    /// <summary>
    /// Writes both prompt texts into the English store before the dialog and the creator are given
    /// Loc references to their keys. It then sets up the AI side, the Shadow Leader's dialog and
    /// the leader creator. ResourcesManager.Instance must already exist, since both the unit lookup
    /// and the dialog field go through it.
    /// </summary>
    static void BuildCharacters(GameManager gameManager, Transform canvas)
    {
        LocalizationStore.Set("en", "UI", "Character dialog prompt", DialogPrompt);
        LocalizationStore.Set("en", "UI", "Leader creation prompt", LeaderPrompt);

        // The AI service as the menu has it (the map has its own copy), and the context of prompts.
        EnsureAPIManager(canvas);
        // The search includes inactive objects, so a ContextManager left inactive still counts and
        // no second one is made. The new one's fields are set before it is activated, so its Awake
        // runs with them in place.
        if (Object.FindAnyObjectByType<ContextManager>(FindObjectsInactive.Include) == null)
        {
            ContextManager context = Add<ContextManager>("ContextManager", null, false);
            Set(context, "gameManager", gameManager);
            Set(context, "resValuesInformal", new List<ResourceQuantityReportTemplate>());
            context.gameObject.SetActive(true);
        }
        StrategyAIService.PointOpenAILikeHandlerAt();

        // The Shadow Leader talks and may be typed to.
        UnitInfo shadowLeader = ResourcesManager.Instance.GetUnitInfo(CoreUnitIds.ShadowLeaderCustom);
        Set(shadowLeader, "allowDialogView", true);
        Set(shadowLeader, "allowTypingInDialogView", true);
        // A blank 64 by 64 texture is used whole, with the pivot at its centre. At 100 pixels per
        // unit the sprite measures 0.64 by 0.64 world units.
        Sprite icon = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f), 100);
        icon.name = "The Shadow Leader icon";
        Set(shadowLeader, "icon", icon);
        Set(ResourcesManager.Instance, "characterDialogView", BuildCharacterDialog());

        BuildPlayerLeader(canvas);
    }

    /// <summary>
    /// Builds the dialog inside the Engine.Prefabs scope. The message view is made first so that it
    /// can be set on the dialog's characterMessageView field, which is the one field named to Wire.
    /// The window closes through its goodbye button and is destroyed on close.
    /// </summary>
    static CharacterDialogView BuildCharacterDialog()
    {
        CharacterDialogView dialog;
        using (Engine.Prefabs())
        {
            CharacterMessageView message = Wire(Add<CharacterMessageView>("Message"));
            dialog = Wire(Add<CharacterDialogView>("Character dialog"), "characterMessageView");
            Set(dialog, "characterMessageView", message);
            Set(dialog, "mainDialogPrompt", Loc("UI", "Character dialog prompt"));
            Set(dialog, "mainDialogPromptJsonSchema", CharacterMessageSchema);
            Set(dialog.gameObject.AddComponent<StandartWindow>(), "destroyOnClose", true);
            // Typed text is displayed in the dialog's option3CustomText component rather than in a
            // text of the input field's own.
            Get<TMP_InputField>(dialog, "inputField").textComponent = Get<TMP_Text>(dialog, "option3CustomText");
            Get<Button>(dialog, "goodbyeButton").onClick.AddListener(dialog.Close);
            // The Send button goes under playerInputObject, so it shows and hides with the
            // player's typing area.
            Button("Send", Get<GameObject>(dialog, "playerInputObject").transform, dialog.SubmitNewPlayerMessage);
            InventoryButton(dialog.transform, dialog.OpenInventory);
        }
        return dialog;
    }

    // The new-game setup's leader creator and viewer (opened from the map), and the leader's own
    // viewer with its view and edit buttons; a tooltip that names the player's leader.
    static void BuildPlayerLeader(Transform canvas)
    {
        // Two image items with ids 0 and 1. BuildLeaderViewer adds one button for each of the same
        // two indices, so the count of 2 in both loops has to change together.
        CustomLeaderImageSO images = ScriptableObject.CreateInstance<CustomLeaderImageSO>();
        List<CustomLeaderImageItem> items = new List<CustomLeaderImageItem>();
        for (int i = 0; i < 2; i++) items.Add(new CustomLeaderImageItem { id = i, leaderImageDescription = Loc("Descriptions", "Leader image " + i) });
        Set(images, "items", items);

        NewGameStartedSetUp setUp = Add<NewGameStartedSetUp>("New game setup", canvas, false);
        StandartWindow setUpWindow = setUp.gameObject.AddComponent<StandartWindow>();
        PlayerLeaderCreator creator = Add<PlayerLeaderCreator>("Leader creator", setUp.transform, false);
        Wire(creator, "newGameStartedSetUp", "customLeaderImageSO");
        Set(creator, "newGameStartedSetUp", setUp);
        Set(creator, "customLeaderImageSO", images);
        Set(creator, "exampleTexts", new List<UnityEngine.Localization.LocalizedString> { Loc("UI", "Example leader 1"), Loc("UI", "Example leader 2") });
        Set(creator, "mainCreationPrompt", Loc("UI", "Leader creation prompt"));
        Button("Generate", creator.transform, creator.Generate);
        Button("Skip", creator.transform, creator.Skip);
        Button("Use example", creator.transform, creator.ApplyCurrentExampleText);
        PlayerLeaderViewer setUpViewer = BuildLeaderViewer("Leader viewer", setUp.transform, images);
        GameObject viewerButtons = Go("Viewer buttons", setUp.transform);
        Button("Edit", viewerButtons.transform, setUp.LeaderEditRequest);
        Button("Finish", viewerButtons.transform, setUp.LeaderFinishEditButtonPressed);
        Wire(setUp, "playerLeaderCreator", "playerLeaderViewer", "playerLeaderViewerButtons", "standartWindow", "cameraController");
        Set(setUp, "standartWindow", setUpWindow);
        Set(setUp, "playerLeaderCreator", creator);
        Set(setUp, "playerLeaderViewer", setUpViewer);
        Set(setUp, "playerLeaderViewerButtons", viewerButtons);
        // FindAnyObjectByType without FindObjectsInactive.Include skips inactive objects, so this
        // is null unless an active CameraController exists when this runs.
        Set(setUp, "cameraController", Object.FindAnyObjectByType<CameraController>());
        Set(setUp, "newLeaderWelcomeString", Loc("UI", "New leader welcome"));
        Button("Read", Get<GameObject>(setUp, "loreScreen").transform, setUp.LoreRead);
        Button("New leader", canvas, setUp.Begin);

        ThePlayerLeaderEditorOpener opener = Add<ThePlayerLeaderEditorOpener>("Player leader", canvas);
        PlayerLeaderViewer viewer = BuildLeaderViewer("Leader viewer", opener.transform, images);
        Set(opener, "playerLeaderViewer", viewer);
        Button("View", opener.transform, opener.OpenViewMode);
        Button("Edit", opener.transform, opener.OpenEditMode);
        Button("Save", Get<GameObject>(viewer, "editModeButtons").transform, viewer.Save);
        Button("Revert", Get<GameObject>(viewer, "editModeButtons").transform, viewer.RevertChanges);
        PlayerLeaderNameTooltipSetter nameTooltip = Add<PlayerLeaderNameTooltipSetter>("Leader name tooltip", opener.transform, false);
        TooltipTriggerLocalizedString tooltip = Set(nameTooltip.gameObject.AddComponent<TooltipTriggerLocalizedString>(), "contentText", Loc("UI", "Player leader tooltip"));
        Set(nameTooltip, "tooltip", tooltip);
        nameTooltip.gameObject.SetActive(true);
    }

    static PlayerLeaderViewer BuildLeaderViewer(string name, Transform parent, CustomLeaderImageSO images)
    {
        PlayerLeaderViewer viewer = Wire(Add<PlayerLeaderViewer>(name, parent), "customLeaderImageSO");
        Set(viewer, "customLeaderImageSO", images);
        for (int i = 0; i < 2; i++)
        {
            // Each lambda captures its own copy of the index. The loop's i is a single variable,
            // so capturing it directly would make both buttons pass 2, its value after the loop
            // ends.
            int index = i;
            Button("Image " + i, viewer.transform, () => viewer.NewImageSelected(index));
        }
        return viewer;
    }
}
