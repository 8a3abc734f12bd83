/*
 * Creates at most one persistent listener object and forwards each string passed to OnJavaCall to
 * the callback given in the first Init call.
 */
using UnityEngine;

public class PlatformListener : MonoBehaviour
{
    private StringCallback stringCallback;
    static bool hasInit;
    public static void Init(StringCallback callback)
    {
        // Later Init calls are ignored, so they never replace the first callback.
        if (hasInit)
        {
            return;
        }
        hasInit = true;
        var go = new GameObject("PlatformListener");
        GameObject.DontDestroyOnLoad(go);
        go.AddComponent<PlatformListener>().stringCallback = callback;
    }

    public void OnJavaCall(string param)
    {
        stringCallback(param);
    }
}
