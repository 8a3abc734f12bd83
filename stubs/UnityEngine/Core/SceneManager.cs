// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are built in code by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string sceneName;
        internal int index;

        public string name { get { return sceneName; } }

        public int buildIndex { get { return index; } }

        public bool isLoaded { get { return sceneName != null; } }

        public bool IsValid() { return sceneName != null; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { sceneName = "", index = -1 };
        private static string pendingName;
        private static AsyncOperation pendingOp;

        // The scenes' names by build index, for loads by index.
        internal static readonly List<string> buildScenes = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

        public static Scene GetActiveScene() { return active; }

        // The load happens at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = null;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            pendingName = sceneName;
            pendingOp = op;
            return op;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }

        private static string NameOf(int index)
        {
            return index >= 0 && index < buildScenes.Count ? buildScenes[index] : index.ToString();
        }

        internal static void RunPendingLoad()
        {
            if (pendingName == null) return;
            if (pendingOp != null && !pendingOp.allowSceneActivation)
            {
                pendingOp.progressValue = 0.9f;
                return;
            }
            string name = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null;
            pendingOp = null;
            Load(name);
            if (op != null) op.Finish();
        }

        private static void Load(string name)
        {
            foreach (GameObject go in Engine.AllGameObjects())
                if (!go.destroyed && go.trans.parentTrans == null && !go.keptOnLoad) Engine.DestroyNow(go);
            active = new Scene { sceneName = name, index = buildScenes.IndexOf(name) };
            Time.levelLoadTime = Time.timeValue;
            Action<string> builder = EngineHost.SceneBuilder;
            if (builder != null) builder(name);
            Action<Scene, LoadSceneMode> h = sceneLoaded;
            if (h != null) h(active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            active = new Scene { sceneName = "", index = -1 };
            pendingName = null;
            pendingOp = null;
        }
    }
}
