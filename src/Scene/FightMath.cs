using UnityEngine;
namespace Scene
{
    static class FightMath
    {
        /// <summary>
        /// 判断是否暴击
        /// </summary>
        /// <param name="src"></param>
        /// <returns>是否暴击</returns>
        public static bool JudgeCrit(BaseLgcActor src, bool isBackHit)
        {
            // ABS_CRIT forces a crit before any roll. Over 100 with a remainder forces a
            // crit always, any remainder forces one on back hits, and 100 or more forces one on
            // front hits.
            int genJi = src.GetFinalAttr(AttrType.ABS_CRIT);
            int newGenJi = genJi % 100;
            if (genJi > 100 && newGenJi > 0)
                return true;
            else if (newGenJi > 0 && isBackHit)
                return true;
            else if (genJi >= 100 && !isBackHit)
                return true;
            else
                return LgcRandomNumber.Get() < (src.GetFinalAttr(AttrType.LUCKY) / 2 + src.GetFinalAttr(AttrType.CRIT)) / 20;
        }
        /// <summary>
        /// 计算暴击率 0~
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static int CalculateCritRatio(BaseLgcActor src)
        {
            return (src.GetFinalAttr(AttrType.LUCKY) / 2 + src.GetFinalAttr(AttrType.CRIT)) / 4;
        }
        /// <summary>
        /// 计算是否闪避
        /// </summary>
        /// <param name="src"></param>
        /// <returns>是否闪避</returns>
        public static bool JudgeMiss(BaseLgcActor src)
        {
            int miss = src.GetFinalAttr(AttrType.NIMBLE);
            // Dodge percent is miss*100/(miss+3500), clamped to 1..75; with miss 3500 it is 50.
            return LgcRandomNumber.Get() < Mathf.Min(75, Mathf.Max(1, miss * 100 / (miss + 3500)));
        }
        static int CalculateCrit(BaseLgcActor src, int damage)
        {
            int criDamageRate = src.GetFinalAttr(AttrType.CRIT_DAMAGE);
            // Crit multiplier percent is 120 plus a curve of CRIT_DAMAGE and NIMBLE, capped at
            // 600. With CRIT_DAMAGE 8000 and miss 0 it is 120 + 200 = 320%.
            criDamageRate = (criDamageRate * 400 + src.GetFinalAttr(AttrType.NIMBLE) * 200) / (criDamageRate + 8000);
            criDamageRate += 120;
            criDamageRate = criDamageRate > 600 ? 600 : criDamageRate;
            // Above 1,000,000 float math is used, so damage*rate does not overflow int.
            if (damage <= 1000000)
                return damage * criDamageRate / 100;
            else
                return (int)(damage * 0.01f * criDamageRate);
        }
        /// <summary>
        /// 返回暴击加成伤害比
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static int CalculateCritDamageRatio(BaseLgcActor src)
        {
            int criDamageRate = src.GetFinalAttr(AttrType.CRIT_DAMAGE);
            // Same curve as CalculateCrit at ten times the scale: base 1200, cap 6000.
            criDamageRate = (criDamageRate * 4000 + src.GetFinalAttr(AttrType.NIMBLE) * 2000) / (criDamageRate + 8000);
            criDamageRate += 1200;
            criDamageRate = criDamageRate > 6000 ? 6000 : criDamageRate;
            return criDamageRate;
        }
        static int CalculateReduce(BaseLgcActor dst, int damage)
        {
            // Reduction percent is capped at 75, so damage always keeps at least 25%.
            int reduceRate = (dst.GetFinalAttr(AttrType.NIMBLE) / 20 + dst.GetFinalAttr(AttrType.REDUCE_DAMAGE)) / 15;
            reduceRate = reduceRate > 75 ? 75 : reduceRate;
            reduceRate = 100 - reduceRate;
            if (damage <= 5000000)
                return damage * reduceRate / 100;
            else
                return (int)(damage * 0.01f * reduceRate);
        }
        /// <summary>
        /// 计算基础伤害
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <param name="isCrit">是否暴击</param>
        /// <param name="magicAtk"></param>
        /// <returns></returns>
        public static int CalculateBaseDamage(BaseLgcActor src, BaseLgcActor dst, bool isCrit, bool magicAtk)
        {
            //波动
            int randomMin = src.GetFinalAttr(AttrType.DMG_A);
            int range = src.GetFinalAttr(AttrType.DMG_B) - randomMin;
            // Assumes the random roll is 0..100, adding 0..range to DMG_A.
            randomMin += LgcRandomNumber.Get() * range / 100;
            int atk = src.GetFinalAttr(magicAtk ? AttrType.MATK : AttrType.ATK) + randomMin;

            int def = atk + dst.GetFinalAttr(magicAtk ? AttrType.MDEF : AttrType.DEF);
            def = def < 1 ? 1 : def;
            // Uses atk²/(atk+def). 45820² is near int.MaxValue, so larger attack switches to float
            // math. Example: atk 100 against def 100 gives 100*100/200 = 50.
            int damage = atk > 45820 ? (int)((float)atk / (float)def * atk) : atk * atk / def;
            if (isCrit)
                damage = CalculateCrit(src, damage);
            damage = CalculateReduce(dst, damage);
            return damage;
        }
        /// <summary>
        /// 默因属性对输出伤害的增幅
        /// </summary>
        /// <param name="src"></param>
        /// <param name="damage"></param>
        /// <returns></returns>
        public static int CalculateDarkIncDamage(BaseLgcActor src, int damage)
        {
            int update = src.GetFinalAttr(AttrType.DARK_INC_DAMAGE);
            if (update == 0)
                return damage;
            // The boost percent is capped at 300 and uses the base SF attribute, not the
            // final one.
            update = Mathf.Min(src.GetAttr(AttrType.SF) / 20 * update, 300);//黑暗增幅
            int newDamage = damage + (damage > 1000000 ? (int)(damage * 0.01f * update) : damage * update / 100);
            // If the sum overflows into a negative number, it falls back to int.MaxValue for large
            // damage or to the unboosted damage otherwise.
            damage = newDamage < damage * 0.001f ? damage > 10000000 ? int.MaxValue : damage : newDamage;
            return damage;
        }
        /// <summary>
        /// 默因属性对承受伤害的减幅
        /// </summary>
        /// <param name="dst"></param>
        /// <param name="damage"></param>
        /// <returns></returns>
        public static int CalculateDarkDecDamage(BaseLgcActor dst, int damage)
        {
            int reduct = dst.GetFinalAttr(AttrType.DARK_DEC_DAMAGE);
            if (reduct == 0)
                return damage;
            // Damage reduction is capped at 25%.
            damage -= (int)((long)damage * Mathf.Min(dst.GetAttr(AttrType.GF) / 100 * reduct, 25) / 100);//黑暗减幅
            return damage;
        }
        /// <summary>
        /// 计算吸血
        /// </summary>
        /// <param name="actor"></param>
        /// <returns></returns>
        public static int CalculateBloodSucking(BaseLgcActor actor)
        {
            // BLOODSUCKING is on a 0..1000 scale against a roll multiplied by 10. Heal is
            // ATK*BLOODSUCKING_R/1000, e.g. 5000 with rate 100 heals 500.
            if (LgcRandomNumber.Get() * 10 > actor.GetFinalAttr(AttrType.BLOODSUCKING))
                return 0;
            int value = actor.GetFinalAttr(AttrType.ATK);
            value = value > 1000000 ? (int)(value * 0.001f * actor.GetFinalAttr(AttrType.BLOODSUCKING_R))
                : value * actor.GetFinalAttr(AttrType.BLOODSUCKING_R) / 1000;
            return value;
        }
    }
}
