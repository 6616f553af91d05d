// Stand-in for the Unity engine: the legacy Network API. No sockets are opened: the remote peer is the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client }

    public struct NetworkPlayer { }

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
        public static NetworkPeerType peerType { get; private set; }
        public static NetworkPlayer[] connections => new NetworkPlayer[0];
        public static void InitializeServer(int connections, int listenPort, bool useNat) { }
        public static void Connect(string IP, int remotePort) { }
        public static void Disconnect() { }
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) => Object.Instantiate(prefab, position, rotation);
        public static int GetAveragePing(NetworkPlayer player) => 0;
        public static void RemoveRPCs(NetworkPlayer player) { }
        public static void DestroyPlayerObjects(NetworkPlayer player) { }
    }
}
