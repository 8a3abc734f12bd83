/*
 * Checks that the typewriter reveals text step by step while the time scale is zero, that no shown
 * prefix ends inside a rich-text tag, and that showText reveals it all at once, with later steps
 * leaving it whole.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class UIEff_TypewriterTests
{
    public UIEff_TypewriterTests()
    {
        // xUnit builds a new instance for each test, so the engine is reset before every test.
        EngineHost.Reset();
    }

    [Fact]
    public void TypesOverTimeWithTagsWholeAndSkipShowsTheRest()
    {
        GameObject go = new GameObject("desc");
        Text text = go.AddComponent<Text>();
        UIEff_Typewriter typewriter = go.AddComponent<UIEff_Typewriter>();
        const string full = "<color=red>Boss</color> down";

        // The death screen types while its panel holds the game paused.
        Time.timeScale = 0;
        typewriter.playAni(full);
        Assert.Equal("", text.text);

        for (int i = 0; i < 8; i++)
        {
            EngineHost.Step();
            string shown = text.text;
            Assert.StartsWith(shown, full);
            // A '<' after the last '>' would mean a tag cut in half.
            Assert.True(shown.LastIndexOf('<') <= shown.LastIndexOf('>'), shown);
        }
        Assert.Equal("<color=red>Bos", text.text);

        typewriter.showText();
        Assert.Equal(full, text.text);
        EngineHost.Step();
        Assert.Equal(full, text.text);
    }
}
