/*
 * Keeps a render-side copy of the logic scene. Each logic element gets a pooled render element,
 * kept in listElement and dictElement and created or removed during CheckAddRemove. Tick advances
 * a millisecond render clock, steps LogicScene forward when the clock passes the logic frame time,
 * and ticks each render element with an interpolation fraction. GameObjects are created for only a
 * few elements per frame. The class also owns decoration objects, pooled flying-star effects
 * started at staggered times, and fading ghost sprites, all parented under Root. Reset returns the
 * elements, decorations and flying effects to their pools or unloads them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scene
{
    internal class RenderScene : Singleton<RenderScene>
    {
        /// <summary>
        /// Flying-star effect of up to 20 objects. After its delay, the stars spread outward while
        /// slowing down, then home in on the player's render element. Each star is unloaded with an
        /// explosion effect when it arrives. Instances are reused through listCache.
        /// </summary>
        class FlyVfx
        {
            /// <summary>
            /// A type of 1 picks the FlyExp prefabs. Any other value picks the other set.
            /// </summary>
            public int type;
            public int num;
            float delay;
            Vector3 startPos;
            float angleDelta;
            public static List<FlyVfx> listCache = new List<FlyVfx>();
            int flyStep;
            float speed;
            List<Transform> listTrans = new List<Transform>();
            List<Vector2> listDirStart = new List<Vector2>();
            List<Vector2> listDirEnd = new List<Vector2>();
            /// <summary>
            /// True once the delay has run out and every star has been removed. With num of 0, this
            /// is true as soon as Start has run.
            /// </summary>
            public bool finished
            {
                get { return delay <= 0 && listTrans.Count == 0; }
            }

            /// <summary>
            /// Clamps num to 20 and raises the start point by 1.5 units. A positive delay postpones
            /// Start until Tick has counted the delay down.
            /// </summary>
            public void Init(int type, int num, Vector3 startPos, float delay)
            {
                this.type = type;
                this.num = num > 20 ? 20 : num;
                this.startPos = startPos + Vector3.up * 1.5f;
                this.delay = delay;
                if (delay <= 0)
                {
                    Start();
                }
            }

            /// <summary>
            /// Resets the phase state and spawns num stars. Stop followed by Play restarts each
            /// particle system from the beginning. Random.Range with integer bounds excludes 100,
            /// so x directions fall in -50..49 and y in 0..99, which means stars never start moving
            /// downward.
            /// </summary>
            void Start()
            {
                angleDelta = 0;
                flyStep = 1;
                speed = 35;
                string resName = type == 1 ? "Effect/Other/Prefabs/FlyExp_Star.prefab" : "Effect/Other/Prefabs/FlySole_Star.prefab";
                for (int i = 0; i < num; ++i)
                {
                    var go = ResCenter.Instance.Load<GameObject>(resName);
                    Transform trans = go.transform;                  
                    trans.SetParent(RenderScene.Instance.Root);                   
                    trans.localPosition = startPos;
                    trans.localScale = Vector3.one;

                    var particle=go.GetComponent<ParticleSystem>();
                    if(particle!=null)
                    {
                        particle.Stop();
                        particle.Play();
                    }

                    listTrans.Add(trans);
                    Vector2 start;
                    start.x = Random.Range(0, 100) - 50;
                    start.y = Random.Range(0, 100);
                    Vector2 end;
                    end.x = Random.Range(0, 100) - 50;
                    end.y = Random.Range(0, 100);
                    listDirStart.Add(start);
                    listDirEnd.Add(end);
                }
            }

            /// <summary>
            /// During the frame in which the delay reaches zero, the effect only starts and no star
            /// moves. angleDelta is a blend factor that rises by one per second and is capped at 1.
            /// </summary>
            public void Tick(float delta)
            {
                if (delay > 0)
                {
                    delay -= delta;
                    if (delay <= 0)
                    {
                        Start();
                    }
                    return;
                }

                angleDelta += delta;
                angleDelta = angleDelta > 1 ? 1 : angleDelta;
                if (flyStep == 1)//从中心向四周飞
                {
           
                    // Speed falls by 70 per second from 35 to a floor of 10, which takes about
                    // 0.36 s. Reaching the floor switches to phase 2 and resets the blend factor.
                    speed -= delta * 70;
                    speed = speed < 10 ? 10 : speed;
                    for (int i = 0; i < listTrans.Count; ++i)
                    {
                        var v = Vector2.Lerp(listDirStart[i], listDirEnd[i], angleDelta);
                        var dir = ((Vector3)v).normalized;
                        listTrans[i].localPosition += dir * speed * delta;
                    }

                    if (speed <=  10)
                    {
                        angleDelta = 0;
                        flyStep = 2;
                    }
                }
                else if (flyStep == 2)//向主角飞
                {
                    //增加速度
                    if (angleDelta >= 1)
                    {
                        // Speed rises only after the blend factor reaches 1, about one second into
                        // phase 2. It then grows 10 per second from 10 to a cap of 20.
                        speed += delta * 10;
                        speed = speed > 20 ? 20 : speed;
                    }

                    Vector3 targetPos = Scene.RenderScene.Instance.self.root.localPosition + Vector3.up * 1.95f;
                    for (int i = 0; i < listTrans.Count; ++i)
                    {
                        var trans = listTrans[i];
                        Vector3 curPos = trans.localPosition;
                        var dis = targetPos - curPos;
                        // Blends the star's end direction toward the remaining offset. Neither
                        // vector is normalized, so their lengths weight the blend. The cast to
                        // Vector2 drops z.
                        var v = Vector2.Lerp(listDirEnd[i], dis, angleDelta);
                        var move = ((Vector3)v).normalized * speed * delta;
                        // A star is removed when this frame's step would reach or pass the target.
                        // --i keeps the loop on the element that shifted into slot i.
                        if (move.magnitude >= dis.magnitude)
                        {
                            listTrans.RemoveAt(i);
                            listDirStart.RemoveAt(i);
                            listDirEnd.RemoveAt(i);
                            ResCenter.Instance.UnLoad(trans.gameObject);
                            --i;

                            Singleton<VfxUtil>.Instance.ShowVfx(type == 1 ? "Effect/Other/Prefabs/FlyExp_Explosion.prefab" : "Effect/Other/Prefabs/FlySolo_Explosion.prefab", targetPos);
                        }
                        else
                        {
                            listTrans[i].localPosition += move;
                        }
                    }
                }
            }

            /// <summary>
            /// Unloads any stars still flying and empties the lists. Init sets the delay again when
            /// the instance is reused.
            /// </summary>
            public void Recycle()
            {
                for (int i = 0; i < listTrans.Count; ++i)
                {
                    ResCenter.Instance.UnLoad(listTrans[i].gameObject);
                }
                listTrans.Clear();
                listDirStart.Clear();
                listDirEnd.Clear();
            }

            /// <summary>
            /// Takes the first pooled instance if one exists, otherwise allocates one.
            /// </summary>
            public static FlyVfx Create(int type, int num, Vector3 startPos, float delay)
            {
                FlyVfx ret;
                if (listCache.Count > 0)
                {
                    ret = listCache[0];
                    listCache.RemoveAt(0);
                }
                else
                {
                    ret = new FlyVfx();
                }

                ret.Init(type, num, startPos, delay);
                return ret;
            }
        }
        /// <summary>
        /// Render element whose logic element is LogicScene.self. AddElement sets it, and
        /// CheckAddRemove or Reset clears it.
        /// </summary>
        public BaseRdrElement self { get; private set; }

        /// <summary>
        /// listElement and dictElement hold the same elements, one for ordered iteration and one
        /// for lookup by id. listElementCount must match the list's count.
        /// </summary>
        List<BaseRdrElement> listElement = new List<BaseRdrElement>(353);
        Dictionary<long, BaseRdrElement> dictElement = new Dictionary<long, BaseRdrElement>(353);
        public int renderTime = 0;//客户端视角世界运行的毫秒数
        public int listElementCount = 0;

        List<int> listDecorateEleId = new List<int>();//记录对应map_element里behaviour_name为Decorate的element id
        List<GameObject> listDecorate = new List<GameObject>();//map_element意义为Decorate的GameObject装饰物

        List<FlyVfx> listFlyVfx = new List<FlyVfx>();

        Transform _Root;
        /// <summary>
        /// Created lazily and kept across scene loads by DontDestroyOnLoad. Recreated if the object
        /// has been destroyed.
        /// </summary>
        public Transform Root
        {
            get
            {
                if (_Root == null)
                {
                    var go = new GameObject("[SceneRoot]");
                    UnityEngine.GameObject.DontDestroyOnLoad(go);
                    _Root = go.transform;
                    _Root.localPosition = Vector3.zero;
                }
                return _Root;
            }
        }


        /// <summary>
        /// Returns every render element to BaseRdrElement.listCache and clears the render clock,
        /// self, decorations and flying effects. Ghost sprites are kept.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < listElementCount; ++i)
            {
                var element = listElement[i];
                element.Recycle();
                BaseRdrElement.listCache.Add(element);
            }
            listElement.Clear();
            dictElement.Clear();
            listElementCount = 0;
            renderTime = 0;
            self = null;
            RecycleDecorate();
            RecycleFlyVfx();
        }

        /// <summary>
        /// Returns null when no render element has that id.
        /// </summary>
        public BaseRdrElement GetElement(long id)
        {
            BaseRdrElement ret;
            dictElement.TryGetValue(id, out ret);
            return ret;
        }

        /// <summary>
        /// Ghosts and flying effects are updated before the clock and logic advance. The clock
        /// moves only while logic frames are queued. It advances by the frame time in milliseconds
        /// plus 5 ms per extra queued frame, capped at one logic frame. For example, 16 ms with 3
        /// queued frames gives 26 ms unless lOGIC_FRAME_DELTA is smaller.
        /// </summary>
        public void Tick(float delta)
        {
            TickGhost(delta);
            TickFlyVfx(delta);

            LogicScene logicScene = LogicScene.Instance;
            int deltaTime = 0;
            int frameCount = logicScene.heapFrameCount;
            if (frameCount > 0)
            {
                deltaTime = (int)(delta * 1000) + (frameCount - 1) * 5;
                deltaTime = deltaTime > LogicScene.lOGIC_FRAME_DELTA ? LogicScene.lOGIC_FRAME_DELTA : deltaTime;
                renderTime += deltaTime;
            }

            bool countFrameInputState = false;
            // When more than five frames are queued, the code catches up. It keeps stepping while
            // more than five remain and less than 50 ms of real time has passed, then takes one
            // last step with GoNextFrame(false).
            if (renderTime > logicScene.frameTime)
            {
                logicScene.CheckPassGroup();
                countFrameInputState = true;
                int goFrameCount = 0;
                if (frameCount > 5)
                {
                    var startTime = Time.realtimeSinceStartup;
                    do
                    {
                        logicScene.GoNextFrame(true);
                        ++goFrameCount;
                    } while (logicScene.heapFrameCount > 5 && Time.realtimeSinceStartup - startTime < 0.05f);
                    logicScene.GoNextFrame(false);
                    ++goFrameCount;
                }
                else
                {
                    logicScene.GoNextFrame(false);
                }

                // After a multi-frame step, or at frame index 0, the render and logic element sets
                // are resynced. The clock is also shifted by (goFrameCount - 1) logic frames, so
                // stepping 4 frames adds 3 frame lengths.
                if (goFrameCount > 1 || logicScene.frameIndex == 0)
                {
                    CheckAddRemove();
                    renderTime += (goFrameCount - 1) * LogicScene.lOGIC_FRAME_DELTA;
                }
                else if (logicScene.lastFrameHasAddRemove)
                {
                    CheckAddRemove();
                }
            }

            //normalizeDeltaTime
            var normalizeDeltaTime = 1.0f - (float)(logicScene.frameTime - renderTime) / LogicScene.lOGIC_FRAME_DELTA;
            // This is the fraction of the current logic frame already rendered. For example, if a
            // quarter of a frame is left, the value is 0.75. It is capped at 1, with no lower
            // bound.
            normalizeDeltaTime = normalizeDeltaTime > 1 ? 1 : normalizeDeltaTime;
            // Limits how many elements may create their GameObject in one frame: 1 when the map
            // type is 6, otherwise 6.
            int createRootFlagCount = MapManager.Instance.cfgmap.type == 6 ? 1 : 6;
            for (int i = 0; i < listElementCount; ++i)
            {
                var element = listElement[i];
                var e = LogicScene.Instance.GetElement(element.id);
                // Elements whose logic counterpart is missing or not ticked this frame are neither
                // created nor ticked.
                if (e == null || e.tickThisFrame == false)
                {
                    continue;
                }

                // Below 99, the element is not ticked. It counts down each ticked frame, and when
                // it reaches zero and the frame's budget allows, CreateGO is tried. If the flag is
                // still below 99 afterwards, another attempt follows 60 ticked frames later.
                if (element.createRootFlag < 99)
                {
                    if (element.createRootFlag > 0)
                    {
                        element.createRootFlag--;
                    }
                    if (element.createRootFlag <= 0 && createRootFlagCount > 0)
                    {
                        element.createRootFlag = 60;
                        createRootFlagCount--;
                        element.CreateGO();
                    }
                }
                else
                {
                    element.Tick(deltaTime, renderTime, normalizeDeltaTime, countFrameInputState);
                }
                
            }
            // Runs after every render element has read the logic elements' per-frame flags.
            logicScene.ResetElementFlag();

            RdrItem.FlushItemPos(delta);
        }

        /// <summary>
        /// First adds a render element for each logic element that lacks one. Then removes,
        /// recycles and pools each render element whose logic element no longer exists, clearing
        /// self if it is removed.
        /// </summary>
        void CheckAddRemove()
        {
            LogicScene logicScene = LogicScene.Instance;
            var list = logicScene.listElement;
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                var lgcElement = list[i];
                if (GetElement(lgcElement.id) == null)
                {
                    AddElement(lgcElement);
                }
            }

            for (int i = 0; i < listElementCount; ++i)
            {
                var rdrElement = listElement[i];
                if (logicScene.GetElement(rdrElement.id) == null)
                {
                    if (rdrElement == self)
                    {
                        self = null;
                    }
                    listElement.RemoveAt(i);
                    dictElement.Remove(rdrElement.id);
                    listElementCount--;
                    --i;
                    rdrElement.Recycle();
                    BaseRdrElement.listCache.Add(rdrElement);
                }
            }
        }

        /// <summary>
        /// CinemaTrigger and unknown types get no render element. Because of that, every later
        /// CheckAddRemove tries them again, and unknown types log an error each time.
        /// </summary>
        void AddElement(BaseLgcElement lgcElement)
        {
            BaseRdrElement rdrElement;
            switch (lgcElement.EType)
            {
                case ElementType.Player:
                    rdrElement = BaseRdrElement.Create<RdrPlayer>();
                    break;
                case ElementType.Pet:
                    rdrElement = BaseRdrElement.Create<RdrPet>();
                    break;
                case ElementType.Monster:
                    rdrElement = BaseRdrElement.Create<RdrMonster>();
                    break;
                case ElementType.Bullet:
                    rdrElement = BaseRdrElement.Create<RdrBullet>();
                    break;
                case ElementType.Item:
                    rdrElement = BaseRdrElement.Create<RdrItem>();
                    break;
                case ElementType.Portal:
                    rdrElement = BaseRdrElement.Create<RdrPortal>();
                    break;
                case ElementType.Elevator:
                    rdrElement = BaseRdrElement.Create<RdrElevator>();
                    break;
                case ElementType.ElevatorSwitch:
                    rdrElement = BaseRdrElement.Create<RdrElevatorSwitch>();
                    break;
                case ElementType.Trap:
                    rdrElement = BaseRdrElement.Create<RdrTrap>();
                    break;
                case ElementType.Teleporter:
                    rdrElement = BaseRdrElement.Create<RdrTeleporter>();
                    break;
                case ElementType.Door:
                    rdrElement = BaseRdrElement.Create<RdrDoor>();
                    break;
                case ElementType.SoulTree:
                    rdrElement = BaseRdrElement.Create<RdrSoulTree>();
                    break;
                case ElementType.CinemaTrigger:
                    return;
                case ElementType.Transfer:
                    rdrElement = BaseRdrElement.Create<RdrTransfer>();
                    break;
                case ElementType.MovePlatform:
                    rdrElement = BaseRdrElement.Create<RdrMovePlatform>();
                    break;
                case ElementType.Box:
                    rdrElement = BaseRdrElement.Create<RdrBox>();
                    break;
                case ElementType.DoorSwitch:
                    rdrElement = BaseRdrElement.Create<RdrDoorSwitch>();
                    break;
                case ElementType.SupplyPlatform:
                    rdrElement = BaseRdrElement.Create<RdrSupplyPlatform>();
                    break;
                case ElementType.TrapSwitch:
                    rdrElement = BaseRdrElement.Create<RdrTrapSwitch>();
                    break;
                default:
                    Debug.LogError("unknow element:" + lgcElement);
                    return;
            }

            rdrElement.Init(lgcElement);
            var lgcSelf = LogicScene.Instance.self;
            listElement.Add(rdrElement);
            // Dictionary.Add throws on a duplicate id, so callers check GetElement first.
            dictElement.Add(rdrElement.id, rdrElement);
            // The player's element gets its GameObject at once, without the per-frame budget, so
            // the camera has a target immediately.
            if (lgcSelf == lgcElement)
            {
                self = rdrElement;
                self.CreateGO();
                CameraMgr.Instance.setCameraMainTarget(self.root);
                MapMgr.Instance.setCameraAfterCreated();
            }
            listElementCount++;
        }

        /// <summary>
        /// A failed load adds nothing. The object starts hidden if its map element id is listed in
        /// LogicScene.listHideDecorate.
        /// </summary>
        public void AddDecorate(int map_elementId, string path, Vector3 pos)
        {
            var go = ResCenter.Instance.Load<GameObject>(path);
            if (go == null)
                return;

            go.transform.SetParent(Root);
            go.transform.position = pos;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
       
            listDecorate.Add(go);
            listDecorateEleId.Add(map_elementId);
            var active = !LogicScene.Instance.listHideDecorate.Contains(map_elementId);
            go.SetActive(active);

            CameraCutGameObject.Instance.AddCullSpine(go);
        }

        void RecycleDecorate()
        {
            for (int i = 0; i < listDecorate.Count; ++i)
            {
                ResCenter.Instance.UnLoad(listDecorate[i]);
            }
            listDecorate.Clear();
            listDecorateEleId.Clear();
        }

        /// <summary>
        /// Linear search that returns the first object added under that id, or null.
        /// </summary>
        public GameObject GetDecorate(int map_elementId)
        {
            for (int i = 0; i < listDecorateEleId.Count; ++i)
            {
                if (listDecorateEleId[i] == map_elementId)
                {
                    return listDecorate[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Each call pushes the next effect's start back by 0.2 s, and TickFlyVfx decays the delay
        /// back toward zero. Three calls in one frame start at 0, 0.2 and 0.4 s.
        /// </summary>
        public void AddFlyVfx(int type, int num, Vector3 startPos)
        {
            FlyVfx flyVfx = FlyVfx.Create(type, num, startPos, startDelay);
            listFlyVfx.Add(flyVfx);
            startDelay += 0.2f;
        }

        void RecycleFlyVfx()
        {
            for (int i = 0; i < listFlyVfx.Count; ++i)
            {
                listFlyVfx[i].Recycle();
            }
            FlyVfx.listCache.AddRange(listFlyVfx);
            listFlyVfx.Clear();
        }

        private float startDelay = 0;
        void TickFlyVfx(float delta)
        {
            startDelay -= delta;
            startDelay = startDelay < 0 ? 0 : startDelay;
            for (int i = 0; i < listFlyVfx.Count; ++i)
            {
                var flyVfx = listFlyVfx[i];
                flyVfx.Tick(delta);
                if (flyVfx.finished)
                {
                    flyVfx.Recycle();
                    FlyVfx.listCache.Add(flyVfx);
                    listFlyVfx.RemoveAt(i);
                    --i;
                }
            }
        }

        /// <summary>
        /// The three ghost lists are parallel by index. A slot whose alpha is at or below zero is
        /// free to reuse.
        /// </summary>
        List<SpriteRenderer> listSRGhost = new List<SpriteRenderer>();
        List<Color> listSRGhostColor = new List<Color>();
        List<float> listGhostAlphaSpeed = new List<float>();
        int sortingOrder=0;
        Material ghostMat = null;
        /// <summary>
        /// Reuses the first faded slot, or creates a new ghost object with the ghost material,
        /// which is loaded once. The ghost copies the element's sprite, transform and sorting
        /// layer. It draws 20000 orders below the element, plus a rolling counter from 1 to 10000
        /// that then wraps to 0. For example, element order 5 with counter 3 gives -19992.
        /// </summary>
        public void GenGhost(BaseRdrElement element, Color col, float alphaReduceSpeed)
        {
            SpriteRenderer sr = null;
            for (int i = 0; i < listSRGhostColor.Count; ++i)
            {
                if (listSRGhostColor[i].a <= 0)
                {
                    sr = listSRGhost[i];
                    listSRGhostColor[i] = col;
                    listGhostAlphaSpeed[i] = alphaReduceSpeed;
                    sr.enabled = true;
                    break;
                }
            }
            if(sr==null)
            {
                if(ghostMat==null)
                {
                     ghostMat=ResCenter.Instance.Load<Material>("Material/Ghost.mat");
                }

                var go = new GameObject("ghost");
                go.transform.SetParent(Root);
                sr = go.AddComponent<SpriteRenderer>();
                sr.material=ghostMat;
                listSRGhost.Add(sr);
                listSRGhostColor.Add(col);
                listGhostAlphaSpeed.Add(alphaReduceSpeed);
            }
            sr.transform.position = element.root.position;
            sr.transform.localScale = element.root.localScale;
            var eleSR = element.cache.renderer;
            sr.sprite = eleSR.sprite;
            sr.color = col;
            sr.sortingLayerID = eleSR.sortingLayerID;
 
            sortingOrder++;
            sortingOrder=sortingOrder>10000?0:sortingOrder;
            sr.sortingOrder = eleSR.sortingOrder-20000+sortingOrder;      
        }

        /// <summary>
        /// Alpha falls by the slot's speed per second. When it reaches zero, the renderer is
        /// disabled and the slot becomes free.
        /// </summary>
        void TickGhost(float delta)
        {
            for (int i = 0; i < listSRGhostColor.Count; ++i)
            {
                if (listSRGhostColor[i].a > 0)
                {
                    var col = listSRGhostColor[i];
                    col.a -= delta * listGhostAlphaSpeed[i];
                    listSRGhostColor[i] = col;
                    if (col.a <= 0)
                    {
                        listSRGhost[i].enabled = false;
                    }
                    else
                    {
                        listSRGhost[i].color = col;
                    }
                }
            }
        }
    }
}
