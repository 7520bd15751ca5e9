using UnityEngine;

/// <summary>
/// Keeps the camera over the player and shakes it on demand.
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    public static FollowPlayer instance;

    private Vector3 origin;
    private float shakeAmount;
    private float shakeTime;

    public void Awake()
    {
        instance = this;
        origin = transform.position;
    }

    void Update()
    {
        if (GameControl.player != null)
        {
            origin = new Vector3(GameControl.player.transform.position.x, GameControl.player.transform.position.y, origin.z);
        }

        // The shake runs in unscaled time, so it lasts its duration during the slow motion too.
        if (shakeTime > 0)
        {
            shakeTime -= Time.unscaledDeltaTime;
            transform.position = origin + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount));
        }
        else
        {
            transform.position = origin;
        }
    }

    public void ShakeIt(float amount, float duration)
    {
        shakeAmount = amount;
        shakeTime = duration;
    }
}
