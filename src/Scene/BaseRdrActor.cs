/*
 * Draws a logic actor on screen. CreateGO waits for the base to build the root, then copies the
 * actor's role config into ghost colour, shader and bloom values, places the root and adds an
 * optional mount. Each render Tick looks up the same logic element by id. On a new logic frame it
 * applies only the changes that the element's change flags report (buffs, facing, position,
 * shadow, frozen tint, bloom), and then the afterimage timer runs. Buff effects live in two
 * parallel lists, one path and one effect id per entry; CheckBuffVfx keeps them in step with the
 * element's buff list and Recycle empties them so the object can be reused.
 */
using UnityEngine;

namespace Scene
{
    internal class BaseRdrActor : BaseRdrElement
    {
        protected override string TemplatePath
        {
            get
            {
                return "Prefab/RdrActor.prefab";
            }
        }

        public override void CreateGO()
        {
            base.CreateGO();
            // Everything below needs root and cache, so it runs only when createRootFlag is 99.
            // RdrBullet.CreateGO sets that value right after it assigns root and cache.
            if (createRootFlag != 99)
            {
                return;
            }
            BaseLgcActor actor = Singleton<LogicScene>.Instance.GetElement(id) as BaseLgcActor;
            cfg = actor.cfg;

            // ghost holds at least six numbers: four colour bytes, an alpha step scaled by 1/255
            // (51 gives 0.2), and at index 5 the spawn interval that DealGhost reads.
            this.colGhost = new Color32((byte)cfg.ghost[0], (byte)cfg.ghost[1], (byte)cfg.ghost[2], (byte)cfg.ghost[3]);
            this.ghostAlphaSpeed = cfg.ghost[4] / 255f;
            root.position = actor.renderPos;
            root.localRotation = Quaternion.identity;
            // The shadow draws the body sprite; UpdateAction keeps the two in step as the
            // animation changes.
            cache.shadowRenderer.sprite = cache.renderer.sprite;
            cache.shadowRenderer.sortingOrder = 1;
            cache.shadowRenderer.enabled = actor.showShadow;

            // A dead actor (HP 0 or below) shows no shadow even when showShadow is set.
            cache.shadowRenderer.enabled = actor.showShadow && actor.GetAttr((int)AttrType.HP) > 0;
            SpriteRenderer renderer = cache != null ? cache.renderer : null;
            // Shader values are stored in hundredths, so a config value of 150 sets _Contrast to
            // 1.5. The block is read back first so that properties set elsewhere are kept.
            if (cfg.shader.Length >= 3 && renderer != null)
            {
                renderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat("_Contrast", cfg.shader[0] * 0.01f);
                propertyBlock.SetFloat("_OffsetL", cfg.shader[1] * 0.01f);
                propertyBlock.SetFloat("_OffsetR", cfg.shader[2] * 0.01f);
                renderer.SetPropertyBlock(propertyBlock);
            }
            ResetBloom(actor);
            if (renderer != null)
            {
                renderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat("_Outline", cfg.outline);
                // 0.6 while the current behaviour is BhvFrozen, 0 otherwise; Tick refreshes this
                // on FrozenChange.
                propertyBlock.SetFloat("_Frozen", (actor.currBehavior is BhvFrozen) ? 0.6f : 0);
                renderer.SetPropertyBlock(propertyBlock);
            }

            // The mount is parented to root with an identity local transform, so it follows the
            // actor's position, facing and scale. Recycle hands it back to ResCenter.
            if (!string.IsNullOrEmpty(actor.cfg.mount))
            {
                goMount = ResCenter.Instance.Load<GameObject>(actor.cfg.mount);
                goMount.transform.SetParent(root);
                goMount.transform.localPosition = Vector3.zero;
                goMount.transform.rotation = Quaternion.identity;
                goMount.transform.localScale = Vector3.one;
            }
            // idleHeight is still 0 on a fresh or recycled object, so this first call measures it.
            CheckBuffVfx(actor);
        }

        /// <summary>
        /// Takes the bloom array from the skill named by bloomSkill when that is nonzero, otherwise
        /// from the role config. The array needs four numbers: three colour bytes, then the power,
        /// which is used as is; alpha is always 255. With fewer than four numbers the block is left
        /// unchanged, so the previous bloom stays.
        /// </summary>
        protected virtual void ResetBloom(BaseLgcActor actor)
        {
            SpriteRenderer renderer = cache != null ? cache.renderer : null;
            if (renderer == null)
            {
                return;
            }
            int[] bloomSid;
            if (actor.bloomSkill != 0)
            {
                Cfgskill skill = Cfgskill.Get(actor.bloomSkill);
                bloomSid = skill.bloom;
            }
            else
            {
                bloomSid = actor.cfg.bloom;
            }
            if (bloomSid.Length >= 4)
            {
                Color32 color = new Color32((byte)bloomSid[0], (byte)bloomSid[1], (byte)bloomSid[2],
                    (byte)(255));
                renderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetColor("_BloomColor", color);
                propertyBlock.SetFloat("_BloomPower", bloomSid[3]);
                renderer.SetPropertyBlock(propertyBlock);
            }
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            // The logic element is looked up by id on every call. Once it is gone from LogicScene
            // the renderer stops updating, afterimages included.
            BaseLgcElement elementNow = Singleton<LogicScene>.Instance.GetElement(id);
            if (elementNow == null)
            {
                return;
            }
            BaseLgcActor actor = elementNow as BaseLgcActor;
            // Change flags are read only when a new logic frame has arrived, so render ticks
            // between logic frames skip this work.
            if ((isNewFrame) && (elementNow.changeFlag > 0))
            {

                if (elementNow.GetChangeFlag((int)ElementChangeFlag.BuffListChange))
                {
                    CheckBuffVfx(elementNow);
                }
                if (actor.GetChangeFlag((int)ElementChangeFlag.FaceChange))
                {
                    // currScale is a percentage: 120 gives a scale of 1.2. faceLeftScale takes the
                    // place of Vector3.one when the actor faces left.
                    root.localScale = elementNow.faceRight ? Vector3.one * currScale / 100
                        : faceLeftScale * currScale / 100;
                }
                if (actor.GetChangeFlag((int)ElementChangeFlag.PosChange))
                {
                    // Position and scale follow the logic only while HP is above 0, so a dead
                    // actor stays where it fell; the shadow is still updated.
                    if (actor.GetAttr((int)AttrType.HP) > 0)
                    {
                        root.localScale = elementNow.faceRight ? Vector3.one * currScale / 100
                       : faceLeftScale * currScale / 100;
                        root.position = actor.renderPos;
                    }
                    cache.shadowRenderer.enabled = actor.showShadow && actor.GetAttr((int)AttrType.HP) > 0;
                }
                if (actor.GetChangeFlag((int)ElementChangeFlag.ShadowChange))
                {
                    cache.shadowRenderer.enabled = actor.showShadow && actor.GetAttr((int)AttrType.HP) > 0;
                }
                if (actor.GetChangeFlag((int)ElementChangeFlag.FrozenChange))
                {
                    SpriteRenderer renderer = cache != null ? cache.renderer : null;
                    if (renderer != null)
                    {
                        renderer.GetPropertyBlock(propertyBlock);
                        propertyBlock.SetFloat("_Frozen", (actor.currBehavior is BhvFrozen) ? 0.6f : 0);
                        renderer.SetPropertyBlock(propertyBlock);
                    }
                }
                if (actor.GetChangeFlag((int)ElementChangeFlag.BloomChange))
                {
                    ResetBloom(actor);
                }
            }
            // Runs on every render tick, new frame or not, so the spawn timer counts down by each
            // render delta.
            DealGhost(actor, delta);
        }
        protected override void UpdateAction(BaseLgcElement element, int delta)
        {
            base.UpdateAction(element, delta);
            // Once the base has picked a new sprite (updateAction set), the shadow copies it.
            if (updateAction && cache.shadowRenderer != null)
            {
                cache.shadowRenderer.sprite = cache.renderer.sprite;
            }
        }
        public override void Recycle()
        {
            // Clears per-actor state so the object can be reused. The mount goes back to
            // ResCenter, each buff effect still listed is recycled through VfxUtil, and idleHeight
            // returns to 0 so the next CheckBuffVfx measures again.
            base.Recycle();
            cfg = null;
            if (goMount != null)
            {
                ResCenter.Instance.UnLoad(goMount);
            }
            goMount = null;
            for (int i = 0; i < listBuffVfxId.Count; i++)
            {
                Singleton<VfxUtil>.Instance.RecycleVfx(listBuffVfxId[i]);
            }
            listBuffVfxPath.Clear();
            listBuffVfxId.Clear();
            idleHeight = 0;
            oldDssolve = -1;
        }

        /// <summary>
        /// 残影
        /// </summary>
        private void DealGhost(BaseLgcActor actor, int delta)
        {
            // Counts ghostDelta down by delta and spawns one afterimage, with the config colour
            // and fade step, when the count reaches 0 or below; the count is then reloaded from
            // ghost[5]. The count starts at 0, so the first call after genGhost turns on spawns at
            // once. With ghost[5] 100 and a delta of 33, the next spawn comes four calls later
            // (67, 34, 1, -32).
            if (!actor.genGhost)
            {
                return;
            }
            this.ghostDelta -= delta;
            if (this.ghostDelta > 0)
            {
                return;
            }
            this.ghostDelta = this.cfg.ghost[5];
            Singleton<RenderScene>.Instance.GenGhost(this, this.colGhost, this.ghostAlphaSpeed);
        }

        #region 特效
        /// <summary>
        /// Time left until the next afterimage, in the same units as the delta given to Tick.
        /// </summary>
        private int ghostDelta;
        private Cfgrole cfg;
        private Color32 colGhost;
        private float ghostAlphaSpeed;
        protected GameObject goMount;
        private int idleHeight;
        /// <summary>
        /// Parallel to listBuffVfxId: entry i is the effect path, and listBuffVfxId[i] is the id of
        /// the effect shown for it.
        /// </summary>
        private System.Collections.Generic.List<string> listBuffVfxPath = new System.Collections.Generic.List<string>();
        private System.Collections.Generic.List<int> listBuffVfxId = new System.Collections.Generic.List<int>();

        /// <summary>
        /// 检测buff特效
        /// </summary>
        protected void CheckBuffVfx(BaseLgcElement elementNow)
        {
            // Mark and sweep by sign. Every stored id is negated first, AddVfx flips back the ones
            // whose path a current buff still uses, and the sweep below recycles the rest. An
            // effect that is already shown therefore keeps running instead of restarting.
            for (int i = 0; i < listBuffVfxId.Count; i++)
            {
                listBuffVfxId[i] = -listBuffVfxId[i];
            }
            // Measured once per use of the object. It is the collide height of the Idle action's
            // first sprite scaled by the element's scale percent (h 200 at scale 150 gives 300),
            // or collideRect.y when there is no Idle action, and 1000 when the result is 0.
            if (idleHeight == 0)
            {
                IAtlasAction atlasAction = (elementNow.atlas == null) ? null
                    : elementNow.atlas.GetAction(ActionType.Idle, -1);
                idleHeight = atlasAction == null
                    ? elementNow.collideRect.y
                    : (elementNow.atlas.sprites[atlasAction.range.x].collideRect.h
                    * elementNow.scale / 100);
                idleHeight = idleHeight == 0 ? 1000 : idleHeight;
            }
            foreach (LgcBuff buff in elementNow.listBuff)
            {
                AddVfx(buff.cfg.vfx, idleHeight, buff.cfg.vfx_y);
            }
            for (int i = 0; i < listBuffVfxId.Count; i++)
            {
                // Ids still negative belong to paths that no current buff asked for. --i makes the
                // loop look again at the entry that moved into slot i.
                if (listBuffVfxId[i] <= 0)
                {
                    Singleton<VfxUtil>.Instance.RecycleVfx(-listBuffVfxId[i]);
                    listBuffVfxPath.RemoveAt(i);
                    listBuffVfxId.RemoveAt(i);
                    --i;
                }
            }
        }
        /// <summary>
        /// Shows the effect for a path only once. A new path starts an effect under root with
        /// lifetime 99999 on the player or monster effect layer and is appended to both lists. A
        /// path already listed only has its id made positive again.
        /// </summary>
        private void AddVfx(string path, int height, int y_percent)
        {
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            int index = listBuffVfxPath.IndexOf(path);
            if (index < 0)
            {
                bool isPlayer = this is RdrPlayer;
                Vector3 pos = Vector3.zero;
                // Height 1000 with y_percent 50 places the effect 0.5 units above the root.
                pos.y = height * y_percent * 0.00001f;
                int vfxId = Singleton<VfxUtil>.Instance.ShowVfx(path, root, pos, Vector3.one, Vector3.zero, 99999,
                    false, isPlayer ? "player_effect" : "monster_effect");
                listBuffVfxPath.Add(path);
                listBuffVfxId.Add(vfxId);
            }
            else if (listBuffVfxId[index] < 0)
            {
                listBuffVfxId[index] = -listBuffVfxId[index];
            }
        }
        protected override void DealTost(BaseLgcElement element)
        {
            // Hidden elements skip the base handling entirely.
            if (!element.showSelf)
            {
                return;
            }
            base.DealTost(element);
        }

        /// <summary>
        /// 以废弃
        /// </summary>
        protected virtual void ResetBodyAlive(bool alive)
        {
        }
        #endregion
    }
}
