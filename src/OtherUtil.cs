/// <summary>
/// 杂项工具
/// </summary>
public static class OtherUtil
{
    /// <summary>
    /// String hash that stays the same across runs and machines (string.GetHashCode is randomised
    /// per process), so the language files can store it. Each UTF-16 char is folded in as
    /// hash * 131 + c with int wrap-around, and the sign bit is cleared: "a" gives 97 and "ab"
    /// gives 97 * 131 + 98 = 12805. Different keys can share a hash; the language builder stores
    /// such keys by their text instead.
    /// </summary>
    public static int GetCustomHash(string str)
    {
        int hash = 0;
        for (int i = 0; i < str.Length; i++)
        {
            hash = unchecked(hash * 131 + str[i]);
        }
        return hash & 0x7FFFFFFF;
    }
}
