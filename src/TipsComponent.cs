/*
 * Builds and fills a pooled tooltip panel for items, showing icon, name, type, level, damage or
 * shield ratios, up to five stat rows, a skill line and a description. Instances come from Create,
 * which reuses entries from the static listCache before loading a new prefab, and return through
 * Recycle. Callers use SetParent, which also calls ClearShow, then Show or PreviewEnhancement to
 * fill the UICache's indexed texts, images and groups. Every fill path writes into the same fixed
 * slots, so each one sets or hides every slot it depends on. The hideAttr field carries the flag
 * from Show into later fills.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

#nullable disable
public class TipsComponent
{
  /// <summary>
  /// Arrow and enhancement sprites are shared by all instances and loaded by the first constructor,
  /// which checks only spUp for null.
  /// </summary>
  private static Sprite spUp;
  private static Sprite spDown;
  private static Sprite spEnhance;
  private RectTransform rtRoot;
  /// <summary>
  /// Pool read by Create; only instances placed here are reused.
  /// </summary>
  public static List<TipsComponent> listCache = new List<TipsComponent>();
  private UICache uiCache;
  private bool hideAttr;
  /// <summary>
  /// Background sprites cached per quality, filled lazily by GetQuality; valid quality values are 0
  /// to 7.
  /// </summary>
  private Sprite[] arrTipsBg = new Sprite[8];

  public TipsComponent()
  {
    if ((Object) TipsComponent.spUp == (Object) null)
    {
      TipsComponent.spUp = ResCenter.Instance.Load<Sprite>("ui/atlas/tips/flag1.png");
      TipsComponent.spDown = ResCenter.Instance.Load<Sprite>("ui/atlas/tips/flag2.png");
      TipsComponent.spEnhance = ResCenter.Instance.Load<Sprite>("ui/atlas/equipment/05.png");
    }
    // rtRoot and uiCache both come from the loaded object, so every later slot index refers to
    // this prefab's UICache lists.
    GameObject gameObject = ResCenter.Instance.Load<GameObject>("ui/panel/player_info/tips_component.prefab");
    this.rtRoot = gameObject.transform as RectTransform;
    this.uiCache = gameObject.GetComponent<UICache>();
  }

  public void InitLanguage()
  {
    this.uiCache.listText[1].text = T.t("equip_null");
    this.uiCache.listText[4].text = T.t("base_att");
    this.uiCache.listText[22].text = T.t("damage_ratio");
  }

  /// <summary>
  /// Takes the first pooled instance and reactivates it, or builds a new one, then reapplies the
  /// localized static labels in both cases.
  /// </summary>
  public static TipsComponent Create()
  {
    TipsComponent tipsComponent;
    if (TipsComponent.listCache.Count > 0)
    {
      tipsComponent = TipsComponent.listCache[0];
      tipsComponent.rtRoot.gameObject.SetActive(true);
      TipsComponent.listCache.RemoveAt(0);
    }
    else
      tipsComponent = new TipsComponent();
    tipsComponent.InitLanguage();
    return tipsComponent;
  }

  /// <summary>
  /// Hides the panel and moves it under the resource root. It does not add the instance to
  /// listCache, so Create reuses it only if it is put there.
  /// </summary>
  public void Recycle()
  {
    this.rtRoot.gameObject.SetActive(false);
    this.rtRoot.SetParent(ResCenter.Instance.root);
  }

  /// <summary>
  /// Resets slots a fill may have set: the quality 1 background, hidden icon images, empty name,
  /// description and level, "equip_null" as the type, all groups 0 to 8 hidden, and the five
  /// enhancement delta texts cleared.
  /// </summary>
  public void ClearShow()
  {
    this.uiCache.listImage[0].sprite = this.GetQuality(1);
    this.uiCache.listImage[1].enabled = false;
    this.uiCache.listImage[2].enabled = false;
    this.uiCache.listText[0].text = string.Empty;
    this.uiCache.listText[1].text = T.t("equip_null");
    this.uiCache.listText[16].text = string.Empty;
    this.uiCache.listText[24].text = string.Empty;
    for (int index = 0; index < 8; ++index)
      this.uiCache.listGameObject[index].SetActive(false);
    for (int index = 17; index <= 21; ++index)
    {
      this.uiCache.listText[index].enabled = false;
      this.uiCache.listText[index].text = "";
    }
    this.uiCache.listGameObject[0].SetActive(false);
    this.uiCache.listGameObject[8].SetActive(false);
  }

  public void Show(AbsItem item, Equipment compare = null, bool hideAttr = false)
  {
    // Stored before dispatch because the equipment paths read the field. It stays set for later
    // PreviewEnhancement calls.
    this.hideAttr = hideAttr;
    if (item is Equipment equipment)
      this.Show(equipment, compare);
    else
      this.Show(item as Prop);
  }

  public void SetParent(Transform trans)
  {
    this.rtRoot.SetParent(trans);
    // Zero offset and unit scale under the new parent. The ClearShow call after this keeps content
    // from an earlier use from showing.
    this.rtRoot.anchoredPosition3D = (Vector3) Vector2.zero;
    this.rtRoot.localScale = Vector3.one;
    this.ClearShow();
  }

  public void SetPos(Vector3 pos, Vector2 anchorMin, Vector2 anchorMax)
  {
    this.rtRoot.anchorMin = anchorMin;
    this.rtRoot.anchorMax = anchorMax;
    this.rtRoot.anchoredPosition3D = pos;
  }

  private Sprite GetQuality(int quality)
  {
    if ((Object) this.arrTipsBg[quality] == (Object) null)
      this.arrTipsBg[quality] = ResCenter.Instance.Load<Sprite>("ui/atlas/tips/tips_bg" + quality.ToString() + ".png");
    return this.arrTipsBg[quality];
  }

  /// <summary>
  /// Compares equ (the result) against preEqu (the current state). A stat that rises shows the new
  /// value in green; otherwise it shows the old value in white.
  /// </summary>
  public void PreviewEnhancement(Equipment equ, Equipment preEqu)
  {
    this.uiCache.listImage[1].enabled = true;
    this.uiCache.listImage[2].enabled = true;
    this.uiCache.listImage[0].sprite = this.GetQuality(equ.quality);
    this.uiCache.listImage[1].sprite = UIUtil.GetIconBg(equ.quality);
    this.uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(equ.cfg.icon);
    this.uiCache.listText[0].text = equ.GetShowName(true);
    this.uiCache.listText[24].text = string.Format(T.t("equip_level"), (object) equ.level);
    this.uiCache.listText[1].text = T.t("equip_type" + equ.cfgequip.sub_type.ToString());
    int a1 = equ.attrs[23];
    int num1 = preEqu.attrs[23];
    int a2 = equ.attrs[24];
    int num2 = preEqu.attrs[24];
    // Attributes 23 and 24 are the damage range. The minimum and maximum are colored separately:
    // with pre 10-15 and new 12-15 the text is green 12, then white 15.
    if (a1 != 0 || a2 != 0)
    {
      this.uiCache.listText[2].text = T.t("hurt");
      this.uiCache.listGameObject[0].SetActive(true);
      this.uiCache.listGameObject[8].SetActive(false);
      bool flag1 = num1 < a1;
      bool flag2 = num2 < a2;
      this.uiCache.listText[3].text = (flag1 ? $"<color=#04D305>{a1}</color>" : $"<color=#ffffff>{num1}</color>") + "-" + (flag2 ? $"<color=#04D305>{a2}</color>" : $"<color=#ffffff>{num2}</color>");
    }
    else if (equ.cfgequip.sub_type == 4)
    {
      this.uiCache.listText[2].text = T.t("fight_back_ratio");
      this.uiCache.listGameObject[0].SetActive(true);
      this.uiCache.listGameObject[8].SetActive(true);
      Cfgshield_skill cfgshieldSkill = Cfgshield_skill.Get(equ.skill);
      DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
      int type = Singleton<Scene.LogicScene>.Instance.self.cfg.type;
      this.uiCache.listText[3].text = cfgshieldSkill.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)].ToString() + "%";
      this.uiCache.listText[23].text = cfgshieldSkill.damage_ratio[instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_DAMAGE_RATIO)].ToString() + "%";
    }
    else
    {
      this.uiCache.listGameObject[0].SetActive(false);
      this.uiCache.listGameObject[8].SetActive(false);
    }
    // num3 counts filled stat rows. Slot n uses group n+2, label text 2n+5, value text 2n+6, delta
    // text n+17 and icon n+3.
    int num3 = 0;
    // Attributes 2 to 20 are scanned in order, and only nonzero ones take a row. If attributes 3
    // and 7 are the first nonzero ones, they fill slot 0 (group 2, texts 5 and 6) and slot 1
    // (group 3, texts 7 and 8).
    for (int index = 2; index <= 20; ++index)
    {
      if (equ.attrs[index] != 0)
      {
        bool flag = equ.attrs[index] > preEqu.attrs[index];
        this.uiCache.listGameObject[num3 + 2].SetActive(true);
        this.uiCache.listText[num3 * 2 + 5].text = T.t("att_" + index.ToString());
        this.uiCache.listText[num3 * 2 + 6].text = this.hideAttr ? "????" : (flag ? $"<color=#04D305>{equ.attrs[index]}</color>" : $"<color=#ffffff>{preEqu.attrs[index]}</color>");
        this.uiCache.listText[num3 + 17].enabled = false;
        this.uiCache.listImage[num3 + 3].enabled = false;
        ++num3;
        if (num3 >= 5)
          break;
      }
    }
    // Group 1 is shown only when at least one row exists, and the unused rows up to five are
    // hidden.
    this.uiCache.listGameObject[1].SetActive(num3 > 0);
    for (int index = num3; index < 5; ++index)
      this.uiCache.listGameObject[index + 2].SetActive(false);
    string str = string.Empty;
    // Shields skip the regular skill table. Any item falls back to its first equip skill when no
    // description was found.
    if (equ.cfgequip.sub_type != 4)
    {
      Cfgskill cfgskill = Cfgskill.Get(equ.skill);
      if (cfgskill != null)
        str = T.t(cfgskill.desc);
    }
    if (string.IsNullOrEmpty(str) && equ.equipSkillCount > 0)
    {
      Cfgequip_skill cfgequipSkill = Cfgequip_skill.Get(equ.arrEquipSkill[0]);
      // The stored damage is offset from 1000 and scaled by 0.1. A value of 1250 gives 25.0 and a
      // value of 800 gives 20.0.
      float num4 = (float) Mathf.Abs(equ.arrEquipSkillDamage[0] - 1000) * 0.1f;
      str = string.Format(T.t(cfgequipSkill.desc), (object) num4.ToString("f1"));
    }
    if (!string.IsNullOrEmpty(str))
    {
      this.uiCache.listGameObject[7].SetActive(true);
      this.uiCache.listText[15].text = str;
    }
    else
      this.uiCache.listGameObject[7].SetActive(false);
    this.uiCache.listText[16].text = T.t(equ.cfg.desc);
  }

  /// <summary>
  /// Props have no stats or skill, so all nine groups, 0 to 8, are hidden and the level is cleared.
  /// </summary>
  private void Show(Prop prop)
  {
    this.uiCache.listImage[1].enabled = true;
    this.uiCache.listImage[2].enabled = true;
    this.uiCache.listImage[0].sprite = this.GetQuality(prop.quality);
    this.uiCache.listImage[1].sprite = UIUtil.GetIconBg(prop.quality);
    this.uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(prop.cfg.icon);
    this.uiCache.listText[0].text = T.t(prop.cfg.name);
    this.uiCache.listText[1].text = T.t("item_type" + prop.cfg.type.ToString());
    this.uiCache.listText[24].text = string.Empty;
    for (int index = 0; index < 9; ++index)
      this.uiCache.listGameObject[index].SetActive(false);
    this.uiCache.listText[16].text = T.t(prop.cfg.desc);
  }

  private void Show(Equipment equ, Equipment compare = null)
  {
    this.uiCache.listImage[1].enabled = true;
    this.uiCache.listImage[2].enabled = true;
    this.uiCache.listImage[0].sprite = this.GetQuality(equ.quality);
    this.uiCache.listImage[1].sprite = UIUtil.GetIconBg(equ.quality);
    this.uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(equ.cfg.icon);
    this.uiCache.listText[1].text = T.t("equip_type" + equ.cfgequip.sub_type.ToString());
    this.uiCache.listText[24].text = string.Format(T.t("equip_level"), (object) equ.level);
    // An enhancement level above zero turns on the enhancement icon and the bonus texts computed
    // from baseAttrs.
    bool flag1 = equ.enhancementLevel > 0;
    int a1 = equ.attrs[23];
    int a2 = equ.attrs[24];
    if (a1 != 0 || a2 != 0)
    {
      this.uiCache.listText[2].text = T.t("hurt");
      this.uiCache.listGameObject[0].SetActive(true);
      this.uiCache.listGameObject[8].SetActive(false);
      this.uiCache.listText[3].text = a1.ToString() + "-" + a2.ToString();
      if (flag1)
      {
        int num1 = a1 - equ.baseAttrs[23];
        int num2 = a2 - equ.baseAttrs[24];
        // The bonus is the current value minus the base for each end of the range. Current 30-40
        // over base 25-35 gives "(+[5-5])".
        this.uiCache.listText[25].text = $"(+[{num1}-{num2}])";
        this.uiCache.listImage[8].sprite = TipsComponent.spEnhance;
      }
      this.uiCache.listText[25].enabled = flag1;
      this.uiCache.listImage[8].enabled = flag1;
      this.uiCache.listText[26].enabled = false;
      // Slots 26 and 9 are turned off here, and in the shield branch too, so they never show in
      // these two cases.
      this.uiCache.listImage[9].enabled = false;
    }
    else if (equ.cfgequip.sub_type == 4)
    {
      this.uiCache.listText[2].text = T.t("fight_back_ratio");
      this.uiCache.listGameObject[0].SetActive(true);
      this.uiCache.listGameObject[8].SetActive(true);
      Cfgshield_skill cfgshieldSkill = Cfgshield_skill.Get(equ.skill);
      DplPlayer instance = SingletonDataPool<DplPlayer>.Instance;
      int type = Singleton<Scene.LogicScene>.Instance.self.cfg.type;
      this.uiCache.listText[3].text = cfgshieldSkill.fight_back_ratio[SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_FIGHT_BACK_RATIO)].ToString() + "%";
      this.uiCache.listText[23].text = cfgshieldSkill.damage_ratio[instance.GetSkillAbilityLevel(type, RogueSkillAbility.SHIELD_DAMAGE_RATIO)].ToString() + "%";
      this.uiCache.listText[25].enabled = false;
      this.uiCache.listText[26].enabled = false;
      this.uiCache.listImage[8].enabled = false;
      this.uiCache.listImage[9].enabled = false;
    }
    else
    {
      this.uiCache.listGameObject[0].SetActive(false);
      this.uiCache.listGameObject[8].SetActive(false);
    }
    // The same slot layout as PreviewEnhancement is used, with an arrow or enhancement marker
    // added per row.
    int num3 = 0;
    for (int index = 2; index <= 20; ++index)
    {
      if (equ.attrs[index] != 0)
      {
        this.uiCache.listGameObject[num3 + 2].SetActive(true);
        this.uiCache.listText[num3 * 2 + 5].text = T.t("att_" + index.ToString());
        this.uiCache.listText[num3 * 2 + 6].text = this.hideAttr ? "????" : equ.attrs[index].ToString();
        this.uiCache.listText[num3 + 17].enabled = false;
        // A compare item that differs on this stat gets an up or down arrow, with green or red
        // text. When the values are equal, or compare is null, the row falls back to the
        // enhancement display.
        if (compare != null && equ.attrs[index] != compare.attrs[index])
        {
          this.uiCache.listImage[num3 + 3].enabled = true;
          bool flag2 = equ.attrs[index] > compare.attrs[index];
          this.uiCache.listImage[num3 + 3].sprite = flag2 ? TipsComponent.spUp : TipsComponent.spDown;
          this.uiCache.listText[num3 * 2 + 6].color = flag2 ? Color.green : Color.red;
        }
        else
        {
          this.uiCache.listImage[num3 + 3].enabled = flag1;
          if (flag1)
          {
            this.uiCache.listImage[num3 + 3].sprite = TipsComponent.spEnhance;
            this.uiCache.listText[num3 + 17].enabled = true;
            // The delta text shows enhancement gain as current minus base, for example "(+3)" for
            // 18 over 15.
            this.uiCache.listText[num3 + 17].text = $"(+{equ.attrs[index] - equ.baseAttrs[index]})";
          }
          // Reset to white because reused value texts may still hold green or red from an earlier
          // comparison.
          this.uiCache.listText[num3 * 2 + 6].color = Color.white;
        }
        ++num3;
        if (num3 >= 5)
          break;
      }
    }
    this.uiCache.listGameObject[1].SetActive(num3 > 0);
    for (int index = num3; index < 5; ++index)
      this.uiCache.listGameObject[index + 2].SetActive(false);
    string str = string.Empty;
    if (equ.cfgequip.sub_type != 4)
    {
      Cfgskill cfgskill = Cfgskill.Get(equ.skill);
      if (cfgskill != null)
        str = T.t(cfgskill.desc);
    }
    if (string.IsNullOrEmpty(str) && equ.equipSkillCount > 0)
    {
      Cfgequip_skill cfgequipSkill = Cfgequip_skill.Get(equ.arrEquipSkill[0]);
      float num4 = (float) Mathf.Abs(equ.arrEquipSkillDamage[0] - 1000) * 0.1f;
      str = string.Format(T.t(cfgequipSkill.desc), (object) num4.ToString("f1"));
    }
    this.uiCache.listText[0].text = equ.GetShowName(true);
    if (!string.IsNullOrEmpty(str))
    {
      this.uiCache.listGameObject[7].SetActive(true);
      this.uiCache.listText[15].text = str;
    }
    else
      this.uiCache.listGameObject[7].SetActive(false);
    this.uiCache.listText[16].text = T.t(equ.cfg.desc);
  }
}
