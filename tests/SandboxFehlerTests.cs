// The debug menu and bug report: the build menu's test button opens the debug menu
// (versions, report); a report goes with its number and the batch log to the game's web server,
// which runs on this machine and keeps it in the run's folder "Spielserver".
using System.IO;
using Xunit;

public class SandboxFehlerTests
{
    const string Fehler = "InaktivierbareObjekte/MenueFehler/VerschiebbarerBereich/";
    const string Meldung = "MenueFehlermeldung(Clone)/VerschiebbarerBereich/";

    [Fact]
    public void BugReportIsNumberedAndKeptWithTheBatchLog()
    {
        Host h = Sandbox.Baumodus();
        h.Run("click " + Sandbox.Bauen + "ButtonTest", "frames 1", "click " + Fehler + "ButtonInfo");
        Assert.Equal("0.0.1", Sandbox.Text(h, Fehler + "GruppeInfo/VerschiebbarerBereich/WertVersionBatchdatei"));

        h.Run("click " + Fehler + "ButtonFehlermeldung", "frames 2");
        Assert.Equal("1", Sandbox.Text(h, Meldung + "GruppeFehlernummer/TextFehlernummerAusgabe"));
        h.Run("set \"" + Meldung + "Scroll View/Viewport/InputField\" Die Wand faellt um", "click " + Meldung + "ButtonFertig", "frames 3");

        string ordner = Path.Combine(h.DataDir, "Spielserver", "Fehler");
        Assert.Contains("<TextFehlermeldung>Die Wand faellt um</TextFehlermeldung>", File.ReadAllText(Path.Combine(ordner, "Neu", "Fehler1", "Fehler1.xml")));
        Assert.Contains("<Batch>", File.ReadAllText(Path.Combine(ordner, "Neu", "Fehler1", "Batchdatei1.xml")));
        Assert.Equal(2L, System.BitConverter.ToInt64(File.ReadAllBytes(Path.Combine(ordner, "Fehlernummer.unity")), 0));
        // the written number is shown as bytes
        Assert.Contains("Binär =\n02-00-00-00-00-00-00-00", h.Get<MBScriptScroll>("InaktivierbareObjekte/MessageBoxUIScroll").text);
        Assert.Null(h.Find("MenueFehlermeldung(Clone)"));
    }

    // The debug menu's frame supervision toggle starts ticked, as the supervision is on: the first click switches it off.
    [Fact]
    public void FirstClickOnFrameSupervisionSwitchesItOff()
    {
        Host h = Sandbox.Baumodus();
        h.Any<Flusssteuerung>().bFrameRateSupervision = true; // the host switches it off
        h.Run("click " + Sandbox.Bauen + "ButtonTest", "frames 1", "click " + Fehler + "GruppeTest/ToggleFrameSuperv", "frames 1");
        Assert.False(h.Any<Flusssteuerung>().bFrameRateSupervision);
    }
}
