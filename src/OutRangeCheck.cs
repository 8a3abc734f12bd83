/*
 * Records each frame whether the main camera moved since the previous frame and in which
 * direction. OnRangeRenderCheck children read isMoving and isCamLeft from this component.
 * sortPositionChild shifts every child that is not being rendered by its fixVec, toward the
 * direction the camera is moving.
 */
using UnityEngine;

public class OutRangeCheck : MonoBehaviour
{
    private Vector2 lastCamPos;
    private bool isRendering = false;
    private float curtTime = 0, lastTime = 0;
    [HideInInspector]
    public bool isMoving = false;
    [HideInInspector]
    public bool isCamLeft = false;
    [HideInInspector]
    public bool isCamUp = false;


    private void OnWillRenderObject()
    {
        curtTime = Time.time;
    }

    public void sortPositionChild()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            OnRangeRenderCheck checker = child.GetComponent<OnRangeRenderCheck>();
            if (checker != null && !checker.isRendering)
            {
                if (!isCamLeft)
                {
                    // The camera is moving right and an unseen child is left of the camera, so
                    // fixVec is added; e.g. fixVec (20,0,0) moves it 20 units right.
                    child.localPosition += child.position.x < Camera.main.transform.position.x ? checker.fixVec : Vector3.zero;
                }
                else
                {
                    child.localPosition -= child.position.x > Camera.main.transform.position.x ? checker.fixVec : Vector3.zero;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Converting to Vector2 ignores z, so depth changes do not count as movement.
        Vector2 curCam = Camera.main.transform.position;
        
        isMoving = lastCamPos != curCam;
        if (isMoving)
        {
            // The direction flags change only while moving, so they keep their last values when
            // the camera stops.
            isCamLeft = curCam.x < lastCamPos.x;
            isCamUp = curCam.y > lastCamPos.y;
        }
        lastCamPos = Camera.main.transform.position;
        
    }
}
