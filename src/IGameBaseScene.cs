namespace Gardador.SBW
{
    /// <summary>
    /// シーン遷移時に元に戻す単位となるシーンのインターフェース
    /// </summary>
    public interface IGameBaseScene : IGameFlowScene
    {
        /// <summary>
        /// 黒背景カメラの有効化状態をセットする
        /// </summary>
        void SetActiveBlankCamera(bool value);
    }
}
