// Stand-in for Unity's engine API: the log, written to the console.
namespace UnityEngine
{
    /// <summary> 日志 </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }
    }
}
