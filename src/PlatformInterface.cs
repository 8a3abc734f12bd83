/*
 * Static entry points for platform SDK and utility calls. Every method here returns immediately
 * without side effects, and those with results return an empty string or false, so callers must
 * accept those values.
 */
using UnityEngine;

public class PlatformInterface
{
    public static void callSdkApi(string apiName, params object[] args)
    {
    }

    static string callSdkApiWithReturn(string apiName, params object[] args)
    {
        return "";
    }

    static void callPwUtilsAPI(string apiName, params object[] args)
    {
    }
    static bool callPwUtilsAPI_bool(string apiName, params object[] args)
    {
        return false;
    }

    public static void callHuaweiUtilAPI(string apiName, params object[] args)
    {
    }

    public static void HideSplash()
    {
    }

    public static void RestartApp(int delay)
    {
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public static bool ExitApp()
    {
        return false;
    }
}
