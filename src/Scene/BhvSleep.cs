/*
 * Plays the sleep loop and, for the player, opens the SheildUI scene. Until a collision is found,
 * each update probes 1000 units straight down through MapManager and moves the element to the
 * resolved position.
 */
using UnityEngine;

namespace Scene
{
    class BhvSleep : BaseBehavior
    {
        bool collide;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            element.SetAction(ActionType.Sleep, -1, true, 100);
            collide = false;

            if(element.EType == ElementType.Player)
            {
                UI.UIManager.Instance.FindOrOpenScene<SheildUI>();
            }
        }

        protected override void OnUpdate(int delta)
        {
            if (collide)
                return;

            VInt2 srcPos = element.pos;
            VInt2 dstPos = srcPos + VInt2.down * 1000;

            collide = Singleton<MapManager>.Instance.CheckCollide(srcPos, element.collideRect, dstPos, out dstPos);

            element.pos = dstPos;
        }
    }
}
