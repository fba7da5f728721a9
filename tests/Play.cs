using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh scene and a fresh EventManager, and plays it as a player would.
/// </summary>
internal static class Play
{
    public static Game NewGame()
    {
        typeof(EventManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return new Game();
    }

    /// <summary>
    /// A fresh game, started with the given number of graves.
    /// </summary>
    public static Game Started(int graves)
    {
        Game game = NewGame();
        game.Level.graveSpawnMultiplier = graves;
        game.Command("start");
        return game;
    }

    /// <summary>
    /// The active objects under the level that carry a T.
    /// </summary>
    public static List<T> InLevel<T>(this Game game) where T : Component
    {
        List<T> found = new List<T>();
        Collect(game.Level.transform, found);
        return found;
    }

    private static void Collect<T>(Transform parent, List<T> found) where T : Component
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (!child.gameObject.activeInHierarchy)
                continue;
            T component = child.GetComponent<T>();
            if (component != null)
                found.Add(component);
            Collect(child, found);
        }
    }

    public static void WalkTo(this Game game, float x)
    {
        for (int frames = 0; frames < 1000 && Math.Abs(game.Player.transform.position.x - x) > 0.1f; frames++)
            game.Hold(Math.Sign(x - game.Player.transform.position.x), Engine.StepSeconds);
    }

    /// <summary>
    /// Takes the goo of each grave of the level, one after another.
    /// </summary>
    public static void CollectGoo(this Game game)
    {
        foreach (GravestoneController grave in game.InLevel<GravestoneController>())
        {
            game.WalkTo(grave.transform.position.x);
            game.Press(KeyCode.Space);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds, for at most the given seconds.
    /// </summary>
    public static bool Until(this Game game, Func<bool> condition, float seconds)
    {
        for (float waited = 0; waited < seconds; waited += Engine.StepSeconds)
        {
            if (condition())
                return true;
            game.Wait(Engine.StepSeconds);
        }
        return condition();
    }

    public static EnemyBehavior SpawnKnight(this Game game, float x)
    {
        return UnityEngine.Object.Instantiate(game.Knight, new Vector3(x, -1.92f, 0), Quaternion.identity).GetComponent<EnemyBehavior>();
    }

    public static bool IsPaused(LevelObjectBase levelObject)
    {
        return (bool)typeof(LevelObjectBase).GetField("paused", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(levelObject);
    }
}
