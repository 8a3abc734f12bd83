/*
 * Plays an element's death. The element falls with growing downward speed during the death
 * animation, then dissolves. For the player, OnStart sends death analytics, and the first update
 * slows time and opens EyeUI unless another player did the kill. Once the finish time passes, the
 * player goes to a movie, home, the endless result screen or the death analysis screen, depending
 * on the map. For monsters, OnEnd decides removal and tracks a monster_dead event with the
 * equipped weapon.
 */
using System;
using System.Collections.Generic;
using ThinkingAnalytics;
using UI;
using UnityEngine;

namespace Scene
{
    /// <summary>
    /// 死亡
    /// </summary>
    class BhvDead : BaseBehavior
    {
        private bool isPlayer;
        private bool hasDealPlayerDead;
        private LgcPlayer player;
        private int time;
        private int totalTime;
        private int totalFinishTime;
        private VInt2 speed;
        protected override void OnStart(BaseBehavior lastBehavior)
        {
            speed.x = 0;
            // Starting downward speed. OnUpdate subtracts delta*10 per frame, so after 100 of
            // elapsed time it is -3000.
            speed.y = -2000;
            this.element.dissolve = 1;
            this.element.genGhost = false;
            player = this.element as LgcPlayer;
            isPlayer = player != null;
            hasDealPlayerDead = false;
            bool playerKilled = this.isPlayer && SingletonDataPool<DplPlayer>.Instance.lastKillMeType == ElementType.Player;
            // A player killed by another player gets Death variant 10, anything else -1. If no
            // Death action can be set, a fallback length of 1000 is used.
            if (this.element.SetAction(ActionType.Death, playerKilled ? 10 : -1, false, 100))//死亡动作
            {
                totalTime = this.element.atlasAction.totalTime;
            }
            else
            {
                totalTime = 1000;
            }
            // The finish delay adds 2200 after the animation unless another player did the kill.
            // For example, a 1500 animation gives 3700.
            totalFinishTime = totalTime +( playerKilled ? 0 :2200);
            if (this.isPlayer)
            {
                Singleton<AccountAnalysis>.Instance.onPlayerKilled(SingletonDataPool<DplPlayer>.Instance.lastKillMeSid, SingletonDataPool<DplPlayer>.Instance.lastKillMeType == ElementType.Trap);
                Dictionary<string, object> eventProperties = new Dictionary<string, object>();
                eventProperties.Add("Hard", SingletonDataPool<DplPlayer>.Instance.GetMapLevel(0)); //关卡难度 int  
                eventProperties.Add("Talent_Equiped", SingletonDataPool<DplPlayer>.Instance.arrEquipedTalent);// 天赋
                eventProperties.Add("Equipments", SingletonDataPool<DplPlayer>.Instance.arrEquiped); //装备
                eventProperties.Add("Level", player.level);
                eventProperties.Add("Killer", SingletonDataPool<DplPlayer>.Instance.lastKillMeSid); // 击杀者的 sid 
                ThinkingAnalyticsAPI.Track("player_dead", eventProperties, DateTime.Now, TimeZoneInfo.Utc);
            }
        }
        protected override void OnUpdate(int delta)
        {
            // Runs once, on the first update, because hasDealPlayerDead is reset only in OnStart.
            if (this.isPlayer && !this.hasDealPlayerDead)
            {
                this.hasDealPlayerDead = true;
                if (SingletonDataPool<DplPlayer>.Instance.lastKillMeType != ElementType.Player)
                {
                    // The 0.2 slow motion is set back to 1 by the else branch below once time
                    // reaches 500.
                    Time.timeScale = 0.2f;
                    EyeUI.OpenWith(false);
                }
            }
            this.time += delta;
            // Only the player sets finished in this method. For other elements, the fall and
            // dissolve run with no end condition here.
            if (this.isPlayer && time > totalFinishTime)
            {
                this.finished = true;
                if (SingletonDataPool<DplPlayer>.Instance.mapId == Cfgglobal.INIT_MAP_ID)
                {
                    UIManager.Instance.CloseScene<EyeUI>();
                    MovieUI.OpenWith("/OriginalFile/Video/Limbo_1.mp4", () => { SingletonDataPool<DplPlayer>.Instance.EnterHome(false); }, 100);
                }
                else if (SingletonDataPool<DplPlayer>.Instance.isHomeMap)
                {
                    SingletonDataPool<DplPlayer>.Instance.mapId = -1;
                    SingletonDataPool<DplPlayer>.Instance.EnterHome(false);
                }
                else if (Singleton<MapManager>.Instance.cfgmap.type == 6)
                {
                    UIManager.Instance.FindOrOpenScene<EndlessFinalUI>(true);
                }
                else
                {
                    UIManager.Instance.CloseScene<EyeUI>();
                    UIManager.Instance.FindOrOpenScene<DeathAnalysUI>();
                    Singleton<CameraMgr>.Instance.resetCameraSizeByScreenPixel();
                }
            }
            else
            {
                if(isPlayer && time >= 500)
                {
                    Time.timeScale = 1;
                }
                if (time < totalTime)
                {
                    // Gravity adds 10 of downward speed per unit of delta. The position then moves
                    // by speed*delta/1000, after elevator collision and then map collision.
                    speed.y -=  delta * 10;
                    VInt2 oldPos = this.element.pos;
                    VInt2 newPos = oldPos + speed * delta / 1000;
                    LogicScene logicScene = Singleton<LogicScene>.Instance;
                    logicScene.CheckCollideElevator(oldPos, newPos, out newPos);
                    Singleton<MapManager>.Instance.CheckCollide(oldPos, this.element.collideRect, newPos, out newPos, false);
                    this.element.pos = newPos;
                }
                // After the animation, dissolve rises by one per update from its starting 1 and
                // stops at 40.
                if (time >= totalTime && element.dissolve < 40)
                {
                    ++element.dissolve;
                }
            }
        }
        protected override void OnEnd()
        {
            Dictionary<string, object> eventProperties = new Dictionary<string, object>();
            eventProperties.Add("Map_Id", Singleton<MapMgr>.Instance.curMapCfg.mapId);
            if (!this.isPlayer)
            {
                LgcMonster lgcmonster = element as LgcMonster;
                // A monster is removed if it has an auto-disappear time, or if it does not turn
                // into an NPC and its revive-time entry is zero. That entry is indexed by cfg.type
                // - 4, so the type must be at least 4.
                this.element.needRemove = lgcmonster.autoDisappearTime != 0 || (lgcmonster.cfg.dead_to_npc == 0 && Singleton<LogicScene>.Instance.arrReviveTime[lgcmonster.cfg.type - 4] == 0);

                var list = SingletonDataPool<DplPlayer>.Instance.listEquipment;
                for (int i = 0; i < list.Count; ++i)
                {
                    Equipment qqqq = list[i] as Equipment;
                    if(qqqq == null)
                    {
                        continue;
                    }
                    // Only the first equipment in the slot EquipSlotType[1] is recorded. The break
                    // also keeps Dictionary.Add from throwing on a second matching item.
                    if (qqqq.cfgequip.slot == EquipConst.EquipSlotType[1])
                    {
                        eventProperties.Add("Player_weapon_type", qqqq.cfgequip.sub_type);
                        eventProperties.Add("Player_weapon_id", qqqq.cfgequip.id);
                        break;
                    }
                }
                ThinkingAnalyticsAPI.Track("monster_dead", eventProperties, DateTime.Now, TimeZoneInfo.Utc);
            }
        }
        public override void OnRecycle()
        {
            base.OnRecycle();
            time = 0;
            player = null;
        }
    }
}
