// The host's part: plays the scenes from lines of input and tells, as text, what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    /// <summary>Starts the program: makes the user's Documents folder, as a desktop has one, seeds Random
    /// and loads scene 0.</summary>
    public static void Start(int seed)
    {
        EngineHost.Reset();
        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        shown.Clear();
        EngineHost.LoadScene(0);
    }

    /// <summary>One line of input: "N [Axis=value ...] [Button ...]" runs N frames, "click NAME" presses a
    /// button, "show PATH" lists an object's children; "#" starts a comment, "_" stands for a space.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        if (words[0] == "click") Click(words[1]);
        else if (words[0] == "show") Show(words[1]);
        else Step(int.Parse(words[0]), words.Skip(1).Select(w => w.Replace('_', ' ')).ToArray());
    }

    /// <summary>Runs frames holding the axes and buttons: a button is pressed on the first frame and
    /// released on the last.</summary>
    public static void Step(int frames, params string[] input)
    {
        var axes = input.Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture));
        string[] buttons = input.Where(w => !w.Contains('=')).ToArray();
        for (int i = 0; i < frames && !EngineHost.quitRequested; i++)
        {
            Input.Set(axes, buttons, i == 0, i == frames - 1);
            EngineHost.RunFrame();
        }
    }

    /// <summary>Presses the active UI button of that name, as its OnClick would, then runs a frame.</summary>
    public static void Click(string name)
    {
        Button button = GameObject.Find(name)?.GetComponent<Button>();
        if (button == null) Debug.Log("no active button " + name);
        else button.onClick.Invoke();
        Step(1);
    }

    public static void Show(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = SceneManager.GetActiveScene().GetRootGameObjects().FirstOrDefault(r => r.name == parts[0]);
        Transform found = parts.Length > 1 ? root?.transform.Find(parts[1]) : root?.transform;
        if (found == null) Debug.Log("nothing at " + path);
        else foreach (Transform child in found)
                Debug.Log($"  {child.name} {child.position}{(child.gameObject.activeSelf ? "" : " inactive")}");
    }

    /// <summary>The status line, then each active UI text or image that changed since the last one.</summary>
    public static string Status()
    {
        string status = $"frame {Time.frameCount} scene {SceneManager.GetActiveScene().buildIndex}";
        player p = GameObject.FindWithTag("Player")?.GetComponent<player>();
        if (p != null)
            status += $" | player {(Vector2)p.transform.position} hp {p.hp}/{p.maxHp} mana {p.mana}/{p.maxMana} coins {p.coins} rope {p.rope}" +
                $" | weapon {Name(p.weapon)} spell {Name(p.spell)} | room {Name(p.GetRoom())}";
        var counts = new Dictionary<string, int>();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (Graphic g in root.GetComponentsInChildren<Graphic>())
            {
                string path = Path(g.transform);
                counts[path] = counts.TryGetValue(path, out int n) ? n + 1 : 1;
                if (counts[path] > 1) path += "#" + counts[path];
                string value = g is Image i ? Name(i.sprite) + (i.fillAmount < 1 ? $" fill {i.fillAmount:0.##}" : "")
                    : ((Text)g).text.Replace("\n", "\\n");
                if (g.canvasRenderer.GetAlpha() < 1) value += $" alpha {g.canvasRenderer.GetAlpha():0.##}";
                if (!shown.TryGetValue(path, out string before) || before != value) status += $"\n  {path}: {value}";
                shown[path] = value;
            }
        return status;
    }

    static string Name(UnityEngine.Object o) => o ? o.name : "-";
    static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
}
