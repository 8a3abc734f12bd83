// Stand-in for SimpleJSON.JSONNode (SimpleJSON library): the base of every JSON value, with reads, conversions, text and binary forms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SimpleJSON
{
    public abstract class JSONNode : IEnumerable<KeyValuePair<string, JSONNode>>
    {
        public abstract JSONNodeType Tag { get; }

        /// <summary>The value as text: a string as is, a number or bool in JSON spelling, an array or object as its JSON text.</summary>
        public virtual string Value => "";

        public virtual int Count => 0;

        public virtual IEnumerable<string> Keys => Array.Empty<string>();

        /// <summary>A key that is not there reads as a missing node, which equals null.</summary>
        public virtual JSONNode this[string key]
        {
            // A missing key reads as a new node that equals null and keeps no link back to this
            // one. Writing through it, as in node["a"]["b"] = x, therefore throws here, whereas
            // SimpleJSON's lazy node creates that chain.
            get => new JSONMissing();
            // Setting a key or index, or calling either Add, on a value that has no keys or items
            // throws here. SimpleJSON's base node ignores these calls.
            set => throw new InvalidOperationException("A " + Tag + " value has no keys.");
        }

        public virtual JSONNode this[int index]
        {
            get => new JSONMissing();
            set => throw new InvalidOperationException("A " + Tag + " value has no items.");
        }

        public virtual bool HasKey(string key) => false;

        public virtual JSONNode GetValueOrDefault(string key, JSONNode defaultValue) => defaultValue;

        public virtual void Add(string key, JSONNode item) => throw new InvalidOperationException("A " + Tag + " value has no keys.");

        public virtual void Add(JSONNode item) => throw new InvalidOperationException("A " + Tag + " value has no items.");

        public virtual void Clear() { }

        /// <summary>A deep copy.</summary>
        public abstract JSONNode Clone();

        public virtual IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator()
        {
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #region typed reads

        public virtual double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
            }
        }

        public virtual int AsInt => (int)AsDouble;

        public virtual float AsFloat => (float)AsDouble;

        public virtual byte AsByte => (byte)AsInt;

        public virtual bool AsBool
        {
            get
            {
                bool b;
                if (bool.TryParse(Value, out b))
                {
                    return b;
                }
                // Text other than true or false counts as true here only if it parses as a nonzero
                // number, so "yes" gives false. SimpleJSON gives true for any nonempty text.
                return AsDouble != 0.0;
            }
        }

        public virtual JSONArray AsArray => this as JSONArray;

        public virtual JSONObject AsObject => this as JSONObject;

        /// <summary>Each item as a string: a string item's text, any other item's JSON text.</summary>
        public string[] AsStringArray
        {
            get
            {
                string[] ret = new string[Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    JSONNode item = this[i];
                    ret[i] = item is JSONString ? item.Value : item.ToString();
                }
                return ret;
            }
        }

        /// <summary>An array of numbers 0..255 as bytes.</summary>
        public byte[] AsByteArray
        {
            get
            {
                byte[] ret = new byte[Count];
                for (int i = 0; i < ret.Length; i++)
                {
                    ret[i] = (byte)this[i].AsInt;
                }
                return ret;
            }
        }

        #endregion

        #region conversions and equality

        public static implicit operator JSONNode(string s) => s == null ? new JSONNull() : new JSONString(s);

        public static implicit operator string(JSONNode node) => IsNullLike(node) ? null : node.Value;

        public static implicit operator bool(JSONNode node) => !IsNullLike(node) && node.AsBool;

        public static implicit operator JSONNode(KeyValuePair<string, JSONNode> pair) => pair.Value;

        internal static bool IsNullLike(object o) => o is null || o is JSONMissing || o is JSONNull;

        /// <summary>A missing key and a JSON null both equal null; otherwise nodes are equal only to themselves.</summary>
        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            return IsNullLike(a) && IsNullLike(b);
        }

        public static bool operator !=(JSONNode a, object b) => !(a == b);

        public override bool Equals(object obj) => this == obj;

        public override int GetHashCode() => base.GetHashCode();

        #endregion

        #region text

        /// <summary>Compact JSON text.</summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            WriteTo(sb);
            return sb.ToString();
        }

        internal abstract void WriteTo(StringBuilder sb);

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        /// <summary>Parses JSON text; empty or blank text holds no value and gives null. Malformed text throws FormatException.</summary>
        public static JSONNode Parse(string text)
        {
            return new JSONReader(text).ReadDocument();
        }

        #endregion

        #region binary

        /// <summary>Reads a value written as a tag byte followed by its content.</summary>
        public static JSONNode DeserializeBinary(BinaryReader reader)
        {
            JSONNodeType tag = (JSONNodeType)reader.ReadByte();
            switch (tag)
            {
                case JSONNodeType.Array:
                {
                    int count = reader.ReadInt32();
                    JSONArray arr = new JSONArray();
                    for (int i = 0; i < count; i++)
                    {
                        arr.Add(DeserializeBinary(reader));
                    }
                    return arr;
                }
                case JSONNodeType.Object:
                {
                    int count = reader.ReadInt32();
                    JSONObject obj = new JSONObject();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        obj.Add(key, DeserializeBinary(reader));
                    }
                    return obj;
                }
                case JSONNodeType.String:
                    return new JSONString(reader.ReadString());
                case JSONNodeType.Number:
                    return new JSONNumber(reader.ReadDouble());
                case JSONNodeType.NullValue:
                    return new JSONNull();
                case JSONNodeType.Boolean:
                    return new JSONBool(reader.ReadBoolean());
                default:
                    throw new InvalidDataException("Unknown JSON node tag " + (int)tag + " in binary data.");
            }
        }

        #endregion
    }

    /// <summary>A JSON null value.</summary>
    internal sealed class JSONNull : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.NullValue;

        public override string Value => "null";

        public override JSONNode Clone() => new JSONNull();

        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }

    /// <summary>What a key or index that is not there reads as: equal to null, empty when read further.</summary>
    internal sealed class JSONMissing : JSONNode
    {
        public override JSONNodeType Tag => JSONNodeType.None;

        /// <summary>
        /// This array is new and not attached to any parent, so items added to it are lost.
        /// SimpleJSON's lazy node stores the new array under the missing key.
        /// </summary>
        public override JSONArray AsArray => new JSONArray();

        public override JSONObject AsObject => new JSONObject();

        public override JSONNode Clone() => new JSONMissing();

        internal override void WriteTo(StringBuilder sb) => sb.Append("null");
    }
}
