// The Unity player's part: registers the scenes and prefabs, loads "Loading", runs frames, and plays the game from typed commands (show, tap, hold, key, wait, pause, resume, quit), printing every Debug.Log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The screen size, as a Unity player takes it: -screen-width W -screen-height H.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "-screen-width")
            {
                Screen.width = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
            else if (args[i] == "-screen-height")
            {
                Screen.height = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
        }
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line))
            {
                return;
            }
        }
        Command("quit");
    }

    // Registers the host's scenes and prefabs and loads the first scene, as the player does at launch.
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Loading");
        Engine.Step();
    }

    // Carries out one typed command; false once the player has quit.
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "show":
                Console.Out.Write(Show());
                break;
            case "tap":
                Press(rest, 0f);
                break;
            case "hold":
                int split = rest.LastIndexOf(' ');
                Press(rest.Substring(0, split).Trim(), float.Parse(rest.Substring(split + 1), CultureInfo.InvariantCulture));
                break;
            case "key":
                KeyCode key;
                if (!Enum.TryParse(rest, out key))
                {
                    Console.Out.WriteLine("Keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
                    break;
                }
                Input.Press(key);
                Engine.Step();
                Engine.Step();
                break;
            case "wait":
                Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                break;
            case "pause":
                Engine.Pause(true);
                Engine.Step();
                break;
            case "resume":
                Engine.Pause(false);
                Engine.Step();
                break;
            case "quit":
                Engine.Quit();
                return false;
            default:
                Console.Out.WriteLine("Commands: show, tap PATH, hold PATH SECONDS, key NAME, wait SECONDS, pause, resume, quit");
                break;
        }
        return true;
    }

    // The active scene and each active object, not covered, that shows a text, can be pressed or is a greyed-out selectable, with its path.
    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Engine.LiveObjects())
        {
            if (!go.activeInHierarchy || Pointer.Covered(go))
            {
                continue;
            }
            TMP_Text label = go.GetComponent<TMP_Text>();
            bool pressable = Pointer.CanPress(go);
            if (label != null || pressable || go.GetComponent<Selectable>() != null)
            {
                text.AppendLine((pressable ? "[tap] " : "      ") + PathOf(go) + (label != null ? " \"" + label.text + "\"" : ""));
            }
        }
        return text.ToString();
    }

    private static void Press(string path, float seconds)
    {
        GameObject go = Resolve(path);
        if (go == null)
        {
            return;
        }
        if (Pointer.Covered(go))
        {
            Console.Out.WriteLine(path + " is covered by what lies over it");
            return;
        }
        Pointer.Down(go);
        if (seconds > 0f)
        {
            // What a held finger opens is read before it lets go.
            Engine.Run(seconds);
            Console.Out.Write(Show());
        }
        Pointer.Up(go);
        Engine.Step();
    }

    // A path from the root, each name with [index] among same-named siblings where names repeat.
    public static string PathOf(GameObject go)
    {
        List<string> parts = new List<string>();
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            parts.Insert(0, NameWithIndex(t));
        }
        return string.Join("/", parts);
    }

    private static string NameWithIndex(Transform t)
    {
        List<Transform> siblings = new List<Transform>();
        if (t.parent != null)
        {
            foreach (Transform s in t.parent)
            {
                siblings.Add(s);
            }
        }
        else
        {
            foreach (GameObject root in Engine.LiveObjects())
            {
                if (root.transform.parent == null && root.activeInHierarchy)
                {
                    siblings.Add(root.transform);
                }
            }
        }
        List<Transform> same = siblings.FindAll(s => s.name == t.name);
        return same.Count > 1 ? t.name + "[" + same.IndexOf(t) + "]" : t.name;
    }

    // Finds an active object by its path, or by a bare name where only one active object has it.
    public static GameObject Resolve(string path)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject go in Engine.LiveObjects())
        {
            if (go.activeInHierarchy && (PathOf(go) == path || (!path.Contains("/") && (go.name == path || NameWithIndex(go.transform) == path))))
            {
                found.Add(go);
            }
        }
        if (found.Count == 1)
        {
            return found[0];
        }
        Console.Out.WriteLine(found.Count == 0 ? "Nothing active is named " + path : path + " names " + found.Count + " objects: give its path");
        return null;
    }
}
