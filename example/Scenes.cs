// The host's part, as Unity would load it: scenes 0 (splash), 1 (title and character select) and 2 (the
// game), and the game's prefabs and assets, built in code with blank placeholder sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes and the shared prefabs and assets entirely in code, using the small helpers
/// below to make objects, components, tables and dialogues.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Game.Start calls this before loading scene 0, so each run starts with an empty asset cache
    /// and the three builders registered under indices 0, 1 and 2.
    /// </summary>
    public static void Register()
    {
        // Dropping the cache makes the next Get() run MakeAssets again, so a new run doesn't reuse
        // the previous run's prefabs and assets.
        assets = null;
        EngineHost.RegisterScene(0, BuildSplash);
        EngineHost.RegisterScene(1, BuildMenus);
        EngineHost.RegisterScene(2, BuildGame);
    }

    // The one helper that makes an object in place; Add puts a component on it.
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name) { tag = tag };
        // x and y are local to the parent, so a child at (0, 1) sits one unit above its parent
        // wherever the parent is.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y);
        // Activation comes last, so an object asked for as inactive is already parented, tagged
        // and placed when it is switched off.
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // The callback runs on the new component before it is returned, so every field a builder
        // sets is in place when the next line sees the component.
        set?.Invoke(component);
        return component;
    }

    /// <summary>
    /// Makes a parentless object and hands it to EngineHost.Prefab, returning what that call
    /// returns.
    /// </summary>
    static GameObject Prefab(string name, string tag = "Untagged") => EngineHost.Prefab(Obj(name, tag: tag));
    /// <summary>
    /// Each call makes a new sprite, so two calls with the same name give two distinct objects.
    /// </summary>
    static Sprite Art(string name) => new Sprite(name);
    static T Asset<T>(Action<T> fill) where T : ScriptableObject => EngineHost.Asset(fill);
    static Vector2 V(float x, float y) => new Vector2(x, y);

    /// <summary>
    /// With the defaults this is a solid 1 by 1 box; pass trigger true for an overlap area.
    /// </summary>
    static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false) =>
        Add<BoxCollider2D>(go, c => { c.size = V(w, h); c.isTrigger = trigger; });

    /// <summary>
    /// Keeps two parallel arrays: weights[i] belongs to entities[i], so both are built from the
    /// same entries in the same order.
    /// </summary>
    static DropTable Table(params (GameObject entity, float weight)[] entries) => Asset<DropTable>(t =>
    {
        t.entities = entries.Select(e => e.entity).ToArray();
        t.weights = entries.Select(e => e.weight).ToArray();
    });

    /// <summary>
    /// Gives each entity weight 1; for example, three enemies come out as three equal shares.
    /// </summary>
    static DropTable Table(IEnumerable<GameObject> entities) => Table(entities.Select(e => (e, 1f)).ToArray());

    static Dialogue Talk(params string[] lines) => Asset<Dialogue>(d => d.lines = lines.ToList());

    /// <summary>
    /// The listener wraps the Action, so any method or lambda can be bound, and the call happens
    /// only when the button's onClick fires.
    /// </summary>
    static void Button(GameObject parent, string name, Action onClick, bool active = true) =>
        Add<Button>(Obj(name, parent, active: active)).onClick.AddListener(() => onClick());

    static Text Label(GameObject parent, string name, string text = "", bool active = true) =>
        Add<Text>(Obj(name, parent, active: active), t => t.text = text);

    /// <summary>
    /// A null sprite name leaves the image with no sprite, which Game.Status prints as "-".
    /// </summary>
    static Image Picture(GameObject parent, string name, string sprite = null, bool active = true) =>
        Add<Image>(Obj(name, parent, active: active), i => i.sprite = sprite == null ? null : Art(sprite));

    // ---------------------------------------------------------------- prefabs and assets, made once a run
    public class Assets
    {
        public versionInfo version;
        public TitleScreenCharacters characters;
        /// <summary>
        /// Weapons and spells are keyed by the names used in Loadout, Starter and the treasure
        /// tables; a misspelt key throws KeyNotFoundException.
        /// </summary>
        public Dictionary<string, GameObject> weapons = new Dictionary<string, GameObject>(), spells = new Dictionary<string, GameObject>();
        public GameObject pickUp, weaponGraphic, noMana, enemyArrow, coin, rope, mana, health;
        public ManaPickupProperties coinValue, manaValue, healthValue;
        public Dictionary<string, GameObject> enemies = new Dictionary<string, GameObject>();
        public GeneratorSettings settings;
        public NPCData npcData;
        public Dialogue testDialogue, shopDialogue, ropeDialogue;
        public DialogueList playerDialogues;
    }

    /// <summary>
    /// Null until Get or MakeAssets runs; Register sets it back to null at each start.
    /// </summary>
    static Assets assets;
    /// <summary>
    /// Builds the assets on first use only; scene 0 never calls this, so they are first made when
    /// scene 1 or 2 is built.
    /// </summary>
    public static Assets Get() => assets ??= MakeAssets();

    static Assets MakeAssets()
    {
        // The field is set before it is filled because building the rooms below calls Door,
        // Starter and Shop, which read assets directly; left null until the return, those reads
        // would throw.
        Assets a = assets = new Assets();
        a.version = Asset<versionInfo>(v =>
        {
            v.releaseVersion = "0.3"; v.revisionNumber = "1"; v.updateName = "Pine Woods";
            v.devBuild = true; v.devBuildNumber = "7"; v.saveVersion = 2;
        });
        a.npcData = Asset<NPCData>(n => n.noHeadSprite = Art("no head"));
        a.testDialogue = Talk("testLine1", "testLine2", "testLine3", "testLine4");
        a.shopDialogue = Talk("shopOnlyTheFinest");
        // Made before any room, because every Door copies it into its Teleporter.
        a.ropeDialogue = Talk("notificationRopeNeeded");
        a.playerDialogues = Asset<DialogueList>(l =>
        {
            l.friendlyNames = new[] { "Victory" };
            l.dialogueOutputs = new[] { Talk("kiffieVictory1", "kiffieVictory2", "kiffieVictory3") };
        });

        // Shared by the player and by the Skelearcher enemy.
        a.weaponGraphic = Prefab("WeaponGraphic");
        Add<SpriteRenderer>(a.weaponGraphic);
        Add<WeaponDisplay>(a.weaponGraphic, w => w.despawnTime = 0.3f);
        a.noMana = Prefab("NoManaParticle");
        Add<ParticleSystem>(a.noMana, p => p.duration = 0.5f);
        Add<Particle>(a.noMana, p => p.duration = 0.5f);

        // Items that pickups hand over, and the pickup itself.
        GameObject Item(string name) { GameObject go = Prefab(name, name); Add<SpriteRenderer>(go, r => r.sprite = Art(name.ToLower())); return go; }
        (a.coin, a.rope, a.mana, a.health) = (Item("Coin"), Item("Rope"), Item("Mana"), Item("Health"));
        // Three separate property assets, each setting a single value and leaving the others at
        // their defaults.
        a.coinValue = Asset<ManaPickupProperties>(p => p.coinValue = 25);
        a.manaValue = Asset<ManaPickupProperties>(p => p.manaValue = 10);
        a.healthValue = Asset<ManaPickupProperties>(p => p.healthValue = 4);
        // MakePickUp doesn't register a prefab itself, so its parentless, item-less result is
        // passed to EngineHost.Prefab here; the player and the shop spawners use it.
        a.pickUp = EngineHost.Prefab(MakePickUp(null, "PickUp", 0, 0, null));

        // Weapons and spells: a prefab each, with its stats asset; a spell's type is "Spell".
        GameObject Equip<T>(string name, string tag, Action<EquipmentStats> stats, Action<T> set = null, float w = 1, float h = 1) where T : EquipmentProperties
        {
            GameObject go = Prefab(name, tag);
            Add<SpriteRenderer>(go, r => r.sprite = Art(name.ToLower()));
            // The item's own box is a trigger of size w by h.
            Box(go, w, h, true);
            Add<T>(go, e =>
            {
                e.stats = Asset<EquipmentStats>(s =>
                {
                    // These defaults are set before stats(s) runs, so a caller may override them;
                    // for example, the Arrow projectile is tagged "Spell" but has its type
                    // replaced with "Arrow", and Broadsword raises the cooldown from 0.3 to 0.4.
                    s.type = tag == "Spell" ? "Spell" : name; s.icon = Art(name.ToLower() + " icon");
                    s.attackCooldownInflicted = 0.3f; s.minCoinCost = 20; s.maxCoinCost = 26;
                    stats(s);
                });
                // set runs after stats is assigned, so it may rely on the component's stats being
                // present.
                set?.Invoke(e);
            });
            return go;
        }
        GameObject Hitbox(GameObject parent, string target, bool active = true, float size = 1)
        {
            // Named "Hitbox" so that it can be found by name later, as the enemy arrow's is.
            GameObject hitbox = Obj("Hitbox", parent, active: active);
            Box(hitbox, size, size, true);
            // target holds a tag name such as "Monster" or "Player".
            Add<AttackHitbox>(hitbox, h => h.target = target);
            return hitbox;
        }
        GameObject Projectile<T>(string name, Action<EquipmentStats> stats, Action<T> set = null, string hitbox = "Monster") where T : EquipmentProperties
        {
            // Every projectile is tagged "Spell" and given a 0.4 by 0.8 trigger, including the
            // player's and the enemies' arrows.
            GameObject go = Equip(name, "Spell", stats, set, 0.4f, 0.8f);
            Add<Rigidbody2D>(go);
            // A null hitbox target adds no hitbox; BluntArrow's hitbox starts inactive while every
            // other projectile's starts active.
            if (hitbox != null) Hitbox(go, hitbox, typeof(T) != typeof(SpellBluntArrow), 1.2f);
            return go;
        }

        // Passing null for the hitbox gives the player's arrow no child hitbox.
        GameObject arrow = Projectile<WeaponProjArrow>("Arrow", s => { s.type = "Arrow"; s.damage = 2; s.knockback = 3; },
            p => { p.projectileSpeed = 12; p.despawnTime = 1.5f; p.maxDistance = 10; p.manaGainedPerHit = 5; }, null);
        // Adds a second, solid box of the same size beside the trigger made by Equip.
        Box(arrow, 0.4f, 0.8f);
        a.weapons["Sword"] = Equip<WeaponSword>("Sword", "Weapon", s => { s.damage = 2; s.knockback = 6; });
        a.weapons["Broadsword"] = Equip<WeaponBroadsword>("Broadsword", "Weapon", s => { s.damage = 3; s.knockback = 8; s.attackCooldownInflicted = 0.4f; },
            w => { w.totalAngleCovered = 120; w.phases = 4; w.swingTime = 0.2f; }, 0.6f, 1.2f);
        a.weapons["Arching"] = Equip<WeaponArching>("Arching", "Weapon", s =>
        {
            s.damage = 2; s.knockback = 4; s.usePhaseSystem = true; s.autoCalculateAttackCD = true;
            s.startupTime = 0.1f; s.useTime = 0.3f; s.endTime = 0.1f;
        }, w => { w.totalAngleCovered = 90; w.phases = 3; });
        // The bow fires the arrow prefab built just above, which is never stored in the weapons
        // table.
        a.weapons["Bow"] = Equip<WeaponBow>("Bow", "Weapon", s => s.attackCooldownInflicted = 0.4f, w => w.projectile = arrow);
        a.weapons["Boomerang"] = Equip<WeaponBoomerang>("Boomerang", "Weapon", s => { s.damage = 2; s.knockback = 3; s.weaponReloadTime = 1; },
            w => { w.projectileSpeed = 8; w.maxTravelDistance = 5; w.timePerAnimationFrame = 0.05f; });
        // The boomerang is the only weapon given a Rigidbody2D.
        Add<Rigidbody2D>(a.weapons["Boomerang"]);

        // Returns the stats setter a spell needs; for example, Spell("Bow", 10, 3, 5) gives
        // weaponRequired "Bow", manaCost 10, damage 3 and knockback 5.
        Action<EquipmentStats> Spell(string weapon, int manaCost, int damage = 2, float knockback = 3) =>
            s => { s.weaponRequired = weapon; s.manaCost = manaCost; s.damage = damage; s.knockback = knockback; };
        a.spells["BluntArrow"] = Projectile<SpellBluntArrow>("BluntArrow", Spell("Bow", 10, 3, 5), p => { p.projectileSpeed = 8; p.despawnTime = 1.5f; });
        Box(a.spells["BluntArrow"], 0.4f, 0.4f); // solid, shorter than its trigger: a wall arms it, then stops it
        a.spells["Turret"] = Equip<SpellTurret>("Turret", "Spell", Spell("Bow", 15, 1), t => { t.turnDelay = 0.5f; t.duration = 2; });
        // The bolt is kept out of the spells table, costs no mana and is only reached through the
        // ChaosPulse spawner.
        GameObject pulse = Projectile<SpellChaosPulse>("ChaosPulseBolt", Spell("Arching", 0, 1, 2), p => { p.projectileSpeed = 6; p.despawnTime = 1; });
        Obj("Sprite", pulse);
        // The pointer sits one unit above the bolt, in local space.
        pulse.GetComponent<SpellChaosPulse>().pointingDirection = Obj("Pointer", pulse, 0, 1);
        a.spells["ChaosPulse"] = Equip<SpellChaosPulseSpawner>("ChaosPulse", "Spell", Spell("Arching", 10), s =>
        {
            s.projectile = pulse;
            // Four children of the spawner, each one unit away in a compass direction, so copies
            // of the spawner carry them with it.
            s.lookPoints = new[] { V(0, 1), V(1, 0), V(0, -1), V(-1, 0) }.Select(p => Obj("LookPoint", s.gameObject, p.x, p.y)).ToArray();
        });
        // The child bolt is not a main bolt and names itself as its own child.
        GameObject fork = Projectile<SpellForking>("ForkingBolt", Spell("Boomerang", 10), p => { p.projectileSpeed = 7; p.despawnTime = 1.5f; p.isMainBolt = false; });
        fork.GetComponent<SpellForking>().childBolt = fork;
        // The main Forking spell points at the child bolt above.
        a.spells["Forking"] = Projectile<SpellForking>("Forking", Spell("Boomerang", 10), p => { p.projectileSpeed = 7; p.despawnTime = 1.5f; p.childBolt = fork; });
        a.spells["Ricochet"] = Projectile<SpellRicochet>("Ricochet", Spell("Sword", 10), p => { p.projectileSpeed = 7; p.despawnTime = 2; });
        a.spells["SSS"] = Equip<SpellSSS>("SSS", "Spell", Spell("Sword", 10, 1), s =>
        {
            s.duration = 0.5f; s.positiveKnockbackMultiplier = 1.5f; s.negativeKnockbackMultiplier = 0.5f; s.baseKnockbackReference = 5;
        });
        a.spells["SSSR"] = Equip<SpellSSSR>("SSSR", "Spell", Spell("Broadsword", 10, 1), s =>
        {
            s.duration = 1; s.turnDelay = 0.25f; s.positiveKnockbackMultiplier = 1.5f; s.negativeKnockbackMultiplier = 0.5f; s.baseKnockbackReference = 5;
        });

        // Each loadout pairs a weapon with a list of spells, both looked up by key.
        WeaponSpellList Loadout(string weapon, params string[] spells) => Asset<WeaponSpellList>(w =>
        {
            w.weapon = a.weapons[weapon];
            w.spells = Asset<SpellList>(l => l.spells = spells.Select(s => a.spells[s]).ToList());
        });
        // Five loadouts; their order is the order of the select's indices.
        var equipment = new List<WeaponSpellList> { Loadout("Sword", "SSS", "Ricochet"), Loadout("Broadsword", "SSSR"),
            Loadout("Arching", "ChaosPulse"), Loadout("Bow", "BluntArrow", "Turret"), Loadout("Boomerang", "Forking") };
        // The same equipment for each character, so that the select's indices fit either one.
        a.characters = Asset<TitleScreenCharacters>(t => t.characterInfos = new[] { "Kifafuq", "Rook" }
            .Select(name => Asset<CharacterInfo>(c => { c.characterName = name; c.sprite = Art(name.ToLower()); c.equipment = equipment; })).ToList());

        // Enemies: a body, and a hitbox (the first child) that hurts the player.
        a.enemyArrow = Projectile<WeaponProjArrow>("EnemyArrow", s => s.type = "Arrow",
            p => { p.projectileSpeed = 6; p.despawnTime = 2; p.maxDistance = 12; }, "Player");
        // The enemy arrow's own box is made solid; its Hitbox child targets the player.
        a.enemyArrow.GetComponent<BoxCollider2D>().isTrigger = false;
        a.enemyArrow.transform.Find("Hitbox").GetComponent<AttackHitbox>().damage = 1;
        GameObject Enemy<T>(string name, Action<EnemyStats> stats, Action<T> set = null) where T : Enemy
        {
            // Enemies are tagged "Monster", which is the tag the player's hitboxes target.
            GameObject go = Prefab(name, "Monster");
            AttackHitbox hitbox = Hitbox(go, "Player", size: 0.9f).GetComponent<AttackHitbox>();
            (hitbox.damage, hitbox.knockback) = (1, 4);
            Add<Rigidbody2D>(go);
            Add<CapsuleCollider2D>(go, c => c.size = V(0.8f, 0.8f));
            Add<Animator>(go);
            Add<SpriteRenderer>(go, r => r.sprite = Art(name.ToLower()));
            Add<T>(go, e =>
            {
                // Defaults of 4 hp, speed 1.5 and a move delay of 1 are set before the caller's
                // stats; for example, Skeleton ends with 6 hp, speed 2 and a delay of 0.5.
                e.stats = Asset<EnemyStats>(s => { s.friendlyName = name; s.maxHp = 4; s.speed = 1.5f; s.newMoveDelay = 1; stats(s); });
                set?.Invoke(e);
            });
            // Stored under its name and returned in one step.
            return a.enemies[name] = go;
        }
        Enemy<Slime>("Slime", s => { });
        Enemy<Skeleton>("Skeleton", s => { s.maxHp = 6; s.speed = 2; s.newMoveDelay = 0.5f; }, e => e.AIRaycastDistance = 1);
        Enemy<Skelearcher>("Skelearcher", s => { }, e => { e.attackCooldown = 2; e.moveCooldown = 1.5f; e.projectile = a.enemyArrow; e.weapon = a.weaponGraphic; });
        Enemy<SlimeBoss>("SlimeBoss", s => { s.friendlyName = "Slime King"; s.maxHp = 20; s.speed = 1; s.newMoveDelay = 1.5f; s.boss = true; },
            e => { e.durationBetweenMoves = 2; e.projectile = a.enemyArrow; });

        // Rooms, 16 by 10 on a grid of the same size, so that neighbours touch.
        DropTable enemyTable = Table(a.enemies["Slime"], a.enemies["Skeleton"], a.enemies["Skelearcher"]);
        // Each string names the two open sides of a room; for example, "WN" opens west and north.
        string[] turns = { "WE", "SN", "WN", "SE" };
        a.settings = Asset<GeneratorSettings>(g =>
        {
            // The grid cell is 16 by 10, the same size as each room's trigger box.
            g.gridSizeX = 16; g.gridSizeY = 10; g.roomGenCount = 4;
            g.minWells = 1; g.maxWells = 2; g.additionalWellChance = 50; g.wellRoomCountMin = 1; g.wellRoomCountMax = 2;
            // Each turn gives an ordinary room with two spawn points and a well room with one
            // spawn point and a hidden well, so this table holds eight rooms of equal weight.
            g.rooms = Table(turns.SelectMany(s => new[] { Room("Room" + s, s, enemyTable, 2), Room("WellRoom" + s, s, enemyTable, 1, Well) }));
            g.starterRooms = Table(Room("StarterRoom", "E", fill: Starter));
            g.wellStarterRooms = Table(Room("WellStart", "E", fill: r => Door(r, "WellExit", 0, 0, 1, 1, "ToDestination", V(0, 0),
                t => { t.requiresInteraction = true; t.alwaysActive = true; t.open = true; })));
            // Well branch rooms spawn only slimes.
            g.wellRooms = Table(turns.Select(s => Room("WellBranch" + s, s, Table(a.enemies["Slime"]), 1)));
            g.wellEndRooms = Table(Room("WellEnd", "NESW", fill: r => MakePickUp(r, "Coin", 0, 0, a.coin, a.coinValue)));
            g.shops = Table(Room("Shop", "NESW", fill: Shop));
            // Four boss rooms, each open on a single side, and each holding an exit below its
            // centre.
            g.bossRooms = Table("NESW".Select(side => Room("BossRoom" + side, side.ToString(), Table(a.enemies["SlimeBoss"]), 1,
                r => Door(r, "VictoryExit", 0, -2, 1, 1, "ToDestination", V(1600, 1000)))));
            // No sides are open, so the victory room has no exits; a 16-wide trigger at y 2 holds
            // the VictoryTransition.
            g.victoryRooms = Table(Room("VictoryRoom", "", fill: r => { GameObject v = Obj("Victory", r, 0, 2); Box(v, 16, 1, true); Add<VictoryTransition>(v); }));
        });
        return a;
    }

    /// <summary>
    /// Overload for a plain list of entities, each given weight 1 through the IEnumerable overload.
    /// </summary>
    static DropTable Table(params GameObject[] entities) => Table(entities.AsEnumerable());

    static GameObject Room(string name, string sides, DropTable enemyTable = null, int spawns = 0, Action<GameObject> fill = null)
    {
        GameObject room = Prefab(name);
        Add<Room>(room, r =>
        {
            (r.hasNorthEntrance, r.hasEastEntrance, r.hasSouthEntrance, r.hasWestEntrance) = (sides.Contains('N'), sides.Contains('E'), sides.Contains('S'), sides.Contains('W'));
            r.enemyTable = enemyTable;
        });
        Obj("Enemies", room);
        GameObject points = Obj("EnemySpawnPoints", room);
        // Spawn points go to (4, 2) for i 0 and (-4, -2) for i 1, so a room asked for one spawn
        // gets only (4, 2).
        for (int i = 0; i < spawns; i++) Obj("SpawnPoint", points, 4 - 8 * i, 2 - 4 * i);
        Obj("RoomEdgesPlayer", room, active: false);
        // Made before fill runs, so Shop can find it by name.
        Obj("ItemSpawners", room, active: false);
        GameObject trigger = Obj("RoomTrigger", room, tag: "RoomTrigger");
        // Putting the trigger on layer 2 keeps raycasts from hitting it.
        trigger.layer = 2; // Ignore Raycast
        // The trigger covers the whole 16 by 10 room.
        Box(trigger, 16, 10, true);
        // Walls all round; an open side has an exit that moves the player into the next room.
        foreach (var (side, x, y) in new[] { ('N', 0, 1), ('E', 1, 0), ('S', 0, -1), ('W', -1, 0) })
        {
            // A wall sits 0.25 inside each edge of the room, 16 by 0.5 on the north and south and
            // 0.5 by 10 on the east and west; for example, the north wall is centred at (0, 4.75).
            Box(Obj("Wall", room, x * 7.75f, y * 4.75f, "Room"), x == 0 ? 16 : 0.5f, y == 0 ? 10 : 0.5f);
            // An exit sits inside its wall and moves the player by AddPos; for example, the east
            // exit is at (7, 0), measures 1 by 2 and adds (5, 0).
            if (sides.Contains(side)) Door(room, side + "Exit", x * 7, y * 4, x == 0 ? 2 : 1, y == 0 ? 2 : 1, "AddPos", V(x * 5, y * 4));
        }
        // fill runs after the walls and exits exist, and before hasWell is worked out.
        fill?.Invoke(room);
        // hasWell is true only when fill added a child named "Well", which only Well does;
        // WellStart's "WellExit" doesn't count.
        room.GetComponent<Room>().hasWell = room.transform.Find("Well") != null;
        return room;
    }

    static void Door(GameObject room, string name, float x, float y, float w, float h, string mode, Vector2 destination, Action<Teleporter> set = null, bool active = true)
    {
        // Doors are tagged "Teleporter" and can start inactive, as the well does.
        GameObject door = Obj(name, room, x, y, "Teleporter", active);
        Add<SpriteRenderer>(door);
        Box(door, w, h, true);
        Add<Teleporter>(door, t =>
        {
            // Reads the cached assets field, which MakeAssets sets before any room is built.
            t.mode = mode; t.destination = destination; t.noRopeDialog = assets.ropeDialogue;
            // Sprite names come from the door name; for example, "NExit" gives "nexit closed" and
            // "nexit open".
            t.closedSprite = Art(name.ToLower() + " closed"); t.openSprite = Art(name.ToLower() + " open");
            set?.Invoke(t);
        });
    }

    // A well stays hidden until the generator gives it a branch; it needs Interact and a rope.
    static void Well(GameObject room) => Door(room, "Well", 3, 0, 1, 1, "ToDestination", V(0, 0),
        t => { t.requiresInteraction = true; t.requiresRope = true; }, false);

    static GameObject MakePickUp(GameObject parent, string name, float x, float y, GameObject item, ManaPickupProperties values = null, bool interact = false, bool active = true)
    {
        // Tagged "PickUp"; item may be null, as for the prefab pickup and the chest's pickup.
        GameObject go = Obj(name, parent, x, y, "PickUp", active);
        Add<SpriteRenderer>(go);
        Box(go, 0.8f, 0.8f, true);
        Add<PickUp>(go, p => { p.item = item; p.manaProperties = values; p.requiresInteraction = interact; });
        // Every pickup carries an inactive TextCanvas holding one Text label.
        Label(Obj("TextCanvas", go, active: false), "Text");
        return go;
    }

    static GameObject Npc(GameObject room, string name, float x, float y, Dialogue dialogue)
    {
        // NPCs are tagged "NPC" and get a 1 by 1 solid box.
        GameObject npc = Obj(name, room, x, y, "NPC");
        Box(npc);
        Add<SpriteRenderer>(npc, r => r.sprite = Art(name.ToLower()));
        Add<NPCProperties>(npc, n => { n.headSprite = Art(name.ToLower() + " head"); n.dialogue = dialogue; });
        return npc;
    }

    static void Starter(GameObject room)
    {
        // Uses the field directly; it is already set when MakeAssets builds the starter room.
        Assets a = assets;
        MakePickUp(room, "Coin", 2, 2, a.coin, a.coinValue);
        MakePickUp(room, "Rope", 3, 2, a.rope);
        MakePickUp(room, "Mana", 4, 2, a.mana, a.manaValue);
        MakePickUp(room, "Health", 5, 2, a.health, a.healthValue);
        // The weapon is taken by walking over it, while the spell pickup needs an interaction.
        MakePickUp(room, "WeaponPickUp", 2, -2, a.weapons["Broadsword"]);
        MakePickUp(room, "SpellPickUp", 4, -2, a.spells["Ricochet"], interact: true);
        Npc(room, "Npc", -3, 0, a.testDialogue);
        // The chest is tagged "Treasure".
        GameObject chest = Obj("Chest", room, 0, 3, "Treasure");
        Box(chest);
        Add<SpriteRenderer>(chest, r => r.sprite = Art("chest"));
        Add<TreasureInfo>(chest, t =>
        {
            t.treasureType = "equipment"; t.openedSprite = Art("chest open");
            // Each table holds its items at weight 1: five weapons and seven spells.
            t.weaponDrops = Table(a.weapons.Values); t.spellDrops = Table(a.spells.Values);
        });
        // The chest's pickup starts inactive, holds no item and needs an interaction.
        MakePickUp(chest, "PickUp", 0, -1, null, interact: true, active: false);
        // The chest's looping particles start inactive.
        Add<ParticleSystem>(Obj("Particles", chest, active: false), p => p.loop = true);
        GameObject spikes = Obj("Spikes", room, -5, -3);
        Box(spikes, 1, 1, true);
        // The spikes are a trigger that does 1 damage.
        Add<GenericObstacle>(spikes, g => g.dmg = 1);
    }

    static void Shop(GameObject room)
    {
        // Two spawners, at x -2 and x 2, both at y 2.
        foreach (float x in new[] { -2f, 2f })
        {
            // ItemSpawners exists because Room makes it before calling fill.
            GameObject spawner = Obj("TreasureSpawner", room.transform.Find("ItemSpawners").gameObject, x, 2);
            Add<SpriteRenderer>(spawner);
            // Each spawner gets its own table of all twelve weapons and spells, and the pickup
            // prefab.
            Add<TreasureSpawner>(spawner, t => { t.drops = Table(assets.weapons.Values.Concat(assets.spells.Values)); t.pickUpPrefab = assets.pickUp; });
        }
        Npc(room, "ShopNpc", -5, 3, assets.shopDialogue);
    }

    // ---------------------------------------------------------------- scene 0: the splash
    static void BuildSplash()
    {
        // The splash is an image on a bare canvas; it needs no assets, so Get isn't called here.
        Add<UIFade>(Picture(Obj("Canvas"), "Splash", "splash").gameObject, f => { f.fadeInSpeed = 1; f.delay = 1; f.fadeOutSpeed = 1; });
    }

    // ---------------------------------------------------------------- scene 1: title screen and character select
    static void BuildMenus()
    {
        Assets a = Get();
        GameObject canvas = Obj("Canvas");
        GameObject title = Obj("TitleScreen", canvas);
        Add<UIVersionString>(Label(title, "VersionText").gameObject, v => v.version = a.version);
        GameObject changelog = Obj("ChangelogPanel", title, active: false);
        GameObject credits = Obj("CreditsPanel", title, active: false);
        // Both panels start inactive under the title screen.
        Add<LoadTextFromAsset>(Label(credits, "CreditsText").gameObject, l => l.textAsset = new TextAsset("Made by the game's developers"));
        UIShowChangelog panels = Add<UIShowChangelog>(title, u =>
        {
            u.changelogPanel = changelog; u.creditsPanel = credits; u.scrollBar = Obj("ScrollBar", changelog);
            u.changelogPanelTextObject = Label(changelog, "ChangelogText").gameObject;
            u.changelogText = new TextAsset("0.3.1: wells, a shop and the slime boss");
        });

        // The select screen starts inactive, under its own holder.
        GameObject css = Obj("CharacterSelect", Obj("CharacterSelectHolder", canvas), active: false);
        Add<CharacterSelectScreen>(css, c => { c.characters = a.characters; c.version = a.version; });
        GameObject character = Obj("Character", css);
        Picture(character, "Display");
        Label(character, "CharacterName");
        GameObject selectors = Obj("WeaponAndSpellSelectors", css);
        GameObject[] boxes = new GameObject[2], spellBoxes = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Only the first weapon box starts active.
            boxes[i] = Obj(i == 0 ? "FirstWep" : "SecondWep", selectors, active: i == 0);
            Picture(boxes[i], "Wep");
            // Each weapon box holds an inactive spell box.
            spellBoxes[i] = Picture(boxes[i], "Spell", active: false).gameObject;
        }
        // The ButtonStart is handed the second weapon box and both spell boxes.
        ButtonStart bs = Add<ButtonStart>(Obj("SpellEnableButton", css), b => { b.secondWep = boxes[1]; b.spellBox1 = spellBoxes[0]; b.spellBox2 = spellBoxes[1]; });
        // A Button on the same object calls EnableStartingSpells when clicked.
        Add<Button>(bs.gameObject).onClick.AddListener(bs.EnableStartingSpells);

        // Game.Click finds buttons with GameObject.Find, which skips inactive objects, so the
        // select screen's buttons can only be clicked once it is shown.
        Button(title, "Play", bs.EnterCSS);
        Button(title, "Quit", bs.QuitGame);
        Button(title, "Changelog", () => panels.ToggleChangelogPanel());
        Button(title, "Credits", panels.ToggleCreditsPanel);
        Button(character, "PrevCharacter", () => bs.ScrollCharacters(-1));
        Button(character, "NextCharacter", () => bs.ScrollCharacters(1));
        Button(boxes[0], "PrevWep1", () => bs.ScrollWep1(-1));
        Button(boxes[0], "NextWep1", () => bs.ScrollWep1(1));
        Button(boxes[1], "PrevWep2", () => bs.ScrollWep2(-1));
        Button(boxes[1], "NextWep2", () => bs.ScrollWep2(1));
        Button(spellBoxes[0], "PrevSpell1", () => bs.ScrollSpell1(-1));
        Button(spellBoxes[0], "NextSpell1", () => bs.ScrollSpell1(1));
        Button(spellBoxes[1], "PrevSpell2", () => bs.ScrollSpell2(-1));
        Button(spellBoxes[1], "NextSpell2", () => bs.ScrollSpell2(1));
        Button(css, "SecondWepButton", bs.EnableSecondStartingWep);
        Button(css, "Start", bs.StartGame);
    }

    // ---------------------------------------------------------------- scene 2: the game
    static void BuildGame()
    {
        // Scene 2 shares the same cached assets that scene 1 used.
        Assets a = Get();
        Add<CameraFollow>(Obj("Main Camera"));
        Obj("Rooms");

        // The player starts inactive and is handed to the level generator below as an object to
        // enable.
        GameObject player = Obj("Player", tag: "Player", active: false);
        Add<Rigidbody2D>(player);
        Box(player, 0.8f, 0.8f);
        Add<Animator>(player);
        Add<SpriteRenderer>(player, r => r.sprite = Art("player"));
        Add<player>(player, p =>
        {
            // maxHp and hp are both set to 12 by one chained assignment.
            p.moveSpeed = 5; p.maxHp = p.hp = 12; p.mana = 20; p.maxMana = 50; p.invulTimeMax = 1;
            p.headIcon = Art("player head"); p.noManaParticle = a.noMana; p.weaponGraphic = a.weaponGraphic; p.PickUpPrefab = a.pickUp;
            // The player starts with the sword and an empty second weapon slot, and with two empty
            // spell slots.
            p.weaponList = new[] { a.weapons["Sword"], null };
            p.spellList = new GameObject[2];
            p.dialogues = a.playerDialogues;
        });
        Add<LevelGenerator>(Obj("LevelGenerator"), g => { g.settings = a.settings; g.objectsToEnable = new[] { player }; });

        GameObject canvas = Obj("Canvas");
        GameObject stats = Obj("UIStats", canvas, active: false);
        // Each icon is a prefab holding one image with a sprite of the same name.
        GameObject Icon(string sprite) { GameObject go = Prefab(sprite); Add<Image>(go, i => i.sprite = Art(sprite)); return go; }
        Add<UIRenderHearts>(Obj("Hearts", stats), h =>
        {
            h.offset = 1; h.heartObject = Icon("heart"); h.emptyHeartObject = Icon("empty heart");
            h.oneHeartObject = Icon("quarter heart"); h.twoHeartObject = Icon("half heart"); h.threeHeartObject = Icon("three quarter heart");
        });
        Add<UIRenderStars>(Obj("Stars", stats), s => { s.offset = 1; s.manaStarObject = Icon("star"); s.emptyManaStarObject = Icon("empty star"); });
        GameObject collectibles = Obj("Collectibles", stats);
        Label(collectibles, "CoinText");
        Label(collectibles, "RopeText");
        Add<UICollectibles>(collectibles);
        GameObject equipment = Obj("Equipment", stats);
        GameObject weaponImage = Picture(equipment, "WepImg").gameObject;
        Picture(weaponImage, "WepIcon");
        // A fill of 0 makes Game.Status print the fill amount, since it is below 1.
        Picture(weaponImage, "FillImage", "cooldown").fillAmount = 0;
        Picture(Picture(equipment, "SpellImg").gameObject, "SpellIcon");
        Add<UpdateEquipmentDisplay>(equipment, u => u.emptyStats = Asset<EquipmentStats>(s => s.icon = Art("no spell")));
        Add<HeadIconScript>(Picture(stats, "HeadIcon").gameObject);

        // The boss bar, restart tip, game over text and win background all start inactive.
        GameObject bossBar = Obj("BossBar", canvas, active: false);
        Picture(bossBar, "BossBarFill", "boss hp");
        Label(bossBar, "BossBarText");
        Add<UIBossBar>(bossBar);
        Add<UIRestartTipText>(Label(canvas, "RestartTip", "Press X to restart", false).gameObject);
        Label(canvas, "GameOverText", "Game Over", false);
        Picture(canvas, "WinBg", "win background", false);

        // The box starts hidden; DialogueManager shows it only while lines remain in its queue.
        GameObject box = Obj("DialogueBox", canvas, active: false);
        Add<DialogueManager>(Obj("DialogueManager", canvas), d =>
        {
            d.npcData = a.npcData; d.dialogueBox = box;
            // The text and portrait are made inside the box, so they are hidden along with it.
            d.dialogueText = Label(box, "DialogueText"); d.portrait = Picture(box, "Portrait");
        });
    }
}
