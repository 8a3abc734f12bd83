/*
 * Shows one theme's event map: a grid of main event nodes and pooled sub nodes, the player's
 * owned/placed count, the summed attribute bonuses and up to three group skills. OpenWith opens or
 * reuses the scene and calls Init. Init puts each event into a slot of arrEvent, records a
 * highlight position for it in arrPosX/arrPosY and builds the node visuals. The selected slot
 * lives in currIndex: arrow keys move it through FindNode, clicks set it directly, and every
 * change goes through ShowSelect, which moves the highlight, fills the tooltip and sets the scroll
 * target that Tick animates. Space slides the detail panel in or out, Escape closes, and OnClose
 * returns the sub nodes to the pool for the next Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ThemeEventUI : UI.UIScene
{
    /// <summary>
    /// Selected slot in arrEvent. Init sets it to the first slot filled by a pos 1 event, and sub
    /// node buttons, FindNode and OnPointerUp change it before calling ShowSelect.
    /// </summary>
    private int currIndex = 0;

    private Image imgSelect;
    /// <summary>
    /// Highlight sprites that ShowSelect picks by event type: spSelect1 for type 1, spSelect2 for
    /// type 2, spSelect3 for any other type.
    /// </summary>
    private Sprite spSelect1;
    private Sprite spSelect2;
    private Sprite spSelect3;
    /// <summary>
    /// Normal and selected frames for main nodes (type 1) and sub nodes (type 2); ShowSelect swaps
    /// them only on owned events.
    /// </summary>
    private Sprite spType1;
    private Sprite spType1Select;
    private Sprite spType2;
    private Sprite spType2Select;

    private RectTransform rtNodeRoot;
    /// <summary>
    /// Resting anchored position of the node root; scroll targets are measured leftward from it.
    /// </summary>
    private Vector2 oldNodePos;
    private Vector2 oldDetailPos;
    /// <summary>
    /// Tick lerps the node root from lastNodePos to aimNodePos while nodePosDelta grows from 0 to
    /// 1; a value of 1 means no scroll is running.
    /// </summary>
    private Vector2 lastNodePos;
    private Vector2 aimNodePos;
    /// <summary>
    /// showDetail is the wanted panel state and is toggled by Space; doShowDetail stays true only
    /// while Tick is still sliding the panel toward that state.
    /// </summary>
    private bool showDetail = false;
    private bool doShowDetail = false;
    private float nodePosDelta;
    private Transform transDetail;
    private Text txtDesc;
    /// <summary>
    /// Captured once from txtDesc's rect at load, so ShowSelect can measure how much of a
    /// description fits.
    /// </summary>
    private TextGenerationSettings settings;

    /// <summary>
    /// Slot table indexed by pos * 5 + sub. Sub 0 is the main node of that pos, and subs 1 to 4 are
    /// its sub nodes: 1 and 3 above it, 2 and 4 below. For pos 1 to 12 this uses indices 5 to 64,
    /// so pos 3 sub 2 is slot 17.
    /// </summary>
    private Cfgevent[] arrEvent = new Cfgevent[12 * 5 + 7];
    /// <summary>
    /// Highlight position for each slot, written by ShowNode and ShowSubNode and read by
    /// ShowSelect.
    /// </summary>
    private float[] arrPosX = new float[12 * 5 + 7];
    private float[] arrPosY = new float[12 * 5 + 7];

    /// <summary>
    /// Parallel lists: entry i of listSubNode, listSubNodeCfg and listSubNodeIndex describe one
    /// active sub node, so they are added to and cleared together.
    /// </summary>
    private List<UICache> listSubNode = new List<UICache>();
    private List<Cfgevent> listSubNodeCfg = new List<Cfgevent>();
    private List<int> listSubNodeIndex = new List<int>();
    /// <summary>
    /// Pool of hidden sub node objects; ShowSubNode takes from its end before it clones a new one.
    /// </summary>
    private List<UICache> listSubNodeRecycle = new List<UICache>();

    public static void OpenWith(int themeId)
    {
        var mgr = UI.UIManager.Instance;
        var ui = mgr.FindOrOpenScene<ThemeEventUI>();
        ui.Init(themeId);
    }

    public override string PrefabPath { get { return "ui/panel/theme/theme_event_ui.prefab"; } }

    public override UI.SceneGroup Group { get { return UI.SceneGroup.FIRST; } }

    /// <summary>
    /// The scene object is kept when closed, so pooled sub nodes and loaded sprites survive until
    /// the next OpenWith.
    /// </summary>
    public override bool DestroyWhenClose
    {
        get { return false; }
    }

    protected override void OnUIResLoaded()
    {
        // The template itself becomes the first pooled sub node, so the first ShowSubNode reuses
        // it instead of cloning it; it stays hidden until used.
        uiCache.listGameObject[0].SetActive(false);
        listSubNodeRecycle.Add(uiCache.listGameObject[0].GetComponent<UICache>());

        // Both buttons route through HandlePress, so clicks and keys share one path: button 0 acts
        // as Space and toggles the detail panel, button 1 acts as Escape and closes.
        uiCache.listButton[0].onClick.AddListener(() => { HandlePress(KeyCode.Space); });
        uiCache.listButton[1].onClick.AddListener(() => { HandlePress(KeyCode.Escape); });

        imgSelect = uiCache.listImage[12];
        spSelect3 = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/dianliang.png");
        spSelect1 = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/dianliang01.png");
        spSelect2 = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/dianliang02.png");
        spType1 = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/xiansuo_01.png");
        spType1Select = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/xiansuo_04.png");
        spType2 = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/kuang_01.png");
        spType2Select = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/kuang_06.png");

        rtNodeRoot = uiCache.listTransform[1] as RectTransform;
        lastNodePos = oldNodePos = rtNodeRoot.anchoredPosition;
        // 1 marks the scroll animation as finished, so Tick leaves the node root alone until the
        // first ShowSelect.
        nodePosDelta = 1;
        transDetail = uiCache.listTransform[5];
        oldDetailPos = transDetail.localPosition;

        txtDesc = uiCache.listText[14];
        settings = txtDesc.GetGenerationSettings(txtDesc.rectTransform.rect.size);
        InitController();
        // Starts the detail panel in its hidden, shifted state.
        OnReappear();
    }

    protected override void OnReappear()
    {
        // Puts the detail panel in the hidden state without animation: 400 units right of its
        // resting place, the same end point Tick uses when sliding it out.
        showDetail = false;
        doShowDetail = false;
        uiCache.listTransform[5].localPosition = oldDetailPos + Vector2.right * 400;
    }

    protected override void OnClose()
    {
        // Hides and pools every active sub node and empties the parallel lists. Init only appends
        // to them, so without this a reopen would stack new sub nodes on top of the old ones.
        for (int i = 0; i < listSubNode.Count; i++)
        {
            listSubNode[i].gameObject.SetActive(false);
        }
        listSubNodeRecycle.AddRange(listSubNode);
        listSubNode.Clear();
        listSubNodeCfg.Clear();
        listSubNodeIndex.Clear();
    }

    /// <summary>
    /// Attribute totals indexed by attribute id. AddAttr fills ids 2 to 10 and 34, the same numbers
    /// used in the att_N label keys.
    /// </summary>
    int[] eventAttrs = new int[142];
    /// <summary>
    /// Skill description colors for unlocked and locked groups in ShowEquipSkill.
    /// </summary>
    Color colBoxOpen = new Color32(114, 182, 245, 255);
    Color colBoxClose = new Color32(206, 205, 205, 255);
    TextGenerator textGenerator = new TextGenerator();

    public override void InitLanguage()
    {
        uiCache.listText[40].text = T.t("event_att_detail");
        uiCache.listText[41].text = T.t("choose");
        uiCache.listText[42].text = T.t("back");

        uiCache.listText[15].text = T.t("event_att");
        uiCache.listText[16].text = T.t("event_skill");
        // Label 20 + k names the value that ShowAttr writes into text 30 + k, and each att_N key
        // uses the same N as the eventAttrs index shown there.
        uiCache.listText[20].text = T.t("att_2"); //att_max_hp
        uiCache.listText[21].text = T.t("att_34"); //att_max_mp
        uiCache.listText[22].text = T.t("att_3"); //att_atk
        uiCache.listText[23].text = T.t("att_4");
        uiCache.listText[24].text = T.t("att_5");
        uiCache.listText[25].text = T.t("att_6");
        uiCache.listText[26].text = T.t("att_7");
        uiCache.listText[27].text = T.t("att_8");
        uiCache.listText[28].text = T.t("att_9");
        uiCache.listText[29].text = T.t("att_10");
    }

    private void InitController()
    {
        // Registers the keyboard and gamepad glyphs for the confirm, select and back hints under
        // this scene's root name; the select hint lists both d-pad up and right.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[16], "space", new string[]{"gp_buttonSouth"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[17], "u_r", new string[]{"gp_dpad_up", "gp_dpad_right"});
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[18], "kb_esc", new string[]{"gp_buttonEast"});
    }

    private void Init(int themeId)
    {
        var cfgevents = Cfgevent.GetAll();

        //初始化事件
        Array.Clear(arrEvent, 0, arrEvent.Length);
        // Positions and attribute totals are cleared too, because the same scene object is reused
        // across themes.
        Array.Clear(arrPosX, 0, arrEvent.Length);
        Array.Clear(arrPosY, 0, arrEvent.Length);
        Array.Clear(eventAttrs, 0, eventAttrs.Length);

        int index0;
        int index1;
        int index;

        // totalCount counts placed events only. Events with pos 0 add bonuses when owned but are
        // neither placed nor counted.
        int totalCount = 0;
        int getCount = 0;
        var listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;
        // -1 means no pos 1 event has been placed yet; the first placed pos 1 event becomes the
        // initial selection.
        currIndex = -1;
        var theme = Cfgtheme.Get(themeId);

        for (int i = 0; i < cfgevents.Length; i++)
        {
            var cfgEvent = cfgevents[i];
            if (cfgEvent.theme != theme.id) continue;

            // Events with pos 0 have no node on the map; they only add their attributes when
            // owned.
            if (cfgEvent.pos == 0)
            {
                if (listEvent.Contains(cfgEvent.id))
                {
                    AddAttr(cfgEvent);
                }
            }
            else
            {
                // Events that are not type 2 take the main slot (sub 0), while type 2 events
                // search for the first free sub slot.
                index0 = cfgEvent.pos * 5;
                var index2 = 0;
                if (cfgEvent.type == 2)
                {
                    index2 = 1;
                    // For pos 1 only slots 2 and 4 are tried (j = 1, 3); for other pos values j
                    // runs 0 to 3, testing slots 1 to 4. Example: pos 3 with slot 16 taken and 17
                    // free gives j = 1, index2 = 2, slot 17. If no tested slot is free, index2
                    // stays 1, so the event is placed only when slot 1 is empty.
                    for (int j = cfgEvent.pos == 1 ? 1 : 0; j < 4; j += cfgEvent.pos == 1 ? 2 : 1)
                    {
                        if (arrEvent[index0 + index2 + j] == null)
                        {
                            index2 += j;
                            break;
                        }
                    }
                }
                index1 = index0 + index2;
                // The slot is already taken: the event is dropped, not counted and gives no bonus.
                if (arrEvent[index1] == null)
                {
                    arrEvent[index1] = cfgEvent;
                    if (currIndex == -1 && cfgEvent.pos == 1) currIndex = index1;
                    totalCount++;
                    if (listEvent.Contains(cfgEvent.id))
                    {
                        getCount++;
                        AddAttr(cfgEvent);
                    }

                    // Type 2 events get their visuals in the second pass below.
                    if (cfgEvent.type != 2)
                    {
                        ShowNode(cfgEvent, index1);
                    }

                }
            }
        }

        // Sub nodes are built only after every event has a slot, because ShowSubNode checks slots
        // 3 and 4 of the same pos to place slots 1 and 2.
        for (int i = 1; i <= 12; i++)
        {
            for (int j = 1; j <= 4; j++)
            {
                index = i * 5 + j;
                var cfg = arrEvent[index];
                if (cfg != null)
                {
                    ShowSubNode(cfg, j, index);
                }
            }
        }

        uiCache.listText[12].text = T.t(theme.name);
        // Shown as owned/placed, for example "4/9".
        uiCache.listText[13].text = getCount.ToString() + "/" + totalCount.ToString();

        ShowAttr();
        ShowEquipSkill(themeId);
        ShowSelect();
    }

    void ShowNode(Cfgevent cfgevent, int index)
    {
        // Main node images and labels sit at listImage/listText 0 to 11, one per pos 1 to 12.
        int cfgIndex = cfgevent.pos - 1;
        var listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;

        var pos = uiCache.listImage[cfgIndex].rectTransform.anchoredPosition;
        // Type 3 nodes at pos 3, 8 and 11 take their position from the dedicated transforms 2, 3
        // and 4 instead of from the node image.
        if (cfgevent.type == 3)
        {
            if (cfgIndex == 2)
            {
                pos = (uiCache.listTransform[2] as RectTransform).anchoredPosition;
            }
            else if (cfgIndex == 7)
            {
                pos = (uiCache.listTransform[3] as RectTransform).anchoredPosition;
            }
            else if (cfgIndex == 10)
            {
                pos = (uiCache.listTransform[4] as RectTransform).anchoredPosition;
            }
        }
        arrPosX[index] = pos.x;
        // The highlight for type 3 nodes is lifted 4 units.
        arrPosY[index] = pos.y + (cfgevent.type == 3 ? 4 : 0);
        // Owned events show their name and the unlocked sprite; the others get an empty label and
        // the locked sprite.
        if (listEvent.Contains(cfgevent.id))
        {
            uiCache.listText[cfgIndex].text = T.t(cfgevent.name);
            uiCache.listImage[cfgIndex].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.type == 3 ? "ui/atlas/theme/BOSS_.png" : "ui/atlas/theme/xiansuo_01.png");
            uiCache.listImage[cfgIndex].SetNativeSize();
            if (cfgevent.type == 3)
            {
                // Type 3 nodes hide their label and instead show the event icon on image 13, 14 or
                // 15, matching the three positions above.
                uiCache.listText[cfgIndex].text = "";
                if (cfgIndex == 2)
                {
                    uiCache.listImage[13].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.icon);
                }
                else if (cfgIndex == 7)
                {
                    uiCache.listImage[14].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.icon);
                }
                else if (cfgIndex == 10)
                {
                    uiCache.listImage[15].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.icon); ;
                }
            }
        }
        else
        {
            uiCache.listText[cfgIndex].text = "";
            uiCache.listImage[cfgIndex].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.type == 3 ? "ui/atlas/theme/BOSS_01.png" : "ui/atlas/theme/xiansuo_03.png");
            uiCache.listImage[cfgIndex].SetNativeSize();
        }
    }

    void ShowSubNode(Cfgevent cfgevent, int subIndex, int index)
    {
        UICache subNode;
        // Reuse the last pooled node; the template is cloned under transform 0 only when the pool
        // is empty.
        if (listSubNodeRecycle.Count == 0)
        {
            subNode = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
        }
        else
        {
            var lastIndex = listSubNodeRecycle.Count - 1;
            subNode = listSubNodeRecycle[lastIndex];
            listSubNodeRecycle.RemoveAt(lastIndex);
        }
        listSubNode.Add(subNode);
        listSubNodeCfg.Add(cfgevent);
        listSubNodeIndex.Add(index);
        subNode.gameObject.SetActive(true);

        // The main node image of the same pos is the anchor for the offsets below.
        int cfgIndex = cfgevent.pos - 1;

        var listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;

        var pos = (Vector3)uiCache.listImage[cfgIndex].rectTransform.anchoredPosition;

        // Offsets from the main node: slots 1 and 3 go 130 up, slots 2 and 4 go 100 down, and
        // slots 3 and 4 sit 80 right. Slots 1 and 2 move 80 left only when their right partner
        // exists, so a lone sub node is centered. Example: pos 2 with slot 13 filled puts slot 11
        // at (-80, +130) from the main node.
        if (subIndex == 1)
        {
            pos += new Vector3(arrEvent[cfgevent.pos * 5 + 3] == null ? 0 : -80, 130);
        }
        else if (subIndex == 2)
        {
            pos += new Vector3(arrEvent[cfgevent.pos * 5 + 4] == null ? 0 : -80, -100);
        }
        else if (subIndex == 3)
        {
            pos += new Vector3(80, 130);
        }
        else if (subIndex == 4)
        {
            pos += new Vector3(80, -100);
        }

        (subNode.transform as RectTransform).anchoredPosition = pos;
        arrPosX[index] = pos.x;
        // The highlight is drawn 14 units below the sub node's own anchor.
        arrPosY[index] = pos.y - 14;
        // Image 1 sits below the node for slots 1 and 3 and above it for slots 2 and 4, on the
        // side facing the main node.
        subNode.listImage[1].rectTransform.anchoredPosition = new Vector2(0, subIndex == 1 || subIndex == 3 ? -80 : 50);
        if (listEvent.Contains(cfgevent.id))
        {
            subNode.listText[0].text = T.t(cfgevent.name);
            subNode.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/kuang_01.png");
            subNode.listImage[0].SetNativeSize();
            subNode.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(cfgevent.icon);
            subNode.listImage[2].enabled = true;
        }
        else
        {
            subNode.listText[0].text = "";
            subNode.listImage[0].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/kuang_05.png");
            subNode.listImage[0].SetNativeSize();
            subNode.listImage[2].enabled = false;
        }
        // Listeners are cleared first because pooled nodes keep the handlers from their previous
        // use; each new handler captures this call's slot index.
        subNode.listImage[0].GetComponent<Button>().onClick.RemoveAllListeners();
        subNode.listImage[0].GetComponent<Button>().onClick.AddListener(() =>
        {
            currIndex = index;
            AudioUtil.PlayClick();
            ShowSelect();
        });
        subNode.listImage[2].GetComponent<Button>().onClick.RemoveAllListeners();
        subNode.listImage[2].GetComponent<Button>().onClick.AddListener(() =>
        {
            currIndex = index;
            AudioUtil.PlayClick();
            ShowSelect();
        });
    }

    /// <summary>
    /// Adds one owned event's bonuses to the totals; Init calls it once for each owned event of the
    /// theme.
    /// </summary>
    void AddAttr(Cfgevent cfg)
    {
        //累加属性
        eventAttrs[2] += cfg.att_max_hp;
        eventAttrs[34] += cfg.att_max_mp;
        eventAttrs[3] += cfg.att_atk;
        eventAttrs[4] += cfg.att_def;
        eventAttrs[5] += cfg.att_matk;
        eventAttrs[6] += cfg.att_mdef;
        eventAttrs[10] += cfg.att_crit_damage;
        eventAttrs[9] += cfg.att_crit;
        eventAttrs[7] += cfg.att_nimble;
        eventAttrs[8] += cfg.att_lucky;
    }

    /// <summary>
    /// Each total is written with a leading "+", zero included.
    /// </summary>
    void ShowAttr()
    {
        uiCache.listText[30].text = "+" + eventAttrs[2].ToString(); //maxhp
        uiCache.listText[31].text = "+" + eventAttrs[34].ToString(); //maxmp
        uiCache.listText[32].text = "+" + eventAttrs[3].ToString(); //atk
        uiCache.listText[33].text = "+" + eventAttrs[4].ToString(); //def
        uiCache.listText[34].text = "+" + eventAttrs[5].ToString(); //matk
        uiCache.listText[35].text = "+" + eventAttrs[6].ToString(); //mdef
        uiCache.listText[36].text = "+" + eventAttrs[7].ToString(); //nimble
        uiCache.listText[37].text = "+" + eventAttrs[8].ToString(); //lucky
        uiCache.listText[38].text = "+" + eventAttrs[9].ToString(); //crit
        uiCache.listText[39].text = "+" + eventAttrs[10].ToString(); //critdmg
    }

    void ShowEquipSkill(int themeId)
    {
        var skillGroup = Cfgevent_group.GetByTheme(themeId);
        // Three fixed skill slots. Slots beyond the theme's group count get empty text and a
        // hidden box.
        for (int i = 0; i < 3; i++)
        {
            if (i >= skillGroup.Count)
            {
                uiCache.listText[17 + i].text = "";
                uiCache.listImage[19 + i].enabled = false;
            }
            else
            {
                var group = skillGroup[i];
                // A group unlocks once the player owns at least as many of its events as the group
                // lists.
                bool unlock = SingletonDataPool<DplPlayer>.Instance.GetEventGetCount(group) >= group.events.Length;
                var skillEquip = Cfgequip_skill.Get(group.equip_skill);
                //desc
                uiCache.listText[17 + i].text = T.t(skillEquip.desc);
                uiCache.listText[17 + i].color = unlock ? colBoxOpen : colBoxClose;
                //box
                var img = uiCache.listImage[19 + i];
                img.sprite = UIUtil.GetEventBox(unlock);
                img.SetNativeSize();
                img.enabled = true;
            }
        }
    }

    /// <summary>
    /// dir 1 to 4 mean up, down, left and right. The layout this assumes: pos 1 to 5 form an upper
    /// row (main slots 5 to 25), pos 6 to 10 form a lower row (30 to 50) beneath them, and pos 11
    /// and 12 (55, 60) follow both rows on the right. index stays -1 when there is nowhere to move.
    /// </summary>
    void FindNode(int dir)
    {
        int index = -1;
        int subIndex = currIndex % 5;
        int nodeIndex = currIndex - subIndex;
        if (dir == 1)//up
        {
            // From a lower sub node, up returns to its main node.
            if (subIndex == 2 || subIndex == 4)
            {
                index = nodeIndex;
            }
            else if (subIndex == 0)
            {
                if (arrEvent[nodeIndex + 1] != null)
                {
                    index = nodeIndex + 1;
                }
                else if (nodeIndex >= 30 && nodeIndex <= 50)
                {
                    // With no upper sub node, the lower row jumps to the main node 25 slots back,
                    // or to its slot 2 when present; for example, main 35 goes to 12 if slot 12 is
                    // filled, otherwise to 10.
                    index = nodeIndex - 25;
                    if (arrEvent[index + 2] != null)
                    {
                        index = index + 2;
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // From an upper sub node only the lower row can move up, using the same jump.
                if (nodeIndex >= 30 && nodeIndex <= 50)
                {
                    index = nodeIndex - 25;
                    if (arrEvent[index + 2] != null)
                    {
                        index = index + 2;
                    }
                }
            }
        }
        else if (dir == 2)//down
        {
            if (subIndex == 1 || subIndex == 3)
            {
                index = nodeIndex;
            }
            else if (subIndex == 0)
            {
                if (arrEvent[nodeIndex + 2] != null)
                {
                    index = nodeIndex + 2;
                }
                else if (nodeIndex <= 25)
                {
                    // With no lower sub node, the upper row jumps to the node 25 slots ahead, or
                    // to its slot 1; for example, 15 goes to 41 if slot 41 is filled, otherwise to
                    // 40.
                    index = nodeIndex + 25;
                    if (arrEvent[index + 1] != null)
                    {
                        index = index + 1;
                    }
                }
                else
                {
                    return;
                }
            }
            else if (nodeIndex <= 25)
            {
                index = nodeIndex + 25;
                if (arrEvent[index + 1] != null)
                {
                    index = index + 1;
                }
            }
        }
        else if (dir == 3)//left
        {
            // Left stops at the left edge of both rows: pos 1's main node and slots 1 and 2 (5 to
            // 7), and pos 6's main node and slots 1 and 2 (30 to 32).
            if (currIndex <= 7 || (currIndex >= 30 && currIndex <= 32)) return;
            if (nodeIndex == 55 && subIndex <= 2)
            {
                // From pos 11's main node or its left-side sub nodes, left goes to pos 5,
                // preferring slot 4, then slot 2, then its main node.
                index = arrEvent[29] != null ? 29 : (arrEvent[27] != null ? 27 : 25);
            }
            else if (subIndex >= 3)
            {
                // A right-side sub node moves to its left-side partner on the same pos.
                index = currIndex = currIndex - 2;
            }
            else if (arrEvent[currIndex - 5] == null)
            {
                // Otherwise move to the same slot of the previous pos, or to that pos's main node
                // when the slot is empty.
                index =  nodeIndex - 5;
            }
            else
            {
                index = currIndex - 5;
            }
        }
        else if (dir == 4)//right
        {
            // The end of each row leads right to pos 11: pos 5 to its slot 1 and pos 10 to its
            // slot 2, falling back to pos 11's main node. Left-side sub nodes try their right
            // partner first.
            if (nodeIndex == 25)
            {
                if (subIndex == 0 || subIndex >= 3)
                {
                    index = arrEvent[56] == null ? 55 : 56;
                }
                else if (arrEvent[currIndex + 2] == null)
                {
                    index = arrEvent[56] == null ? 55 : 56;
                }
                else
                {
                    index = currIndex + 2;
                }
            }
            else if (nodeIndex == 50)
            {
                if (subIndex == 0 || subIndex >= 3)
                {
                    index = arrEvent[57] == null? 55 : 57;
                }
                else if (arrEvent[currIndex + 2] == null)
                {
                    index = arrEvent[57] == null ? 55 : 57;
                }
                else
                {
                    index = currIndex + 2;
                }
            }
            else if (subIndex == 0)
            {
                // Pos 12 (slot 60) is the far right end.
                if (nodeIndex == 60) return;
                index = nodeIndex = nodeIndex + 5;
            }
            else if (subIndex >= 3)
            {
                if (nodeIndex == 60) return;
                // From a right-side sub node, slot 3 goes to the next pos's slot 1 and slot 4 to
                // its slot 2, falling back to that pos's main node. Example: 18 tries 21, then 20.
                index = nodeIndex + 5 + (subIndex == 3 ? 1 : 2);
                if (arrEvent[index] == null)
                {
                    index = nodeIndex + 5;
                }
            }
            else
            {
                // From a left-side sub node, try its right partner on the same pos, then the
                // matching slot of the next pos, then the next main node. Example: 17 tries 19,
                // then 22, then 20.
                index = currIndex + 2;
                if (arrEvent[index] == null)
                {
                    if (nodeIndex == 60) return;
                    index = nodeIndex + 5 + (subIndex == 1 ? 1 : 2);
                    if (arrEvent[index] == null)
                    {
                        index = nodeIndex + 5;
                    }
                }
            }
        }

        // The selection and click sound change only when a target was found. The target slot may
        // still be empty, and ShowSelect handles that case.
        if (index != -1)
        {
            currIndex = index;
            AudioUtil.PlayClick();
            ShowSelect();
        }
    }

    void ShowSelect()
    {
        // An empty slot hides the tooltip and leaves the highlight where it was.
        var cfg = arrEvent[currIndex];
        if (cfg == null)
        {
            uiCache.listTransform[6].gameObject.SetActive(false);
            return;
        }
        imgSelect.sprite = cfg.type == 1 ? spSelect1 : (cfg.type == 2 ? spSelect2 : spSelect3);
        imgSelect.rectTransform.anchoredPosition = new Vector2(arrPosX[currIndex], arrPosY[currIndex]);
        imgSelect.SetNativeSize();

        // The new animation starts from the previous target, not from the root's current position.
        lastNodePos = aimNodePos;
        // Maps the lower row onto the upper row's columns so both scroll alike; nodeRootIndex is
        // the column number counted from 0, and the root scrolls 40 units left per column.
        // Example: slot 37 gives 37 - 25 = 12, 12 / 5 - 1 = 1, so 40 left of rest; slot 55 gives
        // 5, so 200 left.
        int rootInout = currIndex >= 30 ? currIndex - 25 : currIndex;
        int nodeRootIndex = rootInout / 5 - 1;
        aimNodePos = oldNodePos + Vector2.left * nodeRootIndex * (10 + 30);
        // Restarts the scroll animation in Tick.
        nodePosDelta = 0;

        var listEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;
        if (listEvent.Contains(cfg.id))
        {
            uiCache.listTransform[6].gameObject.SetActive(true);
            var selectPos = imgSelect.transform.localPosition;
            // The tooltip goes below a highlight that sits higher than y 20 and above one that
            // sits lower, offset by half the highlight's height plus a margin that depends on the
            // type.
            if (selectPos.y > 20)
            {
                uiCache.listTransform[6].localPosition = selectPos + Vector3.down * (imgSelect.rectTransform.sizeDelta.y / 2f + (cfg.type == 1 ? 97 : 100));
            }
            else
            {
                uiCache.listTransform[6].localPosition = selectPos + Vector3.up * (imgSelect.rectTransform.sizeDelta.y / 2f + (cfg.type == 1 ? 107 : 97));
            }

            var desc = T.t(cfg.desc);
            textGenerator.Populate(desc, settings);
            var charVisible = textGenerator.characterCountVisible;
            // Measured with the cached settings. When not every character fits, it keeps
            // charVisible - 4 characters and adds "..."; for example, 50 visible characters out of
            // 80 keeps 46.
            if (charVisible < desc.Length)
            {
                desc = desc.Substring(0, charVisible - 4) + "...";
            }
            txtDesc.text = desc;
        }
        else
        {
            uiCache.listTransform[6].gameObject.SetActive(false);
        }

        //一级节点
        var listGetEvent = SingletonDataPool<DplPlayer>.Instance.listEvent;
        // Owned type 1 main nodes get the selected frame when they hold currIndex and the normal
        // frame otherwise; unowned nodes and other types keep the sprite ShowNode set.
        for (int i = 0; i < arrEvent.Length; i++)
        {
            cfg = arrEvent[i];
            if (cfg == null || (cfg.pos == 0 || cfg.type != 1)) continue;
            if (!listGetEvent.Contains(cfg.id)) continue;
            uiCache.listImage[cfg.pos - 1].sprite = currIndex == i ? spType1Select : spType1;
        }

        //二级节点
        for (int i = 0; i < listSubNodeCfg.Count; i++)
        {
            // Owned sub nodes get the same treatment, with the parallel lists matching each node
            // to its slot.
            cfg = listSubNodeCfg[i];
            if (!listGetEvent.Contains(cfg.id)) continue;
            var subIndex = listSubNodeIndex[i];
            listSubNode[i].listImage[0].sprite = currIndex == subIndex ? spType2Select : spType2;
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        // Main node images are listImage 0 to 11, so releasing the pointer over one selects that
        // pos's main slot; for example, image 2 gives slot 15 (pos 3). Other images are ignored
        // here, and sub nodes rely on their own buttons.
        var index = uiCache.listImage.FindIndex((x) =>
        {
            return x.gameObject == eventData.pointerEnter;
        });
        if (index >= 0 && index < 12)
        {
            currIndex = index * 5 + 5;
            AudioUtil.PlayClick();
            ShowSelect();
            return;
        }

    }

    protected override void Tick(float delta)
    {
        // Advances at 7 per second, so a scroll takes about 0.14 s. It then clamps at 1, so the
        // root lands exactly on the target.
        if (nodePosDelta < 1)
        {
            nodePosDelta += delta * 7;
            nodePosDelta = nodePosDelta > 1 ? 1 : nodePosDelta;
            rtNodeRoot.anchoredPosition = Vector2.Lerp(lastNodePos, aimNodePos, nodePosDelta);
        }
        if (doShowDetail)
        {
            // The panel slides at 2000 units per second across the 400 unit gap, about 0.2 s, and
            // snaps to the end point once it passes it.
            if (showDetail)
            {
                transDetail.localPosition += Vector3.left * delta * 2000;
                if (transDetail.localPosition.x <= oldDetailPos.x)
                {
                    doShowDetail = false;
                    transDetail.localPosition = oldDetailPos;
                }
            }
            else
            {
                transDetail.localPosition += Vector3.right * delta * 2000;
                if (transDetail.localPosition.x >= oldDetailPos.x + 400)
                {
                    doShowDetail = false;
                    transDetail.localPosition = oldDetailPos + Vector2.right * 400;
                }
            }
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                Close();
                break;
            case KeyCode.UpArrow:
                FindNode(1);
                break;
            case KeyCode.DownArrow:
                FindNode(2);
                break;
            case KeyCode.LeftArrow:
                FindNode(3);
                break;
            case KeyCode.RightArrow:
                FindNode(4);
                break;
            // Space only starts the slide; Tick moves the panel and clears doShowDetail when it
            // arrives. Pressing again mid-slide reverses the direction from wherever the panel is.
            case KeyCode.Space:
                AudioUtil.PlayClick();
                showDetail = !showDetail;
                doShowDetail = true;
                break;

        }
    }
}
