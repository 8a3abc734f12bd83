/*
 * Shows an in-world tutorial hint while the player stands inside a configured scene_guide area,
 * and records one-shot guides once the player performs the requested action. Tick either searches
 * all guide configs for an area containing the player or tracks the one held in currShowCfg,
 * calling FlushShow when a guide becomes active. FlushShow turns the guide's translated tips
 * string into pooled key-icon and text items under transTips. CheckOk decides from the player's
 * current behaviour whether the guide is satisfied, and completed ids go into the player's
 * listSceneGuide so later searches skip them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI;

class SceneGuideUI : UIScene {
    private Transform transTips;
    /// <summary>
    /// Pools of key-icon and text items. Each pool starts with the template from the prefab and
    /// grows by cloning it when a tip needs more items.
    /// </summary>
    private List<UICache> listItembtn = new List<UICache>();
    private List<UICache> listItemText = new List<UICache>();
    /// <summary>
    /// Guide currently shown, or null while no guide area contains the player; transTips is visible
    /// only while this is set.
    /// </summary>
    private Cfgscene_guide currShowCfg;

    override public string PrefabPath { get { return "ui/panel/other/scene_guide_ui.prefab"; } }
    override public SceneGroup Group { get { return SceneGroup.HUD; } }
    override public bool isFullScreen { get { return false; } }
    override public bool InterruptEvent { get { return false; } }
    override public bool PauseGame { get { return false; } }
    override public bool DestroyWhenClose { get { return true; } }
    protected override void OnUIResLoaded()
    {
        transTips = uiCache.listGameObject[0].transform;
        transTips.gameObject.SetActive(false);

        listItembtn.Add(uiCache.listGameObject[1].GetComponent<UICache>());
        listItemText.Add(uiCache.listGameObject[2].GetComponent<UICache>());
        currShowCfg = null;

        InitController();
    }

    private void InitController()
    {
    }

    override protected void Tick(float delta)
    {
        Scene.LgcPlayer player = Scene.LogicScene.Instance.self;
        VInt2 playerPos = player.pos;
        // The search runs only when no guide is active, and the first match in GetAll order wins,
        // so overlapping areas never show two guides at once.
        if (currShowCfg == null)
        {
            foreach (Cfgscene_guide cfg in Cfgscene_guide.GetAll())
            {
                // Guides already recorded as completed are never shown again.
                if (SingletonDataPool<DplPlayer>.Instance.listSceneGuide.Contains(cfg.id))
                {
                    continue;
                }
                VInt2 centerPos;
                // pos holds the area's center and rect its half extents along x and y.
                centerPos.x = cfg.pos[0]; centerPos.y = cfg.pos[1];
                VInt2 half;
                half.x = cfg.rect[0]; half.y = cfg.rect[1];
                if (IntMath.IsPointInRect(playerPos, centerPos, half))
                {
                    currShowCfg = cfg;
                    FlushShow();
                    break;
                }
            }
        }
        if (currShowCfg != null)
        {
            VInt2 centerPos;
            centerPos.x = currShowCfg.pos[0]; centerPos.y = currShowCfg.pos[1];
            VInt2 half;
            half.x = currShowCfg.rect[0]; half.y = currShowCfg.rect[1];
            // Leaving the area hides the hint without recording completion, so an unfinished
            // one-shot guide reappears when the player enters again.
            if (!IntMath.IsPointInRect(playerPos, centerPos, half))
            {
                currShowCfg = null;
                transTips.gameObject.SetActive(false);
                return;
            }

            // Guides with a nonzero repeat are never completed here; they stay visible for as long
            // as the player remains in the area.
            if (currShowCfg.repeat == 0 && CheckOk()) //教程只触发一次，则记住
            {
                // The Contains check keeps the id list free of duplicates.
                if (!SingletonDataPool<DplPlayer>.Instance.listSceneGuide.Contains(currShowCfg.id))
                {
                    SingletonDataPool<DplPlayer>.Instance.listSceneGuide.Add(currShowCfg.id);
                }
                currShowCfg = null;
                transTips.gameObject.SetActive(false);
                return;
            }

            //更新提示窗口
            Scene.BaseRdrElement renderTarget = Scene.RenderScene.Instance.self;
            // Anchors the hint 500 units above the player's height along VInt2.up, relative to the
            // render root. That point is projected by the main camera to screen space and then
            // converted to UI coordinates.
            Vector3 worldPosition = (VInt2.up * (player.height + 500)).vec2;
            worldPosition += renderTarget.root.localPosition;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
            Vector3 uiPos = UIManager.Instance.ScreenToUIPoint(screenPos);
            // Flooring y keeps the hint on whole UI units vertically.
            uiPos.y = Mathf.Floor(uiPos.y);
            transTips.localPosition = uiPos;
        }
    }
    public override void InitLanguage()
    {
        base.InitLanguage();
        // Rebuilding after a language change re-translates the active guide's tips; FlushShow
        // returns at once when no guide is shown.
        FlushShow();
    }
    private void FlushShow()
    {
        if (currShowCfg == null)
        {
            return;
        }
        transTips.gameObject.SetActive(true);
        // The translated text is read as marker and payload pairs split on '$'. A marker starting
        // with '1' makes a key item and one starting with '2' makes a text item, so "1$K$2$T"
        // gives a key item for K followed by a text item showing T. Any other marker is skipped.
        string[] arrTips = T.t(currShowCfg.tips).Split('$');
        int currIndex = 0, currIndexText = 0;
        for (int i = 0; i < arrTips.Length; i += 2)
        {
            if (arrTips[i][0] == '1')
            {
                if (currIndex >= listItembtn.Count)
                {
                    GameObject objItem = GameObject.Instantiate(uiCache.listGameObject[1], transTips);
                    listItembtn.Add(objItem.GetComponent<UICache>());
                }
                string stringKb = "";
                List<string> listGP = new List<string>();
                // A payload containing '/' lists several input names. Each name GetGamePadIndex
                // finds adds its translated keyboard key to a '/'-joined label and its gamepad
                // control id to listGP.
                if (arrTips[i + 1].Contains("/"))
                {
                    string[] arrGk = arrTips[i + 1].Split("/");
                    for (int j = 0; j < arrGk.Length; j++)
                    {
                        int gpIndex = ControllerIconManager.Instance.GetGamePadIndex(arrGk[j]);
                        if (gpIndex != -1)
                        {
                            stringKb += T.t("kb_" + InputManager.Instance.arrKB[gpIndex].name) + (j == arrGk.Length - 1 ? "" : "/");
                            if (InputManager.Instance.arrGP[gpIndex] != null)
                            {
                                string directionString = "";
                                var input = InputManager.Instance;
                                // Controls under the dpad, left stick or right stick get a dpad_,
                                // ls_ or rs_ prefix, giving ids shaped like gp_dpad_ plus the
                                // control name.
                                if (input.arrGP[gpIndex].parent != null)
                                {
                                    if (input.arrGP[gpIndex].parent.name == "dpad")
                                    {
                                        directionString = "dpad_";
                                    }
                                    else if (input.arrGP[gpIndex].parent.name == "leftStick")
                                    {
                                        directionString = "ls_";
                                    }
                                    else if (input.arrGP[gpIndex].parent.name == "rightStick")
                                    {
                                        directionString = "rs_";
                                    }
                                }
                                listGP.Add("gp_" + directionString + InputManager.Instance.arrGP[gpIndex].name);
                            }
                        }
                    }
                }
                else if (arrTips[i + 1].Contains(","))
                {
                    // A payload with ',' gives the keyboard text and one gamepad id directly, in
                    // the form keyboard,gamepad.
                    string[] arrKK = arrTips[i + 1].Split(",");
                    stringKb = arrKK[0];
                    listGP.Add(arrKK[1]);
                }
                else
                {
                    string keyName = arrTips[i + 1];
                    int gpIndex = ControllerIconManager.Instance.GetGamePadIndex(keyName);
                    if (gpIndex != -1)
                    {
                        // A single known input name yields the kb_ id of its keyboard key,
                        // untranslated in this branch, plus a gamepad id built the same way as
                        // above.
                        stringKb = "kb_" + InputManager.Instance.arrKB[gpIndex].name;
                        if (InputManager.Instance.arrGP[gpIndex] != null)
                        {
                            string directionString = "";
                            if (InputManager.Instance.arrGP[gpIndex].parent != null)
                            {
                                if (InputManager.Instance.arrGP[gpIndex].parent.name == "dpad")
                                {
                                    directionString = "dpad_";
                                }
                                else if (InputManager.Instance.arrGP[gpIndex].parent.name == "leftStick")
                                {
                                    directionString = "ls_";
                                }
                                else if (InputManager.Instance.arrGP[gpIndex].parent.name == "rightStick")
                                {
                                    directionString = "rs_";
                                }
                            }
                            listGP.Add("gp_" + directionString + InputManager.Instance.arrGP[gpIndex].name);
                        }
                    }
                    else
                    {
                        // An unknown name is passed as both the keyboard text and the gamepad id.
                        stringKb = keyName;
                        listGP.Add(keyName);
                    }
                }
                // Registration names use the running key index, so the n-th key in the tips always
                // reuses the n-th pooled item.
                ControllerIconManager.Instance.RegisButton(rootGameObject.name, "key_" + currIndex, listItembtn[currIndex].GetComponent<Image>(), stringKb, listGP.ToArray());
                listItembtn[currIndex].gameObject.SetActive(true);

                currIndex++;
            }
            else if (arrTips[i][0] == '2')
            {
                if (currIndexText >= listItemText.Count)
                {
                    GameObject objItem = GameObject.Instantiate(uiCache.listGameObject[2], transTips);
                    listItemText.Add(objItem.GetComponent<UICache>());
                }
                UICache itemText = listItemText[currIndexText];
                itemText.gameObject.SetActive(true);
                Text text = itemText.listText[0];
                RectTransform texttf = text.rectTransform;
                text.text = arrTips[i + 1];
                // The text box width is set to the string's preferred width while its height is
                // kept.
                texttf.sizeDelta = new Vector2(text.preferredWidth, texttf.sizeDelta.y);

                currIndexText++;
            }
        }
        // Items left over from a longer previous tip are hidden rather than destroyed, so they
        // stay available for reuse.
        for (int i = currIndex; i < listItembtn.Count; i++)
        {
            ControllerIconManager.Instance.UnRegis(rootGameObject.name + "Key_" + i);
            listItembtn[i].gameObject.SetActive(false);
        }
        for (int i = currIndexText; i < listItemText.Count; i++)
        {
            listItemText[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns whether the player's current behaviour satisfies the guide's behavior code; any code
    /// outside 1 to 6 is never satisfied.
    /// </summary>
    private bool CheckOk()
    {
        Scene.LgcPlayer player = Scene.LogicScene.Instance.self;
        switch (currShowCfg.behavior)
        {
            case 1: //跳跃
                return player.currBehavior is Scene.BhvJump;
            case 2: //二段跳跃
                Scene.BhvJump behavior = player.currBehavior as Scene.BhvJump;
                // A jump counts as the second jump once firstJump is false.
                return behavior != null && !behavior.firstJump;
            case 3: //攻击
                Scene.BhvUseSkill useskill = player.currBehavior as Scene.BhvUseSkill;
                if (useskill == null || useskill.cfgskill.trigger_area.Length == 0)
                {
                    return false;
                }
                // The trigger_area row is chosen by the player's TRIGGER_AREA ability level for
                // their type, and any nonzero entry in that row counts as an attack.
                int level = SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(player.cfg.type, RogueSkillAbility.TRIGGER_AREA);
                foreach (int val in useskill.cfgskill.trigger_area[level])
                {
                    if (val != 0)
                    {
                        return true;
                    }
                }
                return false;
            case 4: //下落
                return player.currBehavior is Scene.BhvFall;
            case 5: //冲刺
                Scene.BhvUseSkill useskill2 = player.currBehavior as Scene.BhvUseSkill;
                // Only this one skill id counts as the dash.
                if (useskill2 == null || useskill2.cfgskill.id != 999998)
                {
                    return false;
                }
                return true;
            case 6: //盾反
                return player.currBehavior is Scene.BhvShield;

            default:
                return false;
        }
    }
}
