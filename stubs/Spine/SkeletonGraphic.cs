// Stand-in for Spine.Unity.SkeletonGraphic (Spine runtime): a skeleton drawn as a UI graphic; draws nothing, advances its animation state each frame unless frozen.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        private readonly SkeletonRuntime runtime = new SkeletonRuntime();

        public float timeScale = 1f;

        /// <summary>Advance with unscaled time, so a paused game (timeScale 0) still animates.</summary>
        public bool unscaledTime;

        /// <summary>While set, the animation does not advance.</summary>
        public bool freeze;

        public AnimationState AnimationState
        {
            get
            {
                runtime.Initialize(false);
                return runtime.State;
            }
        }

        /// <summary>Makes the skeleton and its animation state; with overwrite, anew (tracks and listeners dropped).</summary>
        public void Initialize(bool overwrite)
        {
            runtime.Initialize(overwrite);
        }

        private void Update()
        {
            if (freeze)
            {
                return;
            }
            AnimationState.Update((unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale);
        }
    }
}
