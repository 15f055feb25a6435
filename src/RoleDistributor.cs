using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Host side shuffles the host's chosen role cards into PlayerRoles and keeps resending them;
/// clients receive the list, which holds the dealt role types.
/// </summary>
public class RoleDistributor : NetworkBehaviour
{
    int realRoles = 0;
    List<Role> RolesToGive = new List<Role>();
    public List<int> PlayerRoles = new List<int>();
    bool doOnce = false;
    RoleType role;
    float waitABit = 1f;
    float timer = 0f;
    float WaitTillUpdate = 1.5f;
    float maxTimer = 5f;
    [ClientRpc]
    public void RpcGivePlayerRoles(int playerRole1, int playerRole2, int playerRole3, int playerRole4, int playerRole5, int playerRole6
        , int playerRole7, int playerRole8, int playerRole9, int playerRole10, int playerRole11, int playerRole12, int playerRole13, int playerRole14
        , int playerRole15,int realRolesCount)
    {
        // The server already holds the list it sent, so only clients overwrite it here.
        if (!isServer)
        {
            PlayerRoles[0] = playerRole1;
            PlayerRoles[1] = playerRole2;
            PlayerRoles[2] = playerRole3;
            PlayerRoles[3] = playerRole4;
            PlayerRoles[4] = playerRole5;
            PlayerRoles[5] = playerRole6;
            PlayerRoles[6] = playerRole7;
            PlayerRoles[7] = playerRole8;
            PlayerRoles[8] = playerRole9;
            PlayerRoles[9] = playerRole10;
            PlayerRoles[10] = playerRole11;
            PlayerRoles[11] = playerRole12;
            PlayerRoles[12] = playerRole13;
            PlayerRoles[13] = playerRole14;
            PlayerRoles[14] = playerRole15;
            int i = 0;
            PlayerInstance[] players = FindObjectsOfType<PlayerInstance>();
            // Roles are matched to players by the order FindObjectsOfType returns them, so both
            // sides rely on seeing players in the same order.
            foreach (PlayerInstance player in players)
            {
                player.myRoleInt = PlayerRoles[i];
                i++;
            }
        }
    }
    private void Awake()
    {
        for(int i = 0; i < 15; i++)
        {
            RolesToGive.Add(new Role((int)RoleType.None, i));
            PlayerRoles.Add(0);
        }
    }
    /// <summary>
    /// Runs once from Update after waitABit, on the server only.
    /// </summary>
    void DealRoles()
    {
        //It will happen only for host, cuz clients dont need it
        if (isServer)
        {
            PlayerLobbySpawner[] PlayerLobbySpawners = FindObjectsOfType<PlayerLobbySpawner>();
            foreach (PlayerLobbySpawner player in PlayerLobbySpawners)
            {
                //Get the host
                if (player.isHost)
                {
                    //Get the role list from the host
                    foreach (Role role in player.Roles)
                    {
                        // Only cards with a type other than None count towards realRoles, the
                        // range AssignRoles draws from, so they are packed at its front.
                        if (role.roleType != RoleType.None)
                        {
                            realRoles++;
                            RolesToGive[realRoles - 1] = role;
                        }
                    }
                    break;
                }
            }
            //Assign them to the client
            
            AssignRoles();
        }
    }
    /// <summary>
    /// Draws one card per player without replacement: each pick is removed and realRoles shrinks,
    /// so with 3 real cards the draws are from 0..2, then 0..1, then 0.
    /// </summary>
    void AssignRoles()
    {
        int i = 0;
        PlayerInstance[] players = FindObjectsOfType<PlayerInstance>();
        foreach (PlayerInstance player in players)
        {
            // Random.Range with ints excludes the upper bound, so rand stays below realRoles.
            int rand = Random.Range(0, realRoles);
            int finalRole = (int)RolesToGive[rand].roleType;
            if (RolesToGive[rand].roleType == RoleType.RandomTown)
            {
                // Int ranges exclude the maximum: this yields 5 to 9, the mafia branch 2 to 4, and
                // the neutral branch always 10.
                finalRole = Random.Range(5, 10);
            }
            else if (RolesToGive[rand].roleType == RoleType.RandomMafia)
            {
                finalRole = Random.Range(2, 5);
            }
            else if (RolesToGive[rand].roleType == RoleType.NeutralEvil)
            {
                finalRole = Random.Range(10, 11);
            }
            PlayerRoles[i] = finalRole;
            // Removing the drawn card keeps any card from going to two players.
            RolesToGive.RemoveAt(rand);
            realRoles--;
            i++;
        }
    }

    /// <summary>
    /// maxTimer bounds how long the role broadcast keeps repeating; waitABit delays the one-time
    /// distribution by a second.
    /// </summary>
    private void Update()
    {
        if(maxTimer >= 0)
        maxTimer -= Time.deltaTime;
        //Here we call a fucntion after some seconds, cuz otherwise Awake gets called before
        if (waitABit <= 0 && !doOnce)
        {
            DealRoles();
            doOnce = true;
        }
        else
        {
            waitABit -= Time.deltaTime;
        }

        //Alert every player of what role they have
        if (timer >= WaitTillUpdate)
        {
            //Every few seconds, while maxTimer lasts, the server sends each player's role
            //to the clients
            if (isServer && maxTimer > 0)
            {
                PlayerInstance[] players = FindObjectsOfType<PlayerInstance>();
                int i = 0;
                foreach (PlayerInstance player in players)
                {
                    player.CallRpcChangeRoleOnClient((int)player.netId.Value, PlayerRoles[i]);
                    i++;
                }
            }
            timer = 0;
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
