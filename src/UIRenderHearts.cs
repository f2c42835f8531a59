using UnityEngine;

/// <summary>
/// Rebuilds the heart row every frame. Each heart is worth 4 hp.
/// </summary>
public class UIRenderHearts : MonoBehaviour
{
    private player player;
    public int offset;
    public GameObject heartObject, emptyHeartObject, oneHeartObject, twoHeartObject, threeHeartObject;

    // Start is called before the first frame update
    void Start()
    {
        this.player = GameObject.FindWithTag("Player").GetComponent<player>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateUIStats();
    }

    void UpdateUIStats() // This is a pretty shit function, but i trust it, long as ya set the prefabs correctly.
    {
        // First clear all the old hearts
        foreach (Transform obj in GameObject.Find("Hearts").transform)
        {
            Destroy(obj.gameObject);
        }


        // Next put the amount of hearts that are there, do a floor calculation for how many there are on screen
        Vector3 buffer = new Vector3(offset, 0, 0);
        Vector3 objectSizeIter = Vector3.zero;
        
        // Generate the amount of full health hearts
        GameObject tmpFull = heartObject, tmpEmpty = emptyHeartObject;
        GameObject tmpSpawned;
        // For example, hp 10 gives 2 full hearts.
        for (int i = player.hp/4; i > 0; i --) // HP/4 is the amount of full-hearts
        {
            tmpSpawned = Instantiate(heartObject, Vector3.zero + objectSizeIter, Quaternion.identity);
            tmpSpawned.transform.SetParent(GameObject.Find("Hearts").transform, false);
            objectSizeIter += buffer;
        }

        // Then we create a hp % 4 heart peice, THIS SHOULD BE OVER 0!!!!. Designed to create a half heart and a quarter heart, but i'm too lazy.
        int remainder = player.hp % 4;
        if (remainder != 0)
        {
            tmpFull = emptyHeartObject; // empty by default
            switch (remainder)
            {
                case 1: // One heart
                    tmpFull = oneHeartObject;
                    break;
                case 2: // Two hearts
                    tmpFull = twoHeartObject;
                    break;
                case 3: // Three hearts
                    tmpFull = threeHeartObject;
                    break;
            }
            tmpSpawned = Instantiate(tmpFull, Vector3.zero + objectSizeIter, Quaternion.identity);
            tmpSpawned.transform.SetParent(GameObject.Find("Hearts").transform, false);
            objectSizeIter += buffer;
        }
        
        // create the missing health with empty hearts (from where we left off)
        for (int i = (player.maxHp-player.hp)/4; i > 0; i--) // Maxhp - hp is the amount missing, amount of empty hearts to make
        {
            tmpSpawned = Instantiate(tmpEmpty, Vector3.zero + objectSizeIter, Quaternion.identity);
            tmpSpawned.transform.SetParent(GameObject.Find("Hearts").transform, false);
            objectSizeIter += buffer;
        }
    }
}
