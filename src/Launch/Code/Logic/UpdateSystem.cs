/*
 * Wraps the UpdateManager singleton for the launcher: it forwards pause, resume, progress and
 * download calls, and adds user prompts around them. InitialBackDownload does its setup once per
 * process, tracked by the static _initialize flag. On that first call it pauses all downloads and
 * has the manager prepare background data. It then either starts downloading at once or, when
 * there is something to fetch over a carrier-data connection, asks the user first.
 * CheckSceneResExist consults the manager only after that setup. Before it, the method treats
 * every scene as present and runs the callback straight away.
 */
using LuaInterface;
using SDK;
using UnityEngine;
using Launch.UpdateForm.Form;
using Launch.Update.Manager;
using Launch.Update.Delegate;
using Launch.Update.Errcode;
using Launch.Update.Log;
using System;
using Launch.Update.Version;


namespace Launch.Code.Logic
{
    public class UpdateSystem
    {
        /// <summary>
        /// Set at the end of the first bundle-mode InitialBackDownload. Later calls then only
        /// re-check progress, and CheckSceneResExist starts querying the manager.
        /// </summary>
        private static bool _initialize;

        public UpdateSystem()
        {
            // Runs once, when Instance first builds the singleton, so the manager's debug, warning
            // and error messages go to Unity's log.
            UpdateManager.Instance.RegisterLog(DebugUpdateLog, WarnUpdateLog, ErrorUpdateLog);
        }

        static UpdateSystem _instance = null;
        /// <summary>
        /// Created lazily on first access, and creating it registers the log callbacks above.
        /// </summary>
        public static UpdateSystem Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UpdateSystem();
                }
                return _instance;
            }
        }

        public bool IsResValid(string absPath)
        {
            return UpdateManager.Instance.IsValid(absPath);
        }

        public void InitialBackDownload()
        {
            // With bundle resources off, _initialize never gets set, so CheckSceneResExist keeps
            // reporting scenes as existing.
            if (!Global.USE_BUNDLE_RES) return;

            if (_initialize)
            {
                int baseTotalSize = this.GetBaseResTotalSize();
                int downloadedSize = this.GetTotalDownloadedSize();

                // Example: base total 500, downloaded 300, so the update notice is reopened. If
                // downloaded equals the total, or the total is 0, nothing is shown.
                if (baseTotalSize > 0 && downloadedSize < baseTotalSize)
                {
                    //如果资源不一致 弹出更新按钮
                    OpenUI(null);
                }
                return;
            }
            // Downloads stay paused until StartDownloadBack calls ResumeAll. That happens either
            // directly below or when the user confirms the dialog.
            PauseAll();
            UpdateManager.Instance.BackDownloadTotalData();
            int total = this.GetBaseResTotalSize();
            // The prompt appears only on carrier data with a nonzero total. The size is shown as
            // total / 1024 / 1024, so 52428800 displays as 50.
            if (total > 0 && Is4G())
            {
               // Confirming starts the background download, and declining quits the application.
               UIMsgBoxForm.Open(string.Format(UMTextLocalize.GetString(UMTextDef.need_playing_update), total / 1024f / 1024f) + UMTextLocalize.GetString(UMTextDef.not_wifi_download),
                    UMTextLocalize.GetString(UMTextDef.ok), UMTextLocalize.GetString(UMTextDef.exit), () => { StartDownloadBack(); }, () => { Application.Quit(); });
            }
            else
            {
                StartDownloadBack();
            }
            // Set before the user answers the dialog, so a repeat call takes the progress-check
            // branch instead of prompting again.
            _initialize = true;
        }

        /// <summary>
        /// Passes 1 as the map ID, resumes what InitialBackDownload paused, then opens the notice.
        /// If BackDownloadSceneData throws, the exception is only logged, and ResumeAll and OpenUI
        /// are skipped.
        /// </summary>
        private void StartDownloadBack()
        {
            try
            {
                UpdateManager.Instance.BackDownloadSceneData(1);
                ResumeAll();
                Instance.OpenUI(null);
            }
            catch (Exception e)
            {
                Debug.LogError("begin download res err:" + e.ToString());
            }
        }

        /// <summary>
        /// Returns whether the scene file exists and decides when callback runs. A missing scene
        /// returns false even if the callback has already been invoked.
        /// </summary>
        public bool CheckSceneResExist(int mapID, string sceneAbsPath, Action callback = null)
        {
            bool isPackage = false;
            bool isExist = true;
            if (Global.USE_BUNDLE_RES && _initialize)
            {
                // The manager also reports isPackage. A file that is missing but flagged as
                // packaged is not downloaded here, yet the callback still runs at the end.
                isExist = UpdateManager.Instance.IsExist(sceneAbsPath, out isPackage);
                if ((!isExist) && (!isPackage))
                {
                    // Queues the scene with the second argument true, then reads the current-scene
                    // sizes.
                    DownloadCurSceneRes(mapID);
                    long needDownloadSize = 0;
                    long DownloadSize = 0;
                    GetCurSceneTotalResSize(out needDownloadSize, out DownloadSize);

                    // Remaining bytes. Example: total 3145728 and downloaded 1048576 give 2097152,
                    // which equals the 2 MB threshold and so triggers the dialog.
                    long downloadSize = needDownloadSize - DownloadSize;

                    if (downloadSize > 0)
                    {
                        long matchSize = 1024 * 1024 * 2;
                        if (downloadSize >= matchSize)
                        {
                            // Choosing download resumes everything and runs the callback. Cancel
                            // does nothing, so the callback never runs for this request. The
                            // method returns false before the user answers.
                            UIMsgBoxForm.Open(string.Format(UMTextLocalize.GetString(UMTextDef.download_for_enter), downloadSize / 1024f / 1024f), UMTextLocalize.GetString(UMTextDef.download), UMTextLocalize.GetString(UMTextDef.cancel), () =>
                            {
                                ResumeAll();
                                if (callback != null)
                                {
                                    callback();
                                }
                            }, () => { });
                        }
                        else
                        {
                            // Under 2 MB, downloads resume and the callback runs immediately,
                            // without asking.
                            ResumeAll();
                            if (callback != null)
                            {
                                callback();
                            }
                        }

                        Debug.LogError("Scene res is not exist, wait for download: " + sceneAbsPath);
                        return false;
                    }
                    else
                    {
                        // Nothing left to download although the file is missing. The callback runs
                        // here only; the final check is skipped because isExist and isPackage are
                        // both false.
                        if (callback != null)
                        {
                            callback();
                        }
                        Debug.LogError("needDownloadSize==0, check SceneConfig:" + downloadSize + ",path=" + sceneAbsPath);
                    }
                }
            }
            // Reached when the file exists, when the check was skipped (isExist stays true), or
            // when it is packaged. In the packaged case the callback runs but the return is false.
            if ((isExist || isPackage))
            {
                if (callback != null)
                {
                    callback();
                }
            }
            return isExist;
        }

        /// <summary>
        /// The manager's result is passed through. The callback later receives the path, a bool
        /// result and obj.
        /// </summary>
        public bool DownloadRes(string path, UpdateAction<string, bool, object> callback, object obj)
        {
            return UpdateManager.Instance.DownloadResource(path, callback, obj);
        }

        /// <summary>
        /// Unlike DownloadCurSceneRes, this passes no second argument to BackDownloadSceneData.
        /// </summary>
        public void DownloadNextSceneRes(int mapID)
        {
            UpdateManager.Instance.BackDownloadSceneData(mapID);
        }

        private void OnDownloadCallback(string path, bool result, object obj)
        {
            
        }

        #region 外部调用

        private void DebugUpdateLog(string msg)
        {
            Debug.Log(msg);
        }

        private void WarnUpdateLog(string msg)
        {
            Debug.LogWarning(msg);
        }

        private void ErrorUpdateLog(string msg)
        {
            Debug.LogError(msg);
        }

        /// <summary>
        /// CheckSceneResExist uses this with true as the second argument for a missing scene.
        /// </summary>
        public void DownloadCurSceneRes(int mapID)
        {
            UpdateManager.Instance.BackDownloadSceneData(mapID, true);
        }

        /// <summary>
        /// 暂停外部资源下载
        /// </summary>
        public void PauseBaseResDownload()
        {
            UpdateManager.Instance.PauseBaseDownload();
        }

        public void PauseAll()
        {
            // InitialBackDownload calls this before preparing data, and StartDownloadBack undoes
            // it with ResumeAll.
            UpdateManager.Instance.PauseAll();
        }

        public void ResumeAll()
        {
            UpdateManager.Instance.ResumeAll();
        }
        /// <summary>
        /// 恢复下载外部资源
        /// </summary>
        public void ResumeBaseResDownload()
        {
            UpdateManager.Instance.ResumeBaseDownload();
        }

        /// <summary>
        /// 暂停游戏内资源下载
        /// </summary>
        public void PauseCurSceneDownload()
        {
            UpdateManager.Instance.PauseCurSceneDownload();
        }

        public void ResumeCurSceneDownload()
        {
            UpdateManager.Instance.ResumeCurSceneDownload();
        }

        /// <summary>
        /// 是否暂停下载
        /// </summary>
        /// <returns></returns>
        public bool IsPaused()
        {
            return UpdateManager.Instance.IsPaused();
        }

        /// <summary>
        /// 是否暂停外部资源下载
        /// </summary>
        /// <returns></returns>
        public bool IsBaseResPaused()
        {
            return UpdateManager.Instance.IsBaseResPaused();
        }

        public bool IsCurSceneDownloadFinish()
        {
            return UpdateManager.Instance.IsCurSceneDownloadFinish();
        }

        public bool IsBaseResDownloadFinish()
        {
            return UpdateManager.Instance.IsBaseResDownloadFinish();
        }

        /// <summary>
        /// 是否暂停游戏内资源下载
        /// </summary>
        /// <returns></returns>
        public bool IsCurScenePaused()
        {
            return UpdateManager.Instance.IsCurScenePaused();
        }

        /// <summary>
        /// 获取当前地图资源总大小，已下载的大小
        /// </summary>
        public void GetCurSceneTotalResSize(out long total, out long downloaded)
        {
            // Both values come from the manager. CheckSceneResExist subtracts downloaded from
            // total to get the remaining size.
            UpdateManager.Instance.GetCurSceneTotalResSize(out total, out downloaded);
        }


        /// <summary>
        /// 获取下载资源的大小
        /// </summary>
        /// <returns></returns>
        public int GetBaseResTotalSize()
        {
            // Returned as int. InitialBackDownload treats values greater than 0 as something to
            // download.
            return UpdateManager.Instance.GetTotalBaseResSize();
        }

        /// <summary>
        /// 获取已下载资源大小
        /// </summary>
        /// <returns></returns>
        public int GetTotalDownloadedSize()
        {
            return UpdateManager.Instance.GetTotalDownloadedSize();
        }

        /// <summary>
        /// 获取下载速率
        /// </summary>
        /// <returns></returns>
        public int GetDownloadSpeed()
        {
            return UpdateManager.Instance.GetDownloadSpeed();
        }

        //设置小包预加载资源的总数
        public void SetPreloadTotal(int total)
        {
            UpdateManager.Instance.SetPreloadTotal(total);
        }

        public void SetPreloadedCount(int count)
        {
            UpdateManager.Instance.SetPreloadedCount(count);
        }

        public void Update()
        {
            // Forwards a tick to the manager's Update.
            UpdateManager.Instance.Update();
        }

        public void AbortUpdate()
        {
            // RootScript makes the same call when the application quits.
            UpdateManager.Instance.AbortFlows();
        }

        public bool IsNetworkEnable()
        {
            // True for both Wi-Fi/LAN and carrier data.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public bool Is4G()
        {
            // Logs at error level on every call, including the one from InitialBackDownload.
            Debug.LogError("NetWork： " + Application.internetReachability);
            // Wi-Fi/LAN returns false, which lets InitialBackDownload start without prompting.
            return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        }

        public bool IsSDKLogin()
        {
            // Constant true regardless of state.
            return true;
        }
        #endregion

        public void OpenUI(object obj)
        {
            // obj is passed on to the form. CloseUI ignores its argument.
            UIUpdateNoticeForm.Instance.Open(obj);
        }

        public void CloseUI(object obj)
        {
            UIUpdateNoticeForm.Instance.Close();
        }
    }
}
