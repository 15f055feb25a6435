/*
 * Keeps a player's dealt role number and relays votes: RpcChangeRoleOnClient writes myRoleInt on
 * every PlayerInstance whose netId value equals id, Cmd_Vote sets IdOfWhoIsVoted on each Ethan
 * with the given Name, and the Call methods only invoke them.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A player's networked object in the game: the role the host dealt it, and its vote.
/// </summary>
public class PlayerInstance : NetworkBehaviour
{
    public int myRoleInt;

    [ClientRpc]
    public void RpcChangeRoleOnClient(int id, int role)
    {
        foreach (PlayerInstance player in FindObjectsOfType<PlayerInstance>())
        {
            // The int id is compared with netId.Value, so callers pass a player's netId as a
            // number.
            if (player.netId.Value == id)
            {
                player.myRoleInt = role;
            }
        }
    }

    public void CallRpcChangeRoleOnClient(int id, int role)
    {
        RpcChangeRoleOnClient(id, role);
    }

    [Command]
    public void Cmd_Vote(string name, int id)
    {
        foreach (Ethan ethan in FindObjectsOfType<Ethan>())
        {
            if (ethan.Name == name)
            {
                ethan.IdOfWhoIsVoted = id;
            }
        }
    }

    public void CallCmd_Vote(string name, int id)
    {
        Cmd_Vote(name, id);
    }
}
