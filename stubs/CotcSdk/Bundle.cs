// Stand-in for CotcSdk.Bundle (XtraLife client library): a JSON value, built on Newtonsoft's JToken.
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CotcSdk
{
    /// <summary>
    /// Wraps one JToken. Reading a key that is not there, or reading from a token that is not an
    /// object, gives the shared Empty null value. AsInt, AsBool and AsString return their default
    /// unless the token holds a matching JSON type.
    /// </summary>
    public class Bundle
    {
        /// <summary>What a missing key reads as.</summary>
        public static readonly Bundle Empty = new Bundle(JValue.CreateNull());
        internal readonly JToken token;

        internal Bundle(JToken token) { this.token = token; }
        public Bundle(int value) : this(new JValue(value)) { }
        public Bundle(string value) : this(new JValue(value)) { }

        public static Bundle FromJson(string json) { return new Bundle(JToken.Parse(json)); }
        public static Bundle CreateObject() { return new Bundle(new JObject()); }

        public static Bundle CreateObject(string key1, Bundle value1, string key2, Bundle value2)
        {
            Bundle bundle = CreateObject();
            bundle[key1] = value1;
            bundle[key2] = value2;
            return bundle;
        }

        /// <summary>Setting stores a copy when the value already sits in another bundle.</summary>
        public Bundle this[string key]
        {
            get { return token is JObject o && o.TryGetValue(key, out JToken t) ? new Bundle(t) : Empty; }
            set { ((JObject)token)[key] = value.token; }
        }

        public bool Has(string key) { return token is JObject o && o.ContainsKey(key); }

        public Dictionary<string, Bundle> AsDictionary()
        {
            Dictionary<string, Bundle> result = new Dictionary<string, Bundle>();
            if (token is JObject o)
                foreach (JProperty p in o.Properties())
                    result[p.Name] = new Bundle(p.Value);
            return result;
        }

        public int AsInt(int defaultValue = 0)
        {
            return token.Type == JTokenType.Integer || token.Type == JTokenType.Float ? (int)token : defaultValue;
        }

        public bool AsBool(bool defaultValue = false)
        {
            return token.Type == JTokenType.Boolean ? (bool)token : defaultValue;
        }

        public string AsString(string defaultValue = null)
        {
            return token is JValue v && v.Value != null ? System.Convert.ToString(v.Value, CultureInfo.InvariantCulture) : defaultValue;
        }

        internal Bundle Clone() { return new Bundle(token.DeepClone()); }

        public override string ToString() { return token.ToString(Formatting.None); }

        public static implicit operator Bundle(int value) { return new Bundle(value); }
        public static implicit operator Bundle(bool value) { return new Bundle(new JValue(value)); }
        public static implicit operator Bundle(string value) { return new Bundle(value); }
        /// <summary>A value's text; an object or a list reads as its JSON, so it logs whole.</summary>
        public static implicit operator string(Bundle b) { return b.token is JValue ? b.AsString() : b.ToString(); }
    }
}
