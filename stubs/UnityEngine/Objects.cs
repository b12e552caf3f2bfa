// Stand-in for the Unity engine, not Unity itself: GameObject, Component, Transform, MonoBehaviour
// with its coroutines, Instantiate and Destroy. Only what the game's scripts and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class HideInInspector : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        internal Object Copy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, null, Quaternion.identity);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Host.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal bool isActive = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject") : this(name, true) { }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            Host.objects.Add(this);
            if (withTransform)
                AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => isActive;
        public bool activeInHierarchy => !destroyed && isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            isActive = value;
            if (was == activeInHierarchy)
                return;
            if (value)
                Host.Wake(this);
            else
                foreach (var b in Host.Subtree(this).SelectMany(g => g.components.OfType<MonoBehaviour>()))
                    b.StopAllCoroutines();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { go = this };
            components.Add(c);
            if (c is MonoBehaviour b && Host.loaded && activeInHierarchy)
                Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Calls the named method, public or not, on every behaviour of this object.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Host.Invoke(b, methodName, value);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool CompareTag(string tag) => go.tag == tag;
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    // Position is the parent's position plus the local one; rotation and scale are the object's own.
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Vector3 euler;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // Unity would first rotate and scale the local offset by the parent. Here, a rotated
            // or scaled parent does not move its children.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Vector3 localEulerAngles
        {
            get => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
            set => euler = value;
        }

        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Quaternion localRotation { get => Quaternion.Euler(euler); set => euler = value.eulerAngles; }
        /// <summary>
        /// World rotation equals local rotation here. Unity combines it with every parent's
        /// rotation.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        static float Wrap(float angle) => (angle % 360 + 360) % 360;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal string name;
        internal MonoBehaviour owner;
        internal bool done;
        int frame;
        double wakeAt;

        internal bool Ready => !done && Host.frame > frame && Host.now + 1e-4 >= wakeAt;

        internal void Step()
        {
            bool more = false;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Host.Log(e); }
            if (!more || done)
            {
                done = true;
                owner.routines.Remove(this);
                return;
            }
            frame = Host.frame;
            // Any yielded value other than WaitForSeconds waits just one frame here. That includes
            // a nested Coroutine, which Unity would instead wait on until it finishes.
            wakeAt = routine.Current is WaitForSeconds wait ? Host.now + wait.seconds : 0;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Coroutine> routines = new List<Coroutine>();

        public static void print(object message) => Console.WriteLine(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null) => Run(Host.Invoke(this, methodName, value) as IEnumerator, methodName);

        Coroutine Run(IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            var c = new Coroutine { routine = routine, name = name, owner = this };
            routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in routines.Where(c => c.name == methodName).ToList())
            {
                c.done = true;
                routines.Remove(c);
            }
        }

        public void StopAllCoroutines()
        {
            routines.ForEach(c => c.done = true);
            routines.Clear();
        }

        internal override void Cloned()
        {
            awoken = started = false;
            routines = new List<Coroutine>();
        }
    }
}
