namespace Gardador.SBW
{
    /// <summary>
    /// セーブファイル情報
    /// </summary>
    public class SaveDataFileInfo
    {
        /// <summary>
        /// Index of the slot, from 0 to SaveFileCount - 1, which also selects the file name.
        /// </summary>
        public int FileNo { get; private set; }

        /// <summary>
        /// セーブファイルが存在するか
        /// </summary>
        public bool Exists { get; set; } = false;

        /// <summary>
        /// セーブファイルが壊れているか
        /// </summary>
        public bool Broken { get; set; } = false;

        /// <summary>
		/// セーブ上の情報
		/// </summary>
		public SummarySaveData Summary { get; } = new ();

        public SaveDataFileInfo(int fileNo)
        {
            FileNo = fileNo;
        }

        /// <summary>
        /// ロード可能か
        /// </summary>
		public bool Loadable
        {
            // A missing file is never loadable, and an existing one only when its summary parsed.
            get { return Exists && !Broken; }
        }

        /// <summary>
        /// セーブデータ削除時に値を変更するための処理
        /// </summary>
        public void OnDeleted()
        {
            // Clears the summary too, so a deleted slot shows no stale play time or stage.
            Exists = false;
            Broken = false;
            Summary.Reset();
        }
    }
}
