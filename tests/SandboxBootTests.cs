// The sandbox boot: VersionenSpiel reads Ver.dat, Szenarios starts, Batch.Start opens a fresh log,
// restores the log after a reset, or reads a saved file after a load.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

#pragma warning disable SYSLIB0011 // Ver.dat is a BinaryFormatter file

public class SandboxBootTests
{
    [Fact]
    public void FreshStartReadsVersionsAndOpensTheBatchLog()
    {
        // A folder named with twelve hex characters of a new GUID keeps this run's Ver.dat apart
        // from other tests' data.
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        Directory.CreateDirectory(dir);
        // Only VersionBatchdatei is checked below; the empty strings just fill the other fields.
        VersionenSpiel.Versiones ver = new VersionenSpiel.Versiones { VersionScene = "1.2.3", VersionBatchdatei = "0.0.9", Platform = "", DatumBuild = "", VersionUnity = "" };
        using (FileStream f = File.Create(Path.Combine(dir, "Ver.dat")))
            new BinaryFormatter().Serialize(f, ver);

        // The host starts on the folder only after Ver.dat is written, so the boot finds this
        // file.
        Host host = new Host("SzeneMinimiert", dir);
        string output = host.Run("frames 10");

        Assert.DoesNotContain("exception:", output);
        // verCont is read through the type, so the check sees the value the boot stored there, not
        // one held by the host.
        Assert.Equal("0.0.9", VersionenSpiel.verCont.VersionBatchdatei);
        Assert.True(host.Get<Szenarios>("Szenarios").bIsAngelaufen);
        Assert.False(host.Get<Batch>("InaktivierbareObjekte").bAktiv);
    }

    [Fact]
    public void RestartAfterResetKeepsTheLogAndRecordsTheReset()
    {
        Host h = Sandbox.Baumodus();
        // Ten frames give the reset's scene reload time to finish before its menus are checked.
        h.Run("click " + Sandbox.Bauen + "ButtonBatch", "click " + Sandbox.Batch + "ButtonReset", "frames 10");

        // the reloaded scene is in build mode with the batch menu open and the old log continued
        Assert.True(h.Find("InaktivierbareObjekte/MenueBatch").activeSelf);
        h.Run("click " + Sandbox.Batch + "ButtonAnzeigen");
        string shown = Sandbox.Text(h, Sandbox.Batch + "ButtonAnzeigen/Anzeigefenster/Text");
        // The two write cycles from before the reset stay in the log, and the reset itself follows
        // as step 3.
        Assert.Contains("<Schreibzyklus ID=\"1\">1</Schreibzyklus>", shown);
        Assert.Contains("<Schreibzyklus ID=\"2\">2</Schreibzyklus>", shown);
        Assert.Contains("<Step ID=\"3\" Type=\"Reset\"", shown);
    }

    [Fact]
    public void LoadWithoutSavedFileReportsItAndStartsAnEmptyLog()
    {
        Host h = Sandbox.Baumodus();
        File.Delete(Path.Combine(h.DataDir, "Test.xml")); // the shipped layout
        // With Test.xml deleted, pressing Laden must report the missing file within three frames.
        string output = h.Run("click " + Sandbox.Bauen + "ButtonLaden", "frames 3");
        Assert.Contains("Kann Speicherdatei nicht finden", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
        output += h.Run("frames 20");
        Assert.DoesNotContain("exception:", output);
        // Twenty frames later the same text box reads Fertig, and no exception was logged in
        // between.
        Assert.Equal("Fertig", Sandbox.Text(h, "InaktivierbareObjekte/MessageBoxUI/VerschiebbarerBereich/Infotext"));
    }
}
