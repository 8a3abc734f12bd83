/*
 * Shows an item tooltip at a given screen position, drawn inside a mask image that fills in when
 * it appears. ShowItem opens or reuses the scene and calls Show, which needs a TipsComponent that
 * OnReappear creates under the mask. OnClose recycles that component into TipsComponent.listCache.
 * Tick raises the mask fill from 0 towards 1.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


	public class ItemTipsUI : UIScene
	{
		private TipsComponent component;
		private float maskDelta;
		public static void ShowItem(AbsItem item,Vector3 pos,bool hideAttr = false, bool topLeft = false)
		{
			UIManager.Instance.FindOrOpenScene<ItemTipsUI>(true).Show(item, pos, hideAttr, topLeft);
		}
		public override string PrefabPath => "ui/panel/player_info/item_tips_ui.prefab";
		public override SceneGroup Group => SceneGroup.POP;
		public override bool DestroyWhenClose => false;
		public override bool InterruptEvent => false;

		public override bool PauseGame => false;

		public override bool isFullScreen => false;

		private RectTransform rtMask;
		protected override void OnUIResLoaded()
		{
            rtMask = uiCache.listImage[0].rectTransform;
			// Runs OnReappear here so the tooltip component already exists when Show is first
			// called.
			OnReappear();
		}

        public override void InitLanguage()
        {
            if (this.component != null)
                this.component.InitLanguage();
        }

        protected override void OnReappear()
		{
			component = TipsComponent.Create();
			component.SetParent(rtMask);
			component.SetPos(new Vector3(30, -30), Vector2.up, Vector2.up);
		}

		private void Show(AbsItem item, Vector3 pos,bool hideAttr,bool topLeft)
		{
			component.Show(item, null, hideAttr);
			maskDelta = 0;
			uiCache.listImage[0].fillAmount = maskDelta;
			if (topLeft)
				rtMask.anchorMin = rtMask.anchorMax = Vector2.up;
			else
				rtMask.anchorMin = rtMask.anchorMax = Vector2.one * 0.5f;
			// The anchor set above decides the origin of pos: the top-left corner when topLeft is
			// set, otherwise the centre of the parent.
			rtMask.anchoredPosition = pos;
		}

		protected override void Tick(float delta)
		{
			if (maskDelta < 1)
			{
				// At 7 per second the fill reaches 1 in about 0.14 s; once maskDelta passes 1 the
				// fill stops updating.
				maskDelta += delta * 7;
				uiCache.listImage[0].fillAmount = maskDelta;
			}
		}

		protected override void OnClose()
		{
			component.Recycle();
			TipsComponent.listCache.Add(component);
			component = null;
		}
	}
