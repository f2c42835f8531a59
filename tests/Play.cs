// Test helpers: the game as the example plays it, from scene 0, with preferences in a fresh folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string Home;
    /// <summary>What Debug.Log and print wrote since the last start.</summary>
    public static readonly List<string> Logs = new List<string>();

    /// <summary>Scene 1, the title screen, after the splash, with HOME in a new folder unless keepHome.</summary>
    public static void ToMenus(int seed = 1, bool keepHome = false)
    {
        if (!keepHome || Home == null)
        {
            Home = Directory.CreateTempSubdirectory("game").FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
        }
        Logs.Clear();
        EngineHost.log = Logs.Add;
        Game.Start(seed);
        // The splash fades in, holds and fades out for 154 frames; the title screen starts on the next.
        Game.Step(155);
    }

    /// <summary>Scene 2, started from the character select with its defaults.</summary>
    public static player ToGame(int seed = 1)
    {
        ToMenus(seed);
        Game.Click("Play");
        Game.Click("Start");
        Game.Step(2);
        return Player;
    }

    public static player Player => GameObject.FindWithTag("Player").GetComponent<player>();
    public static Scenes.Assets Assets => Scenes.Get();
    public static GameObject Find(string path) => GameObject.Find(path);
    /// <summary>The running scene's top-level objects of that name, oldest first.</summary>
    public static List<GameObject> Roots(string name) => SceneManager.GetActiveScene().GetRootGameObjects().Where(g => g.name == name).ToList();

    /// <summary>A copy of a prefab of the example's, placed in the running scene.</summary>
    public static GameObject Spawn(GameObject prefab, float x, float y, Transform parent = null)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);
        if (parent != null) go.transform.parent = parent;
        return go;
    }
}
