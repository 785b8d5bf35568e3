using Newtonsoft.Json;

namespace WindowsRun
{
    /// <summary>
    /// Thin wrappers over Newtonsoft.Json with default settings, so JSON property names must match
    /// the member names of the target type.
    /// </summary>
    public class JsonHelper
    {
        public static T From<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static string To<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
