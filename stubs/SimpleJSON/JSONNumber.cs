// Stand-in for SimpleJSON.JSONNumber (SimpleJSON library): a JSON number value, held as a double.
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public class JSONNumber : JSONNode
    {
        /// <summary>
        /// The number is fixed when the node is built; SimpleJSON lets Value and AsDouble be set.
        /// </summary>
        private readonly double data;

        public JSONNumber(double value)
        {
            data = value;
        }

        public override JSONNodeType Tag => JSONNodeType.Number;

        public override string Value => data.ToString("R", CultureInfo.InvariantCulture);

        public override double AsDouble => data;

        public override bool AsBool => data != 0.0;

        public override JSONNode Clone() => new JSONNumber(data);

        internal override void WriteTo(StringBuilder sb) => sb.Append(Value);
    }
}
