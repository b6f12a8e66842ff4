// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Instantiate's deep copy of a GameObject tree, and the serialized fields it copies.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies as Unity's serializer does: public fields and [SerializeField] private ones (not [NonSerialized],
    /// static or readonly) of types it keeps: primitives, enums, strings, Objects, the engine's structs,
    /// [Serializable] structs and classes, and arrays and lists of those.
    /// </summary>
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, bool hasPose, Vector3 position, Quaternion rotation)
        {
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot == null)
            {
                return original.CloneAsset();
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            List<Component> sources = new List<Component>();
            GameObject root = CloneTree(srcRoot, null, map, created, sources);
            root.name = srcRoot.name + "(Clone)";

            foreach (Component src in sources)
            {
                Component dst = (Component)map[src];
                dst.CopySettingsFrom(src);
                if (src is MonoBehaviour)
                {
                    foreach (FieldInfo f in SerializedFields(src.GetType()))
                    {
                        f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map));
                    }
                }
            }
            root.m_Transform.PlaceRoot(srcRoot.m_Transform, hasPose, position, rotation);

            SceneData scene = Engine.ActiveScene;
            if (scene != null)
            {
                foreach (GameObject go in created)
                {
                    go.m_Scene = scene;
                    scene.Objects.Add(go);
                    foreach (Component c in go.m_Components)
                    {
                        Engine.Register(c);
                    }
                }
            }
            Engine.RefreshTree(root);   // wakes the copy at once (Awake, OnEnable), in tree order
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> created, List<Component> sources)
        {
            Transform srcT = src.m_Transform;
            Transform t = srcT is RectTransform ? new RectTransform() : new Transform();
            GameObject go = new GameObject(src.name, t);
            go.tag = src.tag;
            go.m_ActiveSelf = src.m_ActiveSelf;
            t.CopyPoseFrom(srcT);
            map[src] = go;
            map[srcT] = t;
            sources.Add(srcT);
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            created.Add(go);
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component sc = src.m_Components[i];
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c.m_GameObject = go;
                go.m_Components.Add(c);
                map[sc] = c;
                sources.Add(sc);
            }
            foreach (Transform child in srcT.m_Children)
            {
                CloneTree(child.m_GameObject, t, map, created, sources);
            }
            return go;
        }

        /// <summary>Gives a new script what Unity's serializer would: "" for null strings, empty arrays and lists.</summary>
        internal static void ApplyDefaults(MonoBehaviour mb)
        {
            foreach (FieldInfo f in SerializedFields(mb.GetType()))
            {
                object v = f.GetValue(mb);
                if (v == null || !(v is string || v is Object || v.GetType().IsPrimitive || v.GetType().IsEnum))
                {
                    f.SetValue(mb, Copy(v, f.FieldType, null));
                }
            }
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
#pragma warning disable SYSLIB0050 // the flag Unity's serializer reads: [NonSerialized]
                    bool notSerialized = (f.Attributes & FieldAttributes.NotSerialized) != 0;
#pragma warning restore SYSLIB0050
                    if (f.IsInitOnly || f.IsLiteral || notSerialized)
                    {
                        continue;
                    }
                    // [SerializeReference] is not read in this stub, unlike Unity. A private field
                    // carrying only that attribute is skipped here, and other fields are copied by
                    // their declared type. Unity keeps such a field's runtime type, its nulls and
                    // any shared references.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSimple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
                || (t.IsValueType && t.Assembly == s_Engine);
        }

        static bool IsCustom(Type t)
        {
#pragma warning disable SYSLIB0050 // the flag Unity's serializer reads: [Serializable]
            bool serializable = (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
            return serializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != s_Engine && !(t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsElement(Type t)
        {
            return IsSimple(t) || typeof(Object).IsAssignableFrom(t) || IsCustom(t);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsElement(t.GetGenericArguments()[0]);
            }
            return IsElement(t);
        }

        // A value copied by the serializer's rules; Objects inside the copied tree (map) point at their copies.
        static object Copy(object v, Type t, Dictionary<Object, Object> map)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object o = v as Object;
                if (ReferenceEquals(o, null))
                {
                    return null;
                }
                return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (t == typeof(string))
            {
                return v ?? "";
            }
            if (IsSimple(t))
            {
                return v;
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                Array src = v as Array;
                if (src == null)
                {
                    return Array.CreateInstance(et, 0);
                }
                if (IsSimple(et) && et != typeof(string))
                {
                    return src.Clone();
                }
                Array dst = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    dst.SetValue(Copy(src.GetValue(i), et, map), i);
                }
                return dst;
            }
            if (IsList(t))
            {
                Type et = t.GetGenericArguments()[0];
                IList dst = (IList)Activator.CreateInstance(t);
                if (v is IList src)
                {
                    foreach (object item in src)
                    {
                        dst.Add(Copy(item, et, map));
                    }
                }
                return dst;
            }
            // A [Serializable] struct (v is already a fresh box) or class (a new instance), field by field.
            object target = t.IsValueType ? v ?? Activator.CreateInstance(t) : Activator.CreateInstance(t, true);
            object source = v == null || t.IsValueType ? target : v;
            foreach (FieldInfo f in SerializedFields(t))
            {
                f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map));
            }
            return target;
        }
    }
}
