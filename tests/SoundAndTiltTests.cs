/*
 * Covers the music and the shop, the drop notes and the cylinder colour driven by board tilt. The
 * song list is a comma-joined string in SPlayerPrefs that the shop buttons read. The tilt tests
 * set a board's z angle by hand and run a second of frames. They then check that red stays full
 * while green and blue fall in steps.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundAndTiltTests : GameTest
{
    [Fact]
    public void OpenedSongsAreStoredOnceAndShownOnTheShopButtons()
    {
        Load(0);
        game.saveOpenedSong("m1");
        // Saving the same song twice appends it only once.
        game.saveOpenedSong("m1");
        Assert.Equal("mOriginal,mRandom,m1", SPlayerPrefs.GetString("openedSongs"));
        game.updateShopButtons();
        // Each song's shop item has three children, and just one is active: the first for an
        // unopened song, the second for an opened one and the third for the current song.
        Assert.Equal(new[] { false, true, false }, ShopStates("m1"));
        Assert.Equal(new[] { true, false, false }, ShopStates("m2"));
        game.song = "m1";
        game.updateShopButtons();
        Assert.Equal(new[] { false, false, true }, ShopStates("m1"));
    }

    [Theory]
    [InlineData("m61", "mOriginal,mRandom,m61", "m61")]
    [InlineData("mOriginal", "mOriginal,mRandom", "enter")]
    [InlineData("mRandom", "mOriginal,mRandom", "")]
    [InlineData("mRandom", "mOriginal,mRandom,m5", "m5")]
    public void EnterMusicFollowsTheStoredSong(string song, string openedSongs, string playing)
    {
        SPlayerPrefs.SetString("song", song);
        SPlayerPrefs.SetString("openedSongs", openedSongs);
        Load(0);
        Assert.Equal(playing, Playing);
    }

    [Fact]
    public void OriginalPlaysOneNoteADropInTheTwelveNoteCycle()
    {
        Load(0);
        Tap(1, 0);
        var notes = new List<string>();
        for (int i = 0; i < 13; i++)
        {
            Tap(1, 0);
            notes.Add(Sources[0].clip.name);
        }
        // The notes follow 1,2,3 twice, then 4,5,6 twice, and restart at note1 on the thirteenth
        // drop.
        Assert.Equal("note1,note2,note3,note1,note2,note3,note4,note5,note6,note4,note5,note6,note1".Split(','), notes);
    }

    [Theory]
    [InlineData(7f, 206)]
    [InlineData(-7f, 206)]
    [InlineData(12f, 165)]
    [InlineData(-12f, 165)]
    [InlineData(17f, 135)]
    [InlineData(-17f, 135)]
    [InlineData(22f, 100)]
    [InlineData(-22f, 100)]
    public void CylinderFadesTowardRedInFiveDegreeBands(float tilt, int greenAndBlue)
    {
        Load(0);
        TiltAndWait(game.onlyBoard, tilt);
        AssertCylinderColour(greenAndBlue, game.nCylinder);
    }

    [Fact]
    public void CylinderKeepsItsColourBeyondTheBandsAndTurnsWhiteWhenLevel()
    {
        Load(0);
        TiltAndWait(game.onlyBoard, 22f);
        // Past the last band the colour stays at 100. A tilt of 3 degrees either way turns it
        // white.
        TiltAndWait(game.onlyBoard, 40f);
        AssertCylinderColour(100, game.nCylinder);
        TiltAndWait(game.onlyBoard, -3f);
        AssertCylinderColour(255, game.nCylinder);
        TiltAndWait(game.onlyBoard, 22f);
        TiltAndWait(game.onlyBoard, 3f);
        AssertCylinderColour(255, game.nCylinder);
    }

    [Fact]
    public void SecondBoardDrivesTheSecondCylinderInModeThree()
    {
        Load(3);
        // In mode three only the second board's tilt moves nCylinder2, and the first cylinder
        // stays white.
        TiltAndWait(game.onlyBoard2, -17f);
        AssertCylinderColour(135, game.nCylinder2);
        AssertCylinderColour(255, game.nCylinder);
    }

    static bool[] ShopStates(string song)
    {
        Transform item = GameObject.Find(song).transform;
        return Enumerable.Range(0, 3).Select(index => item.GetChild(index).gameObject.activeSelf).ToArray();
    }

    /// <summary>
    /// Sets the tilt by hand, as physics would, and gives the fades a second.
    /// </summary>
    static void TiltAndWait(GameObject board, float z)
    {
        // The angle is written directly, standing in for physics.
        board.transform.localEulerAngles = new Vector3(0f, 0f, z);
        Engine.RunFrames(60);
    }

    static void AssertCylinderColour(int greenAndBlue, GameObject cylinder)
    {
        Color colour = cylinder.GetComponent<Renderer>().material.color;
        Assert.Equal(1f, colour.r, 2);
        Assert.Equal(greenAndBlue / 255f, colour.g, 2);
        Assert.Equal(greenAndBlue / 255f, colour.b, 2);
    }
}
