// Replacement for the ES2 save plug-in: keeps every key with its value's type in one JSON file, Application.persistentDataPath/ES2.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
    static JsonObject data;
    static string dataPath;

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "ES2.json"); }
    }

    static JsonObject Data
    {
        get
        {
            if (data == null || dataPath != FilePath)
            {
                dataPath = FilePath;
                data = File.Exists(dataPath) ? JsonNode.Parse(File.ReadAllText(dataPath)).AsObject() : new JsonObject();
            }
            return data;
        }
    }

    public static bool Exists(string key)
    {
        return Data.ContainsKey(key);
    }

    public static T Load<T>(string key)
    {
        JsonNode entry;
        if (!Data.TryGetPropertyValue(key, out entry))
            throw new KeyNotFoundException("ES2: nothing saved under the key " + key);
        return entry["value"].Deserialize<T>(options);
    }

    public static void Save<T>(T value, string key)
    {
        // The whole key names one entry in the single file, whereas ES2 reads a key as a file path
        // with an optional ?tag= part naming the entry.
        Data[key] = new JsonObject { ["type"] = typeof(T).FullName, ["value"] = JsonSerializer.SerializeToNode(value, options) };
        Directory.CreateDirectory(Path.GetDirectoryName(dataPath));
        File.WriteAllText(dataPath, data.ToJsonString(options));
    }

    internal static void Reset()
    {
        data = null;
    }
}
