using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene, built as the start builds it, and its own empty
/// PlayerPrefs file.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

    protected GameController game;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
    }

    public void Dispose()
    {
        File.Delete(prefsFile);
    }

    protected static AudioSource[] Sources => GameObject.Find("SoundManager").GetComponents<AudioSource>();

    protected static string Playing => GameScene.Playing();

    protected void Load(int mode)
    {
        Engine.Reset();
        game = GameScene.Load(mode);
    }

    /// <summary>
    /// Taps the screen, running the given frames after each tap.
    /// </summary>
    protected void Tap(int times = 1, int frames = 60)
    {
        for (int i = 0; i < times; i++)
        {
            game.GetComponent<Buttons>().TapOnScreen();
            Engine.RunFrames(frames);
        }
    }
}
