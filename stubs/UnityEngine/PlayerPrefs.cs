// Stand-in for Unity's engine API: PlayerPrefs, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary> 本地键值存储（内存中） </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return _ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _ints[key] = value;
        }

        /// <summary> 值只保存在内存中，无需写出 </summary>
        public static void Save()
        {
        }
    }
}
