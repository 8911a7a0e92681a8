namespace Gardador.SBW
{
    /// <summary>
    /// Filled in on the main thread by SaveLoadEvent and passed to save listeners.
    /// </summary>
    public class GameSaveResult
    {
		/// <summary>
		/// セーブ成功したかどうか
		/// </summary>
		public bool Success { get; set; }

		/// <summary>
		/// 保存したファイル番号
		/// </summary>
		public int FileNo { get; set; }

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		public string ErrorMessage { get; set; }
    }
}
