/*
 * Drives a wandering enemy that shoots at the player along whichever axis is closer to the
 * player's direction. Each AI tick advances two timers. When the move timer expires it walks one
 * way on a random axis; otherwise, once the attack timer expires, it fires a projectile and shows
 * a weapon sprite. Attack sets the animator's blend values before ShowWeaponGraphic reads them
 * back, so that order must hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Skelearcher : Enemy
{
    public float attackCooldown;
    public float moveCooldown;
    float timeElapsedSinceAttack;
    float timeElapsedSinceMove;

    public GameObject projectile;
    public GameObject weapon;
    Animator anim;

    List<string> directionList;
    List<int> modList;

    player player;

    private void Start()
    {
        anim = GetComponent<Animator>();
        directionList = new List<string>()
        { "horizontal", "vertical" };
        modList = new List<int>() { -1, 1 };
        player = GameObject.FindWithTag("Player").GetComponent<player>();
        // Starts the attack timer at a random point in the cooldown. With a cooldown of 3 and a
        // roll of 1.2, the first shot comes about 1.8 seconds in, unless a move takes that frame.
        timeElapsedSinceAttack = UnityEngine.Random.Range(0, attackCooldown);
    }
    public override void AI()
    {
        timeElapsedSinceAttack += Time.deltaTime;
        timeElapsedSinceMove += Time.deltaTime;
        // Moving takes priority. If both timers expire in the same frame, the attack waits at
        // least one more frame.
        if (timeElapsedSinceMove > moveCooldown)
        {
            string moveChoice = directionList[UnityEngine.Random.Range(0, 2)];
            int mod = modList[UnityEngine.Random.Range(0, 2)];
            if (moveChoice == "vertical")
            {
                rb.velocity = new Vector2(0, mod) * stats.speed;
                // Only the blend axis being moved along is updated. The other one keeps its last
                // value.
                anim.SetFloat("BlendY", mod);
            }
            else if (moveChoice == "horizontal")
            {
                rb.velocity = new Vector2(mod, 0) * stats.speed;
                anim.SetFloat("BlendX", mod);
            }
            anim.Play("Moving");
            timeElapsedSinceMove = 0;
        }
        else if (timeElapsedSinceAttack > attackCooldown)
        {
            Attack();
            anim.Play("Idle");
            stuckTime = .2f;
            rb.velocity = Vector2.zero;
            timeElapsedSinceAttack = 0;
        }
    }

    void Attack()
    {
        Vector2 direction;
        // Picks the dominant axis, and ties go vertical. An offset of (3, -1) gives right, while
        // (2, 2) gives up.
        if (Mathf.Abs(player.transform.position.x - transform.position.x) > Mathf.Abs(player.transform.position.y - transform.position.y))
        {
            if (player.transform.position.x - transform.position.x > 0)
                direction = Vector2.right;
            else
                direction = Vector2.left;
        }
        else
        {
            if (player.transform.position.y - transform.position.y > 0)
                direction = Vector2.up;
            else
                direction = Vector2.down;
        }
        float rotation;
        // Up is 0 degrees, and each step clockwise adds 90 degrees going the other way round: left
        // 90, down 180, right 270.
        if (direction == Vector2.right)
            rotation = 270;
        else if (direction == Vector2.down)
            rotation = 180;
        else if (direction == Vector2.left)
            rotation = 90;
        else
            rotation = 0;
        GameObject newProjectile = Instantiate(projectile, transform.position, Quaternion.identity);
        // Spawns the projectile one unit from the archer's centre, in the firing direction.
        newProjectile.transform.position += (Vector3)direction;
        newProjectile.transform.rotation = Quaternion.Euler(0, 0, rotation);
        // These blend values are what ShowWeaponGraphic reads, so they must be set before it is
        // called.
        anim.SetFloat("BlendX", direction.x);
        anim.SetFloat("BlendY", direction.y);
        ShowWeaponGraphic();
    }

    public override void OnReceiveDamage()
    {
        // Adds a full second to the move timer, which brings the next move sooner after taking
        // damage.
        timeElapsedSinceMove++;
    }

    void ShowWeaponGraphic()
    {
        float x = GetComponent<Animator>().GetFloat("BlendX");
        float y = GetComponent<Animator>().GetFloat("BlendY");
        // The blend values give a unit offset, so the weapon appears one unit out on the facing
        // side.
        Vector3 position = new Vector3(x, y);
        GameObject newWeapon = Instantiate(weapon, transform.position + position, Quaternion.identity);
        newWeapon.transform.rotation = Quaternion.Euler(0, 0, AnimRotationIntoFloat());
    }
}
