namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの状態を更新するインターフェース
    /// </summary>
    public interface IMissionUpdater
    {
        /// <summary>
        /// ミッションの更新対象
        /// </summary>
        MissionContents ContentsType { get; }

        /// <summary>
        /// ミッション状態の登録
        /// </summary>
        /// <param name="mission">ミッションデータ</param>
        void Register(MissionData mission);

        /// <summary>
        /// ミッション開始
        /// </summary>
        /// <param name="mission">ミッションデータ</param>
        void Start(MissionData mission);

        /// <summary>
        /// ミッションの終了
        /// </summary>
        /// <param name="mission">ミッションデータ</param>
        /// <param name="isSuccess">ミッション成功</param>
        void Finish(MissionData mission, bool isSuccess);

        /// <summary>
        /// ミッションの終了
        /// </summary>
        /// <param name="missionType">ミッションの条件グループ</param>
        void Finish(MissionType missionType);
    }
}
