/*
 * Drives a building's Spine skeleton from the logic element that shares its id. CreateGO binds
 * that element, resets the pose and marks it ready. Tick reacts to change flag 9 on new frames.
 * State 1 holds "active" paused at its start; state 2 resumes it and then queues "loop".
 */
using Spine.Unity;
using UnityEngine;

internal class RdrSoulTree : Scene.BaseRdrBuilding
{
	private LgcSoulTree soulTree;

	private SkeletonAnimation armature;

	public override void CreateGO()
	{
		base.CreateGO();
		// The logic lookup and animation setup run only when createRootFlag is 99.
		if (createRootFlag != 99)
		{
			return;
		}
		soulTree = Singleton<Scene.LogicScene>.Instance.GetElement(id) as LgcSoulTree;
		if ((Object)goMount != (Object)null)
		{
			armature = goMount.GetComponentInChildren<SkeletonAnimation>();
			armature.AnimationState.ClearTracks();
			armature.skeleton.SetToSetupPose();
			armature.AnimationState.SetAnimation(0, "active", false);
			// A timeScale of 0 keeps the one-shot clip on its first frame until state 2 sets it
			// back to 1.
			armature.timeScale = 0f;
			armature.AnimationState.GetCurrent(0).AnimationStart = 0f;
			// When the element is already in state 2, the one-shot is skipped and the looping clip
			// starts at once.
			if (soulTree.state == 2)
			{
				armature.AnimationState.ClearTrack(0);
				armature.AnimationState.SetAnimation(0, "loop", true);
				armature.timeScale = 1f;
			}
		}
		soulTree.ready = true;
	}

	public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
	{
		base.Tick(delta, renderTime, percent, isNewFrame);
		if (isNewFrame && soulTree.GetChangeFlag(9) && (Object)goMount != (Object)null)
		{
			int state = soulTree.state;
			if (state == 1)
			{
				armature.AnimationState.ClearTrack(0);
				armature.AnimationState.SetAnimation(0, "active", false);
				armature.timeScale = 0f;
				armature.AnimationState.GetCurrent(0).AnimationStart = 0f;
			}
			else if (state == 2)
			{
				armature.timeScale = 1f;
				// This unpauses "active" and adds "loop" to play after it with a 2.567f delay,
				// instead of cutting to the loop.
				armature.AnimationState.AddAnimation(0, "loop", true, 2.567f);
			}
		}
	}
}
