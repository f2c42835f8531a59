/*
 * Fires a bolt in one of four straight directions and forks it on contact. AttemptToUse charges
 * mana for the main bolt, and OnUse copies damage stats onto the child hitbox and sets the
 * velocity from the rounded z rotation. OnDealtDamage spawns two child bolts turned 90 degrees
 * either way, then removes this bolt. Walls and NPCs send a bolt back the way it came, and leaving
 * the room trigger ends it.
 */
using UnityEngine;

public class SpellForking : EquipmentProperties
{
    player player;
    float rotation;
    Rigidbody2D rb;

    public float projectileSpeed;
    float timeAlive;
    public float despawnTime;

    GameObject hitbox;
    AttackHitbox hitboxProperties;

    public GameObject childBolt;

    public bool isMainBolt = true; //make this false for offshoots

    public override void OnUse()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        rotation = transform.rotation.eulerAngles.z;

        // Child bolts skip the weapon graphic, so only the bolt the player casts shows it.
        if (isMainBolt) 
        {
            player.DisplayWeaponGraphic(stats.attackCooldownInflicted);
        }

        hitbox = transform.Find("Hitbox").gameObject;
        hitboxProperties = hitbox.GetComponent<AttackHitbox>();
        hitboxProperties.damage = stats.damage;
        hitboxProperties.stuckTime = stats.stuckTime;
        hitboxProperties.knockback = stats.knockback;
        hitboxProperties.invulTimeInflicted = stats.invulTimeInflicted;

        float xInput = 0;
        float yInput = 0;
        // Rounded as in MoveArrow, so an angle read back as 89.99 counts as 90.
        switch (System.Math.Round(rotation) % 360)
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

    public override void AttemptToUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        // Only a main bolt pays mana; a bolt with isMainBolt false goes straight to OnUse, and a
        // main bolt short of mana is removed before it ever moves.
        if (isMainBolt && player.mana >= stats.manaCost)
        {
            player.mana -= stats.manaCost;
            OnUse();
        }
        else if (!isMainBolt) //gets called by the spell.
        {
            OnUse();
        }
        else //means the magic bolt goes off while improper ammount of mana.
        {
            Destroy(gameObject);
        }

    }


    public override void WhileUsed()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime)
        {
            DestroySelf();
        }
    }

    /// <summary>
    /// Called to move the projectile along his direction.
    /// </summary>
    private void MoveArrow()
    {
        float x = 0;
        float y = 0;

        // Rounding lets fractional angles such as 89.99 and 90.4 count as 90, and 359.99 as 0.
        switch (System.Math.Round(rotation) % 360)
        {
            case 0:
                y = projectileSpeed;
                break;
            case 90:
                x = -projectileSpeed;
                break;
            case 180:
                y = -projectileSpeed;
                break;
            case 270:
                x = projectileSpeed;
                break;
            default:
                break;
        }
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
        Vector2 newVel = new Vector2(-rb.velocity.x, -rb.velocity.y);
        rb.velocity = newVel;
        hitboxProperties.knockbackDirection = newVel.normalized;
        // The 180 degree turn keeps the transform facing the new velocity, so a later fork is
        // turned relative to the reversed heading; the rotation field is left as it was.
        transform.rotation *= Quaternion.Euler(0, 0, 180);
    }

    public override void OnDealtDamage()
    {
        // The children are turned plus and minus 90 degrees from this bolt, so a bolt flying up at
        // 0 degrees forks into one facing 90 (left) and one facing 270 (right).
        Instantiate(childBolt, transform.position, transform.rotation * Quaternion.Euler(0,0,90));

        Instantiate(childBolt, transform.position, transform.rotation * Quaternion.Euler(0, 0, -90));

        DestroySelf();
    }
}
