/*
 * Fans out a burst of pulse projectiles from the player's position, one per look point, aims each
 * at its point through MoveArrowTo, and then removes itself in the same call.
 */
using UnityEngine;

public class SpellChaosPulseSpawner : EquipmentProperties
{
    player player;
    public GameObject projectile;
    public GameObject[] lookPoints;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        transform.position = player.transform.position;
        transform.Rotate(new Vector3(0, 0, 45));
        // Counts i from Length down to 1 and reads index i-1; an empty array spawns nothing.
        for (int i = lookPoints.Length; i > 0; i--)
        {
            //I went backwards to level out directions, eg, spell goes from left to right.
            GameObject obj = Instantiate(projectile, transform.position, Quaternion.identity);
            SpellChaosPulse objProperties = obj.GetComponent<SpellChaosPulse>();
            objProperties.MoveArrowTo(lookPoints[i-1].transform.position);
        }
        DestroySelf();
    }

    public override void WhileUsed()
    {

    }
}
