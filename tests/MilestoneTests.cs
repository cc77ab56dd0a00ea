/*
 * Checks what a drop does when it lands on a milestone score: a coin, a background fade and board
 * growth in mode zero, a higher sleep threshold, and mode three's added board mass and red
 * fade-out. Each test taps once to start the round, then sets game.Score by hand just before a
 * tap, so the drop is judged at that pre-drop score. Each drop adds one to the score, so a test
 * sets Score again before the next milestone tap. DropAtOddScores adds blocks at score 1 without
 * hitting a milestone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MilestoneTests : GameTest
{
    [Fact]
    public void CoinBackgroundAndBoardGrowthComeAtTheirPreDropScores()
    {
        Load(0);
        Tap();
        game.Score = 13;
        // Taken before the milestone drops so the later fade can be compared against it.
        Color background = Camera.main.backgroundColor;
        Tap();
        Assert.Equal("0", game.CoinsText.text);
        Tap();
        // The coin comes with the drop taken at pre-drop score 14. The counter, the "+1" help text
        // and the stored coins all read 1. The background has not changed yet.
        Assert.Equal(("1", "+1", "1"), (game.CoinsText.text, game.CoinsHelpText.text, SPlayerPrefs.GetString("coins")));
        Assert.Equal(background, Camera.main.backgroundColor);
        // The current tops of the two board columns, kept so the growth drop can be checked
        // against them.
        GameObject[] tops = { GameObject.FindGameObjectWithTag("PreviousBoardBlockLeft"), GameObject.FindGameObjectWithTag("PreviousBoardBlockRight") };

        // Pre-drop score 15 is mode zero's deltaGenerateBoardBlock. Within 60 frames the
        // background reaches RandomColorForLerp to two places.
        Tap();
        Color faded = Camera.main.backgroundColor;
        Assert.NotEqual(background, faded);
        Assert.Equal(game.RandomColorForLerp.r, faded.r, 2);
        Assert.Equal(game.RandomColorForLerp.g, faded.g, 2);
        Assert.Equal(game.RandomColorForLerp.b, faded.b, 2);
        GameObject[] newTops = { GameObject.FindGameObjectWithTag("PreviousBoardBlockLeft"), GameObject.FindGameObjectWithTag("PreviousBoardBlockRight") };
        for (int side = 0; side < 2; side++)
        {
            // The old tops lose their top tags. Each new top sits 0.1 higher, which is mode zero's
            // deltaBoardBlockYPos, is held to the old top by a FixedJoint and shares its parent.
            Assert.Equal("BoardBlock", tops[side].tag);
            Assert.Equal(tops[side].transform.position.y + 0.1f, newTops[side].transform.position.y, 4);
            Assert.Same(tops[side].GetComponent<Rigidbody>(), newTops[side].GetComponent<FixedJoint>().connectedBody);
            Assert.Same(tops[side].transform.parent, newTops[side].transform.parent);
        }
    }

    /// <summary>
    /// Mode one grows every 12 points, so 144 is 12 × 12 and adds the 0.008 step, while 156 is 13 ×
    /// 12 and adds nothing. Mode four grows every 15 points, so 135 is 9 × 15.
    /// </summary>
    [Theory]
    [InlineData(1, 144, 0.008f)]
    [InlineData(1, 156, 0f)]
    [InlineData(4, 135, 0.008f)]
    public void SleepThresholdGrowsAtBoardMilestonesOnlyBelow150(int mode, int preDropScore, float growth)
    {
        Load(mode);
        Tap();
        float before = Physics.sleepThreshold;
        game.Score = preDropScore;
        Tap();
        Assert.Equal(before + growth, Physics.sleepThreshold, 5);
        // Outside mode three a milestone leaves the board's mass at 1.
        Assert.Equal(1f, game.onlyBoard.GetComponent<Rigidbody>().mass);
    }

    [Fact]
    public void ModeThreeAddsMassToEveryBoardOnceEightBlocksAreInPlay()
    {
        // Mode three's milestones come every 2 points.
        Load(3);
        Tap();
        DropAtOddScores(2);
        game.Score = 2;
        Tap();
        // At this first score-2 drop only a few blocks exist, and both boards keep mass 1.
        Assert.Equal((1f, 1f), (game.onlyBoard.GetComponent<Rigidbody>().mass, game.onlyBoard2.GetComponent<Rigidbody>().mass));
        DropAtOddScores(3);
        Assert.Equal(8, game.AllBlocks.transform.childCount);
        game.Score = 2;
        Tap();
        // With eight children under AllBlocks, the same score-2 drop lifts both boards to mass 2.
        Assert.Equal((2f, 2f), (game.onlyBoard.GetComponent<Rigidbody>().mass, game.onlyBoard2.GetComponent<Rigidbody>().mass));
    }

    [Fact]
    public void ModeThreeFadesTwoEarlierBlocksRedAndRemovesThem()
    {
        Load(3);
        Tap();
        DropAtOddScores(2);
        GameObject[] blocks = Enumerable.Range(0, 4).Select(index => game.AllBlocks.transform.GetChild(index).gameObject).ToArray();
        Color[] before = blocks.Select(item => item.GetComponent<Renderer>().material.color).ToArray();
        game.Score = 4;
        // The 70 frames after this pre-drop-4 tap let the red fade finish.
        Tap(1, 70);
        GameObject[] marked = blocks.Where((item, index) => !item.GetComponent<Renderer>().material.color.Equals(before[index])).ToArray();
        Assert.Equal(2, marked.Length);
        // Exactly two of the first four blocks change colour, and blocks[3] is never one of them.
        Assert.DoesNotContain(blocks[3], marked);
        Assert.All(marked, item => Assert.Equal(100f / 255f, item.GetComponent<Renderer>().material.color.g, 2));
        Engine.RunFrames(5);
        Assert.All(marked, item => Assert.True(item == null));
        // Four blocks plus the one this tap spawned, less the two removed, leaves three.
        Assert.Equal(3, game.AllBlocks.transform.childCount);
    }

    /// <summary>
    /// Drops blocks at a pre-drop score of 1, which no milestone matches.
    /// </summary>
    void DropAtOddScores(int drops)
    {
        for (int i = 0; i < drops; i++)
        {
            // The score goes back to 1 before each tap, because each drop raises it.
            game.Score = 1;
            Tap();
        }
    }
}
