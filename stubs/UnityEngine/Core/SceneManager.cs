// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are built in code by the host.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static string pendingName;
        private static AsyncOperation pendingOp;

        // The load happens at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName)
        {
            pendingName = sceneName;
            pendingOp = null;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            pendingName = sceneName;
            pendingOp = op;
            return op;
        }

        // Destroys what DontDestroyOnLoad does not keep, then asks the host to build the scene.
        internal static void RunPendingLoad()
        {
            if (pendingName == null) return;
            string name = pendingName;
            AsyncOperation op = pendingOp;
            pendingName = null;
            pendingOp = null;
            foreach (GameObject go in Engine.AllGameObjects())
                if (!go.destroyed && go.trans.parentTrans == null && !go.keptOnLoad) Engine.DestroyNow(go);
            Action<string> builder = EngineHost.SceneBuilder;
            if (builder != null) builder(name);
            if (op != null) op.Finish();
        }

        internal static void ResetState()
        {
            pendingName = null;
            pendingOp = null;
        }
    }
}
