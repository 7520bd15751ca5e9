/*
 * DoSlowMotion drops the time scale to slowFactor, and Update raises it back at 1/slowLenght per
 * real second, capped at 1. With the defaults, recovering from 0.05 takes 0.95 s.
 */
using UnityEngine;

public class TimerSlowmotion : MonoBehaviour
{
    public float slowFactor = 0.05f;
    public float slowLenght = 1;


    void Update()
    {
        // Unscaled time is used, so the recovery is not itself slowed by the low time scale.
        Time.timeScale += (1f / slowLenght) * Time.unscaledDeltaTime;
        Time.timeScale = Mathf.Clamp01(Time.timeScale);
    }

    public void DoSlowMotion()
    {
        Time.timeScale = slowFactor;
    }
}
