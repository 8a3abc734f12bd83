/*
 * Drives a download-progress overlay for resource updates. It has a centre message box with OK/No
 * buttons, a current-scene progress bar, and a base-resource progress bar with play/stop buttons
 * and a spinning notice icon. The lazy Instance getter creates the prefab under UIRoot, binds the
 * widgets in OnFirstShow and hides it. Open then chooses the message box and bars from the
 * UpdateInfo passed in, or base-resource mode when none is given. Each frame, Update polls
 * UpdateSystem once a second for sizes and speed, swaps bars by sliding them between local y 0 and
 * y 100 with MyTweenPosition, keeps a 2 s play/stop cooldown, and pauses or resumes downloads as
 * the network drops or returns.
 */
using System;
using Launch.Code.Logic;
using Launch.UpdateForm.Center;
using Launch.Update.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Launch.UpdateForm.Form
{
    public class UIUpdateNoticeForm : MonoBehaviour
    {
        #region 字段
        private Button _okBtn;
        private Button _noBtn;
        private Text _msgLabel;
        private Text _noLabel;
        private Text _returnLabel;
        private Text _4GNoticeLabel;

        private Transform _centerTrans;

        private Text _curPgrLabel;
        private Image _curNoticeIcon;
        private Text _curPgrValue;
        private Image _curPgrBar;
        private Transform _curPgrTrans;

        private Text _basePgrLabel;
        private Image _basePgrBar;
        private Button _stopBtn;
        private Button _playBtn;

        private Button _baseNoticeBtn;
        private Image _baseNoticeIcon;
        private Text _baseNoticeLabel;
        private Transform _basePrgTrans;
        private Transform _baseValueBGTrans;
        private Transform _topTrans;


        /// <summary>
        /// Null when the form was opened for the silent base-resource download; Open sets it from
        /// its argument.
        /// </summary>
        private UpdateInfo _updateInfo;
        /// <summary>
        /// Together with _showBaseResProgress this chooses which bar RefreshProgress updates each
        /// second; the current-scene bar is checked first.
        /// </summary>
        private bool _showCurSceneProgress;
        private bool _showBaseResProgress;
        /// <summary>
        /// Seconds the base detail panel has been visible; when it reaches AUTO_HIDE_LIMIT (10 s)
        /// the panel slides up.
        /// </summary>
        private float _autoHideDetail = 0f;
        private const float AUTO_HIDE_LIMIT = 10;
        private float _timeDelta = 0;
        private bool _showBaseResDetail = true;
        /// <summary>
        /// Icon spin angle in degrees, wrapped back to 0 at 360; _rotateSpeed follows the download
        /// speed.
        /// </summary>
        private float _rotateDeltaZ = 0;
        private float _rotateSpeed = 30f;
        /// <summary>
        /// Last speed read from UpdateSystem, refreshed once a second; the labels format it as
        /// KB/s, or MB/s above 1000.
        /// </summary>
        private int _speedPerS;
        private bool _clickEnable = true;
        //等待2s，避免播放暂停按钮点击过快，需要采用定时轮询的方式来实现
        private float _clickEnableTimeDown = 0f;
        /// <summary>
        /// Set at the end of OnFirstShow; Update does nothing until then because the widget fields
        /// are still null.
        /// </summary>
        private bool _firstShowed;
        #endregion

        #region Life Time

        private static UIUpdateNoticeForm _instance;

        public static UIUpdateNoticeForm Instance
        {
            get
            {
                // The first access builds the form: it loads the prefab, parents it under the
                // scene object named UIRoot, gets or adds this component, binds widgets, and then
                // hides it, so callers must still call Open to show it.
                if (_instance == null)
                {
                    GameObject uiRoot = GameObject.Find("UIRoot");
                    // 创建UpadteNoticeForm对应的游戏对象，这里确保了第一次调用单例时，向场景中添加该游戏对象
                    GameObject go = UpdateCenter.LoadPrefabFromResources("Default/UI/UIUpdateNoticeForm", "UIUpdateNoticeForm");
                    UpdateCenter.AddChild(uiRoot, go);
                    _instance = go.GetComponent<UIUpdateNoticeForm>();
                    if (_instance == null)
                    {
                        _instance = go.AddComponent<UIUpdateNoticeForm>();
                    }
                    _instance.OnFirstShow();
                    _instance.Close();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 显示面板
        /// </summary>
        /// <param name="obj"></param>
        public void Open(object obj)
        {
            // Any argument that is not an UpdateInfo is treated the same as null.
            _updateInfo = obj as UpdateInfo;

            bool canShowUI = true;
            // Without update info the form would only show base-resource progress, so it stays
            // closed when the downloaded size already reaches the total.
            if (_updateInfo == null)
            {
                Debug.LogError("UIUpdateNoticeForm:OnOpen -> updateInfo is null!!");

                int totalSize = UpdateSystem.Instance.GetBaseResTotalSize();
                if (UpdateSystem.Instance.GetTotalDownloadedSize() >= totalSize)
                {
                    canShowUI = false;
                }
            }

            if (!canShowUI)
                return;

            // 面板显示时该游戏对象必须是Active
            this.gameObject.SetActive(true);

            // No UpdateInfo means base-resource mode: the message box stays hidden and only the
            // base bar is shown.
            _showBaseResProgress = _updateInfo == null;
            ResetMsgBoxPos();

            //如果是切换场景 需要显示弹窗
            HideMsgBox(_showBaseResProgress);

            // This clears _showCurSceneProgress, so ShowBaseResProgress below always takes its
            // slide-in branch for the base bar.
            HideCurProgress(true);
            // The left side short-circuits, so _updateInfo is only dereferenced when it is
            // non-null; when a NoAction exists, the cancel button shows its return label.
            ShowReturnToLoginLabel(!_showBaseResProgress && _updateInfo.NoAction != null);
            SetPlayAndPauseBtnVisible();
            ShowBaseResProgress();
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        public void Close()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Resolves each widget by its path under the prefab root and hooks up the button handlers;
        /// it must run before Update or any handler, which Instance ensures.
        /// </summary>
        protected void OnFirstShow()
        {
            _msgLabel = FindUI<Text>("Center/MsgLabel");
            _noLabel = FindUI<Text>("Center/NoBtn/Cancel");
            _returnLabel = FindUI<Text>("Center/NoBtn/Return");
            _4GNoticeLabel = FindUI<Text>("Center/WarningLabel");
            _okBtn = FindUI<Button>("Center/OkBtn");
            _noBtn = FindUI<Button>("Center/NoBtn");

            _curPgrLabel = FindUI<Text>("Top/CurSceneProgress/ProgressLabel");
            _curNoticeIcon = FindUI<Image>("Top/CurSceneProgress/Image");
            _curPgrBar = FindUI<Image>("Top/CurSceneProgress/ValueBG/ProgressBar");
            _curPgrValue = FindUI<Text>("Top/CurSceneProgress/ValueBG/Label");
            _curPgrTrans = this.transform.Find("Top/CurSceneProgress");

            _basePgrLabel = FindUI<Text>("Top/BaseResProgress/ValueBG/Label");
            _basePgrBar = FindUI<Image>("Top/BaseResProgress/ValueBG/ProgressBar");
            _stopBtn = FindUI<Button>("Top/BaseResProgress/ValueBG/StopPlay/Stop");
            _playBtn = FindUI<Button>("Top/BaseResProgress/ValueBG/StopPlay/Play");

            _baseNoticeIcon = FindUI<Image>("Top/BaseResProgress/NoticeIcon");
            _baseNoticeLabel = FindUI<Text>("Top/BaseResProgress/NoticeIcon/Label");
            // The rotating notice icon also acts as a button that toggles the base detail panel.
            _baseNoticeBtn = _baseNoticeIcon.transform.GetComponent<Button>();

            _basePrgTrans = transform.Find("Top/BaseResProgress");
            _baseValueBGTrans = transform.Find("Top/BaseResProgress/ValueBG");
            _topTrans = transform.Find("Top");
            _centerTrans = transform.Find("Center");

            _okBtn.onClick.AddListener(OnClickOkBtn);
            _noBtn.onClick.AddListener(OnClickNoBtn);
            _playBtn.onClick.AddListener(OnClickPlayBtn);
            _stopBtn.onClick.AddListener(OnClickStopBtn);
            _baseNoticeBtn.onClick.AddListener(OnClickNoticeIconBtn);

            _firstShowed = true;
        }
        #endregion

        private void Update()
        {
            if (!_firstShowed)
                return;
            // RefreshProgress updates _rotateSpeed before the icon is rotated with it in the same
            // frame.
            RefreshProgress();
            UpdateNoticeIconRotate();
            UpdatePlayAndStopBtnClickable();
            //自动暂停与继续资源
            UpdateAutoPausedOrPlay();
        }

        /// <summary>
        /// True only while a pause was started by the offline check, so a pause the user chose is
        /// not resumed automatically.
        /// </summary>
        private bool _stopByOffNet = false;
        private float autoPausedOrPlayDelta = 1f;
        /// <summary>
        /// 是否继续或者暂停下载,注：只处理因断网而触发的暂停
        /// </summary>
        private void UpdateAutoPausedOrPlay()
        {
            // Counts down so the network check runs about once per second rather than every frame.
            autoPausedOrPlayDelta -= Time.deltaTime;
            if (autoPausedOrPlayDelta > 0)
                return;

            autoPausedOrPlayDelta = 1f;
            bool _isPaused = UpdateSystem.Instance.IsPaused();
            //网络断开，则暂停下载，暂停了默认标志成由断网触发的
            if (_isPaused == false && Application.internetReachability == NetworkReachability.NotReachable)
            {
                // The stop goes through OnClickStopBtn, so the 2 s cooldown applies; if the
                // cooldown blocks it, IsPaused stays false and the check repeats a second later.
                _stopByOffNet = _isPaused == false ? true : false;
                OnClickStopBtn();
                return;

            }

            //如果是由断网而触发暂停的，那么在有网的时候，继续下载
            if (_stopByOffNet == true && _isPaused == true && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                OnClickPlayBtn();
            }
        }

        /// <summary>
        /// 显示面板
        /// </summary>
        /// <param name="obj"></param>
        private void OnOpen(object obj)
        {
            _updateInfo = obj as UpdateInfo;

            bool canShowUI = true;
            if (_updateInfo == null)
            {
                Debug.LogError("UIUpdateNoticeForm:OnOpen -> updateInfo is null!!");

                int totalSize = UpdateSystem.Instance.GetBaseResTotalSize();
                if (UpdateSystem.Instance.GetTotalDownloadedSize() >= totalSize)
                {
                    canShowUI = false;
                }
            }

            if (!canShowUI)
                return;

            _showBaseResProgress = _updateInfo == null;
            ResetMsgBoxPos();

            //如果是切换场景 需要显示弹窗
            HideMsgBox(_showBaseResProgress);

            HideCurProgress(true);
            ShowReturnToLoginLabel(!_showBaseResProgress && _updateInfo.NoAction != null);
            SetPlayAndPauseBtnVisible();
            ShowBaseResProgress();
        }

        /// <summary>
        /// Accepting the prompt switches from base mode to current-scene mode: it resumes any
        /// pause, hides the box, parks the scene bar active at y 100, then slides the base bar up
        /// and the scene bar down.
        /// </summary>
        private void OnClickOkBtn()
        {
            _showBaseResProgress = false;
            if (UpdateSystem.Instance.IsPaused())
            {
                UpdateSystem.Instance.ResumeAll();
            }
            HideMsgBox(true);
            SetPositionOffScreen(_curPgrTrans);
            PositionAnimQueue(_basePrgTrans.gameObject, _curPgrTrans.gameObject, delegate
            {
                // RefreshProgress starts updating the scene bar only after the slide-down tween
                // finishes.
                _showCurSceneProgress = true;
            });
            if (_updateInfo.OkAction != null)
                _updateInfo.OkAction();

            // Fills the scene bar at once so it is not blank during the slide; otherwise it would
            // wait up to a second for RefreshProgress.
            SetCurProgressInfo();
            SetPlayAndPauseBtnVisible();
        }

        private void OnClickNoBtn()
        {
            if (_updateInfo.NoAction != null)
                _updateInfo.NoAction();
            HideMsgBox(true);
        }

        /// <summary>
        /// The automatic network resume also calls this method, and both paths clear _stopByOffNet.
        /// </summary>
        private void OnClickPlayBtn()
        {
            if (!_clickEnable)
                return;
            UpdateSystem.Instance.ResumeAll();
            SetPlayAndPauseBtnVisible(false);
            // Starts the cooldown that UpdatePlayAndStopBtnClickable lifts after 2 s; the play and
            // stop buttons share it.
            _clickEnable = false;
            _stopByOffNet = false;
        }

        private void OnClickStopBtn()
        {
            if (!_clickEnable)
                return;
            UpdateSystem.Instance.PauseAll();
            SetPlayAndPauseBtnVisible(true);
            _clickEnable = false;
        }

        /// <summary>
        /// A hidden detail panel slides back in; a visible one has its timer set to the limit, so
        /// RefreshProgress hides it on the next frame while base mode is active.
        /// </summary>
        private void OnClickNoticeIconBtn()
        {
            if (!_showBaseResDetail)
            {
                _showBaseResDetail = true;
                PositionAnim(_baseValueBGTrans.gameObject, true);
            }
            else
            {
                _autoHideDetail = AUTO_HIDE_LIMIT;
            }
        }

        private void OnTweenFinish()
        {
            HideMsgBox(true);
            HideCurProgress(false);
        }

        private void SetPlayAndPauseBtnVisible()
        {
            bool isPaused = UpdateSystem.Instance.IsPaused();
            // Either a global pause or a base-resource pause counts as paused, which shows the
            // play button and hides stop.
            isPaused |= UpdateSystem.Instance.IsBaseResPaused();
            SetPlayAndPauseBtnVisible(isPaused);
        }

        private void SetPlayAndPauseBtnVisible(bool isPaused)
        {
            _playBtn.gameObject.SetActive(isPaused);
            _stopBtn.gameObject.SetActive(!isPaused);
        }

        private void UpdateNoticeIconRotate()
        {
            _rotateDeltaZ += _rotateSpeed * Time.deltaTime;
            if (_rotateDeltaZ >= 360)
            {
                _rotateDeltaZ = 0;
            }
            // The accumulated angle is negated before it is applied to Z.
            _baseNoticeIcon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -_rotateDeltaZ));
        }

        private void RefreshProgress()
        {
            _timeDelta += Time.deltaTime;
            if (_timeDelta >= 1f)
            {
                _speedPerS = UpdateSystem.Instance.GetDownloadSpeed();
                // This is integer division: a speed of 512 gives 102 degrees per second, and any
                // speed below 5 stops the spin.
                _rotateSpeed = _speedPerS / 5;
                _timeDelta = 0;
                // The scene bar has priority. When its download finishes, the base detail panel is
                // reset to y 0 and the bars swap, and base mode resumes with detail shown once the
                // tween ends.
                if (_showCurSceneProgress)
                {
                    SetCurProgressInfo();
                    if (UpdateSystem.Instance.IsCurSceneDownloadFinish())
                    {
                        _showCurSceneProgress = false;
                        _baseValueBGTrans.localPosition = Vector3.zero;
                        PositionAnimQueue(_curPgrTrans.gameObject, _basePrgTrans.gameObject, delegate
                        {
                            _showBaseResProgress = true;
                            _showBaseResDetail = true;
                        });
                        Debug.Log("当前场景资源下载完成");
                    }
                }
                else if (_showBaseResProgress)
                {
                    // A y of 0 means the scene bar is still on screen, so it is slid up before
                    // base progress takes over.
                    if (_curPgrTrans.localPosition.y == 0)
                    {
                        PositionAnim(_curPgrTrans.gameObject, false);
                    }
                    SetBaseProgressInfo();
                    // On completion base mode ends and the bar slides away, so refreshes and the
                    // auto-hide timer stop.
                    if (UpdateSystem.Instance.IsBaseResDownloadFinish())
                    {
                        _showBaseResProgress = false;
                        PositionAnim(_basePrgTrans.gameObject, false);
                        Debug.Log("静默更新下载完成");
                    }
                }
            }
            // Runs every frame, not once a second, so the detail panel hides 10 s after it was
            // shown or its timer was reset.
            if (_showBaseResProgress && _showBaseResDetail)
            {
                _autoHideDetail += Time.deltaTime;
                if (_autoHideDetail >= AUTO_HIDE_LIMIT)
                {
                    _autoHideDetail = 0;
                    _showBaseResDetail = false;
                    PositionAnim(_baseValueBGTrans.gameObject, false);
                }
            }
        }

        private void UpdatePlayAndStopBtnClickable()
        {
            if (!_clickEnable)
            {
                _clickEnableTimeDown += Time.deltaTime;
                if (_clickEnableTimeDown >= 2)
                {
                    _clickEnable = true;
                    _clickEnableTimeDown = 0;
                }
            }
        }

        private void HideCurProgress(bool hide)
        {
            _curPgrTrans.gameObject.SetActive(!hide);
            _showCurSceneProgress = !hide;
        }

        private void HideBaseProgress(bool hide)
        {
            _basePrgTrans.gameObject.SetActive(!hide);
            _showCurSceneProgress = !hide;
        }

        private void ShowReturnToLoginLabel(bool show)
        {
            _returnLabel.gameObject.SetActive(show);
            _noLabel.gameObject.SetActive(!show);
        }

        private void ResetMsgBoxPos()
        {
            _centerTrans.localPosition = Vector3.zero;
            _centerTrans.localScale = Vector3.one;
        }

        /// <summary>
        /// With scene progress active, the base bar swaps out for the scene bar, or only slides
        /// away when there is no update info; otherwise the base bar slides in from y 100.
        /// </summary>
        private void ShowBaseResProgress()
        {
            if (_showCurSceneProgress)
            {
                if (_updateInfo != null)
                    PositionAnimQueue(_basePrgTrans.gameObject, _curPgrTrans.gameObject);
                else
                    PositionAnim(_basePrgTrans.gameObject, false);
                SetPlayAndPauseBtnVisible();
            }
            else
                PositionAnim(_basePrgTrans.gameObject, true);
        }

        private void Check4GNetNotice()
        {
            _4GNoticeLabel.gameObject.SetActive(UpdateSystem.Instance.Is4G());
        }

        /// <summary>
        /// Slides move along local Y between 0 (visible) and 100 (off screen) over 0.7 s. Moving
        /// down first snaps the object to 100 so it always enters from the same height, while
        /// moving up starts from wherever it is.
        /// </summary>
        private MyTweenPosition PositionAnim(GameObject go, bool moveDown)
        {
            Vector3 srcPos = go.transform.localPosition;
            Vector3 targetPos;
            if (moveDown)
            {
                targetPos = new Vector3(srcPos.x, 0, srcPos.z);
                go.transform.localPosition = new Vector3(srcPos.x, 100, srcPos.z);
            }
            else
            {
                targetPos = new Vector3(srcPos.x, 100, srcPos.z);
            }
            return MyTweenPosition.Create(go, targetPos, 0.7f);
        }

        /// <summary>
        /// Chains two slides: moveUp leaves first, and only in its callback does moveDown enter and
        /// the optional action run.
        /// </summary>
        private void PositionAnimQueue(GameObject moveUp, GameObject moveDown, Action action = null)
        {
            PositionAnim(moveUp, false).Callback = delegate
            {
                PositionAnim(moveDown, true).Callback = null;
                if (action != null)
                {
                    action();
                }
            };
        }

        /// <summary>
        /// Places the object at the off-screen start height and activates it, ready for a
        /// PositionAnim moveDown.
        /// </summary>
        private void SetPositionOffScreen(Transform trans)
        {
            Vector3 pos = trans.localPosition;
            trans.localPosition = new Vector3(pos.x, 100, pos.z);
            trans.gameObject.SetActive(true);
        }

        /// <summary>
        /// The message text and the 4G warning are refreshed only when the box is shown and update
        /// info exists.
        /// </summary>
        private void HideMsgBox(bool hide)
        {
            _centerTrans.gameObject.SetActive(!hide);

            if (!hide && _updateInfo != null)
            {
                _msgLabel.text = _updateInfo.Message;
                Check4GNetNotice();
            }
        }

        private void SetCurProgressInfo()
        {
            if (_updateInfo != null)
            {
                long cur;
                long total;
                // GetCurSceneProgress yields total before cur. Example: cur 5242880 and total
                // 20971520 give "25.0%" and "5.0MB/20.0MB"; a zero total shows 0% instead of
                // dividing by zero.
                _updateInfo.GetCurSceneProgress(out total, out cur);
                _curPgrLabel.text = string.Format("{0:F1}%", total > 0 ? (float)cur / (float)total * 100f : 0);
                int kb = _speedPerS;
                // Speeds above 1000 are divided by 1024 in integer math, so 2048 shows (2.0MB/s)
                // and 1500 shows (1.0MB/s); otherwise 800, for example, shows (800KB/s).
                if (kb > 1000)
                {
                    kb /= 1024;
                    _curPgrValue.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F1}MB/s)", cur * 1.0f / 1024 / 1024, total * 1.0f / 1024 / 1024, kb);
                }
                else
                {
                    _curPgrValue.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F0}KB/s)", cur * 1.0f / 1024 / 1024, total * 1.0f / 1024 / 1024, kb);
                }
                _curPgrBar.fillAmount = total > 0 ? (float)cur / (float)total : 0;
            }
        }

        private void SetBaseProgressInfo()
        {
            // Both sizes arrive as int byte counts and are shown in MB, in the same format as the
            // scene bar.
            int totalSize = UpdateSystem.Instance.GetBaseResTotalSize();
            int downloadedSize = UpdateSystem.Instance.GetTotalDownloadedSize();
            int kb = _speedPerS;
            if (kb > 1000)
            {
                kb /= 1024;
                _basePgrLabel.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F1}MB/s)", downloadedSize * 1.0f / 1024 / 1024, totalSize * 1.0f / 1024 / 1024, kb);
            }
            else
            {
                _basePgrLabel.text = string.Format("{0:F1}MB/{1:F1}MB ({2:F0}KB/s)", downloadedSize * 1.0f / 1024 / 1024, totalSize * 1.0f / 1024 / 1024, kb);
            }
            _basePgrBar.fillAmount = totalSize > 0 ? (float)downloadedSize / (float)totalSize : 0;
            // The icon's number is the fill truncated to a whole percent; for example, 0.257 shows
            // 25.
            _baseNoticeLabel.text = ((int)(_basePgrBar.fillAmount * 100)).ToString();
        }

        public T FindUI<T>(string name) where T : Component
        {
            // Searches relative to this form's own transform.
            return FindUI<T>(transform, name);
        }

        /// <summary>
        /// Logs an error and returns null when the path is missing; if the node exists but has no
        /// T, a new T is added, so a found node always yields a component.
        /// </summary>
        public T FindUI<T>(Transform transInst, string name) where T : Component
        {
            T t = (T)null;
            Transform transform = transInst.Find(name);
            if (transform == null)
            {
                Debug.LogError("找不到节点 " + name);
            }
            else
            {
                t = transform.GetComponent<T>();
                if (t == null)
                {
                    t = transform.gameObject.AddComponent<T>();
                }
            }
            return t;
        }
    }
}
