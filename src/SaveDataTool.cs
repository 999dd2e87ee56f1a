/*
 * Copies each public field value of a save data object onto an object of a derived version by
 * reflection, so dictionaries end up shared rather than duplicated.
 */
using System.Reflection;

public class SaveDataTool {
    public static void CopyFieldFrom<TParent, TChild>(TParent parent, TChild child) where TChild : TParent, new()
    {
        FieldInfo[] fieldInfos = parent.GetType().GetFields();
        foreach (var item in fieldInfos)
        {
            item.SetValue(child, item.GetValue(parent));
        }
    }
}
