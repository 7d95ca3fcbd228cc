// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// inspector attributes. Destroyed objects compare equal to null; Instantiate clones a tree with its
// components' serialized field values and points references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public class Object
    {
        internal bool _destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }
        /// <summary>
        /// Runtime hash codes can repeat across live objects, so two objects here may share an ID;
        /// Unity gives each live object its own instance ID.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a._destroyed, bn = b is null || b._destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o._destroyed;
        public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && _destroyed);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj._destroyed) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!(obj is null)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            // A child object marks its root as kept across loads here; Unity accepts only root
            // objects, or components on them, and logs a warning for others.
            if (go != null) go.transform.root.gameObject._dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Clone(original, parent, worldPositionStays, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool stays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            using (Engine.Building())
            {
                clone = CloneTree(srcGo, null, map);
                foreach (var kv in map)
                    if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
                    else if (kv.Key is Transform t) ((Transform)kv.Value).CopyLocal(t);
            }
            clone.name = srcGo.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, stays);
            if (pos.HasValue) clone.transform.position = pos.Value;
            if (rot.HasValue) clone.transform.rotation = rot.Value;
            if (parent == null) Engine.AddRoot(clone);
            else clone.transform.root.gameObject.RefreshActive();
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go._activeSelf = src._activeSelf;
            map[src.transform] = go.transform;
            if (parent != null) go.transform.AttachTo(parent);
            foreach (var c in src._components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform._children.ToArray()) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !t.Namespace.StartsWithOrdinal("UnityEngine") && !IsStandIn(t)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }
        static bool IsStandIn(Type t) => t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").Length > 0 && !(t.Namespace ?? "").StartsWithOrdinal("RenderHeads");

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map);
                return n;
            }
            // Any other reference, such as an instance of a class not marked [Serializable], is
            // shared with the clone here; Unity does not serialize such a field, so the clone
            // keeps whatever its own field initializer set.
            return v;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => FindObjectsOfType(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type t) =>
            Engine.AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => t == typeof(GameObject) ? new Object[] { g } : g._components.Where(c => t.IsInstanceOfType(c)).Cast<Object>()).ToArray();
    }

    static class StringExt
    {
        public static bool StartsWithOrdinal(this string s, string p) => s != null && s.StartsWith(p, StringComparison.Ordinal);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true, _wasActive, _inScene, _dontDestroy;
        Transform _transform;
        /// <summary>
        /// Any string is accepted here; Unity throws when a tag is set to, or searched for, a name
        /// not defined in the tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// No range check here; Unity requires a layer from 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { Engine.AddRoot(this); }
        public GameObject(string name, params Type[] components) : this(name, components.Any(c => typeof(RectTransform).IsAssignableFrom(c)))
        {
            foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
            Engine.AddRoot(this);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            AttachComponent(_transform);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            RefreshActive();
        }

        // 在层级里激活状态变化时调用 Awake/OnEnable/OnDisable
        internal void RefreshActive()
        {
            bool now = _inSceneTree && activeInHierarchy;
            if (now && !_wasActive)
            {
                _wasActive = true;
                foreach (var c in _components.ToArray()) Engine.Activate(c);
            }
            else if (!now && _wasActive)
            {
                _wasActive = false;
                foreach (var c in _components.ToArray()) Engine.Deactivate(c);
            }
            foreach (var ch in _transform._children.ToArray()) ch.gameObject.RefreshActive();
        }
        internal bool _inSceneTree => _transform.root.gameObject._inScene && !Engine.IsBuilding;

        internal void AttachComponent(Component c)
        {
            c._gameObject = this;
            _components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            // As in Unity: no second Transform; asking for a RectTransform (UI components require one) turns the Transform into one.
            if (typeof(Transform).IsAssignableFrom(t)) { if (t == typeof(RectTransform) && !(_transform is RectTransform)) UseRectTransform(); return _transform; }
            var c = (Component)Activator.CreateInstance(t, true);
            AttachComponent(c);
            foreach (RequireComponent rq in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (rq.m_Type0 != null && GetComponent(rq.m_Type0) == null) AddComponent(rq.m_Type0);
            if (_wasActive && !Engine.IsBuilding) Engine.Activate(c);
            return c;
        }

        void UseRectTransform()
        {
            var old = _transform; var r = new RectTransform();
            r.CopyLocal(old); r._gameObject = this; _components[_components.IndexOf(old)] = r;
            if (old._parent != null) { r._parent = old._parent; r._parent._children[r._parent._children.IndexOf(old)] = r; }
            foreach (var ch in old._children) { ch._parent = r; r._children.Add(ch); }
            old._destroyed = true; _transform = r;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => _components.FirstOrDefault(c => !c._destroyed && t.IsInstanceOfType(c));
        public Component GetComponent(string type) => _components.FirstOrDefault(c => !c._destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type t) => _components.Where(c => !c._destroyed && t.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type t, bool includeInactive = false) => Walk(includeInactive).SelectMany(g => g.GetComponents(t)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Walk(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        /// <summary>
        /// Inactive ancestors are searched too here, while Unity's GetComponentInParent without
        /// includeInactive skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t._parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (_destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (var ch in _transform._children.ToArray())
                foreach (var g in ch.gameObject.Walk(includeInactive)) yield return g;
        }

        public bool CompareTag(string t) => tag == t;
        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour mb && Engine.CallByName(mb, method, value)) found = true;
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Trimming drops a leading slash, so "/Name" matches a Name at any depth here; in
            // Unity a leading slash limits the match to root objects.
            var parts = name.Trim('/').Split('/');
            foreach (var root in Engine.Roots())
                foreach (var g in root.Walk(false))
                {
                    if (g.name != parts[parts.Length - 1]) continue;
                    var t = g.transform; bool ok = true;
                    for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t._parent; ok = t != null && t.name == parts[i]; }
                    if (ok) return g;
                }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Roots().SelectMany(r => r.Walk(false)).Where(g => g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject?.name ?? base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => _gameObject.GetComponent(t);
        public Component GetComponent(string t) => _gameObject.GetComponent(t);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public bool CompareTag(string t) => _gameObject.CompareTag(t);
        public void SendMessage(string method, object value = null) => _gameObject.SendMessage(method, value);
        public void SendMessage(string method, object value, SendMessageOptions o) => _gameObject.SendMessage(method, value, o);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject != null && _gameObject._wasActive && this is MonoBehaviour mb) Engine.EnableChanged(mb, value);
            }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _started, _startQueued; // NonSerialized: Instantiate must not copy them, or clones never Awake/Start

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var it = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartCoroutine(this, it, methodName);
        }
        public void StopCoroutine(Coroutine c) => Engine.StopCoroutine(this, c);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutine(this, methodName);
        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
        public bool IsInvoking() => Engine.IsInvoking(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The header text is dropped here; Unity keeps it in the attribute's header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The bounds are dropped here; Unity keeps them in the attribute's min and max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    /// <summary>
    /// Only one required type is held here; Unity's attribute also takes two or three types, stored
    /// in m_Type1 and m_Type2.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t) { m_Type0 = t; }
    }
}
