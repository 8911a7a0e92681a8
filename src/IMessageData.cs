namespace Gardador.SBW
{
    /// <summary>
    /// Message shown when something is unlocked, together with the voice to play alongside it.
    /// </summary>
    public interface IMessageData
    {
        /// <summary>
        /// アイテム使用時のメッセージ
        /// </summary>
        string MessageEntryKey { get; }

        /// <summary>
        /// 表示時に再生するクレイボヤキンの音声ロケールとbool
        /// </summary>
        VoiceMetadata VoiceMetaData { get; }
    }
}
