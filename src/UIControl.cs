using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's control choice and the game-over screen.
/// </summary>
public class UIControl : MonoBehaviour
{
    public static bool isStaticControl;

    [Header("Controls")]
    public GameObject joyStick;
    public GameObject dynamicJoystick;

    [Header("Game over")]
    public GameObject gameoverPanel;
    public Text killerText;
    public Text killsText;
    public Text scoreText;
    public Text aliveTimeText;
    public TimerSlowmotion timerSlowmotion;

    /// <summary>
    /// The control toggle's handler: on shows the fixed joystick, off the dynamic one.
    /// </summary>
    public void SetStaticControl(bool isStatic)
    {
        isStaticControl = isStatic;
        joyStick.SetActive(isStatic);
        dynamicJoystick.SetActive(!isStatic);
    }

    public void OnGameover(string killer, Color killerColor)
    {
        timerSlowmotion.DoSlowMotion();

        var result = GameControl.GetPlayerResult();
        killerText.text = killer;
        killerText.color = killerColor;
        killsText.text = result.kills.ToString();
        scoreText.text = result.score.ToString();
        aliveTimeText.text = result.aliveTime.ToString();
        gameoverPanel.SetActive(true);
    }
}
