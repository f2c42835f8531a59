/*
 * Drives the character-select display. Start caches the portrait, name and icon components by
 * child path, then restores the saved selections, but only if the preferences file exists and its
 * SaveVersion matches. Each Update turns the indices edited by ButtonStart into the current
 * character, weapon and spell GameObjects and shows their icons. ButtonStart.StartGame reads those
 * GameObjects, so they reflect the state as of the last Update. Update indexes the lists without
 * bounds checks, so every index must stay within its list.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterSelectScreen : MonoBehaviour
{
    // Character Select Stuff
    private Image characterSpriteBox; // This is the BOX!
    private Image wepBox1Wep, wepBox2Wep, wepBox2Spell, wepBox1Spell;
    public TitleScreenCharacters characters;
    public GameObject currentWep1, currentWep2, currentWep1Spell, currentWep2Spell;
    public CharacterInfo currentCharacter;
    /// <summary>
    /// The indices point into characters.characterInfos, into that character's equipment, and into
    /// each chosen weapon's spell list, in that order of dependence.
    /// </summary>
    [HideInInspector] public int currentCharacterIndex , currentWep1Index , currentWep1SpellIndex , currentWep2Index , currentWep2SpellIndex;
    private Text characterNameObject;
    public bool secondWepEnabled, spellEnabled;

    // Save load stuff
    public versionInfo version;
    private string saveLocation;

    // Start is called before the first frame update
    void Start()
    {
        // ButtonStart.StartGame writes to the same path.
        saveLocation = version.GetSaveLocation("preferences"); // the preferences
        characterSpriteBox = transform.Find("Character").Find("Display").gameObject.GetComponent<Image>();
        wepBox1Wep = transform.Find("WeaponAndSpellSelectors").Find("FirstWep").Find("Wep").gameObject.GetComponent<Image>();
        wepBox1Spell = transform.Find("WeaponAndSpellSelectors").Find("FirstWep").Find("Spell").gameObject.GetComponent<Image>();

        wepBox2Wep = transform.Find("WeaponAndSpellSelectors").Find("SecondWep").Find("Wep").gameObject.GetComponent<Image>();
        wepBox2Spell = transform.Find("WeaponAndSpellSelectors").Find("SecondWep").Find("Spell").gameObject.GetComponent<Image>();

        characterNameObject = characterSpriteBox.gameObject.transform.parent.Find("CharacterName").gameObject.GetComponent<Text>();

        // The && stops early, so SaveVersion is read only when the file exists. On a mismatch, the
        // indices keep their default of 0.
        if (ES3.FileExists(saveLocation) && 
            ES3.Load<int>("SaveVersion", saveLocation) == version.saveVersion) // Make sure the saveVersion is right.
        {
            // The ButtonStart toggles flip the flags and also show the matching boxes, so the UI
            // is restored along with the state.
            ButtonStart bs = transform.Find("SpellEnableButton").GetComponent<ButtonStart>();
            // Update each variable accordingly
            currentCharacterIndex = ES3.Load<int>("CharacterIndex", saveLocation);
            currentWep1Index = ES3.Load<int>("Wep1Index", saveLocation);
            currentWep1SpellIndex = ES3.Load<int>("Wep1SpellIndex", saveLocation);
            currentWep2Index = ES3.Load<int>("Wep2Index", saveLocation);
            currentWep2SpellIndex = ES3.Load<int>("Wep2SpellIndex", saveLocation);

            // Only a true value triggers a call, because each call flips the flag rather than
            // setting it.
            if (ES3.Load<bool>("StartWithSecondWep", saveLocation))
            {
                bs.EnableSecondStartingWep();
            }
            if (ES3.Load<bool>("StartWithSpells", saveLocation))
            {
                bs.EnableStartingSpells();
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Update the current selected character
        currentCharacter = characters.characterInfos[currentCharacterIndex];

        // Update character displays
        characterSpriteBox.sprite = characters.characterInfos[currentCharacterIndex].sprite;
        characterNameObject.text = currentCharacter.characterName;

        // Get the updated weapons and spells
        currentWep1 = characters.characterInfos[currentCharacterIndex].equipment[currentWep1Index].weapon;
        // The spell index is read from the spell list of the weapon at currentWep1Index, not from
        // a shared list.
        currentWep1Spell = characters.characterInfos[currentCharacterIndex].equipment[currentWep1Index].spells.spells[currentWep1SpellIndex];

        // Weapon 2 and its spell are computed even when the second weapon is disabled. StartGame
        // decides whether to use them.
        currentWep2 = characters.characterInfos[currentCharacterIndex].equipment[currentWep2Index].weapon;
        currentWep2Spell = characters.characterInfos[currentCharacterIndex].equipment[currentWep2Index].spells.spells[currentWep2SpellIndex];

        // First weapon selection
        wepBox1Wep.sprite = currentWep1.GetComponent<EquipmentProperties>().stats.icon;
        wepBox1Spell.sprite = currentWep1Spell.GetComponent<EquipmentProperties>().stats.icon;

        // Second weapon slot
        wepBox2Wep.sprite = characters.characterInfos[currentCharacterIndex].equipment[currentWep2Index].weapon.GetComponent<EquipmentProperties>().stats.icon;
        wepBox2Spell.sprite = characters.characterInfos[currentCharacterIndex].equipment[currentWep2Index].spells.spells[currentWep2SpellIndex].GetComponent<EquipmentProperties>().stats.icon;
    }
}
