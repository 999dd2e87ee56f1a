namespace CitySimulation
{
    /// <summary> 载具管理 </summary>
    public class VehicleManager : BaseSinglton<VehicleManager>
    {
        /// <summary> 驾驶中的载具，未驾驶时为 null </summary>
        public VehicleData CurVehicleData;

        /// <summary> 把驾驶中载具的耐久写入存档 </summary>
        public void SaveCurVehicleDurableInfo()
        {
            if (CurVehicleData)
            {
                SaveDataManager.Instance.SaveDurableInfo(CurVehicleData.VehicleId, CurVehicleData.CurDurableCoef);
            }
        }
    }
}
