// Scenarios: picked in the scenario menu or remembered in Szenario.txt, a scenario
// replays its file Szenariodateien/<category>/<name>.xml and opens its menu in build mode.
using System.IO;
using Xunit;

/// <summary>
/// Tests three ways a scenario starts in the minimised scene, each on a fresh Host driven by text
/// commands: picked in the scenario menu and loaded, named in Szenario.txt in a new temp directory
/// and run at start, and run from a replay file that fails. The checks look at the Host's output
/// and at objects looked up by their hierarchy path.
/// </summary>
public class SandboxSzenarioTests
{
    /// <summary>
    /// Shared path prefix of the scenario menu's selection controls; each dropdown's own name is
    /// appended to it.
    /// </summary>
    const string Auswahl = "InaktivierbareObjekte/MenueSzenario/VerschiebbarerBereich/GruppeAuswahl/Scroll View/Viewport/Content/";

    [Fact]
    public void PickedScenarioReplaysItsFileAndOpensItsMenu()
    {
        Host h = new Host("SzeneMinimiert");
        // Index 1 in the first dropdown picks the category and index 1 in the second the name; the
        // description field's placeholder then shows that scenario's text.
        h.Run("mouse 100 100", "frames 3000", "click InaktivierbareObjekte/MenueHauptmenue/ButtonSzenario",
            "set \"" + Auswahl + "GruppeArt/DropdownArt\" 1", "set \"" + Auswahl + "GruppeAuswahlName/DropdownName\" 1");
        Assert.Equal("Die Welt bei Nacht: das Licht ist auf 0.1 gedimmt.",
            Sandbox.Text(h, "InaktivierbareObjekte/MenueSzenario/VerschiebbarerBereich/GruppeBeschreibung/InputField/Placeholder"));

        string output = h.Run("click InaktivierbareObjekte/MenueSzenario/VerschiebbarerBereich/ButtonLaden", "frames 20");
        // The Host's output carries "exception:" lines when a handler throws.
        Assert.DoesNotContain("exception:", output);
        Assert.True(h.Find("Szenarios/Beleuchtung/Nacht/MenueNacht").activeSelf);
        Assert.True(h.Find("Stillstandskamera").activeSelf);
        // 0.1 is the dimmed light value named in the description, read back from the settings
        // slider's label.
        Assert.Equal("0.1", Sandbox.Text(h, Sandbox.Einst + "ButtonLicht/SliderLight/Panel/Wert"));
    }

    [Fact]
    public void ScenarioRememberedInSzenarioTxtRunsAtStartOnce()
    {
        // Twelve hex characters of a new GUID give each run its own directory, which is passed to
        // the Host.
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "Szenario.txt"), "Beleuchtung/Nacht");

        Host h = new Host("SzeneMinimiert", dir);
        h.Run("frames 20");
        Assert.True(h.Find("Szenarios/Beleuchtung/Nacht/MenueNacht").activeSelf);
        // The file is emptied after the run, so the scenario does not start again at the next
        // launch.
        Assert.Equal("", File.ReadAllText(Path.Combine(dir, "Szenario.txt")));
    }

    [Fact]
    public void ScenarioWhoseReplayFailsDoesNotOpenItsMenu()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        Directory.CreateDirectory(Path.Combine(dir, "Szenariodateien", "Beleuchtung"));
        File.WriteAllText(Path.Combine(dir, "Szenario.txt"), "Beleuchtung/Nacht");
        // a step that deletes an object that is not there: the replay stops and never clears the scenario key
        File.WriteAllText(Path.Combine(dir, "Szenariodateien", "Beleuchtung", "Nacht.xml"), "<Batch><Header/><Body><Step ID=\"2\" Type=\"Dmo\" " +
            "MArt=\"neu\" Status=\"active\" Level1=\"1\">Weg;<Pfad ID=\"3\">InstObjekte/Nichts;</Pfad><IdBasis ID=\"4\">0;</IdBasis><DelTyp ID=\"5\">Wand;</DelTyp></Step></Body></Batch>");

        Host h = new Host("SzeneMinimiert", dir);
        // Gives the wait on the stalled replay enough frames to end in the message box's error.
        h.Run("frames 10010");
        Assert.Equal("Fehler bei Warten auf Einlesen Szenario", h.Get<MBScript>("InaktivierbareObjekte/MessageBoxUI").text);
        Assert.False(h.Find("Szenarios/Beleuchtung/Nacht/MenueNacht").activeSelf);
    }
}
