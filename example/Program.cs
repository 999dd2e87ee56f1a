using System;
using System.IO;
using UnityEngine;

// Does Unity's part: the save folder comes from the first argument, then the save system starts.
Application.persistentDataPath = Directory.CreateDirectory(args[0]).FullName;
ShowSave();

static void ShowSave()
{
    SaveDataManager save = SaveDataManager.Instance;
    Console.WriteLine("Money: " + save.Money);
    Console.WriteLine("Driving vehicle: " + save.CurDriveVehicleId);
    Console.WriteLine("Control mode: " + save.CurControlMode);
    foreach (TaskInfo task in save.TaskInfoList)
    {
        Console.WriteLine("Task " + task.TaskId + (task.IsUnlock ? ": unlocked" : ": locked"));
    }
}
