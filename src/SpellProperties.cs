using UnityEngine;

/// <summary>
/// Plain data fields for a spell's cooldown, damage, mana cost and required weapon.
/// </summary>
public class SpellProperties : MonoBehaviour
{
    public float attackCooldownInflicted;
    public int damage;
    public int manaCost;
    public string weaponRequired;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
