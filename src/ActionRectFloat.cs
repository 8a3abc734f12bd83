/// <summary>
/// Four public floats, x, y, w and h, held as a value type, so each assignment copies all four.
/// </summary>
public struct ActionRectFloat
{
    public float x;
    public float y;
    public float w;
    public float h;
}
