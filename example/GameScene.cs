using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as the game's scene would hold it, with blank named
/// placeholders for art and sound, and loads it with the engine stand-in.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Stores the mode as the game's mode menu would have left it, then builds and loads the
    /// scene. Everything else stored carries over.
    /// </summary>
    public static GameController Load(int mode)
    {
        // Written before Engine.Load runs any Awake or Start, so the value is already in storage
        // when a script can first read it; the stub keeps it in the PlayerPrefs file.
        SPlayerPrefs.SetInt("currentGameMode", mode);

        // Camera.main is a search for this tag, and Status reads the background colour through it.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        var soundManager = new GameObject("SoundManager");
        // SoundManagerScript's Awake takes sources[0] as effects and sources[1] as music, so both
        // sources must be added, in this order, before Load.
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<AudioSource>();
        soundManager.AddComponent<SoundManagerScript>();
        var sounds = soundManager.AddComponent<Sounds>();
        // Clips counts from 1, so this gives m1 to m61 in array order.
        sounds.Melodies = Clips("m", 61);
        sounds.Original = Clips("note", 6);
        sounds.Original_other = new[] { new AudioClip("enter"), new AudioClip("start") };

        new GameObject("Sound_button").AddComponent<Image>();
        new GameObject("Shop_button");
        foreach (string song in new[] { "m1", "m2" })
        {
            var item = new GameObject(song) { tag = "ItemButton" };
            // The parent setter appends, so each item's children end up as locked, opened,
            // selected at indexes 0 to 2.
            foreach (string state in new[] { "locked", "opened", "selected" })
            {
                new GameObject(state).transform.parent = item.transform;
            }
        }

        var gameObject = new GameObject("GameController");
        var controller = gameObject.AddComponent<GameController>();
        gameObject.AddComponent<GameHelpers>();
        gameObject.AddComponent<Buttons>();
        var parts = gameObject.AddComponent<GameModeParts>();
        controller.GameParts = new GameObject("GameParts");
        // Status reports the child count of AllBlocks as the number of blocks.
        controller.AllBlocks = new GameObject("AllBlocks");
        controller.ScoreText = Label("Score", "0");
        controller.BestScoreText = Label("BestScore", "0");
        controller.CoinsText = Label("Coins", "0");
        controller.CoinsHelpText = Label("CoinsHelp", "");
        controller.SoundOn = new Sprite("SoundOn");
        controller.SoundOff = new Sprite("SoundOff");
        controller.newBlock = Block("StartBlock", new Vector3(0f, 0.6f, 0f));
        controller.newBlock.transform.parent = controller.AllBlocks.transform;

        // Indexes 0 to 4; each array below holds one prefab per mode at that index.
        int[] modes = Enumerable.Range(0, 5).ToArray();
        parts.boards = modes.Select(Board).ToArray();
        // The index is ignored, and each call builds a separate object.
        parts.cylinders = modes.Select(item => Prefab(Cylinder())).ToArray();
        parts.boardBlocks = modes.Select(item => Prefab(BoardBlock("BoardBlock", "Untagged", 0f))).ToArray();
        parts.blocks = modes.Select(item => Prefab(Block("Block", new Vector3()))).ToArray();
        parts.particleSystems = modes.Select(item => Prefab(new GameObject("Particles"))).ToArray();
        // Range(1, 3) names them MerryChristmasBlock1 to 3, stored at indexes 0 to 2.
        parts.MerryChristmasBlocks = Enumerable.Range(1, 3).Select(item => Prefab(Block("MerryChristmasBlock" + item, new Vector3()))).ToArray();
        parts.Match3Blocks = Enumerable.Range(1, 3).Select(item => Prefab(Match3Block("Match3Block" + item))).ToArray();

        // Runs Awake on every script of a scene object, then Start on the enabled ones; prefabs
        // are skipped.
        Engine.Load();
        return controller;
    }

    /// <summary>
    /// Score, best, coins, the held block, the background, the clips playing and the counts of
    /// blocks and board blocks.
    /// </summary>
    public static string Status(GameController game)
    {
        string held = "none";
        if (game.isGameOn)
        {
            Transform block = game.newBlock.transform;
            // The side comes from the sign of x, so x 0 counts as right; x -0.9 gives "left
            // (-0.90, ...)" followed by the colour.
            held = (block.position.x < 0f ? "left " : "right ") + block.position + " " + game.newBlock.GetComponent<Renderer>().material.color;
        }
        // Tag searches skip prefabs, so only board blocks in the scene are counted.
        int boardBlocks = new[] { "BoardBlock", "PreviousBoardBlockLeft", "PreviousBoardBlockRight" }.Sum(tag => GameObject.FindGameObjectsWithTag(tag).Length);
        return $"score {game.ScoreText.text} best {game.BestScoreText.text} coins {game.CoinsText.text} {game.CoinsHelpText.text}"
            + $" | held {held} | background {Camera.main.backgroundColor} | playing {Playing()}"
            + $" | blocks {game.AllBlocks.transform.childCount} board blocks {boardBlocks}";
    }

    /// <summary>
    /// The clips playing on the SoundManager's sources, comma-joined.
    /// </summary>
    public static string Playing()
    {
        // Silent sources are dropped; with none playing the result is an empty string.
        return string.Join(",", GameObject.Find("SoundManager").GetComponents<AudioSource>().Where(item => item.isPlaying).Select(item => item.clip.name));
    }

    /// <summary>
    /// Clip names run from prefix1 to prefixcount, for example note1 to note6.
    /// </summary>
    static AudioClip[] Clips(string prefix, int count)
    {
        return Enumerable.Range(1, count).Select(item => new AudioClip(prefix + item)).ToArray();
    }

    static Text Label(string name, string text)
    {
        Text label = new GameObject(name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Returns its argument, so it can wrap a creation expression inline.
    /// </summary>
    static GameObject Prefab(GameObject prefab)
    {
        Engine.MarkPrefab(prefab);
        return prefab;
    }

    /// <summary>
    /// Child 0 is the plank, tagged Board; modes 0 to 2 also hold a board block at each end.
    /// </summary>
    static GameObject Board(int mode)
    {
        var board = new GameObject("Board");
        board.transform.position = new Vector3(0f, 0.5f, 0f);
        var plank = new GameObject("Plank") { tag = "Board" };
        plank.transform.position = board.transform.position;
        plank.AddComponent<Rigidbody>();
        plank.transform.parent = board.transform;
        // Only modes 0, 1 and 2 get end blocks, at x -0.9 and 0.9, under the plank.
        if (mode <= 2)
        {
            BoardBlock("BoardBlockLeft", "PreviousBoardBlockLeft", -0.9f).transform.parent = plank.transform;
            BoardBlock("BoardBlockRight", "PreviousBoardBlockRight", 0.9f).transform.parent = plank.transform;
        }
        return Prefab(board);
    }

    static GameObject BoardBlock(string name, string tag, float x)
    {
        var boardBlock = new GameObject(name) { tag = tag };
        boardBlock.transform.position = new Vector3(x, 0.6f, 0f);
        boardBlock.AddComponent<Rigidbody>();
        return boardBlock;
    }

    static GameObject Cylinder()
    {
        var cylinder = new GameObject("Cylinder");
        cylinder.AddComponent<MeshRenderer>();
        return cylinder;
    }

    static GameObject Block(string name, Vector3 position)
    {
        var block = new GameObject(name) { tag = "Block" };
        block.transform.position = position;
        block.AddComponent<Rigidbody>().isKinematic = true;
        block.AddComponent<BoxCollider>().enabled = false;
        block.AddComponent<MeshRenderer>();
        return block;
    }

    static GameObject Match3Block(string name)
    {
        // BlockScript stays switched off here, and its collision check tests enabled, so the block
        // matches nothing until something turns the script on.
        GameObject block = Block(name, new Vector3());
        block.AddComponent<BlockScript>().enabled = false;
        return block;
    }
}
