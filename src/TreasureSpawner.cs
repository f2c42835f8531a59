using UnityEngine;

public class TreasureSpawner : MonoBehaviour
{
    public DropTable drops;
    public GameObject pickUpPrefab;

    // Start is called before the first frame update
    void Start()
    {
        // Spawns a priced shop pickup from the table, then removes the spawner itself.
        PickUp ins = Instantiate(pickUpPrefab, transform.position, Quaternion.identity).GetComponent<PickUp>();

        GameObject item = drops.GetEquipmentDrop();

        ins.item = item;
        ins.requiresInteraction = true;
        EquipmentStats stats = item.GetComponent<EquipmentProperties>().stats;
        // The int Range excludes maxCoinCost, so the price is from min to max − 1.
        ins.price = Random.Range(stats.minCoinCost, stats.maxCoinCost); //should be irrelevant as the "poor" chest shouldnt spawn the most expensive item

        GetComponent<SpriteRenderer>().enabled = false;
        Destroy(gameObject);
    }
}
