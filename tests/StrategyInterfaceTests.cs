// Strategy game, on the map's overlay with the mouse: the gold tooltip after its delay,
// a click and a hold on a card, the screen edges scrolling the camera (both ways, not under a
// window), the button effects, the pause screen with the session name, a window and a yes/no box opened
// from prefabs, and the first-message hint that stays hidden once dismissed.
using UnityEngine;
using Xunit;

public class StrategyInterfaceTests
{
    [Fact]
    public void TooltipHoldEffectsWindowsAndHint()
    {
        Host map = new Host("StrategyMap");
        map.Run("frames 2", "mouse 160 940", "frames 20");
        Assert.False(map.Find("Overlay/Tooltip").activeSelf);
        map.Run("frames 20");
        Assert.Equal("Pays for units and healing.", map.Get<TMPro.TMP_Text>("Overlay/Tooltip/Content").text);
        Assert.True(map.Find("Overlay/Tooltip").activeSelf);

        string heard = "";
        Holdable card = map.Get<Holdable>("Overlay/Card");
        card.OnClickRelease += () => heard += "click ";
        card.OnHold += () => heard += "hold ";
        card.OnHoldRelease += () => heard += "release";
        map.Run("mouse 160 740 0", "key Mouse0 40", "frames 1");
        Assert.Equal("click hold release", heard);
        Assert.False(map.Find("Overlay/Tooltip").activeSelf);

        RectTransform button = (RectTransform)map.Find("Overlay/Open pause").transform;
        map.Run("mouse 1820 1000", "frames 1");
        Assert.True(map.Find("Overlay/Open pause/Glow").activeSelf);
        Assert.Equal(803.75f, button.anchoredPosition.x, 2);
        map.Run("mouse 960 540", "frames 1", "click Overlay/Open pause", "frames 1");
        Assert.Equal(new Vector2(800, 450), button.anchoredPosition);
        Assert.Equal(GameManager.Instance.gameSession.SessionName, map.Get<TMPro.TMP_Text>("Overlay/Pause/Session name").text);
        Assert.True(GameObject.Find("Persistent Audio Source").GetComponent<AudioSource>().isPlaying);

        map.Run("click \"Overlay/Journal button/Open journal\"", "click Journal(Clone)/Close", "click Overlay/Quit/Ask", "frames 1");
        Assert.Null(map.Find("Journal(Clone)"));
        Assert.True(map.Find("Quit box(Clone)").activeSelf);
        map.Run("click \"Quit box(Clone)/Cancel\"", "frames 30");
        Assert.Null(map.Find("Quit box(Clone)"));

        map.Run("click \"Overlay/Hint/Got it/Got it\"");
        Assert.False(map.Find("Overlay/Hint").activeSelf);
        Host again = new Host("StrategyMap", map.DataDir);
        again.Run("frames 1");
        Assert.False(again.Find("Overlay/Hint").activeSelf);
    }

    // The left edge scrolls back what the right one scrolled; neither moves the camera
    // while a window locks camera input (the new game's window at the start, the army album).
    [Fact]
    public void EdgesScrollBothWaysUnlessAWindowLocksTheCamera()
    {
        Host map = new Host("StrategyMap");
        Transform camera = map.Find("CameraController").transform;
        const string Right = "mouse 1905 250\nframes 30\nmouse 960 540\nframes 1";
        map.Run("frames 2", Right);
        Assert.Equal(0f, camera.position.x);
        map.Run("click \"Canvas/New game/Lore/Continue\"", "frames 1", "click \"Canvas/New game/Leader creator/Skip\"", "frames 1",
            "click \"Canvas/New game/Leader viewer/Buttons/Accept\"", "frames 1", "click \"Canvas/New game/Welcome story/Next\"", "frames 1",
            "click \"Canvas/New game/Welcome story/Next\"", "frames 190", Right);
        Assert.Equal(5f, camera.position.x, 1);
        map.Run("click Canvas/Army", "frames 1", Right, "click \"Canvas/Army album/Close\"", "frames 1");
        Assert.Equal(5f, camera.position.x, 1);
        map.Run("mouse 20 250", "frames 30", "mouse 960 540", "frames 1");
        Assert.Equal(0f, camera.position.x, 1);
    }

    // Leaving before the delay and coming back waits the whole delay again.
    [Fact]
    public void TooltipWaitsAgainAfterAQuickLeave()
    {
        Host map = new Host("StrategyMap");
        map.Run("frames 2", "mouse 160 940", "frames 18", "mouse 960 540", "frames 1", "mouse 160 940", "frames 15");
        Assert.False(map.Find("Overlay/Tooltip").activeSelf);
        map.Run("frames 20");
        Assert.True(map.Find("Overlay/Tooltip").activeSelf);
    }
}
