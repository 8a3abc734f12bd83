// Stand-in for Spine.Unity.SkeletonAnimation (Spine runtime): a skeleton in the world; draws nothing, advances its animation state each frame.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        private readonly SkeletonRuntime runtime = new SkeletonRuntime();

        public float timeScale = 1f;

        public AnimationState AnimationState
        {
            get
            {
                runtime.Initialize(false);
                return runtime.State;
            }
        }

        public Skeleton skeleton
        {
            get
            {
                runtime.Initialize(false);
                return runtime.Skeleton;
            }
        }

        /// <summary>Stops every track and puts the skeleton back to its setup pose.</summary>
        public void ClearState()
        {
            AnimationState.ClearTracks();
            skeleton.SetToSetupPose();
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
