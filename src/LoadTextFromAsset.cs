using UnityEngine;
using UnityEngine.UI;


public class LoadTextFromAsset : MonoBehaviour
{
    public TextAsset textAsset;
    // Start is called before the first frame update
    void Start()
    {
        // Requires a Text on this object; copied once at start.
        GetComponent<Text>().text = textAsset.text;
    }

   
}
