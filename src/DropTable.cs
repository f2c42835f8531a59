using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "DropTable", menuName = "Scriptables/DropTable", order = 1)]
public class DropTable : ScriptableObject
{
    public GameObject[] entities;
    public float[] weights;

    public Dictionary<GameObject, float> drops = new Dictionary<GameObject, float>();

    /// <summary>
    /// Weights pair with entities by index. A duplicate entity throws, and a null entity cannot be
    /// used as a dictionary key.
    /// </summary>
    void OnEnable() {
        int i = 0;
        foreach (GameObject drop in entities) {
            drops.Add(drop, weights[i]);
            i++;
        }
    }

    public GameObject GetEquipmentDrop() {
        //returns a drop of equipment that the player doesnt currently have...
        GameObject equipment;
        // Retries up to about 25 times, counting up to two per pass, then returns the last roll
        // anyway.
        int attempts = 0;
        player playerRef = GameObject.FindWithTag("Player").GetComponent<player>();
        do {
            equipment = GetDrop();
            EquipmentProperties properties = equipment.GetComponent<EquipmentProperties>();

            if (properties.stats.type == "Spell") {
                if (System.Array.Exists(playerRef.spellList, thing => thing == equipment)) {
                    if (properties.stats.upgradedVersions != null) {
                        //the equipment has upgraded stats
                        //return a random roll from the upgraded pool.
                        equipment = properties.stats.upgradedVersions.GetDrop();
                    }
                    break;
                }
                else {
                    if (playerRef.GetCurrentWeaponTypes().Contains(properties.stats.weaponRequired)) {
                        //selected spell's type must match the same type as the player has for a weapon. (only allows spells gotten on mainweapon to be used)
                        break;
                    }
                    attempts += 1;
                }
            }
            else { //if its a weapon, otherwise...
                if (System.Array.Exists(playerRef.weaponList, thing => thing == equipment)) {
                    if (properties.stats.upgradedVersions != null) {
                        //the equipment has upgraded stats
                        //return a random roll from the upgraded pool.
                        equipment = properties.stats.upgradedVersions.GetDrop();
                    }
                }
                break;
            }
            attempts += 1;

        } while (attempts <= 25);

        return equipment; //returns the last equipment/whatever the upgraded drop is.
    }

    public GameObject GetDrop() {
        //returns an item's prefab value.
        float maxWeight = 0;
        foreach (float weight in weights) {
            maxWeight += weight;
        }

        // Rolls between 0 and the weight total, then subtracts each weight in dictionary order
        // until reaching 0 or less. For weights 3 and 2, a roll of 4 lands on the second entry.
        float selectedValue = Random.Range(0f, maxWeight);
        foreach (GameObject item in drops.Keys) {
            selectedValue -= drops[item];
            if (selectedValue <= 0) {
                player playerRef = GameObject.FindWithTag("Player").GetComponent<player>();
                // Gear the player already holds is swapped for a roll from its upgrade table, when
                // one is set.
                if (playerRef.weaponList.Contains(item) || playerRef.spellList.Contains(item)) {
                    //the player has this weapon, increase the roll to something else
                    //- give an upgraded version of the weapon if it exists.
                    DropTable upgradedVersions = item.GetComponent<EquipmentProperties>().stats.upgradedVersions;
                    if (upgradedVersions != null) {
                        return upgradedVersions.GetDrop();
                    }
                }
                return item; //doesnt require upgrade so equip normally
            }
        }

        return null;
    }
}
