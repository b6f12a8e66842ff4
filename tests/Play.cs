using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Example;
using UnityEngine;
using UnityEngine.UI;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example host as a player does: each test boots a fresh run, sends
/// the player's commands, and reads what is printed or shown.
/// </summary>
static class Play
{
    /// <summary>A fresh run at the main menu, with these saved settings ("key=value").</summary>
    public static void Boot(params string[] prefs)
    {
        Game.Boot();
        foreach (string p in prefs)
        {
            string[] kv = p.Split('=');
            PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
        }
    }

    /// <summary>A fresh run taken to the world map at this level, the tutorial already seen.</summary>
    public static void Map(int level)
    {
        Boot("LevelNum=" + level, "tutorial_gameplay=1");
        Do("press ContinuePlaying", "wait 1.5");
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        TextWriter old = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            foreach (string c in commands)
            {
                Game.Command(c);
            }
        }
        finally
        {
            Console.SetOut(old);
        }
        return output.ToString();
    }

    /// <summary>Opens the roster and chooses these fighters (name, count).</summary>
    public static string Roster(params (string name, int count)[] army)
    {
        List<string> c = new List<string> { "press OpenArmyManagerWindow" };
        foreach ((string name, int count) in army)
        {
            c.AddRange(Enumerable.Repeat("press ChoseOneToBattle_" + name, count));
        }
        return Do(c.ToArray());
    }

    /// <summary>Chooses these fighters and starts the battle offline.</summary>
    public static string Battle(params (string name, int count)[] army)
    {
        return Roster(army) + Do("press StartBattle_offline");
    }

    /// <summary>Places that fighter on tiles 1..count.</summary>
    public static string Place(string name, int count)
    {
        List<string> c = new List<string> { "press SelectedObject_" + name };
        for (int i = 1; i <= count; i++)
        {
            c.Add("click Tile_" + i);
        }
        return Do(c.ToArray());
    }

    /// <summary>Waits in quarter seconds until the condition holds; false if it never does in time.</summary>
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds; t += 0.25f)
        {
            if (condition())
            {
                return true;
            }
            Do("wait 0.25");
        }
        return condition();
    }

    /// <summary>An object of the scene by name or path, shown or not (e.g. "Canvas/Window_Win").</summary>
    public static GameObject Obj(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        GameObject root = SceneManagerRoots().First(g => g.name == parts[0]);
        return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
    }

    static IEnumerable<GameObject> SceneManagerRoots()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
    }

    public static T Get<T>(string path) where T : Component
    {
        return Obj(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static bool Shown(string window)
    {
        return Obj("Canvas/" + window).activeSelf;
    }

    /// <summary>The units now in a container ("Player_Container" or "Enemy_Container").</summary>
    public static List<Transform> Units(string container)
    {
        Transform c = Obj(container).transform;
        return Enumerable.Range(0, c.childCount).Select(c.GetChild).Where(t => t != null).ToList();
    }

    public static int Owned(string fighter)
    {
        return ArmyManager.instance.fighter.First(f => f.Name == fighter).Values[0];
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
