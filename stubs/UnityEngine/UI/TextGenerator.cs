// Stand-in for UnityEngine.Font, TextGenerator, TextGenerationSettings and the text enums (Unity UI).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight,
    }

    public enum FontStyle
    {
        Normal, Bold, Italic, BoldAndItalic,
    }

    public enum HorizontalWrapMode
    {
        Wrap, Overflow,
    }

    public enum VerticalWrapMode
    {
        Truncate, Overflow,
    }

    public class Font : Object
    {
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    /// <summary>
    /// Lays text out with a fixed advance: half the font size for characters below U+2E80, the
    /// full size for wider (CJK) ones, nothing for rich-text tags; lines are the font size times
    /// the line spacing high. Wraps per character at the extents' width (Wrap), hides the lines
    /// below the extents' height (Truncate); a zero extent does not limit. Four vertices per
    /// visible character, in order, tags and spaces included.
    /// </summary>
    public class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();

        public int characterCountVisible { get; private set; }

        public int lineCount { get; private set; }

        public IList<UIVertex> verts => m_Verts;

        public bool Populate(string str, TextGenerationSettings settings)
        {
            Layout(str ?? "", settings, true, out _, out _);
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            Layout(str ?? "", settings, false, out float width, out _);
            return width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.verticalOverflow = VerticalWrapMode.Overflow;
            Layout(str ?? "", settings, false, out _, out float height);
            return height;
        }

        static float Advance(char c, int fontSize) => c < '\u2e80' ? fontSize * 0.5f : fontSize;

        /// <summary>
        /// Reads neither the font nor the font style, so every font lays out alike here, while
        /// Unity measures each glyph of the given font and style.
        /// </summary>
        void Layout(string str, TextGenerationSettings s, bool makeVerts, out float width, out float height)
        {
            int size = s.fontSize > 0 ? s.fontSize : 14;
            float lineHeight = size * (s.lineSpacing > 0 ? s.lineSpacing : 1f);
            float maxWidth = s.horizontalOverflow == HorizontalWrapMode.Wrap && s.generationExtents.x > 0 ? s.generationExtents.x : float.MaxValue;
            var xs = new float[str.Length];
            var ws = new float[str.Length];
            var lineOf = new int[str.Length];
            var lineWidths = new List<float> { 0f };
            int line = 0;
            float x = 0;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                float w = Advance(c, size);
                if (c == '\n')
                    w = 0;
                else if (s.richText && c == '<')
                {
                    // Any text from '<' to the next '>' counts as a tag with no width, whereas
                    // Unity hides only the tags it knows and draws others as text.
                    int end = str.IndexOf('>', i);
                    if (end > i)
                    {
                        for (int j = i; j <= end; j++)
                        {
                            xs[j] = x;
                            lineOf[j] = line;
                        }
                        i = end;
                        continue;
                    }
                }
                // A line breaks before the character that would overrun, even mid-word, whereas
                // Unity moves the whole word down where it can.
                if (c != '\n' && x > 0 && x + w > maxWidth)
                {
                    line++;
                    lineWidths.Add(0f);
                    x = 0;
                }
                xs[i] = x;
                ws[i] = w;
                lineOf[i] = line;
                x += w;
                lineWidths[line] = x;
                if (c == '\n')
                {
                    line++;
                    lineWidths.Add(0f);
                    x = 0;
                }
            }
            int lines = line + 1;
            int shown = lines;
            if (s.verticalOverflow == VerticalWrapMode.Truncate && s.generationExtents.y > 0)
                shown = Mathf.Min(lines, (int)(s.generationExtents.y / lineHeight + 0.001f));
            width = 0;
            foreach (var lw in lineWidths)
                width = Mathf.Max(width, lw);
            height = lines * lineHeight;
            if (!makeVerts)
                return;

            lineCount = shown;
            int visible = 0;
            while (visible < str.Length && lineOf[visible] < shown)
                visible++;
            characterCountVisible = visible;

            m_Verts.Clear();
            Vector2 ext = s.generationExtents;
            float left = -s.pivot.x * ext.x;
            float top = (1f - s.pivot.y) * ext.y;
            int col = (int)s.textAnchor % 3;
            int row = (int)s.textAnchor / 3;
            float blockHeight = shown * lineHeight;
            float yStart = top - (row == 0 ? 0 : row == 1 ? (ext.y - blockHeight) * 0.5f : ext.y - blockHeight);
            var color = (Color32)s.color;
            for (int i = 0; i < visible; i++)
            {
                float lw = lineWidths[lineOf[i]];
                float x0 = left + xs[i] + (col == 0 ? 0 : col == 1 ? (ext.x - lw) * 0.5f : ext.x - lw);
                float y1 = yStart - lineOf[i] * lineHeight;
                float y0 = y1 - lineHeight;
                float x1 = x0 + ws[i];
                // Each quad covers the character's full advance and line height with UVs from 0 to
                // 1, whereas Unity's fit the glyph and point into the font texture.
                AddVert(new Vector3(x0, y1), color, new Vector4(0, 1));
                AddVert(new Vector3(x1, y1), color, new Vector4(1, 1));
                AddVert(new Vector3(x1, y0), color, new Vector4(1, 0));
                AddVert(new Vector3(x0, y0), color, new Vector4(0, 0));
            }
        }

        void AddVert(Vector3 position, Color32 color, Vector4 uv)
        {
            var v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            v.uv0 = uv;
            m_Verts.Add(v);
        }
    }
}
