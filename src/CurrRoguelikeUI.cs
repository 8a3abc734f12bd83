/*
 * Shows the player's owned roguelike abilities in a scroll list, together with a RogueLikeBuffTab
 * sub-UI, and lets the player close the scene or scroll it with held keys. The scene is kept when
 * closed, so OnReappear rebuilds the lists each time the scene shows; OnUIResLoaded calls it once
 * for the first showing. Scroll items are reused by index and surplus ones are hidden rather than
 * removed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UI;
using UnityEngine.EventSystems;

/// <summary>
/// All UI of rogue ability
/// </summary>
internal class CurrRoguelikeUI : UIScene
{
    public override string PrefabPath => "ui/panel/roguelike/curr_roguelike_ui.prefab";

    public override SceneGroup Group { get { return SceneGroup.FIRST; } }
    public override bool isFullScreen => false;
    public override bool DestroyWhenClose => false;

    private int currIndex = 0;
    
    private RogueLikeBuffTab _rogueLikeBuffTab;

    protected override void OnUIResLoaded()
    {
        // Both buttons close the scene; only button 0 plays the click sound.
        uiCache.listButton[0].onClick.AddListener(() =>
        {
            AudioUtil.PlayClick();
            Close();
        });
        uiCache.listButton[1].onClick.AddListener(() =>
        {
            Close();
        });

        _rogueLikeBuffTab = new RogueLikeBuffTab();
        // Cached for Tick's key scrolling; these are the same ScrollRectEx components that
        // OnReappear fills.
        playerAbilityView = uiCache.listTransform[0].GetComponent<ScrollRectEx>();
        enemyAbilityView = uiCache.listTransform[1].GetComponent<ScrollRectEx>();
        
        // The tab sub-UI is mounted under listTransform 2 before OnReappear runs, which sets its
        // flags and calls its FlushAllRogueAbility.
        AddSubUI(_rogueLikeBuffTab, uiCache.listTransform[2]);
        
        OnReappear();
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("esc");
        uiCache.listText[1].text = T.t("close");
    }

    protected override void OnReappear()
    {
        var pool = SingletonDataPool<DplPlayer>.Instance;

        // The templates in listGameObject are hidden; new list items are cloned from them through
        // ScrollRectEx.Add.
        foreach (var item in uiCache.listGameObject)
        {
            item.SetActive(false);
        }

        var listPlayerAbility = new Cfgroguelike_pool[0];
        var listEnemyAbility = new Cfgroguelike_pool[0];

        for (int i = 0; i < pool.listPlayerAbility.Count; i++)
        {
            var t = Cfgroguelike_pool.Get(pool.listPlayerAbility[i]);
            if (null != t)
            {
                // Filter parent skills here
                if (t.child == 0 || !pool.listPlayerAbility.Contains(t.child))
                {
                    ArrayUtil.Add(ref listPlayerAbility, t);
                }
            }
        }

        var playerContent = uiCache.listTransform[0].GetComponent<ScrollRectEx>();
        for (int i = 0; i < listPlayerAbility.Length; i++)
        {
            GameObject go;
            // Existing items are reused by position; new ones are added from template 0 with
            // scale, position and pivot reset.
            if (playerContent.ItemCount() > i)
            {
                go = playerContent.GetItem(i);
            }
            else
            {
                go = playerContent.Add(uiCache.listGameObject[0]);
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
            }

            SetRogueAbility(go, listPlayerAbility[i]);
        }

        // Items beyond the new count are deactivated rather than removed. Example: with five items
        // before and three abilities now, items 3 and 4 are hidden.
        for (int i = listPlayerAbility.Length; i < playerContent.ItemCount(); i++)
        {
            playerContent.GetItem(i).SetActive(false);
        }

        var enemyContent = uiCache.listTransform[1].GetComponent<ScrollRectEx>();
        // listEnemyAbility is created empty above, so this loop adds nothing and the next loop
        // hides every existing enemy item.
        for (int i = 0; i < listEnemyAbility.Length; i++)
        {
            GameObject go;
            if (enemyContent.ItemCount() > i)
            {
                go = enemyContent.GetItem(i);
            }
            else
            {
                go = enemyContent.Add(uiCache.listGameObject[1]);
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.GetComponent<RectTransform>().pivot = Vector2.one * 0.5f;
            }

            SetRogueAbility(go, listEnemyAbility[i]);
        }

        for (int i = listEnemyAbility.Length; i < enemyContent.ItemCount(); i++)
        {
            enemyContent.GetItem(i).SetActive(false);
        }
        _rogueLikeBuffTab.isShow = true; 
        _rogueLikeBuffTab.abilityOpenAnim = true;
        _rogueLikeBuffTab.FlushAllRogueAbility();

        InitController();
    }

    private void InitController()
    {
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[0], "kb_esc", "gp_buttonEast");
    }

    private void SetRogueAbility(GameObject ui, Cfgroguelike_pool roguelikeCfg)
    {
        // Activates the item, because the trailing loop may have hidden it earlier. The icon
        // sprite is assigned exactly as loaded.
        ui.SetActive(true);
        var card = ui.GetComponent<UICache>();
        card.listText[0].text = T.t(roguelikeCfg.name);
        card.listText[1].text = T.t(roguelikeCfg.desc);
        card.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(roguelikeCfg.icon);
        card.listImage[1].sprite = UIUtil.GetCurrRogueLikeUIIconFG(roguelikeCfg.quality);
    }

    private bool up;
    private bool down;
    private ScrollRectEx playerAbilityView;
    private ScrollRectEx enemyAbilityView;
    private bool left = true;

    protected override void Tick(float delta)
    {
        base.Tick(delta);

        // While a key is held, both views move 0.1 of their normalized range each frame. Holding
        // both keys adds and then subtracts the same amount, leaving the views in place.
        if (up || down)
        {
            if (up)
            {
                playerAbilityView.verticalNormalizedPosition += 0.1f;
                enemyAbilityView.verticalNormalizedPosition += 0.1f;
            }

            if (down)
            {
                playerAbilityView.verticalNormalizedPosition -= 0.1f;
                enemyAbilityView.verticalNormalizedPosition -= 0.1f;
            }
        }
    }

    /// <summary>
    /// Clears the held flag on release; HandlePress sets it on press.
    /// </summary>
    protected override void HandleRelease(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                up = false;
                break;
            case KeyCode.DownArrow:
                down = false;
                break;
            default:
                break;
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Escape:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.UpArrow:
                up = true;
                break;
            case KeyCode.DownArrow:
                down = true;
                break;
        }
    }
}
