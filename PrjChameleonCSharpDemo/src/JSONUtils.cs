/*
 * Reformats JSON text with indentation, and strips a fixed list of keys from an object, its nested
 * objects and objects held directly in arrays, so that two results can be compared without those
 * changing values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prj_ChameleonCSharpDemo
{
    public static class JSONUtils
    {
        // we do not want to see changing of the following values: e.g. timestamps, bounding boxes, positions, etc., when comparing log session
        public static readonly List<string> IgnoreKeyListJSON = new List<string>() { "ROT", "Rot", "Pos", "Confidence", "Center", "Dim" };
        public static string PrettyPrintJSON(string jsonString)
        {
            // Parsing into an untyped token and serializing it back changes only the layout.
            // Invalid JSON throws from the parse.
            dynamic parsedJson = JsonConvert.DeserializeObject(jsonString);
            return JsonConvert.SerializeObject(parsedJson, Newtonsoft.Json.Formatting.Indented);
        }

        public static void RemoveKeysJSON(ref JObject obj)
        {
            // remove values in Ignore-List
            List<String> keysToRemove = obj.Properties().Select(p => p.Name).ToList();
            foreach (var key in keysToRemove)
            {
                // Matching is exact and case-sensitive, which is why both ROT and Rot appear in
                // the list.
                if (IgnoreKeyListJSON.Contains(key))
                {
                    obj.Remove(key);
                }
            }

            // recursively call JSONUtils.RemoveKeysJSON for all KeyValuePair of obj
            keysToRemove = obj.Properties().Select(p => p.Name).ToList();
            foreach (var key in keysToRemove)
            {
                if (obj[key].Type == JTokenType.Object)
                {
                    JObject tmpObj = (JObject)obj[key]!;
                    RemoveKeysJSON(ref tmpObj);
                }
                else if (obj[key].Type == JTokenType.Array)
                {
                    foreach (var item in obj[key]!)
                    {
                        if (item.Type == JTokenType.Object)
                        {
                            JObject tmpObj = (JObject)item;
                            RemoveKeysJSON(ref tmpObj);
                        }
                    }
                }
            }
        }
    }
}
