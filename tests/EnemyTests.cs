/*
 * xUnit facts that drive enemies through whole game frames and check their hurt, knockback,
 * wandering, chasing, shooting and boss volleys. Each test starts a game with Play.ToGame, places
 * enemy prefabs with Spawn and advances time with Game.Step, sometimes holding a named input for
 * those frames. Results are read from the enemy's stats, its timers and its Rigidbody2D velocity.
 * The step counts follow the assertions' timing of 0.02 s per step: for example, 26 steps outlast
 * a 0.5 s invulnerability, and 80 steps make 1.6 s.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void Job33_SwordHitHurtsAndKnocksTheEnemyBack()
    {
        // Placed 1.7 units right of the player, the slime is reached by the sword after one step
        // of walking right.
        Play.ToGame(1);
        Enemy slime = Spawn("Slime", 1.7f, 0);
        Game.Step(1, "Horizontal=1");
        Game.Step(1, "Attack");
        Game.Step(1);
        // The slime's 4 hp, the starting value that EquipmentTests assumes, minus the sword's 2
        // damage.
        Assert.Equal(2, slime.stats.hp);
        // Every spawned enemy must own a copy of the stats, so damage never reaches the prefab in
        // the asset table.
        Assert.NotSame(Play.Assets.enemies["Slime"].GetComponent<Enemy>().stats, slime.stats);
        Assert.InRange(slime.invulTime, 0.4f, 0.5f);
        Assert.InRange(slime.stuckTime, 0.1f, 0.2f);
        // The knockback replaces the velocity outright. Twelve steps later the slime is back at
        // its wander speed of 1.5.
        Assert.True(Velocity(slime) == new Vector2(6, 0));
        Game.Step(12);
        Assert.Equal(1.5f, Velocity(slime).magnitude, 3);
    }

    [Fact]
    public void Job33_InvulnerabilityIsScaledIgnoresHitsAndZeroHpDestroys()
    {
        Play.ToGame();
        Enemy e = Spawn("Skeleton", 4, 2);
        Game.Step(1);
        e.stats.invulReceivedMultiplier = 0.5f;
        // With the multiplier of 0.5, an inflicted invulnerability of 1 becomes 0.5 s. Hp drops
        // from 6 to 4.
        e.ReceiveDamage(2, 1);
        // This hit lands while the enemy is invulnerable, so its 9 damage, its knockback and its
        // stuck time of 5 are all ignored.
        e.ReceiveDamage(9, 1, 1, 5, Vector2.up);
        Assert.Equal((4, 0.5f, 0f), (e.stats.hp, e.invulTime, e.stuckTime));
        Game.Step(26);
        e.ReceiveDamage(4);
        // At 0 hp the object still exists until the next step runs.
        Assert.True(e);
        Game.Step(1);
        Assert.False(e);
    }

    [Fact]
    public void Job34_SlimeWandersOneCardinalDirectionPerDelay()
    {
        Play.ToGame(1);
        Enemy slime = Spawn("Slime", -4, 2);
        var v = new List<Vector2>();
        for (int i = 0; i < 250; i++) { Game.Step(1); v.Add(Velocity(slime)); }
        // Every recorded velocity lies on exactly one axis and has length 1.5: no diagonals and no
        // standing still.
        Assert.All(v, x => Assert.True((x.x == 0) != (x.y == 0) && x.magnitude == 1.5f, x.ToString()));
        // Index i holds the velocity after step i + 1. A turn is any step whose velocity differs
        // from the one before.
        int[] turns = Enumerable.Range(1, 249).Where(i => v[i] != v[i - 1]).ToArray();
        Assert.NotEmpty(turns);
        // Turns happen only every 51 steps, so the slime keeps one direction for the whole wander
        // delay.
        Assert.All(turns, t => Assert.Equal(0, t % 51));
    }

    [Fact]
    public void Job35_SkeletonChasesAlongTheLongerAxis()
    {
        Play.ToGame();
        Enemy[] s = { Spawn("Skeleton", -4, 1), Spawn("Skeleton", 1, -3), Spawn("Skeleton", -2, -2) };
        Game.Step(2);
        // Taking the player at the origin, (-4, 1) has |dx| 4 > |dy| 1 and moves along x, and (1,
        // -3) moves along y. The tie at (-2, -2) also moves along y.
        Assert.Equal(new[] { new Vector2(2, 0), new Vector2(0, 2), new Vector2(0, 2) }, s.Select(Velocity));
    }

    [Fact]
    public void Job35_SkeletonSidestepsARoomWallFor1_6Seconds()
    {
        Play.ToGame().transform.position = new Vector3(14, 0);
        // The player sits at x 14. Both skeletons are farther off in x than in y, yet a room wall
        // makes each one sidestep vertically first.
        Enemy up = Spawn("Skeleton", 7, -3), down = Spawn("Skeleton", 7, 4);
        Game.Step(2);
        Assert.Equal((new Vector2(0, 2), new Vector2(0, -2)), (Velocity(up), Velocity(down)));
        // After 78 steps (1.56 s) the skeleton is still sidestepping. By 84 steps (1.68 s) it has
        // turned to the x axis.
        Game.Step(76);
        Assert.Equal(new Vector2(0, 2), Velocity(up));
        Game.Step(6);
        Assert.Equal(new Vector2(2, 0), Velocity(up));
        // Moving up with a wall ahead and up-left, and none to the right: it steps right.
        Play.Player.transform.position = new Vector3(-6, 4);
        GameObject wall = new GameObject("Wall") { tag = "Room" };
        // The wall spans x -7.0 to -5.7 and y 1.4 to 1.8. It lies just above the skeleton at (-6,
        // 1) and reaches to its left.
        wall.transform.position = new Vector3(-6.35f, 1.6f);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(1.3f, 0.4f);
        Enemy side = Spawn("Skeleton", -6, 1);
        Game.Step(2);
        Assert.Equal(new Vector2(2, 0), Velocity(side));
    }

    [Fact]
    public void Job36_SkelearcherShootsTowardThePlayerAndShowsItsWeapon()
    {
        player p = Play.ToGame(1);
        Enemy archer = Spawn("Skelearcher", 5, 0);
        bool wandered = false;
        // Stops as soon as the first arrow exists, giving up after 300 steps. It also notes
        // whether the archer ever moved at its wander speed meanwhile.
        for (int i = 0; i < 300 && Play.Roots("EnemyArrow(Clone)").Count == 0; i++) { Game.Step(1); wandered |= Velocity(archer).magnitude == 1.5f; }
        GameObject arrow = Play.Roots("EnemyArrow(Clone)").Single(), shown = Play.Roots("WeaponGraphic(Clone)").Single();
        // The arrow starts one unit from the archer toward the player, who is on the left. A z
        // rotation of 90 points left.
        Assert.True(arrow.transform.position == archer.transform.position + Vector3.left);
        Assert.True(shown.transform.position == arrow.transform.position);
        Assert.Equal((90f, 90f), (arrow.transform.rotation.eulerAngles.z, shown.transform.rotation.eulerAngles.z));
        Game.Step(10);
        Assert.True(arrow.transform.position.x < archer.transform.position.x - 1.5f);
        for (int i = 0; i < 80; i++) { Game.Step(1); wandered |= Velocity(archer).magnitude == 1.5f; }
        // The archer must also have wandered at some point, and the arrow must have left the
        // player with 11 hp.
        Assert.True(wandered && p.hp == 11);
    }

    [Fact]
    public void Job37_SlimeBossFiresFourWaysEveryTwoSeconds()
    {
        Play.ToGame(1);
        Enemy boss = Spawn("SlimeBoss", 4, 0);
        for (int volley = 1; volley <= 2; volley++)
        {
            // 98 steps fall short of the 2 s interval. The next few steps must produce the volley.
            Game.Step(98);
            Assert.Empty(Volley(boss));
            for (int i = 0; i < 4 && Volley(boss).Length == 0; i++) Game.Step(1);
            // The four arrows still sit on the boss point up, left, down and right.
            Assert.Equal(new[] { 0f, 90, 180, 270 }, Volley(boss).Select(a => System.MathF.Round(a.transform.rotation.eulerAngles.z)).OrderBy(z => z));
            Assert.Equal(1, Velocity(boss).magnitude, 3);
        }
    }

    static Enemy Spawn(string name, float x, float y) => Play.Spawn(Play.Assets.enemies[name], x, y).GetComponent<Enemy>();
    static Vector2 Velocity(Enemy e) => e.GetComponent<Rigidbody2D>().velocity;
    /// <summary>
    /// Only arrows at the boss's exact position count, which picks out the volley just fired and
    /// skips older, moving arrows.
    /// </summary>
    static GameObject[] Volley(Enemy boss) => Play.Roots("EnemyArrow(Clone)").Where(a => a.transform.position == boss.transform.position).ToArray();
}
