/*
 * Holds dialogue text and a portrait tag for each line id, both filled in by field initializers,
 * and turns a line's tag into a sprite. The two dictionaries share their keys: QuerySprite reads
 * the tag for an id and returns the head sprite of the given NPC, of the scene object named
 * "Player", or noHeadSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCData : ScriptableObject
{
    /// <summary>
    /// Returned for lines tagged "None".
    /// </summary>
    public Sprite noHeadSprite;
    public Dictionary<string, string> lines = new Dictionary<string, string>
    {
        {"testLine1", "Testing, 123"},
        {"testLine2", "This is the second test line!"},
        {"testLine3", "After the next line, the dialogue will end."},
        {"testLine4", "Got it."},
        {"jokeShoutoutsSimpleFlips", "Shoutouts to SimpleFlips" },
        {"areaPineWoods", "The Pine Woods" },
        {"notificationRopeNeeded", "I\'d need some rope to go down there."},
        {"shopOnlyTheFinest", "Only the finest for the finest adventurers!"},
        {"bossSlimeThatsTheEnd", "Well, that\'s the end of that anomaly."},
        {"bossSlimeForward", "Let\'s go."},
        {"kiffieVictory1", "Determined to reach the Kaerwood, \nKifafuq ventures forth into the Pine Woods."},
        {"kiffieVictory2", "Surely the answer to her troubles lies there."},
        {"kiffieVictory3", "(Thanks for playing!)"},
        {"toBeContinued", "(To be continued)"}
    };
    /// <summary>
    /// Tag per line id, one of the "NPC", "Player" or "None" values that QuerySprite switches on.
    /// </summary>
    public Dictionary<string, string> portraits = new Dictionary<string, string>
    {
        {"testLine1", "NPC"},
        {"testLine2", "NPC"},
        {"testLine3", "NPC"},
        {"testLine4", "Player"},
        {"jokeShoutoutsSimpleFlips", "NPC" },
        {"areaPineWoods", "NPC" },
        {"notificationRopeNeeded", "Player"},
        {"shopOnlyTheFinest", "NPC"},
        {"bossSlimeThatsTheEnd", "Player"},
        {"bossSlimeForward", "Player"},
        {"kiffieVictory1", "None"},
        {"kiffieVictory2", "None"},
        {"kiffieVictory3", "None"},
        {"toBeContinued", "None"}
    };

    public Sprite QuerySprite(string lineId, GameObject currentNPC)
    {
        // An id missing from portraits throws KeyNotFoundException from the indexer, before the
        // switch runs.
        switch (this.portraits[lineId])
        {
            case ("NPC"):
                // currentNPC must carry an NPCProperties component.
                return currentNPC.GetComponent<NPCProperties>().headSprite;
            case ("Player"):
                return GameObject.Find("Player").GetComponent<player>().headIcon;
            case ("None"):
                return this.noHeadSprite;
            // An unknown tag logs and falls back to the player's head icon.
            default:
                Debug.Log("NPCData.cs -> NO PORTRAIT FOUND");
                return GameObject.Find("Player").GetComponent<player>().headIcon;
        }
    }
}
