using System;
using UnityEngine;

/// <summary>
/// The host's part of starting the game: it starts the engine stand-in, builds a scene from the
/// game's components, runs frames and prints what the game logs.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Start();
        var timed = new GameObject("Timed");
        timed.AddComponent<DestroyInSeconds>();
        var hidden = new GameObject("Hidden");
        hidden.AddComponent<DisableOnStart>();
        Engine.Run(60);
        Console.WriteLine("after " + Time.frameCount + " frames (" + Time.time.ToString("0.00") + " s): Timed "
            + (timed ? "exists" : "destroyed") + ", Hidden " + (hidden.activeSelf ? "active" : "inactive"));
    }
}
