/*
 * Loads UI sprites on first request and keeps them in static fields or arrays, keyed by quality,
 * state or a selected flag. Each cached sprite is loaded at most once. GetCurrRogueLikeUIIconFG is
 * the exception and loads on every call. The paired getters load both the normal and the selected
 * sprite on their first call, whatever the flag. Array-backed getters have fixed ranges, and an
 * index outside them throws IndexOutOfRangeException. A quality colour table and a
 * Transform-to-RectTransform extension are also exposed.
 */
using UnityEngine;

internal static class UIUtil
{
    /// <summary>
    /// Indexed directly by quality, from 0 to 7.
    /// </summary>
    static Sprite[] arrIconBg = new Sprite[8];
    static Sprite spTabNormal, spTabSelect;
    static Sprite spTabNormal2, spTabSelect2;
    static Sprite spListNormal, spListSelect;
    static Sprite spShopListNormal, spShopListSelect;
    static Sprite spInteractNormal, spInteractSelect;
    static Sprite spRogueNormal, spRogueSelect;
    static Sprite spTabNormal3, spTabSelect3;
    /// <summary>
    /// Indexed by type - 1, so valid types are 1 to 3.
    /// </summary>
    static Sprite[] arrAbilityType = new Sprite[3];
    /// <summary>
    /// Indexed by quality. Qualities 0 and 1 are both white, and 2 to 7 each have their own colour.
    /// </summary>
    public static Color[] arrQualityColor = new Color[] {
        Color.white, Color.white,
        new Color32(02,224,01,255),
        new Color32(46, 164, 254,255),
        new Color32(237,236,92,255),
        new Color32(245,122,01,255),
        new Color32(209, 170, 132,255),
        new Color32(179, 134, 228, 255)
    };
    public static Sprite GetIconBg(int quality)
    {
        // For example, quality 4 loads icon_bg4.png once and reuses it afterwards.
        if (arrIconBg[quality] == null)
            arrIconBg[quality] = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/icon_bg" + quality + ".png");
        return arrIconBg[quality];
    }

    public static Sprite GetMemoryAbilityIconBg(int type)
    {
        // Type 1 uses slot 0 and loads st_ability_1.png.
        if (arrAbilityType[type - 1] == null)
            arrAbilityType[type - 1] = ResCenter.Instance.Load<Sprite>("ui/atlas/soul_tree/st_ability_" + type + ".png");
        return arrAbilityType[type - 1];
    }

    public static Sprite GetPageTabBg(bool select)
    {
        // Both sprites are loaded on the first call, whatever select is.
        if (spTabNormal == null)
            spTabNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/type1_normal.png");
        if (spTabSelect == null)
            spTabSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/type1_select.png");
        if (!select) return spTabNormal;
        else return spTabSelect;
    }

    public static Sprite GetPageTabBg2(bool select)
    {
        if (spTabNormal2 == null)
            spTabNormal2 = ResCenter.Instance.Load<Sprite>("ui/atlas/task/tab1.png");
        if (spTabSelect2 == null)
            spTabSelect2 = ResCenter.Instance.Load<Sprite>("ui/atlas/task/tab2.png");
        if (!select) return spTabNormal2;
        else return spTabSelect2;
    }

    /// <summary>
    /// Two fixed colours, valid at index 0 or 1.
    /// </summary>
    public static Color[] arrPageTabBg2Color = new Color[] {
        new Color32(241,180,162,255),
        new Color32(222,194,108,255)
    };

    public static Sprite GetPageTabBg3(bool select)
    {
        if (spTabNormal3 == null)
            spTabNormal3 = ResCenter.Instance.Load<Sprite>("ui/atlas/task/tab3.png");
        if (spTabSelect3 == null)
            spTabSelect3 = ResCenter.Instance.Load<Sprite>("ui/atlas/task/tab4.png");
        if (!select) return spTabNormal3;
        else return spTabSelect3;
    }

    public static Sprite GetListItemBg(bool select)
    {
        if (spListNormal == null)
            spListNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/equip_normal.png");
        if (spListSelect == null)
            spListSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/equip_select.png");
        if (!select) return spListNormal;
        else return spListSelect;
    }

    public static Sprite GetShopListItemBg(bool select)
    {
        if (spShopListNormal == null)
            spShopListNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/shop/shop_item1.png");
        if (spShopListSelect == null)
            spShopListSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/shop/shop_item2.png");
        if (!select) return spShopListNormal;
        else return spShopListSelect;
    }

    public static Sprite GetInteractBg(bool select)
    {
        if (spInteractNormal == null)
            spInteractNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/other/interact_item1.png");
        if (spInteractSelect == null)
            spInteractSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/other/interact_item2.png");
        if (!select) return spInteractNormal;
        else return spInteractSelect;
    }

    public static Sprite GetRoguelikeBg(bool select) { 
        if(spRogueNormal == null)
        {
            spRogueNormal = ResCenter.Instance.Load<Sprite>("ui/atlas/roguelike/02.png");
        }
        if (spRogueSelect == null)
        {
            spRogueSelect = ResCenter.Instance.Load<Sprite>("ui/atlas/roguelike/05.png");
        }
        if (!select) return spRogueNormal;
        else return spRogueSelect;
    }

    static Sprite spEventBox, spEventBoxOpen;
    public static Sprite GetEventBox(bool open) {
        if (spEventBox == null) {
            spEventBox = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/baoxiangguanbi.png");
        }
        if (spEventBoxOpen == null)
        {
            spEventBoxOpen = ResCenter.Instance.Load<Sprite>("ui/atlas/theme/baoxiangkai.png");
        }
        if (!open) return spEventBox;
        else return spEventBoxOpen;
    }

    static Sprite[] arrTipsHeadBg = new Sprite[7]; 
    public static Sprite GetTipsHeadBg(int quality)
    {
        // Quality 1 to 7 maps to slots 0 to 6. For example, quality 3 loads "3.png".
        if (arrTipsHeadBg[quality - 1] == null)
            arrTipsHeadBg[quality - 1] = ResCenter.Instance.Load<Sprite>("ui/atlas/equip_fuse/" + quality + ".png");
        return arrTipsHeadBg[quality - 1];
    }

    static Sprite[] arrTipsHeadBg2 = new Sprite[7];
    public static Sprite GetTipsHeadBg2(int quality)
    {
        // This has the same range as GetTipsHeadBg but the file names carry a leading zero, so
        // quality 3 loads "03.png".
        if (arrTipsHeadBg2[quality - 1] == null)
            arrTipsHeadBg2[quality - 1] = ResCenter.Instance.Load<Sprite>("ui/atlas/equip_fuse/0" + quality + ".png");
        return arrTipsHeadBg2[quality - 1];
    }

    public static Sprite GetCurrRogueLikeUIIconFG(int quality)
    {
        // A quality above 3 logs an error but the load is still attempted.
        if (quality > 3) Debug.LogError("等级超过3级");
        return ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/roguelike/dengji{0}.png", quality));
    }

    public static Sprite[] enhanceStone = new Sprite[3];
    public static Sprite GetPetEnhanceStone(int state) {
        // Valid states are 0 to 2.
        if (enhanceStone[state] == null) {
            enhanceStone[state] = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/pet_enhancement/{0}.png", state));
        }
        return enhanceStone[state];
    }

    static Sprite[] enhancementLevelBg;
    public static Sprite GetEquipEnhanceLevelBg(int state) {
        // All three sprites are loaded together on the first call. Valid states are 0 to 2.
        if (UIUtil.enhancementLevelBg == null) {
            enhancementLevelBg = new Sprite[3];
            for (int i = 0; i < 3; i++)
            {
                enhancementLevelBg[i] = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/equipment/item_check_bg_{0}.png", i));
            }
        }

        var result = enhancementLevelBg[state];
        return result;
    }

    public static Sprite[] enhanceSymbol = new Sprite[5];
    public static Sprite GetPetEnhanceSymbol(int state) {
        // Valid states are 0 to 4.
        if (enhanceSymbol[state] == null)
        {
            enhanceSymbol[state] = ResCenter.Instance.Load<Sprite>(string.Format("ui/atlas/pet_enhancement/symbol_{0}.png", state));
        }
        return enhanceSymbol[state];
    }

    /// <summary>
    /// A UI object's transform as the RectTransform it is.
    /// </summary>
    public static RectTransform RectTransform(this Transform t)
    {
        // The as cast yields null, rather than throwing, for a Transform that is not a
        // RectTransform.
        return t as RectTransform;
    }
}
