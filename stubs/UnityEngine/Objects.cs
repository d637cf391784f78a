// Stand-in for the Unity engine (UnityEngine): plain .NET replacement so the game runs without Unity.
// Object, GameObject, Component, Behaviour, ScriptableObject and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;
        private static int nextId;
        private readonly int id = ++nextId;

        public virtual string name { get => objectName; set => objectName = value; }
        public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && destroyed);
        public override int GetHashCode() => id;

        // Unity's null rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        /// <summary>Destroys the object at the end of the current frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj) Host.destroyQueue.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Host.DestroyNow(obj);
        }

        // There is one scene and it is never unloaded, so every object stays anyway.
        public static void DontDestroyOnLoad(Object target) { }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (var go in Host.objects.ToArray())
                if (!go.destroyed && (includeInactive || go.activeInHierarchy))
                {
                    if (go is T t) found.Add(t);
                    foreach (var c in go.components) if (c is T ct) found.Add(ct);
                }
            return found.ToArray();
        }

        private static Object Clone(Object original, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so) return ScriptableObject.Copy(so);
            var srcRoot = original is Component comp ? comp.gameObject : original as GameObject;
            if (srcRoot == null) throw new ArgumentException("Cannot instantiate " + original.GetType().Name);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneObject(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            Func<Object, Object> remap = o => map.TryGetValue(o, out var m) ? m : o;
            foreach (var (src, dst) in pairs) Serializer.CopyFields(src, dst, remap);

            // The clone starts where the original is in the world; under a parent its values
            // become local to the parent.
            var t = root.transform;
            var src0 = srcRoot.transform;
            t.SetLocal(src0.position, src0.rotation, src0.lossyScale);
            if (parent != null) t.Attach(parent, false);
            if (root.activeInHierarchy) Host.Activate(root);
            return map[original];
        }

        private static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform);
            dst.tag = src.tag;
            dst.activeFlag = src.activeSelf;
            dst.transform.SetLocal(src.transform.localPosition, src.transform.localRotation, src.transform.localScale);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = dst.Attach(c.GetType());
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children)
                CloneObject(child.gameObject, map, pairs).transform.Attach(dst.transform, false);
            return dst;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        private string tagName = "Untagged";

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.go = this;
            transform = t;
            components.Add(t);
            Host.objects.Add(this);
        }

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is taken as a tag here, and null becomes "Untagged"; Unity throws when the
        /// tag is not defined in the project.
        /// </summary>
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public bool CompareTag(string tag) => tagName == tag;

        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            bool now = activeInHierarchy;
            if (!was && now) Host.Activate(this);
            else if (was && !now) Host.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                // As in Unity, a RectTransform takes the place of the plain Transform.
                var rect = new RectTransform { go = this };
                rect.TakeOver(transform);
                components[0] = transform = rect;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = Attach(type);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.Activate();
            return c;
        }

        /// <summary>
        /// Unlike Unity, [RequireComponent] and [DisallowMultipleComponent] on the type are not
        /// looked at here, so no required component is added along with it and a second copy of the
        /// same type is allowed.
        /// </summary>
        internal Component Attach(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
                throw new ArgumentException("AddComponent: cannot add " + type.Name);
            var c = (Component)Serializer.New(type);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) =>
            Descend(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Descend(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        // Depth first from this object, skipping inactive objects unless asked for.
        private IEnumerable<GameObject> Descend(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Descend(includeInactive))
                    yield return g;
        }

        /// <summary>Finds an active object by name.</summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        /// <summary>
        /// Only the getter is overridden, so setting name on a component stores it on the component
        /// itself and the getter still returns the game object's name; in Unity, setting a
        /// component's name renames its game object.
        /// </summary>
        public override string name => go.name;
        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && !destroyed && go.activeInHierarchy) mb.EnabledChanged();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !destroyed && go.activeInHierarchy;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Serializer.New(type);
            so.name = "";
            so.Awaken();
            return so;
        }

        internal static ScriptableObject Copy(ScriptableObject original)
        {
            var so = (ScriptableObject)Serializer.New(original.GetType());
            Serializer.CopyFields(original, so, o => o);
            so.name = original.name + "(Clone)";
            so.Awaken();
            return so;
        }

        private void Awaken()
        {
            Messages.Call(this, "Awake");
            Messages.Call(this, "OnEnable");
        }
    }

    // Inspector and editor attributes: they only mark code here (SerializeField also drives copying and JSON).
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute(float height) { }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
