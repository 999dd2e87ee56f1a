/// <summary> 载具存档信息 </summary>
[System.Serializable]
public class VehicleInfo
{
    public int Id;
    public bool IsUnlock;
    public bool IsOwn;
    public int PowerLv;
    public int ControlLv;
    public int DurableLv;
    /// <summary> 当前耐久 </summary>
    public float CurDurableCoef;
    /// <summary> 是否处于低耐久警告 </summary>
    public bool IsLowDurableWarn;

    public VehicleInfo(int id)
    {
        Id = id;
        // Starts at full durability for level 0, which is BaseDurableCoef; FindVehicleContent
        // throws for an id that is not in the vehicle table.
        CurDurableCoef = UtilsTools.FindVehicleContent(id).GetTotalDurableCoef(0);
    }

    /// <summary> 增加某属性等级 </summary>
    public void AddPropertyLv(int lv, VehiclePropertyType type)
    {
        // A type value outside the three cases matches nothing and changes nothing; a negative lv
        // lowers the level.
        switch (type)
        {
            case VehiclePropertyType.Power:
                PowerLv += lv;
                break;
            case VehiclePropertyType.Control:
                ControlLv += lv;
                break;
            case VehiclePropertyType.Durable:
                // CurDurableCoef is not changed here.
                DurableLv += lv;
                break;
        }
    }
}
