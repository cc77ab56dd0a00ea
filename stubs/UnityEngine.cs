// Stand-in for the Unity engine's object model (UnityEngine). It is not Unity: there is no
// physics, rendering or sound. It holds objects, components and transforms, and runs scripts'
// Awake, Start, Update and coroutines as Unity does, with Engine as the host's side.
// Positions are world positions: moving a parent does not carry its children, except that
// Instantiate moves a whole cloned tree. Destroy acts at once, not at the end of the frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Clones the object with its children and components, names the clone "name(Clone)",
        /// puts it in the scene at position and wakes its scripts.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Clone(original, position - original.transform.position);
            copy.name = original.name + "(Clone)";
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }
                gameObject.components.ForEach(component => component.destroyed = true);
                gameObject.transform.parent = null;
                Engine.objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;

        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; private set; } = true;

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal bool isPrefab => prefab || (!(transform.parent is null) && transform.parent.gameObject.isPrefab);

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// During play a script added to a scene object wakes at once.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)System.Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour script && Engine.loaded && Engine.InScene(this))
            {
                Engine.Call(script, "Awake");
            }
            return component;
        }

        /// <summary>
        /// Calls the named method on every script of this object that has it, enabled or not.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                Engine.Call(script, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(item => Engine.InScene(item) && item.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(item => Engine.InScene(item) && item.tag == tag).ToArray();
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

        public T[] GetComponents<T>() where T : Component
        {
            return gameObject.GetComponents<T>();
        }

        /// <summary>
        /// Called on each component copied by Instantiate.
        /// </summary>
        internal virtual void OnCloned()
        {
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 eulerAngles;

        public Vector3 position { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Read back as Unity does, each angle within 0 to 360.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        public Quaternion rotation
        {
            get { return new Quaternion { eulerAngles = localEulerAngles }; }
            set { localEulerAngles = value.eulerAngles; }
        }

        /// <summary>
        /// Setting it puts the object last among the new parent's children.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        static float Wrap(float angle)
        {
            return (angle % 360f + 360f) % 360f;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName), methodName);
        }

        /// <summary>
        /// Stops only the coroutines of this script started by that name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            Engine.coroutines.RemoveAll(item => item.owner == this && item.name == methodName);
        }
    }

    public sealed class Coroutine
    {
        internal Component owner;
        internal string name;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal float resumeTime;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// The host's side of the stand-in: load the scene built so far, mark a prefab, run frames
    /// and start afresh.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loaded;
        internal static int frame;

        /// <summary>
        /// A prefab and its children stay out of the scene: Find never returns them and their
        /// scripts never run.
        /// </summary>
        public static void MarkPrefab(GameObject prefab)
        {
            prefab.prefab = true;
        }

        /// <summary>
        /// Runs every scene script's Awake, then every enabled one's Start.
        /// </summary>
        public static void Load()
        {
            loaded = true;
            foreach (MonoBehaviour script in Scripts())
            {
                Call(script, "Awake");
            }
            StartPending();
        }

        /// <summary>
        /// Each frame runs Update on every enabled script of an active object, then advances
        /// coroutines and tweens.
        /// </summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                frame++;
                StartPending();
                foreach (MonoBehaviour script in Scripts())
                {
                    if (script != null && script.enabled)
                    {
                        Call(script, "Update");
                    }
                }
                foreach (Coroutine coroutine in coroutines.ToArray())
                {
                    if (coroutines.Contains(coroutine) && frame >= coroutine.resumeFrame && Time.time >= coroutine.resumeTime)
                    {
                        Step(coroutine);
                    }
                }
            }
        }

        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            loaded = false;
            frame = 0;
        }

        internal static bool InScene(GameObject item)
        {
            return !item.destroyed && !item.isPrefab && item.activeInHierarchy;
        }

        internal static object Call(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : args, null);
        }

        /// <summary>
        /// Runs the routine at once up to its first yield, as Unity does.
        /// </summary>
        internal static Coroutine StartCoroutine(Component owner, IEnumerator routine, string name)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static GameObject Clone(GameObject original, Vector3 offset)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = original.transform.position + offset;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Where(item => !(item is Transform)))
            {
                Component clone = component.Copy();
                clone.gameObject = copy;
                clone.OnCloned();
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, offset).transform.parent = copy.transform;
            }
            return copy;
        }

        internal static void Wake(GameObject item)
        {
            if (loaded && InScene(item))
            {
                item.GetComponents<MonoBehaviour>().ToList().ForEach(script => Call(script, "Awake"));
                item.transform.children.ForEach(child => Wake(child.gameObject));
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.Where(InScene).SelectMany(item => item.GetComponents<MonoBehaviour>()).ToList();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour script in Scripts().Where(item => item.enabled && !item.started))
            {
                script.started = true;
                Call(script, "Start");
            }
        }

        static void Step(Coroutine coroutine)
        {
            if (coroutine.owner == null || !coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.resumeFrame = current is WaitForEndOfFrame ? frame : frame + 1;
            coroutine.resumeTime = current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }
    }
}
