// Stand-in for the Unity engine, not Unity's code: objects, GameObjects, components and transforms,
// only the members that the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine holds; false as a bool when null or destroyed.
    /// </summary>
    public class Object
    {
        private static readonly List<GameObject> _pendingDestroys = new List<GameObject>();

        public string name;
        internal bool _destroyed;

        public static implicit operator bool(Object o)
        {
            return o is not null && !o._destroyed;
        }

        /// <summary>
        /// Clone a GameObject, with its children and components, into the active scene and wake it at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            return Instantiate(original, original.transform.position, original.transform.rotation, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            List<GameObject> objects = SceneManager.GetActiveScene()._objects;
            int first = objects.Count;
            GameObject clone = original.Clone(parent);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (GameObject o in objects.Skip(first).ToArray())
            {
                o.Wake();
            }
            return clone;
        }

        /// <summary>
        /// Destroy the object, with its children, at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            _pendingDestroys.Add(obj);
        }

        /// <returns>The first component of type T on an active object of the active scene, or null.</returns>
        public static T FindObjectOfType<T>() where T : Component
        {
            return SceneManager.GetActiveScene().Components<T>().FirstOrDefault();
        }

        internal static void FlushDestroys()
        {
            _pendingDestroys.ForEach(o => o.DestroyNow());
            _pendingDestroys.Clear();
        }

        internal Object CloneFields()
        {
            return (Object)MemberwiseClone();
        }
    }

    /// <summary>
    /// An object of a scene, or an asset (a prefab) when made while no scene is loading.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        private readonly Scene _scene;
        private bool _active = true;

        public GameObject(string name) : this(name, SceneManager.LoadingScene)
        {
        }

        private GameObject(string name, Scene scene)
        {
            this.name = name;
            _scene = scene;
            scene?._objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public Transform transform { get; }

        public bool activeSelf => _active;

        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            _active = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name + "(Clone)", SceneManager.GetActiveScene()) { _active = _active };
            clone.transform.parent = parent;
            clone.transform.localPosition = transform.localPosition;
            clone.transform.localScale = transform.localScale;
            clone.transform.rotation = transform.rotation;
            foreach (Component component in _components.Skip(1))
            {
                clone.Attach((Component)component.CloneFields());
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }

        /// <summary>
        /// Call Awake once on each script of this object, if it is active.
        /// </summary>
        internal void Wake()
        {
            foreach (MonoBehaviour script in _components.OfType<MonoBehaviour>().Where(s => activeInHierarchy && !s._awoken))
            {
                script._awoken = true;
                script.Call("Awake");
            }
        }

        internal void DestroyNow()
        {
            transform.parent?._children.Remove(transform);
            Kill();
        }

        private void Kill()
        {
            _destroyed = true;
            _components.ForEach(c => c._destroyed = true);
            _scene?._objects.Remove(this);
            foreach (Transform child in transform)
            {
                child.gameObject.Kill();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A script: its private Awake, Start, FixedUpdate and Update are called by the scene's play loop.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool _awoken;
        internal bool _started;

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// Parent and ordered children; the world position is the parent's position plus the local one.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation;

        /// <summary>
        /// Setting it keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                Vector3 world = position;
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get => _parent is null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent is null ? value : value - _parent.position;
        }

        /// <summary>
        /// The product of the scales up to the root.
        /// </summary>
        public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        /// <summary>
        /// Rotate about z by eulers.z degrees.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            rotation.eulerAngles.z = (rotation.eulerAngles.z + eulers.z) % 360;
        }

        public IEnumerator GetEnumerator()
        {
            return _children.GetEnumerator();
        }
    }
}
