// Stand-in for UnityEngine.InputSystem.UI.InputSystemUIInputModule (Unity Input System).
using UnityEngine.EventSystems;

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : BaseInputModule
    {
    }
}
