/*
 * Reusable dialog with up to three answer buttons, a description and an optional countdown that
 * presses one button by itself. OpenWith opens or reuses the scene and passes everything to Init,
 * which sets the labels, hides buttons B and C when their labels are empty, sizes the background
 * and selects the first non-empty answer. Each answer closes the dialog and then calls the
 * callback with 1, 2 or 3, and Escape calls it with 0. Tick moves the highlight after a selection
 * change, runs the countdown and sways the two side arrows.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;

[DoNotRename]
internal class YesNoUI : UIScene
{
    #region 基础方法

    public static YesNoUI OpenWith(string text,
        string btnA, string btnB, string btnC, BoolCallBack _callBack,
        float autoCD = 0f, int autoIndex = 1)
    {
        YesNoUI ret = UIManager.Instance.FindOrOpenScene<YesNoUI>();
        ret.Init(text, btnA, btnB, btnC, _callBack, autoCD, autoIndex);
        return ret;
    }

    /// <summary>
    /// ret is 0 for Escape and 1, 2 or 3 for buttons A, B and C.
    /// </summary>
    public delegate void BoolCallBack(int ret);

    private BoolCallBack callBack;
    private string[] strABC = new string[3];
    private Text[] txtABC = new Text[3];
    private int autoIndex;
    private float autoCD;
    private Text txtDesc;
    /// <summary>
    /// Whole seconds last shown in the countdown label, so the text is only rebuilt when this
    /// changes.
    /// </summary>
    private int lastAutoCDInt;
    private RectTransform transBg;
    private GameObject goBtnB;
    private GameObject goBtnC;
    private Transform transL;
    private Transform transR;
    private Vector3 transLPos;
    private Vector3 transRPos;
    /// <summary>
    /// Number of Ticks left that still move the highlight onto the selected button; SetSelect sets
    /// it.
    /// </summary>
    private int resetSelectPosCount;
    public override string PrefabPath => "ui/panel/other/yesno_ui.prefab";

    public override SceneGroup Group => SceneGroup.POP;

    public override bool isFullScreen => false;
    public override bool DestroyWhenClose => false;
    #endregion


    int currSelect = -1;

    Color32 colNormal = new Color32(151, 151, 151, 255);
    Color32 colSelect = new Color32(254, 253, 223, 255);

    protected override void OnUIResLoaded()
    {
        uiCache.listButton[0].onClick.AddListener(this.doA);
        uiCache.listButton[1].onClick.AddListener(this.doB);
        uiCache.listButton[2].onClick.AddListener(this.doC);

        goBtnB = uiCache.listButton[1].gameObject;
        goBtnC = uiCache.listButton[2].gameObject;

        txtABC[0] = uiCache.listText[0];
        txtABC[1] = uiCache.listText[1];
        txtABC[2] = uiCache.listText[2];

        txtDesc = uiCache.listText[3];

        transBg = (RectTransform)uiCache.listTransform[0];

        transL = uiCache.listTransform[2];
        transR = uiCache.listTransform[3];
        transLPos = transL.localPosition;
        transRPos = transR.localPosition;
    }
    private void Init(string text,
        string _a, string _b, string _c, BoolCallBack _callBack,
        float _autoCD, int _autoIndex)
    {
        this.strABC[0] = _a;
        this.strABC[1] = _b;
        this.strABC[2] = _c;
        this.callBack = _callBack;
        this.autoCD = _autoCD;
        this.autoIndex = _autoIndex;
        // Rounds up, so a 4.2 s countdown first shows "(5s)".
        this.lastAutoCDInt = (int)Mathf.Ceil(this.autoCD);

        // Only the label of the button at autoIndex 1..3 gets the seconds suffix, and only when
        // the countdown is positive.
        this.txtABC[0].text = this.strABC[0] + (_autoIndex == 1 && _autoCD > 0 ? "(" + this.lastAutoCDInt.ToString() + "s)" : "");
        this.goBtnB.SetActive(!string.IsNullOrEmpty(_b));
        this.txtABC[1].text = this.strABC[1] + (_autoIndex == 2 && _autoCD > 0 ? "(" + this.lastAutoCDInt.ToString() + "s)" : "");
        this.goBtnC.SetActive(!string.IsNullOrEmpty(_c));
        this.txtABC[2].text = this.strABC[2] + (_autoIndex == 3 && _autoCD > 0 ? "(" + this.lastAutoCDInt.ToString() + "s)" : "");
        this.txtDesc.text = text;

        // The background grows with the text: a 100-high description gives max(460, 540) = 540.
        this.transBg.sizeDelta = new Vector2(this.transBg.sizeDelta.x, Mathf.Max(460, this.txtDesc.preferredHeight + 440));

        currSelect = -1;
        // With currSelect at -1, stepping by 1 lands on the first non-empty label, normally A at
        // index 0.
        SetSelect(1);
    }

    protected override void Tick(float delta)
    {
        if (this.resetSelectPosCount > 0)
        {
            this.resetSelectPosCount--;
            // Moves the highlight onto the selected button on each of the next two Ticks.
            uiCache.listTransform[1].localPosition = uiCache.listButton[this.currSelect].transform.localPosition;
        }

        if (this.autoCD > 0)
        {
            autoCD -= delta;
            // When time runs out, the button at autoIndex acts as if pressed; an index outside
            // 1..3 ends the countdown without pressing anything.
            if (autoCD <= 0)
            {
                switch (this.autoIndex)
                {
                    default: break;
                    case 1: this.doA(); break;
                    case 2: this.doB(); break;
                    case 3: this.doC(); break;
                }
                return;
            }
            int _autoCDInt = (int)Mathf.Ceil(this.autoCD);
            // While a countdown runs, frames without a change in whole seconds return here, so the
            // arrow sway below only runs without a countdown or on the frame the number changes.
            if (this.lastAutoCDInt == _autoCDInt)
                return;
            this.lastAutoCDInt = _autoCDInt;
            int _autoTextIndex = this.autoIndex - 1;
            if (_autoTextIndex >= 0 && _autoTextIndex < 3)
                this.txtABC[_autoTextIndex].text = this.strABC[_autoTextIndex] + "(" + this.lastAutoCDInt.ToString() + "s)";
        }
        // Unscaled time keeps the ±10 unit sway going while time scale is 0; one cycle lasts 2π/3,
        // about 2.1 s.
        float _offX = MathF.Sin(Time.unscaledTime * 3f) * 10;
        this.transL.localPosition = this.transLPos + Vector3.right * _offX;
        this.transR.localPosition = this.transRPos + Vector3.left * _offX;
    }

    private void SetSelect(int addIndex)
    {
        int _index = this.currSelect + addIndex;

        int _newSelect = this.currSelect;
        // Walks in the step direction and skips empty labels; if no non-empty label is found, the
        // selection stays where it was.
        for (; _index <= 2 && _index >= 0; _index += addIndex)
        {
            if (string.IsNullOrEmpty(this.strABC[_index]))
                continue;
            _newSelect = _index;
            break;
        }

        if (currSelect == _newSelect)
            return;

        this.currSelect = _newSelect;
        // Two Ticks are counted so the highlight follows the new button on more than one frame.
        this.resetSelectPosCount = 2;

        for (int i = 0; i < 3; i++)
        {
            this.uiCache.listText[i].color = (currSelect == i) ? colSelect : colNormal;
            this.uiCache.listText[i].fontSize = (currSelect == i) ? 28 : 24;
        }
    }

    protected override void HandlePress(KeyCode code)
    {
        switch (code)
        {
            case KeyCode.Space:
                AudioUtil.PlayClick();
                // Any selection other than 0 or 1 is treated as C.
                if (currSelect == 0)
                    doA();
                else if (currSelect == 1)
                    doB();
                else
                    doC();
                break;
            case KeyCode.UpArrow:
                AudioUtil.PlayClick();
                SetSelect(-1);
                break;
            case KeyCode.DownArrow:
                AudioUtil.PlayClick();
                SetSelect(1);
                break;
            case KeyCode.Escape:
                Close();
                if (this.callBack != null)
                    this.callBack(0);
                break;
        }
    }

    private void doA()
    {
        // Close runs before the callback, so the dialog is already closed when the callback runs.
        this.Close();
        if (this.callBack != null)
            this.callBack(1);
    }
    public void doB()
    {
        this.Close();
        if (this.callBack != null)
            this.callBack(2);
    }
    public void doC()
    {
        Close();
        if (this.callBack != null)
            this.callBack(3);
    }
}
