/// <summary> 存档版本 </summary>
public enum SaveDataVersion
{
    /// <summary>
    /// The only negative value; the rest run 0, then 10 to 13.
    /// </summary>
    VersionNone = -1,
    Version0 = 0,
    Version10 = 10,
    Version11 = 11,
    Version12 = 12,
    Version13 = 13,
}
