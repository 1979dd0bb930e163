using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: does the host's part. Loads a scene, plays the lines typed on standard input frame by
/// frame, and prints what the game logs and what `show` asks for.
/// </summary>
public static class Runner
{
    public static Action<string> Output = Console.WriteLine;
    static string lastLine;
    static int repeats;

    public static void Main(string[] args)
    {
        Open(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        while ((line = Console.ReadLine()) != null && Run(line))
        {
        }
        Flush();
    }

    public static void Open(string scene)
    {
        Scenes.Register();
        Host.Reset();
        GameManager.GameIsPaused = false;
        Host.Log = Print;
        lastLine = null;
        Host.Load(scene);
    }

    /// <summary>
    /// Plays one line: `[N] [Axis=value ...] [Button ...]`, `send OBJECT METHOD [number]` or
    /// `show [OBJECT]`. False once the game has quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0 && words[0] == "show")
        {
            Flush();
            Show(words.Length > 1 ? words[1] : null);
        }
        else if (words.Length > 2 && words[0] == "send")
        {
            GameObject target = Find(words[1]);
            if (target == null) Print("No object " + words[1]);
            else target.SendMessage(words[2], words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : null);
        }
        else
        {
            int frames = 1;
            var axes = new Dictionary<string, float>();
            var buttons = new List<string>();
            foreach (string word in words)
            {
                if (int.TryParse(word, out int n)) frames = n;
                else if (word.Contains('=')) axes[word.Split('=')[0]] = float.Parse(word.Split('=')[1], CultureInfo.InvariantCulture);
                else buttons.Add(word);
            }
            for (int i = 0; i < frames && !Host.QuitRequested; i++)
            {
                int loads = Host.Loads;
                Host.SetInput(axes, buttons);
                Host.Step();
                if (Host.Loads != loads) Print("Loaded scene " + Host.SceneName);
            }
        }
        if (Host.QuitRequested) Print("Application.Quit");
        return !Host.QuitRequested;
    }

    // Consecutive repeats collapse into one line with a count, as the console's Collapse does.
    static void Print(string message)
    {
        string line = Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + message;
        if (lastLine != null && line.Substring(line.IndexOf(' ')) == lastLine.Substring(lastLine.IndexOf(' ')))
        {
            repeats++;
            return;
        }
        Flush();
        lastLine = line;
        repeats = 1;
    }

    public static void Flush()
    {
        if (lastLine != null) Output(lastLine + (repeats > 1 ? " (x" + repeats + ")" : ""));
        lastLine = null;
    }

    static GameObject Find(string name) => Host.Active().FirstOrDefault(g => g.name == name);

    static void Show(string name)
    {
        if (name == null)
        {
            Output("Scene " + Host.SceneName + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ", timeScale " + Time.timeScale);
            foreach (GameObject g in Host.Active())
                Output(g.name + " " + g.transform.position + (g.transform.parent != null ? " in " + g.transform.parent.name : ""));
            return;
        }
        GameObject target = Find(name);
        if (target == null)
        {
            Output("No active object " + name);
            return;
        }
        Output(name + " (tag " + target.tag + ", layer " + (LayerMask)(1 << target.layer) + ")");
        foreach (Component c in target.GetComponents<Component>())
        {
            Output("  " + c.GetType().Name);
            if (c is Transform t)
            {
                Output("    position = " + t.position + ", eulerAngles = " + t.eulerAngles + ", localScale = " + t.localScale);
                continue;
            }
            for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.Name.StartsWith("<")) Output("    " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }

    static string Format(object value)
    {
        if (value == null) return "None";
        if (value is string || value is UnityEngine.Object) return value.ToString();
        if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + ": " + Format(d[k]))) + "}";
        if (value is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
