/*
 * Fifth save data version and the last step of the upgrade chain. It adds no fields, and both
 * InitDataContent and CopyData end in a setup step that only logs.
 */
using UnityEngine;

namespace DataVersion13 {
    [System.Serializable]
    public class SaveDataContent2 : DataVersion12.SaveDataContent2 , ICopyData<DataVersion12.SaveDataContent2> {

        public override void InitDataContent()
        {
            base.InitDataContent();
            InitOwnData();
        }
        private void InitOwnData() {
            UnityEngine.Debug.Log("初始化自身数据：V13");
        }

        public void CopyData(DataVersion12.SaveDataContent2 parent) {
            SaveDataTool.CopyFieldFrom<DataVersion12.SaveDataContent2, DataVersion13.SaveDataContent2>(parent, this);
            InitOwnData();
        }
    }
}
