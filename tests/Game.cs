using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, with preferences of the test's own, and types commands.</summary>
public class Game : IDisposable
{
    public readonly string Prefs = Path.GetTempFileName();

    public Game(string scene = "splash")
    {
        File.Delete(Prefs);
        Debug.Quiet = true;
        UnityEngine.Random.InitState(7);
        Program.Start(Prefs, scene);
    }

    public string Do(params string[] commands) => string.Join("\n", commands.Select(Program.Command));
    public string Show() => Program.Show();

    /// <summary>Lets the game run until the condition holds, for at most the given seconds.</summary>
    public bool Until(Func<bool> done, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += Engine.FrameTime)
        {
            if (done()) return true;
            Engine.Frame();
        }
        return done();
    }

    /// <summary>Level 1, past its two opening dialogs.</summary>
    public static Game Level1()
    {
        var game = new Game("s1");
        game.Do("click 5 5", "click 5 5");
        return game;
    }
    public static TrashersGameManager Manager => TrashersGameManager.Instance;

    /// <summary>A click on the ground point the main camera shows there.</summary>
    public static string Click(Vector3 world) { var s = Camera.main.WorldToScreenPoint(world); return $"click {s.x} {s.y}"; }

    /// <summary>A loose body that is not the truck (a box with a rigidbody) standing at the point.</summary>
    public static GameObject Crate(Vector3 at)
    {
        var crate = new GameObject("Crate");
        crate.transform.position = at;
        crate.AddComponent<BoxCollider>();
        crate.AddComponent<Rigidbody>().isKinematic = true;
        return crate;
    }

    /// <summary>Starts the program again on the same saved preferences.</summary>
    public void Restart(string scene = "splash") => Program.Start(Prefs, scene);

    /// <summary>From the splash to the main menu, as a user gets there.</summary>
    public Game ToMenu()
    {
        Do("click 1 1", "click 1 1", "wait 1");
        Assert.Equal("mainmenu", Application.loadedLevelName);
        return this;
    }

    public void Dispose()
    {
        File.Delete(Prefs);
        // No script may have thrown or sent a message nobody receives.
        Assert.Empty(Engine.Errors);
    }
}
