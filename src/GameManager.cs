using UnityEngine;

/// <summary>
/// Shows the screen blink between phases and the game-over and level-complete panels.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject blinkPanel;
    public GameObject gameOverPanel;
    public GameObject levelCompletePanel;

    /// <summary>
    /// The blink panel stays up 3 s from the last call; callers switch their views 1.5 s in, while it covers the screen.
    /// </summary>
    public void BlinkingScreen()
    {
        blinkPanel.SetActive(true);
        CancelInvoke("HideBlink");
        Invoke("HideBlink", 3f);
    }

    void HideBlink()
    {
        blinkPanel.SetActive(false);
    }

    /// <summary>
    /// Called every physics step while a machine lies fallen, so it only shows the panel.
    /// </summary>
    public void GameOver()
    {
        gameOverPanel.SetActive(true);
    }

    public void LevelComplete()
    {
        levelCompletePanel.SetActive(true);
    }
}
