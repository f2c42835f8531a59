/*
 * Data asset for one selectable character: prefab, portrait, display name and weapon options.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterInfo", menuName = "Scriptables/CharacterInfo", order = 1)]
public class CharacterInfo : ScriptableObject
{
    public GameObject prefab;
    public Sprite sprite;
    public string characterName;
    public List<WeaponSpellList> equipment;
}
