// Stands in for the Unity player loop: frames, lifecycle callbacks, Invoke, coroutines, deferred Destroy, cloning, and the host's scene helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Example")]

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal string mName;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal float mResume;
        internal int mFrame;
        internal bool mDone;
    }

    public static class EngineHost
    {
        class Inv { public MonoBehaviour mb; public string name; public float due, rate; }

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, Object> sPrefabs = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<Object> sDoomed = new List<Object>();
        static readonly List<Inv> sInvokes = new List<Inv>();
        static readonly List<Coroutine> sRoutines = new List<Coroutine>();
        static readonly object NextFrame = new object();
        static int sSuspend, sFrame;

        public static string ResourcesFolder = AppContext.BaseDirectory + "Resources";

        public static void Step(float dt = 0.05f)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Time.time += Time.deltaTime;
            sFrame++;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject g in GameObject.sLive.ToArray())
                foreach (Component c in g.mComps) if (c is MonoBehaviour m && m.mLive) live.Add(m);
            foreach (MonoBehaviour m in live)
                if (m.mLive && !m.mStarted) { m.mStarted = true; Call(m, "Start"); }
            // Step never calls LateUpdate, which Unity calls after every Update in the frame.
            foreach (MonoBehaviour m in live) if (m.mLive && m.mStarted) Call(m, "Update");
            // FixedUpdate runs exactly once per Step, after Update; Unity runs it on its own fixed
            // timestep before Update, zero or more times per frame.
            foreach (MonoBehaviour m in live) if (m.mLive && m.mStarted) Call(m, "FixedUpdate");
            foreach (Inv i in sInvokes.ToArray())
            {
                if (i.mb.mDestroyed) { sInvokes.Remove(i); continue; }
                if (Time.time + 1e-4f < i.due) continue;
                if (i.rate < 0) sInvokes.Remove(i); else i.due += Math.Max(i.rate, 1e-4f);
                Call(i.mb, i.name);
            }
            foreach (Coroutine c in sRoutines.ToArray()) Advance(c);
            sRoutines.RemoveAll(c => c.mDone);
            FlushDestroy();
        }

        public static void Run(float seconds, float dt = 0.05f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
        }

        public static void Reset()
        {
            foreach (GameObject g in GameObject.sLive.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            FlushDestroy();
            GameObject.sLive.Clear();
            sPrefabs.Clear(); sInvokes.Clear(); sRoutines.Clear(); sDoomed.Clear();
            AndroidJavaClass.sClasses.Clear();
            PlayerPrefs.sInts.Clear();
            Time.time = 0; Time.deltaTime = Time.unscaledDeltaTime = 0; Time.timeScale = 1; sFrame = 0;
        }

        public static void RegisterPrefab(string path, Object obj)
        {
            GameObject g = obj is Component c ? c.gameObject : obj as GameObject;
            if (g != null) { g.mAsset = true; SyncTree(g); }
            sPrefabs[path] = obj;
        }

        internal static Object LoadPrefab(string path)
        {
            Object o;
            return sPrefabs.TryGetValue(path, out o) ? o : null;
        }

        public static void Click(GameObject go) { Touch(go, "OnClick", null); }
        public static void Press(GameObject go, bool down) { Touch(go, "OnPress", down); }
        public static void Drag(GameObject go, Vector2 delta) { Touch(go, "OnDrag", delta); }

        static void Touch(GameObject go, string msg, object arg)
        {
            Collider col = go.GetComponent<Collider>();
            if (go.activeInHierarchy && (col == null || col.enabled)) go.SendMessage(msg, arg, false);
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void Quit() { Broadcast("OnApplicationQuit", null); }

        static void Broadcast(string msg, object arg)
        {
            foreach (GameObject g in GameObject.sLive.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.mComps.ToArray()) if (c is MonoBehaviour) Call(c, msg, arg);
        }

        // ---- lifecycle ----
        internal static void Sync(Component c)
        {
            if (sSuspend > 0 || c.mDestroyed) return;
            bool active = c.mGo.activeInHierarchy;
            if (active && !c.mAwoken) { c.mAwoken = true; Call(c, "Awake"); if (c.mDestroyed) return; active = c.mGo.activeInHierarchy; }
            bool on = active && c.IsOn;
            if (on && !c.mLive) { c.mLive = true; Call(c, "OnEnable"); }
            else if (!on && c.mLive)
            {
                c.mLive = false;
                Call(c, "OnDisable");
                if (!active && c is MonoBehaviour m) StopAll(m);
            }
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (Component c in g.mComps.ToArray()) Sync(c);
            foreach (Transform t in g.transform.mChildren.ToArray()) SyncTree(t.gameObject);
        }

        static void StopAll(MonoBehaviour m)
        {
            foreach (Coroutine r in m.mRoutines) r.mDone = true;
            m.mRoutines.Clear();
        }

        internal static void QueueDestroy(Object o) { if (!sDoomed.Contains(o)) sDoomed.Add(o); }

        static void FlushDestroy()
        {
            while (sDoomed.Count > 0)
            {
                Object[] doomed = sDoomed.ToArray();
                sDoomed.Clear();
                foreach (Object o in doomed) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.mDestroyed) return;
            if (o is GameObject g)
            {
                foreach (Transform t in g.transform.mChildren.ToArray()) DestroyNow(t.gameObject);
                foreach (Component c in g.mComps.ToArray()) Kill(c);
                g.mDestroyed = true;
                Transform p = g.transform.parent;
                if (!ReferenceEquals(p, null)) p.mChildren.Remove(g.transform);
                GameObject.sLive.Remove(g);
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c) { Kill(c); c.mGo.mComps.Remove(c); }
            else o.mDestroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.mLive) { c.mLive = false; Call(c, "OnDisable"); }
            if (c.mAwoken) Call(c, "OnDestroy");
            c.mDestroyed = true;
            if (c is MonoBehaviour m) StopAll(m);
        }

        // ---- reflection calls ----
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (sMethods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(All))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
            sMethods[(type, name)] = m;
            return m;
        }

        static object Call(Component c, string name, object arg = null)
        {
            try { return CallMethod(c, name, arg); }
            catch (Exception e) { Debug.LogError(e); return null; }
        }

        internal static object CallMethod(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
        }

        // ---- invoke and coroutines ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            sInvokes.Add(new Inv { mb = mb, name = name, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            sInvokes.RemoveAll(i => i.mb == mb && i.name == name);
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e, string name)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { mOwner = mb, mName = name };
            c.mStack.Push(e);
            mb.mRoutines.Add(c);
            sRoutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.mDone || c.mFrame == sFrame && c.mWait != null) return;
            if (c.mOwner.mDestroyed) { c.mDone = true; return; }
            object w = c.mWait;
            if (w is WaitForSeconds && Time.time + 1e-4f < c.mResume || w is WWW www && !www.isDone
                || w is Coroutine r && !r.mDone) return;
            c.mFrame = sFrame;
            while (true)
            {
                IEnumerator top = c.mStack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); c.mStack.Clear(); c.mStack.Push(top); more = false; }
                if (!more)
                {
                    c.mStack.Pop();
                    if (c.mStack.Count == 0)
                    {
                        c.mDone = true;
                        c.mOwner.mRoutines.Remove(c);
                        foreach (Coroutine w2 in sRoutines.ToArray()) if (w2.mWait == c) Advance(w2);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator inner) { c.mStack.Push(inner); continue; }
                c.mWait = y ?? NextFrame;
                if (y is WaitForSeconds s) c.mResume = Time.time + s.mSeconds;
                return;
            }
        }

        // ---- cloning ----
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (src == null)
            {
                // The loop below stops before the fields declared on Object, so the copy has no
                // name and gets a fresh id; Unity names it after the original with "(Clone)"
                // added.
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(All)) f.SetValue(copy, f.GetValue(original));
                copy.mId = Object.NextId();
                return copy;
            }
            List<Component> pairs = new List<Component>();
            sSuspend++;
            GameObject root;
            try
            {
                root = CloneGo(src, map, pairs);
                root.name = src.name + "(Clone)";
                for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            }
            finally { sSuspend--; }
            SyncTree(root);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneGo(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.mActiveSelf = src.activeSelf;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            g.transform.localEulerAngles = src.transform.localEulerAngles;
            foreach (Component c in src.mComps)
            {
                if (c is Transform || c.mDestroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.mGo = g;
                g.mComps.Add(n);
                if (c is Behaviour b) ((Behaviour)n).mEnabled = b.enabled;
                map[c] = n;
                pairs.Add(c); pairs.Add(n);
            }
            foreach (Transform t in src.transform.mChildren)
            {
                if (t.gameObject.mAsset) continue; // a prefab the original refers to: shared, as Unity does
                GameObject child = CloneGo(t.gameObject, map, pairs);
                child.transform.SetParentRaw(g.transform);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Copies every instance field that is neither readonly nor a delegate, private
            // non-serialized ones included; Unity's Instantiate copies only serialized fields.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            object r;
            if (v is Object) return map.TryGetValue(v, out r) ? r : v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) n.Add(Remap(e, map));
                return n;
            }
            // Any other reference, such as a dictionary or a plain class object, is shared by the
            // original and the clone; Unity gives the clone its own copy of fields of serializable
            // classes.
            return v;
        }

        // ---- prefab-like builder ----
        public static T Build<T>(string name, int listCount = 3, bool asset = false) where T : Component
        {
            GameObject go = new GameObject(name);
            go.mAsset = asset;
            T comp;
            sSuspend++;
            try
            {
                comp = (T)go.AddComponent(typeof(T));
                Fill(comp, listCount, 0, new HashSet<Type>());
            }
            finally { sSuspend--; }
            SyncTree(go);
            return comp;
        }

        static bool IsRef(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static void Fill(Component c, int n, int depth, HashSet<Type> path)
        {
            path.Add(c.GetType());
            Assembly engine = typeof(Object).Assembly;
            for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(c);
                    if (IsRef(ft))
                    {
                        if ((Object)v == null) f.SetValue(c, Make(ft, f.Name, c.transform, n, depth, path));
                    }
                    else if (ft.IsArray && (IsRef(ft.GetElementType()) || ft.GetElementType() == typeof(string)))
                    {
                        if (v != null && ((Array)v).Length > 0) continue;
                        Array a = Array.CreateInstance(ft.GetElementType(), n);
                        for (int i = 0; i < n; i++) a.SetValue(Item(ft.GetElementType(), f.Name + i, c.transform, n, depth, path), i);
                        f.SetValue(c, a);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
                        && (IsRef(ft.GetGenericArguments()[0]) || ft.GetGenericArguments()[0] == typeof(string)))
                    {
                        IList l = (IList)v ?? (IList)Activator.CreateInstance(ft);
                        if (l.Count > 0) continue;
                        for (int i = 0; i < n; i++) l.Add(Item(ft.GetGenericArguments()[0], f.Name + i, c.transform, n, depth, path));
                        f.SetValue(c, l);
                    }
                }
            path.Remove(c.GetType());
        }

        static object Item(Type t, string name, Transform parent, int n, int depth, HashSet<Type> path)
        {
            return t == typeof(string) ? (object)string.Empty : Make(t, name, parent, n, depth, path);
        }

        static Object Make(Type t, string name, Transform parent, int n, int depth, HashSet<Type> path)
        {
            if (path.Contains(t))
                for (Transform p = parent; p != null; p = p.parent)
                    if (p.gameObject.GetComponent(t) != null) return p.gameObject.GetComponent(t);
            GameObject g = new GameObject(name);
            if (t == typeof(UIAtlas)) { g.mAsset = true; return g.AddComponent(t); }
            g.transform.SetParentRaw(parent);
            if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0) g.mAsset = true;
            if (t == typeof(GameObject)) return g;
            if (t == typeof(Transform)) return g.transform;
            Component c = g.AddComponent(t);
            if (t.Assembly != typeof(Object).Assembly && depth < 4 && !path.Contains(t)) Fill(c, n, depth + 1, path);
            return c;
        }
    }
}
