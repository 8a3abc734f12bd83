// Stand-in for UnityEngine.UI.Image and RawImage (Unity UI).
namespace UnityEngine.UI
{
    /// <summary>Keeps its sprite and fill amount; SetNativeSize sizes the rect to the sprite's pixels.</summary>
    public class Image : MaskableGraphic
    {
        Sprite m_Sprite;
        float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                m_FillAmount = Mathf.Clamp01(value);
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture => m_Sprite != null ? m_Sprite.texture : null;

        public override void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    /// <summary>Keeps its texture; SetNativeSize sizes the rect to the texture's pixels.</summary>
    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;

        public Texture texture
        {
            get => m_Texture;
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetMaterialDirty();
            }
        }

        public override Texture mainTexture => m_Texture;
    }
}
