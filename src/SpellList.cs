/*
 * Data asset holding the spell prefabs that one weapon can start with.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SpellList", menuName = "Scriptables/SpellList", order = 1)]
public class SpellList : ScriptableObject
{
    public List<GameObject> spells;
}
