/*
 * Fills a text panel from a text asset at start and toggles a changelog panel and a credits panel,
 * so that opening credits closes the changelog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowChangelog : MonoBehaviour
{
    public GameObject changelogPanel;
    public GameObject scrollBar;

    public GameObject changelogPanelTextObject;
    Text changelogPanelText;
    public TextAsset changelogText;

    public GameObject creditsPanel;

    // Start is called before the first frame update
    void Start()
    {
        changelogPanelText = changelogPanelTextObject.GetComponent<Text>();
        changelogPanelText.text = changelogText.text;

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Called with true, this always leaves the changelog closed and flips credits: if the
    /// changelog was closed, it opens here and ToggleCreditsPanel closes it again.
    /// </summary>
    public void ToggleChangelogPanel(bool toggleCreditsPanelToo = false)
    {
        changelogPanel.SetActive(!changelogPanel.activeInHierarchy);

        if (toggleCreditsPanelToo)
        {
            ToggleCreditsPanel();
        }
    }

    public void ToggleCreditsPanel()
    {
        if (changelogPanel.activeInHierarchy)
        {
            ToggleChangelogPanel();
        }
        creditsPanel.SetActive(!creditsPanel.activeInHierarchy);
    }
}
