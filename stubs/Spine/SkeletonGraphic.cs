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

        /// <summary>The animation a new state starts playing on track 0 (none when empty), looping if startingLoop.</summary>
        public string startingAnimation;

        public bool startingLoop;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return runtime.State;
            }
        }

        /// <summary>Makes the skeleton and its animation state; with overwrite, anew (tracks and listeners dropped).</summary>
        public void Initialize(bool overwrite)
        {
            AnimationState before = runtime.State;
            runtime.Initialize(overwrite);
            if (runtime.State != before && !string.IsNullOrEmpty(startingAnimation))
            {
                runtime.State.SetAnimation(0, startingAnimation, startingLoop);
            }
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
