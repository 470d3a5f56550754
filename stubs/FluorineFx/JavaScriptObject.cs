/*
 * Stand-in for FluorineFx.Json, which NuGet does not serve: only the members the program calls.
 * A JSON object is a Dictionary<string, object> and a JSON array a List<object>; the parsing and
 * writing is handed on to Newtonsoft.Json.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FluorineFx.Json
{
    public class JavaScriptObject : Dictionary<string, object>
    {
    }

    public class JavaScriptArray : List<object>
    {
    }

    public static class JavaScriptConvert
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// Objects come back as JavaScriptObject, arrays as JavaScriptArray, numbers as long or
        /// double, and strings, booleans and null as themselves.
        /// </summary>
        public static object DeserializeObject(string value)
        {
            // Dates stay strings, as the program converts them itself.
            using (JsonTextReader reader = new JsonTextReader(new StringReader(value)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return ToObject(JToken.ReadFrom(reader));
            }
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    JavaScriptObject obj = new JavaScriptObject();
                    foreach (JProperty p in ((JObject)token).Properties())
                        obj[p.Name] = ToObject(p.Value);
                    return obj;
                case JTokenType.Array:
                    JavaScriptArray arr = new JavaScriptArray();
                    foreach (JToken t in (JArray)token)
                        arr.Add(ToObject(t));
                    return arr;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
