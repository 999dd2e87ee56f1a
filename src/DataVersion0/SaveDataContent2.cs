/*
 * Holds the first version of the save data and fills it when a save is first made. InitDataContent
 * either copies the fields of an older encrypted save file and then deletes that file, or, when
 * there is no such file, builds vehicle, task and item records from the ContentManager tables and
 * sets the starting values. The protected helpers look up records in the dictionaries by id, and
 * later versions that derive from this class can call them. InitOwnData is private, so each
 * derived version's InitDataContent reaches this setup through base.InitDataContent and then runs
 * its own step.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace DataVersion0
{
    /// <summary> 存档数据类 当前 </summary>
    [System.Serializable]
    public class SaveDataContent2 : BaseSaveDataContent
    {
        /// <summary> 当前驾驶的载具 </summary>
        public int CurDriveVehicleId;
        /// <summary> 当前操作方式 </summary>
        public ControlMode CurControlMode;

        /// <summary> 最后一次登陆日期 </summary>
        public int LastLoginDay;
        public int LastLoginYear;
        public int LastLoginMonth;

        /// <summary> 所有交通工具数据 </summary>
        public Dictionary<int, VehicleInfo> DicVehicleInfo = new Dictionary<int, VehicleInfo>() { };

        /// <summary> 任务信息 </summary>
        public Dictionary<int, TaskInfo> DicTaskInfo = new Dictionary<int, TaskInfo>();

        /// <summary> 物品信息 </summary>
        public Dictionary<int, ItemInfo> DicItemInfo = new Dictionary<int, ItemInfo>();

        public override void InitDataContent()
        {
            InitOwnData();
        }

        private void InitOwnData()
        {
            // The old file is checked first, so an existing earlier save takes priority over
            // building new default data.
            if (HaveOldSaveData)
            {
                //旧存档转化
                SaveDataContent data = ReadOldData();

                // The old object's dictionaries are taken as they are and are not merged with the
                // content tables, so table entries the old save lacks stay missing here.
                DicVehicleInfo = data.DicVehicleInfo;

                CurDriveVehicleId = data.CurDriveVehicleId;
                CurControlMode = data.CurControlMode;

                DicTaskInfo = data.DicTaskInfo;
                DicItemInfo = data.DicItemInfo;

                //无记录时登陆初始化最后登陆日期
                LastLoginDay = data.LastLoginDay;
                LastLoginMonth = data.LastLoginMonth;
                LastLoginYear = data.LastLoginYear;
                // The old file is removed only after every field has been copied, so
                // HaveOldSaveData is false on later runs and this branch does not repeat.
                File.Delete(SaveDataManager.PATH_DATA_OLD);
            }
            else
            {
                //第一次创建存档时
                FirstCreateDat();
            }

            UnityEngine.Debug.Log("初始化V_0");
        }

        private bool HaveOldSaveData
        {
            get
            {
                return File.Exists(SaveDataManager.PATH_DATA_OLD);
            }
        }

        private SaveDataContent ReadOldData()
        {
            // Reverses the write order used by SaveDataManager.SaveData: read the bytes, decrypt
            // them with the manager's key and IV, then deserialize; the cast throws
            // InvalidCastException if the file holds another type.
            byte[] data = DatFileTools.ReadFormDat(SaveDataManager.PATH_DATA_OLD);
            data = AesEncryptTools.AesDecrypt(data, SaveDataManager.AES_KEY, SaveDataManager.AES_IV);
            return (SaveDataContent)DatFileTools.Bytes2Object(data);
        }

        /// <summary> 第一次创建dat </summary>
        private void FirstCreateDat()
        {
            // The three tables are built before any lookup by id, because UnlockVehicle,
            // OwnVehicle and UnlockTask index the dictionaries and throw KeyNotFoundException for
            // an id that has not been added yet.
            CreateVehicleDat();
            CreateTaskDat();
            CreateItemDat();
            UnlockVehicle(1001);
            OwnVehicle(1001);

            // The selected vehicle is the same id that was just unlocked and owned, so the
            // starting selection points at an owned record.
            CurDriveVehicleId = 1001;
            CurControlMode = ControlMode.EmulationSteer;
            UnlockTask(1001);

            //登陆存档初始化最后登陆日期
            LastLoginYear = System.DateTime.Now.Year;
            LastLoginMonth = System.DateTime.Now.Month;
            LastLoginDay = System.DateTime.Now.Day;
        }

        #region 更新存档方法
        /// <summary> 创建交通信息 </summary>
        protected void CreateVehicleDat()
        {
            ContentManager cm = ContentManager.Instance;
            List<VehicleContent> vehicleContentList = cm.DataToList<VehicleContent>(cm.DicVehicleContents);

            //创建所有载具信息数据
            for (int i = 0; i < vehicleContentList.Count; i++)
            {
                // Dictionary.Add throws ArgumentException on a repeated id, so this expects
                // DicVehicleInfo to hold none of the table's ids yet.
                VehicleInfo vInfo = new VehicleInfo(vehicleContentList[i].Id);
                DicVehicleInfo.Add(vInfo.Id, vInfo);
            }

            //刷新所有车辆解锁状态
            RefreshAllVehicleUnlockState();
        }

        /// <summary> 刷新所有车辆是否解锁状态 </summary>
        protected void RefreshAllVehicleUnlockState()
        {
            foreach (var item in DicVehicleInfo)
            {
                // The lookup uses the record's own Id as the key, which matches because
                // CreateVehicleDat adds each record under its Id.
                VehicleInfo vehicleInfo = DicVehicleInfo[item.Value.Id];
                if (CheckVehicleUnlockState(vehicleInfo))
                {
                    vehicleInfo.IsUnlock = true;
                }
                else
                {
                    vehicleInfo.IsUnlock = false;
                }
            }
        }

        /// <summary> 检查车辆解锁状态 </summary>
        private bool CheckVehicleUnlockState(VehicleInfo vehicleInfo)
        {
            //如果已经解锁,则直接返回
            if (vehicleInfo.IsUnlock)
            {
                return true;
            }

            // Only a vehicle that is still locked reaches the table lookup. Condition None unlocks
            // it, while StartDriverLimits, Level and any other value leave it locked. A refresh
            // therefore never locks a vehicle that is already unlocked; for example, a locked
            // vehicle with condition Level stays locked.
            VehicleContent vehicleContent = UtilsTools.FindVehicleContent(vehicleInfo.Id);
            switch (vehicleContent.UnlockCondition)
            {
                case UnlockCondition.None:
                    return true;
                case UnlockCondition.StartDriverLimits:
                    return false;
                case UnlockCondition.Level:
                    return false;
            }
            return false;
        }

        /// <summary> 解锁某个交通工具 </summary>
        protected void UnlockVehicle(int vehicleId)
        {
            // Throws KeyNotFoundException for an unknown id, and no save happens here.
            VehicleInfo vehicleInfo = DicVehicleInfo[vehicleId];
            vehicleInfo.IsUnlock = true;
        }

        /// <summary> 获得某个交通工具 </summary>
        protected void OwnVehicle(int vehicleId)
        {
            VehicleInfo vehicleInfo = DicVehicleInfo[vehicleId];
            vehicleInfo.IsOwn = true;
        }

        /// <summary> 创建任务信息 </summary>
        private void CreateTaskDat()
        {
            ContentManager cm = ContentManager.Instance;
            List<TaskContent> taskContentList = cm.DataToList<TaskContent>(cm.DicTaskConents);
            for (int i = 0; i < taskContentList.Count; i++)
            {
                TaskInfo taskInfo = new TaskInfo(taskContentList[i]);
                // Keyed by the TaskId that the new TaskInfo reports; a repeated id throws
                // ArgumentException.
                DicTaskInfo.Add(taskInfo.TaskId, taskInfo);
            }
        }

        /// <summary> 解锁某个关卡 </summary>
        protected void UnlockTask(int taskId)
        {
            TaskInfo taskInfo = DicTaskInfo[taskId];
            taskInfo.IsUnlock = true;
        }

        /// <summary> 解锁某个关卡列表 </summary>
        public void UnlockTask(List<int> taskIdList)
        {
            // Unlocks in list order; an unknown id throws partway through and leaves the earlier
            // ids unlocked.
            foreach (var item in taskIdList)
            {
                UnlockTask(item);
            }
        }

        /// <summary> 创建物品信息 </summary>
        private void CreateItemDat()
        {
            ContentManager cm = ContentManager.Instance;
            List<ItemContent> itemContentList = cm.DataToList<ItemContent>(cm.DicItemContents);
            for (int i = 0; i < itemContentList.Count; i++)
            {
                ItemInfo itemInfo = new ItemInfo(itemContentList[i]);
                DicItemInfo.Add(itemInfo.ItemId, itemInfo);
            }
        }
        #endregion
    }
}
