// Stand-in for SimpleJSON.JSONBool (SimpleJSON library): a JSON true/false value.
using System.Text;

namespace SimpleJSON
{
    public class JSONBool : JSONNode
    {
        /// <summary>
        /// Value and AsBool cannot be set here; in SimpleJSON both are settable.
        /// </summary>
        private readonly bool data;

        public JSONBool(bool value)
        {
            data = value;
        }

        public override JSONNodeType Tag => JSONNodeType.Boolean;

        public override string Value => data ? "true" : "false";

        public override bool AsBool => data;

        public override double AsDouble => data ? 1.0 : 0.0;

        public override JSONNode Clone() => new JSONBool(data);

        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }
}
