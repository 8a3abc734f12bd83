/*
 * Gives static scene obstacles their shared logic: setup from a building config row, protobuf save
 * and load, ground snapping and the reaction to skill hits. InitFromCfg and DeserializeProto both
 * take the collision size, hurt energy and sprite from the config, then hand over to the element
 * base. The serialized form nests the base element's message inside a logicBuilding message.
 * Setting pos probes straight down to record a landing point, except for moving platforms, and
 * buildings refuse all buffs and ignore gravity.
 */
using Google.Protobuf;
using System;

namespace Scene
{
    /// <summary>
    /// 障碍物
    /// </summary>
    internal abstract class BaseLgcBuilding : BaseLgcElement
    {
        /// <summary>
        /// Config row for this building. InitFromCfg or DeserializeProto sets it and Recycle clears
        /// it, so members that read it assume one of the first two has run.
        /// </summary>
        internal Cfgbuilding cfg { get; private set; }
        public virtual bool canAttack { get { return true; } }
        public override bool canInteract
        {
            get { return true; }
        }
        /// <summary>
        /// Starts at the config's destroy value and is saved and restored with the element.
        /// ApplySkill only plays hurt effects while it is above zero.
        /// </summary>
        public int hurtEnergy;
        # region Setup
        public override void InitFromCfg(int cfgId, int lv)
        {
            cfg = Cfgbuilding.Get(cfgId);
            // The config size gives x then y of the collision box, so size [2000, 3000] gives
            // collideRect (2000, 3000). With fewer than two entries the building has no collision
            // box.
            if (cfg.size.Length >= 2)
            {
                collideRect.x = cfg.size[0];
                collideRect.y = cfg.size[1];
            }
            else
                collideRect = VInt2.zero;

            hurtEnergy = cfg.destroy;
            InitSprite(cfg.sprite);
            // The base call comes last, after the config, collision box and sprite are in place.
            base.InitFromCfg(cfgId, lv);
        }

        public override byte[] SerializeProto()
        {
            logicBuilding logic = new logicBuilding();
            logic.CfgId = cfg.id;
            logic.HurtEnergy = hurtEnergy;
            // The base element is serialized to bytes and parsed back into a message so it can
            // nest inside logicBuilding. DeserializeProto unpacks it the same way.
            logic.BaseElement = logicElement.Parser.ParseFrom(base.SerializeProto());

            return logic.ToByteArray();
        }
        public override void DeserializeProto(byte[] data)
        {
            logicBuilding logic = logicBuilding.Parser.ParseFrom(data);

            int cfgId = logic.CfgId;
            cfg = Cfgbuilding.Get(cfgId);
            hurtEnergy = logic.HurtEnergy;
            if (cfg.size.Length >= 2)
            {
                collideRect.x = cfg.size[0];
                collideRect.y = cfg.size[1];
            }
            else
                collideRect = VInt2.zero;

            InitSprite(cfg.sprite);

            // The base restore runs last and writes shared fields such as pos and landPos directly
            // from the saved data.
            base.DeserializeProto(logic.BaseElement.ToByteArray());
        }

        #endregion

        #region action
        public override VInt2 pos
        {
            get => base.pos;
            set
            {
                base.pos = value;
                //移动平台在其他地方判断下落
                if (EType == ElementType.MovePlatform)
                    return;
                // Probes 2000 units straight down from the new position. On a hit the hit point
                // becomes landPos; otherwise landPos keeps what the base setter left.
                VInt2 target = pos + ((VInt2.down) * 2000);
                if (Singleton<MapManager>.Instance.CheckCollide(pos, VInt2.one, target, out target))
                {
                    landPos = target;
                }
            }
        }
        /// <summary>
        /// Empty override, so gravity never changes a building's speed.
        /// </summary>
        public override void SpeedEvolution(int delta)
        {

        }

        /// <summary>
        /// Every buff is refused.
        /// </summary>
        public override bool AddBuff(int sid, int ownerId = 0, bool magicAtk = false, bool isEquipSkillBuff = false, int srcSkill = 0, int srcWeapon = 0)
        {
            return false;
        }
        /// <summary>
        /// 被技能击中
        /// 注意：传进来的cfgskill/cfgTalent参数可能为空
        /// </summary>
        internal override bool ApplySkill(BaseLgcElement src, Cfgskill cfgskill, Cfgtalent_skill cfgtalent_Skill, int sacredAndTalentPercent, int chargePower, int equipSid)
        {
            // A nonzero destroy_type makes the building hittable only once the player's list holds
            // that type; otherwise the hit is refused.
            if (cfg.destroy_type != 0 && !SingletonDataPool<DplPlayer>.Instance.listDestoryBuilding.Contains(cfg.destroy_type))
                return false;
            if (hurtEnergy > 0)
            {
                // The building's own hurt effect wins. The skill's effect is the fallback, and
                // with no skill the name is empty.
                var hurtVfx = string.IsNullOrEmpty(cfg.hurt_vfx) ? (cfgskill == null ? string.Empty : cfgskill.hurt_vfx) : cfg.hurt_vfx;
                // The effect sits half the collision height above pos: dividing by 2000 halves the
                // height and scales it by the same factor of 1000 that renderPos uses.
                Singleton<VfxUtil>.Instance.ShowVfx(hurtVfx, null, pos.vec3 + UnityEngine.Vector3.up * collideRect.y / 2000f, UnityEngine.Vector3.one, UnityEngine.Vector3.zero, 2f, !faceRight, "monster_effect");

                var hurtSfx = string.IsNullOrEmpty(cfg.hurt_audio) ? (cfgskill == null ? string.Empty : cfgskill.hurt_audio) : cfg.hurt_audio;
                Singleton<AudioUtil>.Instance.Play2dEffect(hurtSfx, 0);
            }
            // Returns true whenever the destroy_type check passes, even with no energy left.
            return true;
        }

        #endregion

        public override void Recycle()
        {
            base.Recycle();
            // The config is cleared after the base reset, so the pooled object keeps no config
            // row.
            cfg = null;
        }

    }
}
