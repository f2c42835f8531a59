using System;
using UnityEngine;

[CreateAssetMenu(fileName = "versionInfo", menuName = "Scriptables/VersionInfo", order = 1)]
public class versionInfo : ScriptableObject
{
    public string releaseVersion;
    /// <summary>
    /// The third part of the version number.
    /// </summary>
    public string revisionNumber; //the dot of the version 11.1.1 where x.x.1 is the revNumber
    public bool devBuild;
    public string devBuildNumber; //only used for dev builds.
    public string updateName; //the overarching theme of the update or something
    public int saveVersion; //will delete old saves if not the same as current number.

    public string GetVersionString() {
        string versionString;

        // The revision is left out when empty. The dev build line comes after the newline.
        if (!string.IsNullOrEmpty(revisionNumber)) {
            versionString = string.Format("Version {0}.{1} - {2}\n", releaseVersion, revisionNumber, updateName);
        }
        else {
            versionString = string.Format("Version {0} - {1}\n", releaseVersion, updateName);
        }

        if (devBuild) {
            versionString += string.Format("Dev Build {0}", devBuildNumber);
        }

        return versionString; //version x.x.x - Update Name for Dev Builds
                              //version x.x - Update Name fro Main Boi Builds.
    }

    /// <summary>
    /// Only "preferences" and "folder" are recognised; any other name returns null. Backslashes
    /// become forward slashes.
    /// </summary>
    public string GetSaveLocation(string fileName) {
        //prefs for savings up already...
        if (fileName == "preferences") {
            return (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Northgate Studio\\SiegeOfKaerwood\\preferences.es3").Replace("\\", "/");
        }
        else if (fileName == "folder") {
            return (Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\Northgate Studio\\SiegeOfKaerwood").Replace("\\", "/");
        }

        return null;
    }
}
