// Stand-in for UnityEngine's object model (Unity 3 API): Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, with Unity's null rules, messages, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Unity's ToString adds the type in brackets after the name, while this gives the name
        /// alone.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object o) { if (o) Engine.DestroyLater(o); }
        public static void DestroyImmediate(Object o) { if (o) Engine.DestroyNow(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }
        public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true, keepOnLoad, asset;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        // Unity 3: active is the object's own flag; SetActiveRecursively sets it on the whole tree.
        public bool active { get => activeInHierarchy; set => selfActive = value; }
        /// <summary>
        /// A child of an inactive parent counts as inactive here, so active, Find and the player
        /// loop all skip it. In Unity 3 such a child keeps its own flag and stays active.
        /// </summary>
        internal bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActiveRecursively(bool state)
        {
            selfActive = state;
            foreach (Transform c in transform.children.ToArray()) c.gameObject.SetActiveRecursively(state);
        }

        public Component AddComponent(Type t)
        {
            // As in Unity, an object holds one renderer.
            if (typeof(Renderer).IsAssignableFrom(t) && GetComponent<Renderer>() != null) { Debug.LogError($"Can't add {t.Name} to {name}: it has a renderer"); return null; }
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            Engine.InitSerialized(c);
            components.Add(c);
            Engine.Awaken(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() where T : Component => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type t)
        {
            var list = new List<Component>();
            void Walk(Transform tr) { list.AddRange(tr.gameObject.components.Where(c => !c.destroyed && t.IsInstanceOfType(c))); foreach (Transform ch in tr.children) Walk(ch); }
            Walk(transform);
            return list.ToArray();
        }

        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public GUITexture guiTexture => GetComponent<GUITexture>();
        public Collider collider => GetComponent<Collider>();
        public AudioSource audio => GetComponent<AudioSource>();

        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool hit = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) hit |= Engine.CallMessage(mb, method, value);
            if (!hit && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {method} has no receiver! ({name})");
        }
        public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);
        /// <summary>
        /// options is only passed down, so nothing is logged when no object in the tree receives
        /// the message, even with RequireReceiver, which in Unity logs an error.
        /// </summary>
        public void BroadcastMessage(string method, object value, SendMessageOptions options)
        {
            SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
            foreach (Transform c in transform.children.ToArray()) c.gameObject.BroadcastMessage(method, value, options);
        }

        /// <summary>
        /// Names are matched whole, so a path with '/' finds nothing, while Unity's Find follows
        /// such a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Live.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() where T : Component => gameObject.GetComponents<T>();
        public Component[] GetComponentsInChildren(Type t) => gameObject.GetComponentsInChildren(t);
        public void SendMessage(string method) => gameObject.SendMessage(method);
        public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
        public void SendMessage(string method, SendMessageOptions options) => gameObject.SendMessage(method, options);

        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public AudioSource audio => GetComponent<AudioSource>();
        public Collider collider => GetComponent<Collider>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();

        // Deep-copies the stand-in's own state when the object is instantiated.
        internal virtual void CopyFrom(Component source, Func<object, object> map) { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void Invoke(string method, float time) => Engine.AddInvoke(this, method, time);
        public void CancelInvoke() => Engine.CancelInvokes(this);
        public Coroutine StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); return new Coroutine(); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentT;
            // Only position and rotation are kept under the new parent, while Unity also adjusts
            // localScale so the world scale stays the same.
            set
            {
                Vector3 p = position; Quaternion r = rotation;
                SetParentLocal(value);
                position = p; rotation = r;
            }
        }
        internal void SetParentLocal(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            // What is put inside an asset becomes part of the asset.
            if (p != null && p.root.gameObject.asset) Engine.Asset(gameObject);
        }
        public Transform root => parentT == null ? this : parentT.root;

        Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRotation : parentT.rotation * localRotation;
            set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 point) { if ((point - position).sqrMagnitude > 0) rotation = Quaternion.LookRotation(point - position); }
        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);

        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int i) => children[i];
        public Transform FindChild(string n)
        {
            if (n.Contains('/')) { var t = this; foreach (var part in n.Split('/')) { t = t?.FindChild(part); } return t; }
            return children.FirstOrDefault(c => c.name == n);
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
