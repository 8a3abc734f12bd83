/*
 * Draws screen-space overlays that follow game actors: small health bars with level text and buff
 * icons over ordinary and elite monsters, one ordinary boss bar or up to three endless-mode boss
 * bars, and a buff row over the local player. Callers ask for a bar through RequestHUD, which
 * routes the monster by its config type either to a pooled HUDItem or to one of the fixed boss
 * slots. Tick then advances every live item by delta. Monster items count down remainTime and zero
 * it when their render or logic element disappears, the monster leaves the NORMAL state or its HP
 * reaches zero; Tick recycles or hides any item whose time has run out. Free HUDItems and buff
 * icon Images are pooled in lists on the HudUI instance, and nested items reach those pools
 * through UIManager.FindScene.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Scene;

class HudUI : UIScene
{
	//各类HUD
	List<HUDItem> listHUD = new List<HUDItem>();
	//各类HUD缓存
	List<HUDItem> listHUDCache = new List<HUDItem>();
	/// <summary>
	/// Free buff icon Images shared by every nested item: GetBuffIcon pops from its end, and
	/// FlushBuffIcon and Recycle push disabled icons back. The prefab's template image is placed
	/// here first, so the first request reuses the template before any clone is made.
	/// </summary>
	List<Image> listBuffIconCache = new List<Image>();

	/// <summary>
	/// Boss bars are built once from fixed prefab children and are only shown or hidden, never
	/// pooled.
	/// </summary>
	HUDBossItem bossHud;
	HUDEndlessBossItem endless2BossHud1, endless2BossHud2, endless2BossHud3;
	HUDPlayerItem playerHud;
	/// <summary>
	/// Id of the monster shown on the ordinary boss bar; 0 marks the slot free, and Tick sets it
	/// back to 0 when the bar's time runs out.
	/// </summary>
	int bossId;
	/// <summary>
	/// Same convention for the three endless boss slots, which AddHUD fills in order 1, 2, 3.
	/// </summary>
	int endless2BossId1, endless2BossId2, endless2BossId3;

	/// <summary>
	/// Constant settings read by the UIScene base: the prefab path, the HUD scene group and flags
	/// that are all false.
	/// </summary>
	public override string PrefabPath
	{
		get
		{
			return "ui/panel/main/hud_ui.prefab";
		}
	}
	public override bool InterruptEvent
	{
		get
		{
			return false;
		}
	}
	public override bool DestroyWhenClose
	{
		get
		{
			return false;
		}
	}
	public override SceneGroup Group
	{
		get
		{
			return SceneGroup.HUD;
		}
	}
	public override bool isFullScreen
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Binds fixed prefab children by their UICache index: image 0 becomes the buff icon template,
	/// game object 3 and transforms 0 to 2 hold the boss bars, and game object 4 holds the player's
	/// buff row. Every boss bar starts hidden until AddHUD fills its slot.
	/// </summary>
	protected override void OnUIResLoaded()
	{
		uiCache.listGameObject[0].SetActive(false);
		listBuffIconCache.Add(uiCache.listImage[0]);
		uiCache.listImage[0].enabled = false;
		//boss血条
		bossHud = new HUDBossItem(uiCache.listGameObject[3].transform);
		bossHud.root.gameObject.SetActive(false);
		//无尽boss血条
		endless2BossHud1 = new HUDEndlessBossItem(uiCache.listTransform[0]);
		endless2BossHud1.root.gameObject.SetActive(false);
		endless2BossHud2 = new HUDEndlessBossItem(uiCache.listTransform[1]);
		endless2BossHud2.root.gameObject.SetActive(false);
		endless2BossHud3 = new HUDEndlessBossItem(uiCache.listTransform[2]);
		endless2BossHud3.root.gameObject.SetActive(false);
		//player头顶buff
		playerHud = new HUDPlayerItem(uiCache.listGameObject[4].transform);
	}

	protected override void Tick(float delta)
	{
		//计算HUD位置
		for (int i = 0; i < listHUD.Count; i++)
		{
			// The item's Update may set remainTime to 0 itself, so a bar whose monster vanished is
			// recycled in this same pass.
			listHUD[i].Update(delta);
			if (listHUD[i].remainTime <= 0)
			{
				listHUD[i].Recycle();
				listHUDCache.Add(listHUD[i]);
				// RemoveAt shifts the next item into slot i, so i steps back to avoid skipping it;
				// the recycled item waits in listHUDCache for CreateHUDItem.
				listHUD.RemoveAt(i);
				i--;
			}
		}
		//计算Boss血条
		if (bossId != 0)
		{
			// A boss bar is updated only while its slot holds an id; an expired bar frees the slot
			// so the next type-6 monster can take it.
			bossHud.Update(delta);
			if (bossHud.remainTime <= 0)
			{
				bossId = 0;
				bossHud.root.gameObject.SetActive(false);
			}
		}
		if (endless2BossId1 != 0)
		{
			endless2BossHud1.Update(delta);
			if (endless2BossHud1.remainTime <= 0)
			{
				endless2BossId1 = 0;
				endless2BossHud1.root.gameObject.SetActive(false);
			}
		}
		if (endless2BossId2 != 0)
		{
			endless2BossHud2.Update(delta);
			if (endless2BossHud2.remainTime <= 0)
			{
				endless2BossId2 = 0;
				endless2BossHud2.root.gameObject.SetActive(false);
			}
		}
		if (endless2BossId3 != 0)
		{
			endless2BossHud3.Update(delta);
			if (endless2BossHud3.remainTime <= 0)
			{
				endless2BossId3 = 0;
				endless2BossHud3.root.gameObject.SetActive(false);
			}
		}
		//计算player头顶buff
		playerHud.Update(delta);
	}

	/// <summary>
	/// Reads bossId of the HudUI found through UIManager; a nonzero id means the ordinary boss bar
	/// is in use.
	/// </summary>
	public static bool IsBoosHud()
	{
		return UIManager.Instance.FindScene<HudUI>()?.bossId != 0;
	}

	/// <summary>
	/// Reuses the most recently pooled icon; when the pool is empty, clones the template image
	/// under rootTransform.
	/// </summary>
	Image GetBuffIcon()
	{
		if (listBuffIconCache.Count > 0)
		{
			int index = listBuffIconCache.Count - 1;
			Image img = listBuffIconCache[index];
			listBuffIconCache.RemoveAt(index);
			return img;
		}
		return GameObject.Instantiate(uiCache.listImage[0], rootTransform);
	}

	/// <summary>
	/// Searches live monster bars only. Boss bars are never in listHUD, so a boss id never matches
	/// and RequestHUD always hands bosses on to AddHUD.
	/// </summary>
	HUDItem GetHUDItem(long elementId)
	{
		for (int i = 0; i < listHUD.Count; i++)
		{
			if (listHUD[i].elementId == elementId)
			{
				return listHUD[i];
			}
		}
		return null;
	}

	/// <summary>
	/// An existing bar for the actor only has its timer reset, so passing time 0 closes it on the
	/// next Tick. A new bar is made only for a nonzero time; calling RequestHUD(a, 3, 0) twice
	/// leaves one bar with 3 remaining.
	/// </summary>
	public void RequestHUD(BaseLgcActor actor, int time, float hideDis)
	{
		var hud = GetHUDItem(actor.id);
		if (hud != null)
		{
			hud.remainTime = time;
			return;
		}
		if (time == 0)
		{
			return;
		}
		AddHUD(actor, time, hideDis);
	}

	/// <summary>
	/// Chooses the bar by monster.cfg.type: 6 goes to a boss slot, 4 and 7 get a Monster bar, 5
	/// gets an Elite bar, and any other type gets nothing.
	/// </summary>
	void AddHUD(BaseLgcElement element, int time, float hideDis)
	{
		LgcMonster monster = element as LgcMonster;
		if (monster.cfg.type == 6)
		{
			// In endless type 1, a boss takes the first free of three slots. The request is
			// dropped when the boss already holds a slot or all three are busy.
			if (SingletonDataPool<DplPlayer>.Instance.endlessType == 1)//无尽boss
			{
				if (endless2BossId1 == monster.id ||
					endless2BossId2 == monster.id ||
					endless2BossId3 == monster.id)
				{
					return;
				}
				if (endless2BossId1 == 0)
				{
					endless2BossId1 = monster.id;
					endless2BossHud1.Init(element);
					// int.MaxValue ignores the requested time, so the bar closes only through the
					// checks inside its own Update.
					endless2BossHud1.remainTime = int.MaxValue;
					endless2BossHud1.root.gameObject.SetActive(true);
					return;
				}
				if (endless2BossId2 == 0)
				{
					endless2BossId2 = monster.id;
					endless2BossHud2.Init(element);
					endless2BossHud2.remainTime = int.MaxValue;
					endless2BossHud2.root.gameObject.SetActive(true);
					return;
				}
				if (endless2BossId3 == 0)
				{
					endless2BossId3 = monster.id;
					endless2BossHud3.Init(element);
					endless2BossHud3.remainTime = int.MaxValue;
					endless2BossHud3.root.gameObject.SetActive(true);
					return;
				}

			}
			else //正常boss
			{
				// Only one ordinary boss bar exists; a second boss is ignored until the first bar
				// frees bossId.
				if (bossId != 0)
				{
					return;
				}
				bossId = monster.id;
				bossHud.Init(element);
				bossHud.remainTime = int.MaxValue;
				// A positive distance gets 0.5 added before use, so hideDis 10 hides the bar once
				// the player is more than 10.5 away. Zero or a negative value turns the distance
				// check off.
				if (hideDis > 0)
				{
					bossHud.hideDis = hideDis + 0.5f;
				}
				else
				{
					bossHud.hideDis = 0;
				}
				bossHud.root.gameObject.SetActive(true);
			}
			return;
		}
		HUDType hudType;
		if (monster.cfg.type == 4 || monster.cfg.type == 7)
		{
			hudType = HUDType.Monster;
		}
		else if (monster.cfg.type == 5)
		{
			hudType = HUDType.Elite;
		}
		else
		{
			return;
		}
		// The item joins listHUD at once and is initialised afterwards, with time as its starting
		// countdown in Tick's delta units.
		var item = CreateHUDItem(hudType);
		listHUD.Add(item);
		item.Init(element);
		item.remainTime = time;
		if (hideDis > 0)
		{
			item.hideDis = hideDis + 0.5f;
		}
		else
		{
			item.hideDis = 0;
		}

	}

	/// <summary>
	/// Takes the first cached item of the same type. Otherwise it clones the template at
	/// uiCache.listGameObject[(int)type], so HUDType values double as prefab child indices. The
	/// clone is reset to identity rotation, unit scale and zero local position under rootTransform.
	/// </summary>
	HUDItem CreateHUDItem(HUDType type)
	{
		HUDItem item = null;
		for (int i = 0; i < listHUDCache.Count; i++)
		{
			if (listHUDCache[i].type == type)
			{
				item = listHUDCache[i];
				listHUDCache.RemoveAt(i);
				break;
			}
		}
		if (item == null)
		{
			var go = GameObject.Instantiate(uiCache.listGameObject[(int)type]);
			go.transform.SetParent(rootTransform);
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			item = new HUDItem(go.transform, type);
		}
		return item;
	}

	/// <summary>
	/// Small bar over a monster, with level text, one HP fill that eases towards the current HP
	/// fraction, and a buff icon row. Its position follows the render element on each Update.
	/// </summary>
	class HUDItem
	{
		public Transform root;
		public Transform rootBuff;
		List<Image> listBuffIcon = new List<Image>();
		Text txtLv;
		Image hpBar;
		public int elementId { get; private set; }
		public HUDType type { get; private set; }
		/// <summary>
		/// Update lowers this by delta and forces it to 0 to close the bar; any value at or below 0
		/// makes Tick recycle the item.
		/// </summary>
		public float remainTime;
		/// <summary>
		/// Throttle timer for FlushBuffIcon. A new item starts at 0, so its first Update refreshes
		/// the icons at once.
		/// </summary>
		public float flushBuffDelta;
		public float hideDis;
		float hpAmount;
		float hpAimAmount;
		float hpSpeed;
		int lastHp;

		/// <summary>
		/// World-space lift above the element, fixed at Init and added before every projection.
		/// </summary>
		Vector3 posOffset;

		public HUDItem(Transform _root, HUDType _type)
		{
			root = _root;
			type = _type;
			UICache _uiCache = root.GetComponent<UICache>();
			txtLv = _uiCache.listText[0];
			hpBar = _uiCache.listImage[0];
			rootBuff = _uiCache.listTransform[0];
		}

		/// <summary>
		/// Shows the bar and snaps the fill to the current HP fraction without easing. The fraction
		/// is capped at 1, so HP 150 of max 100 fills the bar fully.
		/// </summary>
		public void Init(BaseLgcElement element)
		{
			elementId = element.id;
			if (element == null)
			{
				remainTime = 0;
				return;
			}
			LgcMonster monster = element as LgcMonster;
			txtLv.text = "lv." + monster.level;
			// The lift is element height plus 300 along VInt2.up, converted through vec2.
			posOffset = (VInt2.up * (element.height + 300)).vec2;
			SetPos(element.pos.vec3 + posOffset);
			root.gameObject.SetActive(true);
			lastHp = monster.GetAttr(AttrType.HP);
			int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
			hpAimAmount = lastHp / (float)maxHp;
			hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
			hpAmount = hpAimAmount;
			hpBar.fillAmount = hpAmount;
		}

		public void Update(float delta)
		{
			remainTime -= delta;
			BaseRdrElement renderElement = RenderScene.Instance.GetElement(elementId);
			if (renderElement == null)
			{
				remainTime = 0;
				return;
			}
			// When the render element has no root, the bar is moved to the projection of a world
			// point 1000 units below the origin. The rest of Update is skipped, while the timer
			// keeps running.
			if (renderElement.root == null)
			{
				SetPos(Vector3.down * 1000);
				return;
			}

			// Moves hpAmount towards hpAimAmount at hpSpeed per unit of delta, clamping so it
			// never passes the target.
			if (hpAmount != hpAimAmount)
			{
				if (hpAmount > hpAimAmount)
				{
					hpAmount -= hpSpeed * delta;
					if (hpAmount < hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar.fillAmount = hpAmount;
				}
				else if (hpAmount < hpAimAmount)
				{
					hpAmount += hpSpeed * delta;
					if (hpAmount > hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar.fillAmount = hpAmount;
				}
			}

			LogicScene logic = LogicScene.Instance;
			LgcMonster monster = logic.GetElement(elementId) as LgcMonster;
			if (monster == null)
			{
				remainTime = 0;
				return;
			}
			int hp = monster.GetAttr(AttrType.HP);
			if (lastHp != hp)
			{
				lastHp = hp;
				int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
				hpAimAmount = lastHp / (float)maxHp;
				hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
				// Speed is five times the remaining gap, so each change finishes after 0.2 units
				// of delta. Going from 0.8 to 0.6 gives a speed of 1.0, which reaches 0.6 after
				// 0.2.
				hpSpeed = Mathf.Abs(hpAimAmount - hpAmount) * 5;
			}

			SetPos(renderElement.root.position + posOffset);
			// The bar closes once HP is 0 or the monster leaves NORMAL, but this tick still
			// finishes and refreshes its icons.
			if (hp == 0 || monster.state != (int)MonsterState.NORMAL)
			{
				remainTime = 0;
			}

			//计算和角色距离是否超过HUD显示距离
			LgcPlayer player = logic.self;
			if (hideDis > 0 && player != null && monster != null)
			{
				if ((player.pos - monster.pos).vec3.magnitude > hideDis)
				{
					remainTime = 0;
				}
			}
			FlushBuffIcon(monster, delta);
		}

		/// <summary>
		/// Runs at most once per 0.15 of delta and matches buffs to icons by index. Missing icons
		/// are borrowed from the HudUI pool, and each icon takes its buff's sprite but is hidden
		/// when the icon path is empty. Icons beyond the buff count are returned from the end of
		/// the list to the pool.
		/// </summary>
		private void FlushBuffIcon(LgcMonster lgcMonster, float delta)
		{
			flushBuffDelta -= delta;
			if (flushBuffDelta > 0)
			{
				return;
			}
			flushBuffDelta = 0.15f;
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			var listBuff = lgcMonster.listBuff;
			for (int i = 0; i < listBuff.Count; i++)
			{
				Image icon;
				if (i >= listBuffIcon.Count)
				{
					var img = hudUI.GetBuffIcon();
					img.transform.SetParent(rootBuff);
					img.enabled = true;
					listBuffIcon.Add(img);
				}
				icon = listBuffIcon[i];

				var buff = listBuff[i];
				icon.sprite = ResCenter.Instance.Load<Sprite>(buff.cfg.icon);
				icon.gameObject.SetActive(!string.IsNullOrEmpty(buff.cfg.icon));
				// A buff with remainTime -1 or above 500 draws opaque. Otherwise alpha is
				// (remainTime % 200) * 0.005, which repeats every 200: 350 gives 0.75, 199 gives
				// 0.995 and 200 gives 0.
				if (buff.remainTime == -1 || buff.remainTime > 500)
				{
					icon.color = Color.white;
				}
				else
				{
					icon.color = new Color(1, 1, 1, buff.remainTime % 200 * 0.005f);
				}
			}
			for (int i = listBuffIcon.Count - 1; i >= listBuff.Count; i--)
			{
				var img = listBuffIcon[i];
				img.enabled = false;
				img.transform.SetParent(hudUI.rootTransform);
				listBuffIcon.RemoveAt(i);
				hudUI.listBuffIconCache.Add(img);
			}
		}

		/// <summary>
		/// Projects a world point through the main camera to screen space, converts it into UI
		/// space and floors y to a whole unit before placing root.
		/// </summary>
		void SetPos(Vector3 worldPos)
		{
			Vector3 _pos = UnityEngine.Camera.main.WorldToScreenPoint(worldPos);
			_pos = UIManager.Instance.ScreenToUIPoint(_pos);
			_pos.y = Mathf.Floor(_pos.y);
			root.localPosition = _pos;
		}

		/// <summary>
		/// Hides the bar and gives all its icons back to the pool, disabled and reparented to
		/// HudUI's root, so a reused item starts with no icons.
		/// </summary>
		public void Recycle()
		{
			root.gameObject.SetActive(false);
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			for (int i = 0; i < listBuffIcon.Count; i++)
			{
				listBuffIcon[i].enabled = false;
				listBuffIcon[i].transform.SetParent(hudUI.rootTransform);
			}
			hudUI.listBuffIconCache.AddRange(listBuffIcon);
			listBuffIcon.Clear();
		}
	}

	/// <summary>
	/// Boss bar with the translated name, two HP fills and a rigor bar. Unlike HUDItem it sits in a
	/// fixed place in the prefab and is never repositioned.
	/// </summary>
	class HUDBossItem
	{
		public Transform root;
		public Transform rootBuff;
		List<Image> listBuffIcon = new List<Image>();
		RectTransform rigorBar;
		/// <summary>
		/// Prefab size of the full rigor bar; only the width is scaled by the rigor fraction.
		/// </summary>
		Vector2 rigorSize;
		Text txtLv;
		Image hpBar;
		Image hpBar2;
		public int elementId { get; private set; }
		public float remainTime;
		public float flushBuffDelta;
		public float hideDis;
		float hpAmount;
		float hpAimAmount;
		float hpSpeed;
		int lastHp;

		int lastRigor;
		float rigorAmount;
		float rigorAimAmount;
		float rigorSpeed;

		public HUDBossItem(Transform _root)
		{
			root = _root;
			UICache _uiCache = root.GetComponent<UICache>();
			txtLv = _uiCache.listText[0];
			hpBar = _uiCache.listImage[0];
			hpBar2 = _uiCache.listImage[1];
			rigorBar = _uiCache.listTransform[0] as RectTransform;
			rigorSize = rigorBar.sizeDelta;
			rootBuff = _uiCache.listTransform[1];
		}

		public void Init(BaseLgcElement element)
		{
			elementId = element.id;
			if (element == null)
			{
				remainTime = 0;
				return;
			}
			LgcMonster monster = element as LgcMonster;
			txtLv.text = T.t(monster.cfg.name);
			lastRigor = monster.rigor;
			// The fraction is the part of cfg.rigor already used up, clamped to 0..1. With
			// cfg.rigor 100 and rigor 30 it is 0.7, so the bar is 70% of rigorSize.x wide.
			rigorAimAmount = (float)(monster.cfg.rigor - lastRigor) / monster.cfg.rigor;
			rigorAimAmount = rigorAimAmount > 1 ? 1 : rigorAimAmount;
			rigorAimAmount = rigorAimAmount < 0 ? 0 : rigorAimAmount;
			rigorAmount = rigorAimAmount;
			rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);

			root.gameObject.SetActive(true);
			lastHp = monster.GetAttr(AttrType.HP);
			int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
			hpAimAmount = lastHp / (float)maxHp;
			hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
			hpAmount = hpAimAmount;
			hpBar.fillAmount = hpBar2.fillAmount = hpAmount;
		}

		/// <summary>
		/// Checks run in order: missing render element, missing or non-NORMAL monster, distance,
		/// then zero HP. Each sets remainTime to 0 and returns before anything below it.
		/// </summary>
		public void Update(float delta)
		{
			remainTime -= delta;
			BaseRdrElement renderElement = RenderScene.Instance.GetElement(elementId);
			if (renderElement == null)
			{
				remainTime = 0;
				return;
			}
			LogicScene logic = LogicScene.Instance;
			LgcMonster monster = logic.GetElement(elementId) as LgcMonster;
			if (monster == null || monster.state != (int)MonsterState.NORMAL)
			{
				remainTime = 0;
				return;
			}
			// In the World state the name is translated again on every tick.
			if (StateManager.Instance.currStateType == StateType.World)
			{
				txtLv.text = T.t(monster.cfg.name);
			}
			//计算和角色距离是否超过HUD显示距离
			LgcPlayer player = logic.self;
			if (hideDis > 0 && player != null && monster != null)
			{
				if ((player.pos - monster.pos).vec3.magnitude > hideDis)
				{
					remainTime = 0;
					return;
				}
			}
			// hpBar2 trails HP losses and hpBar trails HP gains. The other fill was already
			// snapped to the target when the HP change was seen below.
			if (hpAmount != hpAimAmount)
			{
				if (hpAmount > hpAimAmount)
				{
					hpAmount -= hpSpeed * delta;
					if (hpAmount <= hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar2.fillAmount = hpAmount;
				}
				else if (hpAmount < hpAimAmount)
				{
					hpAmount += hpSpeed * delta;
					if (hpAmount >= hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar.fillAmount = hpAmount;
				}
			}

			int hp = monster.GetAttr(AttrType.HP);
			if (hp == 0)
			{
				remainTime = 0;
				return;
			}
			if (hp != lastHp)
			{
				lastHp = hp;
				int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
				hpAimAmount = hp / (float)maxHp;
				hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
				// Speed is four times the gap, so the trailing fill closes any change after 0.25
				// units of delta.
				hpSpeed = Mathf.Abs(hpAimAmount - hpAmount) * 4;
				// On a gain hpBar2 jumps up at once and hpBar eases up; on a loss hpBar drops at
				// once and hpBar2 eases down.
				if (hpAimAmount > hpAmount)
				{
					hpBar2.fillAmount = hpAimAmount;
				}
				else
				{
					hpBar.fillAmount = hpAimAmount;
				}
			}

			//霸体
			hp = monster.rigor;
			// hp is reused here to hold the current rigor value.
			if (hp != lastRigor)
			{
				lastRigor = hp;
				rigorAimAmount = (float)(monster.cfg.rigor - lastRigor) / monster.cfg.rigor;
				rigorAimAmount = rigorAimAmount > 1 ? 1 : rigorAimAmount;
				rigorAimAmount = rigorAimAmount < 0 ? 0 : rigorAimAmount;
				// Speed is twice the gap, so the rigor bar reaches its new width after 0.5 units
				// of delta.
				rigorSpeed = Mathf.Abs(rigorAimAmount - rigorAmount) * 2;
			}
			if (rigorAmount != rigorAimAmount)
			{
				if (rigorAmount > rigorAimAmount)
				{
					rigorAmount -= rigorSpeed * delta;
					if (rigorAmount <= rigorAimAmount)
					{
						rigorAmount = rigorAimAmount;
					}
					rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);
				}
				else if (rigorAmount < rigorAimAmount)
				{
					rigorAmount += rigorSpeed * delta;
					if (rigorAmount >= rigorAimAmount)
					{
						rigorAmount = rigorAimAmount;
					}
					rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);
				}
			}
			FlushBuffIcon(monster, delta);
		}

		/// <summary>
		/// Same index-matched icon refresh as HUDItem.FlushBuffIcon, throttled to 0.15 of delta.
		/// </summary>
		private void FlushBuffIcon(LgcMonster lgcMonster, float delta)
		{
			flushBuffDelta -= delta;
			if (flushBuffDelta > 0)
			{
				return;
			}
			flushBuffDelta = 0.15f;
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			var listBuff = lgcMonster.listBuff;
			for (int i = 0; i < listBuff.Count; i++)
			{
				Image icon;
				if (i >= listBuffIcon.Count)
				{
					var img = hudUI.GetBuffIcon();
					img.transform.SetParent(rootBuff);
					img.enabled = true;
					listBuffIcon.Add(img);
				}
				icon = listBuffIcon[i];
				
				var buff = listBuff[i];
				icon.sprite = ResCenter.Instance.Load<Sprite>(buff.cfg.icon);
				icon.gameObject.SetActive(!string.IsNullOrEmpty(buff.cfg.icon));
				if (buff.remainTime == -1 || buff.remainTime > 500)
				{
					icon.color = Color.white;
				}
				else
				{
					icon.color = new Color(1, 1, 1, buff.remainTime % 200 * 0.005f);
				}
			}
			for (int i = listBuffIcon.Count - 1; i >= listBuff.Count; i--)
			{
				var img = listBuffIcon[i];
				img.enabled = false;
				img.transform.SetParent(hudUI.rootTransform);
				listBuffIcon.RemoveAt(i);
				hudUI.listBuffIconCache.Add(img);
			}
		}

		/// <summary>
		/// Hides the bar and returns its icons to the HudUI pool, disabled and reparented to
		/// HudUI's root.
		/// </summary>
		public void Recycle()
		{
			root.gameObject.SetActive(false);
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			for (int i = 0; i < listBuffIcon.Count; i++)
			{
				listBuffIcon[i].enabled = false;
				listBuffIcon[i].transform.SetParent(hudUI.rootTransform);
			}
			hudUI.listBuffIconCache.AddRange(listBuffIcon);
			listBuffIcon.Clear();
		}
	}
	/// <summary>
	/// Endless-mode boss bar using the same HP and rigor easing as HUDBossItem, but with no buff
	/// icons and no distance check.
	/// </summary>
	class HUDEndlessBossItem
	{
		public Transform root;
		RectTransform rigorBar;
		Vector2 rigorSize;
		Text txtName;
		Image hpBar;
		Image hpBar2;
		public int elementId { get; private set; }
		public float remainTime;
		float hpAmount;
		float hpAimAmount;
		float hpSpeed;
		int lastHp;

		int lastRigor;
		float rigorAmount;
		float rigorAimAmount;
		float rigorSpeed;

		public HUDEndlessBossItem(Transform _root)
		{
			root = _root;
			UICache _uiCache = root.GetComponent<UICache>();
			txtName = _uiCache.listText[0];
			hpBar = _uiCache.listImage[0];
			hpBar2 = _uiCache.listImage[1];
			rigorBar = _uiCache.listTransform[0] as RectTransform;
			rigorSize = rigorBar.sizeDelta;
		}

		public void Init(BaseLgcElement element)
		{
			elementId = element.id;
			if (element == null)
			{
				remainTime = 0;
				return;
			}
			LgcMonster monster = element as LgcMonster;
			txtName.text = T.t(monster.cfg.name);
			root.gameObject.SetActive(true);
			lastHp = monster.GetAttr(AttrType.HP);
			int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
			hpAimAmount = lastHp / (float)maxHp;
			hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
			hpAmount = hpAimAmount;
			hpBar.fillAmount = hpBar2.fillAmount = hpAmount;

			lastRigor = monster.rigor;
			// Same used-up fraction as HUDBossItem, clamped to 0..1 and applied with no easing.
			rigorAimAmount = (float)(monster.cfg.rigor - lastRigor) / monster.cfg.rigor;
			rigorAimAmount = rigorAimAmount > 1 ? 1 : rigorAimAmount;
			rigorAimAmount = rigorAimAmount < 0 ? 0 : rigorAimAmount;
			rigorAmount = rigorAimAmount;
			rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);
		}

		public void Update(float delta)
		{
			remainTime -= delta;
			BaseRdrElement renderElement = RenderScene.Instance.GetElement(elementId);
			if (renderElement == null)
			{
				remainTime = 0;
				return;
			}
			LogicScene logic = LogicScene.Instance;
			LgcMonster monster = logic.GetElement(elementId) as LgcMonster;
			if (monster == null || monster.state != (int)MonsterState.NORMAL)
			{
				remainTime = 0;
				return;
			}
			if (StateManager.Instance.currStateType == StateType.World)
			{
				txtName.text = T.t(monster.cfg.name);
			}
			if (hpAmount != hpAimAmount)
			{
				if (hpAmount > hpAimAmount)
				{
					hpAmount -= hpSpeed * delta;
					if (hpAmount <= hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar2.fillAmount = hpAmount;
				}
				else if (hpAmount < hpAimAmount)
				{
					hpAmount += hpSpeed * delta;
					if (hpAmount >= hpAimAmount)
					{
						hpAmount = hpAimAmount;
					}
					hpBar.fillAmount = hpAmount;
				}
			}

			int hp = monster.GetAttr(AttrType.HP);
			if (hp == 0)
			{
				remainTime = 0;
				return;
			}
			if (hp != lastHp)
			{
				lastHp = hp;
				int maxHp = monster.GetFinalAttr(AttrType.MAX_HP);
				hpAimAmount = hp / (float)maxHp;
				hpAimAmount = hpAimAmount > 1 ? 1 : hpAimAmount;
				// With four times the gap as speed, the trailing fill catches up after 0.25 units
				// of delta.
				hpSpeed = Mathf.Abs(hpAimAmount - hpAmount) * 4;
				if (hpAimAmount > hpAmount)
				{
					hpBar2.fillAmount = hpAimAmount;
				}
				else
				{
					hpBar.fillAmount = hpAimAmount;
				}
			}

			//霸体
			hp = monster.rigor;
			if (hp != lastRigor)
			{
				lastRigor = hp;
				rigorAimAmount = (float)(monster.cfg.rigor - lastRigor) / monster.cfg.rigor;
				rigorAimAmount = rigorAimAmount > 1 ? 1 : rigorAimAmount;
				rigorAimAmount = rigorAimAmount < 0 ? 0 : rigorAimAmount;
				// Twice the gap, so the rigor bar settles after 0.5 units of delta.
				rigorSpeed = Mathf.Abs(rigorAimAmount - rigorAmount) * 2;
			}
			if (rigorAmount != rigorAimAmount)
			{
				if (rigorAmount > rigorAimAmount)
				{
					rigorAmount -= rigorSpeed * delta;
					if (rigorAmount <= rigorAimAmount)
					{
						rigorAmount = rigorAimAmount;
					}
					rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);
				}
				else if (rigorAmount < rigorAimAmount)
				{
					rigorAmount += rigorSpeed * delta;
					if (rigorAmount >= rigorAimAmount)
					{
						rigorAmount = rigorAimAmount;
					}
					rigorBar.sizeDelta = new Vector2(rigorSize.x * rigorAmount, rigorSize.y);
				}
			}
		}

		/// <summary>
		/// Clears elementId and hides the bar.
		/// </summary>
		public void Recycle()
		{
			elementId = 0;
			root.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Buff row over the local player. It has no timer and is updated on every Tick.
	/// </summary>
	class HUDPlayerItem
	{
		public Transform root;
		public Transform rootBuff;
		List<Image> listBuffIcon = new List<Image>();
		public float flushBuffDelta;

		public HUDPlayerItem(Transform _root)
		{
			root = _root;
			UICache _uiCache = root.GetComponent<UICache>();
			rootBuff = _uiCache.listTransform[0];
		}

		/// <summary>
		/// Returns without moving while the local player or its render element is missing.
		/// Otherwise it places root at the projected render root, with y floored, and refreshes the
		/// icons.
		/// </summary>
		public void Update(float delta)
		{
			LgcPlayer player = LogicScene.Instance.self;
			if (player == null)
			{
				return;
			}
			BaseRdrElement renderElement = RenderScene.Instance.GetElement(player.id);
			if (renderElement == null)
			{
				return;
			}
			Vector3 _pos = UnityEngine.Camera.main.WorldToScreenPoint(renderElement.root.position);
			_pos = UIManager.Instance.ScreenToUIPoint(_pos);
			_pos.y= Mathf.Floor(_pos.y);
			root.localPosition = _pos;
			FlushBuffIcon(player, delta);
		}

		/// <summary>
		/// Same index-matched icon refresh as the monster bars, reading the local player's buff
		/// list.
		/// </summary>
		private void FlushBuffIcon(LgcPlayer player, float delta)
		{
			flushBuffDelta -= delta;
			if (flushBuffDelta > 0)
			{
				return;
			}
			flushBuffDelta = 0.15f;
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			var listBuff = player.listBuff;
			for (int i = 0; i < listBuff.Count; i++)
			{
				Image icon;
				if (i >= listBuffIcon.Count)
				{
					var img = hudUI.GetBuffIcon();
					img.transform.SetParent(rootBuff);
					img.enabled = true;
					listBuffIcon.Add(img);
				}
				icon = listBuffIcon[i];

				var buff = listBuff[i];
				icon.sprite = ResCenter.Instance.Load<Sprite>(buff.cfg.icon);
				icon.gameObject.SetActive(!string.IsNullOrEmpty(buff.cfg.icon));
				if (buff.remainTime == -1 || buff.remainTime > 500)
				{
					icon.color = Color.white;
				}
				else
				{
					icon.color = new Color(1, 1, 1, buff.remainTime % 200 * 0.005f);
				}
			}
			for (int i = listBuffIcon.Count - 1; i >= listBuff.Count; i--)
			{
				var img = listBuffIcon[i];
				img.enabled = false;
				img.transform.SetParent(hudUI.rootTransform);
				listBuffIcon.RemoveAt(i);
				hudUI.listBuffIconCache.Add(img);
			}
		}

		/// <summary>
		/// Hides the row and returns its icons to the HudUI pool, so a later refresh borrows them
		/// again.
		/// </summary>
		public void Recycle()
		{
			root.gameObject.SetActive(false);
			var hudUI = UIManager.Instance.FindScene<HudUI>();
			for (int i = 0; i < listBuffIcon.Count; i++)
			{
				listBuffIcon[i].enabled = false;
				listBuffIcon[i].transform.SetParent(hudUI.rootTransform);
			}
			hudUI.listBuffIconCache.AddRange(listBuffIcon);
			listBuffIcon.Clear();
		}
	}
}
