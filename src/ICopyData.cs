/// <summary> 从上一版本存档复制数据 </summary>
public interface ICopyData<T>
{
    void CopyData(T parent);
}
