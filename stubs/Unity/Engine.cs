// Stand-in for the Unity engine, not Unity's code: the frame loop, scene loading, the Input System, TextMesh Pro's text
// and the namespaces that the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    // What Unity's player does around the scripts, for the program that plays its part.
    public static class Engine
    {
        internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // What builds each scene, by name, as Unity loads it from the scene file.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string nextScene;
        private static bool loading;
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // An inactive object kept out of the scene; Instantiate gives an active copy.
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        // Sets a field, private ones too, as Unity's loading of a scene file does.
        public static void Set(object target, string field, object value) => target.GetType().GetField(field, Members).SetValue(target, value);

        // Removes every object, kept ones too, so that a new game starts empty.
        public static void Clear()
        {
            Roots().ForEach(Remove);
            touching.Clear();
            nextScene = null;
            Time.time = 0;
        }

        public static void Frame(float deltaTime)
        {
            if (nextScene != null)
            {
                Roots().Where(o => !o.kept).ToList().ForEach(Remove);
                loading = true;
                // A scene name with no builder throws KeyNotFoundException here. Unity instead
                // logs an error and loads nothing.
                Scenes[nextScene]();
                loading = false;
                nextScene = null;
                Roots().ForEach(Sync);
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            while (Call("Start", b => !b.started && (b.started = true)))
            {
            }
            Call("Update", b => b.started);
            // FixedUpdate and the body steps run exactly once per frame, with that frame's
            // deltaTime. Unity runs them on a fixed timestep, zero or more times a frame.
            Call("FixedUpdate", b => b.started);
            Active<Rigidbody2D>().ForEach(body => body.Step(deltaTime));
            Triggers();
        }

        internal static List<T> Active<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToList();

        private static List<GameObject> Roots() => objects.Where(o => o.transform.parent == null).ToList();

        internal static void Sync(GameObject root)
        {
            if (loading)
            {
                return;
            }
            // A PlayerInput takes its index before the other scripts wake.
            foreach (MonoBehaviour b in root.Subtree().SelectMany(o => o.components).OfType<MonoBehaviour>().OrderBy(b => b is PlayerInput ? 0 : 1).ToList())
            {
                if (b.gameObject.activeInHierarchy && !b.awake)
                {
                    b.awake = true;
                    b.Send("Awake");
                }
                if (b.gameObject.activeInHierarchy != b.enabledState)
                {
                    b.enabledState = !b.enabledState;
                    b.Send(b.enabledState ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void Remove(GameObject root)
        {
            foreach (GameObject o in root.Subtree().ToList())
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Sync(root);
            root.transform.parent?.children.Remove(root.transform);
            objects.RemoveAll(o => o.destroyed);
        }

        // Instantiate: public and [SerializeField] fields are copied, pointing into the copy where they did into the original.
        internal static GameObject Copy(GameObject original, Transform parent, Vector3 localPosition)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, null, copies);
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(Members | BindingFlags.DeclaredOnly).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly))
                    {
                        field.SetValue(pair.Value, Map(field.GetValue(pair.Key), copies));
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.transform.localPosition = localPosition;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            // The copy's root stays inactive until its fields are set.
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = parent != null && original.activeSelf };
            copy.transform.SetParent(parent);
            copies[original] = copy;
            foreach (Component component in original.components)
            {
                copies[component] = component is Transform ? copy.transform : copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        private static object Map(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object[] array)
            {
                array = (Object[])array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = (Object)Map(array[i], copies);
                }
                return array;
            }
            return value is Object o && copies.TryGetValue(o, out Object copy) ? copy : value;
        }

        private static bool Call(string message, Func<MonoBehaviour, bool> when)
        {
            bool any = false;
            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy && when(b)))
            {
                any = true;
                b.Send(message);
            }
            return any;
        }

        private static void Triggers()
        {
            List<Collider2D> colliders = Active<Collider2D>();
            // Trigger pairs are found without any Rigidbody2D, though Unity needs a body on one of
            // the two. Colliders that are not triggers never block or push each other here, as
            // they would in Unity.
            HashSet<(Collider2D, Collider2D)> now = colliders.SelectMany((a, i) => colliders.Skip(i + 1)
                .Where(b => (a.isTrigger || b.isTrigger) && a.Overlaps(b.transform.position, b.radius)).Select(b => (a, b))).ToHashSet();
            now.Except(touching).ToList().ForEach(pair => Tell("OnTriggerEnter2D", pair));
            touching.Except(now).ToList().ForEach(pair => Tell("OnTriggerExit2D", pair));
            touching = now;
        }

        private static void Tell(string message, (Collider2D a, Collider2D b) pair)
        {
            (Collider2D a, Collider2D b) = pair;
            foreach (MonoBehaviour script in a.gameObject.components.Concat(b.gameObject.components).OfType<MonoBehaviour>().ToList())
            {
                script.Send(message, script.gameObject == a.gameObject ? b : a);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // At the next frame, every object that DontDestroyOnLoad did not keep is removed and the scene is built.
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public UI.InputSystemUIInputModule uiInputModule;

        public event Action<InputAction.CallbackContext> onActionTriggered;

        public int playerIndex { get; private set; } = -1;

        // The lowest index that no other live PlayerInput holds.
        private void Awake()
        {
            int[] taken = Engine.objects.SelectMany(o => o.components).OfType<PlayerInput>().Select(p => p.playerIndex).ToArray();
            playerIndex = Enumerable.Range(0, taken.Length + 1).Except(taken).First();
        }

        // This player's device performs an action: a Vector2 for Move, 1 for a button's press and 0 for its release.
        public void Perform(string actionName, object value) =>
            onActionTriggered?.Invoke(new InputAction.CallbackContext { action = new InputAction(actionName) { value = value }, performed = true });
    }

    public class InputAction
    {
        internal object value;

        public InputAction(string name) => this.name = name;

        public string name { get; }
        public bool enabled { get; private set; }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => (T)value;

        public struct CallbackContext
        {
            public InputAction action { get; internal init; }
            public bool performed { get; internal init; }

            public bool ReadValueAsButton() => Convert.ToSingle(action.value) >= 0.5f;
        }
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : MonoBehaviour { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color;
    }
}

namespace UnityEngine.UI { internal static class Namespace { } }
namespace UnityEngine.UIElements { internal static class Namespace { } }
namespace UnityEngine.Audio { internal static class Namespace { } }
