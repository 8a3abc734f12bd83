/*
 * Requests an announcement over HTTP and stores the reply. The next Tick after a non-empty reply
 * logs it through Debug.LogError and clears it, so each reply is logged once.
 */
using UnityEngine;

internal static class WebDataUtil
{
    static string announcementStr;
    public static void Tick(float delta)
    {
        ParseAnnouncement();
    }

    public static void GetAnnouncement()
    {
        HttpUtil.DoGetRequest(Singleton<LocalVersion>.Instance.announcementURL, OnGetAnnouncement, 0, 10000);
    }

    static void OnGetAnnouncement(string str, int flag)
    {
        announcementStr = str;
    }

    static void ParseAnnouncement()
    {
        if (string.IsNullOrEmpty(announcementStr)) return;
        Debug.LogError("announcement=" + announcementStr);
        announcementStr = null;
    }
}
