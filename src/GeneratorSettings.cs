/*
 * Tunable inputs for level generation, made as an asset from the editor menu: grid step sizes,
 * room counts, well limits and the drop table each kind of room is drawn from.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GeneratorSettings", menuName = "Scriptables/Temp/GeneratorSettings", order = 1)]
public class GeneratorSettings : ScriptableObject
{
    public int gridSizeX;
    public int gridSizeY;
    public int roomGenCount;

    public int minWells;
    public int maxWells;
    /// <summary>
    /// Compared against Random.Range(0, 100), so this is a percentage from 0 to 100.
    /// </summary>
    public float additionalWellChance;
    /// <summary>
    /// Both bounds are inclusive.
    /// </summary>
    public int wellRoomCountMax;
    public int wellRoomCountMin;

    public DropTable rooms;
    public DropTable starterRooms;
    public DropTable wellStarterRooms;
    public DropTable wellRooms;
    public DropTable wellEndRooms;
    public DropTable shops;
    public DropTable bossRooms;
    public DropTable victoryRooms;
}
