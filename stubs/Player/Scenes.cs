// Stand-in for the Unity player's scene files: builds in code what each scene the game loads holds for the game.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    public const string First = "Logo";

    // LoginScene, LoadingScene and WorldScene hold nothing the game's code looks for.
    public static void Build(string name)
    {
        switch (name)
        {
            case "Logo":
                MainCamera();
                GameObject logo = new GameObject("Video");
                logo.AddComponent<VideoPlayer>();
                logo.AddComponent<LogoScene>().ri = VideoImage();
                break;
            case "Launcher":
                MainCamera();
                new GameObject("AudioListener").AddComponent<AudioListener>();
                GameObject launcher = new GameObject("Launcher");
                launcher.AddComponent<VideoPlayer>();
                // TA (the analytics object) is left empty, as in the scene.
                launcher.AddComponent<Launcher>().ri = VideoImage();
                break;
        }
    }

    static void MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    // The image a video plays on, under its own parent.
    static RawImage VideoImage()
    {
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        GameObject image = new GameObject("RawImage", typeof(RectTransform));
        image.transform.SetParent(canvas.transform, false);
        return image.AddComponent<RawImage>();
    }
}
