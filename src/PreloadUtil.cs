/*
 * Walks configuration rows and animation atlases to queue asynchronous ResCenter preloads for the
 * effects, sounds, models and atlas images that a skill, equipment, talent, actor or atlas will
 * need. Public entry points look rows up by id and fan out through shared helpers for actions,
 * bullets, buffs, auras and summons; missing rows are skipped silently. Animation resources come
 * from the local player's body and weapon atlases in LogicScene, so while no player exists those
 * parts are skipped. Skill combos are followed recursively through the shared skillChain set.
 */
using Scene;
using System.Collections.Generic;
internal static class PreloadUtil
{
    public static void PreloadActorSkillRes(BaseLgcActor actor)
    {
        // The mount is queued even when the AI row is missing; the loops below queue only each AI
        // skill's hurt effect and sound, without the animations, buffs, summons or combos that
        // PreloadSkillRes covers.
        resCenter.PreloadAsync(actor.cfg.mount);
        var aiRow = Cfgai.Get(actor.cfg.ai);
        if (aiRow == null)
            return;
        for (int i = 0; i < aiRow.buff_priority_skill.Length; i++)
        {
            var skillRow = Cfgskill.Get(aiRow.buff_priority_skill[i]);
            if (skillRow == null)
                continue;
            resCenter.PreloadAsync(skillRow.hurt_vfx);
            resCenter.PreloadAsync(skillRow.hurt_audio);
        }
        for (int i = 0; i < aiRow.high_priority_skill.Length; i++)
        {
            var skillRow = Cfgskill.Get(aiRow.high_priority_skill[i]);
            if (skillRow == null)
                continue;
            resCenter.PreloadAsync(skillRow.hurt_vfx);
            resCenter.PreloadAsync(skillRow.hurt_audio);
        }
        for (int i = 0; i < aiRow.low_priority_skill.Length; i++)
        {
            var skillRow = Cfgskill.Get(aiRow.low_priority_skill[i]);
            if (skillRow == null)
                continue;
            resCenter.PreloadAsync(skillRow.hurt_vfx);
            resCenter.PreloadAsync(skillRow.hurt_audio);
        }
        for (int i = 0; i < aiRow.weight_priority_skill.Length; i++)
        {
            var skillRow = Cfgskill.Get(aiRow.weight_priority_skill[i]);
            if (skillRow == null)
                continue;
            resCenter.PreloadAsync(skillRow.hurt_vfx);
            resCenter.PreloadAsync(skillRow.hurt_audio);
        }
    }

    static void PreloadAtlasRes(IAtlas atlas)
    {
        if (atlas == null)
            return;
        // One preload per packed image, with the path built by the atlas for each index.
        int count = atlas.packageImage.Length;
        for (int i = 0; i < count; i++)
        {
            string path = atlas.GetResPath(i);
            resCenter.PreloadAsync(path);
        }
    }

    public static void PreloadAtlasActionsRes(IAtlas atlas)
    {
        if (atlas == null || atlas.actions == null)
            return;

        foreach (var action in atlas.actions)
        {
            // Resident effects are queued whether or not the action has any tosts.
            if (action.isResidentEffect)
            {
                GEffectTostData residentEffect = action.residentEffect;
                for (int k = 0; k < residentEffect.effect.Length; k++)
                {
                    resCenter.PreloadAsync(residentEffect.effect[k]);
                }
            }

            var tosts = action.tosts;
            if (tosts == null || tosts.Length == 0)
                continue;
            for (int i = 0; i < tosts.Length; i++)
            {
                ITost tost = tosts[i];
                // The type field selects the cast, so each tost's class must match its declared
                // type.
                if (tost.type == ActionTostType.Effect)
                {
                    var tost2 = tost as GEffectTostData;
                    for (int j = 0; j < tost2.effect.Length; j++)
                    {
                        resCenter.PreloadAsync(tost2.effect[j]);
                    }
                }
                else if (tost.type == ActionTostType.Sound)
                {
                    var tost2 = tost as GSoundTostData;
                    resCenter.PreloadAsync(tost2.audio);
                }
                else if (tost.type == ActionTostType.Bullet)
                {
                    int bulletID = (tost as GBulletTostData).bulletID;
                    var bulletRow = Cfgbullet.Get(bulletID);
                    // continue moves on to the next tost of the same action, not to the next
                    // action.
                    if (bulletRow == null)
                        continue;
                    // Unlike PreloadBulletRes, this path also queues the bullet's fly and end
                    // skills and its own actor atlas, but not its born audio.
                    resCenter.PreloadAsync(bulletRow.mount);
                    resCenter.PreloadAsync(bulletRow.end_vfx);
                    var skill = Cfgskill.Get(bulletRow.fly_skill);
                    if (skill != null)
                    {
                        resCenter.PreloadAsync(skill.hurt_vfx);
                        resCenter.PreloadAsync(skill.hurt_audio);
                    }
                    skill = Cfgskill.Get(bulletRow.end_skill);
                    if (skill != null)
                    {
                        resCenter.PreloadAsync(skill.hurt_vfx);
                        resCenter.PreloadAsync(skill.hurt_audio);
                    }
                    // Reassigning atlas does not change the outer foreach, whose enumeration was
                    // taken from the original atlas.actions when that loop began.
                    atlas = Singleton<ElementAtlasCache>.Instance.GetAtlas<ActorAtlas>(bulletRow.res);
                    PreloadAtlasRes(atlas);
                }
            }
        }
    }

    public static void PreloadWeaponAtlas(WeaponAtlas atlas)
    {
        // No null check here, so atlas must be non-null.
        int count = atlas.packageImage.Length;
        for (int i = 0; i < count; i++)
        {
            string path = atlas.GetResPath(i);
            resCenter.PreloadAsync(path);
        }
    }

    public static void PreloadEquipRes(int id)
    {
        var equipRow = Cfgequip.Get(id);
        if (equipRow == null)
            return;
        // Sub type 4 takes its three skills from the shield skill table and also queues three
        // fixed skill actions from the player's body atlas; every other sub type resolves its
        // skills through Cfgskill.
        if (equipRow.sub_type == 4)
        {
            PreloadShieldSkillRes(equipRow.skill);
            PreloadShieldSkillRes(equipRow.air_skill);
            PreloadShieldSkillRes(equipRow.squat_skill);

            var self = Singleton<LogicScene>.Instance.self;
            if (self != null)
            {
                PreloadActionRes(self.atlas, ActionType.Skill, 10601);
                PreloadActionRes(self.atlas, ActionType.Skill, 10602);
                PreloadActionRes(self.atlas, ActionType.Skill, 10604);
            }
        }
        else
        {
            PreloadSkillRes(equipRow.skill);
            PreloadSkillRes(equipRow.air_skill);
            PreloadSkillRes(equipRow.squat_skill);
        }
    }

    public static void PreloadTalentSkillRes(int id)
    {
        var talentRow = Cfgtalent.Get(id);
        // Only type 2 talents carry skills here; any other type returns at once.
        if (talentRow == null || talentRow.type != 2)
            return;

        // The player's dark-talent list decides between the dark and the normal skill group; only
        // level 1 of that group is preloaded.
        bool darkTalent = SingletonDataPool<DplPlayer>.Instance.listTalentDark.Contains(id);
        Cfgtalent_skill skillRow = Cfgtalent_skill.GetByGroupAndLevel(darkTalent ? talentRow.param_dark : talentRow.param, 1);
        if (skillRow == null)
            return;
        PreloadSkillRes(skillRow.skill);
        PreloadSkillRes(skillRow.air_skill);
        PreloadSkillRes(skillRow.squat_skill);
    }

    public static void PreloadShieldSkillRes(int id)
    {
        var shieldSkillRow = Cfgshield_skill.Get(id);
        if (shieldSkillRow == null)
            return;
        resCenter.PreloadAsync(shieldSkillRow.hurt_vfx);
        resCenter.PreloadAsync(shieldSkillRow.hurt_audio);
        // Shield skill animations come from the weapon atlas only, while PreloadSkillRes reads
        // from both atlases.
        var self = Singleton<LogicScene>.Instance.self;
        if (self != null)
        {
            PreloadActionRes(self.weaponAtlas, ActionType.Skill, shieldSkillRow.uplift_animat_id);
            PreloadActionRes(self.weaponAtlas, ActionType.Skill, shieldSkillRow.atk_animat_id);
            PreloadActionRes(self.weaponAtlas, ActionType.Skill, shieldSkillRow.idle_animat_id);
        }
        PreloadBuffRes(shieldSkillRow.self_buff);
    }

    public static void PreloadSkillRes(int id)
    {
        var skillRow = Cfgskill.Get(id);
        if (skillRow == null)
            return;
        resCenter.PreloadAsync(skillRow.hurt_vfx);
        resCenter.PreloadAsync(skillRow.hurt_audio);
        // Order: hurt effects, summons, body and weapon animations, aura, buffs, then the combo
        // skill through this same method.
        PreloadSummon(skillRow.summon);
        var self = Singleton<LogicScene>.Instance.self;
        if (self != null)
        {
            PreloadActionRes(self.atlas, ActionType.Skill, skillRow.animat_id);
            PreloadActionRes(self.weaponAtlas, ActionType.Skill, skillRow.weapon_animat_id);
        }

        PreloadAuraRes(skillRow.self_aura);
        PreloadBuffRes(skillRow.self_buff);
        PreloadBuffRes(skillRow.aim_buff);
        // Follows the combo chain recursively; a combo that loops back to a skill already in the
        // chain stops there.
        if (skillChain.Add(id))
        {
            try
            {
                PreloadSkillRes(skillRow.combo);
            }
            finally
            {
                skillChain.Remove(id);
            }
        }
    }

    /// <summary>
    /// Holds only the ids on the current combo path; the finally removes each id on the way out, so
    /// the set is empty again after each top-level call, even one that throws.
    /// </summary>
    static readonly HashSet<int> skillChain = new HashSet<int>();

    static void PreloadActionRes(IAtlas atlas, ActionType type, int animationId)
    {
        if (atlas == null)
            return;
        // A WeaponAtlas is searched by animation id alone, ignoring type; other atlases by type
        // and id.
        var action = atlas is WeaponAtlas ? ((WeaponAtlas)atlas).GetWeaponAction(animationId) : atlas.GetAction(type, animationId);
        if (action == null)
            return;
        var tosts = action.tosts;
        if (tosts == null || tosts.Length == 0)
            return;
        for (int i = 0; i < tosts.Length; i++)
        {
            var tost = tosts[i];
            if (tost.type == ActionTostType.Bullet)
            {
                int bulletID = (tost as GBulletTostData).bulletID;
                // Bullets reached through actions queue only their born audio, model and end
                // effect, not their skills or atlas.
                PreloadBulletRes(bulletID);
            }
            else if (tost.type == ActionTostType.Sound)
            {
                var tost2 = tost as GSoundTostData;
                resCenter.PreloadAsync(tost2.audio);
            }
            else if (tost.type == ActionTostType.Effect)
            {
                var tost2 = tost as GEffectTostData;
                for (int j = 0; j < tost2.effect.Length; j++)
                {
                    resCenter.PreloadAsync(tost2.effect[j]);
                }
            }
        }
    }

    static void PreloadBulletRes(int id)
    {
        var bulletRow = Cfgbullet.Get(id);
        if (bulletRow == null)
            return;
        resCenter.PreloadAsync(bulletRow.born_audio);
        resCenter.PreloadAsync(bulletRow.mount);
        resCenter.PreloadAsync(bulletRow.end_vfx);
    }

    static void PreloadAuraRes(int id)
    {
        var auraRow = Cfgaura.Get(id);
        if (auraRow == null)
            return;
        for (int i = 0; i < auraRow.buff1.Length; i++)
        {
            PreloadBuffRes(auraRow.buff1[i]);
        }
        for (int i = 0; i < auraRow.buff2.Length; i++)
        {
            PreloadBuffRes(auraRow.buff2[i]);
        }
    }

    static void PreloadBuffRes(int id)
    {
        var buffRow = Cfgbuff.Get(id);
        if (buffRow == null)
            return;
        resCenter.PreloadAsync(buffRow.vfx);
        resCenter.PreloadAsync(buffRow.trigger_vfx);
    }

    static void PreloadSummon(int summon)
    {
        var summonRow = Cfgsummon.Get(summon);
        if (summonRow == null)
            return;
        resCenter.PreloadAsync(summonRow.effect);
        // summon holds (type, id) pairs; bounding by Length - 1 drops a trailing unpaired value,
        // so five values give pairs at 0 and 2 and ignore the last.
        int count = summonRow.summon.Length - 1;
        for (int i = 0; i < count; i += 2)
        {
            Summon type = (Summon)summonRow.summon[i];
            int id = summonRow.summon[i + 1];
            switch (type)
            {
                // Local monsters queue nothing; only trap entries load a model.
                case Summon.LocalMonster:
                    break;
                case Summon.Trap:
                    var trapRow = Cfgtrap.Get(id);
                    resCenter.PreloadAsync(trapRow.model);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Captured once when the class initializes, so every helper queues into the same ResCenter
    /// instance.
    /// </summary>
    static ResCenter resCenter = ResCenter.Instance;
}
