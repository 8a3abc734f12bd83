// Stand-in for Spine.Skeleton (Spine runtime): no bones are posed here, so the skeleton keeps no pose to reset.
namespace Spine
{
    public class Skeleton
    {
        public void SetToSetupPose()
        {
        }
    }
}
