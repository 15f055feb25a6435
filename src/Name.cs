/*
 * Sets a list entry's displayed name on every client: the server reads the first child's Text on
 * Start and sends it through the ClientRpc, while each client moves the object under
 * "PlaceForList".
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Name : NetworkBehaviour
{
    Text myName;

    [ClientRpc]
    public void RpcSpawnOnServer(string name)
    {
        transform.GetChild(0).GetComponent<Text>().text = name;
    }

    public void CallRpcSpawnOnServer(string name)
    {
        RpcSpawnOnServer(name);
    }

    // Use this for initialization
    void Start()
    {
        // A host is both client and server, so it runs both branches.
        if (isClient)
        {
            transform.SetParent(GameObject.Find("PlaceForList").transform);
            transform.localPosition = Vector3.zero;
        }
        if (isServer)
        {
            CallRpcSpawnOnServer(transform.GetChild(0).GetComponent<Text>().text);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
