/*
 * Drives the save system end to end through SaveDataManager.Instance, with each test working in a
 * temporary folder that the constructor points every save path at and Dispose deletes. Most tests
 * change the live save, call Reload so the next Instance reads the encrypted file back, and then
 * assert on the result. WriteSave encodes files the same way the assertions decode them, as
 * BinaryFormatter bytes under AES, so older formats can be put in place before the first read. The
 * singletons and PlayerPrefs are static, so setup resets the version key and teardown clears both
 * singletons.
 */
using CitySimulation;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the save system through SaveDataManager.Instance, in a new save folder. The
/// singletons and PlayerPrefs are static, so the tests run one at a time.
/// </summary>
public class SaveDataManagerTests : IDisposable
{
    /// <summary>
    /// This PlayerPrefs key records which save format the file holds, and tests set it before the
    /// first Instance read.
    /// </summary>
    private const string VersionKey = SaveDataManager.SaveDataVersionKeyOfPlayerPrefs;
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own new folder.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("city-save").FullName;

    public SaveDataManagerTests()
    {
        Application.persistentDataPath = _folder;
        // PATH_DATA and PATH_DATA_OLD are static, so each constructor must point them at this
        // test's folder before Instance is read.
        SaveDataManager.PATH_DATA = _folder + "/SAVE_NEW.dat";
        SaveDataManager.PATH_DATA_OLD = _folder + "/SAVE.dat";
        // PlayerPrefs stay in memory between tests, so the key is set back to 10 each time.
        PlayerPrefs.SetInt(VersionKey, 10);
    }

    public void Dispose()
    {
        // Drops the live save so that the next test reads its own folder and not this test's data.
        SaveDataManager.Instance.SetNull();
        // VehicleManager is a static singleton, so a vehicle set by one test would otherwise reach
        // the next test's settles and saves.
        BaseSinglton<VehicleManager>.Instance.CurVehicleData = null;
        // The recursive delete also removes damage-info JSON files, because persistentDataPath
        // points here.
        Directory.Delete(_folder, true);
    }

    /// <summary> Drops the live save and reads it again from the file. </summary>
    private static SaveDataManager Reload()
    {
        SaveDataManager.Instance.SetNull();
        return SaveDataManager.Instance;
    }

    /// <summary> Writes a save file the way the game does. </summary>
    private static void WriteSave(string path, object data)
    {
        // FirstSaveIsBuiltFromTheContentTables reverses this same encoding: BinaryFormatter bytes,
        // then AES with the manager's own key and IV.
        byte[] bytes = DatFileTools.Object2Bytes(data);
        DatFileTools.SaveToDat(path, AesEncryptTools.AesEncrypt(bytes, SaveDataManager.AES_KEY, SaveDataManager.AES_IV));
    }

    private static TaskInfo NewTask(int taskId, int finishCount)
    {
        // The content table supplies the id, so an id that is not in the task table throws
        // KeyNotFoundException here.
        TaskInfo task = new TaskInfo(ContentManager.Instance.DicTaskConents[taskId]);
        task.IsUnlock = true;
        task.FinishCount = finishCount;
        return task;
    }

    private static DateTime LoginDate(SaveDataManager save)
    {
        // An impossible combination of stored values, such as day 0, makes the DateTime
        // constructor throw.
        return new DateTime(save.Data.LastLoginYear, save.Data.LastLoginMonth, save.Data.LastLoginDay);
    }

    [Fact]
    public void FirstSaveIsBuiltFromTheContentTables()
    {
        // Records version 0 while no save file exists, which is the case this test expects to
        // build a new save from the tables.
        PlayerPrefs.SetInt(VersionKey, 0);
        SaveDataManager save = SaveDataManager.Instance;

        Assert.True(save.GetVehicleInfo(1001).IsUnlock && save.GetVehicleInfo(1001).IsOwn);
        Assert.False(save.GetVehicleInfo(1002).IsUnlock);
        Assert.Equal(1001, save.CurDriveVehicleId);
        Assert.True(save.GetTaskInfo(1001).IsUnlock);
        Assert.False(save.GetTaskInfo(1002).IsUnlock);
        Assert.Equal(ControlMode.EmulationSteer, save.CurControlMode);
        Assert.Equal(DateTime.Today, LoginDate(save));
        Assert.Equal(10, PlayerPrefs.GetInt(VersionKey, -1));
        // Decrypts the written file by hand and checks the type BinaryFormatter gives back, not
        // only what the manager shows.
        byte[] file = AesEncryptTools.AesDecrypt(File.ReadAllBytes(SaveDataManager.PATH_DATA), SaveDataManager.AES_KEY, SaveDataManager.AES_IV);
        Assert.IsType<DataVersion10.SaveDataContent2>(DatFileTools.Bytes2Object(file));
    }

    [Fact]
    public void ReloadReadsAllProgressBack()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.AddMoney(40);
        save.NromalTaskFinishSettle(1001, 80);
        // The serialized bytes hold every field of the data, so comparing them checks all progress
        // at once.
        byte[] before = DatFileTools.Object2Bytes(save.Data);

        SaveDataManager reloaded = Reload();

        // A different object shows that the values came from the file and not from the old
        // instance.
        Assert.NotSame(save.Data, reloaded.Data);
        Assert.Equal(before, DatFileTools.Object2Bytes(reloaded.Data));
    }

    [Fact]
    public void OldSaveIsConverted()
    {
        SaveDataContent old = new SaveDataContent();
        old.CurDriveVehicleId = 1002;
        old.CurControlMode = ControlMode.Gravity;
        old.LastLoginYear = DateTime.Today.Year;
        old.LastLoginMonth = DateTime.Today.Month;
        old.LastLoginDay = DateTime.Today.Day;
        old.DicVehicleInfo[1001] = new VehicleInfo(1001) { IsUnlock = true, IsOwn = true, PowerLv = 2 };
        old.DicVehicleInfo[1002] = new VehicleInfo(1002) { IsUnlock = true, IsOwn = true };
        old.DicTaskInfo[1001] = NewTask(1001, 1);
        old.DicTaskInfo[1001].DayFinishCount = 1;
        old.DicItemInfo[1001001] = new ItemInfo(ContentManager.Instance.DicItemContents[1001001]) { Count = 500 };
        // Written to the old path in the old SaveDataContent type, with no file at the current
        // path.
        WriteSave(SaveDataManager.PATH_DATA_OLD, old);

        SaveDataManager save = SaveDataManager.Instance;

        // The conversion is expected to remove the old file once its data has been taken over.
        Assert.False(File.Exists(SaveDataManager.PATH_DATA_OLD));
        // Money is expected to equal the count of item 1001001, which was set to 500.
        Assert.Equal(500, save.Money);
        Assert.Equal(1002, save.CurDriveVehicleId);
        Assert.Equal(ControlMode.Gravity, save.CurControlMode);
        Assert.Equal(2, save.GetVehicleInfo(1001).PowerLv);
        // The login date was taken over: today is no new day, so the day's finish stays.
        Assert.Equal(1, save.GetTaskInfo(1001).DayFinishCount);
        // Four tasks are expected, although only task 1001 was in the old save.
        Assert.Equal(4, save.TaskInfoList.Count);
        // Reloading reads the converted save from the current path.
        Assert.Equal(500, Reload().Money);
    }

    [Fact]
    public void Version0SaveIsUpgraded()
    {
        DataVersion0.SaveDataContent2 v0 = new DataVersion0.SaveDataContent2();
        v0.CurDriveVehicleId = 1001;
        v0.DicVehicleInfo[1001] = new VehicleInfo(1001) { IsUnlock = true, IsOwn = true };
        v0.DicItemInfo[1001001] = new ItemInfo(ContentManager.Instance.DicItemContents[1001001]) { Count = 70 };
        foreach (int taskId in new[] { 1001, 1002, 1020 })
        {
            v0.DicTaskInfo[taskId] = NewTask(taskId, 1);
        }
        WriteSave(SaveDataManager.PATH_DATA, v0);
        // Set after the write, so the first Instance read treats the file as version 0.
        PlayerPrefs.SetInt(VersionKey, 0);

        SaveDataManager save = SaveDataManager.Instance;

        Assert.Equal(70, save.Money);
        // Task 1021 was not in the old save, yet it is expected to be unlocked after the upgrade
        // and after a reload.
        Assert.True(save.GetTaskInfo(1021).IsUnlock);
        // The upgrade is expected to record version 10 under the key.
        Assert.Equal(10, PlayerPrefs.GetInt(VersionKey, -1));
        Assert.True(Reload().GetTaskInfo(1021).IsUnlock);

        // A save recorded at 11 goes up to 13 and is kept; an unknown version reads the current format.
        DataVersion11.SaveDataContent2 v11 = new DataVersion11.SaveDataContent2();
        // Copies the upgraded save into a version 11 object, which gives a file in that format
        // that still holds 70.
        v11.CopyData(SaveDataManager.Instance.Data);
        WriteSave(SaveDataManager.PATH_DATA, v11);
        PlayerPrefs.SetInt(VersionKey, 11);
        Assert.Equal(70, Reload().Money);
        // 7 is not a SaveDataVersion value.
        PlayerPrefs.SetInt(VersionKey, 7);
        Assert.IsType<DataVersion13.SaveDataContent2>(Reload().Data);
        Assert.Equal(10, PlayerPrefs.GetInt(VersionKey, -1));
    }

    [Fact]
    public void MoneyAndItems()
    {
        SaveDataManager save = SaveDataManager.Instance;
        int moneyEvents = 0;
        save.OnMoneyChangeEvent += () => moneyEvents++;

        save.AddMoney(100);
        save.CutMoney(30);
        save.CollectPropToAddMoney();
        // 100 - 30 leaves 70, so the expected 80 credits 10 to CollectPropToAddMoney.
        Assert.Equal(80, save.Money);
        // Removing more than is held is expected to stop the count at 0.
        save.Additem(1001001, -1000);
        Assert.Equal(0, save.GetItemInfo(1001001).Count);
        Assert.Equal(4, moneyEvents);

        // Added straight to the dictionary with a content object built on the spot, so the
        // reloaded save is expected to list two items.
        save.Data.DicItemInfo.Add(2001, new ItemInfo(new ItemContent { Id = 2001 }));
        save.Additem(2001, 5);
        // Changing an item other than 1001001 is expected to fire no money event.
        Assert.Equal(4, moneyEvents);

        save.AddMoney(25);
        SaveDataManager reloaded = Reload();
        // Only the 25 added after the count reached 0 remains.
        Assert.Equal(25, reloaded.Money);
        Assert.Equal(2, reloaded.GetItemInfoList().Count);
    }

    [Fact]
    public void Vehicles()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.UnlockVehicle(1002);
        save.OwnVehicle(1002);
        save.SetCurDriveVehicle(1002);
        // Locks the first vehicle after driving has moved to 1002.
        save.LockVehicle(1001);

        SaveDataManager reloaded = Reload();

        Assert.True(reloaded.GetVehicleInfo(1002).IsUnlock && reloaded.GetVehicleInfo(1002).IsOwn);
        Assert.False(reloaded.GetVehicleInfo(1001).IsUnlock);
        Assert.Equal(1002, reloaded.CurDriveVehicleId);
        // Ids are expected in ascending order, 1001 then 1002.
        Assert.Equal(new List<int> { 1001, 1002 }, reloaded.GetVehicleIdList());
        Assert.Equal(2, reloaded.GetVehicleInfoList().Count);
    }

    [Fact]
    public void UnknownIdsThrow()
    {
        SaveDataManager save = SaveDataManager.Instance;

        // Assert.Throws demands the exact type, so these lookups must throw plain Exception and
        // not KeyNotFoundException or any other subclass.
        Assert.Throws<Exception>(() => save.GetVehicleInfo(9999));
        Assert.Throws<Exception>(() => save.GetTaskInfo(9999));
        Assert.Throws<Exception>(() => save.GetItemInfo(9999));
    }

    [Fact]
    public void UpgradeRaisesOneLevelAndRestoresDurability()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.SaveDurableInfo(1001, 0.2f);

        save.UpGradeVehicle(1001, VehiclePropertyType.Power);
        save.UpGradeVehicle(1001, VehiclePropertyType.Control);
        save.UpGradeVehicle(1001, VehiclePropertyType.Durable);

        VehicleInfo vehicle = Reload().GetVehicleInfo(1001);
        // Each call is expected to add exactly one level to its own property.
        Assert.Equal(1, vehicle.PowerLv);
        Assert.Equal(1, vehicle.ControlLv);
        Assert.Equal(1, vehicle.DurableLv);
        // The 0.2 set earlier is not kept; the Durable upgrade is expected to leave the full level
        // 1 durability of 1.5.
        Assert.Equal(1.5f, vehicle.CurDurableCoef);
    }

    [Fact]
    public void DurabilityAndRepair()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.SaveDurableInfo(1001, 0.25f);
        save.SetDurableWarn(1001, true);
        // At 0.25 of the full 1.0 that a repair restores, the expected price is 75.
        Assert.Equal(75, save.GetRepairCost(1001));

        save = Reload();
        // The warning flag is expected to survive a reload.
        Assert.True(save.GetDurableWarn(1001));
        save.RepairVehicle(1001);

        save = Reload();
        Assert.Equal(1f, save.GetVehicleInfo(1001).CurDurableCoef);
        Assert.False(save.GetDurableWarn(1001));
        // A fully repaired vehicle is expected to cost nothing to repair.
        Assert.Equal(0, save.GetRepairCost(1001));
    }

    [Fact]
    public void ControlModeIsKept()
    {
        SaveDataManager.Instance.SetControlMode(ControlMode.Gravity);

        Assert.Equal(ControlMode.Gravity, Reload().CurControlMode);
    }

    [Fact]
    public void Tasks()
    {
        SaveDataManager save = SaveDataManager.Instance;
        List<int> unlocked = new List<int>();
        // Records unlocked task ids in the order the event fires.
        save.OnUnlockTaskEvent += unlocked.Add;

        save.UnlockTask(new List<int> { 1020, 1021 });
        save.EnterTask(1001);
        save.AddMoney(300);
        // The price is 200, so with 300 in hand the unlock goes through and leaves 100.
        save.InitiativeUnlockTask(1002, 200);
        // The two unlocks from the list fire in list order, before the paid one.
        Assert.Equal(new List<int> { 1020, 1021, 1002 }, unlocked);

        save = Reload();
        Assert.Equal(100, save.Money);
        Assert.True(save.GetTaskInfo(1002).IsUnlock && save.GetTaskInfo(1020).IsUnlock);
        Assert.Equal(1, save.GetTaskInfo(1001).EnterCount);
        Assert.Equal(4, save.TaskInfoList.Count);

        // The counts are set on the live data without saving, and GetTaskStat is expected to read
        // them straight away.
        save.GetTaskInfo(1001).FinishCount = 2;
        save.GetTaskInfo(1020).FinishCount = 3;
        int curProc, totalProc, totalFinishTimes;
        save.GetTaskStat(out curProc, out totalProc, out totalFinishTimes);
        // Expected: progress 1 of 3 and 2 finishes, with task 1001 at 2 finishes and task 1020 at
        // 3.
        Assert.Equal((1, 3, 2), (curProc, totalProc, totalFinishTimes));
    }

    [Fact]
    public void PaidUnlockWithTooLittleMoneyDoesNothing()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.AddMoney(50);
        int unlocks = 0;
        save.OnUnlockTaskEvent += taskId => unlocks++;

        // 50 is below the 200 price, so the money, the lock state and the events are all expected
        // to stay unchanged.
        save.InitiativeUnlockTask(1002, 200);

        Assert.Equal(50, save.Money);
        Assert.False(save.GetTaskInfo(1002).IsUnlock);
        Assert.Equal(0, unlocks);
    }

    [Fact]
    public void NormalTaskSettlePaysOnceADay()
    {
        SaveDataManager save = SaveDataManager.Instance;
        // The driven vehicle's durability of 0.5 is expected to reach the save through the settle.
        BaseSinglton<VehicleManager>.Instance.CurVehicleData = new VehicleData { VehicleId = 1001, CurDurableCoef = 0.5f };

        save.NromalTaskFinishSettle(1001, 60);
        // A second finish on the same day, with a higher score.
        save.NromalTaskFinishSettle(1001, 70);

        save = Reload();
        TaskInfo task = save.GetTaskInfo(1001);
        Assert.Equal(0.5f, save.GetVehicleInfo(1001).CurDurableCoef);
        // For normal tasks a lower score is better, so 70 does not replace 60.
        Assert.Equal(60, task.Record);
        // Only the day's first finish pays, and 100 is that reward.
        Assert.Equal(100, save.Money);
        // Finishing task 1001 is expected to unlock task 1002.
        Assert.True(save.GetTaskInfo(1002).IsUnlock);
        Assert.Equal(2, task.FinishCount);
        // Both finishes count toward the day, though only one was paid.
        Assert.Equal(2, task.DayFinishCount);
    }

    [Fact]
    public void EndlessTaskSettlePaysByScore()
    {
        SaveDataManager save = SaveDataManager.Instance;
        Assert.Equal(125, save.GetTaskAwardItemCount(save.GetTaskInfo(1020).Content, 250));

        save.EndlessPickPatientTaskFinishSettle(1020, 250);
        save.EndlessPickPatientTaskFinishSettle(1020, 101);

        save = Reload();
        TaskInfo task = save.GetTaskInfo(1020);
        // For endless tasks a higher score is better, so 101 does not replace 250.
        Assert.Equal(250, task.Record);
        // Each finish pays half its score: 125 for 250 and 51 for 101, where 50.5 is rounded up.
        Assert.Equal(125 + 51, save.Money);
        Assert.True(save.GetTaskInfo(1021).IsUnlock);
        Assert.Equal(2, task.FinishCount);
    }

    [Fact]
    public void BestRecordDependsOnTaskType()
    {
        SaveDataManager save = SaveDataManager.Instance;
        // With no record yet, any score is expected to count as a new best, whichever way the task
        // ranks scores.
        Assert.True(save.CheckRecordIsNewBest(1001, 999));
        Assert.True(save.CheckRecordIsNewBest(1020, 0));

        save.NromalTaskFinishSettle(1001, 60);
        save.EndlessPickPatientTaskFinishSettle(1020, 300);

        // Normal task 1001 ranks lower scores as better, while endless task 1020 ranks higher
        // scores as better.
        Assert.True(save.CheckRecordIsNewBest(1001, 50));
        Assert.False(save.CheckRecordIsNewBest(1001, 70));
        Assert.True(save.CheckRecordIsNewBest(1020, 400));
        Assert.False(save.CheckRecordIsNewBest(1020, 200));
    }

    [Fact]
    public void NewLoginDayResetsTheDailyCounts()
    {
        // PlayerPrefs keys of the daily counters that a new login day is expected to reset to
        // zero.
        string[] counters = { "WinForDoubleMoneyCount", "ForFreeMoneyCount", "TheStoreFreeCoinsCount", "TheFreeCoinsForMainMenuCount", "TheSginCountForMainMenu" };
        SaveDataManager save = SaveDataManager.Instance;
        save.NromalTaskFinishSettle(1001, 60);
        foreach (string key in counters)
        {
            PlayerPrefs.SetInt(key, 3);
        }
        PlayerPrefsTools.SetIsShowShowInterstitial(true);
        int dayChanges = 0;
        int interstitialChanges = 0;
        save.OnLoginDayChange += () => dayChanges++;
        save.OnShowShowInterstitialDayChange += () => interstitialChanges++;
        // It is still the same day as the first read, so no refresh is due.
        Assert.False(save.IsNewLoginDay());

        // Day 0 can never match today, so the next check sees a new day.
        save.Data.LastLoginDay = 0;
        save.TryRefreshLoginDate();

        // Each day-change event is expected to fire exactly once.
        Assert.Equal((1, 1), (dayChanges, interstitialChanges));
        foreach (string key in counters)
        {
            Assert.Equal(0, PlayerPrefs.GetInt(key, -1));
        }
        Assert.Equal(0, PlayerPrefs.GetInt(PlayerPrefsTools.IsShowShowInterstitialKey, -1));
        save = Reload();
        Assert.Equal(DateTime.Today, LoginDate(save));
        // DayFinishCount is expected to be back at 0, so a second settle pays again and money
        // reaches 200.
        Assert.True(save.GetTaskInfo(1001).HaveAward);
        save.NromalTaskFinishSettle(1001, 60);
        Assert.Equal(200, save.Money);
    }

    [Fact]
    public void VehicleDamageInfo()
    {
        SaveDataManager save = SaveDataManager.Instance;
        // No damage file exists yet, so loading is expected to return null.
        Assert.Null(save.LoadVehicleDamageInfo(1001));

        save.SaveVehicleDamageInfo(1001, new CarDamageInfoDatContent());

        // The file lands under persistentDataPath, which here is the test folder, with a name
        // built from the vehicle id.
        Assert.True(File.Exists(UtilsTools.FindVehicleContent(1001).DamageInfoPath));
        Assert.NotNull(Reload().LoadVehicleDamageInfo(1001));
    }

    [Fact]
    public void UnexpectedExitSavesTheDrivenVehicle()
    {
        SaveDataManager save = SaveDataManager.Instance;
        BaseSinglton<VehicleManager>.Instance.CurVehicleData = new VehicleData { VehicleId = 1001, CurDurableCoef = 0.3f };

        // Expected to save the 0.3 held by the driven vehicle, not the value already in the save.
        save.UnexpectedlyExitSave();

        Assert.Equal(0.3f, Reload().GetVehicleInfo(1001).CurDurableCoef);
    }

    [Fact]
    public void EditorSavesAndReset()
    {
        SaveDataManager save = SaveDataManager.Instance;
        save.Data.CurDriveVehicleId = 1002;
        // A static call, expected to save the live instance's changed data.
        SaveDataManager.SaveDateInEditor();

        save = Reload();
        Assert.Equal(1002, save.CurDriveVehicleId);
        save.Data.CurControlMode = ControlMode.Gravity;
        save.EditorSaveData();
        // ClearToNull is expected to drop the singleton, so the next Instance builds a new manager
        // that reads the Gravity mode just saved.
        save.ClearToNull();

        Assert.NotSame(save, SaveDataManager.Instance);
        Assert.Equal(ControlMode.Gravity, SaveDataManager.Instance.CurControlMode);
    }
}
