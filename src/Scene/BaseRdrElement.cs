/*
 * Keeps a Unity render object in step with a logic element, which is looked up by id in LogicScene
 * on every call. CreateGO builds the object once from a template. Tick then reacts to the
 * element's change flags on new logic frames, interpolates position between the last and current
 * logic positions, and advances sprite frames. Per-frame action events (effects, sounds, camera
 * shake, blur) fire through DealTost. Normal maps are applied at once or polled in over later
 * ticks. Recycle undoes renderer state and releases the object and its effects, and Create reuses
 * instances from a shared list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    class BaseRdrElement
    {
        /// <summary>
        /// Shared by every instance. Each use reads the renderer's current block, changes a value
        /// and writes it back, so nothing carries over between renderers.
        /// </summary>
        public static MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();
        /// <summary>
        /// Mirrors X to face left; it is multiplied by scale / 100, just as Vector3.one is for the
        /// right-facing case.
        /// </summary>
        public static Vector3 faceLeftScale = new Vector3(-1, 1, 1);
        /// <summary>
        /// Pool searched by Create; an entry is removed when it is handed out.
        /// </summary>
        public static List<BaseRdrElement> listCache = new List<BaseRdrElement>();
        /// <summary>
        /// Set to 99 once CreateGO has built the object and back to 0 by Recycle; subclasses check
        /// it after base.CreateGO to know whether to continue.
        /// </summary>
        public byte createRootFlag = 0;
        public Transform root;
        public int id;
        public ElementCache cache = null;
        /// <summary>
        /// Time accumulated toward the next frame in UpdateAction; it goes negative to hold a pause
        /// frame longer.
        /// </summary>
        private int animatDelta = 0;
        protected int spriteIndex = 0;
        /// <summary>
        /// Remaining extra passes through the action's cycle sub-range.
        /// </summary>
        private int cycleFrameTime = 0;
        private int skipFrameTime = 0;
        protected int actionResidentVfx = 0;
        protected int actionVfx = 0;
        /// <summary>
        /// -1 means no normal map; SetNormalMap only acts when the current sprite's index differs
        /// from this value.
        /// </summary>
        private int normalMapIndex = -1;
        protected int lastFrameScale = 0;
        /// <summary>
        /// Scales are percentages: UpdateScale blends currScale from lastFrameScale toward
        /// aimScale.
        /// </summary>
        protected int currScale = 0;
        protected int aimScale = 0;
        /// <summary>
        /// Progress from 0 to 1 of the move from the last logic position to the current one; 1
        /// means settled.
        /// </summary>
        private float posPercent = 0;
        private float scalePercent = 0;
        /// <summary>
        /// Dissolve value last applied. Tick compares it with the element's value to catch changes
        /// that arrive without change flag 6.
        /// </summary>
        protected int oldDssolve;

        /// <summary>
        /// Rolling offset from 0 to 51, added to sorting orders so that elements sharing an atlas
        /// layer and order do not tie.
        /// </summary>
        static int sortingOrderGen;

        public virtual void Init(BaseLgcElement lgcElement)
        {
            id = lgcElement.id;
        }
        /// <summary>
        /// Subclasses override this to load a different prefab.
        /// </summary>
        protected virtual string TemplatePath
        {
            get { return "Prefab/RdrElement.prefab"; }
        }
        public virtual void CreateGO()
        {
            if (createRootFlag == 99)
            {
                return;
            }

            // A null result leaves createRootFlag unset, so a later call can try again.
            GameObject go = ResCenter.Instance.LoadAsync<GameObject>(TemplatePath);
            if (go == null)
            {
                return;
            }
            createRootFlag = 99;
            BaseLgcElement element = LogicScene.Instance.GetElement(id);
            go.SetActive(element.showSelf);
            cache = go.GetComponent<ElementCache>();
            root = go.transform;
            root.SetParent(RenderScene.Instance.Root);
            // Scale is a percentage: 150 gives localScale 1.5, mirrored on X when the element is
            // not facing right.
            aimScale = lastFrameScale = currScale = element.scale;
            root.localScale = element.faceRight ? Vector3.one * currScale / 100 : faceLeftScale * currScale / 100;

            if (element.atlas != null)
            {
                spriteIndex = element.spriteIndex;
                cycleFrameTime = element.cycleFrameTime;
                skipFrameTime = element.skipFrameTime;
                cache.renderer.sortingLayerID = element.atlas.layer;
                // Counts 1 to 51, then wraps to 0. With orderInLayer 3, orders fall in 300 to 351
                // and stay below the next order's band.
                sortingOrderGen = sortingOrderGen > 50 ? 0 : sortingOrderGen + 1;
                cache.renderer.sortingOrder = element.atlas.orderInLayer * 100 + sortingOrderGen;
                cache.renderer.sprite = ElementSpriteCache.Instance.GetSprite(element.atlas, spriteIndex);
                SetNormalMap(element);
                cache.renderer.enabled = true;
                cache.renderer.color = Color.white;
                cache.renderer.transform.localPosition = Vector3.zero;

                if(element.atlasAction != null && element.atlasAction.isResidentEffect)
                {
                    var tost = element.atlasAction.residentEffect;

                    // An effect that follows the actor's layer gets an empty layer name; other
                    // effects go to a player or monster effect layer, chosen by the render class.
                    string layerName = tost.layerFollowActor ? string.Empty : this is RdrPlayer ? "player_effect" : "monster_effect";

                    actionResidentVfx = VfxUtil.Instance.ShowVfx(tost.effect[0], root, 
                        tost.position[0].vec3, tost.scale[0].vec3, tost.rotation[0].vec3,
                        int.MaxValue, false, layerName);

                }
            }
            // Runs last, so a fully dissolved element ends inactive even though showSelf was
            // applied above.
            SetDissolve(element);
        }
        /// <summary>
        /// Set when a normal map must be fetched over later ticks by TickSetNormalMap.
        /// </summary>
        bool needSetNormalMap = false;
        /// <summary>
        /// Ticks left before the next load attempt; because it starts at 0, the first poll happens
        /// on the first tick.
        /// </summary>
        protected int setNormalMapDelta = 0;
        string normalMapPath;
        private void SetNormalMap(BaseLgcElement element)
        {
            // Uses the normal map index of the element's current sprite, not of the spriteIndex
            // held here.
            int newNormalMapIndex = element.atlas.sprites[element.spriteIndex].normalMapIndex;
            if (newNormalMapIndex != normalMapIndex)
            {
                normalMapIndex = newNormalMapIndex;
                if (normalMapIndex == -1)
                {
                    needSetNormalMap = false;
                    cache.renderer.material.SetTexture("_NormalMap", null);
                }
                else
                {
                    normalMapPath = element.atlas.GetNormalMapPath(normalMapIndex);
                    // A path without .png gets it appended; an empty path is left unchanged.
                    if (!string.IsNullOrEmpty(normalMapPath) && !normalMapPath.EndsWith(".png"))
                    {
                        normalMapPath += ".png";
                    }

                    // Atlases with more than one normal map, and players and pets, load at once
                    // after a preload; all others defer to polling.
                    if (element.atlas.normalMaps.Length > 1 || element.EType == ElementType.Player || element.EType == ElementType.Pet)
                    {
                        needSetNormalMap = false;
                        ResCenter.Instance.Preload<Texture>(normalMapPath, true);
                        Texture tex = ResCenter.Instance.Load<Texture>(normalMapPath);
                        cache.renderer.material.SetTexture("_NormalMap", tex);
                    }
                    else
                    {
                        needSetNormalMap = true;
                    }
                }
            }
        }
        private void TickSetNormalMap()
        {
            if (!needSetNormalMap)
            {
                return;
            }
            // Counts down by one per tick. An attempt happens when it reaches 0 or below, and the
            // next one follows 20 ticks later.
            setNormalMapDelta--;
            if (setNormalMapDelta > 0)
            {
                return;
            }
            setNormalMapDelta = 20;
            // A null result keeps the request pending for the next attempt.
            Texture tex = ResCenter.Instance.LoadAsync<Texture>(normalMapPath);
            if (tex == null)
            {
                return;
            }
            needSetNormalMap = false;
            cache.renderer.material.SetTexture("_NormalMap", tex);
        }
        /// <summary>
        /// Per-render-tick update. Change flags are read only when isNewFrame is set, and percent
        /// is the interpolation factor for position.
        /// </summary>
        public virtual void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            BaseLgcElement element = LogicScene.Instance.GetElement(id);

            bool updateFinish = false;
            if (isNewFrame && element.changeFlag > 0)
            {
                // Change flag 3 resynchronises the frame from the logic element, resets frame
                // timing and redoes everything tied to the new sprite.
                if (element.GetChangeFlag(3))
                {
                    // Skips UpdateAction this tick, so the frame just set is shown before it is
                    // advanced.
                    updateFinish = true;
                    spriteIndex = element.spriteIndex;
                    cycleFrameTime = element.cycleFrameTime;
                    skipFrameTime = element.skipFrameTime;
                    animatDelta = 0;
                    // Landing on the pause frame starts the timer negative, so that frame is held
                    // pauseFrameTime longer.
                    if (spriteIndex == element.atlasAction.pauseFrame)
                    {
                        animatDelta -= element.atlasAction.pauseFrameTime;
                    }
                    var spr = ElementSpriteCache.Instance.GetSprite(element.atlas, spriteIndex);
                    cache.renderer.sprite = spr;
                    // The dissolve texture is sampled in sprite space. The offset is the rect
                    // origin over texture size, and the scale is texture size over the larger of
                    // the sprite's longer side and the burn map size. Example: a rect at (256,
                    // 512) in a 1024x1024 texture, with 128 as the larger value, gives offset
                    // (0.25, 0.5) and scale 8.
                    if (element.dissolve > 0 && spr != null)
                    {
                        cache.renderer.GetPropertyBlock(propertyBlock);
                        var rect = spr.rect;
                        int tw = spr.texture.width;
                        int th = spr.texture.height;

                        float maxWH = Mathf.Max(rect.width, rect.height);
                        float dw = tw / Math.Max(maxWH, ShaderUtil.burnMapWidth);
                        float dh = th / Math.Max(maxWH, ShaderUtil.burnMapHeight);
                        propertyBlock.SetVector("_DissolveTexScaleOffset", new Vector4(rect.x / tw, rect.y / th, dw, dh));
                        cache.renderer.SetPropertyBlock(propertyBlock);
                    }
                    SetNormalMap(element);
                    DealTost(element);

                    // The previous action's resident effect is always removed, then replaced by
                    // the new action's effect or cleared.
                    if (actionResidentVfx != 0)
                    {
                        VfxUtil.Instance.RecycleVfx(actionResidentVfx);
                    }

                    if (element.atlasAction.isResidentEffect)
                    {
                        var tost = element.atlasAction.residentEffect;

                        string layerName = tost.layerFollowActor ? string.Empty : this is RdrPlayer ? "player_effect" : "monster_effect";

                        actionResidentVfx = VfxUtil.Instance.ShowVfx(tost.effect[0], root,
                            tost.position[0].vec3, tost.scale[0].vec3, tost.rotation[0].vec3
                            , int.MaxValue, false, layerName);
                    }
                    else
                    {
                        actionResidentVfx = 0;
                    }

                    // A running action effect is cut short only when the new behavior is hurt or
                    // dead.
                    if (actionVfx != 0)
                    {
                        var bhv = element.currBehavior;
                        if (bhv is BhvHurt || bhv is BhvDead)
                        {
                            VfxUtil.Instance.RecycleVfx(actionVfx);
                            actionVfx = 0;
                        }
                    }
                }
                if (element.GetChangeFlag(5))
                {
                    cache.renderer.GetPropertyBlock(propertyBlock);
                    propertyBlock.SetColor("_Flash", element.spriteColor);
                    cache.renderer.SetPropertyBlock(propertyBlock);
                }
                if (element.GetChangeFlag(6) || oldDssolve != element.dissolve)
                {
                    SetDissolve(element);
                }
                if (element.GetChangeFlag(13))
                {
                    Color32 c = Color.white;
                    // Alpha is treated as 0 to 255 and cast to a byte.
                    c.a = (byte)element.alpha;
                    cache.renderer.color = c;
                }
                // Flags 7 or 11 snap root to the render position and end interpolation; flag 0
                // instead restarts interpolation from the last logic position.
                if (element.GetChangeFlag(7) || element.GetChangeFlag(11))
                {
                    posPercent = 1;
                    root.position = element.renderPos;
                }
                else if (element.GetChangeFlag(0))
                {
                    posPercent = 0;
                }

                // Starts a new scale blend from the current scale toward element.scale.
                if (element.GetChangeFlag(10))
                {
                    lastFrameScale = currScale;
                    scalePercent = 0;
                    aimScale = element.scale;
                }

                // A visibility change also drops any running action effect.
                if (element.GetChangeFlag(18))
                {
                    root.gameObject.SetActive(element.showSelf);

                    if (actionVfx != 0)
                    {
                        VfxUtil.Instance.RecycleVfx(actionVfx);
                        actionVfx = 0;
                    }
                }
            }
            // Position keeps interpolating on later ticks until progress reaches 1.
            if (posPercent < 1)
            {
                UpdatePos(element, percent);
            }
            if (!updateFinish)
            {
                UpdateAction(element, delta);
            }
            // Polled on every tick, whether or not anything changed.
            TickSetNormalMap();
        }
        private void SetDissolve(BaseLgcElement ele)
        {
            oldDssolve = ele.dissolve;
            cache.renderer.GetPropertyBlock(propertyBlock);
            // Dissolve runs from 0 to 40 and maps to a shader value from 0 to 1, so 20 gives 0.5.
            // At 40 or more the object is deactivated.
            propertyBlock.SetFloat("_Dissolve", 1.0f * oldDssolve / 40);
            cache.renderer.SetPropertyBlock(propertyBlock);
            root.gameObject.SetActive(ele.showSelf && oldDssolve < 40);
        }
        protected virtual void UpdatePos(BaseLgcElement elementNow, float percent)
        {
            // Progress follows percent when percent is ahead; otherwise it creeps up by 0.01 per
            // tick and never moves backwards. For example, at 0.6 with percent 0.3 it becomes
            // 0.61.
            if (posPercent <= percent)
            {
                posPercent = percent;
            }
            else
            {
                posPercent += 0.01f;
            }
            if (posPercent > 1)
            {
                posPercent = 1;
            }
            var posLast = elementNow.GetLastFramePos();
            // A zero last position counts as none, so the object snaps to the current position.
            if (posLast == VInt2.zero)
            {
                posPercent = 1;
                root.position = elementNow.renderPos;
            }
            else
            {
                // Last-frame positions are in thousandths of a unit, hence the 0.001 factor.
                root.position = Vector2.Lerp(
                    //前一个坐标
                    (Vector2)posLast * 0.001f,
                    //当前坐标
                    elementNow.renderPos,
                    //插值
                    posPercent);
            }
        }
        protected virtual void UpdateScale(BaseLgcElement elementNow, float percent)
        {
            if (scalePercent <= percent)
            {
                scalePercent = percent;
            }
            else
            {
                scalePercent += 0.01f;
            }
            if (scalePercent > 1)
            {
                scalePercent = 1;
            }
            // Blends linearly: from 100 to 150 at 0.5 gives 125, which is localScale 1.25.
            currScale = (int)(((aimScale - lastFrameScale) * 1000 * scalePercent / 1000) + lastFrameScale);
            root.localScale = elementNow.faceRight ? Vector3.one * currScale / 100 : faceLeftScale * currScale / 100;
        }
        protected bool updateAction = false;
        /// <summary>
        /// Advances at most one frame per call once enough time has accumulated, and shows the new
        /// sprite; updateAction reports whether a frame moved.
        /// </summary>
        protected virtual void UpdateAction(BaseLgcElement element, int delta)
        {
            updateAction = false;
            if (element.atlasAction == null)
            {
                return;
            }
            // actionSpeed is the time per frame in delta's units; a zero or negative value freezes
            // the animation.
            if (element.actionSpeed <= 0)
            {
                return;
            }
            animatDelta += delta;
            if (animatDelta < element.actionSpeed)
            {
                return;
            }
            // A non-looping action stops on its last frame.
            if (!element.actionLoop && spriteIndex >= element.atlasAction.range.y)
            {
                return;
            }
            // Keeps the overflow: 130 accumulated at speed 50 leaves 30 toward the next frame, yet
            // only one frame advances.
            animatDelta %= element.actionSpeed;
            // At the end of the cycle sub-range the frame jumps back to the sub-range start while
            // passes remain. For example, cycleFrame (4, 7) with 2 passes plays frames 4 to 7
            // three times.
            if (cycleFrameTime > 0 && spriteIndex == element.atlasAction.cycleFrame.y)
            {
                cycleFrameTime--;
                spriteIndex = element.atlasAction.cycleFrame.x;
            }
            else
            {
                spriteIndex++;
            }
            // Past the range end, the action wraps to its first frame.
            if (spriteIndex > element.atlasAction.range.y)
            {
                spriteIndex = element.atlasAction.range.x;
            }
            if (spriteIndex == element.atlasAction.pauseFrame)
            {
                animatDelta -= element.atlasAction.pauseFrameTime;
            }

            updateAction = true;
            var spr = ElementSpriteCache.Instance.GetSprite(element.atlas, spriteIndex);
            cache.renderer.sprite = spr;
            if (element.dissolve > 0 && spr != null)
            {
                cache.renderer.GetPropertyBlock(propertyBlock);
                var rect = spr.rect;
                int tw = spr.texture.width;
                int th = spr.texture.height;

                float maxWH = Mathf.Max(rect.width, rect.height);
                float dw = tw / Math.Max(maxWH, ShaderUtil.burnMapWidth);
                float dh = th / Math.Max(maxWH, ShaderUtil.burnMapHeight);
                propertyBlock.SetVector("_DissolveTexScaleOffset", new Vector4(rect.x / tw, rect.y / th, dw, dh));
                cache.renderer.SetPropertyBlock(propertyBlock);
            }
            DealTost(element);
        }
        /// <summary>
        /// Called after each frame change. It fires every event whose start frame, counted from the
        /// action's first frame, equals the current frame.
        /// </summary>
        protected virtual void DealTost(BaseLgcElement element)
        {
            if (element.atlasAction == null)
            {
                return;
            }
            var arrTosts = element.atlasAction.tosts;
            if (arrTosts == null || arrTosts.Length == 0)
            {
                return;
            }
            int currFrame = spriteIndex - element.atlasAction.range.x;
            for (int i = 0; i < arrTosts.Length; i++)
            {
                var tost = arrTosts[i];
                if (currFrame == tost.range.x)
                {
                    if (tost.type == ActionTostType.Effect)
                    {
                        var effectTost = tost as GEffectTostData;

                        // An effect lasts 2 seconds unless overStop ties it to the event's frame
                        // span. Range 2..6 with frameTime 80 gives 4 × 80 × 0.001 = 0.32 s, and a
                        // non-positive result falls back to 2.
                        float dur = 2;

                        if (effectTost.overStop)
                        {
                            dur = (effectTost.range.y - effectTost.range.x) * element.atlasAction.frameTime * 0.001f;
                        }

                        dur = dur > 0 ? dur : 2;
                        string layerName = effectTost.layerFollowActor ? string.Empty : element.EType == ElementType.Player ? "player_skill_effect" : "monster_skill_effect";
                        int index = 0;

                        // With three or more variants, players, pets and monsters pick one by
                        // their skill ability level for the trigger-area ability; otherwise
                        // variant 0 is used.
                        if (effectTost.effect.Length >= 3)
                        {
                            if (element.EType == ElementType.Player || element.EType == ElementType.Pet || element.EType == ElementType.Monster)
                            {
                                BaseLgcActor actor = element as BaseLgcActor;
                                index = SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(actor.cfg.type,
                                    RogueSkillAbility.TRIGGER_AREA);
                            }
                        }

                        // Only one action effect is kept; the previous one is recycled before the
                        // new one is shown.
                        if (actionVfx != 0)
                        {
                            VfxUtil.Instance.RecycleVfx(actionVfx);
                        }

                        if (element.EType == ElementType.Player)
                        {
                            ResCenter.Instance.Preload<GameObject>(effectTost.effect[index], true);
                        }

                        // A following effect is parented to root with local offsets; any other
                        // effect is placed in world space at root.position plus the offset.
                        // Left-facing elements use the left_ position, scale and rotation.
                        if (effectTost.followActor)
                        {
                            if (element.faceRight)
                            {
                                actionVfx = VfxUtil.Instance.ShowVfx(effectTost.effect[index], root,
                                    effectTost.position[index].vec3,
                                    effectTost.scale[index].vec3, effectTost.rotation[index].vec3,
                                    dur, false, layerName);
                            }
                            else
                            {
                                actionVfx = VfxUtil.Instance.ShowVfx(effectTost.effect[index], root,
                                    effectTost.left_position[index].vec3,
                                    effectTost.left_scale[index].vec3, effectTost.left_rotation[index].vec3,
                                    dur, false, layerName);
                            }
                        }
                        else
                        {
                            if (element.faceRight)
                            {
                                actionVfx = VfxUtil.Instance.ShowVfx(effectTost.effect[index], null,
                                    root.position + effectTost.position[index].vec3,
                                    effectTost.scale[index].vec3, effectTost.rotation[index].vec3,
                                    dur, false, layerName);
                            }
                            else
                            {
                                actionVfx = VfxUtil.Instance.ShowVfx(effectTost.effect[index], null,
                                    root.position + effectTost.left_position[index].vec3,
                                    effectTost.left_scale[index].vec3, effectTost.left_rotation[index].vec3,
                                    dur, false, layerName);
                            }
                        }

                    }
                    else if (tost.type == ActionTostType.Sound)
                    {
                        var soundTost = tost as GSoundTostData;
                        // Player sounds are preloaded and play in 2D; other elements' sounds play
                        // in 3D at the element's position.
                        if (element.EType == ElementType.Player)
                        {
                            ResCenter.Instance.Preload<GameObject>(soundTost.audio, true);
                            AudioUtil.Instance.Play2dEffect(soundTost.audio);
                        }
                        else
                        {
                            AudioUtil.Instance.Play3dEffect(soundTost.audio, root.position);
                        }
                    }
                    else if (tost.type == ActionTostType.Shake)
                    {
                        // Shake and blur use fixed parameters that do not depend on the event
                        // data.
                        CameraMgr.Instance.shakeCamera(new Vector3(0.5f, 0.5f), 0.25f, 5, 0.1f, 45f, default, 0.01f, false);
                    }
                    else if (tost.type == ActionTostType.ScreenBlur)
                    {
                        CameraMgr.Instance.playBlur(3, 4, 1, null);
                    }
                }
            }
        }
        /// <summary>
        /// Restores renderer state before the object is unloaded, so a reused prefab starts with no
        /// normal map, flash, dissolve or frozen value.
        /// </summary>
        public virtual void Recycle()
        {
            createRootFlag = 0;
            var sp = cache != null ? cache.renderer : null;
            if (sp != null)
            {
                sp.color = Color.white;
                sp.material.SetTexture("_NormalMap", null);
                sp.material.SetColor("_Flash", Color.white);
                sp.GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat("_Dissolve", 0);
                propertyBlock.SetFloat("_Frozen", 0);
                propertyBlock.SetColor("_Flash", Color.white);
                sp.SetPropertyBlock(propertyBlock);
            }
            cache = null;
            if (root != null)
            {
                ResCenter.Instance.UnLoad(root.gameObject);
            }

            if (actionResidentVfx != 0)
            {
                VfxUtil.Instance.RecycleVfx(actionResidentVfx);
            }
            actionResidentVfx = 0;

            if (actionVfx != 0)
            {
                VfxUtil.Instance.RecycleVfx(actionVfx);
                actionVfx = 0;
            }

            // Resets the remaining fields so the instance can go through CreateGO again.
            root = null;
            normalMapIndex = -1;
            needSetNormalMap = false;
            animatDelta = 0;
            oldDssolve = 0;
        }
        public static T Create<T>() where T : BaseRdrElement, new()
        {
            // Takes the first cached instance that is a T, which includes subclasses of T, and
            // removes it from the list; otherwise constructs a new one.
            for (int i = 0; i < listCache.Count; i++)
            {
                if (listCache[i] is T)
                {
                    T ele = listCache[i] as T;
                    listCache.RemoveAt(i);
                    return ele;
                }
            }
            return new T();
        }
    }
}
