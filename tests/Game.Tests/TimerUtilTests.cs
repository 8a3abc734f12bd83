/*
 * Tests TimerUtil's timeouts and deferred actions, with time advanced only by EngineHost frames.
 * Timeouts fire after their delay and can repeat, stop after a count with a finishing callback, or
 * be removed by id, even from inside their own callback. Frame actions wait one frame, and special
 * actions run one per frame, in order, once allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class TimerUtilTests
{
    public TimerUtilTests()
    {
        // Each test starts from a freshly reset engine.
        EngineHost.Reset();
    }

    [Fact]
    public void TimeOutFiresOnceAfterItsDelay()
    {
        int fired = 0;
        TimerUtil.SetTimeOut(0.5f, () => fired++);

        // 0.45 s is under the 0.5 s delay, and 0.1 s more passes it; the further 2 s shows it
        // never fires again.
        EngineHost.RunSeconds(0.45f);
        Assert.Equal(0, fired);
        EngineHost.RunSeconds(0.1f);
        Assert.Equal(1, fired);
        EngineHost.RunSeconds(2f);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void RemovedTimeOutNeverFires()
    {
        int fired = 0;
        int id = TimerUtil.SetTimeOut(0.2f, () => fired++);
        EngineHost.Step();
        TimerUtil.RemoveTimeOut(id);

        EngineHost.RunSeconds(1f);
        Assert.Equal(0, fired);
    }

    [Fact]
    public void TimeOutRunsOnRealTimeWhileTimeScaleIsZero()
    {
        // Pausing panels hold timeScale at 0 and still rely on their short timeouts.
        Time.timeScale = 0;
        bool fired = false;
        // With timeScale at 0, scaled time stands still, so firing after one step shows the delay
        // is counted in real time.
        TimerUtil.SetTimeOut(0.01f, () => fired = true);

        EngineHost.Step();
        Assert.True(fired);
    }

    [Fact]
    public void RepeatingTimeOutFiresUntilRemovedFromItsCallback()
    {
        // As the card unlock does: it tries every second and removes itself once it got through.
        int tries = 0;
        int id = 0;
        // The id is assigned before the first firing a second later, so the callback removes the
        // right timeout; -1 repeats without limit.
        id = TimerUtil.SetTimeOut(1f, () =>
        {
            tries++;
            if (tries == 3)
                TimerUtil.RemoveTimeOut(id);
        }, -1);

        EngineHost.RunSeconds(10f);
        // Ten seconds would allow ten firings, so three shows that the removal inside the callback
        // took hold.
        Assert.Equal(3, tries);
    }

    [Fact]
    public void CountedTimeOutStopsAfterItsLastFiringAndThenFinishes()
    {
        var calls = new List<string>();
        // Fires twice, then calls the finishing action once.
        TimerUtil.SetTimeOut(0.1f, () => calls.Add("tick"), 2, () => calls.Add("done"));

        EngineHost.RunSeconds(1f);
        Assert.Equal(new[] { "tick", "tick", "done" }, calls);
    }

    [Fact]
    public void FramesActionWaitsForTheNextFrame()
    {
        int ranAt = -1;
        TimerUtil.AddFramesAction(() => ranAt = Time.frameCount);
        int setAt = Time.frameCount;

        EngineHost.Step();
        EngineHost.Step();
        // Two steps pass, yet it ran only on the frame after it was added.
        Assert.Equal(setAt + 1, ranAt);
    }

    [Fact]
    public void SpecialActionsRunOneAFrameInOrderOnceAllowed()
    {
        var ran = new List<int>();
        bool open = false;
        // The second argument gates the action; the ungated second one still waits behind the
        // first.
        TimerUtil.AddSpecialAction(() => ran.Add(1), () => open);
        TimerUtil.AddSpecialAction(() => ran.Add(2), null);

        EngineHost.RunSeconds(0.1f);
        Assert.Empty(ran);

        open = true;
        EngineHost.Step();
        Assert.Equal(new[] { 1 }, ran);
        EngineHost.Step();
        Assert.Equal(new[] { 1, 2 }, ran);
    }
}
