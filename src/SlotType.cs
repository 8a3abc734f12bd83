/// <summary>
/// Equipment slot ids 1 to 6; no slot uses 0.
/// </summary>
static class SlotType
{
    public const int Weapon = 1;
    public const int Head = 2;
    public const int Cloths = 3;
    public const int Cloak = 4;
    public const int Shoe = 5;
    public const int Decorate = 6;
}
