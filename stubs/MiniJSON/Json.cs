// Stand-in for MiniJSON's Json: Deserialize gives Dictionary<string, object> for objects, List<object> for arrays, string,
// long for whole numbers, double for other numbers, bool and null; null for invalid input. Parsing hands on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    JToken token = JToken.ReadFrom(reader);
                    while (reader.Read())
                    {
                        // Anything but comments after the value makes the reader throw.
                    }
                    return Convert(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var table = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties()) table[property.Name] = Convert(property.Value);
                    return table;
                case JTokenType.Array:
                    var list = new List<object>();
                    foreach (JToken item in (JArray)token) list.Add(Convert(item));
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    // Whole numbers beyond long's range come back as double, as MiniJSON's own parser gives them.
                    return value is BigInteger big ? (object)(double)big : System.Convert.ToInt64(value);
                case JTokenType.Float:
                    return System.Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Boolean:
                    return (bool)((JValue)token).Value;
                case JTokenType.String:
                    return (string)((JValue)token).Value;
                default:
                    return null;
            }
        }
    }
}
