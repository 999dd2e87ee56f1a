/// <summary> 操作方式 </summary>
public enum ControlMode
{
    /// <summary> 模拟方向盘 </summary>
    EmulationSteer,
    /// <summary> 重力感应 </summary>
    Gravity,
}
