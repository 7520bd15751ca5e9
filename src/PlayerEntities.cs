/*
 * Holds the movement, sprint energy, appearance and score state shared by the player and the AIs.
 * A controller calls MoveAction every frame, then either Sprinting or DeSprinting. These ease
 * currentSpeed toward sprintSpeed or normalSpeed, drain energy, and stretch or shrink the trail.
 * Collecting pieces restores energy and adds score. DoSlowEffect runs a short coroutine that
 * forces the speed back toward normal and blocks sprinting until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerEntities : MonoBehaviour
{
    [Header("Attributes")]
    public float normalSpeed;
    public float sprintSpeed;
    public float rotateSpeed;
    public float sprintTime;
    public float maxSprintEnergy;
    public float energyConsume;
    public bool isSprint;

    [Header("Appearent")]
    public SpriteRenderer pikeRenderer;
    public SpriteRenderer handleRenderer;
    public SpriteRenderer bodyRenderer;
    public TextMesh nameText;

    [Header("MISC")]
    public PikeControl pikeControl;
    public TrailRenderer trail;
    public Animator anim;

    [Header("Score")]
    public int score = 0;
    public int kills = 0;
    public float aliveTime = 0;

    /// <summary>
    /// Eased between normalSpeed and sprintSpeed and applied each frame by MoveAction.
    /// </summary>
    float currentSpeed;
    /// <summary>
    /// Kept between 0 and maxSprintEnergy; CanSprint reports true only while it is above zero.
    /// </summary>
    float currentEnergy;
    /// <summary>
    /// Set by SlowEffect while it runs; while it is true, Sprinting changes neither speed nor
    /// energy.
    /// </summary>
    bool sloweffct = false;
    IEnumerator slowEffectRoutine;

    public void Awake()
    {
        currentSpeed = normalSpeed;
        // Each entity starts with half of its sprint energy.
        currentEnergy = maxSprintEnergy / 2;
        anim.speed = 1f;
        score = 0;
        kills = 0;
        aliveTime = 0f;
    }

    public void Update()
    {
        // The name label is a separate object, so it is moved here to stay one unit above the
        // body.
        if (nameText)
        {
            nameText.transform.position = new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z);
        }
    }

    public void SetAppearent(Sprite body, Color color)
    {
        bodyRenderer.sprite = body;
        pikeRenderer.color = handleRenderer.color = color;
        trail.startColor = color;
        trail.endColor = new Color(color.r, color.g, color.b, 0);
    }

    public void MoveAction(float timeType)
    {
        transform.Translate(Vector2.up * currentSpeed * timeType);
    }

    public void Sprinting(float timeType)
    {
        isSprint = true;
        if (!sloweffct)
        {
            // Drain uses Time.deltaTime instead of timeType; with energyConsume 2 and a 0.02 s
            // frame, energy drops by 0.04.
            currentEnergy = Mathf.Clamp(currentEnergy -= energyConsume * Time.deltaTime, 0, maxSprintEnergy);
            // The speed eases by a fraction of sprintTime times timeType each frame and snaps to
            // sprintSpeed once the gap is under 1. For example, with normal 5 and sprint 10, it
            // eases from 5 until it passes 9, then is set to 10.
            if (sprintSpeed - currentSpeed < 1f)
            {
                currentSpeed = sprintSpeed;
                trail.time = 0.5f;
            }
            else
            {
                anim.speed = 2f;
                currentSpeed = Mathf.Lerp(currentSpeed, sprintSpeed, sprintTime * timeType);
                trail.time = Mathf.Lerp(trail.time, 0.5f, 3 * timeType);
            }
        }
    }

    public void DeSprinting(float timeType)
    {
        // Once the speed has snapped exactly to normalSpeed, this exact comparison skips all
        // further work.
        if (currentSpeed != normalSpeed)
        {
            // Snaps to normalSpeed and cuts the trail to 0.01 once the speed is within 1 of
            // normal; otherwise it eases down as in Sprinting.
            if (currentSpeed - normalSpeed < 1f)
            {
                currentSpeed = normalSpeed;
                trail.time = 0.01f;
                isSprint = false;
            }
            else
            {
                anim.speed = 1f;
                currentSpeed = Mathf.Lerp(currentSpeed, normalSpeed, sprintTime * timeType);
                trail.time = Mathf.Lerp(trail.time, 0.01f, 3 * timeType);
                isSprint = false;
            }
        }
    }

    public void DoSlowEffect()
    {
        // Stops the slow effect still running, so the new one alone decides when it ends.
        if (slowEffectRoutine != null) StopCoroutine(slowEffectRoutine);
        // Keeping the enumerator in a field lets the next call stop this exact run.
        StartCoroutine(slowEffectRoutine = SlowEffect(0.5f));
    }

    public void Rotate(Vector2 direction, float timeType)
    {
        // Atan2(x, y) gives the clockwise angle from up; it is negated for Unity's
        // counter-clockwise z rotation and offset by 10 degrees. For example, direction (1, 0)
        // gives 90, so the target is z = -80, reached by lerping at rotateSpeed times timeType.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, -MISC.CalculationAngle(direction) + 10), rotateSpeed * timeType);
    }

    public void LookAway(Vector2 direction, float timeType)
    {
        // Aims at the opposite of direction, with a fresh random offset of -40 to 39 degrees
        // picked each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0, 0, -MISC.CalculationAngle(-direction) + Random.Range(-40, 40)), rotateSpeed * timeType);
    }

    public bool CanSprint()
    {
        return currentEnergy > 0f;
    }

    public float GetCurrentSpeed()
    {
        return currentSpeed;
    }

    public float GetCurrentEnergy()
    {
        return currentEnergy;
    }

    public float GetPikeLenghtBonus()
    {
        return pikeControl.lenghtBonus;
    }

    public void RandomPikeLenght()
    {
        pikeControl.AddLenghtPike((Random.Range(1, 2) ) * 0.1f);
    }

    public Animator GetAnimator()
    {
        return anim;
    }

    public void RegenerateEnergy()
    {
        // Restores one unit of energy per second, capped at maxSprintEnergy.
        currentEnergy = Mathf.Clamp(currentEnergy += Time.deltaTime, 0, maxSprintEnergy);
    }

    public void AddSprintEnergy(float amount)
    {
        currentEnergy = Mathf.Clamp(currentEnergy += amount, 0, maxSprintEnergy);
    }

    public Color GetPikeColor()
    {
        return pikeRenderer.color;
    }

    /// <summary>
    /// Each piece gives 1 energy and 30 score, and the piece is destroyed.
    /// </summary>
    public void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag.Equals("piece"))
        {
            Destroy(col.gameObject);
            AddSprintEnergy(1f);
            score += 30;
        }
    }

    /// <summary>
    /// Repeats the pickup for contacts that are still going on, so a piece that is already touching
    /// is also collected.
    /// </summary>
    public void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.tag.Equals("piece"))
        {
            Destroy(col.gameObject);
            AddSprintEnergy(1f);
            score += 30;
        }
    }

    public void OnDestroy()
    {
        if (nameText)
        {
            // The label was parented under the shared name group, not under this object, so it has
            // to be destroyed here.
            Destroy(nameText.gameObject);
        }
    }

    /// <summary>
    /// For the given time it eases the speed toward normal and shortens the trail every frame, with
    /// the sprint block on. It then clears the block. If DoSlowEffect stops this run early, the
    /// flag stays true until the replacement run finishes.
    /// </summary>
    IEnumerator SlowEffect(float time)
    {
        var t = time;
        for (;;)
        {
            if (t > 0f)
            {
                sloweffct = true;
                t -= Time.deltaTime;
                anim.speed = 1f;
                currentSpeed = Mathf.Lerp(currentSpeed, normalSpeed, sprintTime * Time.deltaTime);
                trail.time = Mathf.Lerp(trail.time, 0.01f, 3 * Time.deltaTime);
            }
            else
            {
                sloweffct = false;
                yield break;
            }
            yield return null;
        }
    }
}
