namespace Gardador.SBW
{
    /// <summary>
    /// Controls the in-game loading screen; fill in ScreenSetter before calling Show.
    /// </summary>
    public interface ILoadingController
    {
        /// <summary>
        /// アクティブかどうか
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// スクリーン内容セッター
        /// </summary>
        ILoadingScreenSetter ScreenSetter { get; }

        /// <summary>
        /// 表示する
        /// </summary>
        void Show();

        /// <summary>
        /// 非表示にする
        /// </summary>
        void Hide();
    }
}
