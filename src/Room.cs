using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Room: spawns weighted enemies at its spawn points, switches its contents on and off as the hero
/// enters and leaves, and marks itself cleared when no enemies remain.
/// </summary>
public class Room : MonoBehaviour
{
    public bool hasNorthEntrance;
    public bool hasEastEntrance;
    public bool hasSouthEntrance;
    public bool hasWestEntrance;

    public bool isStarter;

    public bool hasWell;

    /// <summary>
    /// Room size in units, default 16 by 10.
    /// </summary>
    public int sizeX = 16;
    
    public int sizeY = 10;

    public DropTable enemyTable;

    [HideInInspector]
    public bool cleared;

    private player player;

    private GameObject bossBar;
    
    void Start() {
        player = GameObject.Find("Player").GetComponent<player>();
        bossBar = GameObject.Find("Canvas").transform.Find("BossBar").gameObject;

        SpawnEnemies();
    }

    /// <summary>
    /// Order is fixed as north, east, south, west, with only the open sides listed.
    /// </summary>
    public List<string> GetSides() { //returns something like { "north", "east", "south", "west" }
        List<string> sides = new List<string>();
        if (hasNorthEntrance) {
            sides.Add("north");
        }
        if (hasEastEntrance) {
            sides.Add("east");
        }
        if (hasSouthEntrance) {
            sides.Add("south");
        }
        if (hasWestEntrance) {
            sides.Add("west");
        }

        return sides;
    }
    
    // Update is called once per frame
    void Update()
    {
        CheckClearStatus();
    }

    void SpawnEnemies() {
        if (transform.Find("EnemySpawnPoints") != null) {
            foreach (Transform spawnPoint in transform.Find("EnemySpawnPoints").transform) {
                //spawns a number of enemies from the transforms of the EnemySpawnPoint
                GameObject enemy = enemyTable.GetDrop();
                Vector3 pos = spawnPoint.position;
                GameObject ins = Instantiate(enemy, pos, Quaternion.identity);
                ins.transform.parent = transform.Find("Enemies");

                // Enemies start inactive; ToggleEnemies wakes them when the hero enters.
                ins.SetActive(false); //a room wont have the player in it when its generated.
            }
        }
    }

    void CheckClearStatus() {
        // Runs every frame. An empty Enemies child marks the room cleared and lowers the boss
        // barrier, including for rooms that never had enemies. The boss bar is only hidden by the
        // player's room, so another cleared room leaves a fight's bar alone.
        if (gameObject.transform.Find("Enemies").childCount == 0) {
            cleared = true;
            if (player.GetRoom() == gameObject) {
                bossBar.GetComponent<UIBossBar>().DisableSelf();
            }
            transform.Find("RoomEdgesPlayer").gameObject.SetActive(false);
        }
        else { //only check if the player is in the room-- these checks are done once so we cant check that way
            if (player.GetRoom() == gameObject) {
                foreach (Transform enemy in transform.Find("Enemies")) {
                    if (enemy.gameObject.GetComponent<Enemy>().stats.boss) {
                        bossBar.SetActive(true);
                        bossBar.GetComponent<UIBossBar>().bossEnemy = enemy.gameObject;
                        transform.Find("RoomEdgesPlayer").gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    public void ToggleEnemies(bool state) {
        // Walks the children from last to first, matching them by exact name.
        for (int i = transform.childCount; i > 0; i--) {
            Transform childTrans = transform.GetChild(i - 1);
            if (childTrans.name == "Enemies") {
                foreach (Transform enemy in childTrans.transform) {
                    enemy.gameObject.SetActive(state);
                }
            }
            else if (childTrans.name == "RoomEdgesEnemies") {
                childTrans.gameObject.SetActive(state);
            }
            else if (childTrans.name == "ItemSpawners") {
                childTrans.gameObject.SetActive(state);
            }
        }
    }
}
