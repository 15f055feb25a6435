/*
 * Runs the lobby screen by polling a web backend through Internet.GetDataFrom and mirroring each
 * reply into the PrivateStuff object found in the scene. Start finds PrivateStuff, sets up the
 * host-only controls, then loads lobby state, players and roles in that order. Update then polls
 * lobby state every 2 seconds and rebuilds the player list about every 3 seconds; a non-host also
 * refetches roles every 3.5 seconds. The host edits rolesList locally, with the static Role.Roles
 * as its live count, and sends each add or removal to the server. Once the lobby has a starting
 * date, that polling stops and a countdown runs until scene 3 loads.
 */
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LobbyManager : MonoBehaviour
{
    public List<string> PlayerNames = new List<string>();
    /// <summary>
    /// Name entries instantiated under PlaceForList; Update destroys them and creates new ones on
    /// each player refresh.
    /// </summary>
    public List<GameObject> Names = new List<GameObject>();
    GameObject PlaceForList;
    public int playerCount;
    public Color32 SelectedColor;

    /// <summary>
    /// Role entries created by OnUpdateRoleList; each rebuild destroys and clears them first, so
    /// entries are never duplicated.
    /// </summary>
    List<GameObject> RolesGameObject = new List<GameObject>();

    public bool warmedUp;
    /// <summary>
    /// Seconds that Update counts down before it sets warmedUp.
    /// </summary>
    private float warmUp = 2;
    private float oneSec = 1;
    private float waitABitLittle= 0.5f;
    public GameObject namePrefab;

    public GameObject readyButton;
    public GameObject notReadyButton;
    public GameObject startGameButton;

    public GameObject RoleListPrefab;

    public bool addedRoleThisFrame = false;

    public GameObject AddRolesList;

    public GameObject SpecialRolesPlaceholder;

    public GameObject addRoleButton;

    public GameObject removeRoleButton;

    public GameObject rolePrefab;

    public GameObject readyPanel;

    public Text StartingTimer;

    /// <summary>
    /// Cleared in Update once the game has started; after that the parameterless ChangeAddRole
    /// returns at once.
    /// </summary>
    private bool canChangeAddRole = true;
    /// <summary>
    /// Set by SelectRole; Update consumes it by rebuilding the role list once on a later frame,
    /// while no start date is set.
    /// </summary>
    private bool needRoleUpdate;

    public bool NeedsUpdate;

    /// <summary>
    /// Starts equal to maxTimer, so the first Update already passes the check and builds the player
    /// list at once.
    /// </summary>
    private float timer = 3.0f;
    /// <summary>
    /// Countdown for a non-host's role polling in Update. Setting it to 0.1 makes the next fetch
    /// come about 0.1 seconds later instead of waiting out the 3.5-second period.
    /// </summary>
    private float waitABit;
    private float maxTimer = 3.0f;


    /// <summary>
    /// Wrapper that lets JsonUtility parse the server's top-level JSON array: GetLobbyRoles wraps
    /// the reply as {"values": ...}. The host's array starts with 15 slots, and AddRole grows it
    /// when it is full.
    /// </summary>
    public class Roles
    {
        public Role[] values = new Role[15];
    }

    /// <summary>
    /// Same kind of wrapper, used by GetPlayers for the player array.
    /// </summary>
    public class Players
    {
        public Player[] values;
    }


    /// <summary>
    /// Kept as the same instance as PrivateStuff.rolesList; GetLobbyRoles replaces both together.
    /// </summary>
    Roles rolesList;

    PrivateStuff stuff;

    public GameObject buttonRomana;

    public GameObject[] specialRoles;

    /// <summary>
    /// Tracks whether the host's AddRolesList panel is open for the parameterless ChangeAddRole
    /// toggle.
    /// </summary>
    bool isActive;

    public GameObject RoleDetails;

    /// <summary>
    /// Lets StartGame send its request only once.
    /// </summary>
    bool startedGame = false;

    private void FixedUpdate()
    {
        addedRoleThisFrame = false;
    }

    /// <summary>
    /// Replaces PrivateStuff.lobby with the server's state; Update reads lobby.startingDate from it
    /// to decide when to start the countdown.
    /// </summary>
    void UpdateLobby()
    {
        string response = Internet.GetDataFrom("GetLobbyState.php?lobbyId=" + stuff.player.lobbyId);
        FindObjectOfType<PrivateStuff>().lobby = JsonUtility.FromJson<Lobby>(response);
    }

    /// <summary>
    /// Removes the selected role by shifting the later entries left. From the selected slot onward,
    /// each slot takes the next one, and the last counted slot becomes null. For example, with 4
    /// roles and slot 1 selected, slots 0..3 become [r0, r2, r3, null]. The server is told the
    /// role's id, not its slot index. If no role is selected, nothing changes.
    /// </summary>
    public void RemoveSelectedRole()
    {
        int rolePosition = -1;


        // Only the host may edit roles.
        if (!stuff.player.host)
        {
            return;
        }


        for (int i = 0; i < Role.Roles; ++i)
        {
            if (rolesList.values[i].selected)
            {
                rolePosition = rolesList.values[i].id;

            }
            if (rolePosition != -1)
            {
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

        if (rolePosition != -1)
        {
            // Role.Roles is the count of occupied slots. Loops in this class use it as their bound
            // when the local player is host.
            Role.Roles -= 1;
            Internet.GetDataFrom("RemoveRole.php?id=" + rolePosition);
            OnUpdateRoleList();
        }
    }

    /// <summary>
    /// Toggles a role's selection after closing the add-role list, and sets needRoleUpdate so the
    /// next Update redraws the highlight. Any player can deselect, but only the host can select.
    /// Selecting first clears every other slot, so at most one role is selected when
    /// RemoveSelectedRole runs.
    /// </summary>
    public void SelectRole(int index)
    {
        ChangeAddRole(false);
        needRoleUpdate = true;

       
        if (rolesList.values[index].selected)
        {
            rolesList.values[index].selected = false;
            waitABit = 0.1f;

        }
        else
        {
            if (stuff.player.host)
            {
                // Inside the host branch this bound is always Role.Roles.
                for (int i = 0; i < (stuff.player.host ? Role.Roles : rolesList.values.Length); ++i)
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
    /// Host only. Clears the selection on each counted slot; the parameterless ChangeAddRole calls
    /// it before toggling the panel.
    /// </summary>
    public void DeselectRoles()
    {
        if (stuff.player.host)
        {
            for (int i = 0; i < (stuff.player.host ? Role.Roles : rolesList.values.Length); ++i)
            {
                rolesList.values[i].selected = false;

            }
        }

    }

    /// <summary>
    /// Host only. The server's reply is parsed as the new role's id, which RemoveSelectedRole later
    /// sends back to delete it. The role goes into slot Role.Roles, and the array grows by one when
    /// the count has reached its length: 15 roles in 15 slots grows the array to 16 before slot 15
    /// is written.
    /// </summary>
    public void AddRole(int roletype)
    {
        if (stuff.player.host)
        {
            string response = Internet.GetDataFrom("AddLobbyRole.php?lobbyId=" + "\"" + stuff.player.lobbyId + "\"" + "&role=" + roletype);
            int i = int.Parse(response);
            if (Role.Roles >= rolesList.values.Length) Array.Resize(ref rolesList.values, Role.Roles + 1);
            rolesList.values[Role.Roles] = new Role(roletype, i);

            Role.Roles += 1;
            OnUpdateRoleList();
        }
    }

    public void Start()
    {
        // Cleared so that the final role fetch happens once after a start date appears.
        LoadedRoles = false;

        // The null-conditional leaves rolesList null when PrivateStuff is missing; the check below
        // then leaves the lobby.
        rolesList = FindObjectOfType<PrivateStuff>()?.rolesList;

        PlaceForList = GameObject.Find("PlaceForList");
        stuff = FindObjectOfType<PrivateStuff>();
        if (stuff == null)
        {
            DisconnectFromServer();
            return;
        }
        if (!stuff.player.host)
        {
            addRoleButton.SetActive(false);
            removeRoleButton.SetActive(false);
        }

        CheckRewards();




        stuff.player.alive = true;
        if (stuff.player.host)
        {
            // Matching lastIsHost to the host flag keeps Update's host-change reset from firing on
            // the first frame.
            lastIsHost = true;
            startGameButton.SetActive(true);
            // Update enables the start button only once the role count equals the player count.
            startGameButton.GetComponent<Button>().interactable = false;
            readyButton.SetActive(false);
        }
        else
        {
            readyButton.SetActive(false);
            readyPanel.SetActive(false);
        }

        // GetPlayers may change the host flag and buttons set above. Roles are loaded last so the
        // list is drawn with the final host status.
        UpdateLobby();
        GetPlayers();
        GetLobbyRoles();

    }

    /// <summary>
    /// Shows UI gated by rewards: the language button when Romanian is owned, and the special-role
    /// buttons only if HasASpecialRole, with slot 0 following hasVeteran and slot 1 following
    /// hasArsonist.
    /// </summary>
    private void CheckRewards()
    {
        if (stuff.rewards.hasRomanian)
        {
            buttonRomana.SetActive(true);
            // Owning the Romanian reward switches the language on as the lobby opens.
            stuff.isRomanian = true;
        }

        if (stuff.HasASpecialRole())
        {
            SpecialRolesPlaceholder.SetActive(true);

            if (stuff.rewards.hasArsonist)
            {
                specialRoles[1].SetActive(true);
            }
            else
            {
                specialRoles[1].SetActive(false);
            }

            if (stuff.rewards.hasVeteran)
            {
                specialRoles[0].SetActive(true);
            }
            else
            {
                specialRoles[0].SetActive(false);
            }
        }
        else
        {
            SpecialRolesPlaceholder.SetActive(false);
        }
    }

    /// <summary>
    /// The label is set before the flag flips, so it names the language a press would switch to:
    /// while Romanian is on, it reads "English". The role list is then rebuilt so its texts are
    /// regenerated under the new flag.
    /// </summary>
    public void ChangeLanguage()
    {
        if (stuff.rewards.hasRomanian == true)
        {
            if (stuff.isRomanian)
            {
                this.buttonRomana.transform.GetChild(0).gameObject.GetComponent<Text>().text = "English";
            }
            else
            {
                this.buttonRomana.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Romana";
            }

            stuff.isRomanian = !stuff.isRomanian;


            OnUpdateRoleList();
        }
    }

    /// <summary>
    /// Wraps the player array for JsonUtility and replaces PrivateStuff.playersList. It then takes
    /// the local host flag from the entry whose id matches this player. This is how host status
    /// reaches the client; Update sees the change through lastIsHost.
    /// </summary>
    private void GetPlayers()
    {
        string response = Internet.GetDataFrom("GetLobbyPlayers.php?lobbyId=" + stuff.player.lobbyId.ToString());
        string json = "{\"values\":" + response + "}";
        FindObjectOfType<PrivateStuff>().playersList = JsonUtility.FromJson<Players>(json);


        foreach (Player p in stuff.playersList.values)
        {
            if (p.id == stuff.player.id)
            {
                stuff.player.host = p.host;
                if (p.host)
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
    /// Shows or hides AddRolesList, but only when a PlayerLobbySpawner that is both host and local
    /// exists. SelectRole calls it with false to close the list.
    /// </summary>
    public void ChangeAddRole(bool value)
    {
        foreach (PlayerLobbySpawner obj in FindObjectsOfType<PlayerLobbySpawner>())
        {
            if (obj.isHost && obj.isLocalPlayer)
            {
                AddRolesList.SetActive(value);
                isActive = false;

            }
        }
    }

    /// <summary>
    /// The host's open/close toggle for the add-role list. It is blocked after the game starts and
    /// first clears any role selection. It also shortens waitABit for every player, not only the
    /// host.
    /// </summary>
    public void ChangeAddRole()
    {

        if (!canChangeAddRole)
            return;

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
            else
            {
                if (!isActive)
                {
                    AddRolesList.SetActive(true);
                    isActive = true;
                }
            }
        }




    }



    /// <summary>
    /// Rebuilds the role UI from scratch: it destroys the old entries, then instantiates one per
    /// slot whose type is not None under PlaceForRoleList. The host walks Role.Roles slots; other
    /// players walk the whole array received from GetLobbyRoles. Each entry's RolePrefab gets its
    /// slot index i and role type. A selected role's panel uses SelectedColor instead of its type
    /// color.
    /// </summary>
    public void OnUpdateRoleList()
    {
        foreach (GameObject obj in RolesGameObject)
        {
            Destroy(obj);

        }
        RolesGameObject.Clear();


        for (int i = 0; i < (stuff.player.host ? Role.Roles : rolesList.values.Length); ++i)
        {
            if (rolesList.values[i].roleType != RoleType.None)
            {

                GameObject role = Instantiate(rolePrefab, GameObject.Find("PlaceForRoleList").transform);

                role.GetComponent<RolePrefab>().role = i;
                role.GetComponent<RolePrefab>().roleType = rolesList.values[i].roleType;


                role.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Text>().color = Role.GetNeededColorForText(rolesList.values[i].roleType);
                if (!rolesList.values[i].selected)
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
    /// Always sets the panel's visibility, but fills it only when showing it for a real role type.
    /// </summary>
    public void SetRoleDetails(bool val, RoleType type = RoleType.None)
    {

        RoleDetails.SetActive(val);
        if (val == true && type != RoleType.None)
        {
            Role.SetRoleDetails(RoleDetails, type);
        }
    }

    /// <summary>
    /// An empty reply keeps the current list. Otherwise both PrivateStuff.rolesList and the local
    /// reference are replaced and the list is redrawn. Role.Roles is not changed here.
    /// </summary>
    public void GetLobbyRoles()
    {
        string response = Internet.GetDataFrom("GetLobbyRoles.php?lobbyId=" + stuff.player.lobbyId.ToString());
        if (response == string.Empty)
        {
            return;
        }
        string json = "{\"values\":" + response + "}";
        FindObjectOfType<PrivateStuff>().rolesList = JsonUtility.FromJson<Roles>(json);
        rolesList = FindObjectOfType<PrivateStuff>().rolesList;


        OnUpdateRoleList();


    }

    /// <summary>
    /// Sends a start time 10 seconds ahead of the local clock, formatted as a quoted date-time.
    /// startedGame stops repeat requests. The countdown in Update runs from lobby.startingDate as
    /// UpdateLobby receives it.
    /// </summary>
    public void StartGame()
    {
        if (!startedGame)
        {
            startGameButton.SetActive(false);
            readyPanel.SetActive(false);
            Internet.GetDataFrom("StartGame.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss") + "'");
            startedGame = true;
        }
    }


    /// <summary>
    /// Sends the ready message through the local player's spawner and swaps in the not-ready
    /// button.
    /// </summary>
    public void Ready()
    {
        foreach (PlayerLobbySpawner obj in FindObjectsOfType<PlayerLobbySpawner>())
        {
            if (obj.isLocalPlayer)
            {
                obj.SendReadyToBeginMessage();
            }
        }

        readyButton.SetActive(false);
        notReadyButton.SetActive(true);
    }

    /// <summary>
    /// Reverses Ready: sends not-ready and restores the ready button.
    /// </summary>
    public void CancelReady()
    {
        foreach (PlayerLobbySpawner obj in FindObjectsOfType<PlayerLobbySpawner>())
        {
            if (obj.isLocalPlayer)
            {
                obj.SendNotReadyToBeginMessage();
            }
        }
        readyButton.SetActive(true);
        notReadyButton.SetActive(false);
    }








    /// <summary>
    /// Both paths send LeaveLobby with the player id, lobby id and host flag, and go to scene 1.
    /// When the ready button is visible, the scene load is requested first. The request is still
    /// sent in this call, because LoadScene does not take effect before the method returns.
    /// Otherwise the request is sent only if a PrivateStuff exists.
    /// </summary>
    public void DisconnectFromServer()
    {
        if (readyButton.activeSelf)
        {
            SceneManager.LoadScene(1);
            Player player = FindObjectOfType<PrivateStuff>().player;
            Internet.GetDataFrom("LeaveLobby.php?id=" + "\"" + player.id + "\"" + "&lobbyId=" + "\"" + player.lobbyId + "\"" + "&host=" + stuff.player.host.ToString());
            return;
        }
        if (FindObjectOfType<PrivateStuff>())
        {
            Player player = FindObjectOfType<PrivateStuff>().player;
            Internet.GetDataFrom("LeaveLobby.php?id=" + "\"" + player.id + "\"" + "&lobbyId=" + "\"" + player.lobbyId + "\"" + "&host=" + stuff.player.host.ToString());
        }
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// True when at least one PlayerLobbySpawner exists in the scene.
    /// </summary>
    bool IsNetworkOn()
    {
        int value = 0;
        foreach (PlayerLobbySpawner obj in FindObjectsOfType<PlayerLobbySpawner>())
        {
            value++;

        }

        if (value > 0)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// The host flag from the previous frame; a change resets Role.Roles in Update.
    /// </summary>
    bool lastIsHost;
    bool doOnce;

    bool UpdatedButton;
    bool everyoneIsReady;
    /// <summary>
    /// Time accumulated toward the 2-second lobby-state poll.
    /// </summary>
    float lobbyUpdateTimer;
    /// <summary>
    /// Makes the pre-start role fetch run once per countdown.
    /// </summary>
    public bool LoadedRoles;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DisconnectFromServer();
        }

        // Finds PrivateStuff again if it was missing.
        if (stuff == null)
        {
            stuff = FindObjectOfType<PrivateStuff>();
        }
        // When host status changes, Role.Roles is set to the received array length so the host
        // loops cover every slot. For example, 5 roles received from the server gives Role.Roles
        // 5.
        if (lastIsHost != stuff.player.host)
        {
            Role.Roles = rolesList.values.Length;
        }
        lastIsHost = stuff.player.host;

        // Once started, the host controls are hidden on each frame.
        if (startedGame)
        {
            canChangeAddRole = false;
            startGameButton.SetActive(false);
            readyPanel.SetActive(false);
        }
        // With a start date set, the countdown replaces all the polling below. Given secs =
        // startingDate − now, the timer shows while secs > −100 and displays truncated seconds.
        // Starting 10 seconds out, it first reads "Starting in 9", and scene 3 loads once secs
        // drops below 1.8. The one-time GetLobbyRoles gives every player the final role list
        // before the game scene.
        if (stuff.lobby.startingDate != string.Empty)
        {
            if (DateTime.Parse(stuff.lobby.startingDate).Subtract(DateTime.Now).TotalSeconds > -100)
            {
                if (!LoadedRoles)
                {
                    GetLobbyRoles();
                    LoadedRoles = true;
                }
                StartingTimer.gameObject.SetActive(true);
                StartingTimer.text = "Starting in " + (int)DateTime.Parse(stuff.lobby.startingDate).Subtract(DateTime.Now).TotalSeconds;
                if (DateTime.Parse(stuff.lobby.startingDate).Subtract(DateTime.Now).TotalSeconds < 1.8f)
                {
                    SceneManager.LoadScene(3);
                }
            }
        }
        else
        {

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
            // The start button is enabled only when the role count equals the number of players: 6
            // players need exactly 6 roles.
            if (Role.Roles == FindObjectOfType<PrivateStuff>().playersList.values.Length)
            {
                startGameButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                startGameButton.GetComponent<Button>().interactable = false;
            }

            // Non-hosts refetch roles every 3.5 seconds; the host's list is edited locally
            // instead.
            if (!stuff.player.host)
            {
                if (waitABit < 0)
                {

                    GetLobbyRoles();

                    waitABit = 3.5f;
                }
                else
                {
                    waitABit -= Time.deltaTime;
                }
            }

            if (warmUp <= 0.0f)
            {
                warmedUp = true;

                if (!doOnce)
                {

                    doOnce = true;
                }

                if (!IsNetworkOn())
                {
                }
            }
            else
            {
                warmUp -= Time.deltaTime;
            }


            // About every 3 seconds, refetches the players and rebuilds the name list. Child 1 of
            // an entry is the ready marker and child 2 the host marker, each hidden when the flag
            // is false.
            timer += Time.deltaTime;
            if (timer > maxTimer)
            {



                GetPlayers();


                foreach (GameObject obj in Names)
                {
                    Destroy(obj);
                }
                Names = new List<GameObject>();

                foreach (Player p in FindObjectOfType<PrivateStuff>().playersList.values)
                {
                    GameObject newName = Instantiate(namePrefab, GameObject.Find("PlaceForList").transform);

                    newName.transform.GetChild(0).gameObject.GetComponent<Text>().text = p.name;

                    if (!p.ready)
                    {
                        newName.transform.GetChild(1).gameObject.SetActive(false);
                    }

                    if (!p.host)
                    {
                        newName.transform.GetChild(2).gameObject.SetActive(false);
                    }

                    Names.Add(newName);
                }
                timer = 0;
            }


        }
    }

}
