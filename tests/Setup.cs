/*
 * Holds the base class that puts shared static state back to defaults before each test, plus
 * helpers for building objects, finding them by name, capturing console output and comparing
 * floats. Its constructor resets Host and then clears Progress and the stored opening placement.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The scripts share static state (Progress, the stand-in's scene and clock): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        Progress.ZTbreak = Progress.ZTscrLeftDown = Progress.ZTscrRightDown = Progress.BRBreak = false;
        Progress.ZTspeed = Progress.ZTleverPos = Progress.ZTtimePassed = Progress.BRtimePassed = 0f;
        Progress.BearCount = 0;
        // bearIsDead is cleared in place, so the same list object is reused by every test.
        Progress.bearIsDead.Clear();
        OpeningScene.storedPlayerPos = Vector3.zero;
        OpeningScene.storedPlayerAngle = 0f;
        Scenes.Register();
    }

    protected static T Add<T>(string name = "o") where T : Component, new() => new GameObject(name).AddComponent<T>();
    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static string Logged(Action act)
    {
        var screen = Console.Out;
        var log = new StringWriter();
        // Console.Out is restored in finally, so an action that throws does not leave later output
        // redirected.
        Console.SetOut(log);
        try { act(); }
        finally { Console.SetOut(screen); }
        return log.ToString();
    }

    protected static void Near(float expected, float actual, float within = 0.01f) => Assert.InRange(actual, expected - within, expected + within);
}
