/*
 * Ending trigger. The first time the Player enters, it freezes the player with a very large
 * stuckTime and fades in the WinBg panel over two seconds. After those two seconds it starts the
 * "Victory" dialogue. Once the dialogue queue is empty, Update removes the carried-over
 * CharacterInfoHolder and loads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VictoryTransition : MonoBehaviour
{
    private player player;
    private GameObject purpleBg;
    private GameObject[] objectsToDisable;
    /// <summary>
    /// triggered makes the entry run once. dialogTriggered keeps Update from checking the queue
    /// before the dialogue has begun.
    /// </summary>
    private bool triggered, dialogTriggered;
    // Start is called before the first frame update
    void Start()
    {
        this.player = GameObject.FindWithTag("Player").GetComponent<player>();

        purpleBg = GameObject.Find("Canvas").transform.Find("WinBg").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (dialogTriggered)
        {
            DialogueManager dm = GameObject.Find("DialogueManager").GetComponent<DialogueManager>();
            if (dm.dialogue.Count == 0)
            {
                // The holder survives scene loads, so it is removed here before returning to the
                // menu.
                Destroy(GameObject.Find("CharacterInfoHolder"));
                SceneManager.LoadScene(1); // Back to main menu
            }
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && !triggered) // Triggered from bottom
        {
            player.stuckTime = 9999f; // Death by a Million Cuts
            triggered = true;
            purpleBg.SetActive(true);
            purpleBg.GetComponent<CanvasRenderer>().SetAlpha(0.0f); // Fade
            purpleBg.GetComponent<Image>().CrossFadeAlpha(1, 2, false);
            // The two-second delay matches the fade duration, so the dialogue begins once the
            // panel is fully shown.
            Invoke("StartDialogue", 2);
        }
    }

    private void StartDialogue()
    {
        player.dialogues.dialogues["Victory"].BeginDialogue(null);
        dialogTriggered = true;
    }
}
