/*
 * Summons a copy of the player's weapon that copies its sprite, collider box and stats. Every
 * turnDelay seconds it turns 90 degrees so it sweeps all four sides, until duration runs out.
 */
using UnityEngine;

public class SpellSSSR : EquipmentProperties
{
    public float duration;
    float timePassed;
    public float turnDelay;
    SpriteRenderer render;
    BoxCollider2D box;
    public float positiveKnockbackMultiplier;
    public float negativeKnockbackMultiplier;
    public float baseKnockbackReference;

    player player;

    public override void OnUse()
    {
        render = GetComponent<SpriteRenderer>();
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        render.sprite = player.weapon.GetComponent<SpriteRenderer>().sprite;
        box = GetComponent<BoxCollider2D>();
        box.size = player.weapon.GetComponent<BoxCollider2D>().size;
        box.offset = player.weapon.GetComponent<BoxCollider2D>().offset;
        EquipmentStats playerWeaponStats = player.weapon.GetComponent<EquipmentProperties>().stats;

        if (playerWeaponStats.damage > stats.damage)
        {
            stats.damage = playerWeaponStats.damage;
        }
        stats.knockback = playerWeaponStats.knockback;

        // Knockback is replaced by the weapon's and scaled. Above baseKnockbackReference it uses
        // the positive multiplier; below it, the negative one, with invulnerability time forced to
        // 0.3. A value equal to the reference is left as it is.
        if (stats.knockback > baseKnockbackReference)
        {
            stats.knockback *= positiveKnockbackMultiplier;
        }
        else if (stats.knockback < baseKnockbackReference)
        {
            stats.knockback *= negativeKnockbackMultiplier;
            stats.invulTimeInflicted = 0.3f;
        }

        transform.position += (Vector3)GetRotationVector();
    }

    public override void WhileUsed()
    {
        duration -= Time.deltaTime;
        timePassed += Time.deltaTime;
        if (duration <= 0f)
        {
            DestroySelf();
        }

        // Resetting to 0 rather than subtracting drops the overshoot, so each turn lands on the
        // first frame at or past turnDelay, and later turns drift by the leftover time.
        if (timePassed >= turnDelay)
        {
            TurnAround();
            timePassed = 0;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Monster"))
        {
            collision.gameObject.GetComponent<Enemy>().ReceiveDamage(
                stats.damage,
                stats.invulTimeInflicted,
                stats.stuckTime,
                stats.knockback,
                GetRotationVector()
                );
        }
    }

    private void TurnAround()
    {
        // Multiplying applies the 90 degrees about the object's own z axis, so four turns bring it
        // back to its starting facing.
        transform.rotation *= Quaternion.Euler(0,0,90);
    }
}
