/*
 * Declares the callback signatures and enums of an update flow across five namespaces: delegates
 * for completion, progress notice, logging and thread-pool work, plus enums for data priority,
 * flow steps, callback kinds and platforms. Enum members take their numbers from declared order.
 */
namespace Launch.Update.Delegate
{
    public delegate void AbortFinishCallback(bool success);
    public delegate void ActionCall(object obj);
    public delegate void ActionV();
    public delegate void ClientDownloadFinishCallback(bool success);
    public delegate int CustomDownClientFunc(string url, string storeDir);
    /// <summary>
    /// msg is optional; a call that omits it passes null, so handlers must accept a null message.
    /// </summary>
    public delegate void DownloadNoticeCall(int size, string msg = null);
    public delegate void FinishCallback(bool success, int ret);
    public delegate void ThreadPoolAction<T1>(T1 arg1);
    public delegate void TransResourceFinishCallback(bool success);
    public delegate void UpdateAction<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}

namespace Launch.Update.Download
{
    /// <summary>
    /// No access modifier, so DataLevel is internal to its assembly.
    /// </summary>
    enum DataLevel
    {
        High,
        CurScene,
        NextScene,
        Low,
        All,
    }
}

namespace Launch.Update.Enum
{
    public enum ConvertFuncEnum
    {
        TransFunc,
        DownloadClientFunc,
        NoticeFunc,
        FinishFunc,
        ActionCallFunc,
        ActionEndCallFunc,
        CheckResFunc,
    }

    public enum FlowEnum
    {
        /// <summary>
        /// Steps numbered 0 to 11 in declared order; each Ex variant sits right after its base
        /// step.
        /// </summary>
        Flow1TransResource,
        Flow2LocalXml,
        Flow3RemoteXml,
        Flow4DownloadClient,
        Flow5DownloadBaseRes,
        Flow6ReleaseBaseRes,
        Flow7DownloadMapFile,
        Flow7ExDownloadMapFile,
        Flow8CheckResource,
        Flow8ExCheckResource,
        Flow9RepairResource,
        FlowFinish,
    }

    public enum PlatformType
    {
        Android,
        IOS,
        Windows,
    }
}

namespace Launch.Update.Log
{
    public delegate void DefaultLog(string msg);
    public delegate void ErrorLog(string msg);
    public delegate void WarnLog(string msg);
}

namespace Launch.Update.Platform
{
    /// <summary>
    /// None is 0, so an unset field of this type reads None rather than a platform.
    /// </summary>
    public enum MyRuntimePlatform
    {
        None,
        AndroidEditor,
        IOSEditor,
        StandaloneEditor,
        Android,
        IOS,
        Standalone,
    }
}
