/*
 * Data asset pairing a weapon prefab with the spell list offered for it.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "WeaponSpellList", menuName = "Scriptables/WeaponSpellList", order = 1)]
public class WeaponSpellList : ScriptableObject
{
    public GameObject weapon;
    public SpellList spells;
}
