/*
 * Chases the player one axis at a time, along whichever axis has the larger gap, and re-plans only
 * when delay runs out. Each plan casts a ray ahead. A collider tagged Room makes it sidestep
 * perpendicular for 1.6 s, with three side rays choosing which way, while a clear ray holds the
 * heading for stats.newMoveDelay. Being stuck or taking damage clears delay so it re-plans as soon
 * as it can move.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Skeleton : Enemy
{
    private Animator anim;
    private GameObject player;
    public float xDetection;
    public float yDetection;
    private CapsuleCollider2D box;
    private BoxCollider2D hitbox;
    Vector2 direction = Vector2.zero;
    private float delay = 0;
    private bool invertMovePriority;
    public float AIRaycastDistance;

    void Start()
    {
        anim = GetComponent<Animator>();
        player = GameObject.Find("Player");
        box = GetComponent<CapsuleCollider2D>();
        // The first child's box collider is taken as the hitbox and is hidden along with the
        // capsule in CastRay.
        hitbox = transform.GetChild(0).GetComponent<BoxCollider2D>();
    }

    public override void AI()
    {
        AIV4();
    }

    void AIV4()
    {
        string movementAxis = "";
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }

        if (stuckTime > 0)
        {
            delay = 0;
        }

        if (stuckTime <= 0 && delay <= 0)
        {
            // Example: a player offset of (3, -5) from the skeleton gives 3 < 5, so Vertical, and
            // the player is below, so direction becomes (0, -speed). Equal gaps choose Vertical.
            if (Math.Abs(player.transform.position.x - transform.position.x) > Math.Abs(player.transform.position.y - transform.position.y))
            {
                movementAxis = "Horizontal";
            }
            else
            {
                movementAxis = "Vertical";
            }

            if (movementAxis == "Horizontal")
            {
                if (player.transform.position.x > transform.position.x)
                {
                    direction = new Vector2(stats.speed, 0);
                }
                else
                {
                    direction = new Vector2(-stats.speed, 0);
                }
            }
            else if (movementAxis == "Vertical")
            {
                if (player.transform.position.y > transform.position.y)
                {
                    direction = new Vector2(0, stats.speed);
                }
                else
                {
                    direction = new Vector2(0, -stats.speed);
                }
            }

            RaycastHit2D hit = CastRay(direction);
            // Only colliders tagged Room trigger a detour; a hit on anything else leaves both
            // direction and delay unchanged, so it re-plans on the next frame.
            if (hit.collider != null && delay <= 0)
            {
                if (hit.collider.gameObject.tag == "Room")
                {
                    delay = 1.6f;

                    // Blocked horizontally: probe straight up and along two up-diagonals. A Room
                    // among them sends it down; no hit at all sends it up; hits only on other
                    // colliders keep the blocked horizontal direction.
                    if (direction.x != 0)
                    {
                        RaycastHit2D upDir = CastRay(new Vector2(0, 1));
                        RaycastHit2D upRightDir = CastRay(new Vector2(0.3f, 0.6f));
                        RaycastHit2D upLeftDir = CastRay(new Vector2(-0.3f, 0.6f));
                        if (upDir.collider != null || upRightDir.collider != null || upLeftDir.collider != null)
                        {
                            List<Collider2D> checks = new List<Collider2D>();
                            checks.Add(upDir.collider);
                            checks.Add(upRightDir.collider);
                            checks.Add(upLeftDir.collider);
                            foreach (Collider2D c in checks)
                            {
                                if (c != null)
                                {
                                    if (c.gameObject.tag == "Room")
                                    {
                                        direction = new Vector2(0, -stats.speed);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            direction = new Vector2(0, stats.speed);
                        }
                    }
                    else if (direction.y != 0)
                    {
                        // Blocked vertically: the same test toward the right, turning left if a
                        // Room is there and right if all three rays are clear.
                        RaycastHit2D rightDir = CastRay(new Vector2(1, 0));
                        RaycastHit2D rightUpDir = CastRay(new Vector2(0.6f, 0.3f));
                        RaycastHit2D rightDownDir = CastRay(new Vector2(0.6f, -0.3f));
                        if (rightDir.collider != null || rightUpDir.collider != null || rightDownDir.collider != null)
                        {
                            List<Collider2D> checks = new List<Collider2D>();
                            checks.Add(rightDir.collider);
                            checks.Add(rightUpDir.collider);
                            checks.Add(rightDownDir.collider);
                            foreach (Collider2D c in checks)
                            {
                                if (c != null)
                                {
                                    if (c.gameObject.tag == "Room")
                                    {
                                        direction = new Vector2(-stats.speed, 0);
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            direction = new Vector2(stats.speed, 0);
                        }
                    }
                }
            }
            else if (hit.collider == null)
            {
                delay = stats.newMoveDelay;
            }

            // Velocity is written only on frames that re-plan; other frames leave rb untouched
            // here.
            rb.velocity = direction;
        }

        // The blend values are the unit direction, so for these axis-aligned headings each is -1,
        // 0 or 1; before any plan the direction is zero and both are 0.
        anim.SetFloat("BlendX", direction.normalized.x);
        anim.SetFloat("BlendY", direction.normalized.y);
    }

    RaycastHit2D CastRay(Vector2 direction)
    {
        // Both own colliders are switched off for the cast so the ray, which starts at the
        // skeleton's centre, does not report the skeleton itself.
        box.enabled = false;
        hitbox.enabled = false;
        RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, AIRaycastDistance);
        box.enabled = true;
        hitbox.enabled = true;
        return hit;
    }

    public override void OnReceiveDamage()
    {
        delay = 0;
    }
}
