/*
 * Drives SpineGroupControl with two groups that share one SkeletonGraphic: a one-shot "active" and
 * a looping "active_loop". The tests read track 0 of that skeleton's AnimationState to see which
 * animation the control started, when a timeline callback fires across loops, and that QuitLoop
 * clears the track.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SpineGroupControlTests
{
    static SpineGroupControl MakeGroup(out SkeletonGraphic sg)
    {
        GameObject root = new GameObject("card");
        SpineGroupControl control = root.AddComponent<SpineGroupControl>();
        GameObject child = new GameObject("anim");
        child.transform.SetParent(root.transform);
        sg = child.AddComponent<SkeletonGraphic>();
        // Both groups hold the same list, so every state change plays on the one skeleton and the
        // tests can read a single track.
        List<SkeletonGraphic> spines = new List<SkeletonGraphic> { sg };
        control.group.Add(new SpineGroupData { spines = spines, name = "active", loop = false, state = SpineGroupState.ACTIVE });
        control.group.Add(new SpineGroupData { spines = spines, name = "active_loop", loop = true, state = SpineGroupState.ACTIVE_LOOP });
        return control;
    }

    [Fact]
    public void SequencePlaysTheIntroThenItsLoop()
    {
        EngineHost.Reset();
        SpineGroupControl control = MakeGroup(out SkeletonGraphic sg);
        EngineHost.Step();

        control.Sequence(SpineGroupState.ACTIVE, SpineGroupState.ACTIVE_LOOP);
        Assert.Equal("active", sg.AnimationState.GetCurrent(0).Animation.Name);

        // Running just past the intro's own duration lets the queued loop take over.
        EngineHost.RunSeconds(sg.AnimationState.GetCurrent(0).Animation.Duration + 0.1f);
        Assert.Equal("active_loop", sg.AnimationState.GetCurrent(0).Animation.Name);
    }

    [Fact]
    public void TimelineCallFiresAtItsTimeEachLoopUntilRemoved()
    {
        EngineHost.Reset();
        SpineGroupControl control = MakeGroup(out SkeletonGraphic sg);
        EngineHost.Step();
        int calls = 0;

        control.Change(SpineGroupState.ACTIVE_LOOP);
        float length = sg.AnimationState.GetCurrent(0).Animation.Duration;
        // The callback sits at half the loop's length: no call by 0.4 of it, one call by 0.6, and
        // a second once a full length more passes 1.5.
        control.AddTimeline(1, 0, length * 0.5f, () => calls++);
        EngineHost.RunSeconds(length * 0.4f);
        Assert.Equal(0, calls);
        EngineHost.RunSeconds(length * 0.2f);
        Assert.Equal(1, calls);
        EngineHost.RunSeconds(length);
        Assert.Equal(2, calls);

        // Removing with the same two keys given to AddTimeline stops further calls over the next
        // two loops.
        control.RemoveTimeline(1, 0);
        EngineHost.RunSeconds(length * 2f);
        Assert.Equal(2, calls);
    }

    [Fact]
    public void QuitLoopStopsEveryGroup()
    {
        EngineHost.Reset();
        SpineGroupControl control = MakeGroup(out SkeletonGraphic sg);
        control.Change(SpineGroupState.ACTIVE_LOOP);

        control.QuitLoop();

        Assert.Null(sg.AnimationState.GetCurrent(0));
    }
}
