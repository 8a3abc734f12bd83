/*
 * Full-screen welcome panel with three tabs, each tied to one action: tab 0 opens a localized web
 * address, tab 1 opens a page in the Steam overlay, and tab 2 copies a localized string to the
 * clipboard. currIndex holds the selected tab, and SelectTab is the only place that changes it and
 * moves the highlight and label colours. Buttons, the Space, Escape and arrow keys, and the cycle
 * button all go through SelectTab, OnBtnYes or OnBtnBack. Controller icons are registered under
 * the root object's name when resources load and removed under that name on close.
 */
using Steamworks;
using UI;
using UnityEngine;
 
    [DoNotRename]
    internal class WelcomeUI : UIScene
    {
        private int currIndex;

        public override string PrefabPath => "ui/panel/other/welcome_ui.prefab";

        public override SceneGroup Group => SceneGroup.FLOAT;

        public override bool isFullScreen => true;

        public override bool InterruptEvent => true;//因为可以返回游戏，关闭时返回主界面中断事件

        public override bool DestroyWhenClose => true;

        protected override void OnUIResLoaded()
        {
            // Button 0 acts on the current tab, button 2 cycles tabs and button 1 closes.
            uiCache.listButton[0].onClick.AddListener(OnBtnYes);
            uiCache.listButton[2].onClick.AddListener(OnBtnChoose);
            uiCache.listButton[1].onClick.AddListener(OnBtnBack);
            // Tab buttons 3 to 5 select tabs 0 to 2 and act at once.
            uiCache.listButton[3].onClick.AddListener(() => { SelectTab(0); OnBtnYes(); });
            uiCache.listButton[4].onClick.AddListener(() => { SelectTab(1); OnBtnYes(); });
            uiCache.listButton[5].onClick.AddListener(() => { SelectTab(2); OnBtnYes(); });

            InitController();

            // Starting at -1 keeps SelectTab(1) from being skipped as a repeat, and keeps it from
            // recolouring a previous label or playing a click.
            currIndex = -1;
            SelectTab(1);
        }

        public override void InitLanguage()
        {
            uiCache.listText[0].text = T.t("welcome_txt");
            uiCache.listText[1].text = T.t("welcome_tab1");
            uiCache.listText[2].text = T.t("welcome_tab3");
            uiCache.listText[3].text = T.t("welcome_tab2");
            uiCache.listText[4].text = T.t("browse");
            uiCache.listText[5].text = T.t("wish_list");

            uiCache.listText[6].text = T.t("copy");
            uiCache.listText[7].text = T.t("qq");
            uiCache.listText[8].text = T.t("qq2");

            uiCache.listText[12].text = T.t("yes");
            uiCache.listText[13].text = T.t("choose");
            uiCache.listText[14].text = T.t("back");
        }

        private void InitController()
        {
            // Each hint is keyed by the root object's name, which OnClose later passes to
            // UnRegisAll.
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "OK", uiCache.listImage[0], "space", "gp_buttonSouth");
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Select", uiCache.listImage[1], "u_d", "gp_dpad_up", "gp_dpad_down");
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "Back", uiCache.listImage[2], "kb_esc", "gp_buttonEast");
        }

        protected override void HandlePress(KeyCode code)
        {
            switch (code)
            {
                case KeyCode.Escape:
                    OnBtnBack();
                    break;
                case KeyCode.Space:
                    OnBtnYes();
                    break;
                // Up and down step the index by one. SelectTab ignores anything outside 0..2, so
                // stepping does not wrap.
                case KeyCode.UpArrow:
                    SelectTab(currIndex - 1);
                    break;
                case KeyCode.DownArrow:
                    SelectTab(currIndex + 1);
                    break;
            }
        }

        #region 按钮响应

        private void OnBtnYes()
        {
            AudioUtil.PlayClick();
            // Any currIndex outside 0..2 does nothing here apart from the click sound.
            switch (currIndex)
            {
                default:
                    break;
                case 0:
                    Application.OpenURL(T.t("bilibili_url"));
                    break;
                case 1:
                    // Without an initialised Steam client the press only plays the click.
                    if (!SteamManager.Initialized)
                        return;
                    SteamFriends.ActivateGameOverlayToWebPage("https://store.steampowered.com/widget/YOUR_APP_ID/");
                    break;
                case 2:
                    // Copies the localized string to the system clipboard, then confirms through
                    // SysInfoUI.
                    GUIUtility.systemCopyBuffer = T.t("email_addr");
                    SysInfoUI.OpenWith(T.t("copy_ok"));
                    break;
            }
        }

        private void OnBtnChoose()
        {
            AudioUtil.PlayClick();
            
            // Cycles 1, 2, then 0.
            int index = this.currIndex + 1;
            index = index > 2 ? 0 : index;
            SelectTab(index);
        }

        private void OnBtnBack()
        {
            AudioUtil.PlayClick();
            Close();
        }

        #endregion

        /// <summary>
        /// Only indices 0 to 2 are accepted. The selected label is listText[index + 4] and the
        /// highlight moves to listButton[index + 3].
        /// </summary>
        private void SelectTab(int index)
        {
            if (index < 0 || index > 2)
                return;

            if (currIndex == index)
                return;

            // Holds only after a tab has been chosen, so the first selection neither plays a click
            // nor resets any label.
            if (currIndex >= 0)
            {
                AudioUtil.PlayClick();
                uiCache.listText[currIndex + 4].color = Color.white;
            }
            currIndex = index;
            //三个按钮的位置
            uiCache.listTransform[0].localPosition = uiCache.listButton[currIndex + 3].transform.localPosition;
            uiCache.listText[currIndex + 4].color = Color.black;
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Uses the same root-name key that InitController registered with.
            ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
        }
    }
