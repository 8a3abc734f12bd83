/*
 * Shows short system messages as a stack of up to three floating lines that rise and fade, reusing
 * three row views in a ring. OpenWith finds or opens the scene and passes the text to Show, which
 * puts it in the next ring slot at the base position and starts its timer. Tick moves each live
 * row up by its age in the ring, fades it once its hold time runs out, and closes the scene when
 * no row is live.
 */
using UnityEngine;
using UnityEngine.UI;
using UI;


class SysInfoUI : UIScene
{
    /// <summary>
    /// Size of the ring; a fourth message reuses the oldest row.
    /// </summary>
    const int ITEM_COUNT = 3;

    RectTransform[] arrTrans = new RectTransform[ITEM_COUNT];
    Text[] arrTxt = new Text[ITEM_COUNT];
    CanvasGroup[] arrCG = new CanvasGroup[ITEM_COUNT];
    /// <summary>
    /// Per-row timer. It is set to 1 when a row is shown and counts down through a hold phase above
    /// 0 and a fade phase below 0; -1 or less means the row is idle.
    /// </summary>
    float[] arrDelta = new float[ITEM_COUNT];

    int currIndex = 0;

    /// <summary>
    /// Base anchored position of the template row; new messages start here.
    /// </summary>
    Vector2 oldPos;

    static public void OpenWith(string _desc)
    {
        UIManager.Instance.FindOrOpenScene<SysInfoUI>().Show(_desc);
    }

    public override string PrefabPath { get { return "ui/panel/other/sysinfo_ui.prefab"; } }
    public override SceneGroup Group { get { return SceneGroup.FLOAT; } }
    public override bool isFullScreen { get { return false; } }
	public override bool InterruptEvent { get { return false; } }

    public override bool DestroyWhenClose { get { return false; } }

    protected override void OnUIResLoaded()
    {
        // Slot 0 is the prefab's own row; slots 1 and 2 are copies of it made once under the root.
        UICache c = uiCache.listGameObject[0].GetComponent<UICache>();
        arrTrans[0] = c.listTransform[0] as RectTransform;
        arrTrans[0].gameObject.SetActive(false);
        oldPos = arrTrans[0].anchoredPosition;
        arrTxt[0] = c.listText[0];
        arrCG[0] = c.listTransform[0].GetComponent<CanvasGroup>();
        arrDelta[0] = -1;
        for (int i = 1; i < ITEM_COUNT; i++)
        {
            GameObject go = Object.Instantiate(uiCache.listGameObject[0], rootTransform);
            c = go.GetComponent<UICache>();
            arrTrans[i] = c.listTransform[0] as RectTransform;
            arrTxt[i] = c.listText[0];
            arrCG[i] = go.GetComponent<CanvasGroup>();
            arrDelta[i] = -1;
        }
    }

    void Show(string _desc)
    {
        // currIndex is advanced before use, so the first message goes into slot 1.
        currIndex++;
        currIndex %= ITEM_COUNT;
        for (int i = 0; i < ITEM_COUNT; i++)
        {
            // Rows still in their hold phase skip straight to fading, so older messages clear
            // quickly behind the new one.
            if(arrDelta[i] > 0)
            {
                arrDelta[i] = 0; //快速显示。
            }
        }
        // Drawn last so the newest message is on top.
        arrTrans[currIndex].SetAsLastSibling();
        arrTrans[currIndex].gameObject.SetActive(true);
        arrTrans[currIndex].anchoredPosition = oldPos;
        arrTxt[currIndex].text = _desc;
        arrCG[currIndex].alpha = 1;
        arrDelta[currIndex] = 1;
    }

    protected override void Tick(float delta)
    {
        bool allHide = true;
        for(int i = 0; i < ITEM_COUNT; i++)
        {
            if (arrDelta[i] > -1)
            {
                Vector2 from = arrTrans[i].anchoredPosition;
                // The target height is the slot's age times 60. With currIndex 0, slot 2 is
                // 3+0-2=1 step old and rises 60 units, and slot 1 is 2 steps old and rises 120.
                Vector2 target = oldPos + Vector2.up * ((i <= currIndex ? currIndex - i : ITEM_COUNT + currIndex - i) * 60);
                arrTrans[i].anchoredPosition = Vector2.Lerp(from, target, 0.1f);
                allHide = false;
                arrDelta[i] -= delta;
                if (arrDelta[i] < 0)
                {
                    // In the fade phase the timer drops 1.8 times faster, so alpha = timer+1 goes
                    // from 1 to 0 in about 0.56 seconds after the 1-second hold.
                    arrDelta[i] -= delta * 0.8f;
                    arrCG[i].alpha = arrDelta[i] + 1;
                    if (arrDelta[i] <= -1)
                    {
                        arrTrans[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        if (allHide)
        {
            Close();
        }
    }
}
