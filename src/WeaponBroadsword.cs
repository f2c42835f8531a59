/*
 * Swings the sword around the player in equal angle steps over swingTime, starting half the arc to
 * one side, and removes it one frame after the final step. Direction alternates each swing through
 * the player's invertSwings flag, and the sprite is mirrored on the reversed swing.
 */
using UnityEngine;

public class WeaponBroadsword : EquipmentProperties
{
    public float totalAngleCovered;
    public float phases;
    public float swingTime;
    player player;
    float timePassed;
    float delayBetweenStances;
    float phasesCompleted;
    private Vector3 swingDirection;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        // Example: swingTime 0.3, phases 3 and totalAngleCovered 90 give a step every 0.1 s, from
        // +45 through three -30 steps to -45.
        delayBetweenStances = swingTime / phases;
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
        transform.RotateAround(player.transform.position, swingDirection, totalAngleCovered/2);
    }

    public override void WhileUsed()
    {
        if (phasesCompleted < phases)
        {
            timePassed += Time.deltaTime;
            if (timePassed >= delayBetweenStances)
            {
                // Resetting to 0 drops the time past each step delay, so the whole swing can run
                // slightly longer than swingTime.
                timePassed = 0;
                transform.RotateAround(player.transform.position, swingDirection, -totalAngleCovered / phases);
                phasesCompleted++;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Monster"))
        {
            Enemy enemyProperties = collision.gameObject.GetComponent<Enemy>();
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
