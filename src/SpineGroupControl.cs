/*
 * Drives groups of SkeletonGraphic components together: each SpineGroupData ties a state to an
 * animation name, loop flag, delay and the graphics that play it. State changes act on the first
 * entry matching the state, except SequenceGroup, which acts on every match. AddTimeline and
 * RemoveTimeline attach and detach callbacks on track 0's current animation, keeping handlers in
 * the entry's trackEntryEvents list so they can be unsubscribed later.
 */
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

public class SpineGroupControl : MonoBehaviour
{
    public List<SpineGroupData> group = new List<SpineGroupData>();

    public void QuitLoop()
    {
        foreach (SpineGroupData data in group)
        {
            // Clears every track of every graphic in every entry, which stops looping animations.
            data.spines.ForEach(x => x.AnimationState.ClearTracks());
        }
    }

    public void Change(SpineGroupState state)
    {
        foreach (SpineGroupData data in group)
        {
            if (state == data.state)
            {
                foreach (SkeletonGraphic sg in data.spines)
                {
                    sg.AnimationState.SetAnimation(0, data.name, data.loop);
                }
                break;
            }
        }
    }

    #region 在播放动画中塞入时间线调用branch

    /// <summary>
    /// 在播放动画中塞入时间线调用branch
    /// </summary>
    public void AddTimeline(int groupIndex, int anim, float callTime, System.Action call)
    {
        // An animation must already be set on track 0 of that graphic, since the event timeline is
        // appended to the Animation of Tracks.Items[0].
        var timeline = new EventTimeline(1);
        var frame = new Spine.Event(callTime, new EventData("call"));
        timeline.SetFrame(0, frame);
        group[groupIndex].spines[anim].AnimationState.Tracks.Items[0].Animation.Timelines.Add(timeline);
        // The handler ignores which event fired, so any event raised by this AnimationState
        // invokes call, not only the one added here.
        Spine.AnimationState.TrackEntryEventDelegate delegate1 = delegate (TrackEntry trackEntry, Spine.Event @event)
         {
             call.Invoke();
         };
        if (group[groupIndex].trackEntryEvents == null)
        {
            // The entry is read out, given a new list and written back into group so the list is
            // stored in the entry itself.
            SpineGroupData _data = group[groupIndex];
            _data.trackEntryEvents = new List<Spine.AnimationState.TrackEntryEventDelegate>();
            group[groupIndex] = _data;
        }
        group[groupIndex].trackEntryEvents.Add(delegate1);
        group[groupIndex].spines[anim].AnimationState.Event += delegate1;
    }

    /// <summary>
    /// Assumes the last timeline and the last handler are the ones AddTimeline added, so calls
    /// must pair in reverse order.
    /// </summary>
    public void RemoveTimeline(int groupIndex, int anim)
    {
        var ts = group[groupIndex].spines[anim].AnimationState.Tracks.Items[0].Animation.Timelines;
        ts.RemoveAt(ts.Count - 1);
        var handlers = group[groupIndex].trackEntryEvents;
        group[groupIndex].spines[anim].AnimationState.Event -= handlers[handlers.Count - 1];
        handlers.RemoveAt(handlers.Count - 1);
    }
    #endregion

    public void EnforcementChange(SpineGroupState state)
    {
        foreach (SpineGroupData data in group)
        {
            if (state == data.state)
            {
                foreach (SkeletonGraphic sg in data.spines)
                {
                    // Unlike Change, tracks are cleared first, so queued or mixing animations are
                    // dropped before the new one starts.
                    sg.AnimationState.ClearTracks();
                    sg.AnimationState.SetAnimation(0, data.name, data.loop);
                }
                break;
            }
        }
    }

    public void Sequence(params SpineGroupState[] states)
    {
        foreach (SpineGroupState state in states)
        {
            foreach (SpineGroupData data in group)
            {
                if (state == data.state)
                {
                    foreach (SkeletonGraphic sg in data.spines)
                    {
                        // For each state in the order given, only the first matching entry is
                        // queued, using that entry's delay.
                        sg.AnimationState.AddAnimation(0, data.name, data.loop, data.delay);
                    }
                    break;
                }
            }
        }
    }

    public void SequenceGroup(params SpineGroupState[] states)
    {
        foreach (SpineGroupState state in states)
        {
            foreach (SpineGroupData data in group)
            {
                if (state == data.state)
                {
                    // With no break, every entry matching a state applies; each graphic is
                    // unfrozen, reinitialized and cleared before queuing, so a graphic listed
                    // under several given states keeps only the last state's animation.
                    foreach (SkeletonGraphic sg in data.spines)
                    {
                        sg.freeze = false;
                        sg.Initialize(true);
                        sg.AnimationState.ClearTracks();
                        sg.AnimationState.AddAnimation(0, data.name, data.loop, data.delay);
                    }
                }
            }
        }
    }
}
