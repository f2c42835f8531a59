using UnityEngine;

/// <summary>
/// Base for every enemy: works on its own copy of the stats, takes hits with invulnerability and
/// knockback, runs its AI each frame and dies at 0 hp.
/// </summary>
public class Enemy : MonoBehaviour
{
    public EnemyStats stats;
    [HideInInspector]
    public float invulTime;
    [HideInInspector]
    public float stuckTime;

    protected Rigidbody2D rb;

    private void Awake()
    {
        // A copy, so damage taken leaves the shared asset unchanged.
        stats = Instantiate(stats);
        stats.hp = stats.maxHp;
        rb = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        if (invulTime > 0)
        {
            invulTime -= Time.deltaTime;
        }
        if (stuckTime > 0)
        {
            stuckTime -= Time.deltaTime;
        }
        // Subclasses check stuckTime themselves.
        AI();
    }

    public virtual void AI()
    {
    }

    public virtual void OnReceiveDamage()
    {
    }

    /// <summary>
    /// Ignored while invulnerable. Knockback only sets stuck time when it is non-zero.
    /// </summary>
    public void ReceiveDamage(int damage, float invulTimeInflicted = 1f, float stuckTime = 0f, float knockback = 0f, Vector2? direction = null)
    {
        if (direction == null)
        {
            direction = Vector2.zero;
        }

        if (invulTime <= 0)
        {
            stats.hp -= damage;
            invulTime = invulTimeInflicted * stats.invulReceivedMultiplier;
            if (knockback != 0)
            {
                this.stuckTime = stuckTime;
                rb.velocity = direction.Value * knockback;
            }
            OnReceiveDamage();

            // Leaves the room's Enemies, so the room clears once the last one is gone.
            if (stats.hp <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Maps the facing blend to a Z angle as the player does: up 0, left 90, down 180, right 270.
    /// </summary>
    public float AnimRotationIntoFloat()
    {
        Animator anim = GetComponent<Animator>();
        float x = anim.GetFloat("BlendX");
        float y = anim.GetFloat("BlendY");
        if (y == 1) {return 0;}
        else if (x == 1) {return 270;}
        else if (y == -1) {return 180;}
        else if (x == -1) {return 90;}
        return 0;
    }
}
