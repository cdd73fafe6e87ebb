// Stand-in of MiniJSON: Serialize hands the work to System.Text.Json. Dictionaries become objects,
// other collections arrays; strings, numbers and bools stay as they are; any other object is
// written as its string form.
using System.Collections;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(Plain(obj));
        }

        static object Plain(object value)
        {
            if (value == null || value is string || value is decimal || value.GetType().IsPrimitive) return value;
            var dictionary = value as IDictionary;
            if (dictionary != null)
                return dictionary.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Plain(dictionary[k]));
            var list = value as IEnumerable;
            if (list != null) return list.Cast<object>().Select(Plain).ToList();
            return value.ToString();
        }
    }
}
