// For tests: builds a scene in a fresh data folder and runs start commands, returning what was printed.
using System;
using System.IO;
using UnityEngine;
using UnityStub;

public class Host
{
    readonly StringWriter output = new StringWriter();

    static bool supervisionOff;

    public string Scene { get; private set; }
    public string DataDir { get; private set; }
    // everything printed since the host was made (scene build included)
    public string Output { get { return output.ToString(); } }

    public Host(string scene, string dataDir = null)
    {
        Scenes.RegisterAll();
        Engine.Reset();
        Scene = scene;
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N").Substring(0, 12));
        RunFolder.Prepare(DataDir);
        Engine.Log = output;
        if (!Engine.HasScene(scene)) throw new ArgumentException("unknown scene '" + scene + "'");
        if (!supervisionOff)
        {
            // The sandbox's frame-rate supervision (Flusssteuerung) counts frames per half second of
            // wall clock and cuts view distance and details when they are few. The tests switch it off
            // in every scene they build, as the debug menu's toggle does, so that a busy machine gives
            // the same results; the governor's own test switches it on again.
            supervisionOff = true;
            Engine.SceneBuilt += name => { foreach (Flusssteuerung f in Engine.Components<Flusssteuerung>(true)) f.bFrameRateSupervision = false; };
        }
        Engine.LoadScene(scene);
    }

    // Runs the command lines; returns what they printed (log lines and command output).
    public string Run(params string[] commandLines)
    {
        Engine.Log = output;
        int start = output.GetStringBuilder().Length;
        bool go = true;
        foreach (string text in commandLines)
            foreach (string line in text.Split('\n'))
                if (go) go = Commands.Execute(line);
        return output.GetStringBuilder().ToString(start, output.GetStringBuilder().Length - start);
    }

    // Object at "Root/Child/Grandchild" (inactive ones too), or null.
    public GameObject Find(string path) { return Commands.Find(path); }

    public T Get<T>(string path) where T : class
    {
        GameObject g = Find(path);
        return g == null ? null : g.GetComponent<T>();
    }

    // The first live component of that type in the scene (inactive objects too).
    public T Any<T>() where T : Component
    {
        foreach (T c in Engine.Components<T>(true)) return c;
        return null;
    }
}
