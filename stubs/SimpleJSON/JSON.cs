// Stand-in for SimpleJSON.JSON (SimpleJSON library): the static entry that parses JSON text.
namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text) => JSONNode.Parse(text);
    }
}
