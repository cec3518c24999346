using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: what the Unity editor and player do. Builds a scene, then runs the player loop on input lines.
/// dotnet run --project example -- &lt;scene&gt; [--seed N] [--platform NAME]
/// </summary>
public static class Host
{
    // scene name -> (build, show); one line per scene
    public static readonly Dictionary<string, (Action Build, Action<TextWriter> Show)> Scenes = new Dictionary<string, (Action, Action<TextWriter>)>
    {
        { "components", (ComponentsScene.Build, ComponentsScene.Show) },
        { "home", (() => HomeScene.Build(HomeScene.Screen), HomeScene.Show) },
        { "dungeon", (() => DungeonScene.Build(DungeonScene.Floor), DungeonScene.Show) },
    };

    public static int Main(string[] args)
    {
        if (args.Length == 0 || !Scenes.ContainsKey(args[0]))
        {
            Console.Error.WriteLine("usage: <" + string.Join("|", Scenes.Keys) + "> [--seed N] [--platform NAME]");
            return 2;
        }
        int seed = 0;
        for (int i = 1; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--screen") HomeScene.Screen = args[i + 1];
            else if (args[i] == "--floor") DungeonScene.Floor = int.Parse(args[i + 1]);
            else if (args[i] == "--platform") EngineHost.Platform = Enum.Parse<RuntimePlatform>(args[i + 1], true);
        }
        Start(args[0], seed);
        new Runner(Scenes[args[0]].Show).Run(Console.In, Console.Out);
        return 0;
    }

    /// <summary>Points Resources at src/Resources, registers the project's layers, seeds Random and builds the scene
    /// (tests call it after EngineHost.Reset()).</summary>
    public static void Start(string scene, int seed)
    {
        EngineHost.ResourcesFolder = FindResources();
        EngineHost.SetLayerName(8, "Ground");
        UnityEngine.Random.InitState(seed);
        Scenes[scene].Build();
    }

    /// <summary>src/Resources of the checkout, looked for upward from the current folder and from this assembly.</summary>
    public static string FindResources()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string r = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(r)) return r;
            }
        }
        throw new DirectoryNotFoundException("src/Resources not found above " + Directory.GetCurrentDirectory());
    }
}
