// The sandbox boot (issue 3, job 1): VersionenSpiel reads Ver.dat, Szenarios starts, Batch.Start opens a fresh log.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

#pragma warning disable SYSLIB0011 // Ver.dat is a BinaryFormatter file

public class SandboxBootTests
{
    [Fact]
    public void FreshStartReadsVersionsAndOpensTheBatchLog()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N").Substring(0, 12));
        Directory.CreateDirectory(dir);
        VersionenSpiel.Versiones ver = new VersionenSpiel.Versiones { VersionScene = "1.2.3", VersionBatchdatei = "0.0.9", Platform = "", DatumBuild = "", VersionUnity = "" };
        using (FileStream f = File.Create(Path.Combine(dir, "Ver.dat")))
            new BinaryFormatter().Serialize(f, ver);

        Host host = new Host("SzeneMinimiert", dir);
        string output = host.Run("frames 10");

        Assert.DoesNotContain("exception:", output);
        Assert.Equal("0.0.9", VersionenSpiel.verCont.VersionBatchdatei);
        Assert.True(host.Get<Szenarios>("Szenarios").bIsAngelaufen);
        Assert.False(host.Get<Batch>("InaktivierbareObjekte").bAktiv);
    }
}
