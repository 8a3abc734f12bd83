/*
 * Animates an item dropping from dropPos to its resting position over ten updates. It then makes
 * the item pickable by clearing isDroping.
 */
namespace Scene
{
    /// <summary>
    /// 物品行为
    /// </summary>
    internal class BhvItem : BaseBehavior
    {

        //  掉落起始坐标
        private VInt2 dropPos;
        
        //  掉落过程的上方参考点
        private VInt2 startPos;

        //  掉落终点 
        private VInt2 aimPos;

        private int percent;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            LgcItem lgc = element as LgcItem;
            dropPos = lgc.dropPos;
            if(dropPos == VInt2.zero)
            {
                finished = true;
            }

            percent = 0;
            startPos = dropPos + VInt2.up * 5000;
            aimPos = element.pos;
        }

        protected override void OnUpdate(int delta)
        {
            // Each update adds 10, so the item lands on the tenth update.
            percent += 10;

            //  每帧增加10%进度
            if(percent >= 100)
            {
                finished = true;
                element.pos = aimPos;
                //对于掉落物可以拾取
                (element as LgcItem).isDroping = false;
                return;
            }

            // The base path runs from 5000 above dropPos down to the rest point. In the first half
            // it is blended from dropPos: at 20, the result is 20/50 of the way from dropPos to
            // the 20% point.
            VInt2 pos = VInt2.Lerp(startPos, aimPos, percent,100);

            //  前50%从掉落点过渡
            if (percent < 50)
                pos = VInt2.Lerp(dropPos, pos, percent, 50);

            element.pos = pos;
        }

        public override void OnRecycle()
        {
            dropPos = VInt2.zero;
        }
    }
}
