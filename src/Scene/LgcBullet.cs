/*
 * Projectile logic built on the actor class. A bullet copies its owner's final attributes into its
 * own raw stats, which lets it stand in for a missing owner in damage calculation. Its motion
 * follows the bullet config's motion type. InitFromCfg sets type, gravity, sprite and behavior,
 * and SetParam must follow to bind owner, target and starting speed. SpeedEvolution and
 * GetInertancePos then drive homing, parabolic, decelerating, circling and boomerang motion
 * through boomerangState.
 */
namespace Scene
{
    internal class LgcBullet : BaseLgcActor
    {
        public bool ownerIsPlayerOrPet;
        public Cfgbullet cfgbullet;
        public int sacredAndTalentPercent; //【神圣+天赋】计算属性
        public bool arrowShake;
        public bool readyBomb;

        private int aimId;
        public VInt2 aimPos;
        public int damageRatio;
        public int talentSkillSid;
        public int equipSid;
        /// <summary>
        /// State 3 is set when the return ends, either on reaching the owner or on losing it;
        /// GetInertancePos then falls back to plain speed motion.
        /// </summary>
        public int boomerangState; //回旋状态 0普通 1回旋运动 2追踪
        //旋转运动参数
        public int circleDis;
        /// <summary>
        /// Radius and start angle for motion type 5, set in InitMotionParam; the angle is mirrored
        /// to 360 minus its value when the bullet is not right of the center.
        /// </summary>
        public int circleAngle;
        
        /// <summary>
        /// Does not call the actor InitFromCfg, so cfg stays null and no raw attributes are
        /// flushed; stats arrive through SetParam. Motion 4 starts in boomerang state 1.
        /// </summary>
        public override void InitFromCfg(int cfgId, int lv)
        {
            EType = ElementType.Bullet;
            farawayCancelTick = false;
            cfgbullet = Cfgbullet.Get(cfgId);

            gravity = cfgbullet.gravity;
            boomerangState = cfgbullet.motion == 4 ? 1 : 0;
            InitSprite(cfgbullet.res);
            SetCurrBehavior(GetDefaultBehavior());
            Singleton<AudioUtil>.Instance.Play2dEffect(cfgbullet.born_audio);
        }

        public override void DeserializeProto(byte[] data)
        {
            base.DeserializeProto(data);
            // Rebuilds finalAttrs from the restored raw attributes.
            CalculateFinalAttrs();
        }

        public override VInt2 GetInertancePos(int delta)
        {
            // speed.x serves as the scalar return speed and grows by deceleration each tick. The
            // bullet steers to 2000 above its owner and snaps there, entering state 3, once this
            // step would reach it: 500 away with a 600 step returns the aim point.
            if (boomerangState == 2) //追踪状态
            {
                int x = speed.x + cfgbullet.deceleration * delta / 1000;
                BaseLgcElement owner = Singleton<LogicScene>.Instance.GetElement(ownerId);
                if (owner == null)
                {
                    boomerangState = 3;
                    return pos;
                }

                VInt2 aim = owner.pos + VInt2.up * 2000;
                VInt2 dis = aim - pos;
                int sqrDis = dis.sqrMagnitude;
                dis.NormalizeTo(x);
                VInt2 tmpPos = dis * delta / 1000;
                if (sqrDis <= tmpPos.sqrMagnitude)
                {
                    boomerangState = 3;
                    return aim;
                }

                speed.x = x;
                return pos + tmpPos;
            }

            if (speed == VInt2.zero)
            {
                return pos;
            }

            return pos + speed * delta / 1000;
        }

        public override bool IsLanding()
        {
            // Only disappear_type 3 bullets can land; the rest count as airborne.
            if (cfgbullet.disappear_type != 3)
            {
                return false;
            }

            return base.IsLanding();
        }

        #region 子弹特有接口属性
        /// <summary>
        /// Copies owner stats and facing, then derives speed from pos, so pos must already be the
        /// spawn point.
        /// </summary>
        public void SetParam(BaseLgcActor lgcOwner, int aimId, VInt2 startSpeed, int damageRatio = 100, int talentSkillSid = 0, int equipSid = 0)
        {
            ownerIsPlayerOrPet = lgcOwner.EType == ElementType.Player || lgcOwner.EType == ElementType.Pet;
            lgcOwner.CopyFinalAttrsTo(this);
            faceRight = lgcOwner.faceRight;
            ownerId = lgcOwner.id;
            this.aimId = aimId;
            this.damageRatio = damageRatio;
            this.talentSkillSid = talentSkillSid;
            this.equipSid = equipSid;
            InitMotionParam(startSpeed);
        }

        private void InitMotionParam(VInt2 startSpeed)
        {
            VInt2 speed = startSpeed;
            // startSpeed is given facing right and mirrored for left-facing owners.
            speed.x = faceRight ? speed.x : -speed.x;
            BaseLgcElement target = Singleton<LogicScene>.Instance.GetElement(aimId);
            // Motion 1 aims at the middle of the target picked by GetBulletImageTarget for the
            // aimed element's type, then flies straight at cfgbullet.speed.
            if (cfgbullet.motion == 1 && target != null)
            {
                BaseLgcElement lgcTarget =
                    Singleton<LogicScene>.Instance.GetBulletImageTarget(target.EType, pos, speed, 45);
                if (lgcTarget != null)
                {
                    speed = lgcTarget.pos + VInt2.up * lgcTarget.collideRect.y / 2 - pos;
                }

                speed = speed.NormalizeTo(cfgbullet.speed);
            }
            else if (cfgbullet.motion == 3 &&
                     target != null) //抛物线运动
            {
                // The aim x is pulled back to the start if it lies behind the facing. The apex is
                // the higher of the target top and a quarter of the horizontal gap above the
                // start.
                aimPos = target.pos;
                VInt2 startPos = pos;
                bool toRight = faceRight;
                if (toRight && aimPos.x < startPos.x || !toRight && aimPos.x > startPos.x)
                {
                    aimPos.x = startPos.x;
                }

                int miniY = System.Math.Max(this.aimPos.y + target.height, System.Math.Abs(this.aimPos.x - startPos.x) / 4 + startPos.y);
                long gravity = miniY - pos.y;
                // Rise speed is sqrt(2gh) and rise time in ms is sqrt(2h/g) * 1000: h 1000 and g
                // 8000 give speed.y 4000 and 500 ms. speed.x covers the gap over rise plus fall
                // time.
                speed.y = IntMath.Sqrt(gravity * cfgbullet.gravity * 2L);
                int ty = IntMath.Sqrt(gravity * 2000000L / cfgbullet.gravity);
                int tyDown = IntMath.Sqrt((miniY - this.aimPos.y) * 2000000L / cfgbullet.gravity);
                ty += tyDown;
                speed.x = (this.aimPos.x - pos.x) * 1000 / ty;
            }
            else if (cfgbullet.motion == 5) //绕半圆环运动
            {
                // Motion 5 circles 1800 above the owner; if the owner is gone, it returns without
                // touching this.speed.
                var player = Singleton<LogicScene>.Instance.GetElement(ownerId);
                if (player == null)
                {
                    return;
                }

                VInt2 dis = pos - (player.pos + VInt2.up * 1800);
                circleDis = dis.magnitude; //预警圆半径
                circleAngle = VInt2.Angle360(dis, VInt2.up); //初始位角度
                circleAngle = VInt2.Dot(dis, VInt2.right) > 0 ? circleAngle : 360 - circleAngle;
            }
            else
            {
                speed = speed.NormalizeTo(cfgbullet.speed);
            }

            this.speed = speed;
        }

        public override void SpeedEvolution(int delta)
        {
            // Homing-back, straight-aimed and circling bullets keep their speed unchanged here.
            if (boomerangState == 2 || cfgbullet.motion == 1 ||
                cfgbullet.motion == 5)
            {
                return;
            }

            if (cfgbullet.motion == 2)
            {
                var target = Singleton<LogicScene>.Instance.GetElement(aimId);
                if (target != null)
                {
                    // A dead target clears aimId and stops steering; a live one is approached by
                    // lerping toward the full-speed direction to its middle.
                    if ((target as BaseLgcActor).GetAttr(1) <= 0)
                    {
                        aimId = 0;
                        return;
                    }

                    VInt2 dir = target.pos + VInt2.up * target.collideRect.y / 2;
                    dir -= pos;
                    if (dir != VInt2.zero)
                    {
                        dir = dir.NormalizeTo(cfgbullet.speed);
                        speed = VInt2.Lerp(speed, dir, 2, 15);
                        return;
                    }
                }
            }
            else
            {
                // Landed bullets, and motion-4 bullets in state 1, brake by deceleration per
                // second: speed.x 300 with deceleration 1000 at delta 100 leaves 200. Stopping
                // moves state 1 to 2 and any other state to 0.
                if (IsLanding() || (cfgbullet.motion == 4 && boomerangState == 1))
                {
                    if (speed.x > 0)
                    {
                        speed.x -= cfgbullet.deceleration * delta / 1000;
                        if (speed.x <= 0)
                        {
                            speed.x = 0;
                            boomerangState = boomerangState == 1 ? 2 : 0;
                        }
                    }
                    else if (speed.x < 0)
                    {
                        speed.x += cfgbullet.deceleration * delta / 1000;
                        if (speed.x >= 0)
                        {
                            speed.x = 0;
                            boomerangState = boomerangState == 1 ? 2 : 0;
                        }
                    }

                    speed.y = 0;
                    return;
                }
                else if (cfgbullet.motion == 3)
                {
                    if (speed.y > 0 || !IsLanding())
                    {
                        speed.y -= gravity * delta / 1000;
                        return;
                    }
                }
                // Airborne bullets fall under gravity with no fall-speed cap.
                speed.y -= gravity * delta / 1000;
            }
        }
        #endregion

        #region Pool相关操作接口
        public override void Recycle()
        {
            base.Recycle();
            cfgbullet = null;
            arrowShake = false;
            readyBomb = false;
            sacredAndTalentPercent = 0;
            aimId = 0;
            aimPos = VInt2.zero;
            boomerangState = 0;
        }

        #endregion

        public override BaseBehavior GetDefaultBehavior()
        {
            // InitFromCfg installs this as the current behavior.
            return BaseBehavior.Create<BhvBullet>(this);
        }
    }
}
