/*
 * Shows queued item-gain toasts, at most three at once, stacked upward from a base slot. OpenWith
 * only enqueues into three parallel lists kept index-aligned; Tick starts one queued toast per
 * frame while fewer than three show, and ShowNext fills a pooled TipsItem from config and puts it
 * at the front of listShow. Each toast lives three seconds: it slides in, holds, slides right
 * while fading, then returns to listCache for reuse.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

class GetItemTipsUI : UIScene
{
    class TipsItem
    {
        public UICache cache;
        public Transform root;
        /// <summary>
        /// progress counts seconds since the toast appeared; hasAmendPos records that it has
        /// already snapped to its slot after sliding in.
        /// </summary>
        public bool hasAmendPos;
        public float progress;
        public CanvasGroup cg;
        public TipsItem(UICache cache)
        {
            this.cache = cache;
            root = cache.transform;
            cg = root.GetComponent<CanvasGroup>();
        }
    }
    List<int> listWaitShow = new List<int>();
    List<int> listWaitShowSid = new List<int>();
    List<int> listWaitShowCount = new List<int>();
    Vector3 oldPos;
    Vector3 downPos;
    List<TipsItem> listCache = new List<TipsItem>();
    List<TipsItem> listShow = new List<TipsItem>();
    public static void OpenWith(int itemId,int sid,int count)
    {
        UIManager.Instance.FindOrOpenScene<GetItemTipsUI>(true).Show(itemId,sid,count);
    }

    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/get_item_tips_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.FLOAT;
        }
    }

    public override bool isFullScreen
    {
        get
        {
            return false;
        }
    }

    public override bool InterruptEvent
    {
        get
        {
            return false;
        }
    }
    public override bool DestroyWhenClose
    {
        get
        {
            return false;
        }
    }

    protected override void OnUIResLoaded()
    {
        oldPos = uiCache.listGameObject[0].transform.localPosition;
        // New toasts start 220 units below the first listed object's slot; that object is both the
        // template and the first pooled item.
        downPos = this.oldPos + Vector3.down * 220;
        uiCache.listGameObject[0].SetActive(false);
        listCache.Add(new TipsItem(uiCache.listGameObject[0].GetComponent<UICache>()));
    }

    void Show(int itemId,int sid, int count)
    {
        listWaitShow.Add(itemId);
        listWaitShowSid.Add(sid);
        listWaitShowCount.Add(count);
    }

    void ShowNext()
    {
        int itemId = listWaitShow[0];
        int sid = listWaitShowSid[0];
        int count = listWaitShowCount[0];
        listWaitShow.RemoveAt(0);
        listWaitShowSid.RemoveAt(0);
        listWaitShowCount.RemoveAt(0);
        Cfgitem cfg = Cfgitem.Get(sid);
        // Entries whose config is missing, or whose equipment is not in the player's sack, are
        // dropped with nothing shown.
        if (cfg == null) return;
        Equipment equ = null;
        if(cfg.type == 1)
        {
            equ = SingletonDataPool<DplPlayer>.Instance.GetSackItem(itemId) as Equipment;
            if (equ == null) return;
        }
        TipsItem _ti;
        if(listCache.Count>0)
        {
            int last = listCache.Count - 1;
            _ti = listCache[last];
            listCache.RemoveAt(last);
        }
        else
        {
            _ti = new TipsItem( UnityEngine.Object.Instantiate(this.uiCache.listGameObject[0], rootTransform).GetComponent<UICache>());
        }
        _ti.cache.gameObject.SetActive(true);
        // Inserting at index 0 gives the newest toast slot 0 at oldPos, so older toasts take
        // higher slots 75 units apart.
        this.listShow.Insert(0,_ti);
        _ti.hasAmendPos = false;
        _ti.progress = 0f;
        _ti.cg.alpha = 1f;
        _ti.cache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
        _ti.cache.listImage[1].sprite = UIUtil.GetIconBg(cfg.quality);
        // Equipment uses its own display name; other items get the localized name plus x and the
        // count when it is above 1, e.g. count 3 appends x3.
        _ti.cache.listText[0].text = cfg.type == 1 ? equ.GetShowName(true) : T.t(cfg.name) + (count > 1 ? "x" + count : "");
        _ti.root.localPosition = downPos;
    }

    protected override void OnClose()
    {
        // Only pending entries are cleared; toasts already in listShow are not touched here.
        listWaitShow.Clear();
        listWaitShowSid.Clear();
        listWaitShowCount.Clear();
    }


    protected override void Tick(float delta)
    {

        for (int i = 0; i < listShow.Count; i++)
        {
            TipsItem _ti = listShow[i];
            float newProgress = _ti.progress;
            newProgress += delta;
            _ti.progress = newProgress;
            // Per toast: until 0.25 s it lerps from 220 below its slot up to the slot (110 below
            // at 0.125 s), then snaps to the slot once; after 2.75 s it moves right at 1600 units
            // per second while alpha drops 4 per second, reaching 0 at 3 s, when it is hidden and
            // pooled. Stepping i back after removal keeps the next toast from being skipped.
            if (newProgress >= 3f)
            {
                this.listCache.Add(_ti);
                _ti.cache.gameObject.SetActive(false);
                this.listShow.RemoveAt(i);
                i--;
            }
            else if (newProgress <= 0.25f)
            {
                _ti.root.localPosition = Vector3.Lerp(this.downPos + Vector3.up * 75 * i, oldPos + Vector3.up * 75 * i, newProgress * 4f);
            }else if (newProgress > 2.75f)
            {
                _ti.root.localPosition+=Vector3.right * delta * 4f * 400f;
                _ti.cg.alpha -= delta * 4f;
            }
            else if (!_ti.hasAmendPos)
            {
                _ti.hasAmendPos = true;
                _ti.root.localPosition = oldPos + Vector3.up * 75 * i;
            }
            // Keeps each toast at least 75 units above the newer toast before it in the list, so a
            // toast sliding in pushes older ones up instead of overlapping them.
            if (i > 0)
            {
                TipsItem upper = listShow[i - 1];
                if((upper.root.localPosition.y + 75f) > _ti.root.localPosition.y)
                {
                    _ti.root.localPosition = upper.root.localPosition + Vector3.up * 75f;
                }
            }
        }

        // At most one toast starts per frame, and none while three are showing.
        if(listWaitShow.Count>0 && listShow.Count < 3)
        {
            ShowNext();
        }
    }
}
