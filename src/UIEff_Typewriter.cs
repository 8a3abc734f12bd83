using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Typewriter effect for the Text on the same object: playAni writes the text a few characters at
/// a time, showText writes the rest at once. It runs on real time, so it also types while a
/// pausing panel holds timeScale at 0.
/// </summary>
public class UIEff_Typewriter : MonoBehaviour
{
    /// <summary>
    /// 每秒打出的字数
    /// </summary>
    public float charsPerSecond = 30f;

    private Text text;
    private string fullText = "";
    private float typedCount;
    private bool playing;

    /// <summary>
    /// Clears the Text and starts typing content from its first character; a call while typing
    /// starts over with the new content.
    /// </summary>
    public void playAni(string content)
    {
        if (text == null)
            text = GetComponent<Text>();

        fullText = content == null ? "" : content;
        typedCount = 0;
        playing = true;
        text.text = "";
    }

    /// <summary>
    /// Stops typing and shows the whole text given to the last playAni.
    /// </summary>
    public void showText()
    {
        if (text == null)
            text = GetComponent<Text>();

        playing = false;
        text.text = fullText;
    }

    void Update()
    {
        if (!playing)
            return;

        typedCount += charsPerSecond * Time.unscaledDeltaTime;
        int count = Mathf.Min((int)typedCount, fullText.Length);
        // A rich-text tag such as <color=#fff> appears whole, never cut in the middle, and costs
        // no typing time.
        int tagStart = count > 0 ? fullText.LastIndexOf('<', count - 1) : -1;
        int tagEnd = tagStart >= 0 ? fullText.IndexOf('>', tagStart) : -1;
        if (tagEnd >= count)
        {
            count = tagEnd + 1;
            typedCount = count;
        }

        text.text = fullText.Substring(0, count);
        if (count >= fullText.Length)
            playing = false;
    }
}
