/*
 * Data asset listing the selectable characters, in the order the select screen scrolls.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CharacterList", menuName = "Scriptables/CharacterList", order = 1)]
public class TitleScreenCharacters : ScriptableObject
{
    public List<CharacterInfo> characterInfos;
}
