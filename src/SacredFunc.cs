/// <summary>
/// Integer ids 1 to 21 with Count at 22, one past the highest, so an array sized Count and indexed
/// by id leaves slot 0 unused. Ids named obsolete_ still occupy their numbers, so no other id
/// shifts.
/// </summary>
static class SacredFunc
{
    public const int obsolete_TwoJump = 1;
    public const int ThreeJump = 2;
    public const int obsolete_Shovel = 3;
    public const int obsolete_ClimbCross = 4;
    public const int obsolete_ClimbEdge = 5;
    public const int obsolete_Retreat = 6;
    public const int Illustrated = 7;
    public const int Buff = 8;
    public const int Teleporter = 9;
    public const int Diving = 10;
    public const int DestoryBuilding = 11;
    public const int obsolete_HurtNumber = 12;
    public const int obsolete_HpBar = 13;
    public const int Weapon = 14;
    public const int RedKey = 15;
    public const int PurpleKey = 16;
    public const int GreenKey = 17;
    public const int BlueKey = 18;
    public const int SummonPet = 19;
    public const int RoguelikeAbility = 20;
    public const int TreeDebris = 21;
    public const int Count = 22;
}
