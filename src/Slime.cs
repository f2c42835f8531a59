/*
 * Wanders randomly: whenever newMoveCooldown has run out and it isn't stuck, it picks horizontal
 * or vertical and a sign of -1 or 1, sets velocity to that axis times stats.speed, and waits
 * stats.newMoveDelay before the next pick. Taking damage zeroes the cooldown so a new move comes
 * on the next unstuck AI call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Slime : Enemy
{
    private Animator anim;
    private GameObject player;
    List<string> directionList;
    List<int> modList;
    float newMoveCooldown = 0;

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
        newMoveCooldown -= 1 * Time.deltaTime;
        if (newMoveCooldown <= 0 && stuckTime <= 0)
        {
            string selectedDirection = directionList[UnityEngine.Random.Range(0, 2)];
            int selectedMod = modList[UnityEngine.Random.Range(0, 2)];

            if (selectedDirection == "vertical")
            {
                rb.velocity = new Vector2(0, selectedMod) * stats.speed;
                // Only the chosen axis's blend is updated; the other keeps its last value.
                anim.SetFloat("BlendY", selectedMod);
            }
            else if (selectedDirection == "horizontal")
            {
                rb.velocity = new Vector2(selectedMod, 0) * stats.speed;
                anim.SetFloat("BlendX", selectedMod);
            }

            newMoveCooldown = stats.newMoveDelay;
        }
    }

    public override void OnReceiveDamage()
    {
        newMoveCooldown = 0;
    }
}
