// The host's part: registers the scenes and prefabs, starts at MainMenu, and runs the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Game
    {
        static readonly string DefaultServer = DataBase.DBPHP;

        /// <summary>Starts a fresh run at MainMenu, as a new process would.</summary>
        public static void Boot()
        {
            Host.Reset();
            // The scripts' static state goes back to its defaults, as in a new process.
            GPManager.OnlineBattle = GPManager.StartBattle = GPManager.LevelCompleted = GPManager.LevelLost = false;
            GPManager.LevelNum = 1;
            ArmyManager.MaxArmyCount = 30;
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            DataBase.DBPHP = string.IsNullOrEmpty(url) ? DefaultServer : url;
            Host.AddScene("MainMenu", MainMenu.Build);
            Host.AddScene("War_Scene", WarScene.Build);
            Prefabs.Register();
            Host.LoadScene("MainMenu");
        }

        /// <summary>
        /// Runs one player command (press, key, click, type, wait, show) and at least one frame.
        /// Returns false once the game has quit.
        /// </summary>
        public static bool Command(string line)
        {
            // Text read from a Windows console can keep a trailing carriage return. Dropping it
            // here stops "show" from arriving as "show\r" and falling through to the bad-command
            // branch.
            line = line.TrimEnd('\r');
            // A blank or all-space line runs no frame. It only reports whether the game is still
            // running.
            if (line.Trim().Length == 0)
            {
                return !Host.QuitRequested;
            }
            // Only the first space splits the verb from its argument, so the argument may hold
            // spaces. For example, "type InputField_Name Some One" gives the verb "type" and the
            // argument "InputField_Name Some One".
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1);
            float seconds;
            KeyCode key;
            // Each verb checks its argument first. A missing or unparsable one, such as "press"
            // alone, "key Nope" or "wait x", goes to the bad-command branch, which still runs one
            // frame.
            if (verb == "press" && arg != "")
            {
                Press(arg);
            }
            else if (verb == "key" && Enum.TryParse(arg, out key))
            {
                // Enum.TryParse without the ignore-case flag matches KeyCode names exactly, so
                // "key Escape" works and "key escape" is reported as a bad command.
                Host.KeyDown(key);
            }
            else if (verb == "click" && arg != "")
            {
                Click(arg);
            }
            else if (verb == "type" && arg != "")
            {
                Type(arg);
            }
            else if (verb == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                // The text is parsed with the invariant culture, so "wait 0.5" reads as half a
                // second on any locale. This verb returns straight after Host.Run, without the
                // single extra frame the other verbs get.
                Host.Run(seconds);
                return !Host.QuitRequested;
            }
            else if (verb == "show" && arg == "")
            {
                // What the player sees is the frame drawn after this one.
                Host.Frame();
                Show();
                return !Host.QuitRequested;
            }
            else
            {
                Console.WriteLine("bad command: " + line);
            }
            // Press, key, click, type and rejected lines all end here. The effects of the command
            // are processed in this frame before the quit state is read.
            Host.Frame();
            return !Host.QuitRequested;
        }

        static void Press(string name)
        {
            // Buttons are tried in Active's depth-first order, and ones that are not interactable
            // are skipped. A later enabled button with the same name is pressed even if an earlier
            // disabled one matches.
            foreach (GameObject go in Active())
            {
                Button b = go.GetComponent<Button>();
                if (b != null && b.interactable && Named(go, name))
                {
                    // Listeners run directly through onClick.Invoke, with no pointer event or
                    // raycast, so a button hidden behind another UI element is still pressed.
                    b.onClick.Invoke();
                    return;
                }
            }
            Console.WriteLine("no button: " + name);
        }

        static void Click(string name)
        {
            GameObject go = Find(name);
            if (go == null || Camera.main == null)
            {
                Console.WriteLine(go == null ? "no object: " + name : "no camera");
                return;
            }
            // The named object's world position is projected to a screen point. Host.Click
            // receives only that point, so whatever lies under it there is what the click reaches.
            Host.Click(Camera.main.WorldToScreenPoint(go.transform.position));
        }

        static void Type(string arg)
        {
            int space = arg.IndexOf(' ');
            string name = space < 0 ? arg : arg.Substring(0, space);
            GameObject go = Find(name);
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field == null)
            {
                Console.WriteLine("no input field: " + name);
                return;
            }
            // "type Name" with no text after the name empties the field. Any text after the first
            // space is stored as-is, inner spaces included.
            field.text = space < 0 ? "" : arg.Substring(space + 1);
        }

        /// <summary>What the player sees: scene, windows, texts, units and gates.</summary>
        static void Show()
        {
            // Output order: the scene, then the open windows, all active texts, the units in each
            // container, and finally the two gates.
            Console.WriteLine("active: " + SceneManager.GetActiveScene().name);
            GameObject canvas = Find("Canvas");
            // Only direct children of Canvas count as windows. activeSelf reports each one's own
            // flag, even if Canvas itself were hidden.
            for (int i = 0; canvas != null && i < canvas.transform.childCount; i++)
            {
                GameObject w = canvas.transform.GetChild(i).gameObject;
                if (w.activeSelf)
                {
                    Console.WriteLine("window: " + w.name);
                }
            }
            foreach (GameObject go in Active())
            {
                Text t = go.GetComponent<Text>();
                if (t != null)
                {
                    // Newlines are written as a literal backslash-n, so each text stays on one
                    // output line. A null text prints as empty.
                    Console.WriteLine(Path(go.transform) + " = " + (t.text ?? "").Replace("\n", "\\n"));
                }
            }
            // A missing container or gate, as in the MainMenu scene, prints nothing for that name.
            foreach (string container in new[] { "Player_Container", "Enemy_Container" })
            {
                GameObject c = Find(container);
                for (int i = 0; c != null && i < c.transform.childCount; i++)
                {
                    Unit("unit: ", c.transform.GetChild(i).gameObject);
                }
            }
            foreach (string gate in new[] { "Player_Gate", "Enemy_Gate" })
            {
                GameObject g = Find(gate);
                if (g != null)
                {
                    Unit("gate: ", g);
                }
            }
        }

        static void Unit(string kind, GameObject go)
        {
            int health = 0;
            VehiclesController v = go.GetComponent<VehiclesController>();
            CannonController c = go.GetComponent<CannonController>();
            PlanesController p = go.GetComponent<PlanesController>();
            FighterPlanesController f = go.GetComponent<FighterPlanesController>();
            Destroy_Gate d = go.GetComponent<Destroy_Gate>();
            // The first controller type found, in this order, supplies Health. An object with none
            // of them prints health 0.
            if (v != null) health = v.Health;
            else if (c != null) health = c.Health;
            else if (p != null) health = p.Health;
            else if (f != null) health = f.Health;
            else if (d != null) health = d.Health;
            Vector3 pos = go.transform.position;
            Console.WriteLine(kind + go.name + " " + go.tag + " " + health + " ("
                + F(pos.x) + ", " + F(pos.y) + ", " + F(pos.z) + ")");
        }

        static string F(float x)
        {
            // Two decimals in the invariant culture, so 3.14159 prints "3.14" on every machine.
            return x.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>The active scene's objects active in hierarchy, depth first in creation order.</summary>
        static IEnumerable<GameObject> Active()
        {
            // The list is rebuilt on every call. Press, Find and Show therefore see objects
            // created, moved or hidden by the frames already run.
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Walk(root.transform, all);
            }
            return all;
        }

        static void Walk(Transform t, List<GameObject> all)
        {
            // An object that is not active in hierarchy ends the walk for its whole subtree,
            // because none of its descendants can be active in hierarchy either.
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            all.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Walk(t.GetChild(i), all);
            }
        }

        /// <summary>An active object by name, or by the end of its path (e.g. "Enemy_Container/Tank_1(Clone)").</summary>
        static GameObject Find(string name)
        {
            // The first match in depth-first creation order wins. A repeated name such as "Count"
            // resolves to the earliest one; a longer path ending selects a later one.
            foreach (GameObject go in Active())
            {
                if (Named(go, name))
                {
                    return go;
                }
            }
            return null;
        }

        static bool Named(GameObject go, string name)
        {
            // A name matches an object's own name, its full path, or any trailing part of that
            // path that begins after a slash. For "Canvas/Window_Menu/StartOver", both "StartOver"
            // and "Window_Menu/StartOver" match, but "Over" does not.
            if (go.name == name)
            {
                return true;
            }
            string path = Path(go.transform);
            return path == name || path.EndsWith("/" + name);
        }

        static string Path(Transform t)
        {
            // Builds the path from the root downward by recursing through the parents, for example
            // "Canvas/Window_Menu/Game_Title".
            return t.parent == null ? t.gameObject.name : Path(t.parent) + "/" + t.gameObject.name;
        }
    }
}
