using UnityEngine;

public class Teleporter : MonoBehaviour
{
    public string mode;
    public Vector2 destination;
    public bool requiresInteraction;
    public bool open;
    public bool alwaysActive;
    public bool requiresRope;
    public bool ropeAttached;

    public Sprite closedSprite;
    public Sprite openSprite;

    public Dialogue noRopeDialog;

    private SpriteRenderer sprite;
    private BoxCollider2D boxTrigger;
    // Start is called before the first frame update
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
        boxTrigger = GetComponent<BoxCollider2D>();

        // Locked exits show the closed sprite and keep the trigger off until the room is cleared.
        if (!open && !alwaysActive) {
            sprite.sprite = closedSprite;
            boxTrigger.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckRoomClearStatus();
    }

    /// <summary>
    /// Needs a parent with a Room component. Exits marked alwaysActive are never changed here.
    /// </summary>
    void CheckRoomClearStatus() {
        if (gameObject.transform.parent.GetComponent<Room>().cleared && !alwaysActive) {
            open = true;
            sprite.sprite = openSprite;
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        if (!requiresInteraction && open) {
            GameObject collidedObject = collision.gameObject;
        
            if (collidedObject.tag == "Player") {
                // "ToDestination" sets an absolute position; "AddPos" moves the player by
                // destination as an offset. Other modes do nothing.
                if (mode == "ToDestination") {
                    collidedObject.transform.position = destination;
                }
                else if (mode == "AddPos") {
                    collidedObject.transform.position += (Vector3)destination;
                }
    
            }
        }
    }

    public void Interact() {
        if (requiresInteraction && open) {
            GameObject collidedObject = GameObject.FindWithTag("Player");
            // Rope is spent once, then the teleporter stays usable without it. Without
            // requiresRope, any rope in stock lets the player pass without spending it; an
            // alwaysActive one lets a player with no rope pass and spends none.
            if (collidedObject.GetComponent<player>().rope > 0 || ropeAttached || alwaysActive) {
                if (!ropeAttached && requiresRope && collidedObject.GetComponent<player>().rope > 0) {
                    collidedObject.GetComponent<player>().rope -= 1;
                    ropeAttached = true;
                }
                if (mode == "ToDestination") {
                    collidedObject.transform.position = destination;
                }
                else if (mode == "AddPos") {
                    collidedObject.transform.position += (Vector3)destination;
                }
            }
            else {
                noRopeDialog.BeginDialogue();
            }
        }
    }
}
