// Stand-in for UnityEngine.GameObject, Component and Behaviour (engine not rebuilt): components, activation
// (drives Awake/OnEnable/OnDisable of MonoBehaviours), tags, Find, SendMessage/BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, isAsset, dontDestroy;
        readonly Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            objName = name ?? "";
            tr = new Transform { go = this };
            comps.Add(tr);
            isAsset = StandInPlayer.buildingAsset > 0;
            if (!isAsset) StandInPlayer.objects.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool CompareTag(string t) => tag == t;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = tr; t != null; t = t.parentT) if (!t.go.selfActive) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            selfActive = value;
            SyncTree();
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive) =>
            includeInactive || activeInHierarchy ? Subtree(includeInactive) : Enumerable.Empty<GameObject>();

        IEnumerable<GameObject> Subtree(bool includeInactive)
        {
            if (!includeInactive && !selfActive) yield break;
            yield return this;
            foreach (var c in tr.children.ToArray())
                foreach (var g in c.go.Subtree(includeInactive)) yield return g;
        }

        internal void SyncTree()
        {
            if (StandInPlayer.defer > 0 || isAsset) return;
            foreach (var g in Tree(true).ToArray())
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb) mb.Sync();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (c is MonoBehaviour mb) mb.Sync();
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentsInParent<T>(false).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy) r.AddRange(t.go.comps.OfType<T>());
            return r.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var g in StandInPlayer.objects.ToArray())
                    if (g.tr.parentT == null && g.name == parts[0] && g.activeInHierarchy)
                    {
                        var f = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
                        if (f != null && f.go.activeInHierarchy) return f.go;
                    }
                return null;
            }
            return StandInPlayer.objects.ToArray().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        /// <summary>
        /// A tag that was never defined yields an empty array here, so FindWithTag and
        /// FindGameObjectWithTag return null for it, whereas Unity throws a UnityException for an
        /// undefined tag in all three.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => StandInPlayer.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Report(Deliver(methodName, value), methodName, options);

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            bool any = false;
            foreach (var g in Tree(false).ToArray()) any |= g.Deliver(methodName, null);
            Report(any, methodName, options);
        }

        bool Deliver(string method, object value)
        {
            bool any = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= mb.Message(method, value, true);
            return any;
        }
        void Report(bool any, string method, SendMessageOptions o)
        {
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            var tree = Tree(true).ToArray();
            foreach (var g in tree)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb) mb.Shutdown(false);
            foreach (var g in tree)
                foreach (var c in g.comps.ToArray())
                    if (c is MonoBehaviour mb) mb.Shutdown(true);
            tr.SetParentRaw(null);
            foreach (var g in tree)
            {
                foreach (var c in g.comps) c.destroyed = true;
                g.destroyed = true;
            }
            StandInPlayer.objects.RemoveAll(g => g.destroyed);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; }
        public bool CompareTag(string t) => go.tag == t;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (this is MonoBehaviour mb) { mb.Shutdown(false); mb.Shutdown(true); }
            go?.comps.RemoveAll(c => ReferenceEquals(c, this));
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (this is MonoBehaviour mb && go != null && !go.isAsset && StandInPlayer.defer == 0) mb.Sync();
            }
        }
        public bool isActiveAndEnabled => on && go != null && go.activeInHierarchy;
    }
}
