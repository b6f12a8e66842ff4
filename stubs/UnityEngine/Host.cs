// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Host: what the program running the game uses to register scenes and assets, feed input and step frames.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Clears everything for a fresh run, as a new process would (script static fields are not touched).</summary>
        public static void Reset()
        {
            Engine.Reset();
        }

        public static void AddScene(string name, Action build)
        {
            Engine.Scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Registers an asset under a Resources path; a GameObject (with its tree) becomes a prefab, out of the scene.</summary>
        public static void AddResource(string path, Object asset)
        {
            Engine.AddResource(path, asset);
        }

        public static void LoadScene(string name)
        {
            Engine.LoadNow(Engine.SceneIndex(name));
        }

        public static void Frame()
        {
            Run(0f);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, Mathf.CeilToInt(seconds * 60f));
            // A scene loaded in the last frame gets its first frame (Start, then Update) before the host's next input, as in the engine.
            SceneData before = null;
            for (int i = 0; i < frames || Engine.ActiveScene != before; i++)
            {
                before = Engine.ActiveScene;
                Engine.RunFrame();
            }
        }

        public static void KeyDown(KeyCode key)
        {
            Engine.KeysPending.Add(key);
        }

        /// <summary>A click for the next frame: mousePosition, GetMouseButtonDown(0), and OnMouseDown for what is hit.</summary>
        public static void Click(Vector3 screenPoint)
        {
            Engine.ClickPending = true;
            Engine.ClickPoint = screenPoint;
        }

        public static bool QuitRequested
        {
            get { return Engine.QuitRequested; }
        }
    }
}
