// Stand-in for the Unity engine (not Unity itself): the scene's objects, their components and
// transforms, with only the members that the game's scripts and example/ call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) {
            return o is null || o.destroyed;
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            return (Dead(a) || Dead(b)) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        /// <summary>
        /// Destroys at once, so the object is null straight away; Unity waits until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(GameObject obj) {
            if (Dead(obj)) return;
            obj.destroyed = true;
            foreach (Component c in obj.components) c.destroyed = true;
            foreach (Transform child in obj.transform.children) Destroy(child.gameObject);
            GameObject.scene.Remove(obj);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            foreach (Component c in original.components) {
                if (c is Transform) continue;
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
            }
            copy.transform.position = position;
            return copy;
        }

        // The active GameObjects of the scene.
        public static T[] FindObjectsOfType<T>() where T : Object {
            return GameObject.scene.Where(g => g.activeSelf).OfType<T>().ToArray();
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component {
    }

    public sealed class GameObject : Object {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public void SetActive(bool value) {
            activeSelf = value;
        }

        // Sends no Awake: the host sends it once the fields are wired.
        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name) {
            return scene.FirstOrDefault(g => g.activeSelf && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) {
            return scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
        }

        // Calls the method, private ones too, on each of the object's MonoBehaviours.
        public void SendMessage(string methodName, object value = null) {
            // A method name that no behaviour defines is silently ignored; Unity by default logs
            // an error when nothing receives the message.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
                MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) {
                    m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }
    }

    public class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        float yaw;
        Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        float worldYaw { get { return yaw + (parent is null ? 0 : parent.worldYaw); } }

        // Turns v about the y axis by the given degrees, clockwise seen from above as in Unity.
        static Vector3 Turn(Vector3 v, float degrees) {
            float r = degrees * (float)System.Math.PI / 180, c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
            return new Vector3(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
        }

        public Vector3 position {
            get { return parent is null ? localPosition : parent.position + Turn(localPosition, parent.worldYaw); }
            set { localPosition = parent is null ? value : Turn(value - parent.position, -parent.worldYaw); }
        }

        public Vector3 forward { get { return Turn(new Vector3(0, 0, 1), worldYaw); } }

        /// <summary>
        /// Only the y part turns; Unity rotates about all three axes.
        /// </summary>
        public void Rotate(Vector3 eulers) {
            yaw += eulers.y;
        }

        public void Translate(Vector3 translation) {
            position += Turn(translation, worldYaw);
        }

        public Transform Find(string name) {
            return children.FirstOrDefault(t => t.gameObject.name == name);
        }

        /// <summary>
        /// The local position is kept as it was, unlike Unity, which keeps the world position by
        /// default.
        /// </summary>
        public void SetParent(Transform p) {
            parent = p;
            p.children.Add(this);
        }
    }
}
