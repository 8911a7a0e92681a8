namespace Gardador.SBW
{
    public interface IEnemyAgentNavigationExecuter
    {
        /// <summary>
        /// ナビゲーションの開始
        /// 呼び出した時点で移動管制権を獲得できる
        /// </summary>
        void StartNavigation(IEnemyAgentNavigator navigator);
        
        /// <summary>
        /// ナビゲーションの終了
        /// 各条件を終了リクエストをする
        /// 例　倒れている状態になった
        /// </summary>
        void StopNavigation();
        
        /// <summary>
        /// ナビゲーションが一度でも完了しているかどうか
        /// </summary>
        bool NavigationCompleted();
    }
}
