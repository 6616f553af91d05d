// Stand-in for the Unity engine: the one world of this process, its frame loop, messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<string> errors = new List<string>();
        internal static bool inFrame;
        internal static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            errors.Clear();
            inFrame = false;
            frame = 0;
            Time.time = 0;
        }

        /// <summary>The frame loop, in ENGINE.md's order.</summary>
        internal static void Frame()
        {
            inFrame = true;
            Input.NextFrame();
            Network.Connected();
            AwakePending();
            StartPending();
            // FixedUpdate and Physics.Step run exactly once per frame here; Unity runs them zero
            // or more times per frame to hold a fixed timestep.
            Broadcast("FixedUpdate");
            Physics.Step();
            Broadcast("Update");
            RunCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            GUI.BeginFrame();
            Broadcast("OnGUI");
            GUI.EndFrame();
            RunCoroutines(true);
            DestroyQueued();
            inFrame = false;
            SceneManagement.SceneManager.EndOfFrame();
            frame++;
            // Time.time advances by a fixed 1/60 s per frame, so frame 60 gives 1.0 whatever time
            // has really passed; Unity's Time.time follows the measured frame durations.
            Time.time = frame / 60f;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            var all = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.InScene)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour mb) all.Add(mb);
            return all;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.InScene;

        static void AwakePending()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.awoken && !mb.destroyed && mb.gameObject.InScene) Awaken(mb);
        }

        static void Awaken(MonoBehaviour mb)
        {
            mb.awoken = true;
            // Only Awake is sent here; Unity sends OnEnable right after Awake on an enabled
            // script, which this stub does not do.
            Call(mb, "Awake");
        }

        /// <summary>Start runs once, before the first Update, only while enabled and active; repeated for objects that Start itself creates.</summary>
        static void StartPending()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started || !mb.awoken || !Runs(mb)) continue;
                    mb.started = true;
                    any = true;
                    // A Start declared to return IEnumerator only hands back an enumerator here,
                    // which is dropped, so its body never runs; Unity runs such a Start as a
                    // coroutine.
                    Call(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Runs(mb)) Call(mb, message);
        }

        /// <summary>Objects that scripts create or switch on during a frame wake at once; the host's wait for the next frame.</summary>
        internal static void Wake(GameObject go)
        {
            if (!inFrame || !go.InScene) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Awaken(mb);
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        /// <summary>Sends the message to every script in the scene.</summary>
        internal static void SendToAll(string message, params object[] args)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.InScene) SendMessage(go, message, args);
        }

        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            // A message that no script declares is skipped silently; Unity's SendMessage by
            // default logs an error when it finds no receiver.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, message, args);
        }

        /// <summary>Finds the message by name, private ones and those of base classes included. Reset is an editor message and is never called.</summary>
        static MethodInfo Method(Type type, string name, int count)
        {
            if (methods.TryGetValue((type, name, count), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == count && name != "Reset") { found = m; break; }
            return methods[(type, name, count)] = found;
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        /// <summary>An exception from a script is printed, as Unity logs it, and the frame goes on.</summary>
        internal static void Log(Exception e) => Log(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);

        /// <summary>An error that the engine itself logs.</summary>
        internal static void Log(string text)
        {
            errors.Add(text);
            Console.Error.WriteLine(text);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs the coroutine up to its next yield; a bare IEnumerator runs nested and a finished one hands back to its parent.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Log(e);
                    Finish(co);
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) Finish(co);
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is Coroutine child && child.done) continue;
                if (yielded is Coroutine waitedFor) waitedFor.waiters.Add(co);
                co.waitingFor = yielded;
                co.since = Time.time;
                co.frame = frame;
                return;
            }
        }

        /// <summary>A coroutine that ends resumes those that yielded it.</summary>
        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
            foreach (Coroutine waiter in co.waiters.ToArray())
                if (!waiter.done) Advance(waiter);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                object w = co.waitingFor;
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is WaitForSeconds s ? co.frame < frame && Time.time + 1E-04f >= co.since + s.seconds
                    : w is AsyncOperation op ? op.isDone
                    : !(w is WaitForEndOfFrame || w is Coroutine) && co.frame < frame;
                if (ready) Advance(co);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > Time.time + 1E-04f) continue;
                invokes.Remove(inv);
                MethodInfo m = Method(inv.owner.GetType(), inv.method, 0);
                if (inv.owner.destroyed || m == null) continue;
                try
                {
                    m.Invoke(inv.owner, null);
                }
                catch (TargetInvocationException e)
                {
                    Log(e.InnerException);
                }
            }
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued)
                {
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c && !c.destroyed)
                    {
                        c.destroyed = true;
                        c.gameObject.components.Remove(c);
                        Stop(mb => mb == c);
                    }
                }
            }
        }

        /// <summary>Destroys the object and its children, and stops their coroutines and Invokes.</summary>
        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            // No OnDisable or OnDestroy message is sent to the scripts here; Unity sends these
            // when it destroys an object's scripts.
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
            Stop(mb => mb.gameObject == go);
        }

        /// <summary>Deactivating an object stops the coroutines of the scripts on it and its children; their Invokes stay.</summary>
        internal static void Deactivate(GameObject go) => Stop(mb => mb.transform.Below(go.transform), false);

        static void Stop(Predicate<MonoBehaviour> owner, bool andInvokes = true)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (owner(co.owner)) { co.done = true; coroutines.Remove(co); }
            if (andInvokes) invokes.RemoveAll(inv => owner(inv.owner));
        }

        /// <summary>A scene load: every object that is neither kept across loads nor a prefab goes.</summary>
        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
        }
    }
}
