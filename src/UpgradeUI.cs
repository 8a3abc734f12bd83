/*
 * Attribute upgrade screen: when soul covers the current cost the player can reroll a pool of
 * candidate attribute bonuses shown on four cards, pick one and apply it, while a side panel shows
 * level, HP, experience and each attribute with the pending bonus previewed. Pool, selection, cost
 * and applying all live in the DplPlayer singleton; this class reads it, calls its methods and
 * redraws. setUpgradeAttr shuffles and fills the cards, flushDisplay redraws selection, side panel
 * and cost, and Tick drives the card pop-in and the selection animation. isUpdate marks that a
 * reroll or apply just happened, so the next selection redraw restarts the pop-in, and isFlushing
 * blocks input until that pop-in finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;
using Scene;

public class UpgradeUI : UIScene
{
    public override string PrefabPath { get { return "ui/panel/upgrade/upgrade_ui.prefab"; } }
    /// <summary>
    /// Pop-in progress per card: values up to 0 keep the card at scale 0, values from 0 to 1 scale
    /// it up, and above 1 means finished.
    /// </summary>
    private float[] attAlpha = new float[] { 1, 1, 1, 1 };

    /// <summary>
    /// UICache of the side panel with level, HP, experience and attribute rows; setBaseAttr and
    /// InitLanguage write into it.
    /// </summary>
    private UICache infopanel;

    /// <summary>
    /// Set after a reroll or apply; the next selectAttrByIdx restarts the pop-in and clears it.
    /// </summary>
    private bool isUpdate = false;
    /// <summary>
    /// Countdown set to 1.8 s when a pop-in restarts; autoRoll resets the selection images on the
    /// frame it reaches zero.
    /// </summary>
    private float showSkeDelta = 0;
    /// <summary>
    /// True while the pop-in runs; clicks and keys then do nothing beyond the click sound.
    /// </summary>
    private bool isFlushing = false;

    protected override void OnUIResLoaded()
    {
        DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            // A reroll needs soul to cover the cost. selectAttr(0) keeps the current card index
            // and only triggers the redraw that starts the pop-in.
            if (dpl.soul < dpl.curUpgradeCfg.cost)
            {
                return;
            }
            dpl.flushUpgradePool(true);
            this.isUpdate = true;
            this.setUpgradeAttr();
            this.selectAttr(0);
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            // Button 1 steps the selection one card on, wrapping from 3 to 0.
            this.selectAttr(1);
        });
        uiCache.listButton[2].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            // Applies the selected bonus; if another upgrade is still possible the cards are
            // reshuffled and redrawn with a pop-in, otherwise the screen closes.
            if (!dpl.canUpgrade())
            {
                return;
            }
            dpl.addAttrValueByType();
            if (dpl.canUpgrade())
            {
                isUpdate = true;
                this.setUpgradeAttr();
                this.flushDisplay();
                return;
            }
            this.Close();
        });
        uiCache.listButton[3].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            this.Close();
        });

        infopanel = uiCache.listGameObject[4].GetComponent<UICache>();
        
        this.setUpgradeAttr();
        this.flushDisplay();
    }

    public override void InitLanguage()
    {
        infopanel.listText[11].text = T.t("att_atk");
        infopanel.listText[12].text = T.t("att_def");
        infopanel.listText[13].text = T.t("att_matk");
        infopanel.listText[14].text = T.t("att_mdef");
        infopanel.listText[15].text = T.t("att_nimble");
        infopanel.listText[16].text = T.t("att_lucky");
        infopanel.listText[17].text = T.t("att_crit");
        infopanel.listText[18].text = T.t("att_crit_damage");


        uiCache.listText[1].text = T.t("choose");

        uiCache.listText[2].text = T.t("yes");

        // The label names K, matching the K key that rerolls in HandlePress.
        uiCache.listText[3].text = T.t("flush") + "(K)";

        uiCache.listText[4].text = T.t("space");

        uiCache.listText[7].text = T.t("close");
    }

    protected override void OnReappear()
    {
        base.OnReappear();
        this.setUpgradeAttr();
        this.flushDisplay();
    }

    /// <summary>
    /// Shows gold and soul first, so they update even when there is no player unit and the method
    /// returns early. With no cached config it looks one up as 1000 plus the last upgrade level,
    /// e.g. level 3 gives id 1003; if that also fails the reroll button is hidden. The cost turns
    /// red when soul is short.
    /// </summary>
    public void setCost()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        var self = Singleton<LogicScene>.Instance.self;
        uiCache.listText[5].text = dpl.gold.ToString();
        uiCache.listText[6].text = dpl.soul.ToString();
        if (self == null)
        {
            return;
        }
        if (dpl.curUpgradeCfg == null)
        {
            dpl.curUpgradeCfg = Cfgplayer_intensify_template.Get(1000 + dpl.lastUpgradeLevel);
        }
        if (dpl.curUpgradeCfg == null)
        {
            uiCache.listButton[0].gameObject.SetActive(false);
            return;
        }
        uiCache.listButton[0].gameObject.SetActive(true);
        uiCache.listText[0].text = dpl.curUpgradeCfg.cost.ToString();
        uiCache.listText[0].color = dpl.soul >= dpl.curUpgradeCfg.cost ? Color.white : Color.red;
    }

    /// <summary>
    /// selectAttrByIdx runs first because it consumes isUpdate and sets isFlushing before the panel
    /// and cost are redrawn.
    /// </summary>
    public void flushDisplay()
    {
        this.selectAttrByIdx();
        this.setBaseAttr();
        this.setCost();
    }

    /// <summary>
    /// Moves the selection by val and wraps over the four cards: from 3 with +1 gives 0, from 0
    /// with -1 gives 3, and val 0 reselects the same card. Callers here pass -1, 0 or 1.
    /// </summary>
    public void selectAttr(int val)
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        int idx = dpl.curSelectedAttrIdx + val;
        if (idx < 0)
        {
            idx = 3;
        }
        else if (idx > 3)
        {
            idx = 0;
        }
        dpl.selectAttr(idx);
        flushDisplay();
    }

    protected override void Tick(float delta)
    {
        autoRoll(delta);
    }

    /// <summary>
    /// True when the pointer ended on any image of card idx or on its first child object.
    /// </summary>
    public bool isClickAttr(int idx, UnityEngine.EventSystems.PointerEventData eventData)
    {
        var cache = uiCache.listGameObject[idx].GetComponent<UICache>();
        for (int i = 0; i < cache.listImage.Count; i++)
        {
            if (eventData.pointerEnter == cache.listImage[i].gameObject)
            {
                return true;
            }
        }
        return eventData.pointerEnter == cache.listGameObject[0];
    }

    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Clicks that ended on no object are ignored before the base handler runs.
        if (eventData.pointerEnter == null)
        {
            return;
        }
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        base.OnPointerUp(eventData);

        // A card is hit either on its root object or on one of its parts; a click selects that
        // card directly instead of stepping.
        if (eventData.pointerEnter == uiCache.listGameObject[0] || this.isClickAttr(0, eventData))
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            dpl.selectAttr(0);
            this.flushDisplay();
            return;
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[1] || this.isClickAttr(1, eventData))
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            dpl.selectAttr(1);
            this.flushDisplay();
            return;
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[2] || this.isClickAttr(2, eventData))
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            dpl.selectAttr(2);
            this.flushDisplay();
            return;
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[3] || this.isClickAttr(3, eventData))
        {
            AudioUtil.PlayClick();
            if (this.isFlushing)
            {
                return;
            }
            dpl.selectAttr(3);
            this.flushDisplay();
            return;
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        // While the pop-in runs, every key only plays the click sound.
        if (this.isFlushing)
        {
            AudioUtil.PlayClick();
            return;
        }
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                this.Close();
                break;
            case KeyCode.LeftArrow:
                AudioUtil.PlayClick();
                this.selectAttr(-1);
                break;
            case KeyCode.RightArrow:
                AudioUtil.PlayClick();
                this.selectAttr(1);
                break;
            // J and K both reroll, provided a cost config is loaded and soul covers it.
            case KeyCode.J:
                AudioUtil.PlayClick();
                if (dpl.curUpgradeCfg == null || dpl.soul < dpl.curUpgradeCfg.cost)
                {
                    return;
                }
                dpl.flushUpgradePool(true);
                this.isUpdate = true;
                this.setUpgradeAttr();
                this.selectAttr(0);
                break;
            case KeyCode.K:
                AudioUtil.PlayClick();
                if (dpl.curUpgradeCfg == null || dpl.soul < dpl.curUpgradeCfg.cost)
                {
                    return;
                }
                dpl.flushUpgradePool(true);
                this.isUpdate = true;
                this.setUpgradeAttr();
                this.selectAttr(0);
                break;
            // Same apply-or-close path as button 2.
            case KeyCode.Space:
                AudioUtil.PlayClick();
                if (!dpl.canUpgrade())
                {
                    return;
                }
                dpl.addAttrValueByType();
                if (dpl.canUpgrade())
                {
                    isUpdate = true;
                    this.setUpgradeAttr();
                    this.flushDisplay();
                    return;
                }
                this.Close();
                break;
        }
    }

    /// <summary>
    /// The experience bar uses the next level's exp; at the last level, where no next entry exists,
    /// the current level's entry is used instead.
    /// </summary>
    public void setBaseAttr()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        var self = Singleton<LogicScene>.Instance.self;
        int level = self.level;
        Cfgplayer_level nextLevel = Cfgplayer_level.GetByTypeAndLevel(1, level + 1);
        if (nextLevel == null)
        {
            nextLevel = Cfgplayer_level.GetByTypeAndLevel(1, level);
        }
        int curHp = self.GetAttr(1);
        int maxHp = self.GetFinalAttr(2);
        infopanel.listText[0].text = string.Format(T.t("player_level"), level);
        infopanel.listText[2].text = self.GetFinalAttr(21).ToString() + "/" + nextLevel.exp.ToString();
        infopanel.listText[1].text = curHp.ToString() + "/" + maxHp.ToString();
        // Multiplying by 1f forces float division for the fill amount.
        infopanel.listImage[8].fillAmount = curHp * 1f / maxHp;
        infopanel.listImage[9].fillAmount = self.GetFinalAttr(21) * 1f / nextLevel.exp;
        Vector2 attSize = new Vector2(0, 20);
        var attMax = Cfgplayer_att_max.GetByLevel(level);
        // Covers attribute ids 3 to 14 in rows 3 + i; ids 11 to 14 are skipped, so those rows are
        // left as they are. The pending bonus is added only on the row whose id equals
        // curSelectedAttrType.
        for (int i = 0; i < 12; i++)
        {
            int idx = i + 3;
            // 特判
            if (idx >= 11 && idx <= 14)
            {
                continue;
            }
            int newVal = idx == dpl.curSelectedAttrType ? dpl.curSelectedAttrValue : 0;
            int attVal = self.GetFinalAttr(idx);
            infopanel.listText[3 + i].text = attVal.ToString() + (newVal == 0 ? "" : (newVal > 0 ? "+" + newVal.ToString() : newVal.ToString()));
            infopanel.listText[3 + i].color = newVal > 0 ? Color.green : Color.white;
            infopanel.listImage[i].color = newVal > 0 ? Color.green : Color.white;
            // maxHp and curHp are reused here for the attribute cap and the previewed value. Bars
            // are 200 px at the level cap, with the cap floored at 1 so the division never hits
            // zero. E.g. cap 50, value 30, bonus 5: main bar min(200, 35*200/50) = 140 and bonus
            // bar 5*200/50 = 20.
            maxHp = Mathf.Max(1, attMax.GetAttr(idx));
            curHp = attVal + (newVal > 0 ? newVal : 0);
            attSize.x = Mathf.Min(200, curHp * 200 / maxHp);
            (infopanel.listTransform[i] as RectTransform).sizeDelta = attSize;
            attSize.x = Mathf.Min(200, Mathf.Abs(newVal) * 200 / maxHp);
            (infopanel.listImage[i].transform as RectTransform).sizeDelta = attSize;
        }
    }

    /// <summary>
    /// The returned localisation key doubles as the icon file name in setSingleAttr; unknown types
    /// give an empty string.
    /// </summary>
    public string transAttrName(int attT)
    {
        switch (attT)
        {
            case 2: return "att_hp";
            case 3: return "att_atk";
            case 4: return "att_def";
            case 5: return "att_matk";
            case 6: return "att_mdef";
            case 9: return "att_crit";
            case 10: return "att_crit_damage";
            case 7: return "att_nimble";
            case 8: return "att_lucky";
        }
        return "";
    }

    /// <summary>
    /// Card indexes of 4 or more are ignored, and a zero type or value hides the card. The three
    /// selection images are turned off here; selectAttrByIdx turns them back on for the selected
    /// card.
    /// </summary>
    public void setSingleAttr(int baseidx, int idx, int attT, int attV)
    {
        if (baseidx >= 4)
        {
            return;
        }
        UICache cache = uiCache.listGameObject[baseidx].GetComponent<UICache>();
        if (attT == 0 || attV == 0)
        {
            cache.gameObject.SetActive(false);
            return;
        }
        cache.gameObject.SetActive(true);
        string attName = this.transAttrName(attT);
        cache.listImage[3].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/player_info/" + attName + ".png");
        cache.listText[0].text = T.t(attName) + string.Format("<color=#02e001>+{0}</color>", attV);
        cache.listText[1].text = "";
        cache.listImage[0].gameObject.SetActive(false);
        cache.listImage[1].gameObject.SetActive(false);
        cache.listImage[2].gameObject.SetActive(false);
    }

    public void setUpgradeAttr()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        // The display order of the four pool entries is reshuffled on every call, so card i shows
        // pool entry curAttrSort[i].
        dpl.curAttrSort = LdtkMap.Tools.RandomSort(new List<int>() { 0, 1, 2, 3 }).ToArray();
        // When there is no pool yet, one is generated and the first entry selected before the
        // cards are filled.
        if (dpl.needInitialUpgradePool())
        {
            dpl.flushUpgradePool(false);
            dpl.selectAttr(0);
        }
        for (int i = 0; i < DplPlayer.Default_Attr_Count; i++)
        {
            int attT, attV;
            int idx = dpl.curAttrSort[i];
            // A card whose entry getAttrByIdx does not return keeps whatever it showed before.
            if (dpl.getAttrByIdx(idx, out attT, out attV))
            {
                this.setSingleAttr(i, idx, attT, attV);
            }
        }
    }

    /// <summary>
    /// Shows the selection images and the Spine animation only on the selected card: "active" once
    /// on track 0, with "active_loop" queued on track 1 after a 0.4 s delay. When isUpdate is set
    /// it also staggers the pop-in: card i starts at -0.5*i - 1, so cards 0 to 3 start at -1, -1.5,
    /// -2 and -2.5 and appear one after another. It then clears isUpdate and starts the 1.8 s
    /// countdown.
    /// </summary>
    public void selectAttrByIdx()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        // Copied before the loop clears isUpdate, so isFlushing stays on until autoRoll sees the
        // pop-in finish.
        this.isFlushing = this.isUpdate;
        for (int i = 0; i < DplPlayer.Default_Attr_Count; i++)
        {
            if (this.isUpdate)
            {
                this.attAlpha[i] = -0.5f * i - 1.0f;
            }
            var cache = uiCache.listGameObject[i].GetComponent<UICache>();
            cache.listImage[0].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
            cache.listImage[1].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
            cache.listImage[2].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
            var ske = cache.listGameObject[0].GetComponent<Spine.Unity.SkeletonGraphic>();
            ske.AnimationState.ClearTracks();
            ske.gameObject.SetActive(i == dpl.curSelectedAttrIdx);
            if (i == dpl.curSelectedAttrIdx)
            {
                ske.AnimationState.SetAnimation(0, "active", false);
                ske.AnimationState.AddAnimation(1, "active_loop", true, 0.4f);
            }
            if (this.isUpdate && i == DplPlayer.Default_Attr_Count - 1)
            {
                this.isUpdate = false;
                this.showSkeDelta = 1.8f;
            }
        }
    }

    public void autoRoll(float delta)
    {
        float _oldShowSkeDelta = this.showSkeDelta;
        this.showSkeDelta -= delta;
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        for (int i = 0; i < DplPlayer.Default_Attr_Count; i++)
        {
            // 闪烁闪烁 前一个变后一个变
            var cache = uiCache.listGameObject[i].GetComponent<UICache>();
            var ske = cache.listGameObject[0].GetComponent<Spine.Unity.SkeletonGraphic>();
            // The product of the old and new countdown is at most 0 only on a frame where it
            // reaches or crosses zero; that frame resets the selection images, stops the animation
            // on the other cards and skips the pop-in step.
            if (_oldShowSkeDelta * this.showSkeDelta <= 0)
            {
                cache.listImage[0].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
                cache.listImage[1].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
                cache.listImage[2].gameObject.SetActive(i == dpl.curSelectedAttrIdx);
                if (i != dpl.curSelectedAttrIdx)
                {
                    ske.AnimationState.ClearTracks();
                    ske.gameObject.SetActive(false);
                }
                continue;
            }
            if (this.isFlushing)
            {
                // The last card starts lowest and all cards rise at the same rate, so when it
                // passes 1 the whole pop-in is done.
                if (i == DplPlayer.Default_Attr_Count - 1 && this.attAlpha[i] > 1.0f)
                {
                    this.isFlushing = false;
                }
            }
            if (this.attAlpha[i] > 1.0f)
            {
                continue;
            }
            else if (this.attAlpha[i] <= 1.0)
            {
                // Progress rises by 6 per second and the scale is that value clamped to 0..1. E.g.
                // card 3 starts at -2.5, stays hidden for about 0.42 s and is fully grown 1/6 s
                // later.
                this.attAlpha[i] += delta * 6;
                var tmpRs = this.attAlpha[i] > 1.0 ? 1 : (this.attAlpha[i] < 0.0 ? 0.0f : this.attAlpha[i]);
                cache.listImage[1].transform.localScale = new Vector3(tmpRs, tmpRs, 0);
                cache.listImage[2].transform.localScale = new Vector3(tmpRs, tmpRs, 0);
                cache.listImage[3].transform.localScale = new Vector3(tmpRs, tmpRs, 0);
                cache.listImage[4].transform.localScale = new Vector3(tmpRs, tmpRs, 0);
            }
        }
    }
}
