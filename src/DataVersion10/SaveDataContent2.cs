/*
 * Second save data version. It adds task records for any task table entries it lacks, and if task
 * TASK_20_ID has been finished, it unlocks the tasks that task lists. This step runs after the
 * base setup when a save is first made, and after the field copy in CopyData when a first-version
 * object is upgraded.
 */
using DataVersion0;
using System.Collections.Generic;
    namespace DataVersion10 {

    public class Version10Config {
        public const int TASK_20_ID = 1020;
    }

    [System.Serializable]
    public class SaveDataContent2 : DataVersion0.SaveDataContent2 , ICopyData<DataVersion0.SaveDataContent2> {

        public override void InitDataContent()
        {
            base.InitDataContent();
            InitOwnData();
        }
        private void InitOwnData()
        {
            UpdateAddTask();
            // The indexer throws KeyNotFoundException if the task table has no entry with this id,
            // even after UpdateAddTask.
            TaskInfo task = DicTaskInfo[Version10Config.TASK_20_ID];
            if (task.FinishCount > 0)
            {
                //第一次打了的话就解锁
                UnlockTask(task.Content.FinishUnlockITaskIdList);
            }
            UnityEngine.Debug.Log("增加新关卡，更新存档数据！");
            UnityEngine.Debug.Log("初始化V1_0");
        }
        public void CopyData(DataVersion0.SaveDataContent2 parent)
        {
            // Fields are copied first, so UpdateAddTask adds to the copied task dictionary, which
            // is the very object the older version holds.
            SaveDataTool.CopyFieldFrom<DataVersion0.SaveDataContent2, SaveDataContent2>(parent, this);
            InitOwnData();
        }

        /// <summary> 更新增加任务 </summary>
        protected void UpdateAddTask()
        {
            ContentManager cm = ContentManager.Instance;
            List<TaskContent> newTaskContentList = cm.DataToList<TaskContent>(cm.DicTaskConents);

            for (int i = 0; i < newTaskContentList.Count; i++)
            {
                if (!DicTaskInfo.ContainsKey(newTaskContentList[i].Id))
                {
                    TaskInfo taskInfo = new TaskInfo(newTaskContentList[i]);
                    DicTaskInfo.Add(taskInfo.TaskId, taskInfo);
                }
            }
        }
    }
}
