/*
 * Plays a monster's awakening: on start it requests the configured awake summon, then sets the
 * Awake action, finishing at once if the action is refused or later once its last sprite has
 * played; ending schedules the shield UI to close half a second later.
 */
namespace Scene {
    /// <summary>
    /// 觉醒
    /// </summary>
    internal class BhvAwake : BaseBehavior {
        protected override void OnStart(BaseBehavior lastBehavior) {
            if (element is LgcMonster m && m.cfg.awake_summon != 0) {
                Singleton<LogicScene>.Instance.ReqSummon(m.cfg.awake_summon, null,m.pos,m.level,m.faceRight);
            }
            if (!element.SetAction(ActionType.Awake, -1, false, 100)) {
                finished = true;
            }
        }

        protected override void OnUpdate(int delta) {
            if(!finished && element.playedLastSprite) {
                finished = true;
            }
        }

        protected override void OnEnd() {
            TimerUtil.SetTimeOut(0.5f,()=>{
                UI.UIManager.Instance.CloseScene<SheildUI>();
            });
        }
    }
}
