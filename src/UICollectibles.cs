using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's coin and rope counts. The player is found once by tag, so it must exist at
/// Start.
/// </summary>
public class UICollectibles : MonoBehaviour
{
    private player player;
    private Text coinText, ropeText;

    // Start is called before the first frame update
    void Start()
    {
        this.player = GameObject.FindWithTag("Player").GetComponent<player>();
        coinText = transform.Find("CoinText").GetComponent<Text>();
        ropeText = transform.Find("RopeText").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        coinText.text = string.Format("x {0}", player.coins);
        ropeText.text = string.Format("x {0}", player.rope);
    }
}
