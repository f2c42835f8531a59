/*
 * Swings a weapon through an arc around the player in three stages, and each stage ends by raising
 * stats.phase. Startup waits startupTime, the used stage steps the blade across the arc in equal
 * jumps, and ending waits endTime before removal. Swings alternate direction through the player's
 * shared invertSwings flag.
 */
using UnityEngine;

public class WeaponArching : EquipmentProperties
{
    public float totalAngleCovered;
    public float phases;
    int usePhase;
    public float swingTime;
    player player;
    float timeElapsed;
    float delayBetweenStances;
    float phasesCompleted;
    float phaseTimeElapsed;
    private Vector3 swingDirection;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        // Example: useTime 0.4, phases 4 and totalAngleCovered 120 give a step every 0.1 s; the
        // blade starts at +60 and four -30 steps end it at -60.
        delayBetweenStances = stats.useTime / phases;
        if (player.invertSwings)
        {
            swingDirection = Vector3.back;
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            swingDirection = Vector3.forward;
        }
        player.invertSwings = !player.invertSwings;
        transform.RotateAround(player.transform.position, swingDirection, totalAngleCovered / 2);
    }

    public override void WhileStartup()
    {
        timeElapsed += Time.deltaTime;

        // Startup lasts startupTime seconds, then the timer resets for the swing.
        if (timeElapsed > stats.startupTime)
        {
            stats.phase += 1;
            timeElapsed = 0;
        }
    }

    public override void WhileUsed()
    {
        timeElapsed += Time.deltaTime;
        phaseTimeElapsed += Time.deltaTime;
        if (phasesCompleted < phases)
        {
            if (phaseTimeElapsed >= delayBetweenStances)
            {
                // Subtracting keeps the leftover time, so later steps don't fall behind.
                phaseTimeElapsed -= delayBetweenStances;
                transform.RotateAround(player.transform.position, swingDirection, -totalAngleCovered / phases);
                phasesCompleted++;
            }
        }
        else
        {
            // After the last step it waits until timeElapsed, which was reset when startup ended,
            // passes useTime.
            if (timeElapsed > stats.useTime)
            {
                stats.phase += 1;
                timeElapsed = 0;
            }
        }
    }

    public override void WhileEnding()
    {
        timeElapsed += Time.deltaTime;

        if (timeElapsed > stats.endTime)
        {
            DestroySelf();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Monster"))
        {
            Enemy enemyProperties = collision.gameObject.GetComponent<Enemy>();
            // Knockback follows the player's facing, not the blade's current angle.
            Vector2 rotationVector = player.GetRotation("4CD");
            enemyProperties.ReceiveDamage(
                stats.damage,
                stats.invulTimeInflicted,
                stats.stuckTime,
                stats.knockback,
                rotationVector
                );
        }
    }
}
