/*
 * Runs the loading state between login or a map change and the world. Enter restores or creates
 * player data, shows the loading screen and starts map setup after a 0.1 s timer; OnMapInitFinish
 * then builds the scene. Saved scene bytes are used only on the first entry after login or on a
 * door entry into an already marked map; otherwise the scene is generated from map entities. Next
 * the player and pets are placed and resources preloaded, and when the minimap reports it is ready
 * the state changes to World. lgcScene and lgcPlayer carry data between these steps and are
 * cleared in Exit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LdtkMap;
using Scene;
using UI;
using UnityEngine.Rendering.Universal;


internal class SttLoading : BaseState
{
    LogicScene lgcScene;

    LgcPlayer lgcPlayer;

    /// <summary>
    /// True only when the previous state was Login. It decides whether saved scene data may be
    /// loaded and whether the player's behaviour is reset.
    /// </summary>
    bool isFirstEnter;

    public override void Enter(StateType preStateType)
    {
        ResCenter.Instance.DeepUnLoad();
        // 初始化玩家资料
        if (preStateType == StateType.Login)
        {
            isFirstEnter = true;
            SingletonDataPool<DplPlayer>.Instance.Clear();
            // If there is no saved player blob, fresh player data is built and then given test
            // props.
            GameSaveMgr.Instance.getSavedObj("DplPlayer", out byte[] arrByte);
            if (arrByte != null)
            {
                SingletonDataPool<DplPlayer>.Instance.DeserializeProto(arrByte);
            }
            else
            {
                SingletonDataPool<DplPlayer>.Instance.InitNewPlayerData();
                SingletonDataPool<DplPlayer>.Instance.GenTestProp();
            }
        }
        else
        {
            isFirstEnter = false;
        }

        UIManager uiMgr = UIManager.Instance;
        uiMgr.CloseScene(SceneGroup.FLOAT);
        uiMgr.CloseScene<LoginUI>();
        LoadingUI ui = uiMgr.FindOrOpenScene<LoadingUI>(true, false);
        ui.SetTargetProgress(0.6f);
        MiniMap.Map.Instance.pause = true;
        SceneManager.LoadSceneAsync("LoadingScene");
        lgcScene = LogicScene.Instance;
        LogicFrame.pauseInput = true;
        ClearMount();

        // The map config is read before the timer, so it uses the mapId that holds when Enter
        // runs.
        Cfgmap cfgMap = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
        TimerUtil.SetTimeOut(0.1f, () => {
            Scene.MapManager.Instance.Init(cfgMap, SingletonDataPool<DplPlayer>.Instance.mapLevel, OnMapInitFinish);
        });
        AudioUtil.Instance.PauseBgMusic();
    }

    void OnMapInitFinish()
    {
        var dpl = SingletonDataPool<DplPlayer>.Instance;
        lgcScene.mapId = dpl.mapId;
        AddPlayer();

        CameraCutGameObject.Instance.ClearCull();
        CameraCutGameObject.Instance.Resume();

        byte[] objBytes = null;
        // On a normal map change (not first entry and enterDoor 0), objBytes stays null, so the
        // map is always regenerated fresh.
        if (isFirstEnter || dpl.enterDoor != 0)
        {
            if (dpl.listMarkedMap.Contains(dpl.mapId))
            {
                GameSaveMgr.Instance.getSavedObj("LogicScene_" + dpl.mapId.ToString(), out objBytes);
            }
        }
        if (objBytes != null)
        {
            // Restored scenes already hold their logic elements, so only decorations are added
            // back.
            lgcScene.DeserializeProto(objBytes);
            AddDecorateElement();
        }
        else
        {
            lgcScene.InitMapData(dpl.mapId);
            AddElement();
        }

        // Player placement cases. A door entry moves the player to the element whose sid is
        // abs(enterDoor) and clears enterDoor. A regenerated map or a non-first entry uses the
        // first Anchor point. A first entry with a saved scene keeps the position that was saved.
        if (dpl.enterDoor != 0)
        {
            int enterDoorId = Mathf.Abs(dpl.enterDoor);
            dpl.enterDoor = 0;
            var ele = lgcScene.GetBySid(enterDoorId);
            lgcPlayer.ResetByLoading(ele.pos);
        }
        else if (!isFirstEnter || objBytes == null)
        {
            var anchors = MapManager.Instance.getEntitiesByType(PointType.Anchor);
            var pt = anchors[0].worldPos;
            lgcPlayer.ResetByLoading(new VInt2(pt));
        }

        if (!isFirstEnter)
        {
            lgcPlayer.SetCurrBehavior(lgcPlayer.GetDefaultBehavior(), false);
        }
        MapManager.Instance.checkPlayerPosSafety(true);

        Preload();
        InitMount();

        // Changing to World waits for the minimap to finish initialising. The map-name tip, level
        // display and ability choice follow 2 s after that.
        MiniMap.Map.Instance.InitOver(() =>
        {
            StateManager.Instance.Change(StateType.World);

            TimerUtil.SetTimeOut(2f, () =>
            {
                TipsUI_V2.ShowMapNameTips(Cfgmap.Get(dpl.mapId).desc, true);
                // Shows the level preview only when the scene has a passed group and the card
                // returned for map -1 is a boss card; otherwise it updates the level display.
                if (LogicScene.Instance.hasPassGroup && DplPlayer.IsBoosCard(dpl.GetBTCardByMap(-1)))
                {
                    TopLeftUI.PreviewMapLevel();
                }
                else
                {
                    TopLeftUI.UpdateMapLevel();
                }
                if (dpl.arrCurrPlayerPool[0] != 0)
                {
                    ChooseRoguelikeUI.SelectPlayerAbility();
                }
            });

            MiniMap.Map.Instance.pause = false;
        });
        dpl.MiniMapData.InitMask();
        MiniMapUI ui = UIManager.Instance.FindOrOpenScene<MiniMapUI>(true, false);
        ui.InitMiniMap();
        ui.fadeState = FadeState.Open;
    }

    void Preload()
    {
        SingletonDataPool<DplPlayer>.Instance.PreloadDataRes();
        PreloadPublicRes();
        PreloadElementRes();
    }

    /// <summary>
    /// Preloads shared UI panels, effects and render prefabs with the flag true. Map mount prefabs
    /// in PreloadElementRes use false instead.
    /// </summary>
    void PreloadPublicRes()
    {
        ResCenter.Instance.Preload<GameObject>("ui/panel/player_info/pi_navigation.prefab", true);
        ResCenter.Instance.Preload<GameObject>("ui/panel/player_info/pi_equip.prefab", true);
        ResCenter.Instance.Preload<GameObject>("ui/panel/player_info/pi_bag.prefab", true);
        // effects
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/leveUp_1.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/FlyExp_Explosion.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/FlySolo_Explosion.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Prefab/RdrElement.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Prefab/RdrPlayer.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Prefab/RdrActor.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/UI/Character/Zolomon_1.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/LineLight.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/ItemLight/White.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/ItemLight/Green.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/ItemLight/Blue.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/ItemLight/Yellow.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/ItemLight/Orange.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/FlyExp_Star.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Other/Prefabs/FlySole_Star.prefab", true);
        ResCenter.Instance.Preload<GameObject>("Effect/Sword/Prefabs/FX_CoolDown.prefab", true);
    }

    void PreloadElementRes()
    {
        var map = MapManager.Instance.cfgmap;
        for (int i = 0; i < map.player_mount.Length; i++)
        {
            ResCenter.Instance.Preload<GameObject>(map.player_mount[i], false);
        }
    }

    public override void Exit(StateType nextStateType)
    {
        lgcScene = null;
        lgcPlayer = null;
    }

    void ClearMount()
    {
        var mainCam = Camera.main.transform;
        // DestroyImmediate is needed because Object.Destroy is deferred to the end of the frame.
        // With Destroy, childCount would not drop and this loop would never end.
        while (mainCam.childCount > 0)
        {
            Object.DestroyImmediate(mainCam.GetChild(0).gameObject);
        }
    }

    void InitMount()
    {
        var map = MapManager.Instance.cfgmap;
        // Needs at least three entries. Each is cast to byte, so for example [30, 40, 50] gives
        // Color32(30, 40, 50, 255).
        if (map.skybox_color.Length >= 3)
        {
            Camera.main.backgroundColor = new Color32((byte)map.skybox_color[0], (byte)map.skybox_color[1],
                    (byte)map.skybox_color[2], 255);
        }
    }

    void AddPlayer()
    {
        // A player already in the scene is reused. Only when none exists is one created, from the
        // "LgcPlayer" save or, without one, from config with id 1.
        lgcPlayer = lgcScene.self;
        if (lgcPlayer == null)
        {
            lgcPlayer = BaseLgcElement.Create<LgcPlayer>();
            GameSaveMgr.Instance.getSavedObj("LgcPlayer", out byte[] playerBytes);
            if (playerBytes != null)
            {
                lgcPlayer.DeserializeProto(playerBytes);
                SingletonDataPool<DplPlayer>.Instance.RepairPlayerTalent(lgcPlayer.level);
            }
            else
            {
                lgcPlayer.id = 1;
                lgcPlayer.InitFromCfg(Cfgglobal.GetInt("PLAYER_ROLE_ID"), 1);
            }

            lgcScene.AddElement(lgcPlayer);
        }
        else
        {
            // 死了就只有重置生命。
            Brain.Instance.AddThinker(lgcPlayer, false);
            // Attribute 1 at or below zero queues a REVIVE input for the next frame rather than
            // rebuilding the player.
            if (lgcPlayer.GetAttr(1) <= 0)
            {
                LogicInput inp = LogicInput.Create();
                inp.elementId = lgcPlayer.id;
                inp.type = InputType.REVIVE;
                lgcScene.newFrame.AddInput(inp, true);
            }
        }
        var map = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
        // viewDis uses light[0] only when the light array has at least five entries; otherwise it
        // is 0.
        lgcPlayer.viewDis = map.light.Length >= 5 ? map.light[0] : 0;
        // Each of the three pet slots that holds a pet is moved to the player's position plus its
        // bornOffset and registered with Brain again.
        for (int i = 0; i < 3; i++)
        {
            var pet = lgcScene.selfPet[i];
            if (pet != null)
            {
                pet.TransferPos(lgcPlayer.pos + pet.bornOffset);
                Brain.Instance.AddThinker(pet, false);
            }
        }
    }

    void AddElement()
    {
        var mapEntities = Scene.MapManager.Instance.getAllEntities();
        var dictEleReplace = lgcScene.dictEleReplace;
        lgcScene.InitMonsterLevelRange();
        for (int i = 0; i < mapEntities.Count; i++)
        {
            EntityInfo entity = mapEntities[i];
            // Anchors and mission award doors are not spawned as elements. Anchors are used only
            // for player placement.
            if (entity.pointType == PointType.Anchor || entity.pointType == PointType.Mission_Award_Door)
            {
                continue;
            }
            var eleID = entity.logicID;
            // dictEleReplace can swap an entity's logicID for another element id before the config
            // lookup. Ids with no config are skipped.
            if (dictEleReplace.TryGetValue(eleID, out int replace))
            {
                eleID = replace;
            }
            Cfgmap_element cfg = Cfgmap_element.Get(eleID);
            if (cfg != null)
            {
                Vector3 pos = entity.worldPos;
                lgcScene.GenElements(cfg, pos);
            }
        }
        // Elevators, switch links and moving platforms are set up after every entity has been
        // generated.
        lgcScene.GenElevator();
        lgcScene.LinkElevatorSwitch();
        lgcScene.GenMovePlatform();
    }

    /// <summary>
    /// Used only for restored scenes. It re-adds type-2 buildings of type-2 elements as render
    /// decorations and does not apply dictEleReplace.
    /// </summary>
    void AddDecorateElement()
    {
        var mapEntities = Scene.MapManager.Instance.getAllEntities();
        for (int i = 0; i < mapEntities.Count; i++)
        {
            EntityInfo entity = mapEntities[i];
            if (entity.pointType == PointType.Anchor || entity.pointType == PointType.Mission_Award_Door)
            {
                continue;
            }
            var eleID = entity.logicID;
            Cfgmap_element cfg = Cfgmap_element.Get(eleID);
            if (cfg != null && cfg.type == 2)
            {
                var length = cfg.ele_id.Length;
                // With several building ids, one is picked as Random.Range(0, 1000) % length. For
                // example, with length 3 a roll of 500 picks index 2.
                Cfgbuilding cfgbld = Cfgbuilding.Get(length == 1 ? cfg.ele_id[0] : cfg.ele_id[Random.Range(0, 1000) % length]);
                if (cfgbld.type == 2)
                {
                    RenderScene.Instance.AddDecorate(eleID, cfgbld.mount, entity.worldPos);
                }
            }
        }
    }
}
