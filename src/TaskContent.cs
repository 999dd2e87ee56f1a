using System.Collections.Generic;

/// <summary> 关卡配置 </summary>
public class TaskContent
{
    public int Id;
    public TaskType TaskType;
    public TaskRewardType TaskRewardType;
    /// <summary> 固定金额，或每100分的奖励 </summary>
    public int RewardParam;
    /// <summary> 完成后解锁的关卡 </summary>
    public List<int> FinishUnlockITaskIdList;
    /// <summary> 是否计入关卡进度统计 </summary>
    public bool IsNeedStatProc;
}
