using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player in the LAN lobby: whether it hosts, the role cards the host picked, and its name row.
/// </summary>
public class PlayerLobbySpawner : NetworkLobbyPlayer
{
    public bool isHost;
    public List<Role> Roles = new List<Role>();
    public GameObject namePrefab;
}
