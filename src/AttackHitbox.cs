/*
 * Applies damage, stun and knockback to objects entering this trigger, hitting the player only
 * when target is "Player" and monsters otherwise, and notifies the parent equipment when a monster
 * that was not invulnerable is hit.
 */
using UnityEngine;

public class AttackHitbox : MonoBehaviour
{
    public int damage;
    public float invulTimeInflicted = 0.5f;
    public Vector2 knockbackDirection;
    public float knockback;
    public float stuckTime;
    public string target;

    private EquipmentProperties parentEquip;

    // Start is called before the first frame update
    void Start()
    {
        // Stays null when no ancestor has EquipmentProperties; the monster branch checks for that.
        parentEquip = GetComponentInParent<EquipmentProperties>();

        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject collider = collision.gameObject;
        if (collider.tag == "Player" && target == "Player")
        {

            collider.GetComponent<player>().ReceiveDamage(damage, invulTimeInflicted, stuckTime, knockback, knockbackDirection);
        }

        else if (collider.tag == "Monster" && target != "Player")
        {
            // Read before ReceiveDamage so the check below uses the monster's invulnerability from
            // before this hit.
            float invulTimeBeforeHit = collider.GetComponent<Enemy>().invulTime;
            collider.GetComponent<Enemy>().ReceiveDamage(damage, invulTimeInflicted, stuckTime, knockback, knockbackDirection);
            if(parentEquip != null && invulTimeBeforeHit <= 0)
            {
                parentEquip.OnDealtDamage();
            }
            
        }
    }
}
