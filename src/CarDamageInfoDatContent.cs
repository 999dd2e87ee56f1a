/// <summary> 载具损坏信息，以 Json 存在载具的 DamageInfoPath </summary>
public class CarDamageInfoDatContent
{
}
