// Stands in for the Unity engine, which can't run here: objects and components, copies of
// prefabs, the frame loop, coroutines, scene loads and input, as src/ and the start call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            // The copy keeps the original's name here, while Unity adds "(Clone)" to the name of
            // the copied root.
            GameObject copy = Copy(original, null);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            copy.Awaken();
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Copy(original, parent);
            copy.Awaken();
            return copy;
        }

        public static void Destroy(GameObject obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live<T>().ToArray();

        // Copies the object with its children and every component's fields; references into the
        // original point to the copy's own parts.
        static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            // Every instance field is copied here, private ones and event backing fields included.
            // Unity's Instantiate copies only serialized fields, so there private state such as a
            // defeated flag starts from its initial value.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            return copy;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
                map[component] = copy.Attach(component.GetType());
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (!(value is Object[] array)) return value;
            var copy = (Object[])array.Clone();
            for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Remap(copy[i], map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(typeof(Transform));
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            Awaken();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only Awake is sent here; Unity's SetActive also sends OnEnable or OnDisable, which this
        /// stub never calls.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            Awaken();
        }

        public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        // Awake runs once per behaviour, as soon as its object is active.
        internal void Awaken()
        {
            if (!activeInHierarchy) return;
            foreach (Collider2D collider in components.OfType<Collider2D>()) collider.pose = transform.position;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Engine.Send(behaviour, "Awake");
            }
            foreach (Transform child in transform.children.ToList()) child.gameObject.Awaken();
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent, while Unity sends OnDestroy to the behaviours
        /// of a destroyed object.
        /// </summary>
        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToList()) child.gameObject.DestroyNow();
            transform.SetParent(null);
            destroyed = true;
            components.ForEach(c => c.destroyed = true);
            all.Remove(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
    }

    // Position and rotation are world values; the local ones are kept relative to the parent.
    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            // localScale never enters these sums, so a scaled parent doesn't stretch its
            // children's offsets as it does in Unity.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 oldPosition = position;
                Quaternion oldRotation = rotation;
                SetParent(value);
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public Vector3 right => rotation * Vector3.right;
        public bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { E = 101, R = 114, Mouse0 = 323 }

    // Keys and mouse buttons are held or let go by the host between frames.
    public static class Input
    {
        public static Vector3 mousePosition;
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key);
            else held.Remove(key);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        internal static void NextFrame(bool clear = false)
        {
            if (clear) held.Clear();
            down = held.Except(before).ToHashSet();
            before = held.ToHashSet();
        }
    }

    // The host's side of the engine: the scenes by build index, prefabs and the frame loop.
    public static class Engine
    {
        internal static List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        internal static int activeScene, pendingScene = -1;
        static List<(MonoBehaviour owner, IEnumerator body, int frame, float at)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Action[] scenes;
        static GameObject prefabs;
        static int frame;

        // Clears everything, kept objects too, and builds scene 0.
        public static void Start(params Action[] sceneBuilders)
        {
            GameObject.all.ToList().ForEach(g => g.DestroyNow());
            destroys.Clear();
            routines.Clear();
            touching.Clear();
            Input.NextFrame(true);
            Time.time = 0f;
            frame = 0;
            scenes = sceneBuilders;
            Load(0);
        }

        // A prefab: an active object kept out of the level under an inactive holder.
        public static GameObject Prefab(string name)
        {
            if (prefabs == null)
            {
                prefabs = new GameObject("Prefabs");
                prefabs.SetActive(false);
            }
            var prefab = new GameObject(name);
            prefab.transform.SetParent(prefabs.transform);
            return prefab;
        }

        public static void Step(float deltaTime, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                Input.NextFrame();
                foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.started))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Live<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
                foreach (var routine in routines.ToList())
                {
                    if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                    else if (routine.frame < frame && Time.time >= routine.at - 1e-4f)
                    {
                        routines.Remove(routine);
                        Resume(routine.owner, routine.body);
                    }
                }
                Live<MonoBehaviour>().Where(b => b.started).ToList().ForEach(b => Send(b, "LateUpdate"));
                // Bodies move straight by their velocity, and solid colliders are never pushed
                // apart, so a closed door blocks nothing here, unlike Unity's physics.
                foreach (Rigidbody2D body in Live<Rigidbody2D>())
                    body.transform.position += (Vector3)(body.velocity * deltaTime);
                Physics2D.SyncTransforms();
                // Triggers are checked after LateUpdate and need no Rigidbody2D on either side. In
                // Unity, physics and OnTriggerEnter2D come before Update, and a trigger pair needs
                // a Rigidbody2D.
                Triggers();
                foreach (var due in destroys.Where(d => d.at <= Time.time + 1e-4f).ToList())
                {
                    destroys.Remove(due);
                    due.obj.DestroyNow();
                }
                if (pendingScene >= 0) Load(pendingScene);
            }
        }

        static void Load(int index)
        {
            GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(g => g.DestroyNow());
            activeScene = index;
            pendingScene = -1;
            scenes[index]();
        }

        // Runs a coroutine to its next yield; null waits a frame, WaitForSeconds its time.
        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
                routines.Add((owner, body, frame, body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f));
        }

        // OnTriggerEnter2D goes to both sides once, when they start to overlap.
        static void Triggers()
        {
            List<Collider2D> colliders = Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !Physics2D.Overlaps(a, b.pose, b.radius)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, "OnTriggerEnter2D", b));
                    b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Send(m, "OnTriggerEnter2D", a));
                }
            touching = now;
        }

        internal static List<T> Live<T>() =>
            GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();

        internal static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // Scenes are the host's builder methods; a load takes effect at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
