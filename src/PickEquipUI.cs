/*
 * Shows a comparison panel when the player picks up equipment, lets them choose where it goes, and
 * queues that choice as a logic input. OpenWith opens or reuses the scene and calls Init. Init
 * loads the picked item and the player's equipped items into arrEquipment and creates one tips
 * panel per entry in arrComponent. ResetPos lays out and refreshes those panels for the target
 * held in currPutIndex, and Tick's arrow animation follows the same value. Each action sends one
 * input for eleId into the scene's next frame and closes the panel, and OnClose returns the panels
 * to the shared cache.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;

class PickEquipUI : UIScene {
    private int eleId;
    /// <summary>
    /// Selected target: -1 means none chosen yet (hand weapons start here), 0 and 1 are the first
    /// and second equipped slots, and -2 is only a reset marker set by Init.
    /// </summary>
    private int currPutIndex;
    /// <summary>
    /// True for every weapon whose sub type is not Bow; such items offer two equipped slots to
    /// replace, bows only one.
    /// </summary>
    private bool isHandWeapon;
    /// <summary>
    /// Index 0 is the picked item, while 1 and 2 are the currently equipped items being compared;
    /// the third entries stay unused for bows.
    /// </summary>
    private TipsComponent[] arrComponent = new TipsComponent[3];
    private Equipment[] arrEquipment = new Equipment[3];
    /// <summary>
    /// Layout anchors captured once on load: the picked panel's home position, plus copies moved to
    /// the heights of the first and second comparison panels.
    /// </summary>
    private Vector3 oldPosPick, oldPosPickUp, oldPosPickDown, oldPos1;
    private Transform transArrowUp, transArrowDown, transArrowRight;
    /// <summary>
    /// Rest positions of the arrows; Tick adds an offset to these each frame instead of moving the
    /// arrows cumulatively.
    /// </summary>
    private Vector3 arrowUpPos, arrowDownPos, arrowRightPos;
    private Vector3 vOffset, hOffset;

    public static void OpenWith(int eleId)
    {
        UIManager.Instance.FindOrOpenScene<PickEquipUI>(true, false).Init(eleId);
    }

    override public string PrefabPath { get { return "ui/panel/other/pick_equip_ui.prefab"; } }
    override public SceneGroup Group { get { return SceneGroup.FIRST; } }
    override public bool isFullScreen { get { return false; } }
    override public bool InterruptEvent { get { return true; } }
    override public bool DestroyWhenClose { get { return false; } }
    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(OnBtnOk);
        uiCache.listButton[1].onClick.AddListener(OnBtnChange);
        uiCache.listButton[2].onClick.AddListener(this.Close);
        uiCache.listButton[3].onClick.AddListener(OnBtnBag);
        uiCache.listButton[4].onClick.AddListener(OnBtnUp);
        uiCache.listButton[5].onClick.AddListener(OnBtnDown);
        uiCache.listButton[6].onClick.AddListener(OnBtnDecompose);
        uiCache.listButton[7].onClick.AddListener(OnBtnSell);

        // All three start from the picked panel's position and only y is then replaced, so moving
        // it up or down keeps x and z.
        oldPosPick = oldPosPickUp = oldPosPickDown = uiCache.listTransform[0].localPosition;
        oldPos1 = uiCache.listTransform[1].localPosition;
        oldPosPickUp.y = oldPos1.y;
        oldPosPickDown.y = uiCache.listTransform[2].localPosition.y;

        transArrowUp = uiCache.listImage[0].transform;
        transArrowDown = uiCache.listImage[1].transform;
        transArrowRight = uiCache.listImage[2].transform;
        arrowUpPos = transArrowUp.localPosition;
        arrowDownPos = transArrowDown.localPosition;
        arrowRightPos = transArrowRight.localPosition;
    }
    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("replace");
        uiCache.listText[3].text = T.t("choose");
        uiCache.listText[5].text = T.t("back");
        uiCache.listText[7].text = T.t("put_bag");
        uiCache.listText[9].text = T.t("decompose");
        uiCache.listText[11].text = T.t("sell");
        for (int i = 0; i < 3; i++)
        {
            if (arrComponent[i] != null)
            {
                arrComponent[i].InitLanguage();
            }
        }
    }
    void Init(int eleId)
    {
        this.eleId = eleId;

        Scene.LgcItem comTarget = Scene.LogicScene.Instance.GetElement(eleId) as Scene.LgcItem;
        arrEquipment[0] = comTarget.item as Equipment;
        isHandWeapon = arrEquipment[0].cfgequip.sub_type != WeaponType.Bow;
        uiCache.listTransform[2].gameObject.SetActive(isHandWeapon);

        // Bows need only the picked panel and one comparison panel, so the third TipsComponent is
        // never created for them; OnClose uses the same count.
        int count = isHandWeapon ? 3 : 2;
        for (int i = 0; i < count; i++)
        {
            arrComponent[i] = TipsComponent.Create();
            arrComponent[i].SetParent(uiCache.listTransform[i]);
            arrComponent[i].SetPos(Vector3.zero, Vector3.up, Vector3.up);
        }

        DplPlayer dplPlayer = SingletonDataPool<DplPlayer>.Instance;
        int[] arrIndex = dplPlayer.arrEquiped;
        // Hand weapons compare against both hand slots in arrEquiped, while a bow compares only
        // against the slot its config names.
        if (isHandWeapon)
        {
            arrEquipment[1] = dplPlayer.GetSackItem(arrIndex[0]) as Equipment;
            arrEquipment[2] = dplPlayer.GetSackItem(arrIndex[1]) as Equipment;
        }
        else
        {
            arrEquipment[1] = dplPlayer.GetSackItem(arrIndex[arrEquipment[0].cfgequip.slot]) as Equipment;
        }
        uiCache.listTransform[0].localPosition = oldPosPick;
        // For a bow, the single comparison panel is moved to the picked panel's height because the
        // second row is hidden.
        uiCache.listTransform[1].localPosition = isHandWeapon ? oldPos1 : new Vector3(oldPos1.x, oldPosPick.y, oldPos1.z);
        // Shown only when both hand slots refer to the same sack index and that slot actually
        // holds equipment.
        uiCache.listImage[3].enabled = isHandWeapon && arrIndex[0] == arrIndex[1] && arrEquipment[1] != null;
        // -2 matches no target, so the ResetPos call below always refreshes. This matters because
        // the scene is kept on close and an old currPutIndex survives into the next Init.
        currPutIndex = -2;
        ResetPos(isHandWeapon ? -1 : 0);

        // Controller prompts are registered after a 0.01 second timer rather than inline.
        TimerUtil.SetTimeOut(0.01f, InitController);
    }
    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[4], "space", "gp_buttonSouth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Set", uiCache.listImage[5], "u_d", "gp_dpad_up", "gp_dpad_down");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[6], "kb_esc", "gp_buttonEast");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "PickToBag", uiCache.listImage[7], "kb_f", "gp_buttonNorth");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Decompose", uiCache.listImage[8], "kb_r", "gp_buttonWest");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Sell", uiCache.listImage[9], "kb_c", "gp_rightTrigger");
    }

    protected override void OnClose()
    {
        int count = isHandWeapon ? 3 : 2;
        for (int i = 0; i < count; i++)
        {
            // Each panel created in Init goes back to TipsComponent.listCache; the arrays are then
            // cleared so the next Init starts from empty entries.
            arrComponent[i].Recycle();
            TipsComponent.listCache.Add(arrComponent[i]);
        }
        System.Array.Clear(arrComponent, 0, 3);
        System.Array.Clear(arrEquipment, 0, 3);
        HelpUI.OpenWith(1);
    }

    private void ResetPos(int aimIndex)
    {
        // Selecting the target that is already selected does nothing, so the layout is not
        // rebuilt.
        if (currPutIndex == aimIndex)
        {
            return;
        }
        currPutIndex = aimIndex;

        // The up and down arrows hint that a choice is still needed, so they show only while
        // nothing is selected.
        uiCache.listImage[0].enabled = uiCache.listImage[1].enabled = currPutIndex == -1;
        uiCache.listGameObject[0].SetActive(!isHandWeapon || currPutIndex != -1);

        // Example: a hand weapon with currPutIndex 1 moves the picked panel to oldPosPickDown,
        // beside the second slot's panel. Bows always keep oldPosPick.
        uiCache.listTransform[0].localPosition =
                !isHandWeapon || currPutIndex == -1 ? oldPosPick : currPutIndex == 0 ? oldPosPickUp : oldPosPickDown;
        if (arrEquipment[1] == null)
        {
            arrComponent[1].ClearShow();
        }
        else
        {
            // An equipped panel is compared with the picked item only while it is the selected
            // target; otherwise it is shown on its own.
            arrComponent[1].Show(arrEquipment[1], currPutIndex == 0 ? arrEquipment[0] : null, false);
        }
        if (isHandWeapon)
        {
            if (arrEquipment[2] == null)
            {
                arrComponent[2].ClearShow();
            }
            else
            {
                arrComponent[2].Show(arrEquipment[2], currPutIndex == 1 ? arrEquipment[0] : null, false);
            }
        }

        // currPutIndex + 1 maps slot 0 to arrEquipment[1] and slot 1 to arrEquipment[2]. For a bow
        // currPutIndex is always 0, so the picked item is compared with arrEquipment[1].
        arrComponent[0].Show(arrEquipment[0], currPutIndex == -1 ? null : arrEquipment[currPutIndex + 1], false);
        // Confirming stays disabled until a slot is chosen; HandlePress applies the same check for
        // Space.
        uiCache.listButton[0].interactable = currPutIndex != -1;
    }
    override protected void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                OnBtnUp();
                return;

            case KeyCode.DownArrow:
                OnBtnDown();
                return;

            case KeyCode.Escape:
                this.Close();
                return;

            case KeyCode.Space:
                if (currPutIndex != -1)
                {
                    OnBtnOk();
                }
                return;

            case KeyCode.F:
                OnBtnBag();
                return;

            case KeyCode.R:
                OnBtnDecompose();
                return;

            case KeyCode.C:
                OnBtnSell();
                return;
        }
    }
    /// <summary>
    /// Only hand weapons have two slots to move between, so for bows the up and down actions do
    /// nothing.
    /// </summary>
    private void OnBtnUp()
    {
        if (isHandWeapon)
        {
            AudioUtil.PlayClick();
            ResetPos(0);
        }
    }
    private void OnBtnDown()
    {
        if (isHandWeapon)
        {
            AudioUtil.PlayClick();
            ResetPos(1);
        }
    }

    override protected void Tick(float delta)
    {
        if (currPutIndex == -1)
        {
            // Sin of unscaled time times 8 swings the offset between -8 and +8 local units, so the
            // bobbing continues even at time scale zero. The up and down arrows move in opposite
            // directions.
            vOffset.y = Mathf.Sin(Time.unscaledTime * 6f) * 8f;

            transArrowUp.localPosition = arrowUpPos + vOffset;
            transArrowDown.localPosition = arrowDownPos - vOffset;
        }
        else
        {
            // Once a slot is chosen, the right arrow sways horizontally at a faster rate instead.
            hOffset.x = Mathf.Sin(Time.unscaledTime * 10f) * 8f;
            transArrowRight.localPosition = arrowRightPos + hOffset;
        }
    }

    private void OnBtnChange()
    {
        if (isHandWeapon)
        {
            AudioUtil.PlayClick();
            // Toggles between slots: from 0 it goes to 1, and from -1 or 1 it goes to 0.
            ResetPos(currPutIndex == 0 ? 1 : 0);
        }
    }
    private void OnBtnOk()
    {
        Scene.LogicInput data = Scene.LogicInput.Create();
        data.elementId = eleId;
        data.type = Scene.InputType.PICK;
        // param carries the chosen slot, 0 or 1, so the logic side knows which equipped item the
        // pick replaces.
        data.param = currPutIndex;
        Scene.LogicScene.Instance.newFrame.AddInput(data);
        Close();
    }
    private void OnBtnBag()
    {
        Scene.LogicInput data = Scene.LogicInput.Create();
        data.elementId = eleId;
        data.type = Scene.InputType.PICK;
        // -1 sends the pick to the bag without replacing any equipped item.
        data.param = -1;
        Scene.LogicScene.Instance.newFrame.AddInput(data);
        Close();
    }
    private void OnBtnDecompose()
    {
        Scene.LogicInput data = Scene.LogicInput.Create();
        data.elementId = eleId;
        data.type = Scene.InputType.INTERACTION;
        // Decompose and sell share the INTERACTION type and differ only in param: -2 here and -1
        // in OnBtnSell.
        data.param = -2;
        Scene.LogicScene.Instance.newFrame.AddInput(data);
        Close();
    }
    private void OnBtnSell()
    {
        Scene.LogicInput data = Scene.LogicInput.Create();
        data.elementId = eleId;
        data.type = Scene.InputType.INTERACTION;
        data.param = -1;
        Scene.LogicScene.Instance.newFrame.AddInput(data);
        Close();
    }
}
