/*
 * Drives the local player each frame through its PlayerEntities. It moves the player forward,
 * steers from one of two joystick sources chosen by UIControl.isStaticControl, and sprints only
 * while the sprint button is held and energy remains. It then keeps the player on the map and
 * counts alive time. When destroyed, it shakes the camera and hands the killer's name and colour,
 * set earlier through SetKiller, to the game-over screen.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    PlayerEntities playerEntities;
    Spawner spawner;
    Vector2 playerInput;
    /// <summary>
    /// Stays null if SetKiller is never called before this player is destroyed.
    /// </summary>
    string killer;
    Color killerColor;

    public void Awake()
    {
        playerEntities = GetComponent<PlayerEntities>();
    }

    void Update()
    {
        // Movement uses the heading from the previous frame, because the rotation for this frame
        // is applied after it.
        playerEntities.MoveAction(Time.smoothDeltaTime);

        if (UIControl.isStaticControl)
        {
            JoyStickControl();
        }
        else
        {
            DynamicControl();
        }

        // Clamping runs after movement, so the player never ends a frame outside the map.
        transform.position = MapSetting.ClampPosition(transform.position);
        playerEntities.aliveTime += Time.deltaTime;
    }

    private void DynamicControl()
    {
        playerEntities.Rotate(DynamicJoystick.inputVT, Time.smoothDeltaTime);

        if (SprintButton.isHolding && playerEntities.CanSprint())
        {
            playerEntities.Sprinting(Time.smoothDeltaTime);
        }
        else
        {
            playerEntities.DeSprinting(Time.smoothDeltaTime);
        }
    }

    private void JoyStickControl()
    {
        playerEntities.Rotate(JoyStick.inputVT, Time.smoothDeltaTime);

        if (SprintButton.isHolding && playerEntities.CanSprint())
        {
            playerEntities.Sprinting(Time.smoothDeltaTime);
        }
        else
        {
            playerEntities.DeSprinting(Time.smoothDeltaTime);
        }
    }

    private void KeyboardControler()
    {
        float x = Input.GetAxis("Horizontal");
        float y = Input.GetAxis("Vertical");

        // The last non-zero input is kept, so the player keeps turning toward the last direction
        // once the keys are released.
        if (x != 0f || y != 0f)
        {
            playerInput.x = x;
            playerInput.y = y;
        }

        playerEntities.Rotate(playerInput, Time.smoothDeltaTime);

        if (Input.GetKey(KeyCode.Z) && playerEntities.CanSprint())
        {
            playerEntities.Sprinting(Time.smoothDeltaTime);
        }
        else
        {
            playerEntities.DeSprinting(Time.smoothDeltaTime);
        }
    }

    public void SetKiller(string name, Color color)
    {
        killer = name;
        killerColor = color;
    }

    public void OnDestroy()
    {
        // Any exception here, for example when FindObjectOfType finds no UIControl and returns
        // null, is logged instead of being thrown.
        try
        {
            FollowPlayer.instance.ShakeIt(0.17f, 0.5f);
            FindObjectOfType<UIControl>().OnGameover(killer, killerColor);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
}
