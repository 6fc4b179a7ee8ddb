// Stand-in for the Unity engine, not the engine itself: Resources reads an asset from
// Resources/<name>.json beside the program. The file names its class in "script", as a Unity asset
// names its script.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
            {IncludeFields = true, Converters = {new JsonStringEnumConverter()}};

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        /// <summary>A new instance with the file's public fields, or null when there is no file.</summary>
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var json = File.ReadAllText(file);
            var script = JsonDocument.Parse(json).RootElement.GetProperty("script").GetString();
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(script)).First(t => t != null);
            var asset = (Object) JsonSerializer.Deserialize(json, type, Options);
            asset.name = path;
            return asset;
        }
    }
}
