/*
 * Base of the test classes: each test opens a scene through Runner, feeds it lines and then checks
 * the log, scene objects and private fields. Runner, Host and Time are static and shared, so tests
 * in parallel would disturb each other, hence the assembly setting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays typed lines through the example, as a user does, and keeps what it prints.
/// </summary>
public abstract class Play
{
    /// <summary>
    /// Cleared by each Run and appended to by each More, so it holds one scene's log.
    /// </summary>
    protected List<string> output = new List<string>();

    protected List<string> Run(string scene, params string[] lines)
    {
        output.Clear();
        Runner.Output = output.Add;
        // A fixed seed makes random choices, such as the fish caught, repeat from run to run.
        Random.InitState(1);
        Runner.Open(scene);
        More(lines);
        return output;
    }

    protected List<string> More(params string[] lines)
    {
        foreach (string line in lines) Runner.Run(line);
        Runner.Flush();
        return output;
    }

    protected bool Logged(string text) => output.Any(l => l.Contains(text));

    protected static T Find<T>() where T : class => Object.FindObjectOfType<T>();

    /// <summary>
    /// DeclaredOnly finds only fields declared on that exact type, so the loop walks up the base
    /// types to reach a private field of a parent; returns null when none matches.
    /// </summary>
    protected static object Field(object target, string name)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        return null;
    }
}
