/*
 * Drives one card widget held in a UICache. InitCard hides all eight state slots and resets three
 * localized labels. Each state method (NormalCard, HideCard, ShowCard, CustomCard, LockCard,
 * NullCard) then enables only its own slots, so one state shows at a time. BanCard and NewGet do
 * not reset, so they overlay a state set earlier.
 */
using UnityEngine;


public class BT_CardControl
{
    public static void NormalCard(UICache cache,int id)
    {
        var data = Cfgblack_tree_card.Get(id);
        // An unknown id falls back to the hidden state instead of filling the text and image.
        if (data == null)
        {
            HideCard(cache);
            return;
        }
    
        cache.listText[0].text = T.t(data.name);
        cache.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(data.img);
        ShowCard(cache);
    }

    private static void InitCard(UICache cache)
    {
        cache.listGameObject[0].SetActive(false);
        cache.listGameObject[1].SetActive(false);
        cache.listGameObject[2].SetActive(false);
        cache.listGameObject[3].SetActive(false);
        cache.listGameObject[4].SetActive(false);
        cache.listGameObject[5].SetActive(false);
        cache.listGameObject[6].SetActive(false);
        cache.listGameObject[7].SetActive(false);
        
        cache.listText[2].text = T.t("black_tree_card_lock");
        cache.listText[3].text = T.t("black_tree_card_custom");
        cache.listText[4].text = T.t("black_tree_card_null");
    }

    public static void HideCard(UICache cache)
    {
        InitCard(cache);
        cache.listGameObject[1].SetActive(true);
    }

    public static void ShowCard(UICache cache)
    {
        InitCard(cache);
        cache.listGameObject[0].SetActive(true);
        cache.listGameObject[2].SetActive(true);
    }

    public static void CustomCard(UICache cache)
    {
        InitCard(cache);
        cache.listGameObject[3].SetActive(true);
    }

    public static void LockCard(UICache cache)
    {
        InitCard(cache);
        cache.listGameObject[4].SetActive(true);
    }

    public static void BanCard(UICache cache)
    {
        cache.listGameObject[5].SetActive(true);
        // Unity draws later siblings on top, so moving the slot to index 6 places it above the
        // siblings before it.
        cache.listGameObject[5].transform.SetSiblingIndex(6);
    }


    public static void NewGet(UICache cache, int count = -1)
    {
        cache.listGameObject[6].SetActive(true);
        cache.listText[1].text = count.ToString();
        // The default count of -1 shows the slot without a number.
        cache.listText[1].gameObject.SetActive(count != -1);
    }

    public static void NewGetAnim(UICache cache,float delta)
    {
        // Only Y is scaled, so delta 0.5 draws the image at half height.
        cache.listImage[1].rectTransform.localScale = new Vector3(1,delta,1);
    }


    public static void NullCard(UICache cache)
    {
        InitCard(cache);
        cache.listGameObject[7].SetActive(true);
    }
}
