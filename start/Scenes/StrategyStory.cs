// The strategy map's story parts: the new-game window (lore, the leader made by the AI or
// skipped, viewed and edited, the welcome story); in the menu's settings, the button that shows the
// one-time instructions again.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static StrategyKit;

/// <summary>
/// Builds the new-game window and its leader steps under the map's canvas, plus the settings button
/// that brings back the one-time instructions.
/// </summary>
public static class StrategyStory
{
    public const string Window = "Canvas/New game";

    // A text of the game's tables whose placeholders are filled ({name}): its key is its English text.
    public static UnityEngine.Localization.LocalizedString Said(string table, string text)
    {
        // Said adds an English entry whose key and value are both the text, so "Welcome,
        // {leaderName}!" in table UI is looked up by that same sentence; calling it again with the
        // same text sets the same entry.
        UnityStub.LocalizationStore.Set("en", table, text, text);
        return Loc(table, text);
    }

    public static void Build(GameManager gameManager, Transform canvas)
    {
        // The setup component, its window and every later step are added under one "New game"
        // object, so the whole sequence lives in one window.
        NewGameStartedSetUp setUp = Add<NewGameStartedSetUp>("New game", canvas, false);
        StandartWindow window = setUp.gameObject.AddComponent<StandartWindow>();
        Set(setUp, "standartWindow", window);
        Set(setUp, "cameraController", gameManager.CameraController);
        // The welcome text's {leaderName} placeholder is filled when the leader is known.
        Set(setUp, "newLeaderWelcomeString", Said("UI", "Welcome, {leaderName}!"));

        GameObject lore = Go("Lore", setUp.transform, false);
        Text("Text", lore.transform).text = "The Shadow Lands wait for their leader.";
        Button("Continue", lore.transform, setUp.LoreRead);
        Set(setUp, "loreScreen", lore);

        // One leader image list, with a single item of id 0 and no art, is shared by the creator
        // and the viewer, so both read the same entries.
        CustomLeaderImageSO images = ScriptableObject.CreateInstance<CustomLeaderImageSO>();
        Get<List<CustomLeaderImageItem>>(images, "items").Add(new CustomLeaderImageItem { id = 0, leaderArt = null, leaderImageDescription = Loc("Descriptions", "A hooded figure") });

        PlayerLeaderCreator creator = Add<PlayerLeaderCreator>("Leader creator", setUp.transform);
        Set(creator, "newGameStartedSetUp", setUp);
        Set(creator, "customLeaderImageSO", images);
        Set(creator, "exampleTexts", new List<UnityEngine.Localization.LocalizedString> { Loc("UI", "A exiled scholar who speaks with ravens.") });
        // The creation prompt carries a {playerText} placeholder for what the player typed.
        Set(creator, "mainCreationPrompt", Said("Prompts", "Make a leader of the Shadow Lands from the player's text. {playerText}"));
        Set(creator, "createButtonHoverEffect", Wire(Add<ButtonHoverEffect>("Hover", creator.transform)));
        Wire(creator, "createButton");
        // Set comes after Wire, so createButton ends up as the Create button made here, which
        // calls Generate.
        Set(creator, "createButton", Button("Create", creator.transform, creator.Generate));
        Button("Skip", creator.transform, creator.Skip);

        PlayerLeaderViewer viewer = Add<PlayerLeaderViewer>("Leader viewer", setUp.transform, false);
        Set(viewer, "customLeaderImageSO", images);
        Wire(viewer);
        GameObject editButtons = Get<GameObject>(viewer, "editModeButtons");
        // Finish saves the viewer before telling the setup, and Cancel reverts before telling it,
        // so the setup step runs on already saved or restored data.
        Button("Finish", editButtons.transform, () => { viewer.Save(); setUp.LeaderFinishEditButtonPressed(); });
        Button("Cancel", editButtons.transform, () => { viewer.RevertChanges(); setUp.LeaderCancelEditButtonPressed(); });
        GameObject viewButtons = Go("Buttons", viewer.transform);
        Button("Accept", viewButtons.transform, setUp.LeaderCreationCompleteRequest);
        Button("Edit", viewButtons.transform, setUp.LeaderEditRequest);
        Set(setUp, "playerLeaderViewer", viewer);
        Set(setUp, "playerLeaderViewerButtons", viewButtons);
        Set(setUp, "playerLeaderCreator", creator);

        StorySequencePlayer story = Add<StorySequencePlayer>("Welcome story", setUp.transform, false);
        // The finished event is given an empty instance here so it is not null when used.
        story.storyfinishedPlaying = new UnityEngine.Events.UnityEvent();
        story.gameObject.AddComponent<StandartWindow>();
        GameObject slides = Go("Slides", story.transform);
        Set(story, "sequenceRoot", slides);
        Set(story, "counterText", Text("Counter", story.transform));
        StoryPlayer first = Add<StoryPlayer>("Welcome", slides.transform, false);
        // The first slide's text is the one the setup fills with the welcome string.
        Set(setUp, "newLeaderWelcomeText", Text("Text", first.transform));
        Text("Text", Add<StoryPlayer>("The map", slides.transform, false).transform).text = "Take the regions around you; each gives its bonus.";
        Button("Next", story.transform, story.Next);
        Button("Previous", story.transform, story.Previous);
        Set(setUp, "leaderSequencePlayer", story);

        // The game manager gets the setup object to drive the new-game sequence.
        Set(gameManager, "newGameStartedSetUp", setUp);
    }

    public static void BuildMenu(Transform settings)
    {
        InstructionsResetter resetter = Add<InstructionsResetter>("Tutorials", settings);
        // The reset button sits directly in the settings, beside the resetter object it calls.
        Button("Reset tutorials", settings, resetter.ResetInstructions);
    }
}
