/*
 * Keeps a dialogue's lines as an asset and hands them, with an optional NPC, to the scene's
 * DialogueManager.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogue", menuName = "Scriptables/Dialogue", order = 1)]
public class Dialogue : ScriptableObject
{
    public List<string> lines;
    
    public void BeginDialogue(GameObject npc = null) {
        //start the dialog in the dialog manager...
        GameObject.Find("DialogueManager").GetComponent<DialogueManager>().BeginDialogue(lines, npc);
    }
}
