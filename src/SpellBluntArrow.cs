/*
 * A spell projectile that travels in one of four directions. The base class Awake charges mana and
 * then calls OnUse. OnUse offsets the spawn point, sets the hitbox damage and knockback, and
 * records the spawn rotation. Each frame, WhileUsed advances the life timer and sets the velocity
 * from that rotation. Touching a room or an NPC turns on the hitbox and gives the arrow 0.4 more
 * seconds. Leaving a RoomTrigger removes it.
 */
using UnityEngine;

public class SpellBluntArrow : EquipmentProperties
{
    private player player;
    private float rotation;
    private Rigidbody2D rb;
    public float projectileSpeed;
    private float timeAlive;
    public float despawnTime;
    private GameObject hitbox;

    public override void OnUse()
    {
        rb = GetComponent<Rigidbody2D>();

        this.player = GameObject.FindWithTag("Player").GetComponent<player>();
        rotation = transform.rotation.eulerAngles.z;
        player.DisplayWeaponGraphic(stats.attackCooldownInflicted);
        // GetRotationVector gives a unit step. At 90 degrees it is (-1, 0), so the arrow appears
        // one unit to the left.
        transform.position += (Vector3)GetRotationVector(); // Spawn it at the rotation of the player, so its "Held" while its on

        hitbox = transform.Find("Hitbox").gameObject;
        AttackHitbox ath = hitbox.GetComponent<AttackHitbox>();
        ath.damage = stats.damage;
        ath.stuckTime = stats.stuckTime;
        ath.knockback = stats.knockback;
        float x = 0, y = 0;
        // The switch matches exact float angles, using the same mapping as MoveArrow, so the
        // knockback points along the flight. Normalizing turns (-speed, 0) into (-1, 0).
        switch(rotation)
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
        }

        ath.knockbackDirection = new Vector2(x, y).normalized;
    }

    public override void WhileUsed()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime)
        {
            Destroy(this.gameObject);
        }
        MoveArrow();
    }

    void MoveArrow()
    {
        float x = 0, y = 0;
        switch (rotation)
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
        }
        // The velocity is set again every frame, so changes to projectileSpeed take effect at
        // once.
        rb.velocity = new Vector2(x, y);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("RoomTrigger"))
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {   
        if (collision.gameObject.tag == "Room" || collision.gameObject.CompareTag("NPC"))
        {
            hitbox.SetActive(true);
            // Resetting timeAlive makes despawnTime count from the moment of contact.
            despawnTime = 0.4f;
            timeAlive = 0;
        }
    }
}
