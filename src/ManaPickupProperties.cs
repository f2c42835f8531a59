/*
 * Asset holding mana, health and coin amounts; Init sets only mana and returns this same instance.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManaPickup", menuName = "Scriptables/ManaPickUp", order = 1)]
public class ManaPickupProperties : ScriptableObject
{
    public int manaValue;
    public int healthValue;
    public int coinValue;

    public ManaPickupProperties Init(int value)
    {
        this.manaValue = value;
        return this;
    }
}
