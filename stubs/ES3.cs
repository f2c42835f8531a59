// Stand-in for the Easy Save 3 plugin (an Asset Store package that no registry serves): real key/value
// storage, as JSON in the file at the given path, folders made as needed.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

public static class ES3
{
    public static bool FileExists(string filePath) => File.Exists(filePath);

    public static T Load<T>(string key, string filePath) => Read(filePath)[key].Deserialize<T>();

    public static void Save<T>(string key, T value, string filePath)
    {
        Dictionary<string, JsonElement> data = File.Exists(filePath) ? Read(filePath) : new Dictionary<string, JsonElement>();
        data[key] = JsonSerializer.SerializeToElement(value);
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
        File.WriteAllText(filePath, JsonSerializer.Serialize(data));
    }

    static Dictionary<string, JsonElement> Read(string filePath) =>
        JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(filePath));
}
