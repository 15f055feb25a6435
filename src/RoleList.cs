/*
 * Holds a public list of Role entries and clears a flag at every physics step in FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RoleList : NetworkBehaviour
{
    public List<Role> Roles = new List<Role>();

    bool addedRoleThisFrame = false;


    // Use this for initialization
    void Start()
    {
      
    }

    private void FixedUpdate()
    {
        addedRoleThisFrame = false;
    }
}
