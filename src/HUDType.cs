// 怪物显血条类型
public enum HUDType
{
    /// <summary>
    /// None is 0, so a field of this type that is never set reads None.
    /// </summary>
    None,
    Monster,
    Elite
}
