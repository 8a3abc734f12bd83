// Stand-in for UnityEngine.Video.VideoClip (Unity engine): a clip holds no frames.
namespace UnityEngine.Video
{
    /// <summary>A loaded clip is a blank placeholder of zero length.</summary>
    public class VideoClip : Object
    {
        /// <summary>Seconds; zero for the placeholder.</summary>
        public double length { get; internal set; }
    }
}
