#define USE_INPUTSYSTEM
#define USE_LEGACYINPUT
using System.Collections.Generic;
using ThinkingAnalytics;
using Scene;
using UI;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.SceneManagement;

class InputManager : MonoBehaviour
{
    private static InputManager _inst;
    public static InputManager Instance
    {
        get
        {
            if (_inst == null)
            {
                var go = new GameObject("[InputManager]");
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<InputManager>();
#if !UNITY_EDITOR
                go.hideFlags = HideFlags.HideInHierarchy;
#endif
            }
            return _inst;
        }
    }

    public const int I_JUMP = 0;
    public const int I_SPRINT = 1;
    public const int I_ATTACK1 = 2;
    public const int I_ATTACK2 = 3;
    public const int I_STORY_OR_SELL = 4;
    public const int I_INTERACTION = 5;
    public const int I_MAP = 6;
    public const int I_UP = 7;
    public const int I_RIGHT = 8;
    public const int I_DOWN = 9;
    public const int I_LEFT = 10;
    public const int I_SKILL1 = 11;
    public const int I_SKILL2 = 12;
    public const int I_SKILL3 = 13;
    public const int I_SKILL4 = 14;
    public const int I_SKILL5 = 15;
    public const int I_SKILL6 = 16;

    public const int I_COUNT_KB = 17;
    public const int I_COUNT_GP = 17;
    public int pressAttackKey;
    
    private Keyboard kb;
    private Mouse mouse;
    private Gamepad gp;

    ButtonControl[] arrayCanUseKeyControl = new ButtonControl[73];
    ButtonControl[] arrayCanUseButtonControl = new ButtonControl[30];
    ButtonControl[] canNotUseButtonControl = new ButtonControl[1];

    public ButtonControl[] arrKB = new ButtonControl[I_COUNT_KB];
    private ButtonControl[] arrKBDefault = new ButtonControl[I_COUNT_KB];
    public ButtonControl[] arrGP = new ButtonControl[I_COUNT_GP];
    private ButtonControl[] arrGPDefault = new ButtonControl[I_COUNT_GP];

    private int lastDirX;
    private int lastDirY;

    public void Init()
    {
        try
        {
#if USE_INPUTSYSTEM
            logicScene = LogicScene.Instance;
            var currKB = Keyboard.current;
            var currMouse = Mouse.current;
            InitKeyboard(currKB, currMouse);
            var currGp = Gamepad.current;
            InitGamepad(currGp);
#endif
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            var properties = new Dictionary<string, object>();
            properties.Add("error_data", e);
            ThinkingAnalyticsAPI.Track("INPUT_INIT_ERROR", properties);
        }
    }

    private LogicScene logicScene;
    private void LateUpdate()
    {
        if (UIManager.Instance.interruptEventUICount > 0)
        {
            HandleUIInput();
            return;
        }
        HandleSceneInput();
    }

    private void HandleUIInput()
    {
        var topUI = UIManager.Instance.GetTopInterruptEventUI();
        if (topUI == null)
        {
            return;
        }
        var currKB = Keyboard.current;
        var bKB = currKB != null;
        var currMouse = Mouse.current;
        var bMouse = currMouse != null;
        InitKeyboard(currKB, currMouse);
        var currGp = Gamepad.current;
        var bGp = currGp != null;
        InitGamepad(currGp);
        if (topUI is SettingUI)
        {
            var ui = topUI as SettingUI;
            if (ui.subHotkeyUI.btnSet)
            {
                if (bKB && currKB.escapeKey.wasPressedThisFrame
                    || (bGp && currGp.startButton.wasPressedThisFrame))
                {
                    ui.subHotkeyUI.loseAccurate();
                }

                if (bKB && currKB.anyKey.wasPressedThisFrame && GetPressedThisFrameCanUseKeyControl() == null
                    || (bGp && GetPressedThisFrameCanNotUseButtonControl() != null))
                {
                    ui.subHotkeyUI.unableButtonTip();
                }

                if (bMouse && (currMouse.leftButton.wasPressedThisFrame || currMouse.leftButton.wasReleasedThisFrame || currMouse.rightButton.wasReleasedThisFrame || currMouse.rightButton.wasPressedThisFrame))
                {
                    return;
                }
            }
        }
        if (bKB && (currKB.leftArrowKey.wasReleasedThisFrame || currKB.aKey.wasReleasedThisFrame)
            || bGp && (currGp.dpad.left.wasReleasedThisFrame || currGp.leftStick.left.wasReleasedThisFrame))
        {
            topUI._HandleRelease(KeyCode.LeftArrow);
        }
        if (bKB && (currKB.rightArrowKey.wasReleasedThisFrame || currKB.dKey.wasReleasedThisFrame)
            || (bGp && (currGp.dpad.right.wasReleasedThisFrame || currGp.leftStick.right.wasReleasedThisFrame)))
        {
            topUI._HandleRelease(KeyCode.RightArrow);
        }
        if (bKB && (currKB.upArrowKey.wasReleasedThisFrame || currKB.wKey.wasReleasedThisFrame)
            || (bGp && (currGp.dpad.up.wasReleasedThisFrame || currGp.leftStick.up.wasReleasedThisFrame)))
        {
            topUI._HandleRelease(KeyCode.UpArrow);
        }
        if (bKB && (currKB.downArrowKey.wasReleasedThisFrame || currKB.sKey.wasReleasedThisFrame)
            || (bGp && (currGp.dpad.down.wasReleasedThisFrame || currGp.leftStick.down.wasReleasedThisFrame)))
        {
            topUI._HandleRelease(KeyCode.DownArrow);
        }
        //确认
        if (bKB && currKB.cKey.wasReleasedThisFrame || (bGp && currGp.rightTrigger.wasReleasedThisFrame))
        {
            topUI._HandleRelease(KeyCode.C);
        }
        //返回
        if (bKB && currKB.vKey.wasReleasedThisFrame || (bGp && currGp.leftTrigger.wasReleasedThisFrame))
        {
            topUI._HandleRelease(KeyCode.V);
        }
        if (bKB && currKB.rKey.wasReleasedThisFrame || (bGp && currGp.xButton.wasReleasedThisFrame))
        {
            topUI._HandleRelease(KeyCode.R);
        }
        //UI左按
        if (bKB && (currKB.leftArrowKey.wasPressedThisFrame || currKB.aKey.wasPressedThisFrame)
            || bGp && (currGp.dpad.left.wasPressedThisFrame || currGp.leftStick.left.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.LeftArrow);
        }
        //UI右按
        if (bKB && (currKB.rightArrowKey.wasPressedThisFrame || currKB.dKey.wasPressedThisFrame)
            || (bGp && (currGp.dpad.right.wasPressedThisFrame || currGp.leftStick.right.wasPressedThisFrame)))
        {
            topUI._HandlePress(KeyCode.RightArrow);
        }
        //UI上按
        if (bKB && (currKB.upArrowKey.wasPressedThisFrame || currKB.wKey.wasPressedThisFrame)
            || (bGp && (currGp.dpad.up.wasPressedThisFrame || currGp.leftStick.up.wasPressedThisFrame)))
        {
            topUI._HandlePress(KeyCode.UpArrow);
        }
        //UI下按
        if (bKB && (currKB.downArrowKey.wasPressedThisFrame || currKB.sKey.wasPressedThisFrame)
            || (bGp && (currGp.dpad.down.wasPressedThisFrame || currGp.leftStick.down.wasPressedThisFrame)))
        {
            topUI._HandlePress(KeyCode.DownArrow);
        }
        //tianfu
        if (bKB && currKB.cKey.wasPressedThisFrame || (bGp && currGp.rightTrigger.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.C);
        }
        //baowu
        if (bKB && currKB.vKey.wasPressedThisFrame || (bGp && currGp.leftTrigger.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.V);
        }
        // jiefangshuixi
        if (bKB && currKB.rKey.wasPressedThisFrame || (bGp && currGp.xButton.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.R);
        }
        if (bKB && currKB.fKey.wasPressedThisFrame || (bGp && currGp.yButton.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.F);
        }
        //确认跳过
        if (bKB && currKB.spaceKey.wasPressedThisFrame || (bGp && currGp.aButton.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.Space);
        }

        //返回关闭
        if (bKB && currKB.escapeKey.wasPressedThisFrame || (bGp && (currGp.bButton.wasPressedThisFrame || currGp.startButton.wasPressedThisFrame)))
        {
            topUI._HandlePress(KeyCode.Escape);
        }

        //过滤
        if (bKB && currKB.qKey.wasPressedThisFrame || (bGp && currGp.leftShoulder.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.Q);
        }
        if (bKB && currKB.eKey.wasPressedThisFrame || (bGp && currGp.rightShoulder.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.E);
        }

        // 更换页签
        if (bKB && currKB.tabKey.wasPressedThisFrame || (bGp && currGp.selectButton.wasPressedThisFrame))
        {
            topUI._HandlePress(KeyCode.Tab);
        }
    }

    public void GamepadVibrate(float time, float low = 0.2f, float high = 0.5f)
    {
        var gp = Gamepad.current;
        if (gp == null)
        {
            return;
        }
        if (ControllerIconManager.Instance.IsGamePadChanged(gp))
        {
            gp.SetMotorSpeeds(low, high);
            gp.ResumeHaptics();
            TimerUtil.SetTimeOut(time, () =>
            {
                Gamepad.current?.PauseHaptics();
            });
        }
    }

    private void HandleSceneInput()
    {
        if (!(Singleton<StateManager>.Instance.currState is SttWorld))
        {
            return;
        }

        pressAttackKey = -1;
        
        var currKB = Keyboard.current;
        var bKB = currKB != null;

        var currMouse = Mouse.current;
        InitKeyboard(currKB, currMouse);
        var currGp = Gamepad.current;
        var bGp = currGp != null;
        InitGamepad(currGp);
        if (bKB && currKB.escapeKey.wasPressedThisFrame || (bGp && currGp.startButton.wasPressedThisFrame))
        {
            AudioUtil.PlayClick();
            if (SingletonDataPool<DplPlayer>.Instance.needEscForTalent)
            {
                SingletonDataPool<DplPlayer>.Instance.needEscForTalent = false;
                UIManager.Instance.FindOrOpenScene<TalentUI>();
            }
            else
            {
                UIManager.Instance.FindOrOpenScene<PlayerInfoUI>();
            }
            return;
        }

        if (bKB && arrKB[I_MAP].wasPressedThisFrame && !IsMouseOverUI(I_MAP) || (bGp && currGp.selectButton.wasPressedThisFrame))
        {
            MapUI.OpenNormalMode();
            return;
        }

        if (bKB && currKB.tKey.wasPressedThisFrame || (bGp && currGp.rightStickButton.wasPressedThisFrame))
        {
            var tarEle = logicScene.interactionEle == 0 ? null : logicScene.GetElement(logicScene.interactionEle);
            if (tarEle == null || tarEle.EType != ElementType.Item)
            {
                //正在交互都不找Item
                StoryUI.OpenWith(0,0,0);
                return;
            }
        }

        /// 交互
        if (logicScene.interactionEle != 0)
        {
            if (bKB && arrKB[I_INTERACTION].wasPressedThisFrame && !IsMouseOverUI(I_INTERACTION)
                || (bGp && arrGP[I_INTERACTION].wasPressedThisFrame))
            {
                Interaction(0);
            }
        }
        /// 方向上下左右
        var bLeft = bKB && (arrKB[I_LEFT].isPressed && !IsMouseOverUI(I_LEFT) || currKB.leftArrowKey.isPressed)
            || (bGp && arrGP[I_LEFT].value > 0f);
        var bRight = bKB && (arrKB[I_RIGHT].isPressed && !IsMouseOverUI(I_RIGHT) || currKB.rightArrowKey.isPressed)
            || (bGp && arrGP[I_RIGHT].value > 0f);
        var bUp = bKB && (arrKB[I_UP].isPressed && !IsMouseOverUI(I_UP) || currKB.upArrowKey.isPressed)
            || (bGp && arrGP[I_UP].isPressed);
        var bDown = bKB && (arrKB[I_DOWN].isPressed && !IsMouseOverUI(I_DOWN) || currKB.downArrowKey.isPressed)
            || (bGp && arrGP[I_DOWN].isPressed);
        int dirX = (bLeft ? -1 : 0) + (bRight ? 1 : 0), dirY = (bDown ? -1 : 0) + (bUp ? 1 : 0);
        if (dirX != lastDirX || dirY != lastDirY)
        {
            lastDirX = dirX;
            lastDirY = dirY;
            logicScene.newFrame.AddKeyCodeInput(InputType.MOVE_DIR, dirX, dirY);
        }

        var currPlayer = logicScene.self;
        /// 技能1
        if (bKB && arrKB[I_SKILL1].wasPressedThisFrame && !IsMouseOverUI(I_SKILL1)
            || (bGp && arrGP[I_SKILL1].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, I_JUMP - 1, 0);
        }
        else if (bKB && arrKB[I_SKILL1].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL1)
            || bGp && arrGP[I_SKILL1].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, I_JUMP - 1, 0);
        }
        /// 技能2
        if (bKB && arrKB[I_SKILL2].wasPressedThisFrame && !IsMouseOverUI(I_SKILL2)
            || (bGp && arrGP[I_SKILL2].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, -2, 0);
        }
        else if (bKB && arrKB[I_SKILL2].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL2)
            || (bGp && arrGP[I_SKILL2].wasReleasedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, -2, 0);
        }
        /// 技能3
        if (bKB && arrKB[I_SKILL3].wasPressedThisFrame && !IsMouseOverUI(I_SKILL3)
            || (bGp && arrGP[I_SKILL3].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, -3, 0);
        }
        else if (bKB && arrKB[I_SKILL3].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL3)
            || bGp && arrGP[I_SKILL3].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, -3, 0);
        }
        /// 技能4
        if (bKB && arrKB[I_SKILL4].wasPressedThisFrame && !IsMouseOverUI(I_SKILL4)
            || (bGp && arrGP[I_SKILL4].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, -4, 0);
        }
        else if (bKB && arrKB[I_SKILL4].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL4)
            || bGp && arrGP[I_SKILL4].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, -4, 0);
        }
        /// 技能5
        if (bKB && arrKB[I_SKILL5].wasPressedThisFrame && !IsMouseOverUI(I_SKILL5)
            || (bGp && arrGP[I_SKILL5].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, -5, 0);
        }
        else if (bKB && arrKB[I_SKILL5].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL5)
            || bGp && arrGP[I_SKILL5].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, -5, 0);
        }
        /// 技能6
        if (bKB && arrKB[I_SKILL6].wasPressedThisFrame && !IsMouseOverUI(I_SKILL6)
            || (bGp && arrGP[I_SKILL6].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, -6, 0);
        }
        else if (bKB && arrKB[I_SKILL6].wasReleasedThisFrame && !IsMouseOverUI(I_SKILL6)
            || bGp && arrGP[I_SKILL6].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, -6, 0);
        }

        /// 跳跃
        if (bKB && arrKB[I_JUMP].wasPressedThisFrame && !IsMouseOverUI(I_JUMP)
            || (bGp && arrGP[I_JUMP].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.JUMP_START, I_JUMP, 0);
        }
        else if (bKB && arrKB[I_JUMP].wasReleasedThisFrame && !IsMouseOverUI(I_JUMP)
            || bGp && arrGP[I_JUMP].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.JUMP_END, I_JUMP, 0);
        }
        /// 小攻击
        if (bKB && arrKB[I_ATTACK1]?.wasPressedThisFrame == true && !IsMouseOverUI(I_ATTACK1)
            || (bGp && arrGP[I_ATTACK1].wasPressedThisFrame))
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 0, 0);
        }
        else if (bKB && arrKB[I_ATTACK1]?.wasReleasedThisFrame == true && !IsMouseOverUI(I_ATTACK1)
            || bGp && arrGP[I_ATTACK1].wasReleasedThisFrame)
        {
            logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 0, 0);
        }
        if (currPlayer.cfg.skill.Length > 1)
        {
            if (bKB && arrKB[I_ATTACK2]?.wasPressedThisFrame == true && !IsMouseOverUI(I_ATTACK2)
            || (bGp && arrGP[I_ATTACK2].wasPressedThisFrame))
            {
                logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 1, 0);
            }
            else if (bKB && arrKB[I_ATTACK2]?.wasReleasedThisFrame == true && !IsMouseOverUI(I_ATTACK2)
                || bGp && arrGP[I_ATTACK2].wasReleasedThisFrame)
            {
                logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 1, 0);
            }
        }

        /// 冲刺
        if (currPlayer.cfg.skill.Length > 2)
        {
            if (bKB && arrKB[I_SPRINT].wasPressedThisFrame && !IsMouseOverUI(I_SPRINT)
                || (bGp && arrGP[I_SPRINT].wasPressedThisFrame))
            {
                logicScene.newFrame.AddKeyCodeInput(InputType.USE_SKILL, 2, 0);
            }
            else if (bKB && arrKB[I_SPRINT].wasReleasedThisFrame && !IsMouseOverUI(I_SPRINT)
                || bGp && arrGP[I_SPRINT].wasReleasedThisFrame)
            {
                logicScene.newFrame.AddKeyCodeInput(InputType.RELEASE_SKILL, 2, 0);
            }
        }

        pressAttackKey = bKB && arrKB[2]?.isPressed == true && !IsMouseOverUI(I_ATTACK1)
            || (bGp && arrGP[I_ATTACK1].isPressed) ? I_JUMP : -1;
        pressAttackKey = pressAttackKey != 0 && (bKB && arrKB[3]?.isPressed == true && !IsMouseOverUI(I_ATTACK2) || (bGp && arrGP[I_ATTACK2].isPressed))
            ? 1 : pressAttackKey;
    }

    private static void EnterPortal(int portalId, int mapId)
    {
        var ope = LogicInput.Create();
        ope.elementId = LogicScene.Instance.self.id;
        ope.type = InputType.ENTER_PORTAL;
        ope.param = portalId;
        ope.vec2.x = mapId == -2 ? SingletonDataPool<DplPlayer>.Instance.lastMapId : mapId;
        LogicScene.Instance.newFrame.AddInput(ope);
    }
    public static void Interaction(int param)
    {
        var mng = LogicScene.Instance;
        var self = mng.self;
        var tarEle = mng.GetElement(mng.interactionEle);
        if (tarEle == null)
        {
            return;
        }
        AccountAnalysis.Instance.onIterractive((int)tarEle.EType, tarEle.EType == ElementType.Monster ? (int)tarEle.sid : tarEle.mapElementId);
        if (param != 0 && tarEle.EType != ElementType.Item)
        {
            return;
        }
        if (tarEle.EType == ElementType.Portal)
        {
            var beh = self.currBehavior;
            if (beh is BhvDead || beh is BhvEnterPortal || beh is BhvFrozen || beh is BhvHurt || beh is BhvUseItem || beh is BhvUseSkill)
            {
                return;
            }
            var cfg = (tarEle as LgcPortal).cfg;
            _ = SingletonDataPool<DplPlayer>.Instance;
            if (cfg.param == 0)
            {//黑桃选牌传送入口
                BlackTreeCardSelectUI.Open();
            }
            else
            {
                EnterPortal(mng.interactionEle, cfg.param);
            }
            //进门相关的参数在EnterPortal中现场获取
        }
        else if (tarEle.EType == ElementType.Transfer)
        {
            var beh = self.currBehavior;
            if (beh is BhvDead || beh is BhvEnterTransfer || beh is BhvFrozen || beh is BhvHurt || beh is BhvUseItem || beh is BhvUseSkill)
            {
                return;
            }
            var ope = Scene.LogicInput.Create();
            ope.elementId = self.id;
            ope.type = Scene.InputType.ENTER_TRANSFER;
            ope.param = mng.interactionEle;
            mng.newFrame.AddInput(ope);
        }
        else if (tarEle.EType == ElementType.Teleporter)
        {
            var beh = self.currBehavior;
            if (beh is BhvDead || beh is BhvEnterTeleporter || beh is BhvFrozen || beh is BhvHurt || beh is BhvUseItem || beh is BhvUseSkill)
            {
                return;
            }
            if (SingletonDataPool<DplPlayer>.Instance.MiniMapData.weakTransDoor.Length >= 2)
            {
                MapUI.OpenTransferMode(mng.interactionEle, retId =>
                {
                    var ope = Scene.LogicInput.Create();
                    ope.elementId = self.id;
                    ope.type = Scene.InputType.ENTER_TELEPORTER;
                    ope.vec2.x = mng.interactionEle;
                    ope.vec2.y = retId;
                    mng.newFrame.AddInput(ope);
                });
            }
            else
            {
                TipsUI.ShowTips("title_tip", "tip_no_teleport_target");
            }
        }
        else if (tarEle.EType == ElementType.SoulTree)
        {
            var beh = self.currBehavior;
            if (beh is BhvDead || beh is BhvFrozen || beh is BhvHurt || beh is BhvUseItem || beh is BhvUseSkill)
            {
                return;
            }
            InteractUI.OpenWithBuild(tarEle.id);
        }
        else
        {
            var beh = self.currBehavior;
            if (beh is BhvDead || beh is BhvFrozen || beh is BhvHurt || beh is BhvUseItem || beh is BhvUseSkill)
            {
                return;
            }
            if (tarEle.EType == ElementType.Box || (tarEle.EType == ElementType.Item && (tarEle as LgcItem).cfgitem.type == 3))
            {
                beh = self.currBehavior;
                if (beh is BhvJump || beh is BhvFall)
                {
                    return;
                }
                //跳跃过程不能捡东西
                if (param == 0)
                {
                    var ope = Scene.LogicInput.Create();
                    ope.elementId = self.id;
                    ope.type = Scene.InputType.INTERACTION;
                    ope.param = mng.interactionEle;
                    mng.newFrame.AddInput(ope);
                }
            }
            else
            {
                if (tarEle.EType == ElementType.Monster)
                {
                    var npc = tarEle as LgcMonster;
                    if (!SingletonDataPool<DplPlayer>.Instance.CheckTaskManualTalk(npc))
                    {
                        if (npc.cfg.talk != 0)
                        {
                            CinemaUI.OpenWith(npc.cfg.talk, delegate (int eleId, int _) { DoInteract(eleId); }, tarEle.id, tarEle.id);
                        }
                        else
                        {
                            DoInteract(tarEle.id);
                        }
                    }
                }
                var ope = Scene.LogicInput.Create();
                ope.elementId = mng.interactionEle;
                ope.type = Scene.InputType.INTERACTION;
                ope.param = param;
                mng.newFrame.AddInput(ope);
            }
        }
    }
    public static void JumpLevel()
    {
        var mng = LogicScene.Instance;
        var tarEle = mng.GetElement(LogicScene.Instance.interactionEle);
        if (tarEle == null)
        {
            return;
        }
        var mapId = SingletonDataPool<DplPlayer>.Instance.mapId;
        var mapCfg = Cfgmap.Get(mapId);
        if (!SingletonDataPool<DplPlayer>.Instance.HaveAllEvent(mapCfg.events))
        {
            SysInfoUI.OpenWith(T.t("need_more_event"));
            return;
        }
        var build = (tarEle as BaseLgcBuilding).cfg;
        if (build.type == 1 && build.param == 0 && build.interact != 0)
        {//地图出口分支前有交互界面要走的，以后再处理。目前只要处理单分支的情况
            InteractUI.OpenWithBuild(tarEle.id);
        }
        else
        {
            if (mng.willLinkMap != 0)
            {
                EnterPortal(LogicScene.Instance.interactionEle, mng.willLinkMap);
            }
            else
            {
                if(mng.linkMap1 != mng.linkMap2)
                {
                    StoryUI.OpenWith(LogicScene.Instance.interactionEle, mng.linkMap1, mng.linkMap2);
                }
            }
        }
    }
    private static void DoInteract(int eleId)
    {
        var cfg = Cfgrole.Get(LogicScene.Instance.GetElement(eleId).sid);
        if (cfg != null && cfg.interact < 0)
        {
            if (cfg.interact == -1)
            {
                UIManager.Instance.FindOrOpenScene<LevelPassUI>();
            }
        }
        else
        {
            InteractUI.OpenWith(eleId);
        }
    }

    private int getIndexOfKey(ButtonControl keyControl)
    {
        for (int i = 0; i < arrayCanUseKeyControl.Length; i++)
        {
            if (arrayCanUseKeyControl[i] != null && arrayCanUseKeyControl[i].Equals(keyControl))
            {
                return i;
            }
        }
        return -1;
    }

    private int getIndexOfButton(ButtonControl buttonControl)
    {
        for (int i = 0; i < arrayCanUseButtonControl.Length; i++)
        {
            if (arrayCanUseButtonControl[i] != null && arrayCanUseButtonControl[i].Equals(buttonControl))
            {
                return i;
            }
        }
        return -1;
    }

    public void SetKeyboardInput2Default()
    {
        Array.Copy(arrKBDefault, arrKB, I_COUNT_KB);
        for (int i = 0; i < I_COUNT_KB; i++)
        {
            var keyControl = arrKB[i];
            var indexOfKeyControl = getIndexOfKey(keyControl);
            PlayerPrefs.SetInt("Keyboard_" + i, indexOfKeyControl);
        }
        PlayerPrefs.Save();
        CheckUsedMouseButton();
        EventCenter.Dispatch_onCustomKeyChange();
    }

    public void SetGamepadInput2Default()
    {
        Array.Copy(arrGPDefault, arrGP, I_COUNT_GP);
        for (int i = 0; i < I_COUNT_GP; i++)
        {
            var buttonControl = arrGP[i];
            var indexOfButtonControl = getIndexOfButton(buttonControl);
            PlayerPrefs.SetInt("Gamepad_" + i, indexOfButtonControl);
        }
        PlayerPrefs.Save();
        EventCenter.Dispatch_onCustomKeyChange();
    }

    public void SetKeyboardInput(int index, ButtonControl key)
    {
        int indexOfKeyControl = getIndexOfKey(key);
        if (indexOfKeyControl == -1)
        {
            return;
        }
        ButtonControl oldButtonControl = arrKB[index];
        arrKB[index] = key;
        for (int i = 0; i < I_COUNT_KB; i++)
        {
            if (index != i && arrKB[i] == key) 
            {
                arrKB[i] = oldButtonControl;
                int oldIndexOfButtonControl = getIndexOfKey(oldButtonControl);
                PlayerPrefs.SetInt("Keyboard_" + i, oldIndexOfButtonControl);
            }
        }

        PlayerPrefs.SetInt("Keyboard_" + index, indexOfKeyControl);
        PlayerPrefs.Save();
        CheckUsedMouseButton();
        EventCenter.Dispatch_onCustomKeyChange();
    }

    public void SetGamepadInput(int index, ButtonControl key)
    {
        int indexOfButtonControl = getIndexOfButton(key);
        if (indexOfButtonControl == -1)
        {
            return;
        }
        ButtonControl oldButtonControl = arrGP[index];
        arrGP[index] = key;
        for (int i = 0; i < I_COUNT_GP; i++)
        {
            if (index != i && arrGP[i] == key)
            {
                arrGP[i] = oldButtonControl;
                int oldIndexOfButtonControl = getIndexOfButton(oldButtonControl);
                PlayerPrefs.SetInt("Gamepad_" + i, oldIndexOfButtonControl);
            }
        }

        PlayerPrefs.SetInt("Gamepad_" + index, indexOfButtonControl);
        PlayerPrefs.Save();
        EventCenter.Dispatch_onCustomKeyChange();
    }

    public ButtonControl GetPressedThisFrameCanUseKeyControl()
    {
        for (int i = 0; i < arrayCanUseKeyControl.Length; i++)
        {
            if (arrayCanUseKeyControl[i] != null && arrayCanUseKeyControl[i].wasPressedThisFrame)
            {
                return arrayCanUseKeyControl[i];
            }
        }
        return null;
    }

    public ButtonControl GetPressedThisFrameCanUseButtonControl()
    {
        for (int i = 0; i < arrayCanUseButtonControl.Length; i++)
        {
            if (arrayCanUseButtonControl[i] != null && arrayCanUseButtonControl[i].wasPressedThisFrame)
            {
                return arrayCanUseButtonControl[i];
            }
        }
        return null;
    }

    public ButtonControl GetPressedThisFrameCanNotUseButtonControl()
    {
        for (int i = 0; i < canNotUseButtonControl.Length; i++)
        {
            if (canNotUseButtonControl[i] != null && canNotUseButtonControl[i].wasPressedThisFrame)
            {
                return canNotUseButtonControl[i];
            }
        }
        return null;
    }

    private void InitKeyboard(Keyboard kb, Mouse mouse)
    {
        if (this.kb == kb && this.mouse == mouse)
        {
            return;
        }
        this.kb = kb;
        this.mouse = mouse;
        if (kb == null)
        {
            Array.Clear(arrKB, 0, I_COUNT_KB);
            Array.Clear(arrKBDefault, 0, I_COUNT_KB);
            return;
        }
        arrKBDefault[I_JUMP] = kb.spaceKey;
        arrKBDefault[I_SPRINT] = kb.leftShiftKey;
        arrKBDefault[I_ATTACK1] = mouse == null ? null : mouse.leftButton;
        arrKBDefault[I_ATTACK2] = mouse == null ? null : mouse.rightButton;
        arrKBDefault[I_STORY_OR_SELL] = kb.rKey;
        arrKBDefault[I_INTERACTION] = kb.fKey;
        arrKBDefault[I_MAP] = kb.tabKey;
        arrKBDefault[I_UP] = kb.wKey;
        arrKBDefault[I_RIGHT] = kb.dKey;
        arrKBDefault[I_DOWN] = kb.sKey;
        arrKBDefault[I_LEFT] = kb.aKey;
        arrKBDefault[I_SKILL1] = kb.digit1Key;
        arrKBDefault[I_SKILL2] = kb.digit2Key;
        arrKBDefault[I_SKILL3] = kb.digit3Key;
        arrKBDefault[I_SKILL4] = kb.digit4Key;
        arrKBDefault[I_SKILL5] = kb.qKey;
        arrKBDefault[I_SKILL6] = kb.eKey;

        Array.Clear(arrayCanUseKeyControl, 0, 64);
        arrayCanUseKeyControl[0] = kb.deleteKey;
        arrayCanUseKeyControl[1] = kb.backspaceKey;
        arrayCanUseKeyControl[2] = kb.rightCommandKey;
        arrayCanUseKeyControl[3] = kb.leftCommandKey;
        arrayCanUseKeyControl[4] = kb.rightAppleKey;
        arrayCanUseKeyControl[5] = kb.leftAppleKey;
        arrayCanUseKeyControl[6] = kb.rightWindowsKey;
        arrayCanUseKeyControl[7] = kb.leftWindowsKey;
        arrayCanUseKeyControl[8] = kb.f8Key;
        arrayCanUseKeyControl[9] = kb.f7Key;
        arrayCanUseKeyControl[10] = kb.f6Key;
        arrayCanUseKeyControl[11] = kb.f5Key;
        arrayCanUseKeyControl[12] = kb.f4Key;
        arrayCanUseKeyControl[13] = kb.f3Key;
        arrayCanUseKeyControl[14] = kb.f2Key;
        arrayCanUseKeyControl[15] = kb.f1Key;
        arrayCanUseKeyControl[16] = kb.hKey;
        arrayCanUseKeyControl[17] = kb.kKey;
        arrayCanUseKeyControl[18] = kb.jKey;
        arrayCanUseKeyControl[19] = kb.iKey;
        arrayCanUseKeyControl[20] = kb.rightCtrlKey;
        arrayCanUseKeyControl[21] = kb.gKey;
        arrayCanUseKeyControl[22] = kb.fKey;
        arrayCanUseKeyControl[23] = kb.cKey;
        arrayCanUseKeyControl[24] = kb.bKey;
        arrayCanUseKeyControl[25] = kb.equalsKey;
        arrayCanUseKeyControl[26] = kb.lKey;
        arrayCanUseKeyControl[27] = kb.minusKey;
        arrayCanUseKeyControl[28] = kb.leftBracketKey;
        arrayCanUseKeyControl[29] = kb.backslashKey;
        arrayCanUseKeyControl[30] = kb.slashKey;
        arrayCanUseKeyControl[31] = kb.periodKey;
        arrayCanUseKeyControl[32] = kb.commaKey;
        arrayCanUseKeyControl[33] = kb.semicolonKey;
        arrayCanUseKeyControl[34] = kb.quoteKey;
        arrayCanUseKeyControl[35] = kb.backquoteKey;
        arrayCanUseKeyControl[36] = kb.tabKey;
        arrayCanUseKeyControl[37] = kb.enterKey;
        arrayCanUseKeyControl[38] = kb.spaceKey;
        arrayCanUseKeyControl[39] = kb.rightBracketKey;
        arrayCanUseKeyControl[40] = kb.oKey;
        arrayCanUseKeyControl[41] = kb.leftCtrlKey;
        arrayCanUseKeyControl[42] = kb.rightAltKey;
        arrayCanUseKeyControl[43] = kb.leftAltKey;
        arrayCanUseKeyControl[44] = kb.rightShiftKey;
        arrayCanUseKeyControl[45] = kb.leftShiftKey;
        arrayCanUseKeyControl[46] = kb.digit0Key;
        arrayCanUseKeyControl[47] = kb.digit9Key;
        arrayCanUseKeyControl[48] = kb.digit8Key;
        arrayCanUseKeyControl[49] = kb.digit7Key;
        arrayCanUseKeyControl[50] = kb.digit6Key;
        arrayCanUseKeyControl[51] = kb.digit5Key;
        arrayCanUseKeyControl[52] = kb.nKey;
        arrayCanUseKeyControl[53] = kb.zKey;
        arrayCanUseKeyControl[54] = kb.yKey;
        arrayCanUseKeyControl[55] = kb.xKey;
        arrayCanUseKeyControl[56] = kb.vKey;
        arrayCanUseKeyControl[57] = kb.uKey;
        arrayCanUseKeyControl[58] = kb.rKey;
        arrayCanUseKeyControl[59] = kb.pKey;
        arrayCanUseKeyControl[60] = kb.digit4Key;
        arrayCanUseKeyControl[61] = kb.digit3Key;
        arrayCanUseKeyControl[62] = kb.digit2Key;
        arrayCanUseKeyControl[63] = kb.digit1Key;

        arrayCanUseKeyControl[64] = kb.aKey;
        arrayCanUseKeyControl[65] = kb.wKey;
        arrayCanUseKeyControl[66] = kb.sKey;
        arrayCanUseKeyControl[67] = kb.dKey;
        arrayCanUseKeyControl[68] = mouse == null ? null : mouse.leftButton;
        arrayCanUseKeyControl[69] = mouse == null ? null : mouse.rightButton;
        arrayCanUseKeyControl[70] = kb.eKey;
        arrayCanUseKeyControl[71] = kb.qKey;

        arrayCanUseKeyControl[72] = kb.mKey;

        int index = PlayerPrefs.GetInt("Keyboard_" + I_JUMP, -1);
        arrKB[I_JUMP] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_JUMP] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SPRINT, -1);
        arrKB[I_SPRINT] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SPRINT] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_ATTACK1, -1);
        arrKB[I_ATTACK1] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_ATTACK1] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_ATTACK2, -1);
        arrKB[I_ATTACK2] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_ATTACK2] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_INTERACTION, -1);
        arrKB[I_INTERACTION] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_INTERACTION] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_STORY_OR_SELL, -1);
        arrKB[I_STORY_OR_SELL] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_STORY_OR_SELL] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_MAP, -1);
        arrKB[I_MAP] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_MAP] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_UP, -1);
        arrKB[I_UP] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_UP] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_RIGHT, -1);
        arrKB[I_RIGHT] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_RIGHT] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_DOWN, -1);
        arrKB[I_DOWN] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_DOWN] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_LEFT, -1);
        arrKB[I_LEFT] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_LEFT] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL1, -1);
        arrKB[I_SKILL1] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL1] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL2, -1);
        arrKB[I_SKILL2] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL2] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL3, -1);
        arrKB[I_SKILL3] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL3] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL4, -1);
        arrKB[I_SKILL4] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL4] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL5, -1);
        arrKB[I_SKILL5] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL5] : arrayCanUseKeyControl[index];
        index = PlayerPrefs.GetInt("Keyboard_" + I_SKILL6, -1);
        arrKB[I_SKILL6] = (index == -1 || index >= arrayCanUseKeyControl.Length) ? arrKBDefault[I_SKILL6] : arrayCanUseKeyControl[index];

        CheckUsedMouseButton();
    }

    private int currMouseLeftIndex;
    private int currMouseRightIndex;
    void CheckUsedMouseButton()
    {
        currMouseLeftIndex = currMouseRightIndex = -1;
        var currMouse = Mouse.current;
        if (currMouse == null)
        {
            return;
        }
        var mouseButtonLeft = currMouse.leftButton;
        var mouseButtonRight = currMouse.rightButton;
        for (int i = 0; i < arrKB.Length; i++)
        {
            if (arrKB[i] == mouseButtonLeft)
            {
                currMouseLeftIndex = i;
            }
            else if (arrKB[i] == mouseButtonRight)
            {
                currMouseRightIndex = i;
            }
        }
    }

    /// <summary>
    /// 当前鼠标放在UI上
    /// </summary>
    /// <param name="kbIndex">I_*常量</param>
    /// <returns></returns>
    bool IsMouseOverUI(int kbIndex)
    {
        if(currMouseLeftIndex != kbIndex && currMouseRightIndex != kbIndex)
        {
            return false;
        }
        return UIManager.Instance.GetOverUICount(Mouse.current.position.value) > 0;
    }

    private void InitGamepad(Gamepad gp)
    {
        if (this.gp == gp)
        {
            return;
        }
        this.gp = gp;
        if (gp == null)
        {
            Array.Clear(arrGP, 0, I_COUNT_GP);
            Array.Clear(arrGPDefault, 0, I_COUNT_GP);
            return;
        }
        arrGPDefault[I_JUMP] = gp.aButton;
        arrGPDefault[I_SPRINT] = gp.bButton;
        arrGPDefault[I_ATTACK1] = gp.xButton;
        arrGPDefault[I_ATTACK2] = gp.yButton;
        arrGPDefault[I_STORY_OR_SELL] = gp.leftShoulder;
        arrGPDefault[I_INTERACTION] = gp.rightShoulder;
        arrGPDefault[I_MAP] = gp.selectButton;
        arrGPDefault[I_UP] = gp.leftStick.up;
        arrGPDefault[I_RIGHT] = gp.leftStick.right;
        arrGPDefault[I_DOWN] = gp.leftStick.down;
        arrGPDefault[I_LEFT] = gp.leftStick.left;
        arrGPDefault[I_SKILL1] = gp.dpad.up;
        arrGPDefault[I_SKILL2] = gp.dpad.right;
        arrGPDefault[I_SKILL3] = gp.dpad.down;
        arrGPDefault[I_SKILL4] = gp.dpad.left;
        arrGPDefault[I_SKILL5] = gp.leftTrigger;
        arrGPDefault[I_SKILL6] = gp.rightTrigger;

        Array.Clear(arrayCanUseButtonControl, 0, I_SKILL6);
        arrayCanUseButtonControl[0] = gp.circleButton;
        arrayCanUseButtonControl[1] = gp.squareButton;
        arrayCanUseButtonControl[2] = gp.triangleButton;
        arrayCanUseButtonControl[3] = gp.yButton;
        arrayCanUseButtonControl[4] = gp.xButton;
        arrayCanUseButtonControl[5] = gp.bButton;
        arrayCanUseButtonControl[6] = gp.aButton;
        arrayCanUseButtonControl[7] = gp.rightTrigger;
        arrayCanUseButtonControl[8] = gp.leftTrigger;
        arrayCanUseButtonControl[9] = gp.crossButton;
        arrayCanUseButtonControl[10] = gp.rightStickButton;
        arrayCanUseButtonControl[11] = gp.leftStickButton;
        arrayCanUseButtonControl[12] = gp.buttonEast;
        arrayCanUseButtonControl[13] = gp.buttonSouth;
        arrayCanUseButtonControl[14] = gp.buttonNorth;
        arrayCanUseButtonControl[15] = gp.buttonWest;
        arrayCanUseButtonControl[16] = gp.dpad.up;
        arrayCanUseButtonControl[17] = gp.dpad.right;
        arrayCanUseButtonControl[18] = gp.dpad.down;
        arrayCanUseButtonControl[19] = gp.dpad.left;
        arrayCanUseButtonControl[20] = gp.rightStick.up;
        arrayCanUseButtonControl[21] = gp.rightStick.right;
        arrayCanUseButtonControl[22] = gp.rightStick.down;
        arrayCanUseButtonControl[23] = gp.rightStick.left;
        arrayCanUseButtonControl[24] = gp.leftShoulder;
        arrayCanUseButtonControl[25] = gp.rightShoulder;
        arrayCanUseButtonControl[26] = gp.leftStick.up;
        arrayCanUseButtonControl[27] = gp.leftStick.right;
        arrayCanUseButtonControl[28] = gp.leftStick.down;
        arrayCanUseButtonControl[29] = gp.leftStick.left;

        Array.Clear(canNotUseButtonControl, 0, 1);
        canNotUseButtonControl[0] = gp.selectButton;

        int index = PlayerPrefs.GetInt("Gamepad_" + I_JUMP, -1);
        arrGP[I_JUMP] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_JUMP] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SPRINT, -1);
        arrGP[I_SPRINT] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SPRINT] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_ATTACK1, -1);
        arrGP[I_ATTACK1] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_ATTACK1] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_ATTACK2, -1);
        arrGP[I_ATTACK2] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_ATTACK2] : arrayCanUseButtonControl[index];
        arrGP[I_MAP] = arrGPDefault[I_MAP]; //手柄start键无法重新设置
        index = PlayerPrefs.GetInt("Gamepad_" + I_INTERACTION, -1);
        arrGP[I_INTERACTION] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_INTERACTION] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_STORY_OR_SELL, -1);
        arrGP[I_STORY_OR_SELL] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_STORY_OR_SELL] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_UP, -1);
        arrGP[I_UP] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_UP] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_RIGHT, -1);
        arrGP[I_RIGHT] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_RIGHT] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_DOWN, -1);
        arrGP[I_DOWN] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_DOWN] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_LEFT, -1);
        arrGP[I_LEFT] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_LEFT] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL1, -1);
        arrGP[I_SKILL1] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL1] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL2, -1);
        arrGP[I_SKILL2] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL2] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL3, -1);
        arrGP[I_SKILL3] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL3] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL4, -1);
        arrGP[I_SKILL4] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL4] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL5, -1);
        arrGP[I_SKILL5] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL5] : arrayCanUseButtonControl[index];
        index = PlayerPrefs.GetInt("Gamepad_" + I_SKILL6, -1);
        arrGP[I_SKILL6] = (index == -1 || index >= arrayCanUseButtonControl.Length) ? arrGPDefault[I_SKILL6] : arrayCanUseButtonControl[index];
    }
}
