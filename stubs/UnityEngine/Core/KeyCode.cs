// Stand-in for UnityEngine.KeyCode (Unity engine): the keys the game names, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Escape = 27,
        Space = 32,
        C = 99,
        E = 101,
        F = 102,
        J = 106,
        K = 107,
        M = 109,
        Q = 113,
        R = 114,
        V = 118,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }
}
