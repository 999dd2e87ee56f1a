/// <summary> 关卡存档信息 </summary>
[System.Serializable]
public class TaskInfo
{
    public int TaskId;
    public bool IsUnlock;
    public int FinishCount;
    /// <summary> 当日完成次数 </summary>
    public int DayFinishCount;
    public int EnterCount;
    /// <summary> 最佳记录 </summary>
    public int Record;

    public TaskInfo(TaskContent content)
    {
        // Only the id is copied; IsUnlock and every count start at false and zero.
        TaskId = content.Id;
    }

    /// <summary> 关卡配置，不存入存档 </summary>
    public TaskContent Content
    {
        get
        {
            // The table is looked up on every read, so a TaskId missing from the task table throws
            // KeyNotFoundException.
            return ContentManager.Instance.DicTaskConents[TaskId];
        }
    }

    public TaskType TaskType
    {
        get
        {
            return Content.TaskType;
        }
    }

    public bool HaveFinish
    {
        get
        {
            return FinishCount > 0;
        }
    }

    /// <summary> 今日还未完成过，可领奖励 </summary>
    public bool HaveAward
    {
        get
        {
            // Only a zero count gives the reward; ResetDayFinishTimes makes it available again.
            return DayFinishCount == 0;
        }
    }

    public void ResetDayFinishTimes()
    {
        DayFinishCount = 0;
    }
}
