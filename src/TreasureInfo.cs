using System.Collections.Generic;
using UnityEngine;

public class TreasureInfo : MonoBehaviour
{
    public string treasureType; //valid entries are weapon, armour, spell, etc
    public DropTable weaponDrops;
    public DropTable spellDrops;
    public Sprite openedSprite;

    private GameObject childPickUp;
    private BoxCollider2D boxTrigger;
    private SpriteRenderer sprite;
    private GameObject particles;
    // Start is called before the first frame update
    void Start()
    {
        childPickUp = transform.Find("PickUp").gameObject;
        boxTrigger = GetComponent<BoxCollider2D>();
        sprite = GetComponent<SpriteRenderer>();
        particles = transform.Find("Particles").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.Find("PickUp") == null) {
            particles.SetActive(false);
        }
    }

    /// <summary>
    /// "equipment" is turned into weapon or spell on the first open; Random.Range with ints
    /// excludes 2.
    /// </summary>
    public void OpenChest() {
        if (treasureType == "equipment") {
            List<string> equipmentCategories = new List<string> {"weapon", "spell"};
            treasureType = equipmentCategories[Random.Range(0, 2)];
        }
        if (treasureType == "weapon") {
            GameObject item = weaponDrops.GetEquipmentDrop();

            childPickUp.GetComponent<PickUp>().item = item;
        }
        else if (treasureType == "spell") {
            GameObject item = spellDrops.GetEquipmentDrop();
            childPickUp.GetComponent<PickUp>().item = item;
        }

        // The prize pickup stays hidden until the chest opens, so it cannot be collected early.
        childPickUp.SetActive(true); //the pickup child is disabled by default as to not be picked up by accident >:(
        boxTrigger.enabled = false; //disable interaction
        sprite.sprite = openedSprite; //change sprite...

        particles.SetActive(true);
    }
}
