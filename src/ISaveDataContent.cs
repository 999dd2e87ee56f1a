/// <summary> 存档数据 </summary>
public interface ISaveDataContent
{
    /// <summary> 初始化存档数据 </summary>
    void InitDataContent();
}
