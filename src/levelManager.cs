/*
 * Builds a level at start as a chain of room prefabs on a grid: a starter room at the origin,
 * settings.roomGenCount rooms, then a shop and a boss room. Each room's entrance must face the
 * previous room's exit, and a room is placed only if the cell past its exit is not in
 * locationList. currentPos is the main chain's cursor; GenerateWellLevel builds side chains at
 * fixed offsets with its own cursor, currentWellPos, sharing the same occupied-cell list.
 * GetNewPos and AddPosToCurrentPos turn a side name into a one-cell step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class levelManager : MonoBehaviour
{
    /// <summary>
    /// Cell where the next main-chain room is instantiated; it starts at the origin, where the
    /// starter room goes.
    /// </summary>
    private Vector2 currentPos = Vector2.zero;
    /// <summary>
    /// Cursor of the well branch being built; reset to the branch's start offset in
    /// GenerateWellLevel and moved by AddPosToCurrentPos in "well" mode.
    /// </summary>
    [HideInInspector]
    public Vector2 currentWellPos = Vector2.zero;
    string[] sides = new string[] { "north", "east", "south", "west" };
    public GeneratorSettings settings;
    /// <summary>
    /// Holds the cell of each starter and the cell each placed room exits into, which is the cell
    /// the next room takes, so every placed room's cell is in it.
    /// </summary>
    List<Vector3> locationList = new List<Vector3>();
    public GameObject[] objectsToEnable;

    private GameObject starterRoom;
    /// <summary>
    /// Exit side of the last main-chain room placed; GenRoom, GenShop and GenBossRoom read it to
    /// pick the opposite entrance and update it after placing.
    /// </summary>
    private string exitSide;
    private string enterSide;

    /// <summary>
    /// Number of well branches built so far; it picks the next branch offset and is compared with
    /// settings.minWells and settings.maxWells.
    /// </summary>
    private int wellsGenerated = 0;
    private Transform roomFolder;

    void Start()
    {
        // Works on a runtime copy of the settings asset, so anything changed on it during
        // generation stays off the shared asset.
        settings = Instantiate(settings);
        // A scene object named "Rooms" must exist; every generated room is parented under it.
        roomFolder = GameObject.Find("Rooms").transform;

        foreach (GameObject obj in this.objectsToEnable)
        {
            obj.SetActive(true);
        }

        // The starter's roomInfo is read from the prefab, not from the instance.
        starterRoom = settings.starterRooms.GetDrop();
        roomInfo starterRoomInfo = starterRoom.GetComponent<roomInfo>();
        GameObject starterRoomInstance = Instantiate(starterRoom, new Vector2(currentPos.x, currentPos.y), Quaternion.identity);
        starterRoomInstance.transform.parent = roomFolder;

        exitSide = starterRoomInfo.exit;

        // Moves the cursor past the starter room so the first generated room does not overlap it.
        // The starter's cell and its exit cell are taken, so the chain cannot come back onto the
        // starter or the first room.
        locationList.Add(starterRoomInstance.transform.position);
        locationList.Add(GetNewPos(exitSide, currentPos));
        AddPosToCurrentPos(exitSide);

        // A GenRoom call that gives up places nothing, so the chain can end up shorter than
        // roomGenCount.
        for (int x = settings.roomGenCount; x > 0; x--)
        {
            GenRoom();
        }

        // The victory room sits at a fixed position and is not added to locationList, so the grid
        // checks ignore it.
        Instantiate(settings.victoryRooms.GetDrop(), new Vector2(1600, 1000), Quaternion.identity);

        // Order matters: the shop continues from the last generated room's exit and the boss room
        // from the shop's, making the boss room the end of the main chain.
        GenShop();
        GenBossRoom();
    }

    /// <summary>
    /// Extends the chain kept in database from its last room, or from startPoint when database is
    /// empty, drawing prefabs from roomList; placed rooms are appended to database and their cells
    /// to locationList. It moves neither currentPos nor exitSide.
    /// </summary>
    void GenRoomV2(GameObject[] roomList, List<GameObject> database, GameObject startPoint = null)
    {
        if (database.Count != 0)
        {
            startPoint = database[database.Count - 1];
        }

        string beginningExit = startPoint.GetComponent<roomInfo>().exit;
        Vector2 prevRoomPos = startPoint.transform.position;
        // Counts rejected draws; once it passes 50 on a rejection the loop logs and stops.
        int fail = 0;

        while (true)
        {
            int randIndex = Random.Range(0, roomList.Length);
            GameObject room = roomList[randIndex];
            roomInfo info = room.GetComponent<roomInfo>();

            if (info.entrance == beginningExit)
            {
                // Checks the cell the room is placed on, next to startPoint.
                if (!locationList.Contains(GetNewPos(beginningExit, prevRoomPos)))
                {
                    GameObject roomInst = Instantiate(room, GetNewPos(beginningExit, startPoint.transform.position), Quaternion.identity);
                    roomInst.transform.parent = roomFolder;

                    database.Add(roomInst);
                    locationList.Add(roomInst.transform.position);

                    if (info.hasWell == true)
                    {
                        if (wellsGenerated < settings.maxWells)
                        {
                            Teleporter well = roomInst.transform.Find("Well").gameObject.GetComponent<Teleporter>();

                            if (wellsGenerated < settings.minWells)
                            {
                                GenerateWellLevel(well);
                            }
                            else if (wellsGenerated < settings.maxWells)
                            {
                                // Range(0, 100) gives 0 to 99 and the test uses <. A chance of 10
                                // therefore passes on 10 of 100 values.
                                if (Random.Range(0, 100) < settings.additionalWellChance)
                                {
                                    GenerateWellLevel(well);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (fail > 50)
                    {
                        Debug.Log("Room gen failed - Could not find room with entrance type: " + beginningExit);
                        break;
                    }
                    else
                    {
                        fail += 1;
                    }
                }
            }
            else
            {
                if (fail > 50)
                {
                    Debug.Log("Room gen failed - Could not find room with entrance type: " + beginningExit);
                    break;
                }
                else
                {
                    fail += 1;
                }
            }
        }
    }

    void GenRoom()
    {
        // Maps the previous exit to the side the next room must enter from: exit "east" needs
        // entrance "west", and that room lands one gridSizeX to the right. An exitSide outside the
        // four names leaves enterSide as it was.
        switch (exitSide)
        {
            case ("north"):
                enterSide = "south";
                break;
            case ("east"):
                enterSide = "west";
                break;
            case ("south"):
                enterSide = "north";
                break;
            case ("west"):
                enterSide = "east";
                break;
        }

        int fail = 0;

        while (true)
        {
            // A new random prefab is drawn on every try until one fits.
            GameObject roomToSpawn = settings.rooms.GetDrop();
            roomInfo roomToSpawnInfo = roomToSpawn.GetComponent<roomInfo>();
            if (roomToSpawnInfo.entrance == enterSide)
            {
                // The room's own cell was recorded earlier as the previous exit cell, so this
                // checks the cell its exit leads to, keeping the next room off an occupied cell.
                if (!locationList.Contains(GetNewPos(roomToSpawnInfo.exit, currentPos)))
                {
                    GameObject roomInstance = Instantiate(roomToSpawn, new Vector3(currentPos.x, currentPos.y), Quaternion.identity);
                    roomInstance.transform.parent = roomFolder;
                    exitSide = roomToSpawnInfo.exit;
                    // Records the exit cell first, then moves the cursor onto it, so the next call
                    // places its room there.
                    locationList.Add(GetNewPos(roomToSpawnInfo.exit, currentPos));
                    AddPosToCurrentPos(exitSide);
                    // The branch is built after the cursor has moved and uses currentWellPos, so
                    // currentPos is not changed by it.
                    if (roomToSpawnInfo.hasWell == true)
                    {
                        Teleporter EntranceWell = roomInstance.transform.Find("Well").gameObject.GetComponent<Teleporter>();
                        // Below minWells a branch is always built; from minWells up to maxWells
                        // one is built only when the roll beats additionalWellChance out of 100.
                        if (wellsGenerated < settings.minWells)
                        {
                            GenerateWellLevel(EntranceWell);
                            break;
                        }
                        else if (wellsGenerated >= settings.minWells && wellsGenerated < settings.maxWells)
                        {
                            if (Random.Range(0, 100) < settings.additionalWellChance)
                            {
                                GenerateWellLevel(EntranceWell);
                                break;
                            }
                        }
                    }
                    break;
                }
                else
                {
                    fail += 1;
                }
            }
            else
            {
                // When fail is over 50 on a draw whose entrance does not match, the loop logs and
                // stops without placing a room, leaving exitSide and currentPos as they were.
                if (fail > 50)
                {
                    Debug.Log("Room generation got stuck!");
                    break;
                }
                else
                {
                    fail += 1;
                }
            }
        }
    }

    /// <summary>
    /// Same placement rule as GenRoom, drawing from settings.shops and with no wells.
    /// </summary>
    void GenShop()
    {
        switch (exitSide)
        {
            case ("north"):
                enterSide = "south";
                break;
            case ("east"):
                enterSide = "west";
                break;
            case ("south"):
                enterSide = "north";
                break;
            case ("west"):
                enterSide = "east";
                break;
        }

        int fail = 0;

        // fail rises by one per rejected draw and the loop runs while it is at most 50, so 51
        // rejections end it and print the message; placing a shop breaks out with fail still at
        // most 50.
        do
        {
            GameObject roomToSpawn = settings.shops.GetDrop();
            roomInfo roomToSpawnInfo = roomToSpawn.GetComponent<roomInfo>();
            if (roomToSpawnInfo.entrance == enterSide)
            {
                if (!locationList.Contains(GetNewPos(roomToSpawnInfo.exit, currentPos)))
                {
                    GameObject roomInstance = Instantiate(roomToSpawn, new Vector3(currentPos.x, currentPos.y), Quaternion.identity);
                    roomInstance.transform.parent = roomFolder;
                    exitSide = roomToSpawnInfo.exit;
                    locationList.Add(GetNewPos(roomToSpawnInfo.exit, currentPos));
                    AddPosToCurrentPos(exitSide);
                    break;
                }
                else
                {
                    fail += 1;
                }
            }
            else
            {
                fail += 1;
            }
        } while (fail <= 50);
        if (fail > 50)
        {
            print("Shop gen got stuck!");
        }
    }

    /// <summary>
    /// Places the last main-chain room from settings.bossRooms with the same rule and retry limit
    /// as GenShop.
    /// </summary>
    void GenBossRoom()
    {
        switch (exitSide)
        {
            case ("north"):
                enterSide = "south";
                break;
            case ("east"):
                enterSide = "west";
                break;
            case ("south"):
                enterSide = "north";
                break;
            case ("west"):
                enterSide = "east";
                break;
        }

        int fail = 0;

        do
        {
            GameObject roomToSpawn = settings.bossRooms.GetDrop();
            roomInfo roomToSpawnInfo = roomToSpawn.GetComponent<roomInfo>();
            if (roomToSpawnInfo.entrance == enterSide)
            {
                if (!locationList.Contains(GetNewPos(roomToSpawnInfo.exit, currentPos)))
                {
                    GameObject roomInstance = Instantiate(roomToSpawn, new Vector3(currentPos.x, currentPos.y), Quaternion.identity);
                    roomInstance.transform.parent = roomFolder;
                    exitSide = roomToSpawnInfo.exit;
                    locationList.Add(GetNewPos(roomToSpawnInfo.exit, currentPos));
                    AddPosToCurrentPos(exitSide);
                    break;
                }
                else
                {
                    fail += 1;
                }
            }
            else
            {
                fail += 1;
            }
        } while (fail <= 50);
        if (fail > 50)
        {
            print("boos room gen got stuck!");
        }
    }

    /// <summary>
    /// Picks the start offset for the branch about to be built from wellsGenerated, so it must run
    /// before GenerateWellLevel increments the count; counts 0 to 3 have offsets and any other
    /// count returns Vector3.zero.
    /// </summary>
    Vector3 ChooseWellBranchLocation()
    {
        Vector3 branchLocation = Vector3.zero;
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

    /// <summary>
    /// Builds one well branch: a starter room at the branch offset, a chain of settings.wellRooms,
    /// and an end room, with the branch's well and entranceWell linked as a teleporter pair.
    /// </summary>
    void GenerateWellLevel(Teleporter entranceWell)
    {
        Vector3 wellBranchLocation = ChooseWellBranchLocation();
        // Incremented before building, so the next offset choice and later min and max checks
        // count this branch.
        this.wellsGenerated += 1;

        currentWellPos = wellBranchLocation;

        int exitRoomsSpawned = 0;
        // Random.Range with ints excludes its upper bound, hence the + 1: with min 2 and max 4 the
        // branch gets 2, 3 or 4 rooms.
        int exitRoomsToSpawn = Random.Range(settings.wellRoomCountMin, settings.wellRoomCountMax + 1);
        int wellFail = 0;
        string exitWellSide;

        GameObject firstWellRoomObj = Instantiate(settings.wellStarterRooms.GetDrop(), wellBranchLocation, Quaternion.identity);
        firstWellRoomObj.transform.parent = roomFolder;

        Teleporter firstWell = firstWellRoomObj.transform.Find("Well").gameObject.GetComponent<Teleporter>();
        // Each well's destination is the other's position, linking the two both ways; the entrance
        // well is activated only when a branch is built for it.
        firstWell.destination = entranceWell.gameObject.transform.position;
        entranceWell.gameObject.SetActive(true);
        entranceWell.destination = firstWell.gameObject.transform.position;

        exitWellSide = firstWellRoomObj.GetComponent<roomInfo>().exit;
        // As for the main chain: the branch starter's cell and its exit cell are taken, and the
        // first branch room goes on the exit cell.
        locationList.Add(wellBranchLocation);
        locationList.Add(GetNewPos(exitWellSide, currentWellPos));
        AddPosToCurrentPos(exitWellSide, "well");

        while (exitRoomsSpawned < exitRoomsToSpawn)
        {
            GameObject roomToSpawn = settings.wellRooms.GetDrop();
            roomInfo roomToSpawnInfo = roomToSpawn.GetComponent<roomInfo>();
            string enterWellSide = "";
            // The required entrance is worked out again on each draw from the last exit, as the
            // opposite side, as in GenRoom.
            switch (exitWellSide)
            {
                case ("north"):
                    enterWellSide = "south";
                    break;
                case ("east"):
                    enterWellSide = "west";
                    break;
                case ("south"):
                    enterWellSide = "north";
                    break;
                case ("west"):
                    enterWellSide = "east";
                    break;
            }
            if (roomToSpawnInfo.entrance == enterWellSide)
            {
                // Same free-cell rule as the main chain, with currentWellPos as the cursor.
                if (!locationList.Contains(GetNewPos(roomToSpawnInfo.exit, currentWellPos)))
                {
                    GameObject roomInstance = Instantiate(roomToSpawn, new Vector3(currentWellPos.x, currentWellPos.y), Quaternion.identity);
                    roomInstance.transform.parent = roomFolder;
                    locationList.Add(GetNewPos(roomToSpawnInfo.exit, currentWellPos));
                    this.AddPosToCurrentPos(roomToSpawnInfo.exit, "well");
                    exitWellSide = roomToSpawnInfo.exit;
                    exitRoomsSpawned += 1;
                }
                else
                {
                    // Once wellFail passes 50 on either kind of rejection the loop stops, leaving
                    // fewer rooms than exitRoomsToSpawn.
                    if (wellFail > 50)
                    {
                        print("Well room generation got stuck!");
                        break;
                    }
                    else
                    {
                        wellFail += 1;
                    }
                }
            }
            else
            {
                if (wellFail > 50)
                {
                    print("Well room generation got stuck!");
                    break;
                }
                else
                {
                    wellFail += 1;
                }
            }
        }
        // The end room goes on the exit cell of the last room placed, or of the branch starter if
        // none was placed; that cell is already in locationList.
        GameObject wellEndRoomObj = Instantiate(settings.wellEndRooms.GetDrop(), new Vector3(currentWellPos.x, currentWellPos.y), Quaternion.identity);
        wellEndRoomObj.transform.parent = roomFolder;
    }

    /// <summary>
    /// Returns the cell next to currentPosArg on the given side, one grid step away. An unknown
    /// side, such as a boss room's empty exit, returns Vector3.forward, off the grid, so that it is
    /// never taken.
    /// </summary>
    Vector3 GetNewPos(string enteredFrom, Vector2 currentPosArg)
    {
        Vector3 newPos = Vector3.forward;
        switch (enteredFrom)
        {
            case ("west"):
                // With gridSizeX 20 and currentPosArg (40, 0), "west" gives (20, 0, 0); the
                // Vector2 sum becomes a Vector3 with z 0.
                newPos = (currentPosArg + new Vector2(-settings.gridSizeX, 0));
                break;
            case ("east"):
                newPos = (currentPosArg + new Vector2(settings.gridSizeX, 0));
                break;
            case ("north"):
                newPos = (currentPosArg + new Vector2(0, settings.gridSizeY));
                break;
            case ("south"):
                newPos = (currentPosArg + new Vector2(0, -settings.gridSizeY));
                break;
        }
        return newPos;
    }

    /// <summary>
    /// Moves a cursor one cell toward the given side, the same step GetNewPos computes: mode "well"
    /// moves currentWellPos and any other mode moves currentPos. An unknown side leaves both
    /// unchanged.
    /// </summary>
    void AddPosToCurrentPos(string enteredFrom, string mode = "normal")
    {
        if (mode == "well")
        {
            switch (enteredFrom)
            {
                case ("west"):
                    currentWellPos += new Vector2(-settings.gridSizeX, 0);
                    break;
                case ("east"):
                    currentWellPos += new Vector2(settings.gridSizeX, 0);
                    break;
                case ("north"):
                    currentWellPos += new Vector2(0, settings.gridSizeY);
                    break;
                case ("south"):
                    currentWellPos += new Vector2(0, -settings.gridSizeY);
                    break;
            }
        }
        else
        {
            switch (enteredFrom)
            {
                case ("west"):
                    currentPos += new Vector2(-settings.gridSizeX, 0);
                    break;
                case ("east"):
                    currentPos += new Vector2(settings.gridSizeX, 0);
                    break;
                case ("north"):
                    currentPos += new Vector2(0, settings.gridSizeY);
                    break;
                case ("south"):
                    currentPos += new Vector2(0, -settings.gridSizeY);
                    break;
            }
        }
    }
}
