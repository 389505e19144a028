// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and Transform:
// Instantiate as a deep copy, deferred Destroy, Unity's null, components, tags, activation,
// messages and a transform hierarchy whose children follow their parent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string _name;
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Unity's null: a destroyed object is false and equals null.</summary>
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a && !b || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies the object, its children and their components; references that point inside
        /// the copied hierarchy point at the copy.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be copied here: a component passed as original fails this
            // cast. Unity instead copies the component's game object and returns the copied
            // component.
            GameObject source = (GameObject)original, copy = Clone(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                    if (c is Behaviour b) ((Behaviour)pair.Value).en = b.en;
                }
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Refresh(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, layer = g.layer, active = g.active };
            map[g] = c;
            map[g.transform] = c.transform;
            c.transform.lp = g.transform.lp;
            c.transform.lr = g.transform.lr;
            c.transform.p = parent;
            parent?.children.Add(c.transform);
            foreach (var k in g.comps.Where(k => !(k is Transform)))
            {
                var n = (Component)Activator.CreateInstance(k.GetType(), true);
                c.Attach(n);
                map[k] = n;
            }
            foreach (var child in g.transform.children) Clone(child.gameObject, c.transform, map);
            return c;
        }

        /// <summary>The fields Unity serializes: public ones and those marked SerializeField.</summary>
        static IEnumerable<FieldInfo> Serialized(Type type)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0 || f.IsDefined(typeof(SerializeField), false)) yield return f;
        }

        static bool Plain(Type t) => t != typeof(string) && t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Serialized(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var r = (Array)a.Clone();
                for (int i = 0; i < r.Length; i++) r.SetValue(Copy(r.GetValue(i), map), i);
                return r;
            }
            if (v != null && IsList(v.GetType()))
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in (IList)v) r.Add(Copy(e, map));
                return r;
            }
            if (v != null && Plain(v.GetType()))
            {
                var r = Activator.CreateInstance(v.GetType());
                CopyFields(v, r, map);
                return r;
            }
            return v;
        }

        /// <summary>As Unity's serializer does for a new component: empty strings, arrays and lists, and
        /// an instance of each serializable class, in place of null.</summary>
        internal static void Init(object o)
        {
            foreach (var f in Serialized(o.GetType()).Where(f => f.GetValue(o) == null))
            {
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t) || Plain(t))
                {
                    var v = Activator.CreateInstance(t);
                    Init(v);
                    f.SetValue(o, v);
                }
            }
        }

        /// <summary>Destroyed at the end of the frame in which t seconds have passed.</summary>
        public static void Destroy(Object o, float t = 0)
        {
            if (o) Engine.doomed.Add((o, Time.time + t));
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
                foreach (var c in g.comps.ToArray()) Kill(c);
                g.destroyed = g.transform.destroyed = true;
                Engine.objects.Remove(g);
                g.transform.p?.children.Remove(g.transform);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    if (b.on) { b.on = false; Engine.Call(b, "OnDisable"); }
                    if (b.awoken) Engine.Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true, asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Attach(transform = new Transform());
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !asset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            active = value;
            Engine.Refresh(this);
        }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Init(c);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

        /// <summary>Active objects with that tag, in creation order.</summary>
        public static GameObject[] FindGameObjectsWithTag(string t) => Engine.objects.Where(g => g.tag == t && g.activeInHierarchy).ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(new[] { this }, methodName, value, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(Tree(), methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool en = true, on;
        public bool enabled
        {
            get => en;
            set { en = value; Engine.Refresh(go); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Inv { b = this, m = methodName, at = Time.time + time, rate = repeatRate });
        /// <summary>
        /// Returns nothing in this stub, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
    }

    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get => p; set => SetParent(value); }
        public void SetParent(Transform parent)
        {
            Vector3 wp = position;
            Quaternion wr = rotation;
            p?.children.Remove(this);
            p = parent;
            p?.children.Add(this);
            position = wp;
            rotation = wr;
            Engine.Refresh(gameObject);
        }
        public Transform root => p == null ? this : p.root;
        public Vector3 position
        {
            // World position and rotation ignore scale in this stub, unlike Unity, where a
            // parent's scale also stretches the child's local position.
            get => p == null ? lp : p.position + p.rotation * lp;
            set => lp = p == null ? value : Quaternion.Inverse(p.rotation) * (value - p.position);
        }
        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }
}
