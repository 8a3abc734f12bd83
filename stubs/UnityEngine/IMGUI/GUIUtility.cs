// Stand-in for UnityEngine.GUIUtility (Unity IMGUI).
namespace UnityEngine
{
    public static class GUIUtility
    {
        /// <summary>The clipboard; kept in the process.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
}
