using UnityEngine;
using UnityEngine.UI;

namespace Game.Utils
{
    /// <summary>
    /// Fits its object's width to the text on it when asked, after the text has changed.
    /// </summary>
    public class YKContentSizeFitter : MonoBehaviour
    {
        public void SetLayoutHorizontal()
        {
            Text text = GetComponent<Text>();
            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, text.preferredWidth);
        }
    }
}
