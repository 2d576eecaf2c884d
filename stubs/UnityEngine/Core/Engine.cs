// Stand-in for the Unity engine's player loop (no public Unity type): the live objects and scripts, the frame order,
// message callbacks found by reflection, coroutines, Invoke, pending destroys, scene loads, Instantiate's copy of a
// tree, and the inspector defaults that scene and prefab content would have given. Host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string currentScene = "";
        internal static string pendingScene;
        internal static bool building;
        static bool sceneDefaults;
        internal static int frameCount;
        static double fixedTime;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // ---- the frame ----

        internal static void Frame()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 s of game time, scaled by timeScale (0.5 gives 1/120
            // s); Unity measures the real time between frames.
            Time.frameDelta = 1f / 60f * Time.timeScale;
            Time.now += Time.frameDelta;
            Input.BeginFrame();

            // (1) Start before each script's first Update
            for (int i = 0; i < scripts.Count; i++)
            {
                MonoBehaviour mb = scripts[i];
                if (mb.started || !mb.onEnabled || mb.destroyed) continue;
                mb.started = true;
                IEnumerator routine = Call(mb, "Start") as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, null);
            }

            // (2) FixedUpdate for each fixed step of game time, then the coroutines that wait for it
            while (fixedTime + Time.fixedDeltaTime <= Time.now + 1E-06)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                Time.inFixed = false;
                foreach (Coroutine co in coroutines.ToArray())
                    if (co.wait is WaitForFixedUpdate && !co.stopped) co.Step();
            }

            // (3)
            CallAll("Update");

            // (4) coroutines whose wait is over
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || co.done || co.waitFrame >= frameCount) continue;
                object w = co.wait;
                if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || w is Coroutine) continue;
                if (w is WaitForSeconds && Time.now < co.waitUntil) continue;
                co.Step();
            }

            // (5) Invoke / InvokeRepeating that are due
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > Time.now + 1E-06 || !invokes.Contains(inv)) continue;
                if (inv.owner == null)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (inv.repeat > 0f) inv.due += inv.repeat;
                else invokes.Remove(inv);
                CallMethod(inv.owner, inv.methodName, null, false);
            }

            // (6)
            CallAll("LateUpdate");

            // (7)
            foreach (Coroutine co in coroutines.ToArray())
                if (co.wait is WaitForEndOfFrame && !co.stopped) co.Step();

            // (8) destroys that are due
            while (true)
            {
                int i = destroys.FindIndex(d => d.Value <= Time.now + 1E-06);
                if (i < 0) break;
                Object obj = destroys[i].Key;
                destroys.RemoveAt(i);
                DestroyNow(obj);
            }

            // (9)
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in scripts.ToArray())
                if (mb.started && mb.onEnabled && !mb.destroyed)
                    Call(mb, message);
        }

        // ---- callbacks ----

        static MethodInfo Method(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        // a message callback: nothing when the script has no such method; an exception is logged
        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = Method(mb.GetType(), message, 0);
            return m == null ? null : Invoke(mb, m, null);
        }

        internal static void Send(MonoBehaviour mb, string message, object arg)
        {
            MethodInfo m = arg == null ? null : Method(mb.GetType(), message, 1);
            if (m != null) Invoke(mb, m, new object[] { arg });
            else Call(mb, message);
        }

        // a method called by name (Invoke, StartCoroutine(string)): Unity logs when there is none
        internal static object CallMethod(MonoBehaviour mb, string methodName, object[] args, bool coroutine)
        {
            MethodInfo m = Method(mb.GetType(), methodName, args == null ? 0 : args.Length);
            if (m == null)
            {
                if (coroutine) Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                else Debug.LogError("Trying to Invoke method: " + mb.GetType().FullName + "." + methodName + " couldn't be called.");
                return null;
            }
            return Invoke(mb, m, args);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
                return null;
            }
        }

        // brings the callbacks of one object (and its children) up to date with its active state
        internal static void Refresh(GameObject go)
        {
            RefreshOne(go);
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        static void RefreshOne(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null) RefreshScript(mb);
            }
        }

        internal static void RefreshScript(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (building || mb.destroyed || go.destroyed) return;
            bool active = go.IsLive && go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
                active = !mb.destroyed && go.IsLive && go.activeInHierarchy;
            }
            bool on = active && mb.enabled && !mb.destroyed;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            // deactivating the object stops its coroutines
            if (!active) mb.StopAllCoroutines();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.gameObject.IsLive || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = mb, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        // ---- objects and components ----

        internal static Component NewComponent(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.components.Add(c);
            // content that stands for a scene or prefab gets the inspector's defaults
            if (go.placeholder && !building) ApplyDefaults(c, 0);
            return c;
        }

        // a component has been added by AddComponent: a live script gets its callbacks now
        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !c.gameObject.registered) return;
            scripts.Add(mb);
            RefreshScript(mb);
        }

        internal static GameObject NewAsset(string name)
        {
            GameObject go = new GameObject(name, true);
            go.placeholder = true;
            return go;
        }

        internal static Transform NewChild(Transform parent, string name)
        {
            bool live = parent.gameObject.IsLive;
            GameObject go = new GameObject(name, !live, parent is RectTransform ? new RectTransform() : new Transform());
            go.asset = false;
            go.placeholder = true;
            go.transform.SetParent(parent, false);
            return go.transform;
        }

        // after SetParent: an asset tree put under a live object becomes live; active states may have changed
        internal static void Reparented(GameObject go)
        {
            if (go.IsLive && !go.registered) Register(go);
            Refresh(go);
        }

        static void Register(GameObject go)
        {
            if (!go.registered)
            {
                go.registered = true;
                objects.Add(go);
                foreach (Component c in go.components)
                    if (c is MonoBehaviour) scripts.Add((MonoBehaviour)c);
            }
            foreach (Transform child in go.transform.children)
                Register(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyTree(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.children.Remove(go.transform);
                go.transform.m_Parent = null;
                return;
            }
            Component c = (Component)obj;
            if (c is Transform) return;
            DestroyComponent(c);
            c.gameObject.components.Remove(c);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mb.destroyed)
            {
                if (mb.onEnabled)
                {
                    mb.onEnabled = false;
                    Call(mb, "OnDisable");
                }
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.owner == mb);
                scripts.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- scenes ----

        internal static void LoadScene(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.m_Parent == null && !go.dontDestroy)
                    DestroyNow(go);
            destroys.RemoveAll(d => d.Key == null);
            currentScene = name;
            int first = objects.Count;
            building = true;
            try
            {
                build();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            // A camera tagged MainCamera is added to every loaded scene here; in Unity a scene has
            // a camera only if its content holds one.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // behind everything the game puts in front (a shot ball at z -7 carries the Shockwave bomb 4 nearer still)
            cam.transform.position = new Vector3(0f, 0f, -20f);
            building = false;
            List<GameObject> built = objects.GetRange(first, objects.Count - first);
            foreach (GameObject go in built) go.placeholder = true;
            sceneDefaults = true;
            foreach (GameObject go in built)
                foreach (Component c in go.components.ToArray())
                    ApplyDefaults(c, 0);
            sceneDefaults = false;
            foreach (GameObject go in built)
                if (!go.destroyed) RefreshOne(go);
        }

        // ---- inspector defaults ----

        static bool IsGameScript(Type t)
        {
            return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Engine).Assembly;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && (t.Namespace == null || !t.Namespace.StartsWith("System."))
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // every serialized field of a game script (or of a [Serializable] class it holds) that is still null
        // gets what the serializer would give it
        internal static void ApplyDefaults(object target, int depth)
        {
            // Classes nested past depth 6 keep their nulls here; Unity's serializer stops at a
            // depth of 10 instead.
            if (depth > 6) return;
            Type type = target.GetType();
            if (target is Object && !IsGameScript(type)) return;
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f)) continue;
                    object value = f.GetValue(target);
                    if (value == null)
                    {
                        value = DefaultFor(f.FieldType, f.Name, depth);
                        if (value != null) f.SetValue(target, value);
                    }
                    else if (IsSerializableClass(value.GetType()))
                        ApplyDefaults(value, depth + 1);
                }
            }
        }

        static object DefaultFor(Type ft, string name, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            // Gives a blank new object or asset for an unset reference; Unity's serializer leaves
            // such a reference None.
            if (typeof(Object).IsAssignableFrom(ft)) return BlankFor(ft, name, depth);
            if (IsSerializableClass(ft))
            {
                object o = Activator.CreateInstance(ft, true);
                ApplyDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        static object BlankFor(Type ft, string name, int depth)
        {
            // An unset field of a game script type takes the first live script of that type found;
            // Unity would leave it None.
            if (IsGameScript(ft))
                foreach (GameObject go in objects)
                    if (!go.destroyed && go.IsLive)
                    {
                        Component live = go.Find(ft);
                        if (live != null) return live;
                    }
            // a scene script's field of a script type that the scene does not hold is None there (run-time state)
            if (IsGameScript(ft) && sceneDefaults && depth == 0) return null;
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject)) return NewAsset(name);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                GameObject go = NewAsset(name);
                if (ft.IsAssignableFrom(go.transform.GetType())) return go.transform;
                if (typeof(Transform).IsAssignableFrom(ft)) return null;
                Component c = (Component)Activator.CreateInstance(ft, true);
                c.m_GameObject = go;
                go.components.Add(c);
                if (depth < 2) ApplyDefaults(c, depth + 1);
                return c;
            }
            Object asset = (Object)Activator.CreateInstance(ft, true);
            asset.name = name;
            return asset;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool atPlace, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(src, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            if (parent != null)
            {
                // keeps the original's local values under the new parent
                copy.transform.m_Parent = parent;
                parent.children.Add(copy.transform);
            }
            else if (atPlace)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            else
            {
                copy.transform.position = src.transform.position;
                copy.transform.rotation = src.transform.rotation;
                copy.transform.localScale = src.transform.lossyScale;
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
                if (pair.Value.gameObject.placeholder) ApplyDefaults(pair.Value, 0);
            // the copy is live unless it was put under an asset
            copy.asset = false;
            if (copy.IsLive || (parent == null))
            {
                Register(copy);
                if (!building) Refresh(copy);
            }
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            // made as an asset so that it stays out of the live lists until it is complete
            Transform t = src.transform;
            GameObject go = new GameObject(src.name, true, t is RectTransform ? new RectTransform() : new Transform());
            map[src] = go;
            map[t] = go.transform;
            go.placeholder = src.placeholder;
            go.tag = src.tag;
            go.SetActiveQuiet(src.activeSelf);
            CopyFields(t, go.transform, map, typeof(Component));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in t.children)
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.asset = false;
                cc.transform.m_Parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            CopyFields(from, to, map, typeof(MonoBehaviour));
            Behaviour b = from as Behaviour;
            if (b != null) ((Behaviour)to).SetEnabledQuiet(b.enabled);
        }

        // copies the fields declared below `stop` (the engine's own state stays the copy's)
        static void CopyFields(object from, object to, Dictionary<object, object> map, Type stop)
        {
            for (Type t = from.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                // Copies every instance field, serialized or not; Unity's Instantiate copies only
                // serialized fields, so there a private unserialized field gets the value its
                // initializer gives.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && (f.Name == "m_Parent" || f.Name == "children")) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        // a reference into the copied tree points at its copy; lists, arrays and the engine's or the game's own
        // [Serializable] data are copied, not shared
        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            object mapped;
            if (map.TryGetValue(v, out mapped)) return mapped;
            Type t = v.GetType();
            if (v is Object || v is string || t.IsValueType) return v;
            Delegate d = v as Delegate;
            if (d != null)
            {
                // A single-target delegate aimed into the copied tree is rebound to the copy;
                // Unity does not serialize plain C# delegates, so its clone does not keep them.
                if (d.Target != null && map.TryGetValue(d.Target, out mapped) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
                return v;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (t.Assembly == typeof(Engine).Assembly || IsSerializableClass(t))
            {
                object o = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = o;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(o, CopyValue(f.GetValue(v), map));
                return o;
            }
            return v;
        }
    }
}
