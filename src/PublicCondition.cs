/// <summary>
/// Two conditions, WORLD_LEVEL at 0 and NOT_INJURED_DURING_MAP at 1.
/// </summary>
public enum PublicCondition
{
    WORLD_LEVEL,
    NOT_INJURED_DURING_MAP,
}
