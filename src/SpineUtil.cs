/*
 * Shows, hides or restarts a SkeletonGraphic by setting its tint color to clear or white.
 */
using Spine.Unity;
using UnityEngine;

public class SpineUtil
{
    public static void SetAnimationToZeroPlay(SkeletonGraphic sg, string name, bool loop)
    {
        sg.color = Color.clear;
        sg.AnimationState.ClearTrack(0);
        sg.color = Color.white;
        // Starts the named animation fresh on track 0 with the color left white.
        sg.AnimationState.SetAnimation(0, name, loop);
    }

    public static void HideAnimation(SkeletonGraphic sg)
    {
        sg.color = Color.clear;
    }

    public static void ShowAnimation(SkeletonGraphic sg)
    {
        sg.color = Color.white;
    }
}
