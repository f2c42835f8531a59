/*
 * Xunit tests that drive the running game through the Play and Game helpers. Each test advances
 * the game with Game.Step, which takes a step count and an optional input string such as
 * "Interact" or "Horizontal=-1". It then checks player position, sprite names, dialogue text and
 * the active scene. The Line helper joins the dialogue text and the portrait sprite name with "|",
 * so one string check covers both.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    [Fact]
    public void Job38_NpcShowsItsLinesOneByOneWithPortraits()
    {
        Play.ToGame();
        Game.Step(12, "Horizontal=-1");
        var shown = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            Game.Step(1, "Interact");
            // Records "-" when no dialogue box is found, so the fifth press shows that the
            // conversation has closed.
            shown.Add(Play.Find("Canvas/DialogueBox") ? Line() : "-");
        }
        Assert.Equal(new[] { "Testing, 123|npc head", "This is the second test line!|npc head",
            "After the next line, the dialogue will end.|npc head", "Got it.|player head", "-" }, shown);
    }

    [Fact]
    public void Job39_WellNeedsOneRopeThenStaysUsable()
    {
        player p = Play.ToGame(1);
        Transform room = Play.Find("Rooms").transform.Find("WellRoomWN(Clone)");
        Game.Step(1, "Horizontal=1");
        p.transform.position = new Vector3(17, 0);
        Game.Step(2);
        Game.Step(1, "Interact");
        // While the room's enemy remains, Interact leaves the player on the surface at x 17.7.
        Assert.Equal(17.7f, p.transform.position.x, 3);
        // Destroying the only enemy clears the room, so the later checks test the rope rule on its
        // own.
        Object.Destroy(room.Find("Enemies").GetChild(0).gameObject);
        Game.Step(2);
        Game.Step(1, "Interact");
        Assert.Equal("I'd need some rope to go down there.|player head", Line());
        Game.Step(1, "Interact");
        Game.Step(10);
        p.rope = 1;
        Game.Step(1, "Interact");
        // The tuple checks the position and the spent rope together: one Interact with one rope
        // lands at (0, -320) and leaves rope at 0.
        Assert.Equal((new Vector2(0, -320), 0), ((Vector2)p.transform.position, p.rope));
        Game.Step(1);
        Game.Step(1, "Horizontal=-1");
        Game.Step(1, "Interact");
        Assert.Equal(new Vector2(19, 0), (Vector2)p.transform.position);
        Game.Step(1);
        Game.Step(1, "Horizontal=1");
        Game.Step(1, "Interact");
        // The player goes back down with rope still at 0, so a well only asks for rope the first
        // time.
        Assert.Equal(new Vector2(0, -320), (Vector2)p.transform.position);
    }

    [Fact]
    public void Job39_ExitsAddTheirOffsetAndStayClosedUntilTheRoomIsCleared()
    {
        player p = Play.ToGame(1);
        Game.Step(65, "Horizontal=1");
        Assert.InRange(p.transform.position.x, 11, 13);
        Transform room = Play.Find("Rooms").transform.Find("WellRoomWN(Clone)");
        SpriteRenderer exit = room.Find("WExit").GetComponent<SpriteRenderer>();
        Game.Step(30, "Horizontal=-1");
        Assert.Equal("wexit closed", exit.sprite.name);
        // The closed west exit holds the player between 8.9 and 9.5 while an enemy is alive.
        Assert.InRange(p.transform.position.x, 8.9f, 9.5f);
        Object.Destroy(room.Find("Enemies").GetChild(0).gameObject);
        Game.Step(3);
        Assert.Equal("wexit open", exit.sprite.name);
        // Three steps after the enemy is destroyed, the sprite reads open and the player is at x 3
        // to 5.
        Assert.InRange(p.transform.position.x, 3, 5);
    }

    [Fact]
    public void Job40_VictoryFreezesFadesInPlaysTheEndingThenLoadsTheMenu()
    {
        player p = Play.ToGame();
        Transform boss = Play.Find("Rooms").transform.Cast<Transform>().First(r => r.name.StartsWith("BossRoom"));
        p.transform.position = boss.position;
        Game.Step(2);
        Object.Destroy(boss.Find("Enemies").GetChild(0).gameObject);
        Game.Step(2);
        Game.Step(40, "Vertical=-1"); // through the open VictoryExit, still holding down
        Assert.InRange(p.transform.position.y, 996, 997); // stopped by the victory room's south wall
        // Holds up for at most 80 steps and stops as soon as WinBg exists.
        for (int i = 0; i < 80 && !Play.Find("Canvas/WinBg"); i++) Game.Step(1, "Vertical=1");
        Game.Step(10, "Horizontal=1");
        // Ten steps of right input leave x at exactly 1600, so the player is frozen once the
        // victory screen starts.
        Assert.Equal(1600, p.transform.position.x);
        CanvasRenderer bg = Play.Find("Canvas/WinBg").GetComponent<CanvasRenderer>();
        Assert.InRange(bg.GetAlpha(), 0.05f, 0.15f);
        Game.Step(89);
        Assert.Null(Play.Find("Canvas/DialogueBox"));
        Game.Step(2); // 2 s after the trigger, give or take the float clock's rounding
        Assert.Equal(1, bg.GetAlpha());
        Assert.Equal(Play.Assets.npcData.lines["kiffieVictory1"] + "|no head", Line());
        Game.Step(1, "Interact");
        Game.Step(1, "Interact");
        // Two presses move to build index 2, and one more returns to index 1 with
        // CharacterInfoHolder removed.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Game.Step(1, "Interact");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Play.Find("CharacterInfoHolder"));
    }

    [Fact]
    public void Job41_ShortLivedObjectsGoAndTheCameraFollowsTheRoom()
    {
        player p = Play.ToGame();
        p.spellList[0] = Play.Assets.spells["Ricochet"];
        Game.Step(1, "Cast Spell");
        GameObject shown = Root("WeaponGraphic(Clone)");
        Game.Step(10);
        Assert.Equal("sword", shown.GetComponent<SpriteRenderer>().sprite.name);
        Game.Step(10);
        // Unity objects compare false once destroyed, so this checks the weapon graphic is gone by
        // step 20.
        Assert.False(shown);
        p.mana = 0;
        Game.Step(1, "Cast Spell");
        GameObject particle = Root("NoManaParticle(Clone)");
        Game.Step(20);
        Assert.True(particle);
        Game.Step(10);
        Assert.False(particle);
        Transform camera = Play.Find("Main Camera").transform;
        Assert.Equal(new Vector3(0, 0, -10), camera.position);
        p.transform.position = new Vector3(16, 0);
        Game.Step(2);
        // Moving the player to x 16 moves the camera to the same x, keeping its z of -10.
        Assert.Equal(new Vector3(16, 0, -10), camera.position);
    }

    [Fact]
    public void Job41_ParticleDespawnerRemovesItsObjectAfterItsTime()
    {
        Play.ToGame();
        ParticleDespawner d = new GameObject("Puff").AddComponent<ParticleDespawner>();
        d.despawnTime = 0.1f;
        Game.Step(4);
        Assert.True(d);
        Game.Step(2);
        // Alive after four steps and gone after six with a despawnTime of 0.1.
        Assert.False(d);
    }

    /// <summary>
    /// Single throws unless exactly one root object has this name.
    /// </summary>
    static GameObject Root(string name) => Play.Roots(name).Single();
    /// <summary>
    /// Reads the dialogue box's children directly, so callers use it only while the box is shown.
    /// </summary>
    static string Line() => Play.Find("Canvas/DialogueBox/DialogueText").GetComponent<Text>().text + "|" +
        Play.Find("Canvas/DialogueBox/Portrait").GetComponent<Image>().sprite.name;
}
