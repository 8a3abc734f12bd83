/*
 * Holds two actor renderers. RdrBullet builds its own root from an element prefab instead of
 * calling the base CreateGO and points its sprite along the flight path. On each tick it shakes
 * the sprite around a pivot while the logic bullet's arrowShake is set, and pulses its bloom while
 * readyBomb is set. RdrMonster adds to the shared actor setup a shadow drawn in the atlas layer,
 * resource preloading, and a mount effect that tracks whether the monster has an interaction. Both
 * undo their changes in Recycle so the objects can be reused.
 */
using UnityEngine;

namespace Scene
{
    internal class RdrBullet : BaseRdrActor
    {
        public override void CreateGO()
        {
            // Does not call base.CreateGO. Once the root is built (flag 99) it returns. While the
            // async load still yields null, it returns without setting the flag, so a later call
            // can try again.
            if (createRootFlag == 99)
            {
                return;
            }
            GameObject template = ResCenter.Instance.LoadAsync<GameObject>("Prefab/RdrElement.prefab");
            if (template == null)
            {
                return;
            }
            createRootFlag = 99;
            BaseLgcElement elementNow = Singleton<LogicScene>.Instance.GetElement(id);
            cache = template.GetComponent<ElementCache>();
            transRenderer = cache.renderer.transform;
            root = template.transform;
            root.SetParent(Singleton<RenderScene>.Instance.Root);
            LgcBullet bullet = elementNow as LgcBullet;
            // Without an atlas the sprite is hidden and only the mount, if any, shows.
            if (bullet.atlas != null)
            {
                rotationType = bullet.cfgbullet.rotation;
                this.spriteIndex = bullet.spriteIndex;
                cache.renderer.sprite = Singleton<ElementSpriteCache>.Instance.GetSprite(bullet.atlas, spriteIndex);
                cache.renderer.sortingLayerID = elementNow.atlas.layer;
                transRenderer = cache.renderer.transform;
                transRenderer.rotation = Quaternion.identity;
                transRenderer.localPosition = Vector3.zero;
                cache.renderer.enabled = true;

                cache.renderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetColor("_BloomColor", colorNormal);
                propertyBlock.SetFloat("_BloomPower", bloomPowerNormal);
                cache.renderer.SetPropertyBlock(propertyBlock);
            }
            else
            {
                cache.renderer.enabled = false;
            }
            root.position = bullet.renderPos;
            root.localRotation = Quaternion.identity;
            root.localScale = bullet.faceRight ? Vector3.one : faceLeftScale;
            // motion 0 aims the sprite once, along the initial speed. Vector3.Angle gives 0 to
            // 180, so a downward speed maps to 360 - angle: speed (1, -1) gives 315. When the
            // bullet faces left the root is mirrored, so 180 - angle is used instead.
            if (bullet.cfgbullet.motion == 0)
            {
                Vector3 speed = bullet.speed.vec3;
                float angle = Vector3.Angle(speed, Vector3.right);
                if (Vector3.Dot(speed, Vector3.down) > 0)
                {
                    angle = 360 - angle;
                }
                angle = bullet.faceRight ? angle : 180 - angle;
                transRenderer.Rotate(0f, 0f, angle);
            }
            if (!string.IsNullOrEmpty(bullet.cfgbullet.mount))
            {
                goMount = ResCenter.Instance.Load<GameObject>(bullet.cfgbullet.mount);
                goMount.transform.SetParent(root);
                goMount.transform.localPosition = Vector3.zero;
                goMount.transform.rotation = Quaternion.identity;
                goMount.transform.localScale = Vector3.one;

                //相对的两个Trail有问题, 实时tick一下
                UnityEngine.ParticleSystem[] arrParticle = goMount.GetComponentsInChildren<UnityEngine.ParticleSystem>();
                for (int i = 0; i < arrParticle.Length; ++i)
                {
                    arrParticle[i].Stop();
                    arrParticle[i].Play();
                }
                // Bullet mounts always sort on the player_effect layer.
                LayerUtil.SetSortingLayer(goMount.transform, "player_effect");
            }
            this.aimScale = this.lastFrameScale = currScale = elementNow.scale;
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            LgcBullet element = Singleton<LogicScene>.Instance.GetElement(id) as LgcBullet;
            if (element == null)
            {
                return;
            }
            if (element.arrowShake)
            {
                float newAngle;
                // oldAngle at float.MaxValue marks the first shake tick. The current angle is
                // stored, and rotationType is set to 0 so UpdatePos stops re-aiming. The pivot
                // goes 0.64 units along the sprite's right, or -0.64 when the bullet faces left.
                if (oldAngle == float.MaxValue)
                {
                    rotationType = 0;
                    oldAngle = transRenderer.rotation.eulerAngles.z;
                    float rightDelta = element.faceRight ? 0.64f : -0.64f;
                    shakeRotatePoint = root.position + transRenderer.right * rightDelta;
                    shakeAngle = 30;
                }
                // delta / 10 is integer division, and the sine takes radians. The amplitude starts
                // at 30 degrees and drops by one per tick, so the shake dies out after 30 ticks.
                angleShake += delta / 10;
                newAngle = oldAngle + Mathf.Sin(angleShake) * shakeAngle;
                shakeAngle--;
                shakeAngle = shakeAngle < 0 ? 0 : shakeAngle;
                transRenderer.localPosition = Vector3.zero;
                transRenderer.rotation = Quaternion.identity;
                transRenderer.RotateAround(shakeRotatePoint, Vector3.forward, newAngle);
            }
            if (element.readyBomb)
            {
                // bombDelta rises by 0.0025 per unit of delta and wraps to 0 once it passes 1.
                // With delta 33 that is about 0.08 per tick, or about 13 ticks per pulse, blending
                // the colour from orange to red and the power from 12 to 36.
                bombDelta += 0.25f * 0.01f * delta;
                bombDelta = bombDelta > 1f ? 0f : bombDelta;
                cache.renderer.GetPropertyBlock(propertyBlock);
                propertyBlock.SetColor("_BloomColor", Color.Lerp(colorNormal, colorBomb, bombDelta));
                propertyBlock.SetFloat("_BloomPower", bloomPowerNormal + (bloomPowerBomb - bloomPowerNormal) * bombDelta);
                cache.renderer.SetPropertyBlock(propertyBlock);
            }
        }
        protected override void UpdatePos(BaseLgcElement elementNow, float percent)
        {
            // rotationType 1 turns the sprite along this frame's movement, using the same angle
            // mapping as CreateGO. When there is no movement, the last rotation is kept.
            if (rotationType == 1)
            {
                Vector3 oldPos = root.position;
                base.UpdatePos(elementNow, percent);
                Vector3 timePos = root.position;
                if (oldPos == timePos)
                {
                    return;
                }
                Vector3 speed = timePos - oldPos;
                speed.z = 0;
                float angle = Vector3.Angle(speed, Vector3.right);
                if (Vector3.Dot(speed, Vector3.down) > 0)
                {
                    angle = 360 - angle;
                }
                angle = elementNow.faceRight ? angle : 180 - angle;
                transRenderer.rotation = Quaternion.identity;
                transRenderer.Rotate(0f, 0f, angle);
            }
            else if (rotationType > 1000)
            {
                // Values above 1000 spin the sprite by 3000 - rotationType, times
                // LogicScene.lOGIC_FRAME_DELTA / 1000, times percent. For example, 2640 gives 360,
                // so a frame delta of 50 with percent 1 turns the sprite 18 degrees. Values above
                // 3000 spin it the other way.
                base.UpdatePos(elementNow, percent);
                //转换成角度
                float speed = (3000 - rotationType);
                speed = speed * LogicScene.lOGIC_FRAME_DELTA / 1000 * percent;
                transRenderer.Rotate(0f, 0f, speed);
            }
            else
            {
                base.UpdatePos(elementNow, percent);
            }
        }
        public override void Recycle()
        {
            // Trails are cleared while the mount is still held, before base.Recycle hands it back.
            if (goMount != null)
            {
                TrailRenderer[] arrTrail = goMount.GetComponentsInChildren<TrailRenderer>();
                for (int i = 0; i < arrTrail.Length; ++i)
                {
                    arrTrail[i].Clear();
                }
            }
            base.Recycle();
            if (transRenderer != null)
            {
                transRenderer.rotation = Quaternion.identity;
            }
            // Back to the first-tick sentinel, so the next shake measures its starting angle
            // afresh.
            oldAngle = float.MaxValue;
            angleShake = 0;
            rotationType = 0;
            bombDelta = 0f;
        }

        private float oldAngle = float.MaxValue;
        private Color32 colorNormal = new Color32(255, 155, 0, 255);
        private Color32 colorBomb = new Color32(255, 0, 0, 255);
        private int bloomPowerNormal = 12;
        private int bloomPowerBomb = 36;
        private UnityEngine.Vector3 shakeRotatePoint;
        private int rotationType = 0;
        private int angleShake = 0;
        private Transform transRenderer;
        private int shakeAngle;
        private float bombDelta;
    }

    internal class RdrMonster : BaseRdrActor
    {
        private Color colorShadow;
        private UnityEngine.GameObject goMountVfx;

        public override void CreateGO()
        {
            base.CreateGO();
            if (createRootFlag != 99)
            {
                return;
            }
            LgcMonster lgcMonster = Singleton<LogicScene>.Instance.GetElement(id) as LgcMonster;
            if (lgcMonster.atlas == null)
            {
                cache.renderer.enabled = false;
            }
            else
            {
                cache.renderer.enabled = true;
                // The shadow sorts in the atlas layer, one step above the body sprite. Its
                // starting colour is saved so Recycle can restore it.
                cache.shadowRenderer.sortingLayerID = lgcMonster.atlas.layer;
                cache.shadowRenderer.sortingOrder = cache.renderer.sortingOrder + 1;
                colorShadow = cache.shadowRenderer.color;
                cache.shadowRenderer.color = colorShadow;
            }
            {
                // Preloading runs whether or not an atlas exists.
                PreloadUtil.PreloadActorSkillRes(lgcMonster);
                PreloadUtil.PreloadAtlasActionsRes(lgcMonster.atlas);
            }
            if (goMount != null)
            {
                // Item_FX under the mount is shown only while the monster has no interaction; Tick
                // updates it on InteractionChange.
                UnityEngine.Transform fx = goMount.transform.Find("Item_FX");
                goMountVfx = fx == null ? null : fx.gameObject;
                goMountVfx?.SetActive(!lgcMonster.hasInteraction);
            }
        }
        public override void Tick(int delta, int renderTime, float percent, bool isNewFrame)
        {
            base.Tick(delta, renderTime, percent, isNewFrame);
            if (!isNewFrame)
            {
                return;
            }
            LgcMonster lgcMonster = Singleton<LogicScene>.Instance.GetElement(id) as LgcMonster;
            if (lgcMonster.GetChangeFlag((int)ElementChangeFlag.InteractionChange))
            {
                goMountVfx?.SetActive(!lgcMonster.hasInteraction);
            }
        }
        public override void Recycle()
        {
            // Colours are restored only when the root was built. Item_FX is turned back on before
            // base.Recycle hands the mount back.
            if (createRootFlag == 99)
            {
                cache.renderer.color = Color.white;
                cache.shadowRenderer.color = colorShadow;
            }
            goMountVfx?.SetActive(true);
            goMountVfx = null;
            base.Recycle();
        }

    }
}
