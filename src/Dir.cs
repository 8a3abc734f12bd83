/// <summary>
/// 天赋连线方向: the line rotation in quarter turns counterclockwise.
/// </summary>
enum Dir
{
    UP = 0,
    LEFT = 1,
    DOWN = 2,
    RIGHT = 3,
}
