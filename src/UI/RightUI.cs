/*
 * Drives four main-scene HUD panels: a marker over the current interaction target, a fading tip
 * for a pickable item, a six-slot talent skill bar with cooldown overlays, and a top-left block
 * with animated bars, level, FPS and map-level info. Each panel builds its state in OnUIResLoaded
 * and then calls OnReappear or OnEnterWorld so first display and later reappearances share one
 * setup path. Game state arrives through EventCenter and UIManager events, and RightUI,
 * SceneTipsUI and TopLeftUI remove their subscriptions in OnClose. Per-frame Tick methods poll
 * logic and data singletons and ease on-screen values toward them. ShortcutUI and TopLeftUI slide
 * their root transform back to its prefab position through InitFade and DoFade.
 */
using System;
using Scene;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using Spine.Unity;

namespace UI
{
	/// <summary>
	/// 展示元素UI
	/// </summary>
	class RightUI : UIScene
	{
		public override string PrefabPath { get { return "ui/panel/main/right_ui.prefab"; } }
		public override SceneGroup Group { get { return SceneGroup.MAIN; } }
		public override bool isFullScreen { get { return false; } }
		public override bool InterruptEvent { get { return false; } }
		
        /// <summary>
        /// Element the marker currently follows; null means no marker, and Tick does nothing while
        /// it is null.
        /// </summary>
        private BaseLgcElement interactionLgcEle;

		protected override void OnUIResLoaded()
		{
			// The marker starts hidden and only appears once onInteractionEleChange resolves a
			// non-null element.
			uiCache.listImage[0].gameObject.SetActive(false);

			OnReappear();
		}
		
		/// <summary>
		/// These subscriptions are paired with the removals in OnClose; OnUIResLoaded also calls
		/// this method, so the first display subscribes as well.
		/// </summary>
		protected override void OnReappear()
		{
			EventCenter.onCustomKeyChange += InitController;
			EventCenter.onInteractionEleChange += onInteractionEleChange;
			InitController();
		}

		public override void InitLanguage()
		{
			if (interactionLgcEle != null)
			{
                // Re-running the change handler with the same id looks the element up again and
                // rebuilds the label in the new language.
                onInteractionEleChange(interactionLgcEle.id);
			}
		}

		private void InitController()
		{
			// Binds prompt text listText[0] under this panel's root name to the keyboard key
			// arrKB[5] (prefixed "kb_") and gamepad button 5; it is re-run on onCustomKeyChange so
			// a rebound key shows its new name.
			ControllerIconManager.Instance.RegisText(rootGameObject.name, "Interact", uiCache.listText[0],
			    "kb_" + InputManager.Instance.arrKB[5].name, ControllerIconManager.Instance.GetGamepadBtnName(5));
		}

		protected override void OnClose()
        {
            // Clearing the element stops Tick from moving the marker after close.
            interactionLgcEle = null;
			EventCenter.onCustomKeyChange -= InitController;
            EventCenter.onInteractionEleChange -= onInteractionEleChange;
        }

        private void onInteractionEleChange(int eleId)
        {
            // The element is looked up by id on every change; any id that yields null hides the
            // marker, which is how an interaction is cleared.
            interactionLgcEle = Singleton<LogicScene>.Instance.GetElement(eleId);
            if (interactionLgcEle != null)
            {
                uiCache.listImage[0].gameObject.SetActive(true);

                // Monsters show their translated config name; other types build a key from the
                // enum name, so ElementType.Item becomes "interaction_Item" before translation.
                if (interactionLgcEle.EType == ElementType.Monster)
                {
                    uiCache.listText[1].text = T.t((interactionLgcEle as BaseLgcActor).cfg.name);
                }
                else
                {
                    uiCache.listText[1].text = T.t("interaction_" + interactionLgcEle.EType.ToString());
                }
            }
            else
            {
                uiCache.listImage[0].gameObject.SetActive(false);
            }
        }
		
        protected override void Tick(float delta)
        {
            if (interactionLgcEle != null)
            {
                // The element's land position goes through the main camera to screen space and
                // then to UI space, so the marker tracks the element every frame.
                var screenPos = Camera.main.WorldToScreenPoint(interactionLgcEle.landPos.vec3);
                uiCache.listImage[0].transform.localPosition = UIManager.Instance.ScreenToUIPoint(screenPos);

                // Outside the World state only the position updates; a monster whose actor or
                // config is missing returns early and keeps the previous label.
                if (Singleton<StateManager>.Instance.currStateType == StateType.World)
                {
                    if (interactionLgcEle.EType == ElementType.Monster)
                    {
                        var actor = interactionLgcEle as BaseLgcActor;
                        if (actor == null || actor.cfg == null)
                        {
                            return;
                        }
                        uiCache.listText[1].text = T.t(actor.cfg.name);
                    }
                    else
                    {
                        uiCache.listText[1].text = T.t("interaction_" + interactionLgcEle.EType.ToString());
                    }
                }
            }
        }
	}
	
	/// <summary>
	/// 场景提示捡取物品UI
	/// </summary>
	class SceneTipsUI : UIScene
	{
		public override string PrefabPath { get { return "ui/panel/main/scene_tips_ui.prefab"; } }
		public override SceneGroup Group { get { return SceneGroup.MAIN; } }
		public override bool isFullScreen { get { return false; } }
		public override bool DestroyWhenClose { get { return false; } }

        /// <summary>
        /// 交互元素
        /// </summary>
        private BaseLgcElement interactionLgcEle;

		/// <summary>
		/// Created anew in every OnReappear and handed to TipsComponent.listCache in OnClose, so it
		/// is non-null only between those two calls.
		/// </summary>
		private TipsComponent component;
		
		/// <summary>
		/// Alpha of the root CanvasGroup fades the whole panel; Tick also uses alpha reaching 0 as
		/// the signal that the old tip is fully hidden.
		/// </summary>
		private CanvasGroup canvasGroup;
		
		// 将要展示的物品
		private AbsItem aimShowItem;
		
		// 正在展示Tips
		private bool showTips;
		
		protected override void OnUIResLoaded()
		{
			canvasGroup = rootGameObject.GetComponent<CanvasGroup>();
			
			OnReappear();
		}
		
		protected override void OnReappear()
        {
            EventCenter.onInteractionEleChange += onInteractionEleChange;
			
			// A fresh component per reappearance, parented to this panel's root; OnClose recycles
			// it into the shared cache.
			component = TipsComponent.Create();
			component.SetParent(rootTransform);
			
			// Starting at alpha 0 with showTips false means the first tip always fades in from
			// nothing.
			canvasGroup.alpha = 0;
			showTips = false;
        }

		public override void InitLanguage()
        {
			if(component!=null)
			{
				component.InitLanguage();
			}
			
			if (interactionLgcEle != null)
			{
                // Re-running the handler sets aimShowItem to the same item again, so the tip fades
                // out and is re-shown with translated text.
                onInteractionEleChange(interactionLgcEle.id);
			}
        }

		protected override void OnClose()
        {
            EventCenter.onInteractionEleChange -= onInteractionEleChange;
			
			if(component != null)
			{
				// The component is recycled before being cached and then nulled, so InitLanguage
				// skips it and the next OnReappear builds a new one.
				component.Recycle();
				TipsComponent.listCache.Add(component);
				component = null;
			}
        }

        private void onInteractionEleChange(int eleId)
        {
            interactionLgcEle = Singleton<LogicScene>.Instance.GetElement(eleId);
			// A tip is requested only for Item elements whose quality maps to 0 through
			// getDeelWayByEquipQuality; null elements, other types and any other result clear the
			// request.
			if(interactionLgcEle != null && interactionLgcEle.EType == ElementType.Item && 
				(int)SingletonDataPool<DplPlayer>.Instance.getDeelWayByEquipQuality((interactionLgcEle as LgcItem).cfgitem.quality) == 0)
			{
				showTips = true;
				aimShowItem = (interactionLgcEle as LgcItem).item;
			}
			else
			{
				showTips = false;
				aimShowItem = null;
			}
        }
		
		/// <summary>
		/// Three cases: no tip wanted fades out; a pending item first fades the panel to 0 and then
		/// swaps content; with nothing pending the panel fades in.
		/// </summary>
		protected override void Tick(float delta)
		{
			if(showTips==false)
			{
				if(canvasGroup.alpha>0)
				{
					// At 8 per second a fully shown panel reaches 0 in 0.125 s.
					canvasGroup.alpha -= delta * 8;
				}
			}
			else
			{
				if(aimShowItem != null)
				{
					// The current tip fades out before its contents change, so a new item never
					// replaces a visible one abruptly.
					canvasGroup.alpha -= delta * 8;
					if(canvasGroup.alpha <= 0)
					{
                        // Placement depends on the value for quality 0: a result of 0 uses (-270,
                        // 440) with both vectors at (0.5, 0.5), anything else uses (-436, 0) with
                        // both at (1, 1).
                        if((int)SingletonDataPool<DplPlayer>.Instance.getDeelWayByEquipQuality(0)==0)
                        {
                            component.SetPos(new Vector3(-270, 440, 0), Vector2.one / 2, Vector2.one / 2);
                        }
                        else
                        {
                            component.SetPos(new Vector3(-436, 0, 0), Vector2.one / 1, Vector2.one / 1);
                        }
						

						component.Show(aimShowItem, null, false);
						
						// Clearing the pending item moves Tick into the fade-in branch on the next
						// frame.
						aimShowItem = null;
					}
				}
				else
				{
					if(canvasGroup.alpha<1)
					{
						// At 12 per second the panel goes from 0 to 1 in about 0.083 s, faster
						// than it fades out.
						canvasGroup.alpha += delta * 12;
					}
					
				}
				
			}
		}
	}

    /// <summary>
    /// 快捷键UI
    /// </summary>
    class ShortcutUI : UIScene
    {
        /// <summary>
        /// Per-slot flag, true when that slot's cooldown fill was above 0 at the last flush; it
        /// detects a cooldown ending and keeps flushes running until it does.
        /// </summary>
        private bool[] arrInCd = new bool[6];
        /// <summary>
        /// Per-slot indices into InputManager.arrKB and the gamepad button names; the key-icon loop
        /// reads only the first four, and 15 and 16 are also used directly for the two skill
        /// labels.
        /// </summary>
        private int[] keys = new int[] { 11, 12, 13, 14, 15, 16 };
        private string keyboardpath = "ui/atlas/main/btn_keyboard/";
        private string controllerpath = "ui/atlas/main/btn_gamepad/";

        public override string PrefabPath { get { return "ui/panel/main/shortcut_ui.prefab"; } }
        public override SceneGroup Group { get { return SceneGroup.MAIN; } }
        public override bool isFullScreen { get { return false; } }
        public override bool InterruptEvent { get { return false; } }
        public override bool DestroyWhenClose { get { return false; } }

        /// <summary>
        /// Rest position of listTransform[0]; fadePos2 is the same point 500 units lower, where the
        /// slide-in starts.
        /// </summary>
        private Vector3 fadePos1;
        private Vector3 fadePos2;
        private float fadeDelta;

        /// <summary>
        /// Countdown that throttles cooldown refreshes; it starts at 0, so the first Tick refreshes
        /// at once.
        /// </summary>
        private float cdDelta;

        private UICache keyboardCache;
        private UICache gamepadCache;

        protected override void OnUIResLoaded()
        {
            UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;
            EventCenter.onUsedItem += OnUsedItem;
            EventCenter.onSetShortcutKey += OnSetShortcutKey;

            // The rest position is captured from the prefab before any fade moves the transform.
            fadePos1 = uiCache.listTransform[0].localPosition;
            fadePos2 = fadePos1 + Vector3.down * 500;

            keyboardCache = uiCache.listGameObject[0].GetComponent<UICache>();
            gamepadCache = uiCache.listGameObject[1].GetComponent<UICache>();
            // Images 6 to 11 are cooldown overlays, one for each icon 0 to 5 (overlay index is
            // icon index + 6), and they start empty.
            for (int i = 0; i < 6; i++)
            {
                uiCache.listImage[i + 6].fillAmount = 0;
            }

            OnReappear();
        }

        public override void InitLanguage()
        {

        }

        protected override void OnReappear()
        {
            FlushTalentSkill();
            FlushTalentSkillCD();
            // Icons and cooldowns refresh immediately; controller registration runs after a 0.01 s
            // timer.
            TimerUtil.SetTimeOut(0.01f, InitController);

            // All six flags are cleared after that flush and are rebuilt by the next flush that
            // gets past its guard.
            Array.Clear(arrInCd, 0, 6);
        }

        private void InitController()
        {
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "skill1", uiCache.listImage[13], "U", new string[] { "gp_leftTrigger" });
            ControllerIconManager.Instance.RegisButton(rootGameObject.name, "skill2", uiCache.listImage[14], "I", new string[] { "gp_rightTrigger" });
            ControllerIconManager.Instance.RegisImage(rootGameObject.name, "circle", uiCache.listImage[12], "ui/atlas/talent_main/circle_keyboard.png", "ui/atlas/talent_main/circle_controller.png");

            // The first callback passes true and the second passes false to OnInputDeviceChange.
            ControllerIconManager.Instance.RegisAction(rootGameObject.name, "skillKeyEnable", ()=>
            {
                OnInputDeviceChange(true);
            }, ()=>
            {
                OnInputDeviceChange(false);
            });
        }

        private void OnAllFullScreenUIClose()
        {
            // Besides requesting the Open fade, the icons are refreshed because the equipped
            // talents are read again.
            fadeState = FadeState.Open;
            FlushTalentSkill();
        }

        /// <summary>
        /// 道具使用
        /// </summary>
        /// <param name="sid">道具sid</param>
        private void OnUsedItem(int sid)
        {
            // Using an item refreshes both the icons and the cooldown overlays.
            FlushTalentSkill();
            FlushTalentSkillCD();
        }

        private void OnSetShortcutKey()
        {
            FlushTalentSkill();
        }

        /// <summary>
        /// Shows either the keyboard or the gamepad hint group, loads key sprites for the first
        /// four slots, and toggles the two skill buttons between keyboard images 13/14 and gamepad
        /// images 15/16.
        /// </summary>
        public void OnInputDeviceChange(bool isKeyboard)
        {
            InputManager im = InputManager.Instance;
			keyboardCache.gameObject.SetActive(isKeyboard);
			gamepadCache.gameObject.SetActive(!isKeyboard);
            for (int i = 0; i < 4; i++)
            {
                if (isKeyboard)
                {
                    // The sprite path is the keyboard folder plus "kb_" plus the key name, so a
                    // key named X loads "ui/atlas/main/btn_keyboard/kb_X.png".
                    string k = "kb_" + im.arrKB[keys[i]].name;
                    if (k != null)
                    {
                        keyboardCache.listImage[i].sprite = ResCenter.Instance.Load<Sprite>(keyboardpath + k + ".png");
                        // Keyboard icons are resized to the sprite's native size; gamepad icons
                        // keep their layout size.
                        keyboardCache.listImage[i].SetNativeSize();
                    }
                }
                else
                {
                    string g = ControllerIconManager.Instance.getGamepadBtnSpriteName(keys[i]);
                    // A null gamepad sprite name leaves that image's current sprite in place.
                    if (g != null)
                    {
                        gamepadCache.listImage[i].sprite = ResCenter.Instance.Load<Sprite>(controllerpath + g + ".png");
                    }
                }
            }

            uiCache.listImage[13].gameObject.SetActive(isKeyboard);
            uiCache.listImage[14].gameObject.SetActive(isKeyboard);
            uiCache.listImage[15].gameObject.SetActive(!isKeyboard);
            uiCache.listImage[16].gameObject.SetActive(!isKeyboard);
            // Both skill labels are set from keyboard key names whatever the active device.
            uiCache.listText[0].text = T.t("kb_" + im.arrKB[15].name);
            uiCache.listText[1].text = T.t("kb_" + im.arrKB[16].name);
            {
                string k = ControllerIconManager.Instance.getGamepadBtnSpriteName(15);
                if (k != null)
                {
                    uiCache.listImage[15].sprite = ResCenter.Instance.Load<Sprite>(controllerpath + k + ".png");
                }
            }
            {
                string k = ControllerIconManager.Instance.getGamepadBtnSpriteName(16);
                if (k != null)
                {
                    uiCache.listImage[16].sprite = ResCenter.Instance.Load<Sprite>(controllerpath + k + ".png");
                }
            }
        }

        private void FlushTalentSkill()
        {
            // The equipped-talent array is read as six slots, where 0 marks an empty slot.
            int[] list = SingletonDataPool<DplPlayer>.Instance.GetEquipedTalent();
            for (int i = 0; i < 6; i++)
            {
                if (list[i] == 0)
                {
                    // An empty slot hides only its icon; its overlay is zeroed by
                    // FlushTalentSkillCD.
                    uiCache.listImage[i].enabled = false;
                }
                else
                {
                    Cfgtalent talent = Cfgtalent.Get(list[i]);
                    uiCache.listImage[i].enabled = true;
                    uiCache.listImage[i].sprite = ResCenter.Instance.Load<Sprite>(talent.icon);
                    // A freshly shown talent starts with an empty overlay until the next cooldown
                    // flush fills in the real value.
                    uiCache.listImage[i+6].fillAmount = 0;
                }
            }
        }

        private void FlushTalentSkillCD()
        {
            LogicScene logicScene = Singleton<LogicScene>.Instance;
            LgcPlayer self = logicScene.self;
            // The pass is skipped only when no slot is flagged and the logic scene reports no
            // skill cooldown for the player; a flag still set on a just-finished slot forces one
            // more pass so the finish is detected and the flag cleared.
            if (!arrInCd[0] && !arrInCd[1] && !arrInCd[2] && !arrInCd[3] && !arrInCd[4] && !arrInCd[5] &&
                !logicScene.IsAnySkillCdIn5Minutes(self.id))
            {
                return;
            }
            DplPlayer player = SingletonDataPool<DplPlayer>.Instance;
            int[] list = player.GetEquipedTalent();
            var dictTalentTotalLevel = player.dictTalentTotalLevel;
            var listTalentDark = player.listTalentDark;
            for (int i = 0; i < 6; i++)
            {
                if (list[i] == 0)
                {
                    uiCache.listImage[i + 6].fillAmount = 0;
                }
                else
                {
                    Cfgtalent talent = Cfgtalent.Get(list[i]);
                    int level;
                    // A talent with no entry in dictTalentTotalLevel is skipped, leaving its
                    // overlay and flag unchanged.
                    if (dictTalentTotalLevel.TryGetValue(talent.id, out level))
                    {
                        // The skill comes from the talent's group at its total level, using
                        // param_dark when the talent is in listTalentDark and param otherwise.
                        Cfgskill skill = Cfgskill.Get(Cfgtalent_skill.GetByGroupAndLevel(listTalentDark.Contains(talent.id) ? 
							talent.param_dark : talent.param, level).skill);
						
						// Returns the remaining cooldown and gives the total through the out
						// parameter; a remaining value of 0 yields fill 0 without dividing by the
						// total.
						var cd = logicScene.GetSkillCD(self.id, skill.cd_group, out int skillTotalCD);
                        // Remaining cd as a fraction of the total: a remaining cd of 300
                        // against a total of 1000 gives 0.3.
                        var value = cd == 0 ? 0 : (float)cd / skillTotalCD;
                        uiCache.listImage[i + 6].fillAmount = value;
                        // Fires once when a flagged slot drops to 0, e.g. fill 0.02 on one flush
                        // and 0 on the next; the effect is placed on the overlay, one above this
                        // canvas's sorting order.
                        if (arrInCd[i] && value == 0)
                        {
                            Singleton<VfxUtil>.Instance.ShowVfx("Effect/Sword/Prefabs/FX_CoolDown.prefab", uiCache.listImage[i + 6].transform, Vector2.zero,Vector3.one,
                                Vector3.zero, 2f, false, "Default", true, canvas.sortingOrder + 1, false);
                        }
                        // The flag is kept only while fill is above 0, which re-arms the finish
                        // effect for the next cooldown.
                        arrInCd[i] = value > 0;
                    }
                }
            }
        }

        protected override void InitFade(FadeState state)
        {
            // Each slide restarts from fadePos2.
            fadeDelta = 0;
            uiCache.listTransform[0].localPosition = fadePos2;
        }

        protected override bool DoFade(FadeState state, float delta)
        {
            // Progress grows at 2 per second and is capped at 1, so the slide lasts 0.5 s and
            // DoFade reports completion on the frame it hits 1.
            fadeDelta += delta * 2;
            fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
            uiCache.listTransform[0].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);
            return fadeDelta >= 1 ? true : false;
        }

        protected override void Tick(float delta)
        {
            cdDelta -= delta;
            if (cdDelta <= 0)
            {
                // Cooldowns refresh every 0.05 s, about 20 times a second, instead of every frame.
                cdDelta = 0.05f;
                FlushTalentSkillCD();
            }
        }
    }

    /// <summary>
    /// 左上UI
    /// </summary>
    class TopLeftUI : UIScene
    {
        public override string PrefabPath { get { return "ui/panel/main/top_left_ui.prefab"; } }
        public override SceneGroup Group { get { return SceneGroup.MAIN; } }
        public override bool isFullScreen { get { return false; } }

        /// <summary>
        /// Last values shown; text is rebuilt and targets recomputed only when a polled value
        /// differs from these.
        /// </summary>
        private int lastLv;

        private int lastHp;
        private int lastMaxHp;
        private int lastMp;
        private int lastMaxMp;

        private int lastExp;
        private int lastMaxExp;

        /// <summary>
        /// Each bar keeps a displayed fill, a target fill and a speed; Tick moves the displayed
        /// fill toward the target and snaps it once it passes.
        /// </summary>
        private float hpAmount;
        private float hpAimAmount;
        private float hpSpeed;

        private float mapLevelUpAnim; // 区域等级缩放动画，值递增为1

        private float mpAmount;
        private float mpAimAmount;
        private float mpSpeed;

        private float expAmount;
        private float expAimAmount;
        private float expSpeed;

        private Image imgHpBar1;
        private Image imgHpBar2;
        private Image imgMpBar;
        private Image imgExpBar;
        private Vector3 fadePos1;
        private Vector3 fadePos2;
        private float fadeDelta;

        /// <summary>
        /// Countdown for DeltaCheck, which runs every 0.3 s.
        /// </summary>
        private float checkDelta;

        /// <summary>
        /// Countdown for the hurt-statistics text: 0 makes it update on the next Tick, while
        /// float.MaxValue never reaches 0 because subtracting a frame delta rounds back to
        /// MaxValue.
        /// </summary>
        private float hurtDelta;

        /// <summary>
        /// FPS value currently shown.
        /// </summary>
        private int lastFps;
        
        /// <summary>
        /// Last seen value of needEscForTalent; DeltaCheck compares against it to run UpdateTalent
        /// only on change.
        /// </summary>
        private bool lastTalentFlag;
		
		/// <summary>
		/// Spine skeleton on listGameObject[0]; UpdateTalent shows it in place of level text
		/// listText[1].
		/// </summary>
		private SkeletonGraphic lvupSkeleton;

        private bool mapLevelUp; // 区域等级是否在动画中

        protected override void OnUIResLoaded()
        {
            UIManager.Instance.onAllFullScreenUIClose += OnAllFullScreenUIClose;
            EventCenter.onEnterWorld += OnEnterWorld;

            imgHpBar1 = uiCache.listImage[0];
            imgHpBar2 = uiCache.listImage[1];
            imgMpBar = uiCache.listImage[2];
            imgExpBar = uiCache.listImage[3];

            // Bars start full with displayed and target fills equal, so nothing animates until the
            // first polled values arrive.
            imgHpBar1.fillAmount = imgHpBar2.fillAmount = 1;
            imgMpBar.fillAmount = 1;
            imgExpBar.fillAmount = 1;
            hpAmount = hpAimAmount = 1;
            mpAmount = mpAimAmount = 1;
            expAmount = expAimAmount = 1;
            mapLevelUpAnim = 0;

            uiCache.listText[0].text = "";
            uiCache.listText[1].text = "";
            uiCache.listText[3].text = "";
            uiCache.listText[4].text = "";

            fadePos1 = uiCache.listTransform[0].localPosition;
            // Start of the slide-in, 300 units above the rest position.
            fadePos2 = fadePos1 + Vector3.up * 300;

            uiCache.listButton[0].onClick.AddListener(() =>
            {
                // While the talent flag is set, clicking clears it and opens the talent panel; the
                // next DeltaCheck then sees the change and hides the animation.
                if (SingletonDataPool<DplPlayer>.Instance.needEscForTalent)
                {
                    SingletonDataPool<DplPlayer>.Instance.needEscForTalent = false;
                    UIManager.Instance.FindOrOpenScene<TalentUI>();
                }
                else
                {
                    UIManager.Instance.FindOrOpenScene<PlayerInfoUI>();
                }
            });

			lvupSkeleton = uiCache.listGameObject[0].GetComponent<SkeletonGraphic>();
			// Stored inverted so the first DeltaCheck always sees a difference and runs
			// UpdateTalent, syncing the animation with the current flag.
			lastTalentFlag = !SingletonDataPool<DplPlayer>.Instance.needEscForTalent;

			ControllerIconManager.Instance.RegisImage(rootGameObject.name, "esc", uiCache.listImage[5], "ui/atlas/main/btn_esc.png", "ui/atlas/main/btn_player_info.png");
			
			// Runs the map check once on load, since onEnterWorld may have fired before this panel
			// existed.
			OnEnterWorld();
        }

        public override void InitLanguage()
        {
            uiCache.listText[5].text = T.t("monster_level");
        }

        protected override void OnClose()
        {
            UIManager.Instance.onAllFullScreenUIClose -= OnAllFullScreenUIClose;
            EventCenter.onEnterWorld -= OnEnterWorld;
			
			// Removes every controller icon registration made under this panel's root name.
			ControllerIconManager.Instance.UnRegisAll(rootGameObject.name);
        }

        private void OnAllFullScreenUIClose()
        {
            fadeState = FadeState.Open;
        }

        private void OnEnterWorld()
        {
            if (Singleton<StateManager>.Instance.currStateType == StateType.World)
            {
                // Only in the World state: a map config type of 6 shows listGameObject[5] with
                // hurt text on the next Tick, other types hide it and stop the hurt timer.
                if (Singleton<MapManager>.Instance.cfgmap.type == 6)
                {
                    uiCache.listGameObject[5].SetActive(true);
                    hurtDelta = 0;
                }
                else
                {
                    uiCache.listGameObject[5].SetActive(false);
                    hurtDelta = float.MaxValue;
                }
            }
        }

        protected override void InitFade(FadeState state)
        {
            fadeDelta = 0;
            uiCache.listTransform[0].localPosition = fadePos2;
            // The map-level badge goes back to x = -236 and its slide restarts with every fade.
            uiCache.listImage[4].rectTransform.anchoredPosition = new Vector2(-236, -160);
            mapLevelUpAnim = 0;
            mapLevelUp = true;
        }

        protected override bool DoFade(FadeState state, float delta)
        {
            fadeDelta += delta * 2;
            fadeDelta = fadeDelta > 1 ? 1 : fadeDelta;
            uiCache.listTransform[0].localPosition = Vector3.Lerp(fadePos2, fadePos1, fadeDelta);
            return fadeDelta >= 1 ? true : false;
        }

        protected override void Tick(float delta)
        {
            var self = Singleton<LogicScene>.Instance.self;
            if (self == null)
            {
                return;
            }

            // Two HP images work as a pair: on loss imgHpBar1 jumps to the new value and imgHpBar2
            // trails down to it, on gain imgHpBar2 jumps and imgHpBar1 grows up to it.
            if (hpAmount != hpAimAmount)
            {
                if (hpAmount > hpAimAmount)
                {
                    hpAmount -= hpSpeed * delta;
                    if (hpAmount <= hpAimAmount)
                    {
                        hpAmount = hpAimAmount;
                    }
                    imgHpBar2.fillAmount = hpAmount;
                }
                else if (hpAmount < hpAimAmount)
                {
                    hpAmount += hpSpeed * delta;
                    if (hpAmount >= hpAimAmount)
                    {
                        hpAmount = hpAimAmount;
                    }
                    imgHpBar1.fillAmount = hpAmount;
                }
            }
            var nowHp = self.GetAttr(1);
            var maxHp = self.GetFinalAttr(2);
            // Values polled this frame only become the target here, so the bar starts moving on
            // the next Tick.
            if (nowHp != lastHp || maxHp != lastMaxHp)
            {
                lastHp = nowHp;
                lastMaxHp = maxHp;
                uiCache.listText[0].text = nowHp.ToString() + "/" + maxHp.ToString();
                // E.g. 600 of 1000 gives 0.6; the clamp stops a current value above the maximum
                // from overfilling the bar.
                hpAimAmount = (float)nowHp / maxHp;
                hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
                // Speed is four times the gap, so every HP change takes about 0.25 s: going from
                // 1.0 to 0.6 moves at 1.6 per second.
                hpSpeed = Mathf.Abs(hpAimAmount - hpAmount) * 4;
                if (hpAimAmount>hpAmount)
                {
                    imgHpBar2.fillAmount = hpAimAmount;
                }
                else
                {
                    imgHpBar1.fillAmount = hpAimAmount;
                }
            }

            var lv = self.level;
            if (lastLv != lv)
            {
                lastLv = lv;
                // The level is written to two labels, listText[1] and listText[3].
                uiCache.listText[1].text = uiCache.listText[3].text = lastLv.ToString();
            }

            if (mpAmount != mpAimAmount)
            {
                if (mpAmount > mpAimAmount)
                {
                    mpAmount -= mpSpeed * delta;
                    if (mpAmount <= mpAimAmount)
                    {
                        mpAmount = mpAimAmount;
                    }
                    imgMpBar.fillAmount = mpAmount;
                }
                else if (mpAmount < mpAimAmount)
                {
                    mpAmount += mpSpeed * delta;
                    if (mpAmount >= mpAimAmount)
                    {
                        mpAmount = mpAimAmount;
                    }
                    imgMpBar.fillAmount = mpAmount;
                }
            }
            // Mana-bar values use the same fields as the HP block; its speed is twice the gap, so
            // each change takes about 0.5 s.
            nowHp = self.GetAttr(33);
            maxHp = self.GetFinalAttr(34);
            if (nowHp != lastMp || maxHp != lastMaxMp)
            {
                lastMp = nowHp;
                lastMaxMp = maxHp;
                uiCache.listText[4].text = nowHp.ToString() + "/" + maxHp.ToString();
                mpAimAmount = (float)nowHp / maxHp;
                mpAimAmount = mpAimAmount > 1 ? 1 : mpAimAmount;
                mpSpeed = Mathf.Abs(mpAimAmount - mpAmount) * 2;
            }

            if (expAmount != expAimAmount)
            {
                if (expAmount > expAimAmount)
                {
                    expAmount -= expSpeed * delta;
                    if (expAmount <= expAimAmount)
                    {
                        expAmount = expAimAmount;
                    }
                    imgExpBar.fillAmount = expAmount;
                }
                else if (expAmount < expAimAmount)
                {
                    expAmount += expSpeed * delta;
                    if (expAmount >= expAimAmount)
                    {
                        expAmount = expAimAmount;
                    }
                    imgExpBar.fillAmount = expAmount;
                }
            }
            // The experience bar has no text and eases over about 0.5 s.
            nowHp= self.GetAttr(21);
            maxHp = self.GetAttr(22);
            if (nowHp != lastExp || maxHp != lastMaxExp)
            {
                lastExp = nowHp;
                lastMaxExp = maxHp;
                expAimAmount = (float)nowHp / maxHp;
                expAimAmount = expAimAmount > 1 ? 1 : expAimAmount;
                expSpeed = Mathf.Abs(expAimAmount - expAmount) * 2;
            }

            var num = lastFps - GameMain.Instance.fps;
            // The FPS label updates only when the value moves by 2 or more, so a one-frame flicker
            // between neighbours does not rebuild the text.
            if (num < -1 || num > 1)
            {
                lastFps = GameMain.Instance.fps;
                uiCache.listText[2].text = "FPS " + lastFps.ToString();
            }

            checkDelta -= delta;
            if (checkDelta <= 0)
            {
                checkDelta = 0.3f;
                DeltaCheck();
            }

            hurtDelta -= delta;
            if (hurtDelta <= 0)
            {
                hurtDelta = 1f;
                // Rebuilt once per second from the current minute's damage while the hurt timer is
                // running.
                uiCache.listText[7].text = string.Format(T.t("hurt_statistics"), SingletonDataPool<DplPlayer>.Instance.GetCurrMinuteHurt());
            }

            if (mapLevelUp)
            {
                // The badge lerps from x = -236 to 0 over about one second; Lerp clamps past 1,
                // and the flag clears on the Tick after the end is reached.
                if (mapLevelUpAnim >= 1)
                {
                    mapLevelUp = false;
                }
                mapLevelUpAnim += delta;
                uiCache.listImage[4].rectTransform.anchoredPosition = Vector2.Lerp(new Vector2(-236, -160), new Vector2(0, -160), mapLevelUpAnim);
            }
        }

        /// <summary>
        /// 检测状态变更
        /// </summary>
        private void DeltaCheck()
		{
			// Polls the talent flag every 0.3 s and refreshes the animation only on change.
			DplPlayer DataPlayer = SingletonDataPool<DplPlayer>.Instance;
			
			if(lastTalentFlag != DataPlayer.needEscForTalent)
			{
				lastTalentFlag = DataPlayer.needEscForTalent;
				UpdateTalent();
			}
		}
		
		/// <summary>
        /// 更新地图等级
        /// </summary>
        public static void UpdateMapLevel()
        {
            // Opens the panel if needed, then shows level info only when the current map has the
            // RANDOM theme; type 6 maps get the layer counter in listGameObject[6], others get the
            // level preview in listGameObject[1].
            var topLeftUI = UIManager.Instance.FindOrOpenScene<TopLeftUI>();
            
            // 只有试玩限制地图才显示等级
            var isShowRecommendEquip = SingletonDataPool < DplPlayer > .Instance.IsThemeMap(MapTheme.RANDOM);
            var isEndless = Singleton<MapManager>.Instance.cfgmap.type == 6;
            
            topLeftUI.uiCache.listGameObject[1].SetActive(isShowRecommendEquip && !isEndless);
            topLeftUI.uiCache.listGameObject[4].SetActive(isShowRecommendEquip);
            topLeftUI.uiCache.listGameObject[6].SetActive(isShowRecommendEquip && isEndless);
            if (isShowRecommendEquip)
            {
                // The size fitter on listText[5] is laid out again before the range text is
                // filled.
                topLeftUI.uiCache.listText[5].transform.GetComponent<Game.Utils.YKContentSizeFitter>().SetLayoutHorizontal();
				
				// The recommended role-level range shows as "min-max", e.g. 10 and 20 give
				// "10-20".
				topLeftUI.uiCache.listText[6].text = string.Format("{0}-{1}", Singleton<LogicScene>.Instance.roleLvMin, Singleton<LogicScene>.Instance.roleLvMax);

                if(isEndless)
                {
                    // The stored layer is shown plus one, so layer 0 displays "1".
                    topLeftUI.uiCache.listText[8].text = (SingletonDataPool<DplPlayer>.Instance.endlessLayer + 1).ToString();
                }
                else
                {
                    var go = topLeftUI.uiCache.listGameObject[1];
                    BT_LevelControl.PreviewLevel(go.GetComponent<UICache>(), SingletonDataPool<DplPlayer>.Instance.GetMapLevel());
                }
            }
        }

        public static void PreviewMapLevel()
        {
            TopLeftUI topLeftUI = UIManager.Instance.FindOrOpenScene<TopLeftUI>();

            // Same layout as UpdateMapLevel, but visibility depends on the player not being on the
            // home map instead of on the map theme.
            bool isActive = !SingletonDataPool<DplPlayer>.Instance.isHomeMap;
            bool endlessActive = Singleton<MapManager>.Instance.cfgmap.type == 6;
            topLeftUI.uiCache.listGameObject[1].SetActive(isActive && !endlessActive);
            topLeftUI.uiCache.listGameObject[4].SetActive(isActive);
            topLeftUI.uiCache.listGameObject[6].SetActive(isActive && endlessActive);

            if (isActive)
            {
                topLeftUI.uiCache.listText[5].transform.GetComponent<Game.Utils.YKContentSizeFitter>().SetLayoutHorizontal();
                topLeftUI.uiCache.listText[6].text = string.Format("{0}-{1}", Singleton<LogicScene>.Instance.roleLvMin, Singleton<LogicScene>.Instance.roleLvMax);

                if (endlessActive)
                {
                    topLeftUI.uiCache.listText[8].text = (SingletonDataPool<DplPlayer>.Instance.endlessLayer + 1).ToString();
                }
                else
                {
                    var go = topLeftUI.uiCache.listGameObject[1];
                    BT_LevelControl.PreviewLevel(go.GetComponent<UICache>(), SingletonDataPool<DplPlayer>.Instance.GetMapLevel());
                }
            }
        }
		
		/// <summary>
        /// 更新推荐
        /// </summary>
        private void UpdateTalent()
        {
            // When the flag is set, the skeleton replaces the level text, plays "active" once on
            // track 0, and queues "active_loop" on track 1 to start after a 2 s delay.
            if (lastTalentFlag)
            {
				lvupSkeleton.gameObject.SetActive(true);
				uiCache.listText[1].gameObject.SetActive(false);
				lvupSkeleton.AnimationState.ClearTracks();
				lvupSkeleton.AnimationState.SetAnimation(0, "active", false);
				lvupSkeleton.AnimationState.AddAnimation(1, "active_loop", true, 2f);
            }
            else
            {
                lvupSkeleton.AnimationState.ClearTracks();
                // listGameObject[0] is the skeleton's own object, so this hides the animation and
                // brings the level text back.
                uiCache.listGameObject[0].gameObject.SetActive(false);
				uiCache.listText[1].gameObject.SetActive(true);
            }
        }
    }
}
