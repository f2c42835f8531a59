using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws mana stars, each worth 10 mana. Empty stars go down first, then filled ones are drawn over
/// them starting from the same origin.
/// </summary>
public class UIRenderStars : MonoBehaviour
{
    private player player;
    public GameObject manaStarObject, emptyManaStarObject;
    public int offset;
    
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

    void UpdateUIStats()
    {
        // First clear all the old stars
        foreach (Transform child in GameObject.Find("Stars").transform)
        {
            Destroy(child.gameObject);
        }

        // Second, put the amount of stars that will be there. ([currentMana/10] + maxMana/10)
        Vector3 buffer = new Vector3(offset, 0, 0);
        Vector3 objectSizeIter = Vector3.zero;
        GameObject obj = emptyManaStarObject; // Will be used later to set the buffer
        // For example, maxMana 50 gives 5 empty stars.
        for (int i = player.maxMana/10; i > 0; i--) // This creates the empty star images
        {
            obj = Instantiate(emptyManaStarObject, Vector3.zero + objectSizeIter, Quaternion.identity);
            obj.transform.SetParent(GameObject.Find("Stars").transform, false);
            objectSizeIter += buffer;
        }

        // Reset the iterator
        objectSizeIter = Vector3.zero;

        // now we fill each star from 1-10 using the float.
        int amountToMake = 0;
        // The ceiling counts a partly filled star. For example, 35 mana gives 4 stars.
        for (int i = (int)System.Math.Ceiling(player.mana / 10d); i > 0; i--)
        {
            obj = Instantiate(manaStarObject, Vector3.zero + objectSizeIter, Quaternion.identity);
            obj.transform.SetParent(GameObject.Find("Stars").transform, false);
            amountToMake ++;
            objectSizeIter += buffer;
        }

        // We take the last star and fill by %
        float amount = ((player.mana - (amountToMake * 10)) + 10); // This gives a 0-10 value.
        obj.GetComponent<Image>().fillAmount = amount/10; // We divide by 10 so it fills properly.
    }
}
