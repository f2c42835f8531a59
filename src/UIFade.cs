/*
 * Splash fade. Start makes the image transparent and fades it in over one second. Update then
 * moves from waiting for full alpha, to counting down delay and starting a one-second fade out, to
 * loading scene 1 once alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIFade : MonoBehaviour
{
    public float fadeInSpeed;
    public float delay;
    public float fadeOutSpeed;
    private Image img;
    /// <summary>
    /// Stage 0 is fading in, 1 is waiting, and any higher value is fading out.
    /// </summary>
    private int stage;
    // Start is called before the first frame update
    void Start()
    {
        img = GetComponent<Image>();
        img.GetComponent<CanvasRenderer>().SetAlpha(0.0f);
        img.CrossFadeAlpha(1, 1, false);
    }

    // Update is called once per frame
    void Update()
    {
        if (stage == 0) // Fade In
        {
            if (img.GetComponent<CanvasRenderer>().GetAlpha() == 1)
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
                // The fade out starts here, exactly once, because stage moves on in the same step.
                img.CrossFadeAlpha(0, 1, false);
            }
        }
        else // Fade Out
        {
            if (img.GetComponent<CanvasRenderer>().GetAlpha() == 0)
            {
                SceneManager.LoadScene(1);
            }
        }
    }
}
