/// <summary>
/// HTTP 请求. This build makes no network calls: a request is not sent, and its callback is
/// answered at once with an empty reply and the caller's flag.
/// </summary>
internal static class HttpUtil
{
    public static void DoGetRequest(string url, System.Action<string, int> onResponse, int flag, int timeout)
    {
        if (onResponse != null)
        {
            onResponse(string.Empty, flag);
        }
    }
}
