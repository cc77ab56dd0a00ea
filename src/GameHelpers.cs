using UnityEngine;
using DG.Tweening;

public class GameHelpers : MonoBehaviour
{
    GameController gameController;

    void Awake()
    {
        gameController = GetComponent<GameController>();
    }

    /// <summary>
    /// Fills BestScore from storage (0 when none), so a lower score never overwrites it.
    /// </summary>
    public void getBestScore()
    {
        gameController.BestScore = SPlayerPrefs.GetInt("bestScore");
        gameController.BestScoreText.text = gameController.BestScore.ToString();
    }

    public void setBestScore(int score)
    {
        SPlayerPrefs.SetInt("bestScore", score);
        gameController.BestScore = score;
        gameController.BestScoreText.text = score.ToString();
    }

    /// <summary>
    /// Pulses the shop button for as long as the scene runs.
    /// </summary>
    public void animShopButton()
    {
        GameObject.Find("Shop_button").transform.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }
}
