/*
 * Plays two logo clips from Resources back to back on the attached VideoPlayer, resizing the raw
 * image for each clip, and loads the "Launcher" scene after the last one. Start loads and plays
 * the first clip; each finish advances playCount to the next clip.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Video;
using UnityEngine.UI;

public class LogoScene : MonoBehaviour
{
    VideoClip[] vcs;
    string[] vpathes = new string[2]
    {
        "Default/Logo/bdlogo",
        "Default/Logo/lilogo"
    };
    Vector2Int[] renderSize = new Vector2Int[2]
    {
        new Vector2Int(1920,1080),
        new Vector2Int(1920,1080),
    };
    int playCount;
    public RawImage ri;
    void OnVideoFinished(VideoPlayer vp)
    {
        vp.clip = null;
        playCount++;
        Debug.Log("Video Finished!");
        // With two clips, the second finish makes playCount 2, which triggers the scene load.
        if (playCount == vcs.Length)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Launcher");
        }
        else
        {
            // Sizes the raw image for the next clip before it starts playing.
            ri.rectTransform.sizeDelta = renderSize[playCount];
            vp.clip = vcs[playCount];
            vp.Play();
        }
    }
    void Start()
    {
        vcs = new VideoClip[vpathes.Length];
        for (int i = 0; i < vcs.Length; i++)
        {
            vcs[i] = Resources.Load<VideoClip>(vpathes[i]);
        }
        VideoPlayer vp = GetComponent<VideoPlayer>();
        vp.loopPointReached += OnVideoFinished;
        playCount = 0;
        ri.rectTransform.sizeDelta = renderSize[playCount];
        vp.clip = vcs[playCount];
        vp.Play();
    }

    void Update()
    {

    }
}
