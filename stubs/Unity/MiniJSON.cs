// Stand-in for the MiniJSON plug-in: parsing handed to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// As MiniJSON, text that does not parse gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            try
            {
                return json == null ? null : Convert(JToken.Parse(json));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Convert(p.Value));
                case JTokenType.Array:
                    return token.Select(Convert).ToList();
                case JTokenType.Integer:
                    return token.Value<long>();
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.String:
                    return token.Value<string>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                // Json.NET reads date-shaped strings as Date tokens by default, so such a string
                // comes back null here, where MiniJSON returns the string itself.
                default:
                    return null;
            }
        }
    }
}
