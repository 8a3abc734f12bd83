// Stand-in for SimpleJSON.JSONString (SimpleJSON library): a JSON string value.
using System.Text;

namespace SimpleJSON
{
    public class JSONString : JSONNode
    {
        private readonly string data;

        public JSONString(string value)
        {
            data = value ?? "";
        }

        public override JSONNodeType Tag => JSONNodeType.String;

        public override string Value => data;

        public override JSONNode Clone() => new JSONString(data);

        internal override void WriteTo(StringBuilder sb) => WriteString(sb, data);
    }
}
