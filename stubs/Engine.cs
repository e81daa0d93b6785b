// Stand-in for the Unity engine's player loop, which the host's part drives: it registers the build's
// scenes, runs one frame at a time, and keeps objects out of the scene as prefabs. Each frame runs
// pending Starts, Updates, tweens, coroutines, 2D physics with its messages, then destroys and a scene load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool running;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject go, double at)> destroys = new List<(GameObject, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static double time;
        internal static int frame, pendingScene = -1;
        static (string name, Action build)[] scenes;
        static bool building;
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // registers the build's scenes in order, 0 first, and loads scene 0
        public static void Start(params (string name, Action build)[] buildScenes)
        {
            scenes = buildScenes;
            time = 0;
            running = true;
            Load(0);
        }

        // keeps an object out of the scene, as a prefab: never live, only copied by Instantiate
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        // the project's layer collision matrix: objects on these two layers never touch
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        internal static int SceneIndex(string name) => Array.FindIndex(scenes, s => s.name == name);

        internal static List<GameObject> Live() => objects.Where(go => go.live && go.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        /// <summary>
        /// Only Awake, Start, Update, OnDestroy and the 2D enter and exit messages are ever sent.
        /// Unlike Unity, there is no FixedUpdate, LateUpdate, OnEnable, OnDisable, OnTriggerStay2D
        /// or OnCollisionExit2D.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            time += deltaTime;
            frame++;
            // what a Start makes or wakes has not started, so it waits for the next frame's Update
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.awoken && !b.started && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.gameObject.activeInHierarchy) Send(b, "Update");
            }
            LeanTween.Step(deltaTime);
            foreach (Coroutine coroutine in coroutines.ToList()) coroutine.Step();
            Physics(deltaTime);
            foreach ((GameObject go, double at) destroy in destroys.ToList())
            {
                if (destroy.at > time + 1e-6) continue;
                destroys.Remove(destroy);
                Kill(destroy.go);
            }
            if (pendingScene >= 0) Load(pendingScene);
        }

        static void Load(int index)
        {
            foreach (GameObject go in objects.ToList()) Kill(go);
            objects.Clear();
            destroys.Clear();
            coroutines.Clear();
            contacts.Clear();
            LeanTween.tweens.Clear();
            pendingScene = -1;
            // the scene's Awakes wait until it is whole and its fields are set
            building = true;
            scenes[index].build();
            building = false;
            AwakePending();
        }

        internal static void AwakePending()
        {
            if (building) return;
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.awoken || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (GameObject child in go.children) Kill(child);
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>())
            {
                if (b.awoken) Send(b, "OnDestroy");
            }
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        // a message is a script's method found by name; an exception in it is logged and the frame goes on
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            if (!methods.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(b.GetType(), message)] = method;
            }
            if (method is null) return;
            Run(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        internal static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e); }
        }

        static void Physics(float deltaTime)
        {
            List<GameObject> live = Live();
            foreach (Rigidbody2D body in live.SelectMany(go => go.components.OfType<Rigidbody2D>()))
            {
                // Bodies move only by linearVelocity, with no gravity. In Unity, a Rigidbody2D
                // falls under gravity scale 1 by default. Overlapping bodies are also never pushed
                // apart here.
                body.transform.position += (Vector3)(body.linearVelocity * deltaTime);
            }
            List<Collider2D> colliders = live.SelectMany(go => go.components.OfType<Collider2D>()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (ReferenceEquals(a.gameObject.root, b.gameObject.root) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    // Messages go to any two touching colliders, with or without a Rigidbody2D.
                    // Unity sends them only when at least one of the pair has one.
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendTo(a, "OnTriggerEnter2D", b);
                        SendTo(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        Bounce(a, b);
                        Bounce(b, a);
                        SendTo(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        SendTo(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
            }
            // ended contacts, and those of objects deactivated or destroyed since
            foreach ((Collider2D a, Collider2D b) in contacts)
            {
                if (now.Contains((a, b)) || !(a.isTrigger || b.isTrigger)) continue;
                SendTo(a, "OnTriggerExit2D", b);
                SendTo(b, "OnTriggerExit2D", a);
            }
            contacts = now;
        }

        // a body moving towards the other is reflected off it
        static void Bounce(Collider2D self, Collider2D other)
        {
            // This reflects the whole velocity, a fully elastic bounce. Unity's default 2D physics
            // material has no bounciness.
            Rigidbody2D body = self.GetComponent<Rigidbody2D>();
            if (body is null) return;
            Vector2 v = body.linearVelocity, n = other.Normal(self.transform.position);
            float along = v.x * n.x + v.y * n.y;
            if (along < 0) body.linearVelocity = v - n * (2 * along);
        }

        static void SendTo(Collider2D collider, string message, object arg)
        {
            GameObject go = collider.gameObject;
            if (!go.live || !go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
        }
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        double resumeAt;
        int lastFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        // runs until the next yield: null waits a frame, WaitForSeconds waits game time, an IEnumerator runs nested
        internal void Step()
        {
            if (!Engine.coroutines.Contains(this)) return;
            if (!owner.gameObject.live || !owner.gameObject.activeInHierarchy)
            {
                Engine.coroutines.Remove(this);
                return;
            }
            if (lastFrame == Engine.frame || Engine.time < resumeAt - 1e-6) return;
            lastFrame = Engine.frame;
            Engine.Run(() =>
            {
                while (routines.Count > 0)
                {
                    IEnumerator top = routines.Peek();
                    if (!top.MoveNext()) { routines.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { routines.Push(nested); continue; }
                    if (top.Current is WaitForSeconds wait) resumeAt = Engine.time + wait.seconds;
                    return;
                }
                Engine.coroutines.Remove(this);
            });
        }
    }
}
