// Stand-in for the Unity engine: the host side, for the program that plays Unity's part (the example, the tests).
// These are the only members that are not Unity's.
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<(string clip, float volume)> sounds = new List<(string clip, float volume)>();

        /// <summary>Every AudioSource.PlayOneShot so far: the clip's name and the volume.</summary>
        public static IReadOnlyList<(string clip, float volume)> Sounds => sounds;

        /// <summary>What scripts threw and the errors the engine logged.</summary>
        public static IReadOnlyList<string> Errors => World.errors;

        /// <summary>An empty world whose active scene is sceneName. PlayerPrefs are kept for the process.</summary>
        public static void Start(string sceneName)
        {
            World.Reset();
            sounds.Clear();
            Input.held.Clear();
            Input.previous.Clear();
            Input.click = false;
            Input.mousePosition = Vector3.zero;
            Physics.Reset();
            Application.quit = false;
            Application.levels.Clear();
            NetworkManager.singleton = null;
            NetworkBehaviour.pureClient = false;
            Network.Reset();
            GUI.Reset();
            SceneManager.Reset(sceneName);
        }

        /// <summary>Runs count frames; false once Application.Quit has ended the loop.</summary>
        public static bool Frame(int count = 1)
        {
            for (int i = 0; i < count && !Application.quit; i++) World.Frame();
            return !Application.quit;
        }

        /// <summary>From the next frame on, exactly these keys are held.</summary>
        public static void Hold(params KeyCode[] keys) => Input.held = new HashSet<KeyCode>(keys);

        /// <summary>Moves the mouse, in pixels from the bottom left; with click, button 0 goes down on the next frame.</summary>
        public static void Mouse(Vector3 position, bool click = false)
        {
            Input.mousePosition = position;
            Input.click |= click;
        }

        /// <summary>Makes the object an asset: outside every scene, never found or sent messages, kept across loads.</summary>
        public static void Prefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
        }

        /// <summary>Makes the object the local player: isLocalPlayer on its NetworkBehaviours, then OnStartLocalPlayer.</summary>
        public static void LocalPlayer(GameObject go)
        {
            var behaviours = new List<NetworkBehaviour>();
            Collect(go.transform, behaviours);
            foreach (NetworkBehaviour nb in behaviours) nb.localPlayer = true;
            foreach (NetworkBehaviour nb in behaviours)
            {
                try { nb.OnStartLocalPlayer(); }
                catch (System.Exception e) { World.Log(e); }
            }
        }

        static void Collect(Transform t, List<NetworkBehaviour> into)
        {
            foreach (Component c in t.gameObject.components)
                if (c is NetworkBehaviour nb) into.Add(nb);
            foreach (Transform child in t.children) Collect(child, into);
        }

        /// <summary>Makes this peer a client of the high-level network, not its server: isServer is false until the next Start.</summary>
        public static void PureClient() => NetworkBehaviour.pureClient = true;

        /// <summary>Makes the object a remote copy, not this peer's: its NetworkView's, and owned by the player given.</summary>
        public static void Remote(GameObject go, NetworkPlayer owner = default)
        {
            NetworkView view = go.GetComponent<NetworkView>();
            if (view != null) view.remote = true;
            Network.owners[go] = owner.id;
        }

        /// <summary>A remote player joins this server, with its ping; scripts get OnPlayerConnected.</summary>
        public static NetworkPlayer Join(int ping) => Network.Join(ping);

        /// <summary>The player leaves; scripts get OnPlayerDisconnected.</summary>
        public static void Leave(NetworkPlayer player) => Network.Leave(player);

        /// <summary>The legacy server this peer started: its players and port.</summary>
        public static (int players, int port) Hosted => (Network.maxPlayers, Network.port);

        /// <summary>The legacy server this peer joined: its address and port.</summary>
        public static (string address, int port) Joined => (Network.address, Network.port);

        /// <summary>What the GUI showed in the last frame: "window:", "label:", "button:" and "field:" with their text.</summary>
        public static IReadOnlyList<string> Shown => GUI.shown;

        /// <summary>The button returns true once, the next time it is shown.</summary>
        public static void Click(string button) => GUI.clicks.Add(button);

        /// <summary>The field showing that text returns the text typed, once.</summary>
        public static void Type(string field, string text) => GUI.typed[field] = text;

        /// <summary>Syncs a networked object to its copy: OnSerializeNetworkView writes on the one, then reads on the other.</summary>
        public static void Sync(GameObject owner, GameObject copy)
        {
            var stream = new BitStream();
            World.SendMessage(owner, "OnSerializeNetworkView", stream, new NetworkMessageInfo());
            stream.isWriting = false;
            World.SendMessage(copy, "OnSerializeNetworkView", stream, new NetworkMessageInfo());
        }

        /// <summary>Points Application.persistentDataPath at a folder.</summary>
        public static void DataPath(string folder) => Application.dataPath = folder;
    }
}
