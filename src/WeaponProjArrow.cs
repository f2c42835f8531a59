/*
 * Flies an arrow along its facing, counting distance in FixedUpdate, and removes it once
 * despawnTime or maxDistance is exceeded. A monster hit grants mana, deals damage and removes the
 * arrow. Leaving the room trigger removes it, and hitting a Room or NPC collider leaves it for 0.4
 * seconds more.
 */
using UnityEngine;

public class WeaponProjArrow : EquipmentProperties
{
    Rigidbody2D rb;
    public float projectileSpeed;
    float timeAlive;
    public float despawnTime;
    public float maxDistance;
    float distanceTravelled;

    Vector3 lastPosition;

    player player;
    public int manaGainedPerHit;

    public override void OnUse()
    {
        rb = GetComponent<Rigidbody2D>();
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        lastPosition = this.transform.position;
    }

    public override void WhileUsed()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime || distanceTravelled > maxDistance)
        {
            DestroySelf();
        }
        // Velocity is reapplied every frame, so the arrow keeps full speed along its facing.
        MoveArrow();
    }

    private void FixedUpdate()
    {
        distanceTravelled += Vector3.Distance(transform.position, lastPosition);
        lastPosition = this.transform.position;
    }

    /// <summary>
    /// Called to move the projectile along his direction.
    /// </summary>
    private void MoveArrow()
    {
        rb.velocity = GetRotationVector() * projectileSpeed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Monster"))
        {
            Enemy enemy = collision.gameObject.GetComponent<Enemy>();

            // Checked before ReceiveDamage, so it reads the enemy's invulnerability from before
            // this hit.
            if (enemy.invulTime <= 0) { player.GainMana(manaGainedPerHit); } //dont want to gain mana from multidamage

            enemy.ReceiveDamage(
                stats.damage,
                stats.invulTimeInflicted,
                stats.stuckTime,
                stats.knockback,
                GetRotationVector()
                );
            DestroySelf();
            return;
        }
    }

        private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("RoomTrigger"))
        {
            DestroySelf();
            return;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Room") || collision.gameObject.CompareTag("NPC"))
        {
            // Restarting the timer with a 0.4 limit lets the arrow linger briefly after striking a
            // solid Room or NPC collider instead of vanishing at once.
            timeAlive = 0;
            despawnTime = 0.4f;
        }
    }
}
