// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Behaviour and MonoBehaviour (Invoke, coroutines), and what a coroutine can wait on.

using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null)
                {
                    Engine.Refresh(this);
                }
            }
        }

        internal override void CopySettingsFrom(Component source)
        {
            m_Enabled = ((Behaviour)source).m_Enabled;
        }
    }

    /// <summary>
    /// Base of the game's scripts. The engine finds their message methods (Awake, OnEnable, Start, Update,
    /// OnTriggerEnter, OnTriggerExit, OnMouseDown, OnWillRenderObject) by name, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal Action m_Update;
        internal List<Coroutine> m_Coroutines;

        /// <summary>Calls the named method (no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!Live || !m_GameObject.m_HierActive)
            {
                Engine.ReportError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            if (m_Coroutines == null)
            {
                m_Coroutines = new List<Coroutine>();
            }
            m_Coroutines.Add(co);
            Engine.AddCoroutine(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo method = ScriptInfo.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Engine.ReportError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(this, null);
            return StartCoroutine(routine);
        }

        internal void StopCoroutinesInternal()
        {
            if (m_Coroutines == null || m_Coroutines.Count == 0)
            {
                return;
            }
            foreach (Coroutine co in m_Coroutines)
            {
                co.m_Done = true;
            }
            m_Coroutines.Clear();
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>A running coroutine: a stack of iterators (a yielded IEnumerator runs to its end first).</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal long m_ResumeFrame;
        internal double m_ResumeTime;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    /// <summary>Yielded from a coroutine: resumes after that many seconds of game time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }
}
