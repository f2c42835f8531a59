using UnityEngine;

/// <summary>
/// Base for usable weapons and spells. Each instance spends mana when it spawns, or destroys itself
/// if the player cannot pay.
/// </summary>
public abstract class EquipmentProperties : MonoBehaviour
{
    public EquipmentStats stats;
    public GameObject particle;
    [HideInInspector] public player player;

    public abstract void OnUse();

    public abstract void WhileUsed();

    private void Awake()
    {
        this.player = GameObject.FindWithTag("Player").GetComponent<player>();
        // Works on a copy, so changes to phase or other stats do not alter the shared asset.
        this.stats = Instantiate(stats); // Creates NEW EquipmentStats, so we don't change the old values.
        // Called in Awake, so spawning is the same as using. A failed mana check destroys the
        // object before Update runs.
        AttemptToUse();
    }

    // Update is called once per frame
    private void Update()
    {
        if (stats.usePhaseSystem)
        {
            if (stats.phase == 0)
            {
                WhileStartup();
            }
            else if (stats.phase == 1) // Phase 2
            {
                WhileUsed();
            }
            else if (stats.phase == 2)
            {
                WhileEnding();
            }
        }
        else
        {
            WhileUsed();
        }
    }

    public virtual void WhileStartup()
    {
    }

    public virtual void WhileEnding()
    {
    }

    // This handles item and spell priority... so shouldn't be added to other classes.
    public virtual void AttemptToUse()
    {
        // Use the item, if the mana is enough
        if (player.mana >= stats.manaCost)
        {
            player.mana -= stats.manaCost; // Remove the mana
            OnUse(); // Use the item.
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public virtual void DestroySelf() // Destroys the weapon
    {
        if (particle != null)
        {
            ParticleSystem ps = particle.GetComponent<ParticleSystem>();
            // The particle is detached and stopped rather than destroyed, so its particles already
            // emitted can finish after the item is gone.
            particle.transform.parent = null;
            ps.Stop(true);
        }
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Maps the z rotation to a unit direction: 0 is up, 90 is left, 180 is down, 270 is right. The
    /// 1 degree margin absorbs float drift.
    /// </summary>
    public Vector2 GetRotationVector()
    {
        float rotation = transform.rotation.eulerAngles.z;
        Vector2 finalVector;
        // Rotation functions
        if (rotation < 1 || rotation > 359)
        {
            finalVector = new Vector2(0, 1); // 0@
        }
        else if (rotation <= 91) // 90@
        {
            finalVector = new Vector2(-1, 0);
        }
        else if (rotation <= 181) // 180@
        {
            finalVector = new Vector2(0, -1);
        }
        else if (rotation <= 271) // 270@
        {
            finalVector = new Vector2(1, 0);
        }
        else
        {
            finalVector = Vector2.zero;
            Debug.Log("EquipmentProperties.cs -> unsupported rotation:" + rotation);
        }

        return finalVector;
    }

    /// <summary> When a bullet or weapon hits the target, say with twin blade</summary>
    public virtual void OnDealtDamage() // Executed from AttackHitbox.cs
    {

    }
}
