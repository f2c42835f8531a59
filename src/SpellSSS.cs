/*
 * Summons a stationary copy of the player's current weapon, offset by one rotation vector. OnUse
 * borrows the weapon's sprite, collider box and stats, and the copy damages Monster-tagged objects
 * it overlaps until duration runs out.
 */
using UnityEngine;

public class SpellSSS : EquipmentProperties
{
    public float duration;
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

        // Damage is the larger of the two values. Knockback is always taken from the weapon and
        // then scaled: weapon knockback 10, reference 5 and a positive multiplier of 1.5 give 15.
        // Knockback equal to the reference stays unchanged, and only the weaker case also sets
        // invulnerability time to 0.3.
        if (playerWeaponStats.damage > stats.damage)
        {
            stats.damage = playerWeaponStats.damage;
        }
        stats.knockback = playerWeaponStats.knockback;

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
        if (duration <= 0f)
        {
            DestroySelf();
            return;
        }
    }

    /// <summary>
    /// Stay runs on each physics step the overlap lasts, not once on entry.
    /// </summary>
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
}
