// Stand-in for the Windows Phone 7.1 SDK: the app's settings store. As on the phone, values stay
// in memory while the app runs and are saved when it closes; here to a file beside the app.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        static IsolatedStorageSettings applicationSettings = new IsolatedStorageSettings();
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        string file;

        public static IsolatedStorageSettings ApplicationSettings { get { return applicationSettings; } }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        /// <summary>As on the phone: false and default when the key is missing; a value of another type throws.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            object stored;
            lock (values)
            {
                if (!values.TryGetValue(key, out stored))
                {
                    value = default(T);
                    return false;
                }
            }
            value = (T)stored;
            return true;
        }

        public void Save()
        {
            List<Entry> entries;
            lock (values)
            {
                entries = values.Where(v => v.Value != null)
                                .Select(v => new Entry { Key = v.Key, Type = v.Value.GetType().FullName, Value = ToJson(v.Value, v.Value.GetType()) })
                                .ToList();
            }
            File.WriteAllText(file, ToJson(entries, typeof(List<Entry>)), Encoding.UTF8);
        }

        /// <summary>The settings of an app starting: those saved in the file, if any.</summary>
        internal static void Load(string file, Assembly app)
        {
            var settings = new IsolatedStorageSettings { file = file };
            if (File.Exists(file))
            {
                var entries = (List<Entry>)FromJson(File.ReadAllText(file, Encoding.UTF8), typeof(List<Entry>));
                foreach (Entry entry in entries)
                {
                    Type type = Type.GetType(entry.Type) ?? app.GetType(entry.Type, true);
                    settings.values[entry.Key] = FromJson(entry.Value, type);
                }
            }
            applicationSettings = settings;
        }

        static string ToJson(object value, Type type)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractJsonSerializer(type).WriteObject(stream, value);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        static object FromJson(string json, Type type)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                return new DataContractJsonSerializer(type).ReadObject(stream);
        }

        [DataContract]
        class Entry
        {
            [DataMember] public string Key { get; set; }
            [DataMember] public string Type { get; set; }
            [DataMember] public string Value { get; set; }
        }
    }
}
