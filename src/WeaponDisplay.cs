/*
 * Shows the player's current weapon sprite briefly and removes itself after despawnTime seconds.
 */
using UnityEngine;

public class WeaponDisplay : MonoBehaviour
{
    //just to show weapons in the weapon display

    GameObject player;
    SpriteRenderer sprite;
    float timeAlive;
    public float despawnTime;

    private void Start()
    {
        // Looks the player up by object name, not tag, and copies the sprite once at start, so a
        // later weapon change is not shown.
        player = GameObject.Find("Player");
        sprite = GetComponent<SpriteRenderer>();
        sprite.sprite = player.GetComponent<player>().weapon.GetComponent<SpriteRenderer>().sprite;
    }

    private void Update()
    {
        timeAlive += Time.deltaTime;
        if (timeAlive > despawnTime)
        {
            Destroy(gameObject);
        }
    }
}
