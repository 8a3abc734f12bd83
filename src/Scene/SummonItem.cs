/*
 * Spawns a sequence of summoned monsters, pets or traps from a summon config at timed intervals.
 * Create takes a pooled or new object, and Init sets the spawn offsets, source position and first
 * delay. Summon is then called each logic frame with the elapsed time and spawns one entry each
 * time the delay runs out, until finished is set. Each entry is a (type, id) pair in cfg.summon,
 * where type 1 is a role and type 2 a trap, placed at srcPos plus the matching offset. Serialize
 * and Deserialize store and restore this progress.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 召唤物品
/// </summary>
namespace Scene
{
    class SummonItem
    {
        /// <summary>
        /// Set when every entry has been spawned or Init finds nothing to spawn. Once it is set,
        /// Summon returns at once.
        /// </summary>
        public bool finished;
        int sid;
        VInt2 srcPos;
        VInt2[] arrPos;
        Cfgsummon cfg;
        int level;
        int index;
        /// <summary>
        /// Time left until the next spawn. It starts at first_delay and is reset to cfg.delta after
        /// each spawn.
        /// </summary>
        int delta;
        bool faceRight;
        int parentRole;
        int talentSkillSid;

        public summonItem Serialize()
        {
            summonItem obj = new summonItem();
            obj.Sid = sid;
            obj.SrcPos = new vint2()
            {
                X = srcPos.x,
                Y = srcPos.y
            };
            obj.ArrPos.Clear();
            for (int i = 0; i < arrPos.Length; i++)
                obj.ArrPos.Add(new vint2()
                {
                    X = arrPos[i].x,
                    Y = arrPos[i].y
                });

            obj.Level = level;
            obj.Index = index;
            obj.Delta = delta;
            obj.FaceRight = faceRight;
            obj.ParentRole = parentRole;
            obj.TalentSkillSid = talentSkillSid;
            return obj;
        }
        public void Deserialize(summonItem data)
        {
            if (data == null)
                return;
            finished = false;
            sid = data.Sid;
            // Only sid is stored, so the config is looked up again from it.
            cfg = Cfgsummon.Get(sid);
            srcPos = new VInt2(data.SrcPos.X, data.SrcPos.Y);
            arrPos = new VInt2[data.ArrPos.Count];
            for (int i = 0; i < data.ArrPos.Count; i++)
            {
                var v = data.ArrPos[i];
                arrPos[i] = new VInt2(v.X, v.Y);
            }
            level = data.Level;
            index = data.Index;
            delta = data.Delta;
            faceRight = data.FaceRight;
            parentRole = data.ParentRole;
            talentSkillSid = data.TalentSkillSid;
        }

        private void Init(int sid, VInt2[] arrPos, VInt2 srcPos, int level, bool faceRight, int parentRole, int talentSkillSid)
        {
            finished = false;
            // An empty offset array finishes at once, while a null one gets default offsets built
            // from the config below.
            if (arrPos != null && arrPos.Length == 0)
            {
                finished = true;
                return;
            }

            index = 0;
            this.sid = sid;
            cfg = Cfgsummon.Get(sid);
            int count = cfg.summon.Length / 2;
            // index is 0 here, so this ends the summon only when the summon array holds no whole
            // (type, id) pair.
            if (index >= count)
            {
                finished = true;
                return;
            }
            if (arrPos == null)
            {
                // Default offsets line entries up 2000 units apart from the source, e.g. 0, 2000
                // and 4000 for three entries. faceRight set to true uses VInt2.left as the
                // direction.
                arrPos = new VInt2[count];
                VInt2 faceDir = faceRight ? VInt2.left : VInt2.right;
                for (int a = 0; a < arrPos.Length; ++a)
                    arrPos[a] = faceDir * a * 2000;
            }
            this.arrPos = arrPos;
            this.srcPos = srcPos;
            this.level = level;
            this.faceRight = faceRight;
            this.parentRole = parentRole;
            this.talentSkillSid = talentSkillSid;
            delta = cfg.first_delay;
        }

        /// <summary>
        /// 召唤逻辑帧
        /// </summary>
        /// <param name="t"></param>
        public void Summon(int t)
        {
            if (finished)
                return;

            // Overshoot is dropped: after a spawn, delta is set to cfg.delta rather than having
            // cfg.delta added to it.
            delta -= t;
            if (delta > 0)
                return;

            delta = cfg.delta;
            int count = cfg.summon.Length / 2;
            var pos = srcPos + arrPos[index];
            // The spawn point is replaced by the collision result of the path from srcPos to it.
            Singleton<MapManager>.Instance.CheckCollide(srcPos, VInt2.one, pos, out pos);

            int type = cfg.summon[index * 2];
            int cfgId = cfg.summon[index * 2 + 1];
            // A type other than 1 or 2 spawns nothing, but it still plays the audio and uses up
            // the entry.
            if (type == 1)
                SummonRole(cfgId, pos);
            else if (type == 2)
                SummonTrap(cfgId, pos);

            Singleton<AudioUtil>.Instance.Play2dEffect(cfg.audio, 0);

            index++;
            // Stops at whichever runs out first, the config's pairs or the offsets passed in.
            if (index >= count || index >= arrPos.Length)
                finished = true;
        }
        private void SummonRole(int cfgId, VInt2 worldPos)
        {
            var cfg = Cfgrole.Get(cfgId);
            // A role of type 2 becomes a pet, and any other type becomes a monster.
            if (cfg.type == 2)
            {
                // Roles whose behavior is not 2 or 3 are placed on whatever a downward check of
                // 25000 units hits. If the check hits nothing, the role is not spawned.
                if (cfg.behavior != 2 && cfg.behavior != 3)
                {
                    var endPos = worldPos + VInt2.down * 25000;
                    if (!Singleton<MapManager>.Instance.CheckCollide(worldPos, VInt2.one, endPos, out worldPos))
                        return;
                }

                var pet = BaseLgcElement.Create<LgcPet>(); ;
                pet.id = DplPlayer.uniqueIdGen;
                pet.pos = worldPos;
                // bornOffset is stored relative to the position of the scene's self actor.
                pet.bornOffset = worldPos - Singleton<LogicScene>.Instance.self.pos;
                pet.faceRight = this.faceRight;
                // Pets last at least 1000 time units, while monsters take cfg.time unchanged.
                pet.autoDisappearTime = Mathf.Max(this.cfg.time, 1000);
                pet.ownerId = parentRole;
                pet.InitFromCfg(cfgId, level);
                Singleton<LogicScene>.Instance.AddElement(pet);
                Singleton<VfxUtil>.Instance.ShowVfx(this.cfg.effect, null, worldPos.vec3, Vector3.one, Vector3.zero, 2, true, "monster_effect");
                return;
            }

            if (cfg.behavior != 2 && cfg.behavior != 3)
            {
                var endPos = worldPos + VInt2.down * 25000;
                if (!Singleton<MapManager>.Instance.CheckCollide(worldPos, VInt2.one, endPos, out worldPos))
                    return;
            }
            var monster = BaseLgcElement.Create<LgcMonster>();
            monster.id = DplPlayer.uniqueIdGen;
            monster.bornPos = monster.pos = worldPos;
            monster.faceRight = this.faceRight;
            monster.autoDisappearTime = this.cfg.time;
            monster.ownerId = parentRole;
            monster.InitFromCfg(cfgId, level);
            Singleton<LogicScene>.Instance.AddElement(monster);
            Singleton<VfxUtil>.Instance.ShowVfx(this.cfg.effect, null, worldPos.vec3, Vector3.one, Vector3.zero, 2, true, "monster_effect");
        }
        private void SummonTrap(int cfgId, VInt2 worldPos)
        {
            var trap = BaseLgcElement.Create<LgcTrap>();
            trap.id = DplPlayer.uniqueIdGen;
            trap.mapElementId = 0;
            var cfgtrap = Cfgtrap.Get(cfgId);
            // Traps with land 1 are snapped downward from 1000 units above the point: first
            // against the map, then elevators, then moving platforms. Each check starts from the
            // same point and ends at the previous check's result.
            if (cfgtrap.land == 1)
            {
                var from = worldPos + VInt2.up * 1000;
                var to = worldPos + VInt2.down * 25000;
                Singleton<MapManager>.Instance.CheckCollide(from, VInt2.one, to, out worldPos);
                Singleton<LogicScene>.Instance.CheckCollideElevator(from, worldPos, out worldPos);
                Singleton<LogicScene>.Instance.CheckCollideMovePlatform(from, worldPos, out worldPos);
            }

            trap.pos = worldPos;
            trap.faceRight = this.faceRight;
            trap.talentSkillSid = this.talentSkillSid;
            trap.InitFromCfg(cfgId, parentRole);
            Singleton<LogicScene>.Instance.AddElement(trap);
            Singleton<VfxUtil>.Instance.ShowVfx(this.cfg.effect, null, worldPos.vec3, Vector3.one, Vector3.zero, 2, true, "monster_effect");
        }

        public static List<SummonItem> listCache = new List<SummonItem>();
        /// <summary>
        /// As in the aura pool, a reused object is not cleared, and sid 0 skips Init so the object
        /// keeps its old state.
        /// </summary>
        public static SummonItem Create(int sid, VInt2[] arrPos, VInt2 srcPos, int level, bool faceRight, int parentRole, int talentSkillSid)
        {
            SummonItem obj;
            if (listCache.Count > 0)
            {
                obj = listCache[0];
                listCache.RemoveAt(0);
            }
            else
                obj = new SummonItem();

            if (sid != 0)
                obj.Init(sid, arrPos, srcPos, level, faceRight, parentRole, talentSkillSid);
            return obj;
        }
    }
}
