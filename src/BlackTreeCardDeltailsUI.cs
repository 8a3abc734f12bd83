/*
 * Shows a details panel for one black tree card: its name, id, description, card face and a list
 * of event entries. Opening collapses the mask and panel images, and DoFade grows them back to
 * fixed sizes at staggered speeds in about a quarter of a second. Up and Down scroll the event
 * list, Tick repeats the scroll while a key stays held, and Escape hides the panel. SetCard fills
 * the texts and events from config and uses the name prefix cached by InitLanguage.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;
public class BlackTreeCardDeltailsUI : BaseSubUI
{
    public override string PrefabPath => "ui/panel/soul_tree/black_tree_cards_details_ui.prefab";

    protected override void OnUIResLoaded()
    {
        base.OnUIResLoaded();

    }

    public override void OnReappear()
    {
        base.OnReappear();
        InitFade(FadeState.Open);
    }

    // ---------------动画
    private float fadeDelta;
    public override void InitFade(FadeState state)
    {
        fadeDelta = 0f;

        // Image 1 is the dimming mask, also returned by Mask, and starts transparent. Images 2 to
        // 5 start at zero width but keep their heights, so they open sideways.
        uiCache.listImage[1].color = new Color(0, 0, 0, 0);
        uiCache.listImage[2].rectTransform.sizeDelta = new Vector2(0, 60);
        uiCache.listImage[3].rectTransform.sizeDelta = new Vector2(0, 60);
        uiCache.listImage[4].rectTransform.sizeDelta = new Vector2(0, 534);
        uiCache.listImage[5].rectTransform.sizeDelta = new Vector2(0, 823);

        clue = uiCache.listGameObject[2].GetComponent<ScrollRectEx>();
    }
    public override bool DoFade(FadeState state, float delta)
    {
        // The factor 4 makes one unit of fadeDelta take 0.25 s. Each image has its own rate: image
        // 5 (×3) reaches full size at fadeDelta 1/3, about 0.08 s, and image 4 (×1.5) at 2/3. Past
        // its threshold each image is set straight to its target. The mask alpha rises toward 0.7
        // and stops updating once fadeDelta reaches 0.5.
        fadeDelta += delta *4f;
        if (fadeDelta * 2f < 1f)
            uiCache.listImage[1].color = new Color(0, 0, 0, 0.7f * fadeDelta * 2f);
        if (fadeDelta * 2.5f < 1f)
            uiCache.listImage[2].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[2].rectTransform.sizeDelta, new Vector2(789, 60), fadeDelta * 2.5f);
        else
            uiCache.listImage[2].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[2].rectTransform.sizeDelta, new Vector2(789, 60), 1f);
            
        if (fadeDelta * 2f < 1f)
            uiCache.listImage[3].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[3].rectTransform.sizeDelta, new Vector2(789, 60), fadeDelta * 2f);
        else
            uiCache.listImage[3].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[3].rectTransform.sizeDelta, new Vector2(789, 60), 1f);    
        if (fadeDelta * 1.5f < 1f)
            uiCache.listImage[4].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[4].rectTransform.sizeDelta, new Vector2(789, 534), fadeDelta * 1.5f);
        else
            uiCache.listImage[4].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[4].rectTransform.sizeDelta, new Vector2(789, 534), 1f);
        if (fadeDelta * 3f < 1f)
            uiCache.listImage[5].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[5].rectTransform.sizeDelta, new Vector2(1312, 823), fadeDelta * 3f);
        else
            uiCache.listImage[5].rectTransform.sizeDelta = Vector2.Lerp(uiCache.listImage[5].rectTransform.sizeDelta, new Vector2(1312, 823), 1f);
        return fadeDelta > 1f;
    }
    //-------------------------------------

    private string name_title;
    private ScrollRectEx clue;
    private bool clue_up = false;
    private bool clue_down = false;
    private float pressTime = 0.0f;
    public override void InitLanguage()
    {
        // Cached for SetCard, which puts it in front of the card's name.
        name_title = T.t("black_tree_card_details_name");
        uiCache.listText[4].text = T.t("black_tree_card_details_title");
    }
    public GameObject Mask()
    {
        return uiCache.listImage[1].gameObject;
    }
    public override void HandleInput(KeyCode code)
    {
        base.HandleInput(code);

        switch (code)
        {
            case KeyCode.UpArrow:
                {
                    // Each press scrolls one step at once and marks that direction as held.
                    // Pressing the other arrow replaces it, so only one direction repeats.
                    clue.MoveOffset(0, 1);
                    clue_up = true;
                    clue_down = false;
                    break;
                }
            case KeyCode.DownArrow:
                {
                    clue.MoveOffset(0, -1);
                    clue_up = false;
                    clue_down = true;
                    break;
                }
            case KeyCode.Escape:
                isShow = false;
                break;
        }
    }
    // 处理释放键输入事件
    public override void HandleRelease(KeyCode code)
    {
        base.HandleRelease(code);

        switch (code)
        {
            case KeyCode.UpArrow:
                {
                    clue_up = false;
                    break;
                }
            case KeyCode.DownArrow:
                {
                    clue_down = false;
                    break;
                }


        }
    }

    public override void Tick(float delta)
    {
        base.Tick(delta);
        if (clue_up || clue_down)
        {
            pressTime += delta;
            // Held-key repeat: the first repeat comes after 0.3 s, then pressTime drops to 0.2, so
            // later repeats follow every 0.1 s. At 60 fps that is about every 6 frames. Releasing
            // the key resets the timer.
            if (pressTime > 0.3f)
            {
                if (clue_up)
                {
                    clue.MoveOffset(0, 1);
                }
                if (clue_down)
                {
                    clue.MoveOffset(0, -1);
                }
                pressTime = 0.2f;
            }
        }
        else
        {
            pressTime = 0f;
        }
    }
    public void SetCard(int id) //传进来的ID
    {
        Cfgblack_tree_card card = Cfgblack_tree_card.Get(id);
        string name = T.t(card.name);
        // Texts 0, 1 and 3 receive the titled name, the id line and the description; the card face
        // in the second cached object is drawn by NormalCard.
        uiCache.listText[0].text = name_title + ": " + name;
        uiCache.listText[1].text = string.Format("{0}: {1}",T.t("black_tree_id_text"), card.id);
       
        uiCache.listText[3].text = T.t(card.desc);
        BT_CardControl.NormalCard(uiCache.listGameObject[1].GetComponent<UICache>(), id);

        // get events
        SetEventDesc(card.event_);
    }
    // 在此设置事件卡的信息
    private void SetEventDesc(int[] events)
    {
        // Child i of the list shows event i: existing children are reused and new ones are cloned
        // from the template in the first cached object. An id with no event config leaves the
        // child at that position unchanged.
        for (int i = 0; i < events.Length; i++)
        {
          
            Cfgevent evt = Cfgevent.Get(events[i]);
            if (evt != null)
            {
                UICache cache;
                // create or alter
                if (i >= uiCache.listTransform[0].childCount)
                {
                    cache = GameObject.Instantiate(uiCache.listGameObject[0], uiCache.listTransform[0]).GetComponent<UICache>();
                }
                else
                {
                    cache = uiCache.listTransform[0].GetChild(i).GetComponent<UICache>();
                }
                cache.listText[0].text = T.t(evt.name);
                cache.listText[1].text = T.t(evt.desc);
                cache.gameObject.SetActive(true);
            }
        }
        // if count > content of events, disable unused item
        for (int i = events.Length; i < uiCache.listTransform[0].childCount; i++)
        {
            uiCache.listTransform[0].GetChild(i).gameObject.SetActive(false);
        }
        // 内容高度重算
        TimerUtil.SetTimeOut(0.01f, () =>
        {
            for (int i = 0; i < uiCache.listTransform[0].childCount; i++)
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(uiCache.listTransform[0].GetChild(i).GetComponent<RectTransform>());
            }
        });
    }
}
