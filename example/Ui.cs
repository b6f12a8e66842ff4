// Small helpers for building scene objects, UI windows and buttons, and blank placeholder assets.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    static class Ui
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>A UI panel; windows start hidden unless the game starts with them shown.</summary>
        public static GameObject Window(string name, Transform parent, bool active = false)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            go.SetActive(active);
            return go;
        }

        /// <summary>A Text; when `into` is given it is kept there under its name (for the menus' label structs).</summary>
        public static Text Label(string name, Transform parent, string text = "", Dictionary<string, object> into = null)
        {
            Text t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            if (into != null)
            {
                into[name] = t;
            }
            return t;
        }

        /// <summary>A Button (with its Image) whose onClick runs `action`, as the Inspector wires it.</summary>
        public static Button Btn(string name, Transform parent, UnityAction action = null)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            if (action != null)
            {
                b.onClick.AddListener(action);
            }
            return b;
        }

        /// <summary>An Inspector event that shows or hides a window.</summary>
        public static UnityAction SetActive(GameObject window, bool on)
        {
            return () => window.SetActive(on);
        }

        public static void Size(Component c, float w, float h)
        {
            c.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        }

        /// <summary>Fills a serialized struct's fields by name, as the Inspector does.</summary>
        public static T Fill<T>(Dictionary<string, object> values) where T : struct
        {
            object box = new T();
            foreach (KeyValuePair<string, object> kv in values)
            {
                typeof(T).GetField(kv.Key).SetValue(box, kv.Value);
            }
            return (T)box;
        }

        public static Texture2D Tex()
        {
            return new Texture2D(1, 1);
        }

        public static AudioClip Clip(string name, int seconds)
        {
            return AudioClip.Create(name, 1000 * seconds, 1, 1000, false);
        }

        public static Mesh Quad()
        {
            Mesh m = new Mesh();
            m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
            return m;
        }
    }
}
