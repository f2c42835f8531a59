/*
 * xUnit facts for the player's weapons and spells, each run through real game steps. Arm starts a
 * game and fills slot 0 with a weapon and optionally a spell. Use waits out the attack cooldown,
 * turns the player, places them and presses Attack or Cast Spell, then returns the newest spawned
 * clone. Shot, Bounced and Swing follow a spawned object frame by frame. Target places a slime
 * with speed 0 so that any velocity it shows comes from knockback. Angles read as z rotation: 0 is
 * up, 90 left, 180 down and 270 right.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EquipmentTests
{
    const string Up = "Vertical=1", Down = "Vertical=-1", Left = "Horizontal=-1", Right = "Horizontal=1";

    [Fact]
    public void Job17_SwordLivesWhileTheCooldownRunsAndKnocksAlongItsRotation()
    {
        player p = Arm("Sword");
        Enemy slime = Target(0, -1.8f);
        // The sword appears one unit ahead of the player in the facing direction.
        GameObject sword = Use(p, "Attack", Down);
        Assert.Equal("(0.0, -1.0, 0.0)", sword.transform.position.ToString());
        Game.Step(1);
        // Facing down, the sword knocks the slime straight down at 6, and its hp drops from 4 to
        // 2.
        Assert.Equal((2, "(0.0, -6.0)"), (slime.stats.hp, V(slime)));
        // The sword must stay alive for every frame of the cooldown and vanish once it ends.
        for (; p.attackCooldown > 0; Game.Step(1)) Assert.True(sword);
        Assert.False(sword);
    }

    [Fact]
    public void Job18_BroadswordSwingsInEqualStancesAlternatingSidesKnockingAlongTheFacing()
    {
        player p = Arm("Broadsword");
        Enemy slime = Target(0.8f, 1.1f);
        List<float> first = Swing(Use(p, "Attack", Right), () => Assert.Equal("(8.0, 0.0)", V(slime)));
        // Facing right, centred on 270, the swing runs through five 30-degree stances from 330
        // down to 210.
        Assert.Equal(new[] { 330f, 300, 270, 240, 210 }, first);
        GameObject second = Use(p, "Attack", Right);
        // The next swing is mirrored and runs through the same stances in reverse.
        Assert.True(second.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(new[] { 210f, 240, 270, 300, 330 }, Swing(second, () => { }));
    }

    [Fact]
    public void Job19_ArchingWeaponRunsStartupSwingAndEndPhases()
    {
        player p = Arm("Arching");
        WeaponArching arch = Use(p, "Attack", Up).GetComponent<WeaponArching>();
        // The step that spawned the weapon has already taken 0.02 s off the 0.5 s cooldown.
        Assert.Equal(0.5f - 0.02f, p.attackCooldown, 4);
        var seen = new List<(int, float)>();
        int frames = 0;
        for (; arch && frames < 60; frames++, Game.Step(1)) seen.Add((arch.stats.phase, arch.transform.rotation.eulerAngles.z));
        // Groups the samples by phase in order: 6 frames of startup, 17 of swing and 6 of end.
        Assert.Equal(new[] { (0, 6), (1, 17), (2, 6) }, seen.GroupBy(s => s.Item1).Select(g => (g.Key, g.Count())));
        // Facing up, centred on 0, the weapon passes 45 and 15 and wraps through 345 to 315.
        Assert.Equal(new[] { 45f, 15, 345, 315 }, seen.Select(s => s.Item2).Distinct());
    }

    [Fact]
    public void Job20_ArrowFliesToTheFirstMonsterAndGivesMana()
    {
        player p = Arm("Bow");
        Enemy slime = Target(4, 0);
        Use(p, "Attack", Right);
        GameObject arrow = Last("Arrow(Clone)");
        Game.Step(1);
        // The arrow flies at 12 along the facing.
        Assert.Equal("(12.0, 0.0)", V(arrow));
        Game.Step(15);
        Assert.False(arrow);
        Assert.Equal(2, slime.stats.hp);
        // Mana goes from its starting 20 to 25 for the hit.
        Assert.Equal(25, p.mana);
    }

    [Fact]
    public void Job20_ArrowEndsOnRangeLifetimeAndRoomExitButNoManaFromAnInvulnerableMonster()
    {
        player p = Arm("Bow");
        // Shot from x -6 with nothing in the way, the arrow stops near the end of its 10-unit
        // range.
        Assert.InRange(Shot(p, Right, -6, 1).x, 4.5f, 5.8f);     // range 10
        // Stopped by the NPC and by the wall, each ends 0.4 s after touching it.
        Assert.Equal((-1.96f, 25), Shot(p, Left, 0, 0));
        Assert.Equal((6.96f, 25), Shot(p, Right, 5, 3));
        Assert.InRange(Shot(p, Right, 7.3f, 3).x, 8.2f, 8.7f);      // shot from the wall, leaves the room
        Enemy slime = Target(4, 0);
        // While invulnerable, the slime neither loses hp nor yields mana, and the arrow flies past
        // it.
        slime.invulTime = 1;
        Assert.InRange(Shot(p, Right, 0, 0).x, 3f, 3.6f);
        Assert.Equal((4, 20), (slime.stats.hp, p.mana));
    }

    [Fact]
    public void Job21_BoomerangFliesOutComesBackAndLocksItsSlotUntilCaught()
    {
        player p = Arm("Boomerang");
        Transform boom = Use(p, "Attack", Right).transform;
        float far = 0;
        int frames = 0;
        // The first step has no Attack held. Afterwards Attack is held on every step to prove no
        // second boomerang is thrown.
        for (Game.Step(1); boom && frames < 200; frames++, Game.Step(1, "Attack"))
        {
            far = Mathf.Max(far, boom.position.x);
            // While the boomerang is out, its slot's cooldown is parked at 999.
            Assert.Equal(999, p.weaponCooldowns[0]);
            Assert.Single(Play.Roots("Boomerang(Clone)"));
        }
        Assert.False(boom);
        // The boomerang turns around a little over 6 units out.
        Assert.InRange(far, 6f, 6.3f);
        Assert.Equal(0, p.weaponCooldowns[0]);
        // One fast enough to step past the player in a frame is caught all the same.
        boom = Use(p, "Attack", Right).transform;
        // At speed 20 it can jump past the player within a single step; it must still be caught.
        boom.GetComponent<WeaponBoomerang>().projectileSpeed = 20;
        for (frames = 0; boom && frames < 100; frames++) Game.Step(1);
        Assert.False(boom);
        Assert.Equal(0, p.weaponCooldowns[0]);
    }

    [Fact]
    public void Job21_BoomerangBeyond22UnitsFreesTheSlot()
    {
        player p = Arm("Boomerang");
        GameObject boom = Use(p, "Attack", Right);
        Game.Step(2);
        Assert.Equal(999, p.weaponCooldowns[0]);
        // Moving the player 30 units away puts the boomerang more than 22 units off.
        p.transform.position = new Vector3(-30, 0);
        Game.Step(1);
        Assert.False(boom);
        Assert.Equal(0, p.weaponCooldowns[0]);
    }

    [Fact]
    public void Job22_BluntArrowArmsItsHitboxOnAnNpcOrAWallStopsAndEnds04sLater()
    {
        player p = Arm("Bow", "BluntArrow");
        // Two casts: left from the origin into the NPC, and up from x -4 into a wall. Each gives
        // the expected velocity and the point where the arrow stops.
        foreach (var (facing, x, velocity, stop) in new[] { (Left, 0, "(-8.0, 0.0)", new Vector3(-2.28f, 0)), (Up, -4, "(0.0, 8.0)", new Vector3(-4, 4.2f)) })
        {
            // Resets mana to 20 before each cast, so the 10 it costs can be checked.
            p.mana = 20;
            GameObject arrow = Use(p, "Cast Spell", facing, x);
            Assert.Equal(10, p.mana);
            GameObject hitbox = arrow.transform.Find("Hitbox").gameObject;
            Game.Step(1);
            Assert.Equal(velocity, V(arrow));
            while (arrow && !hitbox.activeSelf) Game.Step(1);
            int armed = 0;
            Vector3 at = arrow.transform.position;
            for (; arrow; armed++) { at = arrow.transform.position; Game.Step(1); }
            Assert.True((at - stop).magnitude < 0.01f, at.ToString());
            // Once armed, the arrow lives about 20 frames, which is 0.4 s.
            Assert.InRange(armed, 19, 21);
        }
    }

    [Fact]
    public void Job22_WithoutManaOnlyTheNoManaParticleAndALockout()
    {
        player p = Arm("Bow", "BluntArrow");
        p.mana = 9;
        // With 9 of the 10 mana needed, nothing named after the spell appears.
        Assert.Null(Use(p, "Cast Spell", Right));
        Game.Step(8, "Cast Spell");
        // Holding Cast Spell for 8 steps shows a single NoManaParticle, so the lockout stops
        // repeated attempts.
        Assert.Single(Play.Roots("NoManaParticle(Clone)"));
        Assert.Equal(9, p.mana);
    }

    [Fact]
    public void Job23_ChaosPulseSendsOnePulseToEachLookPointAlongTheDiagonals()
    {
        player p = Arm("Arching", "ChaosPulse");
        Enemy slime = Target(2, 2);
        // The cast spawns ChaosPulseBolt clones, not a clone named after the spell, so Use finds
        // nothing.
        Assert.Null(Use(p, "Cast Spell", Up));
        Assert.Equal(10, p.mana);
        Game.Step(1);
        List<GameObject> pulses = Play.Roots("ChaosPulseBolt(Clone)");
        Assert.Equal(4, pulses.Count);
        Rigidbody2D rb = pulses[0].GetComponent<Rigidbody2D>();
        // Tripling one pulse's x velocity checks that the next step aims every pulse again.
        rb.velocity = new Vector2(rb.velocity.x * 3, rb.velocity.y);
        Game.Step(1);
        // 4.24 on each axis is a speed of 6 along each diagonal.
        Assert.Equal(new[] { "(-4.24, -4.24)", "(-4.24, 4.24)", "(4.24, -4.24)", "(4.24, 4.24)" }, pulses.Select(V).OrderBy(v => v));
        for (int i = 0; slime.stats.hp == 4 && i < 30; i++) Game.Step(1);
        // The knockback has length 2 along the diagonal from the player to the slime at (2, 2).
        Assert.Equal("(1.41, 1.41)", V(slime));
    }

    [Fact]
    public void Job24_ForkingBoltSplitsOnAHitIntoTwoSideBolts()
    {
        player p = Arm("Boomerang", "Forking");
        Enemy slime = Target(3, 0);
        GameObject bolt = Use(p, "Cast Spell", Right);
        for (int i = 0; bolt && i < 40; i++) Game.Step(1);
        Assert.False(bolt);
        Assert.Equal((2, 10), (slime.stats.hp, p.mana));
        // The bolt hits the slime at x 3, and its two side bolts fly at 7 up and down.
        Assert.Equal(new[] { "(0.0, -7.0)", "(0.0, 7.0)" }, Play.Roots("ForkingBolt(Clone)").Select(V).OrderBy(v => v));
        // A side bolt whose angle reads back just below 90 still flies and knocks to the left.
        GameObject side = Object.Instantiate(Play.Assets.spells["Forking"].GetComponent<SpellForking>().childBolt, Vector3.zero, Quaternion.Euler(0, 0, 89.99f));
        Assert.Equal("(-7.0, 0.0)", V(side));
        Assert.Equal(Vector2.left, side.transform.Find("Hitbox").GetComponent<AttackHitbox>().knockbackDirection);
    }

    [Fact]
    public void Job24_ForkingBoltReversesOnNpcsAndWalls()
    {
        player p = Arm("Boomerang", "Forking");
        // Cast left from the origin, the bolt bounces off the NPC. Cast right from (5, 3), it
        // bounces off the wall.
        Assert.Equal("(7.0, 0.0)", V(Bounced(p, Left, 0, 0)));
        Assert.Equal("(-7.0, 0.0)", V(Bounced(p, Right, 5, 3)));
    }

    [Fact]
    public void Job25_RicochetBoltReversesOnWallsAndEndsOnItsLifetime()
    {
        player p = Arm("Sword", "Ricochet");
        GameObject bolt = Use(p, "Cast Spell", Up);
        // Cast up, the bolt has met a wall and reversed by 40 steps.
        Game.Step(40);
        Assert.Equal("(0.0, -7.0)", V(bolt));
        // Its lifetime ends between 95 and 105 steps after the cast.
        Game.Step(55);
        Assert.True(bolt);
        Game.Step(10);
        Assert.False(bolt);
    }

    [Fact]
    public void Job25_RicochetBoltReversesOnAnNpcAndEndsOnLeavingTheRoom()
    {
        player p = Arm("Sword", "Ricochet");
        GameObject bolt = Bounced(p, Left, 0, 0);
        Assert.Equal("(7.0, 0.0)", V(bolt));
        // Moving the bolt to y 20 takes it out of the room, and the next step removes it.
        bolt.transform.position = new Vector3(0, 20);
        Game.Step(1);
        Assert.False(bolt);
    }

    [Fact]
    public void Job26_SssCopiesTheWeaponOneStepAheadWithItsDamageAndScaledKnockback()
    {
        player p = Arm("Sword", "SSS");
        Enemy slime = Target(1.8f, 0);
        GameObject sss = Use(p, "Cast Spell", Right);
        // The SSS copy sits one unit ahead and shows the held sword's sprite.
        Assert.Equal("(1.0, 0.0, 0.0)", sss.transform.position.ToString());
        Assert.Equal("sword", sss.GetComponent<SpriteRenderer>().sprite.name);
        Game.Step(2);
        Assert.Equal((2, 10), (slime.stats.hp, p.mana));
        // It does the sword's 2 damage, but knocks back at 9 where the sword knocks at 6.
        Assert.Equal("(9.0, 0.0)", V(slime));
        Game.Step(25);
        Assert.False(sss);
    }

    [Fact]
    public void Job26_SssTakesTheLargerDamageAndHalvesAWeakKnockback()
    {
        player p = Arm("Arching", "SSS");
        EquipmentStats s = Use(p, "Cast Spell", Right).GetComponent<SpellSSS>().stats;
        // With the Arching weapon held, the copy gets damage 2, knockback 2 and 0.3 s of inflicted
        // invulnerability.
        Assert.Equal((2, 2f, 0.3f), (s.damage, s.knockback, s.invulTimeInflicted));
        p.weaponList[0] = Play.Assets.weapons["Bow"];
        s = Use(p, "Cast Spell", Right).GetComponent<SpellSSS>().stats;
        // After switching to the Bow, the copy gets damage 1 and no knockback.
        Assert.Equal((1, 0f, 0.3f), (s.damage, s.knockback, s.invulTimeInflicted));
    }

    [Fact]
    public void Job27_SssrTurnsAQuarterEveryTurnDelay()
    {
        player p = Arm("Broadsword", "SSSR");
        GameObject sssr = Use(p, "Cast Spell", Right);
        EquipmentStats s = sssr.GetComponent<SpellSSSR>().stats;
        Assert.Equal((3, 12f), (s.damage, s.knockback));
        Assert.Equal("(1.0, 0.0, 0.0)", sssr.transform.position.ToString());
        var angles = new List<float>();
        for (int i = 0; sssr && i < 80; i++, Game.Step(1)) angles.Add(sssr.transform.rotation.eulerAngles.z);
        // Facing right, the spell starts at 270 and turns a quarter at each turn delay.
        Assert.Equal(new[] { 270f, 0, 90, 180 }, angles.Distinct());
        // About 50 frames give four quarters of roughly 12 to 13 frames each.
        Assert.InRange(angles.Count, 49, 52);
    }

    [Fact]
    public void Job28_TurretTurnsAQuarterAndFiresTheBowsArrowWithItsDamageAdded()
    {
        player p = Arm("Bow", "Turret");
        Enemy slime = Target(4, 0);
        GameObject turret = Use(p, "Cast Spell", Right);
        // The turret costs 15 of the 20 mana.
        Assert.Equal(5, p.mana);
        var shots = new List<(int, float, int)>();
        var seen = new HashSet<GameObject>();
        for (int i = 0; turret && i < 120; i++, Game.Step(1))
            foreach (GameObject a in Play.Roots("Arrow(Clone)").Where(seen.Add))
                shots.Add((i, a.transform.rotation.eulerAngles.z, a.GetComponent<EquipmentProperties>().stats.damage));
        // Each new arrow is logged with its frame, angle and damage. The turret shoots every 25
        // frames, a quarter further round each time, and every arrow does 3 damage.
        Assert.Equal(new[] { (13, 270f, 3), (38, 0f, 3), (63, 90f, 3), (88, 180f, 3) }, shots);
        // Only the rightward shot hits the slime at (4, 0): hp goes 4 → 1, and mana goes 5 → 10.
        Assert.Equal((1, 10), (slime.stats.hp, p.mana));
    }

    // ---------------------------------------------------------------- helpers

    static player Arm(string weapon, string spell = null)
    {
        player p = Play.ToGame();
        p.weaponList[0] = Play.Assets.weapons[weapon];
        p.spellList[0] = spell == null ? null : Play.Assets.spells[spell];
        return p;
    }

    /// <summary>Waits out the cooldown, turns to face, stands at (x, y) and presses the button; the spawned object.</summary>
    static GameObject Use(player p, string button, string facing, float x = 0, float y = 0)
    {
        while (p.attackCooldown > 0) Game.Step(1);
        Game.Step(1, facing);
        p.transform.position = new Vector3(x, y);
        Game.Step(1, button);
        // The clone is looked up by the held weapon's or spell's name. It is null when nothing of
        // that name spawned.
        return Last((button == "Attack" ? p.weapon : p.spell).name + "(Clone)");
    }

    /// <summary>Where an arrow shot from (x, y) was last seen, and for how many frames it was.</summary>
    static (float x, int frames) Shot(player p, string facing, float x, float y)
    {
        Use(p, "Attack", facing, x, y);
        GameObject arrow = Last("Arrow(Clone)");
        Vector3 last = arrow.transform.position;
        int i = 0;
        // Capped at 100 frames. It keeps the position from the last frame on which the arrow still
        // existed.
        for (; arrow && i < 100; i++, Game.Step(1)) last = arrow.transform.position;
        return ((float)System.Math.Round(last.x, 2), i);
    }

    /// <summary>A spell cast from (x, y), once its velocity has turned.</summary>
    static GameObject Bounced(player p, string facing, float x, float y)
    {
        GameObject bolt = Use(p, "Cast Spell", facing, x, y);
        Game.Step(1);
        Vector2 start = Velocity(bolt);
        // Steps until the velocity differs from its first reading, the bolt is gone, or 40 steps
        // pass.
        for (int i = 0; bolt && Velocity(bolt) == start && i < 40; i++) Game.Step(1);
        return bolt;
    }

    static List<float> Swing(GameObject blade, System.Action afterFirstHit)
    {
        var angles = new List<float>();
        for (; blade; Game.Step(1))
        {
            angles.Add(blade.transform.rotation.eulerAngles.z);
            // The second sample is taken after one step has run, which is when the first hit has
            // landed.
            if (angles.Count == 2) afterFirstHit();
        }
        // Distinct keeps each stance once, in the order it first appeared.
        return angles.Distinct().ToList();
    }

    static Enemy Target(float x, float y)
    {
        Enemy e = Play.Spawn(Play.Assets.enemies["Slime"], x, y).GetComponent<Enemy>();
        // With speed 0 the slime stays where it was placed.
        e.stats.speed = 0;
        return e;
    }

    static GameObject Last(string name) => Play.Roots(name).LastOrDefault();
    static Vector2 Velocity(GameObject g) => g.GetComponent<Rigidbody2D>().velocity;
    static string V(Component c) => V(c.gameObject);
    /// <summary>
    /// Adding Vector2.zero turns -0 into 0, so zero parts print as "0.0" and never as "-0.0".
    /// </summary>
    static string V(GameObject g) => (Velocity(g) + Vector2.zero).ToString();
}
