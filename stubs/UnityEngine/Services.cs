// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): a plain engine, written for this
// project's scripts. Time, input, saved settings, logging, application and scene services, resources, web requests.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A frame is 1/60 s of game time times timeScale; timeScale 0 freezes time and deltaTime.</summary>
    public static class Time
    {
        public static float time
        {
            get { return (float)Engine.TimeNow; }
        }

        public static float deltaTime
        {
            get { return Engine.DeltaTime; }
        }

        /// <summary>Kept across scene loads.</summary>
        public static float timeScale
        {
            get { return Engine.TimeScale; }
            set { Engine.TimeScale = value < 0f ? 0f : value; }
        }
    }

    /// <summary>What the host set for this frame only (Host.KeyDown, Host.Click).</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeysNow.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.MouseDownNow;
        }

        public static Vector3 mousePosition
        {
            get { return Engine.MousePosition; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
        Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>
    /// Settings kept in memory. When the environment variable PLAYER_PREFS names a file, it is read at Host.Reset
    /// (one key=value a line) and rewritten on each Set.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();

        static PlayerPrefs()
        {
            Load();
        }

        public static int GetInt(string key)
        {
            int value;
            if (s_Values.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            return 0;
        }

        public static void SetInt(string key, int value)
        {
            s_Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Save();
        }

        public static string GetString(string key)
        {
            return s_Values.TryGetValue(key, out string text) ? text : "";
        }

        public static void SetString(string key, string value)
        {
            s_Values[key] = value ?? "";
            Save();
        }

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYER_PREFS"); }
        }

        internal static void Load()
        {
            s_Values.Clear();
            string path = FilePath;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    s_Values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
        }

        static void Save()
        {
            string path = FilePath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in s_Values)
            {
                lines.Add(kv.Key + "=" + kv.Value.Replace('\r', ' ').Replace('\n', ' '));
            }
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + (message == null ? "Null" : message.ToString()));
        }
    }

    public static class Application
    {
        /// <summary>Replaces the scene at the end of the frame.</summary>
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(Engine.SceneIndex(name), name);
        }

        [Obsolete("Use SceneManager.GetActiveScene")]
        public static string loadedLevelName
        {
            get { return Engine.ActiveScene != null ? Engine.ActiveScene.Name : ""; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("open: " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("quit");
            Engine.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Engine.DeviceId; }
        }
    }

    /// <summary>Six levels, 0 to 5.</summary>
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            Engine.QualityLevel = Math.Max(0, Math.Min(5, index));
        }

        public static int GetQualityLevel()
        {
            return Engine.QualityLevel;
        }
    }

    public static class Resources
    {
        /// <summary>The asset registered under path (Host.AddResource), as the given type; null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || !Engine.Resources.TryGetValue(path, out Object asset))
            {
                return null;
            }
            if (asset is GameObject go)
            {
                if (systemTypeInstance == null || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
                {
                    return go;
                }
                return go.GetComponentOfType(systemTypeInstance);
            }
            if (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// An HTTP POST of the form's fields, made at once in the constructor (10 s timeout); a coroutine that
    /// yields it resumes on the next frame.
    /// </summary>
    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url, WWWForm form)
        {
            text = "";
            try
            {
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(form != null ? form.m_Fields : new List<KeyValuePair<string, string>>()))
                using (HttpResponseMessage response = s_Client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                    {
                        text = body;
                        error = null;
                    }
                    else
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException)
            {
                error = "Cannot connect to destination host";
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                error = "Request timeout";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        public string name
        {
            get { return m_Data != null ? m_Data.Name : null; }
        }

        public int buildIndex
        {
            get { return m_Data != null ? m_Data.BuildIndex : -1; }
        }

        /// <summary>The scene's root objects, active or not, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            if (m_Data != null && m_Data.Loaded)
            {
                foreach (GameObject go in m_Data.Objects)
                {
                    if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                    {
                        roots.Add(go);
                    }
                }
            }
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex, "#" + sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene);
        }
    }
}
