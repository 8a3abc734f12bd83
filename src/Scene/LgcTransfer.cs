
/*
 * A building with no behavior that holds only a state value. Recycle resets that value to 0 and
 * flags the change before the base recycling runs.
 */
namespace Scene
{
    /// <summary>
    /// 模拟lgcintobject 传送用
    /// </summary>
    class LgcTransfer : BaseLgcBuilding
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        /// 0 初始状态 待机 1 触发时长中 2 已触发完成时长中 
        public int state;

        public override void InitFromCfg(int cfgId , int lv)
        {
            EType = ElementType.Transfer;
            base.InitFromCfg(cfgId, lv);
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            // 它不需要行为
            return null;
        }

        public override void Recycle()
        {
            state = 0;
            SetChangeFlag(ElementChangeFlag.StateChange);
            base.Recycle();
        }
    }
}
