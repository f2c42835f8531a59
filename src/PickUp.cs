/*
 * Sets up a pickup's look on start. Its sprite copies the item's equipment icon, or else the
 * item's own sprite, and a positive price is shown as a coin label on the child TextCanvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PickUp : MonoBehaviour
{
    SpriteRenderer render;
    public GameObject item;
    public bool permanent;
    public bool requiresInteraction;
    public ManaPickupProperties manaProperties;
    public int price;
    void Start()
    {
        this.render = GetComponent<SpriteRenderer>();
        // Equipment items show their stats icon; any other item must carry a SpriteRenderer.
        if (this.item.GetComponent<EquipmentProperties>() != null)
        {
            this.render.sprite = this.item.GetComponent<EquipmentProperties>().stats.icon;
        }
        else
        {
            this.render.sprite = this.item.GetComponent<SpriteRenderer>().sprite;
        }

        if (this.price > 0)
        {
            this.transform.Find("TextCanvas").gameObject.SetActive(true);

            GameObject textTransform = this.transform.Find("TextCanvas").Find("Text").gameObject;

            Text textRenderer = textTransform.GetComponent<Text>();
            // A price of 25 renders as "25 c".
            textRenderer.text = string.Format("{0} c", this.price);
        }
    }

    void Update()
    {
    }
}
