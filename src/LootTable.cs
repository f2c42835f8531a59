/*
 * Data asset holding an array of item prefabs, with no behavior of its own.
 */
using UnityEngine;

public class LootTable : ScriptableObject
{
    public GameObject[] items;
}
