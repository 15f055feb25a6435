/*
 * Runs one client's side of a multiplayer town-versus-mafia game in Unity. It spawns a figure for
 * each lobby player on a ring and polls a web backend for lobby dates, votes and night targets.
 * Day, trial and night are driven by end dates that only the host writes back. Each frame, Update
 * compares those server dates with the local clock and steps through accusation, defence, guilty
 * voting and verdict, or fades into night or day. Night targets are resolved locally in LateDown
 * through CheckFor and DoAction in a fixed role order, then kills are applied and win conditions
 * checked. Shared state lives on the PrivateStuff object, the Ethan components and the static
 * Ethan.EthansAlive, plus one-shot phase flags that keep each step from repeating every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Ring radius for the player figures. CreateGame first sets it to the player count and then
    /// divides it by a size-dependent factor, so for example 12 players sit 4 units out and 4
    /// players sit 2 units out.
    /// </summary>
    public float radius;

    public GameObject playerPrefab;
    public GameObject roleDetails;

    /// <summary>
    /// One Ethan component per lobby player, filled by CreateGame. Most lookups scan this array by
    /// player id, and CreateGame returns at once when it is already non-empty, so it is built only
    /// once.
    /// </summary>
    public Ethan[] ethans;

    public Color32 DayLight;
    public Color32 NightLight;

    /// <summary>
    /// Indexed by GetDeathSymbolFor at fixed positions 0 to 7, so the array needs at least eight
    /// entries for those roles to resolve.
    /// </summary>
    public Sprite[] DeathSymbols;

    /// <summary>
    /// Day number shown on the day and night counters. While it is 1,
    /// CheckIfLastKillRoleFromMafiaOrEndGame counts every assigned role whether alive or not, and
    /// GetDayResults skips private night reports.
    /// </summary>
    public int currentDay = 1;

    private List<GameObject> RolesGameObject = new List<GameObject>();


    public GameObject rolePrefab;

    public GameObject VotePanel;
    public GameObject dayTimerPanel;
    public GameObject nightTimerPanel;
    public GameObject startGamePannel;

    public bool isDay;
    public bool isNight;

    public GameObject votingPannel;
    public GameObject GuiltyInnocentButtons;

    public GameObject GodfatherPanel;
    public GameObject WitchPanel;

    public GameObject TombStone;

    public GameObject SkipPanel;
    public GameObject SkipButton;
    public GameObject FriendsPanel;
    public Text FriendsText;
    public Text SkipText;

    public GameObject TownWonPanel;
    public GameObject MafiaWonPanel;
    public GameObject WitchWonPanel;
    public GameObject SerialKillerWonPanel;
    public GameObject DrawPanel;

    public GameObject myRoleObject;
    public GameObject leaveGamePannel;
    public Chat JailedChat;

    public Alingment wonAlingment;

    private float someVariable = 2;
    public float dayLength;
    public float nightLength;

    public float defendTime;
    public float guiltyVotingTime;

    /// <summary>
    /// Length in seconds of the current phase of the timer-driven state machine in ChangeState.
    /// Each Convert method sets it to the duration of the phase it enters.
    /// </summary>
    public float dayTimer;

    public int SkipDayVotes = 0;

    public GameState myState;
    public Color32 dayColor;
    public Color32 nightColor;

    private float TimeBetweenLongUpdates = 1;

    public bool someShit = true;
    private bool doOnce;
    private float waitABit = 0.2f;
    private float timer;
    private float currentTimer;

    public GameObject DayCounterPrefab;
    public GameObject NightCounterPrefab;

    public Chat witchedChat;

    public Chat roleBlockedChat;
    public Chat vetKillsChat;
    public Chat savedChat;

    /// <summary>
    /// Copy of dayTimer taken when a trial starts in ConvertToConversionToTrial, so
    /// ConvertToShowResults can resume the day with that time plus one second after an acquittal.
    /// </summary>
    private float keepDayTimerHere;

    private bool isMyselfMafia;

    /// <summary>
    /// Seconds of day left when the host opened a trial. DoNotKillingStuff uses it after an
    /// acquittal to set a fresh day end date that far ahead.
    /// </summary>
    private float timeUntilEndDay;
    /// <summary>
    /// Set once the host has requested a defence date, so a majority still seen on later polls does
    /// not restart the trial. Update clears it while a day end date is present.
    /// </summary>
    private bool didStartTrial;
    /// <summary>
    /// Host-side guard so a skip majority shortens the day only once; DayTransition clears it for
    /// the next day.
    /// </summary>
    private bool skipped;

    /// <summary>
    /// Seconds since the last lobby poll and since the last players poll; Update polls at 4.3 and
    /// 3.3 seconds respectively and then resets the matching timer.
    /// </summary>
    private float lobbyUpdateTimer;
    private float playersUpdateTimer;
    /// <summary>
    /// Start-up delay; Update counts it below zero before either poll is allowed to run.
    /// </summary>
    private float waitSomeTime = 6;
    private bool foundStuff;
    /// <summary>
    /// Gates polling in Update. Transitions clear it while schedule dates are being rewritten, and
    /// the verdict step and LateDown set it again.
    /// </summary>
    private bool needsToGetData = true;
    private float firstSeconds=5;

    /// <summary>
    /// PrivateStuff instance cached on the first Update. It holds the local player, the lobby dates
    /// and the player list that every poll overwrites.
    /// </summary>
    public PrivateStuff stuff;

    /// <summary>
    /// One-shot flags for the trial and day-end steps in Update. Each keeps its step from running
    /// again on every frame until a later step resets it.
    /// </summary>
    bool convertedToVotingPhase;
    bool convertedToNight;
    bool sentExecutionMessage;

    /// <summary>
    /// Guilty and innocent tallies filled by the verdict step in Update; ConvertToShowResults reads
    /// the same fields.
    /// </summary>
    int guiltyVotes;
    int innoVotes;

    public Chat chat;
    /// <summary>
    /// Set once the red death fade has been applied, so LateDown shows it only on the first day
    /// after the local player is found dead.
    /// </summary>
    bool died;

    /// <summary>
    /// Shows or hides the role details panel. It is filled only when shown with a role other than
    /// None, so hiding leaves the previous contents in place.
    /// </summary>
    public void SetRoleDetails(bool v, RoleType type = RoleType.None)
    {
        roleDetails.SetActive(v);
        if (v && type != RoleType.None) Role.SetRoleDetails(roleDetails, type);
    }

    public void ShowLeaveGamePannel()
    {
        leaveGamePannel.SetActive(true);
    }

    public void CloseLeaveGamePannel()
    {
        leaveGamePannel.SetActive(false);
    }

    /// <summary>
    /// Maps eight role types to fixed DeathSymbols slots 0 to 7. Every other role, including None,
    /// falls through to the null return, so callers must cope with a missing symbol.
    /// </summary>
    public Sprite GetDeathSymbolFor(RoleType role)
    {
        switch (role)
        {
            case RoleType.Barman:
                return DeathSymbols[0];
            case RoleType.Civillian:
                return DeathSymbols[1];
            case RoleType.Doctor:
                return DeathSymbols[2];
            case RoleType.Escort:
                return DeathSymbols[3];
            case RoleType.Informer:
                return DeathSymbols[4];
            case RoleType.Godfather:
                return DeathSymbols[5];
            case RoleType.Jailor:
                return DeathSymbols[6];
            case RoleType.Mafioso:
                return DeathSymbols[7];
            case RoleType.Jester:
            case RoleType.Sheriff:
            case RoleType.SerialKiller:
            case RoleType.Veteran:
            case RoleType.Witch:
            case RoleType.None:
            default:
                return null;
        }
    }

    /// <summary>
    /// True only during the night, from LateRise until LateDown. UpdateVotePanel shows the action
    /// panels only while it is set.
    /// </summary>
    public bool canUseActions;

    /// <summary>
    /// Player id of the figure accused at the start of the current trial.
    /// </summary>
    private int idOfAccused;
    /// <summary>
    /// Target and acting figure recorded by the last unblocked mafiaTarget action of the night.
    /// KillForMafia reads both, and RestabilizeStuff clears the producer so the kill is skipped
    /// when no mafia member acted.
    /// </summary>
    private int idOfMafiaTarget;
    private Ethan mafiaProducer;

    public bool convertedToDay;
    /// <summary>
    /// False from NightTransition until LateDown finishes, which keeps the day vote panel hidden
    /// during the night and the morning fade.
    /// </summary>
    public bool canVote;
    private bool didTheFirstThingAtTrial;
    public bool convertedToResults;

    /// <summary>
    /// Builds the table once. UpdateBasicStuff calls it after a short delay; it spawns one figure
    /// per lobby player, then loads roles and night targets from the server and runs a first win
    /// check.
    /// </summary>
    void CreateGame()
    {
        if (ethans.Length != 0) return;

        isDay = true;
        isNight = false;

        // The player count also seeds radius before the size-based division below.
        int playersCount = FindObjectOfType<PrivateStuff>().playersList.values.Length;
        radius = playersCount;

        // Moves the camera up and back along (up - forward) by a size-based step plus 0.2 per
        // player. For example, 8 players gives 0.3 + 1.6 = 1.9 units, and 12 players gives 0.5 +
        // 2.4 = 2.9 units.
        if (playersCount > 12) FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 1f;
        else if (playersCount > 10) FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.5f;
        else FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.3f;

        FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.2f * playersCount;


        // Angle between neighbouring figures; for example, 8 players are 45 degrees apart.
        var degrees = 360f / playersCount;
        var dir = GameObject.Find("Direction");


        // The first figure is turned 180 degrees and each following figure turns one more step,
        // matching the rotation applied to the Direction object. Every figure therefore keeps the
        // same facing relative to its place on the ring.
        var degreesForNextObject = 180f;

        // For example, 8 players gives radius 8 / 2.5 = 3.2, 12 players gives 12 / 3 = 4, and 4
        // players gives 2. One or two players keep a radius equal to the count.
        if (playersCount > 8)
            radius /= 3;
        else if (playersCount > 6) radius /= 2.5f;
        else if (playersCount > 2) radius /= 2;



        foreach (var x in FindObjectOfType<PrivateStuff>().playersList.values)
        {


            var copy = Instantiate(playerPrefab);
            copy.GetComponent<Ethan>().playerId = x.id;
            copy.GetComponent<Ethan>().Name = x.name;
            copy.GetComponent<Ethan>().TombStone = TombStone;
            copy.GetComponent<Ethan>().isAlive = true;
            copy.GetComponent<Ethan>().numberOfVotes = 0;
            // Each figure is placed at radius along Direction's current forward axis. Direction is
            // then rotated one step, so the next figure lands further round the ring.
            copy.transform.position = dir.transform.forward * radius;
            copy.transform.Rotate(new Vector3(0, degreesForNextObject, 0));
            // Writes the player's name into a label at a fixed child path inside the prefab, so
            // the prefab hierarchy must keep that shape.
            copy.transform.GetChild(1).GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = x.name;
            degreesForNextObject += degrees;

            dir.transform.Rotate(new Vector3(0, degrees, 0));
        }

        // Re-collects the figures from the scene rather than from the copies made above, so any
        // other Ethan present in the scene is included too.
        ethans = FindObjectsOfType<Ethan>();

        // Static alive counter shared by every majority threshold and win check; each kill in this
        // class decrements it.
        Ethan.EthansAlive = ethans.Length;

        GetPlayers();
        FriendsText.text = string.Empty;

        // A second pass sets alive state, role and targets from the player list that GetPlayers
        // just fetched. GetPlayers has to run first so playersList matches the spawned figures.
        foreach (var x in FindObjectsOfType<Ethan>())
        {
            var player = GetPlayerWithId(x.playerId);

            x.isAlive = player.alive;
            x.myRole = (RoleType)player.role;

            // Veterans start with three alerts, and DoAction's Alert case spends one per night.
            if (x.myRole == RoleType.Veteran) x.alertsLeft = 3;
            if (isMyselfMafia && Role.IsMafiaRole(x.myRole) && x.playerId != FindObjectOfType<PrivateStuff>().player.id)
                FriendsText.text += x.Name + "(" + x.myRole + ")\n";



            x.IdOfTarget = player.playerTarget1;
            x.IdOfSecondTarget = player.playerTarget2;
        }
        var stuff = FindObjectOfType<PrivateStuff>();




        // Only the host writes schedule dates. Here it ends the first day 17 seconds from now,
        // sent as local time in the same format that Update later parses.
        if (stuff.player.host)
        {
            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(17).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }

        // Night actions stay locked until LateRise enables them.
        canUseActions = false;

        // With currentDay at 1, every assigned role counts whether alive or not, so a lobby that
        // lacks a side entirely ends at once.
        CheckIfLastKillRoleFromMafiaOrEndGame();
    }

    /// <summary>
    /// Replaces the whole cached lobby with the server's state, including the day, night and
    /// defence end dates that Update reacts to. Any local clearing of those dates lasts only until
    /// this runs again.
    /// </summary>
    void UpdateLobby()
    {
        var data = Internet.GetDataFrom("GetLobbyState.php?lobbyId=" + FindObjectOfType<PrivateStuff>().player.lobbyId);
        FindObjectOfType<PrivateStuff>().lobby = JsonUtility.FromJson<Lobby>(data);
    }

    /// <summary>
    /// Main poll, run every 3.3 seconds and at each transition. It refreshes the player list,
    /// copies each player's skip flag, targets and vote onto the matching figure, and recounts
    /// votes. It also lets the host shorten the day or open a trial.
    /// </summary>
    void GetPlayersVotesAndTargets()
    {
        var data = Internet.GetDataFrom("GetLobbyPlayers.php?lobbyId=" + FindObjectOfType<PrivateStuff>().player.lobbyId.ToString());
        var json = "{\"values\":" + data + "}";
        FindObjectOfType<PrivateStuff>().playersList = JsonUtility.FromJson<LobbyManager.Players>(json);
        var stuff = FindObjectOfType<PrivateStuff>();
        foreach (var player in stuff.playersList.values)
        {
            // Host status is re-read on every poll, so if the host role moves to another player,
            // this client starts or stops writing dates accordingly.
            if (player.id == stuff.player.id)
                stuff.player.host = player.host;
        }

        var skipped = 0;

        // Vote counts are rebuilt from zero on each poll, so a changed vote moves from one figure
        // to another.
        foreach (var ethan in ethans)
        {
            ethan.numberOfVotes = 0;
        }

        if (isMyselfMafia) FriendsText.text = string.Empty;

        foreach (var ethan in ethans)
        {
            var player = GetPlayerWithId(ethan.playerId);

            if (ethan.playerId == stuff.player.id)
            {
                myRoleObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Role.GetNeededColorForText(ethan.myRole);
                myRoleObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = Role.GetNeededString(ethan.myRole);
                myRoleObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = Role.GetNeededColorForPannel(ethan.myRole);
            }

            // A null player means that id no longer appears in the server list; the else branch
            // below treats that figure as having left.
            if (player != null)
                ethan.skipped = player.skippedDay;

            if (ethan.skipped) skipped++;

            if (player != null)
            {
                ethan.IdOfTarget = player.playerTarget1;
                ethan.IdOfSecondTarget = player.playerTarget2;
                ethan.idOfVoted = player.votes;
            }
            else
            {
                ethan.IdOfTarget = -1;
                ethan.IdOfSecondTarget = -1;
                ethan.idOfVoted = 0;
                // A figure missing from the list is counted dead only once. The isAlive check
                // keeps later polls from decrementing EthansAlive again, and the win check runs
                // because the departure can end the game.
                if (ethan.isAlive)
                {
                    Ethan.EthansAlive--;
                    ethan.isAlive = false;

                    CheckIfLastKillRoleFromMafiaOrEndGame();
                }

            }

            // Being mafia turns the friends panel on, and the flag stays true for the rest of the
            // game.
            if (ethan.playerId == FindObjectOfType<PrivateStuff>().player.id && Role.IsMafiaRole(ethan.myRole))
            {
                FriendsPanel.SetActive(true);
                isMyselfMafia = true;
            }

            if (isMyselfMafia)
            {
                if (Role.IsMafiaRole(ethan.myRole) && ethan.playerId != FindObjectOfType<PrivateStuff>().player.id)
                {
                    FriendsPanel.SetActive(true);
                    FriendsText.text += ethan.Name + "(" + ethan.myRole + ")\n";
                }

            }
            else FriendsPanel.SetActive(false);


            // Each figure's vote adds one to the figure whose player id equals idOfVoted; a vote
            // for an id with no figure counts nowhere.
            foreach (var eth in ethans)
            {
                if (eth.playerId == ethan.idOfVoted)
                {
                    eth.numberOfVotes++;
                }
            }
        }

        // Shows skips against a strict majority of the living. Even counts need half plus one and
        // odd counts need half rounded up; for example, 6 alive needs 4 and 7 alive also needs 4.
        SkipText.text = skipped.ToString() + "/" + (Ethan.EthansAlive % 2 == 0 ? Ethan.EthansAlive / 2 + 1 : (Ethan.EthansAlive + 1) / 2).ToString();

        if (stuff.player.host)
        {
            // Once skips reach that majority, the host cuts the day to end 4 seconds from now.
            // this.skipped stops repeat requests until DayTransition clears it.
            if (skipped >= (Ethan.EthansAlive % 2 == 0 ? Ethan.EthansAlive / 2 + 1 : (Ethan.EthansAlive + 1) / 2) && !this.skipped)
            {

                Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(4).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                this.skipped = true;
            }

        }
        foreach (var ethan in ethans)
        {
            // The host opens a trial for any figure that holds a majority, provided a day end date
            // is known and no trial is already running.
            if (ethan.numberOfVotes >= (Ethan.EthansAlive % 2 == 0 ? Ethan.EthansAlive / 2 + 1 : (Ethan.EthansAlive + 1) / 2) && stuff.lobby.endDayDate != string.Empty && stuff.player.host && !didStartTrial)
            {
                // The remaining day time is stored so an acquittal can restore it. A trial opens
                // only with more than 6 seconds of day left, and its defence end date is set 45
                // seconds ahead.
                timeUntilEndDay = (float)System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds;
                if (timeUntilEndDay > 6)
                {
                    didStartTrial = true;

                    Internet.GetDataFrom("SetEndDefenceDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(45f).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                }


            }
        }

    }

    /// <summary>
    /// Lighter fetch used by CreateGame. It refreshes the player list but copies only the local
    /// player's role into PrivateStuff and the role badge.
    /// </summary>
    void GetPlayers()
    {
        var data = Internet.GetDataFrom("GetLobbyPlayers.php?lobbyId=" + FindObjectOfType<PrivateStuff>().player.lobbyId.ToString());
        var json = "{\"values\":" + data + "}";
        FindObjectOfType<PrivateStuff>().playersList = JsonUtility.FromJson<LobbyManager.Players>(json);
        var stuff = FindObjectOfType<PrivateStuff>();
        foreach (var player in stuff.playersList.values)
        {
            if (player.id == stuff.player.id)
            {
                stuff.player.role = player.role;

                myRoleObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Role.GetNeededColorForText((RoleType)stuff.player.role);
                myRoleObject.transform.GetChild(1).gameObject.GetComponent<Text>().text = Role.GetNeededString((RoleType)stuff.player.role);
                myRoleObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = Role.GetNeededColorForPannel((RoleType)stuff.player.role);

            }

        }
    }

    /// <summary>
    /// Builds the role list, shows the start overlay and a "Day N" counter for 2 seconds, then sets
    /// the first state with dayTimer at 1.5 times the overlay's fade wait.
    /// </summary>
    public void Start()
    {
        OnUpdateRolesList();
        GuiltyInnocentButtons.SetActive(false);
        startGamePannel.SetActive(true);

        var panel = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        panel.GetComponent<Text>().text = "Day " + currentDay;
        panel.transform.localPosition = Vector3.zero;
        Destroy(panel, 2);

        myState = GameState.ConversionToDay;

        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade + startGamePannel.GetComponent<StartGamePannel>().waitTillFade / 2;
    }



    /// <summary>
    /// Destroys the previous entries, then spawns one entry per role. The host iterates up to
    /// Role.Roles and other players up to the received list's length, both indexing
    /// rolesList.values; None entries are skipped, and each entry keeps its index as role.
    /// </summary>
    void OnUpdateRolesList()
    {
        foreach (var x in RolesGameObject)
        {
            Destroy(x);
        }
        var stuff = FindObjectOfType<PrivateStuff>();
        for (int i = 0; i < (stuff.player.host ? Role.Roles : stuff.rolesList.values.Length); i++)
        {
            if (stuff.rolesList.values[i].roleType == RoleType.None)
                continue;
            var role = Instantiate(rolePrefab, GameObject.Find("PlaceForRolesList").transform);
            role.GetComponent<RolePrefabInGame>().role = i;
            role.GetComponent<RolePrefabInGame>().roleType = stuff.rolesList.values[i].roleType;

            role.transform.GetChild(1).gameObject.GetComponent<Text>().color = Role.GetNeededColorForText(stuff.rolesList.values[i].roleType);
            role.transform.GetChild(1).gameObject.GetComponent<Text>().text = Role.GetNeededString(stuff.rolesList.values[i].roleType);

            role.transform.GetChild(0).gameObject.GetComponent<Image>().color = Role.GetNeededColorForPannel(stuff.rolesList.values[i].roleType);

            RolesGameObject.Add(role);

        }
    }

    /// <summary>
    /// Returns true for the seven trial and verdict states and false for every other state.
    /// </summary>
    bool IsTimeStoppingState(GameState state)
    {

        switch (state)
        {
            case GameState.ConversionToTrial: return true;
            case GameState.Trial: return true;
            case GameState.ShowResultsOfVotes: return true;
            case GameState.SendVotes: return true;
            case GameState.GuiltyVoting: return true;
            case GameState.Execution: return true;
            case GameState.BeforeShowResults: return true;
            default: return false;

        }
    }

    /// <summary>
    /// Per-frame driver. It polls the server on timers, then reacts in turn to the defence, day-end
    /// and night-end dates, each compared with the local clock. Finally it lets UpdateBasicStuff
    /// build the game once.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) ShowLeaveGamePannel();

        if (!foundStuff)
        {
            stuff = FindObjectOfType<PrivateStuff>();
            foundStuff = true;
        }
        lobbyUpdateTimer += Time.deltaTime;
        playersUpdateTimer += Time.deltaTime;
        // Polling begins only after waitSomeTime has run down, and only while needsToGetData is
        // set.
        if (waitSomeTime < 0)
        {
            if (needsToGetData)
            {
                if (lobbyUpdateTimer >= 4.3f)
                {
                    UpdateLobby();
                    lobbyUpdateTimer = 0;
                }
                if (playersUpdateTimer >= 3.3f)
                {
                    GetPlayersVotesAndTargets();
                    playersUpdateTimer = 0;
                }
            }
        }
        else waitSomeTime -= Time.deltaTime;






        // Defence sequence, keyed to seconds left until endDefenceDate. Above 20 seconds the
        // accusation is announced and a countdown shown; below 20, guilty and innocent voting
        // opens. Below 10.5 the votes are counted and the verdict given, and below 0.5 the closing
        // message is sent. Dates more than 100 seconds in the past are ignored.
        if (stuff.lobby.endDefenceDate != string.Empty)
        {

            if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                // The closing message is sent once per trial; the first-step branch below clears
                // sentExecutionMessage for the next trial.
                if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5 && !sentExecutionMessage)
                {
                    string message;
                    if (GetMyEthan().Accused) message = "U ded fag";
                    else message = "May god have mercy of his soul";
                    FindObjectOfType<WriteMessage>().Send(message, 4);
                    sentExecutionMessage = true;

                }

                // The verdict branch is tested before the voting branch, so once fewer than 10.5
                // seconds remain it takes over. It re-enables polling and fetches fresh votes
                // before counting.
                if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 10.5 && !convertedToResults)
                {
                    needsToGetData = true;
                    convertedToResults = true;
                    GuiltyInnocentButtons.SetActive(false);
                    GetPlayersVotesAndTargets();

                    guiltyVotes = 0;
                    innoVotes = 0;
                    // Only living figures other than the accused are counted. A stored vote of 1
                    // is innocent and 0 is guilty, matching what VoteInnocent and VoteGuilty send;
                    // any other value, such as the 2 from AbstainVote, counts for neither side.
                    foreach (var eth in ethans)
                    {
                        if (!eth.Accused && eth.isAlive)
                        {
                            if (eth.idOfVoted == 1) innoVotes++;
                            if (eth.idOfVoted == 0) guiltyVotes++;
                        }

                    }

                    string message = string.Empty;
                    // A tie, including zero votes on both sides, is an acquittal.
                    if (guiltyVotes > innoVotes)
                    {
                        if (GetMyEthan().Accused) message = "You are guilty. You have now 10 seconds to say your last words.";
                        else message = "The accused will die. Listen to his last words. He has 10 seconds untill execution.";
                        // On a guilty verdict, WaitThenKill acts 10 seconds later, matching the
                        // last-words time given in the message.
                        StartCoroutine(WaitThenKill());
                    }
                    else
                    {
                        if (GetMyEthan().Accused) message = "You are innocent. Continue with voting.";
                        else message = "The accused was found innocent. Continue with voting.";
                        StartCoroutine(DoNotKillingStuff());
                    }

                    FindObjectOfType<WriteMessage>().Send(message, 4);
                }
                else if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 20 && !convertedToVotingPhase)
                {

                    // Entering the voting window re-arms the verdict step and pauses polling, so
                    // votes are read only when the verdict is reached.
                    convertedToResults = false;
                    votingPannel.SetActive(false);

                    if (!GetMyEthan().Accused)
                    {
                        if (GetMyEthan().isAlive)
                        {
                            GuiltyInnocentButtons.SetActive(true);
                            GuiltyInnocentButtons.GetComponent<SelectBetween2>().SetBothInactive();
                        }
                    }

                    convertedToVotingPhase = true;
                    needsToGetData = false;

                }

                else if (!didTheFirstThingAtTrial)
                {

                    // First step of a trial, run once while more than 20 seconds remain. It hides
                    // skipping, fetches fresh votes, marks the accused and announces the defence.
                    SkipPanel.SetActive(false);
                    GetPlayersVotesAndTargets();
                    convertedToVotingPhase = false;
                    votingPannel.SetActive(true);
                    didTheFirstThingAtTrial = true;
                    sentExecutionMessage = false;
                    dayTimerPanel.SetActive(false);
                    var message = string.Empty;
                    var accusedName = string.Empty;
                    foreach (var ethan in ethans)
                    {
                        // Accuses every figure that holds a majority, using the same threshold as
                        // the host's trial check. If more than one qualifies, the last one found
                        // supplies idOfAccused and the name.
                        if (ethan.numberOfVotes >= (Ethan.EthansAlive % 2 == 0 ? Ethan.EthansAlive / 2 + 1 : (Ethan.EthansAlive + 1) / 2))
                        {
                            ethan.Accused = true;
                            idOfAccused = ethan.playerId;
                            accusedName = GetPlayerWithId(ethan.playerId).name;
                        }
                    }



                    DeleteVotesOfAllPlayers();

                    // The announced defence time is the seconds left minus the 20-second voting
                    // window; for example, 44 seconds left gives a message of 24 seconds.
                    if (!GetMyEthan().Accused) message = accusedName + " has been accused for conspiracy against town and has " + (int)(System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20) + " seconds to defend himself.";
                    else message = "You have been accused for crime against the town. Claim your role or say any defence you want so you don't get lynched. You have " + (int)(System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20) + " seconds.";

                    FindObjectOfType<WriteMessage>().Send(message, 3.7f);

                }
                else if (!convertedToVotingPhase)
                {
                    // Countdown shown until voting opens, using the same 20-second offset.
                    var time = (int)System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20;
                    votingPannel.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Vote in " + time.ToString();
                }




            }


        }



        // While a day end date is present, a client still in night schedules the switch to day.
        // Any trial flags are also cleared, so the next defence date runs the trial sequence from
        // its first step.
        if (stuff.lobby.endDayDate != string.Empty)
        {

            // Starts a coroutine on every frame while it is night. WaitThenDay checks isNight
            // again after 2 seconds, so only coroutines that finish before DayTransition has run
            // take effect.
            if (isNight) StartCoroutine(WaitThenDay());

            if (didStartTrial || convertedToVotingPhase || didTheFirstThingAtTrial || convertedToResults)
            {
                convertedToResults = false;
                convertedToVotingPhase = false;
                didStartTrial = false;
                didTheFirstThingAtTrial = false;
                SkipPanel.SetActive(true);
            }

            // Day end dates more than 100 seconds in the past are ignored. Won and WaitThenKill
            // set the day end 101 or 102 seconds back, so no client turns to night from that date.
            if (System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                // Within half a second of the end, the night transition runs once; LateDown clears
                // convertedToNight for the following day.
                if (System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5)
                {
                    if (!convertedToNight)
                    {
                        dayTimerPanel.SetActive(false);
                        convertedToNight = true;
                        needsToGetData = false;
                        NightTransition();
                        // Cleared only locally; the next lobby poll can bring the server's value
                        // back.
                        stuff.lobby.endDayDate = string.Empty;
                    }
                }
                else
                {
                    if (!convertedToNight)
                    {
                        dayTimerPanel.SetActive(true);


                        dayTimerPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Night in: " + ((int)System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds).ToString();

                    }
                }
            }
        }

        // Night end date mirrors the day block. A client still in day switches to night first,
        // then DayTransition runs once fewer than half a second remain.
        if (stuff.lobby.endNightDate != string.Empty)
        {

            if (isDay) StartCoroutine(WaitThenNight());
            if (System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                if (System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5)
                {
                    if (!convertedToDay)
                    {
                        nightTimerPanel.SetActive(false);
                        convertedToDay = true;
                        // NightTransition resets convertedToDay, so each night can end once.
                        needsToGetData = false;
                        DayTransition();
                    }
                }
                else
                {
                    if (!convertedToDay)
                    {
                        needsToGetData = false;
                        nightTimerPanel.SetActive(true);

                        nightTimerPanel.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Day in: " + ((int)System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds).ToString();


                    }
                }
            }
        }


        UpdateBasicStuff();

    }

    /// <summary>
    /// After 10 seconds of last words, kills the accused. If that ends the game, the host moves the
    /// day end beyond Update's 100-second window; otherwise it ends the day 4 seconds later, so an
    /// execution leads straight into night.
    /// </summary>
    IEnumerator WaitThenKill()
    {
        yield return new WaitForSeconds(10);
        if (KillAccusedEthan())
        {
            if (stuff.player.host)
            {
                Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(-102).ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }

        }
        else
        {
            if (stuff.player.host)
            {
                Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(4).ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }
        }


    }

    /// <summary>
    /// Delayed switch into night; it re-checks the phase after 2 seconds, so repeated starts act
    /// only while it is still day.
    /// </summary>
    IEnumerator WaitThenNight()
    {
        yield return new WaitForSeconds(2);
        if (isDay) NightTransition();

    }

    /// <summary>
    /// Delayed switch into day; it re-checks isNight after 2 seconds, so repeated starts act only
    /// while it is still night.
    /// </summary>
    IEnumerator WaitThenDay()
    {
        yield return new WaitForSeconds(2);
        if (isNight) DayTransition();
    }

    /// <summary>
    /// After an acquittal, waits 7 seconds, then clears accusations and the local defence date. The
    /// host then sets the day to end after the timeUntilEndDay seconds that were left when the
    /// trial opened.
    /// </summary>
    IEnumerator DoNotKillingStuff()
    {
        yield return new WaitForSeconds(7);
        RemoveAccusations();
        stuff.lobby.endDefenceDate = string.Empty;
        if (stuff.player.host)
        {
            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(timeUntilEndDay).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }

    }

    /// <summary>
    /// Timer-driven state machine in which each state's Convert method sets the next myState and
    /// its dayTimer. The normal loop runs ConversionToDay, Voting, ConversionToNight,
    /// ConversionToMakingActions, MakingAction, ConversionToConversionToDay and back. A trial runs
    /// ConversionToTrial, Trial, GuiltyVoting, SendVotes, BeforeShowResults, ShowResultsOfVotes and
    /// Execution, then joins ConversionToNight; EndGame loads scene 1.
    /// </summary>
    void ChangeState()
    {
        switch (myState)
        {
            case GameState.ConversionToDay:
                ConvertToVoting();
                break;
            case GameState.Voting:
                ConvertToConversionToNight();

                break;
            case GameState.ConversionToNight:
                ConvertToConversionToMakingActions();
                break;
            case GameState.ConversionToMakingActions:
                ConvertToMakingActions();
                break;
            case GameState.MakingAction:
                ConvertToConversionToConversionToDay();
                break;
            case GameState.ConversionToConversionToDay:
                ConvertToConversionToDay();
                break;
            case GameState.ConversionToTrial:
                ConvertToTrial();
                break;
            case GameState.Trial:
                ConvertToGuiltyVoting();
                break;
            case GameState.GuiltyVoting:
                ConvertToSendVotes();
                break;
            case GameState.SendVotes:
                ConvertToBeforeShowResults();
                break;
            case GameState.BeforeShowResults:
                ConvertToShowResults();
                break;
            case GameState.ShowResultsOfVotes:
                ConvertToExecution();
                break;
            case GameState.Execution:
                ConvertToConversionToNight();
                break;
            case GameState.EndGame:
                Application.LoadLevel(1);
                break;
        }
    }

    /// <summary>
    /// Hides the voting panel and leaves 1.5 seconds before the results are shown.
    /// </summary>
    void ConvertToBeforeShowResults()
    {
        votingPannel.SetActive(false);
        myState = GameState.BeforeShowResults;
        dayTimer = 1.5f;
    }

    /// <summary>
    /// Gives the execution 5 seconds, sends the closing message to everyone but the accused, and
    /// clears accusations for later days.
    /// </summary>
    void ConvertToExecution()
    {
        myState = GameState.Execution;
        dayTimer = 5;
        if (!GetMyEthan().Accused) FindObjectOfType<WriteMessage>().Send("May God have mercy upon his soul.", 3);
        RemoveAccusations();
    }

    void RemoveAccusations()
    {
        foreach (var ethan in ethans)
        {
            ethan.Accused = false;
        }
    }

    void ConvertToSendVotes()
    {
        myState = GameState.SendVotes;
        votingPannel.SetActive(false);
        dayTimer = 2;
    }

    /// <summary>
    /// Guilty voting lasts guiltyVotingTime plus one second on both the visible timer and dayTimer.
    /// Only players who are not accused get the buttons.
    /// </summary>
    void ConvertToGuiltyVoting()
    {
        myState = GameState.GuiltyVoting;
        votingPannel.GetComponent<Timer>().time = guiltyVotingTime + 1;
        if (!GetMyEthan().Accused)
        {
            GuiltyInnocentButtons.SetActive(true);
            FindObjectOfType<WriteMessage>().Send("You may now vote and discuss his role claim", 3.5f);
        }

        else FindObjectOfType<WriteMessage>().Send("You may now wait for the sentence", 3.5f);

        dayTimer = guiltyVotingTime + 1;
    }

    /// <summary>
    /// Picks the verdict by comparing guiltyVotes with innoVotes, and a tie acquits. A guilty
    /// verdict holds this state for 14 seconds before Execution; an innocent one returns to Voting
    /// with the day time saved at accusation plus one second.
    /// </summary>
    void ConvertToShowResults()
    {
        myState = GameState.ShowResultsOfVotes;

        string message = string.Empty;
        if (guiltyVotes > innoVotes)
        {
            if (GetMyEthan().Accused) message = "You are guilty. You have now 10 seconds to say your last words.";
            else message = "The accused will die. Listen to his last words. He has 10 seconds untill execution.";


            myState = GameState.ShowResultsOfVotes;
            dayTimer = 14;
        }
        else
        {
            if (GetMyEthan().Accused) message = "You are innocent. Continue with voting.";
            else message = "The accused was found innocent. Continue with voting.";

            myState = GameState.Voting;

            dayTimer = keepDayTimerHere + 1;
            RemoveAccusations();
        }


        FindObjectOfType<WriteMessage>().Send(message, 4);
        GuiltyInnocentButtons.SetActive(false);
    }

    /// <summary>
    /// Kills the first living accused figure and sets diedLastDay, which lets a Jester act the
    /// following night. Returns whether that death ended the game, or false when no living accused
    /// is found.
    /// </summary>
    bool KillAccusedEthan()
    {
        foreach (var x in ethans)
        {
            if (x.Accused && x.isAlive)
            {
                x.isAlive = false;
                Ethan.EthansAlive--;
                x.diedLastDay = true;
                return CheckIfLastKillRoleFromMafiaOrEndGame();
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first figure whose Name matches exactly, or null.
    /// </summary>
    Ethan GetEthanByTheName(string name)
    {
        foreach (var x in ethans)
        {
            if (x.Name == name) return x;
        }

        return null;
    }

    /// <return> Has game ended</return>
    bool CheckIfLastKillRoleFromMafiaOrEndGame()
    {

        // Works out which sides remain and ends the game when one has won, returning true in that
        // case. On day 1 every assigned role counts whether alive or not; on later days only
        // living figures count.
        bool mafiaLeft = false;
        bool townLeft = false;
        bool witchLeft = false;
        bool serialKillerLeft = false;
        bool players = false;
        bool jail = false;
        Ethan godfatherCandidate = null;
        bool godfather = false;
        bool startOfDay = false;

        if (currentDay == 1) startOfDay = true;
        foreach (var x in ethans)
        {
            if (x.myRole == RoleType.None) continue;
            var role = x.myRole;


            if (startOfDay)
            {
                players = true;
                if (role == RoleType.SerialKiller) serialKillerLeft = true;
                if (role == RoleType.Witch) witchLeft = true;
                if (Role.IsTownRole(role)) townLeft = true;
                if (Role.IsMafiaRole(role)) mafiaLeft = true;
                if (role == RoleType.Escort || role == RoleType.Jailor) jail = true;
            }

            // godfather ends up true only if a living Mafioso exists. Otherwise godfatherCandidate
            // is the last living mafia member in array order, and that member becomes Mafioso
            // below; for example, if the Mafioso is lynched, a living Godfather turns Mafioso.
            if (Role.IsMafiaRole(role) && x.isAlive)
            {
                if (x.myRole == RoleType.Mafioso) godfather = true;
                else godfatherCandidate = x;
            }

        }

        if (currentDay > 1)
            foreach (var x in ethans)
            {
                if (!x.isAlive) continue;
                var role = x.myRole;

                players = true;
                if (role == RoleType.SerialKiller) serialKillerLeft = true;
                if (role == RoleType.Witch) witchLeft = true;
                if (Role.IsTownRole(role)) townLeft = true;
                if (Role.IsMafiaRole(role)) mafiaLeft = true;
                if (role == RoleType.Escort || role == RoleType.Jailor) jail = true;
            }
        if (!godfather && godfatherCandidate != null)
        {
            godfatherCandidate.myRole = RoleType.Mafioso;
        }




        // The checks run in order and the first match wins. Town wins when neither mafia nor a
        // serial killer remains. Mafia wins when a jailor or escort and a mafia member are among
        // exactly two living, or when neither town nor a serial killer remains. Serial killer,
        // then witch, win when neither town nor mafia remains, so a serial killer outranks a
        // witch. Each check is skipped while myState is EndGame.
        if (!mafiaLeft && !serialKillerLeft && townLeft && myState != GameState.EndGame)
        {
            Won(Alingment.Town);


            return true;
        }

        if (jail && mafiaLeft && Ethan.EthansAlive == 2 && myState != GameState.EndGame)
        {
            Won(Alingment.Mafia);

            return true;
        }

        if (!townLeft && !serialKillerLeft && mafiaLeft && myState != GameState.EndGame)
        {
            Won(Alingment.Mafia);

            return true;
        }

        if (!townLeft && !mafiaLeft && serialKillerLeft && myState != GameState.EndGame)
        {
            Won(Alingment.SerialKiller);

            return true;
        }

        if (!townLeft && !mafiaLeft && witchLeft && myState != GameState.EndGame)
        {
            Won(Alingment.Witch);

            return true;
        }





        return false;

    }

    /// <summary>
    /// Hides the skip button, marks the local figure, and records the skip on the server, where the
    /// host's next poll counts it.
    /// </summary>
    public void VoteToSkip()
    {
        SkipButton.SetActive(false);
        GetMyEthan().skipped = true;
        Internet.GetDataFrom("SkipDay.php?id=" + stuff.player.id);
    }

    /// <summary>
    /// Starts the 6-second exit and hides the skip panel and timers. The host also moves the day
    /// end 101 seconds into the past so Update ignores it, and the winning side's panel is shown.
    /// </summary>
    void Won(Alingment alignment)
    {
        StartCoroutine(LeaveGame());
        SkipPanel.SetActive(false);

        if (stuff.player.host)
        {
            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(-101f).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }
        dayTimerPanel.SetActive(false);
        nightTimerPanel.SetActive(false);

        wonAlingment = alignment;
        DoEndGameStuff();
    }

    /// <summary>
    /// After 6 seconds, tells the server this player is leaving, passing its id, lobby id and host
    /// flag, and loads scene 1.
    /// </summary>
    IEnumerator LeaveGame()
    {
        yield return new WaitForSeconds(6);
        var player = FindObjectOfType<PrivateStuff>().player;
        Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id + "\"&lobbyId=\"" + player.lobbyId + "\"&host=" + stuff.player.host);
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Same leave request as LeaveGame, without the delay.
    /// </summary>
    public void InstantLeaveGame()
    {
        var player = FindObjectOfType<PrivateStuff>().player;
        Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id + "\"&lobbyId=\"" + player.lobbyId + "\"&host=" + stuff.player.host);
        SceneManager.LoadScene(1);
    }

    void RpcTownWon()
    {
    }

    void RpcMafiaWon()
    {
    }

    /// <summary>
    /// Clears selections, saves the remaining dayTimer for a possible acquittal, announces the
    /// accusation, and waits 2 seconds before the trial.
    /// </summary>
    void ConvertToConversionToTrial(string name)
    {
        DeleteVotesOfAllPlayers();
        myState = GameState.ConversionToTrial;
        keepDayTimerHere = dayTimer;
        string msg;
        if (!GetMyEthan().Accused)
        {
            msg = name + " has been accused for conspiracy against town. He has " + defendTime + " seconds to defend himself.";
        }
        else
        {
            msg = "You have been accused for crime against the town. Claim your role or say any defence you want.";

        }

        FindObjectOfType<WriteMessage>().Send(msg, 3);

        dayTimer = 2;
    }

    /// <summary>
    /// The defence lasts defendTime seconds on both the voting panel timer and dayTimer.
    /// </summary>
    void ConvertToTrial()
    {
        votingPannel.SetActive(true);
        myState = GameState.Trial;
        votingPannel.GetComponent<Timer>().time = defendTime;
        dayTimer = defendTime;
    }

    /// <summary>
    /// The first day's voting lasts 15 seconds; later days use dayLength.
    /// </summary>
    void ConvertToVoting()
    {

        if (currentDay == 1)
            dayTimer = 15f;
        else
            dayTimer = dayLength;



        SkipPanel.SetActive(true);
        dayTimerPanel.SetActive(true);
        dayTimerPanel.GetComponent<Timer>().time = dayTimer;
        myState = GameState.Voting;

    }

    void GetDayResults()
    {

        // Writes the morning reports. Jailed names go to everyone; from day 2 onwards, the local
        // player also gets private results such as the veteran kill count, a jailed notice or a
        // sheriff, informer or witch finding, and witched or saved notices.
        int count = 0;
        string jailedNames = null;

        foreach (var x in ethans)
        {
            if (x.jailed)
            {
                // Names are joined with commas; for example, two jailed players give "A, B were
                // jailed...". Concatenating onto the initial null starts from an empty string.
                if (count > 0) jailedNames += ", ";
                count++;

                jailedNames += x.Name;
            }
        }

        if (count > 1) jailedNames += " were jailed last night and didn't do their actions.";
        if (count == 1) jailedNames += " was jailed last night and didn't do his action.";

        if (count > 0)
            JailedChat.Write(jailedNames, 5);

        var myEthan = GetMyEthan();
        if (currentDay != 1)
        {
            
            if (myEthan.myRole == RoleType.Veteran)
            {
                int vetKills = 0;
                if (myEthan.alerted)
                {
                    // Counts every figure whose diedFromVet flag is still set.
                    foreach (var x in FindObjectsOfType<Ethan>())
                    {
                        if (!x.isAlive && !x.diedFromVet) continue;
                        if (x.diedFromVet) vetKills++;
                    }
                    if (vetKills == 0) vetKillsChat.Write("You didn't kill anyone while on alert.", 4);
                    if (vetKills == 1) vetKillsChat.Write("You killed only someone while on alert.", 4);
                    if (vetKills > 1) vetKillsChat.Write("You killed " + vetKills.ToString() + " people while on alert.", 4);
                }

            }


            if (myEthan.jailed) roleBlockedChat.Write("You were jailed and couldn't do any action", 4);
            else
            {
                if (myEthan.myRole == RoleType.Sheriff) WriteSheriffResults();
                if (myEthan.myRole == RoleType.Informer) WriteInformerResults();
                // A witch also learns its first target's role, through the InformerCheck that
                // CheckFor runs for witches.
                if (myEthan.myRole == RoleType.Witch ) WriteInformerResults();

            }

            if (myEthan.witched) witchedChat.Write("You were controlled by a  " + "<color=#8A2BE2>witch</color>.", 3);
            if (myEthan.savedFromAttack) savedChat.Write("You were saved by a " + "\n <color=#00FF00>doctor</color>.", 3);
        }
    }

    /// <summary>
    /// Reports the role that InformerCheck found; None means no check took place, so nothing is
    /// written.
    /// </summary>
    void WriteInformerResults()
    {
        var myEthan = GetMyEthan();

        if (myEthan.informerFinding == RoleType.None) return;

        string target = "Your target is a " + Role.GetNeededString(myEthan.informerFinding);


        chat.Write(target, 3);
    }


    /// <summary>
    /// Builds the sheriff report from the target's name and the finding. NotASheriff means no check
    /// took place, and the report is written only for a target id above 0.
    /// </summary>
    void WriteSheriffResults()
    {
        var myEthan = GetMyEthan();

        if (myEthan.sheriffFinding == SheriffFinding.NotASheriff) return;

        string target = null;

        target = GetEthanWithId(myEthan.IdOfTarget).Name;

        if (myEthan.sheriffFinding == SheriffFinding.Mafia)
        {
            target += " appears to be a member of " + "<color=#f60002>mafia</color>";

        }
        else if (myEthan.sheriffFinding == SheriffFinding.Unsuspicious)
        {
            target += " appears to be unsuspicious";

        }
        else if (myEthan.sheriffFinding == SheriffFinding.SerialKiller)
        {
            target += " appears to be a " + "<color=#0000FF>Serial Killer</color>";

        }
        else
        {
            chat.Write("Something bad happened...This wasn't supposed to appear", 3);
        }


        if (myEthan.IdOfTarget > 0) chat.Write(target, 3);
    }

    /// <summary>
    /// Clears skips, selections and day panels, sets the duration to the overlay's fade wait plus
    /// fade time, and resets all per-night state.
    /// </summary>
    void ConvertToConversionToNight()
    {

        SkipDayVotes = 0;
        SkipPanel.SetActive(false);
        DeleteVotesOfAllPlayers();

        Ethan.DeleteOtherSelections();
        VotePanel.SetActive(false);
        dayTimerPanel.SetActive(false);

        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade + startGamePannel.GetComponent<StartGamePannel>().FadeDuration;
        myState = GameState.ConversionToNight;

        RestabilizeStuff();

    }

    /// <summary>
    /// Clears the local day end, flips the phase flags, hides day voting and pauses polling. It
    /// then fades the overlay from clear to opaque black, and LateRise carries on from there.
    /// </summary>
    void NightTransition()
    {
        stuff.lobby.endDayDate = string.Empty;
        isNight = true;
        isDay = false;
        VotePanel.SetActive(false);
        canVote = false;
        SkipPanel.SetActive(false);
        needsToGetData = false;
        startGamePannel.SetActive(true);

        startGamePannel.GetComponent<StartGamePannel>().Awake();

        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);

        FindObjectOfType<WriteMessage>().Send("It is too late to continue with voting today", 1.5f);
        StartCoroutine(LateRise());

        convertedToDay = false;
    }

    /// <summary>
    /// Staged start of night. It fetches fresh players; after 0.3 seconds the host ends the night
    /// 30 seconds ahead, then targets are refreshed on the server and the per-night state is
    /// cleared. After a further 2.6 seconds it shows "Night N", fades the black away and enables
    /// actions; after 7.2 more seconds it refreshes the lobby.
    /// </summary>
    IEnumerator LateRise()
    {

        GetPlayersVotesAndTargets();
        yield return new WaitForSeconds(0.3f);
        if (stuff.player.host)
        {
            Internet.GetDataFrom("SetEndNightDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(30).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }
        yield return new WaitForSeconds(1.7f);
        Internet.GetDataFrom("RefreshTargets.php?id=" + stuff.player.id);
        RestabilizeStuff();
        yield return new WaitForSeconds(2.6f);

        var panel = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        panel.GetComponent<Text>().text = "Night " + currentDay;
        panel.transform.localPosition = Vector3.zero;
        Destroy(panel, 2);



        startGamePannel.SetActive(true);
        startGamePannel.GetComponent<StartGamePannel>().Awake();

        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);

        FindObjectOfType<Light>().color = new Color32(105, 107, 124, 255);

        canUseActions = true;
        yield return new WaitForSeconds(2.6f);

        needsToGetData = false;
        yield return new WaitForSeconds(4.6f);
        UpdateLobby();



    }

    /// <summary>
    /// Clears the local night end, flips the phase flags and the trial flag, hides the night
    /// panels, resets the skip guard, and starts a white fade before LateDown resolves the night.
    /// </summary>
    void DayTransition()
    {
        stuff.lobby.endNightDate = string.Empty;
        isDay = true;
        isNight = false;
        didTheFirstThingAtTrial = false;
        GodfatherPanel.SetActive(false);
        WitchPanel.SetActive(false);





        skipped = false;
        startGamePannel.SetActive(true);


        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.white.r, (byte)Color.white.g, (byte)Color.white.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32(255, 255, 255, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 255);
        startGamePannel.GetComponent<StartGamePannel>().Awake();

        StartCoroutine(LateDown());
    }

    /// <summary>
    /// Returns the player with that id from the last fetched list, or null when none matches.
    /// </summary>
    Player GetPlayerWithId(int id)
    {
        foreach (var x in stuff.playersList.values)
        {
            if (x.id == id) return x;
        }

        return null;
    }

    /// <summary>
    /// Morning resolution. After 4.6 seconds, the host ends the day 260 seconds ahead and
    /// currentDay advances. Night actions are then resolved, and the outcomes are written back into
    /// the local player list.
    /// </summary>
    IEnumerator LateDown()
    {

        GetPlayersVotesAndTargets();
        yield return new WaitForSeconds(2f);

        yield return new WaitForSeconds(2.6f);
        convertedToNight = false;
        if (stuff.player.host)
        {
            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(260).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }

        var day = Instantiate(DayCounterPrefab, GameObject.Find("GoodCanvas").transform);

        FindObjectOfType<Light>().color = new Color32(255, 244, 214, 255);
        currentDay++;
        day.GetComponent<Text>().text = "Day " + currentDay;
        day.transform.localPosition = Vector3.zero;
        Destroy(day, 2);


        startGamePannel.SetActive(true);

        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.white.r, (byte)Color.white.g, (byte)Color.white.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32(255, 255, 255, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 0);
        startGamePannel.GetComponent<StartGamePannel>().Awake();

        canUseActions = false;

        // The order matters because later roles read flags set by earlier ones. The witch
        // redirects targets before others read them, jails and blocks land before checks and
        // kills, and the doctor's save is set before both killers. The Godfather's target replaces
        // the Mafioso's because it runs later.
        CheckFor(RoleType.Jester);

        CheckFor(RoleType.Witch);

        CheckFor(RoleType.Veteran);

        CheckFor(RoleType.Jailor);

        CheckFor(RoleType.Escort);

        CheckFor(RoleType.Barman);

        CheckFor(RoleType.Informer);

        CheckFor(RoleType.Sheriff);

        CheckFor(RoleType.Doctor);

        CheckFor(RoleType.Mafioso);

        CheckFor(RoleType.Godfather);

        CheckFor(RoleType.SerialKiller);


        // The mafia kill runs after every action, so blocks and saves apply to it; veteran kills
        // are applied last.
        KillForMafia();

        KillForVet();
        // Copies each figure's role and alive state into the local player list, so it matches the
        // resolved night until the next poll replaces it.
        foreach (var player in stuff.playersList.values)
        {
            var ethan = GetEthanWithId(player.id);

            if (stuff.player.id == player.id)
                stuff.player.alive = ethan.isAlive;


            player.role = (int)ethan.myRole;
            player.alive = ethan.isAlive;
        }
        // The first time the local player is found dead, the fade-out turns red.
        if (!stuff.player.alive && !died)
        {
            startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32(255, 0, 0, 255);
            startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 0, 0, 0);
            died = true;
        }



        // After 4.6 more seconds, polling resumes, living players get the skip controls, reports
        // are written and the game is checked for a winner.
        yield return new WaitForSeconds(4.6f);

        needsToGetData = true;
        if (GetMyEthan().isAlive)
        {
            SkipPanel.SetActive(true);
            SkipButton.SetActive(true);
        }

        GetDayResults();

        CheckIfLastKillRoleFromMafiaOrEndGame();

        canVote = true;

        if (!GetMyEthan().isAlive) stuff.player.alive = false;
        else stuff.player.alive = true;
    }

    /// <summary>
    /// Kills every living figure marked diedFromVet and decrements the alive counter for each one.
    /// </summary>
    void KillForVet()
    {
        foreach (var x in FindObjectsOfType<Ethan>())
        {
            if (x.diedFromVet && x.isAlive)
            {
                x.isAlive = false;
                Ethan.EthansAlive--;
            }

        }
    }

    /// <summary>
    /// Shows "Night N", fades the black overlay out, switches to the night light colour, and sets
    /// the duration to the fade wait plus half the fade time.
    /// </summary>
    void ConvertToConversionToMakingActions()
    {

        DeleteVotesOfAllPlayers();
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade + startGamePannel.GetComponent<StartGamePannel>().FadeDuration / 2;


        var panel = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        panel.GetComponent<Text>().text = "Night " + currentDay;
        panel.transform.localPosition = Vector3.zero;
        Destroy(panel, 2);

        startGamePannel.GetComponent<StartGamePannel>().Awake();

        startGamePannel.GetComponent<Image>().color = Color.black;
        startGamePannel.GetComponent<StartGamePannel>().startColor =
            new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);

        FindObjectOfType<Light>().color = new Color32(105, 107, 124, 255);




        myState = GameState.ConversionToMakingActions;
    }

    /// <summary>
    /// The night lasts nightLength seconds on both the night timer panel and dayTimer.
    /// </summary>
    void ConvertToMakingActions()
    {

        dayTimer = nightLength;
        nightTimerPanel.SetActive(true);
        nightTimerPanel.GetComponent<Timer>().time = nightLength;
        myState = GameState.MakingAction;
    }

    /// <summary>
    /// Toggles the local figure's vote: choosing the same vote twice returns it to Abstain.
    /// </summary>
    void Vote(Vote voteType)
    {
        var oldVote = GetMyEthan().myVote;

        if (voteType == oldVote)
        {
            GetMyEthan().myVote = global::Vote.Abstain;
            return;
        }

        GetMyEthan().myVote = voteType;
    }

    /// <summary>
    /// Sends target code 0 for guilty. The verdict step reads that code back from idOfVoted, and
    /// innocent and abstain use 1 and 2.
    /// </summary>
    public void VoteGuilty()
    {

        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=0");
    }

    public void AbstainVote()
    {

        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=2");
    }

    public void VoteInnocent()
    {

        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=1");
    }

    /// <summary>
    /// Looks up the local player's figure by id, which gives a fresh Ethan if no figure matches.
    /// </summary>
    public Ethan GetMyEthan()
    {
        return GetEthanWithId(stuff.player.id);

    }

    /// <summary>
    /// Hides the night panels and selections, then fades from clear black to opaque white over the
    /// fade wait plus fade time.
    /// </summary>
    void ConvertToConversionToConversionToDay()
    {
        GodfatherPanel.SetActive(false);
        WitchPanel.SetActive(false);


        Ethan.DeleteOtherSelections();
        nightTimerPanel.SetActive(false);
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade + startGamePannel.GetComponent<StartGamePannel>().FadeDuration;

        startGamePannel.SetActive(true);
        startGamePannel.GetComponent<StartGamePannel>().Awake();

        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 255);


        myState = GameState.ConversionToConversionToDay;
    }

    /// <summary>
    /// Returns a new Ethan rather than a matching one when no figure has the id, for example a
    /// target of -1; callers then read that object's default fields.
    /// </summary>
    Ethan GetEthanWithId(int id)
    {
        foreach (var x in ethans)
        {
            if (x.playerId == id) return x;
        }

        return new Ethan();
    }

    /// <summary>
    /// Copies each server player's role onto the matching figure.
    /// </summary>
    void SyncronizePlayerInstanceRoleWithEthanRole()
    {

        foreach (var x in FindObjectOfType<PrivateStuff>().playersList.values)
        {
            GetEthanWithId(x.id).myRole = (RoleType)x.role;
        }
    }

    /// <summary>
    /// Runs one role's night action for every figure currently holding that role, reading targets
    /// from IdOfTarget and IdOfSecondTarget.
    /// </summary>
    void CheckFor(RoleType role)
    {
        foreach (var x in ethans)
        {
            if (x.myRole == role)
            {
                switch (role)
                {
                    case RoleType.SerialKiller:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.SerialKill);

                        break;
                    case RoleType.Mafioso:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.mafiaTarget);

                        break;
                    case RoleType.Escort:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.RoleBlock);
                        break;
                    case RoleType.Barman:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.RoleBlock);

                        break;
                    case RoleType.Doctor:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.Heal);
                        break;
                    case RoleType.Witch:
                        // A witch first makes its target act on the second target, then learns the
                        // first target's role as an informer would.
                        DoAction(x, GetEthanWithId(x.IdOfTarget), GetEthanWithId(x.IdOfSecondTarget), Action.Witch);
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.InformerCheck);

                        break;
                    case RoleType.Sheriff:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.SheriffCheck);
                        break;
                    case RoleType.Informer:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.InformerCheck);
                        break;
                    case RoleType.Jester:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.Jest);
                        break;
                    case RoleType.Jailor:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.Jail);
                        break;
                    case RoleType.Godfather:
                        DoAction(x, GetEthanWithId(x.IdOfTarget), null, Action.mafiaTarget);

                        break;
                    case RoleType.Veteran:
                        // The veteran acts on itself, so its alert needs no chosen target.
                        DoAction(x, x, null, Action.Alert);
                        break;
                    default:
                        return;

                }
            }
        }
    }

    /// <summary>
    /// Applies one night action to the given figures by setting flags and targets that later
    /// actions, KillForMafia, KillForVet and the morning reports read.
    /// </summary>
    void DoAction(Ethan producer, Ethan target, Ethan secondTarget, Action action)
    {

        if (target == null) return;
        // Visiting an alerted veteran marks the visitor for death unless it is a Jester.
        // KillForVet applies the mark, and a later Heal on the visitor clears it.
        if (target.alerted && producer.myRole != RoleType.Jester) producer.diedFromVet = true;
        switch (action)
        {
            case Action.Alert:
                // Each alert spends one of alertsLeft and saves the veteran from attacks that
                // night; with none left, nothing happens.
                if (producer.alertsLeft > 0)
                {
                    producer.saved = true;
                    producer.alertsLeft--;
                    producer.alerted = true;
                    break;

                }
                break;
            case Action.Jail:
                target.blocked = true;
                target.jailed = true;
                break;

            case Action.Jest:
                // A Jester kills only if it was lynched the day before, and that kill ignores
                // saves.
                if (producer.diedLastDay)
                {
                    if (target != null)
                    {
                        target.isAlive = false;
                        Ethan.EthansAlive--;
                    }
                }
                break;
            case Action.mafiaTarget:
                // Blocked mafia members set nothing. Among unblocked ones, the last to act decides
                // the target and producer.
                if (!producer.blocked)
                {
                    mafiaProducer = producer;
                    idOfMafiaTarget = target.playerId;
                }
                break;
            case Action.mafiaOrder:
                if (!producer.blocked)
                {
                    idOfMafiaTarget = target.playerId; break;
                }

                break;
            case Action.SerialKill:
                if (!producer.blocked)
                {
                    // A serial killer cannot kill another serial killer or the Godfather. A saved
                    // target survives and gets the saved notice.
                    if (target.myRole != RoleType.SerialKiller && target.myRole != RoleType.Godfather)
                    {
                        if (!target.saved)
                        {
                            target.isAlive = false;
                            Ethan.EthansAlive--;
                        }

                        else target.savedFromAttack = true;
                    }
                }

                break;
            case Action.RoleBlock:
                // A jailed blocker does nothing. Blocking a serial killer cancels that killer's
                // target and kills the blocker.
                if (!producer.jailed)
                {
                    target.blocked = true;

                    if (target.myRole == RoleType.SerialKiller)
                    {
                        target.IdOfTarget = -1;

                        producer.isAlive = false;

                        Ethan.EthansAlive--;
                    }
                }

                break;
            case Action.Heal:
                if (!producer.blocked)
                {
                    target.diedFromVet = false;
                    target.saved = true;
                }
                break;
            case Action.Witch:
                if (!producer.blocked)
                {
                    // A witch that controls a veteran is marked to die. The controlled figure's
                    // first target becomes the second target, so roles resolved later act on it.
                    if (target.myRole == RoleType.Veteran) producer.diedFromVet = true;

                    target.witched = true;
                    target.IdOfTarget = secondTarget.playerId;
                }
                break;
            case Action.SheriffCheck:
                SheriffFinding finding;
                // A blocked sheriff gets the inverted answer: mafia or serial killer reads
                // Unsuspicious, and anyone else reads Mafia.
                if (Role.IsMafiaRole(target.myRole))
                {
                    finding = SheriffFinding.Mafia;
                    if (producer.blocked) finding = SheriffFinding.Unsuspicious;
                }
                else if (target.myRole == RoleType.SerialKiller)
                {
                    finding = SheriffFinding.SerialKiller;
                    if (producer.blocked) finding = SheriffFinding.Unsuspicious;
                }
                else
                {
                    finding = SheriffFinding.Unsuspicious;
                    if (producer.blocked) finding = SheriffFinding.Mafia;
                }



                producer.sheriffFinding = finding;
                break;
            case Action.InformerCheck:

                RoleType foundRole = target.myRole;
                // A blocked informer sees Escort instead of the real role.
                if (producer.blocked) foundRole = RoleType.Escort;
                producer.informerFinding = foundRole;

                break;
        }
    }

    /// <summary>
    /// Carries out the night's mafia kill using the stored producer and target, and does nothing
    /// when no unblocked mafia action was recorded. Serial killers and the Godfather cannot be
    /// killed this way, and a saved veteran gets no saved notice.
    /// </summary>
    void KillForMafia()
    {
        var target = GetEthanWithId(idOfMafiaTarget);
        if (mafiaProducer == null) return;
        if (!mafiaProducer.blocked)
        {
            if (target.myRole != RoleType.SerialKiller && target.myRole != RoleType.Godfather)
            {
                if (!target.saved)
                {
                    GetEthanWithId(idOfMafiaTarget).isAlive = false;
                    Ethan.EthansAlive--;
                }
                else
                {
                    if (target.myRole == RoleType.Veteran) return;
                    target.savedFromAttack = true;
                }
            }
        }
    }

    void ConvertToConversionToDay()
    {

        // Clears jails, advances currentDay and shows "Day N". It then switches to the day light
        // colour, fades white away, and clears diedLastDay, so a Jester's chance lasts a single
        // night.
        foreach (Ethan ethan in ethans)
        {
            ethan.jailed = false;
        }

        startGamePannel.SetActive(true);

        var day = Instantiate(DayCounterPrefab);

        currentDay++;
        day.GetComponent<Text>().text = "Day " + currentDay;

        day.transform.SetParent(GameObject.Find("GoodCanvas").transform);
        day.transform.localPosition = Vector3.zero;

        Destroy(day, 2);

        FindObjectOfType<Light>().color = new Color32(255, 244, 214, 255);

        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade + startGamePannel.GetComponent<StartGamePannel>().waitTillFade / 2;

        startGamePannel.GetComponent<StartGamePannel>().Awake();

        startGamePannel.GetComponent<Image>().color = Color.white;
        startGamePannel.GetComponent<StartGamePannel>().startColor = Color.white;
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 0);


        myState = GameState.ConversionToDay;

        foreach (Ethan ethan in ethans)
        {
            ethan.diedLastDay = false;
        }
    }

    /// <summary>
    /// Restabilizes everything after Night
    /// </summary>
    void RestabilizeStuff()
    {
        // Runs as night begins, so each night starts with no targets, findings, blocks, alerts or
        // saves. jailed and diedLastDay are left for ConvertToConversionToDay to clear.
        foreach (Ethan ethan in ethans)
        {
            ethan.alerted = false;
            ethan.sheriffFinding = SheriffFinding.NotASheriff;
            ethan.informerFinding = RoleType.None;
            ethan.blocked = false;
            ethan.IdOfTarget = -1;
            ethan.IdOfSecondTarget = -1;
            ethan.saved = false;
            ethan.witched = false;
            ethan.savedFromAttack = false;
            ethan.diedFromVet = false;

        }
        mafiaProducer = null;
    }

    void DoEndGameStuff()
    {
        // Shows the panel for wonAlingment; None shows nothing.
        if (wonAlingment != Alingment.None)
        {
            if (wonAlingment == Alingment.SerialKiller) SerialKillerWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Town) TownWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Mafia) MafiaWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Witch) WitchWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Draw) DrawPanel.SetActive(true);
        }
    }

    void UpdateBasicStuff()
    {
        // Counts down the start-up delays, then calls CreateGame exactly once after waitABit drops
        // below zero, about 0.2 seconds in.
        if (firstSeconds >= 0)
        {
            firstSeconds -= Time.deltaTime;
        }
        if (waitABit < 0 && !doOnce)
        {
            CreateGame();
            doOnce = true;
        }
        else waitABit -= Time.deltaTime;

    }

    /// <summary>
    /// Changes all actions function(happens at night)
    /// Makes visible things player selected
    /// </summary>
    /// <param name="selected">Is selected</param>
    /// <param name="id">id</param>
    public void UpdateVotePanel(bool selected, int id)
    {
        // A dead target clears all selections. By day, the vote panel appears only while canVote
        // is set and a player other than oneself is selected. By night, GodfatherPanel is used as
        // the general action panel, with a rule per role below.
        if (!GetEthanWithId(id).isAlive)
        {
            Ethan.DeleteOtherSelections();
            return;
        }

        if (canVote)
        {
            if (!selected) VotePanel.SetActive(false);
            else
                if (id == FindObjectOfType<PrivateStuff>().player.id) VotePanel.SetActive(false);
            else VotePanel.SetActive(true);
        }


        if (canUseActions)
        {

            // A Jester gets the action panel only on the night after being lynched. Living
            // civilians get no panel, and witches can also pick themselves. Veterans may only pick
            // themselves while alerts remain, and every other role may only pick others.
            if (stuff.player.role == (int)RoleType.Jester)
            {
                if (GetEthanWithId(stuff.player.id).diedLastDay) UpdateGameObjectButNotForSelft(GodfatherPanel, selected, id);
            }
            else if (stuff.player.alive)
                switch ((RoleType)stuff.player.role)
                {
                    case RoleType.Civillian:
                        break;
                    case RoleType.Witch:
                        UpdateGameObjectWithSelf(WitchPanel, selected, id);
                        break;
                    case RoleType.Veteran:
                        if (GetMyEthan().alertsLeft > 0) UpdateGameObjectOnlyForSelf(GodfatherPanel, selected, id);
                        break;
                    default:
                        UpdateGameObjectButNotForSelft(GodfatherPanel, selected, id);
                        break;
                }
        }

    }

    /// <summary>
    /// Shows obj only when the local player's own figure is selected.
    /// </summary>
    public void UpdateGameObjectOnlyForSelf(GameObject obj, bool selected, int id)
    {
        if (!selected) obj.SetActive(false);
        else
                if (id == FindObjectOfType<PrivateStuff>().player.id) obj.SetActive(true);
        else obj.SetActive(false);
    }

    /// <summary>
    /// Shows obj whenever something is selected, including oneself.
    /// </summary>
    public void UpdateGameObjectWithSelf(GameObject obj, bool selected, int id)
    {
        if (!selected) obj.SetActive(false);
        else obj.SetActive(true);
    }

    /// <summary>
    /// Shows obj only when a figure other than the local player is selected.
    /// </summary>
    public void UpdateGameObjectButNotForSelft(GameObject obj, bool selected, int id)
    {
        if (!selected) obj.SetActive(false);
        else
                if (id == FindObjectOfType<PrivateStuff>().player.id) obj.SetActive(false);
        else obj.SetActive(true);
    }

    public void DeleteVotesOfAllPlayers()
    {
        // Clears every selection and IdOfWhoIsVoted, then hides the vote panel.
        foreach (var eth in ethans)
        {
            eth.selected = false;
            eth.IdOfWhoIsVoted = -1;
        }
        VotePanel.SetActive(false);
    }

    /// <summary>
    /// Sends the first selected figure as the first night target, records it locally, deselects it
    /// and closes the action panels.
    /// </summary>
    public void SelectForAction()
    {
        foreach (var eth in ethans)
        {
            if (eth.selected)
            {
                Internet.GetDataFrom("Target1.php?id=" + stuff.player.id + "&target=" + eth.playerId);
                stuff.player.playerTarget1 = eth.playerId;
                eth.selected = false;
                GodfatherPanel.SetActive(false);
                WitchPanel.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Same as SelectForAction, but for the second target that only witches read in CheckFor.
    /// </summary>
    public void SelectForSecondAction()
    {
        foreach (var eth in ethans)
        {
            if (eth.selected)
            {
                Internet.GetDataFrom("Target2.php?id=" + stuff.player.id + "&target=" + eth.playerId);
                stuff.player.playerTarget2 = eth.playerId;
                eth.selected = false;
                GodfatherPanel.SetActive(false);
                WitchPanel.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Sends a vote for each selected figure, then closes the panel.
    /// </summary>
    public void Vote()
    {
        foreach (var eth in ethans)
        {
            if (eth.selected)
            {
                Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=" + eth.playerId);
            }
        }

        VotePanel.SetActive(false);
    }

    public void SelectToMakeAction()
    {
        foreach (Ethan eth in ethans)
        {
            if (eth.selected)
            {
            }
        }

    }

    /// <summary>
    /// Hands the vote to the first PlayerInstance that reports isLocalPlayer.
    /// </summary>
    private void SendVote(string name, int id)
    {
        foreach (PlayerInstance playerInstance in FindObjectsOfType<PlayerInstance>())
        {
            if (playerInstance.isLocalPlayer)
            {
                playerInstance.CallCmd_Vote(name, id);
                break;
            }
        }
    }
}
