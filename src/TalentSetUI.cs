/*
 * Runs the screen where the player equips talents into six slots. Slots 0 to 3 take talents whose
 * level config has equip_type 0, and slots 4 and 5 take the others. The left column shows what is
 * equipped, and the right scroll list shows owned type-2 talents that fit the selected slot,
 * grouped under one title per equip_type. isOpLeft decides which column the arrows, Space and
 * Escape act on. FlushRight must run before FlushRightUsed and SetSelectR, because both read the
 * listItemCfg order it builds. The scroll offset waits until Tick has measured the rebuilt content
 * two frames later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TalentSetUI : UI.UIScene
{
    /// <summary>
    /// True while focus is on the slot column. Every toggle also sets listImage[17] and [18] to the
    /// same value.
    /// </summary>
    private bool isOpLeft = true;
    /// <summary>
    /// currIndexL is the slot 0..5, and its group (0-3 or 4-5) decides which talents FlushRight
    /// lists. currIndexR indexes both listItemCfg and listItem.
    /// </summary>
    private int currIndexL,currIndexR;

    /// <summary>
    /// Equals listItemCfg.Count after FlushRight, and bounds FlushRightUsed's loop.
    /// </summary>
    private int totalItemCount;
    /// <summary>
    /// Pooled row views. Rows beyond the current count are deactivated, not destroyed, and row i
    /// always shows listItemCfg[i].
    /// </summary>
    private List<UICache> listItem = new List<UICache>();
    private List<UICache> listItemTitle = new List<UICache>();
    /// <summary>
    /// Kept sorted by equip_type through positional inserts, in the same order as the rows and
    /// titles laid out by FlushRight.
    /// </summary>
    private List<Cfgtalent> listItemCfg = new List<Cfgtalent>();
    /// <summary>
    /// Reset on every FlushRight. equip_type values index this array, so they must lie in 0..7.
    /// </summary>
    private int[] arrItemCount = new int[8];   // 上面每个技能类型的技能个数(索引0代表通用技能, 1-7代表装备类型)
    private int itemHeight = 145;     // 技能条目高度
    private int itemTitleHeight = 70; // 技能条目标题高度
    private int itemSpace = 15;     // 技能条目间隔
    /// <summary>
    /// Negative while waiting for Tick to measure the content. ScrollToSelect does nothing until it
    /// turns positive.
    /// </summary>
    private int contentHeight;      // 条目列表总高度
    private int viewHeight;         // 条目显示区域高度
    
    private UnityEngine.Color32 colGray = new Color32(155, 156, 156, 255);

    public override string PrefabPath
    {
        get { return "ui/panel/talent/talent_set_ui.prefab"; }
    }
    
    public override UI.SceneGroup Group
    {
        get { return UI.SceneGroup.FIRST; }
    }
    
    public override bool DestroyWhenClose
    {
        get { return false; }
    }

    /// <summary>
    /// Both bottom buttons go through HandlePress, so a mouse click acts like the Space or Escape
    /// key. The prefab's own row and title become entry 0 of each pool.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        // 底部操作按钮
        uiCache.listButton[0].onClick.AddListener(() => HandlePress(KeyCode.Space));
        uiCache.listButton[1].onClick.AddListener(() => HandlePress(KeyCode.Escape));

        listItem.Add(uiCache.listGameObject[6].GetComponent<UICache>());    // 缓存第一个item, 避免动态创建性能差距
        listItemTitle.Add(uiCache.listGameObject[7].GetComponent<UICache>()); 
        scrollRect = uiCache.listGameObject[8].GetComponent<ScrollRectEx>();
        // Read once here, so later resizes of the view are not picked up.
        viewHeight = (int)(scrollRect.transform as RectTransform).sizeDelta.y;
        
        // 左侧当前装备技能 6级 2*3
        for (int i = 0; i < 6; i++)
        {
            // All six slot copies start gray, and SetSelectL whitens only the selected one.
            uiCache.listImage[i+8].color = Color.gray;
        }
        // 按钮
        uiCache.listImage[14].color = Color.gray;
        uiCache.listImage[15].color = Color.gray;
        uiCache.listImage[16].color = Color.gray;
        
        // The array is static and shared with TalentUI, so it is filled only by whichever screen
        // finds it null first. FlushRight indexes it with dev_type-1, so dev_type must be 1..6.
        if(TalentUI.arrSpBg == null)
        {
            TalentUI.arrSpBg = new Sprite[6];
            TalentUI.arrSpBg[0] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_1.png");
            TalentUI.arrSpBg[1] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_2.png");
            TalentUI.arrSpBg[2] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_3.png");
            TalentUI.arrSpBg[3] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_1s.png");
            TalentUI.arrSpBg[4] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_2s.png");
            TalentUI.arrSpBg[5] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_3s.png");
        }
        
        // Fills both columns right away, the same way as every later reopen.
        OnReappear();
    }

    public override void InitLanguage()
    {
        // 绑定的文字, 打开次数较多, 放里面翻译
        uiCache.listText[14].text = T.t("yes");
        uiCache.listText[15].text = T.t("choose");
        uiCache.listText[16].text = T.t("back");
        uiCache.listText[19].text = T.t("no_enable_skill");
    }
    
    /// <summary>
    /// SetSelectL(0) must come before FlushRight, since FlushRight filters by currIndexL and would
    /// otherwise list talents for the previous slot's group.
    /// </summary>
    protected override void OnReappear()
    {
        InitController();
        FlushLeft(); SetSelectL(0); FlushRight(); FlushRightUsed(); SetSelectR(0);
        HelpUI.OpenWith(4);

        // Marks the scene as opening. InitFade and DoFade handle the Open state.
        fadeState = UI.FadeState.Open;
    }
    
    protected override void InitFade(UI.FadeState state)
    {
        // Sets itemPosLerp to 0, which gives lerp 1, so every slot starts at x = -400 + 93 = -307.
        if (state == UI.FadeState.Open)
        {
            // 动画入场
            itemPosLerp = 0f;
            FlushItemListPos();
        }
    }
    
    protected override bool DoFade(UI.FadeState state, float delta)
    {
        if (state == UI.FadeState.Open)
        {
            // The speed is 10 per second, so reaching 2.6 takes about 0.26 s of summed delta.
            itemPosLerp += delta * 10f;
            FlushItemListPos();
            
            // Slot i reaches its final x of 93 once itemPosLerp is at least 1 + 0.2*i, so slot 5
            // lands at 2.0. Returning true ends the fade.
            if (itemPosLerp >= 2.6f) return true;
            return false;
        }
        return true;
    }

    private float itemPosLerp;      // 选中技能条目入场插值
    private void FlushItemListPos() // 更新移动位置
    {
        // For the non-negative values used here this is 1 - itemPosLerp, except that 0 maps to 1.
        var lerp = itemPosLerp > 0 ? (1 - itemPosLerp) : (1 + itemPosLerp);
        
        for (var i = 0; i < 6; i++)
        {
            var tf = uiCache.listGameObject[i].transform;
            var pos = tf.localPosition;
            // Each later slot lags by 0.2. For example, at itemPosLerp 0.5 slot 0 sits at
            // -400*0.5+93 = -107, while slot 5 clamps to 1 and stays at -307.
            pos.x = -400 * Mathf.Clamp01(lerp + i * 0.2f) + 93;
            tf.localPosition = pos;

            if (currIndexL == i)
            {
                uiCache.listTransform[0].localPosition = pos;   // 带动setselect上效果移动
            }
        }
    }
    
    private ScrollRectEx scrollRect;
    private void InitController()
    {
        // Entries are keyed by the root object's name. Each one binds a hint image to a keyboard
        // icon name and gamepad control names.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Space", uiCache.listImage[23], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[24], "u_d", new string[] { "gp_dpad_up","gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[25], "kb_esc", new string[] { "gp_buttonEast" });
        // The two callbacks redraw the slot key hints for keyboard or for gamepad.
        ControllerIconManager.Instance.RegisAction(rootGameObject.name, "ChangePath",
            () => ChangeKeyBoard(), () => ChangeController());
    }

    /// <summary>
    /// Shows keyboard key names for the slots and hides the gamepad icons 35..43. Labels come from
    /// arrKB starting at entry 11 and are run through T.t with a "kb_" prefix.
    /// </summary>
    private void ChangeKeyBoard()
    {
        var im = InputManager.Instance;
        // 禁用手柄
        for (var i = 0; i < 9; i++)
        {
            uiCache.listImage[i+35].enabled = false;
        }
        for (var i = 0; i < 6; i++)
        {
            uiCache.listImage[i+26].enabled = true;
            // Slot i (0..5) gets image 26+i and text 20+i, labelled from arrKB[11+i].
            var (s, n) = (T.t("kb_"+im.arrKB[i+11].name), uiCache.listText[i+20]);
            n.enabled = true; n.text = s;
        }
        // Images 32, 33 and texts 26, 27 are labelled from arrKB[15] and arrKB[16].
        for (var i = 0; i < 2; i++)
        {
            uiCache.listImage[i+32].enabled = true;
            var (s, n) = (T.t("kb_"+im.arrKB[i+15].name), uiCache.listText[i+26]);
            n.enabled = true; n.text = s;
        }
        // Text 28 and image 34 are the selected slot's hint, which SetSelectL copies from the
        // per-slot entries. Image 43 is its gamepad counterpart.
        uiCache.listText[28].enabled = true;
        uiCache.listImage[34].enabled = true; uiCache.listImage[43].enabled = false;
    }

    /// <summary>
    /// Swaps the slot hints to gamepad icons built from the bound controls in arrGP, then hides all
    /// keyboard labels.
    /// </summary>
    private void ChangeController()
    {
        var im = InputManager.Instance;
        // 禁用键盘
        for (var i = 0; i < 6; i++)
        {
            uiCache.listImage[i+35].enabled = true;
            var path = "";
            if (im.arrGP[i + 11].parent != null)
            {
                // The parent control adds a prefix, so a control named "up" under "dpad" looks up
                // the icon "gp_dpad_up". Controls with any other parent get no prefix.
                if (im.arrGP[i + 11].parent.name == "dpad") path = "dpad_";
                else if (im.arrGP[i + 11].parent.name == "leftStick") path = "ls_";
                else if (im.arrGP[i + 11].parent.name == "rightStick") path = "rs_";
            }
            uiCache.listImage[i+35].sprite = ControllerIconManager.Instance.GetGamePadIcon("gp_"+path+im.arrGP[i+11].name);
        }
        for (var i = 0; i < 2; i++)
        {
            uiCache.listImage[i+41].enabled = true;
            var path = "";
            if (im.arrGP[i + 15].parent != null)
            {
                if (im.arrGP[i + 15].parent.name == "dpad") path = "dpad_";
                else if (im.arrGP[i + 15].parent.name == "leftStick") path = "ls_";
                else if (im.arrGP[i + 15].parent.name == "rightStick") path = "rs_";
            }
            uiCache.listImage[i+41].sprite = ControllerIconManager.Instance.GetGamePadIcon("gp_"+path+im.arrGP[i+15].name);
        }
        // Nine entries cover images 26..34 and texts 20..28, including the selected-slot hint in
        // image 34 and text 28.
        for (var i = 0; i < 9; i++)
        {
            uiCache.listImage[i+26].enabled = false;
            uiCache.listText[i+20].enabled = false;
        }
        uiCache.listImage[34].enabled = false; uiCache.listImage[43].enabled = true;
    }
    
    /// <summary>
    /// Redraws the six slot rows from the equipped ids, where 0 means an empty slot. An equipped id
    /// must have an entry in dictTalentTotalLevel, because the indexer is used directly.
    /// </summary>
    private void FlushLeft()
    {
        var arr = SingletonDataPool<DplPlayer>.Instance.GetEquipedTalent();
        var dict = SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel;
        
        for (var i = 0; i < 6; i++)
        {
            var talentId = arr[i];
            if (talentId == 0)
            {
                // Empty general slots (0-3) and empty equipment slots (4-5) show different
                // placeholder keys.
                uiCache.listText[i].text = T.t(i < 4 ? "no_equip_talent1" : "no_equip_talent2");
                uiCache.listText[i].color = colGray;
                uiCache.listText[i + 6].text = "";
                uiCache.listImage[i].enabled = false;
                uiCache.listImage[i + 8].enabled = false;
                continue;
            }
            
            var cfg = Cfgtalent.Get(talentId);
            var lvl = dict[talentId];
            uiCache.listText[i].text = T.t(cfg.name);
            uiCache.listText[i].color = Color.white;
            uiCache.listText[i + 6].text = "LV." + lvl;
            // The row icon and its selection copy at index+8 share one loaded sprite.
            uiCache.listImage[i + 8].sprite = uiCache.listImage[i].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
            uiCache.listImage[i].enabled = true;
            uiCache.listImage[i + 8].enabled = true;
        }
    }

    /// <summary>
    /// Rebuilds the right list for the current slot group. It collects matching talents in type
    /// order, then lays out titles and rows from the pools, growing them on demand.
    /// </summary>
    private void FlushRight()
    {
        listItemCfg.Clear();
        System.Array.Clear(arrItemCount, 0, arrItemCount.Length);
        totalItemCount = 0;
        
        var arr = Cfgtalent.GetAll();
        var talentPlLv = SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel;      // 玩家当前天赋等级
        var listDark = SingletonDataPool<DplPlayer>.Instance.listTalentDark;              // 玩家当前天赋黑化状态
        for (int i = 0; i < arr.Length; i++)
        {
            var cfg = arr[i];
            // Only talents with type 2 belong in this list.
            if (cfg.type != 2) continue;
            
            // Talents with no level entry, or with level 0, are not owned and are skipped.
            if (talentPlLv.TryGetValue(cfg.id, out var lv) && lv != 0)
            {
                // Talents listed in listTalentDark take their level config from param_dark instead
                // of param.
                var cfgLv = Cfgtalent_skill.GetByGroupAndLevel(listDark.Contains(cfg.id) ? cfg.param_dark  : cfg.param, lv);
                // The general slots 0-3 accept only equip_type 0, and the equipment slots 4-5
                // accept only non-zero types. This is the same rule as IsRTypeError.
                if (currIndexL <= 3 && cfgLv.equip_type == 0)
                {
                    var insertIndex = 0;
                    // The sum includes the item's own type, so a new item goes to the end of its
                    // group. For example, with counts [2,0,1], a type-2 talent is inserted at
                    // 2+0+1 = 3, after the existing type-2 entry.
                    for (int j = 0; j <= cfgLv.equip_type; j++)  // 插入位置为: 前面所有类型技能的个数 之和
                    {
                        insertIndex += arrItemCount[j];
                    }
                    listItemCfg.Insert(insertIndex, cfg);
                    arrItemCount[cfgLv.equip_type]++;
                    totalItemCount++;
                }
                else if (currIndexL > 3 && cfgLv.equip_type != 0)
                {
                    var insertIndex = 0;
                    for (int j = 0; j <= cfgLv.equip_type; j++)  // 插入位置为: 前面所有类型技能的个数 之和
                    {
                        insertIndex += arrItemCount[j];
                    }
                    listItemCfg.Insert(insertIndex, cfg);
                    arrItemCount[cfgLv.equip_type]++;
                    totalItemCount++;
                }
            }
        }
        
        // Walks listItemCfg in order, so pooled row n shows entry n.
        var itemId = 0;
        for (int i = 0; i < 8; i++)
        {
            // The title pool grows to one entry per type 0..7 the first time each is needed.
            if (i >= listItemTitle.Count)
            {
                var newItemGo = GameObject.Instantiate(uiCache.listGameObject[7], uiCache.listTransform[1]);
                listItemTitle.Add(newItemGo.GetComponent<UICache>());
            }
            
            // 创建标题条目
            var count = arrItemCount[i];
            if (count == 0)
            {
                listItemTitle[i].gameObject.SetActive(false);
                continue;
            }
            
            
            listItemTitle[i].gameObject.SetActive(true);
            // Moving every visible title and row to the end in visiting order leaves the content's
            // children as each title followed by its group's rows.
            listItemTitle[i].transform.SetAsLastSibling();      // 保证在item之后
            listItemTitle[i].listText[0].text = i == 0 ? T.t("public_skill") : T.t("equip_type" + i); 
            
            // 创建该类型下具体的item
            for (int j = 0; j < count; j++)
            {
                if (itemId >= listItem.Count)
                {
                    var newItemGo = GameObject.Instantiate(uiCache.listGameObject[6], uiCache.listTransform[1]);
                    listItem.Add(newItemGo.GetComponent<UICache>());
                }
                
                var cacheItem = listItem[itemId];
                cacheItem.gameObject.SetActive(true);
                cacheItem.transform.SetAsLastSibling();      // 保证在标题之后
                var cfg = listItemCfg[itemId];
                cacheItem.listImage[0].enabled = false; cacheItem.listImage[5].enabled = false;     // 先关闭选中框
                // dev_type picks one of the six shared background sprites.
                cacheItem.listImage[6].sprite = TalentUI.arrSpBg[cfg.dev_type-1];     // 背景
                cacheItem.listText[0].text = T.t(cfg.name);
                // Every listed talent passed the non-zero level check above, so lv is its real
                // level here.
                talentPlLv.TryGetValue(cfg.id, out var lv);
                cacheItem.listText[1].text = "LV." + lv;
                var cfglv = Cfgtalent_skill.GetByGroupAndLevel(listDark.Contains(cfg.id)
                    ? cfg.param_dark
                    : cfg.param, lv);
                
                cacheItem.listText[2].text = string.Format(T.t("skill_cost"), cfglv.re_cost);
                // re_cd is divided by 1000 before it fills the cooldown text.
                cacheItem.listText[3].text = string.Format(T.t("skill_cd"), cfglv.re_cd / 1000);
                cacheItem.listText[4].text = T.t(cfglv.desc);
                cacheItem.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
                
                itemId++;
            }
        }

        // Tick counts this up to 0 and then measures. Until then ScrollToSelect returns early, so
        // the SetSelectR calls that follow a rebuild do not scroll yet.
        contentHeight = -2;    // 延迟两帧后在 Tick 中读取 content 高度
        for (var i = itemId; i < listItem.Count; i++)    // 多余的item进行隐藏处理, 达到动态加载数量的效果
        {
            listItem[i].gameObject.SetActive(false);
        }
        uiCache.listGameObject[9].SetActive(listItemCfg.Count == 0);    // 右侧没有技能时提示
    }

    /// <summary>
    /// Turns on row image 3 for each listed talent that is already equipped in any slot. Run it
    /// again after each successful equip.
    /// </summary>
    private void FlushRightUsed()
    {
        var dplt = SingletonDataPool<DplPlayer>.Instance;
        for (var i = 0; i < totalItemCount; i++)
        {
            listItem[i].listImage[3].enabled = dplt.IsTalentEquiped(listItemCfg[i].id);
        }
    }

    /// <summary>
    /// Restores the old slot (shows its row object again and grays its copy), then marks the new
    /// one. The selection frame listTransform[0] takes the hidden row's place.
    /// </summary>
    private void SetSelectL(int index)
    {
        uiCache.listGameObject[currIndexL].SetActive(true);
        uiCache.listImage[currIndexL + 8].color = Color.gray;
        
        currIndexL = index;

        uiCache.listImage[14].color = Color.gray;   // yes
        // The choose and back images light up only for slots 4 and 5 respectively.
        uiCache.listImage[21].color = uiCache.listImage[15].color = currIndexL == 4 ? Color.white : Color.gray;   // choose
        uiCache.listImage[22].color = uiCache.listImage[16].color = currIndexL == 5 ? Color.white : Color.gray;   // back
        
        uiCache.listImage[19].color = currIndexL < 4 ? Color.white : Color.gray;   // left
        uiCache.listImage[20].color = currIndexL < 4 ? Color.white : Color.gray;   // right
        // The indicator turns 90 degrees per slot, so slot 2 sits at -180.
        uiCache.listTransform[2].localRotation = Quaternion.Euler(0,0,-90*currIndexL);

        uiCache.listGameObject[currIndexL].SetActive(false);
        uiCache.listImage[currIndexL + 8].color = Color.white;
        uiCache.listTransform[0].localPosition = uiCache.listGameObject[currIndexL].transform.localPosition;   // 选中框修改

        // Copies the selected slot's key hint into the shared hint widgets. These are only correct
        // after ChangeKeyBoard or ChangeController has filled the per-slot entries.
        uiCache.listImage[34].sprite = uiCache.listImage[currIndexL + 26].sprite;
        uiCache.listImage[43].sprite = uiCache.listImage[currIndexL + 35].sprite;
        uiCache.listText[28].text = uiCache.listText[currIndexL + 20].text;

        // The detail panel shows the selected slot's talent, or a placeholder keyed the same way
        // as FlushLeft.
        var talentId = SingletonDataPool<DplPlayer>.Instance.GetEquipedTalent()[currIndexL];
        if (talentId == 0)
        {
            uiCache.listImage[7].enabled = false;
            uiCache.listText[12].text = T.t(index < 4 ? "no_equip_talent1" : "no_equip_talent2");
            uiCache.listText[12].color = colGray;
            uiCache.listText[13].text = "";
        }
        else
        {
            var cfg = Cfgtalent.Get(talentId);
            uiCache.listImage[7].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
            uiCache.listImage[7].enabled = true;
            uiCache.listText[12].text = T.t(cfg.name);
            uiCache.listText[12].color = Color.white;
            SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel.TryGetValue(cfg.id, out var lv);
            uiCache.listText[13].text = "LV." + lv;
        }
    }
    
    /// <summary>
    /// An index past the list end is ignored, so with an empty list nothing changes. The old row's
    /// highlights are cleared before the new one is drawn.
    /// </summary>
    private void SetSelectR(int index)
    {
        if (index >= listItemCfg.Count) return;   // 没有技能时索引不存在
        listItem[currIndexR].listImage[0].enabled = listItem[currIndexR].listImage[5].enabled = false;
        currIndexR = index;
        var typeError = IsRTypeError();
        // A row highlight shows only while focus is on the right. Image 5 replaces image 0 when
        // the talent doesn't fit the slot group.
        listItem[currIndexR].listImage[0].enabled = !typeError && !isOpLeft;
        listItem[currIndexR].listImage[5].enabled = typeError && !isOpLeft;
        ScrollToSelect();
    }

    /// <summary>
    /// Uses the same level and dark lookup as FlushRight, and returns true when the selected
    /// talent's equip_type breaks that function's slot-group rule.
    /// </summary>
    private bool IsRTypeError()
    {
        var cfgTal = listItemCfg[currIndexR];
        SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel.TryGetValue(cfgTal.id, out var lv);
        var cfgTalLv = Cfgtalent_skill.GetByGroupAndLevel(SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgTal.id)
            ? cfgTal.param_dark 
            : cfgTal.param, lv);
        return (currIndexL <= 3 && cfgTalLv.equip_type != 0) || (currIndexL > 3 && cfgTalLv.equip_type == 0);
    }

    // 动态调整 ScrollView 对应的滚动条位置
    private void ScrollToSelect()
    {
        // Waits until Tick has measured the content height after a rebuild.
        if (contentHeight <= 0) return;
        var listY = 0f;
        var typeIndex = 0;
        // Adds one title height plus spacing for each non-empty group up to and including the
        // selected row's group. For example, with counts [3,2] and currIndexR 4, the value 5 drops
        // to 2 and then 0, so listY = 2*(70+15) = 170.
        var swiftedCount = currIndexR + 1;
        while (swiftedCount>0 && typeIndex <= 7)
        {
            var c = arrItemCount[typeIndex];
            if (c == 0)
            {
                typeIndex++;
                continue;
            }

            swiftedCount -= c;
            listY += itemTitleHeight + itemSpace;
            typeIndex++;
        }
        // Adds every row above the selected one. Continuing the example, 170 + 4*160 gives 810
        // from the content top to the row's top.
        listY += currIndexR * (itemHeight + itemSpace);
        
        // Content height minus view height is the distance covered as the scroll position runs
        // from 1 (top) to 0 (bottom).
        var scrollDis = contentHeight - viewHeight;
        
        // upBao is the lowest position that still shows one row height above the row. downBao is
        // the highest position that still shows two row heights below its top. Clamping keeps the
        // current scroll unless the row is near an edge. With content 1500, view 600 and listY
        // 810, upBao ≈ 0.261 and downBao ≈ 0.444, so a position of 1.0 becomes 0.444.
        var upBao = 1 - (listY - itemHeight) / scrollDis;
        var downBao = 1 - (listY - viewHeight + itemHeight * 2) / scrollDis;
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(Mathf.Clamp(scrollRect.verticalNormalizedPosition, upBao, downBao), 0f, 1f);
    }
    
    /// <summary>
    /// Counts contentHeight from -2 up to 0 over two ticks, then reads the laid-out height and
    /// applies the pending scroll.
    /// </summary>
    protected override void Tick(float delta)
    {
        if (contentHeight < 0)
        {
            contentHeight++;
            if (contentHeight == 0)
            {
                contentHeight = (int)(uiCache.listTransform[1] as RectTransform).sizeDelta.y;
                ScrollToSelect();
            }
        }
    }

    /// <summary>
    /// First checks the six slot hit areas, which are objects 10..15 for slots 0..5, and then the
    /// pooled rows. Clicking the already selected slot matches neither check, so it does nothing.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        var go = eventData.pointerEnter;
        if (go == null) return;
        
        var opType = -1;
        for(var i=10; i < 16; i++)
        {
            if (uiCache.listGameObject[i] == go)
            {
                opType = i - 10;
                break;
            }
        }

        if (opType != -1 && opType != currIndexL)
        {
            // Moving focus back to the left also clears the right-hand highlight.
            if (isOpLeft == false)
            {
                isOpLeft = true; uiCache.listImage[17].enabled = isOpLeft; uiCache.listImage[18].enabled = isOpLeft;
                listItem[currIndexR].listImage[0].enabled = listItem[currIndexR].listImage[5].enabled = false;
            }
            AudioUtil.PlayClick();
            // Because && binds tighter than ||, this is true only when the click crosses between
            // the general slots and the equipment slots, which means a different filter.
            var fresh = opType <= 3 && currIndexL >= 4 || opType >= 4 && currIndexL <= 3;
            SetSelectL(opType);
            if (fresh) { FlushRight(); FlushRightUsed(); SetSelectR(0); }
            return;
        }

        opType = -1;
        // Searches the whole pool, including rows that are currently hidden.
        for (int i = 0; i < listItem.Count; i++)
        {
            if (listItem[i].gameObject == go)
            {
                opType = i;
                break;
            }
        }

        if (opType != -1)
        {
            if (isOpLeft)
            {
                isOpLeft = false; uiCache.listImage[17].enabled = isOpLeft; uiCache.listImage[18].enabled = isOpLeft;
            }
            AudioUtil.PlayClick();
            if (currIndexR == opType)   // 已选中项目点击时进行装备
            {
                // This shows the normal highlight before equipping, whatever IsRTypeError would
                // give.
                listItem[currIndexR].listImage[0].enabled = true;
                listItem[currIndexR].listImage[5].enabled = false;
                // On success, one effect plays at the row inside the list content and one at the
                // slot under listTransform[3], both sorted 10 above this scene. The markers and
                // the left column are then redrawn, and SetSelectL refreshes the detail panel.
                if (SingletonDataPool<DplPlayer>.Instance.EquipTalent(currIndexL, listItemCfg[currIndexR].id))
                {
                    var vfxId = Singleton<VfxUtil>.Instance.ShowVfx("Effect/UI/Talent/Equip_active.prefab", uiCache.listTransform[1],
                        listItem[currIndexR].transform.localPosition, Vector3.one, Vector3.zero, 2.0f);
                    var vfxNode = Singleton<VfxUtil>.Instance.GetVfx(vfxId);
                    if (vfxNode != null) AlignSortingOrderWithScene(vfxNode.transform, this, 10);

                    vfxId = Singleton<VfxUtil>.Instance.ShowVfx("Effect/UI/Talent/Equip_skillactive.prefab", uiCache.listTransform[3],
                        uiCache.listGameObject[currIndexL].transform.localPosition, Vector3.one, Vector3.zero, 2.0f);
                    vfxNode = Singleton<VfxUtil>.Instance.GetVfx(vfxId);
                    if (vfxNode != null) AlignSortingOrderWithScene(vfxNode.transform, this, 10);

                    AudioUtil.PlayUnlock();
                    FlushRightUsed();
                    FlushLeft();
                    SetSelectL(currIndexL);
                }
            }
            else
            {
                SetSelectR(opType);
            }
            return;
        } 
    }  
    
    /// <summary>
    /// Handles both key presses and the two bottom buttons. Up and Down move within the focused
    /// column, Space moves focus right or equips, and Escape returns focus left or closes.
    /// </summary>
    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape: // 退出
                AudioUtil.PlayClick();
                // When focus is on the right, Escape only returns focus to the slots.
                if (isOpLeft == false)
                {
                    isOpLeft = true; uiCache.listImage[17].enabled = isOpLeft; uiCache.listImage[18].enabled = isOpLeft;
                    listItem[currIndexR].listImage[0].enabled = listItem[currIndexR].listImage[5].enabled = false;
                    break;
                }
                Close();
                break;
            case KeyCode.DownArrow:
                if (isOpLeft && currIndexL < 5)
                {
                    AudioUtil.PlayClick();
                    SetSelectL(currIndexL + 1);
                    // Only stepping from slot 3 to 4 changes the slot group. Moves inside 0-3 or
                    // 4-5 keep the current list.
                    if (currIndexL == 4)
                    {
                        FlushRight(); FlushRightUsed(); SetSelectR(0); 
                    }
                }
                else if (!isOpLeft && currIndexR < listItemCfg.Count - 1)
                {
                    AudioUtil.PlayClick();
                    SetSelectR(currIndexR + 1);
                }
                break;
            case KeyCode.UpArrow:
                if(isOpLeft && currIndexL > 0)
                {
                    AudioUtil.PlayClick();
                    SetSelectL(currIndexL - 1);
                    // This is the reverse crossing, from slot 4 to 3, which rebuilds the list for
                    // general talents.
                    if (currIndexL == 3)
                    {
                        FlushRight(); FlushRightUsed();  SetSelectR(0); 
                    }
                }
                else if(!isOpLeft && currIndexR > 0)
                {
                    AudioUtil.PlayClick();
                    SetSelectR(currIndexR - 1);
                }
                break;
            case KeyCode.Space:
                if (isOpLeft)   // 通过操作左右两侧进行栏位刷新
                {
                    AudioUtil.PlayClick();
                    // With no listed talents, focus stays left and a notice is shown instead.
                    if (listItemCfg.Count != 0)
                    {
                        isOpLeft = false; uiCache.listImage[17].enabled = isOpLeft; uiCache.listImage[18].enabled = isOpLeft;
                        SetSelectR(0);
                    }
                    else
                    {
                        SysInfoUI.OpenWith(T.t("no_enable_skill"));
                    }
                    break;
                }

                // This guards the index for the empty-list case.
                if (currIndexR >= listItemCfg.Count) break;
                // This check also runs on the keyboard path.
                if(IsRTypeError())    // 条目类型错误时不允许装备
                {
                    SysInfoUI.OpenWith(T.t("equip_talent_type_err"));
                    break;
                }
                
                // The success path matches the click-to-equip branch in OnPointerUp.
                if (SingletonDataPool<DplPlayer>.Instance.EquipTalent(currIndexL, listItemCfg[currIndexR].id))
                {
                    var vfxId = Singleton<VfxUtil>.Instance.ShowVfx("Effect/UI/Talent/Equip_active.prefab", uiCache.listTransform[1],
                        listItem[currIndexR].transform.localPosition, Vector3.one, Vector3.zero, 2.0f);
                    var vfxNode = Singleton<VfxUtil>.Instance.GetVfx(vfxId);
                    if (vfxNode != null) AlignSortingOrderWithScene(vfxNode.transform, this, 10);

                    vfxId = Singleton<VfxUtil>.Instance.ShowVfx("Effect/UI/Talent/Equip_skillactive.prefab", uiCache.listTransform[3],
                        uiCache.listGameObject[currIndexL].transform.localPosition, Vector3.one, Vector3.zero, 2.0f);
                    vfxNode = Singleton<VfxUtil>.Instance.GetVfx(vfxId);
                    if (vfxNode != null) AlignSortingOrderWithScene(vfxNode.transform, this, 10);

                    AudioUtil.PlayUnlock();
                    FlushRightUsed();
                    FlushLeft();
                    SetSelectL(currIndexL);
                }
                else AudioUtil.PlayClick();
                // Whether or not equipping succeeds, focus returns to the slot column and the row
                // highlight is cleared.
                isOpLeft = true; uiCache.listImage[17].enabled = isOpLeft; uiCache.listImage[18].enabled = isOpLeft;
                listItem[currIndexR].listImage[0].enabled = listItem[currIndexR].listImage[5].enabled = false;
                break;
        }
    }
}
