using UnityEngine;

[CreateAssetMenu(fileName = "EquipmentStats", menuName = "Scriptables/EquipmentStats", order = 1)]
public class EquipmentStats : ScriptableObject
{
    //classifiers
    public string type; //eg. weapon, spell, statusdrink
    public string category; //eg. sword, staff, water progel
    public string weaponRequired; //eg for spells...
    public Sprite icon;
    public DropTable upgradedVersions;
    public int minCoinCost; //generate price value within these values...
    public int maxCoinCost;

    //stats
    public int damage;
    
    public int manaCost;
    public float attackCooldownInflicted;
    public float knockback;
    public float stuckTime = 0.2f;
    public float invulTimeInflicted = 0.5f;
    public float weaponReloadTime;
    
    //attack phases
    public float startupTime; //the time before any attack ensues
    public float useTime; //the time when the weapon is active.
    public float endTime; //the time when there is "punishment" and to warn other ppl that they cant use the weapon
    public bool usePhaseSystem; //whether to use the phase system or not.
    public bool autoCalculateAttackCD; //if the phase system is being used this has to be true..?
    public int phase;

    private void RecalculateStats(EquipmentStats newStats) {

    }

    void OnEnable() {
        //fires when the object is instantiating...?
        if (usePhaseSystem && autoCalculateAttackCD) {
            // Also stores the phase sum on the asset; GetAttackCooldown computes the same sum
            // again.
            attackCooldownInflicted = startupTime + useTime + endTime;
        }
    }

    /// <summary>
    /// With both flags set, the cooldown is startup + use + end, e.g. 0.1 + 0.2 + 0.3 = 0.6
    /// seconds.
    /// </summary>
    public float GetAttackCooldown() {
        if (usePhaseSystem && autoCalculateAttackCD) {
            return startupTime + useTime + endTime;
        }
        else {
            return attackCooldownInflicted;
        }
    }
}
