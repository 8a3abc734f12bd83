// Stand-in for the Unity player: starts the first scene and runs frames, played by commands on standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using Scene;
using Spine.Unity;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        EngineHost.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene(Scenes.First);
        EngineHost.Step();

        string line;
        while ((line = Console.ReadLine()) != null && !EngineHost.QuitRequested)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string argument = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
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
                case "click":
                    Click(argument);
                    break;
                case "world":
                    PrintWorld();
                    break;
                case "quit":
                    Application.Quit();
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        // The end of input quits the way a player does.
        Application.Quit();
        return 0;
    }

    // KEY is an Input System key name, a mouse button (leftButton, rightButton), else a gamepad
    // button name (the pad is plugged in on first use).
    static bool Feed(string key, bool down)
    {
        if (Keyboard.current.SetPressed(key, down))
            return true;
        if (key.EndsWith("Button") && Mouse.current.SetPressed(key, down))
            return true;
        if (Gamepad.current == null)
            Gamepad.Connect();
        if (Gamepad.current.SetPressed(key, down))
            return true;
        Console.WriteLine("unknown key: " + key);
        return false;
    }

    // Every active object under the UI root that shows something (not scaled to nothing nor faded
    // out): its path, a Text's text, an Image's sprite.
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
        // A closed screen that is kept for reuse is scaled to nothing, a faded one has a clear
        // canvas group: they show nothing.
        if (!node.gameObject.activeInHierarchy || node.localScale.x == 0f || node.localScale.y == 0f
            || node.TryGetComponent(out CanvasGroup group) && group.enabled && group.alpha <= 0f)
            return;
        // TryGetComponent, so that looking adds nothing to a placeholder view.
        if (node.TryGetComponent(out Text text) && text.enabled && !string.IsNullOrEmpty(text.text))
            Console.WriteLine(path + ": \"" + text.text + "\"");
        if (node.TryGetComponent(out Image image) && image.enabled && image.sprite != null)
            Console.WriteLine(path + ": [" + image.sprite.name + "]");
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            Print(child, path + "/" + Segment(child));
        }
    }

    // A child's name, with [k] (its place among them) where siblings share it.
    static string Segment(Transform child)
    {
        Transform parent = child.parent;
        int place = 0, count = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform sibling = parent.GetChild(i);
            if (sibling.name != child.name)
                continue;
            if (sibling == child)
                place = count;
            count++;
        }
        return count > 1 ? child.name + "[" + place + "]" : child.name;
    }

    // The object at a path as screen prints it.
    static Transform Resolve(string path)
    {
        string[] parts = path.Split('/');
        GameObject root = GameObject.Find(parts[0]);
        Transform node = root == null ? null : root.transform;
        for (int p = 1; p < parts.Length && node != null; p++)
        {
            string name = parts[p];
            int place = 0;
            int bracket = name.LastIndexOf('[');
            if (bracket > 0 && name.EndsWith("]") && int.TryParse(name.Substring(bracket + 1, name.Length - bracket - 2), out place))
                name = name.Substring(0, bracket);
            Transform next = null;
            for (int i = 0; i < node.childCount && next == null; i++)
            {
                Transform child = node.GetChild(i);
                if (child.name == name && place-- == 0)
                    next = child;
            }
            node = next;
        }
        return node;
    }

    // A left click on the object: the pointer over it, pressed on one frame and released on the next,
    // so the event system gives it pointer down, up and click.
    static void Click(string path)
    {
        Transform target = Resolve(path);
        if (target == null || !target.gameObject.activeInHierarchy)
        {
            Console.WriteLine("nothing to click at " + path);
            return;
        }
        InputSystemUIInputModule.PointerTarget = target.gameObject;
        Mouse.current.SetPosition(RectTransformUtility.WorldToScreenPoint(null, target.position));
        Mouse.current.SetPressed("leftButton", true);
        EngineHost.Step();
        Mouse.current.SetPressed("leftButton", false);
        EngineHost.Step();
        InputSystemUIInputModule.PointerTarget = null;
    }

    // Each active object of the game world that shows a sprite or a skeleton, with its position;
    // then the camera's position, and the player and the monsters with their behaviour and hit points.
    static void PrintWorld()
    {
        foreach (GameObject root in EngineHost.RootObjects())
            if (root.name != "[UIRoot]")
                PrintWorld(root.transform, root.name);
        if (Singleton<StateManager>.Instance.currStateType != StateType.World)
            return;
        Vector3 view = Camera.main.transform.position;
        Console.WriteLine("camera (" + view.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + view.y.ToString("0.##", CultureInfo.InvariantCulture) + ")");
        foreach (BaseLgcElement element in Singleton<LogicScene>.Instance.listElement)
        {
            if (!(element is LgcPlayer) && !(element is LgcMonster))
                continue;
            BaseLgcActor actor = (BaseLgcActor)element;
            Console.WriteLine((actor is LgcPlayer ? "player" : "monster") + " " + actor.cfg.id + " #" + actor.id
                + " at " + actor.pos + ": " + (actor.currBehavior == null ? "-" : actor.currBehavior.GetType().Name)
                + " hp " + actor.GetAttr(AttrType.HP) + "/" + actor.GetFinalAttr(AttrType.MAX_HP));
        }
    }

    static void PrintWorld(Transform node, string path)
    {
        if (!node.gameObject.activeInHierarchy)
            return;
        string shown = null;
        if (node.TryGetComponent(out SpriteRenderer sprite) && sprite.enabled && sprite.sprite != null)
            shown = "[" + sprite.sprite.name + "]";
        else if (node.TryGetComponent(out SkeletonAnimation skeleton) && skeleton.enabled)
        {
            Spine.TrackEntry track = skeleton.AnimationState.GetCurrent(0);
            shown = "skeleton" + (track == null ? "" : " playing " + track.Animation.Name);
        }
        if (shown != null)
        {
            Vector3 p = node.position;
            Console.WriteLine(path + " (" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", "
                + p.y.ToString("0.##", CultureInfo.InvariantCulture) + "): " + shown);
        }
        for (int i = 0; i < node.childCount; i++)
        {
            Transform child = node.GetChild(i);
            PrintWorld(child, path + "/" + Segment(child));
        }
    }
}
