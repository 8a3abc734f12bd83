/*
 * Lists 17 rebindable actions under three category headers and lets the player rebind each one to
 * a keyboard key or a gamepad button through InputManager. addKeyItem builds the rows once on
 * load, FlushPage relabels them and marks the forbidden ones, and selItem moves the highlight.
 * Confirming on a selected row sets btnSet, and Tick then polls InputManager every tick for the
 * first key or button pressed and stores it for currIndex. Selection enters and leaves with a
 * grow/shrink fade, and the frozenTime and setLockDelta timers block input for a short time after
 * a bind or a page change. A currIndex of -1 means no row is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UI;

public class SettingHotkeyUI : BaseSubUI
{
    public override string PrefabPath => "ui/panel/setting/setting_hotkey.prefab";

    private bool showKeyboard = true;
    public int currIndex = -1;
    /// <summary>
    /// One cache per action row, indexed by action number 0 to 16; typeCache holds the three
    /// category headers.
    /// </summary>
    private UICache[] arrCache = new UICache[17];
    private UICache[] typeCache = new UICache[3];
    private float selectFadeDelta = 0.08f;
    private float selectFadeTarget = 2.5f;
    /// <summary>
    /// Both timers count up by selectFadeDelta per tick toward this limit; after being reset to 0,
    /// they block input for 13 ticks (1.0 / 0.08 = 12.5, rounded up).
    /// </summary>
    private float setLockLimit = 1.0f;
    /// <summary>
    /// Next free slot in arrCache; addKeyItem fills slots in call order, which matches the action
    /// index because OnUIResLoaded adds actions 0 to 16 in order.
    /// </summary>
    private int itemCount = 0;
    private int allItemCount = 0;
    private int onePageShowCount = 14;
    /// <summary>
    /// Action indices at which a category header is inserted: header 0 goes before action 0, header
    /// 1 before action 7 and header 2 before action 11.
    /// </summary>
    public int[] actionType = { 0, 7, 11 };
    public int[] actionSequence = { 0, 1, 2, 3, 11, 12, 13, 14, 15, 16, 4, 5, 6, 7, 8, 9, 10 }; // 直接对位排列
    /// <summary>
    /// Action indices that cannot be rebound; the gamepad list applies when a gamepad exists and
    /// IsGamePadChanged returns true for it, and the keyboard list applies otherwise.
    /// </summary>
    public int[] forbidKeysKB = new int[] { };
    public int[] forbidKeysGP = new int[] { 6 };
    /// <summary>
    /// Action 4 gets a row, but the row is hidden and AddIndex steps over it.
    /// </summary>
    public int[] hidenKeys = new int[] { 4 };//不显示的按键
    private SettingUI sUI;
    public bool btnSet = false;
    private bool selectFadeOut = false;//按选择项渐变
    private bool selectFadeIn = false;//按选择项渐变
    /// <summary>
    /// setLockDelta gates OnSetBtn, while frozenTime gates AddIndex, loseAccurate and OnBtnDefault.
    /// </summary>
    private float setLockDelta = 0;//设置时停一会
    private float frozenTime = 0;//切换界面时停一会
    private ScrollRectEx scrollRect;
    private float oneScrollDelta;
    private int currScrollCount;
    /// <summary>
    /// Set by resetPage, OnReappear and the InitController callbacks, and read by FlushPage,
    /// selItem and OnSetBtn, so it must be assigned before FlushPage runs.
    /// </summary>
    public int[] forbidKeys;//禁止修改的按键

    /// <summary>
    /// showKeyboard must be set before the rows are built, because addKeyItem uses it to choose
    /// which binding view each row shows.
    /// </summary>
    protected override void OnUIResLoaded()
    {
        scrollRect = uiCache.listTransform[1].GetComponent<ScrollRectEx>();
        showKeyboard = Gamepad.current == null;
        sUI = rootScene as SettingUI;
        // 初始化
        for (int i = 0; i < 17; ++i)
        {
            addKeyItem(i);
        }
        OnReappear();
    }

    public override void InitLanguage()
    {

    }

    #region 外部用刷新页面的接口
    /// <summary>
    /// Unlike OnReappear, this selects row 0 at once with a fade-in and does not register the
    /// InitController callbacks.
    /// </summary>
    public void resetPage()
    {
        showKeyboard = Gamepad.current == null;
        selectFadeOut = false;
        selectFadeIn = true;
        currIndex = 0;
        currScrollCount = 0;
        frozenTime = 0;
        // Starting setLockDelta at 2.5, above the 1.0 limit, lets confirm work at once, while
        // frozenTime at 0 blocks movement, back and reset for 13 ticks.
        setLockDelta = selectFadeTarget;
        if (Gamepad.current != null && ControllerIconManager.Instance.IsGamePadChanged(Gamepad.current))
            forbidKeys = forbidKeysGP;
        else
            forbidKeys = forbidKeysKB;
        FlushPage();
        setShowMode();
        registerSettingUIFun(); // 注册sUI的函数
    }

    public override void OnReappear()
    {
        showKeyboard = Gamepad.current == null;
        selectFadeOut = false;
        selectFadeIn = true;
        currIndex = -1;
        currScrollCount = 0;
        frozenTime = 0;
        setLockDelta = selectFadeTarget;
        if (Gamepad.current != null && ControllerIconManager.Instance.IsGamePadChanged(Gamepad.current))
            forbidKeys = forbidKeysGP;
        else
            forbidKeys = forbidKeysKB;
        FlushPage();
        setShowMode();
        registerSettingUIFun(); // 注册sUI的函数
        // InitController runs on a 0.01 s timer after the page reappears.
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    public void registerSettingUIFun()
    {
        sUI.confirmFunc = () => { OnSetBtn(); };
        sUI.executionFunc = () => { OnBtnDefault(); };
        sUI.backFunc = () => { loseAccurate(); };
    }
    #endregion

    #region 按钮选中阶段
    public override void Tick(float delta)
    {
        // 调整选项按钮和进入退出按钮的显隐性
        sUI.selfUICache.listImage[4].gameObject.SetActive(sUI.isSetMode);
        if (currIndex < 0)
            return;
        // While a binding is pending, the selected row's listImage[1] stays visible.
        arrCache[currIndex].listImage[1].gameObject.SetActive(btnSet); // 闪烁

        // The timers advance by a fixed step per tick, not by delta, so the lockout length is
        // counted in ticks.
        if (frozenTime < setLockLimit)
        {
            frozenTime += selectFadeDelta;
        }
        if (setLockDelta < setLockLimit)
        {
            setLockDelta += selectFadeDelta;
        }

        if (btnSet) // 如果正在设置
        {
            // A key press is checked before a gamepad button, so if both arrive in the same tick
            // the key wins. Whichever is taken is stored for action currIndex, switches the shown
            // view to match, ends the wait and resets both timers.
            var control = InputManager.Instance.GetPressedThisFrameCanUseKeyControl();
            if (control != null)
            {
                showKeyboard = true;
                InputManager.Instance.SetKeyboardInput( (int)currIndex, control);
                FlushPage();
                btnSet = false;
                sUI.cancelFadeShow();
                setLockDelta = 0f;
                frozenTime = 0f;
                return; // 跳过其他判断
            }
            var button = InputManager.Instance.GetPressedThisFrameCanUseButtonControl();
            if (button != null)
            {
                showKeyboard = false;
                InputManager.Instance.SetGamepadInput( (int)currIndex, button);
                FlushPage();
                btnSet = false;
                sUI.cancelFadeShow();
                setLockDelta = 0f;
                frozenTime = 0f;
                return; // 跳过其他判断
            }
        }

        // The exit fade ends with no row selected, the binding cancelled and SettingUI out of set
        // mode.
        if (selectFadeOut)
        {
            // 选中的物体先变大然后消失
            var c = arrCache[currIndex];
            var rt = c.listImage[0].GetComponent<RectTransform>();
            rt.localScale += Vector3.one * selectFadeDelta;
            c.listImage[0].color = new Color(1, 1, 1, c.listImage[0].color.a - selectFadeDelta);
            c.listImage[1].gameObject.SetActive(false);
            if (rt.localScale.x >= selectFadeTarget)
            {
                rt.localScale = Vector3.one;
                c.listImage[0].color = new Color(1, 1, 1, 0);
                c.listImage[0].gameObject.SetActive(false);
                currIndex = -1;
                btnSet = false;
                sUI.cancelFadeShow();
                sUI.selfUICache.listImage[4].gameObject.SetActive(false);

                selectFadeOut = false;
                sUI.isSetMode = false;
                sUI.registerUnselectModeFunc();
            }
            return;
        }
        // Finishing the fade-in puts SettingUI into set mode and re-registers this page's
        // callbacks.
        if (selectFadeIn)
        {
            var c = arrCache[currIndex];
            var rt = c.listImage[0].GetComponent<RectTransform>();
            rt.localScale -= Vector3.one * selectFadeDelta;
            c.listImage[0].color = new Color(1, 1, 1, c.listImage[0].color.a + selectFadeDelta);

            if (rt.localScale.x <= 1)
            {
                rt.localScale = Vector3.one;
                c.listImage[0].color = new Color(1, 1, 1, 1);
                c.listImage[0].gameObject.SetActive(true);
                selectFadeIn = false;
                sUI.isSetMode = true;
                registerSettingUIFun();
                sUI.selfUICache.listImage[4].gameObject.SetActive(sUI.isSetMode);
            }
            return;
        }

    }
    #endregion

    #region 刷新页面
    /// <summary>
    /// Relabels the headers and rows from InputManager's current bindings. The selection image
    /// shows only on a selected row that can be rebound; a selected forbidden row shows
    /// listImage[3] instead, and every forbidden row has listImage[2] made transparent. With
    /// isfirst set, the selection images are left transparent at 2.5 scale, ready for the fade-in
    /// in Tick.
    /// </summary>
    public void FlushPage(bool isfirst = false)
    {
        InputManager im = InputManager.Instance;

        // 先加载修改页面
        for (int i = 0; i < typeCache.Length; ++i)
        {
            var cache = typeCache[i].GetComponent<UICache>();
            cache.listText[0].text = T.t("hot_key_type_" + i.ToString());
        }

        for (int i = 0; i < 17; ++i)
        {
            var forbidKey = false;
            for (int j = 0; j < forbidKeys.Length; ++j)
            {
                if (i == forbidKeys[j])
                {
                    forbidKey = true;
                    break;
                }
            }

            var kbItem = arrCache[i];

            // A null keyboard binding keeps whatever label text the row had before.
            if (im.arrKB[i] != null)
            {
                kbItem.listText[1].text = T.t("kb_" + im.arrKB[i].name);
            }

            kbItem.listImage[0].gameObject.SetActive((currIndex < 0 ? false : i == currIndex && !forbidKey));
            kbItem.listImage[1].gameObject.SetActive(false);
            kbItem.listImage[0].color = isfirst ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
            kbItem.listImage[0].GetComponent<RectTransform>().localScale = Vector3.one * (isfirst ? selectFadeTarget : 1f);

            var item = arrCache[i];
            item.listText[0].text = T.t("hot_key_" + i.ToString());
            kbItem.listImage[2].color = forbidKey ? new Color(kbItem.listImage[2].color.r, kbItem.listImage[2].color.g, kbItem.listImage[2].color.b, 0f) : new Color(kbItem.listImage[2].color.r, kbItem.listImage[2].color.g, kbItem.listImage[2].color.b, 1f); // 不可编辑按键把整个图都透明了

            kbItem.listImage[3].gameObject.SetActive((currIndex < 0) ? false : (i == currIndex && forbidKey));//不可修改按键的X

            // The icon name is gp_, then a prefix for a dpad, leftStick or rightStick parent, then
            // the control name; for example, a control named up under dpad gives gp_dpad_up.
            if (Gamepad.current != null && im.arrGP[i] != null)
            {
                string direction = "";
                if (im.arrGP[i].parent != null)
                {
                    if (im.arrGP[i].parent.name == "dpad")
                        direction = "dpad_";
                    else if (im.arrGP[i].parent.name == "leftStick")
                        direction = "ls_";
                    else if (im.arrGP[i].parent.name == "rightStick")
                        direction = "rs_";
                }

                item.listTransform[1].GetComponent<Image>().sprite = ControllerIconManager.Instance.GetGamePadIcon("gp_" + direction + im.arrGP[i].name);
            }
        }
    }
    #endregion

    #region 上下移动按键
    /// <summary>
    /// Registers two callbacks under this panel's object name: the first switches to the keyboard
    /// forbidden list and the second to the gamepad one. Both cancel any pending binding, move a
    /// selection beyond row 0 back to row 0 (leaving -1 unselected), refresh the rows and scroll to
    /// the top.
    /// </summary>
    private void InitController()
    {
        ControllerIconManager.Instance.RegisAction(rootGameObject.name, "skillKeyEnable", () =>
        {
            CanselSetBtn();
            forbidKeys = forbidKeysKB;
            if (currIndex > 0)
                currIndex = 0;
            FlushPage();
            RectTransform scr2 = arrCache[0].GetComponent<RectTransform>();
            scrollRect.MoveToItem(scr2, 0, 0);
        }, () =>
        {
            CanselSetBtn();
            forbidKeys = forbidKeysGP;
            if (currIndex > 0)
                currIndex = 0;
            FlushPage();
            RectTransform scr2 = arrCache[0].GetComponent<RectTransform>();
            scrollRect.MoveToItem(scr2, 0, 0);
        });
    }

    /// <summary>
    /// Blocked when nothing is selected, while a binding is pending and during the frozenTime
    /// lockout. Landing on a hidden index takes one more step in the same direction, so going down
    /// from 3 reaches 4, which is hidden, and selects 5, while going up from 5 selects 3.
    /// </summary>
    void AddIndex(int add)
    {
        if (currIndex < 0 || btnSet || (frozenTime < setLockLimit))
            return;

        int newIndex = (int)currIndex + add;
        for (int i = 0; i < hidenKeys.Length; i++)
        {
            if (newIndex == hidenKeys[i])
            {
                // 如果不符合则往上前进一格
                newIndex += add;
                if (newIndex < 0 || newIndex >= 17)
                    return;
            }
        }

        if (newIndex < 0 || newIndex >= 17)
            return;
        selItem((int)newIndex);
    }

    /// <summary>
    /// Resets only the per-row visuals and leaves the labels alone, unlike FlushPage; empty slots
    /// are skipped.
    /// </summary>
    void selItem(int idx)
    {
        currIndex = idx;

        for (int i = 0; i < arrCache.Length; ++i)
        {
            if (arrCache[i] == null) continue;
            var forbidKey = false;
            for (int j = 0; j < forbidKeys.Length; ++j)
            {
                if (i == forbidKeys[j])
                {
                    forbidKey = true;
                    break;
                }
            }

            arrCache[i].listImage[0].gameObject.SetActive((i != currIndex) ? false : (forbidKey ? false : true));
            arrCache[i].listImage[3].gameObject.SetActive((i == currIndex && forbidKey) ? true : false);//不可修改按键的X
            arrCache[i].listImage[0].color = new Color(1, 1, 1, 1);
            arrCache[i].listImage[0].GetComponent<RectTransform>().localScale = Vector3.one;
            arrCache[i].listImage[1].gameObject.SetActive(false);
        }
        RectTransform scr = arrCache[currIndex].GetComponent<RectTransform>();
        scrollRect.MoveToItem(scr, 0, 0);
    }
    #endregion

    #region 立刻刷新显示
    /// <summary>
    /// The keyboard view is used when no gamepad exists or IsGamePadChanged returns false, and this
    /// is re-evaluated on every key handled in set mode.
    /// </summary>
    public void setShowMode()
    {
        showKeyboard = (Gamepad.current == null || !ControllerIconManager.Instance.IsGamePadChanged(Gamepad.current));
        foreach (var t in arrCache)
        {
            if (t == null) continue;

            var cache = t.GetComponent<UICache>();
            cache.listTransform[0].gameObject.SetActive(showKeyboard);
            cache.listTransform[1].gameObject.SetActive(!showKeyboard);
        }
    }
    /// <summary>
    /// Header 0 reuses the prefab template; other headers are cloned under uiCache.listTransform[0]
    /// just before the row that triggered them is cloned, which places each header above its first
    /// row.
    /// </summary>
    public void addTypeItem(int typeIdx)
    {
        GameObject copy = typeIdx == 0 ? uiCache.listGameObject[0] : GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]);
        var cache = copy.GetComponent<UICache>();
        cache.listText[0].text = T.t("hot_key_type_" + typeIdx.ToString());
        typeCache[typeIdx] = cache; // 判断加载改键页面的那一类按键

    }

    /// <summary>
    /// Must be called with keyidx 0 to 16 in ascending order, because the row goes into the next
    /// arrCache slot rather than slot keyidx, and the click handler captures that slot.
    /// </summary>
    public void addKeyItem(int keyidx)
    {
        InputManager im = InputManager.Instance;

        // 先设置相应类型的按键
        for (int i = 0; i < actionType.Length; ++i)
        {
            if (keyidx == actionType[i] && typeCache[i] == null)
            {
                addTypeItem(i);
                break;
            }
        }

        // 加载每一个按键
        GameObject copy = keyidx == 0 ? uiCache.listGameObject[1] : GameObject.Instantiate(uiCache.listGameObject[1], uiCache.listTransform[0]);
        var cache = copy.GetComponent<UICache>();
        cache.listTransform[0].gameObject.SetActive(showKeyboard);
        cache.listTransform[1].gameObject.SetActive(!showKeyboard);
        cache.listText[0].text = T.t("hot_key_" + keyidx.ToString());

        if (im.arrKB[keyidx] != null)
        {
            cache.listText[1].text = T.t("kb_" + im.arrKB[keyidx].name);
        }

        // Here the gamepad icon is set only for controls that have a parent.
        if (Gamepad.current != null && im.arrGP[keyidx] != null && im.arrGP[keyidx].parent != null)
        {
            string direction = "";
            if (im.arrGP[keyidx].parent != null)
            {
                if (im.arrGP[keyidx].parent.name == "dpad")
                    direction = "dpad_";
                else if (im.arrGP[keyidx].parent.name == "leftStick")
                    direction = "ls_";
                else if (im.arrGP[keyidx].parent.name == "rightStick")
                    direction = "rs_";
            }
            cache.listTransform[1].GetComponent<Image>().sprite = ControllerIconManager.Instance.GetGamePadIcon("gp_" + direction + im.arrGP[keyidx].name);
        }

        arrCache[itemCount] = cache; // 缓存快捷键UI
        int itemidx = itemCount;
        itemCount += 1;

        cache.listButton[0].onClick.AddListener(() => { sUI.isSetMode = true; selItem(itemidx); });

        // 判断是否开启不用显示的按键，if true则隐藏
        for (int i = 0; i < hidenKeys.Length; i++)
        {
            if (hidenKeys[i] == keyidx)
            {
                // A hidden row still holds its arrCache slot and keeps its click handler.
                copy.SetActive(false);
                return;
            }
        }
    }
    #endregion

    #region 左右锁定按键的加载
    /// <summary>
    /// Cancels any pending binding first, then, if not locked, asks for confirmation. The reset
    /// applies to whichever device view is showing, and the rows refresh only when the answer value
    /// is 1.
    /// </summary>
    private void OnBtnDefault()
    {
        if (btnSet)
        {
            CanselSetBtn();
        }
        if (frozenTime < setLockLimit)
            return;
        if (showKeyboard)
        {
            YesNoUI.OpenWith(T.t("confirm_set_keyboard_2_default"), T.t("yes"), T.t("no"), string.Empty, (int v) =>
            {
                if (v == 1)
                {
                    // 如果是键盘状态 则这个加载默认键盘输入
                    InputManager.Instance.SetKeyboardInput2Default();
                    FlushPage();
                }
            });
        }
        else
        {
            YesNoUI.OpenWith(T.t("confirm_set_gamepad_2_default"), T.t("yes"), T.t("no"), string.Empty, (int v) =>
            {
                if (v == 1)
                {
                    // 如果是手柄状态 则这个加载默认手柄输入
                    InputManager.Instance.SetGamepadInput2Default();
                    FlushPage();
                }
            });
        }
    }

    public void unableButtonTip()
    {
        SysInfoUI.OpenWith(T.t("setting_hotkey_unable"));
    }
    #endregion

    #region 左右锁定功能按键的加载
    /// <summary>
    /// Blocked for 13 ticks after a binding is stored. A first confirm with nothing selected
    /// selects row 0 with the fade-in; a later confirm on a forbidden row shows a notice instead of
    /// starting a bind, and otherwise the wait for input begins in Tick.
    /// </summary>
    private void OnSetBtn()
    {
        if (setLockDelta < setLockLimit)
            return;
        if (currIndex < 0)
        {
            currIndex = 0;
            selectFadeIn = true;
            FlushPage(true);
            RectTransform scr1 = arrCache[currIndex].GetComponent<RectTransform>();
            scrollRect.MoveToItem(scr1, 0, 0);
            sUI.selfUICache.listImage[4].gameObject.SetActive(true);
            return;
        }
        var im = InputManager.Instance;
        for (int i = 0; i < forbidKeys.Length; i++)
        {
            if (currIndex == forbidKeys[i])
            {
                SysInfoUI.OpenWith(T.t("setting_hotkey_diable"));
                return;
            }
        }
        btnSet = true;
        sUI.setTipFadeShow(T.t("setting_dsc_2"));
    }

    private void CanselSetBtn()
    {
        btnSet = false;
        sUI.cancelFadeShow();
    }
    #endregion

    #region 退出设置键
    // 退出设置状态 or 退出设置模式
    public void loseAccurate()
    {
        // Back first cancels a pending binding and keeps set mode; only when no binding is pending
        // does it start the exit fade, and both cases are ignored during the frozenTime lockout.
        if (frozenTime < setLockLimit)
            return;
        if (btnSet)
        {
            CanselSetBtn();
            sUI.selfUICache.listImage[4].gameObject.SetActive(true);
            return;
        }
        selectFadeOut = true;
    }
    #endregion

    #region 键盘事件
    public override void HandleInput(KeyCode code)
    {
        if (!sUI.isSetMode)
            return;
        // Refreshes the row views for the current device before the key acts.
        setShowMode();

        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                loseAccurate();
                break;
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                AddIndex(-1);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                AddIndex(1);
                break;
            case KeyCode.Space:
                AudioUtil.PlayClick();
                OnSetBtn();
                break;
            case KeyCode.R:
                AudioUtil.PlayClick();
                OnBtnDefault();
                break;
        }
    }
    #endregion
}
