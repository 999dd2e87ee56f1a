/*
 * Writes objects to text files as JSON with Newtonsoft.Json and reads them back as a requested
 * type.
 */
using Newtonsoft.Json;
using System.IO;

/// <summary> Json 文件读写 </summary>
public static class JsonManager
{
    public static void SaveToJson(object obj, string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(obj));
    }

    /// <summary> 文件不存在时抛出异常 </summary>
    public static T ReadFromJson<T>(string path)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
    }
}
