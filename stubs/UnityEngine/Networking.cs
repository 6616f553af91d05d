// Stand-in for the Unity engine: UnityEngine.Networking, Unity's high-level network API. No sockets:
// one process holds the server and its clients, and the host makes an object the local player, or
// makes this peer a pure client, whose objects are not the server's.
using System;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        [NonSerialized] internal bool localPlayer;
        internal static bool pureClient;
        public bool isLocalPlayer => localPlayer;

        /// <summary>True while this peer is the server; false once the host makes it a pure client.</summary>
        public bool isServer => !pureClient;
        public virtual void OnStartLocalPlayer() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }

        /// <summary>Set when it wakes; like Unity's, it is kept across scene loads.</summary>
        void Awake()
        {
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Loads the scene, here for the server and its clients alike; on a pure client, on this peer alone, as in Unity.</summary>
        public virtual void ServerChangeScene(string newSceneName) => SceneManagement.SceneManager.LoadScene(newSceneName);
    }

    public class NetworkConnection { }
    public class NetworkWriter { }
    public class NetworkReader { }
}
