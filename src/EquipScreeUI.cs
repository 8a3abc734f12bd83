/*
 * A pop-up that lets the player set a two-way choice for each quality row, stored as one bit per
 * row in currSet, and returns the mask through a callback. Open sets the callback, the mode
 * (forFunc 1 labels the choice for decomposing, any other value for selling) and the starting
 * mask, then redraws. Up/Down or a click moves the focused row, and Left/Right or a click on an
 * option sets its bit. Space closes and reports currSet, and Escape closes without reporting.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipScreeUI : UIScene
{
    private UICache[] itemCaches;
    private int selectIndex = 0;

    /// <summary>
    /// Clear makes both the unfocused highlight and the inactive option label fully transparent.
    /// </summary>
    private Color not_select = Color.clear;
    private Color select = Color.white;
    private UICache bottom_btn;

    /// <summary>
    /// Receives the final bit mask when the player confirms with Space.
    /// </summary>
    private Action<int> call;
    private int forFunc;
    /// <summary>
    /// Bit i holds the choice for row i: 0 for the first option, 1 for the second.
    /// </summary>
    private int currSet;

    public override string PrefabPath => "ui/panel/other/equip_scree_ui.prefab";
    public override SceneGroup Group => SceneGroup.POP;
    public override bool DestroyWhenClose => false;

    protected override void OnUIResLoaded()
    {
        not_select = Color.clear;
        select = Color.white;
        itemCaches = uiCache.listGameObject[0].GetComponentsInChildren<UICache>();

        bottom_btn = uiCache.listGameObject[1].GetComponent<UICache>();

    }


    /// <summary>
    /// Reuses or opens the scene, then resets focus to row 0 and redraws every row from defaultSet;
    /// the pop-up has no callback or mask until this runs.
    /// </summary>
    public static void Open(Action<int> action,int forFunc,int defaultSet)
    {
        var scene = UIManager.Instance.FindOrOpenScene<EquipScreeUI>();
        scene.call = action;
        scene.forFunc = forFunc;
        scene.currSet = defaultSet;
        scene.InitController();
        scene.InitForFunc();
        scene.selectIndex = 0;
        scene.FlushItemSelectState();
        scene.FlushAllItemTextState();
    }

    /// <summary>
    /// Bottom-bar clicks replay the Escape or Space keys. A click on a row or one of its option
    /// transforms sets that option when the row is already focused, and otherwise only focuses the
    /// row.
    /// </summary>
    protected override void OnPointerUp(PointerEventData eventData)
    {
        var obj = eventData.pointerEnter;
        if (obj == bottom_btn.listImage[3].gameObject)
        {
            HandlePress(KeyCode.Escape);
        }else if (obj == bottom_btn.listImage[2].gameObject)
        {
            HandlePress(KeyCode.Space);
        }

        var find = Array.FindIndex(itemCaches, x => x.gameObject == obj  || x.listTransform.Contains(obj.transform as RectTransform));
        if (find != -1)
        {
            var index = itemCaches[find].listTransform.IndexOf(obj.transform as RectTransform);
            if (index != -1 && find == selectIndex)
            {
                SwitchItemState(index);
            }
            else
            {
                SelectItem(find);
            }
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                SelectItem(selectIndex - 1);
                break;
            case KeyCode.DownArrow:
                SelectItem(selectIndex + 1);
                break;
            case KeyCode.LeftArrow:
                SwitchItemState(0);
                break;
            case KeyCode.RightArrow:
                SwitchItemState(1);
                break;
            case KeyCode.Escape:
                Close();
                break;
            case KeyCode.Space:
                Close();
                // The callback fires only here, so closing with Escape discards the edits.
                call?.Invoke(currSet);
                break;
        }
    }

    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Select", bottom_btn.listImage[0], T.t("gp_dpad_up") + T.t("gp_dpad_down"), new string[] { "gp_dpad_up", "gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Switch", bottom_btn.listImage[1], T.t("gp_dpad_left") + T.t("gp_dpad_right"), new string[] { "gp_dpad_left", "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Close", bottom_btn.listImage[3], "kb_esc", new string[] { "gp_buttonEast" });
        ControllerIconManager.Instance.RegisButton((rootGameObject).name, "Extractor", bottom_btn.listImage[2], "space", new string[] { "gp_buttonSouth" });
    }

    private void InitForFunc()
    {
        if (forFunc == 1)
        {
            bottom_btn.listText[2].text = T.t("bottom_btn_1");
            uiCache.listText[0].text = T.t("scree_ui_title_1");
            for (int i = 0; i < itemCaches.Length; i++)
            {
                itemCaches[i].listText[1].text = T.t("blacksmith_scree_text_1");
                itemCaches[i].listText[2].text = T.t("decompose");
            }
        }
        else
        {
            bottom_btn.listText[2].text = T.t("one_key_sell");
            uiCache.listText[0].text = T.t("scree_ui_title_3");
            for (int i = 0; i < itemCaches.Length; i++)
            {
                itemCaches[i].listText[1].text = T.t("not_sell");
                itemCaches[i].listText[2].text = T.t("sell");
            }
        }
    }

    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("scree_ui_title_2");

        for (int i = 0; i < itemCaches.Length; i++)
        {
            // Rows run from highest quality down: row 0 is labelled quality 7, row 1 quality 6.
            itemCaches[i].listText[0].text = T.t("equip_quality_" + (7 - i));
        }
        InitController();

        bottom_btn.listText[0].text = T.t("choose");
        bottom_btn.listText[1].text = T.t("btn_switch");
        bottom_btn.listText[3].text = T.t("close");
    }

    /// <summary>
    /// Empty and without the base call, so showing the scene again leaves all setup to Open.
    /// </summary>
    protected override void OnReappear()
    {
    }

    private void FlushItemSelectState()
    {
        for (int i = 0; i < itemCaches.Length; i++)
        {
            itemCaches[i].listImage[0].color = i == selectIndex ? select : not_select;
        }
    }

    private void FlushAllItemTextState()
    {
        for (int i = 0; i < itemCaches.Length; i++)
        {
            var state = GetSet(i);
            // The active option is moved to the last sibling so it draws on top, and the other to
            // the first.
            itemCaches[i].listTransform[0].SetSiblingIndex(state == 1 ? itemCaches[selectIndex].transform.childCount - 1 : 0);
            itemCaches[i].listTransform[1].SetSiblingIndex(state == 1 ? 0 : itemCaches[selectIndex].transform.childCount - 1);
            itemCaches[i].listText[1].color = state == 0 ? select : not_select;
            itemCaches[i].listText[2].color = state == 1 ? select : not_select;
        }
    }

    /// <summary>
    /// Sets the focused row's bit to state and redraws that row; ignored when unchanged or when
    /// state is not 0 or 1.
    /// </summary>
    private void SwitchItemState(int state)
    {
        if (state == GetSet(selectIndex))
        {
            return;
        }
        if (state != 1 && state != 0)
        {
            return;
        }

        SetSet(selectIndex, state == 1);

        itemCaches[selectIndex].listTransform[0].SetSiblingIndex(state == 1 ? itemCaches[selectIndex].transform.childCount - 1 : 0);
        itemCaches[selectIndex].listTransform[1].SetSiblingIndex(state == 1 ? 0 : itemCaches[selectIndex].transform.childCount - 1);
        itemCaches[selectIndex].listText[1].color = state == 0 ? select : not_select;
        itemCaches[selectIndex].listText[2].color = state == 1 ? select : not_select;
    }


    /// <summary>
    /// With currSet 5 (binary 101), GetSet(0) and GetSet(2) return 1 and GetSet(1) returns 0.
    /// </summary>
    public int GetSet(int index)
    {
        return (currSet >> index) & 1;
    }

    /// <summary>
    /// SetSet(1, true) turns 5 into 7; SetSet(0, false) turns 5 into 4.
    /// </summary>
    public void SetSet(int index, bool state)
    {
        if (state)
        {
            currSet |= 1 << index;
        }
        else
        {
            currSet &= ~(1 << index);
        }
    }

    /// <summary>
    /// Moves the row highlight within the array bounds; repeats are ignored.
    /// </summary>
    private void SelectItem(int index)
    {
        if (index < 0)
        {
            return;
        }
        if (index >= itemCaches.Length)
        {
            return;
        }
        if (index == selectIndex)
        {
            return;
        }

        itemCaches[index].listImage[0].color = select;

        itemCaches[selectIndex].listImage[0].color = not_select;

        selectIndex = index;
    }
}
