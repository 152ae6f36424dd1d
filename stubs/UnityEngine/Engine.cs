// Stand-in for the Unity engine (not the engine): the player loop that the start drives. It holds
// the scene's objects, runs each frame's messages, coroutines, animators and agents, and loads
// the scenes of the start's build list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float deltaTime = 0.02f;

        /// <summary>The build list: each entry builds one scene's objects.</summary>
        public static Action[] scenes;
        /// <summary>The root objects of the scene being played; prefabs are not among them.</summary>
        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal static int sceneIndex, frame;
        internal static int? nextScene;
        static bool building;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(float time, Object obj)> doomed = new List<(float, Object)>();
        static HashSet<(Collider trigger, Collider other)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static float time { get { return frame * deltaTime; } }

        /// <summary>Takes a built object out of the scene, to serve as a prefab.</summary>
        public static GameObject Prefab(GameObject go)
        {
            roots.Remove(go);
            return go;
        }

        /// <summary>Removes the scene's objects, builds that scene, then wakes its objects.</summary>
        public static void LoadScene(int index)
        {
            foreach (var root in roots.ToArray()) { Remove(root); }
            coroutines.Clear();
            doomed.Clear();
            touching.Clear();
            sceneIndex = index;
            building = true;
            scenes[index]();
            building = false;
            foreach (var root in roots.ToArray()) { Awaken(root); }
        }

        public static void Frame()
        {
            var behaviours = Components<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.started))
            {
                if (Live(b)) { b.started = true; Send(b, "Start"); }
            }
            Triggers();
            Send(behaviours, "Update");
            foreach (var c in coroutines.ToArray()) { c.Step(); }
            coroutines.RemoveAll(c => c.done);
            foreach (var a in Components<Animator>().Where(a => a.enabled && a.runtimeAnimatorController != null)) { a.Step(); }
            foreach (var n in Components<NavMeshAgent>().Where(n => n.enabled)) { n.Step(); }
            Send(behaviours, "LateUpdate");

            frame++;
            Input.down.Clear();
            foreach (var d in doomed.Where(d => d.time <= time).ToArray())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            if (nextScene is int next)
            {
                nextScene = null;
                LoadScene(next);
            }
        }

        /// <summary>The components of every active object in the scene, in hierarchy order.</summary>
        public static List<T> Components<T>() { return roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>()).ToList(); }

        internal static IEnumerable<Collider> Colliders(int layerMask) { return Components<Collider>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0); }

        static bool Live(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

        static bool InScene(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) { t = t.parent; }
            return roots.Contains(t.gameObject);
        }

        /// <summary>Awake for each script of an object in the scene that has become active.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy || !InScene(go)) { return; }
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!b.awoken && b.gameObject.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
            }
        }

        /// <summary>
        /// An enabled trigger sphere and an enabled solid one that overlap send OnTriggerEnter,
        /// then OnTriggerStay each frame, and OnTriggerExit when they part, to both objects.
        /// </summary>
        static void Triggers()
        {
            var spheres = Components<SphereCollider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in spheres.Where(c => c.isTrigger))
            {
                foreach (var b in spheres.Where(c => !c.isTrigger && Vector3.Distance(a.transform.position, c.transform.position) <= a.radius + c.radius)) { now.Add((a, b)); }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                Send(pair.Item1.gameObject, message, pair.Item2);
                Send(pair.Item2.gameObject, message, pair.Item1);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && Live(p.trigger) && Live(p.other)))
            {
                Send(pair.trigger.gameObject, "OnTriggerExit", pair.other);
                Send(pair.other.gameObject, "OnTriggerExit", pair.trigger);
            }
            touching = now;
        }

        static void Send(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours.Where(b => b.started && Live(b))) { Send(b, message); }
        }

        internal static void Send(GameObject go, string message, object arg = null)
        {
            foreach (var b in go.GetComponents<MonoBehaviour>()) { Send(b, message, arg); }
        }

        /// <summary>
        /// Calls the method of that name in the script's class or its base classes, private ones
        /// too, most derived first; one that returns IEnumerator runs as a coroutine.
        /// </summary>
        static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = key.Item1; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == (arg == null ? 0 : 1));
                }
                messages[key] = method;
            }
            try
            {
                if (method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                // As the engine does, a script's exception is logged and the frame goes on.
                Console.Error.WriteLine(e);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            c.Step();
            coroutines.Add(c);
            return c;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj) { doomed.Add((time + delay, obj)); }
        }

        /// <summary>Destroys at once: an object with its children and components, or a component.</summary>
        internal static void Remove(Object obj)
        {
            if (!obj) { return; }
            if (obj is GameObject go)
            {
                Detach(go.transform);
                foreach (var c in go.GetComponentsInChildren<Component>(true)) { c.destroyed = c.gameObject.destroyed = true; }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Detach(Transform t)
        {
            if (t.parentTransform is Transform p) { p.children.Remove(t); } else { roots.Remove(t.gameObject); }
            t.parentTransform = null;
        }

        /// <summary>
        /// Copies the object, children and component fields included, and points the references
        /// that lead inside the original at the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, null, map);
            foreach (var c in map.Values.OfType<MonoBehaviour>())
            {
                for (var t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var inside)) { f.SetValue(c, inside); }
                    }
                }
            }
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            Awaken(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            var t = copy.transform;
            if (parent != null) { Detach(t); t.parentTransform = parent; parent.children.Add(t); }
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = t;
            foreach (var c in original.components.Skip(1))
            {
                var n = c.Copy();
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (var child in original.transform.children) { CloneTree(child.gameObject, t, map); }
            return copy;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// Runs to its first yield when started, then on later frames: null or WaitForEndOfFrame
    /// waits a frame, WaitForSeconds waits game time, a Coroutine waits for it to end. It stops
    /// when its script is destroyed.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int lastFrame = -1;
        float resumeAt;

        internal void Step()
        {
            if (!owner) { done = true; }
            if (done || lastFrame == Engine.frame || Engine.time < resumeAt || routine.Current is Coroutine c && !c.done) { return; }
            lastFrame = Engine.frame;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Console.Error.WriteLine(e);
            }
            resumeAt = routine.Current is WaitForSeconds w ? Engine.time + w.seconds : 0;
        }
    }
}
