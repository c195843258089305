/*
 * Parses JSON text into a JToken tree, then converts it recursively into plain dictionaries, lists
 * and values. Writes any object back with Json.NET's default serializer.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalraLin.Common
{
    /// <summary>
    /// JSON text to plain objects and back: objects are Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, integers long and reals double.
    /// </summary>
    public static class NZJson
    {
        public static T JsonToObject<T>(string json)
        {
            var reader = new JsonTextReader(new StringReader(json));
            // Keeps date-like strings as strings; the reader's default would turn them into
            // DateTime values.
            reader.DateParseHandling = DateParseHandling.None;
            // The cast throws when the root's kind does not match T. For example, a JSON array
            // read as a dictionary gives a List and fails.
            return (T)ToPlainObject(JToken.ReadFrom(reader));
        }

        public static string ObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        private static object ToPlainObject(JToken token)
        {
            if (token.Type == JTokenType.Object)
            {
                var dictionary = new Dictionary<string, object>();
                foreach (var property in ((JObject)token).Properties())
                {
                    dictionary[property.Name] = ToPlainObject(property.Value);
                }
                return dictionary;
            }
            if (token.Type == JTokenType.Array)
            {
                var list = new List<object>();
                foreach (var item in token)
                {
                    list.Add(ToPlainObject(item));
                }
                return list;
            }
            // Every other token is a JValue, whose Value is whatever the reader produced, such as
            // a long, double, string or bool; JSON null gives null.
            return ((JValue)token).Value;
        }
    }
}
