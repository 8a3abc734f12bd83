/*
 * Represents an item lying in the scene, wrapping an equipment or prop item built from config.
 * Interaction, pick and mark inputs hand the wrapped item to the player data, mark the element for
 * removal and null the field, so Recycle does not put it into the shared item cache. Otherwise,
 * Recycle and reloading return the old item there. Visibility depends on the player's view
 * distance and a line-of-sight ray, and setting pos both starts the drop behavior and finds the
 * ground below.
 */
using Google.Protobuf;

namespace Scene
{
    class LgcItem : BaseLgcElement
    {
        /// <summary>
        /// 是否在掉落动画中
        /// </summary>
        public bool isDroping;//是否在掉落动画中
        /// <summary>
        /// The start point of the drop animation. GetDefaultBehavior fills it 1000 above pos when
        /// it is still zero.
        /// </summary>
        public VInt2 dropPos;

        public Cfgitem cfgitem;
        /// <summary>
        /// 物品
        /// </summary>
        public AbsItem item;

        /// <summary>
        /// 隐藏物品
        /// </summary>
        public bool hide;

        /// <summary>
        /// Not interactable while dropping, while hidden, or when the config pick value is
        /// non-zero.
        /// </summary>
        public override bool canInteract => !isDroping && cfgitem.pick == 0 && !hide;

        public override void InitFromCfg(int cfgId, int lvOrNum)
        {
            this.EType = ElementType.Item;
            this.sid = cfgId;
            this.cfgitem = Cfgitem.Get(cfgId);
            this.collideRect = VInt2.one * 95;
            this.scale = 250;
            // For equipment, lvOrNum is used as the level. For props, it is passed to Create as
            // the second argument.
            if (cfgitem.type == 1) // equip
            {
                Equipment equipment = AbsItem.Create<Equipment>(cfgitem.id, 1);
                // The level is capped at 150 when endlessType is 1, else at 120: a level-200 drop
                // with another endlessType becomes 120.
                int max_level = SingletonDataPool<DplPlayer>.Instance.endlessType == 1 ? 150 : 120;
                lvOrNum = lvOrNum > max_level ? max_level : lvOrNum;
                equipment.SetLevel(lvOrNum);
                item = equipment;
            }
            else // prop
            {
                item = AbsItem.Create<Prop>(cfgitem.id, lvOrNum);
            }
        }

        public override byte[] SerializeProto()
        {
            logicItem proto = new logicItem()
            {
                ItemCfgId = cfgitem.id,
                IsDropping = isDroping,
                ItemType = item.type,
                Hide = hide,
                DropPos = Singleton<BaseProtoSave>.Instance.transToProtoVint2(dropPos),
                Item = savedAbsItem.Parser.ParseFrom(item.SerializeSavedProto()),
                BaseElement = logicElement.Parser.ParseFrom(base.SerializeProto()),
            };
            return proto.ToByteArray();
        }

        public override void DeserializeProto(byte[] data)
        {
            logicItem proto = logicItem.Parser.ParseFrom(data);
            int itemCfgId = proto.ItemCfgId;
            isDroping = proto.IsDropping;
            hide = proto.Hide;
            // When the saved message has no drop position, the current dropPos is kept.
            if (proto.DropPos != null)
            {
                dropPos = new VInt2(proto.DropPos.X, proto.DropPos.Y);
            }
            if (item != null) // 回收旧的item，避免泄露
            {
                AbsItem.listCache.Add(item);
            }
            item = AbsItem.ReadProto(proto.Item);
            cfgitem = Cfgitem.Get(itemCfgId);
            base.DeserializeProto(proto.BaseElement.ToByteArray());
        }


        protected override void CheckShowSelf()
        {

            LgcPlayer self = Singleton<LogicScene>.Instance.self;
            int viewDis = self.viewDis;
            // A zero view distance means no limit, so the item is always shown.
            if (viewDis == 0)
            {
                showSelf = true;
                return;
            }
            // The view distance is cut to 90 percent and measured from a point 2000 above the
            // player. With viewDis 1000 the limit is 900, so an item 500 across and 800 below that
            // point passes both axis checks.
            viewDis = viewDis * 90 / 100;
            var selfpos = self.pos + VInt2.up * 2000;
            var tarPos = this.pos;
            int dis = selfpos.x - tarPos.x;
            dis = dis < 0 ? -dis : dis;
            if (dis > viewDis)
            {
                showSelf = false;
                return;
            }
            dis = selfpos.y - tarPos.y;
            dis = dis < 0 ? -dis : dis;
            if (dis > viewDis)
            {
                showSelf = false;
                return;
            }
            VInt2 xx;
            // Within range, the item is shown only if the straight ray from it to the view point
            // hits nothing on the map.
            showSelf = !Singleton<MapManager>.Instance.straightRayhit(tarPos, selfpos, true, out xx);
        }

        /// <summary>
        /// 处理输入事务
        /// </summary>
        public override void HandleInput(LogicInput input)
        {
            switch (input.type)
            {
                case InputType.INTERACTION:
                    {
                        // needRemove guards the interaction, pick and mark branches, so an item
                        // already taken cannot be taken again before it is removed.
                        if (needRemove)
                        {
                            return;
                        }
                        if (cfgitem.type == 1)//equip
                        {
                            var playerData = SingletonDataPool<DplPlayer>.Instance;
                            // With param 0, equipment is not taken here; only the pick UI for this
                            // element opens.
                            if (input.param == 0)//p1还是p2 影响换装到第几格
                            {
                                PickEquipUI.OpenWith(id);
                            }
                            // endless discard
                            else if (input.param == -1 && item.cfg.discard == 1)
                            {
                                // discard item for currency
                                needRemove = true;
                                // Discard gives the player a prop with config id 1 and amount
                                // equal to the item's sell price, instead of the equipment itself.
                                playerData.AddEndlessPickItem(this.item);
                                AbsItem propItem = AbsItem.Create<Prop>(1, this.item.SellPrice);
                                playerData.AddItem(propItem);
                                if (!string.IsNullOrEmpty(propItem.cfg.pick_sfx))
                                {
                                    Singleton<AudioUtil>.Instance.Play2dEffect(propItem.cfg.pick_sfx);
                                }
                            }
                            else if (input.param == -2)
                            {
                                // endless extractor
                                needRemove = true;
                                playerData.AddEndlessPickItem(this.item);
                                // Extractor mode hands the item to the player's extractor and does
                                // not add it to the inventory.
                                playerData.Extractor(this.item);
                            }
                        }
                        else
                        {
                            // Non-equipment items are applied straight away, but only for param 0.
                            if (input.param == 0)
                            {
                                needRemove = true;
                                ApplyItem();
                            }
                        }
                    }
                    break;
                case InputType.PICK:
                    {
                        if (needRemove)
                        {
                            return;
                        }
                        needRemove = true;
                        var playerData = SingletonDataPool<DplPlayer>.Instance;
                        // When AddPickedItemNum returns false, a copy of the item is appended to
                        // listMapPickedItem.
                        if (!Singleton<LogicScene>.Instance.AddPickedItemNum(item))
                        {
                            Singleton<LogicScene>.Instance.listMapPickedItem.Add(item.Copy());
                        }
                        playerData.AddEndlessPickItem(item);
                        playerData.AddItem(item);
                        Equipment equipment = item as Equipment;
                        // The item now belongs to the player data, so the field is cleared before
                        // Recycle could put it into the shared cache.
                        item = null;
                        if (equipment != null)
                        {
                            if (input.param >= 0)
                            {
                                // Equipment with a sub type goes to the slot chosen by the input;
                                // otherwise its config slot is used. A negative param equips
                                // nothing.
                                int slot = equipment.cfgequip.sub_type > 0 ? input.param : equipment.cfgequip.slot;
                                playerData.WormEquip(slot, equipment.id);
                            }
                        }
                        if (!string.IsNullOrEmpty(cfgitem.pick_sfx))
                        {
                            Singleton<AudioUtil>.Instance.Play2dEffect(cfgitem.pick_sfx);
                        }
                    }
                    break;
                case InputType.MARK_EQUIP:
                    {
                        if (needRemove)
                        {
                            return;
                        }
                        needRemove = true;
                        var playerData = SingletonDataPool<DplPlayer>.Instance;
                        if (!Singleton<LogicScene>.Instance.AddPickedItemNum(item))
                        {
                            Singleton<LogicScene>.Instance.listMapPickedItem.Add(item.Copy());
                        }
                        playerData.AddEndlessPickItem(item);
                        playerData.AddItem(item);
                        Equipment equipment = item as Equipment;
                        // Same as PICK, except the equipment is marked before it is handed over.
                        if (equipment != null) equipment.mark = true;
                        item = null;
                        if (equipment != null)
                        {
                            if (input.param >= 0)
                            {
                                int slot = equipment.cfgequip.sub_type > 0 ? input.param : equipment.cfgequip.slot;
                                playerData.WormEquip(slot, equipment.id);
                            }
                        }
                        if (!string.IsNullOrEmpty(cfgitem.pick_sfx))
                        {
                            Singleton<AudioUtil>.Instance.Play2dEffect(cfgitem.pick_sfx);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 隐藏开关
        /// </summary>
        public void SwitchHide()
        {
            if (needRemove)
            {
                return;
            }
            // Hiding makes the item non-interactable. An item already taken cannot be toggled.
            hide = !hide;
            SetChangeFlag(ElementChangeFlag.StateChange);
        }

        public void ApplyItem()
        {
            DplPlayer playerData = SingletonDataPool<DplPlayer>.Instance;
            // Same hand-over as PICK, without equipping. The interaction branch sets needRemove
            // before calling this.
            if (!Singleton<LogicScene>.Instance.AddPickedItemNum(item))
            {
                Singleton<LogicScene>.Instance.listMapPickedItem.Add(item.Copy());
            }
            playerData.AddEndlessPickItem(item);
            playerData.AddItem(item);
            item = null;
            if (!string.IsNullOrEmpty(cfgitem.pick_sfx))
            {
                Singleton<AudioUtil>.Instance.Play2dEffect(cfgitem.pick_sfx);
            }
        }

        public override VInt2 pos
        {
            get => base.pos;
            set
            {
                base.pos = value;
                // Setting pos starts the default behavior if none is running; that is the drop
                // behavior when isDroping is set.
                if (currBehavior == null)
                {
                    this.SetCurrBehavior(this.GetDefaultBehavior(), false);
                }
                VInt2 downPos = pos + VInt2.down * 2000;
                // Casts 2000 units downward. On a hit, landPos becomes the collision point;
                // otherwise landPos keeps its old value.
                if (Singleton<MapManager>.Instance.CheckCollide(pos, VInt2.one, downPos, out downPos, false))// 掉落获取下落距离
                {
                    this.landPos = downPos;
                }
            }
        }
        public override void Recycle()
        {
            base.Recycle();
            this.cfgitem = null;
            if (item != null)
            {
                AbsItem.listCache.Add(item);
            }
            item = null;
            hide = false;
            isDroping = false;
        }

        public override BaseBehavior GetDefaultBehavior()
        {
            // Only a dropping item has a behavior; a resting item has none.
            if (isDroping)
            {
                if (dropPos == VInt2.zero)
                {
                    dropPos = this.pos + VInt2.up * 1000;
                }
                return BaseBehavior.Create<BhvItem>(this);
            }
            return null;
        }
    }
}
