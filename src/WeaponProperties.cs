using UnityEngine;

/// <summary>
/// Plain data holder with no behaviour of its own.
/// </summary>
public class WeaponProperties : MonoBehaviour

{
    public float attackCooldownInflicted;

    public int damage;

    public string type; //shield, sword, bow, staff, musicstaff... 



    public float knockback;
}
