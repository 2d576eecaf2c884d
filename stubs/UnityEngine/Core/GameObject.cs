// Stand-in for the Unity engine's GameObject (UnityEngine.GameObject): components, active state, tag, Find by name
// or path among live active objects, FindGameObject(s)WithTag. A placeholder (scene or prefab content that is not in
// the project) adds a blank component when asked for one it does not have.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform m_Transform;
        bool m_Active = true;
        string m_Tag = "Untagged";

        // asset: a root that is in no scene (prefab); registered: in Engine.objects (live)
        internal bool asset;
        internal bool registered;
        internal bool placeholder;
        internal bool dontDestroy;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        // objects of a scene being built and assets stand for scene or prefab content: they get a RectTransform,
        // which serves both
        internal GameObject(string name, bool asset)
            : this(name, asset, Engine.building || asset ? new RectTransform() : new Transform()) { }

        internal GameObject(string name, bool asset, Transform transform)
        {
            this.name = name;
            this.asset = asset;
            m_Transform = transform;
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!asset)
            {
                registered = true;
                Engine.objects.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return m_Transform; } }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy); }
        }

        // obsolete in Unity; reads activeInHierarchy
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        // live: in the loaded scene or kept across scenes (its root is not an asset)
        internal bool IsLive
        {
            get
            {
                Transform t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return !t.gameObject.asset && t.gameObject.registered && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.Refresh(this);
        }

        internal void SetActiveQuiet(bool value) { m_Active = value; }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Engine.NewComponent(this, type);
            Engine.Added(c);
            return c;
        }

        internal Component Find(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            return null;
        }

        // a placeholder gets a blank component of a type it is asked for and does not have
        internal Component FindOrAdd(Type type)
        {
            Component c = Find(type);
            if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
                c = AddComponent(type);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)FindOrAdd(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            Component c = FindInChildren(typeof(T));
            if (c == null)
                c = FindOrAdd(typeof(T));
            return (T)(object)c;
        }

        internal Component FindInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = Find(type);
            if (c != null) return c;
            foreach (Transform child in m_Transform.children.ToArray())
            {
                c = child.gameObject.FindInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                Component c = t.gameObject.Find(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                bool fromRoot = name.StartsWith("/");
                string[] parts = name.TrimStart('/').Split('/');
                string rest = string.Join("/", parts, 1, parts.Length - 1);
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.name != parts[0] || !go.IsLive || (fromRoot && go.m_Transform.m_Parent != null)) continue;
                    Transform t = go.m_Transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.name == name && go.IsLive && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.objects.ToArray())
                if (go.m_Tag == tag && go.IsLive && go.activeInHierarchy)
                    found.Add(go);
            return found.ToArray();
        }
    }
}
