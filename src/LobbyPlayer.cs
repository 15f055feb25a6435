/*
 * Lobby network player that copies the scene PrivateStuff's Name when it awakes.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class LobbyPlayer : NetworkBehaviour
{
    public string Name;
    public int id;

    void Awake()
    {
        Name = FindObjectOfType<PrivateStuff>().Name;
    }
    [ClientRpc]
    public void RpcGetName()
    {
    }
    void Update()
    {
    }
}
