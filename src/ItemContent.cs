/// <summary> 物品配置 </summary>
public class ItemContent
{
    public int Id;
}
