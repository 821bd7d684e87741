/*
 * Serializable progress state for a run. It holds the current scenario file and its index range, a
 * pending jump file and label, the loading flag, the branching index data with its on/off switch,
 * and the current view snapshot.
 */
namespace AvgSystem
{
    /// <summary>
    /// データーのノベル処理の進行値
    /// </summary>
    [System.Serializable]
    public class avgDataControlUser
    {
        //使用するシナリオファイルの制御
        public int indexNum;         //現在の格納シナリオ位置
        public int indexMax;        //格納シナリオの終端位置

        public string filename;     //使用するシナリオファイル


        public string jumpfile;     //使用するシナリオファイル
        public string jumplabel;    //使用するラベル

        public bool onLoaded;           //ロード待ち状態

        
        //分岐処理用インデックサー制御
        public bool indexerMode;    
        public avgDataControlIndexer indexerData;


        //現在の情報
        public avgViewControlData stage;

        /// <summary>
        /// 基本値の設定
        /// </summary>
        public avgDataControlUser()
        {
            indexNum = 0;
            indexMax = 0;
            filename = string.Empty;
            jumpfile = string.Empty;
            jumplabel = string.Empty;
            indexerMode = false;
            // stage and onLoaded are not assigned here, so stage starts null and onLoaded starts
            // false.
            indexerData = new avgDataControlIndexer();
        }


    }


}
