// Stand-in for SimpleJSON.JSONObject (SimpleJSON library): JSON key/value pairs, kept in the order they were added.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONObject : JSONNode
    {
        private readonly List<string> order = new List<string>();
        private readonly Dictionary<string, JSONNode> values = new Dictionary<string, JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Object;

        public override string Value => ToString();

        public override int Count => order.Count;

        public override IEnumerable<string> Keys => order.ToArray();

        /// <summary>A key that is not there reads as a missing node; setting adds the key or replaces its value.</summary>
        public override JSONNode this[string key]
        {
            get
            {
                JSONNode v;
                if (values.TryGetValue(key, out v))
                {
                    return v ?? new JSONNull();
                }
                return new JSONMissing();
            }
            set
            {
                if (!values.ContainsKey(key))
                {
                    order.Add(key);
                }
                values[key] = value;
            }
        }

        /// <summary>
        /// Out of range, reading gives a missing node and writing throws here; SimpleJSON reads C#
        /// null and ignores the write.
        /// </summary>
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < order.Count ? this[order[index]] : new JSONMissing();
            set => this[order[index]] = value;
        }

        public override bool HasKey(string key) => values.ContainsKey(key);

        public override JSONNode GetValueOrDefault(string key, JSONNode defaultValue)
        {
            JSONNode v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        /// <summary>Adds the key, or replaces its value when it is already there.</summary>
        public override void Add(string key, JSONNode item) => this[key] = item;

        public override void Clear()
        {
            order.Clear();
            values.Clear();
        }

        public override JSONNode Clone()
        {
            JSONObject copy = new JSONObject();
            foreach (string key in order)
            {
                copy[key] = values[key]?.Clone();
            }
            return copy;
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (string key in order.ToArray())
            {
                yield return new KeyValuePair<string, JSONNode>(key, values[key] ?? new JSONNull());
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < order.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, order[i]);
                sb.Append(':');
                JSONNode v = values[order[i]];
                if (v == null)
                {
                    sb.Append("null");
                }
                else
                {
                    v.WriteTo(sb);
                }
            }
            sb.Append('}');
        }
    }
}
