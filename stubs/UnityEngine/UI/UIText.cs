// Stand-in for UnityEngine.UI.Text (Unity UI).
namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps its text and settings. Its mesh and preferred sizes come from the stand-in
    /// TextGenerator (a fixed advance per character): one quad per character of the text.
    /// </summary>
    public class Text : MaskableGraphic
    {
        string m_Text = "";
        int m_FontSize = 14;
        readonly TextGenerator generator = new TextGenerator();

        public virtual string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value)
                    return;
                m_Text = value;
                // Only the vertices are marked dirty here, whereas Unity's Text also marks its
                // layout dirty when the text changes.
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// The font, style, spacing, rich text, alignment and overflow settings are plain
        /// properties that mark nothing dirty, whereas Unity's setters for them redraw the text.
        /// </summary>
        public Font font { get; set; }

        public int fontSize
        {
            get => m_FontSize;
            set
            {
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        public FontStyle fontStyle { get; set; }

        public float lineSpacing { get; set; } = 1f;

        public bool supportRichText { get; set; } = true;

        public TextAnchor alignment { get; set; }

        public HorizontalWrapMode horizontalOverflow { get; set; }

        public VerticalWrapMode verticalOverflow { get; set; }

        /// <summary>The width of the widest line, unwrapped.</summary>
        public virtual float preferredWidth => generator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));

        /// <summary>The height of the text wrapped to the rect's width.</summary>
        public virtual float preferredHeight =>
            generator.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform != null ? rectTransform.rect.width : 0f, 0f)));

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font,
                color = color,
                fontSize = fontSize,
                lineSpacing = lineSpacing,
                richText = supportRichText,
                scaleFactor = 1f,
                fontStyle = fontStyle,
                textAnchor = alignment,
                verticalOverflow = verticalOverflow,
                horizontalOverflow = horizontalOverflow,
                generationExtents = extents,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
            };
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            var size = rectTransform != null ? rectTransform.rect.size : Vector2.zero;
            generator.Populate(m_Text, GetGenerationSettings(size));
            toFill.Clear();
            var verts = generator.verts;
            var quad = new UIVertex[4];
            for (int i = 0; i + 3 < verts.Count; i += 4)
            {
                for (int j = 0; j < 4; j++)
                    quad[j] = verts[i + j];
                toFill.AddUIVertexQuad(quad);
            }
        }
    }
}
