/*
 * Fourth save data version, adding no fields. CopyData takes every public field from a
 * third-version object by reflection and then runs a setup step that only logs.
 */
using UnityEngine;

namespace DataVersion12 {
    [System.Serializable]
    public class SaveDataContent2 : DataVersion11.SaveDataContent2 , ICopyData<DataVersion11.SaveDataContent2> {

        public override void InitDataContent()
        {
            base.InitDataContent();
            InitOwnData();
        }
        private void InitOwnData() {
            UnityEngine.Debug.Log("初始化自身数据：V12");
        }

        public void CopyData(DataVersion11.SaveDataContent2 parent) {
            SaveDataTool.CopyFieldFrom<DataVersion11.SaveDataContent2, DataVersion12.SaveDataContent2>(parent, this);
            InitOwnData();
        }
    }
}
