/*
 * Answers whether a player action may run. The setter side changes a per-action enabled state and
 * a separate restricted state, and has a reset.
 */
namespace Gardador.SBW
{
    public interface IPlayerActionBehaviour
    {
        bool CanAction(PlayerActions action);
    }

    public interface IPlayerActionBehaviourSetter : IPlayerActionBehaviour
    {
        /// <summary>アクションの有効状態を変更 (アビリティとか)</summary>
        void SetIsEnable(PlayerActions action, bool isEnable);
        
        /// <summary>アクションの制限状態を変更 (アビリティ以外の動作で制限したいなら)</summary>
        void SetIsRestricted(PlayerActions action, bool isRestricted);
        
        /// <summary>リセット (キック中に死んだ時にキックの有効状態をリセットしたい等)</summary>
        void Reset();
    }
}
