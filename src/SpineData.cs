/*
 * Two serializable records that play a Spine animation by name, loop, state and delay; the group
 * form adds target graphics and event delegates.
 */
using System.Collections.Generic;
using Spine.Unity;

[System.Serializable]
public struct SpineData
{
    public bool loop;
    public string name;
    public SpineGroupState state;
    public float delay;
}

[System.Serializable]
public struct SpineGroupData
{
    /// <summary>
    /// Both lists are null in a fresh struct until assigned.
    /// </summary>
    public List<SkeletonGraphic> spines;
    public List<Spine.AnimationState.TrackEntryEventDelegate> trackEntryEvents;
    public bool loop;
    public string name;
    public SpineGroupState state;
    public float delay;
}
