/*
 * Button handlers for the title and character-select screens. Each call looks up the
 * CharacterSelectScreen under CharacterSelectHolder and edits its selection indices and toggle
 * flags in place. CharacterSelectScreen's Update then reads those indices every frame to rebuild
 * the chosen weapons, spells and icons. The scroll methods wrap an index within the length of the
 * list it points into, and reset any indices that depend on it. StartGame writes the indices and
 * flags to the preferences file with ES3, builds a loadout object that survives the scene change,
 * and loads scene 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonStart : MonoBehaviour
{
    /// <summary>
    /// UI objects that the two toggle methods show or hide, kept in step with secondWepEnabled and
    /// spellEnabled.
    /// </summary>
    public GameObject secondWep, spellBox1, spellBox2;

    /// <summary>
    /// Saves the choices for the next visit, then hands the loadout to scene 2 on an object that
    /// survives scene loads: the second weapon only when enabled, the spells only when enabled.
    /// </summary>
    public void StartGame()
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        // CharacterSelectScreen.Start reads the same preferences file. It restores these values
        // only when the stored SaveVersion equals its own, so a file written under another save
        // version is ignored.
        string saveLocation = css.version.GetSaveLocation("preferences");
        ES3.Save("SaveVersion", css.version.saveVersion, saveLocation);
        ES3.Save("CharacterIndex", css.currentCharacterIndex, saveLocation);
        ES3.Save("Wep1Index", css.currentWep1Index, saveLocation);
        ES3.Save("Wep1SpellIndex", css.currentWep1SpellIndex, saveLocation);
        ES3.Save("Wep2Index", css.currentWep2Index, saveLocation);
        ES3.Save("Wep2SpellIndex", css.currentWep2SpellIndex, saveLocation);
        ES3.Save("StartWithSecondWep", css.secondWepEnabled, saveLocation);
        ES3.Save("StartWithSpells", css.spellEnabled, saveLocation);

        GameObject holder = new GameObject("CharacterInfoHolder");
        CharacterInfoHolder loadout = holder.AddComponent<CharacterInfoHolder>();
        // Slot 0 always gets the first weapon. Slot 1 and the spell slots keep whatever
        // CharacterInfoHolder starts with unless a toggle is on.
        loadout.weaponList[0] = css.currentWep1;
        if (css.secondWepEnabled)
        {
            loadout.weaponList[1] = css.currentWep2;
        }
        if (css.spellEnabled)
        {
            loadout.spellList[0] = css.currentWep1Spell;
            // A second spell is given only when slot 1 holds a weapon. With spells on but the
            // second weapon off, spell slot 1 is null.
            loadout.spellList[1] = loadout.weaponList[1] != null ? css.currentWep2Spell : null;
        }
        // Without this, the holder would be destroyed by the LoadScene below. VictoryTransition
        // destroys it by name when returning to the menu.
        DontDestroyOnLoad(holder);

        // Loads by build index, so it depends on the order of scenes in the build settings.
        SceneManager.LoadScene(2);
    }

    public void EnterCSS()
    {
        GameObject.Find("TitleScreen").SetActive(false);
        // GameObject.Find only returns active objects, so the inactive CharacterSelect is reached
        // through its holder with transform.Find, which also searches inactive children.
        GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.SetActive(true);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    // CHARACTER SELECTIONS
    public void ScrollCharacters(int scrollValue)
    {
        // Wraps around at both ends. With 3 characters, scrolling +1 from index 2 gives 0, and
        // scrolling -1 from 0 gives 2. The weapon and spell indices go back to 0, since the new
        // character's lists may be shorter.
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        int newIndex = css.currentCharacterIndex + scrollValue;
        if (newIndex >= css.characters.characterInfos.Count)
        {
            newIndex = 0;
        }
        else if (newIndex < 0)
        {
            newIndex = css.characters.characterInfos.Count - 1;
        }
        css.currentCharacterIndex = newIndex;
        css.currentWep1Index = css.currentWep1SpellIndex = css.currentWep2Index = css.currentWep2SpellIndex = 0;
    }

    // Weapon And Spell Selection
    private void ScrollWep(ref int indexToScroll, int scrollInt)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        // The index wraps within the current character's equipment list. With 4 entries, 3 + 1
        // gives 0, and 0 - 1 gives 3. currentCharacter is set in CharacterSelectScreen.Update, so
        // it is the character shown on the last frame.
        indexToScroll = indexToScroll + scrollInt;
        if (indexToScroll >= css.currentCharacter.equipment.Count)
        {
            indexToScroll = 0;
            return;
        }
        else if (indexToScroll < 0)
        {
            indexToScroll = css.currentCharacter.equipment.Count - 1;
        }
    }
    public void ScrollWep1(int addIndex)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        // The ref points straight at the component's public field, so the wrapped value is stored
        // there with no copy back.
        ScrollWep(ref css.currentWep1Index, addIndex);
        // The new weapon's spell list may be shorter than the old one, and Update indexes into it
        // directly.
        css.currentWep1SpellIndex = 0; // Reset spell
    }
    public void ScrollWep2(int addIndex)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        ScrollWep(ref css.currentWep2Index, addIndex);
        css.currentWep2SpellIndex = 0;
    }
    private void ScrollSpell(ref int indexToScroll, int scrollInt, int wepIndex)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        indexToScroll = indexToScroll + scrollInt;
        // The bound is the spell list of the weapon at wepIndex, because each weapon carries its
        // own spells.
        if (indexToScroll >= css.currentCharacter.equipment[wepIndex].spells.spells.Count)
        {
            indexToScroll = 0;
            return;
        }
        else if (indexToScroll < 0)
        {
            indexToScroll = css.currentCharacter.equipment[wepIndex].spells.spells.Count - 1;
        }
    }
    public void ScrollSpell1(int addIndex)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        // Passing currentWep1Index ties spell slot 1 to the spell list of the first chosen weapon.
        ScrollSpell(ref css.currentWep1SpellIndex, addIndex, css.currentWep1Index);
    }
    public void ScrollSpell2(int addIndex)
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelectHolder").transform.Find("CharacterSelect").gameObject.GetComponent<CharacterSelectScreen>();
        ScrollSpell(ref css.currentWep2SpellIndex, addIndex, css.currentWep2Index);
    }

    // Settings stuff
    public void EnableSecondStartingWep()
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelect").GetComponent<CharacterSelectScreen>();
        // Flips the flag and the matching UI object together. CharacterSelectScreen.Start calls
        // this only when the saved value is true.
        if (css.secondWepEnabled)
        {
            css.secondWepEnabled = false;
            secondWep.SetActive(false);
        }
        else
        {
            css.secondWepEnabled = true;
            secondWep.SetActive(true);
        }
    }
    public void EnableStartingSpells()
    {
        CharacterSelectScreen css = GameObject.Find("CharacterSelect").GetComponent<CharacterSelectScreen>();
        // Both spell boxes share the single spellEnabled flag.
        if (css.spellEnabled)
        {
            css.spellEnabled = false;
            spellBox1.SetActive(false);
            spellBox2.SetActive(false);
        }
        else
        {
            css.spellEnabled = true;
            spellBox1.SetActive(true);
            spellBox2.SetActive(true);
        }
    }
}
