/*
 * Per-NPC data: the head sprite NPCData.QuerySprite returns, and a dialogue.
 */
using UnityEngine;

public class NPCProperties : MonoBehaviour
{
    public Sprite headSprite;
    public Dialogue dialogue;
}
