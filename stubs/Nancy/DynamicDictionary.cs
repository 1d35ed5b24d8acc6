// Stand-in for the Nancy web framework (not served by the package registry here): only what the back end calls.
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Nancy
{
    public class DynamicDictionary : DynamicObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public int Count
        {
            get { return _values.Count; }
        }

        public dynamic this[string name]
        {
            get
            {
                object value;
                _values.TryGetValue(name, out value);
                return new DynamicDictionaryValue(value);
            }
            set { _values[name] = value; }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = this[binder.Name];
            return true;
        }

        // Parses a query string ("?a=1&b"): a key given without a value gets "".
        public static DynamicDictionary FromQueryString(string query)
        {
            var dictionary = new DynamicDictionary();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                dictionary[Decode(key)] = eq < 0 ? "" : Decode(pair.Substring(eq + 1));
            }
            return dictionary;
        }

        private static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }
    }

    public class DynamicDictionaryValue
    {
        public DynamicDictionaryValue(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public static implicit operator string(DynamicDictionaryValue value)
        {
            return value.Value == null ? null : value.Value.ToString();
        }

        public override string ToString()
        {
            return Value == null ? null : Value.ToString();
        }
    }
}
