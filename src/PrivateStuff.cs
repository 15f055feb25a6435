using UnityEngine;

/// <summary>
/// Persists across scene loads to carry this player's lobby data.
/// </summary>
public class PrivateStuff : MonoBehaviour
{                   
    public string Name;
    public int myNetId;
    public Lobby lobby;
    public Player player;
    public LobbyManager.Roles rolesList = new LobbyManager.Roles();
    public LobbyManager.Players playersList;
    public Rewards rewards;
    public bool isRomanian;
    [System.Serializable]
    public class Rewards
    {
        public bool hasRomanian;
        public bool hasArsonist;
        public bool hasVeteran;
    }
    // Has a psp
    public bool HasASpecialRole()
    {
        if(rewards.hasArsonist || rewards.hasVeteran)
        {
            return true;
        }
        return false;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Runs on pause as well as quit, since a paused mobile app may never get a quit callback;
    /// not on resume.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
            Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id + "\"&lobbyId=\"" + player.lobbyId + "\"&host=" + player.host);
    }
    private void OnApplicationQuit()
    {
        Internet.GetDataFrom("LeaveLobby.php?id=\"" + player.id + "\"&lobbyId=\"" + player.lobbyId + "\"&host=" + player.host);
    }
}
