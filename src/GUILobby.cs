/*
 * Starts a five-second countdown when all lobby players are ready, then loads the play scene. A
 * countTimer of 0 means no countdown is running.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class GUILobby : NetworkLobbyManager
{
    float countTimer;
    public Text whereToWrite;
    public override void OnLobbyServerPlayersReady()
    {
        countTimer = Time.time + 5.0f;
    }
    public override bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
    {
        // Logs the name held by the lobby player's name prefab before passing on to the base
        // handling.
        Debug.Log(lobbyPlayer.GetComponent<PlayerLobbySpawner>().namePrefab.GetComponent<PlayerLobbyInstance>().Name);
        return base.OnLobbyServerSceneLoadedForPlayer(lobbyPlayer, gamePlayer);
    }
    void Update()
    {
        // A player who cancels ready stops the countdown.
        foreach (NetworkLobbyPlayer player in FindObjectsOfType<NetworkLobbyPlayer>())
        {
            if (!player.readyToBegin)
            {
                countTimer = 0;
            }
        }
        // The countdown resets to 0 before the scene change, so the change is requested only once.
        if (countTimer != 0)
        {
            if (Time.time > countTimer)
            {
                countTimer = 0;
                ServerChangeScene(base.playScene);
            }
        }
    }
}
