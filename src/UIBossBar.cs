/*
 * Boss health bar. After each frame's updates, it fills by hp over maxHp and shows the name while
 * bossEnemy is set. DisableSelf clears the boss and hides the bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBossBar : MonoBehaviour
{
    public GameObject bossEnemy;
    private Image fillImage;
    private Text bossName;
    // Start is called before the first frame update
    void Start()
    {
        fillImage = transform.Find("BossBarFill").GetComponent<Image>();
        bossName = transform.Find("BossBarText").GetComponent<Text>();
    }

    private void LateUpdate()
    {
        if (bossEnemy)
        {
            Enemy enemy = bossEnemy.GetComponent<Enemy>();
            // The float cast avoids integer division. For example, 30 of 120 hp gives a fill of
            // 0.25.
            fillImage.fillAmount = (float)enemy.stats.hp / enemy.stats.maxHp;
            bossName.text = enemy.stats.friendlyName;
        }
    }

    public void DisableSelf()
    {
        bossEnemy = null;
        gameObject.SetActive(false);
    }
}
