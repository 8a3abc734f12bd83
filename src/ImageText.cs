/*
 * Draws inline pictures inside a UI Text for every <quad name=... w=... h=.../> tag in its text.
 * In play mode, SetVerticesDirty parses the tags and makes sure a child Image's CanvasRenderer
 * exists for each one. OnPopulateMesh then blanks the UVs of each tag's glyph quad, builds a
 * four-corner mesh for the picture at that spot, and raises isUpdateImage. Update sees the flag
 * and DrawSprite pushes each mesh into the renderer with the same index, using a texture from the
 * static textureLoader. A tag's character offset times six is taken as its vertex offset, one quad
 * per character.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ImageText : Text
{

    /// <summary>
    /// Group 1 is the name; groups 2 and 3 keep their leading " w=" or " h=", which the parser
    /// strips.
    /// </summary>
    private static readonly Regex m_spriteTagRegex = new Regex(@"<quad name=(.+?)( w=\d+?)?( h=\d+?)?/>", RegexOptions.Singleline);



    /// <summary>
    /// While the static loader is null, Update never draws, so the pictures stay hidden.
    /// </summary>
    public delegate Texture dlgtTextureLoader(string path);
    public static dlgtTextureLoader textureLoader;

    /// <summary>
    /// Rebuilt by each OnPopulateMesh and read by DrawSprite, pairing index for index with
    /// renderList.
    /// </summary>
    List<OneImage> listImage;
    List<SpriteTagInfor> listTagInfor;

    /// <summary>
    /// Grows on demand and never shrinks; DrawSprite clears entries beyond the current tag count.
    /// </summary>
    List<CanvasRenderer> renderList;
    private bool isUpdateImage = false;

    /// <summary>
    /// 添加一个image
    /// </summary>
    void AddImage()
    {
        // The child sits at the Text's local origin with unit scale, so mesh positions computed
        // for the Text are placed in the same frame.
        GameObject imgGo = new GameObject("TxtImage");

        imgGo.AddComponent<Image>();
        imgGo.layer = gameObject.layer;
        imgGo.transform.SetParent(transform);
        imgGo.transform.localScale = Vector3.one;
        imgGo.transform.localPosition = Vector3.zero;
        renderList.Add(imgGo.GetComponent<CanvasRenderer>());
    }

    /// <summary>
    /// 获得某个图片的渲染
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    CanvasRenderer GetRender(int index)
    {
        if (renderList == null)
        {
            renderList = new List<CanvasRenderer>();
        }
        // Adds children until index is valid: with one renderer and index 2, two are added.
        for (int i = renderList.Count; i <= index; i++)
        {
            AddImage();
        }

        return renderList[index];
    }



    /// <summary>
    /// 获得图片个数和位置
    /// </summary>
    public override void SetVerticesDirty()
    {

        base.SetVerticesDirty();
        // Outside play mode only the base text is marked dirty and no tags are parsed.
        if (!Application.isPlaying)
        {
            return;
        }
        listTagInfor = new List<SpriteTagInfor>();
        MatchCollection matches = m_spriteTagRegex.Matches(text);
        foreach (Match match in matches)
        {
            SpriteTagInfor infor = new SpriteTagInfor();
            infor.name = match.Groups[1].Value.Trim();
            // A missing w or h falls back to fontSize, so a bare tag gives a fontSize square.
            int width = fontSize;
            int height = fontSize;
            string strW = match.Groups[2].Value;
            if (strW != null && strW.Length > 0)
            {
                // Substring(3) drops the leading " w=": " w=32" gives 32.
                width = int.Parse(strW.Substring(3));
            }
            string strH = match.Groups[3].Value;
            if (strH != null && strH.Length > 0)
            {
                height = int.Parse(strH.Substring(3));
            }

            infor.index = match.Index;
            infor.size = new Vector2(width, height);
            listTagInfor.Add(infor);
        }

        // Renderers are created here, ahead of OnPopulateMesh, so DrawSprite can index renderList
        // for every tag.
        for (int i = 0; i < listTagInfor.Count; i++)
        {
            GetRender(i);
        }

    }

    /// <summary>
    /// 重新的计算图片的位置
    /// </summary>
    /// <param name="toFill">To fill.</param>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        base.OnPopulateMesh(toFill);
        if (!Application.isPlaying)
        {
            return;
        }

        var list = new List<UIVertex>();
        toFill.GetUIVertexStream(list);

        listImage = new List<OneImage>();
        for (int i = 0; i < listTagInfor.Count; i++)
        {
            // Blanks the UVs of the six vertices of the tag's first character, the quad that
            // stands in for the picture.
            for (int j = listTagInfor[i].index * 6; j < listTagInfor[i].index * 6 + 6; j++)
            {

                var uiVertex = list[j];
                uiVertex.uv0 = (Vector2.zero);
                list[j] = uiVertex;
            }
            OneImage oneImage = new OneImage();
            oneImage.name = listTagInfor[i].name;
            // A tag at offset 0 has no character before it, so x comes from vertex 2 of its own
            // quad minus fontSize.
            if (listTagInfor[i].index == 0)
            {
                oneImage.textpos = new Vector2(list[2].position.x - fontSize, list[2].position.y);
            }
            else
            {
                // Vertex 2 of the preceding character's quad; offset 3 gives 3*6-4 = 14 = 2*6+2.
                oneImage.textpos = list[listTagInfor[i].index * 6 - 4].position;
            }
            // Centres the picture on the line: with fontSize 20 and height 30, y drops by 5.
            oneImage.textpos.y = oneImage.textpos.y - (listTagInfor[i].size.y - fontSize) / 2;


            oneImage.vertices = new Vector3[4];
            oneImage.vertices[0] = new Vector3(0, 0, 0) + oneImage.textpos;
            oneImage.vertices[1] = new Vector3(listTagInfor[i].size.x, listTagInfor[i].size.y, 0) + oneImage.textpos;
            oneImage.vertices[2] = new Vector3(listTagInfor[i].size.x, 0, 0) + oneImage.textpos;
            oneImage.vertices[3] = new Vector3(0, listTagInfor[i].size.y, 0) + oneImage.textpos;

            // Texture size and rect are both one, so the UVs span the whole texture, (0,0) to
            // (1,1).
            var mainTexture = Vector2.one;
            var pos = Vector2.zero;
            var rect = new Rect(pos, new Vector2(1f, 1f));

            oneImage.uv = new Vector2[4];
            oneImage.uv[0] = new Vector2(rect.x / mainTexture.x, rect.y / mainTexture.y);
            oneImage.uv[1] = new Vector2((rect.x + rect.width) / mainTexture.x, (rect.y + rect.height) / mainTexture.y);
            oneImage.uv[2] = new Vector2((rect.x + rect.width) / mainTexture.x, rect.y / mainTexture.y);
            oneImage.uv[3] = new Vector2(rect.x / mainTexture.x, (rect.y + rect.height) / mainTexture.y);

            listImage.Add(oneImage);
        }

        // The base geometry is replaced by the edited stream so the blanked UVs take effect.
        toFill.Clear();

        toFill.AddUIVertexTriangleStream(list);
        isUpdateImage = true;
    }


    private void Update()
    {
        if (isUpdateImage && textureLoader != null)
        {
            DrawSprite();
        }

    }
    /// <summary>
    /// 渲染
    /// </summary>
    void DrawSprite()
    {

        for (int i = 0; i < listImage.Count; i++)
        {
            Mesh mesh = new Mesh();
            mesh.vertices = listImage[i].vertices;
            mesh.uv = listImage[i].uv;
            mesh.triangles = listImage[i].triangles;
            renderList[i].SetTexture(textureLoader.Invoke(listImage[i].name));
            renderList[i].SetMesh(mesh);
        }
        // Renderers left from an earlier text with more tags are cleared so stale pictures vanish.
        for (int i = listImage.Count; renderList != null && i < renderList.Count; i++)
        {
            renderList[i].Clear();
        }
        setIsUpdateImage(false);

    }



    public List<OneImage> getListImage()
    {
        return listImage;
    }



    public bool getIsUpdateImage()
    {
        return isUpdateImage;
    }

    public void setIsUpdateImage(bool myUpdate)
    {
        isUpdateImage = myUpdate;
    }

    public List<CanvasRenderer> getRenderList()
    {
        return renderList;
    }
}


/// <summary>
/// 图片标签信息
/// </summary>
public class SpriteTagInfor
{
    public string name;
    /// <summary>
    /// Character offset of the tag in the text, not a vertex index.
    /// </summary>
    public int index;
    public Vector2 size;
}


public class OneImage
{
    public string name;
    public Vector3 textpos;
    public Vector3[] vertices;
    public Vector2[] uv;
    /// <summary>
    /// Two triangles, (0,1,2) and (1,0,3), over corners stored as bottom-left, top-right,
    /// bottom-right, top-left.
    /// </summary>
    public int[] triangles = new int[6] { 0, 1, 2, 1, 0, 3 };
}
