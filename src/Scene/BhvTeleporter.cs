/*
 * Activates a teleporter when the local player comes near, and records it on the minimap data.
 */
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 传送器
    /// </summary>
    internal class BhvTeleporter : BaseBehavior
    {
        private LgcTeleporter lgcTeleporter;

        protected override void OnStart(BaseBehavior lastBehavior)
        {
            lgcTeleporter = element as LgcTeleporter;
        }

        protected override void OnUpdate(int delta)
        {
            LgcPlayer self = LogicScene.Instance.self;

            // Horizontal distance counts only when the vertical gap is under 4000. Otherwise the
            // player is treated as infinitely far.
            int dis = Mathf.Abs(element.pos.y - self.pos.y) < 4000 ? Mathf.Abs(element.pos.x - self.pos.x) : int.MaxValue;

            //  进入触发范围
            if (dis < 4000)
            {

                // The id is added to the minimap list only once.
                if (!System.Array.Exists(
                    SingletonDataPool<DplPlayer>.Instance.MiniMapData.weakTransDoor,
                    x => x == lgcTeleporter.id))
                    ArrayUtil.Add(ref SingletonDataPool<DplPlayer>.Instance.MiniMapData.weakTransDoor, lgcTeleporter.id);

                if (lgcTeleporter.state == 0)
                {
                    lgcTeleporter.state = 1;
                    lgcTeleporter.SetChangeFlag(9);
                    Singleton<AudioUtil>.Instance.Play2dEffect(lgcTeleporter.cfg.hurt_audio);
                }
            }
            //  离开触发范围（含500缓冲距离）
            else if (lgcTeleporter.state == 2 && dis > 4500)
            {
                // Between 4000 and 4500 nothing changes, and only state 2 drops back to 1.
                lgcTeleporter.state = 1;
                lgcTeleporter.SetChangeFlag(9);
            }
        }

        public override void OnRecycle()
        {
            base.OnRecycle();
            lgcTeleporter.state = 0;
        }

    }
}
