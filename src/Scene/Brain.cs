/*
 * Singleton scheduler that runs every registered thinker about every 0.295 seconds of accumulated
 * tick time. It keeps the thinkers in a list for ordered iteration and in a dictionary keyed by
 * element id for lookup, and both must change together. Thinkers that finish or are removed go
 * back into BaseThinker.listCache for reuse. thkrMainPlayer is set on add and cleared on every
 * removal path so it never points at a pooled thinker.
 */
using System.Collections.Generic;

namespace Scene
{
    class Brain : Singleton<Brain>
    {
        private const float MAX_THINK_INTERVAL = 0.295f;

        List<BaseThinker> listThinker = new List<BaseThinker>(47);
        Dictionary<long, BaseThinker> dictThinker = new Dictionary<long, BaseThinker>(47);

        public bool puaseAiBehavior;

        float thinkInterval;
        float lastThinkTime;

        public ThkrMainPlayer thkrMainPlayer { get; private set; }

        public void Tick(float delta)
        {
            // Adding MAX_THINK_INTERVAL rather than resetting to it carries leftover time into the
            // next interval. With 0.3 s frames the counter goes 0.295 → -0.005 → 0.29, so the
            // cadence does not drift.
            thinkInterval -= delta;
            if (thinkInterval <= 0)
            {
                thinkInterval += MAX_THINK_INTERVAL;

                for (int i = 0; i < listThinker.Count; i++)
                {
                    if (listThinker[i].finished)
                    {
                        BaseThinker thinker = listThinker[i];
                        if (thinker == thkrMainPlayer)
                        {
                            thkrMainPlayer = null;
                        }
                        listThinker.RemoveAt(i);
                        dictThinker.Remove(thinker.elementId);
                        // Steps back after RemoveAt so the element that moved into slot i is not
                        // skipped.
                        i--;
                        BaseThinker.listCache.Add(thinker);
                    }
                }
                float tNow = UnityEngine.Time.time;
                // Thinkers get the real time since the previous think pass. On the first pass,
                // when lastThinkTime is still 0, they get this frame's delta.
                float interval = lastThinkTime == 0 ? delta : tNow - lastThinkTime;
                lastThinkTime = tNow;
                for (int i = 0; i < listThinker.Count; i++)
                {
                    listThinker[i].Think(interval);
                }
            }
        }

        public BaseThinker GetThinker(long elementId)
        {
            BaseThinker value;
            dictThinker.TryGetValue(elementId, out value);
            return value;
        }

        public void AddThinker(BaseLgcElement element, bool forceReplace = false)
        {
            if (GetThinker(element.id) != null)
            {
                // An existing thinker is kept unless forceReplace is set. With it, the old thinker
                // is pooled and a fresh one is built.
                if (!forceReplace) return;
                RemoveThinker(element.id);
            }

            BaseThinker thinker = BaseThinker.Create(element);
            if (thinker != null)
            {
                listThinker.Add(thinker);
                dictThinker.Add(element.id, thinker);
            }
            if (thinker is ThkrMainPlayer)
            {
                thkrMainPlayer = thinker as ThkrMainPlayer;
            }
        }

        public void RemoveThinker(long elementId)
        {
            for (int i = 0; i < listThinker.Count; i++)
            {
                if (listThinker[i].elementId == elementId)
                {
                    BaseThinker thinker = listThinker[i];
                    if (thinker == thkrMainPlayer)
                    {
                        thkrMainPlayer = null;
                    }
                    listThinker.RemoveAt(i);
                    dictThinker.Remove(thinker.elementId);
                    BaseThinker.listCache.Add(thinker);
                    break;
                }
            }
        }

        public void RemoveAllThinker()
        {
            thkrMainPlayer = null;
            BaseThinker.listCache.AddRange(listThinker);
            listThinker.Clear();
            dictThinker.Clear();
        }
    }
}
