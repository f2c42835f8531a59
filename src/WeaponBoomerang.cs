/*
 * Throws a weapon outward along its initial facing and brings it back to the player. WhileUsed
 * tracks distance from frame-to-frame movement and spins the sprite. Once maxTravelDistance is
 * reached, the weapon chases the player until it is caught or strays more than 22 units away. The
 * weapon slot's cooldown is held high for the whole flight and cleared to 0 when the throw ends.
 */
using UnityEngine;

public class WeaponBoomerang : EquipmentProperties
{
    player player;
    Rigidbody2D rb;

    int phase; //if 0, it goes forward. otherwise, it's returning back

    public float projectileSpeed;
    public float maxTravelDistance;
    private float distanceTravelled;

    public float timePerAnimationFrame;
    private Vector3 lastPosition;
    private float timeElapsed;

    Vector2 initialDirection;

    int weaponIdInPlayer;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        rb = GetComponent<Rigidbody2D>();
        lastPosition = transform.position;
        initialDirection = GetRotationVector();
        // The slot index is stored at throw time, so the cooldown lock and release apply to this
        // weapon's slot.
        weaponIdInPlayer = player.weaponIndex;
    }
    public override void WhileUsed()
    {
        timeElapsed += Time.deltaTime;
        Vector3 deltaPos = transform.position - lastPosition;
        distanceTravelled += deltaPos.magnitude;
        lastPosition = transform.position;
        RotationAnimation();

        // Writing 999 every frame keeps the slot unusable while the boomerang is out.
        player.weaponCooldowns[weaponIdInPlayer] = 999;

        if (distanceTravelled >= maxTravelDistance)
        {
            // phase keeps rising each frame after the limit; every nonzero value means returning.
            phase++;
        }

        switch (phase)
        {
            case 0:
                rb.velocity = initialDirection * projectileSpeed;
                break;
            default:
                Vector3 dirToPlayer = (player.transform.position - transform.position).normalized;
                rb.velocity = dirToPlayer * projectileSpeed;
                break;
        }

        // The catch check needs phase above zero, so being near the player before the turn does
        // not end the throw. Within one frame's step it is caught rather than flying past.
        if ((player.transform.position - transform.position).magnitude < Mathf.Max(0.1f, projectileSpeed * Time.deltaTime) && phase > 0)
        {
            player.weaponCooldowns[weaponIdInPlayer] = 0;
            DestroySelf();
        }

        if ((player.transform.position - transform.position).magnitude > 22f)
        {
            player.weaponCooldowns[weaponIdInPlayer] = 0;
            DestroySelf();
        }
    }

    private void RotationAnimation()
    {
        // Spins a quarter turn each time timeElapsed passes timePerAnimationFrame.
        if (timeElapsed > timePerAnimationFrame)
        {
            timeElapsed = 0;
            transform.rotation *= Quaternion.Euler(0, 0, 90);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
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
