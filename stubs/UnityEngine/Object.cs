// Stand-in for the Unity engine (UnityEngine), not Unity's code: the objects that a scene holds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of what the engine holds. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) => !IsNull(obj);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.destroyed;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return Engine.objects.Where(o => includeInactive || o.activeInHierarchy)
                .SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                // Destruction happens at once here, whereas Unity waits until the end of the
                // frame.
                gameObject.SetActive(false);
                foreach (GameObject o in gameObject.Tree())
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                    Engine.objects.Remove(o);
                }
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// The cast means a component passed here throws, while Unity keeps that component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unlike Unity, the clone is an empty object with only the name and position. The
            // original's components and children are not copied, and the rotation is ignored.
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            return clone as T;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool self = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => self;
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        internal bool activeInHierarchy => self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(t => t.gameObject.Tree()).Prepend(this);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// The component wakes on the next frame.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        /// <summary>
        /// Runs OnEnable or OnDisable on every component whose object changes state, Awake first for
        /// one never awake. Coroutines of deactivated objects end.
        /// </summary>
        public void SetActive(bool value)
        {
            if (self == value)
                return;
            List<GameObject> changed = Tree().Where(o => o.activeInHierarchy).ToList();
            self = value;
            if (value)
                changed = Tree().Where(o => o.activeInHierarchy).ToList();
            foreach (Component c in changed.SelectMany(o => o.components).ToList())
                Engine.Switch(c, value);
            Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal bool awake, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(gameObject, includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => InChildren<T>(gameObject, false).ToArray();

        /// <summary>
        /// This object's components, then its children's, depth first; those of inactive objects
        /// only when asked for.
        /// </summary>
        static IEnumerable<T> InChildren<T>(GameObject o, bool includeInactive)
        {
            return o.Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }
    }

    /// <summary>
    /// World position and up only: a parent's move does not carry its children here.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position, up = Vector3.up;
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        /// <summary>
        /// Only the position enters this matrix. Unity's matrix also carries rotation and scale.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => new Matrix4x4 { m03 = position.x, m13 = position.y, m23 = position.z };
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (awake && gameObject.activeInHierarchy)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var running = new Routine { owner = this, body = routine };
            Engine.routines.Add(running);
            running.Advance();
            return new Coroutine();
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((System.Collections.IEnumerator)Engine.Call(this, methodName));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T asset = Activator.CreateInstance<T>();
            // Unity calls Awake and then OnEnable on a new ScriptableObject. This stub calls
            // OnEnable only.
            Engine.Call(asset, "OnEnable");
            return asset;
        }
    }
}
