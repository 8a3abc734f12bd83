/*
 * Shows the player's story so far as a scrollable list of theme headers and event entries. When a
 * door leads to two different maps, it also lets the player pick one. OpenWith opens or reuses the
 * scene and calls Init, which rebuilds the list from the player's event ids and fills the choice
 * panel for both maps. Tick fades in the newest entry and scrolls while an up or down key is held.
 * HandlePress and HandleRelease set the held flags, move the selection and, on confirm, queue a
 * portal-entry input for the chosen map. The scene is kept on close, so pooled rows and fields
 * carry over between openings.
 */
using UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StoryUI : UIScene
{
    int doorId;
    int mapL;
    int mapR;
    Sprite spBtnChooseY;
    Sprite spBtnChooseN;
    /// <summary>
    /// Text colour of the newest entry; only its alpha changes, rising from 0 towards 1 during the
    /// fade-in.
    /// </summary>
    Color colLastStory = new Color32(157,157,178,255);
    /// <summary>
    /// True selects map1 (mapL), false selects map2 (mapR).
    /// </summary>
    bool currChooseLeft;
    /// <summary>
    /// True only when the two maps differ; then the confirm button and choice panel show and the
    /// last entry is not faded.
    /// </summary>
    bool showChoose;
	bool pressUp;
	bool pressDown;
    UICache cacheLastStory;
    ScrollRectEx scrollRect;
    RectTransform rtContent;
    RectTransform rtChoose;
    /// <summary>
    /// Normalized scroll position in 0..1 while scrolling; a negative value counts the layout
    /// passes still pending after a rebuild.
    /// </summary>
    float scrollPos;
    VerticalLayoutGroup vlg;
    /// <summary>
    /// Row pools; entry 0 of each is the row already in the layout and serves as the template for
    /// clones, and rows are reused in order on every rebuild.
    /// </summary>
    List<UICache> listChaceTheme = new List<UICache>();
	List<UICache> listChaceItem = new List<UICache>();

    public static void OpenWith(int doorId, int map1, int map2)
    {
        // An already open or hidden instance may be returned, so Init has to reset every piece of
        // state it relies on.
        var story = UIManager.Instance.FindOrOpenScene<StoryUI>(true, false);
        story.Init(doorId, map1, map2);
    }

    public override string PrefabPath { get { return "ui/panel/story/story_ui.prefab"; } }
	public override SceneGroup Group { get { return SceneGroup.FIRST; } } // 防止弹框被其他第二层的场景遮盖
	public override bool DestroyWhenClose { get { return false; } }

    protected override void OnUIResLoaded()
    {
        // Buttons map onto key codes so clicks and keys share the HandlePress path.
        uiCache.listButton[0].onClick.AddListener(() => HandlePress(KeyCode.LeftArrow));
        uiCache.listButton[1].onClick.AddListener(() => HandlePress(KeyCode.RightArrow));
        uiCache.listButton[2].onClick.AddListener(() => HandlePress(KeyCode.Space));
        uiCache.listButton[3].onClick.AddListener(() => HandlePress(KeyCode.Escape));
        listChaceTheme.Add(uiCache.listGameObject[0].GetComponent<UICache>());
        listChaceItem.Add(uiCache.listGameObject[1].GetComponent<UICache>());
        scrollRect = uiCache.listGameObject[3].GetComponent<ScrollRectEx>();
        rtContent = uiCache.listTransform[0] as RectTransform;
        rtChoose = uiCache.listTransform[1] as RectTransform;
        rtChoose.gameObject.SetActive(false);
        vlg = rtContent.GetComponent<VerticalLayoutGroup>();
        spBtnChooseY = ResCenter.Instance.Load<Sprite>("ui/atlas/stroy/juqingxuanze05.png");
        spBtnChooseN = ResCenter.Instance.Load<Sprite>("ui/atlas/stroy/juqingxuanze07.png");
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("story_choose_title");//当前剧情
        uiCache.listText[5].text = T.t("story_choose_tips");//此时可以在“是”和“否”之间选择
        uiCache.listText[10].text = T.t("yes");//是
        uiCache.listText[12].text = T.t("back");//否
    }

    void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Enter", uiCache.listImage[2], "space", "gp_buttonSouth");
        if (showChoose)
        {
            uiCache.listText[11].text = T.t("choose");
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[3], "u_r", "gp_dpad_up", "gp_dpad_right");
        }
        else
        {
            uiCache.listText[11].text = T.t("scroll");
			ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[3], "u_d", "gp_dpad_up", "gp_dpad_down");
        }
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[4], "kb_esc", "gp_buttonEast");
    }

    void Init(int doorId, int map1, int map2)
    {
        this.doorId = doorId;
        // The same map id on both sides means a plain door: list only, no choice.
        showChoose = map1 != map2;
        uiCache.listButton[2].gameObject.SetActive(showChoose);
        // Runs before mapL and mapR are assigned, which is fine because ShowStoryList does not
        // read them.
        ShowStoryList(showChoose);
        mapL = map1;
        mapR = map2;
        if (showChoose)
        {
            currChooseLeft = true;
            uiCache.listGameObject[2].SetActive(true);
            uiCache.listGameObject[2].transform.SetAsLastSibling();
            Cfgmap cmap = Cfgmap.Get(map1);
            uiCache.listText[1].text = T.t(cmap.name);
            uiCache.listText[3].text = T.t(cmap.clue_desc);
            uiCache.listText[6].text = T.t(cmap.name);
            uiCache.listText[7].text = T.t(cmap.choose_desc);
            cmap = Cfgmap.Get(map2);
            uiCache.listText[2].text = T.t(cmap.name);
            uiCache.listText[4].text = T.t(cmap.clue_desc);
            uiCache.listText[8].text = T.t(cmap.name);
            uiCache.listText[9].text = T.t(cmap.choose_desc);
            // The selection always starts on the left map.
            ResetChoose(true);
        }
        else
        {
            uiCache.listGameObject[2].SetActive(false);
        }
        InitController();
    }

    void ShowStoryList(bool showChoose)
    {
        var p = SingletonDataPool<DplPlayer>.Instance;
        int theme = -1, uiThemeCount = 0, uiItemCount = 0;
        // Events are walked in stored order. A header is inserted whenever the theme differs from
        // the previous shown event, so a theme that returns later gets a second header. For
        // example, themes 1,1,2,1 give headers 1,2,1 and four items.
        for (int i = 0, len = p.listEvent.Count; i < len; i++)
        {
            var cevent = Cfgevent.Get(p.listEvent[i]);
            // Events with show_type 3 or 4 get no row and do not affect theme grouping.
            if (cevent.show_type == 3 || cevent.show_type == 4) continue;
            if (cevent.theme != theme)
            {
                theme = cevent.theme;
                // The pool grows by cloning the template under the content transform only when
                // more rows are needed than exist.
                if(uiThemeCount >= listChaceTheme.Count)
                {
                    var go = GameObject.Instantiate(uiCache.listGameObject[0],uiCache.listTransform[0]);
                    listChaceTheme.Add(go.GetComponent<UICache>());
                }
                UICache uicache = listChaceTheme[uiThemeCount];
                // Moving each reused row to the end rebuilds the sibling order to match the event
                // order, wherever the row sat before.
                uicache.transform.SetAsLastSibling();
                uicache.gameObject.SetActive(true);
                uicache.listText[0].text = T.t("theme"+theme);
                uiThemeCount++;
            }
            if (uiItemCount >= listChaceItem.Count)
            {
                var go = GameObject.Instantiate(uiCache.listGameObject[1], uiCache.listTransform[0]);
                listChaceItem.Add(go.GetComponent<UICache>());
            }
            UICache uicache2 = listChaceItem[uiItemCount];
            uicache2.transform.SetAsLastSibling();
            uicache2.gameObject.SetActive(true);
            uicache2.listText[0].text = T.t(cevent.desc);
            uiItemCount++;
        }
        // A value of -2 makes Tick run two forced layout passes pinned to the bottom, so the list
        // opens at the newest entry once the content size settles.
        scrollPos = -2;
        scrollRect.verticalNormalizedPosition = 0;

        // Only on a plain door does the last entry fade in; with a choice it shows at full colour.
        if (!showChoose && uiItemCount > 0)
        {
            cacheLastStory = listChaceItem[uiItemCount - 1];
            colLastStory.a = 0;
            cacheLastStory.listText[0].color = colLastStory;
        }

        // Rows beyond this build's count stay in the pool but are hidden.
        for (int i = uiThemeCount; i < listChaceTheme.Count; i++)
        {
            listChaceTheme[i].gameObject.SetActive(false);
        }
        for (int i = uiItemCount; i < listChaceItem.Count; i++)
        {
            listChaceItem[i].gameObject.SetActive(false);
        }
    }

    void ResetChoose(bool left)
    {
        currChooseLeft = left;
        uiCache.listImage[0].sprite = currChooseLeft ? spBtnChooseY : spBtnChooseN;
        uiCache.listImage[1].sprite = currChooseLeft ? spBtnChooseN : spBtnChooseY;
        // The highlight frame's y offset is -150 for the left option and -296 for the right.
        rtChoose.anchoredPosition = Vector2.up * (currChooseLeft ? -150 : -296);
    }

    protected override void Tick(float delta)
    {
        if (cacheLastStory != null)
        {
            // Alpha grows by the frame's delta, so the fade takes about one second of ticks.
            colLastStory.a += delta;
            cacheLastStory.listText[0].color = colLastStory;
            if (colLastStory.a >= 1)
            {
                cacheLastStory = null;
            }
        }
        // Scrolls only when exactly one of up and down is held; holding both cancels out.
        if (pressDown != pressUp)
        {
            // Speed is in normalized units per second, scaled to content height minus 900. Height
            // 2500 gives 800/1600 = 0.5, which crosses the whole list in 2 s. Any height up to
            // 1000 uses the floor of 100, giving 8.
            float mySpeed = 800f / Mathf.Max(100f, rtContent.sizeDelta.y - 900f);
            scrollPos += delta * (pressDown ? -mySpeed : mySpeed);
            scrollPos = Mathf.Clamp(scrollPos, 0, 1);
            scrollRect.verticalNormalizedPosition = scrollPos;
        }
        // Each tick consumes one pending pass: -2, then -1, then 0, after which this stops.
        if (scrollPos < 0)
        {
            scrollPos++;
            // Toggling the layout group forces it to recalculate before the view snaps back to the
            // bottom.
            vlg.enabled = false;
            vlg.enabled = true;
            scrollRect.verticalNormalizedPosition = 0;
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                // Scrolling starts from the current position, so it continues from wherever the
                // list was dragged.
                scrollPos = scrollRect.verticalNormalizedPosition;
                pressUp = true;
                break;
            case KeyCode.DownArrow:
                scrollPos = scrollRect.verticalNormalizedPosition;
                pressDown = true;
                break;
            case KeyCode.Escape:
                Close();
                break;
            case KeyCode.LeftArrow:
                ResetChoose(true);
                break;
            case KeyCode.RightArrow:
                ResetChoose(false);
                break;
            case KeyCode.Space:
                // Confirm does nothing on a plain door.
                if (showChoose)
                {
                    Close();
                    // willLinkMap holds the chosen map and is copied into vec2.x. The input's
                    // param carries the door id and elementId the player's own element.
                    Scene.LogicScene.Instance.willLinkMap = currChooseLeft ? mapL : mapR;
                    Scene.LogicInput input = Scene.LogicInput.Create();
                    input.elementId = Scene.LogicScene.Instance.self.id;
                    input.type = Scene.InputType.ENTER_PORTAL;
                    input.param = doorId;
                    input.vec2.x = Scene.LogicScene.Instance.willLinkMap;
                    Scene.LogicScene.Instance.newFrame.AddInput(input, false);
                }
                break;
        }
    }
	protected override void HandleRelease(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                pressUp = false;
                break;
            case KeyCode.DownArrow:
                pressDown = false;
                break;
        }
    }
}
