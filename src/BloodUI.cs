/*
 * Shows floating damage and heal numbers in the HUD above world positions. RequestBlood takes an
 * item from the pool of recycled popups, or clones the hidden template, and Init converts the text
 * by font offset, places it at the projected screen point and picks a drift direction. Tick
 * advances every active item each frame. It moves expired ones from the active list to the cache
 * for reuse, so the two lists share one set of items.
 */
using System.Collections.Generic;
using System.Text;
using Scene;
using UI;
using UnityEngine;
using UnityEngine.UI;

internal class BloodUI : UIScene
{
	/// <summary>
	/// Wraps one cloned popup; remainTime drives a short scale-and-move phase followed by a fade
	/// phase.
	/// </summary>
	private class BloodItem
	{
		private Transform root;

		private Image imgCritBg;

		private Text txtNum;

		public float remainTime;

		public float scaleFactor;

		public float posFactor;

		public float posFactor2;

		private Color color;

		private Vector3 dir;

		/// <summary>
		/// Shared by every item so conversions reuse one buffer; each Init clears it before use.
		/// </summary>
		private static StringBuilder stringBuilder = new StringBuilder();

		public BloodItem(Transform _root)
		{
			root = _root;
			imgCritBg = root.GetComponent<Image>();
			txtNum = root.GetComponentInChildren<Text>();
		}

		public void Init(string str, Vector3 worldPos, int offset, bool isCrit, char fontType)
		{
			// For miss the incoming text is ignored and the string becomes the single '/'
			// character.
			if (fontType == '/')
			{
				stringBuilder.Clear();
				stringBuilder.Append(fontType);
				str = stringBuilder.ToString();
			}
			else if (fontType != 0)
			{
				stringBuilder.Clear();
				stringBuilder.Append(str);
				// Shifts each character by the offset, e.g. "12" with crit_hurt (10) becomes ";<".
				for (int i = 0; i < stringBuilder.Length; i++)
				{
					stringBuilder[i] += fontType;
				}
				str = stringBuilder.ToString();
			}
			// The crit background follows the crit_hurt font type, not the isCrit flag.
			imgCritBg.enabled = fontType == '\n';
			txtNum.text = str;
			Vector3 vector = Vector3.up;
			// Crit popups start at scale 4, shrink 15 per second and sit 1.8 units higher; normal
			// ones start at 0.5 and grow 3 per second.
			if (isCrit)
			{
				root.localScale = Vector3.one * 4f;
				scaleFactor = -15f;
				posFactor = 0.3f;
				posFactor2 = 10f;
				vector = Vector3.up * 1.8f;
			}
			else
			{
				root.localScale = Vector3.one * 0.5f;
				scaleFactor = 3f;
				posFactor = 1f;
				posFactor2 = 0f;
			}
			// 0.8 seconds in total: the first 0.2 scales and moves, the remaining 0.6 fades.
			remainTime = 0.8f;
			Vector3 vector2 = Camera.main.WorldToScreenPoint(worldPos + vector);
			// Each offset step shifts the popup 30 screen pixels, spreading simultaneous numbers
			// apart.
			vector2.x += offset * 30;
			root.localPosition = UIManager.Instance.ScreenToUIPoint(vector2);
			root.gameObject.SetActive(true);
			color = Color.white;
			imgCritBg.color = (txtNum.color = color);
			// Popups drift away from the screen's horizontal centre, 60 to 199 sideways and 400 to
			// 699 upward per second, scaled by posFactor.
			if (vector2.x > (float)Screen.width * 0.5f)
			{
				dir = new Vector3(Random.Range(60, 200), Random.Range(400, 700), 0f);
			}
			else
			{
				dir = new Vector3(-Random.Range(60, 200), Random.Range(400, 700), 0f);
			}
		}

		public void Update(float delta)
		{
			remainTime -= delta;
			// Crit example: 0.2 s at -15 per second takes scale from 4 to 1; the 0.1 floor guards
			// larger frame steps.
			if (remainTime > 0.6f)
			{
				root.localScale += Vector3.one * delta * scaleFactor;
				if (root.localScale.x < 0.1f)
				{
					root.localScale = Vector3.one * 0.1f;
				}
				root.localPosition += dir * delta * posFactor;
			}
			else
			{
				// Alpha starts near 1.02 at 0.6 remaining and reaches 0 as time runs out.
				color.a = remainTime * 1.7f;
				imgCritBg.color = (txtNum.color = color);
				// Only crit popups (posFactor2 10) keep rising during the fade.
				if (posFactor2 != 0f)
				{
					root.localPosition += Vector3.up * delta * posFactor2;
				}
			}
		}

		public void Recycle()
		{
			root.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Popups currently animating.
	/// </summary>
	private List<BloodItem> listBloodItem = new List<BloodItem>();

	/// <summary>
	/// Hidden popups waiting for reuse.
	/// </summary>
	private List<BloodItem> listBloodItemCache = new List<BloodItem>();

	public override string PrefabPath => "ui/panel/other/blood_ui.prefab";

	public override bool InterruptEvent => false;

	public override SceneGroup Group => SceneGroup.HUD;

	public override bool isFullScreen => false;

	protected override void OnUIResLoaded()
	{
		// The template stays inactive; it is only used as the source for clones.
		uiCache.listGameObject[0].SetActive(false);
	}

	protected override void Tick(float delta)
	{
		for (int i = 0; i < listBloodItem.Count; i++)
		{
			BloodItem bloodItem = listBloodItem[i];
			bloodItem.Update(delta);
			if (bloodItem.remainTime <= 0f)
			{
				bloodItem.Recycle();
				listBloodItemCache.Add(bloodItem);
				// Stepping i back keeps the loop from skipping the item that shifts into this
				// slot.
				listBloodItem.RemoveAt(i);
				i--;
			}
		}
	}

	public void RequestBlood(string str, Vector3 worldPos, int offset, bool isCrit, char fontType)
	{
		// Requests are dropped silently when more than 10 popups are active or during the first
		// two logic frames.
		if (listBloodItem.Count > 10 || Singleton<LogicScene>.Instance.frameIndex < 2)
		{
			return;
		}
		BloodItem bloodItem = CreateBloodItem();
		listBloodItem.Add(bloodItem);
		bloodItem.Init(str, worldPos, offset, isCrit, fontType);
	}

	private BloodItem CreateBloodItem()
	{
		BloodItem bloodItem = null;
		if (listBloodItemCache.Count > 0)
		{
			bloodItem = listBloodItemCache[0];
			listBloodItemCache.RemoveAt(0);
		}
		else
		{
			// New clones get reset rotation and scale under rootTransform; Init then sets their
			// real scale and activates them.
			GameObject gameObject = Object.Instantiate(uiCache.listGameObject[0]);
			gameObject.transform.SetParent(rootTransform);
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localScale = Vector3.one;
			bloodItem = new BloodItem(gameObject.transform);
		}
		return bloodItem;
	}
}
