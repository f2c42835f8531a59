/*
 * Starts the game at the splash or on the title screen and clicks through the menus. The tests
 * check splash timing, the version text, the changelog and credits panels, scrolling and toggles
 * on the character select, and choices saved with ES3 and restored on the next run. They also
 * check that the chosen loadout reaches the level and survives a restart, and that winning drops
 * it. Select opens the character select, and Indices reads its five indices in a fixed order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job01_SplashHandsOverToTheTitleScreen()
    {
        Game.Start(1);
        Assert.NotNull(GameObject.Find("Splash").GetComponent<UIFade>());
        CanvasRenderer splash = GameObject.Find("Splash").GetComponent<CanvasRenderer>();
        // One second each, at 50 frames a second: fading in, held, fading out.
        Game.Step(25);
        // After 25 frames the splash is half faded in.
        Assert.Equal(0.5f, splash.GetAlpha(), 1);
        Game.Step(50);
        Assert.Equal(1f, splash.GetAlpha());
        // Halfway through fading out, still on scene 0. 29 more frames, 154 in all, load the title
        // screen.
        Game.Step(50);
        Assert.Equal(0.5f, splash.GetAlpha(), 1);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Game.Step(29);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GameObject.Find("TitleScreen"));
    }

    [Fact]
    public void Job02_VersionStringShowsTheVersion()
    {
        Play.ToMenus();
        Assert.Equal("Version 0.3.1 - Pine Woods\nDev Build 7", GameObject.Find("VersionText").GetComponent<Text>().text);
    }

    [Fact]
    public void Job03_ChangelogAndCreditsTogglePanelsWithTheirTexts()
    {
        Play.ToMenus();
        Game.Click("Changelog");
        Assert.Equal("0.3.1: wells, a shop and the slime boss", Play.Find("ChangelogText").GetComponent<Text>().text);
        // A second click closes the panel.
        Game.Click("Changelog");
        Assert.Null(Play.Find("ChangelogPanel"));
        // Opening the credits closes the changelog.
        Clicks("Changelog", "Credits");
        Assert.Null(Play.Find("ChangelogPanel"));
        Assert.Equal("Made by the game's developers", Play.Find("CreditsText").GetComponent<Text>().text);
        Game.Click("Credits");
        Assert.Null(Play.Find("CreditsPanel"));
    }

    [Fact]
    public void Job04_PlayShowsTheSelectAndQuitQuits()
    {
        Play.ToMenus();
        // Quit only sets a flag, so the screen can still be used afterwards.
        Game.Click("Quit");
        Assert.True(EngineHost.quitRequested);
        Select();
        Assert.Null(Play.Find("TitleScreen"));
        Assert.NotNull(Play.Find("CharacterSelect"));
    }

    [Fact]
    public void Job05_ScrollingShowsTheNextCharacterAndWeapon()
    {
        Select();
        Clicks("NextCharacter", "NextWep1");
        Assert.Equal("Rook", Play.Find("CharacterName").GetComponent<Text>().text);
        Assert.Equal("rook", Sprite("Character/Display"));
        Assert.Equal("broadsword icon", Sprite("WeaponAndSpellSelectors/FirstWep/Wep"));
    }

    [Fact]
    public void Job05_ScrollersWrapAndANewWeaponResetsItsSpell()
    {
        CharacterSelectScreen css = Select();
        // Prev from index 0 wraps to the last entry: PrevCharacter gives 1 and PrevWep2 gives 4.
        // Two PrevWep1 clicks give 3, and PrevSpell1 stays 0 on a one-spell list.
        Clicks("SecondWepButton", "SpellEnableButton", "PrevCharacter", "PrevWep1", "PrevWep1", "PrevWep2", "PrevSpell1");
        Assert.Equal(new[] { 1, 3, 1, 4, 0 }, Indices(css));
        Game.Click("NextSpell1");
        Assert.Equal(0, css.currentWep1SpellIndex);
        // Another character starts from its first weapons and spells, as its lists may be shorter.
        Clicks("NextCharacter", "NextWep1", "NextWep2");
        // NextCharacter wraps back to 0 and resets weapons and spells before the two Next clicks.
        Assert.Equal(new[] { 0, 1, 0, 1, 0 }, Indices(css));
        // Spell 2 follows weapon 2's list (Bow: 2 spells), not weapon 1's (Broadsword: 1).
        Clicks("NextSpell1", "NextWep2", "NextWep2", "PrevSpell2");
        Assert.Equal(new[] { 0, 1, 0, 3, 1 }, Indices(css));
        Assert.Equal("turret icon", Sprite("WeaponAndSpellSelectors/SecondWep/Spell"));
        Game.Click("NextSpell2");
        // Spell 2 wraps from the end of its list back to 0.
        Assert.Equal(0, css.currentWep2SpellIndex);
        // A new weapon 2 resets its spell index to 0.
        Clicks("NextSpell2", "NextWep2");
        Assert.Equal(new[] { 0, 1, 0, 4, 0 }, Indices(css));
    }

    [Fact]
    public void Job06_TogglesShowAndHideTheirBoxes()
    {
        CharacterSelectScreen css = Select();
        Transform boxes = css.transform.Find("WeaponAndSpellSelectors");
        // Each toggle flips its flag and shows or hides its boxes; a second round turns everything
        // off.
        Clicks("SecondWepButton", "SpellEnableButton");
        Assert.True(css.secondWepEnabled && css.spellEnabled);
        Assert.True(boxes.Find("SecondWep").gameObject.activeSelf);
        Assert.True(boxes.Find("FirstWep/Spell").gameObject.activeSelf && boxes.Find("SecondWep/Spell").gameObject.activeSelf);
        Clicks("SecondWepButton", "SpellEnableButton");
        Assert.False(css.secondWepEnabled || css.spellEnabled);
        Assert.False(boxes.Find("SecondWep").gameObject.activeSelf);
        Assert.False(boxes.Find("FirstWep/Spell").gameObject.activeSelf || boxes.Find("SecondWep/Spell").gameObject.activeSelf);
    }

    [Fact]
    public void Job07_ChoicesAreRestoredOnTheNextRun()
    {
        Select();
        // Start saves the choices.
        Clicks("NextCharacter", "NextWep1", "NextWep1", "NextWep1", "SpellEnableButton", "NextSpell1", "SecondWepButton", "PrevWep2", "Start");
        // The preferences live under HOME/Documents, joined with a forward slash.
        string prefs = Play.Assets.version.GetSaveLocation("preferences");
        Assert.StartsWith(Path.Combine(Play.Home, "Documents") + "/", prefs);
        Assert.True(File.Exists(prefs));
        // keepHome reuses the folder, so the saved choices are loaded.
        CharacterSelectScreen css = Select(keepHome: true);
        Assert.Equal(new[] { 1, 3, 1, 4, 0 }, Indices(css));
        Assert.True(css.secondWepEnabled && css.spellEnabled);
        // PrevSpell2 exists only when both the second weapon and spells are enabled.
        Assert.NotNull(Play.Find("PrevSpell2"));
        Assert.Equal("turret icon", Sprite("WeaponAndSpellSelectors/FirstWep/Spell"));
    }

    [Fact]
    public void Job07_AnotherSaveVersionKeepsTheDefaultsAndSaveLocations()
    {
        Select();
        Clicks("NextCharacter", "SecondWepButton", "Start");
        versionInfo version = Play.Assets.version;
        string prefs = version.GetSaveLocation("preferences");
        // A different SaveVersion makes the menu ignore the saved choices and keep its defaults.
        ES3.Save("SaveVersion", version.saveVersion + 1, prefs);
        CharacterSelectScreen css = Select(keepHome: true);
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Indices(css));
        Assert.False(css.secondWepEnabled);
        Assert.Null(Play.Find("NextWep2"));
        Assert.Equal(Path.GetDirectoryName(prefs), version.GetSaveLocation("folder"));
        Assert.DoesNotContain("\\", prefs);
        Assert.Null(version.GetSaveLocation("settings"));
    }

    [Fact]
    public void Job08_StartCarriesTheLoadoutThroughARestart()
    {
        Select();
        Clicks("NextWep1", "SecondWepButton", "PrevWep2", "SpellEnableButton", "Start");
        Game.Step(2);
        // Weapon slots come first, then spell slots.
        AssertLoadout("Broadsword", "Boomerang", "SSSR", "Forking");
        // A restart from death must keep the same loadout.
        Play.Player.hp = 0;
        Game.Step(2, "X");
        Game.Step(2);
        Assert.Equal(12, Play.Player.hp);
        AssertLoadout("Broadsword", "Boomerang", "SSSR", "Forking");
    }

    [Fact]
    public void Job08_SecondWeaponAndSpellsOnlyWhenEnabled()
    {
        Select();
        Clicks("NextWep2", "SpellEnableButton", "NextSpell1", "Start");
        Game.Step(2);
        // A disabled second weapon leaves its slot null, and weapon 2's spell is empty too.
        AssertLoadout("Sword", null, "Ricochet", null);
        Select();
        Clicks("SecondWepButton", "NextWep2", "Start");
        Game.Step(2);
        AssertLoadout("Sword", "Broadsword", null, null);
    }

    [Fact]
    public void Job08_TheVictoryDropsTheLoadout()
    {
        Play.ToGame();
        Assert.NotNull(Play.Find("CharacterInfoHolder"));
        // Standing by the victory room; three interacts end the run and return to the title scene.
        Play.Player.transform.position = new Vector3(1600, 1002);
        Game.Step(110);
        for (int i = 0; i < 3; i++) Game.Step(1, "Interact");
        Game.Step(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Play.Find("CharacterInfoHolder"));
    }

    [Fact]
    public void Job42_HexagonalRuleTileReportsItsTypeArgument()
    {
        // The tile reports its generic argument as its neighbour type.
        HexagonalRuleTile tile = EngineHost.Asset<HexagonalRuleTile<Room>>(null);
        Assert.Equal(typeof(Room), tile.m_NeighborType);
    }

    static CharacterSelectScreen Select(bool keepHome = false)
    {
        Play.ToMenus(1, keepHome);
        Game.Click("Play");
        return Play.Find("CharacterSelect").GetComponent<CharacterSelectScreen>();
    }

    static void Clicks(params string[] names)
    {
        foreach (string name in names) Game.Click(name);
    }

    /// <summary>
    /// Order: character, weapon 1, weapon 1's spell, weapon 2, weapon 2's spell.
    /// </summary>
    static int[] Indices(CharacterSelectScreen c) =>
        new[] { c.currentCharacterIndex, c.currentWep1Index, c.currentWep1SpellIndex, c.currentWep2Index, c.currentWep2SpellIndex };

    /// <summary>
    /// The path is taken from the CharacterSelect object, such as "Character/Display".
    /// </summary>
    static string Sprite(string path) => Play.Find("CharacterSelect").transform.Find(path).GetComponent<Image>().sprite.name;

    static void AssertLoadout(params string[] names)
    {
        player p = Play.Player;
        // Empty slots show up as null names.
        Assert.Equal(names, p.weaponList.Concat(p.spellList).Select(g => g?.name));
    }
}
