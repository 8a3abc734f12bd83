using UnityEngine;

/// <summary>
/// The camera detector on the map root: late in each frame it has MapMgr check where the camera
/// is, which switches rooms on and off as the camera enters them and keeps the camera's side
/// bounds on the rooms around the player.
/// </summary>
public class RoomMgrMono : MonoBehaviour
{
    void LateUpdate()
    {
        // Between maps the room list is being rebuilt, so nothing is checked until the whole map
        // exists again.
        if (!MapMgr.Instance.isWholeMapExist || Camera.main == null)
        {
            return;
        }

        MapMgr.Instance.checkCameraPosition();
    }
}
