/*
 * Renders the player actor. On creation it layers the body, shadow and weapon sprites, attaches
 * mount objects from the map config, a light rig and the audio listener. On each new frame it
 * reads change flags on the logical player to update the camera, the weapon sprite, effects,
 * lighting and the listener. The weapon animation is a frame index that UpdateAction advances and
 * either clamps or loops within the weapon action's range. Every weapon frame change refreshes the
 * normal map and fires any timed effects or sounds for that frame, and the shader global
 * _PlayerPos follows the root whenever it moves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    class RdrPlayer : BaseRdrActor
    {
        /// <summary>
        /// Current frame index into player.weaponAtlas.sprites, or -1 when no weapon animation is
        /// playing; UpdateAction only advances it while it is 0 or more.
        /// </summary>
        private int weaponSpriteIndex = -1;
        /// <summary>
        /// Normal map index last applied to the weapon material, so the texture is reloaded only
        /// when a frame's index differs; -1 means none is applied.
        /// </summary>
        private int weaponNormalMapIndex = -1;
        /// <summary>
        /// Equipment id whose shader values were last pushed to the weapon renderer;
        /// SetWeaponShader skips work while the player's id matches it.
        /// </summary>
        private int lastSkillEquipSid;
        /// <summary>
        /// Handle of the latest weapon effect from ShowVfx, 0 when none; it is recycled when change
        /// flag 15 is set.
        /// </summary>
        private int weaponActionVfx;

        /// <summary>
        /// Mount objects loaded in CreateGO and released in Recycle through ResCenter.UnLoad.
        /// </summary>
        private List<GameObject> listMount = new List<GameObject>();

        protected override string TemplatePath { get { return "Prefab/RdrPlayer.prefab"; } }

        public override void CreateGO()
        {
            base.CreateGO();
            // The rest of the setup runs only when the base call leaves createRootFlag at 99.
            if (createRootFlag != 99) return;
            // All three renderers share the body's sorting layer: shadow at -1 below the body at
            // 0, weapon at 1 above. The weapon stays hidden until flag 8 brings a weapon action.
            cache.renderer.sortingOrder = 0;
            cache.shadowRenderer.sortingLayerID = cache.renderer.sortingLayerID;
            cache.shadowRenderer.sortingOrder = -1;
            cache.weaponRenderer.sortingLayerID = cache.renderer.sortingLayerID;
            cache.weaponRenderer.sortingOrder = 1;
            cache.weaponRenderer.enabled = false;
            Shader.SetGlobalVector("_PlayerPos", (Vector4)root.position);
            // The listener follows this actor only while the local logic player's HP is above 0.
            MountAudioListener(Singleton<LogicScene>.Instance.self.GetAttr(AttrType.HP) > 0);
            Cfgmap cfgmap = Singleton<MapManager>.Instance.cfgmap;
            // Each path in player_mount is loaded and placed at the root's origin. Failed loads
            // are skipped, and any Light2D components inside the loaded objects are switched off.
            for (int i = 0; i < cfgmap.player_mount.Length; i++)
            {
                GameObject gameObject = ResCenter.Instance.Load<GameObject>(cfgmap.player_mount[i]);
                if (!(gameObject == null))
                {
                    gameObject.transform.SetParent(root);
                    gameObject.transform.localPosition = Vector3.zero;
                    listMount.Add(gameObject);
                    foreach (UnityEngine.Rendering.Universal.Light2D item in gameObject.GetComponentsInChildren<UnityEngine.Rendering.Universal.Light2D>())
                        item.enabled = false;
                }
            }
            // The light rig is built only when goLight is null; Recycle here does not clear it, so
            // a reused instance keeps its rig.
            if (goLight == null)
            {
                GameObject goTemp = Resources.Load<GameObject>("Default/Prefab/PlayerLight");
                goLight = Object.Instantiate(goTemp, root);
                goLight.transform.localPosition = Vector3.up * 2;
                lightPoint = goLight.GetComponent<UnityEngine.Rendering.Universal.Light2D>();
                // The global light is taken from the rig's first child, so the prefab must have
                // that child with a Light2D.
                lightGlobal = goLight.transform.GetChild(0).GetComponent<UnityEngine.Rendering.Universal.Light2D>();
            }
            UpdateLight(Singleton<LogicScene>.Instance.self);
        }

        /// <summary>
        /// When mounting, the listener is parented to the root at local zero. Otherwise it is
        /// detached to the scene root, where SetParent's default keeps its world position.
        /// </summary>
        private void MountAudioListener(bool mount)
        {
            var audioListenner = GameMain.Instance.listener;
            if (audioListenner != null)
            {
                audioListenner.transform.SetParent(mount ? root : null);
                if (mount) audioListenner.transform.localPosition = Vector3.zero;
            }
        }

        private void SetWeaponNormalMap(LgcPlayer player)
        {
            // Needs weaponSpriteIndex to be a valid frame; the frame's own normalMapIndex decides
            // which texture to use.
            int index = player.weaponAtlas.sprites[weaponSpriteIndex].normalMapIndex;
            if (index != weaponNormalMapIndex)
            {
                weaponNormalMapIndex = index;
                if (weaponNormalMapIndex == -1)
                {
                    // Index -1 clears the texture so the weapon renders without a normal map.
                    cache.weaponRenderer.material.SetTexture("_NormalMap", null);
                    return;
                }

                string path = player.weaponAtlas.GetNormalMapPath(weaponNormalMapIndex);
                // The cached index is already updated at this point, so an empty path for this
                // index is not looked up again until the index changes.
                if (string.IsNullOrEmpty(path))
                    return;

                // A path such as "weapon/n" becomes "weapon/n.png" before loading.
                if (!path.EndsWith(".png"))
                    path += ".png";

                var normalTex = ResCenter.Instance.Load<Texture>(path);
                cache.weaponRenderer.material.SetTexture("_NormalMap", normalTex);
            }
        }

        private void SetWeaponShader(LgcPlayer player)
        {
            // Id 0 means no skill equipment, and an id equal to the cached one has already been
            // applied.
            if (player.lastSkillEquipSid == 0 || lastSkillEquipSid == player.lastSkillEquipSid)
                return;
            lastSkillEquipSid = player.lastSkillEquipSid;
            var cfgequip = Cfgequip.Get(lastSkillEquipSid);
            // Config values are in hundredths: for example shader[0] = 150 gives _Contrast 1.5. At
            // least three entries are required.
            if (cfgequip.shader.Length >= 3 && cache != null && cache.weaponRenderer != null)
            {
                // Fetching the block first keeps the other properties already set on it when these
                // values are written back.
                cache.weaponRenderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetFloat("_Contrast", cfgequip.shader[0] * 0.01f);
                propertyBlock.SetFloat("_OffsetL", cfgequip.shader[1] * 0.01f);
                propertyBlock.SetFloat("_OffsetR", cfgequip.shader[2] * 0.01f);
                cache.weaponRenderer.SetPropertyBlock(propertyBlock);
            }
            if (cfgequip.bloom.Length >= 4 && cache != null && cache.weaponRenderer != null)
            {
                // The first three bloom entries form an opaque RGB colour, and the fourth is
                // passed as the power without scaling.
                var color = new Color32((byte)cfgequip.bloom[0], (byte)cfgequip.bloom[1], (byte)cfgequip.bloom[2], 255);
                cache.weaponRenderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetColor("_BloomColor", color);
                propertyBlock.SetFloat("_BloomPower", cfgequip.bloom[3]);
                cache.weaponRenderer.SetPropertyBlock(propertyBlock);
            }
        }

        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            // If the element for this id is not a LgcPlayer in the logic scene, nothing updates,
            // not even the base tick.
            var player = Singleton<LogicScene>.Instance.GetElement(id) as LgcPlayer;
            if (player == null) return;
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (isNewFrame)
            {
                if (player.changeFlag > 0)
                {
                    if (player.GetChangeFlag(11))
                        Singleton<CameraMgr>.Instance.setCameraToTarget();
                    if (player.GetChangeFlag(4))
                        Singleton<CameraMgr>.Instance.setCameraVisionDirection(player.faceRight);
                    if (player.GetChangeFlag(15))
                    {
                        if (actionVfx != 0)
                            Singleton<VfxUtil>.Instance.RecycleVfx(actionVfx);
                        if (weaponActionVfx != 0)
                            Singleton<VfxUtil>.Instance.RecycleVfx(weaponActionVfx);
                        actionVfx = 0;
                        weaponActionVfx = 0;
                    }

                    // This is an else-if chain: flag 3 is handled only when flag 8 is not set, and
                    // flag 17 only when neither 8 nor 3 is set.
                    if (player.GetChangeFlag(8))
                    {
                        if (player.weaponAction != null)
                        {
                            // A new weapon action starts at the player's frame. The weapon sorts
                            // one above that frame's layerOrder, and shader values are applied
                            // only here, not on later frames.
                            weaponSpriteIndex = player.weaponSpriteIndex;
                            cache.weaponRenderer.enabled = true;
                            cache.weaponRenderer.sprite = Singleton<ElementSpriteCache>.Instance.GetSprite(player.weaponAtlas, weaponSpriteIndex);
                            cache.weaponRenderer.sortingOrder = player.weaponAtlas.sprites[weaponSpriteIndex].layerOrder + 1;
                            cache.weaponRenderer.transform.localPosition = player.weaponOffset.vec3;
                            SetWeaponNormalMap(player);
                            SetWeaponShader(player);
                            DealWeaponTost(player);
                        }
                        else
                        {
                            // Both indices are reset so the next weapon action reloads its normal
                            // map from scratch.
                            weaponSpriteIndex = -1;
                            weaponNormalMapIndex = -1;
                            cache.weaponRenderer.enabled = false;
                        }
                    }
                    else if (player.GetChangeFlag(3))
                    {
                        if (weaponSpriteIndex >= 0)
                        {
                            cache.weaponRenderer.transform.localPosition = player.weaponOffset.vec3;
                        }
                    }
                    else if (player.GetChangeFlag(17))
                    {
                        UpdateLight(player);
                    }
                    if (player.GetChangeFlag(1))
                        MountAudioListener(player.GetAttr(AttrType.HP) > 0);
                }
            }
        }
        UnityEngine.Rendering.Universal.Light2D lightPoint;
        UnityEngine.Rendering.Universal.Light2D lightGlobal;
        GameObject goLight; 
        private void UpdateLight(LgcPlayer player)
        {
            // A viewDis of 0 or less hides the rig, but the values below are skipped only when it
            // is exactly 0.
            goLight.SetActive(player.viewDis > 0);
            if (player.viewDis == 0) return;
            // Light values come from the current map's config: entries 1 and 2 are radii in
            // thousandths (2500 gives 2.5) and entries 3 and 4 are intensities in hundredths.
            var cfg = Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId);
            lightPoint.pointLightInnerRadius = cfg.light[1] * 0.001f;
            lightPoint.pointLightOuterRadius = cfg.light[2] * 0.001f;
            lightPoint.intensity = cfg.light[3] * 0.01f;
            lightGlobal.intensity = cfg.light[4] * 0.01f;
        }

        protected override void UpdateAction(BaseLgcElement element, int delta)
        {
            base.UpdateAction(element, delta);
            // Each frame step the base allows moves the weapon animation one frame.
            if (updateAction && weaponSpriteIndex >= 0)
            {
                var player = element as LgcPlayer;
                if (player.weaponAction == null) return;
                weaponSpriteIndex++;
                // With range (10,15), frame 16 ends a normal action and hides the weapon. A
                // non-looping shield action holds on frame 15, and a looping action wraps to frame
                // 10.
                if (!player.isShield && !player.weaponActionLoop && weaponSpriteIndex > player.weaponAction.range.y)
                {
                    weaponSpriteIndex = -1;
                    cache.weaponRenderer.enabled = false;
                    return;
                }
                if (weaponSpriteIndex > player.weaponAction.range.y)
                {
                    if (!player.weaponActionLoop)
                    {
                        weaponSpriteIndex = player.weaponAction.range.y;
                        return;
                    }
                    weaponSpriteIndex = player.weaponAction.range.x;
                }
                // The sprite and sort order are refreshed for the new frame; the shader block set
                // at the start is kept.
                cache.weaponRenderer.sprite = Singleton<ElementSpriteCache>.Instance.GetSprite(player.weaponAtlas, weaponSpriteIndex);
                cache.weaponRenderer.sortingOrder = player.weaponAtlas.sprites[weaponSpriteIndex].layerOrder + 1;
                SetWeaponNormalMap(player);
                DealWeaponTost(player);
            }
        }

        /// <summary>
        /// Fires every tost whose start offset equals the current frame's offset from range.x: with
        /// range.x 10 and frame 12, tosts starting at 2 fire.
        /// </summary>
        private void DealWeaponTost(LgcPlayer player)
        {
            var tosts = player.weaponAction.tosts;
            if (tosts == null || tosts.Length == 0) return;
            int realPlayWeaponSpriteIndex = weaponSpriteIndex - player.weaponAction.range.x;
            for (int i = 0; i < tosts.Length; i++)
            {
                var tostData = tosts[i];
                if (realPlayWeaponSpriteIndex == tostData.range.x)
                {
                    if (tostData.type == ActionTostType.Effect)
                    {
                        var data = tostData as GEffectTostData;
                        if (data.effect != null && data.effect.Length != 0)
                        {
                            // With overStop, the effect lasts the tost's frame span times
                            // frameTime in milliseconds. For example, 6 frames × 100 ms gives 0.6
                            // s; any non-positive result falls back to 2 s.
                            float life = 2f;
                            if (data.overStop)
                            {
                                life = (data.range.y - data.range.x) * player.atlasAction.frameTime * 0.001f;
                            }
                            life = life > 0f ? life : 2f;
                            // The skill ability level indexes the effect, position, scale and
                            // rotation arrays, so each array needs an entry for that level.
                            int abilityLevel = SingletonDataPool<DplPlayer>.Instance.GetSkillAbilityLevel(player.cfg.type, RogueSkillAbility.TRIGGER_AREA);
                            ResCenter.Instance.Preload<GameObject>(data.effect[abilityLevel], true);
                            // A following effect is parented to the root at a local offset;
                            // otherwise it is placed unparented at root.position plus the offset.
                            // Left-facing players use the left_* values.
                            if (data.followActor)
                            {
                                if (player.faceRight)
                                {
                                    weaponActionVfx = Singleton<VfxUtil>.Instance.ShowVfx(data.effect[abilityLevel], root, data.position[abilityLevel].vec3, data.scale[abilityLevel].vec3, data.rotation[abilityLevel].vec3, life, false, "player_skill_effect");
                                }
                                else
                                {
                                    weaponActionVfx = Singleton<VfxUtil>.Instance.ShowVfx(data.effect[abilityLevel], root, data.left_position[abilityLevel].vec3, data.left_scale[abilityLevel].vec3, data.left_rotation[abilityLevel].vec3, life, false, "player_skill_effect");
                                }
                            }
                            else
                            {
                                if (player.faceRight)
                                {
                                    weaponActionVfx = Singleton<VfxUtil>.Instance.ShowVfx(data.effect[abilityLevel], null, root.position + data.position[abilityLevel].vec3, data.scale[abilityLevel].vec3, data.rotation[abilityLevel].vec3, life, false, "player_skill_effect");
                                }
                                else
                                {
                                    weaponActionVfx = Singleton<VfxUtil>.Instance.ShowVfx(data.effect[abilityLevel], null, root.position + data.left_position[abilityLevel].vec3, data.left_scale[abilityLevel].vec3, data.left_rotation[abilityLevel].vec3, life, false, "player_skill_effect");
                                }
                            }
                        }
                    }
                    else if (tostData.type == ActionTostType.Sound)
                    {
                        var data = tostData as GSoundTostData;
                        // The sound plays in 3D at the root's current position and does not move
                        // with the actor.
                        Singleton<AudioUtil>.Instance.Play3dEffect(data.audio, root.position, 30);
                    }
                }
            }
        }

        protected override void UpdatePos(BaseLgcElement elementNow, float percent)
        {
            base.UpdatePos(elementNow, percent);
            // Rewritten after the base moves the root, so shaders always read the position of this
            // frame.
            Shader.SetGlobalVector("_PlayerPos", (Vector4)root.position);
        }

        public override void Recycle()
        {
            base.Recycle();
            // Only the normal map cache is reset here; weaponSpriteIndex and lastSkillEquipSid
            // keep their values.
            ResCenter.Instance.UnLoad(ref listMount);
            weaponNormalMapIndex = -1;
            var audioListenner = GameMain.Instance.listener;
            if (audioListenner != null) audioListenner.transform.SetParent(null);
        }
    }
}
