/*
 * Pops up a two-row sort picker; each row has two options, state 0 or 1, held in sortA for row 0
 * and sortB for row 1. Open stores the callback and starting states on the reused instance,
 * highlights row 0 and redraws both rows. Arrow keys or clicks move the highlight through
 * SelectItem and change the highlighted row's state through SwitchItemState and SetItem. Escape,
 * Space or the close button closes the panel and then passes the final sortA and sortB to the
 * callback.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipSortUI : UIScene
{
    string item_text_0;

    string item_text_1;

    string[] item_detail_1;

    string[] item_detail_2;

    UICache[] itemCaches;

    int selectIndex;

    /// <summary>
    /// Color.clear serves for both row highlights and option labels, so an unselected highlight or
    /// an unchosen label is fully transparent.
    /// </summary>
    Color not_select;

    Color select;

    UICache bottom_btn;

    Action<int, int> call;

    int sortA;

    int sortB;

    /// <summary>
    /// When true, row 1 is hidden and SelectItem refuses every move, leaving only row 0 editable.
    /// </summary>
    bool hideLevel;

    public override string PrefabPath
    {
        get
        {
            return "ui/panel/other/equip_sort_ui.prefab";
        }
    }

    public override SceneGroup Group
    {
        get
        {
            return SceneGroup.POP;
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
        not_select = Color.clear;
        select = Color.white;
        itemCaches = uiCache.listGameObject[0].GetComponentsInChildren<UICache>();
        bottom_btn = uiCache.listGameObject[1].GetComponent<UICache>();
    }

    public static void Open(Action<int, int> action, int defaultSortA, int defaultSortB, bool hideLevel = false)
    {
        // The instance survives close, so each field is reset here; hideLevel must be set before
        // Init, which reads it to hide row 1, and selectIndex before the two Flush calls, which
        // draw from it.
        EquipSortUI equipSortUI = UIManager.Instance.FindOrOpenScene<EquipSortUI>(true);
        equipSortUI.call = action;
        equipSortUI.sortA = defaultSortA;
        equipSortUI.sortB = defaultSortB;
        equipSortUI.hideLevel = hideLevel;
        equipSortUI.Init();
        equipSortUI.selectIndex = 0;
        equipSortUI.FlushItemSelectState();
        equipSortUI.FlushAllItemTextState();
    }

    void Init()
    {
        itemCaches[1].gameObject.SetActive(!this.hideLevel);
        InitController();
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        GameObject enter_obj = eventData.pointerEnter.gameObject;
        // Releasing over the third bottom image acts like Escape; the row check below still runs
        // for the same object.
        if (enter_obj == bottom_btn.listImage[2].gameObject)
        {
            HandlePress(KeyCode.Escape);
        }
        // A hit belongs to a row if it is the row's own object or one of its listed option
        // transforms. Clicking an option of the row already highlighted sets the state to that
        // option's list index, e.g. listTransform[1] gives state 1; any other hit on a row only
        // moves the highlight there.
        int itemIdx = Array.FindIndex(itemCaches,x=>x.gameObject == enter_obj || x.listTransform.Contains(enter_obj.transform as RectTransform));
        if(itemIdx != -1)
        {
            int tf_idx = itemCaches[itemIdx].listTransform.IndexOf(enter_obj.transform as RectTransform);
            if(tf_idx != -1 && itemIdx == selectIndex)
            {
                SwitchItemState(tf_idx);
            }
            else
            {
                SelectItem(itemIdx);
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
            case KeyCode.Space:
                Close();
                call?.Invoke(this.sortA, this.sortB);
                break;
        }
    }

    void InitController()
    {
        // Hint icons are registered under the root object's name; InitLanguage calls this again so
        // the hints get freshly translated text.
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", bottom_btn.listImage[0], T.t("gp_dpad_up") + T.t("gp_dpad_down"), new string[] { "gp_dpad_up", "gp_dpad_down" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Switch", bottom_btn.listImage[1], T.t("gp_dpad_left") + T.t("gp_dpad_right"), new string[] { "gp_dpad_left", "gp_dpad_right" });
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Close", bottom_btn.listImage[2], "kb_esc", new string[] { "gp_buttonEast" });
    }

    public override void InitLanguage()
    {
        item_text_0 = T.t("blacksmith_sort_text_1");
        item_text_1 = T.t("blacksmith_sort_text_2");
        // The detail arrays are created once and refilled on every language change; index 0 is the
        // text SetItem shows for state 0 and index 1 for state 1.
        if (item_detail_1 == null)
        {
            item_detail_1 = new string[2];
        }
        if (item_detail_2 == null)
        {
            item_detail_2 = new string[2];
        }
        item_detail_1[0] = T.t("blacksmith_sort_detail_text_1_2");
        item_detail_1[1] = T.t("blacksmith_sort_detail_text_1_1");
        item_detail_2[0] = T.t("blacksmith_sort_detail_text_2_2");
        item_detail_2[1] = T.t("blacksmith_sort_detail_text_2_1");
        for (int i = 0; i < itemCaches.Length; i++)
        {
            itemCaches[i].listText[0].text = T.t("blacksmith_sort_item_title_" + (i + 1));
            itemCaches[i].listText[1].text = item_text_0;
            itemCaches[i].listText[2].text = item_text_1;
        }
        bottom_btn.listText[0].text = T.t("choose");
        bottom_btn.listText[1].text = T.t("btn_switch");
        bottom_btn.listText[2].text = T.t("close");
        InitController();
    }

    void FlushItemSelectState()
    {
        for (int i = 0; i < this.itemCaches.Length; i++)
        {
            this.itemCaches[i].listImage[0].color = (i == this.selectIndex) ? this.select : this.not_select;
        }
    }

    void FlushAllItemTextState()
    {
        SetItem(0, sortA);
        SetItem(1, sortB);
    }

    void SwitchItemState(int state)
    {
        if (selectIndex == 0)
        {
            sortA = state;
        }
        else
        {
            sortB = state;
        }
        SetItem(selectIndex, state);
    }

    void SetItem(int index,int state)
    {
        // Swaps the two options' visual order: state 1 puts listTransform[1] first and
        // listTransform[0] at the last child index of the highlighted row, state 0 the reverse.
        // Only the chosen option's label gets the visible color, and state indexes the two-entry
        // detail array.
        itemCaches[index].listTransform[0].SetSiblingIndex(state==1?(itemCaches[selectIndex].transform.childCount-1):0);
        itemCaches[index].listTransform[1].SetSiblingIndex(state == 1 ? 0 : (itemCaches[selectIndex].transform.childCount - 1));
        itemCaches[index].listText[1].color = (state == 0) ? this.select:this.not_select;
        itemCaches[index].listText[2].color = (state == 1) ? this.select : this.not_select;
        string[] target = index == 0 ? item_detail_1 : item_detail_2;
        itemCaches[index].listText[3].text = target[state];
    }

    void SelectItem(int index)
    {
        // Out-of-range moves are ignored, e.g. Up on row 0 asks for -1 and returns. Only the old
        // and new highlight images are recolored rather than redrawing every row.
        if (index < 0 || hideLevel) return;
        if (index >= this.itemCaches.Length) return;
        if (index == this.selectIndex) return;
        this.itemCaches[index].listImage[0].color = this.select;
        this.itemCaches[this.selectIndex].listImage[0].color = this.not_select;
        this.selectIndex = index;
    }
}
