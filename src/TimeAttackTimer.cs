using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Time-attack countdown: runs while play is on and not paused, and ends the level at zero.
/// </summary>
public class TimeAttackTimer : MonoBehaviour
{
    public int minutes;
    public float seconds;
    public Text timerText;

    void Update()
    {
        GameplayManager gameplay = GameplayManager.gameplayManager;
        // Other modes destroy this timer at the end of their first frame.
        if (gameplay == null || gameplay.gameMode != 1 || !gameplay.gameStarted || gameplay.gamePaused)
            return;

        seconds -= Time.deltaTime;
        if (seconds < 0f && minutes > 0)
        {
            minutes -= 1;
            seconds += 60f;
        }

        if (seconds <= 0f && minutes == 0)
        {
            seconds = 0f;
            timerText.text = "0:00";
            gameplay.GameOver();
            return;
        }

        timerText.text = minutes.ToString() + ":" + Mathf.FloorToInt(seconds).ToString("00");
    }
}
