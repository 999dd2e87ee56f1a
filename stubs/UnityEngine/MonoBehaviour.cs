// Stand-in for Unity's engine API: the base of scripts attached to scene objects.
namespace UnityEngine
{
    /// <summary> 脚本组件基类 </summary>
    public class MonoBehaviour : Object
    {
    }
}
