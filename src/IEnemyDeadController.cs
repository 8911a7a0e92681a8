using System;

namespace Gardador.SBW
{
    /// <summary>
    /// 死亡状態管理
    /// </summary>
    public interface IEnemyDeadController : IEnemyDeadState
    {

        /// <summary>
        /// 即死する
        /// </summary>
        public void DieImmediately();

        /// <summary>
        /// 即復活する
        /// </summary>
        public void Revive();

        /// <summary>
        /// 破壊する前に行う行動を設定する
        /// </summary>
        void SetImmediatelyDestroy(Action destroyAction);

        /// <summary>
        /// 破壊する処理を行う
        /// </summary>
        void DestroyImmediately();
    }
}
