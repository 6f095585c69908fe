// The start: dotnet run --project start -- <Scene> [commands-file]
// Builds the scene, then runs the commands from the file or standard input (see Commands).
using System;
using System.IO;
using UnityStub;

/// <summary>
/// Runs one scene from the command line. It registers every scene builder and checks for one scene
/// name plus an optional commands file. It then prepares the run folder, loads the scene and passes
/// each input line to Commands.Execute until that returns false or input ends. Finally it quits the
/// application. Usage errors return 2 and a finished run returns 0.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Registration must come first, because both error messages and HasScene read the engine's
        // scene list.
        Scenes.RegisterAll();
        if (args.Length < 1 || args.Length > 2)
        {
            Console.Error.WriteLine("usage: dotnet run --project start -- <Scene> [commands-file]");
            Console.Error.WriteLine("scenes: " + string.Join(", ", Engine.SceneNames));
            return 2;
        }
        string scene = args[0];
        if (!Engine.HasScene(scene))
        {
            Console.Error.WriteLine("error: unknown scene '" + scene + "'; scenes: " + string.Join(", ", Engine.SceneNames));
            return 2;
        }
        TextReader input;
        if (args.Length == 2)
        {
            if (!File.Exists(args[1])) { Console.Error.WriteLine("error: no commands file '" + args[1] + "'"); return 2; }
            input = new StreamReader(args[1]);
        }
        else input = Console.In;

        Engine.Reset();
        Engine.Log = Console.Out;
        string data = Environment.GetEnvironmentVariable("GAME_DATA");
        // A non-empty GAME_DATA replaces the default .run/<Scene>. Either path is made absolute
        // against the starting directory, before Prepare changes the current directory.
        RunFolder.Prepare(Path.GetFullPath(string.IsNullOrEmpty(data) ? Path.Combine(".run", scene) : data));
        Engine.LoadScene(scene);

        string line;
        while ((line = input.ReadLine()) != null)
            if (!Commands.Execute(line)) break;
        Engine.ApplicationQuit();
        input.Dispose();
        return 0;
    }
}
