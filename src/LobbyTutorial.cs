/*
 * Runs a scripted lobby walkthrough over the shared PrivateStuff object: Start shows the first
 * tutorial panel and draws the player and role lists from its playersList and rolesList. The host
 * edits rolesList with AddRole, SelectRole and RemoveSelectedRole, which report to the server
 * through Internet.GetDataFrom and redraw with OnUpdateRoleList, while the static Role.Roles
 * counts the filled slots. NextPage and OpenPage step through TutorialPannels, with coroutines
 * that add scripted players and wait until the roles match each page's required set. StartGame
 * sets lobby.startingDate seven seconds ahead, and Update then shows a countdown and loads scene
 * 6.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class LobbyTutorial : MonoBehaviour
{
    private GameObject PlaceForList;
    float timer = 3;
    float maxTimer = 3;
    public int playerCount;
    public Color32 SelectedColor;
    public bool warmedUp = false;
    public GameObject namePrefab;
    public GameObject readyButton;
    public GameObject notReadyButton;
    public GameObject startGameButton;
    public GameObject RoleListPrefab;
    /// <summary>
    /// Reset to false on every FixedUpdate step.
    /// </summary>
    public bool addedRoleThisFrame = false;
    public GameObject AddRolesList;
    public GameObject rolePrefab;
    public GameObject readyPanel;

    public Text StartingTimer;

    /// <summary>
    /// Set by SelectRole and consumed by the pre-countdown branch of Update, which redraws the role
    /// list once and clears the flag.
    /// </summary>
    private bool needRoleUpdate = false;
    public bool NeedsUpdate = false;

    public List<string> PlayerNames = new List<string>();
    public List<GameObject> Names = new List<GameObject>();
    List<GameObject> RolesGameObject = new List<GameObject>();

    /// <summary>
    /// Fixed 15-slot role array; the rolesList field below is typed LobbyManager.Roles, not this
    /// nested class.
    /// </summary>
    public class Roles
    {
        public Role[] values = new Role[15];
    }

    public class Players
    {
        public Player[] values;
    }

    float warmUp = 2;
    float oneSec = 1;
    float waitABit = 0;
    float waitABitLittle = 0.5f;

    /// <summary>
    /// Taken from PrivateStuff.rolesList; on the host, slots 0 to Role.Roles - 1 hold the added
    /// roles, and RemoveSelectedRole nulls the slot it frees.
    /// </summary>
    LobbyManager.Roles rolesList;
    PrivateStuff stuff;

    /// <summary>
    /// Whether the host's AddRolesList panel is open, flipped by the parameterless ChangeAddRole.
    /// </summary>
    bool isActive = false;

    public GameObject RoleDetails;

    /// <summary>
    /// Set once by StartGame; afterwards both ChangeAddRole overloads return at once and a second
    /// StartGame does nothing.
    /// </summary>
    bool startedGame = false;

    private bool lastIsHost = false;

    private bool doOnce = false;

    private bool UpdatedButton = false;

    private bool everyoneIsReady = false;

    private float lobbyUpdateTimer = 0.0f;

    /// <summary>
    /// Lets Update reload the role list only once when the countdown first appears.
    /// </summary>
    public bool LoadedRoles = false;

    /// <summary>
    /// Host-only removal of the selected role: from the selected slot onward each filled slot takes
    /// its successor's role, and the last filled slot is set to null. Example with Role.Roles = 3
    /// and slots [A, B*, C]: i = 1 finds B selected and copies C down, i = 2 has no successor and
    /// is cleared, giving [A, C, null]. The server is then given B's id, not its slot index.
    /// </summary>
    public void RemoveSelectedRole()
    {
        int removeId = -1;

        if (!stuff.player.host)
        {
            return;
        }

        for (int i = 0; i < Role.Roles; ++i)
        {
            if (rolesList.values[i].selected)
            {
                removeId = rolesList.values[i].id;
            }
            if (removeId != -1)
            {
                // The last slot has no successor to copy from: it is cleared, so no copy of the
                // shifted role stays behind.
                if (i + 1 < Role.Roles)
                {
                    rolesList.values[i] = rolesList.values[i + 1];
                }
                else
                {
                    rolesList.values[i] = null;
                }
            }
        }

        // Only when a selected role was found: shrink the count to match the shifted array, then
        // tell the server and redraw.
        if (removeId != -1)
        {
            Role.Roles--;
            Internet.GetDataFrom("RemoveRole.php?id=" + removeId);
            OnUpdateRoleList();
        }
    }

    /// <summary>
    /// Closes the add-role panel and queues a redraw for the next Update. Clicking a selected role
    /// deselects it for anyone; selecting is host-only and first clears every filled slot, so
    /// SelectRole leaves a single role selected.
    /// </summary>
    public void SelectRole(int index)
    {
        ChangeAddRole(false);
        needRoleUpdate = true;

        // An empty slot ignores the click, though the panel is still closed and the redraw still
        // queued.
        if (rolesList.values[index] == null)
        {
            return;
        }
        if (rolesList.values[index].selected)
        {
            rolesList.values[index].selected = false;
            waitABit = 0.1f;
        }
        else
        {
            if (stuff.player.host)
            {
                int countLoop = stuff.player.host ? Role.Roles : rolesList.values.Length;
                for (int i = 0; i < countLoop; ++i)
                {
                    if (rolesList.values[i] != null)
                    {
                        rolesList.values[i].selected = false;
                    }
                }
                rolesList.values[index].selected = true;
            }
        }
    }

    /// <summary>
    /// Host-only; reads every slot below Role.Roles without a null check, so those slots must hold
    /// roles.
    /// </summary>
    public void DeselectRoles()
    {
        if (stuff.player.host)
        {
            int countLoop = stuff.player.host ? Role.Roles : rolesList.values.Length;
            for (int i = 0; i < countLoop; ++i)
            {                
                rolesList.values[i].selected = false;
            }
        }
    }

    /// <summary>
    /// Host-only: the server registers the role and answers with its id, which int.Parse turns into
    /// the Role's id; a non-numeric answer throws before anything changes locally. The role goes
    /// into the first free slot, index Role.Roles, which must exist in the array: with Role.Roles =
    /// 2 it lands in values[2] and the count becomes 3.
    /// </summary>
    public void AddRole(int roletype)
    {
        int id = 0;
        if (stuff.player.host)
        {
            // The role type is sent as its int value, so RoleType's explicit numbers are what the
            // server receives.
            string s = Internet.GetDataFrom("AddLobbyRole.php?lobbyId=\"" + stuff.player.lobbyId + "\"&role=" + roletype);
            id = int.Parse(s);
            rolesList.values[Role.Roles] = new Role(roletype, id);
            Role.Roles++;
            OnUpdateRoleList();
        }
    }
    /// <summary>
    /// Get the players from the network and spawn corespondingly
    /// </summary>
    public void Start()
    {
        LoadedRoles = false;
        // The null-conditional read keeps a missing PrivateStuff from throwing before the check
        // below handles it.
        rolesList = FindObjectOfType<PrivateStuff>()?.rolesList;
        PlaceForList = GameObject.Find("PlaceForList");
        stuff = FindObjectOfType<PrivateStuff>();
        // Without PrivateStuff there is no lobby to stay in: DisconnectFromServer loads the start
        // scene and Start stops here.
        if (stuff == null)
        {
            DisconnectFromServer();
            return;
        }
        stuff.player.alive = true;
        // A fresh Lobby replaces any earlier one, so Update reads startingDate from this object
        // until UpdateLobby swaps in the server's copy.
        stuff.lobby = new Lobby();
        StartTut();
        // The host sees the start button disabled; Update enables it once the role count fits the
        // player list.
        if (stuff.player.host)
        {
            lastIsHost = true;
            startGameButton.SetActive(true);
            startGameButton.GetComponent<Button>().interactable = false;
            readyButton.SetActive(false);
        }
        else
        {
            readyButton.SetActive(false);
            readyPanel.SetActive(false);
        }
        // GetPlayers runs after the branch above and copies the host flag from the player list, so
        // its start-button and ready-panel settings are the ones that stay.
        GetPlayers();
        UpdatePlayers();
        GetLobbyRoles();
    }
    /// <summary>
    /// Get players and spawn a prefab for them
    /// </summary>
    private void GetPlayers()
    {
        // Only the entry whose id matches the local player is acted on; null slots are skipped.
        foreach (Player player in stuff.playersList.values)
        {
            if (player == null)
            {
                continue;
            }

            if (player.id == stuff.player.id)
            {
                // The list entry overrides the locally stored host flag.
                stuff.player.host = player.host;
                if (player.host)
                {
                    startGameButton.SetActive(true);
                    readyPanel.SetActive(true);
                }
                else
                {
                    readyPanel.SetActive(false);
                    startGameButton.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// changes the add role pannel
    /// </summary>
    /// <param name="value"></param>
    public void ChangeAddRole(bool value)
    {
        // Does nothing after the game starts or when no PlayerLobbySpawner is both host and local
        // player.
        if (startedGame)
        {
            return;
        }
        PlayerLobbySpawner[] spawners = FindObjectsOfType<PlayerLobbySpawner>();
        foreach (PlayerLobbySpawner localPlayer in spawners)
        {
            if (localPlayer.isHost && localPlayer.isLocalPlayer)
            {
                AddRolesList.SetActive(value);
                isActive = false;
            }
        }
    }

    /// <summary>
    /// Host toggle for the add-role panel; selections are cleared first so no role stays selected
    /// while adding.
    /// </summary>
    public void ChangeAddRole()
    {
        if (startedGame)
        {
            return;
        }
        DeselectRoles();
        NeedsUpdate = true;
        waitABit = 0.1f;

        if (stuff.player.host)
        {
            if (isActive)
            {
                AddRolesList.SetActive(false);
                isActive = false;
            }
            else if (!isActive)
            {
                AddRolesList.SetActive(true);
                isActive = true;
            }
        }
    }
    /// <summary>
    /// Updates the role list 
    /// </summary>
    public void OnUpdateRoleList()
    {
        // Rebuilds the role panels from scratch: old panels are destroyed, then one panel is
        // created per slot whose type is not None. The host walks only its Role.Roles filled
        // slots; other players walk the whole array, so every slot there must hold a role.
        foreach (GameObject rolePan in RolesGameObject)
        {
            Destroy(rolePan);
        }
        RolesGameObject.Clear();

        int maxRoles = stuff.player.host ? Role.Roles : rolesList.values.Length;

        for (int i = 0; i < maxRoles; ++i)
        {
            if (rolesList.values[i].roleType != RoleType.None)
            {
                GameObject role = Instantiate(rolePrefab, GameObject.Find("PlaceForRoleList").transform);
                // Stores the slot index, so the panel refers to its position in rolesList rather
                // than to the role's server id.
                role.GetComponent<RolePrefab>().role = i;
                role.GetComponent<RolePrefab>().roleType = rolesList.values[i].roleType;

                role.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().color = Role.GetNeededColorForText(rolesList.values[i].roleType);

                // A selected role gets SelectedColor instead of its type colour, which is how a
                // selection made in SelectRole becomes visible after the redraw.
                if (rolesList.values[i].selected == false)
                {
                    role.transform.GetChild(0).gameObject.GetComponent<Image>().color = Role.GetNeededColorForPannel(rolesList.values[i].roleType);
                }
                else
                {
                    role.transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectedColor;
                }

                role.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = Role.GetNeededString(rolesList.values[i].roleType);

                RolesGameObject.Add(role);
            }
        }
    }
    /// <summary>
    /// Sets the role deatails to true or false
    /// </summary>
    /// <param name="val"></param>
    /// <param name="type"></param>
    public void SetRoleDetails(bool val, RoleType type = RoleType.None)
    {
        // The panel is always shown or hidden, but its text is filled only when showing it with a
        // real type; showing it with None keeps the previous contents.
        RoleDetails.SetActive(val);
        if (val)
        {
            if (type != RoleType.None)
            { //set the role descriiption
                Role.SetRoleDetails(RoleDetails, type);
            }
        }
    }
    /// <summary>
    /// Get all the roles of the lobby adn update the role list
    /// </summary>
    public void GetLobbyRoles()
    {
        // Re-reads rolesList from PrivateStuff before drawing, so the cached field follows
        // whatever array PrivateStuff holds now.
        rolesList = FindObjectOfType<PrivateStuff>().rolesList;
        OnUpdateRoleList();
    }
    /// <summary>
    /// Disable the GUI, set the starting date and start the game
    /// </summary>
    public void StartGame()
    {
        // Runs once per scene: hides the start controls, advances the tutorial page and sets the
        // start time.
        if(startedGame == false)
        {
            startGameButton.SetActive(false);
            NextPage();
            readyPanel.SetActive(false);

            // Stored as a local-culture string seven seconds ahead; Update parses it back with
            // DateTime.Parse to drive the countdown.
            FindObjectOfType<PrivateStuff>().lobby.startingDate = System.DateTime.Now.AddSeconds(7).ToString();

            startedGame = true;
        }
    }
    /// <summary>
    /// Set ready in the lobby
    /// </summary>
    public void Ready()
    {
        PlayerLobbySpawner[] spawners = FindObjectsOfType<PlayerLobbySpawner>();
        foreach (PlayerLobbySpawner localPlayer in spawners)
        {
            if (localPlayer.isLocalPlayer)
            {
                localPlayer.SendReadyToBeginMessage();
            }
        }
        readyButton.SetActive(false);
        notReadyButton.SetActive(true);
    }
    /// <summary>
    /// Called when is not ready anymore
    /// </summary>
    public void CancelReady()
    {
        PlayerLobbySpawner[] spawners = FindObjectsOfType<PlayerLobbySpawner>();
        foreach (PlayerLobbySpawner localPlayer in spawners)
        {
            if (localPlayer.isLocalPlayer)
            {
                localPlayer.SendNotReadyToBeginMessage();
            }
        }
        readyButton.SetActive(true);
        notReadyButton.SetActive(false);
    }
    /// <summary>
    /// Disconnect from the local match
    /// </summary>
    public void DisconnectFromServer()
    {
        Player player = FindObjectOfType<PrivateStuff>()?.player;

        // Without PrivateStuff (stuff was null in Start) there is no lobby to leave.
        if (player != null)
            Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id + "\"&lobbyId=\"" + player.lobbyId + "\"&host=" + stuff.player.host);

        // Scene 1 loads whether or not a lobby was left.
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// A function to check if the network is on.
    /// </summary>
    /// <returns></returns>
    private bool IsNetworkOn()
    {
        // True when at least one PlayerLobbySpawner exists in the scene.
        int count = 0;
        PlayerLobbySpawner[] spawners = FindObjectsOfType<PlayerLobbySpawner>();
        foreach (PlayerLobbySpawner localPlayer in spawners)
        {
            count++;
        }
        if (count > 0)
        {
            return true;
        }
        return false;
    }

    void FixedUpdate()
    {
        addedRoleThisFrame = false;
    }

    /// <summary>
    /// Gets the lobby data from the server
    /// </summary>
    private void UpdateLobby()
    {
        // Replaces the lobby object on PrivateStuff with the server's JSON; stuff is that same
        // PrivateStuff, so a startingDate in the server's state starts the countdown in Update.
        string data = Internet.GetDataFrom("GetLobbyState.php?lobbyId=" + stuff.player.lobbyId);
        FindObjectOfType<PrivateStuff>().lobby = JsonUtility.FromJson<Lobby>(data);
    }

    /// <summary>
    /// The function used to update the Role list, the start label and so on
    /// </summary>
    void Update()
    {
        // Once a start date exists the lobby stops polling and counts down instead.
        if (stuff.lobby.startingDate != string.Empty)
        {
            // The countdown branch is entered until 100 seconds past the start date.
            if (System.DateTime.Parse(stuff.lobby.startingDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                if (LoadedRoles == false)
                {
                    GetLobbyRoles();
                    LoadedRoles = true;
                }
                StartingTimer.gameObject.SetActive(true);
                // Seconds left are truncated to an int: 6.7 s shows "Starting in 6".
                StartingTimer.text = "Starting in " + ((int)System.DateTime.Parse(stuff.lobby.startingDate).Subtract(System.DateTime.Now).TotalSeconds).ToString();
                // The scene loads below 1.8 s left, so with a seven-second start the last number
                // shown is 1, for example at 1.9 s left.
                if (System.DateTime.Parse(stuff.lobby.startingDate).Subtract(System.DateTime.Now).TotalSeconds < 1.8f)
                {
                    SceneManager.LoadScene(6);
                }
            }
        }
        else
        {
            // Before a start date is set, the lobby state is fetched every two seconds of
            // accumulated frame time; the timer resets to 0 rather than carrying over the excess.
            lobbyUpdateTimer += Time.deltaTime;

            if (lobbyUpdateTimer >= 2)
            {
                UpdateLobby();
                lobbyUpdateTimer = 0;
            }

            if (needRoleUpdate)
            {
                needRoleUpdate = false;
                OnUpdateRoleList();
            }

            // The start button is enabled only when the role count equals the length of the player
            // array, empty slots included; with the six-slot array StartTutorial.LobbyTutorial
            // creates, six roles are needed.
            if (Role.Roles == FindObjectOfType<PrivateStuff>().playersList.values.Length)
            {
                startGameButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                startGameButton.GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Refresh the player list
    /// </summary>
    private void UpdatePlayers()
    { //delete all players and respawn
        foreach (GameObject name in Names)
        {
            Destroy(name);
        }

        Names = new List<GameObject>();

        foreach (Player player in FindObjectOfType<PrivateStuff>().playersList.values)
        {
            if (player == null)
            {
                continue;
            }

            GameObject newName = Instantiate(namePrefab, GameObject.Find("PlaceForList").transform);
            newName.transform.GetChild(0).gameObject.GetComponent<Text>().text = player.name;
            // Child 0 of each entry holds the name; child 1 is hidden unless the player is ready
            // and child 2 unless the player is host.
            if (!player.ready)
                newName.transform.GetChild(1).gameObject.SetActive(false);
            if (!player.host)
                newName.transform.GetChild(2).gameObject.SetActive(false);
            Names.Add(newName);
        }
    }

    /// <summary>
    /// Tutorial pages in order; current is the index of the page that NextPage moves on from.
    /// </summary>
    public List<GameObject> TutorialPannels;
    int current;

    /// <summary>
    /// Called from Start before the lists are drawn; TutorialPannels must hold at least one page.
    /// </summary>
    public void StartTut()
    {
        current = 0;
        TutorialPannels[current].SetActive(true);
    }

    /// <summary>
    /// Hides the current page and lets OpenPage decide when the next one appears: most pages show
    /// at once, page 2 only after its scripted players have arrived.
    /// </summary>
    public void NextPage()
    {
        TutorialPannels[current].SetActive(false);
        current++;
        OpenPage(current);
    }

    private void OpenPage(int page)
    {
        switch (page)
        {
            // Page 1 adds the first scripted player into slot 1 and marks slot 0 alive, so
            // playersList must already have at least two slots.
            case 1:
                {
                    FindObjectOfType<PrivateStuff>().playersList.values[1] = new Player();
                    FindObjectOfType<PrivateStuff>().playersList.values[1].alive = true;
                    FindObjectOfType<PrivateStuff>().playersList.values[0].alive = true;
                    FindObjectOfType<PrivateStuff>().playersList.values[1].name = "Ciorel";
                    FindObjectOfType<PrivateStuff>().playersList.values[1].id = 2;

                    UpdatePlayers();

                    TutorialPannels[current].SetActive(true);
                }
                break;
            // Page 2's panel is shown by DynamicComing itself, after the arrivals.
            case 2:
                {
                    StartCoroutine(DynamicComing());
                }
                break;
            // Page 3 stays open until the roles match the AddedRoles2 set.
            case 3:
                {
                    TutorialPannels[current].SetActive(true);

                    StartCoroutine(CheckSecondTime());
                }
                break;
            // Page 4 moves on by itself after seven seconds.
            case 4:
                {
                    TutorialPannels[current].SetActive(true);

                    StartCoroutine(WaitSomeTime());
                }
                break;
            default:
                {
                    TutorialPannels[current].SetActive(true);
                }
                break;
        }
    }

    IEnumerator WaitSomeTime()
    {
        yield return new WaitForSeconds(7);
        NextPage();
    }

    /// <summary>
    /// Checks every 0.1 s with no time limit, so the page advances only once the role list matches.
    /// </summary>
    IEnumerator CheckSecondTime()
    {
        while (!AddedRoles2())
        {
            yield return new WaitForSeconds(0.1f);
        }
        NextPage();
    }

    /// <summary>
    /// Scripted arrivals fill slots 2 to 5 at 0.7, 2.2, 2.4 and 3.2 seconds, the page panel appears
    /// at 4.2 seconds, and the coroutine then waits for the AddedRoles set. These slots need a
    /// player array of at least six entries.
    /// </summary>
    IEnumerator DynamicComing()
    {
        yield return new WaitForSeconds(0.7f);
        FindObjectOfType<PrivateStuff>().playersList.values[2] = new Player();
        FindObjectOfType<PrivateStuff>().playersList.values[2].alive = true;
        FindObjectOfType<PrivateStuff>().playersList.values[2].name = "Bob";
        FindObjectOfType<PrivateStuff>().playersList.values[2].id = 3;
        UpdatePlayers();
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<PrivateStuff>().playersList.values[3] = new Player();
        FindObjectOfType<PrivateStuff>().playersList.values[3].alive = true;
        FindObjectOfType<PrivateStuff>().playersList.values[3].name = "Greg";
        FindObjectOfType<PrivateStuff>().playersList.values[3].id = 4;
        UpdatePlayers();
        yield return new WaitForSeconds(0.2f);
        FindObjectOfType<PrivateStuff>().playersList.values[4] = new Player();
        FindObjectOfType<PrivateStuff>().playersList.values[4].alive = true;
        FindObjectOfType<PrivateStuff>().playersList.values[4].name = "Duck Thor";
        FindObjectOfType<PrivateStuff>().playersList.values[4].id = 5;
        UpdatePlayers();
        yield return new WaitForSeconds(0.8f);
        FindObjectOfType<PrivateStuff>().playersList.values[5] = new Player();
        FindObjectOfType<PrivateStuff>().playersList.values[5].name = "Greg2";
        FindObjectOfType<PrivateStuff>().playersList.values[5].alive = true;
        FindObjectOfType<PrivateStuff>().playersList.values[5].id = 6;
        UpdatePlayers();
        yield return new WaitForSeconds(1);

        TutorialPannels[current].SetActive(true);
        while (!AddedRoles())
        {
            yield return new WaitForSeconds(0.1f);
        }

        NextPage();
    }

    /// <summary>
    /// True only for exactly one each of RandomTown, Sheriff, RandomMafia, Escort, Jailor and
    /// NeutralEvil: each counter starts at 1 and drops per match, so a missing role leaves 1 and a
    /// duplicate gives -1. Any other non-null type fails at once. Coming from the AddedRoles set,
    /// the host must remove one RandomMafia and add a NeutralEvil.
    /// </summary>
    private bool AddedRoles2()
    {
        int randomTownAsked = 1;
        int sheriffAsked = 1;
        int randomMafiaAsked = 1;
        int escortAsked = 1;
        int jailorAsked = 1;
        int neutralEvilAsked = 1;

        foreach (Role role in rolesList.values)
        {
            if (role == null)
            {
                continue;
            }
            if (role.roleType == RoleType.RandomTown)
            {
                randomTownAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Sheriff)
            {
                sheriffAsked--;
                continue;
            }
            else if (role.roleType == RoleType.RandomMafia)
            {
                randomMafiaAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Escort)
            {
                escortAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Jailor)
            {
                jailorAsked--;
                continue;
            }
            else if (role.roleType == RoleType.NeutralEvil)
            { 
                neutralEvilAsked--;
                continue;
            }
            else
            {
                return false;
            }
        }

        // The chained comparisons amount to every counter being 0.
        if (randomTownAsked == sheriffAsked && sheriffAsked == randomMafiaAsked && randomMafiaAsked == escortAsked && escortAsked == jailorAsked && jailorAsked ==0 && jailorAsked == neutralEvilAsked)
            return true;

        return false;
    }

    /// <summary>
    /// Same check for the page 2 set: one each of RandomTown, Sheriff, Escort and Jailor plus two
    /// RandomMafia, six roles in all, matching the six-slot player list. With a single RandomMafia
    /// its counter stays at 1 and the check fails.
    /// </summary>
    private bool AddedRoles()
    {
        int randomTownAsked = 1;
        int sheriffAsked = 1;
        int randomMafiaAsked = 2;
        int escortAsked = 1;
        int jailorAsked = 1;

        // Scans the whole array, not just the first Role.Roles slots; freed slots are null and
        // skipped.
        foreach (Role role in rolesList.values)
        {
            if (role == null)
            {
                continue;
            }
            if (role.roleType == RoleType.RandomTown)
            {
                randomTownAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Sheriff)
            {
                sheriffAsked--;
                continue;
            }
            else if (role.roleType == RoleType.RandomMafia)
            {
                randomMafiaAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Escort)
            {
                escortAsked--;
                continue;
            }
            else if (role.roleType == RoleType.Jailor)
            {
                jailorAsked--;
                continue;
            }
            else
            {
                return false;
            }
        }

        if (randomTownAsked == sheriffAsked && sheriffAsked == randomMafiaAsked && randomMafiaAsked == escortAsked && escortAsked == jailorAsked && jailorAsked == 0)
            return true;

        return false;
    }
}
