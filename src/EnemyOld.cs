/*
 * Keeps an enemy's hit points behind an immunity timer: ReceiveDamage lands only once Update has
 * counted the timer down, then restarts it.
 */
using UnityEngine;

public class EnemyOld : MonoBehaviour
{
    public EnemyStats stats;
    float invulTime = 0f;

    float hp;

    private void Awake()
    {
        // Each enemy works on its own copy of the stats asset, so the shared asset stays
        // unchanged.
        stats = Instantiate(stats);
        hp = stats.maxHp;
    }

    private void Update()
    {
        if (invulTime > 0)
        {
            invulTime -= Time.deltaTime;
        }
    }

    public virtual void ReceiveDamage(int damage, float invulTimeInflicted = 1f, float stuckTime = 0f, float knockback = 0f, Vector2? direction = null)
    {
        if (direction == null)
        {
            direction = Vector2.zero;
        }

        if (invulTime <= 0)
        {
            hp -= damage;
            invulTime = invulTimeInflicted * stats.invulReceivedMultiplier;
        }
    }
}
