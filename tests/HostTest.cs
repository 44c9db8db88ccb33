/*
 * Base for the test classes. Each instance builds a GameHost over its own temporary data folder
 * and a log, then feeds it text commands through Run. The static helpers read scene state through
 * GameObject.Find, which matches only active objects. The scene, PlayerPrefs and SceneManager are
 * process-wide, which is why test parallelization is switched off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the example host does, with saved prefs of its own.
public abstract class HostTest
{
    /// <summary>
    /// A new Guid per instance, and xUnit builds one instance per test, so no two tests share a
    /// data folder.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "finger-tests", Guid.NewGuid().ToString());
    private readonly StringWriter log = new StringWriter();
    protected readonly GameHost host;

    protected HostTest()
    {
        host = new GameHost(dataPath, log);
    }

    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            host.Run(line);
        }
        // The log accumulates, so an "error:" written during any earlier batch also fails every
        // later Run call.
        Assert.DoesNotContain("error:", log.ToString());
    }

    protected void Repeat(int times, string line)
    {
        Run(Enumerable.Repeat(line, times).ToArray());
    }

    // From the title into play, past the first run's hint.
    protected void Play()
    {
        Run("click GameStart", "frames 1", "click GameHint");
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static Vector3 Position(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    protected static string Sprite(string name)
    {
        return Get<SpriteRenderer>(name).sprite.name;
    }

    protected static string Digits(string name)
    {
        Transform digits = GameObject.Find(name).transform;
        // One entry per child slot, in child order, with "none" for a missing sprite; a score of 0
        // reads "0 blank blank".
        return string.Join(" ", Enumerable.Range(0, digits.childCount)
            .Select(i => digits.GetChild(i).GetComponent<Image>().sprite).Select(s => s == null ? "none" : s.name));
    }

    protected static int ShownObstacles(string background)
    {
        Transform bg = GameObject.Find(background).transform;
        return Enumerable.Range(0, bg.childCount).Count(i => bg.GetChild(i).gameObject.activeSelf);
    }

    protected static GameObject Child(string parent, string name)
    {
        Transform t = GameObject.Find(parent).transform;
        // GameObject.Find skips inactive objects, so this scans the parent's children to reach one
        // that is hidden; First throws if no child has the name.
        return Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject).First(go => go.name == name);
    }
}
