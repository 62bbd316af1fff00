// Stand-in for the Unity engine's scene objects (UnityEngine): not the engine, only the members the
// game's scripts call, plus what the host needs to build a scene. Written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        /// <summary>Keeps the object's root, with all below it, across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            go.transform.root.gameObject.kept = true;
        }

        /// <summary>
        /// Only the bool conversion treats a destroyed object as gone. Unity also overloads == so
        /// that a destroyed object equals null, but here a comparison with null stays false.
        /// </summary>
        public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes; unlike Unity, no OnEnable or OnDisable is sent.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Unity runs Awake as soon as a script is added to an active object; here Awake waits
            // for the next Engine.RunFrame.
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The components of this object and of all below it, active or not.</summary>
        public T[] GetComponentsInChildren<T>() =>
            transform.SelfAndDescendants().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// The whole name must match; Unity also accepts a path through parents separated by
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        internal IEnumerable<Transform> SelfAndDescendants() =>
            new[] { this }.Concat(children.SelectMany(c => c.SelfAndDescendants()));

        /// <summary>
        /// Swings the position around the point, about the axis (a unit vector), by the angle in
        /// degrees; the facing is left to LookAt, which the one caller runs next.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            double a = angle * Math.PI / 180, c = Math.Cos(a), s = Math.Sin(a);
            float x = position.x - point.x, y = position.y - point.y, z = position.z - point.z;
            double along = (axis.x * x + axis.y * y + axis.z * z) * (1 - c);
            position = new Vector3(
                (float)(point.x + x * c + (axis.y * z - axis.z * y) * s + axis.x * along),
                (float)(point.y + y * c + (axis.z * x - axis.x * z) * s + axis.y * along),
                (float)(point.z + z * c + (axis.x * y - axis.y * x) * s + axis.z * along));
        }

        /// <summary>Turns to face the target: pitch and yaw in degrees from the two positions.</summary>
        public void LookAt(Transform target)
        {
            float dx = target.position.x - position.x, dy = target.position.y - position.y, dz = target.position.z - position.z;
            const double deg = 180 / Math.PI;
            eulerAngles = new Vector3((float)(-Math.Atan2(dy, Math.Sqrt(dx * dx + dz * dz)) * deg), (float)(Math.Atan2(dx, dz) * deg), 0);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
    }

    public class Collider : Component { }

    public class Sprite : Object { }

    public class AudioSource : Component
    {
        public bool mute;
        public bool isPlaying;

        /// <summary>
        /// Only the flag is set, and it never clears; in Unity, isPlaying turns false when the clip
        /// ends. mute changes nothing here.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly System.Collections.IEnumerator routine;
        float resumeAt;
        int steppedFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Runs the routine to its next yield, once a frame, when its wait is over.</summary>
        internal void Step()
        {
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }
            if (steppedFrame == Engine.frameCount || Time.time < resumeAt)
            {
                return;
            }
            steppedFrame = Engine.frameCount;
            done = !routine.MoveNext();
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
}
