// Stand-in for Unity's engine API: the base of scene objects.
namespace UnityEngine
{
    /// <summary> 场景对象基类，可直接当作 bool 判断是否存在 </summary>
    public class Object
    {
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }
    }
}
