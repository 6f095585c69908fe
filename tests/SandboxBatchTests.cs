// The sandbox's batch log: build actions become steps, the batch menu writes,
// resets and replays them; the layout is saved to Test.xml and loaded back.
using System.IO;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shared helpers for the sandbox tests: UI path prefixes, a booted host already in build mode, a
/// settings script and a text reader.
/// </summary>
public static class Sandbox
{
    /// <summary>
    /// Each prefix ends with a slash, so a child name can be appended directly.
    /// </summary>
    public const string Bauen = "InaktivierbareObjekte/MenueBauen/Verschiebebereich/";
    public const string Batch = "InaktivierbareObjekte/MenueBatch/VerschiebbarerBereich/";
    public const string Einst = "InaktivierbareObjekte/MenueEinstellungen/VerschiebbarerBereich/";

    // Boots, waits for the take-off to end and enters build mode from the main menu (the mouse rests at 100,100).
    public static Host Baumodus(string dir = null)
    {
        Host h = new Host("SzeneMinimiert", dir);
        // The final two frames let the build-mode click take effect before the caller adds its own
        // commands.
        h.Run("mouse 100 100", "frames 3000", "click InaktivierbareObjekte/MenueHauptmenue/ButtonBauen", "frames 2");
        return h;
    }

    // Settings: light to 0.5 and gravity on, saved (two steps: Licht, Gravitation).
    public const string LichtUndSchwerkraft = "click " + Bauen + "ButtonEinstellungen\nclick " + Einst + "ButtonLicht\nset "
        + Einst + "ButtonLicht/SliderLight 0.5\nclick " + Einst + "ButtonSpeichern\nset " + Einst + "GruppeGravitation/GrEin true\nframes 2";

    public static string Text(Host h, string path) { return h.Get<Text>(path).text; }
}

/// <summary>
/// Each settings change becomes a batch step in order: light first, then gravity.
/// </summary>
public class SandboxBatchTests
{
    [Fact]
    public void StepsAreWrittenResetAndReplayedOneByOne()
    {
        Host h = Sandbox.Baumodus();
        // The display button fills the window with the current log, with each step shown as an XML
        // element carrying its Type.
        h.Run(Sandbox.LichtUndSchwerkraft, "click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonAnzeigen");
        string shown = Sandbox.Text(h, Sandbox.Batch + "ButtonAnzeigen/Anzeigefenster/Text");
        Assert.Contains("Type=\"Licht\"", shown);
        Assert.Contains("Type=\"Gravitation\"", shown);

        // Writing comes before the reset, so the file on disk still holds the steps after the
        // reset has turned gravity off again.
        h.Run("click " + Sandbox.Batch + "ButtonSchreiben", "click " + Sandbox.Batch + "ButtonReset", "frames 10");
        Assert.Contains("Type=\"Gravitation\"", File.ReadAllText(Path.Combine(h.DataDir, "AktuelleBatchdatei.xml")));
        Assert.False(h.Get<Toggle>(Sandbox.Einst + "GruppeGravitation/GrEin").isOn);

        // Each forward step replays exactly one logged step. The first restores the light value
        // while gravity stays off; the second switches GrEin on and GrAus off.
        h.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 2");
        Assert.Equal("0.5", Sandbox.Text(h, Sandbox.Einst + "ButtonLicht/SliderLight/Panel/Wert"));
        h.Run("click " + Sandbox.Batch + "ButtonStepForward", "frames 2");
        Assert.True(h.Get<Toggle>(Sandbox.Einst + "GruppeGravitation/GrEin").isOn);
        Assert.False(h.Get<Toggle>(Sandbox.Einst + "GruppeGravitation/GrAus").isOn);
    }

    [Fact]
    public void LayoutIsSavedToTestXmlAndLoadedBack()
    {
        Host h = Sandbox.Baumodus();
        // Gravity is switched off only after saving, so the load below can show that it comes back
        // from Test.xml.
        h.Run(Sandbox.LichtUndSchwerkraft, "click " + Sandbox.Bauen + "ButtonSpeichern", "set " + Sandbox.Einst + "GruppeGravitation/GrEin false", "frames 2");
        Assert.Contains("Type=\"Licht\"", File.ReadAllText(Path.Combine(h.DataDir, "Test.xml")));

        // The host's run output is checked for any "exception:" text printed during the load.
        string output = h.Run("click " + Sandbox.Bauen + "ButtonLaden", "frames 30");
        Assert.DoesNotContain("exception:", output);
        Assert.Equal("Fertig", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
        Assert.Equal("0.5", Sandbox.Text(h, Sandbox.Einst + "ButtonLicht/SliderLight/Panel/Wert"));
        Assert.True(h.Get<Toggle>(Sandbox.Einst + "GruppeGravitation/GrEin").isOn);
    }
}
