using UnityEngine;

public class Buttons : MonoBehaviour
{
    GameController gameController;

    void Awake()
    {
        gameController = GetComponent<GameController>();
    }

    /// <summary>
    /// The screen-wide tap. The first one starts the round and spawns the first block; every
    /// later one drops the held block.
    /// </summary>
    public void TapOnScreen()
    {
        if (!gameController.isGameOn)
        {
            gameController.isGameOn = true;
            gameController.playStartMusic();
            gameController.SpawnBlock();
        }
        else
        {
            gameController.StackBlock();
        }
    }
}
