/*
 * Drives one diagonal projectile. OnUse caches the body and the child hitbox, copies the damage
 * stats onto the hitbox and launches toward the pointingDirection object. Each frame WhileUsed
 * ages it, turns the transform to face its velocity and snaps that velocity to the nearest of four
 * diagonals. MoveArrowTo aims it at a world point instead. The hitbox's knockback direction is
 * rewritten whenever the velocity is snapped, so hits push along the current flight line.
 */
using UnityEngine;

public class SpellChaosPulse : EquipmentProperties
{
    player player;
    float rotation;
    Rigidbody2D rb;

    public float projectileSpeed;
    float timeAlive;
    public float despawnTime;

    GameObject hitbox;
    AttackHitbox hitboxProperties;

    public GameObject pointingDirection; //this is where the arrow will go.

    GameObject spriteObject; //contains the directional arrows.

    public override void OnUse()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        rotation = transform.rotation.eulerAngles.z;
        spriteObject = transform.Find("Sprite").gameObject;
        transform.Rotate(new Vector3(0, 0, 45));

        player.DisplayWeaponGraphic(stats.attackCooldownInflicted);

        hitbox = transform.Find("Hitbox").gameObject;
        hitboxProperties = hitbox.GetComponent<AttackHitbox>();
        hitboxProperties.damage = stats.damage;
        hitboxProperties.stuckTime = stats.stuckTime;
        hitboxProperties.knockback = stats.knockback;
        hitboxProperties.invulTimeInflicted = stats.invulTimeInflicted;

        // Knockback points from this object toward the pointingDirection object, normalized;
        // MoveArrow then sets the velocity along the same line.
        hitboxProperties.knockbackDirection = GetPointingDirection();
        MoveArrow();
    }

    public override void WhileUsed()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime)
        {
            DestroySelf();
        }

        UpdateSpriteRotation();
        UpdateVelocity();
    }

    private void UpdateVelocity() //so that its always in a diagonal
    {
        rb.velocity = rb.velocity.normalized * projectileSpeed;
        Vector2 newVelocity;
        // Only the signs matter here: positive x and y give (1, 1), and a component at exactly
        // zero falls into the negative branch, so velocity (0, 5) becomes (-1, 1). Normalizing
        // gives about 0.707 per axis before scaling by projectileSpeed.
        if (rb.velocity.x > 0)
        {
            if (rb.velocity.y > 0)
            {
                newVelocity = new Vector2(1, 1);
            }
            else
            {
                newVelocity = new Vector2(1, -1);
            }
        }
        else
        {
            if (rb.velocity.y > 0)
            {
                newVelocity = new Vector2(-1, 1);
            }
            else
            {
                newVelocity = new Vector2(-1, -1);
            }
        }

        rb.velocity = newVelocity.normalized * projectileSpeed;
        hitboxProperties.knockbackDirection = newVelocity.normalized;
    }

    private void UpdateSpriteRotation()
    {
        // Points the object's up axis along travel, so the sprite and any children turn with the
        // flight direction.
        transform.up = rb.velocity;
    }

    public void MoveArrow() //called to move the projectile along his direction.
    {
        pointingDirection.transform.up = rb.velocity;
        rb.velocity = GetPointingDirection() * projectileSpeed;
    }

    /// <summary>
    /// use this to set the projectile towards a specific direction instead of anchoring on the selected direction.
    /// </summary>
    public void MoveArrowTo(Vector3 pos)
    {
        rb.velocity = (pos - transform.position).normalized * projectileSpeed;
        transform.up = rb.velocity;
    }

    private Vector2 GetPointingDirection()
    {
        return (pointingDirection.transform.position - transform.position).normalized;
    }
}
