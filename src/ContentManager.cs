/*
 * Loads the vehicle, task and item tables from JSON files in StreamingAssets once, when Instance
 * is first read, and keys each table by Id for lookups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary> 配置表，第一次使用时从 StreamingAssets 读取 </summary>
public class ContentManager : BaseSinglton<ContentManager>
{
    public Dictionary<int, VehicleContent> DicVehicleContents;
    public Dictionary<int, TaskContent> DicTaskConents;
    public Dictionary<int, ItemContent> DicItemContents;

    public ContentManager()
    {
        // A missing file makes ReadFromJson throw, and a repeated Id makes ToDictionary throw, so
        // either one stops construction.
        DicVehicleContents = ReadContents<VehicleContent>("VehicleContent.json").ToDictionary(c => c.Id);
        DicTaskConents = ReadContents<TaskContent>("TaskContent.json").ToDictionary(c => c.Id);
        DicItemContents = ReadContents<ItemContent>("ItemContent.json").ToDictionary(c => c.Id);
    }

    private static List<T> ReadContents<T>(string fileName)
    {
        return JsonManager.ReadFromJson<List<T>>(Application.streamingAssetsPath + "/" + fileName);
    }

    public List<T> DataToList<T>(Dictionary<int, T> dic)
    {
        return dic.Values.ToList();
    }
}
