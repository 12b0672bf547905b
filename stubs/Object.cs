// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, Transform, RectTransform.
// Instantiate deep-clones a hierarchy copying serialized fields (references inside the clone remapped);
// Destroy takes effect at the end of the frame. Written from the game's calls; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        string _name = "";
        [NonSerialized] internal bool _destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => _id;
        public override string ToString() => name;

        static bool Dead(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object ob ? this == ob : o == null && _destroyed;
        public override int GetHashCode() => _id;

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Instantiate(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var o = (T)Cloner.Instantiate(original, null, false);
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            Engine.DestroyNow(obj);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            // The flag is set on the root of the object's hierarchy here, unlike Unity, which
            // honours DontDestroyOnLoad only for root objects or components on them and warns
            // otherwise.
            go.transform.root.gameObject._dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneObjects(false).OfType<T>().ToArray();
        public static Object FindObjectOfType(Type type) => Engine.SceneObjects(false).FirstOrDefault(type.IsInstanceOfType);
        public static Object[] FindObjectsOfType(Type type) => Engine.SceneObjects(false).Where(type.IsInstanceOfType).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _active = true;
        [NonSerialized] internal bool _inScene;
        [NonSerialized] internal bool _dontDestroy;
        [NonSerialized] Transform _transform;
        public string tag = "Untagged";
        public int layer;
        public HideFlags hideFlags;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, (Type[])null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            _inScene = !Engine.BuildingAsset;
            if (_inScene) Engine.Roots.Add(this);
            if (components != null)
                foreach (var c in components) if (c != typeof(Transform)) AddComponent(c);
        }
        internal GameObject(string name, bool rect) : this(name, (Type[])null)
        {
            if (rect) { _components.Remove(_transform); _transform = new RectTransform(); Attach(_transform); _components.Remove(_transform); _components.Insert(0, _transform); }
        }
        internal void Attach(Component c) { c._gameObject = this; _components.Add(c); }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
        internal bool InScene => _transform.root.gameObject._inScene && !_destroyed;
        internal bool Live => activeInHierarchy && InScene;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }
        public bool CompareTag(string t) => tag == t;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour) Engine.Refresh(this, c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => (T)(object)_components.FirstOrDefault(c => c is T && !c._destroyed);
        public Component GetComponent(Type t) => _components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c._destroyed);
        public Component GetComponent(string typeName) => _components.FirstOrDefault(c => c.GetType().Name == typeName && !c._destroyed);
        public T[] GetComponents<T>() => _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var ch in g._transform._children.ToList()) Collect(ch.gameObject, inactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so nothing is reported when no component handles
            // the message, unlike Unity, which logs an error under RequireReceiver.
            foreach (var b in GetComponents<MonoBehaviour>()) Engine.Call(b, method, value == null ? null : new[] { value });
        }
        public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);

        public static GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var o in Engine.SceneObjects(false).OfType<GameObject>())
            {
                if (o.name != parts[0] || (path.StartsWith("/") && o._transform._parent != null)) continue;
                var t = o._transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t._children.FirstOrDefault(c => c.name == parts[i] && c.gameObject._active);
                if (t != null) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.tag == t;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => _gameObject.GetComponent(t);
        public Component GetComponent(string t) => _gameObject.GetComponent(t);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public void SendMessage(string method, object value = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => _gameObject.SendMessage(method, value, o);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (_gameObject != null) Engine.Refresh(_gameObject, this); }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 _localPosition;
        [SerializeField] internal Quaternion _localRotation = Quaternion.identity;
        [SerializeField] internal Vector3 _localScale = Vector3.one;
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int i) => _children[i];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);
        /// <summary>
        /// A transform with no parent keeps its place here, unlike Unity, which reorders it among
        /// the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int i) { if (_parent == null) return; _parent._children.Remove(this); _parent._children.Insert(Mathf.Clamp(i, 0, _parent._children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            if (_parent != null) _parent._children.Remove(this);
            else Engine.Roots.Remove(_gameObject);
            _parent = p;
            if (p != null) { p._children.Add(this); _gameObject._inScene = false; }
            else { _gameObject._inScene = true; Engine.Roots.Add(_gameObject); }
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(_gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part && !c._destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        /// <summary>
        /// Setting up only turns the transform about the z axis, using the value's x and y, unlike
        /// Unity, which sets rotation to the turn from world up to the full 3D value.
        /// </summary>
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.AngleAxis(Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg, Vector3.forward); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 w)
        {
            if (_parent != null) w = _parent.InverseTransformPoint(w);
            Vector3 v = Quaternion.Inverse(_localRotation) * (w - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }
        public void Rotate(Vector3 eulers, Space space = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (space == Space.Self) _localRotation = _localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => _localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// The value maps straight onto localPosition x and y, unlike Unity, where anchoredPosition
        /// is measured from the anchor reference point.
        /// </summary>
        public Vector2 anchoredPosition { get => new Vector2(_localPosition.x, _localPosition.y); set => _localPosition = new Vector3(value.x, value.y, _localPosition.z); }
        /// <summary>
        /// The rectangle is built from sizeDelta and pivot alone, unlike Unity, where stretched
        /// anchors add a share of the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
    }

    /// <summary>Instantiate: clone a hierarchy, copy the fields Unity would serialize, remap internal references.</summary>
    static class Cloner
    {
        public static Object Instantiate(Object original, Transform parent, bool worldStays)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) Engine.Call(so, "OnEnable", null);
                return copy;
            }
            var map = new Dictionary<object, object>();
            var clone = Clone(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, worldStays);
            else { clone._inScene = true; Engine.Roots.Add(clone); }
            Engine.Refresh(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        /// <summary>A copy of the hierarchy outside the scene, its serialized fields copied and remapped.</summary>
        internal static GameObject Clone(GameObject srcGo, Dictionary<object, object> map)
        {
            bool was = Engine.BuildingAsset;
            Engine.BuildingAsset = true;
            GameObject clone;
            try { clone = CloneTree(srcGo, map); }
            finally { Engine.BuildingAsset = was; }
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Transform t) CopyFields(t, pair.Value, map);
            return clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go._active = src._active;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var ch in src.transform._children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform._parent = go.transform;
                go.transform._children.Add(cg.transform);
            }
            return go;
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && !typeof(System.Delegate).IsAssignableFrom(f.FieldType);

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f)) yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }
        static readonly object Skip = new object();

        static object Copy(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Copy(e, map));
                    return nl;
            }
            var t = v.GetType();
            // Structs are returned unchanged, so Object references inside them still point at the
            // source and are not remapped to the clone, unlike Unity, which remaps references held
            // in serialized structs as well.
            if (t.IsPrimitive || t.IsEnum || t.IsValueType) return v;
            if (!t.IsSerializable) return Skip;
            var n = Activator.CreateInstance(t, true);
            CopyFields(v, n, map);
            return n;
        }
    }
}
