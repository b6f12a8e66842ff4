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

        public static float timeScale
        {
            get { return Engine.TimeScale; }
            set { Engine.TimeScale = value; }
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
            // Only the left button (0) ever reports a press in this stub; Unity also reports the
            // right and middle buttons (1 and 2).
            return button == 0 && Engine.MouseDownNow;
        }

        public static Vector3 mousePosition
        {
            get { return Engine.MousePosition; }
        }
    }

    /// <summary>
    /// Only two keys are defined in this stub; Unity's KeyCode lists every key.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>Kept in memory; a file named by PLAYER_PREFS is read at Host.Reset and rewritten on each Set.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();

        public static int GetInt(string key)
        {
            return s_Values.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;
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
            Console.WriteLine("log: " + message);
        }
    }

    public static class Application
    {
        /// <summary>Replaces the scene at the end of the frame.</summary>
        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(Engine.SceneIndex(name));
        }

        [Obsolete("Use SceneManager.GetActiveScene")]
        public static string loadedLevelName
        {
            get { return Engine.ActiveScene.Name; }
        }

        public static void OpenURL(string url)
        {
            // Here the URL is only printed to the console, whereas Unity opens it in the system's
            // default browser.
            Console.WriteLine("open: " + url);
        }

        public static void Quit()
        {
            // This stub only prints and sets Engine.QuitRequested, whereas Unity closes the
            // running player.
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

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // applyExpensiveChanges is ignored in this stub; in Unity it decides whether costly
            // settings such as anti-aliasing change along with the level.
            Engine.QualityLevel = index;
        }

        public static int GetQualityLevel()
        {
            return Engine.QualityLevel;
        }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!Engine.Resources.TryGetValue(path, out Object asset))
            {
                return null;
            }
            return asset is GameObject go && systemTypeInstance != typeof(GameObject) ? go.GetComponentOfType(systemTypeInstance) : asset;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>An HTTP POST of the form's fields, made at once; a coroutine that yields it resumes next frame.</summary>
    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url, WWWForm form)
        {
            text = "";
            try
            {
                using (FormUrlEncodedContent content = new FormUrlEncodedContent(form.m_Fields))
                using (HttpResponseMessage response = s_Client.PostAsync(url, content).GetAwaiter().GetResult())
                {
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode)
                    {
                        text = body;
                    }
                    else
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get; private set; }
        public string error { get; private set; }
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
            get { return m_Data.Name; }
        }

        public int buildIndex
        {
            get { return m_Data.BuildIndex; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return m_Data.Objects.FindAll(go => !go.m_Destroyed && go.m_Transform.m_Parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveScene);
        }
    }
}
