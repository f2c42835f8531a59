using UnityEngine;

[CreateAssetMenu(fileName = "EnemyStats", menuName = "Scriptables/EnemyStats", order = 1)]
public class EnemyStats : ScriptableObject
{
    public string friendlyName; //shown on the boss bar
    public int maxHp;
    public int hp;
    public float speed;
    public float newMoveDelay;
    /// <summary>
    /// Scales the invulnerability time of every hit taken, e.g. 0.5 halves it.
    /// </summary>
    public float invulReceivedMultiplier = 1;
    public bool boss;
}
