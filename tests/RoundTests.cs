/*
 * Follows a round from the first tap through the later drops. It also covers the helpers that flip
 * PreviousBlock physics, and mode four's choice and matching of prefabs. Most taps run zero
 * frames, so each assertion sees the state right after the tap. Movement and the camera are then
 * stepped by hand with Engine.RunFrames at 60 frames a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void FirstTapStartsTheRoundAndEachLaterTapDropsTheHeldBlock()
    {
        Load(0);
        GameObject startBlock = game.newBlock;
        // Zero frames, so the start and the held block's spawn position are checked before it
        // moves.
        Tap(1, 0);
        GameObject first = game.newBlock;
        Assert.True(game.isGameOn);
        Assert.Equal("start", Playing);
        Assert.Equal(("PreviousBlock", game.RightSpawnPos), (startBlock.tag, first.transform.position));
        Engine.RunFrames(30);
        // Half a second after spawning at mode zero's x of 0.95, the held block is at 0.45. After
        // two seconds it is at 0.85.
        Assert.Equal(0.45f, first.transform.position.x, 2);
        Engine.RunFrames(90);
        Assert.Equal(0.85f, first.transform.position.x, 2);
        float cameraY = Camera.main.transform.position.y;

        // A drop makes the block dynamic, enables its collider, removes movator, plays note1 and
        // stores score 1 as the best.
        Tap(1, 0);
        Assert.False(first.GetComponent<Rigidbody>().isKinematic);
        Assert.True(first.GetComponent<BoxCollider>().enabled);
        Assert.True(first.GetComponent<movator>() == null);
        Assert.Equal(("PreviousBlock", "note1", "1", "1"), (first.tag, Sources[0].clip.name, game.ScoreText.text, SPlayerPrefs.GetString("bestScore")));
        // The spawn height rises from 1 by mode zero's yStep of 0.008, and the next block waits at
        // the left spawn.
        Assert.Equal(1.008f, game.LeftSpawnPos.y, 4);
        Assert.Equal(game.LeftSpawnPos, game.newBlock.transform.position);
        Engine.RunFrames(60);
        // One drop raises the camera by 0.009 within a second.
        Assert.Equal(cameraY + 0.009f, Camera.main.transform.position.y, 4);

        // Two drops 0.1 s apart raise the camera by two full steps.
        Tap(2, 6);
        Engine.RunFrames(60);
        // Three drops so far, so 3 × 0.009 = 0.027.
        Assert.Equal(cameraY + 0.027f, Camera.main.transform.position.y, 4);
    }

    [Fact]
    public void MakeAllKinematicAndUnKinematicActOnEveryPreviousBlock()
    {
        Load(0);
        // The start tap and three drops give four PreviousBlock bodies.
        Tap(4, 0);
        Rigidbody[] previous = GameObject.FindGameObjectsWithTag("PreviousBlock").Select(item => item.GetComponent<Rigidbody>()).ToArray();
        Assert.Equal(4, previous.Length);
        foreach (Rigidbody body in previous)
        {
            body.isKinematic = true;
        }
        game.MakeAllUnKinematic();
        Assert.All(previous, body => Assert.False(body.isKinematic));
        game.MakeAllKinematic();
        // MakeAllKinematic is expected to leave every PreviousBlock non-kinematic with a
        // sleepThreshold of 1.
        Assert.All(previous, body => Assert.Equal((1f, false), (body.sleepThreshold, body.isKinematic)));
        Rigidbody held = game.newBlock.GetComponent<Rigidbody>();
        // The held block is left out, keeping its 0.005 threshold and staying kinematic.
        Assert.Equal((0.005f, true), (held.sleepThreshold, held.isKinematic));
    }

    [Fact]
    public void ModeFourNeverSpawnsThePrefabJustDroppedAndSwitchesOnBlockScript()
    {
        Load(4);
        Tap(1, 0);
        for (int i = 0; i < 12; i++)
        {
            GameObject dropped = game.newBlock;
            // BlockScript is turned on only by the drop.
            Assert.False(dropped.GetComponent<BlockScript>().enabled);
            Tap(1, 0);
            Assert.True(dropped.GetComponent<BlockScript>().enabled);
            // Prefabs are told apart by object name, so the next held block never repeats the last
            // one.
            Assert.NotEqual(dropped.name, game.newBlock.name);
        }
    }

    [Fact]
    public void ModeFourContactRemovesBothBlocksOnlyWhenTheyShareAPrefab()
    {
        Load(4);
        // The start tap and four drops put the dropped blocks at children 1 to 4.
        Tap(5, 0);
        GameObject[] dropped = Enumerable.Range(1, 4).Select(index => game.AllBlocks.transform.GetChild(index).gameObject).ToArray();
        dropped[0].SendMessage("OnCollisionEnter", new Collision(dropped[1]));
        // Neighbouring drops never share a prefab, so this contact removes neither block.
        Assert.True(dropped[0] != null && dropped[1] != null);
        // Three prefabs over four dropped blocks: two of them share one.
        var pair = dropped.SelectMany(a => dropped.Where(b => b != a && b.name == a.name).Select(b => (a, b))).First();
        pair.a.SendMessage("OnCollisionEnter", new Collision(pair.b));
        Assert.True(pair.a == null && pair.b == null);
    }
}
