// Stand-in for the Unity player's hosting side (Unity engine): the frame loop the Player and tests drive.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Raised at the start of each frame, before any script (input latches, video advances here).
        public static event Action FrameStarting;

        // SceneManager.LoadScene(name) calls it after clearing the old scene; it builds the named scene.
        public static Action<string> SceneBuilder;

        // Every Debug message of this run, as "Type: text".
        public static readonly List<string> Log = new List<string>();

        // Errors, assertions and exceptions also go to standard error when this is set.
        public static bool EchoErrors = true;

        // True once Application.Quit has been called.
        public static bool QuitRequested { get { return Application.quitRequested; } }

        // Runs one frame; Time advances a fixed 1/60 s.
        public static void Step() { Engine.Step(); }

        // Runs frames until the given seconds of unscaled time have passed.
        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < frames; i++) Step();
        }

        // The live objects that have no parent, in creation order.
        public static List<GameObject> RootObjects()
        {
            return Engine.AllGameObjects().FindAll(g => g.trans.parentTrans == null);
        }

        // Tests: destroys everything silently, restarts the clock, clears the log and pending loads.
        public static void Reset()
        {
            Engine.Reset();
            SceneManager.ResetState();
            Resources.ResetCache();
            Application.quitRequested = false;
            Log.Clear();
        }

        internal static void RaiseFrameStarting()
        {
            Action h = FrameStarting;
            if (h != null) h();
        }

        internal static void AddLog(LogType type, string text)
        {
            if (Log.Count > 10000) Log.RemoveRange(0, 5000);
            Log.Add(type + ": " + text);
            if (EchoErrors && type != LogType.Log && type != LogType.Warning)
                Console.Error.WriteLine("[" + type + "] " + text);
        }
    }
}
