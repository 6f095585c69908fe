// The folder a run works in: persistentDataPath, and the current directory that the sandbox's
// relative file names (Szenario.txt, Szenariodateien/..., Test.xml) resolve against, as the project
// folder does in the editor. The shipped data (002_RasterObjekte/Spieldaten) is copied in first.
using System;
using System.IO;
using UnityStub;

public static class RunFolder
{
    public static void Prepare(string dir)
    {
        Directory.CreateDirectory(dir);
        string shipped = Shipped();
        if (shipped != null)
            foreach (string f in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(dir, Path.GetRelativePath(shipped, f));
                if (File.Exists(target)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
        Engine.DataPath = dir;
        WebServer.Handler = new Spielserver(Path.Combine(dir, "Spielserver")); // the sandbox's web server, on this machine
        Directory.SetCurrentDirectory(dir);
    }

    static string Shipped()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                {
                    string s = Path.Combine(d.FullName, "002_RasterObjekte", "Spieldaten");
                    return Directory.Exists(s) ? s : null;
                }
        return null;
    }
}
