// Stand-in for the Unity engine (not Unity): objects, components and the frame loop that this
// game's scripts call, plus what the host needs to build scenes and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Clones a prefab or scene object into the scene: its components with their field values,
        // and its children.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = original.Clone(null);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Anything but a GameObject is ignored here, whereas Unity's Destroy also removes a
            // single component; no OnDestroy is called either.
            if (obj is GameObject go)
            {
                Engine.destroyed.Add(go);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        public List<Component> components = new List<Component>();
        internal bool destroyed;

        // Objects made while a scene is loaded belong to it; those made before are prefabs.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (Application.loadedLevelName != null)
            {
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag: unlike Unity, no OnEnable or OnDisable is called.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // As Unity's serializer does, public string fields start as "" rather than null.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            foreach (FieldInfo field in typeof(T).GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(component) == null))
            {
                field.SetValue(component, "");
            }
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SendMessage(string methodName)
        {
            // A missing method is skipped silently, whereas Unity's SendMessage by default logs an
            // error when no component receives it.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName);
            }
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject clone = new GameObject(name) { activeSelf = activeSelf };
            clone.transform.position = transform.position;
            clone.transform.rotation = transform.rotation;
            clone.transform.SetParent(parent);
            clone.components = components.Select(c => c.Copy(clone)).ToList();
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Clone(clone.transform);
            }
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // The object itself first, then its children.
        public T GetComponentInChildren<T>()
        {
            // Inactive objects are searched too, whereas Unity's GetComponentInChildren without
            // includeInactive returns components on active objects only.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null)
                {
                    found = child.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        internal virtual Component Copy(GameObject to)
        {
            // A shallow copy: fields that point at objects of the original keep pointing at them,
            // whereas Unity's Instantiate redirects references inside the cloned hierarchy to the
            // clones.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = to;
            return copy;
        }
    }

    // Positions are world positions, so SetParent keeps them as they are.
    public class Transform : Component
    {
        /// <summary>
        /// Moving a parent leaves its children where they are, unlike Unity, where children follow
        /// their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<Routine> routines = new List<Routine>();

        // Runs the routine at once up to its first yield.
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { steps = routine };
            routines.Add(r);
            Engine.Resume(this, r);
        }

        public void StopAllCoroutines()
        {
            routines.ForEach(r => r.stopped = true);
            routines.Clear();
        }

        internal override Component Copy(GameObject to)
        {
            MonoBehaviour copy = (MonoBehaviour)base.Copy(to);
            copy.started = false;
            copy.routines = new List<Routine>();
            return copy;
        }
    }

    internal class Routine
    {
        public IEnumerator steps;
        public int frame;
        public float wakeAt;
        public bool stopped;
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // The stand-in's own part: scene builders and prefabs the host registers, and the frame loop.
    public static class Engine
    {
        public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Dictionary<string, GameObject> Resources = new Dictionary<string, GameObject>();
        public static List<GameObject> objects = new List<GameObject>();
        public static Action BeforeUpdate;
        internal static List<GameObject> destroyed = new List<GameObject>();
        private static int frameCount;

        public static List<T> Active<T>()
        {
            return objects.Where(o => o.activeInHierarchy && !o.destroyed).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        // Start for behaviours not yet started, the network, Update, coroutines due, then what
        // Destroy was given.
        public static void Frame(float deltaTime)
        {
            // Frame calls no Awake, OnEnable, FixedUpdate or LateUpdate, unlike Unity's frame.
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            BeforeUpdate?.Invoke();
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>().Where(b => b.started))
            {
                Call(behaviour, "Update");
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>())
            {
                foreach (Routine r in behaviour.routines.Where(r => frameCount > r.frame && Time.time >= r.wakeAt).ToList())
                {
                    if (!r.stopped && !behaviour.gameObject.destroyed)
                    {
                        Resume(behaviour, r);
                    }
                }
            }
            destroyed.ForEach(Remove);
            destroyed.Clear();
        }

        internal static void Resume(MonoBehaviour behaviour, Routine r)
        {
            bool more = false;
            Safe(() => more = r.steps.MoveNext());
            if (!more || r.stopped)
            {
                behaviour.routines.Remove(r);
                return;
            }
            r.frame = frameCount;
            r.wakeAt = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0f);
        }

        // Calls a method by name whatever its visibility, if the behaviour has one and is alive.
        public static void Call(Component target, string methodName, params object[] args)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && !target.gameObject.destroyed)
            {
                Safe(() => method.Invoke(target, args.Length == 0 ? null : args));
            }
        }

        // As in Unity, an exception thrown by a script is logged and the frame goes on.
        public static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void LoadScene(string sceneName)
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            Application.loadedLevelName = sceneName;
            Scenes[sceneName]();
        }

        private static void Remove(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            go.transform.SetParent(null);
            go.transform.children.ToList().ForEach(c => Remove(c.gameObject));
        }
    }
}
