/*
 * Serializes objects to JSON and back with JavaScriptSerializer, creating a new serializer for
 * each call.
 */
using System.Web.Script.Serialization;

namespace DSP.Common
{
    /// <summary>
    /// Json序列化帮助类（JavaScriptSerializer，成员可用[ScriptIgnore]排除）
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 对象转Json字符串
        /// </summary>
        public static string GetJsonString(object obj)
        {
            // MaxJsonLength is raised so that large objects do not exceed the serializer's default
            // length limit and throw.
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(obj);
        }

        /// <summary>
        /// Json字符串转对象
        /// </summary>
        public static T JsonToObject<T>(string json)
        {
            return new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Deserialize<T>(json);
        }

        public static T Deserialize<T>(string json)
        {
            // Behaves the same as JsonToObject.
            return JsonToObject<T>(json);
        }
    }
}
