using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

// The start: the opening scene, then one player action a line from standard input, a frame after
// each, until the input ends or the game quits. Debug.Log lines print as they come.
Host.Start();
string scene = null;
while (true)
{
    if (SceneManager.GetActiveScene().name != scene)
    {
        scene = SceneManager.GetActiveScene().name;
        Console.WriteLine("scene: " + scene);
    }
    string line = Application.quit ? null : Console.ReadLine();
    if (line == null)
    {
        break;
    }
    try
    {
        Host.Do(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}

/// <summary>What a touch, the physics engine or the engine's loop would do, one action a call.</summary>
public static class Host
{
    /// <summary>Loads the opening scene and runs the frames that take the game to Main_menu.</summary>
    public static void Start()
    {
        SceneManager.sceneLoaded += Scenes.Build;
        SceneManager.LoadScene(Scenes.Opening);
        Engine.RunFrame();
        Engine.RunFrame();
    }

    /// <summary>
    /// One action, then a frame: "show", "wait SECONDS", "type OBJECT TEXT", "enter OBJECT TRIGGER",
    /// "exit OBJECT TRIGGER", "axis NAME VALUE", "call OBJECT METHOD [INT]", or a button: "METHOD [INT]".
    /// </summary>
    public static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "show":
                Console.Write(Show());
                break;
            case "wait":
                for (float t = 0; t < float.Parse(w[1], CultureInfo.InvariantCulture); t += Engine.frameTime)
                {
                    Engine.RunFrame();
                }
                break;
            case "type":
                Find(w[1]).GetComponent<Text>().text = string.Join(" ", w.Skip(2));
                break;
            case "enter":
            case "exit":
                Engine.Trigger(Find(w[1]), Find(w[2]), w[0] == "enter");
                break;
            case "axis":
                CrossPlatformInputManager.SetAxis(string.Join(" ", w[1..^1]), float.Parse(w[^1], CultureInfo.InvariantCulture));
                break;
            case "call":
                Press(new[] { Find(w[1]) }, w[2], w.Skip(3));
                break;
            default:
                Press(Engine.Objects.Where(o => o.activeInHierarchy).ToArray(), w[0], w.Skip(1));
                break;
        }
        Engine.RunFrame();
    }

    /// <summary>The scene's name, then each active object, indented under its parent.</summary>
    public static string Show()
    {
        var screen = new StringBuilder(SceneManager.GetActiveScene().name + "\n");
        foreach (var root in Engine.Objects.Where(o => o.transform.parent == null).ToList())
        {
            Show(root.transform, 1, screen);
        }
        return screen.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder screen)
    {
        GameObject o = t.gameObject;
        if (!o.activeSelf)
        {
            return;
        }
        screen.Append(' ', depth * 2).Append(o.name);
        if (o.GetComponent<Text>() is Text text) screen.Append(" \"" + text.text + "\"");
        if (o.GetComponent<Image>() is Image image) screen.Append(" fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        if (o.GetComponent<Button>() is Button button) screen.Append(button.interactable ? " (interactable)" : " (not interactable)");
        screen.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1, screen);
        }
    }

    public static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>Calls the first public method of that name, on the objects' scripts, with int arguments.</summary>
    static void Press(GameObject[] objects, string method, System.Collections.Generic.IEnumerable<string> args)
    {
        object[] values = args.Select(a => (object)int.Parse(a)).ToArray();
        foreach (var script in objects.SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (m != null && m.GetParameters().Length == values.Length)
            {
                m.Invoke(script, values);
                return;
            }
        }
        throw new ArgumentException("no button " + method);
    }
}
