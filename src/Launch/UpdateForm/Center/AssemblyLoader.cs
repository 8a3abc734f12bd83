/*
 * Loads the launch assemblies through a handler supplied by the host and uses them to start the
 * game's central scene object. LoadAllDll passes each fixed resource path to the handler and keeps
 * the core, logic and UI results in static fields. CreateGameCenterGo then sets the package
 * language in a LaunchBase assembly. After that it either builds [MainEntry] with the UI and logic
 * center components or tells the logic center to change to login.
 */
using System;
using System.Reflection;
using Launch.Update.Manager;
using UnityEngine;

namespace Launch.UpdateForm.Center
{
    public class AssemblyLoader
    {
        /// <summary>
        /// Position in this array matters: LoadAllDll keeps index 2 as core, 3 as logic and 4 as
        /// UI, and discards the results for 0 and 1.
        /// </summary>
        private static string[] _dllfiles = new string[] {
         "References/LaunchDeclare/LaunchDeclare.bytes" ,
         "References/LaunchData/LaunchData.bytes" ,
         "References/LaunchCore/LaunchCore.bytes" ,
         "References/LaunchLogic/LaunchLogic.bytes" ,
         "References/LaunchUIForm/LaunchUIForm.bytes"
    };
        private static Func<int, string, System.Reflection.Assembly> _callBack = null;
        private static System.Reflection.Assembly _logicAssembly = null;
        private static System.Reflection.Assembly _uiAssembly = null;
        private static System.Reflection.Assembly _coreAssembly = null;
        /// <summary>
        /// Triggers a full load on first read, and again on any read while the field stays null.
        /// </summary>
        private static System.Reflection.Assembly LogicAssembly
        {
            get
            {
                if (_logicAssembly == null) { LoadAllDll(); }
                return _logicAssembly;
            }
        }
        private static System.Reflection.Assembly UIAssembly
        {
            get
            {
                if (_uiAssembly == null) { LoadAllDll(); }
                return _uiAssembly;
            }
        }
        public static void SetLoadAssemblyHandler(Func<int, string, System.Reflection.Assembly> callBack)
        {
            _callBack = callBack;
        }
        public static void CreateGameCenterGo()
        {
            Debug.LogError("CreateGameCenterGo++++++++++++++");
            // Skipped when LoadAllDll never ran the handler, since only that path sets the core
            // assembly; only the first loaded assembly whose name contains LaunchBase is tried.
            if (_coreAssembly != null)
            {
                var assems = AppDomain.CurrentDomain.GetAssemblies();
                for (int i = 0; i < assems.Length; i++)
                {
                    if (assems[i].FullName.IndexOf("LaunchBase") >= 0)
                    {
                        var systemType = assems[i].GetType("Launch.Core.Base.LanguageSystem");
                        var lang = UpdateManager.Instance.GetLanguage();
                        if (systemType == null) { break; }
                        systemType.InvokeMember("SetPackageLang", BindingFlags.Default | BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { lang });
                        break;
                    }
                }
            }
            // The UI center is added before the logic center, so its Awake runs first. An existing
            // [MainEntry] means the game already started, so the code only returns to login.
            if (GameObject.Find("[MainEntry]") == null)
            {
                var main = new GameObject("[MainEntry]");
                var logicGoCenter = LogicAssembly.GetType("Launch.Code.Center.GameCenterScript");
                var uiGoCenter = UIAssembly.GetType("Launch.Code.Center.GameUICenterScript");
                main.AddComponent(uiGoCenter);
                main.AddComponent(logicGoCenter);
            }
            else
            {
                LogicAssembly.GetType("Launch.Code.Center.GameCenterScript").InvokeMember("ChangeToLogin", BindingFlags.Default | BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, null);
            }
        }
        public static void EnterGame()
        {
            LoadAllDll();
            CreateGameCenterGo();
        }
        /// <summary>
        /// A non-null callback replaces the default start entirely; only null falls through to
        /// CreateGameCenterGo.
        /// </summary>
        public static void CreateGameCenterGo(System.Action callback)
        {
            if (callback == null)
            { CreateGameCenterGo(); return; }
            callback();
        }
        private static void LoadAllDll()
        {
            if (_callBack != null)
            {
                // Called with 6 and an empty path before the files; its return value is ignored.
                _callBack(6, "");
                for (int i = 0; i < _dllfiles.Length; i++)
                {
                    if (i == 2)
                    {
                        _coreAssembly = _callBack(i, _dllfiles[i]);
                        continue;
                    }
                    if (i == 3)
                    {
                        _logicAssembly = _callBack(i, _dllfiles[i]);
                        continue;
                    }
                    if (i == 4)
                    {
                        _uiAssembly = _callBack(i, _dllfiles[i]);
                        continue;
                    }
                    _callBack(i, _dllfiles[i]);
                }
            }
            else
            {
                // Without a handler, logic and UI both resolve to the assembly GetCallingAssembly
                // returns, so both center script types must be found there.
                _logicAssembly = System.Reflection.Assembly.GetCallingAssembly();
                _uiAssembly = System.Reflection.Assembly.GetCallingAssembly();
            }
        }
    }
}
