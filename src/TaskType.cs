/// <summary> 关卡类型 </summary>
public enum TaskType
{
    Normal,
    Endless,
}
