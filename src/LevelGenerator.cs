using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the main line: starter, roomGenCount rooms, shop, then boss. Rooms with wells get side
/// levels.
/// </summary>
public class LevelGenerator : MonoBehaviour
{
    public GeneratorSettings settings;
    /// <summary>
    /// The main line's rooms by grid cell, the starter in the centre; Start sizes it to fit the whole
    /// line. nodeXPos/nodeYPos is the cell of the last room of the chain being built.
    /// </summary>
    GameObject[,] nodeMap;
    int nodeXPos;
    int nodeYPos;
    Vector3 currentPos = Vector3.zero;
    Vector3 currentWellPos = Vector3.zero;
    int wellsGenerated = 0;

    List<string> nextSide;

    List<string> wellNextSide = new List<string>();

    public GameObject[] objectsToEnable;
    Transform roomFolder;

    void Start()
    {
        settings = Instantiate(settings);

        roomFolder = GameObject.Find("Rooms").transform;

        foreach (GameObject component in objectsToEnable)
        {
            component.SetActive(true);
        }

        nodeXPos = nodeYPos = settings.roomGenCount + 2;
        nodeMap = new GameObject[2 * nodeXPos + 1, 2 * nodeYPos + 1];
        GameObject starterRoom = settings.starterRooms.GetDrop();
        GameObject firstRoom = Instantiate(starterRoom, currentPos, Quaternion.identity);
        firstRoom.transform.parent = roomFolder;
        nodeMap[nodeXPos, nodeYPos] = firstRoom;
        // Inverted so each side is matched to the side that a neighbour must have.
        nextSide = InvertSides(firstRoom.GetComponent<Room>().GetSides());

        Instantiate(settings.victoryRooms.GetDrop(), new Vector2(1600, 1000), Quaternion.identity);

        GameObject lastRoom = starterRoom;
        //Generate main line
        for (int i = 0; i < settings.roomGenCount; i++)
        {
            // Each call continues from currentPos; firstRoom is used only while currentPos is
            // zero.
            lastRoom = GenerateRoom(settings.rooms, ref nodeMap, firstRoom, ref currentPos, ref nextSide);
        }

        //Generate shop
        GameObject shopRoom = GenerateRoom(settings.shops, ref nodeMap, lastRoom, ref currentPos, ref nextSide);

        //Generate boss room
        GenerateRoom(settings.bossRooms, ref nodeMap, shopRoom, ref currentPos, ref nextSide);

    }

    GameObject GenerateRoom(DropTable rooms, ref GameObject[,] nodeMap, GameObject startingRoom, ref Vector3 currentPos, ref List<string> nextSide)
    {
        // Gives up after more than 50 draws that share no side or are blocked by a taken cell.
        int stuckCount = 0;
        // Vector3.zero doubles as "not started", so a chain that sits at the origin restarts from
        // startingRoom.
        if (currentPos == Vector3.zero)
        {
            currentPos = startingRoom.transform.position;
        }
        while (true)
        {
            GameObject room = rooms.GetDrop();
            List<string> roomSides = room.GetComponent<Room>().GetSides();
            if (CheckListIntersect(roomSides, nextSide))
            {
                List<string> addInfo = new List<string>();
                addInfo.Add(ReturnFirstCommonItem(roomSides, nextSide));

                //Where the room spawns
                Vector3 roomPos = SideToVector(InvertSides(addInfo)[0]) + currentPos;
                (int x, int y) = SideToCoords(InvertSides(addInfo)[0]);

                //Make node if room is valid
                if (!nodeMap[nodeXPos + x, nodeYPos + y])
                {
                    GameObject newRoom = Instantiate(room, roomPos, Quaternion.identity);
                    newRoom.transform.parent = roomFolder;
                    currentPos = newRoom.transform.position;
                    nodeXPos += x;
                    nodeYPos += y;
                    nodeMap[nodeXPos, nodeYPos] = newRoom;
                    List<string> nextSides = newRoom.GetComponent<Room>().GetSides();
                    nextSides.Remove(ReturnFirstCommonItem(roomSides, nextSide));
                    nextSide = InvertSides(nextSides);

                    if (newRoom.GetComponent<Room>().hasWell && wellsGenerated < settings.maxWells)
                    {
                        Teleporter wellTeleporter = newRoom.transform.Find("Well").gameObject.GetComponent<Teleporter>();
                        if (wellsGenerated < settings.minWells)
                        {
                            GenerateWellLevel(wellTeleporter);
                        }
                        else
                        {
                            // Example: with additionalWellChance 30, a draw of 0 to 29 (30 of 100
                            // values) builds a well level.
                            if (Random.Range(0, 100) < settings.additionalWellChance)
                            {
                                GenerateWellLevel(wellTeleporter);
                            }
                        }
                    }

                    return newRoom;
                }
            }
            if (stuckCount > 50)
            {
                break;
            }

            stuckCount++;
        }
        return null;
    }

    //select spawn spot for wells
    Vector3 ChooseWellBranchLocation()
    {
        Vector3 branchLocation = Vector3.zero;
        // Only the first four wells get distinct offsets; any later one falls back to the origin.
        switch (wellsGenerated)
        {
            case 0:
                branchLocation = new Vector3(0, -320, 0);
                break;
            case 1:
                branchLocation = new Vector3(-200, 0, 0);
                break;
            case 2:
                branchLocation = new Vector3(320, 0, 0);
                break;
            case 3:
                branchLocation = new Vector3(0, 200, 0);
                break;
        }
        return branchLocation;
    }

    //generates a well level
    void GenerateWellLevel(Teleporter entranceWell)
    {
        //get spawn location
        Vector3 spawnCoords = ChooseWellBranchLocation();
        wellsGenerated++;
        currentWellPos = spawnCoords;

        //Instansticate starter room
        GameObject starterRoom = settings.wellStarterRooms.GetDrop();
        GameObject firstRoom = Instantiate(starterRoom, currentWellPos, Quaternion.identity);
        firstRoom.transform.parent = roomFolder;

        //connect teleporters
        Teleporter exitWell = firstRoom.transform.Find("WellExit").GetComponent<Teleporter>();
        // The two teleporters point at each other, and the entrance well is only enabled once a
        // level exists for it.
        exitWell.destination = entranceWell.gameObject.transform.position;
        entranceWell.gameObject.SetActive(true);
        entranceWell.destination = exitWell.transform.position;

        wellNextSide = InvertSides(firstRoom.GetComponent<Room>().GetSides());

        //generate level
        int wellRoomCount = Random.Range(settings.wellRoomCountMin, settings.wellRoomCountMax + 1);
        // The branch has its own map with its starter in the centre; the main line's cell is put
        // back after it.
        (int mainXPos, int mainYPos) = (nodeXPos, nodeYPos);
        nodeXPos = nodeYPos = wellRoomCount;
        GameObject[,] wellNodeMap = new GameObject[2 * wellRoomCount + 1, 2 * wellRoomCount + 1];
        wellNodeMap[nodeXPos, nodeYPos] = firstRoom;

        GameObject lastRoom = firstRoom;
        for (int i = 0; i < wellRoomCount; i++)
        {
            lastRoom = GenerateRoom(settings.wellRooms, ref wellNodeMap, firstRoom, ref currentWellPos, ref wellNextSide);
        }
        (nodeXPos, nodeYPos) = (mainXPos, mainYPos);

        // The end room sits one grid step beyond the last room on the first open side. A branch
        // that is shut in leaves lastRoom null and gets none.
        if (lastRoom)
        {
            Instantiate(settings.wellEndRooms.GetDrop(), lastRoom.transform.position + SideToVector(InvertSides(wellNextSide)[0]), Quaternion.identity);
        }
    }

    //returns true if the lists share an item
    bool CheckListIntersect(List<string> list1, List<string> list2)
    {
        bool nodeOverlap = false;
        foreach (string side in list1)
        {
            if (list2.Contains(side))
            {
                nodeOverlap = true;
                break;
            }
        }
        return nodeOverlap;
    }

    //Returns the first repeated item, for use after CheckListIntersect was true
    string ReturnFirstCommonItem(List<string> list1, List<string> list2)
    {
        // Gives an empty string when the lists share nothing, and SideToVector and SideToCoords
        // then return zero offsets.
        string returnThis = "";
        foreach (string side in list1)
        {
            if (list2.Contains(side))
            {
                returnThis = side;
                break;
            }
        }
        return returnThis;
    }

    //changes the direction the next room is required to face, from "west" to "east"
    List<string> InvertSides(List<string> sides)
    {
        // Strings other than the four sides are dropped.
        List<string> otherList = new List<string>();
        foreach (string side in sides)
        {
            switch (side)
            {
                case "north":
                    otherList.Add("south");
                    break;
                case "east":
                    otherList.Add("west");
                    break;
                case "south":
                    otherList.Add("north");
                    break;
                case "west":
                    otherList.Add("east");
                    break;
            }
        }
        return otherList;
    }

    //translates a direction to a 2d space vector offset from the center pos
    Vector3 SideToVector(string side)
    {
        switch (side)
        {
            case "north":
                // One step is one room's grid size in world units.
                return Vector3.up * settings.gridSizeY;
            case "east":
                return Vector3.right * settings.gridSizeX;
            case "south":
                return Vector3.down * settings.gridSizeY;
            case "west":
                return Vector3.left * settings.gridSizeX;
            default:
                Debug.Log("side translation error");
                return Vector3.zero;
        }
    }

    //translates a direction to a grid coordinate, differnt from vector2.up
    (int x, int y) SideToCoords(string side)
    {
        switch (side)
        {
            case "north":
                return (0, 1);
            case "east":
                return (1, 0);
            case "south":
                return (0, -1);
            case "west":
                return (-1, 0);
            default:
                Debug.Log("side translation error");
                return (0, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
