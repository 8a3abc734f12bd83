/*
 * Interaction menu opened for an NPC or building element. It loads the element's interact config
 * and lists that config's menu entries, followed by any in-progress tasks whose finish NPC is this
 * element; the player picks one by mouse, arrow keys or Space. Menus form a stack in listCfg: a
 * type-0 entry pushes a submenu, and Back pops one level or closes the panel at the root. Other
 * entry types open shop, sell, forge and similar panels, while a task entry closes the menu and
 * starts its dialogue in CinemaUI. The panel slides in from the left and hides the HUD and main
 * groups while open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UI;
using Scene;

/// <summary>
/// 交互界面
/// </summary>
class InteractUI : UIScene
{
    /// <summary>
    /// Pooled entry labels; entry i of the current menu uses listItemText[i], and extra labels are
    /// hidden rather than destroyed.
    /// </summary>
    List<Text> listItemText = new List<Text>();

    /// <summary>
    /// Stack of menus; the last element is the one displayed and the first is the element's root
    /// menu.
    /// </summary>
    List<Cfginteract> listCfg = new List<Cfginteract>();

    /// <summary>
    /// Task ids shown after the config entries, in display order, so an entry index minus the
    /// config entry count indexes this list.
    /// </summary>
    List<int> listTask = new List<int>();

    int elementId;
    int elementSid;

    int currSelectIndex;

    int totalCount;

    Vector2 leftShowPos;
    Vector2 leftHidePos;
    float moveDelta;
    RectTransform rtRoot;

    /// <summary>
    /// Set by FlushContent when the menu is a single pair whose parameter is 0. InitBuild then acts
    /// on that entry at once, and OpenInteract clears the flag.
    /// </summary>
    bool openDefault;

    /// <summary>
    /// Ticks left during which the marker is placed on the selected item again.
    /// </summary>
    int setSelectPosDelta;

    Transform transL;
    Transform transR;

    Vector3 transLPos;
    Vector3 transRPos;

    Color32 colItem1 = new Color32(151, 151, 151, 255);
    Color32 colItem2 = new Color32(254, 253, 223, 255);

    /// <summary>
    /// 打开交互界面
    /// </summary>
    /// <param name="npcId">npc的实例id</param>
    public static InteractUI OpenWith(int npcId)
    {
        // NOTE:考虑到连续点击导致面板重复打开的问题
        InteractUI ui = UIManager.Instance.FindScene<InteractUI>();
        // An instance that is already open is returned as it is, without being set up again for
        // the new npcId.
        if (null != ui)
            return ui;

        ui = UIManager.Instance.FindOrOpenScene<InteractUI>(true, false);
        ui.InitNpc(npcId);
        return ui;
    }

    /// <summary>
    /// 打开一个建筑
    /// </summary>
    /// <param name="buildId">建筑的实例id</param>
    public static InteractUI OpenWithBuild(int buildId)
    {
        // NOTE:考虑到连续点击导致面板重复打开的问题
        InteractUI ui = UIManager.Instance.FindScene<InteractUI>();
        if (null != ui)
            return ui;

        ui = UIManager.Instance.FindOrOpenScene<InteractUI>(true, false);
        ui.InitBuild(buildId);
        return ui;
    }

    public override string PrefabPath
    {
        get { return "ui/panel/other/interact_ui.prefab"; }
    }

    public override SceneGroup Group
    {
        get { return SceneGroup.FIRST; }
    }

    public override bool isFullScreen
    {
        get { return false; }
    }

    public override bool InterruptEvent
    {
        get { return true; }
    }

    public override bool PauseGame
    {
        get { return true; }
    }

    public override bool DestroyWhenClose
    {
        get { return false; }
    }

    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(OnBtnOk);
        uiCache.listButton[1].onClick.AddListener(OnBtnClose);

        rtRoot = uiCache.listTransform[0] as RectTransform;
        leftShowPos = rtRoot.anchoredPosition;
        // The hidden position is 370 units left of the prefab's resting position; InitFade and
        // DoFade slide the panel between the two.
        leftHidePos = leftShowPos + Vector2.left * (370f);

        // 把第一个文字加进列表供复用
        listItemText.Add(uiCache.listGameObject[0].GetComponent<Text>());
        // The template label is entry 0, so its click selects and activates index 0; clones get
        // their own index in GetItemText.
        uiCache.listGameObject[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            SelectItem(0);
            OpenInteract();
        });

        transL = uiCache.listTransform[3];
        transR = uiCache.listTransform[4];
        transLPos = transL.localPosition;
        transRPos = transR.localPosition;

        // 需求：当对话界面的时候，禁用摇杆区域滑动屏幕功能
        // NOTE:打开逻辑放在OnReappear中处理。如果需要，也可以屏蔽点击功能
        OnReappear();
    }

    public override void InitLanguage()
    {
        uiCache.listText[2].text = T.t("space");
        uiCache.listText[3].text = T.t("yes");
        uiCache.listText[4].text = T.t("esc");
        uiCache.listText[5].text = T.t("back_close");
    }

    protected override void Tick(float delta)
    {
        if (setSelectPosDelta > 0)
        {
            setSelectPosDelta--;
            uiCache.listTransform[2].position = listItemText[currSelectIndex].transform.position;
        }

        // The two arrows swing ±10 units in opposite directions with a period of about 2.1 s,
        // driven by scaled Time.time.
        float v = Mathf.Sin(Time.time * 3) * 10;
        transL.localPosition = transLPos + Vector3.right * v;
        transR.localPosition = transRPos + Vector3.left * v;
    }

    void OnBtnClose()
    {
        AudioUtil.PlayClick();
        // At the root menu, Back closes the panel; inside a submenu it pops one level and redraws
        // the parent from its first entry.
        if (listCfg.Count == 1)
        {
            Close();
            return;
        }

        listCfg.RemoveAt(listCfg.Count - 1);
        FlushContent();
    }

    protected override void OnReappear()
    {
        LogicScene logic = LogicScene.Instance;
        logic.newFrame.AddOpenUIInput();

        UIManager.Instance.HideGroup(SceneGroup.HUD);
        UIManager.Instance.HideGroup(SceneGroup.MAIN);

        // Resetting moveDelta and fadeState replays the slide-in each time the panel reappears.
        moveDelta = 0;
        fadeState = FadeState.Open;
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    public void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[1], "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
    }

    void InitBuild(int buildId)
    {
        elementId = buildId;

        BaseLgcElement element = LogicScene.Instance.GetElement(buildId);
        // The element's sid selects the building config here and, in FlushContent, is compared
        // with each task's finish_npc.
        elementSid = element.sid;

        listCfg.Clear();

        Cfgbuilding cfg = Cfgbuilding.Get(elementSid);

        // 交互建筑名字
        uiCache.listText[1].text = T.t(cfg.name);

        // 交互菜单
        listCfg.Add(Cfginteract.Get(cfg.interact));

        FlushContent();

        // openDefault skips the list and acts on the single entry at once; otherwise an empty menu
        // closes the panel straight away.
        if (openDefault)
        {
            OpenInteract();
        }
        else if (totalCount == 0)
        {
            Close();
        }
    }

    void InitNpc(int npcId)
    {
        elementId = npcId;

        BaseLgcElement element = LogicScene.Instance.GetElement(npcId);
        elementSid = element.sid;

        listCfg.Clear();

        Cfgrole cfg = Cfgrole.Get(elementSid);

        // npc名字
        uiCache.listText[1].text = T.t(cfg.name);

        // 交互菜单
        listCfg.Add(Cfginteract.Get(cfg.interact));

        FlushContent();

        // With nothing to show, meaning no config entries and no matching tasks, the panel closes
        // at once.
        if (totalCount == 0)
        {
            Close();
        }
    }

    void FlushContent()
    {
        // Selection restarts at the first entry each time a menu is drawn.
        currSelectIndex = 0;

        // Only the top of the menu stack is drawn; a null config gives an empty title and no
        // config entries.
        Cfginteract curr = listCfg[listCfg.Count - 1];
        // 标题栏
        uiCache.listText[0].text = null == curr ? "" : T.t(curr.text);

        totalCount = 0;

        // A menu that is one pair with parameter 0 is not drawn: openDefault is set and the method
        // returns before tasks are added or the marker is moved.
        if (curr?.menu?.Length == 2 && curr.menu[1] == 0)
        {
            openDefault = true;
            return;
        }

        // menu holds (type, parameter) pairs, so there is one label per two ints. For example, {1,
        // 5, 0, 8} gives a type-1 entry with parameter 5 and a submenu entry pointing at config 8.
        for (int i = 0; null != curr && i < curr.menu.Length; i += 2)
        {
            Text text = GetItemText(totalCount);
            if (curr.menu[i] > 0)
            {
                text.text = T.t("npc_interact_" + curr.menu[i] + "_" + curr.menu[i + 1]);
                text.color = totalCount == currSelectIndex ? colItem2 : colItem1;
                text.fontSize = totalCount == currSelectIndex ? 28 : 24;
            }
            else
            {
                Cfginteract cfg2 = Cfginteract.Get(curr.menu[i + 1]);
                text.text = T.t(cfg2.interact_text);
                text.color = totalCount == currSelectIndex ? colItem2 : colItem1;
                text.fontSize = totalCount == currSelectIndex ? 28 : 24;
            }
            totalCount++;
        }

        // 任务相关的菜单选项

        listTask.Clear();
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        // Tasks are appended after the config entries, but only for doing tasks whose finish_npc
        // equals this element's sid.
        for (int i = 0; i < dplPlayer.listDoingTask.Count; ++i)
        {
            Cfgtask cfg = Cfgtask.Get(dplPlayer.listDoingTask[i].id);

            if (cfg.finish_npc == elementSid)
            {
                listTask.Add(cfg.id);

                Text text = GetItemText(totalCount);
                text.text = T.t("task_flag") + T.t(cfg.name);
                text.color = totalCount == currSelectIndex ? colItem2 : colItem1;
                text.fontSize = totalCount == currSelectIndex ? 28 : 24;

                totalCount++;
            }
        }

        for (int i = totalCount; i < listItemText.Count; i++)
        {
            listItemText[i].gameObject.SetActive(false);
        }

        // The marker is placed now and again on each of the next two ticks.
        uiCache.listTransform[2].position = listItemText[currSelectIndex].transform.position;
        setSelectPosDelta = 2;
    }

    Text GetItemText(int index)
    {
        // Labels are created on demand, and each new label's click handler selects and activates
        // its own index.
        if (index >= listItemText.Count)
        {
            Text text = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[1]).GetComponent<Text>();
            int i = index;
            text.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectItem(i);
                OpenInteract();
            });
            listItemText.Add(text);
        }
        listItemText[index].gameObject.SetActive(true);
        return listItemText[index];
    }

    void SelectItem(int index)
    {
        AudioUtil.PlayClick();
        // The old entry is reset to the normal colour and size 24 before the new one gets the
        // highlight colour and size 28.
        listItemText[currSelectIndex].color = colItem1;
        listItemText[currSelectIndex].fontSize = 24;
        currSelectIndex = index;
        listItemText[currSelectIndex].color = colItem2;
        listItemText[currSelectIndex].fontSize = 28;
        uiCache.listTransform[2].position = listItemText[currSelectIndex].transform.position;
        setSelectPosDelta = 2;
    }

    /// <summary>
    /// 动画相关
    /// </summary>
    protected override void InitFade(FadeState state)
    {
        if (state == FadeState.Open)
        {
            // Opening starts from the hidden position so DoFade can slide the panel in.
            rtRoot.anchoredPosition = leftHidePos;
        }
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        // Each tick with delta 0.05 adds 0.3, so the panel moves to 30%, 60% and 90% of the way,
        // then snaps to the shown position and returns true.
        moveDelta += delta * 6;
        if (state == FadeState.Open)
        {
            if (moveDelta >= 1)
            {
                rtRoot.anchoredPosition = leftShowPos;
                return true;
            }
            else
            {
                rtRoot.anchoredPosition = Vector2.Lerp(leftHidePos, leftShowPos, moveDelta);
            }
        }
        return false;
    }

    protected override void OnClose()
    {
        // The HUD and main groups stay hidden while a MovieUI is open, so they do not appear over
        // it.
        MovieUI movieUI = UIManager.Instance.FindScene<MovieUI>();
        if (null == movieUI)
        {
            UIManager.Instance.ShowGroup(SceneGroup.HUD);
            UIManager.Instance.ShowGroup(SceneGroup.MAIN);
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        GameObject enterGO = eventData.pointerEnter;
        if(enterGO == null) { return; }
        // A release over one of the entry labels selects and activates it, the same as clicking
        // it.
        int index = listItemText.FindIndex(x => x.gameObject == enterGO);
        if (index != -1) {
            SelectItem(index);
            OpenInteract();
        }
    }

    // 需要打开的界面放在这里
    // 打开ui界面也放在这里
    private void OpenInteract()
    {
        // Clearing the flag here means the automatic open happens only once per InitBuild.
        openDefault = false;

        {
            // 多按一次摇杆会把摇杆归位，考虑到性能问题，只能在这里做归位了
            MobileLeftUI mobileLeftUI = UIManager.Instance.FindScene<MobileLeftUI>();
            if (mobileLeftUI != null)
            {
                mobileLeftUI.ReturnCenter();
            }
        }

        Cfginteract curr = listCfg[listCfg.Count - 1];
        // Indexes below the number of config pairs are config entries; higher indexes are task
        // entries.
        if (null != curr && currSelectIndex < curr.menu.Length / 2)
        {
            int menu = curr.menu[currSelectIndex * 2];
            // Types 3, 4, 5, 6 and 10 close this panel after opening their target; the others
            // leave it open underneath.
            switch (menu)
            {
                case 0:
                    // 打开交互子菜单
                    listCfg.Add(Cfginteract.Get(curr.menu[currSelectIndex * 2 + 1]));
                    FlushContent();
                    break;
                case 1:
                    ShopUI.OpenWith(curr.menu[currSelectIndex * 2 + 1]);
                    break;
                case 2:
                    SellUI.OpenWith(curr.menu[currSelectIndex * 2 + 1]);
                    break;
                case 3:
                    // 打开小地图
                    WorldSelectUI.Open();
                    Close();
                    break;
                case 4:
                    // 进入回忆区域
                    MemoryAbilityUI.Open();
                    Close();
                    break;
                case 5:
                    // 进入灵园树苗
                    MemoryTreeSeedlingsUI.Open();
                    Close();
                    break;
                case 6:
                    // 进入灵园清理大蘑菇
                    MemoryTreeSeedlingsUI.Open();
                    Close();
                    break;
                case 7:
                    // 打开锻造界面
                    BlacksmithUI.OpenEnhancement();
                    break;
                case 8:
                    BlacksmithUI.OpenExtractor();
                    break;
                case 9:
                    // 金刚融合
                    UIManager.Instance.FindOrOpenScene<EquipFuseUI>(true, false);
                    break;
                case 10:
                    // 无尽之路
                    UIManager.Instance.FindOrOpenScene<EndlessEnterUI>(true, false);
                    Close();
                    break;
                case 11:
                    UIManager.Instance.FindOrOpenScene<EquipBaptizeUI>(true, false);
                    break;
                case 12:
                    UIManager.Instance.FindOrOpenScene<PetEnhancementUI>(true, false);
                    break;
            }
            return;
        }

        // For example, a menu of 6 ints has 3 config entries, so selection 4 maps to listTask[1].
        // The panel closes before CinemaUI opens, and CinemaUI receives this element's instance
        // id.
        int taskIndex = currSelectIndex - (null == curr ? 0 : curr.menu.Length / 2);
        Cfgtask cfgTask = Cfgtask.Get(listTask[taskIndex]);
        Close();
        CinemaUI.OpenWith(cfgTask.doing_talk, null, 0, elementId);
    }

    void OnBtnOk()
    {
        AudioUtil.PlayClick();
        OpenInteract();
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                OnBtnClose();
                break;
            case KeyCode.UpArrow:
                {
                    // Up and down step by one entry and left and right by four; moves that would
                    // leave the list are ignored.
                    int index = currSelectIndex - 1;
                    if (index < 0)
                        break;
                    SelectItem(index);
                }
                break;
            case KeyCode.LeftArrow:
                {
                    int index = currSelectIndex - 4;
                    if (index < 0)
                        break;
                    SelectItem(index);
                }
                break;
            case KeyCode.RightArrow:
                {
                    int index = currSelectIndex + 4;
                    if (index >= totalCount)
                        break;
                    SelectItem(index);
                }
                break;
            case KeyCode.DownArrow:
                {
                    int index = currSelectIndex + 1;
                    if (index >= totalCount)
                        break;
                    SelectItem(index);
                }
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                OpenInteract();
                break;
        }
    }
}
