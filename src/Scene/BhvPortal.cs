/*
 * Runs a portal's interaction states from the scene's current interaction element. State 0 becomes
 * 1 when this portal is the interaction element. States other than 0 and 2 fall back to 0 when the
 * interaction moves elsewhere. Holding state 2 with this portal returns it to 1 after more than
 * 2000 of delta, and state 4 is left alone. Each change is signalled with SetChangeFlag(9).
 */
namespace Scene
{

    /// <summary>
    /// 传送门
    /// </summary>
    internal class BhvPortal : BaseBehavior
    {

        private int state2Time;

        private LgcPortal lgcPortal;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            lgcPortal = element as LgcPortal;
        }

        protected override void OnUpdate(int delta)
        {
            int interactionEle = LogicScene.Instance.interactionEle;

            //  已激活状态下不在处理
            if (lgcPortal.state != 4)
            {
                //  可交互
                if (lgcPortal.state == 0 && interactionEle == lgcPortal.id)
                {

                    //机关：起点、过滤传送门，传送门的首次激活视为通关
                    if (lgcPortal.cfg.param == 0)
                    {
                        // The first activation of a portal with param 0, on a map not yet
                        // unlocked, unlocks both this portal's sid and the current map. Later
                        // activations skip this.
                        if (!System.Array.Exists(SingletonDataPool<DplPlayer>.Instance.unLockMap, x => x == SingletonDataPool<DplPlayer>.Instance.mapId))
                        {
                            SingletonDataPool<DplPlayer>.Instance.UnlockPortal(lgcPortal.sid);
                            SingletonDataPool<DplPlayer>.Instance.UnlockMap(SingletonDataPool<DplPlayer>.Instance.mapId);
                        }
                    }

                    state2Time = 0;
                    lgcPortal.state = 1;
                    lgcPortal.SetChangeFlag(9);
                }
                //  不可交互
                else if (lgcPortal.state != 0 && lgcPortal.state != 2 && interactionEle != lgcPortal.id)
                {
                    state2Time = 0;
                    lgcPortal.state = 0;
                    lgcPortal.SetChangeFlag(9);
                }
                //  交互中
                else if (lgcPortal.state == 2 && interactionEle == lgcPortal.id)
                {

                    state2Time += delta;
                    //  连续按住交互键（长度超过整个紫色光圈动画）
                    if (state2Time > 2000)
                    {
                        state2Time = 0;
                        lgcPortal.state = 1;
                        lgcPortal.SetChangeFlag(9);
                    }
                }
            }
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            // Recycling returns the portal to state 0.
            lgcPortal.state = 0;
        }
    }
}
