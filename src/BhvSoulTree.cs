/*
 * Each update after the tree is ready, compares the local player's distance with two thresholds
 * and flips the tree's state between its two values, calling SetChangeFlag(9) on every flip. The
 * nearer threshold switches it to changed and the farther one switches it back, so a player moving
 * between them causes no flip.
 */
using System;
using Scene;
using UnityEngine;

class BhvSoulTree : BaseBehavior
{
    private LgcSoulTree lgcSoulTree;

    protected override void OnStart(BaseBehavior lastBehavior)
    {
        this.lgcSoulTree = element as LgcSoulTree;
    }
    protected override void OnUpdate(int delta)
    {
        if(!lgcSoulTree.ready)
        {
            return;
        }
        LgcPlayer player = LogicScene.Instance.self;
        System.Int32 distance = 0;
        // A vertical gap of at least heightThredHold counts as Int32.MaxValue, which never enters
        // the changed state and always exceeds ChangedDist, so a changed tree reverts.
        if ( Mathf.Abs(element.pos.y - player.pos.y) >= LgcSoulTree.heightThredHold )
        {
            distance = Int32.MaxValue;
        }
        else
        {
            distance = Mathf.Abs(element.pos.x - player.pos.x);
        }
        // Example: a horizontal distance of 30000 lies between 20000 and 40000, so neither branch
        // fires and the state is kept.
        if(lgcSoulTree.state == LgcSoulTree.StateToChange && distance < LgcSoulTree.ToChangeDist)
        {
            lgcSoulTree.state = LgcSoulTree.StateChanged;
            lgcSoulTree.SetChangeFlag(9);
        }
        else if(lgcSoulTree.state == LgcSoulTree.StateChanged && distance > LgcSoulTree.ChangedDist)
        {
            lgcSoulTree.state = LgcSoulTree.StateToChange;
            lgcSoulTree.SetChangeFlag(9);
        }
    }
}
