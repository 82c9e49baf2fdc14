// Stand-in for the Unity engine, not Unity's code: its objects, components, attributes, 2D circle colliders and values.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // Reference equality for the scene's lists.

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent adds no required component, unlike Unity, which
        /// adds it as well.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Transform parent = null) => Engine.Copy(original, parent, original.transform.localPosition);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Engine.Copy(original, null, position);
        /// <summary>
        /// Removal is immediate and takes only a GameObject; a component throws
        /// InvalidCastException. Unity destroys at the end of the frame and accepts components.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Remove((GameObject)obj);
        /// <summary>
        /// Results come in the order the objects were made; Unity promises no order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active<T>().ToArray();

        // As in Unity, for a root object or a component on one.
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab, kept;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null ? !isPrefab : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Sync(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Subtree().SelectMany(o => o.components).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Subtree() => transform.children.SelectMany(child => child.gameObject.Subtree()).Prepend(this);

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, enabledState, started;

        // Script messages are found by name, private ones too, as Unity finds them.
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, Engine.Members)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    // Position only: no rotation or scale.
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
            Engine.Sync(gameObject);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Collider2D : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal bool Overlaps(Vector2 point, float otherRadius) => Vector2.Distance(transform.position, point) < radius + otherRadius;
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float linearDamping = 5;

        /// <summary>
        /// The mode is ignored, and the force goes straight into velocity as an impulse on a unit
        /// mass; this stub has no mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

        internal void Step(float deltaTime)
        {
            transform.position = (Vector2)transform.position + velocity * deltaTime;
            velocity *= Math.Max(0, 1 - linearDamping * deltaTime);
        }
    }

    public static class Physics2D
    {
        public static Collider2D OverlapCircle(Vector2 point, float radius, LayerMask layerMask) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

        // Nearest first.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, LayerMask layerMask) =>
            Engine.Active<Collider2D>()
                .Where(c => (layerMask.value >> c.gameObject.layer & 1) == 1 && c.Overlaps(point, radius))
                .OrderBy(c => Vector2.Distance(c.transform.position, point))
                .ToArray();
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 zero => new Vector2(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

        // In the game's plane.
        public Vector3 normalized => ((Vector2)this).normalized;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// This seeds System.Random, so a given seed yields other numbers than it does in Unity.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var point = new Vector3(Between(), Between(), Between());
                    if (point.x * point.x + point.y * point.y + point.z * point.z <= 1)
                    {
                        return point;
                    }
                }
            }
        }

        private static float Between() => (float)generator.NextDouble() * 2 - 1;
    }
}
