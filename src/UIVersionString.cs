/*
 * At Start, shows the version string from the assigned versionInfo in this object's Text.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIVersionString : MonoBehaviour
{
    public versionInfo version;
    Text versionText;

    private void Start()
    {
        versionText = GetComponent<Text>();
        versionText.text = version.GetVersionString();
    }
}
