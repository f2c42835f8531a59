/*
 * Keeps a sword hitbox alive while the player's attack cooldown is above zero. It deals the
 * sword's stats to each monster it starts touching, pushing along the sword's own facing.
 */
using UnityEngine;

public class WeaponSword : EquipmentProperties
{
    player player;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();

    }

    public override void WhileUsed()
    {
        // The player's cooldown serves as the sword's lifetime, so a cooldown already at zero
        // removes it on the first WhileUsed call.
        if (player.attackCooldown <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Monster"))
        {
            Enemy enemyProperties = collision.gameObject.GetComponent<Enemy>();
            Vector2 rotationVector = GetRotationVector();
          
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
