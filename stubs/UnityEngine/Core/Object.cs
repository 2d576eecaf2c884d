// Stand-in for the Unity engine's base object (UnityEngine.Object): a name, null when destroyed, Destroy at the end of
// the frame, DontDestroyOnLoad, Instantiate (a copy of the whole tree) and FindObjectOfType(s) over live active objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects compare equal to null, and finding by type searches only the components of
    /// live, active objects. So FindObjectsOfType(typeof(GameObject)) gives an empty array here,
    /// unlike Unity, which returns the active GameObjects.
    /// </summary>
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null)
                    return c.m_GameObject.name;
                return m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null)
                    c.m_GameObject.name = value;
                else
                    m_Name = value;
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // a destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull) return true;
            if (yNull) return x.destroyed;
            if (xNull) return y.destroyed;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return exists != null; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target == null) return;
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, null, false, new Vector3(), Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent, false, new Vector3(), Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Instantiate(original, null, true, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.IsLive || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        found.Add(c);
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            T[] typed = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                typed[i] = (T)all[i];
            return typed;
        }
    }
}
