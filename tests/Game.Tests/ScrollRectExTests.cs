/*
 * Tests ScrollRectEx against one fixed layout built in the constructor; xUnit makes a fresh
 * instance per test, and EngineHost.Reset clears the engine first. The checks cover adding rows
 * from a template, scrolling to bring a row into view, wheel-like offsets clamped at both ends,
 * and whether shown rows lie beyond the view above or below.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScrollRectExTests
{
    ScrollRectEx list;
    GameObject row;

    // A 100 high list over content 500 high, ten 50 high rows from the content's top, the top shown.
    public ScrollRectExTests()
    {
        EngineHost.Reset();
        GameObject listGo = new GameObject("list");
        RectTransform view = listGo.AddComponent<RectTransform>();
        view.sizeDelta = new Vector2(100, 100);
        list = listGo.AddComponent<ScrollRectEx>();

        RectTransform content = new GameObject("content").AddComponent<RectTransform>();
        content.SetParent(view, false);
        content.anchorMin = new Vector2(0, 1);
        content.anchorMax = new Vector2(1, 1);
        content.pivot = new Vector2(0.5f, 1);
        content.sizeDelta = new Vector2(0, 500);
        // With the top pivot and top anchors, position zero puts the content's top at the view's
        // top, which is verticalNormalizedPosition 1.
        content.anchoredPosition = Vector2.zero;
        list.content = content;

        row = new GameObject("row");
        RectTransform rowRect = row.AddComponent<RectTransform>();
        rowRect.anchorMin = rowRect.anchorMax = new Vector2(0.5f, 1);
        rowRect.pivot = new Vector2(0.5f, 1);
        rowRect.sizeDelta = new Vector2(100, 50);
        // The template stays inactive, while the first test expects each added copy to be active,
        // parented to the content and distinct from the template.
        row.SetActive(false);
        for (int i = 0; i < 10; i++)
        {
            GameObject item = list.Add(row);
            ((RectTransform)item.transform).anchoredPosition = new Vector2(0, -50 * i);
        }
    }

    [Fact]
    public void AddedRowsAreShownCopiesUnderTheContent()
    {
        Assert.Equal(10, list.ItemCount());
        Assert.True(list.GetItem(9).activeSelf);
        Assert.Same(list.content, list.GetItem(9).transform.parent);
        Assert.NotSame(row, list.GetItem(0));
    }

    [Fact]
    public void MoveToItemScrollsJustEnoughToShowARowBelow()
    {
        Assert.False(list.IsUpOutSideItem());
        Assert.True(list.IsDownOutSideItem());

        // Row 5 ends 300 below the top: the content moves up 200 of its 400 hidden.
        list.MoveToItem(list.GetItem(5).transform);

        Assert.Equal(0.5f, list.verticalNormalizedPosition, 3);
        Assert.True(list.IsUpOutSideItem());
        Assert.True(list.IsDownOutSideItem());
    }

    [Fact]
    public void MoveToItemLeavesAShownRowWhereItIs()
    {
        list.MoveToItem(list.GetItem(1).transform, 0, 0);

        Assert.Equal(1f, list.verticalNormalizedPosition);
    }

    [Fact]
    public void MoveOffsetScrollsLikeAWheelAndStopsAtTheEnds()
    {
        list.MoveOffset(0, -1);
        // One step moves 50 of the 400 hidden: 1 - 50/400 = 0.875.
        Assert.Equal(1 - 50f / 400, list.verticalNormalizedPosition, 3);

        list.MoveOffset(0, 1);
        list.MoveOffset(0, 1);
        // Two steps up from 0.875 would pass the top at 1.125, but the position holds at 1.
        Assert.Equal(1f, list.verticalNormalizedPosition);
    }

    [Fact]
    public void HiddenRowsDoNotCountAsOutside()
    {
        for (int i = 2; i < 10; i++)
            list.Hide(i);

        Assert.False(list.IsDownOutSideItem());
    }
}
