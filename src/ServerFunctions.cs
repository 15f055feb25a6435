/*
 * Network behaviour whose Start and Update have empty bodies.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class ServerFunctions : NetworkBehaviour
{
    void Start()
    {

    }
    void Update()
    {

    }
}
