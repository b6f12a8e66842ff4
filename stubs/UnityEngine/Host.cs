// Stand-in for the Unity engine (UnityEngine): a plain engine, written for this project's scripts.
// Host: what the program running the game uses to register scenes and assets, feed input and step frames.

using System;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Clears everything for a fresh run: scene objects, registered scenes and resources, invokes, coroutines,
        /// input, Time (time 0, timeScale 1), the Quit flag, PlayerPrefs (re-read from PLAYER_PREFS if set) and
        /// the device id. Script static fields are not touched.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
        }

        /// <summary>Registers a scene builder; the build index is the order of registration.</summary>
        public static void AddScene(string name, Action build)
        {
            Engine.Scenes.Add(new System.Collections.Generic.KeyValuePair<string, Action>(name, build));
        }

        /// <summary>
        /// Registers an asset under a Resources path. A GameObject (with its tree) becomes a prefab: out of the
        /// scene, never woken, not found by GameObject.Find, not in physics.
        /// </summary>
        public static void AddResource(string path, Object asset)
        {
            Engine.AddResource(path, asset);
        }

        /// <summary>Loads a registered scene right away: builds it, prints "scene: NAME", wakes it.</summary>
        public static void LoadScene(string name)
        {
            int index = Engine.SceneIndex(name);
            if (index < 0)
            {
                throw new ArgumentException("No scene registered as " + name);
            }
            Engine.LoadNow(index);
        }

        /// <summary>Runs one frame (1/60 s of game time times Time.timeScale).</summary>
        public static void Frame()
        {
            Engine.RunFrame();
        }

        /// <summary>Runs Mathf.CeilToInt(seconds * 60) frames, at least one.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds * 60f);
            if (frames < 1)
            {
                frames = 1;
            }
            for (int i = 0; i < frames; i++)
            {
                Engine.RunFrame();
            }
        }

        /// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
        public static void KeyDown(KeyCode key)
        {
            Engine.KeyDown(key);
        }

        /// <summary>
        /// A click for the next frame: Input.mousePosition = screenPoint, GetMouseButtonDown(0) true, and
        /// OnMouseDown for the object whose collider is hit first from Camera.main through that point.
        /// </summary>
        public static void Click(Vector3 screenPoint)
        {
            Engine.Click(screenPoint);
        }

        /// <summary>True once Application.Quit() was called.</summary>
        public static bool QuitRequested
        {
            get { return Engine.QuitRequested; }
        }
    }
}
