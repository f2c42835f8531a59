using UnityEngine;

public class roomInfo : MonoBehaviour
{
    public int sizeX = 10;
    public int sizeY = 8;

    //"north","east","south","west"
    public string entrance;
    public string exit;

    //whether or not the room has a well and is supposed to spawn it's own level
    public bool starterRoom;
    public bool hasWell;
    public GameObject[] possibleEnemies;
    public Vector3[] possibleSpawns;

    player player;

    public bool cleared;

    GameObject bossBar;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<player>();
        bossBar = GameObject.Find("Canvas").transform.Find("BossBar").gameObject;

        SpawnEnemies();
    }

    void Update()
    {
        CheckClearStatus();
    }

    private void SpawnEnemies()
    {
        foreach (Vector3 spawn in possibleSpawns)
        {
            // One random enemy for each spawn point, placed relative to the room. Enemies start
            // inactive until ToggleEnemies turns them on.
            GameObject enemy = Instantiate(possibleEnemies[Random.Range(0, possibleEnemies.Length)], transform.position + spawn, Quaternion.identity);
            enemy.transform.parent = gameObject.transform.Find("Enemies");
            enemy.SetActive(false);
        }
    }

    //Checks to see if room is cleared
    void CheckClearStatus()
    {
        // A room with no enemy children counts as cleared, including one that never had spawn
        // points. Only the player's room hides the boss bar.
        if (gameObject.transform.Find("Enemies").childCount == 0)
        {
            cleared = true;

            if (player.GetRoom() == gameObject)
            {
                bossBar.GetComponent<UIBossBar>().DisableSelf();
            }
            transform.Find("RoomEdgesPlayer").gameObject.SetActive(false);
        }
        else
        {
            if (player.GetRoom() == gameObject)
            {
                foreach (Transform enemy in this.transform.Find("Enemies"))
                {
                    // The bar shows the last boss found among the children. Every enemy must have
                    // an Enemy.
                    if (enemy.gameObject.GetComponent<Enemy>().stats.boss)
                    {
                        bossBar.SetActive(true);
                        bossBar.GetComponent<UIBossBar>().bossEnemy = enemy.gameObject;
                        transform.Find("RoomEdgesPlayer").gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    public void ToggleEnemies(bool state)
    {
        // Counts down through the children by index, so all of them are visited.
        for (int i = transform.childCount; i > 0; i--)
        {
            Transform child = transform.GetChild(i - 1);
            if (child.name == "Enemies")
            {
                foreach (Transform enemy in child.transform)
                {
                    enemy.gameObject.SetActive(state);
                }
            }
            else if (child.name == "RoomEdgesEnemies")
            {
                child.gameObject.SetActive(state);
            }
            else if (child.name == "ItemSpawners")
            {
                child.gameObject.SetActive(state);
            }
        }
    }
}
