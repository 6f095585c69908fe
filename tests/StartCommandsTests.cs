// The start's commands themselves: path steps Name[N], call (the editor's [ExposeMethod] buttons),
// show's skybox line and light intensity.
using UnityEngine;
using Xunit;

public class StartCommandsTests
{
    [Fact]
    public void PathStepNamePicksTheNthChildOfThatName()
    {
        const string Rows = "Canvas/Army album/Army UI/theArmyContentPanel/";
        Host host = new Host("StrategyMap");
        host.Run("frames 2", "click Canvas/Army", "click \"Canvas/Army album/Army UI/storeContentPanel/Store unit(Clone)/button\"", "frames 1");
        Country player = host.Any<GameManager>().gameSession.GetSingleplayerPlayerCountry();
        Assert.Equal(2, player.Army.Units.Count);

        // Steps count from 1: row 0 is none.
        Assert.Contains("error: no object at path", host.Run("show \"" + Rows + "Army unit(Clone)[0]\""));
        // The hired soldier's row is the second "Army unit(Clone)": fired from there.
        Assert.Contains("Army unit(Clone)", host.Run("show \"" + Rows + "Army unit(Clone)[2]\""));
        host.Run("click \"" + Rows + "Army unit(Clone)[2]/buttonFire\"", "frames 1");
        Assert.Single(player.Army.Units);
        Assert.Contains("error: no object at path", host.Run("show \"" + Rows + "Army unit(Clone)[2]\""));
    }

    [Fact]
    public void CallPressesOnlyExposedMethods()
    {
        Host host = new Host("Game");
        host.Run("frames 1");
        // The inspector's tilt changed, then its Apply button pressed (a private method).
        host.Get<IsoCamera>("Camera Rig/Main Camera").tilt = 30;
        Assert.DoesNotContain("error", host.Run("call \"Camera Rig/Main Camera\" Apply"));
        Assert.Equal(30, host.Find("Camera Rig/Main Camera").transform.eulerAngles.x, 3);

        Assert.Contains("error: GameController.StartGame has no [ExposeMethod]", host.Run("call GameController StartGame"));
        Assert.Contains("error: no method 'Nothing'", host.Run("call GameController Nothing"));
        Assert.Contains("error: call needs a path and a method", host.Run("call GameController"));
    }

    [Fact]
    public void ShowPrintsSkyboxAndLightIntensity()
    {
        // The light setting at 0.02 dims the area light to 0.002 and picks the night sky (HelligkeitsScript2).
        Host host = Sandbox.Baumodus();
        host.Run("click " + Sandbox.Bauen + "ButtonEinstellungen", "click " + Sandbox.Einst + "ButtonLicht",
            "set " + Sandbox.Einst + "ButtonLicht/SliderLight 0.02", "frames 2");
        Assert.Equal("skybox SkyNightStarry\nArea Light [on] (0, 0, 0) Light intensity 0.002\n", host.Run("show \"Area Light\"").Replace("\r", ""));
    }
}
