using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the equipped weapon and spell icons and the weapon's cooldown overlay.
/// </summary>
public class UpdateEquipmentDisplay : MonoBehaviour
{
    Image wepIcon, spellIcon;
    private player playerScript;

    Image wepIconFill, spellIconFill; // Wep is our main element, it dictates with spell we can and cannnot use

    public EquipmentStats emptyStats; // We use this when no spell is selected.

    // Start is called before the first frame update
    void Start()
    {
        wepIcon = GameObject.Find("WepIcon").GetComponent<Image>();
        wepIconFill = wepIcon.gameObject.transform.parent.Find("FillImage").GetComponent<Image>();
        spellIcon = GameObject.Find("SpellIcon").GetComponent<Image>();
        playerScript = GameObject.FindWithTag("Player").GetComponent<player>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateItemDisplay();
    }

    private void UpdateItemDisplay()
    {
        if (playerScript.weapon != null)
        {
            wepIcon.sprite = playerScript.weapon.GetComponent<EquipmentProperties>().stats.icon;
            wepIcon.transform.parent.GetComponent<Image>().color = new Color(1, 1, 1, 1); // WepImg

            // Update the weapon cooldown
            // The fill is the remaining cooldown over the reload time. For example, 0.5 of 2
            // seconds left gives 0.25.
            if (playerScript.weaponCooldowns[playerScript.weaponIndex] > 0)
            {
                wepIconFill.fillAmount = playerScript.weaponCooldowns[playerScript.weaponIndex] / playerScript.weapon.GetComponent<EquipmentProperties>().stats.weaponReloadTime;
            }
            else
            {
                wepIconFill.fillAmount = 0;
            }
        }
        else
        {
            wepIcon.transform.parent.GetComponent<Image>().color = new Color(255, 255, 255, 0); // WepImg
        }

        if (playerScript.spell != null)
        {
            spellIcon.sprite = playerScript.spell.GetComponent<EquipmentProperties>().stats.icon;
        }
        else
        {
            // With no spell equipped, the placeholder icon from emptyStats is shown.
            spellIcon.sprite = emptyStats.icon;
        }
    }
}
