/*
 * Builds and drives the render object for a building element. CreateGO loads the template prefab
 * and places it at the logic element's render position. It shows the atlas sprite if there is one,
 * attaches an optional mount prefab and resident effect, and parses the building's animation audio
 * entries. Subclasses call PlayAnimationAudio and StopAnimationAudio when their state changes.
 * Recycle releases the mount after the base class releases the root.
 */
using Spine.Unity;
using System;
using UnityEngine;

namespace Scene
{
    class BaseRdrBuilding : BaseRdrElement
    {
        /// <summary>
        /// Mount prefab instance parented under root, and null when the config names no mount.
        /// RdrBox, RdrDoorSwitch and RdrElevator read it without a null check once CreateGO has
        /// succeeded.
        /// </summary>
        protected GameObject goMount;
        /// <summary>
        /// Parallel arrays with one slot per parsed audio entry; the same index selects path, loop
        /// flag and start time in PlayAnimationAudio.
        /// </summary>
        public bool[] animationAudioLoop;
        public int[] animationAudioStartTime;
        public string[] animationAudioPath;
        /// <summary>
        /// Source of the most recent looped entry, kept so it can be stopped or replaced; one-shot
        /// entries are not tracked.
        /// </summary>
        private AudioSource animationAudio;
        public override void CreateGO()
        {
            // 99 marks the object as built, so repeated calls do nothing.
            if (createRootFlag == 99)
            {
                return;
            }
            // Doors load synchronously and other buildings use LoadAsync. If the load yields null,
            // createRootFlag stays unset and a later call can try again.
            GameObject go = !(this is RdrDoor) ? ResCenter.Instance.LoadAsync<GameObject>(TemplatePath)
                : ResCenter.Instance.Load<GameObject>(TemplatePath);
            if (go == null)
            {
                return;
            }
            createRootFlag = 99;
            BaseLgcBuilding building = LogicScene.Instance.GetElement(id) as BaseLgcBuilding;
            cache = go.GetComponent<ElementCache>();
            root = go.transform;
            root.SetParent(RenderScene.Instance.Root);
            // Without an atlas the renderer is hidden, so only the mount or effects show.
            if (building.atlas == null)
            {
                cache.renderer.enabled = false;
            }
            else
            {
                cache.renderer.enabled = true;
                spriteIndex = building.spriteIndex;
                cache.renderer.sprite = ElementSpriteCache.Instance.GetSprite(building.atlas, spriteIndex);
                cache.renderer.sortingLayerID = building.atlas.layer;
                cache.renderer.sortingOrder = building.atlas.orderInLayer;
                cache.renderer.transform.rotation = Quaternion.identity;
            }
            // Unlike the base element, no facing or percentage scale is applied here; buildings
            // keep unit scale.
            root.position = building.renderPos;
            root.localRotation = Quaternion.identity;
            root.localScale = Vector3.one;

            if (!string.IsNullOrEmpty(building.cfg.mount))
            {
                goMount = ResCenter.Instance.Load<GameObject>(building.cfg.mount);
                goMount.transform.SetParent(root);
                goMount.transform.localPosition = Vector3.zero;
                goMount.transform.rotation = Quaternion.identity;
                goMount.transform.localScale = Vector3.one;
            }

            if (building.atlasAction != null && building.atlasAction.isResidentEffect)
            {
                var tost = building.atlasAction.residentEffect;
                // The resident effect is parented to root with int.MaxValue as its duration and an
                // empty layer name.
                actionResidentVfx = VfxUtil.Instance.ShowVfx(tost.effect[0], root,
                        tost.position[0].vec3, tost.scale[0].vec3, tost.rotation[0].vec3,
                        int.MaxValue, false, string.Empty);
            }

            // Entries come in triples: path, loop flag ("1" means loop) and start time in
            // milliseconds. For 7 strings the arrays get 2 slots and the trailing single string is
            // ignored.
            var animationAudios = building.cfg.animation_audio;
            animationAudioLoop = new bool[animationAudios.Length/3];
            animationAudioStartTime = new int[animationAudios.Length / 3];
            animationAudioPath = new string[animationAudios.Length / 3];
            int index = 0;
            // Each pass steps by 3. The break stops before reading a partial triple, so index
            // never exceeds Length / 3.
            for (int i = 0; i < animationAudios.Length; i+=2,i++)
            {
                if (i + 2 >= animationAudios.Length)
                {
                    break;
                }
                animationAudioPath[index] = animationAudios[i];
                animationAudioLoop[index] = animationAudios[i + 1] == "1";
                animationAudioStartTime[index] = Convert.ToInt32(animationAudios[i + 2]);
                index++;
            }
            CameraCutGameObject.Instance.AddCullSpine(go);
        }

        public void PlayAnimationAudio(int index)
        {
            // Out-of-range indices are ignored, so a subclass can request an entry that a building
            // does not configure.
            if (index >= animationAudioLoop.Length || index < 0)
            {
                return;
            }
            // A looped entry replaces the previous looped source. Start time converts from
            // milliseconds to seconds, so 1500 starts at 1.5.
            if (animationAudioLoop[index])
            {
                AudioUtil.Instance.StopAudio(this.animationAudio);
                this.animationAudio = AudioUtil.Instance.Play2dMusic(animationAudioPath[index], animationAudioStartTime[index]/1000f);
            }
            else
            {
                AudioUtil.Instance.Play2dEffect(animationAudioPath[index], animationAudioStartTime[index]/1000f);
            }
            
        }
        
        public void StopAnimationAudio()
        {
            AudioUtil.Instance.StopAudio(this.animationAudio);
        }

        public override void Recycle()
        {
            base.Recycle();
            // The mount is unloaded here because base.Recycle only unloads root.
            if (goMount != null)
            {
                ResCenter.Instance.UnLoad(goMount);
            }
            goMount = null;
        }
    }
}
