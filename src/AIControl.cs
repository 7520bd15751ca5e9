/*
 * Drives a computer-controlled player each frame by steering its PlayerEntities component toward,
 * after or away from nearby rivals. Update runs Logic, keeps the body inside the map bounds and
 * then counts down a decision timer. Logic rescans the enemy layer every third frame and keeps the
 * closest hit as targetObject. With a target, MeetTargetBehavior chooses between chasing, matching
 * or fleeing by comparing pike length bonuses; without one, MeetNoOneBehavior wanders between
 * random map points. Both behaviours share the aim point in target, so a lost target leaves the
 * bot heading for its last aim point.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIControl : MonoBehaviour
{
    public LayerMask enemyLayerMask;
    public bool isHottile;
    /// <summary>
    /// Seconds left on the current decision; while this is positive, isTiming holds and FightBack
    /// is not rolled again.
    /// </summary>
    public float timing;

    private bool isTiming;
    /// <summary>
    /// Equals searchRadius plus this player's pike length bonus and is recomputed at the start of
    /// every Logic call. It sets the enemy scan, the flee range and the wander radius.
    /// </summary>
    private float dynamicSearchRadius;
    private Vector3 target;
    private PlayerEntities targetObject;
    private PlayerEntities playerEntities;
    private bool isRegen;

    public float searchRadius = 10;
    /// <summary>
    /// Wander countdown in seconds. Once it drops below zero, MeetNoOneBehavior picks a fresh aim
    /// point and sets it back to 10.
    /// </summary>
    public float resetTargetTime = 10;
    /// <summary>
    /// Duration given to the next decision. The first use is 3 seconds; after that FightBack draws
    /// 2 or 3, because the int Random.Range excludes its upper bound.
    /// </summary>
    private float calculateTime = 3;
    private float regenTime = 7;

    public void Awake()
    {
        playerEntities = GetComponent<PlayerEntities>();
    }

    public void Start()
    {
        target = MapSetting.GetRandomPosition();
    }

    private void Update()
    {
        Logic();

        // Runs after Logic, so no move made this frame can leave the map; the round-trip through
        // Vector2 sets z to 0.
        transform.position = MapSetting.ClampPosition(transform.position);
        // Counts down after Logic, so a timing just set by FightBack is first reduced on the same
        // frame.
        TimeControl();
    }

    private void TimeControl()
    {
        // Ticks timing toward zero. A tick can leave it slightly negative for one frame, which
        // still reads as not timing, and the next call sets it to 0.
        if (timing > 0)
        {
            timing -= Time.deltaTime;
        }
        else timing = 0;

        isTiming = timing > 0;
    }

    private void Logic()
    {
        dynamicSearchRadius = searchRadius + playerEntities.GetPikeLenghtBonus();
        playerEntities.MoveAction(Time.smoothDeltaTime);

        // The physics scan runs only on every third frame; in between, the previous targetObject
        // is kept even if it has moved out of range.
        if (Time.frameCount % 3 == 0)
        {
            targetObject = GetClosestEnemy(GetEnemiesInrange());
        }

        if (targetObject)
        {
            MeetTargetBehavior();
        }
        else
        {
            MeetNoOneBehavior();
        }
    }

    private Vector3 CalculateLookVector( Transform t)
    {
        // Aims half a unit along the target's up axis instead of at its centre.
        return t.position + t.up * .5f;
    }

    private void MeetTargetBehavior()
    {
        if(targetObject != null)
        {
            target = CalculateLookVector(targetObject.transform);

            // Not timing means the last decision has expired, so a new one is rolled and this
            // frame does no steering.
            if (!isTiming)
            {
                FightBack();
                return;
            }
            else if (isHottile)
            {
                if (playerEntities.CanSprint())
                {
                    playerEntities.Sprinting(Time.smoothDeltaTime);
                }

                playerEntities.Rotate((target - transform.position).normalized, Time.smoothDeltaTime);

                return;
            }
            else if (targetObject.GetPikeLenghtBonus() <= playerEntities.GetPikeLenghtBonus())
            {
                playerEntities.Rotate((target - transform.position).normalized, Time.smoothDeltaTime);

                if (targetObject.isSprint && playerEntities.CanSprint())
                {
                    playerEntities.Sprinting(Time.smoothDeltaTime);
                    return;
                }
            }
            else if (IsTargetInRange(target, dynamicSearchRadius))
            {
                playerEntities.LookAway((target - transform.position - transform.up * 2).normalized, Time.smoothDeltaTime);
                if (playerEntities.CanSprint())
                {
                    playerEntities.Sprinting(Time.smoothDeltaTime);
                }
                else
                {
                    playerEntities.DeSprinting(Time.smoothDeltaTime);
                }

                return;
            }

            playerEntities.DeSprinting(Time.smoothDeltaTime);

        }
        else
        {
            target = MapSetting.GetRandomPosition(transform.position, dynamicSearchRadius);
            isHottile = false;
        }
    }

    private void MeetNoOneBehavior()
    {
        // Wandering always clears hostility, so a newly found target is not chased on an old
        // hostile roll.
        isHottile = false;

        // Within one unit of the aim point: pick a new point up to dynamicSearchRadius away on
        // each axis.
        if(IsTargetInRange(target, 1))
        {
            target = MapSetting.GetRandomPosition(transform.position, dynamicSearchRadius);
        }
        else
        {
            playerEntities.Rotate((target - transform.position).normalized, Time.smoothDeltaTime);
            playerEntities.DeSprinting(Time.smoothDeltaTime);

            // A new point is picked once the countdown has passed zero, even if the old one was
            // never reached; the return skips this frame's decrement.
            if (resetTargetTime < 0)
            {
                target = MapSetting.GetRandomPosition(transform.position, dynamicSearchRadius);
                resetTargetTime = 10;
                return;
            }
        }

        resetTargetTime -= Time.deltaTime;
    }

    private bool IsTargetInRange(Vector3 target, float range)
    {
        // Compares squared values, so range 3 means a squared distance under 9.
        return MISC.SqrDistance(target, transform.position) < range * range;
    }

    private void FightBack()
    {
        // The value passed to MISC.Chance is an int from 55 to 99, since the int Random.Range
        // excludes 100.
        isHottile = MISC.Chance(Random.Range(55,100));
        // The new timing uses the previously drawn duration; the next one is drawn only
        // afterwards.
        timing = calculateTime;
        calculateTime = Random.Range(2, 4);
    }

    private float LookDirToTarget(Vector3 target) // 0 è esattamente la direzione verso target
    {
        // The result is in degrees, from 0 to 180, and does not tell left from right.
        return Vector3.Angle(transform.up, target - transform.position);
    }

    private List<PlayerEntities> GetEnemiesInrange()
    {
        List<PlayerEntities> enemys = new List<PlayerEntities>();

        Collider2D[] thisArea = Physics2D.OverlapCircleAll(transform.position, dynamicSearchRadius, enemyLayerMask);

        foreach (Collider2D pe in thisArea)
        {
            // Skips only this bot's own collider. A hit without a PlayerEntities adds a null
            // entry, which GetClosestEnemy passes over.
            if (pe.gameObject != gameObject)
                enemys.Add(pe.GetComponent<PlayerEntities>());
        }

        return enemys;
    }

    private PlayerEntities GetClosestEnemy(List<PlayerEntities> enemiesInRange)
    {
        // Returns null for an empty list. Null entries are skipped; a null first entry is replaced by
        // the first live one.
        if (enemiesInRange.Count > 0)
        {
            PlayerEntities temp = enemiesInRange[0];
            for (int i = 1; i < enemiesInRange.Count; i++)
            {
                // Example: with distances 5, 3 and 4 from this bot, temp goes from 5 to 3 and
                // stays at 3.
                if (enemiesInRange[i] && (!temp || MISC.SqrDistance(transform.position, temp.transform.position) > MISC.SqrDistance(transform.position, enemiesInRange[i].transform.position)))
                {
                    temp = enemiesInRange[i];
                }
            }

            return temp;
        }

        return null;
    }

    private PlayerEntities GetBestTarget(List<PlayerEntities> enemiesInRange)
    {
        // Needs a non-empty list, as index 0 is read first. Returns the first entry whose pike
        // bonus is not above ours, otherwise the first entry, which may be null.
        PlayerEntities temp = enemiesInRange[0];

        if (temp && temp.GetPikeLenghtBonus() <= playerEntities.GetPikeLenghtBonus())
        {
            return temp;
        }

        for (int i = 1; i < enemiesInRange.Count; i++)
        {
            if (enemiesInRange[i] && enemiesInRange[i].GetPikeLenghtBonus() <= playerEntities.GetPikeLenghtBonus())
            {
                return enemiesInRange[i];
            }

        }

        return temp;
    }

    private PlayerEntities GetWorstTarget(List<PlayerEntities> enemiesInRange)
    {
        // Same pattern as GetBestTarget with the test reversed: returns the first entry with a
        // larger pike bonus, otherwise the first entry. An empty list throws.
        PlayerEntities temp = enemiesInRange[0];

        if (temp && temp.GetPikeLenghtBonus() > playerEntities.GetPikeLenghtBonus())
        {
            return temp;
        }

        for (int i = 1; i < enemiesInRange.Count; i++)
        {
            if (enemiesInRange[i] && enemiesInRange[i].GetPikeLenghtBonus() > playerEntities.GetPikeLenghtBonus())
            {
                return enemiesInRange[i];
            }
        }

        return temp;
    }

}
