// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// The engine's core: scenes, waking (Awake/OnEnable/Start), the frame's phases, messages, Invoke, coroutines, Destroy.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame-stepped imitation of the engine loop. A scene builder from Scenes fills a
    /// SceneData while Building holds back waking, and then RefreshTree wakes each root so its
    /// scripts get Awake and OnEnable. Each RunFrame takes the pending input, then runs Start,
    /// Update, due Invokes, coroutines, a second Start pass, physics, OnWillRenderObject and queued
    /// Destroys, and loads a requested scene last. The static lists of colliders, cameras,
    /// updaters, invokes and pending starts are shared state, and scene unload and Reset clear
    /// them.
    /// </summary>
    internal sealed class SceneData
    {
        internal readonly string Name;
        internal readonly int BuildIndex;
        internal readonly List<GameObject> Objects = new List<GameObject>();   // creation order

        internal SceneData(string name, int buildIndex)
        {
            Name = name;
            BuildIndex = buildIndex;
        }
    }

    /// <summary>The message methods of a script type, found by reflection (private ones and base classes too).</summary>
    internal sealed class ScriptInfo
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal MethodInfo Awake, OnEnable, Start, Update, OnTriggerEnter, OnTriggerExit, OnMouseDown, OnWillRenderObject, OnDestroy;

        static readonly Dictionary<Type, ScriptInfo> s_Infos = new Dictionary<Type, ScriptInfo>();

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
                OnWillRenderObject = FindMethod(type, "OnWillRenderObject", Type.EmptyTypes),
                OnDestroy = FindMethod(type, "OnDestroy", Type.EmptyTypes)
            };
            s_Infos[type] = info;
            return info;
        }

        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo found = t.GetMethod(name, Declared, null, parameters, null);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void FindMessage(Type type, string name, out MethodInfo noArg, out MethodInfo oneArg)
        {
            noArg = oneArg = null;
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    int n = m.GetParameters().Length;
                    if (n == 0 && noArg == null)
                    {
                        noArg = m;
                    }
                    else if (n == 1 && oneArg == null)
                    {
                        oneArg = m;
                    }
                }
            }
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
        }

        struct DestroyRecord
        {
            public Object Target;
            public double Due;
        }

        internal static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        internal static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();
        internal static SceneData ActiveScene;
        internal static bool Building;          // a scene builder is running: nothing wakes yet
        internal static int ScriptDepth;        // > 0 inside a frame or a script call: new objects join the scene
        static int s_PendingLoad = -1;

        internal static double TimeNow;
        internal static float DeltaTime;
        internal static float TimeScale = 1f;
        internal static long FrameIndex;

        // Input for the current frame, and what the host set for the next one.
        internal static HashSet<KeyCode> KeysNow = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> KeysPending = new HashSet<KeyCode>();
        internal static bool MouseDownNow;
        internal static Vector3 MousePosition;
        internal static bool ClickPending;
        internal static Vector3 ClickPoint;

        internal static bool QuitRequested;
        internal static string DeviceId = Guid.NewGuid().ToString("N");
        internal static int QualityLevel = 5;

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
        static bool s_AnyDestroyed;


        internal static void ReportException(Exception e)
        {
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }
            // Only the innermost exception's type name and message are printed to standard output,
            // where Unity logs the exception with its stack trace.
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }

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


        internal static void OnGameObjectCreated(GameObject go)
        {
            if (Building || ScriptDepth > 0)
            {
                go.m_Scene = ActiveScene;
                ActiveScene?.Objects.Add(go);
            }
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

        // Active = enabled, on an object active in hierarchy, in a loaded scene; a script becoming active gets Awake (once), then OnEnable.
        internal static void Refresh(Component c)
        {
            if (Building)
            {
                return;
            }
            GameObject go = c.m_GameObject;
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
            Transform self = go.m_Transform;
            Transform parent = self.m_Parent;
            go.m_HierActive = !go.m_Destroyed && go.m_ActiveSelf && (parent == null || parent.m_GameObject.m_HierActive);
            List<Component> comps = go.m_Components;
            for (int i = 0; i < comps.Count; i++)
            {
                Refresh(comps[i]);
            }
            // A script woken here may reparent children: only those still under this object go on.
            foreach (Transform child in self.m_Children.ToArray())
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


        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
        {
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
                    ScriptInfo.FindMessage(mb.GetType(), methodName, out MethodInfo noArg, out MethodInfo oneArg);
                    if (hasValue && oneArg != null && oneArg.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                    {
                        received = true;
                        Call(mb, oneArg, new object[] { value });
                    }
                    else if (noArg != null)
                    {
                        received = true;
                        Call(mb, noArg, null);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.WriteLine("error: SendMessage " + methodName + " has no receiver!");
            }
        }

        internal static void SendToScripts(GameObject go, Func<ScriptInfo, MethodInfo> pick, object[] args)
        {
            List<Component> comps = go.m_Components;
            int count = comps.Count;
            for (int i = 0; i < count && i < comps.Count; i++)
            {
                if (comps[i] is MonoBehaviour mb && mb.m_Awoken && mb.Live && go.m_HierActive)
                {
                    MethodInfo m = pick(ScriptInfo.Get(mb.GetType()));
                    if (m != null)
                    {
                        Call(mb, m, args);
                    }
                }
            }
        }


        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            s_Invokes.Add(new InvokeRecord { Target = target, Method = method, Due = TimeNow + delay });
        }

        // Due invokes run by due time, then in the order they were asked for; one whose object is gone is dropped.
        static void ProcessInvokes()
        {
            double now = TimeNow + Epsilon;
            s_Invokes.RemoveAll(r => !r.Target.Live);
            List<InvokeRecord> due = s_Invokes.FindAll(r => r.Due <= now);
            if (due.Count == 0)
            {
                return;
            }
            s_Invokes.RemoveAll(r => r.Due <= now);
            foreach (InvokeRecord r in due.OrderBy(r => r.Due))
            {
                if (r.Target.Live)
                {
                    Call(r.Target, ScriptInfo.FindMethod(r.Target.GetType(), r.Method, Type.EmptyTypes), null);
                }
            }
        }

        internal static void AddCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            Step(co);
        }

        static void Step(Coroutine co)
        {
            ScriptDepth++;
            try
            {
                bool more;
                try
                {
                    more = co.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    ReportException(e);
                    more = false;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                // null, WWW (already done) or anything else: the next frame.
                co.m_ResumeFrame = FrameIndex + 1;
                // Yielding a Coroutine resumes the caller on the next frame in this stub, unlike
                // Unity, where it waits until that coroutine has finished.
                co.m_ResumeTime = co.m_Routine.Current is WaitForSeconds wait ? TimeNow + wait.m_Seconds : double.NegativeInfinity;
            }
            finally
            {
                ScriptDepth--;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
        }

        static void ProcessCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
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
                if (FrameIndex >= co.m_ResumeFrame && TimeNow + Epsilon >= co.m_ResumeTime)
                {
                    Step(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }


        internal static void Destroy(Object obj, float delay)
        {
            // A prefab (a registered asset) is never destroyed; scripts may pass one (e.g. a Resources.Load result).
            GameObject owner = obj as GameObject ?? (obj as Component)?.m_GameObject;
            // Destroying an asset is skipped silently here, where Unity refuses it and logs an
            // error.
            if (!obj.m_Destroyed && owner?.m_IsAsset != true)
            {
                s_Destroys.Add(new DestroyRecord { Target = obj, Due = TimeNow + Math.Max(0f, delay) });
            }
        }

        static void ProcessDestroys()
        {
            double now = TimeNow + Epsilon;
            List<DestroyRecord> due = s_Destroys.FindAll(r => r.Due <= now);
            s_Destroys.RemoveAll(r => r.Due <= now);
            foreach (DestroyRecord r in due)
            {
                DestroyNow(r.Target);
            }
            if (s_AnyDestroyed)
            {
                s_AnyDestroyed = false;
                ActiveScene?.Objects.RemoveAll(g => g.m_Destroyed);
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
                t.m_Parent?.m_Children.Remove(t);
                t.m_Parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                c.m_GameObject.m_Components.Remove(c);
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
            (c as MonoBehaviour)?.StopCoroutinesInternal();
            // Destroy (not a scene unload) gives a woken script its OnDestroy.
            if (c is MonoBehaviour mb && mb.m_Awoken && ScriptInfo.Get(mb.GetType()).OnDestroy is MethodInfo onDestroy)
            {
                Call(mb, onDestroy, null);
            }
        }


        internal static void RunFrame()
        {
            ScriptDepth++;
            try
            {
                FrameIndex++;
                // Every frame counts as exactly one sixtieth of a second times TimeScale, unlike
                // Unity, whose deltaTime is the measured length of the last frame. At TimeScale
                // 0.5, each frame advances 1/120 s.
                DeltaTime = (float)(FrameSeconds * TimeScale);

                KeysNow = KeysPending;
                KeysPending = new HashSet<KeyCode>();
                MouseDownNow = ClickPending;
                if (ClickPending)
                {
                    ClickPending = false;
                    MousePosition = ClickPoint;
                    Camera cam = Camera.main;
                    if (cam != null && Physics.Raycast(cam.ScreenPointToRay(ClickPoint), out RaycastHit hit, float.PositiveInfinity))
                    {
                        SendToScripts(hit.collider.m_GameObject, info => info.OnMouseDown, null);
                    }
                }

                StartPhase();
                UpdatePhase();
                ProcessInvokes();
                ProcessCoroutines();
                // Objects made during this frame get Start before their first trigger message.
                StartPhase();
                // Physics and its trigger messages run once per frame, after Update, coroutines
                // and the second Start pass, whereas Unity steps physics on its fixed timestep
                // before Update.
                PhysicsStep.Run(DeltaTime);
                RenderPhase();
                ProcessDestroys();
                if (s_PendingLoad >= 0)
                {
                    LoadNow(s_PendingLoad);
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

        static void UpdatePhase()
        {
            foreach (MonoBehaviour mb in s_Updaters.ToArray())
            {
                if (mb.m_Active && !mb.m_Destroyed)
                {
                    Call(mb, ScriptInfo.Get(mb.GetType()).Update, null);
                }
            }
        }

        // For each active camera: OnWillRenderObject of the enabled scripts on objects with an enabled Renderer.
        static void RenderPhase()
        {
            MonoBehaviour[] listeners = s_RenderListeners.ToArray();
            foreach (Camera cam in Cameras.ToArray())
            {
                if (!cam.m_Active || cam.m_Destroyed)
                {
                    continue;
                }
                Camera.s_Current = cam;
                foreach (MonoBehaviour mb in listeners)
                {
                    if (mb.m_Active && !mb.m_Destroyed && mb.m_GameObject.m_Components.Exists(c => c is Renderer r && r.enabled && !r.m_Destroyed))
                    {
                        Call(mb, ScriptInfo.Get(mb.GetType()).OnWillRenderObject, null);
                    }
                }
            }
            Camera.s_Current = null;
        }


        internal static int SceneIndex(string name)
        {
            return Scenes.FindIndex(s => s.Key == name);
        }

        internal static void RequestLoad(int index)
        {
            s_PendingLoad = index;
        }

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
                entry.Value();
            }
            finally
            {
                Building = false;
            }
            Console.WriteLine("scene: " + entry.Key);
            foreach (GameObject root in scene.Objects.FindAll(g => g.m_Transform.m_Parent == null))
            {
                if (!root.m_Destroyed && root.m_Transform.m_Parent == null)
                {
                    RefreshTree(root);
                }
            }
        }

        static void UnloadActive()
        {
            if (ActiveScene == null)
            {
                return;
            }
            foreach (GameObject go in ActiveScene.Objects)
            {
                // Unloading only marks objects and components destroyed, so no OnDisable or
                // OnDestroy reaches their scripts, unlike a Unity scene unload, which sends both.
                go.m_Destroyed = true;
                go.m_HierActive = false;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    c.m_Active = false;
                    (c as MonoBehaviour)?.StopCoroutinesInternal();
                }
            }
            ActiveScene.Objects.Clear();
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
            KeysPending.Clear();
            MouseDownNow = false;
            MousePosition = Vector3.zero;
            ClickPending = false;
            QuitRequested = false;
            QualityLevel = 5;
            DeviceId = Guid.NewGuid().ToString("N");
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
            go.m_Scene?.Objects.Remove(go);
            go.m_Scene = null;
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
    }
}
