/*
 * Shows the full map as a pannable, zoomable panel in one of two modes. In Normal mode the player
 * only browses; in Trans mode the player picks a teleport door. The static openers set the mode,
 * then call OnReappear on the panel. Key and pointer input set flags or offsets, and Tick turns
 * them into moves and scaling each frame. MoveMapTo then eases the map rect toward moveX/moveY,
 * which are kept in map units (one quarter of a UI pixel). In Trans mode, FindDoor, SelectTransfer
 * and Transfer choose a door and pass its element id to the caller's callback before closing.
 */
using System;
using MiniMap;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapUI : UIScene
{
    public override string PrefabPath => "ui/panel/other/map_ui.prefab";
    public override SceneGroup Group => SceneGroup.FIRST;
    public override bool isFullScreen => false;
    public override bool InterruptEvent => true;
    public override bool PauseGame => true;

    /// <summary>
    /// Gets the element id of the chosen door; only OpenTransferMode sets it.
    /// </summary>
    System.Action<int> _onTransfer;
    /// <summary>
    /// CheckScale keeps mapScale within these bounds, and ScaleMap moves it in scaleSpeed steps.
    /// </summary>
    float mapMinScale = 1f;
    float mapMaxScale = 2f;
    float mapScale = 1f;

    int moveSpeed = 5;
    float scaleSpeed = 0.1f;
    Vector2 target = Vector2.zero;
    /// <summary>
    /// Set by HandlePress and cleared by HandleRelease; Tick acts on only the first set flag, in
    /// the order up, down, left, right, scaleUP, scaleDown.
    /// </summary>
    bool up, down, left, right;
    bool scaleUP,scaleDown;

    /// <summary>
    /// Bounds in map units from InitEdge, which CheckMove compares against moveX/moveY after
    /// scaling them by mapScale.
    /// </summary>
    float leftEdge, rightEdge;
    float upEdge, downEdge;

    /// <summary>
    /// curDoorID is the door the transfer starts from; curSelectorDoorID is the door now
    /// highlighted as the destination.
    /// </summary>
    int curDoorID;
    int curSelectorDoorID;
    Vector2 mapSize;
    Vector2 seeArea;
    Vector2 seeAreaHalf;

    /// <summary>
    /// Static so the static openers can set it before the panel reappears; it keeps its value
    /// between openings.
    /// </summary>
    static MapMode mode;

    /// <summary>
    /// Element of the selected destination; Transfer acts only while this is non-null.
    /// </summary>
    Scene.BaseLgcElement closeTransfer;
    /// <summary>
    /// Desired map offset in map units; MoveMapTo multiplies it by 4 to get the anchored position.
    /// </summary>
    float moveX;
    float moveY;

    UICache bottom_btn;
    bool showIconTips;
    bool iconTipsAnim;
    float iconTipsAnimDelta;

    protected override void OnUIResLoaded()
    {
        mapSize = Singleton<MapMgr>.Instance.mapSize * 4;
        //底图初始化
        uiCache.listRawImage[1].texture = Singleton<MiniMap.Map>.Instance.iconRT;
        // The icon layer is refreshed and sized first, then FollowSize gives the base map the same
        // size so both layers line up; both materials share the mask texture.
        Singleton<MiniMap.Map>.Instance.UpdateIconTexture();
        uiCache.listRawImage[1].SetNativeSize();
        uiCache.listRawImage[0].texture = Singleton<MiniMap.Map>.Instance.GetMapTexture();

        FollowSize(uiCache.listRawImage[0], uiCache.listRawImage[1]);
        uiCache.listRawImage[0].material.SetTexture("_Mask", Singleton<MiniMap.Map>.Instance.maskRT);
        uiCache.listRawImage[1].material.SetTexture("_Mask", Singleton<MiniMap.Map>.Instance.maskRT);
        Singleton<MiniMap.Map>.Instance.UpdateMap();

        bottom_btn = uiCache.listImage[0].GetComponent<UICache>();
        // Size of the visible viewport; half of it, divided by 4, is the offset that puts a map
        // point at the centre.
        seeArea = uiCache.listRawImage[2].rectTransform.rect.size;
        seeAreaHalf = seeArea / 2;
        uiCache.listText[0].text = T.t(Cfgmap.Get(SingletonDataPool<DplPlayer>.Instance.mapId).desc);

        //移动到玩家所在位置
        moveX = -Singleton<MiniMap.Map>.Instance.playerPos.x + seeAreaHalf.x / 4;
        moveY = -(Singleton<MiniMap.Map>.Instance.playerPos.y) + seeAreaHalf.y / 4;

        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[0].SetActive(false);
        uiCache.listGameObject[1].SetActive(false);
    }

    protected override void OnReappear()
    {
        base.OnReappear();

        showIconTips = true;
        iconTipsAnim = false;

        TimerUtil.SetTimeOut(0.01f, InitController);
        InitMapIcons();
        // In Normal mode the left/right door-step buttons are hidden; in Trans mode their state is
        // left unchanged.
        if (mode == MapMode.Normal)
        {
            uiCache.listGameObject[0].SetActive(false);
            uiCache.listGameObject[1].SetActive(false);
        }
        InitEdge();
        // The minimap stays paused while this panel is open; OnClose unpauses it.
        Singleton<MiniMap.Map>.Instance.pause = true;
    }

    void InitController()
    {
        // The teleport button and its binding exist only in Trans mode.
        bottom_btn.listGameObject[1].SetActive(mode == MapMode.Trans);
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "IconTips", bottom_btn.listImage[0], "kb_q", "gp_leftShoulder");
        if (mode == MapMode.Trans)
        {
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Teleport", bottom_btn.listImage[1], "space", "gp_buttonSouth");
        }
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Scale", bottom_btn.listImage[2], T.t("kb_v") + "/" + T.t("kb_c"), "gp_leftTrigger", "gp_rightTrigger");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Move", bottom_btn.listImage[3], "u_d", "gp_dpad_up", "gp_dpad_down");
        ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", bottom_btn.listImage[4], "kb_esc", "gp_buttonEast");
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Removes every binding registered under the root object name used in InitController.
        ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
        Singleton<MiniMap.Map>.Instance.pause = false;
    }

    public override void InitLanguage()
    {
        bottom_btn.listText[0].text = T.t("map_icon_tip_btn");
        bottom_btn.listText[1].text = T.t("transport");
        bottom_btn.listText[2].text = T.t("map_scale");
        bottom_btn.listText[3].text = T.t("map_move");
        bottom_btn.listText[4].text = T.t("back_close");
    }

    protected override void Tick(float delta)
    {
        // Scaling works in both modes, but arrow keys pan only in Normal mode; in Trans mode
        // HandlePress uses them to step the door selection.
        if (up)
        {
            if (mode == MapMode.Normal)
                MoveMapOffset(0, moveSpeed);
        }
        else if (down)
        {
            if (mode == MapMode.Normal)
                MoveMapOffset(0, -moveSpeed);
        }
        else if (left)
        {
            if (mode == MapMode.Normal)
                MoveMapOffset(-moveSpeed, 0);
        }
        else if (right)
        {
            if (mode == MapMode.Normal)
                MoveMapOffset(moveSpeed, 0);
        }
        else if (scaleUP)
        {
            ScaleMap(scaleSpeed);
        }
        else if (scaleDown)
        {
            ScaleMap(-scaleSpeed);
        }

        // Runs every frame, even with no input, so the map keeps easing halfway toward the target
        // each frame.
        MoveMapTo();

        if (iconTipsAnim)
        {
            // The strip slides between y -600 and -350 over about a quarter second, upward when
            // showing and downward when hiding; Lerp clamps the last step past 1.
            iconTipsAnimDelta += delta * 4;
            uiCache.listTransform[2].localPosition = Vector3.Lerp(new Vector3(0,showIconTips? -600: -350, 0), new Vector3(0, showIconTips? -350: -600, 0), iconTipsAnimDelta);
            uiCache.listTransform[2].GetComponent<CanvasGroup>().alpha = Mathf.Lerp(showIconTips? 0 : 1, showIconTips ? 1 : 1, iconTipsAnimDelta);
            if (iconTipsAnimDelta > 1)
            {
                iconTipsAnimDelta = 0;
                iconTipsAnim = false;
            }
        }
    }

    protected override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // A release that ends a drag is not treated as a click, so panning never presses buttons.
        if (eventData.dragging)
        {
            return;
        }
        if (eventData.pointerEnter == bottom_btn.listGameObject[0])
        {
            HandlePress(KeyCode.Q);
        }
        else if (eventData.pointerEnter == bottom_btn.listGameObject[4])
        {
            Close();
            return;
        }
        else if(eventData.pointerEnter == bottom_btn.listGameObject[1])
        {
            Transfer();
            return;
        }

        // Door picking below applies only in Trans mode.
        if (mode != MapMode.Trans) return;

        Vector2 vector = eventData.pressPosition;
        if (eventData.pointerEnter == uiCache.listGameObject[0])
        {
            SelectTransferDoor(Vector2.left);
        }
        else if (eventData.pointerEnter == uiCache.listGameObject[1])
        {
            SelectTransferDoor(Vector2.right);
        }

        // The press point is converted to icon-layer coordinates, then to map units. Each
        // TransDoor gets a 10x10 hit box, e.g. a door at (30,40) spans x 25..35 and y 35..45, so a
        // local point (124,170) becomes (31,42.5) and hits it. The start door is skipped and the
        // first hit wins.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiCache.listRawImage[1].rectTransform, vector, UIManager.Instance.uiCamera, out vector);
        vector /= 4;
        for (int i = 0; i < SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss.Length; i++)
        {
            var vecP = SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[i].pos.vec2;
            var rect = new Rect(vecP - new Vector2(5, 5), new Vector2(10, 10));
            if (rect.Contains(vector) && curDoorID != SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[i].id && SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[i].type == MapPixelType.TransDoor)
            {
                curSelectorDoorID = SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss[i].id;
                SelectTransfer();
                return;
            }
        }
    }

    protected override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (eventData.dragging)
        {
            // The cast applies to delta before the integer divisions, e.g. 30 px gives 30/4 = 7,
            // 7/3 = 2, times 5 = 10, while moves under 12 px give 0.
            int moveX = (int)eventData.delta.x / 4 / 3 * moveSpeed;
            int moveY = (int)eventData.delta.y / 4 / 3 * moveSpeed;
            MoveMapOffset(moveX, moveY);
        }
    }

    protected override void HandlePress(KeyCode code)
    {

        switch (code)
        {
            case KeyCode.UpArrow:
                up = true;
                if (mode == MapMode.Trans)
                    SelectTransferDoor(Vector2.up);
                break;
            case KeyCode.DownArrow:
                down = true;
                if (mode == MapMode.Trans)
                    SelectTransferDoor(Vector2.down);
                break;
            case KeyCode.LeftArrow:
                left = true;
                if (mode == MapMode.Trans)
                    SelectTransferDoor(Vector2.left);
                break;
            case KeyCode.RightArrow:
                right = true;
                if (mode == MapMode.Trans)
                    SelectTransferDoor(Vector2.right);
                break;
            // V zooms out and C zooms in; pressing one cancels the other.
            case KeyCode.V:
                scaleDown = true;
                scaleUP = false;
                break;
            case KeyCode.C:
                scaleUP = true;
                scaleDown = false;
                break;
            case KeyCode.Space:
                if (mode == MapMode.Trans)
                {
                    AudioUtil.PlayClick();
                    Transfer();
                }
                break;
            case KeyCode.Escape:
            // Escape, M and Tab all play the click sound and close the panel.
            case KeyCode.M:
                AudioUtil.PlayClick();
                Close();
                break;
            case KeyCode.Q:
                showIconTips = !showIconTips;
                iconTipsAnim = true;
                break;
            case KeyCode.Tab:
                AudioUtil.PlayClick();
                Close();
                break;
            default:
                break;
        }
    }

    protected override void HandleRelease(KeyCode code)
    {

        // Only the held-action keys need release handling; other keys are ignored.
        switch (code)
        {
            case KeyCode.UpArrow:
                up = false;
                break;
            case KeyCode.DownArrow:
                down = false;
                break;
            case KeyCode.LeftArrow:
                left = false;
                break;
            case KeyCode.RightArrow:
                right = false;
                break;
            case KeyCode.C:
                scaleUP = false;
                break;
            case KeyCode.V:
                scaleDown = false;
                break;
            default:
                break;
        }
    }

    #region  传送控制
    /// <summary>
    /// 选中传送门
    /// </summary>
    /// <param name="vector">选中方向</param>
    void SelectTransferDoor(Vector2 vector)
    {
        var nextID = FindDoor(vector);
        // FindDoor returns curDoorID when no door qualifies, which leaves the highlight unchanged.
        if (nextID == curDoorID)
        {
            return;
        }
        curSelectorDoorID = nextID;

        SelectTransfer();
    }

    /// <summary>
    /// 查找可传送门
    /// </summary>
    int FindDoor(Vector2 vector)
    {
        // Candidates are the weakTransDoor ids looked up in the icon positions; a lookup that
        // finds nothing yields a default entry with id 0 and is skipped.
        var ws = SingletonDataPool<DplPlayer>.Instance.MiniMapData.weakTransDoor;
        float currDis = 0;
        IconsPos selectDoor = new IconsPos();

        // The search starts from the highlighted door, not the start door. Distance uses minimap
        // positions, while the direction test uses scene element positions.
        MiniMap.IconsPos curr = Array.Find(SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss, x => x.id == curSelectorDoorID);
        var currPos = curr.pos.vec2;
        var currElement = Singleton<Scene.LogicScene>.Instance.GetElement(curr.id);
        for (int i = 0; i < ws.Length; i++)
        {
            MiniMap.IconsPos a = Array.Find(SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss, x => x.id == ws[i]);
            if (a.id == 0) { continue; }
            var dis = Vector2.Distance(currPos, a.pos.vec2);

            VInt2 v1 = Singleton<Scene.LogicScene>.Instance.GetElement(a.id).pos;
            VInt2 v2 = currElement.pos;

            if (a.id == curDoorID || a.id == curSelectorDoorID)
            {
                continue;
            }

            // Keeps only doors on the requested side, so a door level with the current one on that
            // axis passes, e.g. for up, a door with equal y stays a candidate.
            if (Vector2.up == vector && v1.y < v2.y)
            {
                continue;
            }
            else if (Vector2.down == vector && v1.y > v2.y)
            {
                continue;
            }
            else if (Vector2.left == vector && v1.x > v2.x)
            {
                continue;
            }
            else if (Vector2.right == vector && v1.x < v2.x)
            {
                continue;
            }

            // currDis 0 means nothing has been chosen yet; among the rest, a nearer or equally
            // near later door replaces the choice.
            if (currDis != 0 && dis > currDis)
            {
                continue;
            }
            currDis = dis;
            selectDoor = a;
        }

        // A default IconsPos means no candidate passed the filters.
        if (selectDoor.Equals(new IconsPos()))
        {
            return curDoorID;
        }
        else
        {
            return selectDoor.id;
        }
    }

    void SelectTransfer()
    {
        closeTransfer = Singleton<LogicScene>.Instance.GetElement(curSelectorDoorID);

        MiniMap.IconsPos a = Array.Find(SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss, x => x.id == curDoorID);
        var imgPos = a.pos.vec2;
        // Fixed offsets in map units: descPos shifts both marker positions, and imgScale shifts
        // only the end point used for the line angle.
        Vector2 imgScale = new Vector2(0, -0.5f);
        Vector2 descPos = new Vector2(-2.5f, 1.5f);

        MiniMap.IconsPos b = Array.Find(SingletonDataPool<DplPlayer>.Instance.MiniMapData.poss, x => x.id == curSelectorDoorID);
        VInt2 pos = b.pos;

        // Image 3 marks the destination. Image 4 is a line from the start door, stretched to
        // distance times 4 and rotated toward the destination, e.g. doors (10,10) and (13,14) are
        // 5 apart, giving a 20 px line.
        if (!uiCache.listRawImage[3].gameObject.activeSelf)
        {
            uiCache.listRawImage[3].gameObject.SetActive(true);
        }
        if (!uiCache.listRawImage[4].gameObject.activeSelf)
        {
            uiCache.listRawImage[4].gameObject.SetActive(true);
        }
        uiCache.listRawImage[3].rectTransform.anchoredPosition = GetMapPosition(pos.vec2 + descPos);
        uiCache.listRawImage[4].rectTransform.anchoredPosition = GetMapPosition(a.pos.vec2 + descPos);
        float length = Vector2.Distance(pos.vec2, imgPos) * 4;
        uiCache.listRawImage[4].rectTransform.sizeDelta = new Vector2(length, uiCache.listRawImage[4].rectTransform.sizeDelta.y);
        uiCache.listRawImage[4].rectTransform.eulerAngles = MathUtil.CalculateAngle(imgPos, pos.vec2 + imgScale) * Vector3.forward;

        // Centres the view on the destination with the same formula used on opening.
        moveX = -pos.vec2.x + seeAreaHalf.x / 4;
        moveY = -(pos.vec2.y) + seeAreaHalf.y / 4;
    }

    /// <summary>
    /// 获取地图坐标
    /// </summary>
    Vector2 GetMapPosition(Vector2 pos)
    {
        // Map units times 4 plus a 10 px margin, e.g. (2.5,1.5) becomes (20,16).
        return new Vector2(pos.x * 4 + 10, pos.y * 4 + 10);
    }

    void Transfer()
    {
        if (closeTransfer != null)
        {
            _onTransfer?.Invoke(closeTransfer.id);
            // Cleared before closing so the callback fires once for each selection.
            closeTransfer = null;
            Close();
        }
    }
    #endregion

    #region 拖拽
    void InitEdge()
    {
        // For example, a 800x400 view and a 1200x600 texture give rightEdge = -100 and upEdge =
        // -50. The texture is taller than the view, so downEdge becomes -200 and upEdge becomes
        // 15.
        leftEdge = 0;
        downEdge = 15;
        rightEdge = (seeArea.x - uiCache.listRawImage[0].texture.width) / 4;
        upEdge = (seeArea.y - uiCache.listRawImage[0].texture.height) / 4;
        if (uiCache.listRawImage[0].texture.height > seeArea.y)
        {
            downEdge = seeArea.y - uiCache.listRawImage[0].texture.height;
            upEdge = 15;
        }
    }

    /// <summary>
    /// 移动当前地图显示
    /// </summary>
    void MoveMapTo()
    {
        target.x = moveX * 4;
        target.y = moveY * 4;
        RectTransform rect = (RectTransform)uiCache.listTransform[0];
        rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition, target, 0.5f);
    }

    bool CheckMove(float x, float y)
    {
        var resultX = moveX + x;
        var resultY = moveY + y;
        // Only one axis is bounded per call: when x is nonzero, as with a diagonal drag, y is not
        // checked.
        if (x != 0)
        {
            switch (x)
            {
                case float v when v > 0:
                    // The bounds widen with zoom: the right limit is rightEdge times mapScale, and
                    // above scale 1 the left limit moves by mapScale times rightEdge.
                    if (resultX >= rightEdge * mapScale)
                    {
                        return false;
                    }
                    break;
                case float v when v < 0:
                    if (resultX <= leftEdge - (mapScale > 1 ? mapScale * rightEdge : 0))
                    {
                        return false;
                    }
                    break;
            };

        }
        else if (y != 0)
        {
            switch (y)
            {
                case float v when v > 0:
                    if (resultY >= upEdge * mapScale)
                    {
                        return false;
                    }
                    break;
                case float v when v < 0:
                    if (resultY / mapScale <= downEdge)
                    {
                        return false;
                    }
                    break;
            };

        }

        return true;
    }

    void MoveMapOffset(float x, float y)
    {
        // A step that would cross a bound is dropped whole rather than clamped, so the map can
        // stop short of the edge.
        if (!CheckMove(x, y)) return;
        moveX += x;
        moveY += y;
    }

    bool CheckScale(float offset)
    {
        float result = mapScale + offset;
        if (result > mapMaxScale) return false;
        if (result < mapMinScale) return false;
        return true;
    }

    void ScaleMap(float offset)
    {
        // Like moves, a step past a limit is rejected rather than clamped.
        if (!CheckScale(offset)) return;
        mapScale += offset;
        // Scales the same rect that MoveMapTo positions, so the offset and the zoom act together.
        uiCache.listTransform[0].localScale = Vector3.one * mapScale;
    }

    private void FollowSize(RawImage image, RawImage followImage)
    {
        // Copies the follower's anchorMin into the image's anchorMax and copies its sizeDelta.
        image.rectTransform.anchorMax = followImage.rectTransform.anchorMin;
        image.rectTransform.sizeDelta = followImage.rectTransform.sizeDelta;
    }


    #endregion

    #region 操作/缩放面板图标提示

    public static void OpenNormalMode()
    {
        mode = MapMode.Normal;
        // OnReappear is called explicitly after the mode is set, so it runs with the new mode even
        // if the panel was already open.
        UIManager.Instance.FindOrOpenScene<MapUI>().OnReappear();
    }

    public static void OpenTransferMode(int id, System.Action<int> onTransfer)
    {
        mode = MapMode.Trans;
        var t = UIManager.Instance.FindOrOpenScene<MapUI>();
        // An id of 0 closes the panel at once, without calling back.
        if (id == 0)
        {
            t.Close();
            return;
        }
        t._onTransfer = onTransfer;
        // Start and highlight both begin at the given door, so the first FindDoor search starts
        // from it.
        t.curDoorID = id;
        t.curSelectorDoorID = id;
        t.OnReappear();
    }

    void InitMapIcons()
    {
        var list = Singleton<MiniMap.Map>.Instance.GetIconIDs();
        (uiCache.listTransform[2] as RectTransform).sizeDelta = new Vector2(175 * list.Count, 100);
        for (int i = 0; i < list.Count; i++)
        {
            UICache item;
            // Existing children are reused, the template is cloned when there are too few, and
            // extra children are hidden by the next loop.
            if (i >= uiCache.listTransform[1].childCount)
            {
                item = GameObject.Instantiate(uiCache.listGameObject[2], uiCache.listTransform[1]).GetComponent<UICache>();
            }
            else
            {
                item = uiCache.listTransform[1].GetChild(i).GetComponent<UICache>();
                item.gameObject.SetActive(true);
            }
            var cfg = Cfgminimap.Get(list[i]);
            item.listImage[0].sprite = ResCenter.Instance.Load<Sprite>(cfg.icon);
            item.listImage[0].SetNativeSize();
            item.listText[0].text = T.t(cfg.name);
        }

        for (int i = list.Count; i < uiCache.listTransform[1].childCount; i++)
        {
            uiCache.listTransform[1].GetChild(i).gameObject.SetActive(false);
        }
    }

    public enum MapMode
    {
        Normal,
        Trans
    }
    #endregion
}
