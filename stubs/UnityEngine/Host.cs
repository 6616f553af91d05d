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

        /// <summary>What scripts threw, as logged.</summary>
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

        /// <summary>Makes the object's NetworkView a remote copy: not this peer's.</summary>
        public static void Remote(GameObject go) => go.GetComponent<NetworkView>().remote = true;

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
