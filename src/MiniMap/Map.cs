/*
 * Builds and maintains a minimap for the current scene as three render textures. mapRT holds
 * terrain drawn from each room's collision grid, maskRT the explored area stamped around the
 * player, and iconRT pin icons for scene elements. InitMap sizes the textures from MapMgr's map
 * bounds at four pixels per map unit, draws every room and replays the saved mask points;
 * DrawSideRoom later draws the rooms found around the player. UpdateMap syncs the element list
 * saved in the player's MiniMapData with LogicScene's elements, and UpdateIconTexture stamps the
 * resulting pins. InitIcons has to run before InitMap, which clears the pin data InitIcons
 * creates.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using Scene;

namespace MiniMap
{
    // 地图管理器类，负责客户端/服务器端的地图渲染和数据维护
    public class Map : Singleton<Map>
    {
        /// <summary>
        /// Colour for platform cells; DrawPixel also uses it for ladder cells. Its 0.3 alpha lets
        /// the room fill show through.
        /// </summary>
        private static Color PlatformColor = new Color(0.89f, 0.89f, 0.9f, 0.3f);
        /// <summary>
        /// Colour for interior and edge cells of solid ground; InitMap also fills the whole map
        /// texture with it before rooms are drawn.
        /// </summary>
        private static Color InterBlockColor = new Color(0.16f, 0.15f, 0.17f, 1);
        /// <summary>
        /// Colour for solid cells that are not counted as interior.
        /// </summary>
        private static Color BlockColor = new Color(0.89f, 0.89f, 0.9f);
        //客户端采用这套方式绘制地图
        public int[] startPos = new int[2];
        // 玩家位置
        public VInt2 playerPos;

        // Y轴坐标偏移量
        private int offsetY;

        /// <summary>
        /// 图标数据数组，记录所有可用图标的信息。
        /// </summary>
        public IconSize[] icons;

        // 当前房间
        private Room curRoom;

        // 侧边房间数组
        private Room[] sideRoom;

        // 是否暂停渲染
        public bool pause;

        // 初始化完成回调
        private Action initOver;

        // 初始化标志
        private bool init;

        // 图标纹理数组
        private Texture2DArray iconArray;

        // 图标固定纹理数据数组
        private TextureUtil.PinTextureData[] iconPinTextureData;
        /// <summary>
        /// Mask of the explored area, at four pixels per map unit like the other two textures;
        /// UpdateMaskTexture stamps the mask image into it.
        /// </summary>
        public RenderTexture maskRT;
        /// <summary>
        /// Terrain texture: a base colour fill, then a darker rectangle per room, then one small
        /// square per collision cell.
        /// </summary>
        public RenderTexture mapRT;
        /// <summary>
        /// Target for pin icons, redrawn by UpdateIconTexture from iconPinTextureData.
        /// </summary>
        public RenderTexture iconRT;
        /// <summary>
        /// Scratch value reused by UpdateActor for an element's map-relative position.
        /// </summary>
        VInt2 tempVInt2 = VInt2.zero;
        /// <summary>
        /// Indexed by ElementType value; each list holds the ids of minimap configs whose type
        /// equals that index.
        /// </summary>
        private List<List<int>> etCache;
        /// <summary>
        /// Makes one empty list per ElementType name, so a list index equals the enum value only
        /// while the values run from zero without gaps. Configs with type 0 are left out. icons
        /// gets one slot per config, so once any config exists a later InitIcons call returns
        /// early.
        /// </summary>
        private void InitETCache()
        {
            ElementType et = ElementType.Unknown;
            etCache = new List<List<int>>(Enum.GetNames(et.GetType()).Length);
            for (int i = 0; i < Enum.GetNames(et.GetType()).Length; i++)
            {
                etCache.Add(new List<int>());
            }

            Cfgminimap[] cs = Cfgminimap.GetAll();
            foreach (var c in cs)
            {
                if (c.type == 0) continue;
                // A config type outside the enum's range throws here.
                etCache[c.type].Add(c.id);
            }

            icons = new IconSize[cs.Length];
        }
        /// <summary>
        /// Set false while a drawing batch runs and true when it ends; each batch queued by
        /// DrawMapTexture is passed a check of this flag.
        /// </summary>
        private bool drawOver;

        /// <summary>
        /// 获取当前玩家所在的房间。
        /// </summary>
        /// <returns>当前房间对象。</returns>
        public Room GetCurRoom()
        {
            // Looks up the room under the local player's position; outside every room it falls
            // back to the first loaded room.
            Room room = MapMgr.Instance.getPointRoom(LogicScene.Instance.self.pos);

            if (room == null)
            {
                room = MapMgr.Instance.curRooms[0];
            }

            return room;
        }



        /// <summary>
        /// 设置初始化完成后的回调处理。
        /// </summary>
        /// <param name="action">初始化完成后的回调委托。</param>
        public void InitOver(Action action)
        {
            // Only one callback is kept, and a later call replaces it. GetMapTexture invokes it
            // once after each InitMap.
            initOver = action;
        }



        /// <summary>
        /// 绘制侧边房间
        /// </summary>
        public void DrawSideRoom()
        {
            // A paused map draws nothing and leaves curRoom unchanged, so CheckRoomChange keeps
            // reporting the change.
            if (pause)
            {
                return;
            }
            // Refreshes curRoom, which CheckRoomChange compares against. The side slots come from
            // the last FindSideRoom call.
            curRoom = GetCurRoom();

            if (curRoom == null)
            {
                return;
            }

            if (MapMgr.Instance.curRooms == null)
            {
                return;
            }

            // sideRoom is created by InitMap, so InitMap must have run. DrawMapTexture skips empty
            // slots and rooms already rendered.
            foreach (var room in sideRoom)
            {
                DrawMapTexture(room);
            }
        }



        /// <summary>
        /// 查找当前房间周边的房间。
        /// </summary>
        /// <param name="curRoom">当前房间。</param>
        /// <param name="skipRendered">是否跳过已渲染房间（默认为 true）。</param>
        /// <returns>如果找到侧边房间则返回 true，否则返回 false。</returns>
        private bool FindSideRoom(Room curRoom, bool skipRendered = true)
        {
            // Strip to the right of the room, starting one unit inside its right edge and reaching
            // ten units past it; a candidate is tested by its own position. Example: a room at
            // (0,0) of size 20x10 gives x from 19 up to 30 and y from 0 up to 10, so a room at
            // (25,3) counts as the right neighbour.
            Rect rect1 = new Rect(
                curRoom._intPosition.vec2 + (Vector2.right * curRoom._intBorderSize.vec2.x) + Vector2.left,
                new Vector2(11, curRoom._intBorderSize.vec2.y)
            );

            // Strip to the left of the room, ten units outside and one unit inside its left edge.
            // A candidate is tested by its right edge, at its own Y.
            Rect rect2 = new Rect(
                curRoom._intPosition.vec2 + (Vector2.left * 10),
                new Vector2(11, curRoom._intBorderSize.vec2.y)
            );

            // Strip above the room, one unit inside its top edge and ten beyond it; a candidate is
            // tested by its own position, as for the right strip.
            Rect rect3 = new Rect(
                curRoom._intPosition.vec2 + (Vector2.up * curRoom._intBorderSize.vec2.y) +
                Vector2.down,
                new Vector2(curRoom._intBorderSize.vec2.x, 11)
            );

            // Strip below the room, reaching ten units down and one unit into the room. A
            // candidate is tested by its top edge, at its own X.
            Rect rect4 = new Rect(
                curRoom._intPosition.vec2 + (Vector2.down * 10),
                new Vector2(curRoom._intBorderSize.vec2.x, 11)
            );

            // Becomes true only when some slot receives a room it did not already hold, so an
            // unchanged neighbourhood returns false even when rooms are adjacent.
            bool found = false;
            foreach (var tempRoom in MapMgr.Instance.curRooms)
            {
                // With skipRendered, rooms already listed in rendeedMap are ignored, the current
                // room included.
                if (skipRendered && SingletonDataPool<DplPlayer>.Instance.MiniMapData.rendeedMap.Any(x => x == tempRoom._roomIdx))
                {
                    continue;
                }

                // Slot 4 holds the room itself. Slots 0 to 3 hold left, up, right and down; the
                // checks below run in that order, and a room fills only the first slot it matches.
                // A slot keeps its last room when nothing new matches.
                if (tempRoom._roomIdx == curRoom._roomIdx && sideRoom[4] != tempRoom)
                {
                    sideRoom[4] = tempRoom;
                    found = true;
                    continue;
                }

                // 左侧房间
                Vector2 point = new Vector2(tempRoom._intPosition.vec2.x, tempRoom._intPosition.vec2.y) + Vector2.right * tempRoom._intBorderSize.vec2.x;
                if (rect2.Contains(point))
                {
                    if (sideRoom[0] == null || sideRoom[0]._roomIdx != tempRoom._roomIdx)
                    {
                        found = true;
                        sideRoom[0] = tempRoom;
                    }
                }
                // 上方房间
                else if (rect3.Contains(tempRoom._intPosition.vec2))
                {
                    if (sideRoom[1] == null || sideRoom[1]._roomIdx != tempRoom._roomIdx)
                    {
                        found = true;
                        sideRoom[1] = tempRoom;
                    }
                }
                // 右侧房间
                else if (rect1.Contains(tempRoom._intPosition.vec2))
                {
                    if (sideRoom[2] == null || sideRoom[2]._roomIdx != tempRoom._roomIdx)
                    {
                        found = true;
                        sideRoom[2] = tempRoom;
                    }
                }
                else
                {
                    // 下方房间
                    point = new Vector2(tempRoom._intPosition.vec2.x, tempRoom._intPosition.vec2.y + tempRoom._intBorderSize.vec2.y);
                    if (rect4.Contains(point))
                    {
                        if (sideRoom[3] == null || sideRoom[3]._roomIdx != tempRoom._roomIdx)
                        {
                            found = true;
                            sideRoom[3] = tempRoom;
                        }
                    }
                }
            }

            return found;
        }



        /// <summary>
        /// 重置侧边房间数组。
        /// </summary>
        private void CleanSideRoom()
        {
            // Empties all five slots, so the next FindSideRoom call reports every neighbour as
            // new.
            System.Array.Fill(sideRoom, null);
        }



        /// <summary>
        /// 查找当前房间周边的房间列表。
        /// </summary>
        /// <returns>如果存在侧边房间则返回 true，否则返回 false。</returns>
        public bool FindSideRoom()
        {
            // Also caches the room in curRoom, which CheckRoomChange compares with.
            curRoom = GetCurRoom();
            return FindSideRoom(curRoom, true);
        }



        /// <summary>
        /// 检查是否有房间发生了变化。
        /// </summary>
        /// <returns>如果房间发生变化则返回 true，否则返回 false。</returns>
        public bool CheckRoomChange()
        {
            // Compares by reference with the room cached by the last DrawSideRoom or FindSideRoom
            // call. This method does not update that cache, so it keeps returning true until one
            // of those runs.
            Room currentRoom = GetCurRoom();

            if (currentRoom == null)
            {
                return false;
            }

            return curRoom != currentRoom;
        }



        /// <summary>
        /// 创建新地图，初始化纹理和地图碰撞，并切割渲染
        /// </summary>
        public void InitMap()
        {
            // Cleared so that GetMapTexture fires the init callback again the next time the map
            // texture is requested.
            init = false;

            int width = (int)MapMgr.Instance.mapSize.x;
            int height = (int)MapMgr.Instance.mapSize.y;

            // Map-space origin; DrawMapTexture, CreateActor and UpdateActor subtract it to get
            // texture-relative coordinates.
            startPos = new int[] { (int)MapMgr.Instance.minX, (int)MapMgr.Instance.minY };

            drawOver = true;
            // An empty map size returns before anything is cleared or created, keeping the earlier
            // textures and data.
            if (height == 0 || width == 0)
            {
                Debug.LogError("地图大小为0，没有正常加载地图，请刷新地图目录");
                return;
            }

            // Keeps each pin group but drops its positions, so the previous map's icons vanish
            // until UpdatePinPos refills them. iconPinTextureData must already exist from
            // InitIcons.
            for (int i = 0; i < iconPinTextureData.Length; i++)
            {
                var temp = iconPinTextureData[i];
                ArrayUtil.Clear(ref temp.pos);
                temp.posCount = 0;
                iconPinTextureData[i] = temp;
            }

            // Forgets which rooms were drawn, so DrawMapTexture draws every room again.
            ArrayUtil.Clear(ref SingletonDataPool<DplPlayer>.Instance.MiniMapData.rendeedMap);

            if (iconRT != null) iconRT.Release();
            if (maskRT != null) maskRT.Release();
            if (mapRT != null) mapRT.Release();

            // Four texture pixels per map unit: a 50x30 map gives 200x120 textures.
            iconRT = Singleton<TextureUtil>.Instance.CreateRenderTexture(width * 4, height * 4);
            iconRT.filterMode = FilterMode.Point;

            maskRT = Singleton<TextureUtil>.Instance.CreateRenderTexture(width * 4, height * 4);
            mapRT = Singleton<TextureUtil>.Instance.CreateRenderTexture(width * 4, height * 4);

            // Five slots: left, up, right, down and the room itself, filled by FindSideRoom.
            sideRoom = new Room[5];
            mapRT.filterMode = FilterMode.Point;

            Singleton<TextureUtil>.Instance.FillRenderTextureByOneColor(
                mapRT,
                InterBlockColor,
                new int[] { 0, 0, mapRT.width * 4, mapRT.height * 4 }
            );

            float offsetX = 0;
            float offsetY = 0;

            // 计算地图边界偏移
            if (MapMgr.Instance.minX < 0)
            {
                // Moves the map minimum to the texture origin: a minX of -10 gives offsetX 10.
                offsetX = -MapMgr.Instance.minX;
            }
            else
            {
                offsetX = -MapMgr.Instance.minX;
            }

            if (MapMgr.Instance.minY < 0)
            {
                offsetY = -MapMgr.Instance.minY;
            }
            else
            {
                offsetY = -MapMgr.Instance.minY;
            }

            // Each room is painted as a darker rectangle first, and its cells are then drawn over
            // it in batches.
            foreach (var room in MapMgr.Instance.curRooms)
            {
                Vector2[] positions = room.getCornerPosition();
                Vector2 otherBorder = Vector2.zero;

                // 如果存在侧边房间，更新 otherBorder
                if (FindSideRoom(room, false))
                {
                    // FindSideRoom is called without skipping rendered rooms, and its slots are
                    // not cleared between rooms, so values can carry over from earlier rooms. A
                    // missing right or upper neighbour trims the rectangle by one unit on that
                    // side.
                    otherBorder = new Vector2(
                        sideRoom[2] == null ? -1 : 0,
                        sideRoom[1] == null ? -1 : 0
                    );
                }

                // The rectangle is passed as two corners in texture pixels and is widened by one
                // unit on the left and on the right. Example: corner x 5, offsetX 10, width 20 and
                // otherBorder.x 0 give x from 56 to 144.
                float x = positions[0].x;
                float y = positions[0].y;

                // 填充纹理
                Singleton<TextureUtil>.Instance.FillRenderTextureByOneColor(
                    mapRT,
                    new Color(0.23f, 0.22f, 0.3f),
                    new int[]
                    {
                        (int)((x + offsetX - 1) * 4),
                        (int)((y + offsetY) * 4),
                        (int)(room._borderSize.x + otherBorder.x + x + offsetX + 1) * 4,
                        (int)(room._borderSize.y + otherBorder.y + y + offsetY + 1) * 4
                    }
                );

                // 绘制地图纹理
                DrawMapTexture(room);
            }

            // Replays the saved explored points. They are passed as arguments, so they are stamped
            // without being recorded a second time.
            foreach (int[] maskp in SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskData)
            {
                UpdateMaskTexture(maskp);
            }
        }



        /// <summary>
        /// 绘制房间的地图纹理
        /// </summary>
        /// <param name="curRoom">要绘制的房间。</param>
        public void DrawMapTexture(Room curRoom)
        {
            // minY in thousandths, matching the fixed-point world positions of the grid cells used
            // below.
            offsetY = (int)(MapMgr.Instance.minY * 1000);

            if (curRoom == null)
            {
                return;
            }

            // 如果当前房间已经渲染过，则跳过绘制
            foreach (int room in SingletonDataPool<DplPlayer>.Instance.MiniMapData.rendeedMap)
            {
                // A room found in rendeedMap has already been drawn since the last InitMap.
                if (curRoom._roomIdx == room)
                {
                    return;
                }
            }

            float borderSizeX = curRoom._intBorderSize.GetEditorValue().x;
            float borderSizeY = curRoom._intBorderSize.GetEditorValue().y;

            // grid, index and the room are captured by every batch closure below, so each batch
            // continues from where the previous one stopped.
            var grid = curRoom.getCollideGrids();
            int index = 0;

            // 分帧逐格绘制房间地图
            int frameForCount = 100;
            // Cells are drawn 100 per batch, and count/100 plus one batches are queued. Example:
            // 250 cells give drawCount 2 and three batches of 100, 100 and 50; 200 cells also give
            // three batches, the last of which ends at once.
            int drawCount = grid.Count / (frameForCount == 0 ? 1 : frameForCount);

            for (uint i = 0; i <= drawCount; i++)
            {
                // Each batch is queued through TimerUtil together with a check of drawOver rather
                // than run here. The room is added to rendeedMap right after queuing, before any
                // batch has run.
                TimerUtil.AddSpecialAction(() =>
                {
                    // Marks a batch as in progress; both exit paths set the flag back to true.
                    drawOver = false;
                    for (int j = 0; j < frameForCount; j++)
                    {
                        if (index >= grid.Count)
                        {
                            drawOver = true;
                            return;
                        }

                        var g = grid[index];
                        int px = g.pos.x;
                        int py = g.pos.y;
                        // Cell position relative to the room origin, in the same thousandths as
                        // wpos.
                        int bwxcx = g.wpos.x - curRoom._intPosition.x;
                        int bwycy = g.wpos.y - curRoom._intPosition.y;

                        int offX = 0, offY = 0, id = -1;

                        // 辅助函数：获取指定偏移处的地面数据
                        byte[] GetBlockInfo(int offsetX = 0, int offsetY = 0)
                        {
                            // Neighbour offsets are in cells and are scaled by 1000 to the grid's
                            // fixed-point units. A negative id means the point lies outside the
                            // room, which yields null. The outer offX, offY and id are overwritten
                            // on each call.
                            offX = offsetX * 1000;
                            offY = offsetY * 1000;
                            id = curRoom.getCoordidByPosValue(bwxcx + offX, bwycy + offY);
                            if (id >= 0)
                            {
                                return LdtkMap.Tools.getGroundInfo(curRoom._groundIntGrids[id]);
                            }

                            return null;
                        }

                        // 辅助函数：判断指定偏移处是否为块状表格
                        bool IsBlockAt(int offsetX = 0, int offsetY = 0)
                        {
                            return LdtkMap.Tools.isBlock(GetBlockInfo(offsetX, offsetY));
                        }

                        // 辅助函数：判断指定偏移处是否为梯子
                        bool IsLadderAt(int offsetX = 0, int offsetY = 0)
                        {
                            return LdtkMap.Tools.isLadder(GetBlockInfo(offsetX, offsetY));
                        }

                        // Block tests on the four side neighbours, with up as +1 in y.
                        bool left = IsBlockAt(-1, 0);
                        bool right = IsBlockAt(1, 0);
                        bool up = IsBlockAt(0, 1);
                        bool down = IsBlockAt(0, -1);

                        bool isInterblock = false;
                        // A cell counts as interior only when all eight neighbours are solid.
                        if (left && right && up && down)
                        {
                            isInterblock = true;
                            // 进一步确认四角是否也是实心
                            if (!IsBlockAt(1, 1) || !IsBlockAt(1, -1) || !IsBlockAt(-1, -1) || !IsBlockAt(-1, 1))
                                isInterblock = false;
                        }

                        // Texture cell coordinates: x subtracts startPos[0] after dividing, while
                        // y subtracts minY before dividing. Example: minY -5 and wpos.y 3000 give
                        // cy 8.
                        int cx = g.wpos.x / 1000;
                        int cy = (g.wpos.y - offsetY) / 1000;
                        cx -= startPos[0];

                        // Cells on the room's border are forced to interior before the one-sided
                        // checks below.
                        if (px + 1 == borderSizeX) isInterblock = true;
                        if (py + 1 == borderSizeY) isInterblock = true;
                        if (px == 0) isInterblock = true;
                        if (py == 0) isInterblock = true;

                        // On inner rows, a cell with solid ground only above or only below is
                        // drawn in the block colour; on the top and bottom rows the same is done
                        // for ground only to the left or right.
                        if (py + 1 != borderSizeY && py != 0)
                        {
                            if (up && !down) isInterblock = false;
                            if (down && !up) isInterblock = false;
                        }
                        else
                        {
                            if (left && !right) isInterblock = false;
                            if (right && !left) isInterblock = false;
                        }

                        // The four room corners are always drawn as interior.
                        if (py == 0 && px == 0) isInterblock = true;
                        if (px == 0 && py + 1 == borderSizeY) isInterblock = true;
                        if (px + 1 == borderSizeX && py == 0) isInterblock = true;
                        if (px + 1 == borderSizeX && py + 1 == borderSizeY) isInterblock = true;

                        // Ladders and platforms take precedence over the block tests. The upward
                        // ladder run is counted from the cell itself, and only odd counts are
                        // drawn, so every other rung shows. A ladder four cells tall is drawn at
                        // its second and fourth cells from the bottom.
                        if (LdtkMap.Tools.isLadder(g.val))
                        {
                            // 统计向上连续的梯子格数，隔格绘制
                            int ladderCount = 0;
                            while (IsLadderAt(0, ladderCount))
                            {
                                ladderCount++;
                            }

                            if (ladderCount % 2 != 0)
                            {
                                DrawPixel(MapPixelType.Ladder, cx, cy, 4);
                            }
                        }
                        else if (LdtkMap.Tools.isPlatform(g.val))
                        {
                            DrawPixel(MapPixelType.Platform, cx, cy, 4);
                        }
                        else if (isInterblock)
                        {
                            DrawPixel(MapPixelType.InterBlock, cx, cy, 4);
                            // Interior cells in the room's left column are also drawn one cell
                            // further left, covering the column the room rectangle was widened by.
                            if (px == 0)
                                DrawPixel(MapPixelType.InterBlock, cx - 1, cy, 4);
                        }
                        else
                        {
                            DrawPixel(MapPixelType.Block, cx, cy, 4);
                        }

                        index++;
                    }

                    drawOver = true;
                }, () => drawOver);
            }

            // 标记房间地图已经渲染
            ArrayUtil.Add(ref SingletonDataPool<DplPlayer>.Instance.MiniMapData.rendeedMap, curRoom._roomIdx);
        }



        /// <summary>
        /// 绘制地图上的像素。
        /// </summary>
        /// <param name="type">像素类型。</param>
        /// <param name="x">X坐标。</param>
        /// <param name="y">Y坐标。</param>
        /// <param name="size">像素大小（默认 4）。</param>
        private void DrawPixel(MapPixelType type, int x, int y, int size = 4)
        {
            // Types without a case, such as None, fall back to the block colour.
            Color color = BlockColor;

            switch (type)
            {
                case MapPixelType.Block:
                    color = BlockColor;
                    break;
                case MapPixelType.InterBlock:
                    color = InterBlockColor;
                    break;
                case MapPixelType.Platform:
                    color = PlatformColor;
                    break;
                case MapPixelType.Ladder:
                    color = PlatformColor;
                    break;
                case MapPixelType.Test:
                    color = Color.red;
                    break;
            }

            // Cell coordinates are scaled by four to texture pixels; size is passed through, and
            // every call here uses 4.
            Singleton<TextureUtil>.Instance.DrawPixelTexture(mapRT, color, new Vector4(x * 4, y * 4), size);
        }



        /// <summary>
        /// 获取图标列表。
        /// </summary>
        /// <returns>包含图标 ID 的列表。</returns>
        public List<int> GetIconIDs()
        {
            // Only groups with posCount above zero are listed, in pin data order.
            List<int> tempIcon = new List<int>();

            foreach (var icon in iconPinTextureData)
            {
                if (icon.posCount > 0)
                {
                    // Icon 16 is reported as 14, and 20 as 19, unless that id is already listed;
                    // in that case 16 or 20 itself is added.
                    if (icon.icon == 16 && !tempIcon.Contains(14))
                    {
                        tempIcon.Add(14);
                    }
                    else if (icon.icon == 20 && !tempIcon.Contains(19))
                    {
                        tempIcon.Add(19);
                    }
                    else
                    {
                        tempIcon.Add(icon.icon);
                    }
                }
            }

            return tempIcon;
        }



        /// <summary>
        /// 初始化图标数据。
        /// </summary>
        public void InitIcons()
        {
            // icons is allocated by InitETCache, so once any config exists this runs only once.
            if (icons?.Length > 0)
            {
                return;
            }

            InitETCache();

            iconPinTextureData = System.Array.Empty<TextureUtil.PinTextureData>();
            Cfgminimap[] tempCfg = Cfgminimap.GetAll();
            // Slot 0 and each config id's slot get the error texture first, so config ids must lie
            // within 0 to the config count or the write throws. Type 0 configs and configs whose
            // sprite fails to load keep the error texture.
            Texture2D[] tempTextures = new Texture2D[tempCfg.Length + 1];

            Texture2D errorTex = ResCenter.Instance.Load<Texture2D>("ui/atlas/Map/icon_error.png");
            tempTextures[0] = errorTex;
            //生成sprite到图片
            for (int i = 0; i < tempCfg.Length; i++)
            {
                Cfgminimap cfg = tempCfg[i];

                tempTextures[cfg.id] = errorTex;

                if (cfg.type == 0)
                {
                    continue;
                }

                Sprite sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);

                if (sprite == null)
                {
                    continue;
                }

                // icons is indexed by the config's position in the list, while tempTextures is
                // indexed by its id.
                icons[i] = new IconSize()
                {
                    width = sprite.texture.width,
                    height = sprite.texture.height
                };

                // One pin group per loaded config sprite, sized from its texture.
                ArrayUtil.Add(ref iconPinTextureData, Singleton<TextureUtil>.Instance.CreatePinData(cfg.id, sprite.texture.width, sprite.texture.height));
                tempTextures[cfg.id] = sprite.texture;
            }

            // Groups are ordered by config layer, ascending, which sets the order in which
            // PinTexture receives them.
            Array.Sort(iconPinTextureData, (x, y) =>
            {
                return Cfgminimap.Get(x.icon).layer - Cfgminimap.Get(y.icon).layer;
            });
            //生成sprite对应的纹理数组
            iconArray = Singleton<TextureUtil>.Instance.CreateTexture2DArray(tempTextures, 40, 40);
        }



        /// <summary>
        /// 更新地图数据，主要是围绕玩家周围的怪物、可交互物以及出口信息
        /// </summary>
        public void UpdateMap()
        {
            MiniMapData minimapData = SingletonDataPool<DplPlayer>.Instance.MiniMapData;
            LogicScene logicScene = LogicScene.Instance;

            IconsPos[] tempAdd = System.Array.Empty<IconsPos>();
            TextureUtil.PinTextureData[] iconPinTextureDataAdd = System.Array.Empty<TextureUtil.PinTextureData>();

            int addCnt = 0;
            int elementCnt = 0;
            bool isExist = false;
            //移除逻辑场景中不存在的元素
            for (int i = 0; i < minimapData.poss.Length; i++)
            {
                // Entries whose element has left the scene are not removed, only set to None, so
                // UpdatePinPos no longer counts them under their old icon.
                bool exist = false;
                for (int j = 0; j < logicScene.listElementCount; j++)
                {
                    if (minimapData.poss[i].id == logicScene.listElement[j].id)
                    {
                        exist = true;
                        break;
                    }
                }

                if (!exist)
                {
                    minimapData.poss[i].type = MapPixelType.None;
                }
            }

            // Holds the array as it was before new entries are appended; new elements are matched
            // against it.
            var posCache = minimapData.poss;
            //更新逻辑场景元素
            for (int i = 0; i < logicScene.listElementCount; i++)
            {
                BaseLgcElement element = logicScene.listElement[i];
                isExist = false;

                //在小地图存在，则更新小地图数据
                for (int j = 0; j < posCache.Length; j++)
                {
                    if (posCache[j].id == element.id)
                    {
                        isExist = true;
                        break;
                    }
                }

                // Known elements are updated in place. Unknown ones get a new entry unless
                // CreateActor rejects them with id -1.
                if (isExist)
                {
                    UpdateActor(element);
                    continue;
                }

                //在小地图不存在，则创建小地图数据
                IconsPos temp = CreateActor(element);
                if (temp.id == -1)
                {
                    continue;
                }

                //如果小地图元素数量超过缓存数量，扩容
                if (addCnt >= tempAdd.Length)
                {
                    // The pending arrays grow twenty slots at a time and are trimmed to their used
                    // length after the loop.
                    System.Array.Resize(ref tempAdd, tempAdd.Length + 20);
                }

                if (elementCnt >= iconPinTextureDataAdd.Length)
                {
                    System.Array.Resize(ref iconPinTextureDataAdd, iconPinTextureDataAdd.Length + 20);
                }

                tempAdd[addCnt] = temp;
                //更新图片显示坐标
                float x = element.pos.vec2.x * 4;
                float z = element.pos.vec2.y * 4;

                bool findIcon = false;
                // The position joins an existing icon group when one has this type; a pending
                // group from this call is checked too. Only when neither matches is a new group
                // made, sized from icons.
                for (int j = 0; j < iconPinTextureData.Length; j++)
                {
                    if (iconPinTextureData[j].icon == (int)temp.type)
                    {
                        ArrayUtil.Add(ref iconPinTextureData[j].pos, new float[] { x, z });
                        findIcon = true;
                        break;
                    }
                }

                for (int j = 0; j < iconPinTextureDataAdd.Length; j++)
                {
                    if (iconPinTextureDataAdd[j].icon == (int)temp.type)
                    {
                        ArrayUtil.Add(ref iconPinTextureDataAdd[j].pos, new float[] { x, z });
                        findIcon = true;
                        break;
                    }
                }

                if (!findIcon)
                {
                    IconSize size = icons[temp.icon];
                    TextureUtil.PinTextureData data =
                        Singleton<TextureUtil>.Instance.CreatePinData(temp.icon, size.width, size.height);
                    ArrayUtil.Add(ref data.pos, new float[] { x, z });
                    iconPinTextureDataAdd[elementCnt] = data;
                    elementCnt++;
                }
                addCnt++;
            }
            System.Array.Resize(ref tempAdd, addCnt);
            System.Array.Resize(ref iconPinTextureDataAdd, elementCnt);

            // Appended only when something new was created.
            if (addCnt > 0)
            {
                ArrayUtil.Add(ref SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss, tempAdd);
                ArrayUtil.Add(ref iconPinTextureData, iconPinTextureDataAdd);
            }

            // Rewrites every group's positions from the saved entries, replacing those added
            // above.
            UpdatePinPos();
        }



        /// <summary>
        /// 更新所有小地图图钉的位置信息。
        /// </summary>
        private void UpdatePinPos()
        {
            IconsPos[] tempCache = SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss;

            if (iconPinTextureData.Length == 0)
            {
                return;
            }

            // Each group collects, in order, the positions of every saved entry whose type equals
            // its icon id, stored as x,z pairs starting at twice the match count. The pos array
            // grows as needed but never shrinks; posCount marks how many pairs are current.
            // Example: three matches fill indices 0 to 5 and set posCount to 3.
            for (int i = 0; i < iconPinTextureData.Length; i++)
            {
                TextureUtil.PinTextureData tempPin = iconPinTextureData[i];
                int type = tempPin.icon;
                int iconSize = 0;

                // 遍历小地图点位数据，查找与当前图钉匹配的点位信息
                foreach (var iconsPos in tempCache)
                {
                    if ((int)iconsPos.type == type)
                    {
                        // Saved positions are scaled by four here as well.
                        float x = iconsPos.pos.vec2.x * 4;
                        float z = iconsPos.pos.vec2.y * 4;

                        // 计算当前图钉的数据索引
                        int num = iconSize * 2;

                        // 若数组长度不足，则扩容并添加新的坐标点
                        if (tempPin.pos.Length <= num + 1)
                        {
                            ArrayUtil.Add(ref iconPinTextureData[i].pos, new float[] { x, z });
                        }
                        else
                        {
                            // 否则直接更新已有坐标
                            iconPinTextureData[i].pos[num] = x;
                            iconPinTextureData[i].pos[num + 1] = z;
                        }

                        // 增加已匹配的小地图点位计数
                        iconSize++;
                    }
                }

                // 更新图钉实际包含的小地图点位数量
                iconPinTextureData[i].posCount = iconSize;
            }
        }



        /// <summary>
        /// 更新指定逻辑场景元素的小地图数据
        /// </summary>
        /// <param name="ble"></param>
        private void UpdateActor(BaseLgcElement ble)
        {
            var posCache = SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss;
            if (!CanRenderer(ble) || ble == null)
            {
                return;
            }
            // Converts to whole map units relative to startPos; saved positions hold the same
            // value times 1000.
            Vector2 pos = ble.pos.vec2;

            //将逻辑场景的绝对坐标转换为地图相对坐标
            tempVInt2.x = (int)pos.x - startPos[0];
            tempVInt2.y = (int)pos.y - startPos[1];

            //数组寻址
            int index = 0;
            // Finds the saved entry with this id; index stays 0 when none matches.
            for (int i = 0; i < posCache.Length; i++)
            {
                if (posCache[i].id == ble.id)
                {
                    index = i;
                    break;
                }
            }

            // The saved position is rewritten only when its whole-unit value differs.
            if (index != -1 && posCache[index].pos / 1000 != tempVInt2)
            {
                SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[index].SetData(tempVInt2 * 1000, 2);
            }

            if (ble is LgcBox box)
            {
                // Box and supply platform icons switch with their state: state 1 gives 14 or 19,
                // and any other state gives 16 or 20.
                SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[index].type = (MapPixelType)(box.state == 1 ? 14 : 16);
                return;
            }

            if (ble is LgcSupplyPlatform sp)
            {
                SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[index].type = (MapPixelType)(sp.state == 1 ? 19 : 20);
                return;
            }

            if (ble is LgcPortal portal)
            {
                // A completed portal is set to None, so its pin disappears.
                if (portal.state == (int)ENUM_PORTAL_STATE.Completed)
                {
                    SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[index].type = MapPixelType.None;
                }
            }
        }



        /// <summary>
        /// 判断指定逻辑基元是否可渲染。
        /// </summary>
        /// <param name="ble">逻辑基元。</param>
        /// <param name="isCreate">是否为创建阶段。</param>
        /// <returns>是否可以渲染。</returns>
        private bool CanRenderer(BaseLgcElement ble, bool isCreate = false)
        {
            if (ble == null) return false;
            switch (ble.EType)
            {
                // An NPC is shown only when its entry is first created and showSelf is
                // set. After that, updates skip it.
                case ElementType.Monster when ble is LgcMonster lm:
                    if (lm.state == (int)MonsterState.NPC)
                    {
                        if (!isCreate || !lm.showSelf) return false;
                    }
                    // Normal monsters need taskShow, must not be pending removal or dissolving,
                    // and need HP above zero; monsters in other states pass.
                    if (lm.state == (int)MonsterState.NORMAL)
                    {
                        if (!lm.taskShow || lm.needRemove || lm.dissolve > 0) return false;
                        if (lm.GetAttr((int)AttrType.HP) <= 0) return false;
                    }
                    break;
                // Monster-typed elements that are not LgcMonster pass without checks.
                case ElementType.Monster:
                    // 非 LgcMonster 类型的怪物暂不处理
                    break;
                default:
                    // 其他元素类型默认可渲染
                    break;
            }
            return true;
        }




        /// <summary>
        /// 创建并初始化小地图元素数据。
        /// </summary>
        /// <param name="ble">逻辑基元。</param>
        /// <returns>创建后的坐标数据。</returns>
        private IconsPos CreateActor(BaseLgcElement ble)
        {
            IconsPos temp;
            temp = default(IconsPos);
            //过滤无需渲染的元素
            if (!CanRenderer(ble, true))
            {
                // id -1 tells UpdateMap to skip the element.
                temp.id = -1;
                return temp;
            }

            temp.id = ble.id;
            //将逻辑场景的绝对坐标转换到小地图的坐标系
            VInt2 realPos = new VInt2((int)ble.pos.vec2.x - startPos[0], (int)ble.pos.vec2.y - startPos[1]);
            // Stored as whole map units relative to startPos, times 1000.
            temp.pos = realPos * 1000;

            if (icons == null || icons.Length == 0)
            {
                InitIcons();
            }

            int state = 0;
            //在这里修改怪，宝箱，门等图标显示
            var et = etCache[(int)ble.EType];
            // With exactly one config for this element type, that config's id is the type and no
            // state is needed.
            if (et.Count == 1)
            {
                Cfgminimap cfg = Cfgminimap.Get(et[0]);
                temp.type = (MapPixelType)cfg.id;
            }
            else
            {
                // Otherwise a state is derived per element type and matched against each config's
                // state. Boxes and supply platforms use their own state, and portals use their
                // config type.
                switch (ble.EType)
                {
                    case ElementType.Box:
                        state = (ble as LgcBox).state;
                        break;
                    case ElementType.SupplyPlatform:
                        state = (ble as LgcSupplyPlatform).state;
                        break;
                    case ElementType.Monster:
                        {
                            LgcMonster lgc = ble as LgcMonster;
                            if (lgc.state == (int)MonsterState.NPC)
                            {
                                // An NPC whose talk scene ends in a challenge event
                                // uses state 2, so it gets its own icon.
                                if (lgc.cfg.talk != 0 && Cfgcinema.Get(lgc.cfg.talk).end_event != 0 && Cfgevent.Get(Cfgcinema.Get(lgc.cfg.talk).end_event).type == ENUM_EVENT.Challenge)
                                {
                                    state = 2;
                                }
                                else
                                {
                                    state = lgc.state;
                                }
                            }
                            else
                            {
                                // Non-NPC monsters use their config type as the state.
                                state = lgc.cfg.type;
                            }
                        }
                        break;
                    case ElementType.Portal:
                        state = (ble as LgcPortal).cfg.type;
                        break;
                    // Other element types are rejected.
                    default:
                        temp.id = -1;
                        break;
                }

                // 搜索对应的图钉类型
                for (int i = 0; i < et.Count; i++)
                {
                    // The first config with a matching state wins and sets both type and icon;
                    // when none matches, the element is rejected.
                    Cfgminimap cfg = Cfgminimap.Get(et[i]);
                    if (cfg.state == state)
                    {
                        temp.type = (MapPixelType)cfg.id;
                        temp.icon = cfg.id;
                        break;
                    }
                    else
                    {
                        if (i == et.Count - 1)
                        {
                            temp.id = -1;
                        }
                    }
                }
            }

            return temp;
        }




        /// <summary>
        /// 更新图标纹理。
        /// </summary>
        public void UpdateIconTexture()
        {
            // Does nothing while paused or before InitMap has created iconRT.
            if (pause)
            {
                return;
            }

            if (iconRT == null)
            {
                return;
            }

            // Stamps each pin group's positions with that group's texture from iconArray.
            Singleton<TextureUtil>.Instance.PinTexture(iconRT, iconArray, iconPinTextureData);
        }



        /// <summary>
        /// 更新透明度蒙版纹理。
        /// </summary>
        /// <param name="pos">指定的坐标数组，若为空则使用玩家位置。</param>
        public void UpdateMaskTexture(int[] pos = null)
        {
            // Without coordinates, the player's position times four is recorded in maskData and
            // stamped. InitMap replays those records with coordinates, which only stamps them.
            // Pause is checked only on the player path.
            if (pos == null)
            {
                if (pause)
                {
                    return;
                }

                int x = playerPos.x * 4;
                int y = playerPos.y * 4;

                int[] temp = new int[] { x, y };
                SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskData.Add(temp);
                Singleton<TextureUtil>.Instance.DrawTextureBySample(maskRT, SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskImage, x, y);
                return;
            }

            Singleton<TextureUtil>.Instance.DrawTextureBySample(maskRT, SingletonDataPool<DplPlayer>.Instance.MiniMapData.maskImage, pos[0], pos[1]);
        }




        /// <summary>
        /// 获取地图纹理。
        /// </summary>
        /// <returns>地图渲染纹理。</returns>
        public RenderTexture GetMapTexture()
        {
            // Fires initOver on the first request after InitMap, and again only after the next
            // InitMap clears init.
            if (initOver != null && !init)
            {
                init = true;
                initOver();
            }

            return mapRT;
        }



        /// <summary>
        /// 销毁地图管理器数据。
        /// </summary>
        public void Destroy()
        {
            // Resets the positions and the cached room only. Render textures, icon data and
            // MiniMapData stay as they are; InitMap releases and recreates the textures.
            startPos = new int[2];
            playerPos = default(VInt2);
            offsetY = 0;
            curRoom = null;
        }
    }
}
