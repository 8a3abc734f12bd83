/*
 * Plays the landing animation once and ends on its last sprite. For the player it records the
 * landing position and turns ghost trails on, then off when the behavior ends.
 */
using UnityEngine;

namespace Scene
{
	class BhvLand : BaseBehavior
	{
		protected override void OnStart(BaseBehavior lastBehavior)
		{
			element.SetAction(ActionType.Land, -1, false, 100);
			if (element is LgcPlayer)
			{
				var player = element as LgcPlayer;
				player.genGhost = true;
				player.lastLandPos = player.pos;
			}
		}

		protected override void OnUpdate(int delta)
		{
			finished = element.playedLastSprite;
		}

		protected override void OnEnd()
		{
			if (element is LgcPlayer)
			{
				var player = element as LgcPlayer;
				player.genGhost = false;
			}
		}
	}
}
