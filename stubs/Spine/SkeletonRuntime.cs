// Stand-in for the skeleton data and instance a Spine.Unity component holds (Spine runtime): its animations by name, its skeleton and its animation state.
using System.Collections.Generic;

namespace Spine.Unity
{
    internal sealed class SkeletonRuntime
    {
        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Skeleton Skeleton;
        public AnimationState State;

        /// <summary>Makes the skeleton and state when there are none, or anew when overwrite is set; the animations stay.</summary>
        public void Initialize(bool overwrite)
        {
            if (State != null && !overwrite)
            {
                return;
            }
            Skeleton = new Skeleton();
            State = new AnimationState(name => AnimationState.FindOrAdd(animations, name));
        }
    }
}
