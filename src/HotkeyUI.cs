/*
 * Full-screen pop-up that pauses the game and lists 17 input actions, each showing its current
 * keyboard or gamepad binding taken from InputManager. Up and down move a highlight marker between
 * rows. Space arms a rebind, and the next usable key or button that Tick picks up is written to
 * InputManager for the selected row, after which FlushPage redraws every row. Backspace asks for
 * confirmation before resetting the shown device's bindings to their defaults.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UI;

/// <summary>
/// 快捷键设置界面
/// </summary>
class HotkeyUI : UIScene
{
    /// <summary>
    /// One row per bindable action; row i matches InputManager's arrKB[i] and arrGP[i] and the
    /// hot_key_i label, and FlushPage assumes exactly 17 rows.
    /// </summary>
    UICache[] arrCache = new UICache[17];

    /// <summary>
    /// True shows keyboard bindings and false shows gamepad ones; it is set from gamepad presence
    /// on each reappear and switched to whichever device supplied the last rebind.
    /// </summary>
    bool showKeyboard = false;

    int currIndex = 0;

    Transform transL;
    Transform transR;

    Vector3 transLPos;
    Vector3 transRPos;

    /// <summary>
    /// Cleared while a confirmation dialog is open so Tick captures no rebind behind it; the dialog
    /// callback sets it back whatever the answer.
    /// </summary>
    bool handleKey = true;
    /// <summary>
    /// Armed by Space; Tick only rebinds while this is true.
    /// </summary>
    bool btnSet = false;

    /// <summary>
    /// Number of upcoming ticks that place the selection marker on the current row again.
    /// </summary>
    int posSetCount = 0;

    public override string PrefabPath
    {
        get { return "ui/panel/other/hotkey_ui.prefab"; }
    }

    public override SceneGroup Group
    {
        get { return SceneGroup.POP; }
    }

    public override bool isFullScreen
    {
        get { return true; }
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
        uiCache.listButton[0].onClick.AddListener(OnBtnDefault);
        uiCache.listButton[1].onClick.AddListener(OnBtnClose);

        arrCache[0] = uiCache.listGameObject[0].GetComponent<UICache>();
        arrCache[0].listText[0].text = T.t("hot_key_0");
        // Row 0 reuses the prefab's own item, and rows 1 to 16 are clones of it parented under
        // listTransform[0].
        for (int i = 1; i < arrCache.Length; ++i)
        {
            GameObject go = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]);
            arrCache[i] = go.GetComponent<UICache>();
            arrCache[i].listText[0].text = T.t("hot_key_" + i);
        }

        transL = uiCache.listTransform[2];
        transR = uiCache.listTransform[3];
        transLPos = transL.localPosition;
        transRPos = transR.localPosition;

        currIndex = 0;

        // 异步执行，立即执行会因为transform还未初始化导致失败
        posSetCount = 2;

        OnReappear();
    }

    protected override void OnReappear()
    {
        // With no gamepad connected, the keyboard bindings are shown.
        showKeyboard = Gamepad.current == null;
        FlushPage();

        // 切换手柄和键盘需要更新
        TimerUtil.SetTimeOut(0.01f, InitController);
    }

    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Reset", uiCache.listImage[0], "kb_leftMeta", new string[] { "gp_dpad_left" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[1], "kb_esc", new string[] { "gp_start" });
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("left_arrow");
        uiCache.listText[1].text = T.t("btn_default");
        uiCache.listText[2].text = T.t("esc");
        uiCache.listText[3].text = T.t("close");
    }

    void OnBtnDefault()
    {
        // Only the bindings of the device currently shown are reset; the other set is left as it
        // is.
        if (showKeyboard)
        {
            handleKey = false;
            YesNoUI.OpenWith(T.t("confirm_set_keyboard_2_default"), T.t("yes"), T.t("no"), string.Empty, (b) =>
            {
                if (b == 1)
                {
                    InputManager.Instance.SetKeyboardInput2Default();
                    FlushPage();
                }
                handleKey = true;
            });
        }
        else
        {
            handleKey = false;
            YesNoUI.OpenWith(T.t("confirm_set_gamepad_2_default"), T.t("yes"), T.t("no"), string.Empty, (b) =>
            {
                if (b == 1)
                {
                    InputManager.Instance.SetGamepadInput2Default();
                    FlushPage();
                }
                handleKey = true;
            });
        }
    }

    void FlushPage()
    {
        InputManager im = InputManager.Instance;
        for (int i = 0; i < 17; ++i)
        {
            if (showKeyboard)
            {
                arrCache[i].listText[1].text = T.t("kb_" + im.arrKB[i].name);
            }
            else
            {
                arrCache[i].listText[1].text = T.t("gp_" + im.arrGP[i].name);
            }
        }
    }

    void AddIndex(int add)
    {
        int index = currIndex + add;
        // There is no wrap-around: from row 16, adding 1 gives 17, which is out of range, so the
        // selection stays where it is.
        if (index < 0 || index >= arrCache.Length)
            return;
        currIndex = index;
        uiCache.listTransform[1].position = arrCache[this.currIndex].transform.position;
    }

    protected override void Tick(float delta)
    {
        if (posSetCount > 0)
        {
            posSetCount--;
            uiCache.listTransform[1].position = arrCache[this.currIndex].transform.position;
        }

        // The two arrows swing ±10 units in opposite directions with a period of 2π/3, about 2.1
        // s. Unscaled time is used so that timeScale does not affect them.
        float v = Mathf.Sin(Time.unscaledTime * 3) * 10;
        transL.localPosition = transLPos + Vector3.right * v;
        transR.localPosition = transRPos + Vector3.left * v;

        if (false == handleKey || false == this.btnSet)
            return;

        // The keyboard is checked first, so if a key and a gamepad button are both pressed in the
        // same frame, the key is bound.
        ButtonControl bc = InputManager.Instance.GetPressedThisFrameCanUseKeyControl();
        if (null != bc)
        {
            showKeyboard = true;
            InputManager.Instance.SetKeyboardInput(this.currIndex, bc);
            FlushPage();
            // Arming is cleared after each bind, so the next press is not taken as a rebind.
            this.btnSet = false;
            return;
        }

        bc = InputManager.Instance.GetPressedThisFrameCanUseButtonControl();
        if (null != bc)
        {
            showKeyboard = false;
            InputManager.Instance.SetGamepadInput(this.currIndex, bc);
            FlushPage();
            this.btnSet = false;
            return;
        }
    }

    void OnBtnClose()
    {
        AudioUtil.PlayClick();
        Close();
    }

    void OnSetBtn()
    {
        btnSet = true;
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                OnBtnClose();
                break;
            case KeyCode.UpArrow:
                AddIndex(-1);
                break;
            case KeyCode.DownArrow:
                AddIndex(1);
                break;
            case KeyCode.Backspace:
                OnBtnDefault();
                break;
            case KeyCode.Space:
                OnSetBtn();
                break;
        }
    }
}
