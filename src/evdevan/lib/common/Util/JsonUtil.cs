/*
 * Converts between JSON text and objects with DataContractJsonSerializer. jsonToBean decodes UTF-8
 * text into an instance of the given type and returns null, after logging, when the input is null
 * or empty or parsing fails in a caught way. BeanToJson writes an object's JSON into a memory
 * stream and reads it back as a string.
 */
using System;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace evdevan.lib.common.Util
{
    public class JsonUtil
    {
        /// <summary>
        /// Json转化为T
        /// </summary>
        /// <param name="json">json数据</param>
        /// <param name="ob">类型</param>
        /// <returns></returns>
        public static object jsonToBean(String json, System.Type ob)
        {
            Object obj = null;
            if (json != null && json.Length > 0)
            {
                MemoryStream mStream = new MemoryStream(Encoding.UTF8.GetBytes(json));
                DataContractJsonSerializer serslize = new DataContractJsonSerializer(ob);
                try
                {
                    // Only InvalidCastException and SerializationException are caught here; any
                    // other exception propagates to the caller.
                    obj = serslize.ReadObject(mStream);
                }
                catch (InvalidCastException e)
                {
                    Logger.info("Json 解析出错:" + e.Message);
                }
                catch (System.Runtime.Serialization.SerializationException e)
                {
                    Logger.info("Json 解析出错:" + e.Message);
                }
            }
            else
            {
                Logger.info("数据为空，Json 无法解析! ");
            }
            return obj;
        }
        /// <summary>
        /// bean 实体类转化为json
        /// </summary>
        /// <param name="objectToSerialize">对象</param>
        /// <returns></returns>
        public static string BeanToJson(Object objectToSerialize)
        {
            String jsonString = string.Empty;
            using (MemoryStream stream1 = new MemoryStream())
            {
                // Uses the runtime type of the argument, so a null argument throws at GetType.
                DataContractJsonSerializer ser = new DataContractJsonSerializer(objectToSerialize.GetType());
                ser.WriteObject(stream1, objectToSerialize);
                // Rewinds after writing; without it ReadToEnd starts at the end and returns an
                // empty string.
                stream1.Position = 0;
                using (StreamReader sr = new StreamReader(stream1))
                {
                    jsonString = sr.ReadToEnd();
                }
            }
            return jsonString;
        }
    }
}
