// Stand-in for SimpleJSON.JSONArray (SimpleJSON library): an ordered list of JSON values.
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> items = new List<JSONNode>();

        public override JSONNodeType Tag => JSONNodeType.Array;

        public override string Value => ToString();

        public override int Count => items.Count;

        /// <summary>An index outside the array reads as a missing node; setting at Count appends.</summary>
        public override JSONNode this[int index]
        {
            get => index >= 0 && index < items.Count ? items[index] ?? new JSONNull() : new JSONMissing();
            // Only an index equal to Count appends; a negative or larger index throws from List.
            // SimpleJSON appends for any index outside the array.
            set
            {
                if (index == items.Count)
                {
                    items.Add(value);
                }
                else
                {
                    items[index] = value;
                }
            }
        }

        public override void Add(JSONNode item) => items.Add(item);

        public override void Add(string key, JSONNode item) => items.Add(item);

        public override void Clear() => items.Clear();

        public override JSONNode Clone()
        {
            JSONArray copy = new JSONArray();
            foreach (JSONNode item in items)
            {
                copy.items.Add(item?.Clone());
            }
            return copy;
        }

        /// <summary>Shuffles the items in place (with the engine's seedable Random) and returns this array.</summary>
        public JSONArray RandomSort()
        {
            for (int i = items.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                JSONNode tmp = items[i];
                items[i] = items[j];
                items[j] = tmp;
            }
            return this;
        }

        public override IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            foreach (JSONNode item in items)
            {
                yield return new KeyValuePair<string, JSONNode>(null, item ?? new JSONNull());
            }
        }

        internal override void WriteTo(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                if (items[i] == null)
                {
                    sb.Append("null");
                }
                else
                {
                    items[i].WriteTo(sb);
                }
            }
            sb.Append(']');
        }
    }
}
