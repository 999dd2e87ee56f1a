/// <summary> 载具解锁条件 </summary>
public enum UnlockCondition
{
    None,
    StartDriverLimits,
    Level,
}
