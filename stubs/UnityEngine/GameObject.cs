// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// GameObject and Component: the hierarchy's nodes and what hangs on them.

using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_HierActive = true;
        internal SceneData m_Scene;     // null: an asset, or not in any scene yet
        internal bool m_IsAsset;
        string m_Tag = "Untagged";

        public GameObject(string name)
        {
            Init(name, new Transform());
            Engine.OnGameObjectCreated(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // A bare object for Instantiate; the engine places it in a scene itself.
        internal GameObject(string name, Transform transform)
        {
            Init(name, transform);
        }

        void Init(string objectName, Transform t)
        {
            this.name = objectName;
            t.m_GameObject = this;
            m_Transform = t;
            m_Components.Add(t);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any string is accepted as a tag in this stub, unlike Unity, which throws when the
            // tag is not defined in the project's tag list.
            set { m_Tag = value; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get { return m_HierActive; }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf != value)
            {
                m_ActiveSelf = value;
                Engine.RefreshTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform))
                {
                    EnsureRectTransform();
                }
                return m_Transform;
            }
            if (typeof(Graphic).IsAssignableFrom(componentType) || typeof(Selectable).IsAssignableFrom(componentType))
            {
                EnsureRectTransform();
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponentOfType(rc.m_Type) == null)
                {
                    AddComponent(rc.m_Type);
                }
            }
            // No [DisallowMultipleComponent] check is made in this stub, so a second component of
            // such a type is added, unlike Unity, which refuses it.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal Component GetComponentOfType(Type type)
        {
            return m_Components.Find(type.IsInstanceOfType);
        }

        public static GameObject Find(string name)
        {
            // Only the active scene is searched in this stub, and the whole name is compared, so a
            // name containing '/' is not read as a path. Unity searches all loaded scenes and
            // walks a '/' name down the hierarchy.
            return Engine.ActiveScene?.Objects.Find(go => !go.m_Destroyed && go.m_HierActive && go.name == name);
        }

        // Swaps the plain Transform for a RectTransform with the same parent, children and pose.
        void EnsureRectTransform()
        {
            if (m_Transform is RectTransform)
            {
                return;
            }
            Transform old = m_Transform;
            RectTransform rt = new RectTransform();
            rt.m_GameObject = this;
            rt.CopyPoseFrom(old);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
                child.MarkDirty();
            }
            old.m_Children.Clear();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[0] = rt;
            m_Transform = rt;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        // Enabled (for a Behaviour), on an object active in hierarchy, in a loaded scene: kept by the engine.
        internal bool m_Active;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetName()
        {
            return m_GameObject.name;
        }

        internal override void SetName(string value)
        {
            m_GameObject.name = value;
        }

        internal override bool Live
        {
            get { return !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(m_GameObject, methodName, value, true, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(m_GameObject, methodName, null, false, options);
        }

        // Called when the component becomes active (enabled, object active in a scene) or stops being so.
        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }

        internal virtual void CopySettingsFrom(Component source)
        {
        }
    }
}
