/*
 * Plays a queue of actions stored as triples of action type, animation index and time. A positive
 * time loops the action for that long; otherwise it plays once.
 */
namespace Scene
{
	class BhvPlayAnim : BaseBehavior
	{
		int[] arr = new int[10 * 3];
		int playIndex;
		int currPlayTime;
		int arrSize;
		/// <summary>
		/// arrSize must not exceed the 30-entry buffer, which holds ten triples.
		/// </summary>
		internal void Set(int[] arr, int arrSize)
		{
			this.arrSize = arrSize;
			System.Array.Copy(arr, this.arr, arrSize);
		}
		protected override void OnStart(BaseBehavior lastBehavior)
		{
			playIndex = 0;
			PlayAction();
		}

		private void PlayAction()
		{
			// Ends once fewer than three values remain: with arrSize 6 that happens when playIndex
			// reaches 6.
			if (arrSize < playIndex + 3)
			{
				finished = true;
				return;
			}
			currPlayTime = arr[playIndex + 2];
			element.SetAction((ActionType)arr[playIndex], arr[playIndex + 1], currPlayTime > 0, 100);
		}

		protected override void OnUpdate(int delta)
		{
			if (currPlayTime > 0)
			{
				currPlayTime -= delta;
				if (currPlayTime <= 0)
				{
					playIndex += 3;
					PlayAction();
				}
			}
			else if (element.playedLastSprite)
			{
				playIndex += 3;
				PlayAction();
			}
		}
	}
}
