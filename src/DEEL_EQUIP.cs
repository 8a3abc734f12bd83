/// <summary>
/// Five equipment actions, SHOW_TIPS at 0 through QUICKLY_DESTROY at 4.
/// </summary>
public enum DEEL_EQUIP
{
    SHOW_TIPS,
    QUICKLY_PICK_UP,
    QUICKLY_MARK,
    QUICKLY_SELL,
    QUICKLY_DESTROY,
}
