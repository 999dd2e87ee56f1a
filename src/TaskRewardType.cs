/// <summary> 关卡奖励方式 </summary>
public enum TaskRewardType
{
    /// <summary> 固定金额 </summary>
    FixedMoney,
    /// <summary> 分数转换 </summary>
    ScoreConversion,
}
