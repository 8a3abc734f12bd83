/*
 * Walks a directory tree without recursion, handing each file and subdirectory path to an
 * ITreeWalker whose callbacks can stop the walk, and builds a directory listing on top of it.
 * WalkTree keeps pending directories on a stack, reports files before subdirectories and skips
 * hidden directories. The remaining members resolve platform-specific storage roots from Unity's
 * Application paths and cache the asset roots after their first use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 迭代的方式遍历目录树
/// 提供一个通用的模式，通过它可以方便的应用于文件扫描
/// 使用方式：使用BaseTreeWalker而不是ITreeWalker。这是为了简化派生类的实现
/// 如果要派生自ITreeWalker，必须实现必要的方法，但如果需要，还得要实现一些额外的方法
/// </summary>
public static class FileUtils
{
    #region Inner Class

    /// <summary>
    /// Default walker: recursive, matches every file and directory, and its callbacks return true
    /// so the walk never stops early.
    /// </summary>
    public class BaseTreeWalker : ITreeWalker
    {
        public virtual bool IsRecursive()
        {
            return true; // 默认都是递归方式查找
        }

        public virtual bool DoFile(string name)
        {
            return true;
        }

        public virtual bool DoDirectory(string name)
        {
            return true;
        }

        public virtual string FileSearchPattern()
        {
            return "*"; // 默认是所有文件
        }

        public virtual string DirectorySearchPattern()
        {
            return "*"; // 默认是所有目录
        }
    }

    // TreeWalker
    public interface ITreeWalker
    {
        bool IsRecursive(); // 是否递归
        bool DoFile(string name); // 处理文件的回调
        bool DoDirectory(string name); // 处理目录的回调

        string FileSearchPattern(); // 需要进行匹配的文件类型
        string DirectorySearchPattern(); // 需要进行匹配的目录列表
    }

    #endregion

    /// <summary>
    /// Adds each reported directory to the caller's list unless the filter returns true for it, so
    /// the filter excludes rather than selects.
    /// </summary>
    class DirectoryScanner : BaseTreeWalker
    {
        private System.Collections.Generic.List<String> m_allDirs;
        private System.Func<string, bool> m_filter; //过滤选项
        private bool m_recursive;

        public DirectoryScanner(List<string> fs, System.Func<string, bool> filter, bool recursive)
        {
            m_allDirs = fs;
            m_filter = filter;
            m_recursive = recursive;
        }


        public override bool IsRecursive()
        {
            return m_recursive;
        }


        /// <summary>
        /// Returns true in every case, so the scan is never cut short.
        /// </summary>
        public override bool DoDirectory(string name)
        {
            if (m_filter == null || !m_filter(name))
            {
                m_allDirs.Add(name);
            }

            return true;
        }
    }


    /// <summary>
    /// Only directories beneath the root are listed, never the root itself. A null or empty path
    /// yields an empty list.
    /// </summary>
    public static List<string> GetDirectoryList(string path, System.Func<string, bool> filter, bool recursive = true)
    {
        System.Collections.Generic.List<String> l_allDirs = new System.Collections.Generic.List<String>();

        if (!string.IsNullOrEmpty(path))//遍历resPath下面的所有文件夹
        {
            DirectoryScanner l_scanner = new DirectoryScanner(l_allDirs, filter, recursive);
            WalkTree(path, l_scanner);
        }

        return l_allDirs;
    }

    /// <summary>
    /// Converts backslashes to '/' and ensures a trailing slash, so "a\b" becomes "a/b/". An empty
    /// string stays empty.
    /// </summary>
    public static string StandardisePath(string init)
    {
        var result = init.Replace('\\', '/');

        if (result.Length > 0 && result[result.Length - 1] != '/')
        {
            result += '/';
        }
        return result;
    }

    // 函数名：WalkTree
    // 功能描述：遍历目录树
    // 形　　参：待遍历的根目录
    //           (r) TreeWalker的实现者，用于处理目录和文件
    // 返回值  ：无
    public static void WalkTree(string dirName, ITreeWalker walker)
    {
        dirName = StandardisePath(dirName);
        // A LinkedList used as a stack: the last pushed directory is visited next. Subdirectories
        // are therefore handled depth first, in reverse of GetDirectories order.
        LinkedList<string> walkStack = new LinkedList<string>();
        walkStack.AddLast(dirName); //加入根目录，开始遍历

        while (walkStack.Count > 0)
        {
            string next = walkStack.Last.Value;
            walkStack.RemoveLast();

            DirectoryInfo dirInfo = new DirectoryInfo(next);
            // The root is checked here as well, so a missing or hidden root produces no callbacks
            // at all.
            if (dirInfo.Exists && (dirInfo.Attributes & FileAttributes.Hidden) == 0)
            {
                //目录存在，且不是隐藏的
                foreach (FileInfo fileInfo in dirInfo.GetFiles(walker.FileSearchPattern()))
                {
                    //先处理文件
                    string fileName = next;

                    // The root keeps its trailing slash from StandardisePath while child paths
                    // have none, so the join handles both cases.
                    if (fileName[fileName.Length - 1] == '/')
                        fileName += fileInfo.Name;
                    else
                        fileName += "/" + fileInfo.Name;

                    // A false return ends the whole walk, not only this directory.
                    if (walker.DoFile(fileName) == false)
                        return;
                }

                if (walker.IsRecursive())
                {
                    //处理完文件，并且要求递归，就可以查找子目录了
                    foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories(walker.DirectorySearchPattern()))
                    {
                        //把它加入栈内，下一次循环进行处理
                        string newDir = next;
                        if (newDir[newDir.Length - 1] == '/')
                            newDir += subDirInfo.Name;
                        else
                            newDir += "/" + subDirInfo.Name;
                        // The path is pushed before the hidden check. A hidden subdirectory gets
                        // no DoDirectory call, and it is dropped when popped by the Hidden test
                        // above.
                        walkStack.AddLast(newDir);

                        FileAttributes attr = File.GetAttributes(newDir);
                        if ((attr & FileAttributes.Hidden) == 0)
                        {
                            // DoDirectory runs as soon as a child is found, before that child's
                            // own files are visited.
                            if (walker.DoDirectory(newDir) == false)
                                return;
                        }
                    }
                }
            }

        }//while
    }

    #region platform resource path

    private static string streamingAssetsPath = Application.streamingAssetsPath;
    static string dataPath = Application.dataPath;

    public static string WritableAssetsPath
    {
        get
        {
            // Gives the same path that GetAssetRoot returns on iOS and Android, with no trailing
            // slash.
            return Application.persistentDataPath + "/StreamingAssets";
        }
    }

    // 可写目录
    public static string WritablePath
    {
        get
        {
            // Mobile players use persistentDataPath directly, while other platforms add a
            // Documents folder. Both results end with '/'.
            RuntimePlatform pl = platform;
            string path = "";
            if (pl == RuntimePlatform.IPhonePlayer || pl == RuntimePlatform.Android)
            {
                path = Application.persistentDataPath + "/";
            }
            else
            {
                path = Application.persistentDataPath + "/Documents/";
            }
            return path;
        }
    }

    static RuntimePlatform platform = RuntimePlatform.WindowsEditor;

    /// <summary>
    /// Static field initializers run before this body, so platform ends up as the running platform
    /// rather than the WindowsEditor default.
    /// </summary>
    static FileUtils()
    {
        platform = Application.platform;
    }

    /// <summary>
    /// An empty value means the root has not been computed yet. The getters below fill these and
    /// then reuse them.
    /// </summary>
    static string _AssetRoot = "";
    static string _OrignalAssetRoot = "";

    /// <summary>
    /// 获取资源目录：iOS/Android为可写目录下的StreamingAssets，其他平台为Application.streamingAssetsPath
    /// </summary>
    /// <returns></returns>
    public static string GetAssetRoot()
    {
        if (!string.IsNullOrEmpty(_AssetRoot))
        {
            return _AssetRoot;
        }
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            _AssetRoot = Application.persistentDataPath + "/StreamingAssets";
        }
        else if (platform == RuntimePlatform.Android)
        {
            _AssetRoot = Application.persistentDataPath + "/StreamingAssets";
        }
        else
        {
            _AssetRoot = Application.streamingAssetsPath;
        }
        return _AssetRoot;
    }

    public static string GetOrignalAssetRoot()
    {
        if (!string.IsNullOrEmpty(_OrignalAssetRoot))
        {
            return _OrignalAssetRoot;
        }
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            _OrignalAssetRoot = Application.streamingAssetsPath;
        }
        else if (platform == RuntimePlatform.Android)
        {
            // On Android this is a jar:file URL into the packaged app, not a directory that the
            // File or Directory APIs can open.
            _OrignalAssetRoot = "jar:file://" + Application.dataPath + "!/assets";
        }
        else
        {
            _OrignalAssetRoot = Application.streamingAssetsPath;
        }
        return _OrignalAssetRoot;
    }

    #endregion
}
