/*
 * A lazily created singleton that owns the save data object, keeps it in an encrypted file and
 * exposes the game operations on it. Init writes a default second-version object when the file is
 * missing. It then reads the file back, or, when the version recorded in PlayerPrefs differs,
 * reads it with the recorded version's type, upgrades it step by step and saves it with the
 * recorded version reset. After that it subscribes the daily reset handlers and checks the login
 * date. Most operations that change Data call SaveData at once, so the file matches memory after
 * each call.
 */
using CitySimulation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class SaveDataManager
{
    /// <summary> 存档Json数据路径 老版本 </summary>
    public static string PATH_DATA_OLD = Application.persistentDataPath + "/" + "SAVE" + ".dat";

    /// <summary> 存档Json数据路径 </summary>
    public static string PATH_DATA = Application.persistentDataPath + "/" + "SAVE_NEW" + ".dat";

    /// <summary>
    /// The PlayerPrefs key for the version the file was last written in; LocalSaveDataVersion reads
    /// it and RecordSaveDataVersion writes it.
    /// </summary>
    public const string SaveDataVersionKeyOfPlayerPrefs = "SaveDataVersion";

    /// <summary>初始化AES密钥和偏移量（任意字符串进行SHA256运算）偏移量为加密算法初始化向量，密钥就是秘钥。</summary>
    public const string AES_KEY = "<AES_KEY_PLACEHOLDER>";
    /// <summary>初始化AES密钥和偏移量（任意字符串进行SHA256运算）偏移量为加密算法初始化向量，密钥就是秘钥。</summary>
    public const string AES_IV = "<AES_IV_PLACEHOLDER>";
    /// <summary> 数据存储的类 </summary>
    private DataVersion10.SaveDataContent2 _curDataContent;

    #region 变量

    /// <summary> 单例 </summary>
    private static SaveDataManager _instance = null;

    private static readonly object _lock = new object();

    /// <summary>
    /// The target of the upgrade chain: UpdateDataFrom stops once it reaches this value, and a
    /// recorded version equal to it means no upgrade is needed.
    /// </summary>
    public const SaveDataVersion Version = SaveDataVersion.Version10;
    #endregion

    #region 单例模式相关
    public SaveDataManager()
    {
    }

    public static SaveDataManager Instance
    {
        get
        {
            // Checked again inside the lock so that two threads which both see null create only
            // one manager.
            if (_instance == null)
            {
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        // _instance is set before Init runs, so any Instance access made during
                        // Init returns this same object instead of building another.
                        _instance = new SaveDataManager();
                        _instance.Init();
                    }
                }
            }
            return _instance;
        }
    }

    private static SaveDataVersion LocalSaveDataVersion
    {
        get
        {
            // When the key is absent, the file is treated as Version10 and read directly without
            // an upgrade.
            return (SaveDataVersion)PlayerPrefs.GetInt(
                SaveDataManager.SaveDataVersionKeyOfPlayerPrefs,
                (int)SaveDataVersion.Version10
                );
        }
    }

    private bool NeedUpdateSaveDataVersion
    {
        get
        {
            return LocalSaveDataVersion != SaveDataManager.Version;
        }
    }

    /// <summary>
    /// Declared as the second-version type, but after an upgrade it holds the newest derived
    /// object, which the type accepts through inheritance.
    /// </summary>
    public DataVersion10.SaveDataContent2 Data
    {
        get
        {
            return this._curDataContent;
        }
        private set
        {
            this._curDataContent = value;
        }
    }

    /// <summary> 读取开始数据 </summary>
    private void ReadData()
    {
        // Reads with the second-version type, which also accepts a file holding any later version
        // because each one derives from it.
        Data = ReadDataTo<DataVersion10.SaveDataContent2>();
    }

    /// <summary> 创造开始数据 </summary>
    private void CreateData()
    {
        Data = new DataVersion10.SaveDataContent2();
        // Runs the first-version setup, which may copy from the old file, and then the
        // second-version task step.
        Data.InitDataContent();
        // The version is recorded before the write. Init then reads the new file back through
        // ReadTryUpdateSaveData, which finds a matching version.
        RecordSaveDataVersion(SaveDataVersion.Version10);
        SaveData();
    }

    /// <summary> 保存开始数据 </summary>
    private void SaveData()
    {
        // Serialize, encrypt, write: the reverse of ReadDataTo, so both must use the same key, IV
        // and path.
        byte[] data = DatFileTools.Object2Bytes(Data);
        data = AesEncryptTools.AesEncrypt(data, AES_KEY, AES_IV);
        DatFileTools.SaveToDat(SaveDataManager.PATH_DATA, data);
    }

    /// <summary> 读取存档目标对象,如果存档不存在就 用new T()初始化返回 </summary>
    private T ReadDataTo<T>() where T : new()
    {
        T result = new T();
        byte[] data = DatFileTools.ReadFormDat(SaveDataManager.PATH_DATA);
        data = AesEncryptTools.AesDecrypt(data, AES_KEY, AES_IV);
        // The object from new T() is replaced by the deserialized one. The cast succeeds only if
        // the stored object is a T or derives from T; otherwise it throws InvalidCastException.
        result = (T)DatFileTools.Bytes2Object(data);
        return result;
    }

    /// <summary> 读取旧数据，和新存档版本对比，如果需要则升级存档文件数据 </summary>
    private void ReadTryUpdateSaveData()
    {
        //对比存档版本
        if (NeedUpdateSaveDataVersion == false)
        {
            Debug.Log("存档版本一致,版本号：" + SaveDataVersion.Version10);
            ReadData();
        }
        else
        {
            // This path ends by recording Version10 and rewriting the file, so the next start
            // takes the direct branch above.
            Debug.Log("升级存档...本地版本：" + LocalSaveDataVersion + "      到.....目标版本:" + SaveDataVersion.Version10);

            //将存档文件读取到相应版本的数据
            object oldVersionSaveData = ReadLocalData(LocalSaveDataVersion);
            // The chain runs from the local version up, one step at a time, and ends at the target
            // version.
            object newVersionSaveData = UpdateDataFrom(oldVersionSaveData, LocalSaveDataVersion);

            //升级到最新存档数据
            Data = newVersionSaveData as DataVersion10.SaveDataContent2;
            //记录最新存档版本
            RecordSaveDataVersion(SaveDataVersion.Version10);
            //保存更新后的数据
            SaveData();
        }
    }
    #endregion

    #region 存档升级相关
    /// <summary>
    /// The constraints ensure the new type derives from the old one, implements ICopyData for it,
    /// and has a parameterless constructor.
    /// </summary>
    private TnewData CreateNextVersionData<ToldData, TnewData>(ToldData lastData) where TnewData : ICopyData<ToldData>, ToldData, new()
    {
        TnewData result = new TnewData();
        // CopyData takes the old fields and runs only the new version's own setup step, so setup
        // from earlier versions, such as building the tables, is not repeated.
        result.CopyData(lastData);
        return result;
    }

    private static void RecordSaveDataVersion(SaveDataVersion saveDataVersion)
    {
        PlayerPrefs.SetInt(SaveDataVersionKeyOfPlayerPrefs, (int)saveDataVersion);
        // Save writes PlayerPrefs to disk at once, so the recorded version is stored right away.
        PlayerPrefs.Save();
    }

    /// <summary> 在编辑器状态保存存档 </summary>
    public static void SaveDateInEditor()
    {
        UnityEngine.Debug.Log("保存存档成功");
        // Goes through Instance, so it builds and initialises the manager if none exists yet.
        Instance.SaveData();
    }

    /// <summary>
    /// Drops the singleton: the next Instance access builds a new manager and runs Init again,
    /// while handlers added to the old manager's events stay on the old manager.
    /// </summary>
    public void SetNull()
    {
        _instance = null;
    }
    #endregion

    #region 事件相关
    public delegate void OnValueChangeEventHandle();
    public delegate void OnLoginDayChangeEventHandle();
    public delegate void OnUnlockTaskEventHandle(int taskId);
    public delegate void SaveDataEventHandle();

    /// <summary> 金钱 改变事件 </summary>
    public event OnValueChangeEventHandle OnMoneyChangeEvent;

    /// <summary>
    /// Raised by IsNewLoginDay when the stored date differs from today; AddEvent fills it with the
    /// daily reset handlers.
    /// </summary>
    public event OnValueChangeEventHandle OnLoginDayChange;
    public event OnValueChangeEventHandle OnShowShowInterstitialDayChange;
    /// <summary>
    /// Raised by UnlockTask(int) with the task id, even when the task was already unlocked.
    /// </summary>
    public event OnUnlockTaskEventHandle OnUnlockTaskEvent;

    public void AddEvent()
    {
        // Delegates run their handlers in the order they were added; calling AddEvent a second
        // time would run each reset twice per day change.
        OnLoginDayChange += RefreshTaskDayFinishTimes;
        OnLoginDayChange += RefreshShowInterstitialDay;
        OnLoginDayChange += RefreshWinForDoubleMoney;
        OnLoginDayChange += RefreshForFreeMoneyCount;
        OnLoginDayChange += RefreshForStoreFreeMoneyCount;
        OnLoginDayChange += RefreshForMainMenuFreeMoneyCount;
        OnLoginDayChange += RefreshForMainMenuSignCount;
    }
    #endregion

    #region 升级存档方法
    private object ReadLocalData(SaveDataVersion localVersion)
    {
        // Picks the deserialization type that matches the recorded version, so the cast in
        // ReadDataTo is checked against that class.
        switch (localVersion)
        {
            case SaveDataVersion.Version0:
                return ReadDataTo<DataVersion0.SaveDataContent2>();
            case SaveDataVersion.Version10:
                return ReadDataTo<DataVersion10.SaveDataContent2>();
            case SaveDataVersion.Version11:
                return ReadDataTo<DataVersion11.SaveDataContent2>();
            case SaveDataVersion.Version12:
                return ReadDataTo<DataVersion12.SaveDataContent2>();
            case SaveDataVersion.Version13:
                return ReadDataTo<DataVersion13.SaveDataContent2>();
            default:
                // A version with no case is read in the current format.
                return ReadDataTo<DataVersion10.SaveDataContent2>();
        }
    }

    /// <summary>
    /// Trace from Version11: a third-version object is copied into a fourth-version one, then into
    /// a fifth, then the Version13 case passes it on tagged with the target version, and the next
    /// call returns it.
    /// </summary>
    private object UpdateDataFrom(object data, SaveDataVersion localVersion)
    {
        //最新存档版本 返回本身
        if (localVersion == SaveDataManager.Version)
        {
            return data;
        }
        //升级存档结果
        object next = null;
        //升级到的目标版本号
        SaveDataVersion nextLocalVersion = SaveDataVersion.VersionNone;
        switch (localVersion)
        {
            case SaveDataVersion.Version0:
                // The as cast gives null when data is not of the named type, and the copy step
                // then throws NullReferenceException on parent.GetType().
                next = CreateNextVersionData<DataVersion0.SaveDataContent2, DataVersion10.SaveDataContent2>(data as DataVersion0.SaveDataContent2);
                nextLocalVersion = SaveDataVersion.Version10;
                break;
            case SaveDataVersion.Version10:
                next = CreateNextVersionData<DataVersion10.SaveDataContent2, DataVersion11.SaveDataContent2>(data as DataVersion10.SaveDataContent2);
                nextLocalVersion = SaveDataVersion.Version11;
                break;
            case SaveDataVersion.Version11:
                next = CreateNextVersionData<DataVersion11.SaveDataContent2, DataVersion12.SaveDataContent2>(data as DataVersion11.SaveDataContent2);
                nextLocalVersion = SaveDataVersion.Version12;
                break;
            case SaveDataVersion.Version12:
                next = CreateNextVersionData<DataVersion12.SaveDataContent2, DataVersion13.SaveDataContent2>(data as DataVersion12.SaveDataContent2);
                nextLocalVersion = SaveDataVersion.Version13;
                break;
            // 13 and unknown versions already hold the current data, which is handed on as it is.
            case SaveDataVersion.Version13:
            default:
                next = data;
                nextLocalVersion = SaveDataManager.Version;
                break;
        }
        //递归升级存档
        return UpdateDataFrom(next, nextLocalVersion);
    }
    #endregion

    /// <summary> 创建 </summary>
    public void Build()
    {
    }

    /// <summary> 初始化存档管理 </summary>
    private void Init()
    {
        //如果本地还未存在则创建
        if (!File.Exists(PATH_DATA))
        {
            CreateData();
        }
        //升级存档数据并读取
        ReadTryUpdateSaveData();

        //增加事件
        AddEvent();
        TryRefreshLoginDate();
    }

    /// <summary> 编辑器状态保存的时候执行每日初始化重置等操作 </summary>
    public void EditorSaveData()
    {
        SaveData();
    }

    #region 事件调用
    private void InvokeOnMoneyChangeEvent()
    {
        if (OnMoneyChangeEvent != null)
        {
            OnMoneyChangeEvent.Invoke();
        }
    }

    private void InvokeOnLoginDayChangeEvent()
    {
        if (OnLoginDayChange != null)
        {
            OnLoginDayChange.Invoke();
        }
    }
    #endregion

    #region 接口

    /// <summary> 增加物品 负数即减去物品 </summary>
    public void Additem(int itemId, int value)
    {
        // GetItemInfo throws for an id that is not in the item table, before anything changes.
        ItemInfo itemInfo = GetItemInfo(itemId);

        itemInfo.Count += value;
        // The count never goes below zero: 30 plus -50 gives -20, which is stored as 0, so
        // removing more than is held just empties it.
        if (itemInfo.Count < 0)
        {
            itemInfo.Count = 0;
        }

        // Only the item that Money reads raises the money event, after its count has changed and
        // before the save.
        if (itemId == 1001001)
        {
            InvokeOnMoneyChangeEvent();
        }

        SaveData();
    }

    public void AddMoney(int value)
    {
        Additem(1001001, value);
    }

    public void CutMoney(int value)
    {
        // There is no balance check here; a cost larger than Money ends at zero because of the
        // clamp in Additem.
        Additem(1001001, -value);
    }

    public int CurDriveVehicleId
    {
        get
        {
            return Data.CurDriveVehicleId;
        }
    }

    public ControlMode CurControlMode
    {
        get
        {
            return Data.CurControlMode;
        }
    }

    public List<TaskInfo> TaskInfoList
    {
        get
        {
            // Built fresh on each read from the values of the task dictionary.
            return GetTaskInfoList();
        }
    }

    public int Money
    {
        get
        {
            return GetItemInfo(1001001).Count;
        }
    }

    #region 交通工具

    /// <summary> 解锁交通工具 </summary>
    public void UnlockVehicle(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        vehicleInfo.IsUnlock = true;

        SaveData();
    }

    /// <summary> 锁定交通工具 </summary>
    public void LockVehicle(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        vehicleInfo.IsUnlock = false;

        SaveData();
    }

    /// <summary> 刷新某车辆是否解锁状态 </summary>
    private void RefreshSingleVehicleUnlockState(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);

        if (CheckVehicleUnlockState(vehicleInfo))
        {
            vehicleInfo.IsUnlock = true;
        }
        else
        {
            vehicleInfo.IsUnlock = false;
        }

        SaveData();
    }

    /// <summary> 检查车辆解锁状态 </summary>
    private bool CheckVehicleUnlockState(VehicleInfo vehicleInfo)
    {
        //如果已经解锁,则直接返回
        if (vehicleInfo.IsUnlock)
        {
            return true;
        }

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

    /// <summary> 刷新所有车辆是否解锁状态 </summary>
    private void RefreshAllVehicleUnlockState()
    {
        foreach (var item in Data.DicVehicleInfo)
        {
            VehicleInfo vehicleInfo = GetVehicleInfo(item.Value.Id);
            if (CheckVehicleUnlockState(vehicleInfo))
            {
                vehicleInfo.IsUnlock = true;
            }
            else
            {
                vehicleInfo.IsUnlock = false;
            }
        }

        SaveData();
    }

    /// <summary>  升级载具 </summary>
    public void UpGradeVehicle(int vehicleId, VehiclePropertyType vehicleProperty)
    {
        switch (vehicleProperty)
        {
            case VehiclePropertyType.Power:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, VehiclePropertyType.Power);
                break;
            case VehiclePropertyType.Control:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, VehiclePropertyType.Control);
                break;
            case VehiclePropertyType.Durable:
                GetVehicleInfo(vehicleId).AddPropertyLv(1, VehiclePropertyType.Durable);
                break;
            default:
                break;
        }

        // The repair comes after the level change, so full durability is worked out from a raised
        // durable level. Property types with no case change no level but are still repaired and
        // saved.
        RepairVehicle(vehicleId);

        SaveData();
    }

    /// <summary> 获得某个交通工具 </summary>
    public void OwnVehicle(int vehicleId)
    {
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        vehicleInfo.IsOwn = true;
        SaveData();
    }

    /// <summary> 获得 交通工具信息 </summary>
    public VehicleInfo GetVehicleInfo(int vehicleId)
    {
        if (Data.DicVehicleInfo.ContainsKey(vehicleId))
        {
            return Data.DicVehicleInfo[vehicleId];
        }

        // Unknown ids throw a plain Exception that names the id; callers in this class do no null
        // check.
        throw new Exception("不存在Id：" + vehicleId + "的车辆数据！");
    }

    public List<int> GetVehicleIdList()
    {
        List<int> result = new List<int>();
        foreach (var item in Data.DicVehicleInfo)
        {
            result.Add(item.Value.Id);
        }
        return result;
    }

    /// <summary> 获得 任务信息 </summary>
    public TaskInfo GetTaskInfo(int taskId)
    {
        if (Data.DicTaskInfo.ContainsKey(taskId))
        {
            return Data.DicTaskInfo[taskId];
        }
        throw new Exception("不存在Id：" + taskId + "的关卡数据！");
    }

    public List<TaskInfo> GetTaskInfoList()
    {
        List<TaskInfo> list = new List<TaskInfo>();
        // The list is a copy of the value collection, so adding or removing entries in it leaves
        // the dictionary unchanged.
        list.AddRange(Data.DicTaskInfo.Values);
        return list;
    }

    /// <summary> 获得 物品信息</summary>
    public ItemInfo GetItemInfo(int itemId)
    {
        if (Data.DicItemInfo.ContainsKey(itemId))
        {
            return Data.DicItemInfo[itemId];
        }

        throw new Exception("不存在Id：" + itemId + "的物品数据！");
    }

    public List<VehicleInfo> GetVehicleInfoList()
    {
        return Data.DicVehicleInfo.Values.ToList();
    }

    public List<ItemInfo> GetItemInfoList()
    {
        return Data.DicItemInfo.Values.ToList();
    }

    /// <summary>设置当前驾驶的载具 </summary>
    public void SetCurDriveVehicle(int vehicleId)
    {
        // The id is not checked against the vehicle dictionary.
        Data.CurDriveVehicleId = vehicleId;
        SaveData();
    }

    /// <summary>设置当前操作方式 </summary>
    public void SetControlMode(ControlMode controlMode)
    {
        Data.CurControlMode = controlMode;
        SaveData();
    }

    /// <summary> 解锁某个关卡 </summary>
    public void UnlockTask(int taskId)
    {
        TaskInfo taskInfo = GetTaskInfo(taskId);
        taskInfo.IsUnlock = true;

        // Does not call SaveData; InitiativeUnlockTask and the settle methods save after they call
        // it.
        if (OnUnlockTaskEvent != null)
        {
            OnUnlockTaskEvent.Invoke(taskInfo.TaskId);
        }
    }

    /// <summary> 解锁某个关卡列表 </summary>
    public void UnlockTask(List<int> taskIdList)
    {
        foreach (var item in taskIdList)
        {
            // Each id goes through UnlockTask(int), so an unknown id throws partway through, after
            // each earlier id has already raised its event.
            UnlockTask(item);
        }
    }

    /// <summary> 花钱解锁某个关卡 </summary>
    public void InitiativeUnlockTask(int taskId, int costMoney)
    {
        //如果钱不够则取消解锁
        if (Money < costMoney)
        {
            // With Money 80 and a cost of 100 this returns with nothing changed; with a cost of 80
            // the check passes and the balance ends at 0.
            return;
        }
        CutMoney(costMoney);
        UnlockTask(taskId);
        SaveData();
    }

    /// <summary> 普通关卡完成结算 </summary>
    public void NromalTaskFinishSettle(int taskId, int record)
    {
        BaseSinglton<VehicleManager>.Instance.SaveCurVehicleDurableInfo();//保存驾驶中的载具状态

        TaskInfo taskInfo = GetTaskInfo(taskId);
        TaskContent taskContent = taskInfo.Content;
        // The record and HaveAward are read before FinishCount and DayFinishCount rise, so both
        // see the task as it was before this finish.
        RefreshRecord(taskInfo, record);
        //领取奖励
        if (taskInfo.HaveAward)
        {
            // Only FixedMoney pays here, and only when HaveAward is true; ScoreConversion tasks
            // get nothing from this method.
            switch (taskContent.TaskRewardType)
            {
                case TaskRewardType.FixedMoney:
                    AddMoney(GetTaskAwardItemCount(taskContent, record));
                    break;
                case TaskRewardType.ScoreConversion:
                    break;
            }
        }

        UnlockTask(taskInfo.Content.FinishUnlockITaskIdList);
        // The counts rise after the unlocks, and the final SaveData stores both.
        taskInfo.FinishCount++;
        taskInfo.DayFinishCount++;

        SaveData();
    }

    /// <summary> 吊人关卡结算 </summary>
    public void EndlessPickPatientTaskFinishSettle(int taskId, int record)
    {
        BaseSinglton<VehicleManager>.Instance.SaveCurVehicleDurableInfo();//保存驾驶中的载具状态

        TaskInfo taskInfo = GetTaskInfo(taskId);
        TaskContent taskContent = taskInfo.Content;
        RefreshRecord(taskInfo, record);

        //领取奖励
        switch (taskContent.TaskRewardType)
        {
            // Unlike the normal settle, payment here does not check HaveAward, only
            // ScoreConversion pays, and DayFinishCount is not raised.
            case TaskRewardType.FixedMoney:
                break;
            case TaskRewardType.ScoreConversion:
                AddMoney(GetTaskAwardItemCount(taskContent, record));
                break;
            default:
                break;
        }

        UnlockTask(taskInfo.Content.FinishUnlockITaskIdList);
        taskInfo.FinishCount++;

        SaveData();
    }

    /// <summary> 检查记录是否为创纪录 </summary>
    public bool CheckRecordIsNewBest(int taskId, int record)
    {
        TaskInfo taskInfo = GetTaskInfo(taskId);
        return CheckRecordIsNewBest(taskInfo, record);
    }

    /// <summary> 检查记录是否为创纪录 </summary>
    public bool CheckRecordIsNewBest(TaskInfo taskInfo, int record)
    {
        //没通过过直接返回true
        if (taskInfo.HaveFinish == false)
        {
            // A task whose HaveFinish is false accepts any record as the best.
            return true;
        }

        switch (taskInfo.TaskType)
        {
            //剩余时间 时间越少越好
            case TaskType.Normal:
                // For Normal, lower wins: 42 against a stored 50 is a new best, but 50 against 50
                // is not, so a tie keeps the old record.
                return record < taskInfo.Record;
            //无尽关卡 得分越高越好
            case TaskType.Endless:
                return record > taskInfo.Record;
            default:
                // Other task types never replace the stored record.
                return false;
        }
    }

    /// <summary> 刷新记录 </summary>
    private void RefreshRecord(TaskInfo taskInfo, int record)
    {
        if (CheckRecordIsNewBest(taskInfo, record))
        {
            taskInfo.Record = record;
        }

        // Saves even when the record is unchanged.
        SaveData();
    }

    public int GetTaskAwardItemCount(TaskContent content, int record)
    {
        switch (content.TaskRewardType)
        {
            //固定金额
            case TaskRewardType.FixedMoney:
                return content.RewardParam;
            //分数转换
            case TaskRewardType.ScoreConversion:
                // The reward is RewardParam per 100 points, rounded up: RewardParam 50 and record
                // 101 give 0.5 times 101 = 50.5, paid as 51.
                return Mathf.CeilToInt(content.RewardParam / 100f * record);//每当成绩满足100则给予奖励
            default:
                return 0;
        }
    }

    /// <summary> 进入某个关卡 </summary>
    public void EnterTask(int taskId)
    {
        GetTaskInfo(taskId).EnterCount++;
        SaveData();
    }

    /// <summary> 获得关卡统计 </summary>
    public void GetTaskStat(out int curProc, out int totalProc, out int totalFinishTimes)
    {
        curProc = 0;
        totalProc = 0;
        totalFinishTimes = 0;

        List<TaskInfo> list = TaskInfoList;

        for (int i = 0; i < list.Count; i++)
        {
            // Only tasks with IsNeedStatProc count. Three such tasks, two of them with HaveFinish,
            // with FinishCount 4, 1 and 0, give curProc 2, totalProc 3 and totalFinishTimes 5.
            if (list[i].Content.IsNeedStatProc)
            {
                totalProc++;
                if (list[i].HaveFinish)
                {
                    curProc++;
                }
                totalFinishTimes += list[i].FinishCount;
            }
        }
    }

    /// <summary> 保存载具耐久信息 </summary>
    public void SaveDurableInfo(int vehicleId, float curDurableCoef)
    {
        GetVehicleInfo(vehicleId).CurDurableCoef = curDurableCoef;
        SaveData();
    }

    public void RepairVehicle(int vehicleId)
    {
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(vehicleId);
        // Sets full durability for the vehicle's current durable level through SaveDurableInfo,
        // which saves; the warning flag is then cleared and saved again.
        float newCoef = vehicleContent.GetTotalDurableCoef(GetVehicleInfo(vehicleId).DurableLv);
        SaveDurableInfo(vehicleId, newCoef);

        Instance.SetDurableWarn(vehicleId, false);
    }

    /// <summary> 获得维修费用 </summary>
    public int GetRepairCost(int vehicleId)
    {
        VehicleContent vehicleContent = UtilsTools.FindVehicleContent(vehicleId);
        VehicleInfo vehicleInfo = GetVehicleInfo(vehicleId);
        float maxDurableCoef = vehicleContent.GetTotalDurableCoef(vehicleInfo.DurableLv);

        // The cost scales with missing durability: max 2, current 0.5 and RepairCost 100 give 1.5
        // / 2 times 100 = 75, and at full durability the cost is 0.
        return Mathf.CeilToInt((maxDurableCoef - vehicleInfo.CurDurableCoef) / maxDurableCoef * vehicleContent.RepairCost);
    }

    /// <summary> 保存载具损坏信息 </summary>
    public void SaveVehicleDamageInfo(int vehicleId, CarDamageInfoDatContent damageInfo)
    {
        // Damage data goes to its own JSON file at the vehicle content's path, not into the
        // encrypted save.
        string path = UtilsTools.FindVehicleContent(vehicleId).DamageInfoPath;
        JsonManager.SaveToJson(damageInfo, path);
    }

    public CarDamageInfoDatContent LoadVehicleDamageInfo(int vehicleId)
    {
        string path = UtilsTools.FindVehicleContent(vehicleId).DamageInfoPath;

        try
        {
            return JsonManager.ReadFromJson<CarDamageInfoDatContent>(path);
        }
        catch (Exception)
        {
            // Any exception while reading or parsing gives null, so callers must handle a missing
            // record.
            return null;
        }
    }
    #endregion
    #endregion

    #region 异常时的操作

    /// <summary> 刷新登陆时间 </summary>
    public void UpdateLoginDate()
    {
        Data.LastLoginYear = DateTime.Now.Year;
        Data.LastLoginMonth = DateTime.Now.Month;
        Data.LastLoginDay = DateTime.Now.Day;
        SaveData();
    }

    /// <summary> 判断是否是新的一天 </summary>
    public bool IsNewLoginDay()
    {
        // Any difference in year, month or day counts, so a clock set back also triggers the
        // reset.
        if (Data.LastLoginYear != DateTime.Now.Year
            || Data.LastLoginMonth != DateTime.Now.Month
            || Data.LastLoginDay != DateTime.Now.Day)
        {
            if (OnLoginDayChange != null)
            {
                OnLoginDayChange.Invoke();
            }
            // The handlers run before the date is updated. RefreshTaskDayFinishTimes changes Data
            // without saving, and the SaveData inside UpdateLoginDate writes that change.
            UpdateLoginDate();
            return true;
        }
        return false;
    }

    /// <summary> 刷新任务的当日完成次数 </summary>
    private void RefreshTaskDayFinishTimes()
    {
        List<TaskInfo> infoList = Data.DicTaskInfo.Values.ToList();
        for (int i = 0; i < infoList.Count; i++)
        {
            // ResetDayFinishTimes runs on every task, whatever its unlock state.
            infoList[i].ResetDayFinishTimes();
        }
    }

    /// <summary> 刷新 插屏广告显示精炼 </summary>
    private void RefreshShowInterstitialDay()
    {
        // Clears the stored interstitial flag, then notifies the listeners of the day change.
        PlayerPrefsTools.SetIsShowShowInterstitial(false);
        if (OnShowShowInterstitialDayChange != null)
        {
            OnShowShowInterstitialDayChange.Invoke();
        }
    }

    /// <summary> 刷新 通关获得双倍金币次数 </summary>
    private void RefreshWinForDoubleMoney()
    {
        // Each daily counter lives in PlayerPrefs rather than in the save file, and is set to zero
        // and written to disk at once.
        PlayerPrefs.SetInt("WinForDoubleMoneyCount", 0);
        PlayerPrefs.Save();
    }

    /// <summary> 刷新 免费获得金币次数 </summary>
    private void RefreshForFreeMoneyCount()
    {
        PlayerPrefs.SetInt("ForFreeMoneyCount", 0);
        PlayerPrefs.Save();
    }

    /// <summary> 刷新 商店免费领金币次数 </summary>
    private void RefreshForStoreFreeMoneyCount()
    {
        PlayerPrefs.SetInt("TheStoreFreeCoinsCount", 0);
        PlayerPrefs.Save();
    }

    /// <summary> 刷新 主菜单免费领金币次数 </summary>
    private void RefreshForMainMenuFreeMoneyCount()
    {
        PlayerPrefs.SetInt("TheFreeCoinsForMainMenuCount", 0);
        PlayerPrefs.Save();
    }

    /// <summary> 刷新 主菜单签到可领次数 </summary>
    private void RefreshForMainMenuSignCount()
    {
        PlayerPrefs.SetInt("TheSginCountForMainMenu", 0);
        PlayerPrefs.Save();
    }

    /// <summary> 试图刷新登陆时间 </summary>
    public void TryRefreshLoginDate()
    {
        // The returned day-change flag is ignored; only the reset side effects matter here.
        IsNewLoginDay();
    }
    #endregion

    #region 耐久相关
    /// <summary> 设置是否为低耐久警告状态 </summary>
    public void SetDurableWarn(int vehicleId, bool isWarned)
    {
        VehicleInfo vehicle = GetVehicleInfo(vehicleId);
        vehicle.IsLowDurableWarn = isWarned;
        // Saves on every call, even when the flag is unchanged.
        SaveData();
    }

    public bool GetDurableWarn(int vehicleId)
    {
        VehicleInfo vehicle = GetVehicleInfo(vehicleId);
        return vehicle.IsLowDurableWarn;
    }
    #endregion

    #region 非正常情况下保存

    /// <summary> 异常保存存档 </summary>
    public void UnexpectedlyExitSave()
    {
        // Durability is saved only when the vehicle manager reports current vehicle data.
        if (BaseSinglton<VehicleManager>.Instance.CurVehicleData)
        {
            BaseSinglton<VehicleManager>.Instance.SaveCurVehicleDurableInfo();
        }
    }
    #endregion

    #region 其他

    public void CollectPropToAddMoney()
    {
        // Adds a fixed 10 through AddMoney, which raises the money event and saves.
        AddMoney(10);
    }

    #endregion

    #region Clear

    public void ClearToNull()
    {
        // Same effect as SetNull.
        _instance = null;
    }

    #endregion
}
