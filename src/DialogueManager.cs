using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows dialogue lines one at a time in its box, with the speaker's portrait. Interact moves to the
/// next line; the line on screen stays in the queue until it is dismissed.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    public NPCData npcData;
    public GameObject dialogueBox;
    public Text dialogueText;
    public Image portrait;

    public Queue<string> dialogue = new Queue<string>();

    private GameObject currentNPC;
    private int beganOnFrame = -1;

    public void BeginDialogue(List<string> lines, GameObject npc)
    {
        dialogue = new Queue<string>(lines);
        currentNPC = npc;
        // The press that began the dialogue must not also advance it.
        beganOnFrame = Time.frameCount;
        HoldPlayer();
        ShowLine();
    }

    void Update()
    {
        if (dialogue.Count == 0)
        {
            return;
        }

        HoldPlayer();
        if (Input.GetButtonDown("Interact") && Time.frameCount != beganOnFrame)
        {
            dialogue.Dequeue();
            ShowLine();
        }
    }

    /// <summary>
    /// Keeps the player stuck while lines remain, so Interact advances the dialogue instead of
    /// beginning it again. The hold runs out shortly after the last line.
    /// </summary>
    void HoldPlayer()
    {
        player playerScript = GameObject.FindWithTag("Player").GetComponent<player>();
        playerScript.stuckTime = Mathf.Max(playerScript.stuckTime, 0.1f);
    }

    void ShowLine()
    {
        dialogueBox.SetActive(dialogue.Count > 0);
        if (dialogue.Count > 0)
        {
            string lineId = dialogue.Peek();
            dialogueText.text = npcData.lines[lineId];
            portrait.sprite = npcData.QuerySprite(lineId, currentNPC);
        }
    }
}
