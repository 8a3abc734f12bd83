/*
 * Enum declarations only; JSONNodeType numbers are explicit.
 */
namespace SimpleJSON
{
    public enum JSONContainerType
    {
        Array,
        Object,
    }

    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
        Custom = 255,
    }

    public enum JSONTextMode
    {
        Compact,
        Indent,
    }
}
