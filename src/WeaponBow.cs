/*
 * Fires one projectile in the bow's facing when used, then keeps the bow until the player's attack
 * cooldown ends; a weapon typed Staff also hurts monsters it touches.
 */
using UnityEngine;

public class WeaponBow : EquipmentProperties
{

    public GameObject projectile;
    player player;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        ShootArrow();
    }
    public override void WhileUsed()
    {
        if (player.attackCooldown <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void ShootArrow()
    {
        // Only the z angle is copied, so the projectile spawns with a flat 2D rotation matching
        // the bow.
        float rotationZ = transform.rotation.eulerAngles.z;

        Instantiate(projectile, transform.position, Quaternion.Euler(0, 0, rotationZ));
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Monster" && stats.type == "Staff")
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
