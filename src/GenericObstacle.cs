/*
 * Damages the player on every physics step the player's collider stays in this trigger and, when
 * despawnTime is non-zero, destroys itself that many seconds after Start.
 */
using UnityEngine;

public class GenericObstacle : MonoBehaviour
{
    public int dmg;
    public float despawnTime;
    float despawnTimer;

    void Start()
    {
        despawnTimer = despawnTime;
    }

    // Update is called once per frame
    void Update()
    {
        // A despawnTime of zero keeps the obstacle forever.
        if (despawnTime != 0)
        {
            despawnTimer -= Time.deltaTime;
        
            if (despawnTimer <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        GameObject other = collision.gameObject;

        if (other.tag == "Player")
        {
            other.GetComponent<player>().ReceiveDamage(dmg);
        }
    }
}
