// Stand-in for UnityEngine's objects: GameObject, its components and the small engine services the
// scripts call. Only the members the scripts use, and the few the host's part needs to build scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            Dictionary<Object, Object> copies = Copy(original);
            Transform copy = ((GameObject)copies[GameObjectOf(original)]).transform;
            copy.parent = null;
            copy.position = position;
            copy.rotation = rotation;
            Engine.AwakePending();
            return (T)copies[original];
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            Dictionary<Object, Object> copies = Copy(original);
            ((GameObject)copies[GameObjectOf(original)]).transform.parent = parent;
            Engine.AwakePending();
            return (T)copies[original];
        }

        static GameObject GameObjectOf(Object original) => original as GameObject ?? ((Component)original).gameObject;

        // copies the object's whole hierarchy; fields that point inside it point to the copies
        static Dictionary<Object, Object> Copy(Object original)
        {
            var copies = new Dictionary<Object, Object>();
            GameObjectOf(original).CopyInto(copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component component)
                {
                    CopyFields(component, pair.Value, copies);
                }
            }
            return copies;
        }

        internal static void CopyFields(Component from, Object to, Dictionary<Object, Object> copies)
        {
            for (Type type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    // Every field is copied, including private and unserialized ones, and lists
                    // and arrays are shared with the original. Unity's Instantiate copies only
                    // serialized fields and gives the copy its own lists.
                    field.SetValue(to, value is Object o && copies.TryGetValue(o, out Object copy) ? copy : value);
                }
            }
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            // Only GameObjects are destroyed, so a component passed here stays. Unity would remove
            // the component.
            if (obj is GameObject go) Engine.destroys.Add((go, Engine.time + t));
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            Engine.Live().SelectMany(go => go.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal bool prefab;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        internal GameObject root => transform.parent is null ? this : transform.parent.gameObject.root;
        // in the scene, not a prefab and not destroyed
        internal bool live => !destroyed && !root.prefab;
        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<GameObject> children => Engine.objects.Where(go => ReferenceEquals(go.transform.parent, transform)).ToList();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value) Engine.AwakePending();
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform) // a RectTransform takes the Transform's place
            {
                CopyFields(transform, component, new Dictionary<Object, Object>());
                components[0] = component;
            }
            else components.Add(component);
            Engine.AwakePending();
            return component;
        }

        internal void CopyInto(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.components.Clear();
            copies[this] = copy;
            foreach (Component component in components)
            {
                var c = (Component)Activator.CreateInstance(component.GetType());
                c.gameObject = copy;
                copy.components.Add(c);
                copies[component] = c;
            }
            foreach (GameObject child in children) child.CopyInto(copies);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub. Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(go => go.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(go => go.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field, so setting it keeps localPosition and the world position moves with the
        /// new parent. Unity's parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // localScale is never applied. In Unity, a parent's scale also stretches its
            // children's positions.
            get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent is null ? value : parent.rotation.inverse * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : parent.rotation.inverse * value;
        }

        public Vector3 up => rotation * new Vector3(0, 1, 0);

        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>
        /// Matches a direct child's name only. Unity's Find also follows paths made of names joined
        /// by slashes.
        /// </summary>
        public Transform Find(string n) => gameObject.children.FirstOrDefault(go => go.name == n)?.transform;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public float linearVelocityX => linearVelocity.x;
        public float linearVelocityY => linearVelocity.y;

        // mass 1: an impulse adds to the velocity
        public void AddForce(Vector2 force, ForceMode2D mode) => linearVelocity += force;
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;

        // the point of this collider nearest to p, and the outward normal there
        internal abstract Vector2 Nearest(Vector2 p);
        internal abstract Vector2 Normal(Vector2 p);

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D circle)
            {
                Vector2 centre = transform.position;
                return Vector2.Distance(centre, other.Nearest(centre)) < circle.radius;
            }
            return other is CircleCollider2D && other.Overlaps(this); // two boxes: static walls never meet
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Nearest(Vector2 p) => Vector2.MoveTowards(transform.position, p, radius);
        internal override Vector2 Normal(Vector2 p) => (p - (Vector2)transform.position).normalized;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Nearest(Vector2 p)
        {
            Vector2 c = transform.position;
            return new Vector2(Math.Clamp(p.x, c.x - size.x / 2, c.x + size.x / 2), Math.Clamp(p.y, c.y - size.y / 2, c.y + size.y / 2));
        }

        internal override Vector2 Normal(Vector2 p)
        {
            Vector2 d = p - (Vector2)transform.position;
            float inX = size.x / 2 - Math.Abs(d.x), inY = size.y / 2 - Math.Abs(d.y);
            if (inX < 0 && inY < 0) return (p - Nearest(p)).normalized; // off a corner
            // out through the nearest side
            return inX < inY ? new Vector2(Math.Sign(d.x), 0) : new Vector2(0, Math.Sign(d.y));
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    // no renderer or sound here: these keep what the scripts set
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
    }

    public class AudioSource : Component
    {
        public bool isPlaying;
        /// <summary>
        /// isPlaying never goes back to false. In Unity it turns false once the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity's float
        /// Range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static float value => (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("warning: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.running = false;
    }

    // kept in the file that path names, written on each change
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> strings = new Dictionary<string, string>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }

        static Store store = new Store();
        static string file;

        public static string path
        {
            get => file;
            set
            {
                file = value;
                store = File.Exists(value) ? JsonUtility.FromJson<Store>(File.ReadAllText(value)) : new Store();
            }
        }

        public static string GetString(string key, string defaultValue = "") => store.strings.GetValueOrDefault(key, defaultValue);
        public static int GetInt(string key, int defaultValue = 0) => store.ints.GetValueOrDefault(key, defaultValue);
        public static void SetString(string key, string value) { store.strings[key] = value; Save(); }
        public static void SetInt(string key, int value) { store.ints[key] = value; Save(); }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonUtility.ToJson(store));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public enum FindObjectsSortMode { None }
    public enum ForceMode2D { Impulse = 1 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    // only so that the scripts' using lines compile
    public class GraphicsBuffer { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
