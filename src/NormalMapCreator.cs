/*
 * Stores a material's bloom and normal-light settings as a pipe-separated string and applies such
 * a string back to a material. It also caches normal-map textures and materials for one style at a
 * time, keyed by texture name. floatParams holds colour RGBA in slots 0 to 3, and each slot from 4
 * on feeds shaderParamsName[1], [2] and so on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using LDtkUnity;


public struct mapShaderParams
{
    /// <summary>
    /// Fallback values: when the float at position i of a save string fails to parse,
    /// DEFAULT_PARAMS[i + 1] is used.
    /// </summary>
    public static float[] DEFAULT_PARAMS = new float[]{1.0f,1.0f,1.0f,1.0f,
    1.0f,8.0f,10.0f,0.85f,1.0f};
    public string shaderName;
    public float[] floatParams;

    /// <summary>
    /// Example: name "s" with floats [1, 0.5] gives "s|1|0.5". A null or empty name gives "".
    /// </summary>
    public string toSaveString() {
        if (shaderName == null || shaderName.Length == 0) {
            return "";
        }
        string v = shaderName;
        // Each float goes through ToString with the invariant culture, so fromSaveString reads it
        // the same under any locale.
        for (int i = 0; i < floatParams.Length; i++) {
            v = v + "|" + floatParams[i].ToString(CultureInfo.InvariantCulture);
        }
        return v;
    }

    /// <summary>
    /// Splits on '|', takes the first part as the name and parses each remaining part as a float.
    /// It tries the invariant culture first and then the current one, and if both fail it logs the
    /// entry and uses the default value.
    /// </summary>
    public bool fromSaveString(string data)
    {
        string[] p = data.Split('|');
        if (p.Length == 0) {
            return false ;
        }
        shaderName = p[0];
        if (shaderName.Length == 0 ||  shaderName == null) {
            return false;
        }
        floatParams = new float[p.Length - 1];
        for (int i = 0; i < floatParams.Length; i++) {
            if (!float.TryParse(p[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out floatParams[i])
                && !float.TryParse(p[i + 1], out floatParams[i])) {
                Debug.LogError("error shader params : " + p[i + 1]);
                floatParams[i] = DEFAULT_PARAMS[i + 1];
            }
        }
        return true;
    }
}


public class NormalMapCreator : Singleton<NormalMapCreator>
{
    private Shader moduleShader;
    public Shader bgModuleShader;
    private string curStyle = null;
    private Dictionary<string, Material> initialedNormalMapMtr = new Dictionary<string, Material>();
    private Dictionary<string, Texture2D> initialedNormalMap = new Dictionary<string, Texture2D>();
    private string[] shaderParamsName = new string[] {"_BloomColor","_BloomPower",
        "_NormalLitDistance","_NormalLitLow","_NormalLitHigh"};

    public NormalMapCreator()
    {
        if (moduleShader == null) 
        {
            // The tile material is used only for its shader, and the background shader is loaded
            // directly.
            moduleShader = ResCenter.Instance.Load<Material>("MapMaterial/tile.mat").shader;
        }
        if (bgModuleShader == null)
        {
            bgModuleShader = ResCenter.Instance.Load<Shader>("Shader/Map_background.shader");
        }
    }

    /// <summary>
    /// Does nothing if the style is unchanged. Otherwise it clears both caches and fills them from
    /// every texture in the style's sheet, and a later texture with an already used name is
    /// skipped.
    /// </summary>
    public void createNormalMapMtrByStyle(string style) {
        if(curStyle == style) {
            return;
        }
        curStyle = style;
        initialedNormalMapMtr.Clear();
        initialedNormalMap.Clear();
        UnityEngine.Object[] tls = ResCenter.Instance.LoadAll<Texture2D>("MapMaterial/NMap/"+style+".png");
        foreach (var tl in tls)
        {
            if (!initialedNormalMapMtr.ContainsKey(tl.name))
            {
                Material newMtr = new Material(bgModuleShader);
                newMtr.SetTexture("_NormalMap", (Texture2D)tl);
                initialedNormalMapMtr.Add(tl.name, newMtr);
            }
            if (!initialedNormalMap.ContainsKey(tl.name))
            {
                initialedNormalMap.Add(tl.name,(Texture2D)tl);
            }
        }
    }

    /// <summary>
    /// Returns null when the name is not cached, including before any style has been loaded.
    /// </summary>
    public Material getNormalMapMtrByResName(string pname)
    {
        if (initialedNormalMapMtr.Count == 0) {
            return null;
        }
        if (initialedNormalMapMtr.ContainsKey(pname))
        {
            return initialedNormalMapMtr[pname];
        }
        return null;
    }

    public Texture2D getNormalMapByResName(string tname)
    {
        if (initialedNormalMap.Count == 0)
        {
            return null;
        }
        if (initialedNormalMap.ContainsKey(tname))
        {
            return initialedNormalMap[tname];
        }
        return null;
    }

    public Vector4 getVector4ByShaderPropertyName(Material shdr, string pname) {
        return shdr.GetVector(pname);
    }

    public float getFloat4ByShaderPropertyName(Material shdr, string pname)
    {
        return shdr.GetFloat(pname);
    }

    /// <summary>
    /// Reads five floats: the bloom colour's four channels, then the bloom power.
    /// </summary>
    public mapShaderParams getMapShaderParamsRegular(Material regularmapshader) {
        mapShaderParams result;
        result.shaderName = regularmapshader.name;
        Vector4 tempclr = getVector4ByShaderPropertyName(regularmapshader, shaderParamsName[0]);
        result.floatParams = new float[] {
            (tempclr.x), (tempclr.y), (tempclr.z), (tempclr.w),
            getFloat4ByShaderPropertyName(regularmapshader,shaderParamsName[1])
        };
        return result;
    }

    /// <summary>
    /// Reads eight floats: the bloom colour, then the four remaining properties in shaderParamsName
    /// order.
    /// </summary>
    public mapShaderParams getMapShaderParamsNormalMap(Material normalmapShader)
    {
        mapShaderParams result;
        result.shaderName = normalmapShader.name;
        Vector4 tempclr = getVector4ByShaderPropertyName(normalmapShader, shaderParamsName[0]);
        result.floatParams = new float[] {
            (tempclr.x),(tempclr.y),(tempclr.z),(tempclr.w),
            getFloat4ByShaderPropertyName(normalmapShader,shaderParamsName[1]),
            getFloat4ByShaderPropertyName(normalmapShader,shaderParamsName[2]),
            getFloat4ByShaderPropertyName(normalmapShader,shaderParamsName[3]),
            getFloat4ByShaderPropertyName(normalmapShader,shaderParamsName[4])
        };
        return result;
    }

    /// <summary>
    /// The colour takes the first four floats, and the rest go to the properties in order. A
    /// 5-float set therefore writes only the bloom power, while an 8-float set writes all four
    /// scalars.
    /// </summary>
    public void setMapShaderParams(Material target, mapShaderParams prms) {
        Color v4clr = new Color(prms.floatParams[0], prms.floatParams[1], prms.floatParams[2], prms.floatParams[3]);
        (target).SetColor(shaderParamsName[0], v4clr);
        int cnt = prms.floatParams.Length - 4;
        for (int i = 0; i < cnt; i++) {
            (target).SetFloat(shaderParamsName[1 + i], prms.floatParams[4 + i]);
        }
    }

    /// <summary>
    /// A string that fails to parse leaves the material untouched.
    /// </summary>
    public void setMapShaderParams(Material target, string prmstr) {
        mapShaderParams prms = new mapShaderParams();
        if (prms.fromSaveString(prmstr) == false)
        {
            return;
        }
        this.setMapShaderParams(target, prms);
    }

}
