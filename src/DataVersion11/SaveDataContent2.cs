/*
 * Third save data version with no fields of its own. Its setup step only logs, whether it is
 * reached through InitDataContent or through CopyData.
 */
using UnityEngine;
namespace DataVersion11 {
    [System.Serializable]
    public class SaveDataContent2 : DataVersion10.SaveDataContent2, ICopyData<DataVersion10.SaveDataContent2> {

        public override void InitDataContent()
        {
            base.InitDataContent();
            InitOwnData();
        }
        private void InitOwnData() {
            UnityEngine.Debug.Log("初始化V1_1");
        }

        public void CopyData(DataVersion10.SaveDataContent2 parent) {
            SaveDataTool.CopyFieldFrom<DataVersion10.SaveDataContent2, DataVersion11.SaveDataContent2>(parent, this);
            InitOwnData();
        }
    }
}
