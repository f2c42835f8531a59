/*
 * xUnit facts for pickups, drop tables, chests and the shop, played inside the generated starting
 * level. Room finds a spawned room under the "Rooms" object. Drop spawns a pickup prefab holding a
 * chosen item. Table builds a DropTable asset from (item, weight) pairs. The player walks onto
 * items with held movement inputs, or is moved there, and presses Interact where an item requires
 * it. Results are read from the player's coins, rope, mana, hp and weapon and spell lists.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ItemTests
{
    [Fact]
    public void Job29_TouchedPickupsGiveCoinsRopeManaAndHealth()
    {
        player p = Play.ToGame();
        Transform room = Room("StarterRoom(Clone)");
        // A permanent coin gives its coins but stays in the room, unlike the rope, which is taken.
        room.Find("Coin").GetComponent<PickUp>().permanent = true;
        (p.hp, p.mana) = (6, 45);
        Game.Step(20, "Vertical=1");
        Game.Step(55, "Horizontal=1");
        // The walk ends with 25 coins, 1 rope, mana 50 and hp 10, starting from hp 6 and mana 45.
        Assert.Equal((25, 1, 50, 10), (p.coins, p.rope, p.mana, p.hp));
        Assert.NotNull(room.Find("Coin"));
        Assert.Null(room.Find("Rope"));
        p.mana = 30;
        // Each drop gets its value from manaProperties: the health drop raises hp 10 → 12, and the
        // mana drop raises mana 30 → 40.
        Drop(Play.Assets.health, 5, 2).manaProperties = Play.Assets.healthValue;
        Drop(Play.Assets.mana, 5, 2).manaProperties = Play.Assets.manaValue;
        Game.Step(2);
        Assert.Equal((40, 12), (p.mana, p.hp));
    }

    [Fact]
    public void Job29_WeaponFillsSlot1ThenReplacesTheHeldOneAndDropsIt()
    {
        player p = Play.ToGame();
        var a = Play.Assets;
        p.transform.position = new Vector3(2, -2);
        Game.Step(2);
        // The Broadsword lying at (2, -2) goes into the empty slot 1, which becomes the held slot.
        Assert.Equal((a.weapons["Broadsword"], 1), (p.weaponList[1], p.weaponIndex));
        p.spellList[1] = a.spells["SSSR"];
        Drop(a.weapons["Bow"], 2, -2);
        Game.Step(2);
        // Slot 1 was full and held, so the Bow replaces the Broadsword there.
        Assert.Equal(new[] { a.weapons["Sword"], a.weapons["Bow"] }, p.weaponList);
        // The spell in that slot is cleared along with the weapon.
        Assert.Null(p.spellList[1]);
        PickUp old = Play.Roots("PickUp(Clone)").Single().GetComponent<PickUp>();
        // The replaced weapon is dropped as the only loose pickup, and it needs Interact to be
        // taken again.
        Assert.Equal((a.weapons["Broadsword"], true), (old.item, old.requiresInteraction));
    }

    [Fact]
    public void Job29_SpellNeedsInteractAndTheWeaponItIsFor()
    {
        player p = Play.ToGame();
        p.transform.position = new Vector3(4, -2);
        // Standing on the spell for two steps takes nothing, because spells need Interact.
        Game.Step(2);
        Assert.Null(p.spellList[0]);
        PickUp other = Drop(Play.Assets.spells["SSSR"], 4, -2);
        (other.requiresInteraction, other.price, p.coins) = (true, 23, 30);
        Game.Step(1, "Interact");
        // Interact takes the room's Ricochet into slot 0. SSSR is skipped while no Broadsword is
        // held, and no coins are spent.
        Assert.Equal(new[] { Play.Assets.spells["Ricochet"], null }, p.spellList);
        Assert.True(other && p.coins == 30);
    }

    [Fact]
    public void Job30_GetDropFollowsTheWeights()
    {
        Play.ToGame(1);
        var w = Play.Assets.weapons;
        DropTable t = Table((w["Bow"], 3), (w["Arching"], 1), (w["Boomerang"], 4));
        // Weights 3:1:4 over 800 draws expect 300, 100 and 400. The ranges allow ±45, ±35 and ±50.
        var n = Enumerable.Range(0, 800).Select(_ => t.GetDrop().name).GroupBy(s => s).ToDictionary(g => g.Key, g => g.Count());
        Assert.InRange(n["Bow"], 255, 345);
        Assert.InRange(n["Arching"], 65, 135);
        Assert.InRange(n["Boomerang"], 350, 450);
        // A single entry is drawn even when its weight is below 1.
        Assert.Equal(w["Bow"], Table((w["Bow"], 0.5f)).GetDrop());
    }

    [Fact]
    public void Job30_HeldGearIsUpgradedAndSpellsKeepToTheHeldWeapons()
    {
        player p = Play.ToGame(1);
        var a = Play.Assets;
        // Sets the Sword's upgradedVersions on the shared asset, so a table naming the Sword
        // yields Arching instead.
        a.weapons["Sword"].GetComponent<EquipmentProperties>().stats.upgradedVersions = Table((a.weapons["Arching"], 1));
        Assert.Equal(a.weapons["Arching"], Table((a.weapons["Sword"], 1)).GetDrop());
        DropTable spells = Table((a.spells["Ricochet"], 2), (a.spells["SSSR"], 1), (a.spells["Turret"], 1));
        // With only the Sword held, Ricochet is the only spell rolled. Turret and SSSR never come
        // up.
        Assert.Equal(new[] { "Ricochet" }, Rolls(spells));
        p.weaponList[1] = a.weapons["Broadsword"];
        // Holding a Broadsword in slot 1 adds SSSR. Missing it in all 20 rolls has a chance of
        // about (2/3)^20 ≈ 0.0003.
        Assert.Equal(new[] { "Ricochet", "SSSR" }, Rolls(spells));
    }

    [Fact]
    public void Job31_InteractOpensTheChestAndTakingThePrizeEndsItsParticles()
    {
        player p = Play.ToGame(1);
        Transform chest = Room("StarterRoom(Clone)").Find("Chest");
        // Fifteen steps of walking up bring the player to the chest.
        Game.Step(15, "Vertical=1");
        Game.Step(1, "Interact");
        PickUp prize = chest.Find("PickUp").GetComponent<PickUp>();
        // Opening the chest shows its prize and particles and switches its sprite.
        Assert.True(prize.gameObject.activeSelf && chest.Find("Particles").gameObject.activeSelf);
        Assert.Equal("chest open", chest.GetComponent<SpriteRenderer>().sprite.name);
        // The second Interact takes the prize. The extra step lets its removal show in the chest's
        // children.
        Game.Step(1, "Interact");
        Game.Step(1);
        Assert.Null(chest.Find("PickUp"));
        Assert.False(chest.Find("Particles").gameObject.activeSelf);
        Assert.Contains(prize.item, p.weaponList.Concat(p.spellList));
    }

    [Fact]
    public void Job32_ShopSellsPricedPickupsOnlyForEnoughCoins()
    {
        player p = Play.ToGame(1);
        Transform shop = Room("Shop(Clone)");
        Game.Step(1, "Vertical=1");
        p.transform.position = shop.position + new Vector3(-2, 1);
        Game.Step(3);
        // After three steps near the shop, every item spawner has been used up.
        Assert.Equal(0, shop.Find("ItemSpawners").childCount);
        // The ware is the only pickup left of the shop's centre.
        PickUp ware = Play.Roots("PickUp(Clone)").Select(g => g.GetComponent<PickUp>()).Single(w => w.transform.position.x < shop.position.x);
        Assert.InRange(ware.price, 20, 25);
        // The price label reads the price followed by " c".
        Assert.Equal(ware.price + " c", ware.transform.Find("TextCanvas/Text").GetComponent<Text>().text);
        // One coin short: Interact leaves the ware and the coins as they were.
        p.coins = ware.price - 1;
        Game.Step(1, "Interact");
        Assert.True(ware && p.coins == ware.price - 1);
        p.coins = 30;
        Game.Step(1, "Interact");
        Game.Step(1);
        Assert.False(ware);
        Assert.Equal(30 - ware.price, p.coins);
        Assert.Contains(ware.item, p.weaponList.Concat(p.spellList));
    }

    static Transform Room(string name) => Play.Find("Rooms").transform.Find(name);
    static string[] Rolls(DropTable t) => Enumerable.Range(0, 20).Select(_ => t.GetEquipmentDrop().name).Distinct().OrderBy(s => s).ToArray();

    static PickUp Drop(GameObject item, float x, float y)
    {
        PickUp pickUp = Play.Spawn(Play.Assets.pickUp, x, y).GetComponent<PickUp>();
        pickUp.item = item;
        return pickUp;
    }

    /// <summary>
    /// The configure callback fills the parallel entities and weights arrays, which keep the order
    /// of the pairs given.
    /// </summary>
    static DropTable Table(params (GameObject item, float weight)[] entries) => EngineHost.Asset<DropTable>(t =>
    {
        t.entities = entries.Select(e => e.item).ToArray();
        t.weights = entries.Select(e => e.weight).ToArray();
    });
}
