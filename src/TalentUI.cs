/*
 * Builds and drives a talent-tree panel. When its resources load, it walks the talent config graph
 * from entry 1 through each entry's up, right, down and left links. For every non-root entry it
 * places one icon node and one connecting line, and records the node's id, objects and position in
 * parallel arrays in the order they were generated. Flush repaints every node from the player's
 * level dictionaries, then calls FlushCurrNode to repaint the selection frame and the info panel
 * for the selected node. Buttons, pointer releases and arrow keys change currIndex and set
 * posChange, and Tick then pans the tree to centre the selected node. Upgrades and resets change
 * player data and then call Flush.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;
using Scene;

public class TalentUI : UIScene
{
    /// <summary>
    /// Spacing between a non-root parent and each of its children. Children of the root use the
    /// fixed offsets in GenChildNode instead.
    /// </summary>
    const int NODE_DIS = 200;
    /// <summary>
    /// Info background sizes. FlushCurrNode uses the "2" variants for BUFF talents and the "1"
    /// variants for skill and equip talents. The Lock pair sizes the panel shown for a locked
    /// talent.
    /// </summary>
    Vector2 transInfoBgSize1 = new Vector2(1750, 250);
    Vector2 transInfoBgSize2 = new Vector2(1300, 250);
    Vector2 transInfoBgLockSize1 = new Vector2(900, 250);
    Vector2 transInfoBgLockSize2 = new Vector2(700, 250);

    /// <summary>
    /// Applied to both the left and the right info backgrounds at once, with the same BUFF/other
    /// choice as the sizes above.
    /// </summary>
    Vector2 transInfoLRSize1 = new Vector2(655, 90);
    Vector2 transInfoLRSize2 = new Vector2(430, 90);

    Vector2 transInfoRSize1 = new Vector2(873, 227);
    Vector2 transInfoRSize2 = new Vector2(648, 227);

    /// <summary>
    /// Stays true until the first non-root node is placed. That node reuses the template objects in
    /// listGameObject[0] and [1], and every later node gets a copy of them.
    /// </summary>
    bool isFirstNode;
    /// <summary>
    /// Parallel arrays: slot i in arrId, arrNode, arrLine, arrX and arrY all describe the same
    /// generated node. Only the first genCount slots are filled.
    /// </summary>
    int[] arrId;
    UICache[] arrNode;
    UICache[] arrLine;
    /// <summary>
    /// Node positions truncated to ints. They place the selection frames and drive the arrow-key
    /// nearest-neighbour search.
    /// </summary>
    int[] arrX;
    int[] arrY;
    int genCount;
    /// <summary>
    /// Index of the selected node in the parallel arrays. It survives closing because the panel is
    /// not destroyed, and OnReappear resets it to 0 only when the player has no total level for
    /// that id.
    /// </summary>
    int currIndex;
    /// <summary>
    /// Set whenever the selection changes. Tick clears it once the tree root has settled on the
    /// selected node.
    /// </summary>
    bool posChange;
    /// <summary>
    /// Recomputed by every FlushCurrNode as "upgrade level above 0". The C key does nothing while
    /// it is false.
    /// </summary>
    bool canReset;
    /// <summary>
    /// While true, Space asks for confirmation before upgrading. It becomes false for the rest of
    /// this panel's life once the player picks the dialog's second option.
    /// </summary>
    bool needUpgradeTips;

    RectTransform transSelect;
    RectTransform transSelectLock;
    RectTransform transInfoBg;
    RectTransform transInfoBgL;
    RectTransform transInfoBgR;
    RectTransform transInfoBgR_;
    RectTransform transInfoBgLock;
    Image imgSelect;
    Image imgSelectLock;
    /// <summary>
    /// Static, so the six sprites are loaded once and shared. Slots 0–2 hold the dev_type 1–3
    /// backgrounds, and slots 3–5 hold the same for iconType 2.
    /// </summary>
    public static Sprite[] arrSpBg;
    Canvas cvsTop;
    Renderer rdrLogo;
    Color32 colRed = new Color32(208, 8, 39, 255);
    Color32 colGreen = new Color32(27, 175, 111, 255);
    Color32 colGray = new Color32(189, 189, 201, 255);
    /// <summary>
    /// Current zoom of the tree root and the zoom it is easing towards. HandlePress(V) changes only
    /// the aim, and Tick moves the current value.
    /// </summary>
    float rootScale = 1;
    float rootAimScale = 1;

    public override string PrefabPath => "ui/panel/talent/talent_ui.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;

    /// <summary>
    /// The panel is kept on close, so tree generation in OnUIResLoaded happens once. Later openings
    /// only go through OnReappear.
    /// </summary>
    public override bool DestroyWhenClose => false;

    protected override void OnUIResLoaded()
    {
        // Must be set before GenChildNode runs, so the first placed node takes over the template
        // objects.
        isFirstNode = true;
        needUpgradeTips = true;

        // Each button forwards the key it stands for, so clicks and keyboard input share one code
        // path in HandlePress.
        uiCache.listButton[0].onClick.AddListener(() => { HandlePress(KeyCode.Space); });
        uiCache.listButton[1].onClick.AddListener(() => { HandlePress(KeyCode.C); });
        uiCache.listButton[2].onClick.AddListener(() => { HandlePress(KeyCode.F); });
        uiCache.listButton[3].onClick.AddListener(() => { HandlePress(KeyCode.Escape); });
        uiCache.listButton[4].onClick.AddListener(() => { HandlePress(KeyCode.V); });
        uiCache.listButton[5].onClick.AddListener(() => { HandlePress(KeyCode.R); });

        transSelectLock = uiCache.listTransform[2] as RectTransform;
        transSelectLock.gameObject.SetActive(false);
        transSelect = uiCache.listTransform[3] as RectTransform;
        transSelect.gameObject.SetActive(false);

        imgSelect = uiCache.listImage[5];
        imgSelectLock = uiCache.listImage[4];

        transInfoBg = uiCache.listTransform[5] as RectTransform;
        transInfoBgL = uiCache.listTransform[6] as RectTransform;
        transInfoBgR = uiCache.listTransform[7] as RectTransform;
        transInfoBgR_ = uiCache.listTransform[8] as RectTransform;
        transInfoBgLock = uiCache.listTransform[9] as RectTransform;

        cvsTop = uiCache.listGameObject[4].GetComponent<Canvas>();
        rdrLogo = uiCache.listGameObject[5].GetComponent<Renderer>();

        // Each array gets one slot fewer than the config row count. GenNode writes one slot per
        // non-root entry it reaches, so the walk must reach at most rowCount - 1 of them.
        int len = Cfgtalent.rowCount;
        arrId = new int[len - 1];
        arrNode = new UICache[len - 1];
        arrLine = new UICache[len - 1];
        arrX = new int[len - 1];
        arrY = new int[len - 1];

        // Because the array is static, this null check means the sprites are loaded only by the
        // first instance.
        if (arrSpBg == null)
        {
            arrSpBg = new Sprite[6];
            arrSpBg[0] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_1.png");
            arrSpBg[1] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_2.png");
            arrSpBg[2] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_3.png");
            arrSpBg[3] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_1s.png");
            arrSpBg[4] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_2s.png");
            arrSpBg[5] = ResCenter.Instance.Load<Sprite>("ui/atlas/talent/b_bg_3s.png");
        }

        // Generation starts at config id 1, placed at the tree root's origin. This must come after
        // the arrays are allocated, and OnReappear then does the first paint.
        Cfgtalent cfgtalent = Cfgtalent.Get(1);
        GenChildNode(cfgtalent, Vector3.zero);
        OnReappear();
    }

    /// <summary>
    /// On close, the player's talents are pushed to the logic scene and the player info panel is
    /// found or opened.
    /// </summary>
    protected override void OnClose()
    {
        SingletonDataPool<DplPlayer>.Instance.PushTalentToLogicScene();
        UIManager.Instance.FindOrOpenScene<PlayerInfoUI>();
    }

    public override void InitLanguage()
    {
        uiCache.listText[14].text = T.t("next_talent_title");
        uiCache.listText[18].text = T.t("upgrade");
        uiCache.listText[19].text = T.t("reset");
        uiCache.listText[20].text = T.t("choose");
        uiCache.listText[21].text = T.t("set");
        uiCache.listText[22].text = T.t("back");
        uiCache.listText[23].text = T.t("talent_bottom_scale_btn");

        uiCache.listText[31].text = T.t("talent_dev_type1");
        uiCache.listText[32].text = T.t("talent_dev_type2");
        uiCache.listText[33].text = T.t("talent_dev_type3");
        uiCache.listText[34].text = T.t("talent_switch_memory");
    }

    protected override void OnReappear()
    {
        // The id at currIndex must have an entry in the player's total levels. If it does not, the
        // selection falls back to the first generated node.
        if (!SingletonDataPool<DplPlayer>.Instance.dictTalentTotalLevel.TryGetValue(arrId[currIndex], out _))
        {
            currIndex = 0;
        }
        // Set posChange before painting so the next Tick recentres on the selection, then repaint
        // and register the controller glyphs.
        posChange = true;
        Flush();
        InitController();

        HelpUI.OpenWith(3);
    }

    /// <summary>
    /// Keeps the logo renderer one step and the top canvas two steps above the panel canvas, so
    /// both stay drawn over it whenever its order changes.
    /// </summary>
    protected override void OnSortingOrderChange()
    {
        rdrLogo.sortingOrder = canvas.sortingOrder + 1;
        cvsTop.sortingOrder = canvas.sortingOrder + 2;
    }

    private void InitController()
    {
        // Each call ties an on-screen icon image to one keyboard glyph name and one or more
        // gamepad glyph names, grouped under this panel's root object name.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Update", uiCache.listImage[9],
            "space", new string[] { "gp_buttonSouth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Reset", uiCache.listImage[8],
            "kb_c", new string[] { "gp_rightTrigger" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[10],
            "u_r", new string[] { "gp_dpad_up", "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Setting", uiCache.listImage[11],
            "kb_f", new string[] { "gp_buttonNorth" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[12],
            "kb_esc", new string[] { "gp_buttonEast" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Scale", uiCache.listImage[13],
            "kb_v", new string[] { "gp_leftTrigger" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Switch", uiCache.listImage[16],
            "kb_r", new string[] { "gp_buttonWest" });
    }

    protected override void Tick(float delta)
    {
        // Zooming out moves at delta per second and zooming in at twice that. The next line clamps
        // so the value lands exactly on the aim. For example, easing from 0.3 up to 1 at delta
        // 0.016 adds 0.032 a frame and arrives in about 22 frames.
        if (rootScale != rootAimScale)
        {
            bool large = rootScale > rootAimScale;
            rootScale += large ? -delta : delta * 2;
            rootScale = (large && (rootScale <= rootAimScale)) || (!large && (rootScale >= rootAimScale)) ? rootAimScale : rootScale;

            uiCache.listTransform[0].localScale = Vector3.one * rootScale;
            // While zooming, the root jumps straight to the centring position for the new scale,
            // so the selected node does not drift during the zoom.
            uiCache.listTransform[0].localPosition = -arrNode[currIndex].transform.localPosition * rootScale;
        }
        if (posChange)
        {
            // The target is the selected node's scaled position negated, which puts that node at
            // the origin of the root's parent.
            Vector3 targetPos = arrNode[currIndex].transform.localPosition * rootScale;
            targetPos = -targetPos;
            Vector3 currPos = uiCache.listTransform[0].localPosition;
            // A squared distance under 10 means the root is within about 3.16 units, so panning
            // stops and posChange is cleared.
            if ((targetPos - currPos).sqrMagnitude < 10)
            {
                posChange = false;
                return;
            }
            // Moves a fraction delta*10 of the remaining gap each frame (about 16% at delta
            // 0.016), giving an ease-out that slows as it nears the target.
            uiCache.listTransform[0].localPosition = Vector3.Lerp(currPos, targetPos, delta * 10);
        }
    }

    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Only an exact match against a node's own GameObject selects it. If a child object of the
        // node is under the pointer, the loop finds no match.
        GameObject pointObj = eventData.pointerEnter;
        if (pointObj == null) return;
        int index = -1;
        for (int i = 0; i < genCount; i++)
        {
            if (arrNode[i].gameObject == pointObj)
            {
                index = i;
                break;
            }
        }
        // Releasing on the node that is already selected does nothing, which avoids a needless
        // repaint and pan.
        if (index != -1 && currIndex != index)
        {
            currIndex = index;
            FlushCurrNode();
            posChange = true;
        }
    }

    /// <summary>
    /// Looks up the four linked entries, and a null result means there is no child on that side.
    /// Children of the root get fixed offsets. Deeper children sit NODE_DIS away in their
    /// direction, so a node at (400,9) with a right child puts it at (600,9). The last GenNode
    /// argument is the line's quarter-turn count: up 0, left 1, down 2, right 3.
    /// </summary>
    private void GenChildNode(Cfgtalent cfgtalent, Vector3 pos)
    {
        bool parentIsRoot = cfgtalent.type == 0;
        Cfgtalent child = Cfgtalent.Get(cfgtalent.up);
        if (child != null)
        {
            GenNode(cfgtalent, child, pos + (parentIsRoot ? Vector3.zero : Vector3.up * NODE_DIS), parentIsRoot, 0);
        }
        child = Cfgtalent.Get(cfgtalent.right);
        if (child != null)
        {
            GenNode(cfgtalent, child, pos + (parentIsRoot ? new Vector3(400, 9) : (Vector3.right * NODE_DIS)), parentIsRoot, 3);
        }
        child = Cfgtalent.Get(cfgtalent.down);
        if (child != null)
        {
            GenNode(cfgtalent, child, pos + (parentIsRoot ? new Vector3(-5, -398) : (Vector3.down * NODE_DIS)), parentIsRoot, 2);
        }
        child = Cfgtalent.Get(cfgtalent.left);
        if (child != null)
        {
            GenNode(cfgtalent, child, pos + (parentIsRoot ? new Vector3(-480, 9) : (Vector3.left * NODE_DIS)), parentIsRoot, 1);
        }
    }

    /// <summary>
    /// Places a node only for entries whose type is not ROOT, and always recurses into the entry's
    /// links. The links must form a tree: an entry reachable twice would get two nodes and use two
    /// array slots, and a cycle would never end.
    /// </summary>
    private void GenNode(Cfgtalent parentCfg, Cfgtalent cfgtalent, Vector3 pos, bool parentIsRoot, int dir)
    {
        if (cfgtalent.type != (int)Talent.ROOT)
        {
            UICache iconNode;
            UICache lineNode;
            if (isFirstNode)
            {
                isFirstNode = false;
                iconNode = uiCache.listGameObject[0].GetComponent<UICache>();
                lineNode = uiCache.listGameObject[1].GetComponent<UICache>();
            }
            else
            {
                // Copies go to separate containers: icons under listTransform[4] and lines under
                // listTransform[1].
                iconNode = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[4]).GetComponent<UICache>();
                lineNode = GameObject.Instantiate(uiCache.listGameObject[1], uiCache.listTransform[1]).GetComponent<UICache>();
            }

            iconNode.transform.localPosition = pos;
            iconNode.listText[0].text = string.Empty;
            arrId[genCount] = cfgtalent.id;
            arrNode[genCount] = iconNode;

            // The line sits at the child's position and is rotated dir × 90° about Z, so it runs
            // from the child back towards its parent.
            RectTransform lineRt = lineNode.transform as RectTransform;
            lineRt.localPosition = pos;
            lineRt.localRotation = Quaternion.identity;
            lineRt.Rotate(Vector3.forward * dir * 90);
            // 128 + 54 = 182, minus 34 when the parent's iconType is 1, which gives 148. A
            // non-root line is then 166 or 132 long. Lines from the root use fixed lengths: 251 to
            // the left (dir 1) and 177 otherwise.
            int lineMargin = 128 + 54 - (parentCfg.iconType == 1 ? 34 : 0);
            lineRt.sizeDelta = new Vector2(7, parentIsRoot ? (dir == 1 ? 251 : 177) : (lineMargin - 16));
            (lineNode.listTransform[0] as RectTransform).offsetMax = new Vector2(-0.5f, cfgtalent.iconType == 1 ? -66 : -33);
            arrLine[genCount] = lineNode;

            // Positions are stored as truncated ints, for example x = -5.0 becomes -5, and this is
            // where SelectItem and the selection frames read them.
            arrX[genCount] = (int)pos.x;
            arrY[genCount] = (int)pos.y;
            genCount++;
        }
        // Runs for ROOT entries too, so a root adds no node but its subtree is still generated.
        GenChildNode(cfgtalent, pos);
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                return;

            case KeyCode.C:
                AudioUtil.PlayClick();
                if (canReset)
                {
                    DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
                    int resetId = arrId[currIndex];
                    // A missing entry leaves upgraedLevel at 0.
                    dplPlayer.GetTalentUpgradeLevel().TryGetValue(resetId, out int upgraedLevel);
                    int nodeAddedPoint = dplPlayer.GetNodeAddedTalentPoint(resetId);
                    // cost resets every point added to the node, while oneCost resets a single
                    // level. For example, 3 added points, a per-level cost of 1 and a factor of 50
                    // give cost 150 and oneCost 50.
                    int cost = nodeAddedPoint * Cfgglobal.RESET_TALENT_COST;
                    Cfgtalent cfgtalent = Cfgtalent.Get(resetId);
                    int oneCost = cfgtalent.cost * Cfgglobal.RESET_TALENT_COST;
                    int currSoul = dplPlayer.soul;
                    // Reports a lack of soul if even one level is unaffordable, or if the node is
                    // at level 1 and the full reset is unaffordable. The message always quotes the
                    // full cost.
                    if (currSoul < oneCost || (upgraedLevel == 1 && currSoul < cost))
                    {
                        SysInfoUI.OpenWith(string.Format(T.t("lack_of_soul"), cost, currSoul));
                    }
                    else
                    {
                        // At level 1, only the full reset is offered.
                        if (upgraedLevel == 1)
                        {
                            YesNoUI.OpenWith(string.Format(T.t("sure_reset_talent1"), cost, currSoul), T.t("reset_talent_all"), T.t("no"), string.Empty, (int index) =>
                            {
                                if (index == 1)
                                {
                                    dplPlayer.soul -= cost;
                                    Singleton<AccountAnalysis>.Instance.onCostSoul(cost);
                                    dplPlayer.ResetNodeAddedTalentPoint(resetId, true);
                                    Flush();
                                }
                            });
                        }
                        else
                        {
                            // One level is affordable but the whole node is not, so only the
                            // single-level reset is offered.
                            if (currSoul < cost)
                            {
                                YesNoUI.OpenWith(string.Format(T.t("sure_reset_talent2"), oneCost, currSoul), T.t("reset_talent_one"), T.t("no"), string.Empty, (int index) =>
                                {
                                    if (index == 1)
                                    {
                                        dplPlayer.soul -= oneCost;
                                        Singleton<AccountAnalysis>.Instance.onCostSoul(oneCost);
                                        dplPlayer.ResetTalentOnePoint(resetId);
                                        Flush();
                                    }
                                });
                            }
                            else
                            {
                                // Both are affordable: dialog index 1 resets everything and index
                                // 2 resets one level. Soul is deducted only inside the callback,
                                // after the player confirms.
                                YesNoUI.OpenWith(string.Format(T.t("sure_reset_talent3"), cost, currSoul,
                                    oneCost, currSoul),
                                    T.t("reset_talent_all"), T.t("reset_talent_one"), T.t("no"), (int index) =>
                                {
                                    if (index == 1)
                                    {
                                        dplPlayer.soul -= cost;
                                        Singleton<AccountAnalysis>.Instance.onCostSoul(cost);
                                        dplPlayer.ResetNodeAddedTalentPoint(resetId, true);
                                        Flush();
                                    }
                                    else if (index == 2)
                                    {
                                        dplPlayer.soul -= oneCost;
                                        Singleton<AccountAnalysis>.Instance.onCostSoul(oneCost);
                                        dplPlayer.ResetTalentOnePoint(resetId);
                                        Flush();
                                    }
                                });
                            }
                        }
                    }
                }
                return;

            case KeyCode.F:
                AudioUtil.PlayClick();
                UIManager.Instance.FindOrOpenScene<TalentSetUI>();
                return;

            // SelectItem codes are up 0, right 1, down 2, left 3. These differ from the
            // line-rotation codes that GenChildNode passes to GenNode.
            case KeyCode.UpArrow:
                SelectItem(0);
                return;

            case KeyCode.DownArrow:
                SelectItem(2);
                return;
            case KeyCode.LeftArrow:
                SelectItem(3);
                return;
            case KeyCode.RightArrow:
                SelectItem(1);
                return;

            case KeyCode.Space:
                // Nothing happens, not even the click sound, unless the player data allows adding
                // a level to the selected talent.
                if (SingletonDataPool<DplPlayer>.Instance.CanAddTalenLevel(arrId[currIndex]))
                {
                    if (!needUpgradeTips)
                    {
                        LevelUpTalent();
                    }
                    else
                    {
                        AudioUtil.PlayClick();
                        Cfgtalent cfgtalent = Cfgtalent.Get(arrId[currIndex]);
                        // needUpgradeTips is always true in this branch, so the middle button
                        // always shows its label. Index 1 upgrades, index 2 upgrades and turns off
                        // future prompts, and index 3 cancels.
                        YesNoUI.OpenWith(string.Format(T.t("sure_upgrade_talent"), cfgtalent.cost, T.t(cfgtalent.name)),
                            T.t("yes"), needUpgradeTips ? T.t("need_upgrade_tips") : string.Empty, T.t("no"), (int index) =>
                        {
                            if (index > 0 && index <= 2)
                            {
                                if (index == 2)
                                {
                                    needUpgradeTips = false;
                                }
                                LevelUpTalent();
                            }
                        });
                    }
                }
                return;

            case KeyCode.V:
                // Cycles the zoom target: anything above 0.7 becomes 0.7, anything below 0.7
                // becomes 1, and exactly 0.7 becomes 0.3. Starting at 1, presses give 0.7, 0.3, 1,
                // and so on.
                rootAimScale = (rootAimScale > 0.7f ? 0.7f : rootAimScale < 0.7f ? 1f : 0.3f);
                return;

            case KeyCode.R:
                AudioUtil.PlayClick();
                UIManager.Instance.FindOrOpenScene<TalentSwitchUI>();
                return;
        }
    }

    /// <summary>
    /// Adds the level, then Flush repaints nodes, lines and the info panel before any effect plays.
    /// After that it may prompt to equip, plays line effects on the first unlock, and plays the
    /// unlock effect on the node.
    /// </summary>
    private void LevelUpTalent()
    {
        AudioUtil.PlayUnlock();
        int levelUpId = arrId[currIndex];
        SingletonDataPool<DplPlayer>.Instance.AddTalenLevel(levelUpId);
        Flush();
        OpenEquipTips(arrId[currIndex]);

        // check line active
        Cfgtalent cfgtalent = Cfgtalent.Get(levelUpId);
        // Line effects play only when the upgrade level read back is 1, that is, on the first
        // level added to this node.
        if (SingletonDataPool<DplPlayer>.Instance.GetTalentUpgradeLevel()[levelUpId] == 1)
        {
            // Each linked neighbour that is not ROOT owns a line running back to its own parent.
            // That neighbour's line gets the activation effect.
            if (cfgtalent.up != (int)Talent.ROOT)
            {
                ShowLineVfx(cfgtalent.up, (int)Dir.DOWN);
            }
            if (cfgtalent.right != (int)Talent.ROOT)
            {
                ShowLineVfx(cfgtalent.right, (int)Dir.LEFT);
            }
            if (cfgtalent.down != (int)Talent.ROOT)
            {
                ShowLineVfx(cfgtalent.down, (int)Dir.UP);
            }
            if (cfgtalent.left != (int)Talent.ROOT)
            {
                ShowLineVfx(cfgtalent.left, (int)Dir.RIGHT);
            }
        }

        // Picks the large or small unlock effect by iconType and attaches it to the selected node.
        // Its sorting order is then lifted 10 above the panel so it draws over the tree.
        int vfx = Singleton<VfxUtil>.Instance.ShowVfx(cfgtalent.iconType == 1 ? "Effect/UI/Talent/Equip_unlockactive.prefab" :
            "Effect/UI/Talent/Equip_unlockactive_small.prefab", arrNode[currIndex].transform,
            Vector3.zero, Vector3.one, Vector3.zero, 2, false, string.Empty, true);
        GameObject vfxObj = Singleton<VfxUtil>.Instance.GetVfx(vfx);
        if (vfxObj != null)
        {
            AlignSortingOrderWithScene(vfxObj.transform, this, 10);
        }
    }

    /// <summary>
    /// Searches for the first slot holding the id and plays the effect on that slot's line. If no
    /// generated node has the id, nothing is shown.
    /// </summary>
    private void ShowLineVfx(int id, int dir)
    {
        for (int i = 0; i < arrId.Length; i++)
        {
            if (arrId[i] == id)
            {
                int vfx = Singleton<VfxUtil>.Instance.ShowVfx("Effect/UI/Talent/Equip_Lineactive.prefab", arrLine[i].transform,
                    Vector3.zero, Vector3.one, Vector3.zero, 2, false, string.Empty, true);
                GameObject vfxObj = Singleton<VfxUtil>.Instance.GetVfx(vfx);
                if (vfxObj != null)
                {
                    AlignSortingOrderWithScene(vfxObj.transform, this, 10);
                }
                break;
            }
        }
    }

    private void OpenEquipTips(int id)
    {
        Cfgtalent cfgtalent = Cfgtalent.Get(id);
        if (cfgtalent.type != (int)Talent.SKILL) return;
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        // Prompts only when the skill talent's upgrade level is exactly 1 and it is not yet
        // equipped. A missing level or a level above 1 returns early. Choosing yes opens the
        // talent set panel.
        if (!dpl.GetTalentUpgradeLevel().TryGetValue(id, out var level) || level > 1) return;
        if (dpl.IsTalentEquiped(id)) return;

        YesNoUI.OpenWith(string.Format(T.t("equip_talent_skill_tips"), T.t(cfgtalent.name)),
            T.t("yes"), T.t("no"), string.Empty, (int index) =>
            {
                if (index == 1)
                {
                    UIManager.Instance.FindOrOpenScene<TalentSetUI>();
                }
            });
    }

    public void Flush()
    {
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        // Reads two dictionaries: upgrade levels (curr, the levels the player added) and total
        // levels (now). When they differ, the total is drawn in cyan; for example, now 3, curr 2
        // and max 5 show a cyan "3" followed by "/5".
        Dictionary<int, int> dict = dplPlayer.GetTalentUpgradeLevel();
        Dictionary<int, int> total = dplPlayer.dictTalentTotalLevel;
        uiCache.listText[0].text = string.Format(T.t("talent_point"), dplPlayer.GetTalentPoint());
        // Memory slot 0 and 1 each have their own label, and every other value uses the third.
        uiCache.listText[35].text = T.t(dplPlayer.currTalentMemory == 0 ? "talent_memory1" :
            (dplPlayer.currTalentMemory == 1 ? "talent_memory2" : "talent_memory3"));
        uiCache.listText[17].text = dplPlayer.soul.ToString();
        for (int i = 0; i < genCount; i++)
        {
            int id = arrId[i];
            dict.TryGetValue(id, out int curr);
            bool contains = total.TryGetValue(id, out int now);
            UICache node = arrNode[i];
            // The coloured background shows only while the node has a total level above 0.
            node.listImage[0].enabled = now > 0;
            Cfgtalent cfgtalent = Cfgtalent.Get(id);
            // Sprite index is dev_type - 1, plus 3 for iconType 2. For example, dev_type 2 with
            // iconType 2 uses slot 4.
            node.listImage[0].sprite = arrSpBg[cfgtalent.dev_type - 1 + (cfgtalent.iconType == 2 ? 3 : 0)];
            node.listImage[0].SetNativeSize();
            if (now == 0)
            {
                node.listText[1].text = string.Empty;
            }
            else
            {
                node.listText[1].text = (now == curr ? now.ToString() : "<color=#00FFFF>" + now + "</color>") + "/" + cfgtalent.max_level;
            }
            // Nodes the player holds any total level in show their own icon, and the others show
            // the generic type icon. Each is in its large or small size by iconType.
            node.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(contains ?
                (cfgtalent.iconType == 1 ? cfgtalent.icon : cfgtalent.icon_small) :
                (cfgtalent.iconType == 1 ? cfgtalent.type_icon : cfgtalent.type_icon_small));
            node.listImage[1].SetNativeSize();
            node.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.iconType == 1 ?
                "ui/atlas/talent/tianfujineng_jinengkuang_01.png" :
                "ui/atlas/talent/tianfujineng_jinengkuang_01xiao.png");
            node.listImage[2].SetNativeSize();

            node = arrLine[i];
            // The line is lit only when the player has added at least one level of their own to
            // the node, not merely when it has a total level.
            node.listImage[0].enabled = curr > 0;
        }
        // Repaints the selected node last, so its panel reads the same data just used for the
        // nodes.
        FlushCurrNode();
    }

    private void FlushCurrNode()
    {
        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        bool contains = dplPlayer.dictTalentTotalLevel.TryGetValue(arrId[currIndex], out int level);
        dplPlayer.GetTalentUpgradeLevel().TryGetValue(arrId[currIndex], out int upgradeLevel);
        // The reset glyph is greyed out whenever the player has added no levels to the selected
        // node.
        canReset = upgradeLevel > 0;
        uiCache.listImage[8].color = canReset ? Color.white : Color.gray;

        // Both info groups are hidden first. The matching Show routine then turns one back on, so
        // a talent type other than BUFF, SKILL or EQUIP leaves both hidden.
        uiCache.listGameObject[2].SetActive(false);
        uiCache.listGameObject[3].SetActive(false);
        Cfgtalent cfgtalent = Cfgtalent.Get(arrId[currIndex]);
        // Having any total-level entry, even 0, selects the unlocked panel. Only ids with no entry
        // get the lock frame and locked panel.
        if (contains)
        {
            imgSelect.sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.iconType == 1 ? "ui/atlas/talent/tianfujineng_jinengkuang_xuanzhong.png" :
                "ui/atlas/talent/tianfujineng_jinengkuang_xuanzhongxiao.png");
            imgSelect.SetNativeSize();
            transSelect.localPosition = new Vector2(arrX[currIndex], arrY[currIndex]);
            transSelect.gameObject.SetActive(true);
            transSelectLock.gameObject.SetActive(false);

            if (cfgtalent.type == (int)Talent.BUFF)
            {
                ShowBuffInfo(cfgtalent, level, upgradeLevel);
            }
            else if (cfgtalent.type == (int)Talent.SKILL)
            {
                ShowSkillInfo(cfgtalent, level, upgradeLevel);
            }
            else if (cfgtalent.type == (int)Talent.EQUIP)
            {
                ShowEquipInfo(cfgtalent, level, upgradeLevel);
            }
            uiCache.listImage[0].sprite = uiCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.icon);
            uiCache.listImage[2].enabled = uiCache.listImage[3].enabled = level > 0;
            // These two images use the large background variants (slots 0–2) regardless of
            // iconType.
            uiCache.listImage[2].sprite = uiCache.listImage[3].sprite = arrSpBg[cfgtalent.dev_type - 1];
            uiCache.listImage[7].sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.type == (int)Talent.SKILL ?
                "ui/atlas/talent/tianfujineng_kuang_01.png" : "ui/atlas/talent/tianfujineng_kuang_02.png");
            // BUFF panels use the narrower "2" sizes and every other type uses the "1" sizes.
            transInfoBg.sizeDelta = cfgtalent.type == (int)Talent.BUFF ? transInfoBgSize2 : transInfoBgSize1;
            transInfoBgL.sizeDelta = transInfoBgR.sizeDelta = cfgtalent.type == (int)Talent.BUFF ? transInfoLRSize2 : transInfoLRSize1;
            transInfoBgR_.sizeDelta = cfgtalent.type == (int)Talent.BUFF ? transInfoRSize2 : transInfoRSize1;
        }
        else
        {
            imgSelectLock.sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.iconType == 1 ? "ui/atlas/talent/tianfujineng_jinengkuang_04.png" :
                "ui/atlas/talent/tianfujineng_jinengkuang_05.png");
            imgSelectLock.SetNativeSize();
            transSelectLock.localPosition = new Vector2(arrX[currIndex], arrY[currIndex]);
            transSelect.gameObject.SetActive(false);
            transSelectLock.gameObject.SetActive(true);

            if (cfgtalent.type == (int)Talent.BUFF)
            {
                ShowBuffInfoLock(cfgtalent, upgradeLevel);
            }
            else if (cfgtalent.type == (int)Talent.SKILL)
            {
                ShowSkillInfoLock(cfgtalent, upgradeLevel);
            }
            else if (cfgtalent.type == (int)Talent.EQUIP)
            {
                ShowEquipInfoLock(cfgtalent, upgradeLevel);
            }
            uiCache.listImage[14].sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.icon);
            uiCache.listImage[15].sprite = ResCenter.Instance.Load<Sprite>(cfgtalent.type == (int)Talent.SKILL ?
                "ui/atlas/talent/tianfujineng_kuang_01.png" : "ui/atlas/talent/tianfujineng_kuang_02.png");
            transInfoBgLock.sizeDelta = cfgtalent.type == (int)Talent.BUFF ? transInfoBgLockSize2 : transInfoBgLockSize1;
        }
    }

    private void ShowBuffInfo(Cfgtalent cfgtalent, int level, int upgradeLevel)
    {
        // first is the current level's buff slot and second is the next level's, clamped to the
        // array. With a three-entry buff array: level 0 gives slots 0 and 1, level 2 gives 1 and
        // 2, and level 3 gives 2 and 2. The dark buff array is used when the id is in
        // listTalentDark.
        int first = level > 0 ? (level - 1) : level;
        int[] buff = SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.buff_dark : cfgtalent.buff;
        int second = level >= buff.Length ? (level - 1) : (level == 0 ? 1 : level);
        Cfgbuff cfgBuff = Cfgbuff.Get(buff[first]);
        uiCache.listGameObject[2].SetActive(true);
        uiCache.listText[3].text = "LV." + (first + 1);
        uiCache.listText[4].text = T.t(cfgBuff.name);
        uiCache.listText[5].text = "";
        uiCache.listText[6].text = "";
        uiCache.listText[7].text = T.t(cfgBuff.desc);
        // Shows the unlock requirement only while the total level is 0, using the first required
        // player level and the point cost.
        uiCache.listText[16].text = level > 0 ? string.Empty : string.Format(T.t("unlock_talent_con"), cfgtalent.player_level[0], cfgtalent.cost);
        uiCache.listText[8].text = T.t(level == 0 ? "tips_lock" : "curr_talent_title");

        cfgBuff = Cfgbuff.Get(buff[second]);
        uiCache.listText[9].text = "LV." + (second + 1);
        uiCache.listText[10].text = T.t(cfgBuff.name);
        uiCache.listText[11].text = "";
        uiCache.listText[12].text = "";
        uiCache.listText[13].text = T.t(cfgBuff.desc);
        // player_level is indexed by upgradeLevel only when the talent is below max_level, so at
        // the maximum the array is not read past that point.
        uiCache.listText[15].text = upgradeLevel >= cfgtalent.max_level ? T.t("talent_max_lv") : string.Format(T.t("up_talent_con"), cfgtalent.player_level[upgradeLevel], cfgtalent.cost);

        // Grey at max level, red when the player's level or talent points fall short of the next
        // upgrade, and green otherwise. The unlock line copies the same colour.
        if (upgradeLevel >= cfgtalent.max_level)
        {
            uiCache.listText[15].color = colGray;
        }
        else if (Singleton<LogicScene>.Instance.self.level < cfgtalent.player_level[upgradeLevel]
            || SingletonDataPool<DplPlayer>.Instance.GetTalentPoint() < cfgtalent.cost)
        {
            uiCache.listText[15].color = colRed;
        }
        else
        {
            uiCache.listText[15].color = colGreen;
        }
        uiCache.listText[16].color = uiCache.listText[15].color;
    }

    private void ShowBuffInfoLock(Cfgtalent cfgtalent, int upgradeLevel)
    {
        // A locked buff always previews the first entry of its buff array as level 1.
        int second = 0;
        Cfgbuff cfgBuff = Cfgbuff.Get(
            (SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.buff_dark
            : cfgtalent.buff)[second]);
        uiCache.listGameObject[3].SetActive(true);
        uiCache.listText[26].text = "LV.1";
        uiCache.listText[27].text = T.t(cfgBuff.name);
        uiCache.listText[29].text = "";
        uiCache.listText[28].text = "";
        uiCache.listText[25].text = T.t(cfgBuff.desc);
        uiCache.listText[24].text = T.t("talent_unlock2");
        uiCache.listText[30].text = T.t("talent_pre_con_fail");
        uiCache.listText[24].color = uiCache.listText[30].color = colRed;
    }

    private void ShowSkillInfo(Cfgtalent cfgtalent, int level, int upgradeLevel)
    {
        // The current row uses at least level 1 and the next row at least level 2. Level 0
        // previews 1 and 2, and level 3 shows 3 and 4. The dark parameter group is used when the
        // id is in listTalentDark.
        Cfgtalent_skill cfgskill = Cfgtalent_skill.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            Mathf.Max(1, level)
            );
        uiCache.listGameObject[2].SetActive(true);
        uiCache.listText[3].text = "LV." + (level == 0 ? 1 : level);
        uiCache.listText[4].text = T.t(cfgtalent.name);
        uiCache.listText[5].text = string.Format(T.t("skill_cost"), cfgskill.re_cost);
        uiCache.listText[6].text = string.Format(T.t("skill_cd"), cfgskill.re_cd / 1000);
        uiCache.listText[7].text = T.t(cfgskill.desc);
        uiCache.listText[16].text = level > 0 ? string.Empty : string.Format(T.t("unlock_talent_con"), cfgtalent.player_level[0], cfgtalent.cost);
        uiCache.listText[8].text = T.t(level == 0 ? "tips_lock" : "curr_talent_title");

        cfgskill = Cfgtalent_skill.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            Mathf.Max(2, level + 1));
        uiCache.listText[9].text = "LV." + (level == 0 ? 2 : (level + 1));
        uiCache.listText[10].text = T.t(cfgtalent.name);
        uiCache.listText[11].text = string.Format(T.t("skill_cost"), cfgskill.re_cost);
        uiCache.listText[12].text = string.Format(T.t("skill_cd"), cfgskill.re_cd / 1000);
        uiCache.listText[13].text = T.t(cfgskill.desc);
        uiCache.listText[15].text = upgradeLevel >= cfgtalent.max_level ? T.t("talent_max_lv") : string.Format(T.t("up_talent_con"), cfgtalent.player_level[upgradeLevel], cfgtalent.cost);

        if (upgradeLevel >= cfgtalent.max_level)
        {
            uiCache.listText[15].color = colGray;
        }
        else if (Singleton<LogicScene>.Instance.self.level < cfgtalent.player_level[upgradeLevel]
            || SingletonDataPool<DplPlayer>.Instance.GetTalentPoint() < cfgtalent.cost)
        {
            uiCache.listText[15].color = colRed;
        }
        else
        {
            uiCache.listText[15].color = colGreen;
        }
        uiCache.listText[16].color = uiCache.listText[15].color;
    }

    /// <summary>
    /// The locked skill preview reads level 1 data and uses the "talent_unlock1" text, while the
    /// locked buff and equip previews use "talent_unlock2".
    /// </summary>
    private void ShowSkillInfoLock(Cfgtalent cfgtalent, int upgradeLevel)
    {
        Cfgtalent_skill cfgskill = Cfgtalent_skill.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            1
            );
        uiCache.listGameObject[3].SetActive(true);
        uiCache.listText[26].text = "LV.1";
        uiCache.listText[27].text = T.t(cfgtalent.name);
        uiCache.listText[29].text = string.Format(T.t("skill_cost"), cfgskill.re_cost);
        uiCache.listText[28].text = string.Format(T.t("skill_cd"), cfgskill.re_cd / 1000);
        uiCache.listText[25].text = T.t(cfgskill.desc);
        uiCache.listText[24].text = T.t("talent_unlock1");
        uiCache.listText[30].text = T.t("talent_pre_con_fail");
        uiCache.listText[24].color = uiCache.listText[30].color = colRed;
    }

    /// <summary>
    /// Same levels and colour rules as ShowSkillInfo, but equip rows have no cost or cooldown, so
    /// those two texts are cleared.
    /// </summary>
    private void ShowEquipInfo(Cfgtalent cfgtalent, int level, int upgradeLevel)
    {
        Cfgtalent_equip cfgEquip = Cfgtalent_equip.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            Mathf.Max(1, level)
            );
        uiCache.listGameObject[2].SetActive(true);
        uiCache.listText[3].text = "LV." + (level == 0 ? 1 : level);
        uiCache.listText[4].text = T.t(cfgtalent.name);
        uiCache.listText[5].text = "";
        uiCache.listText[6].text = "";
        uiCache.listText[7].text = T.t(cfgEquip.desc);
        uiCache.listText[16].text = level > 0 ? string.Empty : string.Format(T.t("unlock_talent_con"), cfgtalent.player_level[0], cfgtalent.cost);
        uiCache.listText[8].text = T.t(level == 0 ? "tips_lock" : "curr_talent_title");

        cfgEquip = Cfgtalent_equip.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            Mathf.Max(2, level + 1));
        uiCache.listText[9].text = "LV." + (level == 0 ? 2 : (level + 1));
        uiCache.listText[10].text = T.t(cfgtalent.name);
        uiCache.listText[11].text = "";
        uiCache.listText[12].text = "";
        uiCache.listText[13].text = T.t(cfgEquip.desc);
        uiCache.listText[15].text = upgradeLevel >= cfgtalent.max_level ? T.t("talent_max_lv") : string.Format(T.t("up_talent_con"), cfgtalent.player_level[upgradeLevel], cfgtalent.cost);

        if (upgradeLevel >= cfgtalent.max_level)
        {
            uiCache.listText[15].color = colGray;
        }
        else if (Singleton<LogicScene>.Instance.self.level < cfgtalent.player_level[upgradeLevel]
            || SingletonDataPool<DplPlayer>.Instance.GetTalentPoint() < cfgtalent.cost)
        {
            uiCache.listText[15].color = colRed;
        }
        else
        {
            uiCache.listText[15].color = colGreen;
        }
        uiCache.listText[16].color = uiCache.listText[15].color;
    }

    /// <summary>
    /// The locked equip preview shows level 1 data and clears the cost and cooldown texts.
    /// </summary>
    private void ShowEquipInfoLock(Cfgtalent cfgtalent, int upgradeLevel)
    {
        Cfgtalent_equip cfgEquip = Cfgtalent_equip.GetByGroupAndLevel(
            SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(cfgtalent.id) ? cfgtalent.param_dark : cfgtalent.param,
            1
            );
        uiCache.listGameObject[3].SetActive(true);
        uiCache.listText[26].text = "LV.1";
        uiCache.listText[27].text = T.t(cfgtalent.name);
        uiCache.listText[29].text = "";
        uiCache.listText[28].text = "";
        uiCache.listText[25].text = T.t(cfgEquip.desc);
        uiCache.listText[24].text = T.t("talent_unlock2");
        uiCache.listText[30].text = T.t("talent_pre_con_fail");
        uiCache.listText[24].color = uiCache.listText[30].color = colRed;
    }

    /// <summary>
    /// Direction codes are up 0, right 1, down 2, left 3. A candidate must lie strictly on that
    /// side and within 100 units on the other axis, and the nearest one along the travel axis wins.
    /// From (0,0) going up, (50,200) beats (0,400), and (150,100) is out of range.
    /// </summary>
    private void SelectItem(int dir)
    {
        AudioUtil.PlayClick();
        int currX = arrX[currIndex];
        int currY = arrY[currIndex];
        int target = -1;
        int minDis = int.MaxValue;
        for (int i = 0; i < genCount; i++)
        {
            if (i == currIndex) continue;
            if (dir == 0 || dir == 2)
            {
                int disX = Mathf.Abs(arrX[i] - currX);
                if (disX <= 100 && (dir == 0 ? arrY[i] > currY : arrY[i] < currY))
                {
                    disX = Mathf.Abs(arrY[i] - currY);
                    // A strict comparison, so when two candidates are equally near, the one
                    // generated earlier is kept.
                    if (disX < minDis)
                    {
                        minDis = disX;
                        target = i;
                    }
                }
            }
            else
            {
                int disY = Mathf.Abs(arrY[i] - currY);
                if (disY <= 100 && (dir == 1 ? arrX[i] > currX : arrX[i] < currX))
                {
                    disY = Mathf.Abs(arrX[i] - currX);
                    if (disY < minDis)
                    {
                        minDis = disY;
                        target = i;
                    }
                }
            }
        }
        // With no candidate in that direction the selection stays, though the click sound has
        // already played.
        if (target == -1) return;
        currIndex = target;
        FlushCurrNode();
        posChange = true;
    }
}
