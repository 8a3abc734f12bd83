/*
 * Implements a chest that opens when interacted with or hit, drops items shortly afterwards, and
 * closes again after a configured time. State 1 means closed and openable, and state 2 means open.
 * OpenBox starts two countdowns that Tick runs: one drops the loot, and the other returns the box
 * to state 1. The box has no behavior or animation, and its save data nests the building's message
 * inside logicBox.
 */
using Google.Protobuf;

namespace Scene
{
    internal class LgcBox : BaseLgcBuilding
    {
        public int state;
        /// <summary>
        /// Time left until the box closes again; 0 means no countdown is running.
        /// </summary>
        public int reCloseDelta;
        /// <summary>
        /// Time left until the loot drops; 0 means nothing is pending.
        /// </summary>
        public int waitDropDelta;
        public override bool canInteract
        {
            get
            {
                return state == 1;
            }
        }
        public override void InitFromCfg(int cfgId, int lv)
        {
            // EType is set before the base setup runs, and state is set after it, so the chest
            // starts closed.
            EType = ElementType.Box;
            base.InitFromCfg(cfgId, lv);
            state = 1;
        }

        public override byte[] SerializeProto()
        {
            logicBox logic = new logicBox();
            logic.State = state;
            logic.ReCloseDelta = reCloseDelta;
            logic.WaitDropDelta = waitDropDelta;
            logic.BaseBuilding = logicBuilding.Parser.ParseFrom(base.SerializeProto());

            return logic.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicBox logic = logicBox.Parser.ParseFrom(data);
            state = logic.State;
            reCloseDelta = logic.ReCloseDelta;
            waitDropDelta = logic.WaitDropDelta;
            base.DeserializeProto(logic.BaseBuilding.ToByteArray());
        }
        /// <summary>
        /// With null, SetCurrBehavior leaves the box without any behavior.
        /// </summary>
        public override BaseBehavior GetDefaultBehavior()
        {
            return null;
        }
        /// <summary>
        /// Always fails, so SetActionForce fails too and the box never starts an animation.
        /// </summary>
        public override bool SetAction(ActionType type, int id = -1, bool loop = true, int animatSpeedScale = 100)
        {
            return false;
        }

        public override void Tick(int delta)
        {
            base.Tick(delta);
            // When the close countdown runs out, the box becomes openable again and StateChange is
            // flagged. A param of 5000 with delta 16 closes it after 313 ticks.
            if (reCloseDelta > 0)
            {
                reCloseDelta -= delta;
                if (reCloseDelta <= 0)
                {
                    state = 1;
                    reCloseDelta = 0;
                    this.SetChangeFlag((int)ElementChangeFlag.StateChange);
                }
            }
            // After the drop fires, waitDropDelta stays at or below zero, so the drop happens once
            // per opening.
            if (waitDropDelta > 0)
            {
                waitDropDelta -= delta;
                if (waitDropDelta <= 0)
                {
                    DropItem();
                }
            }
        }

        public override void HandleInput(LogicInput input)
        {
            if (input.type == InputType.INTERACTION)
            {
                OpenBox();
            }
        }

        internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            // Only a closed box reacts. It applies the same destroy_type check as BaseLgcBuilding,
            // then opens the box and plays the hurt effect and sound, skipping either one when its
            // name is empty.
            if (state == 1)
            {
                if (cfg.destroy_type != 0 && !SingletonDataPool<DplPlayer>.Instance.listDestoryBuilding.Contains(cfg.destroy_type))
                    return false;
                OpenBox();
                var hurtVfx = string.IsNullOrEmpty(cfg.hurt_vfx) ? (cfgskill == null ? string.Empty : cfgskill.hurt_vfx) : cfg.hurt_vfx;
                if (!string.IsNullOrEmpty(hurtVfx))
                    Singleton<VfxUtil>.Instance.ShowVfx(hurtVfx, null, pos.vec3 + UnityEngine.Vector3.up * collideRect.y / 2000f, UnityEngine.Vector3.one, UnityEngine.Vector3.zero, 2f, !faceRight, "monster_effect");

                var hurtSfx = string.IsNullOrEmpty(cfg.hurt_audio) ? (cfgskill == null ? string.Empty : cfgskill.hurt_audio) : cfg.hurt_audio;
                if (!string.IsNullOrEmpty(hurtSfx))
                    Singleton<AudioUtil>.Instance.Play2dEffect(hurtSfx, 0);
                return true;
            }
            return false;
        }

        #region Action
        private void OpenBox()
        {
            // Ignored unless the box is closed, so repeated interactions while it is open start no
            // new countdowns.
            if (state != 1)
                return;

            state = 2;
            // cfg.param is the close delay. A param of 0 starts no countdown, so the box stays
            // open.
            reCloseDelta = cfg.param;
            this.SetChangeFlag((int)ElementChangeFlag.StateChange);
            waitDropDelta = 600;
        }


        private void DropItem()
        {
            // Uses the first arr_param entry with the average of the scene's lowest and highest
            // role levels; levels 10 and 15 give 12.
            if (cfg.arr_param.Length == 0)
                return;

            var scene = Singleton<LogicScene>.Instance;
            var player = scene.self;
            var listItem = DropMath.CpuDrop(cfg.arr_param[0], player, (scene.roleLvMin + scene.roleLvMax) / 2);
            if (listItem == null)
                return;

            // Each item gets pos from GetEnableItemPos around the box and dropPos 1000 units above
            // the box, and each takes a fresh unique id.
            VInt2 genPos = pos + VInt2.up * 1000;
            int sfxDelayIdx = 0;
            for (int i = 0; i < listItem.Count; i++)
            {
                var item = listItem[i];
                item.pos = scene.GetEnableItemPos(pos, 1000);
                item.isDroping = true;
                item.dropPos = genPos;
                item.id = DplPlayer.uniqueIdGen;
                scene.AddElement(item);

                var bhv = BaseBehavior.Create<BhvItem>(item);
                item.SetCurrBehavior(bhv);

                // Items of type 1 play a drop sound chosen by quality, where quality 1 reads the
                // first entry. Each sound is 0.15 later than the one before, giving delays of 0,
                // 0.15 and 0.3.
                if (item.cfgitem.type == 1)
                {
                    var jinbiAudio = Cfgglobal.DROP_SFX[item.cfgitem.quality - 1];
                    Singleton<AudioUtil>.Instance.Play2dEffect(jinbiAudio, sfxDelayIdx * 0.15f);
                    sfxDelayIdx++;
                }
            }
        }
        #endregion
    }
}
