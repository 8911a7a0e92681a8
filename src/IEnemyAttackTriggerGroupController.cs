/*
 * Groups enemy attack triggers so they are toggled by EnemyAttackTriggerGroup rather than one by
 * one, with a single call to disable them all.
 */
namespace Gardador.SBW
{
    public interface IEnemyAttackTriggerGroupController
    {
        /// <summary>
        /// 攻撃トリガーをグループごとに有効化、無効化する
        /// </summary>
        void SetEnableAttackTrigger(EnemyAttackTriggerGroup group, bool enable);

        /// <summary>
        /// 全てのトリガーを無効にする
        /// </summary>
        void DisableAllTrigger();
    }
}
