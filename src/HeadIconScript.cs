using UnityEngine;
using UnityEngine.UI;

public class HeadIconScript : MonoBehaviour
{
    private GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        this.player = GameObject.FindWithTag("Player");
        UpdateIcon();
    }

    private void UpdateIcon()
    {
        this.gameObject.GetComponent<Image>().sprite = this.player.GetComponent<player>().headIcon;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
