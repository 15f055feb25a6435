/*
 * On Start, fills this object's Text with the machine's local IPv4 address.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;

public class ShowMyIp : MonoBehaviour
{
    Text myText;
    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();

        myText.text = LocalIPAddress();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Resolves the host's own name through DNS and returns the first InterNetwork (IPv4) address
    /// as text, or an empty string when none is listed.
    /// </summary>
    public string LocalIPAddress()
    {
        IPHostEntry host;
        string localIP = "";
        host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (IPAddress ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                localIP = ip.ToString();
                break;
            }
        }
        return localIP;
    }
}
