// Stand-in for the Unity engine: UnityEngine.Networking, Unity's high-level network API.
namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
        public virtual void OnStartLocalPlayer() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton { get; internal set; }
        public virtual void ServerChangeScene(string newSceneName) { }
    }

    public class NetworkConnection { }
    public class NetworkWriter { }
    public class NetworkReader { }
}
