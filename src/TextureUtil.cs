/*
 * Runs five compute shaders, all loaded once in the constructor, to resize, fill, stamp icons
 * onto, paint into and mask-draw into GPU textures. It also has helpers that create textures and
 * copy a RenderTexture back into a Texture2D. Each operation finds its kernel, binds textures and
 * parameters, then dispatches. Most dispatch width/8 by height/8 thread groups with integer
 * division. Results written into a RenderTexture stay on the GPU until RenderToTexture reads them
 * into a Texture2D. PinTexture keeps two 400-entry arrays between calls and overwrites them entry
 * by entry.
 */
using System;
using UnityEngine;

public class TextureUtil : Singleton<TextureUtil>
{
    private ComputeShader textureScale;
    private ComputeShader textureFill;
    private ComputeShader pinTexture;
    private ComputeShader drawPixelTexture;
    private ComputeShader drawTextureBySample;

    public TextureUtil()
    {
        this.textureScale = ResCenter.Instance.Load<ComputeShader>("Default/Util/TextureUtil/TextureChangeSize.compute");
        this.textureFill = ResCenter.Instance.Load<ComputeShader>("Default/Util/TextureUtil/FillTexture.compute");
        this.pinTexture = ResCenter.Instance.Load<ComputeShader>("Default/Util/TextureUtil/PinTexture.compute");
        this.drawPixelTexture = ResCenter.Instance.Load<ComputeShader>("Default/Util/TextureUtil/DrawPixelTexture.compute");
        this.drawTextureBySample = ResCenter.Instance.Load<ComputeShader>("Default/Util/TextureUtil/DrawTextureBySample.compute");
    }

    /// <summary>
    /// Replaces the caller's reference with a new width x height texture. Source is bound to the
    /// texture passed in, so the kernel reads from the old pixels.
    /// </summary>
    public void ChangeSize(ref Texture2D texture, int width, int height)
    {
        // This is a scratch target with random write so the kernel can store into it. It is
        // released at the end, once its pixels have been copied out.
        var resTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        var source = texture;
        // The caller's variable is replaced before dispatch. source still holds the old texture,
        // so the kernel reads the old pixels.
        texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        resTexture.enableRandomWrite = true;
        resTexture.Create();
        var kernelHandle = this.textureScale.FindKernel("ChangeSize");
        this.textureScale.SetTexture(kernelHandle, "Source", source);
        this.textureScale.SetInt("Width", width);
        this.textureScale.SetInt("Height", height);
        this.textureScale.SetTexture(kernelHandle, "Result", resTexture);
        // Dispatches width by height groups, not the /8 counts used by the other kernels here.
        this.textureScale.Dispatch(kernelHandle, texture.width, texture.height, 1);
        // Copies the GPU result into the new Texture2D that the caller now holds.
        Graphics.ConvertTexture(resTexture, texture);
        resTexture.Release();
    }

    /// <summary>
    /// The same RenderTexture is bound as both Source and Result. The dispatch size comes from the
    /// texture's current size, not from width and height.
    /// </summary>
    public void ChangeSize(ref RenderTexture texture, int width, int height)
    {
        var kernelHandle = this.textureScale.FindKernel("ChangeSize");
        this.textureScale.SetTexture(kernelHandle, "Source", texture);
        this.textureScale.SetInt("Width", width);
        this.textureScale.SetInt("Height", height);
        this.textureScale.SetTexture(kernelHandle, "Result", texture);
        this.textureScale.Dispatch(kernelHandle, texture.width, texture.height, 1);
    }

    /// <summary>
    /// Apply uploads the empty texture so it exists on the GPU before it is used.
    /// </summary>
    public Texture2D CreateTexture2D(int width, int height, TextureFormat format = TextureFormat.ARGB32) {
        var texture = new Texture2D(width, height, format, false);
        texture.Apply();
        return texture;
    }


    public void FillTextureByOneColor(ref Texture2D texture, Color color, int width = 0, int height = 0)
    {
        // A width or height of zero means the texture's own size.
        if (width == 0)
        {
            width = texture.width;
        }
        if (height == 0) { 
            height = texture.height;
        }
        // For example, a 100x64 fill dispatches 12 by 8 groups.
        RenderTexture fillTexture = new RenderTexture(width, height, 0, RenderTextureFormat.ARGB32);
        fillTexture.enableRandomWrite = true;
        var kernelHandle = this.textureFill.FindKernel("CSMain");
        this.textureFill.SetTexture(kernelHandle, "Result", fillTexture);
        this.textureFill.SetVector("Color", color);
        this.textureFill.SetVector("Rect", new Vector4(0, 0, width, height));
        this.textureFill.Dispatch(kernelHandle, width / 8, height / 8, 1);
        RenderToTexture(texture, fillTexture);
        // RenderToTexture leaves fillTexture as the active target. Clearing RenderTexture.active
        // afterwards stops later reads from pointing at the released texture.
        RenderTexture.active = null;
        fillTexture.Release();
    }

    public void FillRenderTextureByOneColor(RenderTexture texture, Color color, int[] rect = null)
    {
        // rect holds x, y, width and height, and null covers the whole texture. Only the rect's
        // width and height set the dispatch size.
        if (rect == null)
        {
            rect = new int[] { 0, 0, texture.width, texture.height };
        }
        var kernelHandle = this.textureFill.FindKernel("CSMain");
        this.textureFill.SetTexture(kernelHandle, "Result", texture);
        this.textureFill.SetVector("Color", color);
        this.textureFill.SetVector("Rect", new Vector4(rect[0], rect[1], rect[2], rect[3]));
        this.textureFill.Dispatch(kernelHandle, rect[2] / 8, rect[3] / 8, 1);
    }

    public void RenderToTexture(Texture2D tex, RenderTexture rTex)
    {
        // ReadPixels reads from the active RenderTexture, so that is set first. It copies rTex's
        // full size to tex's origin, so tex needs to be at least as large. Apply then uploads the
        // pixels.
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
    }

    public RenderTexture CreateRenderTexture(int width, int height) {
        // Random write is enabled and Create is called so compute kernels can write into the
        // texture right away.
        RenderTexture fillTexture = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);
        fillTexture.enableRandomWrite = true;
        fillTexture.Create();
        return fillTexture;
    }

    /// <summary>
    /// Holds one icon and its placements. pos holds x,y pairs, and posCount says how many of those
    /// pairs to use.
    /// </summary>
    public struct PinTextureData {
        public int icon;
        public int width;
        public int height;
        public float[] pos;
        public int posCount;
    }

    /// <summary>
    /// pos starts empty and posCount at 0, so PinTexture skips this entry until the caller fills
    /// both.
    /// </summary>
    public PinTextureData CreatePinData(int iconIndex, int width, int height) {
        PinTextureData data = new PinTextureData();
        data.icon = iconIndex;
        data.pos = new float[] { };
        data.width = width;
        data.height = height;
        return data;
    }

    public Texture2DArray CreateTexture2DArray(Texture2D[] textureList, int maxPinWidth, int maxPinHeight) {
        // Every layer has the maximum size, and there is one layer per source texture.
        Texture2DArray texArray = new Texture2DArray(maxPinWidth, maxPinHeight, textureList.Length, TextureFormat.RGBA32, false, false);
        texArray.Apply();
        texArray.filterMode = FilterMode.Point;
        texArray.wrapMode = TextureWrapMode.Clamp;
        texArray.anisoLevel = 0;
        Color[] allPixel = new Color[maxPinWidth * maxPinHeight];
        for (int i = 0; i < textureList.Length; i++)
        {
            // The buffer is cleared for each layer so pixels from the previous icon do not remain
            // in the area a smaller icon leaves uncovered.
            Array.Fill(allPixel, Color.clear);
            ArrayUtil.SetMatrix(allPixel, textureList[i].GetPixels(), new Vector2Int(0, 0), maxPinWidth, textureList[i].width);
            texArray.SetPixels(allPixel, i);
        }
        texArray.Apply();
        return texArray;
    }

    /// <summary>
    /// These are allocated once at 400 entries and reused. Entries beyond this call's count keep
    /// earlier values, and ReadCount tells the kernel how many are current.
    /// </summary>
    Vector4[] iconDataChche;
    Vector4[] iconIndexs;
    public void PinTexture(RenderTexture tex, Texture2DArray iconArray, PinTextureData[] data)
    {
        if(iconDataChche == null)
        {
            iconDataChche = new Vector4[400];
        }
        if (iconIndexs == null)
        {
            iconIndexs = new Vector4[400];
        }
        var kernelHandle = this.pinTexture.FindKernel("CSMain");
        this.pinTexture.SetTexture(kernelHandle, "Icon", iconArray);
        this.pinTexture.SetTexture(kernelHandle, "Result", tex);
        var totalLen = 0;
        for (int i = 0; i < data.Length; i++) {
            var cell = data[i];
            // Entries with icon 0 or no positions add nothing.
            if (cell.icon == 0) continue;
            if (cell.pos.Length == 0) continue;
            var array = cell.pos;
            for (int posLen = 0; posLen < cell.posCount; posLen++) { 
                // Past 400 placements, totalLen is pinned to the last slot. Each extra placement
                // overwrites entry 399, and ReadCount ends at 400.
                if( totalLen >= iconDataChche.Length )
                {
                    totalLen = iconDataChche.Length - 1;
                }
                // Stops early when posCount claims more pairs than pos holds. For example,
                // posCount 3 with 4 floats writes only two placements.
                if(posLen * 2 >= array.Length)
                {
                    break;
                }
                // Each placement packs x, y, width and height into one vector.
                iconDataChche[totalLen][0] = array[posLen * 2];
                iconDataChche[totalLen][1] = array[posLen * 2 + 1];
                iconDataChche[totalLen][2] = cell.width;
                iconDataChche[totalLen][3] = cell.height;
                // Only the x component of the index vector carries the icon number.
                iconIndexs[totalLen][0] = cell.icon;
                totalLen++;
            }
        }
        this.pinTexture.SetVectorArray("IconData", iconDataChche);
        this.pinTexture.SetVectorArray("IconIndexs", iconIndexs);
        this.pinTexture.SetInt("ReadCount", totalLen);
        this.pinTexture.Dispatch(kernelHandle, tex.width / 8, tex.height / 8, 1);
    }

    public void DrawPixelTexture(RenderTexture tex, Color drawColor, Vector4 drawData, int brashSize) {
        var kernelHandle = this.drawPixelTexture.FindKernel("CSMain");
        this.drawPixelTexture.SetTexture(kernelHandle, "Result", tex);
        this.drawPixelTexture.SetVector("DrawColor", drawColor);
        // Colour, brush size and the DrawData vector go to the kernel unchanged, and the kernel
        // decides how to read them.
        this.drawPixelTexture.SetInt("BrashSize", brashSize);
        this.drawPixelTexture.SetVector("DrawData", drawData);
        this.drawPixelTexture.Dispatch(kernelHandle, tex.width / 8, tex.height / 8, 1);
    }
    
    public void DrawTextureBySample(RenderTexture tex, Texture2D sample, float x, float y) { 
        var kernelHandle = this.drawTextureBySample.FindKernel("CSMain");
        this.drawTextureBySample.SetTexture(kernelHandle, "Result", tex);
        this.drawTextureBySample.SetTexture(kernelHandle, "Mask", sample);
        // The mask is described by its x,y placement and the sample's own width and height.
        this.drawTextureBySample.SetVector("MaskData", new Vector4(x, y, sample.width, sample.height));
        this.drawTextureBySample.Dispatch(kernelHandle, tex.width / 8, tex.height / 8, 1);
    }

}
