/*
 * Runs the game through Host the way a player would. New clears PlayerPrefs, resets the time scale
 * and the over-UI flag, runs optional setup and opens the menu; Do runs text commands in order.
 * Both return all console output produced during the call, so tests can assert on ad and analytics
 * lines. Showroom and Race chain Do calls to reach later scenes; the other members are lookups and
 * vector assertions. Parallel test runs are disabled because every test shares PlayerPrefs,
 * Console.Out and the static engine state.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host, as a new player would, and reads what it prints.
/// </summary>
static class Play
{
    /// <summary>
    /// A fresh start at the menu; setup runs on the cleared PlayerPrefs before the menu opens.
    /// </summary>
    public static string New(bool android = false, Action setup = null)
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        // Later tests set this flag to simulate a finger over UI, so it is cleared for each new
        // start.
        EventSystem.current.overUI = false;
        // Setup runs after DeleteAll, so the keys it writes are the only saved state the menu
        // sees.
        setup?.Invoke();
        return Capture(() => Host.Open(android));
    }

    public static string Do(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Host.Run));
    }

    /// <summary>
    /// Returns everything written to Console.Out while the action runs.
    /// </summary>
    static string Capture(Action act)
    {
        TextWriter was = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            // Restoring the writer in finally means a throwing command cannot leave later tests
            // writing into a dead buffer.
            Console.SetOut(was);
        }
        return output.ToString();
    }

    public static CarSelectionSceneHandler Showroom()
    {
        // Loading finishes well within 0.2 s, since the menu test already finds the showroom after
        // 0.14 s.
        Do("click PlayBtn", "wait 0.2");
        return CarSelectionSceneHandler.instance;
    }

    public static GamePlay Race()
    {
        Showroom();
        Do("click NextButton", "wait 0.2");
        return GamePlay.instance;
    }

    public static GameObject Named(string name)
    {
        // First throws if no object has this name, so a missing object fails the test at the
        // lookup.
        return Engine.objects.First(g => g.name == name);
    }

    public static GameObject[] Shown(GameObject[] all)
    {
        // activeInHierarchy is false when any parent is inactive, not only when the object itself
        // is.
        return all.Where(g => g.activeInHierarchy).ToArray();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " expected, was " + actual);
    }

    public static void Faces(Transform t, Vector3 target)
    {
        // Scaling by one over the distance makes the direction unit length. A target at the
        // transform's own position gives zero distance, and the check cannot pass.
        Near((target - t.position) * (1 / Vector3.Distance(target, t.position)), t.forward);
    }
}
