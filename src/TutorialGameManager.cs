/*
 * Runs the scripted tutorial round of a town-versus-mafia game. Start opens the first tutorial
 * panel and lists the roles, and Update later builds one Ethan avatar per player in a ring through
 * CreateGame. Update then drives the day, defence and night phases from three end-date strings on
 * PrivateStuff.lobby, using boolean latches such as convertedToNight, convertedToDay and
 * convertedToResults so that each transition fires once per phase. Night actions are resolved
 * locally in LateDown through CheckFor, DoAction and KillForMafia in a fixed role order, after
 * which CheckIfLastKillRoleFromMafiaOrEndGame may end the game. Tutorial buttons call NextPage,
 * and certain page numbers set a lobby date five seconds ahead so the same phase code plays a
 * scripted night and day, while other pages set vote counts by hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.Advertisements;

public class TutorialGameManager : MonoBehaviour
{
    /// <summary>
    /// Role list entries created by OnUpdateRolesList; each one is destroyed when the list is
    /// rebuilt.
    /// </summary>
    private List<GameObject> RolesGameObject = new List<GameObject>();
    public int currentDay = 1;
    public float radius;
    private float someVariable = 2;
    private float TimeBetweenLongUpdates = 1f;
    public bool someShit = true;
    /// <summary>
    /// Seconds before CreateGame runs; UpdateBasicStuff counts it down each frame until it goes
    /// negative.
    /// </summary>
    private float waitABit = 0.2f;
    /// <summary>
    /// Seconds Update waits before its periodic polling block runs at all; it is counted down each
    /// frame until negative.
    /// </summary>
    private float waitSomeTime = 6f;
    /// <summary>
    /// Gates the periodic poll in Update. Phase transitions switch it off, and LateDown switches it
    /// back on once the day results are shown.
    /// </summary>
    private bool needsToGetData = true;
    public GameObject playerPrefab;
    private float firstSeconds = 5f;
    public GameObject roleDetails;
    /// <summary>
    /// One Ethan per player, filled by CreateGame. An empty array is how CreateGame tells it has
    /// not run yet, and most lookups search this array linearly.
    /// </summary>
    public Ethan[] ethans;
    public Color32 DayLight, NightLight;
    public Sprite[] DeathSymbols;
    public GameObject rolePrefab;
    /// <summary>
    /// Lets SelectForAction hand out the scripted tutorial roles only once.
    /// </summary>
    private bool firstTime = true;
    /// <summary>
    /// Indexed by playerId - 1, so it expects ids 1 to 6; SelectForAction marks the two fixed
    /// players and the chosen one.
    /// </summary>
    private bool[] selected = new bool[6];
    public GameObject VotePanel;
    public GameObject dayTimerPanel,nightTimerPanel,startGamePannel,votingPannel,GuiltyInnocentButtons,GodfatherPanel,
    WitchPanel, TombStone, SkipPanel,SkipButton, FriendsPanel, TownWonPanel, MafiaWonPanel, WitchWonPanel, SerialKillerWonPanel, DrawPanel;
    public Text FriendsText, SkipText;
    public GameObject myRoleObject;
    public Chat JailedChat;
    public Alingment wonAlingment;
    public float dayLength, nightLength, defendTime, guiltyVotingTime;
    /// <summary>
    /// Duration that each ConvertTo method assigns for the state it enters.
    /// </summary>
    public float dayTimer;
    public int SkipDayVotes;
    public GameState myState;
    public Color32 dayColor, nightColor;
    private bool doOnce;
    private float timer;
    private float currentTimer;
    public GameObject DayCounterPrefab, NightCounterPrefab;
    public Chat witchedChat, roleBlockedChat, savedChat;
    /// <summary>
    /// Day time saved when a trial starts; ConvertToShowResults restores it plus one second on an
    /// innocent verdict.
    /// </summary>
    private float keepDayTimerHere;
    public Chat chat;
    /// <summary>
    /// True during the night (set in LateRise, cleared in LateDown); it lets UpdateVotePanel show
    /// the action panels.
    /// </summary>
    public bool canUseActions;
    private int idOfAccused;
    /// <summary>
    /// Written by DoAction for a Mafioso or Godfather and read by KillForMafia. Godfather is
    /// resolved after Mafioso, so an unblocked Godfather's target overwrites the Mafioso's.
    /// </summary>
    private int idOfMafiaTarget;
    private Ethan mafiaProducer;
    public bool convertedToDay;
    public bool canVote;
    /// <summary>
    /// Latch for the first step of a defence window; the day section clears it so the next trial
    /// starts over.
    /// </summary>
    private bool didTheFirstThingAtTrial;
    /// <summary>
    /// Latch for the verdict step of the defence window; it is re-armed when the guilty/innocent
    /// vote opens.
    /// </summary>
    public bool convertedToResults;

    /// <summary>
    /// Shows or hides the role details panel and fills it only when showing with a real role type.
    /// Hiding leaves its contents as they were.
    /// </summary>
    public void SetRoleDetails(bool v,RoleType type = RoleType.None)
    {
        roleDetails.SetActive(v);
       
        if (v && type != RoleType.None)
            Role.SetRoleDetails(roleDetails, type);
    }

    /// <summary>
    /// Maps a role to a DeathSymbols slot in a fixed order, so the inspector array needs at least
    /// eight sprites. Any role without a case returns null.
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
                
        }

        return null;
    }

    #region CreateGame
    /// <summary>
    /// Builds the player ring from PrivateStuff.playersList and copies each player's role, life
    /// state and targets onto its Ethan. The early return keeps a second call from spawning
    /// duplicates.
    /// </summary>
    void CreateGame()
    {
        if (ethans.Length != 0)
            return; //already initialized

        PrivateStuff stuff = FindObjectOfType<PrivateStuff>();
        int playersCount = stuff.playersList.values.Length;
        // The radius starts as the player count and is shrunk by the tiers below.
        radius = playersCount;
        // The camera moves along up-minus-forward, that is up and back, by a tier amount plus 0.4
        // per player. Example: 6 players move it 0.3 + 2.4 = 2.7 units, and 12 players move it 0.5
        // + 4.8 = 5.3.
        if (playersCount > 12)
            FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 1f;
        else if (playersCount > 10)
            FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.5f;
        else
            FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.3f;

        FindObjectOfType<Camera>().transform.position += (Vector3.up - Vector3.forward) * 0.4f * playersCount;
        //we have the number of players

        float degreeSpacing = 360f / playersCount;
        GameObject direction = GameObject.Find("Direction");
        float currentRotation = 180;
        // Example: 6 players give a radius of 6 / 3.3 ≈ 1.82 and 60° spacing; 9 players give 9 /
        // 4.3 ≈ 2.09 and 40°. Two or fewer players keep the radius equal to the count.
        if (playersCount > 8) radius /= 4.3f;
        else if (playersCount >= 6) radius /= 3.3f;
        else if (playersCount > 2) radius /= 3;

        // Each avatar is placed along the current forward of the Direction object, which then
        // turns by one spacing step, so the players sit evenly on a circle. The avatar's own yaw
        // starts at 180 and advances by the same step.
        foreach (var itr in stuff.playersList.values)
        {
            GameObject myPlayerObject = Instantiate(playerPrefab);
            myPlayerObject.GetComponent<Ethan>().playerId = itr.id;
            myPlayerObject.GetComponent<Ethan>().Name = itr.name;
            myPlayerObject.GetComponent<Ethan>().TombStone = TombStone;
            myPlayerObject.GetComponent<Ethan>().isAlive = true;
            myPlayerObject.GetComponent<Ethan>().numberOfVotes = 0;
            myPlayerObject.transform.position = direction.transform.forward * radius;
            myPlayerObject.transform.Rotate(new Vector3(0, currentRotation, 0));
            // The name label is reached by a fixed child path in the player prefab, so the prefab
            // hierarchy must keep that shape.
            myPlayerObject.transform.GetChild(1).GetChild(0).GetChild(1).gameObject.GetComponent<Text>().text = itr.name;
            currentRotation += degreeSpacing;
            direction.transform.Rotate(new Vector3(0, degreeSpacing, 0));
        }
        // The array is re-read from the scene rather than built in the loop, so it holds every
        // Ethan in the scene, and its order need not match playersList.
        ethans = FindObjectsOfType<Ethan>();
        // Static living count. Every kill path decrements it, and the defence section uses it for
        // the majority threshold.
        Ethan.EthansAlive = ethans.Length;
        GetPlayers();

        FriendsText.text = string.Empty;

        foreach (Ethan ethan in FindObjectsOfType<Ethan>())
        {
            // GetPlayerWithId reads the cached stuff field, which Update assigns before this
            // method runs.
            Player pl = GetPlayerWithId(ethan.playerId);
            ethan.isAlive = pl.alive;
            ethan.myRole = (RoleType)pl.role;

            // Other mafia members are listed in FriendsText only while isMyselfMafia is true; the
            // local player is left out.
            if (isMyselfMafia && Role.IsMafiaRole(ethan.myRole) && ethan.playerId != FindObjectOfType<PrivateStuff>().player.id)
            {
                FriendsText.text = FriendsText.text + ethan.Name +"("+ethan.myRole + ")\n";
            }

            ethan.IdOfTarget = pl.playerTarget1;
            ethan.IdOfSecondTarget = pl.playerTarget2;
        }
    }

    #endregion

    #region UpdateLoop
    /// <summary>
    /// Pulls the lobby state for the local lobby id from the server and replaces
    /// PrivateStuff.lobby, which carries the end dates that Update reads each frame.
    /// </summary>
    private void UpdateLobby()
    {
        string str = Internet.GetDataFrom("GetLobbyState.php?lobbyId=" + FindObjectOfType<PrivateStuff>().player.lobbyId);
        FindObjectOfType<PrivateStuff>().lobby = JsonUtility.FromJson<Lobby>(str);
        
    }

    private void GetPlayersVotesAndTargets()
    {
    }

    #endregion

    #region DayAndNightShits
    /// <summary>
    /// Finds the local player's entry and sets its role to Escort, then paints myRoleObject: child
    /// 1 holds the role text and its colour, and child 0 holds the panel image colour. Other
    /// entries are left untouched.
    /// </summary>
    private void GetPlayers()
    {
        PrivateStuff stuff = FindObjectOfType<PrivateStuff>();

        foreach (Player pl in stuff.playersList.values)
        {
            if (pl.id == stuff.player.id)
            {
                stuff.player.role = (int)RoleType.Escort;
                myRoleObject.transform.GetChild(1).GetComponent<Text>().color = Role.GetNeededColorForText((RoleType)stuff.player.role);
                myRoleObject.transform.GetChild(1).GetComponent<Text>().text = Role.GetNeededString((RoleType)stuff.player.role);
                myRoleObject.transform.GetChild(0).GetComponent<Image>().color = Role.GetNeededColorForPannel((RoleType)stuff.player.role);
            }
        }
    }
    #endregion

    #region Start
    /// <summary>
    /// Fixes the roles of the first two playersList entries, so the list needs at least two. It
    /// then opens the first tutorial page, builds the role list and shows a Day 1 banner; dayTimer
    /// becomes 1.5 times the start panel's waitTillFade.
    /// </summary>
    public void Start()
    {
        FindObjectOfType<PrivateStuff>().playersList.values[1].role = (int)RoleType.Guard;
        FindObjectOfType<PrivateStuff>().playersList.values[0].role = (int)RoleType.Escort;
        StartTut();
        OnUpdateRolesList();
        GuiltyInnocentButtons.SetActive(false);
        startGamePannel.SetActive(true);
        // NightCounterPrefab is reused here for the Day 1 banner, which is destroyed after two
        // seconds.
        GameObject ob = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        ob.GetComponent<Text>().text = "Day " + currentDay;
        ob.transform.localPosition = Vector3.zero;
        Destroy(ob, 2);
        myState = GameState.ConversionToDay;
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade +
            startGamePannel.GetComponent<StartGamePannel>().waitTillFade / 2;
    }

    #endregion
    #region Update
    /// <summary>
    /// Rebuilds the role list UI. The host walks Role.Roles entries while other players use the
    /// length of rolesList, so for the host rolesList must hold at least Role.Roles entries.
    /// Entries of type None are skipped, and each instance stores its index i in role.
    /// </summary>
    private void OnUpdateRolesList()
    {
        foreach (GameObject obs in RolesGameObject)
            Destroy(obs);

        PrivateStuff stuff = FindObjectOfType<PrivateStuff>();
        int length = stuff.player.host ? Role.Roles : stuff.rolesList.values.Length;

        for (int i = 0; i<length;i++)
        {
            if (stuff.rolesList.values[i].roleType != RoleType.None)
            {
                GameObject ob = Instantiate(rolePrefab, GameObject.Find("PlaceForRolesList").transform);
                ob.GetComponent<RolePrefabInGame>().role = i;
                ob.GetComponent<RolePrefabInGame>().roleType = stuff.rolesList.values[i].roleType;

                ob.transform.GetChild(1).GetComponent<Text>().color = Role.GetNeededColorForText(stuff.rolesList.values[i].roleType);
                ob.transform.GetChild(1).GetComponent<Text>().text = Role.GetNeededString(stuff.rolesList.values[i].roleType);
                ob.transform.GetChild(0).GetComponent<Image>().color = Role.GetNeededColorForPannel(stuff.rolesList.values[i].roleType);

                RolesGameObject.Add(ob);
            }
        }
    }

    /// <summary>
    /// Returns true for the seven trial and verdict states and false for everything else, including
    /// day voting and all night states.
    /// </summary>
    private bool IsTimeStoppingState(GameState state)
    {
        switch (state)
        {
            case GameState.ConversionToTrial:
                return true;
            case GameState.Trial:
                return true;

            case GameState.ShowResultsOfVotes:
                return true;

            case GameState.SendVotes:
                return true;

            case GameState.GuiltyVoting:
                return true;

            case GameState.Execution:
                return true;

            case GameState.BeforeShowResults:
                return true;               
        }

        return false;
    }
    #endregion

    float lobbyUpdateTimer = 0, playersUpdateTimer = 0;
    /// <summary>
    /// stuff caches PrivateStuff on the first Update. GetMyEthan, GetPlayerWithId and the vote
    /// buttons read it, so they need one frame to have passed.
    /// </summary>
    bool foundStuff;
    public PrivateStuff stuff;

    /// <summary>
    /// Each frame it polls on timers and then runs the defence, day and night sections, each driven
    /// by a date string in stuff.lobby, before calling UpdateBasicStuff. The sections are separate
    /// ifs, so more than one can act in the same frame when several dates are set.
    /// </summary>
    private void Update()
    {
        if (!foundStuff)
        {
            stuff = FindObjectOfType<PrivateStuff>();
            foundStuff = true;
        }
        lobbyUpdateTimer += Time.deltaTime;
        playersUpdateTimer += Time.deltaTime;
        // Polling starts only after waitSomeTime runs out. The players poll fires every 3.3 s,
        // while the lobby timer is only reset at 4.3 s.
        if (waitSomeTime < 0)
        {
            if (needsToGetData)
            {
                if (lobbyUpdateTimer >= 4.3f)
                {
                    lobbyUpdateTimer = 0;
                }
                if (playersUpdateTimer >= 3.3f)
                {
                    GetPlayersVotesAndTargets();
                    playersUpdateTimer = 0;
                }
            }
        }
        else
            waitSomeTime -= Time.deltaTime;

        #region DEFENCE
        // An empty date string turns a section off. Each date goes through DateTime.Parse and is
        // compared with the local clock, and a section acts only while its date is less than 100
        // seconds in the past, so pushing a date 101 or 102 seconds back silences it.
        if (stuff.lobby.endDefenceDate != string.Empty)
        {
            // Phases by seconds left d until endDefenceDate: at d ≥ 20 the accusation step runs,
            // followed by a Vote in countdown of d - 20; below 20 comes the guilty/innocent vote,
            // below 10.5 the verdict and below 0.5 the execution. Example: a date 40 s ahead gives
            // 20 s of defence, 9.5 s of voting and 10 s of last words.
            if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                // sentExecutionMessage makes the execution run once a trial.
                if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5f && !sentExecutionMessage)
                {
                    string str;
                    // The accused and the onlookers get different execution messages.
                    if (GetMyEthan().Accused)
                        str = "U ded fag";
                    else
                        str = "May god have mercy of his soul";

                    FindObjectOfType<WriteMessage>().Send(str, 4);
                    // KillAccusedEthan returns true when the kill ended the game; the host then
                    // pushes the day end 102 s into the past so the day section stays silent.
                    // Otherwise each client sends a request setting the day to end 4 s from now.
                    if (KillAccusedEthan())
                    {
                        if (stuff.player.host)
                            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(-102).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }
                    else
                        Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(4).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    sentExecutionMessage = true;
                }

                // Tallies the votes of the non-accused: idOfVoted 1 counts as innocent and 0 as
                // guilty, matching the targets sent by VoteInnocent and VoteGuilty. Any other
                // value counts for neither side.
                if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 10.5f &&
                !convertedToResults)
                {
                    needsToGetData = true;
                    convertedToResults = true;
                    GuiltyInnocentButtons.SetActive(false);

                    GetPlayersVotesAndTargets();

                    guiltyVotes = 0;
                    innoVotes = 0;
                    foreach (Ethan itr in ethans)
                    {
                        if (itr.Accused) continue;
                        if (itr.idOfVoted == 1) innoVotes++;
                        if (itr.idOfVoted == 0) guiltyVotes++;
                    }

                    string str = string.Empty;
                    // A tie goes to innocent because guilty must strictly outnumber innocent, so 2
                    // guilty against 2 innocent frees the accused.
                    if (guiltyVotes > innoVotes)
                    {
                        if (GetMyEthan().Accused)
                            str = "You are guilty. You have now 10 seconds to say your last words.";
                        else
                            str = "The accused will die. Listen to his last words. He has 10 seconds untill execution.";
                    }
                    else
                    {
                        if (GetMyEthan().Accused)
                            str = "You are innocent. Continue with voting.";
                        else
                            str = "The accused was found innocent. Continue with voting.";

                        RemoveAccusations();

                        // Clearing the date locally stops this section at once. The host then
                        // resumes the day with timeUntilEndDay, which the day section saved before
                        // the trial.
                        stuff.lobby.endDefenceDate = string.Empty;

                        if (stuff.player.host)
                            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(timeUntilEndDay).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                    }

                    FindObjectOfType<WriteMessage>().Send(str, 4);
                }
                else if (System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds < 20 && 
                    !convertedToVotingPhase)
                {
                    // Reached first when d drops below 20. Resetting convertedToResults here lets
                    // the verdict step run once for this trial.
                    convertedToResults = false;
                    votingPannel.SetActive(false);

                    // The accused gets no guilty/innocent buttons.
                    if (!GetMyEthan().Accused)
                    {
                        GuiltyInnocentButtons.SetActive(true);
                        GuiltyInnocentButtons.GetComponent<SelectBetween2>().SetBothInactive();
                    }

                    convertedToVotingPhase = true;
                    needsToGetData = false;
                }
                else if (!didTheFirstThingAtTrial)
                {    
                    // First frame of a defence window. Every Ethan holding a strict majority of
                    // the living is accused: 6 alive need 6/2 + 1 = 4 votes, and 5 alive need (5 +
                    // 1)/2 = 3. If several qualify, all are flagged and the message names the
                    // last.
                    SkipPanel.SetActive(false);
                    GetPlayersVotesAndTargets();
                    convertedToVotingPhase = false;
                    votingPannel.SetActive(true);
                    didTheFirstThingAtTrial = true;
                    // Clearing sentExecutionMessage here lets the execution step run again for
                    // this new trial.
                    sentExecutionMessage = false;
                    dayTimerPanel.SetActive(false);

                    string acctMsg;

                    string accusedName = string.Empty;

                    foreach (Ethan itr in ethans)
                    {
                        if (itr.numberOfVotes >= (Ethan.EthansAlive % 2 == 0 ? Ethan.EthansAlive / 2 + 1 : (Ethan.EthansAlive + 1) / 2))
                        {
                            itr.Accused = true;
                            idOfAccused = itr.playerId;
                            accusedName = GetPlayerWithId(itr.playerId).name;
                        }
                    }

                    DeleteVotesOfAllPlayers();

                    if (!GetMyEthan().Accused)
                        acctMsg = accusedName + " has been accused for conspiracy against town and has " + (int)(System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20) + " seconds to defend himself.";
                    else
                        acctMsg = "You have been accused for crime against the town. Claim your role or say any defence you want so you don't get lynched. You have " + (int)(System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20) + " seconds.";

                    FindObjectOfType<WriteMessage>().Send(acctMsg, 3.7f);
                }
                else if (!convertedToVotingPhase)
                    votingPannel.transform.GetChild(0).GetComponent<Text>().text = "Vote in " + ((int)System.DateTime.Parse(stuff.lobby.endDefenceDate).Subtract(System.DateTime.Now).TotalSeconds - 20);
            }
        }
        #endregion

        #region DAY
        // Whenever a day end date is present, the trial latches are cleared and the skip panel is
        // shown, so the next defence window starts from its first step.
        if (stuff.lobby.endDayDate != string.Empty)
        {
            if(didStartTrial || convertedToVotingPhase || didTheFirstThingAtTrial || convertedToResults)
            {
                convertedToResults = false;

                convertedToVotingPhase = false;

                didStartTrial = false;
                didTheFirstThingAtTrial = false;

                SkipPanel.SetActive(true);
            }


            if (System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                // With under half a second left, the night transition fires once. convertedToNight
                // stays true until LateDown clears it at the start of the next day.
                if (System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5f && !convertedToNight)
                {                   
                    dayTimerPanel.SetActive(false);

                    convertedToNight = true;
                    needsToGetData = false;
                    

                    NightTransition();
                }
                else if (!convertedToNight)
                {
                    // The remaining day time is kept so that an innocent verdict can give it back
                    // to the day.
                    timeUntilEndDay = (float)System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds;
                    dayTimerPanel.SetActive(true);
                    dayTimerPanel.transform.GetChild(0).GetComponent<Text>().text = "Night in: " + ((int)System.DateTime.Parse(stuff.lobby.endDayDate).Subtract(System.DateTime.Now).TotalSeconds);
                }
            }           
        }
        #endregion

        #region NIGHT
        // Mirrors the day section: it shows a Day in countdown, then runs DayTransition once with
        // under half a second left. NightTransition clears convertedToDay again.
        if (stuff.lobby.endNightDate != string.Empty)
        {
            if (System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds > -100)
            {
                if (System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds < 0.5f && !convertedToDay)
                {
                    nightTimerPanel.SetActive(false);

                    convertedToDay = true;
                    needsToGetData = false;

                    DayTransition();
                }
                else if (!convertedToDay)
                {
                    needsToGetData = false;
                    nightTimerPanel.SetActive(true);
                    nightTimerPanel.transform.GetChild(0).GetComponent<Text>().text = "Day in: " + ((int)System.DateTime.Parse(stuff.lobby.endNightDate).Subtract(System.DateTime.Now).TotalSeconds);
                }
            }
        }
        #endregion

        UpdateBasicStuff();
    }

    #region UpdateStateMethods

    /// <summary>
    /// Advances the local state machine by one step. Each GameState selects the ConvertTo method
    /// that enters its successor, Execution leads back into ConversionToNight, and EndGame loads
    /// scene 1. States without a case do nothing.
    /// </summary>
    private void ChangeState()
    {
#pragma warning disable CS0162 // Unreachable code detected
        switch (myState)
        {
            #region Day
            
            case GameState.ConversionToDay:
                ConvertToVoting();
                break;

            case GameState.Voting:
                ConvertToConversionToNight();
                break;
            #endregion

            #region Night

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

            #endregion

            #region FinalPhases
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
            #endregion

            case GameState.EndGame:
                Application.LoadLevel(1);
                break;
        }
#pragma warning restore CS0162 // Unreachable code detected
    }

    /// <summary>
    /// Once-per-phase latches for the defence and day sections of Update.
    /// </summary>
    bool convertedToVotingPhase, convertedToNight, sentExecutionMessage;
    private void ConvertToBeforeShowResults()
    {
        votingPannel.SetActive(false);
        myState = GameState.BeforeShowResults;
        dayTimer = 1.5f;
    }

    /// <summary>
    /// Enters Execution for five seconds, tells non-accused players and clears all accusations. The
    /// death itself is applied by KillAccusedEthan, not here.
    /// </summary>
    private void ConvertToExecution()
    {
        myState = GameState.Execution;
        dayTimer = 5;
        if (!GetMyEthan().Accused)
            FindObjectOfType<WriteMessage>().Send("May God have mercy upon his soul.", 3);

        RemoveAccusations();
    }

    private void RemoveAccusations()
    {
        foreach (Ethan itr in ethans)
            itr.Accused = false;
    }

    /// <summary>
    /// Filled by the defence section's tally and read by ConvertToShowResults.
    /// </summary>
    int guiltyVotes, innoVotes;     
    private void ConvertToSendVotes()
    {
        myState = GameState.SendVotes;
        votingPannel.SetActive(false);
        dayTimer = 2;
    }

    /// <summary>
    /// Both the panel timer and dayTimer get one second more than guiltyVotingTime.
    /// </summary>
    private void ConvertToGuiltyVoting()
    {
        myState = GameState.GuiltyVoting;
        votingPannel.GetComponent<Timer>().time = guiltyVotingTime + 1;
        if (!GetMyEthan().Accused)
        {
            GuiltyInnocentButtons.SetActive(true);
            FindObjectOfType<WriteMessage>().Send("You may now vote and discuss his role claim", 3.5f);
        }
        else
        {
            FindObjectOfType<WriteMessage>().Send("You may now wait for the sentence", 3.5f);
        }

        dayTimer = guiltyVotingTime +1;
    }

    /// <summary>
    /// A guilty verdict stays in ShowResultsOfVotes for 14 s. Otherwise the state returns to Voting
    /// with the day time saved by ConvertToConversionToTrial plus one second, and accusations are
    /// cleared. Equal counts are innocent here as well.
    /// </summary>
    private void ConvertToShowResults()
    {
        myState = GameState.ShowResultsOfVotes;
        string str;
        if (guiltyVotes > innoVotes)
        {
            if (GetMyEthan().Accused)                
                str = "You are guilty. You have now 10 seconds to say your last words.";
            else
                str = "The accused will die. Listen to his last words. He has 10 seconds untill execution.";

            myState = GameState.ShowResultsOfVotes;
            dayTimer = 14;
        }
        else
        {
            if (GetMyEthan().Accused)
                str = "You are innocent. Continue with voting.";
            else
                str = "The accused was found innocent. Continue with voting.";

            myState = GameState.Voting;
            dayTimer = keepDayTimerHere + 1; //reload the last time

            //no accused
            RemoveAccusations();
        }

        FindObjectOfType<WriteMessage>().Send(str, 4);
        GuiltyInnocentButtons.SetActive(false);       
    }

    /// <summary>
    /// Kills only the first living accused Ethan in array order and marks diedLastDay, which is
    /// what lets a Jester act the following night, then returns the win check's result. With no
    /// living accused it returns false and changes nothing.
    /// </summary>
    private bool KillAccusedEthan()
    {
        foreach (Ethan itr in ethans)
            if (itr.Accused && itr.isAlive)
            {
                itr.isAlive = false;
                Ethan.EthansAlive--;
                itr.diedLastDay = true;
                return CheckIfLastKillRoleFromMafiaOrEndGame();
            }

        return false;
    }
    private bool isMyselfMafia;
    private float timeUntilEndDay;
    private bool didStartTrial;
    private bool skipped;
    /// <summary>
    /// Returns the first Ethan whose Name matches exactly, or null.
    /// </summary>
    private Ethan GetEthanByTheName(string name)
    {
        foreach (Ethan itr in ethans)
            if (itr.Name == name) return itr;

        return null;
    }
    /// <summary>
    /// Decides whether one side has won from four presence flags. On day 1 every Ethan with a role
    /// counts, dead or alive; from day 2 only the living count. Returns true only when Won was
    /// called.
    /// </summary>
    private bool CheckIfLastKillRoleFromMafiaOrEndGame()
    {
        bool mafia = false, town = false, witch = false, sk = false;
        bool askedForNewRolesMeanings = false;

        Ethan foundMafioso = null;
        bool hasMafioso = false;
        bool firstDay = false;

        if (currentDay == 1) firstDay = true;

        foreach (Ethan itr in ethans)
        {
            if (itr.myRole == RoleType.None) continue;

            RoleType role = itr.myRole;

            if (firstDay)
            {
                askedForNewRolesMeanings = true;
                if (role == RoleType.SerialKiller) sk = true;
                if (role == RoleType.Witch) witch = true;
                if (Role.IsTownRole(role)) town = true;
                if (Role.IsMafiaRole(role)) mafia = true;
            }

            if (Role.IsMafiaRole(role) && itr.isAlive)
            {
                if (itr.myRole == RoleType.Mafioso) hasMafioso = true;
                else foundMafioso = itr;
            }
        }

        #region forSecondDay
        if(currentDay > 1)
        {
            foreach (Ethan itr in ethans)
            {
                if (!itr.isAlive) continue;

                RoleType role = itr.myRole;
                askedForNewRolesMeanings = true;

                if (role == RoleType.SerialKiller) sk = true;
                if (role == RoleType.Witch) witch = true;
                if (Role.IsTownRole(role)) town = true;
                if (Role.IsMafiaRole(role)) mafia = true;
            }
        }
        #endregion


        // If no living Mafioso remains but another living mafia member does, the last one found
        // becomes Mafioso so the mafia keeps a killer.
        if (!hasMafioso && foundMafioso != null) foundMafioso.myRole = RoleType.Mafioso;
        // The checks run in order and the first match wins: Mafia needs mafia with no town or
        // serial killer, Town the reverse, Serial Killer needs no town or mafia, and Witch needs
        // no town or mafia but loses to a living serial killer because it is checked last. If none
        // of town, mafia or serial killer is present and no witch is, nobody wins yet.
        if (mafia && !town && !sk && myState != GameState.EndGame)
        {
            Won(Alingment.Mafia);
            return true;
        }
        if (!mafia && town && !sk && myState != GameState.EndGame)
        {
            Won(Alingment.Town);
            return true;
        }
        if (!town && !mafia && sk && myState != GameState.EndGame)
        {
            Won(Alingment.SerialKiller);
            return true;
        }

        if (!town && !mafia && witch && myState != GameState.EndGame)
        {
            Won(Alingment.Witch);
            return true;
        }

        return false;
    }
    /// <summary>
    /// Hides the skip button, marks the local Ethan as skipped and reports the skip to the server
    /// with the player id.
    /// </summary>
    public void VoteToSkip()
    {
        SkipButton.SetActive(false);

        GetMyEthan().skipped = true;

        Internet.GetDataFrom("SkipDay.php?id=" + FindObjectOfType<PrivateStuff>().player.id);
    }

    /// <summary>
    /// Ends the game for this client and schedules leaving after 6 s. The host pushes the day end
    /// 101 s back so the day section goes quiet, both timers are hidden and DoEndGameStuff shows
    /// the winner's panel.
    /// </summary>
    private void Won(Alingment alignment)
    {
        StartCoroutine(LeaveGame());
        SkipPanel.SetActive(false);

        if (FindObjectOfType<PrivateStuff>().player.host)
        {
            Internet.GetDataFrom("SetEndDayDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(-101).ToString("yyyy-MM-dd HH:mm:ss") + "'");
        }

        dayTimerPanel.SetActive(false);
        nightTimerPanel.SetActive(false);

        wonAlingment = alignment; //Alingment won by

        DoEndGameStuff();
    }
    /// <summary>
    /// After six seconds it tells the server this player leaves the lobby, passing the id, lobby id
    /// and host flag, then loads scene 1.
    /// </summary>
    IEnumerator LeaveGame()
    {
        yield return new WaitForSeconds(6f);
        
        Player player = FindObjectOfType<PrivateStuff>().player;

        Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id.ToString() + "\"&lobbyId=\"" +
                    player.lobbyId.ToString() + "\"&host=" + stuff.player.host.ToString());


        SceneManager.LoadScene(1);
    }
    private void RpcTownWon()
    {
    }

    private void RpcMafiaWon()
    {
    }

    /// <summary>
    /// Enters ConversionToTrial. It clears votes, saves dayTimer into keepDayTimerHere for an
    /// innocent verdict, posts the accusation message and waits 2 s.
    /// </summary>
    private void ConvertToConversionToTrial(string name)
    {
        DeleteVotesOfAllPlayers();
        myState = GameState.ConversionToTrial;
        keepDayTimerHere = dayTimer;

        string msg;
        if (!GetMyEthan().Accused)
            msg = name + " has been accused for conspiracy against town. He has " + defendTime + " seconds to defend himself.";
        else
            msg = "You have been accused for crime against the town. Claim your role or say any defence you want.";

        FindObjectOfType<WriteMessage>().Send(msg, 3);
        dayTimer = 2;
    }

    private void ConvertToTrial()
    {
        votingPannel.SetActive(true);
        myState = GameState.Trial;
        votingPannel.GetComponent<Timer>().time = defendTime;

        dayTimer = defendTime;
    }
    /// <summary>
    /// Day 1 voting lasts a fixed 15 s; later days use dayLength.
    /// </summary>
    private void ConvertToVoting()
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

    /// <summary>
    /// Writes the night's results to the chats. Jailed names are joined with commas, so A and B
    /// jailed gives A, B were jailed..., while a single name takes the singular form. Role findings
    /// and status lines are skipped on day 1. A Witch reads the informer finding because CheckFor
    /// also runs an InformerCheck on the witch's first target.
    /// </summary>
    void GetDayResults()
    {
        int nrJailed = 0;

        string jailedNames = null;


        foreach (Ethan itr in ethans)
            if(itr.jailed) {
                if (nrJailed != 0)
                    jailedNames += ", ";

                nrJailed++;

                jailedNames += itr.Name;
            }
        if (nrJailed > 1)
            jailedNames = jailedNames + " were jailed last night and didn't do their actions.";
        if (nrJailed == 1)
            jailedNames = jailedNames + " was jailed last night and didn't do his action.";
        if (nrJailed > 0) JailedChat.Write(jailedNames, 5);


        Ethan myEthan = GetMyEthan();

        if (currentDay != 1)
        { 
            #region Write
            if (myEthan.myRole == RoleType.Sheriff)
                WriteSheriffResults();

            if (myEthan.myRole == RoleType.Informer)
                WriteInformerResults();

            if (myEthan.myRole == RoleType.Witch)
                WriteInformerResults();

            if (myEthan.blocked)
                roleBlockedChat.Write("You were roleblocked, and couldn't do any action.", 3);

            if (myEthan.witched)
                witchedChat.Write("You were controlled by a  <color=#8A2BE2>witch</color>.", 3);

            if (myEthan.savedFromAttack)
                savedChat.Write("You were saved by a \n <color=#00FF00>doctor</color>.", 3);
            #endregion
        }
    }

    /// <summary>
    /// Nothing is written when the finding is None, the value RestabilizeStuff sets each night.
    /// </summary>
    private void WriteInformerResults()
    {
        Ethan myEthan = GetMyEthan();
        if (myEthan.informerFinding == RoleType.None) return;

        string found = "Your target is a " + Role.GetNeededString(myEthan.informerFinding);
        chat.Write(found, 3);
    }
    /// <summary>
    /// Builds the target's name followed by the finding's wording, and sends that line only when
    /// IdOfTarget is above zero. An unexpected finding value also writes a separate error line.
    /// </summary>
    private void WriteSheriffResults()
    {
        Ethan myEthan = GetMyEthan();
        if (myEthan.sheriffFinding == SheriffFinding.NotASheriff)
            return;

        string s = null;

        s = GetEthanWithId(myEthan.IdOfTarget).Name;
        if (myEthan.sheriffFinding == SheriffFinding.Mafia)
            s = s + " appears to be a member of <color=#f60002>mafia</color>";
        else if (myEthan.sheriffFinding == SheriffFinding.Unsuspicious)
            s = s + " appears to be unsuspicious";
        else if (myEthan.sheriffFinding == SheriffFinding.SerialKiller)
            s = s + " appears to be a <color=#0000FF>Serial Killer</color>";
        else
            chat.Write("Something bad happened...This wasn't supposed to appear", 3);

        if (myEthan.IdOfTarget > 0)
            chat.Write(s, 3);
    }

    /// <summary>
    /// Closes the day: it resets skip votes, clears vote and other selections, hides the day UI,
    /// waits for the start panel's fade (waitTillFade + FadeDuration) and wipes per-night state
    /// with RestabilizeStuff.
    /// </summary>
    private void ConvertToConversionToNight()
    {
        SkipDayVotes = 0;
        SkipPanel.SetActive(false);

        DeleteVotesOfAllPlayers();
        Ethan.DeleteOtherSelections();

        VotePanel.SetActive(false);
        dayTimerPanel.SetActive(false);

        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade +
            startGamePannel.GetComponent<StartGamePannel>().FadeDuration;

        myState = GameState.ConversionToNight;

        RestabilizeStuff();
    }

    /// <summary>
    /// Starts the dusk sequence. It disables voting, fades the start panel from clear to opaque
    /// black, posts a closing message and hands off to LateRise. Clearing convertedToDay re-arms
    /// the night section for the coming night date.
    /// </summary>
    private void NightTransition()
    {
        VotePanel.SetActive(false);
        canVote = false;

        SkipPanel.SetActive(false);

        needsToGetData = false;

        startGamePannel.SetActive(true);
        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<StartGamePannel>().startColor = startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);

        FindObjectOfType<WriteMessage>().Send("It is too late to continue with voting today", 1.5f);
        StartCoroutine(LateRise());

        convertedToDay = false;
    }

    /// <summary>
    /// Timed continuation of NightTransition lasting about 11.8 s (2 + 2.6 + 2.6 + 4.6). After 2 s
    /// it resets last night's findings and targets. At 4.6 s the host sets the night to end 30 s
    /// later, the Night banner shows, the panel fades from black to clear, the light turns to night
    /// colour and night actions are allowed. At the end the lobby is reloaded from the server.
    /// </summary>
    IEnumerator LateRise()
    {
        GetPlayersVotesAndTargets();
        yield return new WaitForSeconds(2);

        RestabilizeStuff();
        yield return new WaitForSeconds(2.6f);

        if(FindObjectOfType<PrivateStuff>().player.host)
            Internet.GetDataFrom("SetEndNightDate.php?lobbyId=" + stuff.player.lobbyId + "&time='" + System.DateTime.Now.AddSeconds(30).ToString("yyyy-MM-dd HH:mm:ss") + "'");

        GameObject ob = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        ob.GetComponent<Text>().text = "Night " + currentDay;
        ob.transform.localPosition = Vector3.zero;
        Destroy(ob, 2);

        startGamePannel.SetActive(true);

        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<StartGamePannel>().startColor = startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);

        FindObjectOfType<Light>().color = new Color32(105, 107, 124, 255);

        canUseActions = true;

        yield return new WaitForSeconds(2.6f);

        needsToGetData = false;

        yield return new WaitForSeconds(4.6f);
        UpdateLobby();
    }

    /// <summary>
    /// Starts the dawn sequence. It closes the action panels, fades the start panel from clear to
    /// opaque white and hands off to LateDown, which resolves the night.
    /// </summary>
    private void DayTransition()
    {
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
    /// Linear search over playersList; returns null when no player has that id.
    /// </summary>
    private Player GetPlayerWithId(int id)
    {
        foreach (Player itr in stuff.playersList.values)
            if (itr.id == id) return itr;

        return null;
    }

    /// <summary>
    /// Timed continuation of DayTransition. After 4.6 s it opens the new day with a banner,
    /// daylight, currentDay + 1 and a fade from white, ends night actions, resolves them and writes
    /// roles and life state back to playersList. After another 4.6 s it re-enables polling, shows
    /// results, checks for a winner and allows voting.
    /// </summary>
    IEnumerator LateDown()
    {
        yield return new WaitForSeconds(2);

        yield return new WaitForSeconds(2.6f);
        convertedToNight = false;

        GameObject ob = Instantiate(DayCounterPrefab, GameObject.Find("GoodCanvas").transform);
        // Daylight colour, also used in ConvertToConversionToDay.
        FindObjectOfType<Light>().color = new Color32(255, 244, 214, 255);
        currentDay++;
        ob.GetComponent<Text>().text = "Day " + currentDay;
        ob.transform.localPosition = Vector3.zero;
        Destroy(ob, 2);

        startGamePannel.SetActive(true);

        startGamePannel.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32(255, 255, 255, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 0);
        startGamePannel.GetComponent<StartGamePannel>().Awake();

        canUseActions = false;

        // The order matters because later roles read flags that earlier ones set. The Witch
        // redirects before the others read their targets. Jailor, Escort and Barman set blocked
        // before Informer, Sheriff, Doctor and the killers check it. The Doctor sets saved before
        // any kill, and Godfather follows Mafioso so its target wins when it is not blocked.
        CheckFor(RoleType.Jester);
        CheckFor(RoleType.Witch);
        CheckFor(RoleType.Jailor);
        CheckFor(RoleType.Escort);
        CheckFor(RoleType.Barman);
        CheckFor(RoleType.Informer);
        CheckFor(RoleType.Sheriff);
        CheckFor(RoleType.Doctor);
        CheckFor(RoleType.Mafioso);
        CheckFor(RoleType.Godfather);
        CheckFor(RoleType.SerialKiller);
        // The mafia's single kill is applied after every role has acted, using the last target
        // recorded.
        KillForMafia();

        foreach (Player pl in stuff.playersList.values)
        {
            Ethan ethan = GetEthanWithId(pl.id);
            pl.role = (int)ethan.myRole;
            pl.alive = ethan.isAlive;
        }

        yield return new WaitForSeconds(4.6f);
        
        needsToGetData = true;
        // Only a living local player gets the skip controls.
        if(GetMyEthan().isAlive)
        {
            SkipPanel.SetActive(true);
            SkipButton.SetActive(true);
        }

        GetDayResults(); //write results
        CheckIfLastKillRoleFromMafiaOrEndGame();

        if (!GetMyEthan().isAlive)            
            FindObjectOfType<PrivateStuff>().player.alive = false;
        else
            FindObjectOfType<PrivateStuff>().player.alive = true;

        canVote = true;
    }

    /// <summary>
    /// Shows the Night banner, snaps the start panel to opaque black set to fade to clear, switches
    /// to the night light and waits waitTillFade plus half of FadeDuration.
    /// </summary>
    private void ConvertToConversionToMakingActions()
    {
        DeleteVotesOfAllPlayers();
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade +
            startGamePannel.GetComponent<StartGamePannel>().FadeDuration / 2;

        GameObject ob = Instantiate(NightCounterPrefab, GameObject.Find("GoodCanvas").transform);
        ob.GetComponent<Text>().text = "Night " + currentDay;
        ob.transform.localPosition = Vector3.zero;
        Destroy(ob, 2);

        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<Image>().color = Color.black;
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        FindObjectOfType<Light>().color = new Color32(105, 107, 124, 255);
        myState = GameState.ConversionToMakingActions;
    }

    /// <summary>
    /// The night runs for nightLength, and the night timer panel counts the same duration.
    /// </summary>
    private void ConvertToMakingActions()
    {
        dayTimer = nightLength;
        nightTimerPanel.SetActive(true);
        nightTimerPanel.GetComponent<Timer>().time = nightLength;
        myState = GameState.MakingAction;
    }

    /// <summary>
    /// Toggles the local vote: choosing the current vote again resets it to Abstain, and any other
    /// choice replaces it.
    /// </summary>
    void Vote(Vote voteType)
    {
        Vote myVote = GetMyEthan().myVote;
        if (voteType == myVote)
        {
            GetMyEthan().myVote = global::Vote.Abstain;//abstein vote
        }
        else
            GetMyEthan().myVote = voteType;
    }
    /// <summary>
    /// Button handler; target 0 is counted as guilty by the defence tally.
    /// </summary>
    public /*button*/ void VoteGuilty()
    {
        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=" + 0);
    }
    /// <summary>
    /// Target 2 is abstain, which the tally counts for neither side.
    /// </summary>
    public void AbstainVote()
    {
        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=" + 2);
    }
    /// <summary>
    /// Target 1 is counted as innocent by the defence tally.
    /// </summary>
    public /*button*/ void VoteInnocent()
    {
        Internet.GetDataFrom("Vote.php?id=" + stuff.player.id + "&target=" + 1);
    }
    /// <summary>
    /// Returns the local player's Ethan by id and relies on the cached stuff field.
    /// </summary>
    public Ethan GetMyEthan()
    {
        return GetEthanWithId(stuff.player.id);
    }

    /// <summary>
    /// Ends the night: it closes the action panels, clears other selections and starts a fade from
    /// clear black towards opaque white lasting waitTillFade + FadeDuration.
    /// </summary>
    private void ConvertToConversionToConversionToDay()
    {
        GodfatherPanel.SetActive(false);
        WitchPanel.SetActive(false);
        Ethan.DeleteOtherSelections();
        nightTimerPanel.SetActive(false);
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade +
            startGamePannel.GetComponent<StartGamePannel>().FadeDuration;

        startGamePannel.SetActive(true);
        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<Image>().color = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 255);
        myState = GameState.ConversionToConversionToDay;
    }

    /// <summary>
    /// Linear search by playerId. When nothing matches it returns a newly constructed Ethan rather
    /// than the null literal.
    /// </summary>
    private Ethan GetEthanWithId(int id)
    {
        foreach (Ethan itr in ethans)
            if (itr.playerId == id) return itr;

        return new Ethan();
    }

    /// <summary>
    /// Copies each player's role from playersList onto the matching Ethan.
    /// </summary>
    private void SyncronizePlayerInstanceRoleWithEthanRole()
    {
        foreach (Player itr in FindObjectOfType<PrivateStuff>().playersList.values)
            GetEthanWithId(itr.id).myRole = (RoleType)itr.role;
    }

    /// <summary>
    /// Runs the night action for every Ethan holding the given role, mapping the role to an Action
    /// and target ids. Escort and Barman share RoleBlock, Mafioso and Godfather share mafiaTarget,
    /// and the Witch both redirects and runs an InformerCheck on its first target.
    /// </summary>
    private void CheckFor(RoleType role)
    {
        foreach (Ethan itr in ethans)
            if (itr.myRole == role)
            {
                //do actions

                switch (role)
                {
                    case RoleType.SerialKiller:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.SerialKill);
                        break;

                    case RoleType.Mafioso:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.mafiaTarget);
                        break;
                    case RoleType.Escort:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.RoleBlock);
                        break;
                    case RoleType.Barman:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.RoleBlock);
                        break;
                    case RoleType.Doctor:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.Heal);
                        break;
                    case RoleType.Witch:

                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), GetEthanWithId(itr.IdOfSecondTarget), Action.Witch);
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.InformerCheck);
                        break;

                    case RoleType.Sheriff:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.SheriffCheck);
                        break;

                    case RoleType.Informer:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.InformerCheck);
                        break;

                    case RoleType.Jester:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.Jest);
                        break;
                    case RoleType.Jailor:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.Jail);
                        break;

                    case RoleType.Godfather:
                        DoAction(itr, GetEthanWithId(itr.IdOfTarget), null, Action.mafiaTarget);
                        break;
                }
            }
    }

    /// <summary>
    /// Applies one action from producer to target and stores findings on the producer. It returns
    /// early for a null target.
    /// </summary>
    private void DoAction(Ethan producer, Ethan target, Ethan secondTarget, Action action)
    {
        if (target == null) return;
        switch (action)
        {
            case Action.Jail:
                //locks him up and blocks him
                target.blocked = true;
                target.jailed = true;
                break;

            // A Jester kills its target only if it was executed the day before, which
            // KillAccusedEthan records as diedLastDay.
            case Action.Jest:
                //if idied, kills target
                if (producer.diedLastDay && target != null)
                {
                    target.isAlive = false;
                    Ethan.EthansAlive--;
                }
                break;

            // Only records the target; KillForMafia applies it after all roles have acted.
            case Action.mafiaTarget:
                //sets target for all mafia players
                if (!producer.blocked)
                {
                    mafiaProducer = producer;
                    idOfMafiaTarget = target.playerId;
                }
                break;

            case Action.mafiaOrder: //sets targets without killing

                if (!producer.blocked)
                {
                    idOfMafiaTarget = target.playerId;
                }
                break;

            // Serial Killers and Godfathers survive the attack. A saved target survives and is
            // flagged savedFromAttack for the morning message.
            case Action.SerialKill:
                //kills Target
                if (!producer.blocked)
                    if (target.myRole != RoleType.SerialKiller && target.myRole != RoleType.Godfather)
                        if (!target.saved)
                        {
                            target.isAlive = false;
                            Ethan.EthansAlive--;
                        }
                        else
                            target.savedFromAttack = true;

                break;

            // A jailed blocker does nothing. Blocking a Serial Killer clears its target to -1 and
            // kills the blocker instead.
            case Action.RoleBlock:
                //rolblock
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
                //heal
                if (!producer.blocked)
                    target.saved = true;
                break;

            // Rewrites the controlled player's first target to the witch's second target and flags
            // that player as witched.
            case Action.Witch:
                //witch blocks

                if (!producer.blocked)
                {
                    target.witched = true;
                    target.IdOfTarget = secondTarget.playerId;
                }

                break;

            // A blocked sheriff gets a wrong reading: mafia and serial killer read as
            // unsuspicious, and everyone else reads as mafia.
            case Action.SheriffCheck:

                SheriffFinding result;

                if (Role.IsMafiaRole(target.myRole))
                {
                    result = SheriffFinding.Mafia;

                    if (producer.blocked) result = SheriffFinding.Unsuspicious;
                }
                else if (target.myRole == RoleType.SerialKiller)
                {
                    result = SheriffFinding.SerialKiller;

                    if (producer.blocked)
                        result = SheriffFinding.Unsuspicious;
                }
                else
                {
                    result = SheriffFinding.Unsuspicious;

                    if (producer.blocked)
                        result = SheriffFinding.Mafia;
                }


                producer.sheriffFinding = result;
                break;

            // A blocked informer or witch is told the target is an Escort.
            case Action.InformerCheck:

                RoleType foundRole = target.myRole;
                if (producer.blocked) foundRole = RoleType.Escort;

                producer.informerFinding = foundRole;

                break;
        }
    }

    /// <summary>
    /// Applies the stored mafia target with the same immunities and doctor protection as the serial
    /// killer's attack. Nothing happens without a recorded producer or when that producer is
    /// blocked.
    /// </summary>
    void KillForMafia()
    {
        Ethan target = GetEthanWithId(idOfMafiaTarget);
        if (mafiaProducer == null)
            return;

        if (!mafiaProducer.blocked)
            if (target.myRole != RoleType.SerialKiller && target.myRole != RoleType.Godfather)
                if (!target.saved)
                {
                    GetEthanWithId(idOfMafiaTarget).isAlive = false;
                    Ethan.EthansAlive--;
                }
                else
                    target.savedFromAttack = true;

        
    }


    /// <summary>
    /// Releases jailed players, advances the day counter with a banner and daylight, and fades the
    /// panel from white to clear.
    /// </summary>
    private void ConvertToConversionToDay()
    {

        foreach (Ethan itr in ethans)
            itr.jailed = false;

        startGamePannel.SetActive(true);
        GameObject ob = Instantiate(DayCounterPrefab);
        currentDay++;
        ob.GetComponent<Text>().text = "Day " + currentDay;
        ob.transform.SetParent(GameObject.Find("GoodCanvas").transform);
        ob.transform.localPosition = Vector3.zero;
        Destroy(ob, 2);
        FindObjectOfType<Light>().color = new Color32(255, 244, 214, 255);
        dayTimer = startGamePannel.GetComponent<StartGamePannel>().waitTillFade +
            startGamePannel.GetComponent<StartGamePannel>().waitTillFade / 2;

        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<Image>().color = Color.white;
        startGamePannel.GetComponent<StartGamePannel>().startColor = Color.white;
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32(255, 255, 255, 0);
        myState = GameState.ConversionToDay;
        foreach (Ethan itr in ethans)
            itr.diedLastDay = false; //has to be reset to know the results
    }
    /// <summary>
    /// Clears every per-night field on all Ethans: findings, block and witch flags, both targets
    /// (set to -1) and the healing flags. jailed and diedLastDay are reset elsewhere.
    /// </summary>
    private void RestabilizeStuff()
    {
        foreach (Ethan itr in ethans)
        {
            itr.sheriffFinding = SheriffFinding.NotASheriff;
            itr.informerFinding = RoleType.None;
            itr.blocked = false;
            itr.IdOfTarget = -1;
            itr.IdOfSecondTarget = -1;
            itr.saved = false;
            itr.witched = false;
            itr.savedFromAttack = false;
        }
    }

    /// <summary>
    /// Shows the panel matching wonAlingment; None shows nothing.
    /// </summary>
    private void DoEndGameStuff()
    {

        if (wonAlingment != Alingment.None)
        {

            if (wonAlingment == Alingment.SerialKiller) SerialKillerWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Town) TownWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Mafia) MafiaWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Witch) WitchWonPanel.SetActive(true);
            if (wonAlingment == Alingment.Draw) DrawPanel.SetActive(true);
        }
    }
    #endregion
    /// <summary>
    /// Counts down the start-up timers each frame and triggers CreateGame.
    /// </summary>
    private void UpdateBasicStuff()
    {
        if (firstSeconds >= 0)
            firstSeconds -= Time.deltaTime;
        // CreateGame runs once, 0.2 seconds after start, once PrivateStuff's lists are filled in.
        if (waitABit < 0 && !doOnce)
        {
            CreateGame();
            doOnce = true;
        }
        else
            waitABit -= Time.deltaTime;
    }

    #region VotingMethods

    /// <summary>
    /// Reacts to a player being selected or deselected. While voting is open, the vote panel shows
    /// only for a selected player other than yourself. At night the action panel follows the same
    /// rule, reading role and life state from stuff.player: a Civilian gets no panel, a Witch gets
    /// WitchPanel and every other role GodfatherPanel.
    /// </summary>
    public void UpdateVotePanel(bool selected, int id)
    {
        if (canVote)
            if (!selected)
                VotePanel.SetActive(false);
            else
            {
                if (id == FindObjectOfType<PrivateStuff>().player.id)
                    VotePanel.SetActive(false);
                else
                    VotePanel.SetActive(true);
            }

        if (canUseActions)
        {
            // A Jester only gets the action panel if its Ethan was executed the previous day.
            if (stuff.player.role == (int)RoleType.Jester)
            {
                if (GetEthanWithId(stuff.player.id).diedLastDay)
                    UpdateGameObjectButNotForSelft(GodfatherPanel, selected, id);
            }
            else if (stuff.player.alive)
            {
                switch (stuff.player.role)
                {
                    case (int)RoleType.Civillian:
                        break;
                    case (int)RoleType.Witch:
                        UpdateGameObjectButNotForSelft(WitchPanel, selected, id);
                        break;
                    default:
                        UpdateGameObjectButNotForSelft(GodfatherPanel, selected, id);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shows obj only when something is selected and it is not the local player; every other case
    /// hides it.
    /// </summary>
    public void UpdateGameObjectButNotForSelft(GameObject obj, bool selected, int id)
    {
        if (!selected)
            obj.SetActive(false);
        else
        {
            if (id == FindObjectOfType<PrivateStuff>().player.id)
                obj.SetActive(false);
            else
                obj.SetActive(true);
        }
    }

    /// <summary>
    /// Clears every Ethan's selection and who-voted id and hides the vote panel.
    /// </summary>
    public void DeleteVotesOfAllPlayers()
    {
        foreach (Ethan itr in ethans)
        {
            itr.selected = false;
            itr.IdOfWhoIsVoted = -1;
        }

        VotePanel.SetActive(false);
    }

    /// <summary>
    /// Tutorial night. On the first call the selected Ethan becomes Mafioso and the local target,
    /// and ids 3 to 6 minus that id are dealt out as Jailor, Escort and Sheriff. Later calls change
    /// nothing, and the loop stops at the first selected Ethan either way.
    /// </summary>
    public void SelectForAction()
    {
        foreach (Ethan itr in ethans)
        {
            if (itr.selected)
            {
                if (firstTime)
                {
                    itr.myRole = RoleType.Mafioso;//give new roll hard coded for tutorial
                    firstTime = false;
                    selected[0] = true;
                    selected[1] = true;
                    selected[itr.playerId - 1] = true;
                    GetMyEthan().IdOfTarget = itr.playerId;
                    FindObjectOfType<PrivateStuff>().player.playerTarget1 = itr.playerId;

                    List<int> remained = new List<int>();
                    remained.Add(3);
                    remained.Add(4);
                    remained.Add(5);
                    remained.Add(6);
                    mafioso = itr.playerId;
                    remained.Remove(itr.playerId);
                    // Random.Range with int arguments excludes the upper bound, so the Jailor is
                    // remained[0] or remained[1] and the Escort is always remained[0]. Example:
                    // choosing id 4 leaves {3,5,6}; a Jailor of 5 leaves {3,6}, so the Escort is 3
                    // and the Sheriff 6.
                    jailor = remained[UnityEngine.Random.Range(0, 2)];
                    GetEthanWithId(jailor).myRole = RoleType.Jailor;
                    remained.Remove(jailor);
                    escort = remained[UnityEngine.Random.Range(0, 1)];
                    GetEthanWithId(escort).myRole = RoleType.Escort;
                    remained.Remove(escort);
                    sheriff = remained[0];
                    GetEthanWithId(sheriff).myRole = RoleType.Sheriff;
                    // Scripted targets: the Jailor jails the Sheriff and the Mafioso targets the
                    // Jailor.
                    GetEthanWithId(jailor).IdOfTarget = sheriff;
                    GetEthanWithId(mafioso).IdOfTarget = jailor;
                    itr.selected = false;
                    GodfatherPanel.SetActive(false);
                    WitchPanel.SetActive(false);
                }
                break;
            }
        }

    }

    /// <summary>
    /// Handler for the second target, used by the Witch panel among others.
    /// </summary>
    public void SelectForSecondAction()
    {
        foreach (Ethan itr in ethans)
        {
            if (itr.selected)
            {
                // The second target is sent to the server and stored locally as playerTarget2.
                Internet.GetDataFrom("Target2.php?id=" + FindObjectOfType<PrivateStuff>().player.id + "&target=" + itr.playerId);
                FindObjectOfType<PrivateStuff>().player.playerTarget2 = itr.playerId;
                itr.selected = false;
                GodfatherPanel.SetActive(false);
                WitchPanel.SetActive(false);
                break;
            }
        }
    }
    /// <summary>
    /// Records the selected Ethan as the local vote; if several are selected, the last in array
    /// order wins. Only the local idOfVoted changes.
    /// </summary>
    public void Vote()
    {
        foreach (Ethan itr in ethans)
        {
            if (itr.selected)
            {
                GetMyEthan().idOfVoted = itr.playerId;
            }
        }

        VotePanel.SetActive(false);
    }

    public void SelectToMakeAction()
    {
        foreach (Ethan itr in ethans)
        {
            if (itr.selected)
            {
            }
        }
    }
    /// <summary>
    /// Sends the vote through the first PlayerInstance marked as the local player; without one,
    /// nothing is sent.
    /// </summary>
    private void SendVote(string name, int id)
    {
        foreach (PlayerInstance ob in FindObjectsOfType<PlayerInstance>())
            if (ob.isLocalPlayer)
            {
                ob.CallCmd_Vote(name, id);
                break;
            }
    }
    #endregion


    /// <summary>
    /// Index into TutorialPannels of the page now shown.
    /// </summary>
    int current;
    public List<GameObject> TutorialPannels;

    public void StartTut()
    {
        current = 0;
        TutorialPannels[current].SetActive(true);
    }

    int jailor, escort, sheriff, mafioso;

    /// <summary>
    /// Code 0 always advances. Code 2 advances only from page 1, so that button works on that one
    /// page, and other codes do nothing.
    /// </summary>
    public void NextPage(int code = 0)
    {
        if (code == 0)
        {
            TutorialPannels[current].SetActive(false);
            current++;
            OpenPage(current);
        }
        else if(code == 2 && current == 1)
        {
            TutorialPannels[current].SetActive(false);
            current++;
            OpenPage(current);
        }
    }
    /// <summary>
    /// Opens the page and runs any scripted event tied to its index: 5 plays a night, 14 a day, 24
    /// and 26 set votes against the Mafioso, 30 and 31 run the guilty vote and the death, and 33
    /// ends the tutorial. Page 33 opens no panel here, and endTutorial advances through the
    /// remaining pages.
    /// </summary>
    private void OpenPage(int page)
    {
        switch (page)
        {
            case 5:
                TutorialPannels[current].SetActive(true);
                StartCoroutine(makeNight1());
                break;
            case 14:
                TutorialPannels[current].SetActive(true);
                StartCoroutine(makeDay1());
                break;
            case 24:
                canVote = true;
                FindObjectOfType<PrivateStuff>().player.alive = true;
                // The Sheriff and player 2 vote for the Mafioso, giving it two votes; page 26
                // raises the count to three.
                GetEthanWithId(sheriff).idOfVoted = mafioso;
                GetEthanWithId(2).idOfVoted = mafioso;
                GetEthanWithId(mafioso).numberOfVotes = 2;
                TutorialPannels[current].SetActive(true);
                break;
            case 26:
                GetEthanWithId(mafioso).numberOfVotes = 3;
                TutorialPannels[current].SetActive(true);
                break;

            case 30:
                GuiltyInnocentButtons.SetActive(true);
                TutorialPannels[current].SetActive(true);
                break;
            case 31:
                GetEthanWithId(mafioso).isAlive = false;
                GuiltyInnocentButtons.SetActive(false);
                TutorialPannels[current].SetActive(true);
                break;
            case 33:
                StartCoroutine(endTutorial());
                break;
            default:
                TutorialPannels[current].SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Button handler that only advances the tutorial.
    /// </summary>
    public void Target()
    {            
        NextPage();
    }

    /// <summary>
    /// Sets a local day end five seconds ahead so Update's day section runs the normal night
    /// transition. The page hides after 3.5 s and the next page opens 12.8 s in.
    /// </summary>
    IEnumerator makeNight1()
    {
        // The date is written with DateTime's default format and read back by DateTime.Parse under
        // the same culture.
        FindObjectOfType<PrivateStuff>().lobby.endDayDate =DateTime.Now.AddSeconds(5).ToString();
        yield return new WaitForSeconds(3.5f);

        TutorialPannels[current].SetActive(false);

        yield return new WaitForSeconds(9.3f);

        NextPage();
    }
    /// <summary>
    /// Plays a final night transition the same way and sets the panel to fade to black. The closing
    /// pages advance at 3.5, 6.3 and 8.6 s, the current page is hidden at 5.5 s and scene 1 loads
    /// at 9.6 s.
    /// </summary>
    IEnumerator endTutorial()
    {
        FindObjectOfType<PrivateStuff>().lobby.endDayDate = DateTime.Now.AddSeconds(5).ToString();
        yield return new WaitForSeconds(3.5f);
        startGamePannel.GetComponent<StartGamePannel>().Awake();
        startGamePannel.GetComponent<StartGamePannel>().startColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 0);
        startGamePannel.GetComponent<StartGamePannel>().endColor = new Color32((byte)Color.black.r, (byte)Color.black.g, (byte)Color.black.b, 255);


        NextPage();

        yield return new WaitForSeconds(2);
        TutorialPannels[current].SetActive(false);
 
        yield return new WaitForSeconds(0.8f);
        NextPage();

        yield return new WaitForSeconds(2.3f);

        NextPage();

        yield return new WaitForSeconds(1);

        SceneManager.LoadScene(1);
    }
    #region Night
    /// <summary>
    /// Sets a local night end five seconds ahead so the night section triggers DayTransition and
    /// its night resolution. The page hides at 5 s and the next page opens at 11.5 s.
    /// </summary>
    IEnumerator makeDay1()
    {
        FindObjectOfType<PrivateStuff>().lobby.endNightDate = DateTime.Now.AddSeconds(5).ToString();
        yield return new WaitForSeconds(5);
        TutorialPannels[current].SetActive(false);
        yield return new WaitForSeconds(6.5f);
        NextPage();
    }
    #endregion
}
