/*
 * Keeps a static list of tweens and ticks them from Update, dropping any whose Enable flag is
 * false.
 */
using System.Collections.Generic;

namespace Launch.Update.Common
{
    public abstract class MyTween
    {
        protected bool Enable = false;

        private static List<MyTween> _tweenList;

        public static void Add(MyTween tween)
        {
            if (_tweenList == null)
                _tweenList = new List<MyTween>();
            // Inserting at index 0 while Update walks from the end means tweens are ticked in the
            // order they were added.
            _tweenList.Insert(0, tween); 
        }

        public static void Update()
        {
            if (_tweenList == null || _tweenList.Count == 0)
                return;

            for (int i = _tweenList.Count - 1; i >= 0; i--)
            {
                var tween = _tweenList[i];
                if (tween.Enable == false)
                {
                    _tweenList.RemoveAt(i);
                    continue;
                }
                tween.OnUpdate();
            }
        }

        public virtual void OnUpdate() { }
    }
}
