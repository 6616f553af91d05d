// Stand-in for the Unity engine: the legacy Network API. No sockets are opened.
namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected, Server, Client }

    public struct NetworkPlayer { }

    public struct NetworkMessageInfo { }

    public class NetworkView : Behaviour
    {
        public bool isMine => true;
    }

    public class BitStream
    {
        public bool isWriting { get; internal set; }
        public void Serialize(ref Vector3 value) { }
        public void Serialize(ref Quaternion value) { }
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
