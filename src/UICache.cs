using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the root of every screen prefab and list-item prefab and holds the references its code
/// reads by index, such as listText[0] or listImage[2]. The lists are filled in the prefab; the
/// code only reads them, so an index means whatever that prefab put there.
/// </summary>
public class UICache : MonoBehaviour
{
    public List<Text> listText;
    public List<Image> listImage;
    public List<GameObject> listGameObject;
    public List<RectTransform> listTransform;
    public List<Button> listButton;
    public List<RawImage> listRawImage;
}
