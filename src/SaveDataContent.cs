using System.Collections.Generic;
using UnityEngine;

  /// <summary> 存档数据类 </summary>
  [System.Serializable]
public class SaveDataContent {
    /// <summary> 当前驾驶的载具 </summary>
    public int CurDriveVehicleId;
    /// <summary> 当前操作方式 </summary>
    public ControlMode CurControlMode;

    /// <summary> 最后一次登陆日期 </summary>
    public int LastLoginDay;
    public int LastLoginYear;
    public int LastLoginMonth;

    /// <summary> 所有交通工具数据 </summary>
    public Dictionary<int, VehicleInfo> DicVehicleInfo = new Dictionary<int, VehicleInfo>() { };

    /// <summary> 任务信息 </summary>
    public Dictionary<int, TaskInfo> DicTaskInfo = new Dictionary<int, TaskInfo>();

    /// <summary> 物品信息 </summary>
    public Dictionary<int, ItemInfo> DicItemInfo = new Dictionary<int, ItemInfo>();
}
