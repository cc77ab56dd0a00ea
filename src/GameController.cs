/*
 * Runs one round of a block-stacking game on a tilting board. Start restores saved settings,
 * assignPrefs chooses physics values, spawn points and prefabs for the saved game mode (0 to 4),
 * and SpawnGameMode instantiates the board and cylinder, with two of each in mode 3. Each drop
 * goes through StackBlock: it hands the hovering block to physics, plays the drop sound, raises
 * the spawn points and camera through ChangeYpos, then calls SpawnBlock for the next block before
 * counting the point. SpawnBlock ties periodic events to the score: background fades, board growth
 * or heavier boards, higher sleep thresholds, random block removal in mode 3, and coin awards.
 * Update reads the board's tilt and fades the cylinder toward a redder tint as it leans further,
 * running at most one fade per cylinder at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Fetched in Awake from this same GameObject, so it is set before Start reads the best score
    /// through it.
    /// </summary>
    GameHelpers gameHelpers;
    Buttons buttons;

    /// <summary>
    /// Prefab slots that assignPrefs fills for the active mode. SpawnGameMode and SpawnBlock
    /// instantiate from them.
    /// </summary>
    public GameObject Block;
    public GameObject Cylinder;
    public GameObject BoardBlock;
    public GameObject Board;

    public GameObject ParticleSystemPref;

    /// <summary>
    /// Hover points for new blocks, set per mode by assignPrefs. After that only their y changes,
    /// through ChangeYpos.
    /// </summary>
    public Vector3 LeftSpawnPos;
    public Vector3 RightSpawnPos;

    public GameObject planeTrigger;

    public GameObject GameParts;
    /// <summary>
    /// Scene instances created by SpawnGameMode. onlyBoard is the board's first child, and Update
    /// reads that child's tilt. The set ending in 2 is created only in mode 3.
    /// </summary>
    public GameObject nBoard;
    public GameObject nCylinder;
    public GameObject onlyBoard;

    public GameObject nBoard2;
    public GameObject nCylinder2;
    public GameObject onlyBoard2;

    /// <summary>
    /// Height shared by both spawn points. SpawnGameMode seeds it from LeftSpawnPos.y, and
    /// ChangeYpos adds deltaCurrentYpos on each drop, so mode 0 goes 1.000, 1.008, 1.016.
    /// </summary>
    public float currentYpos = 0f;
    float cameraTargetYpos; // Where ChangeCameraPos is taking the camera

    /// <summary>
    /// Side of the next spawn. SpawnBlock flips it after each block, and Start clears it, so the
    /// first block SpawnBlock makes appears on the right.
    /// </summary>
    bool isLeft = false;

    /// <summary>
    /// The block hovering at a spawn point. StackBlock drops it, and SpawnBlock then replaces it
    /// after retagging the old one.
    /// </summary>
    public GameObject newBlock;

    /// <summary>
    /// Counts drops in this round. SpawnBlock's periodic rules test it before StackBlock increments
    /// it.
    /// </summary>
    public int Score = 0;
    public Text ScoreText;

    public int BestScore = 0;
    public Text BestScoreText;
    public GameObject ShareScreenCaption; // Text about game ends
    public Text BestScoreForTodayText;    // Text on screen which we takes screenshot

    public GameObject BestScoreForTodayScreenShotObject;

    GameObject[] allPreviousBlocks;

    public Material coinMaterial;

    /// <summary>
    /// Target background colour. Start applies it at once, and LerpColor fades toward it.
    /// </summary>
    public Color RandomColorForLerp;
    /// <summary>
    /// Position 1 to 12 in playMusic's note cycle. Start resets it to 1, so each round opens on the
    /// same note.
    /// </summary>
    int nextNote = 1;

    float smoothness = 0.01f; // For LerpColor and LerpCylinderColor coroutines

    /// <summary>
    /// Gate for Update. While true, no cylinder fade is running and the next tilt check may start
    /// one. Update clears it when it starts LerpCylinderColor, and only a finished fade sets it
    /// again.
    /// </summary>
    bool ChangedColorCylinder = false;
    /// <summary>
    /// The same gate for the second cylinder. Start raises it only in mode 3, the only mode whose
    /// Update checks it.
    /// </summary>
    bool ChangedColorCylinder2 = false;

    public List<GameObject> Last10Blocks = new List<GameObject>();

    public bool isSoundOn;

    public Sprite SoundOn;
    public Sprite SoundOff;

    public GameObject Sound_button;

    public bool hasShowedInterstitial = false;

    public int isADShow = 0;
    public string song;
    public Text CoinsText;
    public Text CoinsHelpText;
    public int coins;

    public float spawnerYPos;
    /// <summary>
    /// Per-mode tuning that assignPrefs writes: how much the global sleep threshold grows, how far
    /// a new board block sits above the current top one, and how much the spawn height rises per
    /// drop.
    /// </summary>
    public float deltaSleepThresholdProgress;
    public float deltaBoardBlockYPos;
    public float deltaCurrentYpos;
    /// <summary>
    /// Divisor in SpawnBlock's Score % test, so it must stay nonzero. Every branch of assignPrefs
    /// sets a value from 2 to 15.
    /// </summary>
    public int deltaGenerateBoardBlock;

    /// <summary>
    /// Tint for new blocks, drawn by generateBlockRandomColor. Mode 4 never writes it, and modes 2
    /// and 4 never apply it, so their blocks keep the prefab material colour.
    /// </summary>
    public Color blockColor;

    /// <summary>
    /// Name of the last dropped block in mode 4, clone suffix included. SpawnBlock compares against
    /// it so the same prefab never comes twice in a row.
    /// </summary>
    string lastBlockName;
    GameObject randomBlock;
    string randomBlockName;

    /// <summary>
    /// Loaded in Awake. assignPrefs, SpawnGameMode, SpawnBlock and Update branch on it, and mode 3
    /// adds a second board and cylinder.
    /// </summary>
    public int currentGameMode;
    public bool isGameOn;
    /// <summary>
    /// Parent of every spawned block. Its child count drives the mode 3 mass and removal rules in
    /// SpawnBlock.
    /// </summary>
    public GameObject AllBlocks;

    /// <summary>
    /// Handles of the latest cylinder fades that Update started, kept as public references to the
    /// running coroutines.
    /// </summary>
    public Coroutine lastLerpCylinderColor;
    public Coroutine lastLerpCylinder2Color;

    /// <summary>
    /// Unlocked song ids. They are mirrored as one comma-joined string under the openedSongs key,
    /// and getListOfOpenedSongs rebuilds the list from that string.
    /// </summary>
    public List<string> openedSongs = new List<string>();

    /// <summary>
    /// Awake runs before Start, so the mode and the helper reference are in place when Start calls
    /// assignPrefs and getBestScore.
    /// </summary>
    void Awake()
    {
        // Init GameMode
        if (SPlayerPrefs.GetString("currentGameMode") == string.Empty)
        {
            // No saved mode yet, so default to mode 0; the GetInt below then has a value to load.
            SPlayerPrefs.SetInt("currentGameMode", 0);
        }
        currentGameMode = SPlayerPrefs.GetInt("currentGameMode");
        Application.targetFrameRate = 60;
        // 0.02 s gives 50 physics steps per second, apart from the 60 fps render target set above.
        Time.fixedDeltaTime = 0.02f;
        gameHelpers = GetComponent<GameHelpers>();
    }

    // Use this for initialization
    void Start()
    {
        // Sound and music flags are kept in PlayerPrefs as text. Mode, song, unlocked songs and
        // coins are kept in SPlayerPrefs.
        gameHelpers.getBestScore();
        // Check is Sound ON/OFF
        if (PlayerPrefs.GetString("isSoundOn") == string.Empty)
        {
            // Default on first launch. The value must stay "true" or "false": bool.Parse below
            // rejects other text, and playEnterMusic, playStartMusic and playMusic compare it with
            // "true" exactly.
            PlayerPrefs.SetString("isSoundOn", "true");
        }
        if (PlayerPrefs.GetString("isMusicOn") == string.Empty)
        {
            PlayerPrefs.SetString("isMusicOn", "true");
        }
        isSoundOn = bool.Parse(PlayerPrefs.GetString("isSoundOn"));
        // Only the first AudioSource on the SoundManager object is switched, and the sound
        // button's sprite is set to match the flag.
        if (isSoundOn)
        {
            var sounds = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            sounds[0].enabled = true;
            var image = GameObject.Find("Sound_button").GetComponent<Image>();
            image.sprite = SoundOn;
        }
        else
        {
            var sounds = GameObject.Find("SoundManager").GetComponents<AudioSource>();
            sounds[0].enabled = false;
            var image = GameObject.Find("Sound_button").GetComponent<Image>();
            image.sprite = SoundOff;
        }
        if (SPlayerPrefs.GetString("song") == string.Empty)
        {
            SPlayerPrefs.SetString("song", "mOriginal");
        }
        // With no saved list, both mOriginal and mRandom are unlocked. Each saveOpenedSong call
        // appends, stores and reloads, so the store ends as "mOriginal,mRandom".
        if (SPlayerPrefs.GetString("openedSongs") == string.Empty)
        {
            saveOpenedSong("mOriginal");
            saveOpenedSong("mRandom");
        }
        if (SPlayerPrefs.GetString("coins") == string.Empty)
        {
            SPlayerPrefs.SetInt("coins", 0);
        }

        // The order matters. assignPrefs must come before SpawnGameMode, which instantiates the
        // prefabs it picks and reads LeftSpawnPos.y. getListOfOpenedSongs must come before
        // playEnterMusic, so a random melody can be drawn from the unlocked list.
        assignPrefs();
        SpawnGameMode();
        InitMass = 2f;

        isGameOn = false;
        song = SPlayerPrefs.GetString("song");
        coins = SPlayerPrefs.GetInt("coins");
        CoinsText.text = coins.ToString();
        getListOfOpenedSongs();
        playEnterMusic();
        gameHelpers.animShopButton();
        isLeft = false;
        Score = 0;
        // Lets Update start the first cylinder fade on its first frame, according to the board's
        // starting angle.
        ChangedColorCylinder = true;
        if (currentGameMode == 3)
        {
            ChangedColorCylinder2 = true;
        }
        nextNote = 1;
        // The first background colour is applied directly at the end of Start, not through
        // LerpColor, so the round opens without a fade.
        GenerateRandomColor();
        // Mode 4 blocks keep their prefab colours, so no tint is drawn. In mode 3 this redraws the
        // tint SpawnGameMode chose, and that tint then stays for the round.
        if (currentGameMode != 4)
        {
            generateBlockRandomColor();
        }
        Camera.main.backgroundColor = RandomColorForLerp;
        // Seeds the target that each ChangeCameraPos call raises. Without it the target would
        // start at the field's default 0 and the first drop would pull the camera toward y 0.009.
        cameraTargetYpos = Camera.main.gameObject.transform.position.y;
    }

    /// <summary>
    /// Copies one mode's settings into the global physics config, the spawn points, the per-drop
    /// deltas and the prefab slots. A mode outside 0 to 4 matches no branch and leaves every value
    /// as it was. Physics.sleepThreshold is global, so SpawnBlock's later increases start from the
    /// value set here.
    /// </summary>
    public void assignPrefs()
    {
        if (currentGameMode == 0)
        {
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.1f;

            LeftSpawnPos = new Vector3(-0.95f, 1f, 0);
            RightSpawnPos = new Vector3(0.95f, 1f, 0);

            deltaSleepThresholdProgress = 0f;
            deltaBoardBlockYPos = 0.1f;
            deltaCurrentYpos = 0.008f;
            deltaGenerateBoardBlock = 15;

            // Prefabs come from the GameModeParts singleton's arrays, indexed by mode number.
            Board = GameModeParts.instance.boards[0];
            Cylinder = GameModeParts.instance.cylinders[0];
            BoardBlock = GameModeParts.instance.boardBlocks[0];
            Block = GameModeParts.instance.blocks[0];
            ParticleSystemPref = GameModeParts.instance.particleSystems[0];

        }

        if (currentGameMode == 1)
        {
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.01f;

            LeftSpawnPos = new Vector3(-0.95f, 1.5f, 0);
            RightSpawnPos = new Vector3(0.95f, 1.5f, 0);

            deltaSleepThresholdProgress = 0.008f;
            deltaBoardBlockYPos = 0.15f;
            deltaCurrentYpos = 0.012f;
            deltaGenerateBoardBlock = 12;

            // give board, cylinder, boardblock, block and particlesystem prefs for GAMEMODE 1
            Board = GameModeParts.instance.boards[1];
            Cylinder = GameModeParts.instance.cylinders[1];
            BoardBlock = GameModeParts.instance.boardBlocks[1];
            Block = GameModeParts.instance.blocks[1];
            ParticleSystemPref = GameModeParts.instance.particleSystems[1];

        }

        if (currentGameMode == 2)
        {
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.01f;

            LeftSpawnPos = new Vector3(-0.95f, 1.5f, -0.15f);
            RightSpawnPos = new Vector3(0.95f, 1.5f, -0.15f);

            deltaSleepThresholdProgress = 0.003f;
            deltaBoardBlockYPos = 0.15f;
            deltaCurrentYpos = 0.04f;
            deltaGenerateBoardBlock = 4;

            // give board, cylinder, boardblock, block and particlesystem prefs for GAMEMODE 2
            Board = GameModeParts.instance.boards[2];
            Cylinder = GameModeParts.instance.cylinders[2];
            BoardBlock = GameModeParts.instance.boardBlocks[2];
            // Mode 2 draws one of three block prefabs once per round; integer Random.Range never
            // returns its upper bound 3. SpawnBlock does not replace Block in this mode, so every
            // block in the round uses that prefab.
            Block = GameModeParts.instance.MerryChristmasBlocks[UnityEngine.Random.Range(0, 3)];
            ParticleSystemPref = GameModeParts.instance.particleSystems[2];

        }

        if (currentGameMode == 3)
        {
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.05f;

            LeftSpawnPos = new Vector3(-1f, 0.85f, 0);
            RightSpawnPos = new Vector3(1f, 0.85f, 0);

            deltaSleepThresholdProgress = 0.008f;
            deltaBoardBlockYPos = 0.1f;
            deltaCurrentYpos = 0.004f;
            // Here the interval drives board mass, not board blocks. Every 2 points, once eight
            // blocks stand, each board gains 2 / 2 = 1 mass unit by integer division.
            deltaGenerateBoardBlock = 2;

            // give board, cylinder, boardblock, block and particlesystem prefs for GAMEMODE 3
            Board = GameModeParts.instance.boards[3];
            Cylinder = GameModeParts.instance.cylinders[3];
            BoardBlock = GameModeParts.instance.boardBlocks[3];
            Block = GameModeParts.instance.blocks[3];
            ParticleSystemPref = GameModeParts.instance.particleSystems[3];

        }

        if (currentGameMode == 4)
        {
            Physics.defaultSolverIterations = 50;
            Physics.sleepThreshold = 0.02f;

            LeftSpawnPos = new Vector3(-1.05f, 1.52f, 0);
            RightSpawnPos = new Vector3(1.05f, 1.52f, 0);

            deltaSleepThresholdProgress = 0.008f;
            deltaBoardBlockYPos = 0.1f;
            deltaCurrentYpos = 0.002f;
            deltaGenerateBoardBlock = 15;

            // give board, cylinder, boardblock, block and particlesystem prefs for GAMEMODE 4
            Board = GameModeParts.instance.boards[4];
            Cylinder = GameModeParts.instance.cylinders[4];
            BoardBlock = GameModeParts.instance.boardBlocks[4];
            // A first pick only. SpawnBlock draws Block again from Match3Blocks before every spawn
            // in mode 4.
            Block = GameModeParts.instance.Match3Blocks[UnityEngine.Random.Range(0, GameModeParts.instance.Match3Blocks.Length)];
            ParticleSystemPref = GameModeParts.instance.particleSystems[4];

        }
    }

    /// <summary>
    /// Ranges per mode. Mode 0 draws each RGB channel from 0.2 to 0.5 and alpha from 0.5 to 1. Mode
    /// 1 and the fallback draw any hue at saturation and value 0.5. Mode 3 narrows hue to 0.19–0.79
    /// and saturation to 0.29–0.69. Mode 4 leaves blockColor unchanged.
    /// </summary>
    public void generateBlockRandomColor()
    {
        if (currentGameMode == 0)
        {
            blockColor = new Color(UnityEngine.Random.Range(0.2f, 0.5f), UnityEngine.Random.Range(0.2f, 0.5f), UnityEngine.Random.Range(0.2f, 0.5f), UnityEngine.Random.Range(0.5f, 1f));
        }
        else if (currentGameMode == 1)
        {
            blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f);
        }
        else if (currentGameMode == 3)
        {
            blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.19f, 0.79f), UnityEngine.Random.Range(0.29f, 0.69f), 0.5f);
        }
        else if (currentGameMode == 4)
        {
        }
        else
        {
            blockColor = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.5f, 0.5f);
        }
    }

    /// <summary>
    /// Instantiates the particle prefab at its own pose, then the board and cylinder under
    /// GameParts. Mode 3 adds a second board at (0.6, 0.6, 0) and a second cylinder at (0.6, 0, 0).
    /// The board's first child is kept because Update reads that child's tilt, not the root's.
    /// </summary>
    public void SpawnGameMode()
    {
        Instantiate(ParticleSystemPref, ParticleSystemPref.transform.position, ParticleSystemPref.transform.rotation);

        nBoard = Instantiate(Board, Board.transform.position, Board.transform.rotation);
        nBoard.transform.parent = GameParts.transform;
        if (currentGameMode == 3)
        {
            nBoard2 = Instantiate(Board, new Vector3(0.6f, 0.6f, 0), Board.transform.rotation);
            nBoard2.transform.parent = GameParts.transform;
            onlyBoard2 = nBoard2.transform.GetChild(0).gameObject;
            // Mode 3 draws its single block tint here, once for the round.
            generateBlockRandomColor();
        }
        onlyBoard = nBoard.transform.GetChild(0).gameObject;

        nCylinder = Instantiate(Cylinder, Cylinder.transform.position, Cylinder.transform.rotation);
        nCylinder.transform.parent = GameParts.transform;

        if (currentGameMode == 3)
        {
            nCylinder2 = Instantiate(Cylinder, new Vector3(0.6f, 0, 0), Cylinder.transform.rotation);
            nCylinder2.transform.parent = GameParts.transform;
        }

        // Spawn height starts at the mode's spawn y, for example 1.5 in mode 1. Both spawn points
        // share that y in every mode.
        currentYpos = LeftSpawnPos.y;
    }

    /// <summary>
    /// Adds a song id only if it is absent, so duplicates never reach the store, then reloads the
    /// list from the store either way.
    /// </summary>
    public void saveOpenedSong(string name)
    {
        if (openedSongs.Contains(name))
        {
        }
        else
        {
            openedSongs.Add(name);
            SPlayerPrefs.SetString("openedSongs", string.Join(",", openedSongs));
        }
        getListOfOpenedSongs();
    }

    public void getListOfOpenedSongs()
    {
        // An empty stored value leaves the in-memory list as it is. Because the list is stored as
        // one comma-joined string, an id containing a comma would come back split in two.
        if (SPlayerPrefs.GetString("openedSongs") != string.Empty)
        {
            openedSongs = SPlayerPrefs.GetString("openedSongs").Split(',').ToList();
        }
    }

    /// <summary>
    /// Each ItemButton is matched to a song by its GameObject name and shows exactly one of its
    /// first three children: child 2 for the selected unlocked song, child 1 for other unlocked
    /// songs, child 0 for locked ones. Every button needs at least three children.
    /// </summary>
    public void updateShopButtons()
    {
        GameObject[] array = GameObject.FindGameObjectsWithTag("ItemButton");
        foreach (var item in array)
        {
            if (openedSongs.Contains(item.name) && song == item.name)
            {
                item.transform.GetChild(0).gameObject.SetActive(false);
                item.transform.GetChild(1).gameObject.SetActive(false);
                item.transform.GetChild(2).gameObject.SetActive(true);
            }
            else if (openedSongs.Contains(item.name) && song != item.name)
            {
                item.transform.GetChild(0).gameObject.SetActive(false);
                item.transform.GetChild(1).gameObject.SetActive(true);
                item.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                item.transform.GetChild(0).gameObject.SetActive(true);
                item.transform.GetChild(1).gameObject.SetActive(false);
                item.transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    public void getAndPlayRandomMelody()
    {
        // Count > 2 ensures a song is left to pick. Each Remove drops at most one entry, so at
        // least one id survives; [mOriginal, mRandom, m7] leaves [m7].
        if (song == "mRandom" && openedSongs.Count > 2)
        {
            var stringList = new List<string>(openedSongs);
            stringList.Remove("mRandom"); // remove random music from string
            stringList.Remove("mOriginal"); // remove mOriginal music
            var randomSong = stringList[UnityEngine.Random.Range(0, stringList.Count)];
            // The drawn id is matched to clips by name. Every clip with that name is played, and
            // nothing plays if none matches.
            foreach (var item in Sounds.instance.Melodies)
            {
                if (item.name == randomSong)
                {
                    SoundManagerScript.instance.PlaySingle(item);
                }
            }
        }
    }

    /// <summary>
    /// Plays the opening track for the saved song, but only when a SoundManager object exists and
    /// isSoundOn is exactly "true". Ids m1 to m61 map to Melodies[n - 1], so m12 plays
    /// Melodies[11]. mOriginal plays Original_other[0], mRandom goes through
    /// getAndPlayRandomMelody, and any other id plays nothing.
    /// </summary>
    public void playEnterMusic()
    {
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mRandom")
            {
                getAndPlayRandomMelody();
            }
            if (song == "mOriginal")
            {
                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[0]);
            }
            if (song == "m1")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[0]);
            }
            if (song == "m2")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[1]);
            }
            if (song == "m3")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[2]);
            }
            if (song == "m4")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[3]);
            }
            if (song == "m5")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[4]);
            }
            if (song == "m6")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[5]);
            }
            if (song == "m7")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[6]);
            }
            if (song == "m8")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[7]);
            }
            if (song == "m9")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[8]);
            }
            if (song == "m10")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[9]);
            }
            if (song == "m11")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[10]);
            }
            if (song == "m12")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[11]);
            }
            if (song == "m13")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[12]);
            }
            if (song == "m14")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[13]);
            }
            if (song == "m15")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[14]);
            }
            if (song == "m16")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[15]);
            }
            if (song == "m17")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[16]);
            }
            if (song == "m18")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[17]);
            }
            if (song == "m19")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[18]);
            }
            if (song == "m20")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[19]);
            }
            if (song == "m21")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[20]);
            }
            if (song == "m22")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[21]);
            }
            if (song == "m23")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[22]);
            }
            if (song == "m24")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[23]);
            }
            if (song == "m25")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[24]);
            }
            if (song == "m26")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[25]);
            }
            if (song == "m27")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[26]);
            }
            if (song == "m28")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[27]);
            }
            if (song == "m29")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[28]);
            }
            if (song == "m30")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[29]);
            }
            if (song == "m31")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[30]);
            }
            if (song == "m32")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[31]);
            }
            if (song == "m33")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[32]);
            }
            if (song == "m34")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[33]);
            }
            if (song == "m35")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[34]);
            }
            if (song == "m36")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[35]);
            }
            if (song == "m37")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[36]);
            }
            if (song == "m38")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[37]);
            }
            if (song == "m39")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[38]);
            }
            if (song == "m40")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[39]);
            }
            if (song == "m41")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[40]);
            }
            if (song == "m42")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[41]);
            }
            if (song == "m43")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[42]);
            }
            if (song == "m44")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[43]);
            }
            if (song == "m45")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[44]);
            }
            if (song == "m46")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[45]);
            }
            if (song == "m47")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[46]);
            }
            if (song == "m48")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[47]);
            }
            if (song == "m49")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[48]);
            }
            if (song == "m50")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[49]);
            }
            if (song == "m51")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[50]);
            }
            if (song == "m52")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[51]);
            }
            if (song == "m53")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[52]);
            }
            if (song == "m54")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[53]);
            }
            if (song == "m55")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[54]);
            }
            if (song == "m56")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[55]);
            }
            if (song == "m57")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[56]);
            }
            if (song == "m58")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[57]);
            }
            if (song == "m59")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[58]);
            }
            if (song == "m60")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[59]);
            }
            if (song == "m61")
            {
                SoundManagerScript.instance.PlaySingle(Sounds.instance.Melodies[60]);
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }
    /// <summary>
    /// Only mOriginal has a start cue, Original_other[1]. Other songs play nothing here.
    /// </summary>
    public void playStartMusic()
    {
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal")
            {
                SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original_other[1]);
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign or OFF");
        }
    }
    /// <summary>
    /// Called on every drop. For mOriginal it steps through a 12-note cycle of Original indices
    /// 0,1,2,0,1,2,3,4,5,3,4,5, then nextNote wraps to 1. Other songs get no note per drop. With
    /// sound off nextNote does not advance, so the cycle resumes at the same step.
    /// </summary>
    void playMusic()
    {
        if (GameObject.Find("SoundManager") != null && PlayerPrefs.GetString("isSoundOn") == "true")
        {
            if (song == "mOriginal")
            {
                if (nextNote == 1)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote++;
                }
                else if (nextNote == 2)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote++;
                }
                else if (nextNote == 3)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote++;
                }
                else if (nextNote == 4)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[0]);
                    nextNote++;
                }
                else if (nextNote == 5)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[1]);
                    nextNote++;
                }
                else if (nextNote == 6)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[2]);
                    nextNote++;
                }
                else if (nextNote == 7)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote++;
                }
                else if (nextNote == 8)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote++;
                }
                else if (nextNote == 9)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote++;
                }
                else if (nextNote == 10)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[3]);
                    nextNote++;
                }
                else if (nextNote == 11)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[4]);
                    nextNote++;
                }
                else if (nextNote == 12)
                {
                    SoundManagerScript.instance.RandomizeSfx(Sounds.instance.Original[5]);
                    nextNote = 1;
                }
            }
        }
        else
        {
            Debug.Log("SoundManager not Assign");
        }
    }

    /// <summary>
    /// StackBlock calls this before incrementing Score, so the tests here see the count before the
    /// current drop; the background change at Score 15 happens on the 16th drop. Each periodic rule
    /// also requires Score != 0, because 0 passes every modulo test.
    /// </summary>
    public void SpawnBlock()
    {
        if (currentGameMode == 4)
        {
            // Redraws until the clone name differs from the last dropped block's name. Instantiate
            // names clones after the prefab with "(Clone)" appended, hence the suffix.
            // lastBlockName starts null, so the first draw always passes. The loop needs at least
            // two differently named prefabs to be able to exit.
            do
            {
                randomBlock = GameModeParts.instance.Match3Blocks[UnityEngine.Random.Range(0, GameModeParts.instance.Match3Blocks.Length)];
                randomBlockName = randomBlock.name + "(Clone)";
            } while (lastBlockName == randomBlockName); // making sure that do not generate the same block
            Block = randomBlock;
        }

        // CHANGE BACKGROUND TO ANOTHER COLOR
        if (Score % 15 == 0 && Score != 0)
        {
            // LerpColor is started by name so StopCoroutine with the same name can cancel an
            // unfinished fade before a new target is picked. This happens every 15 points.
            StopCoroutine("LerpColor");
            GenerateRandomColor();
            StartCoroutine("LerpColor");
        }

        // Every deltaGenerateBoardBlock points, for example 15 in mode 0 or 4 in mode 2, each side
        // of the board gains a block. Mode 3 adds board mass instead, and mode 4 does neither.
        if (Score % deltaGenerateBoardBlock == 0 && Score != 0)
        {
            if (currentGameMode == 3)
            {
                // Mass is added to every object tagged Board only once at least eight blocks sit
                // under AllBlocks.
                if (AllBlocks.transform.childCount >= 8)
                {
                    GameObject[] obj = GameObject.FindGameObjectsWithTag("Board");
                    foreach (var item in obj)
                    {
                        item.GetComponent<Rigidbody>().mass += (deltaGenerateBoardBlock / 2);
                    }
                }
            }
            else if (currentGameMode == 4)
            {

            }
            else
            {
                AddBoardBlocksDynamic();
            }
            if (Score < 150)
            {
                // The global sleep threshold rises only while Score < 150. In mode 1 it starts at
                // 0.01 and gains 0.008 at 12, 24, … 144, twelve times, to about 0.106. Mode 0 adds
                // 0.
                Physics.sleepThreshold += deltaSleepThresholdProgress;
            }
        }
        // In mode 3, every 4 points with at least four blocks present, two blocks are marked. One
        // coroutine reddens them, and the other destroys them 1.2 s later.
        if (Score % 4 == 0 && Score != 0) // Destroy Blocks for special mode
        {
            if (AllBlocks.transform.childCount >= 4 && currentGameMode == 3)
            {
                for (int i = 0; i < 2; i++) // 2 times add goes 
                {
                    // Integer Random.Range excludes its upper bound, so index childCount - 1 is
                    // never drawn. At this point that last child is the block just dropped, so it
                    // is never marked. The while loop redraws until the pick is not already
                    // pending.
                    var theBlock = AllBlocks.transform.GetChild(UnityEngine.Random.Range(0, AllBlocks.transform.childCount - 1)).gameObject;
                    while (AllBlocksForDestroy.Contains(theBlock))
                    {
                        theBlock = AllBlocks.transform.GetChild(UnityEngine.Random.Range(0, AllBlocks.transform.childCount - 1)).gameObject;
                    }
                    AllBlocksForDestroy.Add(theBlock);
                }
                StartCoroutine(CoroutineForDestroyChangeColor());
                StartCoroutine(CoroutineForDestroyBlocks());
            }
        }

        if (Score % 14 == 0 && Score != 0)
        {
            // Awards one coin every 14 points.
            CoinsHelpText.text = "+1";
            // Switching the text's object off and on again reruns its on-enable behaviour, even
            // when the previous award's text is still showing.
            CoinsHelpText.gameObject.SetActive(false);
            CoinsHelpText.gameObject.SetActive(true);
            coins = coins + 1;
            // The new total is stored, then read back for display, so the label shows the stored
            // value.
            SPlayerPrefs.SetInt("coins", coins);
            coins = SPlayerPrefs.GetInt("coins");
            CoinsText.text = coins.ToString();
        }

        // The dropped block leaves the Block tag before a new one spawns. MakeAllKinematic and
        // MakeAllUnKinematic find dropped blocks by PreviousBlock.
        if (newBlock.tag == "Block")
        {
            newBlock.tag = "PreviousBlock";
        }

        // Blocks alternate sides, and each is parented under AllBlocks so the mode 3 rules can
        // count and pick them.
        if (isLeft)
        {
            newBlock = Instantiate(Block, LeftSpawnPos, Quaternion.identity);
            newBlock.transform.parent = AllBlocks.transform;
            if (currentGameMode == 2)
            {
            }
            else if (currentGameMode == 3)
            {
                // Mode 3 reuses the round's single tint instead of drawing a new one.
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            else if (currentGameMode == 4)
            {
            }
            else
            {
                // Modes 0 and 1 draw a fresh tint for every block.
                generateBlockRandomColor();
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            // movator is added at spawn and removed in StackBlock, so only the hovering block
            // carries it.
            newBlock.AddComponent<movator>();
            isLeft = false;
        }
        else
        {
            newBlock = Instantiate(Block, RightSpawnPos, Quaternion.identity);
            newBlock.transform.parent = AllBlocks.transform;
            if (currentGameMode == 2)
            {
            }
            else if (currentGameMode == 3)
            {
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            else if (currentGameMode == 4)
            {
            }
            else
            {
                generateBlockRandomColor();
                newBlock.GetComponent<MeshRenderer>().material.color = blockColor;
            }
            newBlock.AddComponent<movator>();
            isLeft = true;
        }
    }

    /// <summary>
    /// Raises both spawn points by deltaCurrentYpos, keeping their x and z. Each call starts its
    /// own ChangeCameraPos coroutine, so quick drops run several at once.
    /// </summary>
    public void ChangeYpos()
    {
        currentYpos += deltaCurrentYpos;
        LeftSpawnPos = new Vector3(LeftSpawnPos.x, currentYpos, LeftSpawnPos.z);
        RightSpawnPos = new Vector3(RightSpawnPos.x, currentYpos, RightSpawnPos.z);

        StartCoroutine(ChangeCameraPos());
    }

    /// <summary>
    /// Raises the camera's target 0.001 more than the spawn rise, e.g. 0.009 per drop in mode 0,
    /// so a drop made while the camera is still moving adds a full step. The factor
    /// elapsedTime / 0.2 reaches 1 after 0.2 s. Vector3.Lerp clamps it, so for the rest of the
    /// second the camera holds at the target.
    /// </summary>
    public IEnumerator ChangeCameraPos()
    {
        float elapsedTime = 0;
        Vector3 temp = Camera.main.gameObject.transform.position;
        cameraTargetYpos += deltaCurrentYpos + 0.001f;
        temp.y = cameraTargetYpos;
        while (elapsedTime < 1f)
        {
            Camera.main.gameObject.transform.position = Vector3.Lerp(Camera.main.gameObject.transform.position, temp, elapsedTime / 0.2f);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// The order matters: physics and collider go on and movator comes off before ChangeYpos and
    /// SpawnBlock run. The next block then spawns at the raised height. In mode 4 the dropped
    /// block's name is saved before SpawnBlock, so the next pick differs from it.
    /// </summary>
    public void StackBlock()
    {
        playMusic();

        // Clearing isKinematic hands the block to the physics engine so it falls.
        newBlock.GetComponent<Rigidbody>().isKinematic = false;

        if (currentGameMode == 4)
        {
            newBlock.GetComponent<BlockScript>().enabled = true; // Turn on BlockScript so it will be destroyed accourding to GameMode 4;
            lastBlockName = newBlock.name;
        }

        newBlock.GetComponent<BoxCollider>().enabled = true;
        Destroy(newBlock.GetComponent<movator>());
        ChangeYpos();
        SpawnBlock();

        // The point is counted and shown only when SpawnBlock left a block in newBlock. Whenever
        // Score exceeds BestScore, the new value goes straight to gameHelpers.
        if (newBlock != null)
        {
            Score++;
            ScoreText.text = Score.ToString();

            if (Score > BestScore)
            {
                gameHelpers.setBestScore(Score);
            }
        }
    }

    /// <summary>
    /// Extends each side of the board by one block, placed deltaBoardBlockYPos above the current
    /// top block (0.1 in mode 0). It looks up one object per PreviousBoardBlock tag as the top of
    /// that side. The new block shares its parent and is held to it by a FixedJoint, so each side
    /// becomes a jointed chain. The tags then move up, so the next call builds on the new block.
    /// </summary>
    public void AddBoardBlocksDynamic()
    {
        // Left Board Block
        GameObject tempLeft = GameObject.FindGameObjectWithTag("PreviousBoardBlockLeft");
        Vector3 newPosLeft = new Vector3(tempLeft.transform.position.x, tempLeft.transform.position.y + deltaBoardBlockYPos, tempLeft.transform.position.z);
        tempLeft.transform.localEulerAngles = new Vector3(0, 0, 0); // because of bug when BoardBlock angle not 0 and instantiate it add angle to him again
        GameObject newBoardBlockLeft = Instantiate(BoardBlock, newPosLeft, Quaternion.identity);
        newBoardBlockLeft.transform.parent = tempLeft.transform.parent;
        newBoardBlockLeft.transform.localEulerAngles = new Vector3(0, 0, tempLeft.transform.localEulerAngles.z);
        newBoardBlockLeft.AddComponent<FixedJoint>();
        newBoardBlockLeft.GetComponent<FixedJoint>().connectedBody = tempLeft.GetComponent<Rigidbody>();
        // The new block becomes the top of its side, and the old top joins the plain BoardBlock
        // group.
        newBoardBlockLeft.tag = "PreviousBoardBlockLeft";
        tempLeft.tag = "BoardBlock";

        // RIGHT Board Block
        GameObject tempRight = GameObject.FindGameObjectWithTag("PreviousBoardBlockRight");
        Vector3 newPosRight = new Vector3(tempRight.transform.position.x, tempRight.transform.position.y + deltaBoardBlockYPos, tempRight.transform.position.z);
        tempRight.transform.localEulerAngles = new Vector3(0, 0, 0);    // because of bug when BoardBlock angle not 0 and instantiate it add angle to him again
        GameObject newBoardBlockRight = Instantiate(BoardBlock, newPosRight, Quaternion.identity);
        newBoardBlockRight.transform.parent = tempRight.transform.parent;
        newBoardBlockRight.transform.localEulerAngles = new Vector3(0, 0, tempRight.transform.localEulerAngles.z);
        newBoardBlockRight.AddComponent<FixedJoint>();
        newBoardBlockRight.GetComponent<FixedJoint>().connectedBody = tempRight.GetComponent<Rigidbody>();
        newBoardBlockRight.tag = "PreviousBoardBlockRight";
        tempRight.tag = "BoardBlock";
    }

    /// <summary>
    /// Any hue from 0.01 to 0.99 at saturation 0.6 and value 0.5. LerpColor fades the background
    /// toward it.
    /// </summary>
    public void GenerateRandomColor()
    {
        RandomColorForLerp = Color.HSVToRGB(UnityEngine.Random.Range(0.01f, 0.99f), 0.6f, 0.5f);
    }

    /// <summary>
    /// Each step moves the background from its current colour toward the target by the factor
    /// progress, so the change speeds up as progress grows. progress grows by frame time, and each
    /// wait lasts at least a frame, so at 60 fps the fade takes about 60 steps, roughly one second.
    /// </summary>
    public IEnumerator LerpColor()
    {
        float progress = 0;
        while (progress < 1f)
        {
            Camera.main.backgroundColor = Color.Lerp(Camera.main.backgroundColor, RandomColorForLerp, progress);

            progress += Time.deltaTime;
            yield return new WaitForSeconds(smoothness);
        }
    }

    /// <summary>
    /// This only raises each PreviousBlock rigidbody's own sleep threshold to 1, far above the
    /// global values from assignPrefs, so slow blocks are put to sleep readily. isKinematic is left
    /// unchanged.
    /// </summary>
    public void MakeAllKinematic()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("PreviousBlock");
        foreach (var item in objs)
        {
            item.GetComponent<Rigidbody>().sleepThreshold = 1f;
        }
    }

    /// <summary>
    /// Clears isKinematic on every block tagged PreviousBlock, so all of them are simulated again.
    /// </summary>
    public void MakeAllUnKinematic()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("PreviousBlock");
        foreach (var item in objs)
        {
            item.GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    public float InitMass;
    /// <summary>
    /// Each frame, the board child's z angle is sorted into 5° bands, and when no fade is running a
    /// fade toward that band's tint starts. localEulerAngles.z runs from 0 to 360, so -7° reads as
    /// 353, falls in the 350–355 band and gets the same tint as +7°. Green and blue drop through
    /// 255, 206, 165, 135 and 100 as tilt grows to 25°. From 25 to 335 no band matches, and the
    /// colour stays.
    /// </summary>
    void Update()
    {
        if (onlyBoard.transform.localEulerAngles.z >= 5f && onlyBoard.transform.localEulerAngles.z < 10f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            // Clearing the flag first stops a new fade from starting every frame. When the fade
            // ends the check runs again, so even at a steady tilt a fade toward the same tint
            // restarts each time one finishes.
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 206, 206, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 10f && onlyBoard.transform.localEulerAngles.z < 15f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 165, 165, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 15f && onlyBoard.transform.localEulerAngles.z < 20f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 135, 135, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 20f && onlyBoard.transform.localEulerAngles.z < 25f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 100, 100, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z >= 0f && onlyBoard.transform.localEulerAngles.z < 5f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 255, 255, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 355f && onlyBoard.transform.localEulerAngles.z <= 360f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 255, 255, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 350f && onlyBoard.transform.localEulerAngles.z <= 355f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 206, 206, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 345f && onlyBoard.transform.localEulerAngles.z <= 350f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 165, 165, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 340f && onlyBoard.transform.localEulerAngles.z <= 345f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 135, 135, 255)));
        }
        else if (onlyBoard.transform.localEulerAngles.z > 335f && onlyBoard.transform.localEulerAngles.z <= 340f && ChangedColorCylinder)
        {
            ChangedColorCylinder = false;
            lastLerpCylinderColor =  StartCoroutine(LerpCylinderColor(new Color32(255, 100, 100, 255)));
        }

        // Special game mode for second board and cylinder
        if (currentGameMode == 3)
        {
            // Mode 3 applies the same bands to the second board and cylinder, with its own flag
            // and handle.
            if (onlyBoard2.transform.localEulerAngles.z >= 5f && onlyBoard2.transform.localEulerAngles.z < 10f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 206, 206, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z >= 10f && onlyBoard2.transform.localEulerAngles.z < 15f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 165, 165, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z >= 15f && onlyBoard2.transform.localEulerAngles.z < 20f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 135, 135, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z >= 20f && onlyBoard2.transform.localEulerAngles.z < 25f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 100, 100, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z >= 0f && onlyBoard2.transform.localEulerAngles.z < 5f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 255, 255, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z > 355f && onlyBoard2.transform.localEulerAngles.z <= 360f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 255, 255, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z > 350f && onlyBoard2.transform.localEulerAngles.z <= 355f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 206, 206, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z > 345f && onlyBoard2.transform.localEulerAngles.z <= 350f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 165, 165, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z > 340f && onlyBoard2.transform.localEulerAngles.z <= 345f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 135, 135, 255)));
            }
            else if (onlyBoard2.transform.localEulerAngles.z > 335f && onlyBoard2.transform.localEulerAngles.z <= 340f && ChangedColorCylinder2)
            {
                ChangedColorCylinder2 = false;
                lastLerpCylinder2Color =  StartCoroutine(LerpCylinder2Color(new Color32(255, 100, 100, 255)));
            }
        }
    }

    /// <summary>
    /// Blocks marked in SpawnBlock for removal in mode 3. The redden coroutine reads the list, and
    /// CoroutineForDestroyBlocks destroys and clears it; until then the while loop in SpawnBlock
    /// skips entries still in it.
    /// </summary>
    List<GameObject> AllBlocksForDestroy = new List<GameObject>();

    /// <summary>
    /// Reddens every marked block over 100 steps of 0.01 with 0.02 s waits. Each step lerps from
    /// the block's current colour, so the later steps move faster. An entry that reads as destroyed
    /// ends the whole coroutine instead of being skipped.
    /// </summary>
    IEnumerator CoroutineForDestroyChangeColor()
    {
        float progress = 0;
        float increment = 0.01f;
        while (progress < 1f)
        {
            foreach (var targetObject in AllBlocksForDestroy)
            {
                if (targetObject != null)
                {
                    // Fades toward (255, 100, 100), the same tint as the cylinder's most tilted
                    // band.
                    targetObject.GetComponent<MeshRenderer>().material.color = Color.Lerp(targetObject.GetComponent<MeshRenderer>().material.color, new Color32(255, 100, 100, 255), progress);
                }
                else
                {
                    yield break;
                }
            }
            progress += increment;
            yield return new WaitForSeconds(0.02f);
        }
    }
    IEnumerator CoroutineForDestroyBlocks()
    {
        // The 1.2 s delay lets the reddening show before the blocks are removed.
        yield return new WaitForSeconds(1.2f);
        foreach (var item in AllBlocksForDestroy)
        {
            Destroy(item);
        }
        // Clearing the list lets the next removal round mark blocks from an empty list.
        AllBlocksForDestroy.Clear();
    }

    /// <summary>
    /// Fades nCylinder's material toward endColor in steps of about 0.05, each lerping from the
    /// current colour, with a wait of smoothness (at least one frame) between steps, so about
    /// twenty steps. Only a full run sets ChangedColorCylinder back to true. If the cylinder is
    /// missing, yield break leaves the flag false, and Update starts no further fades.
    /// </summary>
    public IEnumerator LerpCylinderColor(Color32 endColor)
    {
        float progress = 0;
        float increment = 0.049999997f;
        while (progress < 1f)
        {
            // Fix bug to stop the coroutine
            if (nCylinder != null)
            {
                nCylinder.GetComponent<Renderer>().material.color = Color.Lerp(nCylinder.GetComponent<Renderer>().material.color, endColor, progress);
            }
            else
            {
                yield break;
            }
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
        ChangedColorCylinder = true;
    }

    /// <summary>
    /// The same fade for the mode 3 second cylinder, gated by ChangedColorCylinder2 in place of the
    /// first cylinder's flag.
    /// </summary>
    public IEnumerator LerpCylinder2Color(Color32 endColor)
    {
        float progress = 0;
        float increment = 0.049999997f;
        while (progress < 1f)
        {
            // Fix bug to stop the coroutine
            if (nCylinder2 != null)
            {
                nCylinder2.GetComponent<Renderer>().material.color = Color.Lerp(nCylinder2.GetComponent<Renderer>().material.color, endColor, progress);
            }
            else
            {
                yield break;
            }
            progress += increment;
            yield return new WaitForSeconds(smoothness);
        }
        ChangedColorCylinder2 = true;
    }
}
