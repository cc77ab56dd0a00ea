/*
 * Checks start-up: defaults stored on a first run, and values kept from earlier runs or set before
 * Load. Each test gets its own prefs file, so values set before Load act as an earlier run. Sound
 * flags go through PlayerPrefs and everything else through SPlayerPrefs. A table of modes pins
 * down each mode's physics settings, spawn points, progress steps and the parts it spawns. A last
 * theory checks how each mode colours its blocks.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstRunStoresDefaultsAndShowsScoresMusicAndBackground()
    {
        Load(0);
        // On a first run the song, the opened songs and the coins go to SPlayerPrefs, while the
        // sound and music flags go to PlayerPrefs as "true".
        Assert.Equal(new[] { "mOriginal", "mOriginal,mRandom", "0", "true", "true" }, new[] { SPlayerPrefs.GetString("song"), SPlayerPrefs.GetString("openedSongs"), SPlayerPrefs.GetString("coins"), PlayerPrefs.GetString("isSoundOn"), PlayerPrefs.GetString("isMusicOn") });
        Assert.True(Sources[0].enabled);
        Assert.Same(game.SoundOn, GameObject.Find("Sound_button").GetComponent<Image>().sprite);
        Assert.Equal(("0", "0"), (game.BestScoreText.text, game.CoinsText.text));
        Assert.Equal("enter", Playing);
        Assert.Equal(game.RandomColorForLerp, Camera.main.backgroundColor);
        Engine.RunFrames(15);
        // Within 15 frames the shop button has grown past its normal scale.
        Assert.True(GameObject.Find("Shop_button").transform.localScale.x > 1f);
    }

    [Fact]
    public void LaterRunKeepsWhatIsStoredAndSoundOffOnlyLogs()
    {
        // Written before Load, so the game sees them as values from an earlier run.
        PlayerPrefs.SetString("isSoundOn", "false");
        SPlayerPrefs.SetString("song", "m1");
        SPlayerPrefs.SetString("openedSongs", "mOriginal,mRandom,m1");
        SPlayerPrefs.SetInt("coins", 7);
        // Console.Error is redirected so the sound-off message can be read. It is restored before
        // any assertion runs.
        TextWriter error = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        Load(1);
        Tap(2);
        Console.SetError(error);
        Assert.Equal(new[] { "m1", "mOriginal,mRandom,m1", "7", "false" }, new[] { SPlayerPrefs.GetString("song"), SPlayerPrefs.GetString("openedSongs"), SPlayerPrefs.GetString("coins"), PlayerPrefs.GetString("isSoundOn") });
        Assert.False(Sources[0].enabled);
        Assert.Same(game.SoundOff, GameObject.Find("Sound_button").GetComponent<Image>().sprite);
        Assert.Equal("7", game.CoinsText.text);
        // With sound off nothing plays, and the taps only log the message.
        Assert.Equal("", Playing);
        Assert.Contains("SoundManager not Assign or OFF", log.ToString());
    }

    [Fact]
    public void BestScoreAndCoinsLastToTheNextRun()
    {
        Load(0);
        // The start tap and fifteen drops reach score 15. The drop at pre-drop score 14 earns one
        // coin.
        Tap(16, 0);
        Load(0);
        Assert.Equal(("15", "1"), (game.BestScoreText.text, game.CoinsText.text));
        Tap(3, 0);
        // A shorter second round of score 3 leaves the best at 15.
        Assert.Equal(("15", "15"), (game.BestScoreText.text, SPlayerPrefs.GetString("bestScore")));
    }

    [Theory]
    [InlineData(0, 0.95f, 1f, 0f, 0.1f, 0f, 0.1f, 0.008f, 15)]
    [InlineData(1, 0.95f, 1.5f, 0f, 0.01f, 0.008f, 0.15f, 0.012f, 12)]
    [InlineData(2, 0.95f, 1.5f, -0.15f, 0.01f, 0.003f, 0.15f, 0.04f, 4)]
    [InlineData(3, 1f, 0.85f, 0f, 0.05f, 0.008f, 0.1f, 0.004f, 2)]
    [InlineData(4, 1.05f, 1.52f, 0f, 0.02f, 0.008f, 0.1f, 0.002f, 15)]
    public void EachModeSetsItsPhysicsSpawnPointsStepsAndParts(int mode, float x, float y, float z, float sleepThreshold, float sleepStep, float boardBlockStep, float yStep, int boardEvery)
    {
        Load(mode);
        Assert.Equal((50, sleepThreshold), (Physics.defaultSolverIterations, Physics.sleepThreshold));
        Assert.Equal((new Vector3(-x, y, z), new Vector3(x, y, z), y), (game.LeftSpawnPos, game.RightSpawnPos, game.currentYpos));
        Assert.Equal((sleepStep, boardBlockStep, yStep, boardEvery), (game.deltaSleepThresholdProgress, game.deltaBoardBlockYPos, game.deltaCurrentYpos, game.deltaGenerateBoardBlock));
        GameModeParts parts = GameModeParts.instance;
        Assert.Equal(new[] { parts.boards[mode], parts.cylinders[mode], parts.boardBlocks[mode], parts.particleSystems[mode] }, new[] { game.Board, game.Cylinder, game.BoardBlock, game.ParticleSystemPref });
        // Modes two and four pick their block from a set of prefabs, while the others each have
        // one.
        Assert.Contains(game.Block, mode == 2 ? parts.MerryChristmasBlocks : mode == 4 ? parts.Match3Blocks : new[] { parts.blocks[mode] });
        Transform gameParts = game.GameParts.transform;
        // Mode three spawns two boards and two cylinders under GameParts, in this order. Its
        // second pair sits at x 0.6.
        GameObject[] spawned = mode == 3 ? new[] { game.nBoard, game.nBoard2, game.nCylinder, game.nCylinder2 } : new[] { game.nBoard, game.nCylinder };
        Assert.Equal(spawned, Enumerable.Range(0, gameParts.childCount).Select(index => gameParts.GetChild(index).gameObject));
        Assert.Same(game.nBoard.transform.GetChild(0).gameObject, game.onlyBoard);
        if (mode == 3)
        {
            Assert.Same(game.nBoard2.transform.GetChild(0).gameObject, game.onlyBoard2);
            Assert.Equal((0.6f, 0.6f), (game.nBoard2.transform.position.x, game.nCylinder2.transform.position.x));
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    public void BlocksAreColouredByTheirMode(int mode)
    {
        Load(mode);
        Tap(3);
        // The colours of AllBlocks children 1 to 3 are compared by mode.
        Color[] colours = Enumerable.Range(1, 3).Select(index => game.AllBlocks.transform.GetChild(index).GetComponent<Renderer>().material.color).ToArray();
        foreach (Color colour in colours)
        {
            float max = Math.Max(colour.r, Math.Max(colour.g, colour.b));
            float min = Math.Min(colour.r, Math.Min(colour.g, colour.b));
            switch (mode)
            {
                case 0:
                    // Mode zero gives greys: every channel from 0.2 to 0.5, with alpha from 0.5 to
                    // 1.
                    Assert.InRange(min, 0.2f, 0.5f);
                    Assert.InRange(max, 0.2f, 0.5f);
                    Assert.InRange(colour.a, 0.5f, 1f);
                    break;
                case 1:
                    // Mode one uses colours whose strongest channel is 0.5 and weakest is 0.25.
                    Assert.Equal((0.5f, 0.25f), ((float)Math.Round(max, 3), (float)Math.Round(min, 3)));
                    break;
                case 3:
                    // Mode three uses game.blockColor, with its strongest channel at 0.5.
                    Assert.Equal(game.blockColor, colour);
                    Assert.Equal(0.5f, max, 3);
                    Assert.InRange(min, 0.15f, 0.36f);
                    break;
                default:
                    // Modes two and four leave blocks white.
                    Assert.Equal(new Color(1f, 1f, 1f), colour);
                    break;
            }
        }
        if (mode <= 1)
        {
            // Only modes zero and one vary the colour from block to block.
            Assert.NotEqual(colours[0], colours[1]);
        }
    }
}
