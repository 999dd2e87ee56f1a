// Stand-in for Unity's engine API: the maths helpers.
namespace UnityEngine
{
    /// <summary> 数学工具 </summary>
    public static class Mathf
    {
        public static int CeilToInt(float f)
        {
            return (int)System.Math.Ceiling(f);
        }
    }
}
