/// <summary> 载具可升级属性 </summary>
public enum VehiclePropertyType
{
    Power,
    Control,
    Durable,
}
