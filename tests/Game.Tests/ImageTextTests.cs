/*
 * Checks that ImageText turns quad tags in its text into images sized from each tag. It also
 * checks that building those images waits until the static textureLoader is set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ImageTextTests
{
    static ImageText NewText(string text)
    {
        EngineHost.Reset();
        // textureLoader is static, so each test starts with none, and the second test clears it
        // again at its end.
        ImageText.textureLoader = null;
        var go = new GameObject("Text");
        var t = go.AddComponent<ImageText>();
        t.fontSize = 20;
        t.rectTransform.sizeDelta = new Vector2(600, 100);
        t.text = text;
        return t;
    }

    [Fact]
    public void EachQuadTagGetsAnImageOfItsSizeDrawnWithItsLoadedTexture()
    {
        var t = NewText("ab<quad name=coin w=24 h=30/>cd<quad name=gem/>");
        var asked = new List<string>();
        // Records each path requested, so the test can check that the quad names, in text order,
        // are what reach the loader.
        ImageText.textureLoader = path => { asked.Add(path); return new Texture2D(1, 1, TextureFormat.RGBA32, false); };

        EngineHost.Step();

        var images = t.getListImage();
        Assert.Equal(new[] { "coin", "gem" }, images.ConvertAll(i => i.name));
        // vertices[1] minus vertices[0] is the quad's diagonal, giving width and height: 24 by 30
        // from the tag.
        Assert.Equal(new Vector3(24, 30, 0), images[0].vertices[1] - images[0].vertices[0]);
        // Without w and h the image is fontSize square.
        Assert.Equal(new Vector3(20, 20, 0), images[1].vertices[1] - images[1].vertices[0]);
        // A taller image is centred on the line: 30 high on a 20 line moves it down 5.
        Assert.Equal(5f, images[1].textpos.y - images[0].textpos.y, 3);
        Assert.Equal(2, t.getRenderList().Count);
        Assert.Equal(new[] { "coin", "gem" }, asked);
        Assert.False(t.getIsUpdateImage());
    }

    [Fact]
    public void ImagesWaitUntilATextureLoaderIsGiven()
    {
        var t = NewText("<quad name=coin/>x");

        EngineHost.Step();
        EngineHost.Step();
        // Still pending after two frames with no loader; the frame after one is set finishes it.
        Assert.True(t.getIsUpdateImage());

        ImageText.textureLoader = path => new Texture2D(1, 1, TextureFormat.RGBA32, false);
        EngineHost.Step();
        Assert.False(t.getIsUpdateImage());
        ImageText.textureLoader = null;
    }
}
