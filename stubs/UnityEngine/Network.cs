// Stand-in for the Unity engine: the legacy Network API. No sockets are opened and no address is
// dialled: the remote peer is the host, which makes players join or leave and syncs objects. A
// connection asked for is made at the start of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    public struct NetworkPlayer
    {
        internal int id;
        internal int ping;
    }

    public struct NetworkMessageInfo { }

    public class NetworkView : Behaviour
    {
        internal bool remote;

        /// <summary>An object is this peer's unless the host made it a remote copy.</summary>
        public bool isMine => !remote;
    }

    /// <summary>The floats of a network sync, read back in the order written.</summary>
    public class BitStream
    {
        readonly List<float> data = new List<float>();
        int read;
        public bool isWriting { get; internal set; } = true;

        void Serialize(float[] values)
        {
            for (int i = 0; i < values.Length; i++)
                if (isWriting) data.Add(values[i]); else values[i] = data[read++];
        }

        public void Serialize(ref Vector3 value)
        {
            var v = new[] { value.x, value.y, value.z };
            Serialize(v);
            value = new Vector3(v[0], v[1], v[2]);
        }

        public void Serialize(ref Quaternion value)
        {
            var v = new[] { value.x, value.y, value.z, value.w };
            Serialize(v);
            value = new Quaternion(v[0], v[1], v[2], v[3]);
        }
    }

    public static class Network
    {
        internal static readonly List<NetworkPlayer> peers = new List<NetworkPlayer>();
        internal static readonly Dictionary<GameObject, int> owners = new Dictionary<GameObject, int>();
        internal static int maxPlayers, port, lastId;
        internal static string address;
        public static NetworkPeerType peerType { get; private set; }

        internal static void Reset()
        {
            peers.Clear();
            owners.Clear();
            maxPlayers = port = lastId = 0;
            address = null;
            peerType = NetworkPeerType.Disconnected;
        }

        /// <summary>On a server, the players connected; on a client, the server.</summary>
        public static NetworkPlayer[] connections => peers.ToArray();

        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            peerType = NetworkPeerType.Server;
            maxPlayers = connections;
            port = listenPort;
        }

        /// <summary>Records the server asked for; the peer is connecting until the next frame.</summary>
        public static void Connect(string IP, int remotePort)
        {
            peerType = NetworkPeerType.Connecting;
            address = IP;
            port = remotePort;
        }

        /// <summary>At the start of a frame: the server asked for runs in this process, so it answers at once, with ping 0; scripts get OnConnectedToServer.</summary>
        internal static void Connected()
        {
            if (peerType != NetworkPeerType.Connecting) return;
            peerType = NetworkPeerType.Client;
            peers.Add(new NetworkPlayer { id = ++lastId });
            World.SendToAll("OnConnectedToServer");
        }

        public static void Disconnect()
        {
            peerType = NetworkPeerType.Disconnected;
            peers.Clear();
            World.SendToAll("OnDisconnectedFromServer");
        }

        /// <summary>An Instantiate whose copy belongs to this peer; as in Unity, an error and null while not connected.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            if (peerType == NetworkPeerType.Disconnected || peerType == NetworkPeerType.Connecting)
            {
                World.Log("Failed Network.Instantiate because we are not connected.");
                return null;
            }
            Object copy = Object.Instantiate(prefab, position, rotation);
            owners[Object.Root(copy)] = 0;
            return copy;
        }

        public static int GetAveragePing(NetworkPlayer player) => player.ping;

        /// <summary>No script sends an RPC, so none is ever buffered here and there is none to remove.</summary>
        public static void RemoveRPCs(NetworkPlayer player) { }

        /// <summary>Destroys the objects that player owns.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer player)
        {
            foreach (var owned in new List<KeyValuePair<GameObject, int>>(owners))
                if (owned.Value == player.id) Object.Destroy(owned.Key);
        }

        /// <summary>The host's part: a remote player joins this server, or leaves it.</summary>
        internal static NetworkPlayer Join(int ping)
        {
            var player = new NetworkPlayer { id = ++lastId, ping = ping };
            peers.Add(player);
            World.SendToAll("OnPlayerConnected", player);
            return player;
        }

        internal static void Leave(NetworkPlayer player)
        {
            peers.RemoveAll(p => p.id == player.id);
            World.SendToAll("OnPlayerDisconnected", player);
        }
    }
}
