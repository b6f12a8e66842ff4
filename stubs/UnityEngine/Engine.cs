// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// The engine's core: scenes, waking (Awake/OnEnable/Start), the frame's phases, messages, Invoke, coroutines, Destroy.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly int BuildIndex;
        internal readonly List<GameObject> Objects = new List<GameObject>();   // creation order
        internal bool Loaded = true;

        internal SceneData(string name, int buildIndex)
        {
            Name = name;
            BuildIndex = buildIndex;
        }
    }

    /// <summary>The message methods of a script type, found once by reflection (private ones and base classes too).</summary>
    internal sealed class ScriptInfo
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal MethodInfo Awake, OnEnable, Start, Update, OnTriggerEnter, OnTriggerExit, OnMouseDown, OnWillRenderObject;

        internal sealed class Message
        {
            internal MethodInfo NoArg;
            internal MethodInfo OneArg;
            internal Type ArgType;
        }

        static readonly Dictionary<Type, ScriptInfo> s_Infos = new Dictionary<Type, ScriptInfo>();
        static readonly Dictionary<(Type, string), MethodInfo> s_NoArg = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<(Type, string), Message> s_Messages = new Dictionary<(Type, string), Message>();

        internal static ScriptInfo Get(Type type)
        {
            if (s_Infos.TryGetValue(type, out ScriptInfo info))
            {
                return info;
            }
            Type[] collider = { typeof(Collider) };
            info = new ScriptInfo
            {
                Awake = FindMethod(type, "Awake", Type.EmptyTypes),
                OnEnable = FindMethod(type, "OnEnable", Type.EmptyTypes),
                Start = FindMethod(type, "Start", Type.EmptyTypes),
                Update = FindMethod(type, "Update", Type.EmptyTypes),
                OnTriggerEnter = FindMethod(type, "OnTriggerEnter", collider),
                OnTriggerExit = FindMethod(type, "OnTriggerExit", collider),
                OnMouseDown = FindMethod(type, "OnMouseDown", Type.EmptyTypes),
                OnWillRenderObject = FindMethod(type, "OnWillRenderObject", Type.EmptyTypes)
            };
            s_Infos[type] = info;
            return info;
        }

        /// <summary>A method of that name and parameter types on the script or a base below MonoBehaviour.</summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            if (parameters.Length == 0)
            {
                if (s_NoArg.TryGetValue((type, name), out MethodInfo cached))
                {
                    return cached;
                }
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethod(name, Declared, null, parameters, null);
                if (found != null)
                {
                    break;
                }
            }
            if (parameters.Length == 0)
            {
                s_NoArg[(type, name)] = found;
            }
            return found;
        }

        /// <summary>The SendMessage targets: a method of that name with no parameter, and one with one parameter.</summary>
        internal static Message FindMessage(Type type, string name)
        {
            if (s_Messages.TryGetValue((type, name), out Message msg))
            {
                return msg;
            }
            msg = new Message();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && msg.NoArg == null)
                    {
                        msg.NoArg = m;
                    }
                    else if (ps.Length == 1 && msg.OneArg == null)
                    {
                        msg.OneArg = m;
                        msg.ArgType = ps[0].ParameterType;
                    }
                }
            }
            s_Messages[(type, name)] = msg;
            return msg;
        }
    }

    internal static class Engine
    {
        const double FrameSeconds = 1.0 / 60.0;
        const double Epsilon = 1e-9;

        struct InvokeRecord
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public long Seq;
        }

        struct DestroyRecord
        {
            public Object Target;
            public double Due;
        }

        // Registered content and the loaded scene.
        internal static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        internal static SceneData ActiveScene;
        internal static bool Building;          // a scene builder is running: nothing wakes yet
        internal static int ScriptDepth;        // > 0 inside a frame or a script call: new objects join the scene
        static int s_PendingLoad = -1;
        static long s_Order;

        // Time.
        internal static double TimeNow;
        internal static float DeltaTime;
        internal static float TimeScale = 1f;
        internal static long FrameIndex;

        // Input for the current frame, and what the host set for the next one.
        internal static HashSet<KeyCode> KeysNow = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_KeysPending = new HashSet<KeyCode>();
        internal static bool MouseDownNow;
        internal static Vector3 MousePosition;
        static bool s_ClickPending;
        static Vector3 s_ClickPoint;

        // Services.
        internal static bool QuitRequested;
        internal static string DeviceId = NewDeviceId();
        internal static int QualityLevel = 5;

        // Live lists (lazily compacted after destroys).
        internal static readonly List<Collider> Colliders = new List<Collider>();
        internal static readonly List<Rigidbody> Rigidbodies = new List<Rigidbody>();
        internal static readonly List<Camera> Cameras = new List<Camera>();
        static List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static List<MonoBehaviour> s_PendingStartSpare = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_Updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_RenderListeners = new List<MonoBehaviour>();
        static readonly List<InvokeRecord> s_Invokes = new List<InvokeRecord>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<DestroyRecord> s_Destroys = new List<DestroyRecord>();
        static long s_InvokeSeq;
        static bool s_AnyDestroyed;
        static MonoBehaviour[] s_UpdateBuffer = new MonoBehaviour[256];
        static readonly Dictionary<Type, Type[]> s_Required = new Dictionary<Type, Type[]>();

        static string NewDeviceId()
        {
            return Guid.NewGuid().ToString("N");
        }

        // ---------------------------------------------------------------- errors and script calls

        internal static void ReportError(string message)
        {
            Console.WriteLine("error: " + message);
        }

        internal static void ReportException(Exception e)
        {
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }
            ReportError(e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Calls a script method; an exception is printed and the game goes on.</summary>
        internal static void Call(MonoBehaviour target, MethodInfo method, object[] args)
        {
            ScriptDepth++;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            finally
            {
                ScriptDepth--;
            }
        }

        // ---------------------------------------------------------------- objects, components, waking

        internal static void OnGameObjectCreated(GameObject go)
        {
            go.m_Order = ++s_Order;
            SceneData scene = Building || ScriptDepth > 0 ? ActiveScene : null;
            if (scene != null)
            {
                go.m_Scene = scene;
                scene.Objects.Add(go);
            }
        }

        internal static long NextOrder()
        {
            return ++s_Order;
        }

        internal static Type[] RequiredComponents(Type type)
        {
            if (!s_Required.TryGetValue(type, out Type[] required))
            {
                List<Type> list = new List<Type>();
                foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                {
                    if (rc.m_Type0 != null)
                    {
                        list.Add(rc.m_Type0);
                    }
                }
                required = list.ToArray();
                s_Required[type] = required;
            }
            return required;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Cloner.ApplyDefaults(mb);
            }
            if (c.m_GameObject.m_Scene != null)
            {
                Register(c);
            }
            Refresh(c);
        }

        internal static void Register(Component c)
        {
            if (c is Collider col)
            {
                Colliders.Add(col);
            }
            else if (c is Rigidbody rb)
            {
                Rigidbodies.Add(rb);
            }
            else if (c is Camera cam)
            {
                Cameras.Add(cam);
            }
        }

        /// <summary>
        /// Brings a component's active state up to date: active = enabled, on an object active in hierarchy, in a
        /// loaded scene. A MonoBehaviour becoming active gets Awake (first time only) then OnEnable.
        /// </summary>
        internal static void Refresh(Component c)
        {
            if (Building)
            {
                return;
            }
            GameObject go = c.m_GameObject;
            if (go == null)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.m_HierActive)
            {
                mb.StopCoroutinesInternal();
            }
            bool want = !c.m_Destroyed && go.m_Scene != null && go.m_HierActive && (!(c is Behaviour b) || b.m_Enabled);
            if (want == c.m_Active)
            {
                return;
            }
            c.m_Active = want;
            if (!want)
            {
                c.OnEngineDisable();
                return;
            }
            if (mb == null)
            {
                c.OnEngineEnable();
                return;
            }
            ScriptInfo info = ScriptInfo.Get(mb.GetType());
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_PendingStart.Add(mb);
                if (info.OnWillRenderObject != null)
                {
                    s_RenderListeners.Add(mb);
                }
                if (info.Awake != null)
                {
                    Call(mb, info.Awake, null);
                    if (!mb.m_Active)
                    {
                        return;
                    }
                }
            }
            if (info.OnEnable != null)
            {
                Call(mb, info.OnEnable, null);
            }
        }

        /// <summary>Recomputes activeInHierarchy for the object and its subtree, waking or stopping components.</summary>
        internal static void RefreshTree(GameObject go)
        {
            Transform parent = go.m_Transform.m_Parent;
            go.m_HierActive = !go.m_Destroyed && go.m_ActiveSelf && (parent == null || parent.m_GameObject.m_HierActive);
            List<Component> comps = go.m_Components;
            for (int i = 0; i < comps.Count; i++)
            {
                Refresh(comps[i]);
            }
            List<Transform> children = go.m_Transform.m_Children;
            if (children.Count == 0)
            {
                return;
            }
            Transform self = go.m_Transform;
            foreach (Transform child in children.ToArray())
            {
                if (ReferenceEquals(child.m_Parent, self))
                {
                    RefreshTree(child.m_GameObject);
                }
            }
        }

        internal static void OnReparented(GameObject go)
        {
            Transform p = go.m_Transform.m_Parent;
            if (go.m_Scene == null && !go.m_IsAsset && !go.m_Destroyed && p != null && p.m_GameObject.m_Scene != null)
            {
                Adopt(go, p.m_GameObject.m_Scene);
            }
            RefreshTree(go);
        }

        // An object outside any scene joins one (with its subtree).
        internal static void Adopt(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            scene.Objects.Add(go);
            foreach (Component c in go.m_Components)
            {
                Register(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Scene == null && !child.m_GameObject.m_IsAsset)
                {
                    Adopt(child.m_GameObject, scene);
                }
            }
        }

        // ---------------------------------------------------------------- messages

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || go.m_Destroyed)
            {
                return;
            }
            bool received = false;
            if (go.m_HierActive)
            {
                List<Component> comps = go.m_Components;
                int count = comps.Count;
                for (int i = 0; i < count && i < comps.Count; i++)
                {
                    if (!(comps[i] is MonoBehaviour mb) || mb.m_Destroyed)
                    {
                        continue;
                    }
                    ScriptInfo.Message msg = ScriptInfo.FindMessage(mb.GetType(), methodName);
                    if (hasValue && msg.OneArg != null && Accepts(msg.ArgType, value))
                    {
                        received = true;
                        Call(mb, msg.OneArg, new object[] { value });
                    }
                    else if (msg.NoArg != null)
                    {
                        received = true;
                        Call(mb, msg.NoArg, null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                ReportError("SendMessage " + methodName + " has no receiver!");
            }
        }

        static bool Accepts(Type parameter, object value)
        {
            if (value == null)
            {
                return !parameter.IsValueType || Nullable.GetUnderlyingType(parameter) != null;
            }
            return parameter.IsInstanceOfType(value);
        }

        static void SendToScripts(GameObject go, Func<ScriptInfo, MethodInfo> pick)
        {
            List<Component> comps = go.m_Components;
            int count = comps.Count;
            for (int i = 0; i < count && i < comps.Count; i++)
            {
                if (comps[i] is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && go.m_HierActive)
                {
                    MethodInfo m = pick(ScriptInfo.Get(mb.GetType()));
                    if (m != null)
                    {
                        Call(mb, m, null);
                    }
                }
            }
        }

        // ---------------------------------------------------------------- Invoke and coroutines

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new InvokeRecord { Target = target, Method = method, Due = TimeNow + delay, Seq = ++s_InvokeSeq });
        }

        static void ProcessInvokes()
        {
            if (s_Invokes.Count == 0)
            {
                return;
            }
            double now = TimeNow + Epsilon;
            List<InvokeRecord> due = null;
            int kept = 0;
            for (int i = 0; i < s_Invokes.Count; i++)
            {
                InvokeRecord r = s_Invokes[i];
                if (!r.Target.Live)
                {
                    continue;   // cancelled: its object is gone
                }
                if (r.Due <= now)
                {
                    if (due == null)
                    {
                        due = new List<InvokeRecord>();
                    }
                    due.Add(r);
                }
                else
                {
                    s_Invokes[kept++] = r;
                }
            }
            s_Invokes.RemoveRange(kept, s_Invokes.Count - kept);
            if (due == null)
            {
                return;
            }
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Seq.CompareTo(b.Seq));
            foreach (InvokeRecord r in due)
            {
                if (!r.Target.Live)
                {
                    continue;
                }
                MethodInfo m = ScriptInfo.FindMethod(r.Target.GetType(), r.Method, Type.EmptyTypes);
                if (m == null)
                {
                    ReportError("Trying to Invoke method: " + r.Target.GetType().Name + "." + r.Method + " couldn't be called.");
                    continue;
                }
                Call(r.Target, m, null);
            }
        }

        internal static void AddCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            Step(co);
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator runs first, to its end.
        static void Step(Coroutine co)
        {
            ScriptDepth++;
            try
            {
                while (!co.m_Done)
                {
                    IEnumerator top = co.m_Stack.Peek();
                    bool more;
                    try
                    {
                        more = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        ReportException(e);
                        Finish(co);
                        return;
                    }
                    if (co.m_Done)
                    {
                        return;
                    }
                    if (!more)
                    {
                        co.m_Stack.Pop();
                        if (co.m_Stack.Count == 0)
                        {
                            Finish(co);
                            return;
                        }
                        continue;
                    }
                    object yielded = top.Current;
                    co.m_ResumeFrame = FrameIndex + 1;
                    co.m_ResumeTime = double.NegativeInfinity;
                    co.m_WaitFor = null;
                    if (yielded is IEnumerator nested)
                    {
                        co.m_Stack.Push(nested);
                        continue;
                    }
                    if (yielded is WaitForSeconds wait)
                    {
                        co.m_ResumeTime = TimeNow + wait.m_Seconds;
                    }
                    else if (yielded is Coroutine other)
                    {
                        co.m_WaitFor = other;
                    }
                    return;     // null, WWW (already done) or anything else: the next frame
                }
            }
            finally
            {
                ScriptDepth--;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            if (co.m_Owner.m_Coroutines != null)
            {
                co.m_Owner.m_Coroutines.Remove(co);
            }
        }

        static void ProcessCoroutines()
        {
            if (s_Coroutines.Count == 0)
            {
                return;
            }
            Coroutine[] running = s_Coroutines.ToArray();
            foreach (Coroutine co in running)
            {
                if (co.m_Done)
                {
                    continue;
                }
                MonoBehaviour owner = co.m_Owner;
                if (!owner.Live || !owner.m_GameObject.m_HierActive)
                {
                    Finish(co);
                    continue;
                }
                if (FrameIndex < co.m_ResumeFrame || TimeNow + Epsilon < co.m_ResumeTime
                    || (co.m_WaitFor != null && !co.m_WaitFor.m_Done))
                {
                    continue;
                }
                Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            GameObject owner = obj as GameObject ?? (obj as Component)?.m_GameObject;
            if (owner != null && owner.m_IsAsset)
            {
                return;     // assets are not destroyed
            }
            if (obj is Transform)
            {
                ReportError("Destroying the transform component is not allowed.");
                return;
            }
            s_Destroys.Add(new DestroyRecord { Target = obj, Due = TimeNow + Math.Max(0f, delay) });
        }

        static void ProcessDestroys()
        {
            if (s_Destroys.Count > 0)
            {
                double now = TimeNow + Epsilon;
                List<Object> due = null;
                int kept = 0;
                for (int i = 0; i < s_Destroys.Count; i++)
                {
                    DestroyRecord r = s_Destroys[i];
                    if (r.Due <= now)
                    {
                        if (due == null)
                        {
                            due = new List<Object>();
                        }
                        due.Add(r.Target);
                    }
                    else
                    {
                        s_Destroys[kept++] = r;
                    }
                }
                s_Destroys.RemoveRange(kept, s_Destroys.Count - kept);
                if (due != null)
                {
                    foreach (Object o in due)
                    {
                        DestroyNow(o);
                    }
                }
            }
            if (s_AnyDestroyed)
            {
                s_AnyDestroyed = false;
                if (ActiveScene != null)
                {
                    ActiveScene.Objects.RemoveAll(g => g.m_Destroyed);
                }
                Colliders.RemoveAll(c => c.m_Destroyed);
                Rigidbodies.RemoveAll(c => c.m_Destroyed);
                Cameras.RemoveAll(c => c.m_Destroyed);
                s_PendingStart.RemoveAll(c => c.m_Destroyed);
                s_Updaters.RemoveAll(c => c.m_Destroyed);
                s_RenderListeners.RemoveAll(c => c.m_Destroyed);
            }
        }

        // A GameObject leaves its parent now (not before) and takes its children with it.
        static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            s_AnyDestroyed = true;
            if (obj is GameObject go)
            {
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                }
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c.m_GameObject != null)
                {
                    c.m_GameObject.m_Components.Remove(c);
                }
                Kill(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            go.m_HierActive = false;
            foreach (Component c in go.m_Components)
            {
                Kill(c);
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MarkDestroyed(child.m_GameObject);
            }
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c.m_Active)
            {
                c.m_Active = false;
                c.OnEngineDisable();
            }
            if (c is MonoBehaviour mb)
            {
                mb.StopCoroutinesInternal();
            }
        }

        // ---------------------------------------------------------------- the frame

        internal static void RunFrame()
        {
            ScriptDepth++;
            try
            {
                FrameIndex++;
                DeltaTime = (float)(FrameSeconds * TimeScale);

                HashSet<KeyCode> keys = KeysNow;
                KeysNow = s_KeysPending;
                s_KeysPending = keys;
                s_KeysPending.Clear();
                MouseDownNow = s_ClickPending;
                if (s_ClickPending)
                {
                    s_ClickPending = false;
                    MousePosition = s_ClickPoint;
                    MouseDownAt(s_ClickPoint);
                }

                StartPhase();
                UpdatePhase();
                ProcessInvokes();
                ProcessCoroutines();
                // Objects made during this frame get Start before their first trigger message.
                StartPhase();
                PhysicsStep.Run(DeltaTime);
                RenderPhase();
                ProcessDestroys();
                if (s_PendingLoad >= 0)
                {
                    int index = s_PendingLoad;
                    s_PendingLoad = -1;
                    LoadNow(index);
                }

                TimeNow += FrameSeconds * TimeScale;
                KeysNow.Clear();
                MouseDownNow = false;
            }
            finally
            {
                ScriptDepth--;
            }
        }

        static void MouseDownAt(Vector3 screenPoint)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            if (Physics.Raycast(cam.ScreenPointToRay(screenPoint), out RaycastHit hit, float.PositiveInfinity))
            {
                SendToScripts(hit.collider.m_GameObject, info => info.OnMouseDown);
            }
        }

        // Start, once, for awake behaviours that are enabled on active objects; those started here get Update this frame.
        static void StartPhase()
        {
            while (s_PendingStart.Count > 0)
            {
                List<MonoBehaviour> work = s_PendingStart;
                s_PendingStart = s_PendingStartSpare;
                s_PendingStartSpare = work;
                bool progress = false;
                for (int i = 0; i < work.Count; i++)
                {
                    MonoBehaviour mb = work[i];
                    if (mb.m_Destroyed || mb.m_Started)
                    {
                        continue;
                    }
                    if (!mb.m_Active)
                    {
                        s_PendingStart.Add(mb);
                        continue;
                    }
                    mb.m_Started = true;
                    progress = true;
                    ScriptInfo info = ScriptInfo.Get(mb.GetType());
                    if (info.Update != null)
                    {
                        mb.m_Update = MakeUpdate(mb, info.Update);
                        s_Updaters.Add(mb);
                    }
                    if (info.Start != null)
                    {
                        Call(mb, info.Start, null);
                    }
                }
                work.Clear();
                if (!progress)
                {
                    break;
                }
            }
        }

        static Action MakeUpdate(MonoBehaviour mb, MethodInfo m)
        {
            if (m.ReturnType == typeof(void))
            {
                return (Action)Delegate.CreateDelegate(typeof(Action), mb, m);
            }
            return () => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void UpdatePhase()
        {
            int n = s_Updaters.Count;
            if (s_UpdateBuffer.Length < n)
            {
                s_UpdateBuffer = new MonoBehaviour[n * 2];
            }
            s_Updaters.CopyTo(s_UpdateBuffer);
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = s_UpdateBuffer[i];
                s_UpdateBuffer[i] = null;
                if (!mb.m_Active || mb.m_Destroyed)
                {
                    continue;
                }
                try
                {
                    mb.m_Update();
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        // For each active camera: OnWillRenderObject of the enabled scripts on objects with an enabled Renderer.
        static void RenderPhase()
        {
            if (s_RenderListeners.Count == 0)
            {
                return;
            }
            MonoBehaviour[] listeners = s_RenderListeners.ToArray();
            Camera[] cams = Cameras.ToArray();
            try
            {
                foreach (Camera cam in cams)
                {
                    if (!cam.m_Active || cam.m_Destroyed)
                    {
                        continue;
                    }
                    Camera.s_Current = cam;
                    foreach (MonoBehaviour mb in listeners)
                    {
                        if (mb.m_Active && !mb.m_Destroyed && HasEnabledRenderer(mb.m_GameObject))
                        {
                            Call(mb, ScriptInfo.Get(mb.GetType()).OnWillRenderObject, null);
                        }
                    }
                }
            }
            finally
            {
                Camera.s_Current = null;
            }
        }

        static bool HasEnabledRenderer(GameObject go)
        {
            foreach (Component c in go.m_Components)
            {
                if (c is Renderer r && r.enabled && !r.m_Destroyed)
                {
                    return true;
                }
            }
            return false;
        }

        // ---------------------------------------------------------------- scenes

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < Scenes.Count; i++)
            {
                if (Scenes[i].Key == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Asks for a scene load at the end of the frame.</summary>
        internal static void RequestLoad(int index, string label)
        {
            if (index < 0 || index >= Scenes.Count)
            {
                ReportError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            s_PendingLoad = index;
        }

        /// <summary>Removes the current scene, builds the new one, prints "scene: NAME" and wakes it.</summary>
        internal static void LoadNow(int index)
        {
            s_PendingLoad = -1;
            UnloadActive();
            KeyValuePair<string, Action> entry = Scenes[index];
            SceneData scene = new SceneData(entry.Key, index);
            ActiveScene = scene;
            Building = true;
            try
            {
                if (entry.Value != null)
                {
                    entry.Value();
                }
            }
            finally
            {
                Building = false;
            }
            Console.WriteLine("scene: " + entry.Key);
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in scene.Objects)
            {
                if (go.m_Transform.m_Parent == null)
                {
                    roots.Add(go);
                }
            }
            foreach (GameObject root in roots)
            {
                if (!root.m_Destroyed && root.m_Transform.m_Parent == null)
                {
                    RefreshTree(root);
                }
            }
        }

        static void UnloadActive()
        {
            SceneData scene = ActiveScene;
            if (scene == null)
            {
                return;
            }
            foreach (GameObject go in scene.Objects)
            {
                go.m_Destroyed = true;
                go.m_HierActive = false;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    c.m_Active = false;
                    if (c is MonoBehaviour mb)
                    {
                        mb.StopCoroutinesInternal();
                    }
                }
            }
            scene.Objects.Clear();
            scene.Loaded = false;
            ActiveScene = null;
            ClearRuntime();
        }

        static void ClearRuntime()
        {
            Colliders.Clear();
            Rigidbodies.Clear();
            Cameras.Clear();
            s_PendingStart.Clear();
            s_PendingStartSpare.Clear();
            s_Updaters.Clear();
            s_RenderListeners.Clear();
            s_Invokes.Clear();
            foreach (Coroutine co in s_Coroutines)
            {
                co.m_Done = true;
            }
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_AnyDestroyed = false;
            PhysicsStep.Clear();
            Camera.s_Current = null;
        }

        // ---------------------------------------------------------------- host side

        internal static void Reset()
        {
            UnloadActive();
            ClearRuntime();
            Scenes.Clear();
            Resources.Clear();
            s_PendingLoad = -1;
            Building = false;
            ScriptDepth = 0;
            TimeNow = 0;
            DeltaTime = 0f;
            TimeScale = 1f;
            FrameIndex = 0;
            KeysNow.Clear();
            s_KeysPending.Clear();
            MouseDownNow = false;
            MousePosition = Vector3.zero;
            s_ClickPending = false;
            QuitRequested = false;
            QualityLevel = 5;
            DeviceId = NewDeviceId();
            EventSystem.current = null;
            PlayerPrefs.Load();
        }

        internal static void AddResource(string path, Object asset)
        {
            if (asset is Component c)
            {
                asset = c.m_GameObject;
            }
            if (asset is GameObject go)
            {
                Transform t = go.m_Transform;
                if (t.m_Parent != null)
                {
                    t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                    t.MarkDirty();
                }
                MakeAsset(go);
                RefreshTree(go);
            }
            Resources[path] = asset;
        }

        static void MakeAsset(GameObject go)
        {
            if (go.m_Scene != null)
            {
                go.m_Scene.Objects.Remove(go);
                go.m_Scene = null;
            }
            go.m_IsAsset = true;
            foreach (Component c in go.m_Components)
            {
                c.m_Active = false;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                MakeAsset(child.m_GameObject);
            }
        }

        internal static void KeyDown(KeyCode key)
        {
            s_KeysPending.Add(key);
        }

        internal static void Click(Vector3 screenPoint)
        {
            s_ClickPending = true;
            s_ClickPoint = screenPoint;
        }
    }
}
