/*
 * Fills a four-image level badge from sprite paths built on the level number. SetLevel styles the
 * badge against the player's current BT level, while PreviewLevel always uses the tinted number
 * and background 1.
 */
using UnityEngine;

public class BT_LevelControl
{
    public static void SetLevel(UICache level,int i = 1)
    {
       //大于可用等级 置灰
       var maxLevel = SingletonDataPool<DplPlayer>.Instance.BT_GetLevel();
       // This is worked out before i is clamped. With max level 3, i = 2 gives grey 1 (tinted
       // number, bg_1), and i = 5 gives grey 0 (white number, bg_0).
       var grey = i > maxLevel ? 0 : 1;
       if (i <= 0)//容错的默认值
           i = 1;
        level.listImage[0].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_num_{i}.png");
        
        if (grey == 1)
            level.listImage[0].color = new Color(1,0.35f,1);
        else
            level.listImage[0].color = new Color(1, 1, 1);
        // Resizes the image to the new number sprite so each digit keeps its own size.
        level.listImage[0].SetNativeSize();
        
        level.listImage[1].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_num_bg_{grey}.png");
        level.listImage[2].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_fg_{i}.png");
        level.listImage[3].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_select_{i}.png");
        // The badge's GameObject 0 is hidden on every call.
        level.listGameObject[0].gameObject.SetActive(false);
    }

    public static void PreviewLevel(UICache level,int i = 1)
    {
        if (i <= 0)//容错的默认值
            i = 1;
        level.listImage[0].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_num_{i}.png");
      
        level.listImage[0].color = new Color(1,0.35f,1);
        level.listImage[0].SetNativeSize();
        
        level.listImage[1].sprite = ResCenter.Instance.Load<Sprite>("ui/atlas/soul_tree/bt_level_num_bg_1.png");
        level.listImage[2].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_fg_{i}.png");
        level.listImage[3].sprite = ResCenter.Instance.Load<Sprite>($"ui/atlas/soul_tree/bt_level_select_{i}.png");
        level.listGameObject[0].gameObject.SetActive(false);
    }
}
