// Stand-in for Unity's UNet networking: one process acting as host, server and client at once.
using System;
using System.Linq;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
    }

    public struct NetworkInstanceId
    {
        public uint Value;
    }

    public class NetworkWriter
    {
    }

    public class NetworkReader
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        static uint lastId;
        uint id;

        /// <summary>
        /// Both start true and can be set freely, whereas in UNet they are read-only and follow
        /// whether the object lives on a server or a client.
        /// </summary>
        public bool isServer { get; set; } = true;
        public bool isClient { get; set; } = true;
        public bool isLocalPlayer { get; set; }

        public NetworkInstanceId netId
        {
            get
            {
                if (id == 0)
                {
                    id = ++lastId;
                }
                return new NetworkInstanceId { Value = id };
            }
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public string networkAddress = "localhost";
        public bool isNetworkActive;

        /// <summary>
        /// StartClient only raises the flag and connects to nothing.
        /// </summary>
        public void StartClient()
        {
            isNetworkActive = true;
        }

        public void StopClient()
        {
            isNetworkActive = false;
        }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public bool readyToBegin;

        public void SendReadyToBeginMessage()
        {
            readyToBegin = true;
            FindObjectOfType<NetworkLobbyManager>()?.CheckReady();
        }

        public void SendNotReadyToBeginMessage()
        {
            readyToBegin = false;
        }
    }

    public class NetworkLobbyManager : NetworkManager
    {
        public string playScene;

        internal void CheckReady()
        {
            if (FindObjectsOfType<NetworkLobbyPlayer>().All(p => p.readyToBegin))
            {
                OnLobbyServerPlayersReady();
            }
        }

        public virtual void OnLobbyServerPlayersReady()
        {
            ServerChangeScene(playScene);
        }

        public virtual bool OnLobbyServerSceneLoadedForPlayer(GameObject lobbyPlayer, GameObject gamePlayer)
        {
            return true;
        }

        public virtual void ServerChangeScene(string newSceneName)
        {
            SceneManagement.SceneManager.LoadScene(newSceneName);
        }
    }
}
