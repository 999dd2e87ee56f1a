// Stand-in for Unity's engine API: the application's folders.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary> 应用路径 </summary>
    public static class Application
    {
        /// <summary> 存档目录，默认为当前目录 </summary>
        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        /// <summary> 运行程序旁的 StreamingAssets 目录 </summary>
        public static string streamingAssetsPath
        {
            get
            {
                return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
        }
    }
}
