/*
 * Shows a grid of the maps that LgcSoulTree reports as unlocked and teleports to the chosen one.
 * Init rebuilds the icons and two parallel arrays, icon rows and map ids, which share one index.
 * The selector image marks selectorPos, and selectMapID holds the map it points at. Arrow keys
 * move the selector through FindMap and clicks pick an icon directly; Space or button [1] calls
 * PortalMap with selectMapID and closes the scene.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

public class MemoryTreeSeedlingsUI : UIScene
{
    /// <summary>
    /// Parallel to listMapId: entry i is the icon for map listMapId[i].
    /// </summary>
    private UICache[] listMapItemCache = new UICache[0];
    /// <summary>
    /// Position of the selected icon. FindMap compares it to icon positions with exact equality,
    /// which works because both come from the same grid formula.
    /// </summary>
    private Vector2 selectorPos;
    /// <summary>
    /// Grid origin and cell step for map icons, eight a row. Column c, row r sit at startPos +
    /// (c*220, r*200).
    /// </summary>
    private Vector2 startPos = new Vector2(-800f, -360f);
    private Vector2 unitSize = new Vector2(220f, 200f);
    private int[] listMapId = new int[0];
    private int selectMapID;

    public override string PrefabPath => "ui/panel/soul_tree/memory_tree_seedlings.prefab";

    public override bool isFullScreen => true;

    public override SceneGroup Group => UI.SceneGroup.FIRST;

    protected override void OnUIResLoaded()
    {
        // Hides the selector image and the icon template until Init places them.
        uiCache.listImage[0].gameObject.SetActive(false);
        uiCache.listGameObject[0].SetActive(false);
    }

    public override void InitLanguage()
    {
        uiCache.listText[0].text = T.t("space");
        uiCache.listText[1].text = T.t("transport");
        uiCache.listText[2].text = T.t("esc");
        uiCache.listText[3].text = T.t("close");
    }

    public static void Open()
    {
        UIManager.Instance.FindOrOpenScene<MemoryTreeSeedlingsUI>().Init();
    }

    private void SetSelector(Vector2 pos)
    {
        uiCache.listImage[0].rectTransform.anchoredPosition = pos;
        uiCache.listImage[0].gameObject.SetActive(value: true);
    }

    /// <summary>
    /// Searches for the nearest icon in the same row (horizontal move) or the same column (vertical
    /// move) that lies on the side named by vector. Distance is selectorPos minus the icon
    /// position, so the sign picks the side. If nothing qualifies, the first icon is returned and
    /// selectMapID is set to its map.
    /// </summary>
    private Vector2 FindMap(Vector2 vector)
    {
        Vector2 result = Vector2.zero;
        float num = 0f;
        for (int i = 0; i < listMapItemCache.Length; i++)
        {
            Vector2 vector2 = (listMapItemCache[i].transform as RectTransform).anchoredPosition;
            if (result == Vector2.zero)
            {
                result = vector2;
                selectMapID = listMapId[i];
            }
            float num2 = 0f;
            if (vector.x != 0f && vector.y == 0f && vector2.y == selectorPos.y)
            {
                if ((vector.x < 0f && selectorPos.x - vector2.x < 0f) || (vector.x > 0f && selectorPos.x - vector2.x > 0f))
                {
                    num2 = selectorPos.x - vector2.x;
                }
            }
            else if (vector.x == 0f && vector.y != 0f && vector2.x == selectorPos.x && ((vector.y < 0f && selectorPos.y - vector2.y < 0f) || (vector.y > 0f && selectorPos.y - vector2.y > 0f)))
            {
                num2 = selectorPos.y - vector2.y;
            }
            if (num2 != 0f)
            {
                // num 0 means there is no candidate yet, so the first candidate is taken; later
                // ones replace it only when strictly closer. For example, from x -580, icons at
                // -360 and -140 give distances 220 and 440, so -360 wins.
                if (num == 0f)
                {
                    num = Mathf.Abs(num2);
                    result = vector2;
                    selectMapID = listMapId[i];
                }
                if (Mathf.Abs(num2) < num)
                {
                    num = Mathf.Abs(num2);
                    result = vector2;
                    selectMapID = listMapId[i];
                }
            }
        }
        return result;
    }

    private void Init()
    {
        foreach (UICache item in listMapItemCache)
        {
            // Icons from an earlier opening are destroyed so that reopening rebuilds the grid from
            // the current unlock state.
            Object.Destroy(item.gameObject);
        }
        listMapItemCache = new UICache[0];
        listMapId = new int[0];
        foreach (Cfgmap cfg in Cfgmap.GetAll())
        {
            if (LgcSoulTree.CheckUnLockMap(cfg.id))
            {
                // The icon's slot index is the number of maps added so far. For example, the tenth
                // unlocked map (index 9) goes to column 1, row 1, at (-580, -160).
                UICache item = Object.Instantiate(uiCache.listGameObject[0], uiCache.listGameObject[0].transform.parent).GetComponent<UICache>();
                item.gameObject.SetActive(true);
                item.listText[0].text = T.t(cfg.name);
                (item.transform as RectTransform).anchoredPosition = startPos + new Vector2(listMapId.Length % 8 * unitSize.x, listMapId.Length / 8 * unitSize.y);
                ArrayUtil.Add(ref listMapItemCache, item);
                ArrayUtil.Add(ref listMapId, cfg.id);
            }
        }
        selectorPos = startPos;
        // Requires at least one unlocked map; with none, listMapId[0] throws.
        selectMapID = listMapId[0];
        SetSelector(selectorPos);
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.UpArrow:
                // Directions are passed inverted because FindMap tests selectorPos minus the icon
                // position. Up passes down (y < 0), which accepts icons with a larger y, the next
                // row in this grid; Right passes left, which accepts icons with a larger x.
                selectorPos = FindMap(Vector2.down);
                SetSelector(selectorPos);
                break;
            case KeyCode.DownArrow:
                selectorPos = FindMap(Vector2.up);
                SetSelector(selectorPos);
                break;
            case KeyCode.LeftArrow:
                selectorPos = FindMap(Vector2.right);
                SetSelector(selectorPos);
                break;
            case KeyCode.RightArrow:
                selectorPos = FindMap(Vector2.left);
                SetSelector(selectorPos);
                break;
            case KeyCode.Space:
                // Teleports to the selected map before closing.
                LgcSoulTree.PortalMap(selectMapID);
                Close();
                break;
            case KeyCode.Escape:
                Close();
                break;
        }
    }

    protected override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        var gameObject = eventData.pointerEnter;
        // Clicking an icon only selects it; teleporting needs Space or button [1].
        int num = System.Array.FindIndex(listMapItemCache, (UICache x) => x.gameObject == gameObject);
        if (num != -1)
        {
            selectMapID = listMapId[num];
            selectorPos = (listMapItemCache[num].transform as RectTransform).anchoredPosition;
            SetSelector(selectorPos);
        }
        else if (gameObject == uiCache.listGameObject[1])
        {
            LgcSoulTree.PortalMap(selectMapID);
            Close();
        }
        else if (gameObject == uiCache.listGameObject[2])
        {
            Close();
        }
    }
}
