/*
 * Asset holding two counters: runs started and enemies killed.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Scriptables/Stats", order = 1)]
public class PlayerStats : ScriptableObject
{
    public int runsStarted;
    public int enemiesKilled;
}
