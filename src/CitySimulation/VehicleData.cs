/*
 * Holds the driven vehicle's id and its current durability.
 */
using UnityEngine;

namespace CitySimulation
{
    /// <summary> 驾驶中载具的运行时数据 </summary>
    public class VehicleData : MonoBehaviour
    {
        public int VehicleId;
        public float CurDurableCoef;
    }
}
