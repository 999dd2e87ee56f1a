/// <summary> 单例基类，第一次使用时创建 </summary>
public class BaseSinglton<T> where T : class, new()
{
    /// <summary>
    /// Shared by every read of Instance for one T and set only once, on the first read.
    /// </summary>
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }
            return _instance;
        }
    }
}
