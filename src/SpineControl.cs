/*
 * Plays Spine animations on this object's SkeletonGraphic by finding the SpineData whose state
 * matches; unknown states are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpineControl : MonoBehaviour
{
    public List<SpineData> group = new List<SpineData>();

    public void Change(SpineGroupState state)
    {
        if (group.All(x => x.state != state))
            return;
        SpineData data = group.Find(x => x.state == state);
        // Replaces whatever plays on track 0 at once, whereas Sequence queues each found state
        // after the current ones with no delay, in the order given.
        GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.SetAnimation(0, data.name, data.loop);
    }

    public void Sequence(params SpineGroupState[] states)
    {
        foreach (var state in states)
        {
            if (group.All(x => x.state != state))
                continue;
            SpineData data = group.Find(x => x.state == state);
            GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.AddAnimation(0, data.name, data.loop, 0);
        }
    }

    public void QuitLoop()
    {
        GetComponent<Spine.Unity.SkeletonGraphic>().AnimationState.ClearTracks();
    }
}
