using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the image in, holds it for delay seconds, then fades it out.
/// </summary>
public class UIFade : MonoBehaviour
{
    public float fadeInSpeed;
    public float delay;
    public float fadeOutSpeed;
    private Image img;
    private int stage;
    // Start is called before the first frame update
    void Start()
    {
        SceneManager.LoadScene(1);
        img = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // The stage advances only when the alpha reaches exactly 1 or 0.
        if (stage == 0) // Fade In
        {
            img.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
            img.CrossFadeAlpha(1, 1, false);
            if (img.color.a == 1)
            {
                stage++;
            }
        }
        else if (stage == 1) // Delay
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                stage++;
            }
        }
        else // Fade Out
        {
            img.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
            img.CrossFadeAlpha(0, 1, false);
            if (img.color.a == 0)
            {
                SceneManager.LoadScene(1);
            }
        }
    }
}
