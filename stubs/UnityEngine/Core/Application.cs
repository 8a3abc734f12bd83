// Stand-in for UnityEngine.Application (Unity engine): data folders, platform and quitting.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string streamingPath;
        private static string repoRoot;

        // The repo's Assets/StreamingAssets (UNITY_STREAMING_ASSETS overrides).
        public static string streamingAssetsPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS");
                if (!string.IsNullOrEmpty(env)) return env;
                // Unlike Unity, the base folder is found by walking up from the program's folder,
                // then from the working folder, to the first folder that holds
                // Assets/StreamingAssets or .git; if none does, the working folder is used.
                if (streamingPath == null) streamingPath = Path.Combine(RepoRoot, "Assets", "StreamingAssets");
                return streamingPath;
            }
        }

        // A writable folder (UNITY_PERSISTENT_DATA_PATH overrides).
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                string path = !string.IsNullOrEmpty(env) ? env : DefaultPersistentPath();
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string dataPath { get { return Path.Combine(RepoRoot, "Assets"); } }

        /// <summary>
        /// Always WindowsPlayer here, whatever machine runs the code; Unity reports the platform it
        /// is actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

        /// <summary>
        /// Always English here, unlike Unity, which reports the operating system's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static bool isPlaying { get { return true; } }

        // No network here.
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        // Set once Quit has been asked for; the Player stops its loop then.
        internal static bool quitRequested;

        public static void Quit()
        {
            if (quitRequested) return;
            quitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
        }

        // No network here: the address is only remembered.
        public static void OpenURL(string url) { lastOpenedUrl = url; }

        internal static string lastOpenedUrl;

        private static string DefaultPersistentPath()
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(local)) local = Path.GetTempPath();
            return Path.Combine(local, "GamePersistentData");
        }

        internal static string RepoRoot
        {
            get
            {
                if (repoRoot != null) return repoRoot;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                {
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets")) ||
                            Directory.Exists(Path.Combine(d.FullName, ".git")) || File.Exists(Path.Combine(d.FullName, ".git")))
                        {
                            repoRoot = d.FullName;
                            return repoRoot;
                        }
                    }
                }
                repoRoot = Directory.GetCurrentDirectory();
                return repoRoot;
            }
        }
    }

    // Stand-in for UnityEngine.RuntimePlatform.
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    // Stand-in for UnityEngine.SystemLanguage.
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        German = 15,
        Japanese = 22,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }

    // Stand-in for UnityEngine.NetworkReachability.
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
