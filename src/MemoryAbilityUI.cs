/*
 * Full-screen list of soul abilities for one of four classes, with a memory progress bar that
 * slides in. classID picks the class tab and selectSoulAbility picks a row in the visible list.
 * Arrow keys and clicks change these values and call FlushClass and FlushAbility. Those methods
 * restyle pooled tab and row clones and show a buff tooltip for the selected row. The flush
 * methods use references that OnUIResLoaded caches.
 */
using System;
using Spine.Unity;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Object = UnityEngine.Object;
// 属性
public class MemoryAbilityUI : UIScene
{
    public override string PrefabPath => "ui/panel/soul_tree/memory_ability_ui.prefab";

    public override SceneGroup Group => SceneGroup.FIRST;

    public override bool isFullScreen => true;

    private RectTransform fgTrans;
    private RectTransform bgTrans;
    /// <summary>
    /// Inclusive upper bound: tabs 0 to 3 make four classes.
    /// </summary>
    private int maxClass = 3;
    /// <summary>
    /// Pools of cloned rows and tabs. They only grow, and unused rows are hidden rather than
    /// destroyed.
    /// </summary>
    private UICache[] abilityCache = new UICache[0];
    private UICache[] classCache = new UICache[0];
    /// <summary>
    /// Index into the visible rows, which skip filtered abilities, not into the data array.
    /// </summary>
    private int selectSoulAbility ;
    private Cfgbuff tempAbility;
    private int classID;
    /// <summary>
    /// Starts as the data length, then FlushAbility sets it to the last visible row index; it caps
    /// DownArrow.
    /// </summary>
    private int maxSoulAbilityLength;
    private bool upArrow;
    private bool downArrow;
    private Vector2 upArrowPos;
    private Vector2 downArrowPos;
    private float arrowOffset;
    private ScrollRectEx scroll;
    private RectTransform progressTrans;
    private SkeletonGraphic progressBg;
    private float fadeDelta;

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();
        fgTrans = uiCache.listTransform[2] as RectTransform;
        bgTrans = uiCache.listTransform[1] as RectTransform;
        // The templates for ability rows and class tabs are hidden and used only as clone sources.
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[3].SetActive(false);
        
        SetProgress(SingletonDataPool<DplPlayer>.Instance.GetMemoryPercent());
        scroll = uiCache.listGameObject[1].GetComponent<ScrollRectEx>();
        progressTrans = uiCache.listTransform[4] as RectTransform;
        upArrow = false;
        downArrow = false;
        upArrowPos = uiCache.listTransform[5].transform.localPosition;
        downArrowPos = uiCache.listTransform[6].transform.localPosition;
        progressBg = uiCache.listGameObject[8].GetComponent<SkeletonGraphic>();
    }
    public override void InitLanguage()
    {
        uiCache.listText[1].text = T.t("esc");
        uiCache.listText[2].text = T.t("close");
    }

    public static void Open()
    {
       var scene =  UIManager.Instance.FindOrOpenScene<MemoryAbilityUI>();
       scene.fadeState = FadeState.Open;
       scene.FlushAbility();
       scene.FlushClass();
    }

    protected override void OnReappear()
    {
        progressBg.AnimationState.ClearTracks();
        progressBg.AnimationState.SetAnimation(0,"idle",true);
    }

    protected override void InitFade(FadeState state)
    {
        // Starts the progress panel one width to the right so DoFade can slide it in to x = 0.
        progressTrans.anchoredPosition = new Vector2(progressTrans.sizeDelta.x,progressTrans.anchoredPosition.y);
    }

    protected override bool DoFade(FadeState state, float delta)
    {
        fadeDelta += delta*6;
        fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
        progressTrans.anchoredPosition = Vector3.Lerp(new Vector3(progressTrans.sizeDelta.x,progressTrans.anchoredPosition.y),new Vector3(0,progressTrans.anchoredPosition.y),fadeDelta);
        if (fadeDelta >= 1)
        {
            progressBg.AnimationState.SetAnimation(0,"active",false);
            // Plays the one-shot intro on track 0 and queues the loop on track 1 with a 0.833
            // delay.
            progressBg.AnimationState.AddAnimation(1,"active_loop",true,0.833f);
        }
        return fadeDelta >= 1;
    }

    public void ResetAbilityCache()
    {
        for (var i = 0; i < abilityCache.Length; i++)
        {
            abilityCache[i].gameObject.SetActive(false);
        }
    }
    

    void FlushClass()
    {
        var count = 0;
        // Inclusive loop; on the first call each pass clones one tab, building four.
        for (var i = 0; i <= maxClass; i++)
        {
            if (count>=classCache.Length)
            {
                var newItem = Object.Instantiate(uiCache.listGameObject[3],uiCache.listTransform[3]);
                newItem.SetActive(true);
                ArrayUtil.Add(ref classCache, newItem.GetComponent<UICache>());
            }
            // The selected tab uses the select and b sprites, the others use normal and a. For
            // example, classID 2 loads weapon2b while tab 0 loads weapon0a.
            classCache[i].listImage[0].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/equip/type1_{(classID == i ? "select" : "normal")}.png");
            classCache[i].listImage[1].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/equip/weapon{i}{(classID == i ? "b" : "a")}.png");
            count++;
        }
        CloseBuff();
    }

    void FlushAbility()
    {
        var data = SingletonDataPool<DplPlayer>.Instance.GetSoulAbilityWith(classID);
        maxSoulAbilityLength = data.Length;
        var count = 0;
        // All rows are hidden first. Then one row is re-enabled per shown ability, packed from
        // index 0, so skipped entries leave no gaps.
        ResetAbilityCache();
        tempAbility = null;
        // The empty notice depends on the raw array length, so it stays hidden when every entry is
        // filtered out.
        uiCache.listGameObject[5].SetActive(data.Length == 0);
        for (var i = 0; i<data.Length; i++)
        {
            var ability = data[i];
            if(ability==null)
                continue;
            // Only abilities with a positive tree_ability_type get a row.
            if (ability.tree_ability_type <= 0)
                continue;
            if (count>=abilityCache.Length)
            {
                var newItem = Object.Instantiate(uiCache.listGameObject[0],uiCache.listTransform[0]);
                var a = newItem.GetComponent<UICache>();
                ArrayUtil.Add(ref abilityCache, a);
            }

            if (ability != null)
            {
                abilityCache[count].gameObject.SetActive(true);
                SetItem(ability,abilityCache[count],count);
                // When the selection is past the visible rows, tempAbility stays null and no
                // tooltip opens.
                if (selectSoulAbility == count)
                    tempAbility = ability;
                // After the loop this is the last visible index, e.g. 2 for three rows.
                maxSoulAbilityLength = count;
            }
            count++;
        }
        // Scrolls only when the selected row exists in the pool and is below that cap.
        if (selectSoulAbility < maxSoulAbilityLength && abilityCache.Length > selectSoulAbility)
            scroll.MoveToItem(abilityCache[selectSoulAbility]?.transform);
        SowBuff();
        SetProgress(SingletonDataPool<DplPlayer>.Instance.GetMemoryPercent());
    }

    void SowBuff()
    {
        if (tempAbility!=null)
            BuffTipsUI.ShowBuff( tempAbility,new Vector3(-540,530,0));
    }

    void CloseBuff()
    {
       UI.UIManager.Instance.CloseScene<BuffTipsUI>();   
    }

    void SetItem(Cfgbuff ability,UICache itemCache,int count)
    {
        itemCache.listImage[0].sprite = UIUtil.GetMemoryAbilityIconBg(ability.tree_ability_type);
        itemCache.listImage[1].sprite = ResCenter.Instance.Load<Sprite>(ability.icon);
        itemCache.listImage[2].sprite = UIUtil.GetListItemBg(selectSoulAbility == count);
        itemCache.listText[0].text = T.t(ability.name);
    }

    void SetProgress(float percent)
    {
        // The fill height is the background height times percent, so 0.25 on a 400-unit bar gives
        // 100 and the label 25%.
        fgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,bgTrans.rect.height* percent);
        uiCache.listText[0].text = $"{percent * 100}%";
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                selectSoulAbility-=1;
                if (selectSoulAbility < 0)
                    selectSoulAbility = 0;
                FlushAbility();
                break;
            case KeyCode.DownArrow:
                selectSoulAbility += 1;
                if (selectSoulAbility > maxSoulAbilityLength)
                    selectSoulAbility = maxSoulAbilityLength;
                FlushAbility();
                break;
            case KeyCode.RightArrow:
                classID += 1;
                // Class changes clamp at 0 and maxClass rather than wrap.
                if (classID > maxClass)
                    classID = maxClass;
                // FlushClass runs first because it closes the tooltip; FlushAbility then opens one
                // for the new class's selection.
                FlushClass();
                FlushAbility();
                break;
            case KeyCode.LeftArrow:
                classID -= 1;
                if (classID<0)
                    classID = 0;
                FlushClass();
                FlushAbility();
                break;
           case KeyCode.Escape:
               CloseBuff();
               Close();
               break;
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        var enter = eventData.pointerEnter;
        // GameObject 4 acts as the close button.
        if (enter==uiCache.listGameObject[4])
        {
            CloseBuff();
            Close();
            return;
        }

        // Row positions in the pool match visible indexes, so the found index becomes the new
        // selection.
        var temp = Array.FindIndex(abilityCache,  x => x.gameObject == enter);
        if (temp != -1)
        {
            selectSoulAbility = temp;
            FlushAbility();
            return;
        }
        var temp2 = Array.FindIndex(classCache,  x => x.gameObject == enter);
        if (temp2 != -1)
        {
            // Tab i was created on pass i, so its pool index is the class id.
            classID = temp2;
            FlushClass();
            FlushAbility();
            return;
        }
    }

    protected override void Tick(float delta)
    {
        base.Tick(delta);
        // The offset grows at 2 radians a second, so an arrow bobs up to 10 units with a period of
        // about 3.1 seconds.
        arrowOffset += delta * 2;
        uiCache.listGameObject[6].SetActive(upArrow);
        uiCache.listGameObject[7].SetActive(downArrow);
        // Only one arrow moves at a time, and the up arrow takes priority.
        if (upArrow)
            uiCache.listTransform[5].localPosition = upArrowPos + Vector2.up * Mathf.Sin(arrowOffset) * 10;
        else if (downArrow)
            uiCache.listTransform[6].localPosition = downArrowPos + Vector2.down * Mathf.Sin(arrowOffset) * 10;
    }
}
