// Stand-in for LDtkUnity.LDtkFields (LDtkUnity importer): the custom field values the importer put on a level or entity, read by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LDtkUnity
{
    public class LDtkFields : MonoBehaviour
    {
        // Kept by Instantiate, as the importer's serialized fields are.
        private Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>The importer's side: gives a field its value.</summary>
        public void SetValue(string identifier, object value)
        {
            fields[identifier] = value;
        }

        /// <summary>The field's text, or null when there is no such field.</summary>
        public string GetString(string identifier)
        {
            object v;
            return fields.TryGetValue(identifier, out v) && v != null ? v as string ?? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        /// <summary>Any field's value as text, or null when there is no such field.</summary>
        public string GetValueAsString(string identifier)
        {
            return GetString(identifier);
        }

        /// <summary>The field as the enum (by member name or number), or the enum's default when missing or unknown.</summary>
        public TEnum GetEnum<TEnum>(string identifier) where TEnum : struct
        {
            object v;
            if (!fields.TryGetValue(identifier, out v) || v == null)
            {
                return default(TEnum);
            }
            if (v is TEnum e)
            {
                return e;
            }
            TEnum parsed;
            return Enum.TryParse(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), out parsed) ? parsed : default(TEnum);
        }
    }
}
