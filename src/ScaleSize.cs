/*
 * Gives a UI element a press effect. While a pointer is held on it, its scale shrinks each frame
 * toward minScale times the starting scale, and after release or pointer exit it grows back to
 * full size.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScaleSize : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{

    [SerializeField][Range(0f,1f)]
    private float minScale = 0.9f;
    [SerializeField][Range(0.001f,100)]
    private float speedToMax = 0.1f;
    [SerializeField][Range(0.001f,1f)]
    private float speedToMin = 0.1f;
    private float nowScale;
    private Vector3 oldScale;
    private bool press = false;
    private Button btn;

    // Use this for initialization
    void Start () {
        nowScale = 1;
        // Captured once. Every later step sets localScale to this base times nowScale, which
        // overrides other scale changes.
        oldScale = this.transform.localScale;
        btn = this.GetComponent<Button>();

    }
    
    // Update is called once per frame
    void Update () {
        // Without a Button the effect always runs. A non-interactable Button freezes the scale
        // wherever it is.
        if (btn == null || btn.interactable) {
            if (press) {
                ToMin();
            } else {
                ToMax();
            }
        }    
    }

    void ToMax() {
        if (nowScale >= 1) {
           return;
        }
        nowScale += speedToMin;
        if (nowScale >= 1) {
            nowScale = 1;
        }
        this.transform.localScale = oldScale * nowScale;
    }

    void ToMin() {
        // Example: with minScale 0.9 and a step of 0.1, one frame takes the scale from 1 to 0.9.
        // Steps are per frame, so the frame rate sets the speed.
        if (nowScale <= minScale) {
            return;
        }
        nowScale -= speedToMin;
        if (nowScale < minScale) {
            nowScale = minScale;
        }
        this.transform.localScale = oldScale * nowScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        press = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        press = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        press = false;
    }

    
}
