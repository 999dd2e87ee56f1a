using UnityEngine;

/// <summary> 载具配置 </summary>
public class VehicleContent
{
    public int Id;
    public UnlockCondition UnlockCondition;
    /// <summary> 从零耐久修满的费用 </summary>
    public int RepairCost;
    /// <summary> 0级耐久 </summary>
    public float BaseDurableCoef;
    /// <summary> 每一级耐久增加的耐久 </summary>
    public float DurableCoefPerLv;

    /// <summary> 某耐久等级的满耐久 </summary>
    public float GetTotalDurableCoef(int durableLv)
    {
        return BaseDurableCoef + durableLv * DurableCoefPerLv;
    }

    /// <summary> 损坏信息 Json 路径 </summary>
    public string DamageInfoPath
    {
        get
        {
            return Application.persistentDataPath + "/" + "CarDamageInfo" + Id + ".json";
        }
    }
}
