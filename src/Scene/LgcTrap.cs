/*
 * Runs a trap element that moves in one of five modes chosen by cfg.motion and applies buffs and a
 * skill to players and monsters inside its hit area. InitFromCfg or DeserializeProto sets the
 * fields, and InitCfg then derives the per-mode state. Each Tick counts down the lifetime,
 * advances the motion, recomputes the hit bounds from the new position and rotation, and drops
 * actors that left. DoHurt then adds newly overlapping actors and fires the skill on the
 * cfg.skill_time schedule. listCollide holds the actors currently inside and carrying cfg.buff.
 * Mode 5 waits for an interaction input, and IsCollideMe lets moving bodies be blocked by the
 * trap's collideRect.
 */
using System.Collections.Generic;
using UnityEngine;
using Google.Protobuf;

namespace Scene
{
	class LgcTrap : BaseLgcElement
	{
		public override bool canInteract
		{
			get
			{
				// Only a mode-5 trap at rest can be interacted with: state 0 at bornPos or state 1
				// at otherPos, and not idle.
				return this.idleState == 0 && this.cfg.motion == 5 && this.motion5State <= 1;
			}
		}

		public override void InitFromCfg(int cfgId, int parentRoleId)
		{
            // The base is always initialised at level 1. The second argument is kept as
            // parentRoleId, the skill's source.
            base.InitFromCfg(cfgId, 1);
            EType = ElementType.Trap;
			this.cfg = Cfgtrap.Get(cfgId);
			this.lifeTime = this.cfg.life_time;
			this.bornPos = this.pos;
			// Bounds for range types below 4 are a box range[0] wide centred on x, running up
			// range[1] from pos.y. For example, pos (5000,0) with range [2000,3000] gives x
			// 4000..6000 and y 0..3000. For types 4 and above, Tick overwrites all four bounds.
			this.minX = pos.x - cfg.range[0] / 2;
			this.maxX = pos.x + cfg.range[0] / 2;
			this.minY = pos.y;
			this.maxY = cfg.range_type < 4 ? pos.y + cfg.range[1] : 10;
			this.delayDelta = 0;
			this.parentRoleId = parentRoleId;
			this.skillIndex = 0;
			this.skillTime = 0;
			// The pendulum's resting angle is 180, the centre DoPendulumMotion swings around.
			this.rotation = this.cfg.motion == 2 ? 180 : 0;
			this.rotationRemainder = 0;
            motion5State = 0;
            idleState = 0;
            this.InitCfg();

        }

        public override byte[] SerializeProto()
        {
            logicTrap ltd = new logicTrap();
            ltd.LifeTime = this.lifeTime;
            ltd.BornPos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(this.bornPos);
            ltd.MinX = this.minX;
            ltd.MaxX = this.maxX;
            ltd.MinY = this.minY;
            ltd.MaxY = this.maxY;
            ltd.CfgId = this.cfg.id;
            ltd.TalentSkillSid = this.talentSkillSid;
            ltd.DelayDelta = this.delayDelta;
            ltd.Rotation = this.rotation;
            ltd.ParentRoleId = this.parentRoleId;
            ltd.Motion5State = this.motion5State;
            ltd.IdleState = this.idleState;
            // The base element is nested as parsed bytes, as in the other elements.
            ltd.LastFramePos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(this.lastFramePos);
            ltd.BaseElement = logicElement.Parser.ParseFrom(base.SerializeProto());
            return ltd.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicTrap ltd = logicTrap.Parser.ParseFrom(data);
            this.lifeTime = ltd.LifeTime;
            this.bornPos = new VInt2(ltd.BornPos.X, ltd.BornPos.Y);
            this.minX = ltd.MinX;
            this.maxX = ltd.MaxX;
            this.minY = ltd.MinY;
            this.maxY = ltd.MaxY;
            int cfgId = ltd.CfgId;
            this.talentSkillSid = ltd.TalentSkillSid;
            this.delayDelta = ltd.DelayDelta;
            this.rotation = ltd.Rotation;
            this.parentRoleId = ltd.ParentRoleId;
            this.motion5State = ltd.Motion5State;
            this.idleState = ltd.IdleState;
            this.lastFramePos = new VInt2(ltd.LastFramePos.X, ltd.LastFramePos.Y);
            // The config is loaded after bornPos is restored, because InitCfg derives the
            // shuttle's end x and the train's otherPos from bornPos. Pendulum phase, blade speed
            // and the shuttle's speed and pause are not saved, so they restart from their initial
            // values; skillIndex, skillTime and rotationRemainder are not restored either.
            cfg = Cfgtrap.Get(cfgId);
            this.InitCfg();
            base.DeserializeProto(ltd.BaseElement.ToByteArray());
        }

        public override void TickFirst(int delta)
		{
			base.TickFirst(delta);
			// Records the position before this tick's movement; GetLastFramePos returns it.
			this.lastFramePos = this.pos;
		}

		public override VInt2 GetLastFramePos()
		{
			return lastFramePos;
		}

		private void InitCfg()
		{
			if (this.cfg.motion == 2)
			{
				// The pendulum starts at mid-swing (500 of 0..1000) and moves in the direction
				// given by the sign of motion_param[1].
				this.pendulumPermillage = 500;
				this.pendulumSpeed = this.cfg.motion_param[1];
			}
			else if (this.cfg.motion == 3)
			{
				// A negative bladeSpeed means falling, so the blade starts by dropping.
				this.bladeSpeed = -1;
			}
			else if (this.cfg.motion == 4)
			{
				this.peciprocatingSpeed = this.cfg.motion_param[0];
				// The shuttle runs right from bornPos to bornPos.x + motion_param[2] and back.
				this.peciprocatingMaxX = this.bornPos.x + this.cfg.motion_param[2];
				this.peciprocatingPause = 0;
			}
			else if (this.cfg.motion == 5)
			{
				// The train's far end lies motion_param[1] to the right of bornPos, or to the left
				// if the value is negative; DoTrainMotion picks its direction from the same sign.
				this.otherPos = this.bornPos + VInt2.right * this.cfg.motion_param[1];
			}
			if (this.cfg.range_type == 2)
			{
				// Range type 2 is a sector whose inner and outer distances are range[1] and
				// range[2].
				this.minDis = this.cfg.range[1];
				this.maxDis = this.cfg.range[2];
			}
			else if (this.cfg.range_type == 3)
			{
				// Only range type 3 gets a solid body. A zero rectangle makes IsCollideMe return
				// false.
				this.collideRect = new VInt2(this.cfg.range[2], this.cfg.range[3]);
			}
			else
			{
				this.collideRect = VInt2.zero;
			}

        }

        public override void Recycle()
		{
			// Buffs are taken back before base.Recycle and before cfg is nulled, because this step
			// needs both cfg.buff and this.id.
			for (int i = 0; i < this.listCollide.Count; i++)
			{
				this.listCollide[i].RemoveBuff(this.cfg.buff, this.id);
			}
			base.Recycle();
			this.cfg = null;
			this.listCollide.Clear();
			this.lastFramePos = VInt2.zero;
			this.otherPos = VInt2.zero;
			this.talentSkillSid = 0;
			this.motion5State = 0;
            this.idleState = 0;
        }

        public override void HandleInput(LogicInput input)
		{
            // Only an active, non-idle mode-5 trap that is at rest reacts to input.
            if (needRemove || this.idleState == 1 || this.cfg.motion != 5 || this.motion5State >= 2)
				return;
			if (input.type == InputType.INTERACTION)
			{
				if (this.motion5State <= 1 && !string.IsNullOrEmpty(this.cfg.audio))
				{
					Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
				}
				// From state 0 (at bornPos) the trap starts outbound (state 2). From state 1 (at
				// otherPos) it starts returning (state 3).
				if (this.motion5State == 0)
				{
					this.motion5State = 2;
					return;
				}
				if (this.motion5State == 1)
				{
					this.motion5State = 3;
				}
			}
		}

        public override void Tick(int delta)
        {
            if (needRemove) return;
			// A lifeTime of 0 or less means the trap never expires. For example, 3000 with a delta
			// of 1000 expires on the third tick.
			if (this.lifeTime > 0)
			{
				this.lifeTime -= delta;
				if (this.lifeTime <= 0)
				{
					this.needRemove = true;
					return;
				}
			}
			if (this.idleState == 1)
				return;
			if (this.cfg.motion == 1)
			{
				this.DoCircleMotion(delta);
			}
			else if (this.cfg.motion == 2)
			{
				this.DoPendulumMotion(delta);
			}
			else if (this.cfg.motion == 3)
			{
				this.DoBladeMotion(delta);
				// The blade moves vertically, so the hit box's y range follows pos.
				this.minY = this.pos.y;
				this.maxY = this.pos.y + this.cfg.range[1];
			}
			else if (this.cfg.motion == 4)
			{
				this.DoReciprocatingMotion(delta);
				// The shuttle and the train move horizontally, so only the x range follows pos.
				this.minX = this.pos.x - this.cfg.range[0] / 2;
				this.maxX = this.pos.x + this.cfg.range[0] / 2;
			}
			else if (this.cfg.motion == 5 && this.motion5State > 1)
			{
				this.DoTrainMotion(delta);
				this.minX = this.pos.x - this.cfg.range[0] / 2;
				this.maxX = this.pos.x + this.cfg.range[0] / 2;
			}
			if (this.cfg.range_type == 2)
			{
				// The forward table returns a direction scaled to length 1000, hence the /1000. A
				// and B lie along rotation plus half of range[0], at minDis and maxDis; D and C
				// lie along rotation minus half. These are offsets that CollideHit places at pos.
				VInt2 dir = VInt2ForwardTable.ForwardRotateNormalizeTo1000(this.rotation + this.cfg.range[0] / 2);
				this.vInt2Rect.A = dir * this.minDis / 1000;
				this.vInt2Rect.B = dir * this.maxDis / 1000;
				dir = VInt2ForwardTable.ForwardRotateNormalizeTo1000(this.rotation - this.cfg.range[0] / 2);
				this.vInt2Rect.C = dir * this.maxDis / 1000;
				this.vInt2Rect.D = dir * this.minDis / 1000;
			}
			else if (this.cfg.range_type >= 4)
			{
				// Types 4 and above form a segment of length range[0] from pos along rotation.
				// Type 4 passes it to straightRayhit, which writes the end point back into
				// otherPos. The bounds then become the segment's bounding box, used for the quick
				// test in CollideHit.
				this.otherPos = VInt2ForwardTable.ForwardRotateNormalizeTo1000(this.rotation);
				this.otherPos = this.otherPos * this.cfg.range[0] / 1000;
				this.otherPos += this.pos;
				if (this.cfg.range_type == 4)
				{
					Singleton<MapManager>.Instance.straightRayhit(this.pos, this.otherPos, true, out this.otherPos);
				}
				VInt2 curPos = this.pos;
				this.minX = ((curPos.x < this.otherPos.x) ? curPos.x : this.otherPos.x);
				this.maxX = ((curPos.x > this.otherPos.x) ? curPos.x : this.otherPos.x);
				this.minY = ((curPos.y < this.otherPos.y) ? curPos.y : this.otherPos.y);
				this.maxY = ((curPos.y > this.otherPos.y) ? curPos.y : this.otherPos.y);
			}
			// An actor that no longer overlaps, or whose attribute 1 is 0 or less, is dropped and
			// loses cfg.buff. The i-- keeps the index on the element that shifted into slot i.
			for (int i = 0; i < this.listCollide.Count; i++)
			{
				BaseLgcActor actor = this.listCollide[i];
				if (!this.CollideHit(actor) || actor.GetAttr(1) <= 0)
				{
					this.listCollide.RemoveAt(i);
					i--;
					actor.RemoveBuff(this.cfg.buff, this.id);
				}
			}
			this.DoHurt(delta);
		}

        private void DoCircleMotion(int delta)
        {
            // motion_param[0] is degrees per 1000 delta units, and rotationRemainder carries the
            // fraction between ticks. For example, 90 with a delta of 33 gives a step of 2970, so
            // +2 degrees with 970 left over; the next tick gives 3940, so +3 with 940 left over.
            int rotationStep = this.cfg.motion_param[0] * delta + this.rotationRemainder;
            this.rotation += rotationStep / 1000;
            this.rotationRemainder = rotationStep % 1000;
            // The sound plays whenever the rotation completes a turn in either direction. The wrap
            // below corrects only one turn per tick.
            if (this.rotation >= 360 || this.rotation < 0)
            {
                if (!string.IsNullOrEmpty(this.cfg.audio))
                {
                    Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
                }
            }
            this.rotation = ((this.rotation >= 360) ? (this.rotation - 360) : this.rotation);
            this.rotation = ((this.rotation < 0) ? (this.rotation + 360) : this.rotation);
        }

        private void DoPendulumMotion(int delta)
		{
			// The step scales motion_param[1] by delta over motion_param[0]. motion_param[0] is
			// also the full swing angle below.
			int step = this.pendulumSpeed * delta / this.cfg.motion_param[0];
			this.pendulumPermillage += step;
			// On passing either end, the speed reverses and this tick's step is undone, so the
			// phase stays within 0..1000.
			if (this.pendulumSpeed > 0 && this.pendulumPermillage >= 1000)
			{
				if (!string.IsNullOrEmpty(this.cfg.audio))
				{
					Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
				}
				this.pendulumSpeed = -this.pendulumSpeed;
				this.pendulumPermillage -= step;
			}
			else if (this.pendulumSpeed < 0 && this.pendulumPermillage <= 0)
			{
				if (!string.IsNullOrEmpty(this.cfg.audio))
				{
					Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
				}
				this.pendulumSpeed = -this.pendulumSpeed;
				this.pendulumPermillage -= step;
			}
			int halfAngle = this.cfg.motion_param[0] / 2;
			// p is the phase's distance from its nearer end (0..500), and the offset is
			// halfAngle*(1-(p/500)^2): zero at mid-phase and halfAngle at the ends. For example,
			// motion_param[0] 60 with phase 750 gives p 250, an offset of 22 and a rotation of
			// 202.
			int permillage = 500 - Mathf.Abs(this.pendulumPermillage - 500);
			permillage = halfAngle * (250000 - permillage * permillage) / 250000;
			this.rotation = ((this.pendulumPermillage > 500) ? (180 + permillage) : (180 - permillage));
		}

		private void DoBladeMotion(int delta)
		{
			// After landing, bladeSpeed counts from 1 up by one per tick as a pause. When it
			// reaches 20 it becomes the rising speed motion_param[0].
			if (this.bladeSpeed > 0 && this.bladeSpeed < 20)
			{
				this.bladeSpeed++;
				if (this.bladeSpeed >= 20)
					this.bladeSpeed = this.cfg.motion_param[0];
				return;
			}
			if (this.bladeSpeed < 0)
				this.bladeSpeed -= this.cfg.motion_param[1] * delta / 1000;
			VInt2 newPosOut = this.pos + VInt2.up * this.bladeSpeed * delta / 1000;
			// A map hit clips newPosOut to the contact point and starts the pause.
			if (this.bladeSpeed < 0 && Singleton<MapManager>.Instance.CheckCollide(this.pos, this.collideRect, newPosOut, out newPosOut, true))
			{
				this.bladeSpeed = 1;
			}
			else if (this.bladeSpeed > 0 && newPosOut.y >= this.bornPos.y)
			{
				if (!string.IsNullOrEmpty(this.cfg.audio))
				{
					Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
				}
				this.bladeSpeed = -1;
				newPosOut = this.bornPos;
			}
			this.pos = newPosOut;
		}

        private void DoReciprocatingMotion(int delta)
        {
            // The end-of-travel pause counts down in delta units; a leftover below zero just ends
            // the pause.
            if (this.peciprocatingPause > 0)
            {
                this.peciprocatingPause -= delta;
                return;
            }
            if (this.peciprocatingSpeed > 0)
            {
                VInt2 vInt = this.pos + VInt2.right * this.peciprocatingSpeed * delta / 1000;
                // The shuttle goes out at motion_param[0] and back at motion_param[1], pauses
                // motion_param[3] at each end, and is clamped to the end x.
                if (vInt.x >= this.peciprocatingMaxX)
                {
                    if (!string.IsNullOrEmpty(this.cfg.audio))
                    {
                        Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
                    }
                    this.peciprocatingPause = this.cfg.motion_param[3];
                    this.peciprocatingSpeed = -this.cfg.motion_param[1];
                    vInt.x = this.peciprocatingMaxX;
                }
                this.pos = vInt;
                return;
            }
            VInt2 vInt2 = this.pos + VInt2.right * this.peciprocatingSpeed * delta / 1000;
            if (vInt2.x <= this.bornPos.x)
            {
                if (!string.IsNullOrEmpty(this.cfg.audio))
                {
                    Singleton<AudioUtil>.Instance.Play3dEffect(this.cfg.audio, this.pos.vec3, this.cfg.audio_radius);
                }
                this.peciprocatingPause = this.cfg.motion_param[3];
                this.peciprocatingSpeed = this.cfg.motion_param[0];
                vInt2.x = this.bornPos.x;
            }
            this.pos = vInt2;
        }

        private void DoTrainMotion(int delta)
		{
			// For example, motion_param [2000,-5000] gives an outbound speed of -2000 towards
			// bornPos.x - 5000. The sign flips for the return leg in state 3.
			int speed = (this.cfg.motion_param[1] > 0) ? this.cfg.motion_param[0] : (-this.cfg.motion_param[0]);
			speed = ((this.motion5State == 2) ? speed : (-speed));
			VInt2 newPos = this.pos + VInt2.right * speed * delta / 1000;
			VInt2 target = (this.motion5State == 2) ? this.otherPos : this.bornPos;
			if (speed > 0 && newPos.x >= target.x)
			{
				// Arriving ends the leg: state 2 becomes 1 at otherPos, and state 3 becomes 0 at
				// bornPos.
				this.motion5State = ((this.motion5State == 2) ? 1 : 0);
				newPos = target;
			}
			else if (speed < 0 && newPos.x <= target.x)
			{
				this.motion5State = ((this.motion5State == 2) ? 1 : 0);
				newPos = target;
			}
			this.pos = newPos;
        }

        private void DoHurt(int delta)
        {
            if(cfg.motion == 5 && motion5State <= 1)
            {
                //火车车厢还没启动,不攻击
                return;
            }
            // skillTime accumulates from spawn. cfg.skill_time entries are consumed in order, at
            // most one per tick and each only once.
            this.skillTime += delta;
			bool skillTriggered = false;
			if (this.skillIndex < this.cfg.skill_time.Length && this.skillTime >= this.cfg.skill_time[this.skillIndex])
			{
				this.skillIndex++;
				skillTriggered = true;
			}
			List<BaseLgcElement> listElement = Singleton<LogicScene>.Instance.listElement;
			int count = listElement.Count;
			for (int i = 0; i < count; i++)
			{
				BaseLgcActor actor = listElement[i] as BaseLgcActor;
				// Candidates must be a living player or monster, not dissolving and not marked for
				// removal, and must match cfg.target (1 players only, 2 monsters only). Monsters
				// in state 1 are excluded.
				if (actor != null && actor.GetAttr(1) > 0 && actor.dissolve <= 0 && !actor.needRemove && (actor.EType == ElementType.Player || actor.EType == ElementType.Monster) && (this.cfg.target != 1 || actor.EType == ElementType.Player) && (this.cfg.target != 2 || actor.EType == ElementType.Monster) && (actor.EType != ElementType.Monster || ((LgcMonster)actor).state != 1))
				{
					// An actor gets cfg.buff and defer_buff once, when it enters; the buff stays
					// until Tick drops the actor.
					if (!this.listCollide.Contains(actor) && this.CollideHit(actor))
					{
						this.listCollide.Add(actor);
						actor.AddBuff(this.cfg.buff, this.id, false, false);
						actor.AddBuff(this.cfg.defer_buff, this.id, false, false);
						if (this.cfg.motion == 3 && this.bladeSpeed < 0)
						{
							VInt2 actorPos = actor.pos;
							// A falling blade pushes a newly hit actor sideways to clear both
							// boxes plus 100. For example, a range[0] of 400 and an actor width of
							// 200 give an offset of 400.
							int offset = (this.cfg.range[0] + actor.collideRect.x) / 2 + 100;
							actorPos.x = ((actorPos.x > this.pos.x) ? (this.pos.x + offset) : (this.pos.x - offset));
							actor.pos = actorPos;
						}
					}
				}
			}
			if (skillTriggered)
			{
				// If the parent role is gone, ApplySkill is skipped, hitAny stays false and the
				// buff source falls back to this.id.
				BaseLgcElement element = Singleton<LogicScene>.Instance.GetElement(this.parentRoleId);
				Cfgskill cfgskill = Cfgskill.Get(this.cfg.skill);
				Cfgtalent_skill cfgtalent_skill = Cfgtalent_skill.Get(this.talentSkillSid);
				bool hitAny = false;
				for (int j = 0; j < this.listCollide.Count; j++)
				{
					hitAny |= element != null && this.listCollide[j].ApplySkill(element, cfgskill, cfgtalent_skill, 0, 100, 0);
					// A talent skill, when present, replaces the aim buff and its odds. The odds
					// are compared against LgcRandomNumber.Get().
					int buffId = (cfgtalent_skill == null) ? cfgskill.aim_buff : cfgtalent_skill.re_aim_buff;
					int buffOdds = (cfgtalent_skill == null) ? cfgskill.aim_buff_odds : cfgtalent_skill.re_aim_buff_odds;
					if (buffId != 0 && this.listCollide[j].GetAttr(1) > 0 && buffOdds >= LgcRandomNumber.Get())
					{
						this.listCollide[j].AddBuff(buffId, (element != null) ? element.id : this.id, cfgskill.hurt_type == 2, false);
					}
					if (cfgskill.aim_aura != 0 && this.listCollide[j].GetAttr(1) > 0)
					{
						this.listCollide[j].AddAura(cfgskill.aim_aura);
					}
				}
				if (hitAny && cfgskill.shake == 1)
				{
					Singleton<CameraMgr>.Instance.shakeCamera(Vector2.one / 2f, 0.2f, 3, 0.1f, 45f, default(Vector3), 0.01f, false);
				}
				// hit_setback needs four values; the first is scaled by 0.01 and the other three
				// by 0.001.
				if (hitAny && cfgskill.hit_setback.Length >= 4)
				{
					(Singleton<StateManager>.Instance.currState as SttWorld).SetTimeScale((float)cfgskill.hit_setback[0] * 0.01f, (float)cfgskill.hit_setback[1] * 0.001f, (float)cfgskill.hit_setback[2] * 0.001f, (float)cfgskill.hit_setback[3] * 0.001f);
				}
			}
			// With trigger_die set, the trap removes itself as soon as any actor is inside.
			if (this.cfg.trigger_die == 1 && this.listCollide.Count > 0)
			{
				this.needRemove = true;
			}
			// delayDelta starts at 0, so defer_buff is re-added on the first tick and then every
			// 1000 delta units to every actor inside.
			this.delayDelta -= delta;
			if (this.delayDelta > 0 || this.needRemove || this.cfg.defer_buff == 0)
			{
				return;
			}
			this.delayDelta = 1000;
			for (int k = 0; k < this.listCollide.Count; k++)
			{
				this.listCollide[k].AddBuff(this.cfg.defer_buff, this.id, false, false);
			}
		}

        private bool CollideHit(BaseLgcElement ele)
		{
			if (this.cfg.range_type == 2)
			{
				return IntMath.IsRectIntersect(this.pos, this.vInt2Rect, ele.pos, ele.collideRect);
			}
			// Other range types test the actor's box, centred on x and rising collideRect.y from
			// y, against the bounds. Types 4 and above also require the segment from pos to
			// otherPos to cross that box.
			int halfWidth = ele.collideRect.x / 2;
			int x = ele.pos.x;
			int y = ele.pos.y;
			return y <= this.maxY && x + halfWidth >= this.minX && x - halfWidth <= this.maxX && y + ele.collideRect.y >= this.minY && (this.cfg.range_type < 4 || IntMath.IsLineIntersectRect(this.pos, this.otherPos, ele.pos, ele.collideRect));
		}

		public override BaseBehavior GetDefaultBehavior()
		{
			return null;
		}

		public bool IsCollideMe(VInt2 oldPos, VInt2 rect, VInt2 newPos, out VInt2 outPos)
		{
			// outPos stays newPos unless the move from oldPos hits this trap's box, in which case
			// IntMath.GetCollidePos supplies it.
			outPos = newPos;
			if (this.idleState == 1)
				return false;
			if (cfg.motion == 2)		//摆动型本身不碰撞
				return false;
			if (this.cfg.motion == 5 && this.motion5State <= 1)
				return false;
            if (this.collideRect == VInt2.zero)
            {
                return false;
            }
			if (!IntMath.IsRectIntersect(oldPos, rect, newPos, this.pos, this.collideRect))
			{
				return false;
			}
			outPos = IntMath.GetCollidePos(oldPos, rect, newPos, this.pos, this.collideRect);
			return true;
		}

		public Cfgtrap cfg;

		/// <summary>
		/// Remaining life in delta units; 0 or less means unlimited.
		/// </summary>
		private int lifeTime;

		private int minX;

		private int maxX;

		private int minY;

		private int maxY;

		private int minDis;

		private int maxDis;

		private int skillIndex;

		private int skillTime;

		private int parentRoleId;

		/// <summary>
		/// Countdown to the next defer_buff re-application.
		/// </summary>
		private int delayDelta;

		public int rotation;

		private int rotationRemainder;

		/// <summary>
		/// Pendulum phase from 0 to 1000, with 500 at the centre.
		/// </summary>
		private int pendulumPermillage;

		private int pendulumSpeed;

		private int peciprocatingSpeed;

		private int peciprocatingMaxX;

		private int peciprocatingPause;

		private VInt2Rect vInt2Rect;

		public VInt2 bornPos;

		public VInt2 otherPos;

		/// <summary>
		/// The sign gives the blade's phase: negative while falling, 1..19 while pausing, and
		/// otherwise the rising speed.
		/// </summary>
		private int bladeSpeed;

		public int talentSkillSid;

		/// <summary>
		/// Train state: 0 at bornPos, 2 outbound, 1 at otherPos, 3 returning. States above 1 move
		/// and deal damage.
		/// </summary>
		public int motion5State;

		/// <summary>
		/// When it is 1, Tick stops after the life countdown, and input and body collisions are
		/// ignored.
		/// </summary>
		public int idleState;

		/// <summary>
		/// Actors currently inside the hit area. Each one holds cfg.buff from this trap until it is
		/// removed.
		/// </summary>
		private List<BaseLgcActor> listCollide = new List<BaseLgcActor>();

		private VInt2 lastFramePos = VInt2.zero;
	}
}
