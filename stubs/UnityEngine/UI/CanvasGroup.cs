// Stand-in for UnityEngine.CanvasGroup (Unity UI).
namespace UnityEngine
{
    /// <summary>Keeps its values; blocksRaycasts false makes the graphics under it let pointers through.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;

        public bool ignoreParentGroups { get; set; }
    }
}
