/// <summary>
/// Weapon ids 1 to 7, with Count = 8 one past the highest, so an array sized Count and indexed by
/// id leaves slot 0 unused.
/// </summary>
static class WeaponType
{
    public const int OneHandSword = 1;
    public const int TwoHandSword = 2;
    public const int Bow = 3;
    public const int Shield = 4;
    public const int Dagger = 5;
    public const int TwoHandWand = 6;
    public const int LongHandle = 7;
    public const int Count = 8;
}
