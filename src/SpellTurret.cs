/*
 * Shifts a turret one rotation vector forward, then on a fixed cycle fires the player's bow
 * projectile and turns 90 degrees, until duration passes.
 */
using UnityEngine;

public class SpellTurret : EquipmentProperties
{
    player player;
    public float turnDelay;
    float timePassed;
    public float duration;
    float timeAlive = 0;
    GameObject projectile;

    private bool canShoot = true;

    public override void OnUse()
    {
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        // The player's equipped weapon must carry a WeaponBow component; its projectile prefab is
        // what the turret fires.
        projectile = player.weapon.GetComponent<WeaponBow>().projectile;
        transform.position += (Vector3)GetRotationVector();
    }

    public override void WhileUsed()
    {
        timePassed += Time.deltaTime;
        timeAlive += Time.deltaTime;

        // With turnDelay 1 the turret fires once at 0.5 s, turns and re-arms at 1 s, and fires
        // again at 1.5 s; canShoot holds it to one shot per cycle.
        if (timePassed >= turnDelay)
        {
            TurnAround();
            timePassed = 0;
            canShoot = true;
        }
        else if (timePassed >= turnDelay / 2f && canShoot)
        {
            canShoot = false;
            //the turret's damage is added to the projectile's own damage
            GameObject proj = Instantiate(projectile, transform.position + (Vector3)GetRotationVector(), Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z));
            proj.GetComponent<EquipmentProperties>().stats.damage += stats.damage;
        }

        if (timeAlive > duration)
        {
            Destroy(gameObject);
        }
    }



    private void TurnAround()
    {
        transform.rotation *= Quaternion.Euler(0, 0, 90);
    }
}
