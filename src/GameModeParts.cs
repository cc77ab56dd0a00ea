using UnityEngine;

/// <summary>
/// The prefabs of every game mode, indexed by mode, as set in the scene.
/// </summary>
public class GameModeParts : MonoBehaviour
{
    public static GameModeParts instance;

    public GameObject[] boards;
    public GameObject[] cylinders;
    public GameObject[] boardBlocks;
    public GameObject[] blocks;
    public GameObject[] particleSystems;
    public GameObject[] MerryChristmasBlocks;
    public GameObject[] Match3Blocks;

    void Awake()
    {
        instance = this;
    }
}
