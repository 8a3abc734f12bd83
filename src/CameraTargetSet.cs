/*
 * Adds or removes a transform as a ProCamera2D target on the main camera, and does nothing while
 * isActived is false.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class CameraTargetSet : MonoBehaviour{

    public bool isActived = true;
    public Transform anchorTrans = null;

    /// <summary>
    /// anchorTrans falls back to this object's own transform on first use. The add happens only
    /// when the transform is not already a target, so repeated calls do not stack.
    /// </summary>
    public void addSelfOnCamera() {
        if (!isActived) return;
        if (anchorTrans == null) {
            anchorTrans = this.transform;
        }
        ProCamera2D p2 = Camera.main.gameObject.GetComponent<ProCamera2D>();
        if (p2.GetCameraTarget(anchorTrans) == null) {
            p2.AddCameraTarget(anchorTrans);
        }
    }

    public void removeSelfOnCamera() {
        if (!isActived) return;
        if (anchorTrans == null)
        {
            anchorTrans = this.transform;
        }
        ProCamera2D p2 = Camera.main.gameObject.GetComponent<ProCamera2D>();
        if (p2.GetCameraTarget(anchorTrans) != null)
        {
            // A duration of 0 removes the target's influence at once.
            p2.RemoveCameraTarget(anchorTrans,0.0f);
        }

    }

}
