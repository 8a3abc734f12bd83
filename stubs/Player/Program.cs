// Stand-in for the Unity player: starts the first scene and runs frames, played by commands on standard input.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        EngineHost.EchoErrors = false;
        EngineHost.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene(Scenes.First);
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null && !EngineHost.QuitRequested)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "press":
                    if (!Feed(argument, true))
                        break;
                    EngineHost.Step();
                    Feed(argument, false);
                    EngineHost.Step();
                    break;
                case "hold":
                    Feed(argument, true);
                    break;
                case "release":
                    Feed(argument, false);
                    break;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        return 0;
    }

    // KEY is an Input System key name, else a gamepad button name (the pad is plugged in on first use).
    static bool Feed(string key, bool down)
    {
        if (Keyboard.current.SetPressed(key, down))
            return true;
        if (Gamepad.current == null)
            Gamepad.Connect();
        if (Gamepad.current.SetPressed(key, down))
            return true;
        Console.WriteLine("unknown key: " + key);
        return false;
    }

    // Every active object under the UI root that shows something: its path, a Text's text, an Image's sprite.
    static void PrintScreen()
    {
        GameObject root = GameObject.Find("[UIRoot]");
        if (root == null)
        {
            Console.WriteLine("(no UI root)");
            return;
        }
        Print(root.transform, root.name);
    }

    static void Print(Transform node, string path)
    {
        if (!node.gameObject.activeInHierarchy)
            return;
        // TryGetComponent, so that looking adds nothing to a placeholder view.
        if (node.TryGetComponent(out Text text) && text.enabled && !string.IsNullOrEmpty(text.text))
            Console.WriteLine(path + ": \"" + text.text + "\"");
        if (node.TryGetComponent(out Image image) && image.enabled && image.sprite != null)
            Console.WriteLine(path + ": [" + image.sprite.name + "]");
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            Print(child, path + "/" + child.name);
        }
    }
}
