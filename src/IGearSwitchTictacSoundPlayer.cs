namespace Gardador.SBW
{
    /// <summary>
    /// 歯車装置の稼働音を再生処理をするインターフェース
    /// </summary>
    public interface IGearSwitchTictacSoundPlayer
    {
        /// <summary>
        /// 音を再生する
        /// </summary>
        void Play(string soundGroupName);

        /// <summary>
        /// 音を止める
        /// </summary>
        void Stop(string soundGroupName);
    }
}
