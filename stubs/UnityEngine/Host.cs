// Stand-in for the Unity player, not Unity itself: it holds the world, loads the scene, runs frames of
// 1/30 s (physics and triggers, Start and Update, coroutines, delayed Destroy, sound) and takes the
// host's keys, mouse buttons and touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Host
    {
        public const float step = 1f / 30;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<AudioSource> sounds = new List<AudioSource>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static bool loaded;
        internal static int frame;
        internal static double now;
        static List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static GameObject touched;

        // Empties the world, so that a new scene can be built.
        public static void Reset()
        {
            objects.Clear(); sounds.Clear(); down.Clear(); up.Clear(); doomed.Clear(); touching.Clear();
            loaded = false;
            frame = 0;
            now = 0;
            touched = null;
            Advertisement.gameId = null;
        }

        // Wakes every object built so far: Awake, then OnEnable, for each behaviour active in the hierarchy.
        public static void Load()
        {
            loaded = true;
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList())
                Wake(g);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / step); i++)
                Frame();
        }

        public static void Press(KeyCode key) => down.Add(key);
        public static void Release(KeyCode key) => up.Add(key);

        public static void Touch(GameObject target)
        {
            touched = target;
            target.SendMessage("OnMouseDown");
        }

        public static void Untouch()
        {
            touched?.SendMessage("OnMouseUp");
            touched = null;
        }

        public static void Frame()
        {
            frame++;
            now += step;
            var live = objects.Where(g => g.activeInHierarchy).ToList();
            foreach (var body in live.SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic))
                body.transform.position += body.velocity * step;
            Triggers(live.SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList());

            var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => b.enabled && !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                Invoke(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.enabled && b.started && b.gameObject.activeInHierarchy))
                Invoke(b, "Update");
            foreach (var c in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).SelectMany(b => b.routines).ToList())
                if (c.Ready)
                    c.Step();

            foreach (var d in doomed.Where(d => d.at <= now + 1e-4).ToList())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            foreach (var s in sounds.Where(s => !s.mute && s.clip != null && !s.gameObject.destroyed))
                Console.WriteLine("♪ " + s.clip.name);
            sounds.Clear();
            down.Clear();
            up.Clear();
        }

        // OnTriggerEnter goes to both objects the frame two colliders start to overlap.
        static void Triggers(List<BoxCollider> colliders)
        {
            // Unlike Unity, this stub sends only OnTriggerEnter, and does so for any two enabled
            // box colliders that overlap. It needs no trigger flag and no Rigidbody on either
            // side, and it never sends OnTriggerStay or OnTriggerExit.
            var overlapping = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j]))
                        overlapping.Add((colliders[i], colliders[j]));
            var entered = overlapping.Where(p => !touching.Contains(p)).ToList();
            touching = overlapping;
            foreach (var (a, b) in entered)
            {
                if (!Alive(a) || !Alive(b))
                    continue;
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
        }

        static bool Alive(Collider c) => c.enabled && c.gameObject.activeInHierarchy;

        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            // The boxes are axis-aligned at world position plus center, with rotation and scale
            // ignored. A Unity BoxCollider rotates and scales with its transform.
            Vector3 d = a.transform.position + a.center - b.transform.position - b.center;
            return Math.Abs(d.x) * 2 < a.size.x + b.size.x && Math.Abs(d.y) * 2 < a.size.y + b.size.y && Math.Abs(d.z) * 2 < a.size.z + b.size.z;
        }

        internal static IEnumerable<GameObject> Subtree(GameObject g)
            => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Subtree(c.gameObject)));

        internal static void Wake(GameObject g)
        {
            if (!loaded)
                return;
            foreach (var b in Subtree(g).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                Wake(b);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake");
            }
            if (b.enabled)
                Invoke(b, "OnEnable");
        }

        // Calls a method by name, public or not, with the value when it takes one; errors are printed, as Unity logs them.
        internal static object Invoke(object target, string name, object value = null)
        {
            var key = (target.GetType(), name, value != null);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == name && m.GetParameters().Length <= (value == null ? 0 : 1))
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            try
            {
                return method?.Invoke(target, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
                return null;
            }
        }

        internal static void Log(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, now + t));

        static void Remove(Object obj)
        {
            if (obj is Component c)
            {
                c.go.components.Remove(c);
                return;
            }
            var g = (GameObject)obj;
            g.transform.parent?.children.Remove(g.transform);
            foreach (var o in Subtree(g).ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
                foreach (var b in o.components.OfType<MonoBehaviour>())
                    b.StopAllCoroutines();
            }
        }

        // Instantiate: copies the object with its children and components; references into the copied
        // hierarchy point at the copy's own, others stay.
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var made = new List<Component>();
            foreach (var g in Subtree(root).ToList())
            {
                var copy = new GameObject(g.name, false) { tag = g.tag, isActive = g.isActive };
                map[g] = copy;
                foreach (var c in g.components)
                {
                    var cc = (Component)c.Copy();
                    map[c] = cc;
                    copy.components.Add(cc);
                    made.Add(cc);
                }
            }
            foreach (var c in made)
            {
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(c, Remap(f.GetValue(c), map));
                c.Cloned();
            }
            var clone = (GameObject)map[root];
            clone.transform.SetParent(parent);
            if (position != null)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation;
            }
            Wake(clone);
            return (T)map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy[i] = (Object)Remap(array[i], map);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one host step of 1/30 s, where Unity's deltaTime is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime => Host.step;
        public static float time => (float)Host.now;
    }

    /// <summary>
    /// Only these nine members with values 0 to 8, where Unity's KeyCode has many more keys with
    /// other numeric values.
    /// </summary>
    public enum KeyCode { A, D, LeftArrow, RightArrow, Space, LeftShift, KeypadEnter, Mouse0, Mouse1 }

    // A key or mouse button is down, or up, in the one frame after the host presses or releases it.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Host.up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
    }

    /// <summary>
    /// Unity's ForceMode also has Acceleration and VelocityChange, which this stub does not have.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    // No gravity: a body that is not kinematic moves by its velocity each frame.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
            => velocity += (mode == ForceMode.Impulse ? force : force * Time.deltaTime) / mass;
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
}
