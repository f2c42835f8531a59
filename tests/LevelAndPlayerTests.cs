/*
 * Drives the game into its level scene and checks two level builders, room entry and clearing,
 * movement, weapon swapping, damage, death and the HUD. Built rooms are read back as the children
 * of "Rooms". Neighbouring cells are 16 apart across and 10 apart up and down, as given by Dir. R,
 * Well, T and RunManager build throwaway room prefabs and drop tables, then let a fresh
 * levelManager generate for one frame. Each test rebuilds the game through Play, so every run
 * starts from a fresh scene and log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelAndPlayerTests
{
    [Fact]
    public void Job09_LevelGeneratorBuildsAChainOfTouchingRoomsWithWells()
    {
        // Each of the 20 seeds rebuilds the game from the splash, so every assertion must hold for
        // 20 different layouts.
        for (int seed = 1; seed <= 20; seed++)
        {
            Play.ToGame(seed);
            Assert.DoesNotContain(Play.Logs, l => l.Contains("Exception"));
            Assert.True(GameObject.Find("Player").activeSelf);
            // MainLine drops well branch rooms and keeps sibling order, which is the chain order
            // checked below.
            var main = MainLine();
            Assert.Equal(7, main.Count);
            // Index 0 is the starter, 5 the shop and 6 the boss, so four ordinary rooms sit
            // between them.
            Assert.True(main[0].name == "StarterRoom(Clone)" && main[5].name == "Shop(Clone)" && main[6].name.StartsWith("BossRoom"));
            Near(Vector3.zero, main[0].position);
            for (int i = 1; i < 7; i++)
            {
                // Finds the side whose Dir offset leads from the previous room to this one. First
                // throws when the rooms are not neighbours, so a gap fails the test. For example,
                // a room at (0,0) followed by one at (16,0) gives "east".
                string side = Sides.First(s => (main[i - 1].position + Dir(s) - main[i].position).magnitude < 1e-3f);
                Assert.Contains(side, main[i - 1].GetComponent<Room>().GetSides());
                // Side index plus 2, mod 4, is the opposite side: east (1) gives west (3). The
                // next room must have an opening facing back.
                Assert.Contains(Sides[(Array.IndexOf(Sides, side) + 2) % 4], main[i].GetComponent<Room>().GetSides());
            }
            Near(new Vector3(1600, 1000), GameObject.Find("VictoryRoom(Clone)").transform.position);
            // Active wells in main line order; they are paired by index with the branch starts
            // collected next.
            var wells = main.Select(r => r.Find("Well")).Where(w => w && w.gameObject.activeSelf).ToList();
            var exits = Rooms().Where(r => r.name.StartsWith("WellStart")).Select(r => r.Find("WellExit")).ToList();
            Assert.Equal(wells.Count, exits.Count);
            // First throws if no main room has hasWell, so this also requires at least one well
            // room in every seed.
            Assert.True(main.First(r => r.GetComponent<Room>().hasWell).Find("Well").gameObject.activeSelf);
            for (int i = 0; i < wells.Count; i++)
            {
                // The pair must teleport both ways: the well sends to its branch exit, and the
                // exit sends back to the well.
                Near(exits[i].position, wells[i].GetComponent<Teleporter>().destination);
                Near(wells[i].position, exits[i].GetComponent<Teleporter>().destination);
            }
        }
    }

    [Fact]
    public void Job09_WellBranchesFollowMinWellsChanceAndMaxWells()
    {
        bool capped = false;
        // Each tuple is (minWells, maxWells, additionalWellChance). By the expected count below,
        // chance -1 keeps the well count at minWells and 100 lifts it to maxWells, in both cases
        // capped by how many main rooms have a well.
        foreach (var (min, max, chance) in new[] { (0, 2, -1f), (1, 2, -1f), (0, 2, 100f), (2, 4, -1f) })
            foreach (int seed in new[] { 10, 11, 20 })
            {
                Play.ToMenus(seed);
                // Settings are changed on the menus, before Start is clicked, so they are in place
                // when the level is built.
                var s = Play.Assets.settings;
                (s.minWells, s.maxWells, s.additionalWellChance) = (min, max, chance);
                Game.Click("Play");
                Game.Click("Start");
                Game.Step(2);
                var wellRooms = MainLine().Where(r => r.GetComponent<Room>().hasWell).ToList();
                // For example, three well rooms with (0, 2, 100) expect min(3, 2) = 2 wells, while
                // (1, 2, -1) expects 1.
                int expected = Math.Min(wellRooms.Count, chance > 0 ? max : min);
                // Records that some run had more well rooms than maxWells with the chance on, so
                // the cap really limited something; the final assert needs at least one such run.
                capped |= chance > 0 && wellRooms.Count > max;
                Assert.Equal(expected, Rooms().Count(r => r.name.StartsWith("WellStart")));
                Assert.Equal(expected, wellRooms.Count(r => r.Find("Well").gameObject.activeSelf));
                // The wells switched on must be the first ones along the main line, not any
                // subset.
                Assert.All(wellRooms.Take(expected), r => Assert.True(r.Find("Well").gameObject.activeSelf));
            }
        Assert.True(capped);
    }

    [Fact]
    public void Job09_RoomsThatTurnEveryWayNeverShareACellAndAShutInLineEnds()
    {
        bool shutIn = false;
        for (int seed = 1; seed <= 30; seed++)
        {
            Play.ToMenus(seed);
            var s = Play.Assets.settings;
            // The well rooms mirrored east to west, so that the table also has N+E and S+W rooms; the
            // one well branch is drawn from it too.
            foreach (Room r in s.rooms.entities.Select(e => e.GetComponent<Room>()).Where(r => r.hasWell))
                (r.hasEastEntrance, r.hasWestEntrance) = (r.hasWestEntrance, r.hasEastEntrance);
            (s.roomGenCount, s.wellRooms, s.maxWells, s.wellRoomCountMin, s.wellRoomCountMax) = (8, s.rooms, 1, 4, 6);
            // Eight ordinary rooms, plus one branch of 4 to 6 rooms drawn from the same table,
            // crowd the grid and make collisions likely.
            Game.Click("Play");
            Game.Click("Start");
            Game.Step(2);
            var at = Rooms().Select(r => r.position).ToList();
            // No two rooms, main line or branch, may stand on the same position.
            Assert.Equal(at.Count, at.Distinct().Count());
            Assert.DoesNotContain(Play.Logs, l => l.Contains("Exception"));
            // A run with no shop means the main line stopped early because it was shut in. At
            // least one of the 30 seeds must show that.
            shutIn |= !Rooms().Any(r => r.name == "Shop(Clone)");
        }
        Assert.True(shutIn);
    }

    [Fact]
    public void Job10_LevelManagerChainsRoomInfoRoomsExitToEntrance()
    {
        Play.ToGame(1);
        // Passed as objectsToEnable; the manager must switch it on after building.
        GameObject off = new GameObject("Off");
        off.SetActive(false);
        RunManager(3, T(R("WE", "west", "east"), R("WN", "west", "north"), R("SE", "south", "east"), R("SN", "south", "north"), R("NS", "north", "south")), off);
        Assert.True(off.activeSelf);
        var rooms = Rooms().Where(r => r.GetComponent<roomInfo>()).ToList();
        // None of these rooms has a well, so minWells 1 adds no branch. That leaves 1 start + 3
        // rooms + shop + boss = 6.
        Assert.Equal(6, rooms.Count);
        Assert.Equal("Start(Clone)", rooms[0].name);
        Assert.Equal(new[] { "Shop(Clone)", "Boss(Clone)" }, rooms.Skip(4).Select(r => r.name));
        Near(Vector3.zero, rooms[0].position);
        for (int i = 1; i < rooms.Count; i++)
        {
            // Each room is placed one cell beyond the previous room's exit, with its entrance on
            // the opposite side. For example, Start exits east, so the next room is at (16,0) and
            // enters from the west.
            string exit = rooms[i - 1].GetComponent<roomInfo>().exit;
            Near(rooms[i - 1].position + Dir(exit), rooms[i].position);
            Assert.Equal(Sides[(Array.IndexOf(Sides, exit) + 2) % 4], rooms[i].GetComponent<roomInfo>().entrance);
        }
        // The victory room stands at a fixed spot off the grid, as with the Room-based builder.
        Near(new Vector3(1600, 1000), GameObject.Find("Victory(Clone)").transform.position);
    }

    [Fact]
    public void Job10_LevelManagerNeverExitsIntoAReservedCellAndSkipsWhenStuck()
    {
        // All 12 ordered pairs of different sides, such as "northeast", which enters from the
        // north and exits east.
        var all = Sides.SelectMany(a => Sides.Where(b => b != a).Select(b => R(a + b, a, b))).ToArray();
        // all[10] is "westeast". It is the same prefab in every seed, so it keeps its well for all
        // runs.
        Well(all[10]);
        int branches = 0;
        for (int seed = 1; seed <= 16; seed++)
        {
            Play.ToGame(seed);
            RunManager(10, T(all));
            // Every room with an exit, except the starter, claims the cell its exit leads to.
            // Rounding keeps float noise from splitting equal cells, and no cell may be claimed
            // twice.
            var cells = Rooms().Where(r => r.GetComponent<roomInfo>()?.exit.Length > 0).Skip(1)
                .Select(r => r.position + Dir(r.GetComponent<roomInfo>().exit)).Select(v => (Math.Round(v.x), Math.Round(v.y))).ToList();
            Assert.Equal(cells.Count, cells.Distinct().Count());
            var at = Rooms().Where(r => r.GetComponent<roomInfo>()).Select(r => r.position).ToList();
            Assert.Equal(at.Count, at.Distinct().Count());
            // Branches are summed over seeds, and at least one seed must build one.
            branches += Rooms().Count(r => r.name == "WellStart(Clone)");
        }
        Assert.True(branches > 0);
        Play.ToGame(1);
        // With only a north-to-south room, nothing can enter from the starter's east exit. Each of
        // the 2 rooms gets stuck and logs once, and the shop follows the starter directly at
        // (16,0).
        RunManager(2, T(R("NS", "north", "south")));
        Assert.Equal(2, Play.Logs.Count(l => l == "Room generation got stuck!"));
        var made = Rooms().Where(r => r.GetComponent<roomInfo>()).ToList();
        Assert.Equal(new[] { "Start(Clone)", "Shop(Clone)", "Boss(Clone)" }, made.Select(r => r.name));
        Near(new Vector3(16, 0), made[1].position);
        // A chain that turns back onto the starter is shut in and ends there.
        Play.ToGame(1);
        // Trace: WN sits at (16,0) and exits north to (16,10). SW enters there and exits west to
        // (0,10). ES would enter there but exit south into the starter's cell, so it is refused
        // and the chain ends with no shop or boss.
        RunManager(4, T(R("WN", "west", "north"), R("SW", "south", "west"), R("ES", "east", "south")));
        Assert.Equal(new[] { "Start(Clone)", "WN(Clone)", "SW(Clone)" }, Rooms().Where(r => r.GetComponent<roomInfo>()).Select(r => r.name));
    }

    [Fact]
    public void Job11_EnteringARoomWakesItsEnemiesAndMovesTheCamera()
    {
        player p = Play.ToGame(1);
        // Rooms()[1] is the first room after the starter.
        Transform room = Rooms()[1], enemies = room.Find("Enemies");
        var points = room.Find("EnemySpawnPoints").Cast<Transform>().Select(t => t.position).ToList();
        // There is one enemy per spawn point, each asleep, placed on a point and drawn from the
        // three listed kinds.
        Assert.Equal(points.Count, enemies.childCount);
        foreach (Transform e in enemies)
        {
            Assert.False(e.gameObject.activeSelf);
            Assert.Contains(e.position, points);
            Assert.Contains(e.name, new[] { "Slime(Clone)", "Skeleton(Clone)", "Skelearcher(Clone)" });
        }
        // Move right once, then jump just short of the room's edge. By the next frame the player
        // is at x 8.4 and inside the room.
        Game.Step(1, "Horizontal=1");
        p.transform.position = new Vector3(7.7f, 3);
        Game.Step(1);
        Assert.Equal(8.4f, p.transform.position.x, 3);
        Game.Step(1);
        // One more frame after entering wakes every enemy.
        Assert.All(enemies.Cast<Transform>(), e => Assert.True(e.gameObject.activeSelf));
        Assert.Equal(room.gameObject, p.GetRoom());
        // The camera centres on the room, kept at z -10.
        Near(room.position + new Vector3(0, 0, -10), GameObject.Find("Main Camera").transform.position);
    }

    [Fact]
    public void Job11_LeavingSleepsEnemiesAndClearingOpensTheExits()
    {
        player p = Play.ToGame(1);
        // The starter counts as cleared from the start, so its east exit is passable.
        Assert.True(Rooms()[0].GetComponent<Room>().cleared);
        Assert.True(Rooms()[0].Find("EExit").GetComponent<BoxCollider2D>().enabled);
        Transform room = Rooms()[1], enemies = room.Find("Enemies"), exit = room.Find("WExit");
        // Enter the room, then leave before clearing it.
        p.transform.position = room.position;
        Game.Step(2);
        p.transform.position = Vector3.zero;
        Game.Step(2);
        Assert.All(enemies.Cast<Transform>(), e => Assert.False(e.gameObject.activeSelf));
        // While enemies remain, the west exit stays shut: its collider is off and its sprite shows
        // closed.
        Assert.False(exit.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal("wexit closed", exit.GetComponent<SpriteRenderer>().sprite.name);
        // Walking left for 60 frames from 4 units inside the room stops at x 8.8 to 9.1.
        p.transform.position = room.position + new Vector3(-4, 0);
        Game.Step(60, "Horizontal=-1");
        Assert.Equal(room.gameObject, p.GetRoom()); // the wall beside the closed exit stops it
        Assert.InRange(p.transform.position.x, 8.8f, 9.1f);
        // Removing every enemy clears the room on a later frame, which reopens the exit.
        foreach (Transform e in enemies) UnityEngine.Object.Destroy(e.gameObject);
        Game.Step(2);
        Assert.True(room.GetComponent<Room>().cleared);
        Assert.True(exit.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal("wexit open", exit.GetComponent<SpriteRenderer>().sprite.name);
        // With the exit open, the same walk now reaches the starter room.
        Game.Step(10, "Horizontal=-1");
        Assert.Equal(Rooms()[0].gameObject, p.GetRoom());
    }

    [Fact]
    public void Job11_BossInThePlayersRoomShowsTheBossBar()
    {
        player p = Play.ToGame(1);
        Transform room = Rooms().First(r => r.name.StartsWith("BossRoom")), edges = room.Find("RoomEdgesPlayer");
        GameObject bar = GameObject.Find("Canvas").transform.Find("BossBar").gameObject;
        Game.Step(2);
        // The bar stays hidden while the player is outside the boss room.
        Assert.False(bar.activeSelf);
        p.transform.position = room.position;
        // Cleared rooms that run after the boss room, of both kinds, leave the bar alone.
        UnityEngine.Object.Instantiate(GameObject.Find("VictoryRoom(Clone)"), new Vector3(3200, 0), Quaternion.identity);
        // An empty roomInfo room at (3200,200), the second kind of room that runs after the boss
        // room.
        Play.Spawn(R("Empty", "", ""), 3200, 200);
        Game.Step(2);
        Assert.True(bar.activeSelf && edges.gameObject.activeSelf);
        Enemy boss = room.Find("Enemies").GetChild(0).GetComponent<Enemy>();
        // A lower boss hp must show in the bar on the next frame.
        boss.stats.hp = 5;
        Game.Step(1);
        Assert.Equal("Slime King", bar.transform.Find("BossBarText").GetComponent<Text>().text);
        Assert.Equal(0.25f, bar.transform.Find("BossBarFill").GetComponent<Image>().fillAmount, 3);
        UnityEngine.Object.Destroy(boss.gameObject);
        Game.Step(2);
        // Once the boss is gone, both the bar and the room's edge object are hidden.
        Assert.False(bar.activeSelf || edges.gameObject.activeSelf);
    }

    [Fact]
    public void Job12_MovesInEightDirectionsWithScaledDiagonals()
    {
        player p = Play.ToGame(1);
        Animator anim = p.GetComponent<Animator>();
        foreach (var (x, y) in new[] { (1, 0), (1, 1), (0, 1), (-1, 1), (-1, 0), (-1, -1), (0, -1), (1, -1) })
        {
            p.transform.position = Vector3.zero;
            Game.Step(1, "Horizontal=" + x, "Vertical=" + y);
            // Diagonal input is scaled by 0.7: (1,1) gives a velocity of (3.5,3.5) at speed 5.
            float k = x != 0 && y != 0 ? 0.7f : 1;
            Near(new Vector3(x, y) * 5 * k, p.GetComponent<Rigidbody2D>().velocity);
            Near(new Vector3(x, y) * k, new Vector3(anim.GetFloat("BlendX"), anim.GetFloat("BlendY")));
            // One frame moves velocity × 0.02, so (1,1) ends at (0.07,0.07).
            Near(new Vector3(x, y) * 0.1f * k, p.transform.position);
        }
    }

    [Fact]
    public void Job12_NoNewMoveWhileAttackingStuckOrDead()
    {
        player p = Play.ToGame(1);
        Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
        // During the attack, 5 frames of input must not move the player.
        Game.Step(1, "Attack");
        Game.Step(5, "Horizontal=1");
        Near(Vector3.zero, p.transform.position);
        // 20 idle frames let the attack end before the stun check.
        Game.Step(20);
        // While stuckTime is above zero, an outside velocity is kept and input is ignored, so
        // BlendX stays 0.
        p.stuckTime = 0.5f;
        rb.velocity = new Vector2(0, 2);
        Game.Step(1, "Horizontal=1");
        Near(new Vector3(0, 2), rb.velocity);
        Assert.Equal(0, p.GetComponent<Animator>().GetFloat("BlendX"));
        Game.Step(30);
        // At hp 0 the player is dead and later input no longer moves it.
        p.hp = 0;
        Game.Step(1);
        Vector3 at = p.transform.position;
        Game.Step(3, "Horizontal=1");
        Near(at, p.transform.position);
    }

    [Fact]
    public void Job13_WeaponSwapTogglesFilledSlotsAndTheSpellFollows()
    {
        player p = Play.ToGame(1);
        // Swapping with only one filled slot keeps index 0.
        Game.Step(1, "WeaponSwap");
        Assert.Equal(0, p.weaponIndex);
        // One frame at (2,-2) leaves the player on slot 1 holding the Broadsword.
        p.transform.position = new Vector3(2, -2);
        Game.Step(1);
        Assert.Equal((1, Play.Assets.weapons["Broadsword"]), (p.weaponIndex, p.weapon));
        // The spell follows the weapon slot: slot 0 brings SSS, and the empty slot 1 brings null.
        p.spellList[0] = Play.Assets.spells["SSS"];
        Game.Step(1, "WeaponSwap");
        Assert.Equal((0, Play.Assets.weapons["Sword"], Play.Assets.spells["SSS"]), (p.weaponIndex, p.weapon, p.spell));
        Game.Step(1, "WeaponSwap");
        Assert.Equal((1, (GameObject)null), (p.weaponIndex, p.spell));
    }

    [Fact]
    public void Job14_ObstacleHurtsThenInvulnerabilityIgnoresHitsAndTints()
    {
        player p = Play.ToGame(1);
        Material m = p.GetComponent<SpriteRenderer>().material;
        // (-5,-3) lies on an obstacle that takes 1 of the player's 12 hp and starts
        // invulnerability, shown as alpha 0.6.
        p.transform.position = new Vector3(-5, -3);
        Game.Step(2);
        Assert.Equal(11, p.hp);
        Assert.Equal(0.6f, m.GetColor("_Color").a);
        // Still on the obstacle, no further hit lands for 45 frames, but one does within the next
        // 10.
        Game.Step(45);
        Assert.Equal(11, p.hp);
        Game.Step(10);
        Assert.Equal(10, p.hp);
        p.transform.position = Vector3.zero;
        // Off the obstacle, the tint returns to white once invulnerability runs out.
        Game.Step(55);
        Assert.Equal(Color.white, m.GetColor("_Color"));
    }

    [Fact]
    public void Job14_MonsterHitboxKnocksBackAndStuns()
    {
        player p = Play.ToGame(1);
        // The slime is placed inside the player's collider, and its hitbox is set to push left and
        // stun for 0.2 s.
        GameObject slime = Play.Spawn(Play.Assets.enemies["Slime"], 0.3f, 0, Rooms()[0].Find("Enemies"));
        AttackHitbox hit = slime.transform.Find("Hitbox").GetComponent<AttackHitbox>();
        (hit.knockbackDirection, hit.stuckTime) = (Vector2.left, 0.2f);
        Game.Step(1);
        Assert.Equal(11, p.hp);
        Assert.True(p.stuckTime > 0);
        // Knockback outweighs 5 frames of rightward input, so the player ends up left of -0.3.
        Game.Step(5, "Horizontal=1");
        Assert.True(p.transform.position.x < -0.3f);
    }

    [Fact]
    public void Job15_DeathShowsGameOverAndXRestarts()
    {
        player p = Play.ToGame(1);
        // One hp left, so the obstacle kills the player.
        p.hp = 1;
        p.transform.position = new Vector3(-5, -3);
        Game.Step(2);
        Transform canvas = GameObject.Find("Canvas").transform;
        Assert.True(p.dead && p.hp == 0);
        Assert.True(canvas.Find("GameOverText").gameObject.activeSelf && canvas.Find("RestartTip").gameObject.activeSelf);
        // Without input, 10 frames pass with no reload: scene 2 is logged once.
        Game.Step(10);
        Assert.Equal(1, Play.Logs.Count(l => l == "scene 2"));
        // X reloads scene 2, which brings back full hp and hides the game over text.
        Game.Step(1, "X");
        Game.Step(2);
        Assert.Equal(2, Play.Logs.Count(l => l == "scene 2"));
        Assert.Equal(12, Play.Player.hp);
        Assert.False(Play.Player.dead || GameObject.Find("Canvas").transform.Find("GameOverText").gameObject.activeSelf);
    }

    [Fact]
    public void Job16_HudShowsHeartsStarsCountsAndIcons()
    {
        player p = Play.ToGame(1);
        // 12 hp fills three hearts.
        Assert.Equal("heart,heart,heart", Kids("Hearts"));
        Assert.Equal("empty star,empty star,empty star,empty star,empty star,star,star", Kids("Stars"));
        p.transform.position = new Vector3(2.5f, 2);
        Game.Step(2);
        Assert.Equal("x 25", GameObject.Find("CoinText").GetComponent<Text>().text);
        Assert.Equal("x 1", GameObject.Find("RopeText").GetComponent<Text>().text);
        Assert.Equal("sword icon", Sprite("WepIcon"));
        Assert.Equal("no spell", Sprite("SpellIcon"));
        Assert.Equal("player head", Sprite("HeadIcon"));
    }

    [Fact]
    public void Job16_PartialHeartsStarsAndCooldownFill()
    {
        player p = Play.ToGame(1);
        // Each heart holds 4 hp, filled in order. 9 = 4+4+1 gives two hearts and a quarter, 6 =
        // 4+2 gives a heart, a half and an empty one, and 3 gives three quarters and two empty
        // hearts.
        foreach (var (hp, hearts) in new[] { (9, "heart,heart,quarter heart"), (6, "heart,half heart,empty heart"), (3, "three quarter heart,empty heart,empty heart"), (4, "heart,empty heart,empty heart") })
        {
            p.hp = hp;
            Game.Step(1);
            Assert.Equal(hearts, Kids("Hearts"));
        }
        // Mana, cooldown and slot 0's weapon and spell are set directly; the HUD must show them
        // after one frame.
        p.mana = 35;
        p.weaponList[0] = Play.Assets.weapons["Boomerang"];
        p.weaponCooldowns[0] = 0.25f;
        p.spellList[0] = Play.Assets.spells["Forking"];
        Game.Step(1);
        var stars = GameObject.Find("Stars").transform.Cast<Transform>().ToList();
        Assert.Equal(4, stars.Count(s => s.name == "star(Clone)"));
        Assert.Equal(0.5f, stars.Last().GetComponent<Image>().fillAmount, 3);
        Assert.Equal(0.25f, GameObject.Find("FillImage").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(("boomerang icon", "forking icon"), (Sprite("WepIcon"), Sprite("SpellIcon")));
        // A zero cooldown empties the fill on the next frame.
        p.weaponCooldowns[0] = 0;
        Game.Step(1);
        Assert.Equal(0, GameObject.Find("FillImage").GetComponent<Image>().fillAmount);
    }

    /// <summary>
    /// The order matters: index + 2, mod 4, gives the opposite side.
    /// </summary>
    static readonly string[] Sides = { "north", "east", "south", "west" };

    /// <summary>
    /// Any side other than north, east or south, including "", falls to the west offset.
    /// </summary>
    static Vector3 Dir(string side) => side switch { "north" => new Vector3(0, 10), "east" => new Vector3(16, 0), "south" => new Vector3(0, -10), _ => new Vector3(-16, 0) };

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, $"{expected} != {actual}");

    /// <summary>
    /// Direct children of "Rooms" only, in sibling order.
    /// </summary>
    static List<Transform> Rooms() => GameObject.Find("Rooms").transform.Cast<Transform>().ToList();

    static List<Transform> MainLine() => Rooms().Where(r => !r.name.StartsWith("WellS") && !r.name.StartsWith("WellB")).ToList();

    /// <summary>
    /// Child names joined by commas, with "(Clone)" removed.
    /// </summary>
    static string Kids(string name) => string.Join(",", GameObject.Find(name).transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")));

    static string Sprite(string name) => GameObject.Find(name).GetComponent<Image>().sprite.name;

    /// <summary>
    /// Builds a room prefab with a roomInfo, the given entrance and exit, no spawn points and the
    /// two children the game and tests look up.
    /// </summary>
    static GameObject R(string name, string entrance, string exit)
    {
        GameObject room = EngineHost.Prefab(new GameObject(name));
        roomInfo info = room.AddComponent<roomInfo>();
        (info.entrance, info.exit, info.possibleSpawns) = (entrance, exit, new Vector3[0]);
        foreach (string child in new[] { "Enemies", "RoomEdgesPlayer" }) new GameObject(child).transform.SetParent(room.transform);
        return room;
    }

    // A roomInfo room with a well, its teleporter switched off.
    static GameObject Well(GameObject room)
    {
        Teleporter well = new GameObject("Well").AddComponent<Teleporter>();
        (well.enabled, room.GetComponent<roomInfo>().hasWell) = (false, true);
        well.transform.SetParent(room.transform);
        return room;
    }

    /// <summary>
    /// Every room gets weight 1.
    /// </summary>
    static DropTable T(params GameObject[] rooms) => EngineHost.Asset<DropTable>(t =>
        (t.entities, t.weights) = (rooms, rooms.Select(_ => 1f).ToArray()));

    /// <summary>
    /// A new levelManager gets its settings before the frame, so generation runs within the single
    /// Step.
    /// </summary>
    static void RunManager(int count, DropTable rooms, params GameObject[] enable)
    {
        levelManager lm = new GameObject("LevelManager").AddComponent<levelManager>();
        lm.objectsToEnable = enable;
        lm.settings = EngineHost.Asset<GeneratorSettings>(g =>
        {
            (g.gridSizeX, g.gridSizeY, g.roomGenCount, g.rooms) = (16, 10, count, rooms);
            (g.starterRooms, g.shops) = (T(R("Start", "", "east")), T(R("Shop", "west", "east"), R("Shop", "south", "east"), R("Shop", "east", "east"), R("Shop", "north", "east")));
            (g.bossRooms, g.victoryRooms) = (T(R("Boss", "west", "")), T(R("Victory", "", "")));
            (g.minWells, g.maxWells, g.wellRoomCountMin, g.wellRoomCountMax) = (1, 1, 4, 4);
            (g.wellStarterRooms, g.wellRooms, g.wellEndRooms) = (T(Well(R("WellStart", "", "east"))), rooms, T(R("WellEnd", "", "")));
        });
        Game.Step(1);
    }
}
