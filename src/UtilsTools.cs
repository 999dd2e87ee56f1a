/// <summary> 通用工具 </summary>
public static class UtilsTools
{
    /// <summary> 查找载具配置 </summary>
    public static VehicleContent FindVehicleContent(int id)
    {
        return ContentManager.Instance.DicVehicleContents[id];
    }
}
