/*
 * Wanders like the slime but also fires a ring of shots: every durationBetweenMoves seconds it
 * spawns four copies of projectile rotated 0, 90, 180 and 270 degrees about z and holds off new
 * moves for a second. A move is picked only when the cooldown, stuck time and that hold have all
 * run out. Being stuck or damaged zeroes the cooldown so a move follows as soon as it is free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlimeBoss : Enemy
{
    private Animator anim;
    private GameObject player;
    List<string> directionList;
    List<int> modList;
    float newMoveCooldown = 0;
    float moveDuration = 0;
    public float durationBetweenMoves;
    float timePassed = 0;
    public GameObject projectile;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        player = GameObject.Find("Player");

        directionList = new List<string>();
        directionList.Add("horizontal");
        directionList.Add("vertical");

        modList = new List<int>();
        modList.Add(-1);
        modList.Add(1);
    }

    public override void AI()
    {
        // The shot timer runs even while stuck, so attacks continue.
        timePassed += Time.deltaTime;

        if (stuckTime > 0)
        {
            newMoveCooldown = 0;
        }
        else
        {
            newMoveCooldown -= 1 * Time.deltaTime;
        }

        if (timePassed >= durationBetweenMoves)
        {
            timePassed = 0;
            ShootProjectiles();
        }

        if (newMoveCooldown <= 0 && stuckTime <= 0 && moveDuration <= 0)
        {
            NormalMovement();
        }
        else
        {
            // moveDuration drops on every frame without a new move, not only after a shot, so it
            // can go below zero; only <= 0 is tested.
            moveDuration -= Time.deltaTime;
        }
    }

    void NormalMovement()
    {
        string selectedDirection = directionList[UnityEngine.Random.Range(0, 2)];
        int selectedMod = modList[UnityEngine.Random.Range(0, 2)];

        if (selectedDirection == "vertical")
        {
            rb.velocity = new Vector2(0, selectedMod) * stats.speed;
            anim.SetFloat("BlendY", selectedMod);
        }
        else if (selectedDirection == "horizontal")
        {
            rb.velocity = new Vector2(selectedMod, 0) * stats.speed;
            anim.SetFloat("BlendX", selectedMod);
        }

        newMoveCooldown = stats.newMoveDelay;
    }

    void ShootProjectiles()
    {
        // This sets no velocity; the one from the last move stays in place for the hold.
        moveDuration = 1;
        List<float> directions = new List<float>();
        directions.Add(0);
        directions.Add(90);
        directions.Add(180);
        directions.Add(270);
        foreach (float dir in directions)
        {
            Instantiate(projectile, transform.position, Quaternion.Euler(0, 0, dir));
        }
    }

    public override void OnReceiveDamage()
    {
        newMoveCooldown = 0;
    }
}
