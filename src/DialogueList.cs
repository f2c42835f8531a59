/*
 * Pairs friendly names with dialogue assets by array position and fills a lookup dictionary when
 * the asset is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Dialogues", menuName = "Scriptables/DialogueList", order = 1)]
public class DialogueList : ScriptableObject
{
    public string[] friendlyNames;
    public Dialogue[] dialogueOutputs;

    [HideInInspector]
    public Dictionary<string, Dialogue> dialogues = new Dictionary<string, Dialogue>();

    void OnEnable() {
        int i = 0;
        foreach (string friendlyValues in friendlyNames) {
            // Pairing is by index, and a repeated name makes Add throw.
            dialogues.Add(friendlyValues, dialogueOutputs[i]);
            i++;
        }
    }
}
