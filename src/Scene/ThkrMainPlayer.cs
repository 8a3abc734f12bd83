/*
 * Per-think upkeep for the local player's thinker. It queues logic inputs that wake the player
 * from sleep when no EyeUI is open and fire the map's enter event once when the player is on the
 * ground with no movie or cinema UI showing. In endless mode it forces suicide once the remaining
 * time is used up. It also repeats auto-skill attacks, keeps the three summoned sacred pets in
 * line with the equipped ids in DplPlayer, and signals soul-ability changes. The suicide branch
 * returns early and skips the later steps on that pass.
 */
using Scene;
using UI;
using UnityEngine;

namespace Scene
{
    ///<summary>玩家思维</summary>
    sealed class ThkrMainPlayer : BaseThinker
    {

        LogicScene logicScene;

        int lastSoulAbilityLen;

        int autoSkillDelta;

        protected override void Init()
        {
            logicScene = LogicScene.Instance;
            finished = false;
        }

        public override void Think(float delta)
        {
            LgcPlayer player = logicScene.GetElement(elementId) as LgcPlayer;
            if (player == null)
            {
                finished = true;
                return;
            }

            if (player.currBehavior is BhvSleep && (UIManager.Instance.FindScene<EyeUI>() == null))
            {
                LogicInput inputWake = LogicInput.Create();
                inputWake.elementId = elementId;
                inputWake.type = InputType.AWAKE;
                LogicScene.Instance.newFrame.AddInput(inputWake);
            }

            DplPlayer dpl = SingletonDataPool<DplPlayer>.Instance;
            // The flag is cleared only when the event can run, so the check repeats on later
            // passes until the player is idle or moving with no movie or cinema UI open.
            if (dpl.needCheckMapStory)
            {
                BaseBehavior b = player.currBehavior;
                if ((b is BhvIdle || b is BhvMove) && (UIManager.Instance.FindScene<MovieUI>() == null) && (UIManager.Instance.FindScene<CinemaUI>() == null))
                {
                    //仅在地表执行   不存在播剧情的同时存在播资讯
                    dpl.needCheckMapStory = false;
                    Cfgmap mapCfg = Cfgmap.Get(dpl.mapId);
                    if (mapCfg.enter_event != 0)
                    {
                        dpl.AddEvent(mapCfg.enter_event);
                    }
                }
            }

            // Map type 6 with no endless time left queues SUICIDE on every pass while both hold.
            if (dpl.endlessRemainTime <= 0 && Scene.MapManager.Instance.cfgmap.type == 6)
            {
                //帮玩家自动自杀
                LogicInput input = LogicInput.Create();
                input.elementId = logicScene.self.id;
                input.type = InputType.SUICIDE;
                logicScene.newFrame.AddInput(input);
                return;
            }

            autoSkillDelta--;
            if (autoSkillDelta <= 0 && player.autoSkill != 0 && player.currBehavior is BhvIdle)//自动攻击 || 选中的 || 点击
            {
                // Auto skill fires at most every second pass, and only while idle. param is 1 when
                // the attack key being held is the player's auto-skill key.
                autoSkillDelta = 2;
                LogicInput input = LogicInput.Create();
                input.elementId = elementId;
                input.type = InputType.AUTO_SKILL;
                input.param = InputManager.Instance.pressAttackKey == player.autoSkillKey ? 1 : 0;
                logicScene.newFrame.AddInput(input);
            }

            for (int i = 0; i < 3; i++)
            {
                int sacredCfgId;
                switch (i)
                {
                    case 0: sacredCfgId = dpl.equipedPet1; break;
                    case 1: sacredCfgId = dpl.equipedPet2; break;
                    default: sacredCfgId = dpl.equipedPet3; break;
                }

                Cfgsacred cfg = Cfgsacred.Get(sacredCfgId);
                if (cfg != null)
                {
                    // A slot is re-summoned when it is empty or when its pet's sid no longer
                    // matches the configured role. An unknown config id removes any pet still in
                    // that slot.
                    if (logicScene.selfPet[i] == null || logicScene.selfPet[i].sid != cfg.role)
                    {
                        LogicInput input = LogicInput.Create();
                        input.elementId = elementId;
                        input.type = InputType.SACRED;
                        input.param = cfg.id;
                        input.vec2.x = i;
                        logicScene.newFrame.AddInput(input, true);//当前帧立即显示
                    }
                }
                else
                {
                    if (logicScene.selfPet[i] != null)
                    {
                        LogicInput input = LogicInput.Create();
                        input.elementId = logicScene.selfPet[i].id;
                        input.type = InputType.REMOVE_ELEMENT;
                        logicScene.newFrame.AddInput(input, true);//当前帧立即显示
                    }
                }
            }

            // lastSoulAbilityLen starts at 0, so the first pass with a non-empty soulAbility sends
            // a change. After that, only a change in array length triggers one, and a change of
            // contents at the same length does not.
            if (lastSoulAbilityLen != dpl.soulAbility.Length)
            {
                lastSoulAbilityLen = dpl.soulAbility.Length;
                LogicInput input = LogicInput.Create();
                input.elementId = elementId;
                input.type = InputType.SOUL_ABILITY_CHANGE;
                logicScene.newFrame.AddInput(input, true);
            }
        }
    }
}
