using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A vertical scroll list that also keeps the rows it made. Add copies a row template into the
/// content, and the screens reuse rows by index (GetItem, Show, Hide) instead of destroying them.
/// MoveToItem, MoveOffset and the two outside checks work on the content as laid out, measured
/// against the viewport (the list itself when it has none).
/// </summary>
public class ScrollRectEx : ScrollRect
{
    /// <summary>
    /// Pixels one unit of MoveOffset scrolls, like one notch of a mouse wheel.
    /// </summary>
    public float moveOffsetPixel = 50f;

    // Half a pixel of slack, so a row that ends exactly on the viewport edge counts as inside.
    const float EDGE_SLACK = 0.5f;

    private List<GameObject> listItem = new List<GameObject>();

    private RectTransform viewRect
    {
        get { return viewport != null ? viewport : transform as RectTransform; }
    }

    /// <summary>
    /// Copies template under the content (the list itself when it has none), shown, as the next
    /// row, and returns the copy. Scale, position and pivot stay as the template had them.
    /// </summary>
    public GameObject Add(GameObject template)
    {
        Transform parent = content != null ? content : transform;
        GameObject item = Instantiate(template, parent, false);
        item.SetActive(true);
        listItem.Add(item);
        return item;
    }

    public GameObject GetItem(int index)
    {
        return listItem[index];
    }

    public int ItemCount()
    {
        return listItem.Count;
    }

    public void Show(int index)
    {
        listItem[index].SetActive(true);
    }

    public void Hide(int index)
    {
        listItem[index].SetActive(false);
    }

    /// <summary>
    /// Scrolls the least distance that brings item fully into the viewport, keeping topSpace
    /// above it or bottomSpace below it. item may be any RectTransform inside the content; a null
    /// or non-rect item, or content no taller than the viewport, scrolls nothing.
    /// </summary>
    public void MoveToItem(Transform item, float topSpace = 0, float bottomSpace = 0)
    {
        RectTransform itemRect = item as RectTransform;
        float hidden = GetHiddenHeight();
        if (itemRect == null || hidden <= 0)
            return;

        float itemTop, itemBottom;
        GetSpanInView(itemRect, out itemTop, out itemBottom);
        Rect view = viewRect.rect;
        // How far the content has to move up; negative moves it down.
        float move = 0;
        if (itemTop + topSpace > view.yMax)
            move = view.yMax - (itemTop + topSpace);
        else if (itemBottom - bottomSpace < view.yMin)
            move = view.yMin - (itemBottom - bottomSpace);

        if (move != 0)
            verticalNormalizedPosition -= move / hidden;
    }

    /// <summary>
    /// Scrolls as a mouse wheel would: y 1 shows moveOffsetPixel more of what is above, y -1 of
    /// what is below, x 1 of what is left. Stops at the ends.
    /// </summary>
    public void MoveOffset(float x, float y)
    {
        float hidden = GetHiddenHeight();
        if (y != 0 && hidden > 0)
            verticalNormalizedPosition += y * moveOffsetPixel / hidden;

        float hiddenWidth = content != null ? content.rect.width - viewRect.rect.width : 0;
        if (x != 0 && hiddenWidth > 0)
            horizontalNormalizedPosition -= x * moveOffsetPixel / hiddenWidth;
    }

    /// <summary>
    /// True while a shown row lies, even in part, above the viewport.
    /// </summary>
    public bool IsUpOutSideItem()
    {
        float top = viewRect.rect.yMax + EDGE_SLACK;
        for (int i = 0; i < listItem.Count; i++)
        {
            if (!listItem[i].activeSelf)
                continue;

            float itemTop, itemBottom;
            GetSpanInView(listItem[i].transform as RectTransform, out itemTop, out itemBottom);
            if (itemTop > top)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True while a shown row lies, even in part, below the viewport.
    /// </summary>
    public bool IsDownOutSideItem()
    {
        float bottom = viewRect.rect.yMin - EDGE_SLACK;
        for (int i = 0; i < listItem.Count; i++)
        {
            if (!listItem[i].activeSelf)
                continue;

            float itemTop, itemBottom;
            GetSpanInView(listItem[i].transform as RectTransform, out itemTop, out itemBottom);
            if (itemBottom < bottom)
                return true;
        }
        return false;
    }

    /// <summary>
    /// How much of the content's height the viewport cannot show; 0 or less means none.
    /// </summary>
    private float GetHiddenHeight()
    {
        if (content == null)
            return 0;
        return content.rect.height - viewRect.rect.height;
    }

    /// <summary>
    /// The top and bottom of rect in the viewport's local space.
    /// </summary>
    private void GetSpanInView(RectTransform rect, out float top, out float bottom)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        RectTransform view = viewRect;
        // Corner 1 is the top left, corner 0 the bottom left.
        top = view.InverseTransformPoint(corners[1]).y;
        bottom = view.InverseTransformPoint(corners[0]).y;
    }
}
