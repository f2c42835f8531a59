using UnityEngine;

/// <summary>
/// The loadout chosen on the character select, carried into the game on an object that survives
/// scene loads.
/// </summary>
public class CharacterInfoHolder : MonoBehaviour
{
    public GameObject[] weaponList = new GameObject[2];
    public GameObject[] spellList = new GameObject[2];
}
