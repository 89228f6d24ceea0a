// Stands in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;
        internal int mId = NextId();
        string mName;
        internal bool mDestroyed;

        internal static int NextId() { return System.Threading.Interlocked.Increment(ref sNextId); }
        public virtual string name { get { return mName; } set { mName = value; } }
        public int GetInstanceID() { return mId; }
        public override int GetHashCode() { return mId; }
        public override bool Equals(object other)
        {
            if (other == null) return mDestroyed;
            Object o = other as Object;
            if (ReferenceEquals(o, null)) return false;
            return this == o;
        }
        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { if (!Dead(obj)) EngineHost.QueueDestroy(obj); }
        public static Object Instantiate(Object original) { return EngineHost.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class Component : Object
    {
        internal GameObject mGo;
        internal bool mAwoken, mStarted, mLive;
        public GameObject gameObject { get { return mGo; } }
        public Transform transform { get { return mGo.transform; } }
        public override string name { get { return mGo.name; } set { mGo.name = value; } }
        public T GetComponent<T>() { return mGo.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return mGo.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value) { mGo.SendMessage(methodName, value); }
        internal virtual bool IsOn { get { return true; } }
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get { return mEnabled; }
            set { if (mEnabled == value) return; mEnabled = value; if (mGo != null) EngineHost.Sync(this); }
        }
        internal override bool IsOn { get { return mEnabled; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sLive = new List<GameObject>();
        internal readonly List<Component> mComps = new List<Component>();
        readonly Transform mTransform;
        internal bool mActiveSelf = true, mAsset;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGo = this;
            mComps.Add(mTransform);
            sLive.Add(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return mActiveSelf && !mAsset && (ReferenceEquals(mTransform.parent, null) || mTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            mActiveSelf = value;
            EngineHost.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            Component c = (Component)Activator.CreateInstance(t, true);
            c.mGo = this;
            mComps.Add(c);
            EngineHost.Sync(c);
            return c;
        }

        internal Component GetComponent(Type t)
        {
            foreach (Component c in mComps) if (!c.mDestroyed && t.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComps) if (!c.mDestroyed && c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in mComps) if (!c.mDestroyed && c is T) found.Add((T)(object)c);
            foreach (Transform ch in mTransform.mChildren) ch.gameObject.Collect(found);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, true); }

        internal void SendMessage(string methodName, object value, bool requireReceiver)
        {
            bool found = false;
            foreach (Component c in mComps.ToArray())
                if (!c.mDestroyed && EngineHost.Find(c.GetType(), methodName) != null)
                {
                    found = true;
                    EngineHost.CallMethod(c, methodName, value);
                }
            if (!found && requireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        public static GameObject Find(string name)
        {
            // The whole string is compared with each object's name, so a path containing '/' is
            // not followed; Unity's GameObject.Find walks such a path through the hierarchy.
            foreach (GameObject g in sLive) if (g.name == name && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform mParent;
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition, localScale = Vector3.one;
        internal Vector3 localEulerAngles;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent == value) return;
                bool wasActive = gameObject.activeInHierarchy;
                if (!ReferenceEquals(mParent, null)) mParent.mChildren.Remove(this);
                // Only the links change: localPosition, localScale and rotation stay as they were,
                // so the world position moves; Unity's parent setter keeps the world position.
                mParent = value;
                if (!ReferenceEquals(value, null)) value.mChildren.Add(this);
                if (wasActive != gameObject.activeInHierarchy) EngineHost.SyncTree(gameObject);
            }
        }

        internal void SetParentRaw(Transform p) { mParent = p; p.mChildren.Add(this); }

        public int childCount { get { return mChildren.Count; } }
        public IEnumerator GetEnumerator() { return mChildren.ToArray().GetEnumerator(); }

        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.mChildren.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Adds the angles to localEulerAngles one component at a time; Unity composes the rotation
        /// in local space, so results differ once more than one axis turns.
        /// </summary>
        public void Rotate(Vector3 eulerAngles) { localEulerAngles = Vector3.Add(localEulerAngles, eulerAngles, 1f); }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> mRoutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = EngineHost.CallMethod(this, methodName, value) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return EngineHost.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in mRoutines) if (c.mName == methodName) c.mDone = true;
            mRoutines.RemoveAll(c => c.mDone);
        }
        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
    }
}
