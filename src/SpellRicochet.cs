/*
 * Fires a straight bolt whose direction comes from its z rotation and bounces it back along its
 * own path off walls and NPCs. OnUse copies the damage stats to the child hitbox and sets the
 * velocity, WhileUsed expires the bolt after despawnTime, and leaving the room trigger ends it.
 * Reversing flips the velocity, the knockback direction and the facing together, so a hit after a
 * bounce pushes the way the bolt now travels.
 */
using UnityEngine;

public class SpellRicochet : EquipmentProperties
{
    player player;
    float rotation;
    Rigidbody2D rb;

    public float projectileSpeed;
    float timeAlive;
    public float despawnTime;

    GameObject hitbox;
    AttackHitbox hitboxProperties;

    public override void OnUse()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        rotation = transform.rotation.eulerAngles.z;

        player.DisplayWeaponGraphic(stats.attackCooldownInflicted);

        hitbox = transform.Find("Hitbox").gameObject;
        hitboxProperties = hitbox.GetComponent<AttackHitbox>();
        hitboxProperties.damage = stats.damage;
        hitboxProperties.stuckTime = stats.stuckTime;
        hitboxProperties.knockback = stats.knockback;
        hitboxProperties.invulTimeInflicted = stats.invulTimeInflicted;

        float xInput = 0;
        float yInput = 0;
        // Matches the exact float angle with no rounding, so only rotations read back as exactly
        // 0, 90, 180 or 270 give a direction; anything else, even 89.99, leaves knockback at the
        // zero vector.
        switch (rotation)
        {
            case 0:
                yInput = projectileSpeed;
                break;
            case 90f:
                xInput = -projectileSpeed;
                break;
            case 180f:
                yInput = -projectileSpeed;
                break;
            case 270f:
                xInput = projectileSpeed;
                break;
            default:
                break;
        }

        hitboxProperties.knockbackDirection = new Vector2(xInput, yInput).normalized;

        MoveArrow();
    }

    public override void WhileUsed()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime)
        {
            DestroySelf();
            return;
        }
    }

    /// <summary>
    /// Called to move the projectile along his direction.
    /// </summary>
    private void MoveArrow() 
    {
        float x = 0;
        float y = 0;

        switch (rotation)
        {
            case 0:
                y = projectileSpeed;
                break;
            case 90f:
                x = -projectileSpeed;
                break;
            case 180f:
                y = -projectileSpeed;
                break;
            case 270f:
                x = projectileSpeed;
                break;
            default:
                break;
        }
        // A rotation that matched no case leaves the bolt at zero velocity, so it stays put until
        // despawnTime or a trigger ends it.
        rb.velocity = new Vector2(x, y);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("RoomTrigger"))
        {
            DestroySelf();
            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Room" || collision.gameObject.CompareTag("NPC"))
        {
            ReverseDirection();
        }
    }

    private void ReverseDirection()
    {
        // Negating both components sends the bolt straight back; a zero velocity stays zero.
        Vector2 newVel = new Vector2(-rb.velocity.x, -rb.velocity.y);
        rb.velocity = newVel;
        hitboxProperties.knockbackDirection = newVel.normalized;
        transform.rotation *= Quaternion.Euler(0, 0, 180);
    }
}
