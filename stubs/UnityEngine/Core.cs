// Plain headless stand-in for Unity's API: Object, GameObject, Component, Transform, MonoBehaviour and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId;
        internal int m_InstanceId = ++s_NextId;
        internal bool m_Destroyed;
        internal string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value ?? "";
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_InstanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The delay t is ignored in this stub: the object is only queued and is destroyed when
        /// FlushDestroys runs at the end of a Tick. Unity instead waits t seconds before destroying
        /// it.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.RequestDestroy(obj);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false);
        public static Object Instantiate(Object original) => Clone(original, null, true);

        static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.m_InstanceId = ++s_NextId;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject go = CloneTree(srcGo, map);
            foreach (var pair in map.ToList())
                if (pair.Value is Component c) Remap(c, map);
            go.m_Name = srcGo.m_Name + "(Clone)";
            go.m_DontDestroy = false;
            Transform t = go.transform, st = srcGo.transform;
            t.m_Parent = null;
            EngineLoop.AddRoot(t);
            t.localPosition = worldStays ? st.position : st.localPosition;
            t.localScale = st.localScale;
            if (parent != null) t.SetParentInternal(parent, worldStays);
            EngineLoop.Activate(go);
            return original is Component oc ? map[oc] : go;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = (GameObject)src.MemberwiseClone();
            go.m_InstanceId = ++s_NextId;
            go.m_Components = new List<Component>();
            map[src] = go;
            foreach (Component comp in src.m_Components)
            {
                if (IsNull(comp)) continue;
                // In this stub, MemberwiseClone copies every field of the component, private and
                // unserialized ones included, and Remap then replaces each UnityEvent with an
                // empty one. Unity copies only serialized fields. It leaves unserialized fields,
                // such as dictionaries, at their initial values, and it keeps the persistent
                // listeners of serialized UnityEvents.
                var c = (Component)comp.MemberwiseClone();
                c.m_InstanceId = ++s_NextId;
                c.m_GameObject = go;
                c.ResetClone();
                map[comp] = c;
                go.m_Components.Add(c);
            }
            go.m_Transform = (Transform)map[src.m_Transform];
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                if (t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform))
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)));
            return s_Fields[type] = list.ToArray();
        }

        static bool Copyable(object v) => v.GetType().IsGenericType && v.GetType().Namespace == "System.Collections.Generic"
            && v.GetType().GetConstructor(Type.EmptyTypes) != null;

        // Re-points references into the cloned hierarchy; collections get their own copy, events start empty.
        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            object MapOne(object v) => v is Object o && map.TryGetValue(o, out var m) ? m : v;
            foreach (FieldInfo f in FieldsOf(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v == null) continue;
                if (v is Object) f.SetValue(c, MapOne(v));
                else if (v is Events.UnityEventBase) f.SetValue(c, Activator.CreateInstance(v.GetType(), true));
                else if (v is Array arr)
                {
                    var copy = (Array)arr.Clone();
                    if (arr.Rank == 1) for (int i = 0; i < copy.Length; i++) copy.SetValue(MapOne(copy.GetValue(i)), i);
                    f.SetValue(c, copy);
                }
                else if (v is IList list && Copyable(v))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(MapOne(e));
                    f.SetValue(c, copy);
                }
                else if (v is IDictionary dict && Copyable(v))
                {
                    var copy = (IDictionary)Activator.CreateInstance(v.GetType());
                    foreach (DictionaryEntry e in dict) copy[MapOne(e.Key)] = MapOne(e.Value);
                    f.SetValue(c, copy);
                }
            }
        }
    }

    public partial class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.AddRoot(m_Transform);
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        /// Stand-in only: a blank placeholder for a missing prefab or node. Asked for a component it lacks, it adds it,
        /// as the prefab would carry it.
        public bool placeholder { get; set; }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool parentActive = m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy;
            m_ActiveSelf = value;
            if (!parentActive || m_Destroyed) return;
            if (value) EngineLoop.Activate(this); else EngineLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) m_Transform.ReplaceWith(new RectTransform());
                return m_Transform;
            }
            // This stub does not read the RequireComponent and DisallowMultipleComponent
            // attributes. Unity adds the required components and refuses a second instance of a
            // component that disallows multiples.
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EngineLoop.Register(mb);
                if (activeInHierarchy) EngineLoop.Awaken(mb);
            }
            return c;
        }

        public T GetComponent<T>() { T t = Own<T>(); return t != null ? t : Carried<T>(); }
        T Own<T>() { foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t; return default; }
        T Carried<T>() => placeholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract ? (T)(object)AddComponent(typeof(T)) : default;
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> Descendants()
        {
            if (!activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in m_Transform.m_Children.ToArray())
                foreach (GameObject g in child.m_GameObject.Descendants())
                    yield return g;
        }
        public T GetComponentInChildren<T>()
        {
            foreach (GameObject g in Descendants()) { T t = g.Own<T>(); if (t != null) return t; }
            return Carried<T>();
        }

        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (MonoBehaviour mb in m_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.m_Destroyed) continue;
                MethodInfo m = EngineLoop.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                found = true;
                try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { null }); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in EngineLoop.AllGameObjects())
            {
                if (g.m_Name != first || (rooted && g.m_Transform.m_Parent != null)) continue;
                if (slash < 0) return g;
                Transform t = g.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
    }

    public partial class Component : Object
    {
        internal GameObject m_GameObject;
        internal virtual void ResetClone() { }
        internal override string GetName() => m_GameObject != null ? m_GameObject.m_Name : m_Name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.m_Name = value ?? ""; else m_Name = value; }

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
    }

    public partial class Transform : Component
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal override void ResetClone() => m_Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        internal void ReplaceWith(Transform t)
        {
            t.m_GameObject = m_GameObject; t.m_Parent = m_Parent; t.m_Children = m_Children;
            t.localPosition = localPosition; t.localEulerAngles = localEulerAngles; t.localScale = localScale;
            foreach (Transform c in m_Children) c.m_Parent = t;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            else EngineLoop.ReplaceRoot(this, t);
            m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = t;
            m_GameObject.m_Transform = t;
            m_Destroyed = true;
        }

        public Transform parent => m_Parent;
        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent a transform under its own child."); return; }
            bool wasActive = m_GameObject.activeInHierarchy;
            SetParentInternal(p, worldPositionStays);
            bool isActive = m_GameObject.activeInHierarchy;
            if (wasActive != isActive)
            {
                if (isActive) EngineLoop.Activate(m_GameObject); else EngineLoop.Deactivate(m_GameObject);
            }
        }

        internal void SetParentInternal(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position; Vector3 ws = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else EngineLoop.RemoveRoot(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else EngineLoop.AddRoot(this);
            if (worldPositionStays)
            {
                position = wp;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_Children.FirstOrDefault(c => c.m_GameObject.m_Name == part);
                if (t == null) return null;
            }
            return t;
        }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : EngineLoop.RootIndex(this);
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = m_Parent != null ? m_Parent.m_Children : EngineLoop.s_Roots;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            // Rotation (localEulerAngles) is ignored here, in InverseTransformPoint, in position
            // and in lossyScale, so only translation and scale are composed through the parents.
            // Unity also applies each transform's rotation.
            Vector3 local = localPosition + Vector3.Scale(localScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            Vector3 v = p - localPosition;
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
    }

    public partial class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition
        {
            // This stub maps anchoredPosition straight onto localPosition x and y, with no anchors
            // or pivot. In Unity, anchoredPosition is measured from the anchor reference point and
            // depends on the anchors, the pivot and the parent's rect.
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
    }

    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.activeInHierarchy && !m_Destroyed)
                {
                    if (!mb.m_Awoken) return;
                    EngineLoop.Call(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started;
        internal override void ResetClone() { m_Awoken = m_Started = false; }
    }

    // The frame loop the host drives: one Tick per frame.
    public static partial class EngineLoop
    {
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static float s_FixedAccumulator;
        static bool s_InTick;

        static readonly System.Collections.Concurrent.ConcurrentQueue<Action> s_MainThread = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        /// Queues work (from any thread) to run at the start of the next Tick.
        public static void Post(Action action) => s_MainThread.Enqueue(action);

        internal static void AddRoot(Transform t) { if (!s_Roots.Contains(t)) s_Roots.Add(t); }
        internal static void RemoveRoot(Transform t) => s_Roots.Remove(t);
        internal static void ReplaceRoot(Transform a, Transform b) { int i = s_Roots.IndexOf(a); if (i >= 0) s_Roots[i] = b; }
        internal static int RootIndex(Transform t) => s_Roots.IndexOf(t);
        internal static void Register(MonoBehaviour mb) => s_Behaviours.Add(mb);

        internal static IEnumerable<GameObject> AllGameObjects()
            => s_Roots.ToArray().SelectMany(r => r.m_GameObject.Descendants());

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try { m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            Call(mb, "Awake");
            if (mb.m_Enabled && !mb.m_Destroyed && mb.isActiveAndEnabled) Call(mb, "OnEnable");
        }

        // Called when go becomes active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (GameObject g in go.Descendants().ToArray())
                foreach (MonoBehaviour mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (!mb.m_Awoken) Awaken(mb);
                    else if (mb.m_Enabled && !mb.m_Destroyed) Call(mb, "OnEnable");
                }
        }

        // Called when go stops being active in the hierarchy (its activeSelf already false or its parent inactive).
        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
                if (mb.m_Awoken && mb.m_Enabled && !mb.m_Destroyed) Call(mb, "OnDisable");
            foreach (Transform c in go.m_Transform.m_Children.ToArray())
                if (c.m_GameObject.m_ActiveSelf) Deactivate(c.m_GameObject);
        }

        internal static void RequestDestroy(Object obj)
        {
            if (obj == null) return;
            if (!s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is GameObject go)
            {
                Transform t = go.m_Transform;
                foreach (Transform c in t.m_Children.ToArray()) DestroyNow(c.m_GameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.m_Components.ToArray())
                    if (!(c is Transform)) DestroyComponent(c, active);
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else RemoveRoot(t);
                t.m_Destroyed = true;
                go.m_Destroyed = true;
                return;
            }
            if (obj is Component comp) { DestroyComponent(comp, comp.m_GameObject != null && comp.m_GameObject.activeInHierarchy); return; }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (active && mb.m_Awoken && mb.m_Enabled) Call(mb, "OnDisable");
                if (mb.m_Awoken) Call(mb, "OnDestroy");
                s_Behaviours.Remove(mb);
            }
            c.m_GameObject?.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static bool Runs(MonoBehaviour mb) => !mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled;

        static void Each(MonoBehaviour[] list, string method)
        {
            foreach (MonoBehaviour mb in list) if (Runs(mb) && mb.m_Started) Call(mb, method);
        }

        /// Runs one frame: posted work, Start for new behaviours, FixedUpdate steps, Update, LateUpdate, scene loads, then pending destroys.
        public static void Tick(float deltaTime)
        {
            if (s_InTick) return;
            s_InTick = true;
            try
            {
                Time.Advance(deltaTime);
                while (s_MainThread.TryDequeue(out Action posted))
                    try { posted(); } catch (Exception e) { Debug.LogException(e); }
                MonoBehaviour[] list = s_Behaviours.ToArray();
                foreach (MonoBehaviour mb in list)
                    if (Runs(mb) && !mb.m_Started) { mb.m_Started = true; Call(mb, "Start"); }
                s_FixedAccumulator += Math.Min(deltaTime, Time.maximumDeltaTime);
                float fixedStep = Time.fixedDeltaTime > 0 ? Time.fixedDeltaTime : 0.02f;
                while (s_FixedAccumulator >= fixedStep)
                {
                    s_FixedAccumulator -= fixedStep;
                    Time.inFixedTimeStep = true;
                    Each(s_Behaviours.ToArray(), "FixedUpdate");
                    Time.inFixedTimeStep = false;
                }
                Each(s_Behaviours.ToArray(), "Update");
                Each(s_Behaviours.ToArray(), "LateUpdate");
                SceneManagement.SceneManager.OnFrame();
                FlushDestroys();
                Input.EndFrame();
            }
            finally { s_InTick = false; }
        }

        public static void FlushDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] list = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        /// Sends OnApplicationQuit to every live behaviour.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject != null) Call(mb, "OnApplicationQuit");
        }

        /// Destroys every object, clears the scene and the clock (for tests).
        public static void Reset()
        {
            foreach (Transform t in s_Roots.ToArray()) DestroyNow(t.m_GameObject);
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            s_FixedAccumulator = 0;
            Time.ResetClock();
            SceneManagement.SceneManager.ResetState();
            PlayerPrefs.Forget();
            while (s_MainThread.TryDequeue(out _)) { }
        }

        // Destroys the scene's root objects except DontDestroyOnLoad ones.
        internal static void UnloadScene()
        {
            foreach (Transform t in s_Roots.ToArray())
                if (!t.m_GameObject.m_DontDestroy) DestroyNow(t.m_GameObject);
        }
    }
}
