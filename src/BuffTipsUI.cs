/*
 * Displays a tooltip for a buff config at a given anchored position. ShowBuff finds or opens the
 * scene and calls Show, which fills the quality background, icons and texts only when the buff
 * changes and resets a reveal mask. Tick then re-applies the panel height from the content height
 * for two frames, with a 230 minimum, and grows the mask fill until it reaches 1.
 */
using UI;
using UnityEngine;
using UnityEngine.UI;

internal class BuffTipsUI : UIScene
{
	private bool hideAttr;

	private Cfgbuff currentBuff;

	private float maskDelta;

	private int needSetTipsHeight;

	/// <summary>
	/// Background sprites cached by quality, index quality minus one, loaded on first request.
	/// </summary>
	private Sprite[] arrTipsBg = new Sprite[5];

	private RectTransform rtMask;

	public override string PrefabPath => "ui/panel/other/buff_tips_ui.prefab";

	public override SceneGroup Group => SceneGroup.POP;

	public override bool InterruptEvent => false;

	public override bool isFullScreen => false;

	public override bool DestroyWhenClose => false;

	public override bool PauseGame => false;

	public static void ShowBuff(Cfgbuff buff, Vector3 pos, bool hideAttr = false)
	{
		UIManager.Instance.FindOrOpenScene<BuffTipsUI>(true, false).Show(buff, pos, hideAttr);
	}

	protected override void OnUIResLoaded()
	{
		base.OnUIResLoaded();
		rtMask = uiCache.listImage[3].rectTransform;
	}

	private Sprite GetQuality(int quality)
	{
		// Quality must be 1 to 5, or the array index is out of range.
		if (arrTipsBg[quality - 1] == null)
		{
			arrTipsBg[quality - 1] = ResCenter.Instance.Load<Sprite>("ui/atlas/equip/tips_bg" + quality.ToString() + ".png");
		}
		return arrTipsBg[quality - 1];
	}

	private void Show(Cfgbuff buff, Vector3 pos, bool hideAttr)
	{
		// Repeating the same buff changes nothing, including the position and hideAttr.
		if (currentBuff != buff)
		{
			this.hideAttr = hideAttr;
			currentBuff = buff;
			uiCache.listImage[0].sprite = GetQuality(buff.tree_ability_type);
			uiCache.listImage[1].sprite = UIUtil.GetIconBg(buff.tree_ability_type);
			uiCache.listImage[2].sprite = ResCenter.Instance.Load<Sprite>(buff.icon);
			uiCache.listText[0].text = T.t(buff.name);
			uiCache.listText[1].text = T.t("tree_ability_type" + buff.tree_ability_type.ToString());
			uiCache.listText[2].text = T.t(buff.desc);
			// The height copy runs on each of the next two Ticks.
			needSetTipsHeight = 2;
			maskDelta = 0f;
			uiCache.listImage[3].fillAmount = maskDelta;
			rtMask.anchoredPosition = pos;
		}
	}

	protected override void Tick(float delta)
	{
		if (needSetTipsHeight > 0)
		{
			needSetTipsHeight--;
			RectTransform rectTransform = uiCache.listTransform[0] as RectTransform;
			RectTransform obj = uiCache.listTransform[1] as RectTransform;
			float num = obj.sizeDelta.y;
			if (num < 230f)
			{
				num = 230f;
			}
			rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, num);
		}
		// Fill grows 7 per second, so it reaches 1 in about 0.14 seconds and then stops updating.
		if (!(maskDelta >= 1f))
		{
			maskDelta += delta * 7f;
			uiCache.listImage[3].fillAmount = maskDelta;
		}
	}
}
